// Stand-in for an IP camera with its SD card: an HTTP server on a loopback address that serves a
// folder as the card. Camera.exe <ip> <port> <card folder>
//   GET /filelist?since=yyyyMMddHHmmss  the .avi and .wav files written since then ("0": all):
//       {"files":[{"path":"/20261201","name":"a.avi","size":1,"time":"20261201103000","audio":false,"cam":1}]}
//       path is the folder on the card ("" for its top); the camera has one channel, cam 1.
//   GET /token?file=/20261201/a.avi     {"token":"/download/<id>"}: the path to fetch that file from
//   GET /download/<id> or /<path>       the file; a Range header (bytes=N-) gives 206 from N on.
//   A file that is not there (any more) gives 404.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Net;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Json;
using System.Text.RegularExpressions;
using System.Threading;

[DataContract]
public class CardFile
{
    [DataMember] public string path;
    [DataMember] public string name;
    [DataMember] public long size;
    [DataMember] public string time;
    [DataMember] public bool audio;
    [DataMember] public int cam;
}

[DataContract]
public class CardFileList
{
    [DataMember] public List<CardFile> files = new List<CardFile>();
}

[DataContract]
public class DownloadToken
{
    [DataMember] public string token;
}

public class CameraServer
{
    HttpListener m_listener = new HttpListener();
    string m_card;
    Dictionary<string, string> m_tokens = new Dictionary<string, string>();

    public CameraServer(string ip, int port, string card)
    {
        m_card = Path.GetFullPath(card).TrimEnd('/') + "/";
        m_listener.Prefixes.Add(string.Format("http://{0}:{1}/", ip, port));
    }

    public void Start()
    {
        m_listener.Start();
        Thread thread = new Thread(Serve);
        thread.IsBackground = true;
        thread.Start();
    }

    public void Stop()
    {
        m_listener.Close();
    }

    static void Main(string[] args)
    {
        new CameraServer(args[0], int.Parse(args[1]), args[2]).Start();
        Console.WriteLine("camera on http://{0}:{1}/ serving {2}", args[0], args[1], args[2]);
        Thread.Sleep(Timeout.Infinite);
    }

    void Serve()
    {
        while (true)
        {
            HttpListenerContext context;
            try { context = m_listener.GetContext(); }
            catch (Exception) { return; }   // stopped
            ThreadPool.QueueUserWorkItem(state => Answer(context));
        }
    }

    void Answer(HttpListenerContext context)
    {
        HttpListenerResponse response = context.Response;
        try
        {
            string path = Uri.UnescapeDataString(context.Request.Url.AbsolutePath);
            if (path == "/filelist")
            {
                WriteJson(response, FileList(context.Request.QueryString["since"]));
            }
            else if (path == "/token")
            {
                DownloadToken answer = new DownloadToken();
                answer.token = "/download/" + Guid.NewGuid().ToString("N");
                lock (m_tokens) m_tokens[answer.token] = context.Request.QueryString["file"];
                WriteJson(response, answer);
            }
            else
            {
                if (path.StartsWith("/download/"))
                {
                    lock (m_tokens) m_tokens.TryGetValue(path, out path);
                }
                SendFile(context, path ?? "");
            }
        }
        catch (Exception)
        {
            // the client went away
        }
        response.Close();
    }

    CardFileList FileList(string since)
    {
        DateTime sinceTime;
        if (!DateTime.TryParseExact(since, "yyyyMMddHHmmss", CultureInfo.InvariantCulture, DateTimeStyles.None, out sinceTime))
            sinceTime = DateTime.MinValue;
        CardFileList list = new CardFileList();
        foreach (string full in Directory.GetFiles(m_card, "*", SearchOption.AllDirectories))
        {
            string ext = Path.GetExtension(full).ToLowerInvariant();
            DateTime time = File.GetLastWriteTime(full);
            if ((ext != ".avi" && ext != ".wav") || time < sinceTime) continue;
            CardFile file = new CardFile();
            string folder = Path.GetDirectoryName(full).Substring(m_card.Length - 1);
            file.path = folder == "/" ? "" : folder;
            file.name = Path.GetFileName(full);
            file.size = new FileInfo(full).Length;
            file.time = time.ToString("yyyyMMddHHmmss");
            file.audio = ext == ".wav";
            file.cam = 1;
            list.files.Add(file);
        }
        return list;
    }

    static void WriteJson(HttpListenerResponse response, object answer)
    {
        response.ContentType = "application/json";
        new DataContractJsonSerializer(answer.GetType()).WriteObject(response.OutputStream, answer);
    }

    void SendFile(HttpListenerContext context, string path)
    {
        HttpListenerResponse response = context.Response;
        string full = Path.GetFullPath(m_card + path.TrimStart('/'));
        if (!full.StartsWith(m_card) || !File.Exists(full))
        {
            response.StatusCode = 404;
            return;
        }
        using (FileStream stream = File.OpenRead(full))
        {
            Match range = Regex.Match(context.Request.Headers["Range"] ?? "", @"^bytes=(\d+)-");
            long start = range.Success ? long.Parse(range.Groups[1].Value) : 0;
            if (start > stream.Length)
            {
                response.StatusCode = 416;
                return;
            }
            if (range.Success)
            {
                response.StatusCode = 206;
                response.AddHeader("Content-Range", string.Format("bytes {0}-{1}/{2}", start, stream.Length - 1, stream.Length));
            }
            response.ContentLength64 = stream.Length - start;
            stream.Seek(start, SeekOrigin.Begin);
            stream.CopyTo(response.OutputStream);
        }
    }
}
