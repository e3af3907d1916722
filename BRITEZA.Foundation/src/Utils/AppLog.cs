/*
 * Process-wide text log file in the application's base directory. Write appends timestamped lines,
 * and BackupLog copies a file larger than 1 MB (1048576 bytes) aside and deletes it; both run
 * under the same lock.
 */
using System;
using System.IO;

namespace BRITEZA.Foundation.Utils
{
	public class AppLog
    {
        public static readonly AppLog Instance = new AppLog();

        static object SyncRoot = new object();

        private string ServiceLogName;

        private AppLog()
        {
            ServiceLogName = AppDomain.CurrentDomain.BaseDirectory + "BRITEZA.Log";
        }

        public void Write(string Msg)
        {
            lock (SyncRoot)
            {
                // AppendText creates the file when it is missing; it sits outside the try, so a
                // failure to open still reaches the caller.
                StreamWriter w = File.AppendText(ServiceLogName);
                try
                {
                    // Each line is the local time in DateTime's default format, then " : ", then
                    // the message.
                    w.WriteLine(string.Format("{0} : {1}" , DateTime.Now.ToString() , Msg));
                    w.Flush();
                }
                catch (Exception)
                {

                }
                finally
                {
                    w.Close();
                    w.Dispose();
                }
            }
        }

        public void BackupLog()
        {
            string logbak;
            // Holds Write's lock, so no line is written between the copy and the delete.
            lock (SyncRoot)
            {
                FileInfo f = new FileInfo(ServiceLogName);
                if (f.Exists && f.Length > 1024 * 1024)
                {
                    // Name is date, hour, minute and second, two digits each, e.g. 20090301 +
                    // 09:05:07 gives "20090301090507.log".
                    logbak = TimeUtils.LongwordDate(DateTime.Now) +
                        DateTime.Now.ToString("HHmmss") +
                        ".log";

                    // File.Copy is called without overwrite, so a second backup within the same
                    // second throws and the log is left in place.
                    File.Copy(ServiceLogName, AppDomain.CurrentDomain.BaseDirectory + logbak);
                    File.Delete(ServiceLogName);
                }
            }
        }
    }
}
