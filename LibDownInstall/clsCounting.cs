/*
 * Records per-machine usage counts in an XML file named Counting.xml, in the Users folder under
 * the install path. It sets download, install-start and install-complete flags for update items
 * and a flag for notice items, and it keeps a snapshot of the machine model, OS, bitness and UI
 * language. Both public methods first call CreateCountingXML, which creates the file with an empty
 * root if it is missing and adds or refreshes root/system/info. They then reload the file, make
 * sure their section (install or notice) exists, and look up an item by project name, class ID and
 * version. A matching item gets its flag set to "1"; otherwise a new item is added with the next
 * id from GetNextID and zeroed count attributes. Every change is saved at once, any exception is
 * swallowed, and recording a notice then starts a hidden helper executable.
 */
using System;
using System.Linq;
using System.Xml;
using System.Windows.Forms;
using System.Diagnostics;
using System.IO;
using System.Globalization;
using System.Management;

namespace LibDownInstall
{
    /// <summary>
    /// Has no fields apart from constants, so state is shared only through the file: each call
    /// loads Counting.xml from disk, changes it and saves it before returning.
    /// </summary>
    public class clsCounting
    {
        // 언어코드 Major Code
        const short LANG_ARABIC = 0x01;
        /// <summary>
        /// Primary language IDs, which getCountingUserLanguage compares with the low ten bits of
        /// the culture's LCID (LCID &amp; 0x03ff); Korean 0x12, for example, matches ko-KR's LCID
        /// 0x0412.
        /// </summary>
        const short LANG_HEBREW = 0x0d;
        const short LANG_RUSSIAN = 0x19;
        const short LANG_FARSI = 0x29;
        const short LANG_ENGLISH = 0x09;
        const short LANG_KOREAN = 0x12;
        const short LANG_PORTUGUESE = 0x16;
        const short LANG_SPANISH = 0x0a;
        const short LANG_CHINESE = 0x04;

        // 언어코드 Sub Code
        const short LANG_POR_BRA = 0x0416;
        /// <summary>
        /// Full LCIDs, with the sublanguage in the upper six bits above the primary ID, compared
        /// with the whole LCID to tell regional variants apart; for example, 0x0816 is sublanguage
        /// 2 (2 &lt;&lt; 10 = 0x800) plus Portuguese 0x16.
        /// </summary>
        const short LANG_POR_STD = 0x0816;
        const short LANG_CHI_SIM = 0x0804;
        const short LANG_CHI_TRA = 0x0404;
        const short LANG_CHI_HK = 0x0c04;
        const short LANG_CHI_SING = 0x1004;
        const short LANG_CHI_MAC = 0x1404;
        const short LANG_ESN_COL = 0x240a;

        // 언어코드 기본 Language Codes
        const short LANG_NEUTRAL = 0x00;
        /// <summary>
        /// More primary IDs in the same low-ten-bit form; of these only Czech, Greek, Hungarian,
        /// Polish, French, Turkish, Danish, Finnish, German, Italian, Norwegian and Swedish have a
        /// case in getCountingUserLanguage, so any other resolves to "0000" there.
        /// </summary>
        const short LANG_AFRIKAANS = 0x36;
        const short LANG_ALBANIAN = 0x1c;
        const short LANG_ARMENIAN = 0x2b;
        const short LANG_ASSAMESE = 0x4d;
        const short LANG_AZERI = 0x2c;
        const short LANG_BASQUE = 0x2d;
        const short LANG_BELARUSIAN = 0x23;
        const short LANG_BENGALI = 0x45;
        const short LANG_BULGARIAN = 0x02;
        const short LANG_CATALAN = 0x03;
        const short LANG_CROATIAN = 0x1a;
        const short LANG_CZECH = 0x05;
        const short LANG_DANISH = 0x06;
        const short LANG_DUTCH = 0x13;
        const short LANG_ESTONIAN = 0x25;
        const short LANG_FAEROESE = 0x38;
        const short LANG_FINNISH = 0x0b;
        const short LANG_FRENCH = 0x0c;
        const short LANG_GEORGIAN = 0x37;
        const short LANG_GERMAN = 0x07;
        const short LANG_GREEK = 0x08;
        const short LANG_GUJARATI = 0x47;
        const short LANG_HINDI = 0x39;
        const short LANG_HUNGARIAN = 0x0e;
        const short LANG_ICELANDIC = 0x0f;
        const short LANG_INDONESIAN = 0x21;
        const short LANG_ITALIAN = 0x10;
        const short LANG_JAPANESE = 0x11;
        const short LANG_KANNADA = 0x4b;
        const short LANG_KASHMIRI = 0x60;
        const short LANG_KAZAK = 0x3f;
        const short LANG_KONKANI = 0x57;
        const short LANG_LATVIAN = 0x26;
        const short LANG_LITHUANIAN = 0x27;
        const short LANG_MACEDONIAN = 0x2f;
        const short LANG_MALAY = 0x3e;
        const short LANG_MALAYALAM = 0x4c;
        const short LANG_MANIPURI = 0x58;
        const short LANG_MARATHI = 0x4e;
        const short LANG_NEPALI = 0x61;
        const short LANG_NORWEGIAN = 0x14;
        const short LANG_ORIYA = 0x48;
        const short LANG_POLISH = 0x15;
        const short LANG_PUNJABI = 0x46;
        const short LANG_ROMANIAN = 0x18;
        const short LANG_SANSKRIT = 0x4f;
        const short LANG_SERBIAN = 0x1a;
        const short LANG_SINDHI = 0x59;
        const short LANG_SLOVAK = 0x1b;
        const short LANG_SLOVENIAN = 0x24;
        const short LANG_SWAHILI = 0x41;
        const short LANG_SWEDISH = 0x1d;
        const short LANG_TAMIL = 0x49;
        const short LANG_TATAR = 0x44;
        const short LANG_TELUGU = 0x4a;
        const short LANG_THAI = 0x1e;
        const short LANG_TURKISH = 0x1f;
        const short LANG_UKRAINIAN = 0x22;
        const short LANG_URDU = 0x20;
        const short LANG_UZBEK = 0x43;
        const short LANG_VIETNAMESE = 0x2a;
        const short LANG_YIDDISH = 0x3d;

        /// <summary>
        /// Chooses which flag AddInstallCountingXML sets; INSTALL has the same value as Installed,
        /// so passing either one takes the Installed branches.
        /// </summary>
        public enum CNT_TYPE
        {
            Download,           // 다운로드
            InstallTry,         // 설치시작
            Installed,          // 설치완료
            INSTALL = Installed // 목록의 설치 완료 항목
        }

        // 설치 집계 정보를 Counting.xml 파일에 기록한다.
        public void AddInstallCountingXML(CNT_TYPE cntType, LibGlobal.clsStruct.UP_ITEM itemInfo)
        {
            // Marks one stage of an item's install under root/install. Download and InstallTry
            // create the item if needed; Installed never creates one and sets installed only when
            // installtry is already "1", so a completion counts only after a recorded start. Any
            // exception ends the call quietly, possibly after earlier saves have already been
            // written.
            try
            {
                string filePath = "";
                // Counting 파일 위치
                filePath = LibGlobal.clsGlobal.PATH_INSTALL + "\\Users\\Counting.xml";

                // Counting.xml 파일이 없으면 생성
                CreateCountingXML(filePath);

                // Counting.xml 파일을 읽기 위한 개체
                XmlDocument xml = new XmlDocument();
                // Counting.xml 파일 읽기
                xml.Load(filePath);

                // Counting.xml의 설치 항목 읽기
                XmlNode node = xml.SelectSingleNode("root/install");

                // Counting.xml의 설치 항목이 없으면 생성
                if (node == null)
                {
                    // Count.xml의 root 노드
                    XmlNode xNode = xml.DocumentElement;

                    // item 생성
                    XmlElement installElement = xml.CreateElement("install");
                    // item 추가
                    xNode.AppendChild(installElement);
                    // 파일 저장
                    xml.Save(filePath);
                }

                // 같은 항목이 있는지 확인
                node = xml.SelectSingleNode("root/install/item[@projectname='" + LibGlobal.clsGlobal.COMPUTER_PROJECTNAME + "' and @classid='"+itemInfo.ClassID+"' and @version='"+itemInfo.InstallVersion+"']");

                // 항목이 없으면 생성
                if (node == null)
                {
                    // 다운로드와 설치시작만 항목을 생성해 준다.
                    if (cntType == CNT_TYPE.Download || cntType == CNT_TYPE.InstallTry)
                    {
                        // Id for the first item in the section; when items already exist,
                        // GetNextID replaces it with the largest id plus one.
                        int _maxid = 1;    // id가 col_id를 PrimaryKey로 잡을 수 없기 때문에 노드를 추가시 큰 숫자를 확인해서 증가시킨다.

                        // The install section always exists at this point, because it was added
                        // above when missing.
                        XmlNode xNode = xml.SelectSingleNode("root/install");

                        // item 생성
                        XmlElement itemElement = xml.CreateElement("item");
                        // item의 값
                        itemElement.InnerText = "0";

                        // item 애트리뷰트 생성
                        XmlAttribute _id = xml.CreateAttribute("id");
                        // The Count check keeps the first item at id 1, because GetNextID on an
                        // empty list would return 2.
                        if (xml.SelectNodes("root/install/item").Count > 0)      // id의 최대값이 있으면 증가시킨다.
                            _maxid = GetNextID(xml.SelectNodes("root/install/item"));
                        _id.Value = _maxid.ToString();
                        XmlAttribute _projectname = xml.CreateAttribute("projectname");
                        _projectname.Value = LibGlobal.clsGlobal.COMPUTER_PROJECTNAME;
                        XmlAttribute _model = xml.CreateAttribute("classid");
                        _model.Value = itemInfo.ClassID;
                        XmlAttribute _version = xml.CreateAttribute("version");
                        _version.Value = itemInfo.InstallVersion;
                        XmlAttribute _type = xml.CreateAttribute("type");
                        _type.Value = itemInfo.Type;
                        XmlAttribute _priority = xml.CreateAttribute("priority");
                        _priority.Value = itemInfo.Priority;
                        XmlAttribute _title = xml.CreateAttribute("name");
                        _title.Value = itemInfo.Title;

                        // 만든 item 항목에 애트리뷰트를 붙인다.            
                        itemElement.SetAttributeNode(_id);
                        itemElement.SetAttributeNode(_projectname);
                        itemElement.SetAttributeNode(_model);
                        itemElement.SetAttributeNode(_version);
                        itemElement.SetAttributeNode(_type);
                        itemElement.SetAttributeNode(_priority);
                        itemElement.SetAttributeNode(_title);

                        XmlAttribute _download = xml.CreateAttribute("download");
                        // Download sets only download to "1" on a new item, while InstallTry below
                        // also forces download to "1", so a start recorded without a prior
                        // download still shows both stages.
                        _download.Value = cntType == CNT_TYPE.Download ? "1" : "0";
                        XmlAttribute _installtry = xml.CreateAttribute("installtry");
                        if (cntType == CNT_TYPE.InstallTry)
                        {
                            _download.Value = "1";
                            _installtry.Value = "1";
                        }
                        else
                            _installtry.Value = "0";
                        XmlAttribute _installed = xml.CreateAttribute("installed");
                        // installed starts at "0"; only a later Installed call with installtry "1"
                        // can raise it.
                        _installed.Value = "0";
                        itemElement.SetAttributeNode(_download);
                        itemElement.SetAttributeNode(_installtry);
                        itemElement.SetAttributeNode(_installed);

                        // The three count attributes start at "0", and no method in this class
                        // changes them afterwards.
                        XmlAttribute _downloadcount = xml.CreateAttribute("downloadcount");
                        _downloadcount.Value = "0";
                        itemElement.SetAttributeNode(_downloadcount);
                        XmlAttribute _installtrycount = xml.CreateAttribute("installtrycount");
                        _installtrycount.Value = "0";
                        itemElement.SetAttributeNode(_installtrycount);
                        XmlAttribute _installedcount = xml.CreateAttribute("installedcount");
                        _installedcount.Value = "0";
                        itemElement.SetAttributeNode(_installedcount);

                        xNode.AppendChild(itemElement);
                        xml.Save(filePath);
                    }
                    else if (cntType == CNT_TYPE.Installed)
                    {
                        // No exact match for Installed: this searches the same project and version
                        // for items whose classid is empty and takes the first one whose name
                        // equals the item's title, so completions of items recorded without a
                        // class ID still resolve.
                        node = xml.SelectNodes("root/install/item[@projectname='" + LibGlobal.clsGlobal.COMPUTER_PROJECTNAME + "' and @classid='' and @version='"+itemInfo.InstallVersion+"']").Cast<XmlNode>().FirstOrDefault(n => n.Attributes.GetNamedItem("name").Value == itemInfo.Title);                        

                        if (node != null)
                        {
                            // Same rule as the matched case below: installed is set only after a
                            // recorded install start, otherwise nothing is saved.
                            if (node.Attributes.GetNamedItem("installtry").Value == "1")
                            {
                                node.Attributes.GetNamedItem("installed").Value = "1";
                                xml.Save(filePath);
                            }
                        }                  
                    }
                }
                else
                {
                    // 항목을 수정한다.
                    switch (cntType)
                    {
                        // An existing item changes only the chosen flag; InstallTry here does not
                        // also set download, unlike when a new item is created.
                        case CNT_TYPE.Download:
                            // 다운로드 값을 1로 설정한다.
                            node.Attributes.GetNamedItem("download").Value = "1";
                            // 파일 저장
                            xml.Save(filePath);
                            break;
                        case CNT_TYPE.InstallTry:
                            // 설치시도 값을 1로 설정한다.
                            node.Attributes.GetNamedItem("installtry").Value = "1";
                            // 파일 저장
                            xml.Save(filePath);
                            break;
                        case CNT_TYPE.Installed:
                            // Installed is ignored unless installtry is "1", so a completion
                            // without a recorded start leaves the item and the file unchanged.
                            if (node.Attributes.GetNamedItem("installtry").Value == "1")
                            {
                                node.Attributes.GetNamedItem("installed").Value = "1";
                                xml.Save(filePath);
                            }
                            break;
                    }
                }
            }
            catch (Exception ex)
            {
            }
        }

        // 알림 집계 정보를 Counting.xml 파일에 기록한다.
        public void AddNoticeCountingXML(LibGlobal.clsStruct.UP_ITEM itemInfo)
        {
            // Same lookup-or-create flow as AddInstallCountingXML but under root/notice, with a
            // single notice flag that is "1" after any successful call and a noticecount that
            // starts at "0". The helper launch at the end runs only if none of the XML steps
            // threw.
            try
            {
                string filePath = "";

                filePath = LibGlobal.clsGlobal.PATH_INSTALL + "\\Users\\Counting.xml";

                // Counting.xml 파일이 없으면 생성
                CreateCountingXML(filePath);

                // Counting.xml 파일을 읽기 위한 개체
                XmlDocument xml = new XmlDocument();
                // Counting.xml 파일 읽기
                xml.Load(filePath);

                // Counting.xml의 알림 항목 읽기
                XmlNode node = xml.SelectSingleNode("root/notice");

                // Counting.xml의 알림 항목이 없으면 생성
                if (node == null)
                {
                    // Count.xml의 root 노드
                    XmlNode xNode = xml.DocumentElement;

                    // item 생성
                    XmlElement noticeElement = xml.CreateElement("notice");
                    // item 추가
                    xNode.AppendChild(noticeElement);
                    // 파일 저장
                    xml.Save(filePath);
                }

                // 같은 항목이 있는지 확인
                node = xml.SelectSingleNode("root/notice/item[@projectname='" + LibGlobal.clsGlobal.COMPUTER_PROJECTNAME + "' and @classid='"+itemInfo.ClassID+"' and @version='"+itemInfo.InstallVersion+"']");

                // 항목이 없으면 생성
                if (node == null)
                {
                    // Same id rule as the install section, but counted only among notice items, so
                    // install ids and notice ids are numbered independently.
                    int _maxid = 1;    // id가 col_id를 PrimaryKey로 잡을 수 없기 때문에 노드를 추가시 큰 숫자를 확인해서 증가시킨다.

                    // The notice section always exists here, because it was added above when
                    // missing.
                    XmlNode xNode = xml.SelectSingleNode("root/notice");

                    // item 생성
                    XmlElement itemElement = xml.CreateElement("item");
                    // item의 값
                    itemElement.InnerText = "0";

                    // item 애트리뷰트 생성
                    XmlAttribute _id = xml.CreateAttribute("id");
                    if (xml.SelectNodes("root/notice/item").Count > 0)      // id의 최대값이 있으면 증가시킨다.
                        _maxid = GetNextID(xml.SelectNodes("root/notice/item"));
                    _id.Value = _maxid.ToString();
                    XmlAttribute _projectname = xml.CreateAttribute("projectname");
                    _projectname.Value = LibGlobal.clsGlobal.COMPUTER_PROJECTNAME;
                    XmlAttribute _classid = xml.CreateAttribute("classid");
                    _classid.Value = itemInfo.ClassID;
                    XmlAttribute _version = xml.CreateAttribute("version");
                    _version.Value = itemInfo.InstallVersion;
                    XmlAttribute _type = xml.CreateAttribute("type");
                    _type.Value = itemInfo.Type;
                    XmlAttribute _priority = xml.CreateAttribute("priority");
                    _priority.Value = itemInfo.Priority;
                    XmlAttribute _title = xml.CreateAttribute("name");
                    _title.Value = itemInfo.Title;

                    // 만든 item 항목에 애트리뷰트를 붙인다.            
                    itemElement.SetAttributeNode(_id);
                    itemElement.SetAttributeNode(_projectname);
                    itemElement.SetAttributeNode(_classid);
                    itemElement.SetAttributeNode(_version);
                    itemElement.SetAttributeNode(_type);
                    itemElement.SetAttributeNode(_priority);
                    itemElement.SetAttributeNode(_title);

                    XmlAttribute _notice = xml.CreateAttribute("notice");
                    // A new notice item is created already marked, so creating it and updating an
                    // existing one end in the same flag value.
                    _notice.Value = "1";
                    itemElement.SetAttributeNode(_notice);
                    XmlAttribute _noticecount = xml.CreateAttribute("noticecount");
                    _noticecount.Value = "0";
                    itemElement.SetAttributeNode(_noticecount);

                    xNode.AppendChild(itemElement);
                    xml.Save(filePath);
                }
                else
                {
                    // 알림 값을 1로 설정한다.
                    node.Attributes.GetNamedItem("notice").Value = "1";
                    // 파일 저장
                    xml.Save(filePath);
                }

                // 집계 응용프로그램 실행
                try
                {
                    // UCCounting.exe is looked for beside the running application and started
                    // hidden with the argument "start". The call does not wait for it, and the
                    // inner catch ignores a missing file or a failed start, so the notice already
                    // saved stays recorded.
                    Process process = new Process();
                    process.StartInfo.FileName = Application.StartupPath + "\\UCCounting.exe";
                    process.StartInfo.Arguments = "start";
                    process.StartInfo.WindowStyle = ProcessWindowStyle.Hidden;
                    process.Start();
                }
                catch (Exception e)
                {
                }
            }
            catch (Exception ex)
            {
            }
        }

        // 집계 파일 생성
        private void CreateCountingXML(string strPath)
        {
            // Prepares the file that both public methods load next. It creates the file with an
            // empty root if absent, makes sure root/system exists, and writes or refreshes
            // root/system/info with model, OS name, bitness and UI language code. If the folder
            // does not exist, the writer throws and the method returns quietly; the caller's own
            // Load then fails and is caught there.
            try
            {
                // xml에 경로를 분석해 주는 개체 생성
                XmlDocument xmldoc = new XmlDocument();
                XmlTextWriter tw;
                XmlNode node;
                XmlNode xNode;
                XmlElement infoElement;

                // WriteStartDocument(false) writes an XML declaration with standalone="no", and
                // the root element is opened and closed empty, so a new file loads as a bare root.
                if (!File.Exists(strPath))
                {
                    // 파일이 없으면 파일을 생성한다.
                    tw = new XmlTextWriter(strPath, null);
                    tw.Formatting = Formatting.Indented;
                    tw.WriteStartDocument(false);

                    tw.WriteStartElement("root");
                    tw.WriteEndElement();

                    tw.Flush();
                    tw.Close();
                }
                // The file is loaded the same way whether it was just created or already existed,
                // so the steps below behave alike in both cases.
                xmldoc.Load(strPath);
                node = xmldoc.SelectSingleNode("root/system");
                if (node == null)
                {
                    xNode = xmldoc.DocumentElement;

                    // 항목 생성
                    infoElement = xmldoc.CreateElement("system");
                    xNode.AppendChild(infoElement);
                    // 파일 저장
                    xmldoc.Save(strPath);
                }

                // These values are computed on every call, even when info already exists, so a
                // change of machine or OS is picked up the next time anything is counted.
                string _model = getCountingModel();
                string _os = getCountingOSPlatform();
                string _userlanguage = getCountingUserLanguage();
                // Reports the bitness of the operating system, not of the process, so a 32-bit
                // process on 64-bit Windows still records "64".
                string _bit = System.Environment.Is64BitOperatingSystem ? "64" : "32";

                node = xmldoc.SelectSingleNode("root/system/info");

                if (node == null)
                {
                    xNode = xmldoc.SelectSingleNode("root/system");

                    infoElement = xmldoc.CreateElement("info");
                    // The same InnerText "0" is written again whenever the snapshot is refreshed
                    // below.
                    infoElement.InnerText = "0";

                    XmlAttribute _col_model = xmldoc.CreateAttribute("model");
                    _col_model.Value = _model;
                    XmlAttribute _col_os = xmldoc.CreateAttribute("os");
                    _col_os.Value = _os;
                    XmlAttribute _col_bit = xmldoc.CreateAttribute("bit");
                    _col_bit.Value = _bit;
                    XmlAttribute _col_userlanguage = xmldoc.CreateAttribute("userlanguage");
                    _col_userlanguage.Value = _userlanguage;

                    infoElement.SetAttributeNode(_col_model);
                    infoElement.SetAttributeNode(_col_os);
                    infoElement.SetAttributeNode(_col_bit);
                    infoElement.SetAttributeNode(_col_userlanguage);

                    xNode.AppendChild(infoElement);
                    // 파일 저장
                    xmldoc.Save(strPath);
                }
                else
                {
                    // Only a change in model, OS or bitness triggers a rewrite; a changed UI
                    // language alone keeps the stored value, but a rewrite updates it along with
                    // the others.
                    if (_model != node.Attributes.GetNamedItem("model").Value || _os != node.Attributes.GetNamedItem("os").Value || _bit != node.Attributes.GetNamedItem("bit").Value)
                    {
                        node.InnerText = "0";
                        node.Attributes.GetNamedItem("model").Value = _model;
                        node.Attributes.GetNamedItem("os").Value = _os;
                        node.Attributes.GetNamedItem("bit").Value = _bit;
                        node.Attributes.GetNamedItem("userlanguage").Value = _userlanguage;
                        xmldoc.Save(strPath);
                    }
                }

            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// Returns the largest id attribute plus one, with the search starting from 1; ids 3, 7 and
        /// 5 give 8, and a single id 1 gives 2. Ids below 1 never lower the result, and an empty
        /// list gives 2. A missing or non-numeric id makes int.Parse throw, and the caller's catch
        /// then leaves the item unadded.
        /// </summary>
        private int GetNextID(XmlNodeList nodeList)
        {
            // 가장 큰 id를 가져온다.
            int _maxid = 1;
            int _id = 0;
            foreach (XmlNode node in nodeList)
            {
                _id = int.Parse(node.Attributes.GetNamedItem("id").Value);
                if (_maxid < _id)
                    _maxid = _id;
            }
            return _maxid + 1;
        }

        /// <summary>
        /// Shortens a dashed model code for the snapshot. A code without a dash is returned
        /// trimmed; a dashed code is rebuilt, untrimmed, from its first two segments. Any
        /// exception, including a null model, leaves the result as "".
        /// </summary>
        private string getCountingModel()
        {
            string strResult = "";
            try
            {
                // 기종코드에서 그대로 사용하지 말고 가공한다. -의 경우..
                if (LibGlobal.clsGlobal.COMPUTER_MODEL.Contains('-'))
                {
                    // 처음 문자열만 추출
                    string[] tmp = LibGlobal.clsGlobal.COMPUTER_MODEL.Split(new char[] { '-' });

                    // Keeps the first segment, a dash and the first character of the second
                    // segment, so "AB12-CD34-X" becomes "AB12-C". With an empty second segment, as
                    // in "AB12-", Substring throws and the result stays "".
                    strResult = tmp[0] + "-" + tmp[1].Substring(0, 1);
                }
                else
                {
                    // 아닌 경우는 현재 문자열을 그대로 표시
                    strResult = LibGlobal.clsGlobal.COMPUTER_MODEL.Trim();
                }
            }
            catch (Exception ex)
            {
            }
            return strResult;
        }

        /// <summary>
        /// Maps the Windows version to a short name such as "XP", "W7" or "W10". The version
        /// numbers come from WMI when they can be read and parsed, otherwise from
        /// Environment.OSVersion. Any platform or major version without a case below yields "".
        /// </summary>
        private string getCountingOSPlatform()
        {
            string strResult = "";
            string strVersion = "";
            int major, minor;
            Version version;
            OperatingSystem os = System.Environment.OSVersion;

            // WMI reports the installed OS version directly, whereas Environment.OSVersion on .NET
            // Framework can report 6.2 on Windows 8.1 and later unless the application manifest
            // declares support for those versions.
            try
            {
                // WMI인터페이스에 연결하기 위해 ManagementObjectSearcher 클래스 사용
                ManagementObjectSearcher searcher = new ManagementObjectSearcher("SELECT * FROM Win32_OperatingSystem");

                // WMI인터페이스로 OS의 버전을 구하기 위한 한줄 쿼리 작성하고 실행
                foreach (ManagementObject info in searcher.Get())
                {
                    // Only the first result is read; Win32_OperatingSystem describes the running
                    // OS.
                    strVersion = info["Version"].ToString();
                    break;          // 첫번째 항목만 추출
                }

                // An empty string, including when the query returned no rows, falls back to
                // Environment.OSVersion; a string that Version cannot parse throws and the catch
                // falls back the same way.
                if (strVersion.Trim() != "")
                {
                    version = new Version(strVersion);
                }
                else
                {
                    version = os.Version;
                }
            }
            catch (Exception e)
            {
                version = os.Version;
            }

            // OS Version명을 정해주기
            try
            {
                major = version.Major;
                minor = version.Minor;

                // The platform family always comes from Environment.OSVersion, even when the
                // numbers came from WMI.
                switch (os.Platform)
                {
                    // Win32S reports the raw numbers; 3.10, for example, becomes "Windows 3.10".
                    case PlatformID.Win32S:     //0
                        {
                            strResult = "Windows " + major.ToString() + "." + minor.ToString();
                            break;
                        }
                    case PlatformID.Win32Windows:   //1
                        {
                            // The 9x family is told apart by the minor version: 4.10 gives "W98",
                            // 4.90 gives "ME", and any other minor gives "W95".
                            if (minor == 10)
                            {
                                strResult = "W98";
                            }
                            else if (minor == 90)
                            {
                                strResult = "ME";
                            }
                            else
                            {
                                strResult = "W95";
                            }
                            break;
                        }
                    case PlatformID.Win32NT:    //2
                        {
                            switch (major)
                            {
                                // NT 5.x: minor 0 gives "W2000", minor 1 gives "XP", and minor 2
                                // or above gives "XP64".
                                case 5:
                                    if (minor == 0)
                                    {
                                        strResult = "W2000";
                                    }
                                    else if (minor == 1)
                                    {
                                        strResult = "XP";
                                    }
                                    else if (minor >= 2)
                                    {
                                        strResult = "XP64";
                                    }
                                    break;
                                // NT 6.x: minor 0 gives "VS", 1 gives "W7", 2 gives "W8", and 3 or
                                // above gives "W81"; WMI "6.3.9600", for example, gives "W81".
                                case 6:
                                    strResult = "VS";

                                    if (minor == 0)
                                    {
                                        strResult = "VS";
                                    }
                                    else if (minor == 1)
                                    {
                                        strResult = "W7";
                                    }
                                    else if (minor == 2)
                                    {
                                        strResult = "W8";
                                    }
                                    else if (minor >= 3)
                                    {
                                        strResult = "W81";
                                    }
                                    break;
                                // Major 10 gives "W10" whatever the minor, for example for
                                // "10.0.19045"; any other major, such as 4, leaves the result "".
                                case 10:
                                    strResult = "W10";
                                    if (minor == 0)
                                    {
                                        strResult = "W10";
                                    }
                                    break;
                            }
                            break;
                        }
                }
            }
            catch (Exception e)
            {
                strResult = "";
            }

            return strResult;
        }

        /// <summary>
        /// Returns a four-digit uppercase hex code for the current UI culture, built from its LCID.
        /// For languages with their own case it is the primary ID alone (ko-KR 0x0412 gives "0012",
        /// de-DE 0x0407 gives "0007"). For Portuguese and Chinese it is the full LCID, so regional
        /// variants differ. Any other language gives "0000", and an exception gives "0009".
        /// </summary>
        private string getCountingUserLanguage()
        {
            string strEnglishName, strLCID, strLCIDHigh, strSublanguage, strMainlanguage;
            CultureInfo CI = CultureInfo.CurrentUICulture;

            try
            {
                strEnglishName = CI.EnglishName;
                strLCID = String.Format("{0:X4}", CI.LCID);
                // Masking with 0x03ff keeps the low ten bits, which hold the primary language ID,
                // and drops the sublanguage bits; the result is padded to four hex digits.
                strLCIDHigh = String.Format("{0:X4}", CI.LCID & 0x03ff);
                if (strLCIDHigh == "0012")
                {
                    strSublanguage = "KOR";
                }
                else
                {
                    strSublanguage = "ENG";
                }

                // Main Language 구하기
                strMainlanguage = "ENG";

                switch (CI.LCID & 0x03ff)
                {
                    case LANG_ARABIC:
                        strMainlanguage = "ARA"; break;
                    case LANG_HEBREW:
                        strMainlanguage = "HEB"; break;
                    case LANG_RUSSIAN:
                        strMainlanguage = "RUS"; break;
                    case LANG_KOREAN:
                        strMainlanguage = "KOR"; break;
                    case LANG_ENGLISH:
                        strMainlanguage = "ENG"; break;
                    case LANG_PORTUGUESE:       // PTG, BRZ
                        // Only the exact European Portuguese LCID is labelled PTG; every other
                        // Portuguese variant is labelled BRZ.
                        if (CI.LCID == LANG_POR_STD)
                            strMainlanguage = "PTG";
                        else
                            strMainlanguage = "BRZ";
                        // The returned code becomes the full LCID here, so pt-PT gives "0816" and
                        // pt-BR gives "0416".
                        strLCIDHigh = strLCID;
                        break;
                    case LANG_SPANISH:
                        strMainlanguage = "ESN"; break;
                    case LANG_CHINESE:          // CHS, CHT, CHK
                        // Singapore and Macao LCIDs have no label of their own here and keep the
                        // "ENG" set before the switch.
                        switch (CI.LCID)
                        {
                            case LANG_CHI_SIM:
                                strMainlanguage = "CHS"; break;
                            case LANG_CHI_TRA:
                                strMainlanguage = "CHT"; break;
                            case LANG_CHI_HK:
                                strMainlanguage = "CHK"; break;
                            case LANG_CHI_SING: break;
                            case LANG_CHI_MAC: break;
                        }
                        // As with Portuguese, the full LCID is returned, so zh-CN gives "0804" and
                        // zh-HK gives "0C04".
                        strLCIDHigh = strLCID;
                        break;
                    case LANG_CZECH:
                        strMainlanguage = "CSY"; break;
                    case LANG_GREEK:
                        strMainlanguage = "ELL"; break;
                    case LANG_HUNGARIAN:
                        strMainlanguage = "HUN"; break;
                    case LANG_POLISH:
                        strMainlanguage = "PLK"; break;
                    case LANG_FRENCH:
                        strMainlanguage = "FRA"; break;
                    case LANG_TURKISH:
                        strMainlanguage = "TRK"; break;
                    case LANG_DANISH:
                        strMainlanguage = "DAN"; break;
                    case LANG_FINNISH:
                        strMainlanguage = "FIN"; break;
                    case LANG_GERMAN:
                        strMainlanguage = "DEU"; break;
                    case LANG_ITALIAN:
                        strMainlanguage = "ITA"; break;
                    case LANG_NORWEGIAN:
                        strMainlanguage = "NOR"; break;
                    case LANG_SWEDISH:
                        strMainlanguage = "SVE"; break;
                    // Any language without a case, Japanese (0x11) for instance, collapses to
                    // "0000".
                    default:
                        strMainlanguage = "ENG";
                        strLCIDHigh = "0000";
                        break;
                }
            }
            catch (Exception ex)
            {
                // The fallback values describe US English (LCID 0409), and the method then returns
                // its primary ID "0009".
                strEnglishName = "English";
                strLCID = "0409";
                strLCIDHigh = "0009";
                strSublanguage = "ENG";
                strMainlanguage = "ENG";
            }
            return strLCIDHigh;
        }
    }
}
