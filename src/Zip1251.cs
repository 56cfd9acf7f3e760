/*
 * Thin wrappers over ZipHelper that extract zip data to a path and zip a directory into memory,
 * always passing code page 1251 as the encoding.
 */
using Resto.Framework.Common;
using System.Text;

namespace bradaRen
{
    public class Zip1251
    {
        static readonly Encoding Encoding = Encoding.GetEncoding(1251);

        public static void ExtractZipFile(byte[] zipData, string path)
        {
            ZipHelper.ExtractZipFile(zipData, path, false, Encoding);
        }

        public static byte[] ZipDirInMem(string sourceDir)
        {
            // The cast on null selects the overload whose second argument is a string.
            return ZipHelper.ZipDirInMem(sourceDir, null as string, Encoding, false);
        }
    }
}
