/*
 * Checks that a folder zipped in memory and then extracted elsewhere gives back a file with a
 * Cyrillic name and the same bytes.
 */
using System;
using System.IO;
using Xunit;

namespace bradaRen.Tests
{
    public class Zip1251Tests
    {
        [Fact]
        public void ZippedFolderUnzipsWithCyrillicNamesAndSameBytes()
        {
            var source = Directory.CreateTempSubdirectory().FullName;
            var target = Directory.CreateTempSubdirectory().FullName;
            var bytes = new byte[] { 1, 2, 3, 250 };
            File.WriteAllBytes(Path.Combine(source, "Меню.xml"), bytes);

            // If the Cyrillic name were not kept, the read below would throw instead of comparing
            // bytes.
            Zip1251.ExtractZipFile(Zip1251.ZipDirInMem(source), target);

            Assert.Equal(bytes, File.ReadAllBytes(Path.Combine(target, "Меню.xml")));
        }
    }
}
