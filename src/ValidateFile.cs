/*
 * Validates a file item by dispatching on its file type: staff and menu files are loaded from
 * their full path and passed to the matching validator, which fills the error and warning outputs.
 * Any other type gets an error message instead.
 */
using braratroWelveDexInterface;
using bradaRen;

namespace bradaRen
{
    public class ValidateFile
    {
        public static bool PerformValidation(FileItem item, out string error, out string warning)
        {
            error = "";
            warning = "";
            if (item.FileType == FileType.STAFF)
            {
                return ValidateStaff.Validate(iLoader.LoadFile<braratroWelveDexInterface.Staff>(item.FullPath), out error, out warning);
            }
            else if (item.FileType == FileType.MENU)
            {
                return ValidateMenu.Validate(iLoader.LoadFile<braratroWelveDexInterface.Menu>(item.FullPath), out error, out warning);
            }
            else
            {
                // Appending an error here makes the final empty-string check return false for
                // unknown types.
                error += "Нейзвестный тип файла";
            }
            return string.IsNullOrEmpty(error);
        }
    }
}
