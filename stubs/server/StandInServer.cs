// Stand-in for the vendor's web servers (the upload's object store and its project API), which
// can't be had. It is an HTTP proxy that answers every request itself: a PUT's body is kept as
// <folder>/<host>/<path>; a POST's fields and files are kept in the folder <folder>/<host>/<path>/,
// each field as a file named after it and each file under its own name; a GET serves a kept file.
// Point the program at it with http_proxy=http://127.0.0.1:PORT.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;

public class StandInServer
{
    readonly TcpListener listener;
    readonly string folder;

    public StandInServer(int port, string folder)
    {
        this.folder = Path.GetFullPath(folder);
        listener = new TcpListener(IPAddress.Loopback, port);
    }

    public int Port
    {
        get { return ((IPEndPoint)listener.LocalEndpoint).Port; }
    }

    public static void Main(string[] args)
    {
        var server = new StandInServer(args.Length > 0 ? int.Parse(args[0]) : 8765, args.Length > 1 ? args[1] : "server-store");
        server.Start();
        Console.WriteLine("stand-in server on http://127.0.0.1:" + server.Port + ", keeping what it is sent in " + server.folder);
        Task.Delay(-1).Wait();
    }

    public void Start()
    {
        listener.Start();
        Task.Run(async () =>
        {
            while (true)
            {
                TcpClient client;
                try
                {
                    client = await listener.AcceptTcpClientAsync();
                }
                catch (Exception)
                {
                    return;
                }
                _ = Task.Run(() => Serve(client));
            }
        });
    }

    public void Stop()
    {
        listener.Stop();
    }

    void Serve(TcpClient client)
    {
        using (client)
        using (NetworkStream stream = client.GetStream())
        {
            try
            {
                while (ServeOne(stream))
                {
                }
            }
            catch (Exception e)
            {
                Console.WriteLine("stand-in server: " + e.Message);
            }
        }
    }

    static string ReadLine(Stream s)
    {
        var bytes = new List<byte>();
        int b;
        while ((b = s.ReadByte()) >= 0 && b != '\n')
            if (b != '\r')
                bytes.Add((byte)b);
        return b < 0 && bytes.Count == 0 ? null : Encoding.UTF8.GetString(bytes.ToArray());
    }

    bool ServeOne(Stream s)
    {
        string requestLine = ReadLine(s);
        if (string.IsNullOrEmpty(requestLine))
            return false;
        string[] parts = requestLine.Split(' ');
        var headers = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        string line;
        while (!string.IsNullOrEmpty(line = ReadLine(s)))
        {
            int colon = line.IndexOf(':');
            headers[line.Substring(0, colon).Trim()] = line.Substring(colon + 1).Trim();
        }
        byte[] body = new byte[headers.TryGetValue("Content-Length", out string length) ? long.Parse(length) : 0];
        int read = 0;
        while (read < body.Length)
        {
            int n = s.Read(body, read, body.Length - read);
            if (n <= 0)
                break;
            read += n;
        }
        Uri uri = parts[1].StartsWith("http") ? new Uri(parts[1]) : new Uri("http://" + headers["Host"] + parts[1]);
        string path = Path.Combine(folder, uri.Host, Uri.UnescapeDataString(uri.AbsolutePath.TrimStart('/')));
        int status = 200;
        byte[] answer = new byte[0];
        switch (parts[0])
        {
            case "PUT":
                Directory.CreateDirectory(Path.GetDirectoryName(path));
                File.WriteAllBytes(path, body);
                break;
            case "POST":
                Directory.CreateDirectory(path);
                KeepForm(path, headers.TryGetValue("Content-Type", out string type) ? type : "", body);
                answer = Encoding.UTF8.GetBytes("{\"code\":0}");
                break;
            case "GET":
                if (File.Exists(path))
                    answer = File.ReadAllBytes(path);
                else
                    status = 404;
                break;
            default:
                status = 405;
                break;
        }
        Console.WriteLine("stand-in server: " + parts[0] + " " + uri + " " + status);
        string head = "HTTP/1.1 " + status + (status == 200 ? " OK" : " Error") + "\r\nContent-Length: " + answer.Length + "\r\n\r\n";
        byte[] headBytes = Encoding.ASCII.GetBytes(head);
        s.Write(headBytes, 0, headBytes.Length);
        s.Write(answer, 0, answer.Length);
        return !(headers.TryGetValue("Connection", out string connection) && connection == "close");
    }

    static void KeepForm(string dir, string contentType, byte[] body)
    {
        if (!contentType.StartsWith("multipart/form-data"))
        {
            foreach (string pair in Encoding.UTF8.GetString(body).Split('&', StringSplitOptions.RemoveEmptyEntries))
            {
                string[] kv = pair.Split('=');
                File.WriteAllText(Path.Combine(dir, WebUtility.UrlDecode(kv[0])), kv.Length > 1 ? WebUtility.UrlDecode(kv[1]) : "");
            }
            return;
        }
        string boundary = contentType.Split("boundary=")[1].Trim('"');
        byte[] marker = Encoding.ASCII.GetBytes("--" + boundary);
        int at = IndexOf(body, marker, 0);
        while (at >= 0)
        {
            int start = at + marker.Length + 2;
            int next = IndexOf(body, marker, start);
            if (next < 0)
                break;
            int headEnd = IndexOf(body, Encoding.ASCII.GetBytes("\r\n\r\n"), start);
            string partHead = Encoding.UTF8.GetString(body, start, headEnd - start);
            byte[] content = body.Skip(headEnd + 4).Take(next - 2 - headEnd - 4).ToArray();
            string disposition = partHead.Split("\r\n").First(h => h.StartsWith("Content-Disposition", StringComparison.OrdinalIgnoreCase));
            string name = Value(disposition, "filename") ?? Value(disposition, "name");
            File.WriteAllBytes(Path.Combine(dir, Path.GetFileName(name)), content);
            at = next;
        }
    }

    static string Value(string disposition, string key)
    {
        foreach (string p in disposition.Split(';'))
        {
            string[] kv = p.Trim().Split('=', 2);
            if (kv.Length == 2 && kv[0] == key)
                return kv[1].Trim('"');
        }
        return null;
    }

    static int IndexOf(byte[] data, byte[] pattern, int from)
    {
        for (int i = from; i <= data.Length - pattern.Length; i++)
        {
            int j = 0;
            while (j < pattern.Length && data[i + j] == pattern[j])
                j++;
            if (j == pattern.Length)
                return i;
        }
        return -1;
    }
}
