/*
 * Keeps a per-run XML log at csInfo.LogPath. Create_LogFile makes sure the log folder exists and
 * trims the folder's entries. It then replaces any existing file with a root element that holds
 * one update element carrying os, userlang, model and date attributes. WritingMessage reloads that
 * file, appends a process element under update, and saves it back. Create_LogFile therefore has to
 * run before WritingMessage, which does nothing while the file is missing. Both methods swallow
 * every exception, so a failure leaves no log or drops the message without telling the caller.
 */
using System;
using System.Xml;
using System.IO;
using System.Windows.Forms;

namespace BrateZa
{
    public class Log
    {
        public Log()
        {
        }

        public void Create_LogFile(string os, string userLang, string model)
        {
            try
            {
                XmlDocument xmlDoc = new XmlDocument();
                XmlDeclaration xmldecl = xmlDoc.CreateXmlDeclaration("1.0", "utf-8", "no");

                //create folder;
                string sFolderPath = Path.GetDirectoryName(csInfo.LogPath);
                // Builds the folder chain one backslash-separated segment at a time. For C:\A\B it
                // produces C:\, C:\A\ and C:\A\B\, skips the first (the drive root) and creates
                // the rest that are missing.
                if (!Directory.Exists(sFolderPath))
                {
                    string sExistsFolderPath = "";
                    string[] stringArray = sFolderPath.Split('\\');
                    int i = 0; //0번쨰 filesystem
                    foreach (string item in stringArray)
                    {
                        sExistsFolderPath = (sExistsFolderPath + item + "\\");
                        if (i != 0)
                        {
                            if (!Directory.Exists(sExistsFolderPath))
                            {
                                Directory.CreateDirectory(sExistsFolderPath);
                            }
                        }
                        i++;
                    }
                }

                //delete log folder
                try
                {
                    string sFolderPath_Del = Path.GetDirectoryName(csInfo.LogPath);

                    string[] dirs;
                    dirs = Directory.GetFileSystemEntries(sFolderPath_Del);

                    // Keeps at most nine entries. After an ascending name sort the loop walks from
                    // the end, so with 12 entries j passes 9 at indices 2, 1 and 0, and those
                    // three lowest-sorting entries are deleted. Subfolders are listed too, and any
                    // exception here ends the pruning without stopping log creation.
                    if (dirs.Length > 9)
                    {
                        Array.Sort(dirs);
                        int j = 0;
                        for (int i = dirs.Length - 1; i >= 0; i--)
                        {
                            j = j + 1;
                            if (j > 9)
                            {
                                File.SetAttributes(dirs[i], FileAttributes.Normal);
                                File.Delete(dirs[i]);
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                }

                // Attributes are reset to Normal so a read-only file can still be deleted. This
                // runs after the pruning, so an existing log counted toward the nine.
                if (File.Exists(csInfo.LogPath))
                {
                    File.SetAttributes(csInfo.LogPath, FileAttributes.Normal);
                    File.Delete(csInfo.LogPath);
                }

                xmlDoc.AppendChild(xmldecl);
                XmlElement xmlRootElement = xmlDoc.CreateElement("root");
                XmlElement xmlUpdateElement = xmlDoc.CreateElement("update");

                XmlAttribute xmlAttr = xmlDoc.CreateAttribute("os");
                xmlAttr.Value = os;
                xmlUpdateElement.Attributes.Append(xmlAttr);

                xmlAttr = xmlDoc.CreateAttribute("userlang");
                xmlAttr.Value = userLang;
                xmlUpdateElement.Attributes.Append(xmlAttr);

                xmlAttr = xmlDoc.CreateAttribute("model");
                xmlAttr.Value = model;
                xmlUpdateElement.Attributes.Append(xmlAttr);

                xmlAttr = xmlDoc.CreateAttribute("date");
                // The time part uses hyphens instead of colons, and two spaces separate date and
                // time.
                xmlAttr.Value = DateTime.Now.ToString("yyyy-MM-dd  HH-mm-ss");
                xmlUpdateElement.Attributes.Append(xmlAttr);

                xmlRootElement.AppendChild(xmlUpdateElement);

                xmlDoc.AppendChild(xmlRootElement);

                xmlDoc.Save(csInfo.LogPath);
            }
            catch (Exception ex)
            {
                
            }
        }

        public static void WritingMessage(string sAction, string sMessage)
        {
            try
            {
                // Without an existing log nothing is written, so Create_LogFile has to have run
                // earlier.
                if (!File.Exists(csInfo.LogPath))
                {
                    return;
                }

                XmlDocument xmlDoc = new XmlDocument();

                // The whole file is loaded and saved again on every call, so the cost grows with
                // the number of messages already logged.
                xmlDoc.Load(csInfo.LogPath);

                // root element
                XmlElement xmlRootElement = xmlDoc.DocumentElement;

                // sub element
                XmlNode xmlSubElements = xmlRootElement.SelectSingleNode("//update");
                XmlElement xmlSubElement = null;


                // add new element
                xmlSubElement = xmlDoc.CreateElement("process");

                // add new attribute
                XmlAttribute xmlAttr = xmlDoc.CreateAttribute("time");
                xmlAttr.Value = DateTime.Now.ToString("HHmmss");
                xmlSubElement.Attributes.Append(xmlAttr);

                xmlAttr = xmlDoc.CreateAttribute("action");
                xmlAttr.Value = sAction;
                xmlSubElement.Attributes.Append(xmlAttr);

                xmlSubElement.InnerText = sMessage;

                xmlSubElement.Attributes.Append(xmlAttr);

                xmlSubElements.AppendChild(xmlSubElement);

                xmlDoc.Save(csInfo.LogPath);
            }
            catch (Exception ex)
            {

            }
        }
    }
}
