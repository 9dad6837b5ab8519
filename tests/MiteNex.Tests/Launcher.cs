using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace MiteNex.Tests
{
    /// <summary>
    /// Runs a test in a new AppDomain, as in a new launcher process: the controller singleton with
    /// its foreground thread, the cached language and the translations start anew there and end
    /// with the domain. The browser is a script that writes each address it is given to a file.
    /// </summary>
    public static class Launcher
    {
        private static readonly string browserLog = Path.Combine(Path.GetTempPath(), "mitenex-browser-" + Guid.NewGuid().ToString("N"));

        public static ZalraDorController Controller
        {
            get { return ZalraDorController.Instance; }
        }

        public static void Run(CrossAppDomainDelegate test, string culture = "en-US", params object[] args)
        {
            File.WriteAllText(browserLog + ".sh", "echo \"$1\" >> \"" + browserLog + "\"\n");
            Environment.SetEnvironmentVariable("BROWSER", "sh " + browserLog + ".sh");
            AppDomain domain = AppDomain.CreateDomain("launcher", null, AppDomain.CurrentDomain.SetupInformation);
            try
            {
                domain.SetData("culture", culture);
                domain.SetData("args", args);
                domain.SetData("test", test);
                domain.SetData("browserLog", browserLog);
                domain.DoCallBack(RunInDomain);
            }
            finally
            {
                AppDomain.Unload(domain);
            }
        }

        private static void RunInDomain()
        {
            CultureInfo.DefaultThreadCurrentCulture = new CultureInfo((string)AppDomain.CurrentDomain.GetData("culture"));
            try
            {
                ((CrossAppDomainDelegate)AppDomain.CurrentDomain.GetData("test"))();
            }
            catch (Exception ex)
            {
                // xunit's own exceptions do not cross an AppDomain.
                throw new Exception(ex.ToString());
            }
        }

        public static object Arg(int index)
        {
            return ((object[])AppDomain.CurrentDomain.GetData("args"))[index];
        }

        public static int BrowserOpened(int port)
        {
            string url = "http://localhost:" + port + "/";
            string log = (string)AppDomain.CurrentDomain.GetData("browserLog");
            return File.Exists(log) ? File.ReadAllLines(log).Count(line => line == url) : 0;
        }

        public static void WaitFor(Func<bool> condition)
        {
            DateTime end = DateTime.Now.AddSeconds(20);
            while (!condition())
            {
                Assert.True(DateTime.Now < end, "timed out");
                Thread.Sleep(50);
            }
        }

        /// <summary>
        /// Exits as the window does and waits until the client has stopped.
        /// </summary>
        public static void Exit()
        {
            Controller.Exit();
            WaitFor(() => Controller.State == ZalraDorControllerState.NotRunning);
        }
    }
}
