/*
 * Checks whether the update server can be reached and downloads files from it with HttpWebRequest.
 * CHKSiteConnect tests local connectivity, then sends a HEAD request for check.dat and records the
 * outcome in csInfo.ConnectServer. download sizes the remote file with Get_URL_Size, recreates the
 * target as an empty file and streams the response into it in 7168-byte chunks. The static
 * iSelectButton is shared state: when it is -1, download stops at its next check.
 * User_Download_ErrStr keeps the message of the last download exception.
 */
using System;
using System.Net;
using Microsoft.VisualBasic.Devices;
using System.Windows.Forms;
using System.Threading;
using NETWORKLIST;
using System.Runtime.InteropServices;
using System.IO;

namespace BrateZa
{
    public class csNetwork
    {
        public bool g_lsStopDownload = false;

        const int BUFFERSIZE = 7000;
        const int OFFSET = 0;
        public static int iSelectButton = 0;
        public static string User_Download_ErrStr;

        public static bool CHKSiteConnect()
        {
            bool bChkConnect = false;

            try
            {
                string sURL = csGlobal.SERVER_URL + "/check.dat";

                HttpWebRequest req;
                HttpWebResponse rep;

                Network myNetwork = new Network();
                // Both the Visual Basic network check and the Network List Manager's internet
                // check must pass before the server is contacted. Otherwise false is returned and
                // csInfo.ConnectServer keeps its previous value.
                if (myNetwork.IsAvailable)
                {
                    INetworkListManager _Manager = new NetworkListManager();
                    if (_Manager.IsConnectedToInternet == true)
                    {
                        #region access url setup
                        req = (HttpWebRequest)WebRequest.Create(sURL);
                        req.Timeout = 15000;
                        req.Method = "HEAD";
                        rep = (HttpWebResponse)req.GetResponse();

                        // Only 200 counts as connected; error statuses make GetResponse throw a
                        // WebException, which ends in the catch below.
                        if (rep.StatusCode == HttpStatusCode.OK)
                        {
                            bChkConnect = true;
                        }
                        else
                        {
                            bChkConnect = false;
                        }
                        
                        
                        rep.Close();

                        csInfo.ConnectServer = bChkConnect;
                        #endregion
                    }
                }
            }
            catch (Exception ex)
            {
                // Any exception, including an unreachable server or a timeout after 15 seconds,
                // shuts the application down through csUpdateCheck.AppExit and
                // Environment.Exit(0). This method therefore returns only when no exception
                // occurred.
                csUpdateCheck obj = new csUpdateCheck();
                obj.AppExit(false, false);
                Environment.Exit(0);
            }

            return (bChkConnect);
        }

        public static bool download(string sURL, string sTarget, PictureBox picProgress = null, PictureBox picTotalProgress = null)
        {
            HttpWebRequest req;
            HttpWebResponse rep = null;
            Stream st      = Stream.Null;
            double dwSize  = 0;
            double dwDown = 0, dwSelect=0;
            User_Download_ErrStr = "";
            FileStream fs = null;
            bool bResult = false;
            bool bStopped = false;

            try
            {
                INetworkListManager _Manager = new NetworkListManager();
                if (_Manager.IsConnectedToInternet == true) 
                {
                    byte[] bBuffer = new byte[7168];

                    int hByteRead   = 0;

                    long Point      = 0;

                    dwDown = 0;

                    // iSelectButton == -1 acts as a cancel signal. It is checked before sizing,
                    // before the request, after opening the file and after every chunk.
                    if (iSelectButton != -1)
                    {
                        #region get src, target size
                        // A failed or header-less HEAD gives 0, which skips the transfer below and
                        // leaves an empty target with a false result.
                        dwSelect = Get_URL_Size(sURL);

                        if (File.Exists(sTarget))
                        {
                            File.SetAttributes(sTarget, FileAttributes.Normal);
                            File.Delete(sTarget);
                        }

                        // The target is deleted and recreated empty, so the FileMode.Open below
                        // always finds a file and writing starts from a blank one.
                        Stream st_test  = File.Create(sTarget);
                        st_test.Close();
                        #endregion                      

                        #region Down Loading..
                        Point  = 0;
                        dwDown = 0;

                        if (iSelectButton != -1)
                        {
                            if (dwSelect > 0)
                            {
                                #region access url setup
                                req = (HttpWebRequest)WebRequest.Create(sURL);
                                req.Timeout = 15000;
                                req.ReadWriteTimeout = 2000;
                                // Point stays 0, so the range starts at the first byte and the
                                // whole resource is requested. The 2-second ReadWriteTimeout
                                // applies to each stream read.
                                req.AddRange((int)Point);

                                rep = (HttpWebResponse)req.GetResponse();
                                #endregion
                                
                                if (iSelectButton != -1)
                                {
                                    #region file stream setup
                                    st = rep.GetResponseStream();
                                    fs = new FileStream(sTarget, FileMode.Open);
                                    fs.Seek(Point, SeekOrigin.Begin);
                                    dwSize = rep.ContentLength;
                                    if (iSelectButton == -1)
                                    {
                                        fs.Close();
                                        bStopped = true;
                                    }
                                #endregion

                                    while (!bStopped)
                                    {
                                        hByteRead = 0;
                                        byte[] bBuffer1 = new byte[7168];

                                        #region read data from stream
                                        // Read may return fewer than 7168 bytes; only hByteRead
                                        // bytes are written, and 0 marks the end of the stream.
                                        hByteRead = st.Read(bBuffer1, OFFSET, 7168);
                                        #endregion
                                        if (hByteRead > 0)
                                        {
                                            #region data write to file
                                            fs.Write(bBuffer1, 0, hByteRead);
                                            dwDown = dwDown + hByteRead;  
                                            fs.Flush();                            
                                            #endregion
                                        }
                                        else
                                        {
                                            // end file copy
                                            fs.Close();
                                            break;
                                        }

                                        if (iSelectButton == -1)
                                        {
                                            fs.Close();
                                            bStopped = true;
                                        }                                       
                                    }

                                }
                                else
                                {
                                    bStopped = true;
                                }
                            }
                            // True only when the loop ended at end of stream without cancellation
                            // and the HEAD size was positive; a cancel leaves a partial file
                            // behind.
                            if (!bStopped && dwSelect > 0)
                            {
                                bResult = true;
                            }
                        }
                        #endregion
                    }
                }
            }
            catch (Exception ex)
            {
                // The exception message is kept for the caller while the result stays false.
                User_Download_ErrStr = ex.Message;
            }

            // st is Stream.Null until a response stream is opened, so this Close is valid on every
            // path.
            st.Close();

            if (fs != null)
            {
                fs.Close();
            }

            if (rep != null)
            {
                rep.Close();
            }

            return (bResult);
        }

        public static double Get_URL_Size(string sURL)
        {
            #region Get Size
            long dataLength = 0;
            try
            {
                HttpWebRequest req = (HttpWebRequest)WebRequest.Create(sURL);

                req.Timeout = 15000;
                req.Method = "HEAD";

                HttpWebResponse rep = (HttpWebResponse)req.GetResponse();

                // A missing header, a parse error or a request failure all end in the catch and
                // yield 0.
                dataLength = long.Parse(rep.Headers.Get("Content-Length"));

                req.Abort();
                rep.Close();
            }
            catch (Exception ex)
            {
                dataLength = 0;

            }
            #endregion

            return (dataLength);

        }
    }
}
