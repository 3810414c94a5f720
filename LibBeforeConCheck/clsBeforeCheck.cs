/*
 * Evaluates precondition expressions that decide whether an item applies to this machine,
 * answering true or false. A condition is three parallel strings: a kind (REG, HWKEY, FILE,
 * VERFIELD, OSUPDATE, DLL), a key and a value. CheckBefore splits them on && and || and folds the
 * piece results left to right, passing each piece to CheckConditionDetailed, which upper-cases the
 * strings and dispatches on the kind. The sub-checks read the registry, the file system, WMI
 * hotfix data, driver data from clsDriverXml, or a downloaded plug-in assembly. Most accept an
 * operator written before a ^!^ separator, and version-like comparisons end in CheckedSpecial and
 * VerString_Check.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Security.Principal;
using System.IO;
using System.Diagnostics;
using System.Net;
using System.Threading;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;
using LibGlobal;

namespace LibBeforeConCheck
{
    /// <summary>
    /// The class declares no fields, so one instance can serve any number of calls. The only
    /// process state it touches is the per-thread WOW64 redirection toggled in GetFileFind.
    /// </summary>
    public class clsBeforeCheck
    {
        /// <summary>
        /// Turns off WOW64 file-system redirection for the calling thread, so a 32-bit process sees
        /// the native System32 instead of SysWOW64. The previous state is written into ptr and must
        /// be passed to the revert call.
        /// </summary>
        [DllImport("kernel32.dll", SetLastError = true)]
        private static extern bool Wow64DisableWow64FsRedirection(ref IntPtr ptr);

        /// <summary>
        /// Restores the redirection state saved by the disable call. GetFileFind calls it only when
        /// the disable call returned true.
        /// </summary>
        [DllImport("kernel32.dll", SetLastError = true)]
        public static extern bool Wow64RevertWow64FsRedirection(IntPtr ptr);

        #region "Condition check"
        /// <summary>
        /// Uses the string-based path with an empty driver value. REG checks on driver fields
        /// therefore fail in CheckedSpecial's blank test, and VERFIELD checks compare against an
        /// empty string.
        /// </summary>
        public bool CheckBefore(string before_con, string before_str, string before_value)
        {
            return CheckBefore(before_con, before_str, before_value, "");
        }

        /// <summary>
        /// Splits a compound condition and combines the piece results strictly left to right, with
        /// no precedence between &amp;&amp; and ||. Driver values for every piece are fetched from
        /// the same hardware id list. The kind, key and value strings are cut in parallel, so each
        /// must carry the same sequence of separators. A string that lacks the separator being cut
        /// yields an empty piece and an empty remainder. Example: kinds REG||FILE&amp;&amp;HWKEY
        /// evaluate as (REG || FILE) &amp;&amp; HWKEY.
        /// </summary>
        public bool CheckBefore(string before_con, string before_str, string before_value, clsEnum.PoolType type, List<string> hwidList)
        {
            // An empty kind or the text 0 means there is no condition, which always passes.
            if (before_con.Equals("") || before_con.Equals("0"))
                return true;

            // Without either separator the whole condition is one piece and goes straight to the
            // detailed check in the else branch.
            if (before_con.Contains("&&") || before_con.Contains("||"))
            {
                // retValue accumulates the folded answer; result holds only the answer of the
                // piece just evaluated.
                var retValue = false;
                var result = false;

                string tmpBeforeConditionStr, tmpBeforeRegistryKeyStr, tmpBeforeRegistryValueStr;

                // end counts the pieces evaluated. The last piece sets it to 999, so the increment
                // at the bottom reaches 1000 and ends the loop. The same cap also stops evaluation
                // after 1000 pieces.
                int end = 0;
                // tmpOpCondition is the operator in front of the piece now being evaluated, and
                // tmpNextOpCondition is the one found after it. The shift at the bottom of the
                // loop makes the latter apply to the next piece.
                string tmpOpCondition = "", tmpNextOpCondition = "";
                do
                {
                    try
                    {
                        // When both operators remain, only the one that occurs first is cut off,
                        // which keeps evaluation in written order.
                        if (Strings.InStr(1, before_con.ToUpperInvariant().Trim(), "&&", Microsoft.VisualBasic.CompareMethod.Text) > 0 && Strings.InStr(1, before_con.ToUpperInvariant().Trim(), "||", Microsoft.VisualBasic.CompareMethod.Text) > 0)
                        {
                            var IndOf1 = before_con.ToUpperInvariant().Trim().IndexOf("&&");
                            var IndOf2 = before_con.ToUpperInvariant().Trim().IndexOf("||");
                            int ind;

                            if (IndOf1 < IndOf2)
                            {
                                // InStr is 1-based. For REG&&FILE it returns 4: Substring(0, 3)
                                // gives REG, and Substring(5, 4) skips the two separator
                                // characters to give FILE.
                                ind = Strings.InStr(1, before_con.ToUpperInvariant().Trim(), "&&", Microsoft.VisualBasic.CompareMethod.Text);
                                tmpBeforeConditionStr = (ind != 0) ? before_con.Substring(0, ind - 1) : "";
                                before_con = (ind != 0) ? before_con.Substring(ind + 1, before_con.Length - (ind + 1)) : "";

                                // The key string is cut at its own first && rather than at the
                                // kind's position, so each string keeps its own piece lengths as
                                // long as the separators line up.
                                ind = Strings.InStr(1, before_str.ToUpperInvariant().Trim(), "&&", Microsoft.VisualBasic.CompareMethod.Text);
                                tmpBeforeRegistryKeyStr = (ind != 0) ? before_str.Substring(0, ind - 1) : "";
                                before_str = (ind != 0) ? before_str.Substring(ind + 1, before_str.Length - (ind + 1)) : "";

                                ind = Strings.InStr(1, before_value.ToUpperInvariant().Trim(), "&&", Microsoft.VisualBasic.CompareMethod.Text);
                                tmpBeforeRegistryValueStr = (ind != 0) ? before_value.Substring(0, ind - 1) : "";
                                before_value = (ind != 0) ? before_value.Substring(ind + 1, before_value.Length - (ind + 1)) : "";

                                // Each piece is checked with the same pool type and hardware ids
                                // as every other piece.
                                result = CheckConditionDetailed(tmpBeforeConditionStr, tmpBeforeRegistryKeyStr, tmpBeforeRegistryValueStr, type, hwidList);
                                tmpNextOpCondition = "&&";
                            }
                            else
                            {
                                ind = Strings.InStr(1, before_con.ToUpperInvariant().Trim(), "||", Microsoft.VisualBasic.CompareMethod.Text);
                                tmpBeforeConditionStr = (ind != 0) ? before_con.Substring(0, ind - 1) : "";
                                before_con = (ind != 0) ? before_con.Substring(ind + 1, before_con.Length - (ind + 1)) : "";

                                ind = Strings.InStr(1, before_str.ToUpperInvariant().Trim(), "||", Microsoft.VisualBasic.CompareMethod.Text);
                                tmpBeforeRegistryKeyStr = (ind != 0) ? before_str.Substring(0, ind - 1) : "";
                                before_str = (ind != 0) ? before_str.Substring(ind + 1, before_str.Length - (ind + 1)) : "";

                                ind = Strings.InStr(1, before_value.ToUpperInvariant().Trim(), "||", Microsoft.VisualBasic.CompareMethod.Text);
                                tmpBeforeRegistryValueStr = (ind != 0) ? before_value.Substring(0, ind - 1) : "";
                                before_value = (ind != 0) ? before_value.Substring(ind + 1, before_value.Length - (ind + 1)) : "";

                                result = CheckConditionDetailed(tmpBeforeConditionStr, tmpBeforeRegistryKeyStr, tmpBeforeRegistryValueStr, type, hwidList);
                                tmpNextOpCondition = "||";
                            }
                        }
                        else if (Strings.InStr(1, before_con.ToUpperInvariant().Trim(), "&&", Microsoft.VisualBasic.CompareMethod.Text) > 0)
                        {
                            // Only && remains, so the text before its first occurrence becomes the
                            // next piece.
                            var ind = Strings.InStr(1, before_con.ToUpperInvariant().Trim(), "&&", Microsoft.VisualBasic.CompareMethod.Text);
                            tmpBeforeConditionStr = (ind != 0) ? before_con.Substring(0, ind - 1) : "";
                            before_con = (ind != 0) ? before_con.Substring(ind + 1, before_con.Length - (ind + 1)) : "";

                            ind = Strings.InStr(1, before_str.ToUpperInvariant().Trim(), "&&", Microsoft.VisualBasic.CompareMethod.Text);
                            tmpBeforeRegistryKeyStr = (ind != 0) ? before_str.Substring(0, ind - 1) : "";
                            before_str = (ind != 0) ? before_str.Substring(ind + 1, before_str.Length - (ind + 1)) : "";

                            ind = Strings.InStr(1, before_value.ToUpperInvariant().Trim(), "&&", Microsoft.VisualBasic.CompareMethod.Text);
                            tmpBeforeRegistryValueStr = (ind != 0) ? before_value.Substring(0, ind - 1) : "";
                            before_value = (ind != 0) ? before_value.Substring(ind + 1, before_value.Length - (ind + 1)) : "";

                            result = CheckConditionDetailed(tmpBeforeConditionStr, tmpBeforeRegistryKeyStr, tmpBeforeRegistryValueStr, type, hwidList);
                            tmpNextOpCondition = "&&";
                        }
                        else if (Strings.InStr(1, before_con.ToUpperInvariant().Trim(), "||", Microsoft.VisualBasic.CompareMethod.Text) > 0)
                        {
                            // Only || remains, so the text before its first occurrence becomes the
                            // next piece.
                            var ind = Strings.InStr(1, before_con.ToUpperInvariant().Trim(), "||", Microsoft.VisualBasic.CompareMethod.Text);
                            tmpBeforeConditionStr = (ind != 0) ? before_con.Substring(0, ind - 1) : "";
                            before_con = (ind != 0) ? before_con.Substring(ind + 1, before_con.Length - (ind + 1)) : "";

                            ind = Strings.InStr(1, before_str.ToUpperInvariant().Trim(), "||", Microsoft.VisualBasic.CompareMethod.Text);
                            tmpBeforeRegistryKeyStr = (ind != 0) ? before_str.Substring(0, ind - 1) : "";
                            before_str = (ind != 0) ? before_str.Substring(ind + 1, before_str.Length - (ind + 1)) : "";

                            ind = Strings.InStr(1, before_value.ToUpperInvariant().Trim(), "||", Microsoft.VisualBasic.CompareMethod.Text);
                            tmpBeforeRegistryValueStr = (ind != 0) ? before_value.Substring(0, ind - 1) : "";
                            before_value = (ind != 0) ? before_value.Substring(ind + 1, before_value.Length - (ind + 1)) : "";

                            result = CheckConditionDetailed(tmpBeforeConditionStr, tmpBeforeRegistryKeyStr, tmpBeforeRegistryValueStr, type, hwidList);
                            tmpNextOpCondition = "||";
                        }
                        else
                        {
                            // No separator is left, so this is the final piece. Setting end to 999
                            // lets it combine with the earlier result before the loop exits.
                            end = 999;
                            result = CheckConditionDetailed(before_con, before_str, before_value, type, hwidList);
                        }
                    }
                    catch
                    {
                        // An exception inside a piece, for example an index out of range from a
                        // short key, makes that piece false instead of aborting the whole check.
                        result = false;
                    }

                    // The first piece seeds the answer. Each later piece is combined with the
                    // operator that preceded it: && when that operator was &&, and || otherwise.
                    if (end == 0)
                        retValue = result;
                    else
                    {
                        if (tmpOpCondition.Equals("&&"))
                            retValue = (retValue == true && result == true) ? true : false;
                        else
                            retValue = (retValue == true || result == true) ? true : false;
                    }

                    tmpOpCondition = tmpNextOpCondition;
                    ++end;
                } while (end < 1000);

                // This logs the last piece's answer together with the last remainders of the three
                // strings, followed by the folded answer.
                clsFileLogger.Instance.Log(clsEnum.LogLevel.DEBUG, string.Format("CheckBefore == {0} :::: CON = {1}, STR = {2}, VALUE = {3}",
                        result, before_con, before_str, before_value));
                clsFileLogger.Instance.Log(clsEnum.LogLevel.DEBUG, string.Format("CheckBefore retValue == {0} ", retValue));

                return retValue;
            }
            else
            {
                // A single condition is not wrapped in the try block, so any exception from its
                // sub-check reaches the caller.
                var retValue = CheckConditionDetailed(before_con, before_str, before_value, type, hwidList);
                clsFileLogger.Instance.Log(clsEnum.LogLevel.DEBUG, string.Format("CheckBefore retValue == {0} ", retValue));
                return retValue;
            }
        }

        /// <summary>
        /// Splits and folds exactly as the hardware-list overload does, but the driver value comes
        /// from orgValue, which is cut on the same separators as the other three strings.
        /// </summary>
        public bool CheckBefore(string before_con, string before_str, string before_value, string orgValue)
        {
            if (before_con.Equals("") || before_con.Equals("0"))
                return true;

            if (before_con.Contains("&&") || before_con.Contains("||"))
            {
                var retValue = false;
                var result = false;

                string tmpBeforeConditionStr, tmpBeforeRegistryKeyStr, tmpBeforeRegistryValueStr, tmpConditionsVersion;

                int end = 0;
                string tmpOpCondition = "", tmpNextOpCondition = "";
                do
                {
                    try
                    {
                        if (Strings.InStr(1, before_con.ToUpperInvariant().Trim(), "&&", Microsoft.VisualBasic.CompareMethod.Text) > 0 && Strings.InStr(1, before_con.ToUpperInvariant().Trim(), "||", Microsoft.VisualBasic.CompareMethod.Text) > 0)
                        {
                            var IndOf1 = before_con.ToUpperInvariant().Trim().IndexOf("&&");
                            var IndOf2 = before_con.ToUpperInvariant().Trim().IndexOf("||");
                            int ind;

                            if (IndOf1 < IndOf2)
                            {
                                ind = Strings.InStr(1, before_con.ToUpperInvariant().Trim(), "&&", Microsoft.VisualBasic.CompareMethod.Text);
                                tmpBeforeConditionStr = (ind != 0) ? before_con.Substring(0, ind - 1) : "";
                                before_con = (ind != 0) ? before_con.Substring(ind + 1, before_con.Length - (ind + 1)) : "";

                                ind = Strings.InStr(1, before_str.ToUpperInvariant().Trim(), "&&", Microsoft.VisualBasic.CompareMethod.Text);
                                tmpBeforeRegistryKeyStr = (ind != 0) ? before_str.Substring(0, ind - 1) : "";
                                before_str = (ind != 0) ? before_str.Substring(ind + 1, before_str.Length - (ind + 1)) : "";

                                ind = Strings.InStr(1, before_value.ToUpperInvariant().Trim(), "&&", Microsoft.VisualBasic.CompareMethod.Text);
                                tmpBeforeRegistryValueStr = (ind != 0) ? before_value.Substring(0, ind - 1) : "";
                                before_value = (ind != 0) ? before_value.Substring(ind + 1, before_value.Length - (ind + 1)) : "";

                                ind = Strings.InStr(1, orgValue.ToUpperInvariant().Trim(), "&&", Microsoft.VisualBasic.CompareMethod.Text);
                                // Unlike the other strings, orgValue without the separator is used
                                // whole for this piece and left unchanged. A single value
                                // therefore serves every piece, while a value that carries
                                // separators gives each piece its own.
                                tmpConditionsVersion = (ind != 0) ? orgValue.Substring(0, ind - 1) : orgValue;

                                if (ind != 0)
                                    orgValue = orgValue.Substring(ind + 1, orgValue.Length - (ind + 1));

                                // The piece is checked against its own share of orgValue instead
                                // of values looked up from hardware ids.
                                result = CheckConditionDetailed(tmpBeforeConditionStr, tmpBeforeRegistryKeyStr, tmpBeforeRegistryValueStr, tmpConditionsVersion);
                                tmpNextOpCondition = "&&";
                            }
                            else
                            {
                                ind = Strings.InStr(1, before_con.ToUpperInvariant().Trim(), "||", Microsoft.VisualBasic.CompareMethod.Text);
                                tmpBeforeConditionStr = (ind != 0) ? before_con.Substring(0, ind - 1) : "";
                                before_con = (ind != 0) ? before_con.Substring(ind + 1, before_con.Length - (ind + 1)) : "";

                                ind = Strings.InStr(1, before_str.ToUpperInvariant().Trim(), "||", Microsoft.VisualBasic.CompareMethod.Text);
                                tmpBeforeRegistryKeyStr = (ind != 0) ? before_str.Substring(0, ind - 1) : "";
                                before_str = (ind != 0) ? before_str.Substring(ind + 1, before_str.Length - (ind + 1)) : "";

                                ind = Strings.InStr(1, before_value.ToUpperInvariant().Trim(), "||", Microsoft.VisualBasic.CompareMethod.Text);
                                tmpBeforeRegistryValueStr = (ind != 0) ? before_value.Substring(0, ind - 1) : "";
                                before_value = (ind != 0) ? before_value.Substring(ind + 1, before_value.Length - (ind + 1)) : "";

                                ind = Strings.InStr(1, orgValue.ToUpperInvariant().Trim(), "||", Microsoft.VisualBasic.CompareMethod.Text);
                                tmpConditionsVersion = (ind != 0) ? orgValue.Substring(0, ind - 1) : orgValue;

                                if (ind != 0)
                                    orgValue = orgValue.Substring(ind + 1, orgValue.Length - (ind + 1));

                                result = CheckConditionDetailed(tmpBeforeConditionStr, tmpBeforeRegistryKeyStr, tmpBeforeRegistryValueStr, tmpConditionsVersion);
                                tmpNextOpCondition = "||";

                            }
                        }
                        else if (Strings.InStr(1, before_con.ToUpperInvariant().Trim(), "&&", Microsoft.VisualBasic.CompareMethod.Text) > 0)
                        {
                            var ind = Strings.InStr(1, before_con.ToUpperInvariant().Trim(), "&&", Microsoft.VisualBasic.CompareMethod.Text);
                            tmpBeforeConditionStr = (ind != 0) ? before_con.Substring(0, ind - 1) : "";
                            before_con = (ind != 0) ? before_con.Substring(ind + 1, before_con.Length - (ind + 1)) : "";

                            ind = Strings.InStr(1, before_str.ToUpperInvariant().Trim(), "&&", Microsoft.VisualBasic.CompareMethod.Text);
                            tmpBeforeRegistryKeyStr = (ind != 0) ? before_str.Substring(0, ind - 1) : "";
                            before_str = (ind != 0) ? before_str.Substring(ind + 1, before_str.Length - (ind + 1)) : "";

                            ind = Strings.InStr(1, before_value.ToUpperInvariant().Trim(), "&&", Microsoft.VisualBasic.CompareMethod.Text);
                            tmpBeforeRegistryValueStr = (ind != 0) ? before_value.Substring(0, ind - 1) : "";
                            before_value = (ind != 0) ? before_value.Substring(ind + 1, before_value.Length - (ind + 1)) : "";

                            ind = Strings.InStr(1, orgValue.ToUpperInvariant().Trim(), "&&", Microsoft.VisualBasic.CompareMethod.Text);
                            tmpConditionsVersion = (ind != 0) ? orgValue.Substring(0, ind - 1) : orgValue;

                            if (ind != 0)
                                orgValue = orgValue.Substring(ind + 1, orgValue.Length - (ind + 1));

                            result = CheckConditionDetailed(tmpBeforeConditionStr, tmpBeforeRegistryKeyStr, tmpBeforeRegistryValueStr, tmpConditionsVersion);
                            tmpNextOpCondition = "&&";

                        }
                        else if (Strings.InStr(1, before_con.ToUpperInvariant().Trim(), "||", Microsoft.VisualBasic.CompareMethod.Text) > 0)
                        {
                            var ind = Strings.InStr(1, before_con.ToUpperInvariant().Trim(), "||", Microsoft.VisualBasic.CompareMethod.Text);
                            tmpBeforeConditionStr = (ind != 0) ? before_con.Substring(0, ind - 1) : "";
                            before_con = (ind != 0) ? before_con.Substring(ind + 1, before_con.Length - (ind + 1)) : "";

                            ind = Strings.InStr(1, before_str.ToUpperInvariant().Trim(), "||", Microsoft.VisualBasic.CompareMethod.Text);
                            tmpBeforeRegistryKeyStr = (ind != 0) ? before_str.Substring(0, ind - 1) : "";
                            before_str = (ind != 0) ? before_str.Substring(ind + 1, before_str.Length - (ind + 1)) : "";

                            ind = Strings.InStr(1, before_value.ToUpperInvariant().Trim(), "||", Microsoft.VisualBasic.CompareMethod.Text);
                            tmpBeforeRegistryValueStr = (ind != 0) ? before_value.Substring(0, ind - 1) : "";
                            before_value = (ind != 0) ? before_value.Substring(ind + 1, before_value.Length - (ind + 1)) : "";

                            ind = Strings.InStr(1, orgValue.ToUpperInvariant().Trim(), "||", Microsoft.VisualBasic.CompareMethod.Text);
                            tmpConditionsVersion = (ind != 0) ? orgValue.Substring(0, ind - 1) : orgValue;

                            if (ind != 0)
                                orgValue = orgValue.Substring(ind + 1, orgValue.Length - (ind + 1));

                            result = CheckConditionDetailed(tmpBeforeConditionStr, tmpBeforeRegistryKeyStr, tmpBeforeRegistryValueStr, tmpConditionsVersion);
                            tmpNextOpCondition = "||";

                        }
                        else
                        {
                            end = 999;
                            // The final piece receives whatever remains of orgValue, or the whole
                            // of it if it never contained a separator.
                            result = CheckConditionDetailed(before_con, before_str, before_value, orgValue);
                        }
                    }
                    catch
                    {
                        result = false;
                    }

                    if (end == 0)
                        retValue = result;
                    else
                    {
                        if (tmpOpCondition.Equals("&&"))
                            retValue = (retValue == true && result == true) ? true : false;
                        else
                            retValue = (retValue == true || result == true) ? true : false;
                    }

                    tmpOpCondition = tmpNextOpCondition;
                    ++end;
                } while (end < 1000);

                clsFileLogger.Instance.Log(clsEnum.LogLevel.DEBUG, string.Format("CheckBefore == {0} :::: CON = {1}, STR = {2}, VALUE = {3}",
                        result, before_con, before_str, before_value));
                clsFileLogger.Instance.Log(clsEnum.LogLevel.DEBUG, string.Format("CheckBefore retValue == {0} ", retValue));

                return retValue;
            }
            else
            {
                var retValue = CheckConditionDetailed(before_con, before_str, before_value, orgValue);
                clsFileLogger.Instance.Log(clsEnum.LogLevel.DEBUG, string.Format("CheckBefore retValue == {0} ", retValue));
                return retValue;
            }
        }
        #endregion

        /// <summary>
        /// Fills in the driver value that REG driver fields and VERFIELD need from the hardware id
        /// list, then hands off to the string-based overload. For other kinds, and for REG keys
        /// that name no driver field, orgValue stays empty.
        /// </summary>
        public bool CheckConditionDetailed(string before_con, string before_str, string before_value, clsEnum.PoolType type, List<string> hwidList)
        {
            // An empty kind passes here too. The text 0 passes only in CheckBefore; here it would
            // reach the switch of the other overload and fail.
            if (before_con.Equals(""))
                return true;

            //##### Conditionを大文字へ変換 #####
            before_con = before_con.ToUpper();
            before_str = before_str.ToUpper();
            before_value = before_value.ToUpper();

            var orgValue = "";

            var result = false;

            if (before_con == "REG")
            {
                string strOpCondition;
                // The key may carry an operator before ^!^, and only the part after it names the
                // driver field. Example: NOT^!^DRIVERVERSION has length 19 and InStr gives 4, so
                // Right(19 - 4 - 2 = 13) yields DRIVERVERSION.
                if (before_str.Contains("^!^") == true)
                {
                    int i = Strings.InStr(1, before_str, "^!^", Microsoft.VisualBasic.CompareMethod.Text);
                    strOpCondition = Strings.Right(before_str, before_str.Length - i - 2);
                }
                else
                {
                    strOpCondition = before_str;
                }

                switch (strOpCondition)
                {
                    case "DRIVERVERSION":
                        // Each getter returns the first non-empty value found for the hardware
                        // ids, or an empty string when the pool type is not HardWare.
                        orgValue = GetItemVersion(type, hwidList);
                        break;

                    case "DRIVERDATE":
                        orgValue = GetItemDate(type, hwidList);
                        break;

                    case "DEVICETYPE":
                        orgValue = GetItemType(type, hwidList);
                        break;
                }
            }
            else if (before_con == "VERFIELD")
            {
                // VERFIELD always compares against the driver version, whatever the key says.
                orgValue = GetItemVersion(type, hwidList);
            }

            result = CheckConditionDetailed(before_con, before_str, before_value, orgValue);

            clsFileLogger.Instance.Log(clsEnum.LogLevel.DEBUG, string.Format("CheckConditionDetailed == {0} :::: CON = {1}, STR = {2}, VALUE = {3}",
                    result, before_con, before_str, before_value));

            return result;
        }

        /// <summary>
        /// Upper-cases the three strings and dispatches on the kind; an unknown kind yields false.
        /// Sub-checks therefore receive upper-case keys and values, which their switch labels and
        /// NOT tests are written against. orgValue is passed through without upper-casing.
        /// </summary>
        public bool CheckConditionDetailed(string before_con, string before_str, string before_value, string orgValue)
        {
            if (before_con.Equals(""))
                return true;

            //##### Conditionを大文字へ変換 #####
            before_con = before_con.ToUpper();
            before_str = before_str.ToUpper();
            before_value = before_value.ToUpper();

            var result = false;

            switch (before_con)
            {
                case "REG":
                    result = CheckRegister(before_con, before_str, before_value, orgValue);
                    break;

                case "HWKEY":
                    result = CheckHWKey(before_con, before_str, before_value);
                    break;

                case "FILE":
                    result = CheckFile(before_con, before_str, before_value);
                    break;

                case "VERFIELD":
                    result = CheckVerField(before_con, before_str, before_value, orgValue);
                    break;

                case "OSUPDATE":
                    // The hotfix check reads only the key; the value string plays no part in it.
                    result = CheckOSUpdate(before_con, before_str);
                    break;

                case "DLL":
                    // DLL checks take the key and value but not the driver value.
                    result = CheckDLLFile(before_str, before_value);
                    break;
                case "DLL_SERVER":
                    break;

            }

            clsFileLogger.Instance.Log(clsEnum.LogLevel.DEBUG, string.Format("CheckConditionDetailed == {0} :::: CON = {1}, STR = {2}, VALUE = {3}",
                    result, before_con, before_str, before_value));

            return result;
        }

        #region "GetItemRegister"
        /// <summary>
        /// Walks hwidList in order and returns the first non-empty device type reported by
        /// clsDriverXml. Manual, None, any other pool type, or no match gives an empty string. For
        /// HardWare the list must not be null, since foreach dereferences it.
        /// </summary>
        private string GetItemType(clsEnum.PoolType type, List<string> hwidList)
        {
            var ver = "";

            switch (type)
            {
                case clsEnum.PoolType.HardWare:
                    foreach (var hwid in hwidList)
                    {
                        ver = clsDriverXml.Instance.GetItemType(hwid);

                        if (!ver.Equals(""))
                            return ver;
                    }
                    break;
                case clsEnum.PoolType.Manual:
                case clsEnum.PoolType.None:
                    break;
            }

            return "";
        }

        /// <summary>
        /// Same lookup order as GetItemType, returning the first non-empty driver version for the
        /// hardware ids.
        /// </summary>
        private string GetItemVersion(clsEnum.PoolType type, List<string> hwidList)
        {
            var ver = "";

            switch (type)
            {
                case clsEnum.PoolType.HardWare:
                    foreach (var hwid in hwidList)
                    {
                        ver = clsDriverXml.Instance.GetItemVersion(hwid);

                        if (!ver.Equals(""))
                            return ver;
                    }
                    break;
                case clsEnum.PoolType.Manual:
                case clsEnum.PoolType.None:
                    break;
            }

            return "";
        }

        /// <summary>
        /// Same lookup order as GetItemType, returning the first non-empty driver date for the
        /// hardware ids.
        /// </summary>
        private string GetItemDate(clsEnum.PoolType type, List<string> hwidList)
        {
            var ver = "";

            switch (type)
            {
                case clsEnum.PoolType.HardWare:
                    foreach (var hwid in hwidList)
                    {
                        ver = clsDriverXml.Instance.GetItemDate(hwid);

                        if (!ver.Equals(""))
                            return ver;
                    }
                    break;
                case clsEnum.PoolType.Manual:
                case clsEnum.PoolType.None:
                    break;
            }

            return "";
        }
        #endregion

        #region "Sub Check"

        /// <summary>
        /// Register 체크 함수
        /// </summary>
        /// <param name="before_con"></param>
        /// <param name="before_str"></param>
        /// <param name="before_value"></param>
        /// <returns></returns>
        public bool CheckRegister(string before_con, string before_str, string before_value, string orgValue)
        {
            // Strips any operator prefix to see whether the key names a driver field. Driver
            // fields are compared against the supplied orgValue. Any other key goes to CheckRegVer
            // with the full key, prefix included, where it is treated as a registry path.
            string strOpCondition;
            if (before_str.Contains("^!^") == true)
            {
                int i = Strings.InStr(1, before_str, "^!^", Microsoft.VisualBasic.CompareMethod.Text);
                strOpCondition = Strings.Right(before_str, before_str.Length - i - 2);
            }
            else
            {
                strOpCondition = before_str;
            }

            switch (strOpCondition)
            {
                case "DRIVERVERSION":
                    return CheckDriverVer(before_con, before_str, before_value, orgValue);

                case "DRIVERDATE":
                    return CheckDriverDate(before_con, before_str, before_value, orgValue);

                case "DEVICETYPE":
                    return CheckDriverType(before_con, before_str, before_value, orgValue);
            }

            return CheckRegVer(before_con, before_str, before_value);
        }

        /// <summary>
        /// HWKey 체크
        /// </summary>
        /// <param name="before_con"></param>
        /// <param name="before_str"></param>
        /// <param name="before_value"></param>
        /// <returns></returns>
        public bool CheckHWKey(string before_con, string before_str, string before_value)
        {
            // The key is an optional operator, then ^!^, then a comma-separated list of hardware
            // keys, for example NOT^!^A,B,C-1. The check passes when clsDriverXml reports any
            // listed key, and NOT inverts that answer.
            string strOpCondition;
            string userHWKEY;
            if (before_str.Contains("^!^") == true)
            {
                int i = Strings.InStr(1, before_str, "^!^", Microsoft.VisualBasic.CompareMethod.Text);
                strOpCondition = Strings.Left(before_str, i - 1);
                userHWKEY = Strings.Right(before_str, before_str.Length - i - 2);
            }
            else
            {
                strOpCondition = "";
                userHWKEY = before_str;
            }

            // Example: A,B,C-1 splits into three entries. The last entry is then split on '-' to
            // remove its suffix.
            string[] strHWKey = userHWKEY.Split(',');

            var lastHwkey = strHWKey[strHWKey.Length - 1];
            string[] strHWKeyRev = lastHwkey.Split('-');

            // The suffix is dropped only when the last entry splits into exactly two parts. C-1
            // becomes C, while C-1-2 is kept whole.
            if (strHWKeyRev.Length == 2)
            {
                strHWKey[strHWKey.Length - 1] = strHWKeyRev[0];
            }
            bool result = false;

            foreach (var item in strHWKey)
            {

                // Empty entries, such as those left by a doubled comma, are skipped rather than
                // looked up. The loop stops at the first match.
                if (item != "" && clsDriverXml.Instance.CheckHWKEY(item))
                {
                    result = true;
                    break;
                }
            }

            // Any prefix other than NOT is ignored.
            if (strOpCondition == "NOT")
            {
                result = !result;
            }

            return result;
        }

        /// <summary>
        /// File 체크
        /// </summary>
        /// <param name="before_con"></param>
        /// <param name="before_str"></param>
        /// <param name="before_value"></param>
        /// <returns></returns>
        public bool CheckFile(string before_con, string before_str, string before_value)
        {
            // After the optional operator prefix, the key names the file test: FIND, VER or DATE.
            // The comma-separated file spec sits in before_value, and the prefix travels to the
            // chosen test as opCode. Any other key fails.
            string strOpCondition = "";
            string userHWKEY;

            if (before_str.Contains("^!^") == true)
            {
                int i = Strings.InStr(1, before_str, "^!^", Microsoft.VisualBasic.CompareMethod.Text);
                strOpCondition = Strings.Left(before_str, i - 1);
                userHWKEY = Strings.Right(before_str, before_str.Length - i - 2);
            }
            else
            {
                strOpCondition = "";
                userHWKEY = before_str;
            }

            switch (userHWKEY)
            {
                case "FIND":
                    return GetFileFind(before_value, strOpCondition);
                case "VER":
                    return GetFileVersion(before_value, strOpCondition);
                case "DATE":
                    return GetLastAccessTime(before_value, strOpCondition);
                default:
                    return false;
            }
        }

        /// <summary>
        /// VerField 체크
        /// </summary>
        /// <param name="before_con"></param>
        /// <param name="before_str"></param>
        /// <param name="before_value"></param>
        /// <returns></returns>
        public bool CheckVerField(string before_con, string before_str, string before_value, string orgValue)
        {
            // The key holds mode,values, with an optional operator either before ^!^ or as a
            // suffix after '-' on the values. At least one comma is required, because strValue[1]
            // is indexed unconditionally.
            string strOpCondition;
            string[] strValue;
            string strOpCondition2 = "";
            if (before_str.Contains("^!^") == true)
            {
                int i = Strings.InStr(1, before_str, "^!^", Microsoft.VisualBasic.CompareMethod.Text);
                strOpCondition2 = Strings.Left(before_str, i - 1);
                strOpCondition = Strings.Right(before_str, before_str.Length - i - 2);
            }
            else
            {
                strOpCondition2 = "";
                strOpCondition = before_str;
            }

            strValue = strOpCondition.Split(',');

            var tempStrvalue = strValue[1];
            // Only the text before the first '-' is kept as the values, and any text after it
            // replaces the prefix operator. Example: =,1.0|2.0-NOT gives values 1.0|2.0 and
            // operator NOT.
            string[] strValue2 = tempStrvalue.Split('-');

            strValue[1] = strValue2[0];
            if (strValue2.Length >= 2)
                strOpCondition2 = strValue2[1];

            var result = false;

            switch (strValue[0].Trim())
            {
                // * is a prefix match: values 1.2 pass for a driver version of 1.2.3.4.
                case "*":
                    //apject this registry field function
                    if (Strings.Left(orgValue, strValue[1].Trim().Length) == strValue[1].Trim())
                        result = true;

                    break;
                // = passes when orgValue equals any of the |-separated values exactly, after
                // trimming each value.
                case "=":
                    var strValArr = strValue[1].Split('|');

                    //Multiple field checker
                    foreach (var tmpValue in strValArr)
                    {
                        if (tmpValue.Trim() == orgValue)
                        {
                            result = true;
                            break;
                        }
                    }

                    break;
                // - is an inclusive range written low|high and compared with VerString_Check;
                // without a | it never passes. Example: orgValue 2.5 with 1.0|3.0 compares to 1
                // and then -1, so it is inside the range.
                case "-":
                    var newStrVal = Strings.Split(strValue[1], "|", -1, Microsoft.VisualBasic.CompareMethod.Text);

                    if (Strings.InStr(1, strValue[1], "|", Microsoft.VisualBasic.CompareMethod.Text) > 0)
                    {
                        bool flagOperator = VerString_Check(orgValue.ToUpperInvariant().Trim(), newStrVal[0].ToUpperInvariant().Trim()) >= 0
                            && VerString_Check(orgValue.ToUpperInvariant().Trim(), newStrVal[1].ToUpperInvariant().Trim()) <= 0;

                        if (flagOperator)
                        {
                            result = true;
                            break;
                        }

                        if (VerString_Check(orgValue.ToUpperInvariant().Trim(), newStrVal[0].ToUpperInvariant().Trim()) == 0
                            || VerString_Check(orgValue.ToUpperInvariant().Trim(), newStrVal[1].ToUpperInvariant().Trim()) == 0)
                        {
                            result = true;
                            break;
                        }
                    }

                    break;
            }

            // The inversion runs after the mode test, so an unrecognised mode combined with NOT
            // passes.
            if (strOpCondition2 == "NOT")
            {
                result = !result;
            }

            return result;
        }

        /// <summary>
        /// File Version 읽기
        /// </summary>
        /// <param name="value"></param>
        /// <param name="opCode"></param>
        /// <returns></returns>
        public bool GetFileVersion(string value, string opCode)
        {
            // before_value is root,relative,expected and may add a registry path as a fourth
            // field. The root token is resolved by GetDefaultPath, the relative part is appended,
            // and the file's FileVersion is compared with expected by CheckedSpecial using opCode
            // as the operator. Fewer than three fields make strValue[2] throw.
            string[] strValue = value.Split(',');
            string strPath = "";
            strPath = GetDefaultPath(strValue[0], (strValue.Length == 4) ? strValue[3] : "");


            if (Strings.InStr(1, strValue[0].ToUpperInvariant().Trim(), "%windir%".ToUpperInvariant(), Microsoft.VisualBasic.CompareMethod.Text) > 0 && strValue.Length == 1)
            {
                strPath = strValue[0].Replace("%windir%".ToUpperInvariant(), System.Environment.GetFolderPath(System.Environment.SpecialFolder.Windows));
            }

            var foundValue = "";

            // When the file is missing and the root is %REG%, the registry string itself is taken
            // as the found version. Otherwise the found value stays empty and CheckedSpecial fails
            // its blank test.
            if (File.Exists(strPath + ((strValue.Length == 3) ? strValue[1] : "")))
            {
                System.Diagnostics.FileVersionInfo oFileVersionInfo = System.Diagnostics.FileVersionInfo.GetVersionInfo(strPath + strValue[1]);
                foundValue = oFileVersionInfo.FileVersion;

            }
            else if (strValue[0].Equals("%REG%"))
            {
                foundValue = strPath;
            }

            return CheckedSpecial(strValue[2], foundValue, opCode);
        }

        /// <summary>
        /// file Last Date 읽기
        /// </summary>
        /// <param name="value"></param>
        /// <param name="opCode"></param>
        /// <returns></returns>
        public bool GetLastAccessTime(string value, string opCode)
        {
            // Takes the same spec as GetFileVersion, but the found value is the file's last access
            // time formatted as yyyyMMddHHmm. VerString_Check compares that 12-digit string as a
            // single number.
            string[] strValue = value.Split(',');
            string strPath = "";
            strPath = GetDefaultPath(strValue[0], (strValue.Length == 4) ? strValue[3] : "");


            if (Strings.InStr(1, strValue[0].ToUpperInvariant().Trim(), "%windir%".ToUpperInvariant(), Microsoft.VisualBasic.CompareMethod.Text) > 0 && strValue.Length == 1)
            {
                strPath = strValue[0].Replace("%windir%".ToUpperInvariant(), System.Environment.GetFolderPath(System.Environment.SpecialFolder.Windows));
            }


            var fileDate = "";

            if (File.Exists(strPath + ((strValue.Length == 3) ? strValue[1] : "")))
            {
                // The format puts the larger units first, so a later time is always the larger
                // number.
                fileDate = System.IO.File.GetLastAccessTime(strPath + ((strValue.Length == 3) ? strValue[1] : "")).ToString("yyyyMMddHHmm");
            }

            // This runs after the file test, so with the %REG% root the registry string replaces
            // any time read from disk.
            if (strValue[0].Equals("%REG%"))
            {
                fileDate = strPath;
            }

            return CheckedSpecial(strValue[2], fileDate, opCode);
        }


        /// <summary>
        /// file Exist 읽기
        /// </summary>
        /// <param name="value"></param>
        /// <param name="opCode"></param>
        /// <returns></returns>
        public bool GetFileFind(string value, string opCode)
        {
            // Tests whether root plus relative path exists. With a single field, the resolved root
            // alone is tested. opCode can only invert the answer with NOT; other operators are
            // ignored.
            string[] strValue = value.Split(',');
            string strPath = "";

            strPath = GetDefaultPath(strValue[0], (strValue.Length == 4) ? strValue[3] : "");

            if (Strings.InStr(1, strValue[0].ToUpperInvariant().Trim(), "%windir%".ToUpperInvariant(), Microsoft.VisualBasic.CompareMethod.Text) > 0 && strValue.Length == 1)
            {
                strPath = strValue[0].Replace("%windir%".ToUpperInvariant(), System.Environment.GetFolderPath(System.Environment.SpecialFolder.Windows));
            }

            // GetFolderPath results have no trailing separator, so the relative part must begin
            // with a backslash for the joined path to be valid.
            var filePath = strPath + ((strValue.Length >= 2) ? strValue[1] : "");

            var isExist = File.Exists(filePath);

            // A 32-bit process gets the x86 Program Files folder, so a miss is retried under the
            // ProgramW6432 folder. Where that variable is unset, the root is null and the path
            // reduces to the relative part.
            if (!isExist && strValue[0] == "%PROGRAMFILES%")
            {
                strPath = GetDefaultPath("%PROGRAMFILES64%", (strValue.Length == 4) ? strValue[3] : "");
                filePath = strPath + ((strValue.Length >= 2) ? strValue[1] : "");

                isExist = File.Exists(filePath);
            }

            // A miss under %WINDIR% is retried with WOW64 redirection turned off, so a 32-bit
            // process can see the native System32. Redirection is restored only when turning it
            // off succeeded, and both calls affect the current thread only.
            if (!isExist && strValue[0] == "%WINDIR%")
            {
                IntPtr ptr = new IntPtr();
                bool wow64Value = false;

                if (Environment.Is64BitOperatingSystem)
                {
                    wow64Value = Wow64DisableWow64FsRedirection(ref ptr);
                }

                isExist = File.Exists(filePath);

                if (Environment.Is64BitOperatingSystem)
                {
                    if (wow64Value == true)
                    {
                        Wow64RevertWow64FsRedirection(ptr);
                    }
                }
            }

            if (opCode.ToUpperInvariant().Trim() == "NOT")
            {
                isExist = !isExist;
            }

            return isExist;
        }

        /// <summary>
        /// Default Path 구하기
        /// </summary>
        /// <param name="path"></param>
        /// <returns></returns>
        private string GetDefaultPath(string path, string regPath)
        {
            // Maps a root token to a folder; an unknown token gives an empty string. %REG% reads
            // the folder from the registry value named by regPath. %ROOT% keeps the first two
            // characters of the Windows folder, for example C:.
            string strPath = "";
            switch (path)
            {
                case "%REG%":
                    strPath = clsUtils.GetRegString(regPath);
                    break;
                case "%SYSTEMROOT%":
                case "%WINDIR%":
                    strPath = System.Environment.GetFolderPath(System.Environment.SpecialFolder.Windows);
                    break;
                case "%SYSTEM32ROOT%":
                    strPath = System.Environment.GetFolderPath(System.Environment.SpecialFolder.System);
                    break;
                case "%PROGRAMFILES%":
                    strPath = System.Environment.GetFolderPath(System.Environment.SpecialFolder.ProgramFiles);
                    break;
                case "%PROGRAMFILES64%":
                    strPath = System.Environment.GetEnvironmentVariable("ProgramW6432");
                    break;
                case "%ROOT%":
                    strPath = Strings.Left(System.Environment.GetFolderPath(System.Environment.SpecialFolder.Windows), 2);
                    break;
                case "%DOWNPATH%":
                    strPath = clsGlobal.PATH_DATA_DOWNLOAD;
                    break;
                case "%APPDATA%":
                    strPath = System.Environment.GetEnvironmentVariable("APPDATA");
                    break;
                case "%PROGRAMDATA%":
                    strPath = System.Environment.GetEnvironmentVariable("PROGRAMDATA");
                    break;
                case "%USERFOLDER%":
                    strPath = System.Environment.GetFolderPath(System.Environment.SpecialFolder.UserProfile);
                    break;
            }
            return strPath;
        }

        /// <summary>
        /// Driver Version Check
        /// </summary>
        /// <param name="before_con"></param>
        /// <param name="before_str"></param>
        /// <param name="before_value"></param>
        /// <returns></returns>
        public bool CheckDriverVer(string before_con, string before_str, string before_value, string orgValue)
        {
            // The operator before ^!^ (GRE, LES, OVE, UND, NOT, or none for equality) is applied
            // by CheckedSpecial to the expected before_value and the driver version in orgValue.
            string strOpCondition = "";
            if (before_str.Contains("^!^") == true)
            {
                int i = Strings.InStr(1, before_str, "^!^", Microsoft.VisualBasic.CompareMethod.Text);
                strOpCondition = Strings.Left(before_str, i - 1);
            }
            return CheckedSpecial(before_value, orgValue, strOpCondition);
        }

        /// <summary>
        /// Driver Date Check
        /// </summary>
        /// <param name="before_con"></param>
        /// <param name="before_str"></param>
        /// <param name="before_value"></param>
        /// <returns></returns>
        public bool CheckDriverDate(string before_con, string before_str, string before_value, string orgValue)
        {
            // Dates use the same comparison as CheckDriverVer, so they are split on dots and
            // compared part by part as numbers.
            string strOpCondition = "";
            if (before_str.Contains("^!^") == true)
            {
                int i = Strings.InStr(1, before_str, "^!^", Microsoft.VisualBasic.CompareMethod.Text);
                strOpCondition = Strings.Left(before_str, i - 1);
            }

            return CheckedSpecial(before_value, orgValue, strOpCondition);
        }

        /// <summary>
        /// Returns the Content-Length from a HEAD request, or -1 on any failure. Failures include a
        /// timeout after 15 seconds, a non-success status (GetResponse throws) and a missing header
        /// (Int64.Parse of null throws). CheckDLLFile uses the result both as a reachability probe
        /// and as the size that cached downloads are validated against.
        /// </summary>
        public long GetFileSize(string url)
        {
            long filesize = 0;

            try
            {
                // The logged URL has the two update-host prefixes replaced by short tokens.
                clsFileLogger.Instance.Log(clsEnum.LogLevel.DEBUG, "GetFileSize Url : " + url.Replace("http://update.example", "~LIU~").Replace("http://update2.example", "~LIU2~"));

                var webrequest = (System.Net.HttpWebRequest)System.Net.WebRequest.Create(url);
                webrequest.Timeout = 15000;
                webrequest.Method = "HEAD";

                var webresponse = (System.Net.HttpWebResponse)webrequest.GetResponse();
                filesize = Int64.Parse(webresponse.Headers.Get("Content-Length"));

                clsFileLogger.Instance.Log(clsEnum.LogLevel.DEBUG, "GetFileSize : " + filesize);

                webrequest.Abort();
                webresponse.Close();
            }
            catch (Exception e)
            {
                clsFileLogger.Instance.Log(clsEnum.LogLevel.WARN, "GetFileSize : " + e);
                filesize = -1;
            }

            return filesize;
        }

        /// <summary>
        /// Decides the condition by loading a plug-in assembly and calling its IsBeforeCheck
        /// method. A key with two comma fields uses a locally installed DLL. A key with three
        /// fields fetches a file from the server first. Any other field count fails.
        /// </summary>
        public bool CheckDLLFile(string before_str, string before_value)
        {
            string[] strValue = before_str.Split(',');
            if (strValue.Count() == 2)
            {
                // Local mode loads the DLL named by before_value from DB\DLLCHECK\LOCAL\ under the
                // install path, in the subfolder named by the first field.
                string filePath = clsGlobal.PATH_INSTALL + @"\DB\DLLCHECK\LOCAL\" + strValue[0] + @"\";
                return DLLSubCheck(filePath + before_value);
            }
            else if (strValue.Count() == 3)
            {
                // Server mode fetches the file named by the third field from the server folder
                // named by the second field. It is stored under DB\DLLCHECK\SERVER\ in the
                // subfolder named by the first field, and the DLL named by before_value is loaded
                // from that same folder afterwards.
                string filePath = clsGlobal.PATH_INSTALL + @"\DB\DLLCHECK\SERVER\" + strValue[0] + @"\";

                bool UseServerFile = false;

                // The server counts as reachable only when the probe URL answers a HEAD request.
                if (GetFileSize(clsGlobal.SERVER_CONNECT_CHECK) != -1)
                    UseServerFile = true;

                // A cached file whose size differs from the server's Content-Length is treated as
                // stale. Its whole folder is deleted, including any DLL beside it, so the download
                // below runs again.
                if(UseServerFile && File.Exists(filePath + strValue[2]))
                {
                    if (GetFileSize(clsGlobal.SERVER_URL + @"\" + strValue[1] + @"\" + strValue[2]) != (new System.IO.FileInfo(filePath + strValue[2]).Length))
                        new FileInfo(filePath + strValue[2]).Directory.Delete(true);
                }

                if (!File.Exists(filePath + strValue[2]))
                {
                    if (UseServerFile)
                    {

                        if (!System.IO.Directory.Exists(filePath))
                        {
                            System.IO.Directory.CreateDirectory(filePath);
                        }

                        // The download is waited on by polling IsBusy every 500 ms, giving up once
                        // seq passes 30, which is about 15.5 seconds. A download still running at
                        // that point is caught by the size check below.
                        int seq = 0;
                        System.Net.WebClient wc = new System.Net.WebClient();

                        String fileUrl = clsGlobal.SERVER_URL + @"\" + strValue[1] + @"\" + strValue[2];
                        wc.DownloadFileAsync(new Uri(fileUrl), filePath + strValue[2]);

                        while (true)
                        {
                            if (!wc.IsBusy || seq > 30)
                            {
                                break;
                            }

                            seq++;
                            System.Threading.Thread.Sleep(500);
                        }
                    }
                    else
                    {
                        return false;
                    }
                }

                // The size is rechecked after any download, and a partial or failed file fails the
                // condition and has its folder removed. If this HEAD request fails, -1 never
                // equals a file length, so the folder is removed as well.
                if (UseServerFile)
                {
                    if (GetFileSize(clsGlobal.SERVER_URL + @"\" + strValue[1] + @"\" + strValue[2]) != (new System.IO.FileInfo(filePath + strValue[2]).Length))
                    {
                        new FileInfo(filePath + strValue[2]).Directory.Delete(true);
                        return false;
                    }
                }

                // An .EXE is started with a hidden window and polled every 500 ms until it exits,
                // with no time limit, before the DLL is looked for.
                if (strValue[2].ToUpper().Contains(".EXE"))
                {
                    Process process = new Process();
                    process.StartInfo.FileName = filePath + strValue[2];
                    process.StartInfo.WindowStyle = ProcessWindowStyle.Hidden;
                    process.Start();

                    while (true)
                    {
                        if (process.HasExited)
                        {
                            break;
                        }
                        System.Threading.Thread.Sleep(500);
                    }
                }

                // The DLL must be present in the same folder after these steps, or the check
                // fails.
                if (System.IO.File.Exists(filePath + before_value))
                {
                    return DLLSubCheck(filePath + before_value);
                }
            }

            return false;
        }

        private void Completed(object sender, System.ComponentModel.AsyncCompletedEventArgs e)
        {
        }

        /// <summary>
        /// Loads the file as an assembly, creates BeforeSubCheck.BeforeCheck through its
        /// parameterless constructor and returns the bool from its parameterless IsBeforeCheck
        /// method. A missing type or method makes one of the later calls throw, and that exception
        /// propagates to the caller.
        /// </summary>
        private bool DLLSubCheck(string file)
        {
            if (File.Exists(file))
            {
                var assemblyFile = System.Reflection.Assembly.LoadFile(file);
                var _t = assemblyFile.GetType("BeforeSubCheck.BeforeCheck");
                var _c = Activator.CreateInstance(_t);
                var _m = _t.GetMethod("IsBeforeCheck");

                return (bool)_m.Invoke(_c, null);
            }

            return false;
        }

        /// <summary>
        /// Queries WMI Win32_QuickFixEngineering for the hotfix id and passes when at least one row
        /// comes back; NOT before ^!^ inverts the answer. Without the separator the whole string is
        /// both the id and the operator, so only an id spelled NOT would invert.
        /// </summary>
        public bool CheckOSUpdate(string before_con, string before_str)
        {
            string strOpCondition = "";
            string hotfixId;
            if (before_str.Contains("^!^") == true)
            {
                int i = Strings.InStr(1, before_str, "^!^", Microsoft.VisualBasic.CompareMethod.Text);
                strOpCondition = Strings.Left(before_str, i - 1);
                hotfixId = Strings.Right(before_str, before_str.Length - i - 2);
            }
            else
            {
                strOpCondition = before_str;
                hotfixId = before_str;
            }

            bool result = false;

            // Backslashes and single quotes in the id are escaped with a backslash, because the id
            // sits inside a quoted WQL string literal.
            string queryString = "SELECT HotfixID, Description FROM Win32_QuickFixEngineering Where HotfixID = '" + hotfixId.Replace("\\", "\\\\").Replace("'", "\\'") + "'";

            System.Management.ManagementObjectSearcher searcher = new System.Management.ManagementObjectSearcher(queryString);
            System.Management.ManagementObjectCollection collection = searcher.Get();

            foreach (System.Management.ManagementObject obj in collection)
            {
                result = true;
            }

            if (strOpCondition.Equals("NOT"))
            {
                result = !result;
            }

            return result;
        }

        /// <summary>
        /// Passes when the upper-cased expected value equals the device type in orgValue; Equals
        /// here is ordinal and case-sensitive. NOT before ^!^ inverts the answer.
        /// </summary>
        public bool CheckDriverType(string before_con, string before_str, string before_value, string orgValue)
        {
            string strOpCondition = "";
            if (before_str.Contains("^!^") == true)
            {
                int i = Strings.InStr(1, before_str, "^!^", Microsoft.VisualBasic.CompareMethod.Text);
                strOpCondition = Strings.Left(before_str, i - 1);
            }

            var result = false;

            if (before_value.Equals(orgValue))
            {
                result = true;
            }
            else
            {
                result = false;
            }

            if (strOpCondition.Equals("NOT"))
            {
                result = !result;
            }

            return result;
        }

        /// <summary>
        /// With exactly two comma fields the key is path,expected. The registry string is read and
        /// compared through CheckedSpecial, using the operator before ^!^ in the path field. Any
        /// other field count only tests whether the key exists, and NOT inverts that answer.
        /// </summary>
        public bool CheckRegVer(string before_con, string before_str, string before_value)
        {
            string[] strValue = before_str.Split(',');
            if (strValue.Count() == 2)
            {
                var tmpOrgValue = clsUtils.GetRegString(strValue[0]);
                clsFileLogger.Instance.Log(clsEnum.LogLevel.DEBUG, strValue[0]);
                clsFileLogger.Instance.Log(clsEnum.LogLevel.DEBUG, tmpOrgValue);

                var strOpCondition = "";
                if (strValue[0].Contains("^!^") == true)
                {
                    int i = Strings.InStr(1, strValue[0], "^!^", Microsoft.VisualBasic.CompareMethod.Text);
                    strOpCondition = Strings.Left(strValue[0], i - 1);
                }

                // A missing or empty registry value fails before the operator is applied, so NOT
                // cannot turn it into a pass.
                if (tmpOrgValue == null || tmpOrgValue == "")
                    return false;

                return CheckedSpecial(strValue[strValue.Length - 1], tmpOrgValue, strOpCondition);
            }
            else
            {
                var tmpOrgResult = clsUtils.GetRegKey(strValue[0]);
                var strOpCondition = "";
                if (strValue[0].Contains("^!^") == true)
                {
                    int i = Strings.InStr(1, strValue[0], "^!^", Microsoft.VisualBasic.CompareMethod.Text);
                    strOpCondition = Strings.Left(strValue[0], i - 1);
                }

                if (strOpCondition.ToUpperInvariant().Trim() == "NOT")
                {
                    return !tmpOrgResult;
                }

                return tmpOrgResult;
            }
        }

        /// <summary>
        /// Applies an operator to the expected strValue and the found orgValue, using
        /// VerString_Check(expected, found). Every case fails when either value is blank or when
        /// expected is 0. Example: expected 2.0 and found 1.5 compare to 1, so GRE, OVE and NOT
        /// pass, while LES, UND and plain equality fail.
        /// </summary>
        private bool CheckedSpecial(string strValue, string orgValue, string condition)
        {
            // GRE passes when found is equal to or lower than expected, LES when found is equal or
            // higher, OVE when found is strictly lower, UND when found is strictly higher, and NOT
            // when they differ.
            switch (condition.ToUpperInvariant().Trim())
            {
                case "GRE":
                    if (((VerString_Check(strValue, orgValue) > -1 && orgValue.Trim().Length > 0) && strValue.Trim().Length > 0) &&
                     !(strValue.Trim() == "0"))
                        return true;
                    break;
                case "LES":
                    if ((VerString_Check(strValue, orgValue) <= 0 && orgValue.Trim().Length > 0) && strValue.Trim().Length > 0 &&
                     !(strValue.Trim() == "0"))
                        return true;
                    break;
                case "OVE":
                    if ((VerString_Check(strValue, orgValue) == 1 && orgValue.Trim().Length > 0) && strValue.Trim().Length > 0 &&
                     !(strValue.Trim() == "0"))
                        return true;
                    break;
                case "UND":
                    if (((VerString_Check(strValue, orgValue) != 1 && VerString_Check(strValue, orgValue) != 0) && orgValue.Trim().Length > 0) && strValue.Trim().Length > 0 &&
                     !(strValue.Trim() == "0"))
                        return true;
                    break;
                case "NOT":
                    if (VerString_Check(strValue, orgValue) != 0 && orgValue.Trim().Length > 0 && strValue.Trim().Length > 0 &&
                     !(strValue.Trim() == "0"))
                        return true;
                    break;
                default:
                    // Without a recognised operator, only equality passes.
                    if (VerString_Check(strValue, orgValue) == 0 && orgValue.Trim().Length > 0 && strValue.Trim().Length > 0 &&
                     !(strValue.Trim() == "0"))
                        return true;
                    if (VerString_Check(strValue, orgValue) < 0 && orgValue.Trim().Length > 0 && strValue.Trim().Length > 0 &&
                     !(strValue.Trim() == "0"))
                        return false;
                    break;
            }

            return false;
        }

        /// <summary>
        /// 버전 String을 -1,0,1로 Return
        /// 0 : ver_Src과 ver_Tar가 서로 같음
        /// 1 : ver_Src이 더 큼.
        /// -1 : ver_Tar가 더 큼
        /// </summary>
        /// <param name="ver_Src"></param>
        /// <param name="ver_Tar"></param>
        /// <returns></returns>
        public int VerString_Check(string ver_Src, string ver_Tar)
        {
            // Returns 1, 0 or -1, comparing dot-separated versions part by part as numbers. Empty
            // inputs count as 0, and the shorter version is padded with .0 parts first, so 1.2
            // equals 1.2.0.0. Comparing 1.2 with 1.10 sets 2 against 10 and returns -1.
            int rtn = 0;

            try
            {
                string[] SrcArr;
                string[] TarArr;
                int diff = 0;
                int ctn = 0;
                string Src = string.Empty;
                string Tar = string.Empty;

                // The first pass pads the shorter string, and the second pass re-splits both
                // strings and leaves once their part counts match.
                while (true)
                {
                    if (ver_Src == "") ver_Src = "0";
                    if (ver_Tar == "") ver_Tar = "0";

                    SrcArr = Strings.Split(ver_Src, ".", -1, Microsoft.VisualBasic.CompareMethod.Text);
                    TarArr = Strings.Split(ver_Tar, ".", -1, Microsoft.VisualBasic.CompareMethod.Text);

                    if (SrcArr.Length == TarArr.Length)
                    {
                        break;
                    }
                    else if (SrcArr.Length > TarArr.Length)
                    {
                        diff = SrcArr.Length - TarArr.Length;
                        // Example: 1.2.3 against 7 appends .0 twice to the target, giving 7.0.0.
                        for (var i = 0; i <= diff - 1; i++)
                        {
                            ver_Tar = ver_Tar + ".0";
                        }
                    }
                    else
                    {
                        diff = TarArr.Length - SrcArr.Length;
                        for (var i = 0; i <= diff - 1; i++)
                        {
                            ver_Src = ver_Src + ".0";
                        }
                    }
                }

                for (ctn = 0; ctn < SrcArr.Length; ctn++)
                {
                    Src = SrcArr[ctn];
                    Tar = TarArr[ctn];

                    // Empty parts, as in 1..2, count as 0.
                    if (Src == "") Src = "0";
                    if (Tar == "") Tar = "0";

                    // Both branches rank parts the same way. The first unequal part decides the
                    // result, and later parts are not read.
                    if (Convert.ToDouble(Src) > 0 && Convert.ToDouble(Tar) > 0)
                    {
                        if (Convert.ToDouble(Src) == Convert.ToDouble(Tar))
                        {
                            rtn = 0;
                        }
                        else if (Convert.ToDouble(Src) > Convert.ToDouble(Tar))
                        {
                            rtn = 1;
                            break;
                        }
                        else
                        {
                            rtn = -1;
                            break;
                        }
                    }
                    else if (Convert.ToDouble(Src) == Convert.ToDouble(Tar))
                    {
                        rtn = 0;
                    }
                    else if (Convert.ToDouble(Src) > Convert.ToDouble(Tar))
                    {
                        rtn = 1;
                        break;
                    }
                    else
                    {
                        rtn = -1;
                        break;
                    }
                }
                // Every numeric comparison is written to the log at ERROR level, with the padded
                // strings.
                clsFileLogger.Instance.Log(clsEnum.LogLevel.ERROR, string.Format("VERSION STRRING CHECK == {0} :: {1}", ver_Src, ver_Tar));
                clsFileLogger.Instance.Log(clsEnum.LogLevel.ERROR, string.Format("VERSION STRRING CHECK RETURN == {0}", rtn));

            }
            catch (FormatException)
            {
                // A part that is not a number, such as in 1.A, switches to comparing the whole
                // upper-cased strings with culture-sensitive String.Compare. By this point those
                // strings already include any .0 padding.
                ver_Src = ver_Src.ToUpper();
                ver_Tar = ver_Tar.ToUpper();

                clsFileLogger.Instance.Log(clsEnum.LogLevel.ERROR, "VERSION STRRING CHECK {FormatException} == " + ver_Src + " :: " + ver_Tar);

                var iComp = String.Compare(ver_Src, ver_Tar);

                if (iComp == 0)
                {
                    rtn = 0;
                }
                else if (iComp > 0)
                {
                    rtn = 1;
                }
                else
                {
                    rtn = -1;
                }

                clsFileLogger.Instance.Log(clsEnum.LogLevel.ERROR, "VERSION STRRING CHECK {FormatException} RETURN == " + rtn);
            }
            catch
            {
            }
            finally
            {
            }

            return rtn;
        }

        private bool GetVersionField(string cond2, string cond4, string op_cond)
        {
            string local_sOldVal = string.Empty;
            string sOrgValue = string.Empty;
            string[] strValue = new string[0];
            string[] strValue2 = new string[0];
            string[] r_cnf_Info = new string[0];
            int iMsgYN = 0;


            if (Strings.InStr(1, cond2, ",", Microsoft.VisualBasic.CompareMethod.Text) > 0)
            {
                r_cnf_Info = Strings.Split(cond2, ",", -1, Microsoft.VisualBasic.CompareMethod.Text);

                if (Strings.InStr(1, cond4, "#", Microsoft.VisualBasic.CompareMethod.Text) > 0)
                {
                    sOrgValue = "";
                }
                else
                {
                    sOrgValue = cond4;

                    if (sOrgValue.Trim() == "") sOrgValue = "0";
                }

                r_cnf_Info[1] = r_cnf_Info[1].ToUpperInvariant().Trim();

                switch (r_cnf_Info[0].Trim())
                {
                    case "*":
                        switch (op_cond.ToUpperInvariant().Trim())
                        {
                            case "NOT":
                                if (Strings.Left(sOrgValue, r_cnf_Info[1].Length) != r_cnf_Info[1])
                                    iMsgYN = 2;
                                break;

                            default:
                                if (Strings.Left(sOrgValue, r_cnf_Info[1].Length) == r_cnf_Info[1])
                                    iMsgYN = 2;
                                break;
                        }
                        break;
                    case "=":
                        if (Strings.InStr(1, r_cnf_Info[1], "|", Microsoft.VisualBasic.CompareMethod.Text) > 0)
                        {
                            strValue = Strings.Split(r_cnf_Info[1], "|", -1, Microsoft.VisualBasic.CompareMethod.Text);

                            for (var int_cnt = 0; int_cnt < strValue.Length; int_cnt++)
                            {
                                if (sOrgValue.ToUpperInvariant().Trim() == strValue[int_cnt].ToUpperInvariant().Trim())
                                {
                                    iMsgYN = 2;
                                    break;
                                }
                            }

                            switch (op_cond.ToUpperInvariant().Trim())
                            {
                                case "NOT":
                                    if (iMsgYN == 0)
                                        iMsgYN = 2;
                                    else
                                        iMsgYN = 0;

                                    break;

                                default:

                                    break;
                            }
                        }
                        else
                        {
                            switch (op_cond.ToUpperInvariant().Trim())
                            {
                                case "NOT":
                                    if (sOrgValue.ToUpperInvariant().Trim() != r_cnf_Info[1].ToUpperInvariant().Trim())
                                        iMsgYN = 2;
                                    break;

                                default:
                                    if (sOrgValue.ToUpperInvariant().Trim() == r_cnf_Info[1].ToUpperInvariant().Trim())
                                        iMsgYN = 2;
                                    break;
                            }
                        }

                        break;
                    case "-":
                        if (Strings.InStr(1, r_cnf_Info[1], "&&", Microsoft.VisualBasic.CompareMethod.Text) > 0)
                        {
                            strValue = Strings.Split(r_cnf_Info[1], "&&", -1, Microsoft.VisualBasic.CompareMethod.Text);

                            for (int int_cnt = 0; int_cnt < strValue.Length; int_cnt++)
                            {
                                if (Strings.InStr(1, strValue[int_cnt], "|", Microsoft.VisualBasic.CompareMethod.Text) > 0)
                                {
                                    strValue2 = Strings.Split(strValue[int_cnt], "|", -1, Microsoft.VisualBasic.CompareMethod.Text);

                                    if (VerString_Check(sOrgValue.ToUpperInvariant().Trim(), strValue2[0].ToUpperInvariant().Trim()) >= 0
                                        && VerString_Check(sOrgValue.ToUpperInvariant().Trim(), strValue2[1].ToUpperInvariant().Trim()) <= 0)
                                    {
                                        iMsgYN = 2;
                                        break;
                                    }
                                }
                            }

                            switch (op_cond.ToUpperInvariant().Trim())
                            {
                                case "NOT":
                                    if (iMsgYN == 0)
                                        iMsgYN = 2;
                                    else
                                        iMsgYN = 0;

                                    break;

                                default:
                                    break;
                            }
                        }
                        else
                        {
                            if (Strings.InStr(1, r_cnf_Info[1], "|", Microsoft.VisualBasic.CompareMethod.Text) > 0)
                            {
                                strValue = Strings.Split(r_cnf_Info[1], "|", -1, Microsoft.VisualBasic.CompareMethod.Text);

                                switch (op_cond.ToUpperInvariant().Trim())
                                {
                                    case "NOT":
                                        if ((VerString_Check(sOrgValue.ToUpperInvariant().Trim(), strValue[0].ToUpperInvariant().Trim()) >= 0
                                            && VerString_Check(sOrgValue.ToUpperInvariant().Trim(), strValue[1].ToUpperInvariant().Trim()) <= 0) == false)
                                        {
                                            iMsgYN = 2;
                                        }
                                        else
                                        {
                                        }
                                        break;

                                    default:
                                        if (VerString_Check(sOrgValue.ToUpperInvariant().Trim(), strValue[0].ToUpperInvariant().Trim()) >= 0
                                            && VerString_Check(sOrgValue.ToUpperInvariant().Trim(), strValue[1].ToUpperInvariant().Trim()) <= 0)
                                        {
                                            iMsgYN = 2;
                                        }
                                        else
                                        {
                                        }
                                        break;
                                }
                            }
                        }
                        break;
                }
            }

            return false;
        }
        #endregion

    }
}
