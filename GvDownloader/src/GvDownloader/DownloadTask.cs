/*
 * Downloads one file over HTTP into a local folder, copying the response to disk in 2048-byte
 * chunks until the stream ends or the stop flag is set. Start blocks while it copies, so Stop
 * takes effect only if called from another thread while Start runs.
 */
using System.Threading;
using System.Net;
using System.IO;
using System.Collections.Generic;

namespace GvDownloader
{
    public class DownloadTask
    {
        public string ip;
        public string remote_path;
        public string filename;
        public string storage_path;

        public Thread m_thread;
        public bool bStop;
        public DownloadTask()
        {
            bStop = false;
        }
        public void Start()
        {
            Stream netStream = null;
            FileStream fs = null;
            try
            {
                //文件地址
                string uriPath = string.Format("http://{0}{1}/{2}", ip, remote_path, filename);
                //读取的位置
                int position = 0;

                //创建请求
                HttpWebRequest httpWebRequest = (HttpWebRequest)HttpWebRequest.Create(uriPath);
                //设置请求范围
                httpWebRequest.AddRange(position);
                //设置凭据
                httpWebRequest.Credentials = CredentialCache.DefaultCredentials;
                //响应
                HttpWebResponse httpWebResponse = (HttpWebResponse)httpWebRequest.GetResponse();

                //接收文件到流
                long length = httpWebResponse.ContentLength;
                netStream = httpWebResponse.GetResponseStream();

                //创建本地文件写入流
                //断点续传
                //步骤1:文件写入方式 true：追加 false：重写
                if (position == 0)
                {
                    //创建本地文件写入流
                    fs = new FileStream(storage_path + "/" + filename,
                        FileMode.Create, FileAccess.Write, FileShare.None);
                }
                else
                {
                    fs = new FileStream(storage_path + "/" + filename,
                        FileMode.Append, FileAccess.Write, FileShare.None);
                }
                int readCount = 0;
                //缓冲字节
                byte[] buffer = new byte[2048];
                // Read returns 0 only at end of stream, which ends the loop.
                while ((readCount = netStream.Read(buffer, 0, buffer.Length)) > 0)
                {
                    fs.Write(buffer, 0, readCount);
                    // The flag is checked after each write, so one more chunk can land after Stop.
                    if (bStop)
                        break;
                }
            }
            finally
            {
                //释放资源
                if (netStream != null)
                    netStream.Close();
                // Both streams are closed even when the request or a write throws. The exception
                // still reaches the caller, and a partly written file stays on disk.
                if (fs != null)
                    fs.Close();
            }
        }

        public void Stop()
        {
            bStop = true;
        }
    }

    public class DownloadManager
    {
        public DownloadManager()
        {

        }
    }
}
