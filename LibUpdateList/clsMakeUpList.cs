/*
 * Builds the local update list. It first checks what is installed, rescans drivers and regenerates
 * the driver, software and Windows update entries. It then downloads the server catalog as a cab,
 * extracts it with the system's extrac32.exe and merges it into the list. When the user language
 * differs from the system language, a second catalog is fetched and the items flagged up_devlang
 * "1" are taken from it instead. Progress is reported through the Progress event as percentages
 * from 0 to 100, and exceptions are swallowed in two separate blocks, so a failure in the local
 * scan still lets the server stage run.
 */
using System;
using System.Linq;
using System.Xml;
using System.IO;
using System.Net;

using System.Threading;
using System.Windows.Forms;
using Microsoft.Win32;
using NETWORKLIST;
using System.Diagnostics;

using LibGlobal;
using LibBeforeConCheck;
using LibPNPDetect;

namespace LibUpdateList
{
    using NetWorkListManager = NETWORKLIST.NetworkListManager;


    public class clsMakeUpList
    {

        /// <summary>
        /// Receives percentage values; it is raised only when at least one handler is attached.
        /// </summary>
        public event UPListProgressEventHandler Progress;

        public void makeUpList(bool setAutoUpdateItem)
        {

            clsUpDateList upListClass = new clsUpDateList();

            clsFileLogger.Instance.Log(clsEnum.LogLevel.ERROR, "UpdateState =========================== START");

            //存在確認
            upListClass.InstallCheck();

            clsFileLogger.Instance.Log(clsEnum.LogLevel.ERROR, "UpdateState =========================== END");

            try
            {
                ProgressStateChange(0);
                //init
                clsDriverXml.Instance.Refresh();

                //delete up list file
                if (File.Exists(clsGlobal.FILE_UPLIST))
                {
                    System.IO.File.SetAttributes(clsGlobal.FILE_UPLIST, FileAttributes.Normal);
                    System.IO.File.Delete(clsGlobal.FILE_UPLIST);
                }

                // Progress values are fixed milestones. If one local step throws, the remaining
                // local steps and their milestones are skipped and the server block starts at
                // once.
                ProgressStateChange(30);

                //driver update
                upListClass.UpdateListDriver();
                ProgressStateChange(40);
                //software update
                upListClass.UpdateListSoftware();
                ProgressStateChange(50);
                //hotfix update
                upListClass.UpdateListUpdate();
                ProgressStateChange(60);
            }
            catch (Exception e)
            {
            }
            //server DB

            try
            {
                string userURL;
                string tempURL;
                string userURLSys;
                string tempURLSys;

                // The catalog URL has the form SERVER_URL/XML/<language id>/<project name>.cab,
                // and its content is extracted to FILE_UPTEMP.
                userURL = clsGlobal.SERVER_URL + "/XML/" + clsGlobal.LANGUAGE_USER_ID + "/" + clsGlobal.COMPUTER_PROJECTNAME + ".cab";
                tempURL = clsGlobal.FILE_UPTEMP;
                getServerDB(userURL, tempURL);

                // The system-language catalog must be fetched before replaceSystemItem runs,
                // because that method reads FILE_UPTEMPSYS to swap in its language-dependent
                // items.
                if (clsGlobal.LANGUAGE_USER_CODE != clsGlobal.LANGUAGE_SYSTEM_CODE)
                {
                    userURLSys = clsGlobal.SERVER_URL + "/XML/" + clsGlobal.LANGUAGE_SYSTEM_ID + "/" + clsGlobal.COMPUTER_PROJECTNAME + ".cab";
                    tempURLSys = clsGlobal.FILE_UPTEMPSYS;
                    getServerDB(userURLSys, tempURLSys);
                    replaceSystemItem();
                }
                ProgressStateChange(70);
                upListClass.UpdateServerItem(setAutoUpdateItem);
                ProgressStateChange(100);
            }
            catch (Exception e)
            {
            }
        }

        /// <summary>
        /// DoEvents lets the form process pending messages, so a progress display can repaint
        /// during the long synchronous steps.
        /// </summary>
        private void ProgressStateChange(double value)
        {
            if (Progress != null)
            {
                Application.DoEvents();
                Progress(value);
            }
        }


        /// <summary>
        /// Downloads strSiteAddress to a fixed cab path under PATH_DATA_USER, extracts it to
        /// strSaveFileName, deletes the cab, and then fills the {LISTID} placeholders in the
        /// extracted XML. With no network or internet the download is skipped, but an extracted
        /// file left from an earlier run is still processed. Both callers share the same cab path,
        /// so the calls must run one after another.
        /// </summary>
        public void getServerDB(string strSiteAddress, string strSaveFileName)
        {
            try
            {
                string strSavePath;

                NetWorkListManager netList = new NetWorkListManager();

                if (netList.IsConnected == true)
                {
                    if (netList.IsConnectedToInternet == true)
                    {

                        // The timeout is 15 seconds. GetResponse throws for an error status, which
                        // jumps to the outer catch and also skips the placeholder pass.
                        HttpWebRequest req = (HttpWebRequest)WebRequest.Create(strSiteAddress);
                        req.Timeout = 15000;

                        HttpWebResponse res = (HttpWebResponse)req.GetResponse();

                        if (res.StatusCode == HttpStatusCode.OK)
                        {
                            //cab
                            strSavePath = clsGlobal.PATH_DATA_USER + "\\" + clsGlobal.COMPUTER_PROJECTNAME + ".cab";


                            using (Stream resStream = res.GetResponseStream())
                            {

                                if (File.Exists(strSavePath))
                                {
                                    System.IO.File.SetAttributes(strSavePath, FileAttributes.Normal);
                                    System.IO.File.Delete(strSavePath);
                                }
                                using (Stream stream = new FileStream(strSavePath, FileMode.Create, FileAccess.Write, FileShare.None))
                                {
                                    Int32 rSize = 0;
                                    // The body is copied in 7168-byte chunks until Read returns 0
                                    // at the end of the stream.
                                    Byte[] buffer = new Byte[7168];
                                    while ((rSize = resStream.Read(buffer, 0, buffer.Length)) > 0)
                                    {
                                        stream.Write(buffer, 0, rSize);
                                    }
                                }
                            }
                        }
                        res.Close();

                        // Extraction needs both extrac32.exe in the system directory and a
                        // downloaded cab. The old target is deleted first so that a failed
                        // extraction leaves no stale catalog behind.
                        if (File.Exists(Environment.SystemDirectory + "\\extrac32.exe") && File.Exists(clsGlobal.PATH_DATA_USER + "\\" + clsGlobal.COMPUTER_PROJECTNAME + ".cab"))
                        {

                            if (File.Exists(strSaveFileName))
                            {
                                System.IO.File.SetAttributes(strSaveFileName, FileAttributes.Normal);
                                System.IO.File.Delete(strSaveFileName);
                            }

                            Process p = new Process();
                            p.StartInfo.FileName = Environment.SystemDirectory + "\\extrac32.exe";
                            p.StartInfo.Arguments = "\"" + clsGlobal.PATH_DATA_USER + "\\" + clsGlobal.COMPUTER_PROJECTNAME + ".cab" + "\"" + " " + "\"" + strSaveFileName + "\"";
                            p.StartInfo.WindowStyle = ProcessWindowStyle.Hidden;
                            p.Start();
                            p.WaitForExit();

                            if (File.Exists(clsGlobal.PATH_DATA_USER + "\\" + clsGlobal.COMPUTER_PROJECTNAME + ".cab"))
                            {
                                System.IO.File.SetAttributes(clsGlobal.PATH_DATA_USER + "\\" + clsGlobal.COMPUTER_PROJECTNAME + ".cab", FileAttributes.Normal);
                                System.IO.File.Delete(clsGlobal.PATH_DATA_USER + "\\" + clsGlobal.COMPUTER_PROJECTNAME + ".cab");
                            }
                        }
                    }
                }


                // In each user_update element, {LISTID} in up_install_str or up_before_str, in any
                // letter case, is replaced by the element's up_listid. The whole value is
                // upper-cased in the process, so "c:\tools\{listid}.exe" with up_listid "42"
                // becomes "C:\TOOLS\42.EXE". The file is rewritten only when something changed.
                if (File.Exists(strSaveFileName))
                {
                    XmlDocument xmlDoc = new XmlDocument();
                    xmlDoc.Load(strSaveFileName);
                    XmlNodeList elemList;
                    XmlElement root = xmlDoc.DocumentElement;
                    bool change = false;

                    elemList = xmlDoc.SelectNodes("//user_update");
                    foreach (XmlNode elem in elemList)
                    {
                        // An element lacking one of these three attributes ends the pass in the
                        // catch, and nothing is saved.
                        if (elem.Attributes.GetNamedItem("up_install_str").Value.ToUpper().Contains("{LISTID}"))
                        {
                            change = true;
                            elem.Attributes.GetNamedItem("up_install_str").Value = elem.Attributes.GetNamedItem("up_install_str").Value.ToUpper().Replace("{LISTID}", elem.Attributes.GetNamedItem("up_listid").Value);
                        }
                        if (elem.Attributes.GetNamedItem("up_before_str").Value.ToUpper().Contains("{LISTID}"))
                        {
                            change = true;
                            elem.Attributes.GetNamedItem("up_before_str").Value = elem.Attributes.GetNamedItem("up_before_str").Value.ToUpper().Replace("{LISTID}", elem.Attributes.GetNamedItem("up_listid").Value);
                        }
                    }
                    if (change)
                    {
                        xmlDoc.Save(strSaveFileName);
                    }


                }

            }
            catch (Exception e)
            {
            }
        }

        /// <summary>
        /// Merges the two catalogs in FILE_UPTEMP. Items flagged up_devlang "1" are dropped from
        /// the user-language catalog and replaced by the flagged items of the system-language
        /// catalog, while all other items stay as downloaded. If the system file is missing, the
        /// flagged items are simply removed.
        /// </summary>
        public void replaceSystemItem()
        {
            try
            {
                XmlDocument xmlDoc = new XmlDocument();
                XmlNodeList elemList;
                XmlDocument xmlDocSys = new XmlDocument();

                xmlDoc.Load(clsGlobal.FILE_UPTEMP);
                XmlNodeList elemListSys;
                XmlElement root = xmlDoc.DocumentElement;

                elemList = xmlDoc.SelectNodes("//user_update");
                // The matches are copied to a list first, so removing nodes does not disturb the
                // enumeration.
                foreach (XmlNode elem in elemList.Cast<XmlNode>().ToList())
                {
                    if (elem.Attributes.GetNamedItem("up_devlang").Value == "1")
                    {
                        root.RemoveChild(elem);
                    }
                }

                if (File.Exists(clsGlobal.FILE_UPTEMPSYS))
                {
                    xmlDocSys.Load(clsGlobal.FILE_UPTEMPSYS);
                    elemListSys = xmlDocSys.SelectNodes("//user_update");

                    foreach (XmlNode elem in elemListSys)
                    {
                        if (elem.Attributes.GetNamedItem("up_devlang").Value == "1")
                        {
                            // ImportNode copies the node into xmlDoc, because a node from another
                            // document cannot be appended directly.
                            xmlDoc.DocumentElement.AppendChild(xmlDoc.ImportNode(elem, true));
                        }
                    }
                }

                xmlDoc.Save(clsGlobal.FILE_UPTEMP);
                root = null;
                elemList = null;
                xmlDoc = null;

                elemListSys = null;
                xmlDocSys = null;

            }
            catch (Exception e)
            {
            }
        }

    }
}
