/*
 * Checks the static helpers of Basis by comparing inputs with expected outputs. The areas covered
 * are registry round trips, filename cleaning and checks, splitting backslash paths, creating
 * nested folders, entity encoding and date strings. The registry and folder tests clean up in
 * finally blocks, so a failing assertion still removes what they created.
 */
using System;
using System.IO;
using Microsoft.Win32;
using Xunit;

namespace DBConsoleSQLite.Tests
{
    public class BasisTests
    {
        [Fact]
        public void RegistryValuesReadBackUnderAKeyOfTheirOwn()
        {
            // The key lies under HKEY_CURRENT_USER, where the finally block removes it.
            string root = "Software\\DBConsoleSQLite.Tests";
            try
            {
                Assert.True(Basis.WriteRegString(root, "s", "Datenbank"));
                Assert.True(Basis.WriteRegInt(root, "i", -42));
                // 5000000000 does not fit in 32 bits, so this checks that the full ulong range
                // survives the round trip.
                Assert.True(Basis.WriteRegULong(root, "u", 5000000000));
                Assert.True(Basis.WriteRegDouble(root, "d", 2.5));
                Assert.True(Basis.WriteRegBool(root, "b", true));
                Assert.True(Basis.WriteRegBool(root, "f", false));

                Assert.Equal("Datenbank", Basis.ReadRegString(root, "s"));
                Assert.Equal(-42, Basis.ReadRegInt(root, "i"));
                Assert.Equal(5000000000UL, Basis.ReadRegULong(root, "u"));
                Assert.Equal(2.5, Basis.ReadRegDouble(root, "d"));
                Assert.True(Basis.ReadRegBool(root, "b"));
                Assert.False(Basis.ReadRegBool(root, "f"));

                // Fehlender Wert und fehlender Schlüssel
                Assert.Equal("", Basis.ReadRegString(root, "missing"));
                Assert.Equal(0, Basis.ReadRegInt(root, "missing"));
                Assert.False(Basis.ReadRegBool(root, "missing"));
                // A missing key gives the same defaults as a missing value: an empty string, 0 or
                // false.
                Assert.Equal("", Basis.ReadRegString(root + "\\missing", "s"));
                Assert.Equal(0, Basis.ReadRegInt(root + "\\missing", "i"));
                Assert.Equal(0UL, Basis.ReadRegULong(root + "\\missing", "u"));
                Assert.Equal(0, Basis.ReadRegDouble(root + "\\missing", "d"));
                Assert.False(Basis.ReadRegBool(root + "\\missing", "b"));
            }
            finally
            {
                // Passing false means no exception is thrown if an early failure left the key
                // uncreated.
                Registry.CurrentUser.DeleteSubKeyTree(root, false);
            }
        }

        [Fact]
        public void FilenamesAreCheckedAndCleaned()
        {
            // Each character between a and b is dropped, leaving "ab.sqlite".
            Assert.Equal("ab.sqlite", Basis.DeleteBadFilenameChars("a;:,=+<>|\"/\\[]{}*?b.sqlite"));
            // Spaces, digits and hyphens are allowed, while a colon or an empty name is rejected.
            Assert.True(Basis.CheckFilename("Sicherung 2026-12-14.sqlite"));
            Assert.False(Basis.CheckFilename("a:b.sqlite"));
            Assert.False(Basis.CheckFilename(""));
        }

        [Fact]
        public void BackslashPathsAreSplit()
        {
            string path, name, ext;
            // The path keeps its trailing backslash, and a bare name gives an empty path.
            Basis.splitFilename("C:\\db\\a.sqlite", out path, out name);
            Assert.Equal(new[] { "C:\\db\\", "a.sqlite" }, new[] { path, name });
            Basis.splitFilename("a.sqlite", out path, out name);
            Assert.Equal(new[] { "", "a.sqlite" }, new[] { path, name });

            // The split happens at the last dot of the name, so "a.b.sqlite" gives "a.b" and
            // ".sqlite" and the dot in "v1.0" is ignored. A name without a dot gives an empty
            // extension.
            Basis.splitFilename("C:\\v1.0\\a.b.sqlite", out path, out name, out ext);
            Assert.Equal(new[] { "C:\\v1.0\\", "a.b", ".sqlite" }, new[] { path, name, ext });
            Basis.splitFilename("liesmich", out path, out name, out ext);
            Assert.Equal(new[] { "", "liesmich", "" }, new[] { path, name, ext });

            // Deep paths collapse to the drive, "..." and the last folder. A trailing backslash is
            // dropped, and a bare drive root stays unchanged.
            Assert.Equal("C:\\...Neu", Basis.HeaderFolder("C:\\Daten\\Projekte\\Neu"));
            Assert.Equal("C:\\Daten", Basis.HeaderFolder("C:\\Daten\\"));
            Assert.Equal("C:\\", Basis.HeaderFolder("C:\\"));

            // The trailing backslash is ignored, so the last folder is still "Neu".
            Assert.Equal("Neu", Basis.getLastFolder("C:\\Daten\\Neu\\"));
            Assert.Equal("C:\\db\\", Basis.getPath("C:\\db\\a.sqlite"));
            Assert.Equal("", Basis.getPath("a.sqlite"));
            Assert.Equal("a.sqlite", Basis.getFilename("C:\\db\\a.sqlite"));
            Assert.Equal("a.sqlite", Basis.getFilename("a.sqlite"));
        }

        [Fact]
        public void CreatePathMakesNestedFolders()
        {
            // The "N" format gives 32 hex digits without hyphens, so each run gets its own folder.
            string top = Path.Combine(Path.GetTempPath(), "basis-" + Guid.NewGuid().ToString("N"));
            string nested = Path.Combine(top, "a", "b");
            try
            {
                Assert.True(Basis.createPath(nested));
                Assert.True(Directory.Exists(nested));
                // Calling it again on a folder that already exists still reports success.
                Assert.True(Basis.createPath(nested));
            }
            finally
            {
                // The recursive delete removes top together with a and b.
                Directory.Delete(top, true);
            }
        }

        [Fact]
        public void UmlautsAndBracketsBecomeEntities()
        {
            // Umlauts, ß, < and > become decimal entities of their code points, e.g. Ä to &#196;.
            // The space and "b" stay as they are.
            Assert.Equal("&#196;&#228;&#214;&#246;&#220;&#252;&#223; &#60;b&#62;", Basis.UML("ÄäÖöÜüß <b>"));
            Assert.Equal("", Basis.UML(null));
        }

        [Fact]
        public void DateStringsHaveTheirFormats()
        {
            // Reading the clock before and after lets each assertion accept either value if a day
            // or minute boundary passes during the calls.
            DateTime before = DateTime.Now;
            string date = Basis.NowDate(), backup = Basis.getDatumBackup(), time = Basis.getTimeBackup();
            DateTime after = DateTime.Now;
            Assert.Contains(date, new[] { before.ToString("dd.MM.yyyy"), after.ToString("dd.MM.yyyy") });
            Assert.Contains(backup, new[] { before.ToString("yyyy-MM-dd"), after.ToString("yyyy-MM-dd") });
            Assert.Contains(time, new[] { before.ToString("HH-mm"), after.ToString("HH-mm") });
        }
    }
}
