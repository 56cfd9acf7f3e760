// Stand-in for the back-office host: the framework helpers that the module calls.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;

namespace Resto.Framework.Attributes.JetBrains
{
    [AttributeUsage(AttributeTargets.All)]
    public sealed class CanBeNullAttribute : Attribute
    {
    }
}

namespace Resto.Common.Extensions
{
    public static class NullableExtensions
    {
        /// <summary>
        /// The value, or the type's default when there is none.
        /// </summary>
        public static T GetValueOrFakeDefault<T>(this T? value) where T : struct
        {
            return value ?? default(T);
        }
    }
}

namespace Resto.Framework.Common
{
    public class LogWrapper
    {
        public LogWrapper(Type type)
        {
        }
    }

    public static class CollectionHelper
    {
        public static void AddRange<T>(ICollection<T> target, IEnumerable<T> items)
        {
            foreach (var item in items)
            {
                target.Add(item);
            }
        }
    }

    public static class ZipHelper
    {
        public static void ExtractZipFile(byte[] zipData, string path, bool overwriteFiles, Encoding entryNameEncoding)
        {
            using (var stream = new MemoryStream(zipData))
            {
                ZipFile.ExtractToDirectory(stream, path, entryNameEncoding, overwriteFiles);
            }
        }

        /// <summary>
        /// Packs the files of sourceDir that match fileFilter (all files when null) into a zip
        /// held in memory.
        /// </summary>
        public static byte[] ZipDirInMem(string sourceDir, string fileFilter, Encoding entryNameEncoding, bool includeBaseDirectory)
        {
            var root = includeBaseDirectory ? Path.GetDirectoryName(Path.GetFullPath(sourceDir)) : sourceDir;
            using (var stream = new MemoryStream())
            {
                using (var archive = new ZipArchive(stream, ZipArchiveMode.Create, true, entryNameEncoding))
                {
                    foreach (var file in Directory.GetFiles(sourceDir, fileFilter ?? "*", SearchOption.AllDirectories))
                    {
                        archive.CreateEntryFromFile(file, Path.GetRelativePath(root, file).Replace('\\', '/'));
                    }
                }
                return stream.ToArray();
            }
        }
    }
}

namespace Resto.Framework.Data
{
    public class EntityManager
    {
        public static readonly EntityManager INSTANCE = new EntityManager();

        /// <summary>
        /// The back office's entities, filled by the host's part.
        /// </summary>
        public List<PersistedEntity> Entities { get; } = new List<PersistedEntity>();

        public IEnumerable<T> GetAllNotDeleted<T>() where T : PersistedEntity
        {
            return Entities.OfType<T>().Where(e => !e.Deleted).ToList();
        }
    }

    public class PersistedEntity
    {
        public bool Deleted { get; set; }
    }
}

namespace Resto.Framework.Core
{
    public class CafeSetup
    {
        public static readonly CafeSetup INSTANCE = new CafeSetup();

        public BusinessDateSettings BusinessDateSettings { get; } = new BusinessDateSettings();
    }

    public class BusinessDateSettings
    {
        public TimeOnly DayStartTime { get; set; }
    }
}
