/*
 * Evaluates install-condition strings against the local machine and reduces each one to a
 * clsEnum.Setup result: PASS, UPGRADE_PASS, DOWNGRADE or NOTHING. CheckInstall splits a compound
 * condition on "&&" and "||". It cuts the type, string, value and original-value lists in step and
 * sends each segment to CheckConditionDetailed. That method upper-cases the inputs and dispatches
 * on the type to the registry, hardware-key, file or version-field checks. Many version and date
 * checks end in CheckedSpecial, which turns VerString_Check's -1, 0 or 1 into a Setup value, and
 * file checks resolve their leading path token through GetDefaultPath. In several fields "^!^"
 * separates a leading part, such as the operator NOT, from the rest.
 */
using System;
using System.Diagnostics;
using System.Linq;
using System.Management;
using System.Runtime.InteropServices;
using LibGlobal;
using Microsoft.VisualBasic;

namespace LibBeforeConCheck
{
    public class clsInstallCheck
    {
        /// <summary>
        /// The instance callers use; because the constructor below is private, no other instance
        /// can be created outside the class.
        /// </summary>
        public static clsInstallCheck Instance = new clsInstallCheck();

        #region "Constructor"

        private clsInstallCheck()
        {
        }

        #endregion

        /// <summary>
        /// Turns off WOW64 file system redirection for the calling thread and stores the previous
        /// state in ptr. That value must be handed to Wow64RevertWow64FsRedirection on the same
        /// thread to restore it. GetFileFind uses the pair around a single existence check.
        /// </summary>
        [DllImport("kernel32.dll", EntryPoint = "Wow64DisableWow64FsRedirection", SetLastError = true)]
        private static extern bool Wow64DisableWow64FsRedirection(ref IntPtr ptr);

        [DllImport("kernel32.dll", EntryPoint = "Wow64RevertWow64FsRedirection", SetLastError = true)]
        public static extern bool Wow64RevertWow64FsRedirection(IntPtr ptr);

        /// <summary>
        /// Overload for callers without original values: orgValue is passed as an empty string, so
        /// each segment receives an empty orgstr. CheckDriverDate, CheckDriverType and
        /// CheckDriverVer without "^!^" then return NOTHING for it.
        /// </summary>
        public clsEnum.Setup CheckInstall(string install_con, string install_str, string install_value, string install_check)
        {
            return CheckInstall(install_con, install_str, install_value, "", install_check);
        }

        /// <summary>
        /// Reports whether Windows lists the given hotfix in Win32_QuickFixEngineering. Backslashes
        /// and single quotes are escaped so the id stays inside the quoted WQL literal. A null id
        /// becomes an empty string and is searched as such.
        /// </summary>
        public bool CheckHotfixInstall(string hotfixid)
        {
            var safeHotfixId = (hotfixid ?? "").Replace("\\", "\\\\").Replace("'", "\\'");
            var query = "SELECT HotfixID, Description FROM Win32_QuickFixEngineering Where HotfixID = '" + safeHotfixId + "'";

            // The searcher is built from the query alone, so it runs against the default WMI
            // namespace on the local machine.
            var searchProcedure = new ManagementObjectSearcher(query);
            var returnCollection = searchProcedure.Get();

            // Any enumerated result means the hotfix matched, so the first one returns true; an
            // empty result set falls through to false.
            foreach (ManagementObject MO in returnCollection)
            {
                return true;
            }

            return false;
        }

        public clsEnum.Setup CheckInstall(string install_con, string install_str, string install_value, string orgValue, string install_check)
        {
            // An empty condition or the literal "0" means there is nothing to check, which counts
            // as PASS.
            if (install_con.Equals("") || install_con.Equals("0"))
                return clsEnum.Setup.PASS;
            // Compound condition: segments are cut from the front one at a time and combined left
            // to right, with no precedence between "&&" and "||". install_str, install_value and
            // orgValue must carry the same separators in the same places, because each is cut at
            // its own first separator of the kind found in install_con.
            if (install_con.Contains("&&") || install_con.Contains("||"))
            {
                var retvalue = clsEnum.Setup.NOTHING;
                var curvalue = clsEnum.Setup.NOTHING;
                int i;
                string costr, strstr, valuestr, orgstr;
                var j = 0;
                var nextJoinedBy = "";
                var joinedBy = "";

                do
                {
                    // The operator joining this segment to the running result is the one found
                    // when the previous segment was cut. For "A&&B||C", A is taken as is, B is
                    // joined by "&&" and C by "||".
                    joinedBy = nextJoinedBy;
                    try
                    {
                        // 변수 값을 가져오고 조건문 하나씩 잘라냄
                        if (Strings.InStr(1, install_con.ToUpperInvariant().Trim(), "&&") > 0)
                        {
                            // "&&" is looked for before "||" anywhere in what remains, so when
                            // both remain the segment is everything before the first "&&". InStr
                            // is 1-based, so i is the position of the first "&". Substring(0, i -
                            // 1) is the text before it and Substring(i + 1) starts just after the
                            // second "&": for "REG&&FILE", i is 4, giving "REG" and "FILE".
                            i = Strings.InStr(1, install_con.ToUpperInvariant().Trim(), "&&");
                            if (i != 0)
                                costr = install_con.Substring(0, i - 1);
                            else
                                costr = "";
                            if (i != 0)
                                install_con = install_con.Substring(i + 1, install_con.Length - (i + 1));
                            else
                                install_con = "";
                            // If install_str has no "&&", both its segment and its remainder
                            // become empty, so this and every later segment receive an empty
                            // string.
                            i = Strings.InStr(1, install_str.ToUpperInvariant().Trim(), "&&");
                            if (i != 0)
                                strstr = install_str.Substring(0, i - 1);
                            else
                                strstr = "";
                            if (i != 0)
                                install_str = install_str.Substring(i + 1, install_str.Length - (i + 1));
                            else
                                install_str = "";
                            i = Strings.InStr(1, install_value.ToUpperInvariant().Trim(), "&&");
                            if (i != 0)
                                valuestr = install_value.Substring(0, i - 1);
                            else
                                valuestr = "";
                            if (i != 0)
                                install_value = install_value.Substring(i + 1, install_value.Length - (i + 1));
                            else
                                install_value = "";
                            // Unlike the other lists, an orgValue without "&&" is passed whole to
                            // this segment and kept unchanged for the next one, so a single
                            // original value can serve every segment.
                            i = Strings.InStr(1, orgValue.ToUpperInvariant().Trim(), "&&");
                            if (i != 0)
                                orgstr = orgValue.Substring(0, i - 1);
                            else
                                orgstr = orgValue;
                            if (i != 0)
                            {
                                orgValue = orgValue.Substring(i + 1, orgValue.Length - (i + 1));
                            }

                            // Evaluated only after all four lists have been cut, so a check that
                            // throws still leaves them positioned at the next segment.
                            curvalue = CheckConditionDetailed(costr, strstr, valuestr, orgstr, install_check);
                            nextJoinedBy = "&&";
                        }
                        else if (Strings.InStr(1, install_con.ToUpperInvariant().Trim(), "||") > 0)
                        {
                            // Same cutting as the "&&" branch, reached only when no "&&" remains:
                            // for "FILE||REG", i is 5, giving "FILE" and "REG".
                            i = Strings.InStr(1, install_con.ToUpperInvariant().Trim(), "||");
                            if (i != 0)
                                costr = install_con.Substring(0, i - 1);
                            else
                                costr = "";
                            if (i != 0)
                                install_con = install_con.Substring(i + 1, install_con.Length - (i + 1));
                            else
                                install_con = "";
                            i = Strings.InStr(1, install_str.ToUpperInvariant().Trim(), "||");
                            if (i != 0)
                                strstr = install_str.Substring(0, i - 1);
                            else
                                strstr = "";
                            if (i != 0)
                                install_str = install_str.Substring(i + 1, install_str.Length - (i + 1));
                            else
                                install_str = "";
                            i = Strings.InStr(1, install_value.ToUpperInvariant().Trim(), "||");
                            if (i != 0)
                                valuestr = install_value.Substring(0, i - 1);
                            else
                                valuestr = "";
                            if (i != 0)
                                install_value = install_value.Substring(i + 1, install_value.Length - (i + 1));
                            else
                                install_value = "";
                            i = Strings.InStr(1, orgValue.ToUpperInvariant().Trim(), "||");
                            if (i != 0)
                                orgstr = orgValue.Substring(0, i - 1);
                            else
                                orgstr = orgValue;
                            if (i != 0)
                            {
                                orgValue = orgValue.Substring(i + 1, orgValue.Length - (i + 1));
                            }

                            curvalue = CheckConditionDetailed(costr, strstr, valuestr, orgstr, install_check);
                            nextJoinedBy = "||";
                        }
                        else
                        {
                            // 조건이 없으면 단건으로 리턴
                            // 999 lets the increment below end the loop once this last segment has
                            // been merged, even when its check throws.
                            j = 999;
                            // The last segment has no separator, so the whole remainder of each
                            // list is used, including an orgValue that earlier segments left in
                            // place.
                            curvalue = CheckConditionDetailed(install_con, install_str, install_value, orgValue, install_check);
                        }
                    }
                    catch
                    {
                        // A check that throws counts as NOTHING for its segment instead of ending
                        // the whole evaluation.
                        curvalue = clsEnum.Setup.NOTHING;
                    }

                    // The first segment's result is taken as it is. A later segment joined by "&&"
                    // makes the running result PASS when both it and the running result are not
                    // NOTHING, and NOTHING otherwise; one joined by "||" makes it PASS when either
                    // is not NOTHING, and leaves it unchanged otherwise.
                    if (j == 0)
                    {
                        // Only NOTHING counts as false in the merge, so UPGRADE_PASS and DOWNGRADE
                        // count as true: DOWNGRADE joined by "&&" with PASS yields PASS. Every
                        // merge after the first yields PASS or NOTHING, so a compound condition
                        // returns only those two values.
                        retvalue = curvalue;
                    }
                    else if (joinedBy.Equals("&&"))
                    {
                        retvalue = (curvalue != clsEnum.Setup.NOTHING && retvalue != clsEnum.Setup.NOTHING) ? clsEnum.Setup.PASS : clsEnum.Setup.NOTHING;
                    }
                    else
                    {
                        if (curvalue != clsEnum.Setup.NOTHING || retvalue != clsEnum.Setup.NOTHING)
                        {
                            retvalue = clsEnum.Setup.PASS;
                        }
                    }

                    // j counts segments; the bound of 1000 also ends the loop after that many
                    // segments even if separators remain.
                    j += 1;
                } while (j < 1000);

                return retvalue;
            }

            // A condition without separators is checked directly, so its result can also be
            // UPGRADE_PASS or DOWNGRADE.
            return CheckConditionDetailed(install_con, install_str, install_value, orgValue, install_check);
        }

        /// <summary>
        /// Upper-cases the type, string and value, but not orgValue or install_check, before
        /// dispatching on the type. Exact comparisons later on, such as in CheckDriverType and in
        /// the "=" and "*" cases of CheckVerField, therefore set an upper-case expected value
        /// against an original value in its own case. An empty type is PASS and an unknown one is
        /// NOTHING.
        /// </summary>
        public clsEnum.Setup CheckConditionDetailed(string install_con, string install_str, string install_value, string orgValue, string install_check)
        {
            clsFileLogger.Instance.Log(clsEnum.LogLevel.DEBUG, string.Format("{0},{1}, {2} ", install_con, install_str, install_value));
            if (install_con.Equals(""))
                return clsEnum.Setup.PASS;
            install_con = install_con.ToUpper();
            install_str = install_str.ToUpper();
            install_value = install_value.ToUpper();


            switch (install_con)
            {
                case "REG":
                    return CheckRegister(install_con, install_str, install_value, orgValue, install_check);
                case "HWKEY":
                    return CheckHWKey(install_con, install_str, install_value);
                case "FILE":
                    return CheckFile(install_con, install_str, install_value);
                case "VERFIELD":
                    return CheckVerField(install_con, install_str, install_value, orgValue);
                default:
                    return clsEnum.Setup.NOTHING;
            }
        }

        /// <summary>
        /// Uses the part after the first "^!^", if any, to choose a driver check, while the chosen
        /// check still receives the whole install_str. Right(s, Length - n - 2) keeps what follows
        /// the three-character marker: for "X^!^DRIVERVERSION", n is 2 and the 13 characters
        /// "DRIVERVERSION" remain.
        /// </summary>
        public clsEnum.Setup CheckRegister(string install_con, string install_str, string install_value, string orgValue, string install_check)
        {
            string reg_str;
            int n;
            if (install_str.Contains("^!^"))
            {
                n = Strings.InStr(1, install_str, "^!^");
                reg_str = Strings.Right(install_str, install_str.Length - n - 2);
            }
            else
            {
                reg_str = install_str;
            }

            clsFileLogger.Instance.Log(clsEnum.LogLevel.TRACE, string.Format("CheckRegister {0}, {1}, {2}, {3}", install_con, install_str, install_value, orgValue));

            // 드라이버 버전비교 체크
            switch (reg_str)
            {
                case "DRIVERVERSION":
                    return CheckDriverVer(install_con, install_str, install_value, orgValue);
                case "DRIVERDATE":
                    return CheckDriverDate(install_con, install_str, install_value, orgValue);
                case "DEVICETYPE":
                    return CheckDriverType(install_con, install_str, install_value, orgValue);
                default:
                    // Anything that is not a driver keyword is read as a registry check;
                    // install_check is passed on only here, for CheckRegVer's fallbacks.
                    return CheckRegVer(install_con, install_str, install_value, install_check);
            }
        }

        /// <summary>
        /// Passes when any hardware id in the comma list after "^!^" is known to clsDriverXml.
        /// Entries are not trimmed, and empty entries are skipped.
        /// </summary>
        public clsEnum.Setup CheckHWKey(string install_con, string install_str, string install_value)
        {
            string hw_str, hw_list;
            int hw_key;
            if (install_str.Contains("^!^"))
            {
                hw_key = Strings.InStr(1, install_str, "^!^");
                hw_str = Strings.Left(install_str, hw_key - 1);
                hw_list = Strings.Right(install_str, install_str.Length - hw_key - 2);
            }
            else
            {
                hw_str = "";
                hw_list = install_str;
            }

            string[] temp1 = hw_list.Split(',');
            string[] temp2;
            if (temp1.Length > 0)
            {
                // If the last entry holds exactly one "-", only the text before it is kept, so
                // "A,B-X" yields the ids "A" and "B". Split always returns at least one element,
                // so the length test above always holds.
                temp2 = temp1[temp1.Length - 1].Split('-');
                if (temp2.Length == 2)
                {
                    temp1[temp1.Length - 1] = temp2[0];
                }
            }

            var rtnCode = false;
            foreach (var temp in temp1)
            {
                if (temp == "") continue;
                // The first id found ends the search with PASS; no match, or a list with only
                // empty entries, gives NOTHING.
                if (clsDriverXml.Instance.CheckHWKEY(temp))
                {
                    rtnCode = true;
                    break;
                }
            }

            return rtnCode ? clsEnum.Setup.PASS : clsEnum.Setup.NOTHING;
        }

        /// <summary>
        /// Splits install_str into an operator before "^!^" and a keyword after it. install_value,
        /// a comma list of path token, file, expected value and optional registry path, then goes
        /// to the matching file check. Only GetFileFind acts on the operator, and unknown keywords
        /// give NOTHING.
        /// </summary>
        public clsEnum.Setup CheckFile(string install_con, string install_str, string install_value)
        {
            var op_code = "";
            string file_str;
            int n;
            if (install_str.Contains("^!^"))
            {
                n = Strings.InStr(1, install_str, "^!^");
                op_code = Strings.Left(install_str, n - 1);
                file_str = Strings.Right(install_str, install_str.Length - n - 2);
            }
            else
            {
                op_code = "";
                file_str = install_str;
            }

            switch (file_str)
            {
                case "FIND":
                    return GetFileFind(install_value, op_code);
                case "VER":
                    return GetFileVersion(install_value, op_code);
                case "DATE":
                    return GetLastAccessTime(install_value, op_code);
                default:
                    return clsEnum.Setup.NOTHING;
            }
        }

        /// <summary>
        /// Compares orgValue against an operator and operand taken from install_str, for example
        /// "-,1.0|2.0". install_str needs at least one comma; otherwise cond[1] is out of range and
        /// the method throws.
        /// </summary>
        public clsEnum.Setup CheckVerField(string install_con, string install_str, string install_value, string orgValue)
        {
            // =====================================================================================
            // 1. 버전 형식 변경
            // =====================================================================================
            string[] cond;
            cond = install_str.Split(',');
            string[] temp = null;

            // USB DisplayPort OPTION은 addinstall.exe로 설치하고 addinstall.txt에 값을 넣어 처리되므로 설치 중 상황에 따라 처리.
            string[] temp1 = cond[1].Split('-');
            // Only the text before the first "-" of the operand is used, so the bounds of a range
            // are separated by "|" and not by "-".
            cond[1] = temp1[0];

            var rtnCode = false;
            // Any operator other than "*", "=" or "-" leaves rtnCode false, which gives NOTHING.
            switch (cond[0].Trim())
            {
                // Passes when orgValue starts with the trimmed operand. The comparison is
                // case-sensitive, and the operand is already upper-case.
                case "*":
                    if (Strings.Left(orgValue, cond[1].Trim().Length) == cond[1].Trim())
                        rtnCode = true;
                    break;

                case "=":
                    // Passes when any "|"-separated alternative, once trimmed, equals orgValue
                    // exactly; orgValue itself is not trimmed.
                    var txtTemp = cond[1].Split('|');
                    foreach (var t in txtTemp)
                    {
                        if (t.Trim() == orgValue)
                        {
                            rtnCode = true;
                            break;
                        }
                    }

                    break;

                // Range check on "low|high" with inclusive bounds. For "-,1.0|2.0" and orgValue
                // "1.5", VerString_Check gives 1 against 1.0 and -1 against 2.0, so it passes. The
                // equality test also passes a value equal to either bound when low is above high.
                // An operand without "|" never passes.
                case "-":

                    temp = Strings.Split(cond[1], "|");

                    if (Strings.InStr(1, cond[1], "|") > 0)
                    {
                        if (VerString_Check(orgValue.ToUpperInvariant().Trim(), temp[0].ToUpperInvariant().Trim()) >= 0
                            && VerString_Check(orgValue.ToUpperInvariant().Trim(), temp[1].ToUpperInvariant().Trim()) <= 0)
                        { rtnCode = true; break; } // 지정된 범위내면 정상
                        else if (VerString_Check(orgValue.ToUpperInvariant().Trim(), temp[0].ToUpperInvariant().Trim()) == 0 ||
                                 VerString_Check(orgValue.ToUpperInvariant().Trim(), temp[1].ToUpperInvariant().Trim()) == 0)
                        {
                            rtnCode = true; break;
                        }
                    }
                    // 지정된 값이 아니면 비정상
                    break;
            }

            return rtnCode ? clsEnum.Setup.PASS : clsEnum.Setup.NOTHING;
        }

        /// <summary>
        /// value is a comma list of path token, file, expected version and, as a fourth part, the
        /// registry path used by %REG%. op[3] is passed only when there are exactly four parts. The
        /// file part is appended to the resolved path with no separator in between.
        /// </summary>
        public clsEnum.Setup GetFileVersion(string value, string opCode)
        {
            string[] op;
            string path;
            op = value.Split(',');

            path = "";
            path = GetDefaultPath(op[0], op.Length == 4 ? op[3] : "");

            // T도 타넘이는 다시 단축명 치환. 넣어줘야합니다. 그래야 해당 경로안에 폴더가 존재하는지 찾을 수 있으니까요...
            if (Strings.InStr(1, op[0].ToUpperInvariant().Trim(), "%windir%".ToUpperInvariant()) > 0 && op.Length == 1)
            {
                // With a single part, %WINDIR% inside op[0] is replaced by the Windows folder, so
                // op[0] can carry a full path. op[0] is already upper-case from
                // CheckConditionDetailed, which is why the token is upper-cased for Replace.
                path = op[0].Replace("%windir%".ToUpperInvariant(), Environment.GetFolderPath(Environment.SpecialFolder.Windows));
            }

            string strValue;
            strValue = "";
            // With exactly three parts the existence check uses path plus op[1]; with any other
            // count it checks path alone, while the version is still read from path plus op[1].
            if (System.IO.File.Exists(path + (op.Length == 3 ? op[1] : "")))
            {
                var fileVersion = FileVersionInfo.GetVersionInfo(path + op[1]);
                strValue = fileVersion.FileVersion;
            }
            else if (op[0].Equals("%PROGRAMFILES%"))
            {
                // 64비트 OS에서는 32비트용 설치폴더에 없으면 64비트용 Program Files 폴더에서 다시 찾음.
                path = GetDefaultPath("%PROGRAMFILES64%", op.Length == 4 ? op[3] : "");
                if (System.IO.File.Exists(path + (op.Length == 3 ? op[1] : "")))
                {
                    var fileVersion = FileVersionInfo.GetVersionInfo(path + op[1]);
                    strValue = fileVersion.FileVersion;
                }
                else
                    return clsEnum.Setup.NOTHING;
            }
            else if (op[0].Equals("%REG%"))
            {
                // For %REG% with no file found, the registry value itself is taken as the
                // installed version string.
                strValue = path;
            }
            else
                return clsEnum.Setup.NOTHING;

            clsFileLogger.Instance.Log(clsEnum.LogLevel.DEBUG, string.Format("{0},{1},", path + op[1], strValue));

            // op[2] is the expected version and strValue the installed one, so a higher expected
            // version gives UPGRADE_PASS and a lower one DOWNGRADE.
            return CheckedSpecial(op[2], strValue);
        }

        /// <summary>
        /// Same path handling as GetFileVersion, but the file's last access time, written as the
        /// twelve digits yyyyMMddHHmm, is compared with op[2]. Having no dots, it is compared as
        /// one number, so op[2] must use the same digit form. There is no retry in the 64-bit
        /// Program Files folder here.
        /// </summary>
        public clsEnum.Setup GetLastAccessTime(string value, string opCode)
        {
            string[] op;
            string path;
            op = value.Split(',');

            path = "";
            path = GetDefaultPath(op[0], op.Length == 4 ? op[3] : "");

            if (Strings.InStr(1, op[0].ToUpperInvariant().Trim(), "%windir%".ToUpperInvariant()) > 0 && op.Length == 1)
            {
                path = op[0].Replace("%windir%".ToUpperInvariant(), Environment.GetFolderPath(Environment.SpecialFolder.Windows));
            }

            string strValue;
            strValue = "";
            if (System.IO.File.Exists(path + (op.Length == 3 ? op[1] : "")))
            {
                // Both the existence check and the read use path plus op[1] only when there are
                // exactly three parts.
                strValue = System.IO.File.GetLastAccessTime(path + (op.Length == 3 ? op[1] : "")).ToString("yyyyMMddHHmm");
            }
            else if (op[0].Equals("%REG%"))
                strValue = path;
            else
                return clsEnum.Setup.NOTHING;

            return CheckedSpecial(op[2], strValue);
        }

        /// <summary>
        /// Checks that a file exists, retrying in the 64-bit Program Files folder after
        /// %PROGRAMFILES% and without redirection after %WINDIR%. The operator "NOT" then inverts
        /// the result, so "NOT^!^FIND" passes when the file is absent from every place tried.
        /// </summary>
        public clsEnum.Setup GetFileFind(string value, string opCode)
        {
            string[] op;
            string path, filename;
            op = value.Split(',');

            path = "";
            path = GetDefaultPath(op[0], op.Length == 4 ? op[3] : "");

            if (Strings.InStr(1, op[0].ToUpperInvariant().Trim(), "%windir%".ToUpperInvariant()) > 0 && op.Length == 1)
            {
                path = op[0].Replace("%windir%".ToUpperInvariant(), Environment.GetFolderPath(Environment.SpecialFolder.Windows));
            }

            // Unlike the other file checks, this one appends the file part whenever there are two
            // or more parts.
            filename = path + (op.Length >= 2 ? op[1] : "");
            bool bFlag = System.IO.File.Exists(filename);

            if (!bFlag && op[0] == "%PROGRAMFILES%")
            {
                path = GetDefaultPath("%PROGRAMFILES64%", op.Length == 4 ? op[3] : "");
                filename = path + (op.Length >= 2 ? op[1] : "");
                bFlag = System.IO.File.Exists(filename);
            }

            // 64비트 운영체제의 경우 WOW64 로 인해 출력되는 에러에 대한 처리
            if (!bFlag && op[0] == "%WINDIR%")
            {
                // A 32-bit process on 64-bit Windows has System32 paths redirected. Redirection is
                // disabled only around this one check, and it is reverted only if disabling
                // succeeded, using the state saved in preVal.
                var preVal = new IntPtr();
                var bFlag2 = false;
                if (Environment.Is64BitOperatingSystem)
                {
                    bFlag2 = Wow64DisableWow64FsRedirection(ref preVal);
                }

                bFlag = System.IO.File.Exists(filename);

                if (Environment.Is64BitOperatingSystem)
                {
                    if (bFlag2)
                    {
                        Wow64RevertWow64FsRedirection(preVal);
                    }
                }
            }


            // opCode is compared trimmed and case-insensitively; any value other than NOT leaves
            // the result as found.
            if (opCode.ToUpperInvariant().Trim() == "NOT")
            {
                bFlag = !bFlag;
            }

            return bFlag ? clsEnum.Setup.PASS : clsEnum.Setup.NOTHING;
        }

        /// <summary>
        /// Maps a path token to a folder. Unknown tokens, including any not in upper case, give an
        /// empty string, so the caller then tests the file part alone. %REG% reads the value at
        /// regPath, and %ROOT% keeps the first two characters of the Windows folder, its drive such
        /// as "C:".
        /// </summary>
        internal string GetDefaultPath(string path, string regPath)
        {
            var drPath = "";
            switch (path)
            {
                case "%REG%":
                    {
                        drPath = clsUtils.GetRegString(regPath);
                        break;
                    }

                case "%SYSTEMROOT%":
                case "%WINDIR%":
                    {
                        drPath = Environment.GetFolderPath(Environment.SpecialFolder.Windows);
                        break;
                    }

                case "%SYSTEM32ROOT%":
                    {
                        drPath = Environment.GetFolderPath(Environment.SpecialFolder.System);
                        break;
                    }

                // From a 32-bit process on 64-bit Windows this is the x86 Program Files folder,
                // which is why callers retry with %PROGRAMFILES64%.
                case "%PROGRAMFILES%":
                    {
                        drPath = Environment.GetFolderPath(Environment.SpecialFolder.ProgramFiles);
                        break;
                    }

                case "%PROGRAMFILES64%":
                    {
                        // ProgramW6432 names the 64-bit Program Files folder whatever the
                        // process's bitness; if the variable is not set, the result is null.
                        drPath = Environment.GetEnvironmentVariable("ProgramW6432");
                        break;
                    }

                case "%ROOT%":
                    {
                        drPath = Strings.Left(Environment.GetFolderPath(Environment.SpecialFolder.Windows), 2);
                        break;
                    }

                case "%DOWNPATH%":
                    {
                        drPath = clsGlobal.PATH_DATA_DOWNLOAD;
                        break;
                    }

                case "%APPDATA%":
                    {
                        drPath = Environment.GetEnvironmentVariable("APPDATA");
                        break;
                    }

                case "%PROGRAMDATA%":
                    {
                        drPath = Environment.GetEnvironmentVariable("PROGRAMDATA");
                        break;
                    }

                case "%USERFOLDER%":
                    {
                        // USER\LocalLow\ Microsoft\Internet Explorer\Services\search_result.ico
                        drPath = Environment.GetFolderPath(Environment.SpecialFolder.UserProfile);
                        break;
                    }
            }

            return drPath;
        }

        /// <summary>
        /// With "^!^" in install_value, the installed version comes from clsDriverXml and the
        /// expected version is everything before the last marker; for "10.1^!^X" it is "10.1".
        /// Otherwise install_value is the expected version and orgValue the installed one, and an
        /// empty orgValue gives NOTHING. Both ways end in CheckedSpecial.
        /// </summary>
        public clsEnum.Setup CheckDriverVer(string install_con, string install_str, string install_value, string orgValue)
        {
            string strValue;
            clsEnum.Setup rtvalue;
            if (install_value.Contains("^!^"))
            {
                orgValue = "";
                // INF 파일에서 디바이스 버전 얻음
                orgValue = clsDriverXml.Instance.GetItemVersion(install_con, install_str, install_value);
                clsFileLogger.Instance.Log(clsEnum.LogLevel.DEBUG, string.Format("^!^ value version : {0}", orgValue));

                if (orgValue.Equals(""))
                { return clsEnum.Setup.NOTHING; }
                else
                {
                    strValue = install_value.Substring(0, install_value.LastIndexOf("^!^"));
                    rtvalue = CheckedSpecial(strValue, orgValue);

                    clsFileLogger.Instance.Log(clsEnum.LogLevel.DEBUG, string.Format("^!^ return : {0}", rtvalue.ToString()));
                    return rtvalue;
                }
            }
            else
            {
                if (orgValue == null || orgValue == "")
                    return clsEnum.Setup.NOTHING;

                rtvalue = CheckedSpecial(install_value, orgValue);
                clsFileLogger.Instance.Log(clsEnum.LogLevel.DEBUG, string.Format(" return : {0}", rtvalue.ToString()));
                return rtvalue;
            }
        }

        /// <summary>
        /// Dates go through CheckedSpecial like versions. A value of the kind shown below has no
        /// dots and does not parse as a number, so VerString_Check compares both strings
        /// upper-cased as text.
        /// </summary>
        public clsEnum.Setup CheckDriverDate(string install_con, string install_str, string install_value, string orgValue)
        {
            // orgValue = "20130403165221=001201000FB00500"
            if (orgValue == null || orgValue == "") return clsEnum.Setup.NOTHING;
            return CheckedSpecial(install_value, orgValue);
        }

        /// <summary>
        /// Passes only on exact, case-sensitive equality; install_value has been upper-cased by
        /// CheckConditionDetailed, but orgValue has not.
        /// </summary>
        public clsEnum.Setup CheckDriverType(string install_con, string install_str, string install_value, string orgValue)
        {
            if (orgValue == null || orgValue == "")
                return clsEnum.Setup.NOTHING;

            if (install_value.Equals(orgValue))
                return clsEnum.Setup.PASS;

            return clsEnum.Setup.NOTHING;
        }

        /// <summary>
        /// With exactly two comma parts, "registry path,expected version", the registry value is
        /// compared through CheckedSpecial. When that value is empty, install_check names a module
        /// whose version is read instead: SRS, WIDI or DTSSOUND, with any other giving NOTHING.
        /// With any other part count, only whether the key cond[0] exists matters.
        /// </summary>
        public clsEnum.Setup CheckRegVer(string install_con, string install_str, string install_value, string install_check)
        {
            string[] cond;
            string regStr;
            cond = install_str.Split(',');
            if (cond.Count() == 2)
            {
                regStr = clsUtils.GetRegString(cond[0]);
                if (regStr == null || regStr == "")
                {
                    if(install_check.ToUpper() == "SRS")
                    {
                        regStr = clsModAddInstallCheck.GetSRSVersion();
                        if (regStr == null || regStr == "") return clsEnum.Setup.NOTHING;

                    } else if (install_check.ToUpper() == "WIDI")
                    {
                        regStr = clsModAddInstallCheck.GetWIDIVersion();
                        if (regStr == null || regStr == "") return clsEnum.Setup.NOTHING;
                        
                    }else if (install_check.ToUpper() == "DTSSOUND")
                    {
                        regStr = clsModAddInstallCheck.GetDTSSOUNDVersion();
                        if (regStr == null || regStr == "") return clsEnum.Setup.NOTHING;                       
                    }else
                    {
                        return clsEnum.Setup.NOTHING;
                    }
                }

                return CheckedSpecial(cond[cond.Length - 1], regStr);
            } else
            {
                // The key lookup receives all of cond[0], including any operator prefix before
                // "^!^". A "NOT" prefix turns an existing key into NOTHING and a missing one into
                // PASS.
                bool isExists = clsUtils.GetRegKey(cond[0]);
                var op_code = "";

                var n = 0;
                if (cond[0].Contains("^!^"))
                {
                    n = Strings.InStr(1, cond[0], "^!^");
                    op_code = Strings.Left(cond[0], n - 1);
                }
                if (op_code.ToUpperInvariant().Trim() == "NOT")
                {
                    return isExists ? clsEnum.Setup.NOTHING : clsEnum.Setup.PASS;
                }
                else
                {
                    return isExists ? clsEnum.Setup.PASS : clsEnum.Setup.NOTHING;
                }
            }
        }

        /// <summary>
        ///     Version 값 비교하기.
        /// </summary>
        /// <param name="strValue"></param>
        /// <param name="orgValue"></param>
        /// <returns>DOWNGRADE : org 값이 큼, PASS : 일치, UPGRADE_PASS : str 값이 큼</returns>
        private clsEnum.Setup CheckedSpecial(string strValue, string orgValue)
        {
            // An installed value of "0" counts as no value and gives NOTHING before any
            // comparison. Otherwise strValue is the expected version and orgValue the found one:
            // for expected "2.0" and found "1.5", VerString_Check gives 1, so UPGRADE_PASS.
            if (orgValue == "0")
                return clsEnum.Setup.NOTHING;

            switch (VerString_Check(strValue, orgValue))
            {
                case 0:
                    return clsEnum.Setup.PASS;
                case 1:
                    return clsEnum.Setup.UPGRADE_PASS;
                case -1:
                    return clsEnum.Setup.DOWNGRADE;
            }

            return clsEnum.Setup.NOTHING;
        }

        public int VerString_Check(string ver_Src, string ver_Tar)
        {
            var retValue = 0;

            try
            {
                string[] src_vertemp, tar_vertemp;
                while (true)
                {
                    if (ver_Src == "") ver_Src = "0";
                    if (ver_Tar == "") ver_Tar = "0";

                    src_vertemp = Strings.Split(ver_Src, ".", -1, CompareMethod.Text);
                    tar_vertemp = Strings.Split(ver_Tar, ".", -1, CompareMethod.Text);
                    if (src_vertemp.Length == tar_vertemp.Length)
                        break;

                    int maxCnt;
                    if (src_vertemp.Length > tar_vertemp.Length)
                    {
                        maxCnt = src_vertemp.Length - tar_vertemp.Length;
                        for (var i = 0; i <= maxCnt - 1; i++)
                        {
                            ver_Tar += ".0";
                        }
                    }
                    else
                    {
                        maxCnt = tar_vertemp.Length - src_vertemp.Length;
                        for (var i = 0; i <= maxCnt - 1; i++)
                        {
                            ver_Src += ".0";
                        }
                    }
                }

                // Parts are compared as numbers from the left, and the first difference decides,
                // so "10" is higher than "9". An empty part, as in "1..2", counts as 0.
                for (var i = 0; i < src_vertemp.Length; i++)
                {
                    var ver1 = src_vertemp[i];
                    var ver2 = tar_vertemp[i];
                    if (ver1 == "") ver1 = "0";
                    if (ver2 == "") ver2 = "0";

                    if (System.Convert.ToDouble(ver1) > 0 && System.Convert.ToDouble(ver2) > 0)
                    {
                        if (System.Convert.ToDouble(ver1) == System.Convert.ToDouble(ver2))
                        {
                            retValue = 0;
                        }
                        else
                        {
                            if (System.Convert.ToDouble(ver1) > System.Convert.ToDouble(ver2))
                            {
                                retValue = 1;
                                break;
                            }
                            else
                            {
                                retValue = -1;
                                break;
                            }                            
                        }
                    }
                    else
                    {
                        if (System.Convert.ToDouble(ver1) == System.Convert.ToDouble(ver2))
                        {
                            retValue = 0;
                        }
                        else
                        {
                            if (System.Convert.ToDouble(ver1) > System.Convert.ToDouble(ver2))
                            {
                                retValue = 1;
                                break;
                            }
                            else
                            {
                                retValue = -1;
                                break;
                            }                                                        
                        }                    
                    }
                }

                return retValue;
            }
            catch (FormatException) // FormatException. Version 값 확인해보고 String 비교.
            {
                // A part that is not a number ends the numeric walk. The whole strings, including
                // any ".0" padding added above, are then compared upper-cased with String.Compare,
                // which uses the current culture: "1.0A" against "1.0B" gives -1.
                ver_Src = ver_Src.ToUpper();
                ver_Tar = ver_Tar.ToUpper();
                clsFileLogger.Instance.Log(clsEnum.LogLevel.DEBUG, "VERSION STRRING CHECK {" + "FormatException" + "} == " + ver_Src + " :: " + ver_Tar);

                var ret = String.Compare(ver_Src, ver_Tar);
                if (ret == 0)
                {
                    retValue = 0;
                }
                else if (ret > 0)
                {
                    retValue = 1;
                }
                else
                {
                    retValue = -1;
                }

                clsFileLogger.Instance.Log(clsEnum.LogLevel.DEBUG, "VERSION STRRING CHECK {" + "FormatException" + "} RETURN == " + retValue);
                return retValue;
            }
            catch
            {
                // Any other exception returns 0, the value retValue holds until a part differs.
                return retValue;
            }
            finally
            {
            }
        }

        /// <summary>
        /// check version field.
        /// </summary>
        /// <param name="cond2">version</param>
        /// <param name="cond4">value | version1 | version2</param>
        /// <param name="op_cond">operator</param>
        /// <returns></returns>
        private bool GetVersionField(string cond2, string cond4, string op_cond)
        {
            // cond2 holds an operator and an operand separated by a comma, and op_cond may be
            // "NOT". A match sets rtnCode to 2, and "NOT" inverts the match; when cond2 has no
            // comma, nothing is compared.
            string compvalue = string.Empty;
            string orgvalue = string.Empty;
            string[] targetversion = new string[0];
            string[] osversion = new string[0];
            string[] cond21 = new string[0];
            int rtnCode = 0;

            //조건5는 Version비교
            // cond2 는 비교방식 , 내가 비교하는 값 = <4.1.06.0100
            if (Strings.InStr(1, cond2, ",") > 0)
            {
                // A cond4 containing "#" becomes an empty value, and a blank one becomes "0",
                // which VerString_Check also reads as zero. The operand is upper-cased and trimmed
                // before the operator is applied.
                cond21 = Strings.Split(cond2, ",");
                // cond4 버전의 값
                // 쿼리의 버전이 App/Lib/Common/clsGlobal 에 PROGRAM_VERSION 에 정의 
                if (Strings.InStr(1, cond4, "#") > 0)
                    orgvalue = "";
                else
                {
                    orgvalue = cond4;
                    if (orgvalue.Trim() == "")
                        orgvalue = "0";
                }
                cond21[1] = cond21[1].ToUpperInvariant().Trim();
                switch (cond21[0].Trim())
                {
                    // Prefix test of orgvalue against the operand; orgvalue keeps its case here,
                    // so only an upper-case prefix can match.
                    case "*":
                        switch (op_cond.ToUpperInvariant().Trim())
                        {
                            case "NOT":
                                if (Strings.Left(orgvalue, cond21[1].Length) != cond21[1]) { rtnCode = 2; }
                                break;
                            default:
                                if (Strings.Left(orgvalue, cond21[1].Length) == cond21[1]) { rtnCode = 2; }
                                break;
                        }

                        break;
                    // With "|" alternatives, any one equal to orgvalue, ignoring case and
                    // surrounding spaces, is a match. Without "|", it is a single equality test,
                    // and NOT inverts it.
                    case "=":
                        // 기기검색 Legacy의 버전 또는 &&에서 #를 제외한문자 가온도를 구할때는 |를 사용
                        //버전|날짜
                        if (Strings.InStr(1, cond21[1], "|") > 0)
                        {
                            targetversion = Strings.Split(cond21[1], "|");
                            for (int i = 0; i < targetversion.Length; i++)
                            {
                                if (orgvalue.ToUpperInvariant().Trim() == targetversion[i].ToUpperInvariant().Trim())
                                {
                                    rtnCode = 2; break;
                                }
                            }
                            switch (op_cond.ToUpperInvariant().Trim())
                            {
                                case "NOT":
                                    if (rtnCode == 0) { rtnCode = 2; } else { rtnCode = 0; }
                                    break;
                            }
                        }
                        else
                        {
                            switch (op_cond.ToUpperInvariant().Trim())
                            {
                                case "NOT":
                                    if (orgvalue.ToUpperInvariant().Trim() != cond21[1].ToUpperInvariant().Trim()) { rtnCode = 2; }
                                    break;
                                default:
                                    if (orgvalue.ToUpperInvariant().Trim() == cond21[1].ToUpperInvariant().Trim()) { rtnCode = 2; }
                                    break;
                            }
                        }

                        break;
                    // cond21 서버 적용 버전 클라리언트 OpSystem 버전  op_cond 클라리언트 OpSystem 버전 비교 방식 
                    // cond21[0]=* cond21[1]=32 op_cond="" --> 2 OpSystam 버전이 32버전으로 시작하면 
                    // cond21[0]=* cond21[1]=32 op_cond="NOT" --> 0 OpSystam 버전이 32이 아닌버전이면
                    // cond21[0]== cond21[1]=ABC|DEF op_cond="" --> 0
                    // cond21[0]=- cond21[1]=ABC&&EFG op_cond=""
                    // cond21[0]=- cond21[1]=123|211 op_cond=""
                    //Key - ||
                    //OS버전, 날짜범위
                    case "-":
                        // The operand may hold several "low|high" ranges joined by "&&", and
                        // orgvalue inside any of them, bounds included, is a match. Pieces without
                        // "|" are skipped. For "1|3&&5|7", the value 6 matches the second range.
                        if (Strings.InStr(1, cond21[1], "&&") > 0)
                        {
                            osversion = Strings.Split(cond21[1], "&&");

                            for (int i = 0; i < osversion.Length; i++)
                            {
                                if (Strings.InStr(1, osversion[i], "|") > 0)
                                {
                                    targetversion = Strings.Split(osversion[i], "|");
                                    if (VerString_Check(orgvalue.ToUpperInvariant().Trim(), targetversion[0].ToUpperInvariant().Trim()) >= 0
                                        && VerString_Check(orgvalue.ToUpperInvariant().Trim(), targetversion[1].ToUpperInvariant().Trim()) <= 0)
                                    { rtnCode = 2; break; } // 지정된 범위내면 정상
                                }
                            }
                            switch (op_cond.ToUpperInvariant().Trim())
                            {
                                case "NOT":
                                    if (rtnCode == 0) { rtnCode = 2; } else { rtnCode = 0; }
                                    break;
                            }
                        }
                        else
                        {
                            if (Strings.InStr(1, cond21[1], "|") > 0)
                            {
                                targetversion = Strings.Split(cond21[1], "|");


                                // A single range: by default a value inside it matches, and with
                                // NOT a value outside it matches.
                                switch (op_cond.ToUpperInvariant().Trim())
                                {
                                    case "NOT":
                                        if (!(VerString_Check(orgvalue.ToUpperInvariant().Trim(), targetversion[0].ToUpperInvariant().Trim()) >= 0 && VerString_Check(orgvalue.ToUpperInvariant().Trim(), targetversion[1].ToUpperInvariant().Trim()) <= 0))
                                            rtnCode = 2;
                                        break;
                                    default:  // cond21[1] = ver1|ver2
                                        if (VerString_Check(orgvalue.ToUpperInvariant().Trim(), targetversion[0].ToUpperInvariant().Trim()) >= 0 && VerString_Check(orgvalue.ToUpperInvariant().Trim(), targetversion[1].ToUpperInvariant().Trim()) <= 0)
                                            rtnCode = 2;
                                        break;
                                }
                            }
                        }
                        break;
                }
            }
            return false;
        }
    }
}
