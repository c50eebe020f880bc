/*
 * Static helpers shared by the WPF windows. They save and restore window geometry in per-user
 * registry values, build date strings for display and backup names, and split paths and file
 * names. They also show modal message boxes and check numbers typed into text boxes. The typed
 * registry readers open a key under HKEY_CURRENT_USER and the writers open or create one,
 * disposing it at the end of each call; each catches any exception and shows it in an error box
 * instead of throwing. The window-position pair builds its value names from the title, so a window
 * must be saved and restored under the same registry path and title.
 */
using System;
using System.IO;
using System.Windows;
using System.Windows.Controls;
namespace DBConsoleSQLite
{
    public class Basis
    {

        /// <summary>
        /// Restores a window saved by writeWindowPosition2Registry from the four DWORD values
        /// title_Top1, title_Left1, title_Width1 and title_Height1 under regadr. A missing key or
        /// value reads as 0, which fails the top &gt; 0 test below, so a first start falls back to
        /// the default place.
        /// </summary>
        public static void setWindowPositionFromRegistry(Window dialog, String regadr, String title)
        {
            // ReadRegInt shows an error box and gives 0 for a stored value that is not a whole
            // number, which again leads to the default place.
            int top = Basis.ReadRegInt(regadr, title + "_Top1");
            int left = Basis.ReadRegInt(regadr, title + "_Left1");
            int width = Basis.ReadRegInt(regadr, title + "_Width1");
            int height = Basis.ReadRegInt(regadr, title + "_Height1");

            // Fenster innerhalb des Bildschirms und max-Größe abfangen
            // Anzahl wichtig bei Multiscreen
            int MonitorLeft = (int)SystemParameters.VirtualScreenLeft;
            // Virtual-screen values span all monitors, so a window on a monitor left of the
            // primary one has a negative left and still passes the left check.
            int MonitorHeight = (int)SystemParameters.VirtualScreenHeight;

            // Example: top 900 and height 400 give 900 - 200 = 700, which must not exceed the
            // virtual screen height; with left at or right of the leftmost screen edge and a width
            // over 50, the saved size is used too. A window saved at top 0 counts as unsaved.
            if (top > 0 && top - (height >> 1) <= MonitorHeight && left >= MonitorLeft && width > 50)
            {

                dialog.Top = top;
                dialog.Left = left;
                dialog.Width = width;
                dialog.Height = height;

            }
            else
            {
                // Only the position is reset; width and height keep whatever the window already
                // has.
                dialog.Top = 100;
                dialog.Left = 20;
            }
        }

        public static void writeWindowPosition2Registry(Window dialog, String regadr, String title)
        {


            // The int casts truncate positions to whole pixels; each value is written as a DWORD,
            // which ReadRegInt reads back through its text form.
            Basis.WriteRegInt(regadr, title + "_Top1", (int)dialog.Top);
            Basis.WriteRegInt(regadr, title + "_Left1", (int)dialog.Left);
            Basis.WriteRegInt(regadr, title + "_Width1", (int)dialog.Width);
            Basis.WriteRegInt(regadr, title + "_Height1", (int)dialog.Height);
        }

        /*
         * Aktuelles Datum
         */

        public static int NowDay()
        {
            // Day of the month, 1 to 31, from the local clock.
            return DateTime.Now.Day;
        }

        public static int NowMonth()
        {
            return DateTime.Now.Month;
        }
        public static int NowYear()
        {
            return DateTime.Now.Year;
        }

        public static String NowDate()
        {
            // Builds day.month.year with day and month zero-padded to two digits and the year
            // unpadded.
            return DateTime.Now.Day.ToString("00") + "." + DateTime.Now.Month.ToString("00") + "." + DateTime.Now.Year.ToString();
        }

        /*
         * Sicherungsroutinen
         */
         

        public static String getDatumBackup()
        {
            // Year first with zero-padded month and day, so names built from it sort by date when
            // sorted as text; hyphens keep it free of the characters DeleteBadFilenameChars
            // strips.
            return DateTime.Now.Year.ToString() + "-" + DateTime.Now.Month.ToString("00") + "-" + DateTime.Now.Day.ToString("00");
        }

        public static String getTimeBackup()
        {
            // Hour in 24-hour form and minute, zero-padded and joined by a hyphen rather than a
            // colon, which CheckFilename rejects in file names.
            return DateTime.Now.Hour.ToString("00") + "-" + DateTime.Now.Minute.ToString("00");
        }


        /*
        * Voll Ersatz für html-Zeichen
        */

        public static String UML(String input)
        {
            // A null input yields an empty string instead of an exception.
            if (input == null) return "";
            // Each umlaut, ß and both angle brackets become decimal numeric character references,
            // e.g. "Größe <5" becomes "Gr&#246;&#223;e &#60;5".
            String result = input.Replace("ä", "&#228;");
            result = result.Replace("ä", "&#228;");
            result = result.Replace("Ä", "&#196;");
            result = result.Replace("ö", "&#246;");
            result = result.Replace("Ö", "&#214;");
            result = result.Replace("ü", "&#252;");
            result = result.Replace("Ü", "&#220;");
            result = result.Replace("ß", "&#223;");
            result = result.Replace(">", "&#62;");
            result = result.Replace("<", "&#60;");
            return result;
        }


        /*
         * Pfad des Hauptprogramms ermitteln und ausgeben
         */
        public static String getProgPath()
        {
            // Element 0 of the command-line arguments is the program path; everything up to and
            // including its last backslash is kept.
            String[] arguments = Environment.GetCommandLineArgs();
            String streampath = "";
            String stream = arguments[0];
            int pos1 = stream.LastIndexOf("\\");
            streampath = stream.Substring(0, pos1 + 1);
            // If element 0 holds no backslash, pos1 is -1, the substring is empty and the result
            // is a lone backslash.
            if (!streampath.EndsWith("\\")) streampath = streampath + "\\";

            return streampath;
        }

        public static MessageBoxResult readYesNoCancel(string message, string title)
        {
            // Returns the button pressed so the caller can tell Yes, No and Cancel apart.
            return MessageBox.Show(message, title, MessageBoxButton.YesNoCancel, MessageBoxImage.Question);
        }
        public static bool readYesNo(string message, string title)
        {
            // Only Yes gives true.
            return MessageBox.Show(message, title, MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.Yes;
        }
        public static void Message(string text, string title)
        {
            // Asterisk shows the information icon; ErrorMsg uses Hand, the error icon.
            MessageBox.Show(text, title, MessageBoxButton.OK, MessageBoxImage.Asterisk);
        }

        public static void ErrorMsg(string text, string title)
        {
            // Used by the registry helpers, the input checks and Dbs to report failures; the box
            // is modal, so the calling code waits until it is closed.
            MessageBox.Show(text, title, MessageBoxButton.OK, MessageBoxImage.Hand);
        }

        /*
         * Verzeichnis  neu anlegen
         */
        public static bool createPath(string path)
        {
            try
            {
                // Creates every missing parent folder too and succeeds if the folder already
                // exists; any exception, such as an invalid path or missing rights, turns into
                // false.
                System.IO.Directory.CreateDirectory(path);
                return true;
            }
            catch
            {
                return false;
            }
        }
        /*
         * Prüft einen vorgegebenen Dateinamen auf nicht verwendete Zeichen
         */
        public static string DeleteBadFilenameChars(string input)
        {
            // Removes a wider set than CheckFilename rejects, including ; , = + [ ] { }, so a
            // non-empty result always passes CheckFilename; "a:b?.txt" becomes "ab.txt". A null
            // input throws.
            string result = input.Replace(";", "");
            result = result.Replace(":", "");
            result = result.Replace(",", "");
            result = result.Replace("=", "");
            result = result.Replace("+", "");
            result = result.Replace("<", "");
            result = result.Replace(">", "");
            result = result.Replace("|", "");
            result = result.Replace("\"", "");
            result = result.Replace("/", "");
            result = result.Replace("\\", "");
            result = result.Replace("[", "");
            result = result.Replace("]", "");
            result = result.Replace("{", "");
            result = result.Replace("}", "");
            result = result.Replace("*", "");
            result = result.Replace("?", "");
            return result;
        }
        public static bool CheckFilename(string filename)
        {
            // An empty name is invalid; a null name throws here.
            if (filename.Length == 0) return false;
            bool back = true;
            // The loop keeps scanning after a hit; any of the nine listed characters makes the
            // whole name invalid, and every other character passes.
            for (int i = 0; i < filename.Length; i++)
            {
                string zeichen = filename.Substring(i, 1);
                switch (zeichen)
                {
                    case "\\":
                        back = false;
                        break;
                    case "/":
                        back = false;
                        break;
                    case ":":
                        back = false;
                        break;
                    case "?":
                        back = false;
                        break;
                    case "*":
                        back = false;
                        break;
                    case "\"":
                        back = false;
                        break;
                    case "<":
                        back = false;
                        break;
                    case ">":
                        back = false;
                        break;
                    case "|":
                        back = false;
                        break;
                }
            }
            return back;
        }
        /*
         * Pfad bzw. Filename
         */

        public static void splitFilename(String pathFilename, out String path, out String filename)
        {

            // Example: "C:\data\x.db" gives path "C:\data\" with its trailing backslash and
            // filename "x.db"; a name without a backslash leaves path empty.
            int stelle = pathFilename.LastIndexOf("\\");
            if (stelle >= 0)
            {
                path = pathFilename.Substring(0, stelle + 1);
                filename = pathFilename.Substring(stelle + 1);
            }
            else
            {

                filename = pathFilename;
                path = "";
            }

        }

        /*
         * Pfad bzw. Filename Endung
         */

        public static void splitFilename(String sPathFilename, out String path, out String name, out String ext)
        {


            String rest = sPathFilename;

            // The path part is cut exactly as in the two-output overload, keeping its trailing
            // backslash.
            int pos = rest.LastIndexOf('\\');
            if (pos >= 0)
            {
                path = rest.Substring(0, pos + 1);
                rest = rest.Substring(pos + 1);
            }
            else
            {
                path = "";
            }

            // The dot is searched only in the file-name part, so dots in folder names are ignored,
            // and ext keeps its dot. Example: "C:\x.y\a.tar.gz" gives name "a.tar" and ext ".gz";
            // ".config" gives an empty name.
            pos = rest.LastIndexOf('.');
            if (pos >= 0)
            {
                name = rest.Substring(0, pos);
                ext = rest.Substring(pos);

            }
            else
            {
                name = rest;
                ext = "";
            }



        }
        /*
         * extract path path header
         */
        public static string HeaderFolder(string path)
        {
            // Paths of three characters or fewer, such as a drive root "C:\", are returned
            // unchanged.
            if (path.Length <= 3)
            {
                return path;
            }
            // A trailing backslash is dropped so the last segment is a folder name, not an empty
            // string.
            if (path.EndsWith("\\"))
            {
                path = path.Substring(0, (path.Length - 1));
            }
            int stelle = path.LastIndexOf("\\");
            if (stelle >= 0)
            {
                // Two segments or fewer mean a drive plus one folder, short enough to show whole.
                // Example: "C:\a\b\c\" becomes "C:\a\b\c", splits into four segments, and is
                // shortened to its first three characters plus the last segment: "C:\...c".
                string[] array = path.Split(new string[] { "\\" }, StringSplitOptions.None);
                if (array.Length <= 2) return path;
                return (path.Substring(0, 3)) + "..." + (path.Substring(stelle + 1));
            }
            return path;
        }

        /*
        * letzten Ordner aus dem Dateinamen holen
        */
        public static string getLastFolder(string path)
        {
            // As in HeaderFolder, short paths return as given and a trailing backslash is ignored;
            // "C:\a\b\" gives "b", and a file path such as "C:\a\x.db" gives "x.db".
            if (path.Length <= 3)
            {
                return path;
            }
            if (path.EndsWith("\\"))
            {
                path = path.Substring(0, (path.Length - 1));
            }
            int stelle = path.LastIndexOf("\\");
            if (stelle >= 0)
            {
                return path.Substring(stelle + 1);
            }
            return path;
        }
        /*
        * Pfad aus Dateinamen extrahieren
        */
        public static String getPath(String filename)
        {
            // Keeps the trailing backslash, e.g. "C:\a\x.db" gives "C:\a\", so a file name can be
            // appended directly.
            int stelle = filename.LastIndexOf("\\");
            if (stelle >= 0)
            {
                return filename.Substring(0, stelle + 1);
            }
            else
            {
                return "";
            }
        }
        /*
       * Datei aus Path/Filename extrahieren
       */
        public static String getFilename(String sPathFilename)
        {
            // Everything after the last backslash; a string without one is returned whole.
            int pos = sPathFilename.LastIndexOf('\\');
            if (pos >= 0)
            {
                String filename = sPathFilename.Substring(pos + 1);
                return filename;
            }
            else
            {
                return sPathFilename;
            }




        }

        /*
         * Registry
         */
        public static String ReadRegString(String root, String KeyName)
        {
            String sResult;
            try
            {
                using Microsoft.Win32.RegistryKey hkey = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(root);

                // OpenSubKey returns null for a missing key, which reads as an empty string like a
                // missing value.
                if (hkey == null)
                {
                    return "";
                }


                if (hkey.GetValue(KeyName) == null)
                    sResult = ""; //# not found = blank string
                else
                    sResult = hkey.GetValue(KeyName).ToString();

                return sResult;
            }
            catch (Exception e)
            {
                // Any exception, for example missing access rights, shows the full exception text
                // and gives an empty string, the same result as a missing value.
                Basis.ErrorMsg(e.ToString(), "Writing registry " + KeyName.ToUpper());
                return "";
            }

        }

        public static long ReadRegLong(String root, String KeyName)
        {
            long dwRegResult;
            try
            {
                using Microsoft.Win32.RegistryKey hkey = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(root);

                if (hkey == null)
                {
                    return 0;

                }
                if (hkey.GetValue(KeyName) == null)
                    dwRegResult = 0;
                else
                {
                    String dummy = hkey.GetValue(KeyName).ToString();
                    // The value is read as text and converted; text that is not an unsigned whole
                    // number, such as "-5", throws, is reported, and gives 0.
                    dwRegResult = (long)Convert.ToUInt64(dummy);
                }
                return dwRegResult;
            }
            catch (Exception e)
            {
                Basis.ErrorMsg(e.ToString(), "Reading registry long" + KeyName.ToUpper());
                return 0;
            }

        }

        public static int ReadRegInt(String root, String KeyName)
        {
            int dwRegResult;
            try
            {
                using Microsoft.Win32.RegistryKey hkey = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(root);

                if (hkey == null)
                {
                    return 0;

                }
                if (hkey.GetValue(KeyName) == null)
                    dwRegResult = 0;
                else
                {
                    String dummy = hkey.GetValue(KeyName).ToString();
                    // The value goes through its text form, so both a DWORD written by WriteRegInt
                    // and a string holding a decimal number work; text that is not a number throws
                    // and yields 0 after the error box.
                    dwRegResult = Convert.ToInt32(dummy);
                }
                return dwRegResult;
            }
            catch (Exception e)
            {
                Basis.ErrorMsg(e.ToString(), "Reading registry int" + KeyName.ToUpper());
                return 0;
            }

        }

        public static UInt64 ReadRegULong(String root, String KeyName)
        {
            String dummy;
            UInt64 dwRegResult = 0;
            try
            {
                using Microsoft.Win32.RegistryKey hkey = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(root);

                if (hkey == null)
                {
                    return 0;

                }
                if (hkey.GetValue(KeyName) == null)
                    dwRegResult = 0;
                else
                {
                    dummy = hkey.GetValue(KeyName).ToString();
                    // A QWORD written by WriteRegULong reads back through its decimal text form.
                    dwRegResult = Convert.ToUInt64(dummy);

                }
                return dwRegResult;
            }
            catch (Exception e)
            {
                Basis.ErrorMsg(e.ToString(), "Reading registry double" + KeyName.ToUpper());
                return 0;
            }

        }

        public static double ReadRegDouble(String root, String KeyName)
        {
            String dummy;
            double dwRegResult = 0;
            try
            {
                using Microsoft.Win32.RegistryKey hkey = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(root);

                if (hkey == null)
                {
                    return 0;

                }
                if (hkey.GetValue(KeyName) == null)
                    dwRegResult = 0;
                else
                {
                    dummy = hkey.GetValue(KeyName).ToString();
                    dwRegResult = Convert.ToDouble(dummy);

                }
                return dwRegResult;
            }
            catch (Exception e)
            {
                Basis.ErrorMsg(e.ToString(), "Reading registry double" + KeyName.ToUpper());
                return 0;
            }

        }

        public static bool ReadRegBool(String root, String KeyName)
        {
            bool bRegResult;
            try
            {
                using Microsoft.Win32.RegistryKey hkey = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(root);

                if (hkey == null)
                {
                    return false;
                }


                if (hkey.GetValue(KeyName) == null)
                    bRegResult = false;
                else
                {
                    // The unboxing cast needs a DWORD as written by WriteRegBool; any other stored
                    // kind, such as a string or QWORD, throws and reads as false after an error
                    // box. Only 1 counts as true.
                    int dummy = (int)(hkey.GetValue(KeyName));
                    bRegResult = (dummy == 1);
                }

                return bRegResult;
            }
            catch (Exception e)
            {
                Basis.ErrorMsg(e.ToString(), "Reading registry bool" + KeyName.ToUpper());
                return false;
            }
        }

        public static bool WriteRegString(String root, String KeyName, String Value)
        {
            try
            {
                using Microsoft.Win32.RegistryKey hkey = Microsoft.Win32.Registry.CurrentUser.CreateSubKey(root);

                // CreateSubKey opens the key under HKEY_CURRENT_USER or creates it along with any
                // missing parent keys, so a first write succeeds on a fresh profile.
                if (hkey == null)
                {
                    return false;

                }

                hkey.SetValue(KeyName, Value, Microsoft.Win32.RegistryValueKind.String);


                return true;
            }
            catch (Exception e)
            {
                Basis.ErrorMsg(e.ToString(), "Writing registry string" + KeyName.ToUpper());
                return false;
            }

        }

        public static bool WriteRegULong(String root, String KeyName, UInt64 Value)
        {
            try
            {
                using Microsoft.Win32.RegistryKey hkey = Microsoft.Win32.Registry.CurrentUser.CreateSubKey(root);

                if (hkey == null)
                {
                    return false;

                }

                // Stored with the QWORD kind, a 64-bit registry value like the parameter.
                hkey.SetValue(KeyName, Value, Microsoft.Win32.RegistryValueKind.QWord);


                return true;
            }
            catch (Exception e)
            {
                Basis.ErrorMsg(e.ToString(), "Writing registry long" + KeyName.ToUpper());
                return false;
            }
        }

        public static bool WriteRegInt(String root, String KeyName, int Value)
        {
            try
            {
                using Microsoft.Win32.RegistryKey hkey = Microsoft.Win32.Registry.CurrentUser.CreateSubKey(root);

                if (hkey == null)
                {
                    return false;

                }
                // An int maps directly onto the 32-bit DWORD kind, negative values included.
                hkey.SetValue(KeyName, Value, Microsoft.Win32.RegistryValueKind.DWord);


                return true;
            }
            catch (Exception e)
            {
                Basis.ErrorMsg(e.ToString(), "Writing registry int" + KeyName.ToUpper());
                return false;
            }
        }

        public static bool WriteRegDouble(String root, String KeyName, double Value)
        {
            try
            {
                using Microsoft.Win32.RegistryKey hkey = Microsoft.Win32.Registry.CurrentUser.CreateSubKey(root);

                if (hkey == null)
                {
                    return false;

                }

                // Stored as text; ToString uses the current culture, so the decimal separator
                // depends on the user's settings.
                hkey.SetValue(KeyName, Value.ToString(), Microsoft.Win32.RegistryValueKind.String);


                return true;
            }
            catch (Exception e)
            {
                Basis.ErrorMsg(e.ToString(), "Writing registry double" + KeyName.ToUpper());
                return false;
            }
        }

        public static bool WriteRegBool(String root, String KeyName, bool Value)
        {
            try
            {
                using Microsoft.Win32.RegistryKey hkey = Microsoft.Win32.Registry.CurrentUser.CreateSubKey(root);

                if (hkey == null)
                {
                    return false;

                }

                // Written as DWORD 1 or 0, the form ReadRegBool expects.
                if (Value)
                    hkey.SetValue(KeyName, 1, Microsoft.Win32.RegistryValueKind.DWord);
                else
                    hkey.SetValue(KeyName, 0, Microsoft.Win32.RegistryValueKind.DWord);

                return true;
            }
            catch (Exception e)
            {
                Basis.ErrorMsg(e.ToString(), "Writing registry bool" + KeyName.ToUpper());
                return false;
            }


        }


        /*
         * Prüfung eingabe
         */
        public static bool tryDecimal(string error, TextBox tItem, out decimal deci)
        {
            // Commas become dots, so "3,5" and "3.5" both give 3.5 under the invariant culture;
            // only a decimal point is allowed, so a sign, thousands grouping or a second separator
            // make the parse fail and show the caller's message.
            if (!decimal.TryParse(tItem.Text.Trim().Replace(',', '.'), System.Globalization.NumberStyles.AllowDecimalPoint, System.Globalization.CultureInfo.InvariantCulture, out deci))
            {
                ErrorMsg(error, "Hinweis");
                // Focus goes back to the box so the user can correct the entry at once.
                tItem.Focus();
                return false;
            }
            // Zero and values below 0.1, such as 0.05, are refused as not positive.
            if (deci < 0.1M)
            {
                ErrorMsg("Bitte geben Sie einen positiven Wert ein", "Hinweis");
                tItem.Focus();
                return false;
            }
            return true;
        }
        /*
         * Prüfung eingabe
         */
        public static bool tryDecimalPosNeg(string error, TextBox tItem, out decimal deci)
        {
            // There is no lower bound here, and a leading sign is allowed.
            if (!decimal.TryParse(tItem.Text.Trim().Replace(',', '.'), System.Globalization.NumberStyles.AllowDecimalPoint | System.Globalization.NumberStyles.AllowLeadingSign, System.Globalization.CultureInfo.InvariantCulture, out deci))
            {
                ErrorMsg(error, "Hinweis");
                tItem.Focus();
                return false;
            }
            // Negative values and zero are accepted, e.g. "-2,5" gives -2.5.
            return true;
        }

        public static bool tryDouble(string error, TextBox tItem, out double dValue)
        {
            // Same parsing as tryDecimal, but zero is accepted because only values below 0 are
            // refused.
            if (!double.TryParse(tItem.Text.Trim().Replace(',', '.'), System.Globalization.NumberStyles.AllowDecimalPoint, System.Globalization.CultureInfo.InvariantCulture, out dValue))
            {
                ErrorMsg(error, "Hinweis");
                tItem.Focus();
                return false;
            }
            if (dValue < 0)
            {
                ErrorMsg("Bitte geben Sie einen positiven Wert ein", "Hinweis");
                tItem.Focus();
                return false;
            }
            return true;
        }
        public static bool tryInt(string error, TextBox tItem, out int iValue)
        {
            // Uses the current culture with default integer rules, so a leading sign and
            // surrounding spaces are accepted; no comma is replaced, so "3,5" fails.
            if (!int.TryParse(tItem.Text.Trim(), out iValue))
            {
                ErrorMsg(error, "Hinweis");
                tItem.Focus();
                return false;
            }
            // Comparing against 0.1 refuses zero and every negative number, so only 1 and above
            // pass.
            if (iValue < 0.1M)
            {
                ErrorMsg("Bitte geben Sie einen positiven Wert ein", "Hinweis");
                tItem.Focus();
                return false;
            }
            return true;
        }


    }
}
