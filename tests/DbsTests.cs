/*
 * Tests Dbs against real SQLite files in a temporary folder. xUnit creates a new class instance
 * for each test, so the constructor and Dispose create and remove a folder around every test. The
 * tests check the mapping of declared column types and the returned change counts. They also check
 * that table and column listings follow the current file and that no file handle stays open after
 * a call, counted through /proc/self/fd on Linux.
 */
using System;
using System.Data;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using Xunit;

namespace DBConsoleSQLite.Tests
{
    /// <summary>
    /// Dbs is one shared instance, so all its tests stand in this one class and run one after another.
    /// </summary>
    public class DbsTests : IDisposable
    {
        private readonly string folder = Path.Combine(Path.GetTempPath(), "dbs-" + Guid.NewGuid().ToString("N"));
        /// <summary>
        /// The shared instance keeps its current file between tests, so each test first selects one
        /// with createDatabase.
        /// </summary>
        private readonly Dbs dbs = Dbs.getInstance();

        public DbsTests()
        {
            Directory.CreateDirectory(folder);
        }

        public void Dispose()
        {
            Directory.Delete(folder, true);
        }

        [Fact]
        public void ChangeAndSelectMapTheDeclaredTypes()
        {
            string file = Path.Combine(folder, "a.sqlite");
            // Creating the file also makes it the current database.
            Assert.True(dbs.createDatabase(file));
            Assert.True(File.Exists(file));
            Assert.Equal(file, dbs.getFilename());

            dbs.changeDBS("CREATE TABLE t (i INTEGER, l LONG, n NUMERIC(10,2), d DECIMAL(8,3), s TEXT, v VARCHAR(20), r REAL, o DOUBLE)");
            // 3000000000 exceeds the int range, and the multi-row INSERT must report both rows.
            Assert.Equal(2, dbs.changeDBS("INSERT INTO t VALUES (3000000000, 5000000000, 12.34, 1.5, 'eins', 'v1', 2.5, 0.25), (2, NULL, NULL, NULL, NULL, NULL, NULL, NULL)"));
            Assert.Equal(1, dbs.changeDBS("UPDATE t SET s = 'zwei' WHERE i = 2"));

            DataTable tb = dbs.selectDBS("SELECT * FROM t ORDER BY i");
            // INTEGER and LONG map to long, NUMERIC and DECIMAL to decimal, TEXT and VARCHAR to
            // string, and REAL and DOUBLE to double. The first sorted row holds only NULLs, so the
            // types must come from the declarations.
            Assert.Equal(new[] { typeof(long), typeof(long), typeof(decimal), typeof(decimal), typeof(string), typeof(string), typeof(double), typeof(double) },
                tb.Columns.Cast<DataColumn>().Select(c => c.DataType).ToArray());
            Assert.Equal(new object[] { 2L, DBNull.Value, DBNull.Value, DBNull.Value, "zwei", DBNull.Value, DBNull.Value, DBNull.Value }, tb.Rows[0].ItemArray);
            Assert.Equal(new object[] { 3000000000L, 5000000000L, 12.34M, 1.5M, "eins", "v1", 2.5, 0.25 }, tb.Rows[1].ItemArray);

            Assert.Equal(2, dbs.changeDBS("DELETE FROM t"));
            Assert.Empty(dbs.selectDBS("SELECT * FROM t").Rows);
            // No descriptor may still point at the file, so Dbs must close its connection after
            // each call.
            Assert.Equal(0, OpenHandles(file));
        }

        [Fact]
        public void TablesAndColumnsFollowTheFilename()
        {
            string first = Path.Combine(folder, "first.sqlite");
            string second = Path.Combine(folder, "second.sqlite");
            // second gets its own table first, so switching back to it later has something to
            // find.
            dbs.createDatabase(second);
            dbs.changeDBS("CREATE TABLE other (x TEXT)");
            dbs.createDatabase(first);
            dbs.changeDBS("CREATE TABLE kunde (id INTEGER, name VARCHAR(50))");

            // Only the current file's table is listed, and the columns come in declaration order.
            Assert.Equal(new[] { "kunde" }, TableNames());
            Assert.Equal(new[] { "id", "name" }, dbs.getColumns("kunde").Rows.Cast<DataRow>().Select(r => (string)r["COLUMN_NAME"]).ToArray());
            Assert.Equal(0, OpenHandles(first));

            dbs.setFilename(second);
            Assert.Equal(second, dbs.getFilename());
            Assert.Equal(new[] { "other" }, TableNames());

            // Neuanlage über eine vorhandene Datenbank lässt keine Tabelle übrig
            Assert.True(dbs.createDatabase(second));
            Assert.Empty(TableNames());
        }

        /// <summary>
        /// readlink resolves a /proc/self/fd entry to its target path. It returns the byte count
        /// without a terminating zero.
        /// </summary>
        [DllImport("libc")]
        private static extern int readlink(string path, byte[] buffer, int size);

        // Offene Dateien des Prozesses, die auf die Datenbank zeigen
        private static int OpenHandles(string file)
        {
            byte[] buffer = new byte[4096];
            // A positive count means the link resolved, and the exact comparison requires the same
            // absolute path that was passed in.
            return Directory.GetFiles("/proc/self/fd").Count(fd => readlink(fd, buffer, buffer.Length) is int n && n > 0 && Encoding.UTF8.GetString(buffer, 0, n) == file);
        }

        private string[] TableNames()
        {
            return dbs.getTables().Rows.Cast<DataRow>().Select(r => (string)r["TABLE_NAME"]).ToArray();
        }
    }
}
