/*
 * Gets a remote file's byte length from an HTTP HEAD request, so the body is never downloaded, and
 * logs the URL and the result. Any failure, such as a timeout, network error or unparsable
 * Content-Length, is caught, logged and returned as -1.
 */
using System;
using System.Net;
using System.IO;
using LibGlobal;

namespace LibUpdateList
{
    public class clsFileCheck
    {
        public static long GetFileSize(string url)
        {
            // -1 means the size could not be obtained: the server is unreachable.
            long result = -1;
            try
            {
                // The two update host prefixes are shortened to markers in the logged URL.
                clsFileLogger.Instance.Log(clsEnum.LogLevel.INFO, "GetFileSize Url : " + url.Replace("http://update.vendor.example", "~LIU~").Replace("http://update2.vendor.example", "~LIU2~"));
                HttpWebRequest req = (HttpWebRequest)WebRequest.Create(url);
                // Timeout is in milliseconds: 15 seconds.
                req.Timeout = 15000;
                req.Method = "HEAD";
                HttpWebResponse resp = (HttpWebResponse)req.GetResponse();
                // A missing header makes long.Parse throw, which yields -1.
                result = long.Parse(resp.Headers.Get("Content-Length"));
                clsFileLogger.Instance.Log(clsEnum.LogLevel.INFO, "GetFileSize : " + result);
                req.Abort();
                resp.Close();
            }
            catch (Exception e)
            {
                clsFileLogger.Instance.Log(clsEnum.LogLevel.ERROR, "GetFileSize : " + e);
                result = -1;
            }
            return result;
        }
    }
}
