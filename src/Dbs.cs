/*
 * Wraps one SQLite database file for the whole program through a single shared instance obtained
 * with getInstance. The file name is set with setFilename or by createDatabase, and each query
 * method builds a fresh connection from it, opens it, runs one schema query, SELECT or change
 * statement, and closes it again in a finally block, so no connection stays open between calls.
 * Results come back as in-memory DataTable objects or row counts. Errors are shown in a message
 * box through Basis.ErrorMsg and reported as null, 0 or false rather than thrown.
 */
using System;
using System.Data;
using System.Data.SQLite;
using System.IO;
namespace DBConsoleSQLite
{
    public class Dbs
    {
        /*
         * Datenbankverwaltung
         */
        private static Dbs dbs = new Dbs();
        /// <summary>
        /// Database file every connection is built from; empty until setFilename or createDatabase
        /// assigns it.
        /// </summary>
        private string filename = "";
        /// <summary>
        /// Most recent connection made by CreateConnection and the one Close acts on; null until
        /// the first query.
        /// </summary>
        public SQLiteConnection connection = null;

        /// <summary>
        /// Private, so the static instance returned by getInstance is the only one.
        /// </summary>
        private Dbs() // Konstruktor
        {
        }

        public static Dbs getInstance() // um Instanz abzurufen
        {
            return dbs;
        }
        /*
         * Datenbankname setzen
         */
        public void setFilename(string filename)
        {
            // Only stores the name; nothing is opened or checked until the next query.
            this.filename = filename;
        }
        /*
         * Datenbankfilenamen holen
         */
        public string getFilename()
        {
            // Filename zurückgeben
            return this.filename;
        }
        /*
         * Verbindung herstellen
         */
        private SQLiteConnection CreateConnection(string filename)
        {
            try
            {
                // Each call replaces the connection field, so Close() reaches only the most
                // recently created connection; the queries below close it in their finally block.
                connection = new SQLiteConnection("Data Source=" + filename + ";Version=3;New=True;Compress=True;");
                return connection;
            }
            catch (Exception e)
            {
                Basis.ErrorMsg("Fehler beim SQL-Befehl\r\n" + e.ToString(), "Hinweis");
                return null;
            }
        }
        /*
         * Neuanlage einer SQLite-Datenbank
         */
        public bool createDatabase(string filename)
        {
            // Vorhandene Datenbank löschen und neu anlegen
            try
            {
                // An existing file at this name is deleted first, losing all its data; if deletion
                // fails, the exception leaves the stored file name unchanged and the result is
                // false.
                if (File.Exists(filename))
                {
                    File.Delete(filename);
                }
                this.filename = filename;
                SQLiteConnection connection = CreateConnection(filename);
                if (connection != null)
                {
                    // Opening creates the new, empty database file.
                    connection.Open();
                    connection.Close();
                    return true;
                }
                return false;
            }
            catch (Exception e)
            {
                Basis.ErrorMsg("Datenbankfehler: " + e.ToString(), "Fehler");
                return false;
            }
        }

        public void Close()
        {
            // Null before any query; closing a connection that is already closed does nothing, so
            // the finally blocks may call this after any outcome.
            if (connection != null)
            {
                connection.Close();
            }
        }

        /*
     * Routinen
     */
        public DataTable GetSchema(String param)
        {
            try
            {
                SQLiteConnection connection = CreateConnection(filename);
                if (connection != null)
                {
                    connection.Open();
                    // param names a schema collection such as "Tables"; the returned table holds
                    // its rows in memory, so it stays usable after the finally block closes the
                    // connection.
                    DataTable response = connection.GetSchema(param);
                    return response;
                }
                return null;
            }
            catch (Exception e)
            {
                Basis.ErrorMsg("Fehler beim SQL-Befehl\r\n" + e.ToString(), "Hinweis");
                return null;
            }
            finally
            {
                Close();
            }
        }

        /// <summary>
        /// One row per table of the current file, or null after an error.
        /// </summary>
        public DataTable getTables()
        {
            return GetSchema("Tables");
        }

        public DataTable getColumns(String table)
        {
            /*
             * Abfrage ergibt: TABLE_CATALOG,TABLE_SCHEMA,TABLE_NAME,COLUMN_NAME,ORDINAL_POSITION,COLUMN_HASDEFAULT,DATA_TYPE,COLUMN_FLAGS,ISNULLABLE,CHARACTER_OCTET_LENGTH,NUMERIC_PRECISION,NUMERIC_SCALE,DATETIME_PRECISION,CHARACTER_SET_CATALOG,CHARACTER_SET_SCHEMA,CHARACTER_SET_NAME,COLLATION_CATALOG,COLLATION_SCHEMA,COLLATION_NAME,DOMAIN_CATALOG,DOMAIN_SCHEMA,DOMAIN_NAME,DATETIME_PRECISION,ISAUTOINCREMENT
             */

            try
            {
                SQLiteConnection connection = CreateConnection(filename);
                if (connection != null)
                {
                    connection.Open();
                    // The four restriction slots are catalog, schema, table and column; null
                    // leaves a slot unfiltered, so only the table name narrows the result.
                    DataTable response = connection.GetSchema("Columns", new string[] { null, null, table, null });
                    return response;
                }
                return null;
            }
            catch (Exception e)
            {
                Basis.ErrorMsg("Fehler beim SQL-Befehl\r\n" + e.ToString(), "Hinweis");
                return null;
            }
            finally
            {
                Close();
            }
        }

        /*
         * Datenabrufe
         */
        public DataTable selectDBS(string sql)
        {
            // Datenabruf mit SELECT
            try
            {
                SQLiteConnection connection = CreateConnection(filename);
                if (connection != null)
                {
                    connection.Open();
                    using SQLiteCommand command = new SQLiteCommand(sql, connection);
                    using SQLiteDataReader reader = command.ExecuteReader();
                    DataTable tb = new DataTable("Table");


                    // create datatable schema
                    int iFieldCount = reader.FieldCount;
                    for (int i = 0; i < iFieldCount; i++)
                    {
                        // Declared type names are upper-cased and their size suffixes folded, e.g.
                        // "varchar(50)" becomes VARCHAR and "DECIMAL(10,2)" becomes NUMERIC, which
                        // maps to System.Decimal.
                        string dType = reader.GetDataTypeName(i).ToUpper();
                        if (dType.StartsWith("VARCHAR"))
                        {
                            dType = "VARCHAR";
                        }
                        if (dType.StartsWith("NUMERIC"))
                        {
                            dType = "NUMERIC";
                        }
                        if (dType.StartsWith("DECIMAL"))
                        {
                            dType = "NUMERIC";
                        }
                        DataColumn column = new DataColumn();
                        column.ColumnName = reader.GetName(i);
                        switch (dType)
                        {
                            case "INTEGER": column.DataType = Type.GetType("System.Int64"); break;
                            case "LONG": column.DataType = Type.GetType("System.Int64"); break;
                            case "NUMERIC": column.DataType = Type.GetType("System.Decimal"); break;
                            case "TEXT":
                            case "VARCHAR": column.DataType = Type.GetType("System.String"); break;
                            case "REAL": column.DataType = Type.GetType("System.Double"); break;
                            case "DOUBLE": column.DataType = Type.GetType("System.Double"); break;
                            // For an unknown type a message is shown and the column takes any
                            // value, such as DateTime or byte[].
                            default: column.DataType = Type.GetType("System.Object"); Basis.ErrorMsg("Fehlerhafter case-Fall Datatyp(1): " + dType, "Info"); break;
                        }
                        tb.Columns.Add(column);
                    }

                    // populate datatable
                    while (reader.Read())
                    {
                        DataRow row = tb.NewRow();
                        // The row is added before its fields are filled; they are set afterwards
                        // through the same row object.
                        tb.Rows.Add(row);
                        for (int i = 0; i < iFieldCount; i++)
                        {
                            object o = reader.GetValue(i);
                            // A NULL field is skipped and stays DBNull in the new row.
                            if (o == DBNull.Value)
                            {

                            }
                            else
                            {
                                // The same folding as for the schema is repeated per field so each
                                // value is read with the getter matching its column type; both
                                // copies must change together.
                                string dType = reader.GetDataTypeName(i).ToUpper();
                                if (dType.StartsWith("VARCHAR"))
                                {
                                    dType = "VARCHAR";
                                }
                                if (dType.StartsWith("NUMERIC"))
                                {
                                    dType = "NUMERIC";
                                }
                                if (dType.StartsWith("DECIMAL"))
                                {
                                    dType = "NUMERIC";
                                }
                                switch (dType)
                                {
                                    case "INTEGER": row[i] = reader.GetInt64(i); break;
                                    case "LONG": row[i] = reader.GetInt64(i); break;
                                    case "NUMERIC": row[i] = reader.GetDecimal(i); break;
                                    case "TEXT":
                                    case "VARCHAR": row[i] = reader.GetString(i); break;
                                    case "REAL":
                                    case "DOUBLE": row[i] = reader.GetDouble(i); break;
                                    // Values of unlisted types go in unchanged, fitting the Object
                                    // column created for them.
                                    default: row[i] = o; break;
                                }
                            }
                        }
                    }
                    return tb;
                }
                return null;
            }
            catch (Exception e)
            {
                Basis.ErrorMsg("Fehler beim SQL-Befehl\r\n" + e.ToString(), "Hinweis");
                return null;
            }
            finally
            {
                // Runs after the table is built or after an error, closing the connection the
                // reader used.
                Close();
            }
        }

        /*
         * Datenbankveränderung 
         */
        public int changeDBS(string sql)
        {
            // Datenbankveränderung mit INSERT, UPDATE oder DELETE
            try
            {
                SQLiteConnection connection = CreateConnection(filename);
                if (connection != null)
                {
                    connection.Open();
                    using SQLiteCommand command = new SQLiteCommand(sql, connection);
                    // Returns the number of rows changed by INSERT, UPDATE or DELETE; callers
                    // cannot tell a failure from a statement that changed nothing, since both give
                    // 0.
                    int back = command.ExecuteNonQuery();
                    return back;
                }
                return 0;
            }
            catch (Exception e)
            {
                Basis.ErrorMsg("Fehler beim SQL-Befehl\r\n" + e.ToString(), "Hinweis");
                return 0;
            }
            finally
            {
                Close();
            }
        }
    }
}
