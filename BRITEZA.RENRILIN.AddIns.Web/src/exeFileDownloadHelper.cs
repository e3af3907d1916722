/*
 * Downloads a single file in the background into Data\Magazine\ under the program folder. It
 * writes to a .tmp file first and moves it into place only on success, then raises
 * DownLoadCompleted with either the file name or a status word. Each Download call creates a new
 * WebClient and overwrites the field, so IsBusy reflects only the latest download.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Net;
using BRITEZA.RENRILIN.AddIn;

namespace BRITEZA.RENRILIN.AddIns
{
    /// <summary>
    /// 在后台把文件下载到程序目录的 Data\Magazine\ 下。完成时 DownLoadCompleted 给出文件名，
    /// 或 "error"（连不上服务器）、"failed"（下载失败）、"cancel"（取消）。
    /// </summary>
    public class exeFileDownloadHelper
    {
        private WebClient client;

        public event EventHandler<DataEventArgs<string>> DownLoadCompleted;

        public bool IsBusy
        {
            get { return client != null && client.IsBusy; }
        }

        public void Download(string url, string fileName)
        {
            string path = AppDomain.CurrentDomain.BaseDirectory + "Data\\Magazine\\";
            // CreateDirectory does nothing when the folder already exists, so repeated downloads
            // need no check.
            Directory.CreateDirectory(path);

            //先下载到临时文件，成功后才替换缓存的文件
            string temp = path + fileName + ".tmp";
            client = new WebClient();
            client.DownloadFileCompleted += delegate(object sender, AsyncCompletedEventArgs e)
            {
                string result = fileName;
                if (e.Cancelled)
                    result = "cancel";
                else if (e.Error != null)
                {
                    WebException we = e.Error as WebException;
                    // Only connect and DNS failures become "error"; any other failure, HTTP status
                    // errors included, becomes "failed".
                    result = we != null && (we.Status == WebExceptionStatus.ConnectFailure || we.Status == WebExceptionStatus.NameResolutionFailure) ? "error" : "failed";
                }
                if (result == fileName)
                {
                    // File.Move throws if the target exists, so the old copy is deleted first;
                    // File.Delete does not throw when the file is missing, which covers the first
                    // download.
                    File.Delete(path + fileName);
                    File.Move(temp, path + fileName);
                }
                else
                    File.Delete(temp);
                if (DownLoadCompleted != null)
                    DownLoadCompleted(this, new DataEventArgs<string>(result));
            };
            client.DownloadFileAsync(new Uri(url), temp);
        }
    }
}
