// Stand-in for the client ZalraDor.exe, which is a separate program that is not part of this
// project. It does only what the launcher relies on: it serves HTTP on localhost on a free port,
// publishes "PORT<TAB>MAGIC" in ApplicationData/ZalraDor/webserver.dat, answers GET / with a small
// page and quits on GET /ctl/MAGIC/exit.
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;

namespace ZalraDor
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            string lang = "";
            foreach (string arg in args)
            {
                if (arg.StartsWith("lang:"))
                {
                    lang = arg.Substring("lang:".Length);
                }
            }

            TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();

            HttpListener listener = new HttpListener();
            listener.Prefixes.Add("http://localhost:" + port + "/");
            listener.Start();

            string magic = Guid.NewGuid().ToString("N");
            string folder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "ZalraDor");
            Directory.CreateDirectory(folder);
            // Written under another name first, so the launcher never reads a half-written file.
            string file = Path.Combine(folder, "webserver.dat");
            File.WriteAllText(file + ".tmp", port + "\t" + magic);
            File.Delete(file);
            File.Move(file + ".tmp", file);

            while (true)
            {
                HttpListenerContext context = listener.GetContext();
                string path = context.Request.Url.AbsolutePath;
                bool exit = path == "/ctl/" + magic + "/exit";
                string body;
                if (exit)
                {
                    body = "Exiting";
                }
                else if (path == "/")
                {
                    body = "<html><body><h1>ZalraDor stand-in</h1><p>Language: " + WebUtility.HtmlEncode(lang) + "</p></body></html>";
                }
                else
                {
                    context.Response.StatusCode = 404;
                    body = "Not found";
                }
                byte[] data = Encoding.UTF8.GetBytes(body);
                context.Response.ContentType = "text/html; charset=utf-8";
                context.Response.ContentLength64 = data.Length;
                context.Response.OutputStream.Write(data, 0, data.Length);
                context.Response.Close();
                if (exit)
                {
                    listener.Stop();
                    return;
                }
            }
        }
    }
}
