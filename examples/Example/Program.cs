/*
 * Opens the database named by the first argument, runs each further argument as SQL, then prints
 * every table with its column names. An existing file is selected with setFilename, and a new one
 * is made with createDatabase. The single object from Dbs.getInstance keeps that file for all
 * later calls.
 */
using System;
using System.Data;
using System.IO;
using System.Linq;
using DBConsoleSQLite;

namespace Example
{
    /// <summary>
    /// Example &lt;database file&gt; [SQL ...]: runs each statement on the file and lists its tables.
    /// </summary>
    public class Program
    {
        public static int Main(string[] args)
        {
            // Without a database argument, the program prints usage and exits with 1; 0 marks a
            // finished run.
            if (args.Length == 0)
            {
                Console.WriteLine("Example <database file> [SQL ...]");
                return 1;
            }
            Dbs dbs = Dbs.getInstance();
            if (File.Exists(args[0]))
            {
                dbs.setFilename(args[0]);
            }
            else
            {
                dbs.createDatabase(args[0]);
            }
            foreach (string sql in args.Skip(1))
            {
                Console.WriteLine("> " + sql);
                // Only the first word decides the route, so "  select" in any case is treated as a
                // query.
                if (sql.TrimStart().StartsWith("SELECT", StringComparison.OrdinalIgnoreCase))
                {
                    DataTable tb = dbs.selectDBS(sql);
                    // The header pairs each column name with the .NET type name, e.g. "i (Int64)"
                    // for an INTEGER column.
                    Console.WriteLine(string.Join("\t", tb.Columns.Cast<DataColumn>().Select(c => c.ColumnName + " (" + c.DataType.Name + ")")));
                    foreach (DataRow row in tb.Rows)
                    {
                        // DBNull prints as an empty string, so a NULL field shows as nothing
                        // between two tabs.
                        Console.WriteLine(string.Join("\t", row.ItemArray));
                    }
                }
                else
                {
                    Console.WriteLine(dbs.changeDBS(sql) + " Zeile(n)");
                }
            }
            foreach (DataRow table in dbs.getTables().Rows)
            {
                string name = (string)table["TABLE_NAME"];
                Console.WriteLine(name + ": " + string.Join(", ", dbs.getColumns(name).Rows.Cast<DataRow>().Select(c => (string)c["COLUMN_NAME"])));
            }
            return 0;
        }
    }
}
