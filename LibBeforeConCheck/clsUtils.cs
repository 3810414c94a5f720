/*
 * Compares dotted version strings, reads a registry value or checks that a registry key exists
 * from a full textual path that starts with a hive name, and loads an XML file into a caller's
 * document. The methods are static, share no state and can be called in any order. Both registry
 * methods split the path the same way. They try the process's default registry view first, then
 * the 64-bit view, and turn most failures into "" or false rather than throwing. The version
 * comparer falls back to a text comparison when a segment isn't numeric.
 */
using Microsoft.Win32;
using Microsoft.VisualBasic;
using System;
using System.Xml;

namespace LibBeforeConCheck
{
    /// <summary>
    /// Holds only static methods and no fields, so callers need no instance.
    /// </summary>
    public class clsUtils
    {
        /// <summary>
        /// Returns 1 when ver_Src is the higher version, -1 when it is lower and 0 when the two are
        /// equal. Null or empty inputs count as "0", so null against "0.0" gives 0.
        /// </summary>
        public static int VerString_Check(string ver_Src, string ver_Tar)
        {
            // Stays 0 until a differing segment is found, so an exception other than
            // FormatException also yields 0.
            int ret_Int = 0;

            try
            {
                string[] str_Array1;
                string[] str_Array2;

                // Pads the shorter string with ".0" segments, then loops to split again. The
                // second pass finds equal counts and breaks. Example: "1.2" against "1.2.3"
                // becomes "1.2.0" against "1.2.3", and the third pair, 0 against 3, gives -1.
                while (true)
                {
                    // Null or empty become "0" here, so Split never runs on null.
                    if (String.IsNullOrEmpty(ver_Src)) ver_Src = "0";
                    if (String.IsNullOrEmpty(ver_Tar)) ver_Tar = "0";

                    // Split keeps empty entries, so "1..2" has three segments.
                    str_Array1 = ver_Src.Split('.');
                    str_Array2 = ver_Tar.Split('.');

                    if (str_Array1.Length == str_Array2.Length) break;

                    if (str_Array1.Length > str_Array2.Length)
                    {
                        int temp = str_Array1.Length - str_Array2.Length;

                        for (int i = 0; i <= (temp - 1); i++)
                        {
                            ver_Tar += ".0";
                        }
                    }
                    else
                    {
                        int temp = str_Array2.Length - str_Array1.Length;

                        for (int i = 0; i <= (temp - 1); i++)
                        {
                            ver_Src += ".0";
                        }
                    }
                }

                // Compares segment by segment as numbers, so "1.10" is above "1.9" because 10 > 9.
                // The first unequal pair decides and breaks. Equal pairs leave ret_Int at 0 and
                // move on.
                for (int i = 0; i < str_Array1.Length; i++)
                {
                    string temp1 = str_Array1[i];
                    string temp2 = str_Array2[i];

                    // An empty segment, as in "1..2", counts as 0.
                    if (String.IsNullOrEmpty(temp1)) temp1 = "0";
                    if (String.IsNullOrEmpty(temp2)) temp2 = "0";

                    if (Convert.ToDouble(temp1) > 0 && Convert.ToDouble(temp2) > 0)
                    {
                        if (Convert.ToDouble(temp1) == Convert.ToDouble(temp2))
                        {
                            ret_Int = 0;
                        }
                        else if (Convert.ToDouble(temp1) > Convert.ToDouble(temp2))
                        {
                            ret_Int = 1;
                            break;
                        }
                        else
                        {
                            ret_Int = -1;
                            break;
                        }
                    }
                    else
                    {
                        if (Convert.ToDouble(temp1) == Convert.ToDouble(temp2))
                        {
                            ret_Int = 0;
                        }
                        else if (Convert.ToDouble(temp1) > Convert.ToDouble(temp2))
                        {
                            ret_Int = 1;
                            break;
                        }
                        else
                        {
                            ret_Int = -1;
                            break;
                        }
                    }
                }
            }
            catch (FormatException ex)
            {
                // Non-numeric versions are compared as whole uppercased strings with the
                // culture-aware string.Compare, so letter case doesn't matter. The strings may
                // already carry the ".0" padding added above. Example: "1.b" against "1.A" gives
                // 1.
                ver_Src = ver_Src.ToUpper();
                ver_Tar = ver_Tar.ToUpper();

                int comp = string.Compare(ver_Src, ver_Tar);

                if (comp == 0)
                {
                    ret_Int = 0;
                }
                else if (comp > 0)
                {
                    ret_Int = 1;
                }
                else
                {
                    ret_Int = -1;
                }
            }
            catch (Exception ex)
            {
            }
            finally
            {
            }

            return ret_Int;
        }

        /// <summary>
        /// Reads one registry value named by a full path such as
        /// "HKEY_CURRENT_USER\Software\App\Version", where the text after the last backslash is the
        /// value name. Returns the value as text, or "" when the hive isn't recognised, the key or
        /// value is missing, or any step fails.
        /// </summary>
        public static string GetRegString(string path)
        {
            // The first name in this order that occurs anywhere in the path, matched
            // case-sensitively, picks the hive.
            string[] regBase = 
            {
                    "HKEY_LOCAL_MACHINE",		//=0
				    "HKEY_CLASSES_ROOT",		//=1
				    "HKEY_CURRENT_USER",		//=2
				    "HKEY_USERS",				//=3
				    "HKEY_CURRENT_CONFIG",		//=4
				    "HKEY_DYN_DATA",	//=5
				    "HKEY_PERFORMANCE_DATA"	//=6
            };

            string ret = string.Empty;

            // A null path throws from Contains here, outside any try block.
            foreach (string str in regBase)
            {
                if (path.Contains(str))
                {
                    RegistryKey rk = null;

                    try
                    {
                        // Collapses doubled separators, as found in escaped paths, so the index
                        // math below sees single backslashes.
                        path = path.Replace("\\\\", "\\");

                        // InStr and InStrRev return 1-based positions, which equal the 0-based
                        // index just past each backslash. For
                        // "HKEY_CURRENT_USER\Software\App\Version" they are 18 for the first
                        // backslash and 31 for the last.
                        int headF1 = Microsoft.VisualBasic.Strings.InStr(1, path, "\\", CompareMethod.Text);
                        int reverF1 = Microsoft.VisualBasic.Strings.InStrRev(path, "\\", (path.Length), CompareMethod.Text);

                        // Continuing the example, cutFront is "Software\App\Version". midPath
                        // takes 31 - 18 = 13 characters, "Software\App\", keeping the trailing
                        // backslash. qVal is "Version".
                        string cutFront = path.Substring(headF1, (path.Length) - headF1);
                        string midPath = cutFront.Substring(0, reverF1 - headF1);
                        string qVal = path.Substring(reverF1, (path.Length) - reverF1);

                        // Every case follows the same two steps with its own hive: the default
                        // view first, then the 64-bit view.
                        switch (str)
                        {
                            case "HKEY_LOCAL_MACHINE":
                                // In the default view, which for a 32-bit process on 64-bit
                                // Windows is the redirected 32-bit view, a missing value makes
                                // ToString throw, and the inner catch turns that into "".
                                rk = Registry.LocalMachine.OpenSubKey(midPath);
                                try
                                {
                                    if (rk == null) ret = "";
                                    else ret = rk.GetValue(qVal).ToString();
                                }
                                catch
                                {
                                    ret = "";
                                }

                                // An empty result discards the first key, so the lookup is retried
                                // in the 64-bit view. The result can be empty because the key is
                                // missing, the value is missing or the value's text is empty.
                                if (ret == "") rk = null;
                                if (rk == null)
                                {
                                    // OpenBaseKey with Registry64 reaches the 64-bit view whatever
                                    // the process bitness.
                                    rk = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry64);
                                    // The 64-bit key is opened for reading. A missing key
                                    // returns "" at once. A missing value makes ToString throw,
                                    // and the outer catch turns that into "".
                                    rk = rk.OpenSubKey(midPath);
                                    if (rk == null) return "";
                                }
                                ret = rk.GetValue(qVal).ToString();
                                break;
                            case "HKEY_CLASSES_ROOT":
                                rk = Registry.ClassesRoot.OpenSubKey(midPath);
                                try
                                {
                                    if (rk == null) ret = "";
                                    else ret = rk.GetValue(qVal).ToString();
                                }
                                catch
                                {
                                    ret = "";
                                }

                                if (ret == "") rk = null;
                                if (rk == null)
                                {
                                    rk = RegistryKey.OpenBaseKey(RegistryHive.ClassesRoot, RegistryView.Registry64);
                                    rk = rk.OpenSubKey(midPath);
                                    if (rk == null) return "";
                                }
                                ret = rk.GetValue(qVal).ToString();
                                break;
                            case "HKEY_CURRENT_USER":
                                rk = Registry.CurrentUser.OpenSubKey(midPath);
                                try
                                {
                                    if (rk == null) ret = "";
                                    else ret = rk.GetValue(qVal).ToString();
                                }
                                catch
                                {
                                    ret = "";
                                }

                                if (ret == "") rk = null;
                                if (rk == null)
                                {
                                    rk = RegistryKey.OpenBaseKey(RegistryHive.CurrentUser, RegistryView.Registry64);
                                    rk = rk.OpenSubKey(midPath);
                                    if (rk == null) return "";
                                }
                                ret = rk.GetValue(qVal).ToString();
                                break;
                            case "HKEY_USERS":
                                rk = Registry.Users.OpenSubKey(midPath);
                                try
                                {
                                    if (rk == null) ret = "";
                                    else ret = rk.GetValue(qVal).ToString();
                                }
                                catch
                                {
                                    ret = "";
                                }

                                if (ret == "") rk = null;
                                if (rk == null)
                                {
                                    rk = RegistryKey.OpenBaseKey(RegistryHive.Users, RegistryView.Registry64);
                                    rk = rk.OpenSubKey(midPath);
                                    if (rk == null) return "";
                                }
                                ret = rk.GetValue(qVal).ToString();
                                break;
                            case "HKEY_CURRENT_CONFIG":
                                rk = Registry.CurrentConfig.OpenSubKey(midPath);
                                try
                                {
                                    if (rk == null) ret = "";
                                    else ret = rk.GetValue(qVal).ToString();
                                }
                                catch
                                {
                                    ret = "";
                                }

                                if (ret == "") rk = null;
                                if (rk == null)
                                {
                                    rk = RegistryKey.OpenBaseKey(RegistryHive.CurrentConfig, RegistryView.Registry64);
                                    rk = rk.OpenSubKey(midPath);
                                    if (rk == null) return "";
                                }
                                ret = rk.GetValue(qVal).ToString();
                                break;
                            case "HKEY_PERFORMANCE_DATA":
                                rk = Registry.PerformanceData.OpenSubKey(midPath);
                                try
                                {
                                    if (rk == null) ret = "";
                                    else ret = rk.GetValue(qVal).ToString();
                                }
                                catch
                                {
                                    ret = "";
                                }

                                if (ret == "") rk = null;
                                if (rk == null)
                                {
                                    rk = RegistryKey.OpenBaseKey(RegistryHive.PerformanceData, RegistryView.Registry64);
                                    rk = rk.OpenSubKey(midPath);
                                    if (rk == null) return "";
                                }
                                ret = rk.GetValue(qVal).ToString();
                                break;
                            // HKEY_DYN_DATA is listed above but has no case, so such paths fall
                            // here and return "".
                            default:
                                break;
                        }
                    }
                    catch
                    {
                        // Any exception from the index math or the 64-bit lookup, such as a
                        // missing value or a denied key, ends the call with "".
                        return "";
                    }
                    // Stops after the first matching hive name, so later names in the list are
                    // never tried.
                    break;
                }
            }

            // Still "" when no hive name occurs in the path.
            return ret;
        }

        /// <summary>
        /// Reports whether the registry key named by a full path like
        /// "HKEY_LOCAL_MACHINE\Software\App" exists, trying the default view and then the 64-bit
        /// view. Unlike GetRegString, the whole text after the hive is the key, and no value name
        /// is split off.
        /// </summary>
        public static bool GetRegKey(string path)
        {
            string[] regBase ={ 
                              "HKEY_LOCAL_MACHINE",		//=0
							  "HKEY_CLASSES_ROOT",		//=1
							  "HKEY_CURRENT_USER",		//=2
							  "HKEY_USERS",				//=3
							  "HKEY_CURRENT_CONFIG",		//=4
							  "HKEY_DYN_DATA",			//=5
							  "HKEY_PERFORMANCE_DATA"	//=6
						  };

            foreach (string str in regBase)
            {
                if (path.Contains(str))
                {
                    RegistryKey rk = null;

                    try
                    {
                        path = path.Replace("\\\\", "\\");

                        int headF1 = Microsoft.VisualBasic.Strings.InStr(1, path, "\\", CompareMethod.Text);
                        int reverF1 = Microsoft.VisualBasic.Strings.InStrRev(path, "\\", (path.Length), CompareMethod.Text);

                        // cutFront is the full key path after the hive, for example "Software\App"
                        // for "HKEY_LOCAL_MACHINE\Software\App".
                        string cutFront = path.Substring(headF1, (path.Length) - headF1);

                        switch (str)
                        {
                            case "HKEY_LOCAL_MACHINE":
                                // A key found in the default view returns true at once. Only a
                                // null result goes on to the 64-bit view.
                                rk = Registry.LocalMachine.OpenSubKey(cutFront);
                                try
                                {
                                    if (rk != null) return true;
                                }
                                catch
                                {
                                }

                                if (rk == null)
                                {
                                    // This is the second attempt, through the 64-bit view, opened
                                    // for reading.
                                    rk = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry64);
                                    rk = rk.OpenSubKey(cutFront);
                                    // A key that exists only in the 64-bit view still counts.
                                    // Absence in both views gives false.
                                    if (rk != null) return true;
                                    else return false;
                                }
                                break;
                            case "HKEY_CLASSES_ROOT":
                                rk = Registry.ClassesRoot.OpenSubKey(cutFront);
                                try
                                {
                                    if (rk != null) return true;
                                }
                                catch
                                {
                                }

                                if (rk == null)
                                {
                                    rk = RegistryKey.OpenBaseKey(RegistryHive.ClassesRoot, RegistryView.Registry64);
                                    rk = rk.OpenSubKey(cutFront);
                                    if (rk != null) return true;
                                    else return false;
                                }
                                break;
                            case "HKEY_CURRENT_USER":
                                rk = Registry.CurrentUser.OpenSubKey(cutFront);
                                try
                                {
                                    if (rk != null) return true;
                                }
                                catch
                                {
                                }

                                if (rk == null)
                                {
                                    rk = RegistryKey.OpenBaseKey(RegistryHive.CurrentUser, RegistryView.Registry64);
                                    rk = rk.OpenSubKey(cutFront);
                                    if (rk != null) return true;
                                    else return false;
                                }
                                break;
                            case "HKEY_USERS":
                                rk = Registry.Users.OpenSubKey(cutFront);
                                try
                                {
                                    if (rk != null) return true;
                                }
                                catch
                                {
                                }

                                if (rk == null)
                                {
                                    rk = RegistryKey.OpenBaseKey(RegistryHive.Users, RegistryView.Registry64);
                                    rk = rk.OpenSubKey(cutFront);
                                    if (rk != null) return true;
                                    else return false;
                                }
                                break;
                            case "HKEY_CURRENT_CONFIG":
                                rk = Registry.CurrentConfig.OpenSubKey(cutFront);
                                try
                                {
                                    if (rk != null) return true;
                                }
                                catch
                                {
                                }

                                if (rk == null)
                                {
                                    rk = RegistryKey.OpenBaseKey(RegistryHive.CurrentConfig, RegistryView.Registry64);
                                    rk = rk.OpenSubKey(cutFront);
                                    if (rk != null) return true;
                                    else return false;
                                }
                                break;
                            case "HKEY_PERFORMANCE_DATA":
                                rk = Registry.PerformanceData.OpenSubKey(cutFront);
                                try
                                {
                                    if (rk != null) return true;
                                }
                                catch
                                {
                                }

                                if (rk == null)
                                {
                                    rk = RegistryKey.OpenBaseKey(RegistryHive.PerformanceData, RegistryView.Registry64);
                                    rk = rk.OpenSubKey(cutFront);
                                    if (rk != null) return true;
                                    else return false;
                                }
                                break;
                            default:
                                break;
                        }
                    }
                    catch
                    {
                        // Failures such as denied access report false rather than throwing.
                        return false;
                    }

                    // Only the first matching hive is examined. When no hive name matches at all,
                    // the method returns false below.
                    break;
                }
            }

            return false;
        }

        /// <summary>
        /// Loads the XML file at path into the caller's document and returns true. When the file
        /// doesn't exist, it sets the caller's reference to null and returns false, so callers must
        /// check the result before using par_xml again.
        /// </summary>
        public static bool OpenStrXml(ref XmlDocument par_xml, string path)
        {
            bool ret = false;

            if (System.IO.File.Exists(path))
            {
                // Whitespace-only nodes are skipped. With XmlResolver set to null, no external
                // DTDs or entities are fetched while loading.
                XmlTextReader textReader = new XmlTextReader(path);
                textReader.WhitespaceHandling = WhitespaceHandling.None;
                textReader.XmlResolver = null;
                // Parse errors from Load propagate to the caller, but finally still closes the
                // reader so the file isn't left open. par_xml must be non-null when the file
                // exists, or Load throws.
                try
                {
                    par_xml.Load(textReader);
                }
                finally
                {
                    textReader.Close();
                }
                // Reached only after Load returned without throwing.
                ret = true;
            }
            else
            {
                par_xml = null;
                ret = false;
            }
            return ret;
        }
    }
}
