namespace braratroWelveDexInterface
{
    public enum FileType
    {
        STAFF,
        MENU,
        SALES,
        TIMESHEET
    }

    /// <summary>
    /// An exchange file found on disk, with the type of the object it holds.
    /// </summary>
    public class FileItem
    {
        public FileType FileType { get; set; }
        public string FullPath { get; set; }
    }
}
