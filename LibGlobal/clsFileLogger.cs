using System;
using System.IO;
using System.Text;
using System.Diagnostics;
using System.Threading;

namespace LibGlobal
{
    /// <summary>
    /// 파일로 로그를 남기기 위한 객체
    /// </summary>
    public sealed class clsFileLogger : clsEnum.ILog
    {
        /// <summary>
        /// 초기 로그 버퍼 크기를 설정한다.
        /// </summary>
        private const int InitialBufferSize = 2048;

        /// <summary>
        /// 로그 레벨
        /// </summary>
        private clsEnum.LogLevel currentLevel;

        /// <summary>
        /// 현재 로그 파일명
        /// </summary>
        private string fileName;

        /// <summary>
        /// 로그 버퍼
        /// </summary>
        private StringBuilder localBuffer;

        /// <summary>
        /// 버퍼에 쓰여진 것을 파일에 저장하는 시점을 세마포어로 제어
        /// </summary>
        private AutoResetEvent evtWrite;

        /// <summary>
        /// 로그를 파일에 저장하는 전용 쓰레드
        /// </summary>
        private Thread thread;

        /// <summary>
        /// Single shared logger, created once by the static initializer at the bottom of the class.
        /// </summary>
        public static clsFileLogger Instance
        {
            get
            {
                return instance;
            }
        }

        public string LogFile
        {
            get
            {
                return fileName;
            }
        }

        /// <summary>
        /// Field initializer runs before the constructor body, so the name is set before the file
        /// name is built.
        /// </summary>
        private string UserName = Environment.UserName;

        /// <summary>
        /// 쓰레드 동작 여부
        /// </summary>
        private bool run = true;

        /// <summary>
        /// 기본 생성자
        /// </summary>
        /// <remarks>
        /// 시작시간의 연월일과 시분초를 파일명으로 해서 로그파일을 생성한다.
        /// 강제로 쓰레드를 시작한다.
        /// </remarks>
        private clsFileLogger()
        {
            // The folder must exist before the writer thread opens the file in append mode.
            if (!Directory.Exists(Path.Combine(clsGlobal.PATH_INSTALL + "\\Log\\")))
                Directory.CreateDirectory(Path.Combine(clsGlobal.PATH_INSTALL + "\\Log\\"));

            currentLevel = clsEnum.LogLevel.DEBUG;//Level : DEBUG
            // Only argument {1} is used, so the name is a start timestamp, e.g.
            // QuaneTix_20240101_093015.txt.
            fileName = clsGlobal.PATH_INSTALL + string.Format(@"\Log\QuaneTix_{1:yyyyMMdd_HHmmss}.txt", UserName, DateTime.Now);

            localBuffer = new StringBuilder(InitialBufferSize);
            evtWrite = new AutoResetEvent(false);

            // A background thread does not keep the process alive; buffered text not yet flushed
            // can be lost at exit.
            thread = new Thread(ThreadFlushProc);
            thread.IsBackground = true;
            thread.Start();

            // Runs after the thread starts, so the new file is not yet written and is too recent
            // to be deleted.
            LogFileDelete();// 로그 파일 2일이상 지난 파일 삭제            
        }
        
        /// <summary>
        /// 로그 level
        /// </summary>
        public clsEnum.LogLevel Level
        {
            get
            {
                return currentLevel;
            }
        }
        
        /// <summary>
        /// 쓰레드를 종료하도록 한다.
        /// </summary>
        /// <remarks>
        /// 쓰레드를 종료하기 전에 다음 작업을 마무리 한다.
        ///  - 세마포어가 셋 되도록 해서  Wait 하고 있는 상태를 시그널된 상태로 만든다.
        ///  - 해당 쓰레드를 플래그를 이용하여 순환 구문을 종료한다.
        /// </remarks>
        public void Stop()
        {
            // The flag is cleared before the event is set so the woken loop sees run == false
            // after its final flush.
            run = false;
            evtWrite.Set();
        }

        /// <summary>
        /// 로그 파일로 기록하는 처리
        /// </summary>
        /// <remarks>
        /// 로그를 로컬 버퍼에 기록한다.
        /// 로그를 파일 처리는 별도의 스레드를 통해 처리 한다.
        /// </remarks>
        private void ThreadFlushProc(object state)
        {
            while (run)
            {
                // AutoResetEvent: several Set calls between waits merge into one wake-up, and that
                // pass writes everything buffered.
                evtWrite.WaitOne();                                                             // 세마포어 신호 대기
                string log = string.Empty;

                lock (localBuffer)
                {
                    // Swap out the buffer under the lock so file I/O happens without blocking
                    // writers.
                    log = localBuffer.ToString();
                    localBuffer.Length = 0;                                                     // 로컬 버퍼 비우기
                }

                try
                {
                    // The file is opened and closed on each flush, so it is never held open
                    // between writes.
                    using (StreamWriter streamWriter = new StreamWriter(fileName, true))        // 파일 생성
                    {
                        if (log.Length > 0) streamWriter.Write(log);                            // 파일 저장
                    }
                }
                catch { }
            }
        }

        /// <summary>
        /// 로그를 기록하는 처리
        /// </summary>
        /// <param name="level">로그 레벨</param>
        /// <param name="message">로그 메세지</param>
        /// <remarks>
        /// 설정된 로그 Level 보다 낮은 로그는 무시한다.
        /// 현재 설정된 로그 Level 보다 높거나 같은 우선순위의 로그만 기록한다.
        /// 현재는 로그 버퍼에 추가만 하고 기록은 전용 쓰레드에서 한다.
        ///
        /// 로그 메세지 형식 : 현재날짜 시간 로그레벨 로그메세지
        /// </remarks>
        private void WriteLog(clsEnum.LogLevel level, string message)
        {
            try
            {
                // Every message goes to the debug output regardless of the level filter.
                Debug.Print("{0}:{1}", Environment.TickCount, message);

                // Lower enum value means more severe; with DEBUG current, everything except ALL is
                // kept.
                if (level <= currentLevel)
                {
                    lock(localBuffer)
                    {
                        localBuffer.AppendFormat("{0:yyyy-MM-dd HH:mm:ss.fff} ", DateTime.Now);
                        localBuffer.AppendFormat("{0} ", level);
                        localBuffer.AppendFormat("{0}", message);
                        localBuffer.AppendFormat("\r\n");
                    }
                    
                    // Set outside the lock so the writer thread can take the lock immediately.
                    evtWrite.Set();
                }
            }
            catch { }//Logger는 죽으면 안됨...!
        }
        /// <summary>
        /// 로그 파일  2일 지난 파일 삭제
        /// </summary>
        public void LogFileDelete()
        {
 
            // 해당 경로가 존재하지 않으면 리턴
            if (!Directory.Exists(Path.Combine(clsGlobal.PATH_INSTALL + "\\Log\\")))
                return;
            // 설정한 경로에서 파일 리스트 받기
            string[] _logfile = Directory.GetFiles(Path.Combine(clsGlobal.PATH_INSTALL + "\\Log\\"));
            // Holds the last write time, not the creation time.
            DateTime _Create_Time;

            foreach (string RemoveLogname in _logfile)
            {
                // A file counts as expired once its last write is more than 48 hours ago, e.g.
                // written 08:00 Monday, deleted after 08:00 Wednesday.
                _Create_Time = File.GetLastWriteTime(RemoveLogname);

                //현재시간이 파일 최종 수정시간 보다 큰지를 비교합니다.
                //AddDays(2) 2일 지난 파일 삭제
                if (DateTime.Now.CompareTo(_Create_Time.AddDays(2)) > 0)
                {
                    // Deletes every file in the folder that matches the age rule, regardless of
                    // name.
                    File.Delete(RemoveLogname);
                }
            }

        }

        /// <summary>
        /// 로그 기록
        /// </summary>
        /// <param name="level">로그레벨</param>
        /// <param name="message">로그메세지</param>
        public void Log(clsEnum.LogLevel level, string message)
        {
            // All overloads funnel into WriteLog, so filtering and the line format are applied
            // once.
            WriteLog(level, message);
        }

        /// <summary>
        /// 로그 기록
        /// </summary>
        /// <param name="level">로그레벨</param>
        /// <param name="format">로그 메세지 포맷</param>
        /// <param name="args">포멧에 따르는 매개변수</param>
        public void Log(clsEnum.LogLevel level, string format, params object[] args)
        {
            // Formatting happens before the level check, so filtered messages still pay for
            // string.Format.
            WriteLog(level, string.Format(format, args));       // 문자열 경우 형식을 지정한 스트링으로 표현 한다.
        }

        /// <summary>
        /// 로그 기록
        /// </summary>
        /// <param name="level">로그레벨</param>
        /// <param name="e">예외</param>
        public void Log(clsEnum.LogLevel level, Exception e)
        {
            // Exception.ToString includes type, message and stack trace.
            WriteLog(level, e.ToString());
        }

        /// <summary>
        /// 로그 기록
        /// </summary>
        /// <param name="level">로그레벨</param>
        /// <param name="message">로그메세지</param>
        /// <param name="e">예외</param>
        public void Log(clsEnum.LogLevel level, string message, Exception e)
        {
            // Message and exception text are joined by a single space on the same entry.
            WriteLog(level, string.Format("{0} {1}", message, e.ToString()));      // 문자열 경우 형식을 지정한 스트링으로 표현 한다
        }

        /// <summary>
        /// Declared last but still initialized before first use; the constructor creates the
        /// folder, starts the thread and removes old logs.
        /// </summary>
        private static readonly clsFileLogger instance = new clsFileLogger();
    }
} // End namespace LibGlobal
