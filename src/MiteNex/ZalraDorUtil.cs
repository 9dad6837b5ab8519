using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Diagnostics;

namespace MiteNex
{
    /// <summary>
    /// Contents of webserver.dat written by the client: its HTTP port and the magic token used in
    /// control URLs.
    /// </summary>
    public class WebserverInfo
    {
        public int    Port;
        public string Magic;

        public override string ToString()
        {
            return "Port: " + Port + "\nMagic: " + Magic;
        }
    }

    public sealed class ZalraDorUtil
    {
        private ZalraDorUtil()
        {
        }

        /// <summary>
        /// Returns null when the file is absent, has fewer than two tab-separated fields, or fails
        /// to parse; a non-numeric port throws and yields null.
        /// </summary>
        public static WebserverInfo GetWebserverInfo()
        {
            try
            {
                String file = GetWebserverCfgFile();
                if(!File.Exists(file))
                    return null;

                String text;

                StreamReader sr = File.OpenText(file);
                try
                {
                    text = sr.ReadToEnd();
                }
                finally
                {
                    sr.Close();
                }

                // Expected layout is "port<TAB>magic", for example "8080\tabc"; fields beyond the
                // second are ignored.
                String[] parts = text.Split(new Char[] { '\t' });
                if (parts.Length < 2)
                {
                    return null;
                }
                else
                {
                    return new WebserverInfo { Port = int.Parse(parts[0]), Magic = parts[1] };
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
            }
            return null;
        }

        public static void DeleteWebserverInfo()
        {
            try
            {
                String file = GetWebserverCfgFile();
                if (File.Exists(file))
                {
                    File.Delete(file);
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
            }
        }

        public static void StopZalraDorClient(WebserverInfo inf)
        {
            if (inf != null)
            {
                try
                {
                    WebRequest wr = WebRequest.Create("http://localhost:" + inf.Port + "/ctl/" + inf.Magic + "/exit");
                    WebResponse resp = wr.GetResponse();
                    try
                    {
                        resp.Close();
                    }
                    catch
                    {
                    }
                }
                catch (Exception ex)
                {
                    Console.WriteLine(ex);
                }
            }
        }

        public static void OpenWebBrowser(String url)
        {
            ProcessStartInfo info = new ProcessStartInfo("xdg-open", url);
            info.UseShellExecute = false;
            Process.Start(info);
        }

        /// <summary>
        /// Counts as running when a TCP connect to the port succeeds, whatever process answers.
        /// </summary>
        public static bool IsZalraDorRunning(WebserverInfo inf)
        {
            if (inf != null)
            {
                try
                {
                    TcpClient client = new TcpClient("localhost", inf.Port);
                    client.Close();
                    return true;
                }
                catch
                {
                }
            }
            return false;
        }
        
        public static string GetApplicationPath()
        {
            return Assembly.GetExecutingAssembly().Location;
        }
        
        /// <summary>
        /// Path is ApplicationData/ZalraDor/webserver.dat, shared with the client.
        /// </summary>
        private static String GetWebserverCfgFile()
        {
            return Path.Combine(GetZalraDorConfigFolder(), "webserver.dat");
        }
        
        private static String GetZalraDorConfigFolder()
        {
            String folder = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);
            folder = Path.Combine(folder, "ZalraDor");
            return folder;
        }
    }
}
