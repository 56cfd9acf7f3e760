using System;
using System.IO;
using System.Xml.Linq;
using System.Xml.Serialization;
using Resto.Framework.Attributes.JetBrains;

namespace braratroWelveDexInterface
{
    /// <summary>
    /// Saves and loads the exchange files, one XML document of one exchange object each, named
    /// &lt;FileType&gt;_&lt;pointOfSaleId&gt;_&lt;key&gt;.xml (_emergency.xml for an emergency file). A new
    /// loader works in the import folder; InitForExportFromRMS switches it to the export folder.
    /// Both folders come from bradaRen.settings.xml beside the library.
    /// </summary>
    public class iLoader
    {
        private const string SettingsFileName = "bradaRen.settings.xml";

        public iLoader()
        {
            Folder = ReadFolder("ImportDirectory");
        }

        /// <summary>
        /// The folder that the loader reads and writes.
        /// </summary>
        public string Folder { get; private set; }

        public void InitForExportFromRMS()
        {
            Folder = ReadFolder("ExportDirectory");
            Directory.CreateDirectory(Folder);
        }

        /// <summary>
        /// Writes data as the file of that day number and outlet; false when it can't be written.
        /// </summary>
        public bool SaveFile(int number, string pointOfSaleId, object data, bool isEmergency)
        {
            try
            {
                using (var stream = File.Create(GetPath(data.GetType(), pointOfSaleId, number.ToString(), isEmergency)))
                {
                    new XmlSerializer(data.GetType()).Serialize(stream, data);
                }
                return true;
            }
            catch (IOException)
            {
                return false;
            }
            catch (UnauthorizedAccessException)
            {
                return false;
            }
        }

        [CanBeNull]
        public T LoadFile<T>(DateTime date, string pointOfSaleId, bool isEmergency) where T : class
        {
            return LoadFile<T>(GetPath(typeof(T), pointOfSaleId, date.ToString("yyyyMMdd"), isEmergency));
        }

        [CanBeNull]
        public T LoadFile<T>(int number, string pointOfSaleId, bool isEmergency) where T : class
        {
            return LoadFile<T>(GetPath(typeof(T), pointOfSaleId, number.ToString(), isEmergency));
        }

        /// <summary>
        /// Reads one file; null when it is missing or is not a readable T.
        /// </summary>
        [CanBeNull]
        public static T LoadFile<T>(string fullPath) where T : class
        {
            if (!File.Exists(fullPath))
                return null;
            try
            {
                using (var stream = File.OpenRead(fullPath))
                {
                    return (T)new XmlSerializer(typeof(T)).Deserialize(stream);
                }
            }
            catch (InvalidOperationException)
            {
                return null;
            }
        }

        private string GetPath(Type type, string pointOfSaleId, string key, bool isEmergency)
        {
            var name = GetFileType(type) + "_" + pointOfSaleId + "_" + key + (isEmergency ? "_emergency" : "") + ".xml";
            return Path.Combine(Folder, name);
        }

        private static FileType GetFileType(Type type)
        {
            if (type == typeof(Staff))
                return FileType.STAFF;
            if (type == typeof(Menu))
                return FileType.MENU;
            if (type == typeof(Sales))
                return FileType.SALES;
            if (type == typeof(EmployeesTimeSheet))
                return FileType.TIMESHEET;
            throw new ArgumentException("type=" + type.Name);
        }

        private static string ReadFolder(string settingName)
        {
            var libraryFolder = Path.GetDirectoryName(typeof(iLoader).Assembly.Location);
            var settings = XElement.Load(Path.Combine(libraryFolder, SettingsFileName));
            return Path.Combine(libraryFolder, (string)settings.Element(settingName));
        }
    }
}
