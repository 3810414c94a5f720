/*
 * Downloads a list of update items over HTTP on a BackgroundWorker, resuming partial local files
 * and reporting byte progress for the whole batch through its own events. DownloadStart stores the
 * list and starts the worker, whose DoWork runs Download. Download probes each URL with a HEAD
 * request and compares the expected length with any local file to skip, restart or resume it, then
 * streams a ranged GET response into the file. The global clsGlobal.isStopDown flag pauses work
 * between steps, and the CancellationPending field set by DownloadClose ends it. When the worker
 * finishes, RunWorkerCompleted forwards the cancel and error flags and then calls DownloadClose,
 * which disposes the worker, so an instance runs one batch.
 */
using System;
using System.Net;
using System.IO;
using System.ComponentModel;
using System.Collections.Generic;


using LibGlobal;

using NLM = NETWORKLIST;


namespace LibDownInstall
{
    public class clsDownload
    {
        /// <summary>
        /// Size in bytes of each buffer read from the response stream; each chunk is written and
        /// flushed before the next read.
        /// </summary>
        private const int LENGTH = 100000;
        private const int OFFSET = 0;

        /// <summary>
        /// Shared between the worker thread, which opens it for each item, and DownloadClose, which
        /// closes it from the caller's thread.
        /// </summary>
        private FileStream gFS;



        public delegate void EventHandlerProgressChanged(object sender, ProgressChangedEventArgs e);
        public delegate void EventHandlerFileDownloadCountChanged(object sender, int currentIndex, int TotalCount);
        /// <summary>
        /// Besides the worker's own result, carries this class's cancel flag and the flag showing
        /// that the retry budget ran out.
        /// </summary>
        public delegate void EventHandlerRunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e, bool cancellationPending,bool downLoadError);
        /// <summary>
        /// Download raises this once, before any file, with the batch total, 0 and -1 as the file
        /// index.
        /// </summary>
        public delegate void EventHandlerFileDownLoadChanged(double totalfilesize, double filesize, int fileindex);
        public delegate void EventHandlerFileDownLoadError(Exception e);

        public struct ServiceFileInfo
        {
            public string FileName;
            public string FileServerURI;
            public string FileLocalPath;
            public double FileLength;
        }

        private BackgroundWorker BGWDownload;
        public event EventHandlerProgressChanged ProgressChanged;
        public event EventHandlerFileDownloadCountChanged DownloadCountChanged;
        public event EventHandlerRunWorkerCompleted RunWorkerCompleted;
        public event EventHandlerFileDownLoadChanged FileDownLoadChanged;
        public event EventHandlerFileDownLoadError FileDownLoadError;
        /// <summary>
        /// Set by DownloadClose and polled by the worker at each pause and after each read; the
        /// worker's own CancellationPending is never read.
        /// </summary>
        bool CancellationPending=false;
        /// <summary>
        /// Set only when one item fails more than ten times in a row, just before Download returns
        /// early.
        /// </summary>
        bool DownLoadError = false;

        private List<clsStruct.UP_ITEM> FileList = new List<clsStruct.UP_ITEM>();
        /// <summary>
        /// Wires the worker with cancellation and progress reporting enabled; the handlers below
        /// forward its events to this class's events.
        /// </summary>
        public clsDownload()
        {
            BGWDownload = new BackgroundWorker();
            BGWDownload.WorkerSupportsCancellation = true;
            BGWDownload.WorkerReportsProgress = true;
            BGWDownload.DoWork += new DoWorkEventHandler(this.BGWDownload_DoWork);
            BGWDownload.RunWorkerCompleted += new RunWorkerCompletedEventHandler(this.BGWDownload_RunWorkerCompleted);
            BGWDownload.ProgressChanged += new ProgressChangedEventHandler(this.BGWDownload_ProgressChanged);
            BGWDownload.Disposed += new EventHandler(this.BGWDownload_Disposed);
        }

       
        public void DownloadStart(List<clsStruct.UP_ITEM> DownloadList)
        {
            // An empty list returns before anything is logged or started, so no completion event
            // fires for it.
            if (DownloadList.Count == 0)
                return;
            clsFileLogger.Instance.Log(clsEnum.LogLevel.Trace, "DownloadStart");

            // The list is kept by reference and is read later on the worker thread.
            FileList = DownloadList;

            CancellationPending = false;
            DownLoadError = false;
            // After DownloadClose has nulled the worker, this call starts nothing, so a closed
            // instance cannot be reused.
            if (BGWDownload != null)
                BGWDownload.RunWorkerAsync();
        }

        public void DownloadClose()
        {
            // Sets the class flag first so the worker sees it at its next pause check or after its
            // current read.
            CancellationPending = true;
            if (BGWDownload != null)
                BGWDownload.CancelAsync();

            //Cancel시 타임아웃을 준다.
            System.Threading.Thread.Sleep(600);

            // Closes a file that may still be open on the worker thread if it has not yet reached
            // a cancel check.
            if (gFS != null)
                gFS.Close();
            if (BGWDownload != null)
                BGWDownload.Dispose();        

            // Nulling the worker makes later DownloadStart calls do nothing.
            BGWDownload = null;
        }
        private void BGWDownload_Disposed(object sender, EventArgs e)
        {
        }
        private void BGWDownload_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            // The catch also absorbs the NullReferenceException raised when no handler is attached
            // to ProgressChanged.
            try
            {
                ProgressChanged(sender, e);
            }
            catch
            { }
        }
        private void BGWDownload_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            try
            {
                // DownloadClose runs only if the subscriber returns without throwing, since both
                // calls share this try block.
                RunWorkerCompleted(sender, e, CancellationPending, DownLoadError);
                DownloadClose();
            }
            catch
            { }
        }
        private void BGWDownload_DoWork(object sender, DoWorkEventArgs e)
        {
            
            // Works from the list stored by DownloadStart, not from the worker's argument.
            Download(FileList);

        }

        private void Download(List<clsStruct.UP_ITEM> DownloadList)
        {
            HttpWebRequest myReq;
            HttpWebResponse myResp = null;
            Stream respStream = System.IO.Stream.Null;

            double remoteFileSize;  //웹서버의 파일사이즈
            long localFileSize = 0;   //로컬 파일 사이즈
            long downLocalFileSize = 0; //다운된 파일의 길이
            FileInfo fileInfo;

            double nFilesize = 0;
            int readCount = 0;

            // Sum of expected lengths of items counted as finished; progress adds the bytes of the
            // current item to this.
            double DownLoadFileSize = 0;// 다운로드 완료된 파일 길이 합계
            double totalDownLoadFileSize = 0;// 파일리스트의 가져와야할 총 파일 길이

            // Consecutive failures for the current item; it resets for each item and after every
            // chunk written, so only unbroken failures count toward the limit.
            int stopcnt = 0;

            clsCounting counting = new clsCounting();



            // The total uses each item's expected DownloadFileLength, not the server's reported
            // size, so progress percentages are relative to the list's own lengths.
            for (int i = 0; i < DownloadList.Count; i++)
            {
                clsStruct.UP_ITEM item = DownloadList[i];
                totalDownLoadFileSize = totalDownLoadFileSize + item.DownloadFileLength;
            }

            try
            {
                FileDownLoadChanged(totalDownLoadFileSize, 0, -1);
            }
            catch
            { }

            for (int i = 0; i < DownloadList.Count; i++)
            {
                // While the global stop flag is on, the loop polls every 500 ms and leaves
                // Download only if cancellation was requested; otherwise it resumes once the flag
                // clears.
                if (clsGlobal.isStopDown)
                {
                    do
                    {
                        if (CancellationPending == true)
                        {
                            CancellationPending = true;
                            return;
                        }
                        System.Threading.Thread.Sleep(500);
                    }
                    while (clsGlobal.isStopDown);
                }

                clsStruct.UP_ITEM item = DownloadList[i];

                

                clsFileLogger.Instance.Log(clsEnum.LogLevel.Trace, "File Download START=== " + DownloadList[i].ID);
                stopcnt = 0;

            // Retries in the catch block jump back here, so the HEAD probe, count event and local
            // file check all run again for the same item.
            STARTDOWNLOAD:

                //파일크기 가져오기
                nFilesize = Get_URL_Size(item.DownloadServerURL);

                // The index passed is one-based, so the first item reports 1 of Count.
                if (DownloadCountChanged != null)
                {
                    DownloadCountChanged(this, i + 1, DownloadList.Count);
                }

                try
                {
                    // Get_URL_Size returns -1 on any probe failure; throwing here sends the item
                    // into the retry path.
                    if (nFilesize < 0)
                        throw new WebException("No size for " + item.DownloadServerURL);

                    downLocalFileSize = 0;

                    if (File.Exists(item.DownloadFileLocalPath))
                    {
                        fileInfo = new FileInfo(item.DownloadFileLocalPath);

                        // A shorter local file is resumed from its current length, but only if the
                        // server reports a nonzero size. With a server size of zero no branch
                        // matches, downLocalFileSize stays 0 and the size check further down skips
                        // the item.
                        if (item.DownloadFileLength > fileInfo.Length && nFilesize != 0)
                        {
                            localFileSize = fileInfo.Length;
                            downLocalFileSize = fileInfo.Length;

                            // 기존에 다운 받은 파일을 생각하여 그라프의 위치를 변경
                            BGWDownload.ReportProgress((int)((DownLoadFileSize + downLocalFileSize) / totalDownLoadFileSize * 100), DownLoadFileSize + downLocalFileSize);
                        }
                        else if (item.DownloadFileLength < fileInfo.Length)
                        {
                            try
                            {
                                File.SetAttributes(item.DownloadFileLocalPath, FileAttributes.Normal);
                                File.Delete(item.DownloadFileLocalPath);

                                createDirectory(item.DownloadFileLocalPath);
                                FileStream newFile = File.Create(item.DownloadFileLocalPath);
                                newFile.Close();

                                localFileSize = 0;
                                downLocalFileSize = 0;
                            }
                            catch (Exception e)
                            {
                                // If the file cannot be replaced, the item is counted as finished
                                // for progress and skipped, without being added to the counting
                                // record.
                                DownLoadFileSize = DownLoadFileSize + item.DownloadFileLength;

                                try
                                {
                                    BGWDownload.ReportProgress((int)(DownLoadFileSize / totalDownLoadFileSize * 100), DownLoadFileSize);
                                }
                                catch
                                { }
                                continue;
                            }
                        }
                        else if (item.DownloadFileLength == fileInfo.Length)
                        {
                            // A local file of exactly the expected length is treated as already
                            // downloaded: it is counted in the progress and the counting record,
                            // and no request is sent.
                            DownLoadFileSize = DownLoadFileSize + item.DownloadFileLength;

                            try
                            {
                                BGWDownload.ReportProgress((int)(DownLoadFileSize / totalDownLoadFileSize * 100), DownLoadFileSize);
                            }
                            catch
                            { }

                            counting.AddInstallCountingXML(clsCounting.CNT_TYPE.Download, item);

                            continue;
                        }
                    }
                    else
                    {
                        // A missing file is created empty, after its folders, so the FileMode.Open
                        // below can open it.
                        createDirectory(item.DownloadFileLocalPath);

                        FileStream newFile = File.Create(item.DownloadFileLocalPath);
                        newFile.Close();

                        localFileSize = 0;
                        downLocalFileSize = 0;
                    }



                    if (clsGlobal.isStopDown)
                    {
                        do
                        {
                            if (CancellationPending == true)
                            {
                                CancellationPending = true;
                                return;
                            }
                            System.Threading.Thread.Sleep(500);
                        }
                        while (clsGlobal.isStopDown);
                    }


                    // Requests only when the server has more bytes than are already local;
                    // otherwise the item is skipped without being counted as done or recorded.
                    if (nFilesize > downLocalFileSize)
                    {
                        myReq = (HttpWebRequest)HttpWebRequest.Create(item.DownloadServerURL);
                        myReq.Timeout = 15000;
                        // Asks the server for the bytes from the local length onward; the file is
                        // then sought to the same offset so the new bytes are appended to the
                        // partial file.
                        myReq.AddRange((int)localFileSize);

                        myResp = (HttpWebResponse)myReq.GetResponse();
                        respStream = myResp.GetResponseStream();

                        //Stream 타임아웃 3초
                        respStream.ReadTimeout = 3000;
                        respStream.WriteTimeout = 3000;

                        gFS = new FileStream(item.DownloadFileLocalPath, FileMode.Open);
                        gFS.Seek(localFileSize, SeekOrigin.Begin);
                        remoteFileSize = myResp.ContentLength;

                        if (clsGlobal.isStopDown)
                        {
                            do
                            {
                                if (CancellationPending == true)
                                {
                                    CancellationPending = true;
                                    myResp.Close();
                                    if (gFS != null)
                                    {
                                        gFS.Close();
                                        gFS.Dispose();
                                    }
                                    return;
                                }                                
                                System.Threading.Thread.Sleep(500);
                            } while (clsGlobal.isStopDown);
                        }

                        // Counts chunks since the last progress report; a report fires on every
                        // sixth chunk, when iCount reaches 6 and is reset to 0.
                        int iCount = 0;
                        for (; ; )
                        {
                            iCount += 1;
                            readCount = 0;
                            byte[] m_Data = new byte[LENGTH];
                            // A read of 0 bytes marks the end of the response; a read that exceeds
                            // the 3 second timeout throws and goes to the retry path.
                            readCount = respStream.Read(m_Data, 0, LENGTH);
                            if (!CancellationPending)
                            {
                                if (readCount > 0)
                                {
                                    gFS.Write(m_Data, 0, readCount);
                                    downLocalFileSize = downLocalFileSize + readCount;
                                    gFS.Flush();
                                    // Any chunk written successfully renews the retry budget for
                                    // this item.
                                    stopcnt = 0;
                                }
                                else
                                {
                                    if (gFS != null)
                                    {
                                        gFS.Close();
                                        gFS.Dispose();
                                    }

                                    myResp.Close();

                                    break;
                                }
                            }
                            else
                            {
                                if (gFS != null)
                                {
                                    gFS.Close();
                                    gFS.Dispose();
                                }

                                myResp.Close();

                                return;
                            }

                            try
                            {
                                if (iCount > 5)//5개 이상 다운로드 시 화면갱신
                                {
                                    iCount = 0;
                                    // Percent counts finished items plus the bytes of the current
                                    // item; for example, with a 200000-byte total, 50000 finished
                                    // and 30000 read, it reports 80000 / 200000 * 100 = 40.
                                    BGWDownload.ReportProgress((int)((downLocalFileSize + DownLoadFileSize) / totalDownLoadFileSize * 100), downLocalFileSize + DownLoadFileSize);
                                }
                            }
                            catch
                            { }

                            //다운중지일 때
                            if (clsGlobal.isStopDown)
                            {
                                do
                                {
                                    if (CancellationPending == true)
                                    {
                                        CancellationPending = true;
                                        try
                                        {
                                            if (gFS != null)
                                            {
                                                gFS.Close();
                                                gFS.Dispose();
                                            }

                                            myResp.Close();
                                        }
                                        catch (Exception ex)
                                        {

                                        }
                                        return;
                                    }
                                    System.Threading.Thread.Sleep(500);
                                }
                                while (clsGlobal.isStopDown);
                            }

                        }

                        //다운로드된 파일 close
                        if (gFS != null)
                        {
                            gFS.Close();
                            gFS.Dispose();
                        }

                        // Adds the expected length, not the bytes actually read, so the batch
                        // total ends on the list's own figures.
                        DownLoadFileSize = DownLoadFileSize + item.DownloadFileLength;

                        clsFileLogger.Instance.Log(clsEnum.LogLevel.Trace, "File Download Item.DownloadFileLength === " + item.DownloadFileLength);
                        clsFileLogger.Instance.Log(clsEnum.LogLevel.Trace, "File Download DownLoadFileSize === " + DownLoadFileSize);
                    }
                    else
                    {
                        continue;
                    }

                    clsFileLogger.Instance.Log(clsEnum.LogLevel.Trace, "File Download END=== " + DownloadList[i].ID);

                    //취합파일에 추가
                    counting.AddInstallCountingXML(clsCounting.CNT_TYPE.Download, item);

                }
                catch (Exception e)
                {
                    //체크 카운팅
                    clsFileLogger.Instance.Log(clsEnum.LogLevel.Error, "File Download ERROR Count = " + stopcnt.ToString() + " MESSAGE = " + e.ToString());

                    // Each pass sleeps one second and checks the network; while connected it goes
                    // back to STARTDOWNLOAD, and while offline it keeps counting, so about ten
                    // seconds offline ends the batch.
                    for (; ; )
                    {
                        stopcnt++;
                        // On the eleventh consecutive failure the error event fires, open
                        // resources are closed and Download returns, leaving the remaining items
                        // unprocessed.
                        if (stopcnt > 10) // 10번 재시도 후 다운로드 종료
                        {
                            try
                            {
                                FileDownLoadError(e);
                            }
                            catch
                            { }

                            if (gFS != null)
                            {
                                gFS.Close();
                                gFS.Dispose();
                            }

                            if (myResp != null)
                                myResp.Close();

                            

                            DownLoadError = true;

                            return;
                        }
                        else//1초 대기
                        {
                            System.Threading.Thread.Sleep(1000);

                            #region  인터넷 연결 상태 확인
                            NLM.NetworkListManager m_NLManager;
                            m_NLManager = new NLM.NetworkListManager();
                            // Uses the Windows Network List Manager to require both a network
                            // connection and internet connectivity before retrying.
                            if (m_NLManager.IsConnected == true
                                && m_NLManager.IsConnectedToInternet == true)
                            {

                                // Drops the previous request, response and file handle so the
                                // retry opens them fresh and resumes from the file's current
                                // length.
                                myReq = null;
                                if (myResp != null)
                                    myResp.Close();
                                myResp = null;
                                respStream = System.IO.Stream.Null;

                                if (gFS != null)
                                {
                                    gFS.Close();
                                    gFS.Dispose();
                                }
                                goto STARTDOWNLOAD;
                            }
                            #endregion
                        }

                        
                    }
                }
            }
            // Reached only when every item was handled without a cancel or error return; it
            // reports 100 percent with the batch total.
            BGWDownload.ReportProgress(100, totalDownLoadFileSize);


        }        
        /// <summary>
        /// Returns the Content-Length from a HEAD request, or -1 when the request, the header or
        /// its parsing fails, including a response with no Content-Length header.
        /// </summary>
        private double Get_URL_Size(string sURL)
        {
            long sizelong = 0;

            try
            {
                System.Net.HttpWebRequest request = (System.Net.HttpWebRequest)WebRequest.Create(sURL);
                request.Timeout = 15000;
                request.Method = "HEAD";
                System.Net.HttpWebResponse response = (System.Net.HttpWebResponse)request.GetResponse();
                sizelong = long.Parse(response.Headers.Get("Content-Length"));
                request.Abort();
                response.Close();
            }
            catch (Exception e)
            {
                sizelong = -1;
            }
            return sizelong;

        }



        //경로의 파일명을 제외한 폴더의 이름이 존재하지 않을시 경로를 생성
        private void createDirectory(string strPath)
        {
            // For a bare file name the directory is empty, so the split yields one segment and
            // nothing is created.
            string dirPath = Path.GetDirectoryName(strPath);

            if (!Directory.Exists(dirPath))
            {
                // Builds each prefix of the path in turn, starting from the first segment such as
                // a drive, and creates any prefix that does not exist yet.
                string[] tmpDirPath = dirPath.Split('\\');
                string tmpPath = tmpDirPath[0];

                for (int i = 1; i < tmpDirPath.Length; i++)
                {
                    tmpPath = tmpPath + "\\" + tmpDirPath[i];

                    if (!Directory.Exists(tmpPath))
                    {
                        Directory.CreateDirectory(tmpPath);
                    }
                }
            }

        }




    }
}
