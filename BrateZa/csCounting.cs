/*
 * Records usage counts in Users\Counting.xml and then starts UCCounting.exe.
 * AddUpdateCountingXMLandSave first calls CreateCountingXML, which creates the file if needed and
 * keeps a root/system/info element describing the machine's model, OS and bitness, resetting its
 * count to "0" when any of those change. It then makes sure root/update holds a module element for
 * the given version, adding one with count "0" and the next free id, or setting an existing count
 * of "1" back to "0". The machine description comes from WMI through getCountingModel and
 * getCountingOSPlatform, and from the UI culture through getCountingUserLanguage.
 */
using Microsoft.Win32;
using System;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Management;
using System.Windows.Forms;
using System.Xml;
namespace BrateZa
{
    public class csCounting
    {
        // World Language (Primary)
        private const short LANG_ARABIC = 0x01;
        /// <summary>
        /// Windows primary language IDs, the low 10 bits of an LCID, matched against ci.LCID &amp;
        /// 0x3ff in getCountingUserLanguage.
        /// </summary>
        private const short LANG_HEBREW = 0x0d;
        private const short LANG_RUSSIAN = 0x19;
        private const short LANG_FARSI = 0x29;
        private const short LANG_ENGLISH = 0x09;
        private const short LANG_KOREAN = 0x12;
        private const short LANG_PORTUGUESE = 0x16;
        private const short LANG_SPANISH = 0x0a;
        private const short LANG_CHINESE = 0x04;

        // World Language (Secondary)
        private const short LANG_POR_BRA = 0x0416;
        /// <summary>
        /// Full LCIDs with the sublanguage in the upper bits; the standard Portuguese value and the
        /// Chinese values are compared against the whole ci.LCID.
        /// </summary>
        private const short LANG_POR_STD = 0x0816;
        private const short LANG_CHI_SIM = 0x0804;
        private const short LANG_CHI_TRA = 0x0404;
        private const short LANG_CHI_HK = 0x0c04;
        private const short LANG_CHI_SING = 0x1004;
        private const short LANG_CHI_MAC = 0x1404;
        private const short LANG_ESN_COL = 0x240a;

        // Language (Primary)
        private const short LANG_NEUTRAL = 0x00;
        private const short LANG_AFRIKAANS = 0x36;
        private const short LANG_ALBANIAN = 0x1c;
        private const short LANG_ARMENIAN = 0x2b;
        private const short LANG_ASSAMESE = 0x4d;
        private const short LANG_AZERI = 0x2c;
        private const short LANG_BASQUE = 0x2d;
        private const short LANG_BELARUSIAN = 0x23;
        private const short LANG_BENGALI = 0x45;
        private const short LANG_BULGARIAN = 0x02;
        private const short LANG_CATALAN = 0x03;
        private const short LANG_CROATIAN = 0x1a;
        private const short LANG_CZECH = 0x05;
        private const short LANG_DANISH = 0x06;
        private const short LANG_DUTCH = 0x13;
        private const short LANG_ESTONIAN = 0x25;
        private const short LANG_FAEROESE = 0x38;
        private const short LANG_FINNISH = 0x0b;
        private const short LANG_FRENCH = 0x0c;
        private const short LANG_GEORGIAN = 0x37;
        private const short LANG_GERMAN = 0x07;
        private const short LANG_GREEK = 0x08;
        private const short LANG_GUJARATI = 0x47;
        private const short LANG_HINDI = 0x39;
        private const short LANG_HUNGARIAN = 0x0e;
        private const short LANG_ICELANDIC = 0x0f;
        private const short LANG_INDONESIAN = 0x21;
        private const short LANG_ITALIAN = 0x10;
        private const short LANG_JAPANESE = 0x11;
        private const short LANG_KANNADA = 0x4b;
        private const short LANG_KASHMIRI = 0x60;
        private const short LANG_KAZAK = 0x3f;
        private const short LANG_KONKANI = 0x57;
        private const short LANG_LATVIAN = 0x26;
        private const short LANG_LITHUANIAN = 0x27;
        private const short LANG_MACEDONIAN = 0x2f;
        private const short LANG_MALAY = 0x3e;
        private const short LANG_MALAYALAM = 0x4c;
        private const short LANG_MANIPURI = 0x58;
        private const short LANG_MARATHI = 0x4e;
        private const short LANG_NEPALI = 0x61;
        private const short LANG_NORWEGIAN = 0x14;
        private const short LANG_ORIYA = 0x48;
        private const short LANG_POLISH = 0x15;
        private const short LANG_PUNJABI = 0x46;
        private const short LANG_ROMANIAN = 0x18;
        private const short LANG_SANSKRIT = 0x4f;
        private const short LANG_SERBIAN = 0x1a;
        private const short LANG_SINDHI = 0x59;
        private const short LANG_SLOVAK = 0x1b;
        private const short LANG_SLOVENIAN = 0x24;
        private const short LANG_SWAHILI = 0x41;
        private const short LANG_SWEDISH = 0x1d;
        private const short LANG_TAMIL = 0x49;
        private const short LANG_TATAR = 0x44;
        private const short LANG_TELUGU = 0x4a;
        private const short LANG_THAI = 0x1e;
        private const short LANG_TURKISH = 0x1f;
        private const short LANG_UKRAINIAN = 0x22;
        private const short LANG_URDU = 0x20;
        private const short LANG_UZBEK = 0x43;
        private const short LANG_VIETNAMESE = 0x2a;
        private const short LANG_YIDDISH = 0x3d;

        /// <summary>
        /// Exceptions from loading, saving or GetNextID propagate to the caller; only the launch of
        /// UCCounting.exe is guarded.
        /// </summary>
        public void AddUpdateCountingXMLandSave(string strVersion)
        {
            string strPath;
            XmlDocument doc = new XmlDocument();
            doc.XmlResolver = null;
            strPath = csGlobal.PATH_INSTALL + "\\Users\\Counting.xml";
            // CreateCountingXML runs first because doc.Load needs the file and its root element to
            // exist; it saves its own changes, so this load sees them.
            CreateCountingXML(strPath);
            doc.Load(strPath);
            // The update container is saved as soon as it is created, before any module is added.
            XmlNode node = doc.SelectSingleNode("root/update");
            if (node == null)
            {
                XmlNode root = doc.DocumentElement;
                //add new node
                XmlElement newElem = doc.CreateElement("update");
                root.AppendChild(newElem);
                doc.Save(strPath);
            }

            // strVersion is placed inside the XPath literal, so it matches the version attribute
            // exactly as written: "1.2" and "1.2.0" are different modules.
            node = doc.SelectSingleNode("root/update/module[@version='" + strVersion + "']");
            if (node == null)
            {
                // The first module gets id 1; later ones get one more than the highest id present,
                // via GetNextID.
                int intNextID = 1;
                XmlNode parentNode = doc.SelectSingleNode("root/update");
                XmlElement newElem = doc.CreateElement("module");
                // New modules start with count "0", the same value an existing "1" is reset to
                // below.
                newElem.InnerText = "0";
                XmlAttribute newAttr_id = doc.CreateAttribute("id");
                if (doc.SelectNodes("root/update/module").Count > 0)
                {
                    intNextID = GetNextID(doc.SelectNodes("root/update/module"));
                }
                newAttr_id.Value = intNextID.ToString();
                XmlAttribute newAttr_version = doc.CreateAttribute("version");
                newAttr_version.Value = strVersion;
                newElem.SetAttributeNode(newAttr_id);
                newElem.SetAttributeNode(newAttr_version);
                parentNode.AppendChild(newElem);
                doc.Save(strPath);
            }
            else
            {
                // HD updated already, but double check 
                if (node.InnerText == "1")
                {
                    // Only the exact text "1" is reset; any other count, such as "2", is left as
                    // it is and nothing is saved.
                    node.InnerText = "0";
                    doc.Save(strPath);
                }
            }
            try
            {
                // UCCounting.exe is taken from the application's startup folder and run hidden
                // with the argument "start"; the method does not wait for it, and a failed start
                // is ignored.
                Process proc = new Process
                {
                    StartInfo = { FileName = @Application.StartupPath + "\\UCCounting.exe", Arguments = "start", WindowStyle = System.Diagnostics.ProcessWindowStyle.Hidden }
                };

                proc.Start();
            }
            catch (Exception exceptionExecp)
            {

            }
        }

        /// <summary>
        /// Creates the file with an empty root element if it is absent, then makes sure
        /// root/system/info exists and describes the current machine.
        /// </summary>
        private void CreateCountingXML(string strPath)
        {
            XmlDocument doc = new XmlDocument();
            doc.XmlResolver = null;

            // make Counting.xml
            if (!File.Exists(strPath))
            {
                // A null encoding makes XmlTextWriter write UTF-8; the new file holds only the
                // declaration and an empty root element.
                XmlTextWriter tw = new XmlTextWriter(strPath, null);
                tw.Formatting = Formatting.Indented;
                tw.WriteStartDocument();
                tw.WriteStartElement("root");
                tw.WriteEndElement();
                tw.Flush();
                tw.Close();
            }

            // The file is loaded even when just written, so the rest of the method sees the same
            // content whichever branch ran.
            doc.Load(strPath);
            XmlNode node = doc.SelectSingleNode("root/system");
            if (node == null)
            {
                XmlNode root = doc.DocumentElement;
                //add new node
                XmlElement newElem = doc.CreateElement("system");
                root.AppendChild(newElem);
                doc.Save(strPath);
            }
            // All four values are gathered before the comparison, but the language is only stored
            // and plays no part in deciding whether to reset.
            string strModel = getCountingModel();
            string strOS = getCountingOSPlatform();
            string strUserLang = getCountingUserLanguage();
            string strOSBit = Environment.Is64BitOperatingSystem ? "64" : "32";

            node = doc.SelectSingleNode("root/system/info");
            if (node == null)
            {
                XmlNode parentNode = doc.SelectSingleNode("root/system");
                XmlElement newElem = doc.CreateElement("info");
                // A new info element starts with count "0" and carries model, os, bit and
                // userlanguage attributes.
                newElem.InnerText = "0";
                XmlAttribute newAttr_model = doc.CreateAttribute("model");
                newAttr_model.Value = strModel;
                XmlAttribute newAttr_os = doc.CreateAttribute("os");
                newAttr_os.Value = strOS;
                XmlAttribute newAttr_bit = doc.CreateAttribute("bit");
                newAttr_bit.Value = strOSBit;
                XmlAttribute newAttr_host = doc.CreateAttribute("userlanguage");
                newAttr_host.Value = strUserLang;
                newElem.SetAttributeNode(newAttr_model);
                newElem.SetAttributeNode(newAttr_os);
                newElem.SetAttributeNode(newAttr_bit);
                newElem.SetAttributeNode(newAttr_host);
                parentNode.AppendChild(newElem);
                doc.Save(strPath);
            }
            else
            {
                // Any difference in model, OS or bitness resets the count to "0" and rewrites all
                // four attributes, the language included; a change of language alone leaves the
                // element untouched.
                if (strModel != node.Attributes.GetNamedItem("model").Value
                    || strOS != node.Attributes.GetNamedItem("os").Value
                    || strOSBit != node.Attributes.GetNamedItem("bit").Value)
                {
                    // if system information is changed, reset info data
                    node.InnerText = "0";
                    node.Attributes.GetNamedItem("model").Value = strModel;
                    node.Attributes.GetNamedItem("os").Value = strOS;
                    node.Attributes.GetNamedItem("bit").Value = strOSBit;
                    node.Attributes.GetNamedItem("userlanguage").Value = strUserLang;
                    doc.Save(strPath);
                }
            }
        }

        /// <summary>
        /// Returns one more than the largest id, with 1 as the floor: ids 1 and 5 give 6, a lone id
        /// 0 gives 2, and an id that is not an integer makes int.Parse throw.
        /// </summary>
        private int GetNextID(XmlNodeList nodeList)
        {
            int intMax = 1;
            int intTemp = 0;

            foreach (XmlNode curNode in nodeList)
            {
                intTemp = int.Parse(curNode.Attributes.GetNamedItem("id").Value);
                if (intMax < intTemp) intMax = intTemp;

            }
            return (intMax + 1);
        }

        /// <summary>
        /// Reads the model from each Win32_ComputerSystem row, keeping the last, and shortens a
        /// hyphenated model to its first segment plus the first character of the second: "ABC-DEF"
        /// becomes "ABC-D".
        /// </summary>
        private string getCountingModel()
        {
            string strModel = "";
            string strTemporary = "";
            try
            {
                ManagementObjectSearcher MOS = new ManagementObjectSearcher("SELECT * FROM Win32_ComputerSystem");

                foreach (ManagementObject mo in MOS.Get())
                {
                    strTemporary = mo["model"].ToString();
                }

                // Without a hyphen the model is only trimmed, and with no WMI rows it stays empty;
                // a trailing hyphen leaves an empty second segment, so Substring throws and the
                // catch returns an empty model.
                if (strTemporary.Contains('-') == true)
                {
                    string[] arrTemporary = strTemporary.Split('-');
                    strModel = arrTemporary[0] + "-" + arrTemporary[1].Substring(0, 1);
                }
                else
                {
                    strModel = strTemporary.Trim();
                }
            }
            catch (Exception excpWhile)
            {
            }

            return strModel;
        }

        /// <summary>
        /// Builds a short OS label from the major and minor version, preferring the
        /// Win32_OperatingSystem Version string and falling back to Environment.OSVersion when WMI
        /// returns nothing or throws.
        /// </summary>
        private string getCountingOSPlatform()
        {
            string strOSPlatform = "";
            string strOSVersionTemp = "";
            int intVersionMajor;
            int intVersionMinor;
            Version osVersion;

            OperatingSystem os = Environment.OSVersion;

            try
            {
                ManagementObjectSearcher MOS = new ManagementObjectSearcher("SELECT * FROM Win32_OperatingSystem");

                foreach (ManagementObject mo in MOS.Get())
                {
                    strOSVersionTemp = mo["Version"].ToString();
                    break;
                }

                if (strOSVersionTemp.Trim() != "")
                {
                    // For example "6.3.9600" parses to major 6, minor 3, which maps to "W81"
                    // below; a string that Version cannot parse also ends in the fallback.
                    osVersion = new Version(strOSVersionTemp);
                }
                else
                {
                    osVersion = os.Version;
                }
            }
            catch (Exception excpWhile)
            {
                osVersion = os.Version;
            }

            try
            {
                intVersionMajor = osVersion.Major;
                intVersionMinor = osVersion.Minor;

                // The platform family comes from Environment.OSVersion even when the version
                // numbers came from WMI.
                switch ((short)os.Platform)
                {
                    case (short)PlatformID.Win32S:
                        strOSPlatform = "Windows " + intVersionMajor.ToString() + "." + intVersionMinor.ToString();
                        break;

                    // Win32Windows minors: 10 gives "W98", 90 gives "ME", and anything else gives
                    // "W95".
                    case (short)PlatformID.Win32Windows:
                        if (intVersionMinor == 10)
                            strOSPlatform = "W98";
                        else if (intVersionMinor == 90)
                            strOSPlatform = "ME";
                        else
                            strOSPlatform = "W95";
                        break;

                    case (short)PlatformID.Win32NT:
                        switch (intVersionMajor)
                        {
                            // Major 5: minor 0 gives "W2000", 1 gives "XP", and 2 or more gives
                            // "XP64".
                            case 5:
                                if (intVersionMinor == 0)
                                    strOSPlatform = "W2000";
                                else if (intVersionMinor == 1)
                                    strOSPlatform = "XP";
                                else if (intVersionMinor >= 2)
                                    strOSPlatform = "XP64";
                                break;

                            case 6:
                                // Major 6 starts as "VS" and is refined by minor: 1 gives "W7", 2
                                // gives "W8", and 3 or more gives "W81".
                                strOSPlatform = "VS";
                                if (intVersionMinor == 0)
                                    strOSPlatform = "VS";
                                else if (intVersionMinor == 1)
                                    strOSPlatform = "W7";
                                else if (intVersionMinor == 2)
                                    strOSPlatform = "W8";
                                else if (intVersionMinor >= 3)
                                    strOSPlatform = "W81";
                                break;
                            // Any minor under major 10 gives "W10"; other majors, and platforms
                            // without a case such as Unix, return an empty string.
                            case 10:
                                strOSPlatform = "W10";
                                if (intVersionMinor == 0)
                                    strOSPlatform = "W10";
                                break;
                            default:
                                break;
                        }
                        break;
                }
            }
            catch (Exception excpWhile)
            {
                strOSPlatform = "";
            }

            return strOSPlatform;
        }

        /// <summary>
        /// Returns a four-digit hex LCID code from the current UI culture, not a language name:
        /// normally the primary language ID, such as "0012" for Korean LCID 0x0412. Portuguese and
        /// Chinese return the full LCID, for example "0416" or "0804", and languages the switch
        /// does not list return "0000".
        /// </summary>
        private string getCountingUserLanguage()
        {
            string strUserLang;
            string strLcidString;
            string strUserLcidString;
            string strDeviceLang;
            string strServerLang;

            CultureInfo ci = System.Globalization.CultureInfo.CurrentUICulture;

            try
            {
                strUserLang = ci.EnglishName;
                strLcidString = string.Format("{0:X4}", ci.LCID);
                // Masking with 0x3ff keeps the primary language ID: es-ES, LCID 0x0C0A, gives 0x0A
                // and the string "000A".
                strUserLcidString = string.Format("{0:X4}", ci.LCID & 0x3ff);

               
                // Korean is the only language given the device code "KOR"; every other language
                // gets "ENG".
                if (strUserLcidString == "0012")
                {
                    // Korean
                    strDeviceLang = "KOR";
                }
                else
                {
                    // Others : English
                    strDeviceLang = "ENG";
                }


               
                strServerLang = "ENG";  // Default=English
                // The short constants are compared with the int primary ID; an ID with no case
                // takes the default branch, which sets the result to "0000".
                switch (ci.LCID & 0x3ff)
                {
                    case LANG_ARABIC:
                        strServerLang = "ARA";
                        break;

                    case LANG_HEBREW:
                        strServerLang = "HEB";
                        break;

                    case LANG_RUSSIAN:
                        strServerLang = "RUS";
                        break;

                    case LANG_KOREAN:
                        strServerLang = "KOR";
                        break;

                    case LANG_ENGLISH:
                        strServerLang = "ENG";
                        break;

                    case LANG_PORTUGUESE:
                        // Only the exact LCID 0x0816 counts as standard Portuguese; 0x0416 and any
                        // other Portuguese variant get "BRZ".
                        if (ci.LCID == LANG_POR_STD)
                        {
                            strServerLang = "PTG";
                        }
                        else
                        {
                            strServerLang = "BRZ";
                        }
                        // Portuguese and Chinese keep the full four-digit LCID, so their regional
                        // variants stay distinct in the returned code.
                        strUserLcidString = strLcidString;
                        break;

                    case LANG_SPANISH:
                        strServerLang = "ESN";
                        break;

                    case LANG_CHINESE:
                        switch (ci.LCID)
                        {
                            case LANG_CHI_SIM:
                                strServerLang = "CHS";
                                break;
                            case LANG_CHI_TRA:
                                strServerLang = "CHT";
                                break;
                            case LANG_CHI_HK:
                                strServerLang = "CHK";
                                break;
                            // Singapore and Macao LCIDs keep the default server code "ENG".
                            case LANG_CHI_SING:
                                break;
                            case LANG_CHI_MAC:
                                break;
                        }
                        strUserLcidString = strLcidString;
                        break;

                    case LANG_CZECH:
                        strServerLang = "CSY";
                        break;

                    case LANG_GREEK:
                        strServerLang = "ELL";
                        break;

                    case LANG_HUNGARIAN:
                        strServerLang = "HUN";
                        break;

                    case LANG_POLISH:
                        strServerLang = "PLK";
                        break;

                    case LANG_FRENCH:
                        strServerLang = "FRA";
                        break;

                    case LANG_TURKISH:
                        strServerLang = "TRK";
                        break;

                    case LANG_DANISH:
                        strServerLang = "DAN";
                        break;

                    case LANG_FINNISH:
                        strServerLang = "FIN";
                        break;

                    case LANG_GERMAN:
                        strServerLang = "DEU";
                        break;

                    case LANG_ITALIAN:
                        strServerLang = "ITA";
                        break;

                    case LANG_NORWEGIAN:
                        strServerLang = "NOR";
                        break;

                    case LANG_SWEDISH:
                        strServerLang = "SVE";
                        break;

                    default:
                        strServerLang = "ENG";
                        strUserLcidString = "0000";
                        break;
                }
            }
            catch
            {
                // If anything above throws, the result falls back to "0009", the English primary
                // ID.
                strUserLang = "English";
                strLcidString = "0409";
                strUserLcidString = "0009";
                strDeviceLang = "ENG";
                strServerLang = "ENG";
            }

            return strUserLcidString;
        }
    }
}
