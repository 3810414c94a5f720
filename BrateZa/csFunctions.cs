/*
 * Static helpers for INI files, a content-date check and file-size formatting.
 * User_update_file_check decides whether a content item needs updating: it reads dates through
 * get_DateIni from filedate_old.ini and filedate.ini under Users, uses a registry value as
 * fallback or as the only old date, and compares the two with CMP_String.
 */
using System;
using System.Runtime.InteropServices;
using System.Text;
using Microsoft.VisualBasic;

namespace BrateZa 
{
	class csFunctions
	{
		[DllImport("kernel32")]
		public static extern bool WritePrivateProfileString(string lpAppName, string lpKeyName, string lpString, string lpFileName);

		[DllImport("kernel32")]
		public static extern int GetPrivateProfileString(string lpAppName, string lpKeyName, string lpDefault, StringBuilder lpReturnedString, int nSize, string lpFileName);

        /// <summary>
        /// Returns true only when CMP_String gives -1 for the old date against the new one; any
        /// other result, or any exception, returns false. Both outcomes are logged with the key and
        /// the two dates.
        /// </summary>
        public static bool User_update_file_check(string sPar, bool file_test)
        {
            try
            {
                string curDate;
                string newDate;
                bool retB;
                if (file_test)
                {	// 기존방식과 달리 Par로 분류해서 ini로딩. 기존에 구분못하던 컨텐츠단위 인식
                    curDate = csFunctions.get_DateIni("dateinfo", sPar, @csGlobal.PATH_INSTALL + "\\" + "Users" + "\\" + "filedate_old.ini");
                    newDate = csFunctions.get_DateIni("dateinfo", sPar, @csGlobal.PATH_INSTALL + "\\" + "Users" + "\\" + "filedate.ini");
                    // With file_test set, the registry date is read only when filedate_old.ini has
                    // no usable value for this key; get_DateIni also turns "0" into an empty
                    // string.
                    if (curDate == "")
                    {
                        retB = false;
                        curDate = csRegistry.GET_Registry(@"HKEY_USERS\.DEFAULT\Software\GALRALIO\SELSALIO Update Center\Parameters\Filedate", "value", ref retB);
                    }
                    if (csVerCompare.CMP_String(curDate, newDate) == -1)
                    {
                        Log.WritingMessage("Date check", "-----" + sPar + "(old:" + curDate + " new:" + newDate + ")");
                        return true;
                    }
                    else
                    {
                        Log.WritingMessage("Date check", "-----" + sPar + "(old:" + curDate + " new:" + newDate + ")" + "-Not");
                        return false;
                    }
                }
                else
                {
                    // 기존방식
                    retB = false;
                    // Without file_test the old date always comes from the registry and never from
                    // filedate_old.ini.
                    curDate = csRegistry.GET_Registry(@"HKEY_USERS\.DEFAULT\Software\GALRALIO\SELSALIO Update Center\Parameters\Filedate", "value", ref retB);
                    newDate = csFunctions.get_DateIni("dateinfo", sPar, @csGlobal.PATH_INSTALL + "\\" + "Users" + "\\" + "filedate.ini");
                    if (csVerCompare.CMP_String(curDate, newDate) == -1)
                    {
                        Log.WritingMessage("Date check", "-----" + sPar + "(old:" + curDate + " new:" + newDate + ")");
                        return true;
                    }
                    else
                    {
                        Log.WritingMessage("Date check", "-----" + sPar + "(old:" + curDate + " new:" + newDate + ")" + "-Not");
                        return false;
                    }
                }
            }
            catch (Exception ex)
            {
                return false;
            }
        }

        public static string get_DateIni(string sKey, string sValue, string sFilePath)
        {
            //'==============================================================
            //'윈도우의 INI파일로 부터 해당 키의 값을 구하는 함수
            //'sKey   : INI파일에서의 Section 이름
            //'sValue : 세션내에서의 키
            //'==============================================================

            int nSize;
            // Step 1  : 윈도우의 INI파일에서 해당 값을 읽어옴

            StringBuilder retVal = new StringBuilder(128);
            // The 128-character buffer caps values; nSize is the count copied, so Substring trims
            // the buffer to exactly that text.
            nSize = GetPrivateProfileString(sKey, sValue, "", retVal, 128, sFilePath);

            // Step 2  : 읽어들인 값이 존재하며 0이 아닐경우에만 반환
            string strtmp1;
            strtmp1 = retVal.ToString().Substring(0, nSize);

            // A missing key and the value "0" both come back as an empty string.
            if ((strtmp1 != "") && (strtmp1 != "0"))
            {
                return strtmp1;
            }
            else { return ""; }
        }

        /// <summary>
        /// Thresholds are decimal-like while divisors are binary: 1,500 gives "1.5KB", 2,000,000
        /// gives "1.91MB", and 1,000 gives "1.0KB". NaN fails every test and yields an empty
        /// string.
        /// </summary>
        public static string FormatFileSize(double dblFileSize)
		{

			/*===================================================== 
			'Purpose: Format file size, display more user-friendly file size. 
			'Returns: Format file size. 
			'=====================================================
			*/

			string formatFileSize = string.Empty;
			if (dblFileSize < 1000)
			{
				formatFileSize = Strings.Format(dblFileSize, "#####0") + "Bytes";
			}
			else if (dblFileSize >= 1000 && dblFileSize < 1024000)
			{
				formatFileSize = Strings.Format(dblFileSize / 1024, "###0.0") + "KB";
			}
			else if (dblFileSize >= 1024000 && dblFileSize < 1024 * Math.Pow(10, 6))
			{
				formatFileSize = Strings.Format(dblFileSize / Math.Pow(1024, 2),
					"##0.0#") + "MB";
			}
			else if (dblFileSize >= 1024 * Math.Pow(10, 6))
			{
				formatFileSize = Strings.Format(dblFileSize / Math.Pow(1024, 3),
					"##0.0#") + "GB";
			}
			return formatFileSize;
		}
	}
}
