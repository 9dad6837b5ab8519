/*
 * Tests of the launcher's window and controller, each run through Launcher.Run in a fresh
 * AppDomain with its own culture and arguments. The controller starts the real client program, and
 * the tests check controller states, translated texts, the browser log and the processes in /proc.
 * A test waits with WaitFor, or with WaitInMainLoop where Gtk widgets change, and ends the client
 * with Exit before asserting, so that no client is left running when an assert fails.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Threading;
using Xunit;
using static MiteNex.Tests.Launcher;

namespace MiteNex.Tests
{
    public class JobTests
    {
        // Gtk# works in one AppDomain per process only, so the window's jobs run as one session.
        [Fact]
        public void WindowStartsClientReopensBrowserRestartsAndExits()
        {
            Run(WindowSession);
        }

        private static void WindowSession()
        {
            // Gtk must be initialised before any widget is created, so this comes before
            // MainWindow.
            Gtk.Application.Init();
            MainWindow window = new MainWindow();
            // The widgets are private fields of MainWindow, read through reflection by Field.
            Gtk.Label label = Field<Gtk.Label>(window, "labelInfo");
            Gtk.Button start = Field<Gtk.Button>(window, "buttonStart");
            Gtk.Button exit = Field<Gtk.Button>(window, "buttonExit");
            Thread gtkThread = Thread.CurrentThread;
            bool labelSetOffGtkThread = false;
            // Every change of the label's text records whether it came from a thread other than
            // this one, which runs the Gtk loop; the flag is asserted false at the end.
            label.AddNotification("label", delegate { labelSetOffGtkThread |= Thread.CurrentThread != gtkThread; });

            Assert.Equal("ZalraDor", window.Title);
            Assert.Equal(400, window.WidthRequest);
            Assert.Equal(150, window.HeightRequest);
            Assert.Equal("Start ZalraDor", ButtonText(start));
            Assert.Equal("Exit ZalraDor", ButtonText(exit));
            // Creating the window starts the client with no click, so the test only waits until it
            // runs before reading its port.
            WaitFor(() => Controller.State == ZalraDorControllerState.Running);
            int port = Controller.Port;
            // BrowserOpened counts log lines equal to the address, so 1 means the browser was
            // given this exact URL once.
            WaitInMainLoop(() => label.Text == "ZalraDor started: http://localhost:" + port + "/" && BrowserOpened(port) == 1);

            // Start while running opens the browser again and starts no second client.
            start.Click();
            // The count reaching 2 while webserver.dat still names the same port shows that the
            // browser was reopened and no new client published a new port.
            WaitFor(() => BrowserOpened(port) == 2);
            Assert.Equal(port, ZalraDorUtil.GetWebserverInfo().Port);

            // Once the client has ended, Start starts it again.
            ZalraDorUtil.StopZalraDorClient(ZalraDorUtil.GetWebserverInfo());
            WaitInMainLoop(() => label.Text == "ZalraDor not started.");
            start.Click();
            // The restarted client is told apart from the first one by a port that differs from
            // the first.
            WaitFor(() => Controller.State == ZalraDorControllerState.Running && Controller.Port != port);

            // Read before Exit, so the old client's port and magic can be checked once it has
            // stopped.
            WebserverInfo info = ZalraDorUtil.GetWebserverInfo();
            exit.Click();
            bool timedOut = false;
            // Exit is expected to quit the main loop; after 20000 ms this timer quits it instead
            // and sets timedOut, so a hang fails the test.
            GLib.Timeout.Add(20000, delegate { timedOut = true; Gtk.Application.Quit(); return false; });
            Gtk.Application.Run();
            Assert.False(timedOut);
            Assert.Equal("Exiting ZalraDor", label.Text);
            Assert.False(window.Visible);
            Assert.False(ZalraDorUtil.IsZalraDorRunning(info));
            Assert.False(labelSetOffGtkThread);
        }

        // The window changes its widgets in the Gtk main loop, which runs here between the checks.
        private static void WaitInMainLoop(Func<bool> condition)
        {
            WaitFor(() =>
            {
                // Pending events are handled before each check, so updates queued on the Gtk main
                // loop are applied first.
                while (Gtk.Application.EventsPending())
                {
                    Gtk.Application.RunIteration();
                }
                return condition();
            });
        }

        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void ClientThatFailsToStartShowsError(bool monoMissing)
        {
            // The extra argument reaches the domain as args and is read there with Arg(0).
            Run(FailedStart, "en-US", monoMissing);
        }

        private static void FailedStart()
        {
            bool monoMissing = (bool)Arg(0);
            // The launcher looks for the client next to its own application path.
            string client = Path.Combine(Path.GetDirectoryName(ZalraDorUtil.GetApplicationPath()), "ZalraDor.exe");
            string path = Environment.GetEnvironmentVariable("PATH");
            // Two ways to fail: a PATH with only a nonexistent folder, or the client file moved
            // away.
            if (monoMissing)
            {
                Environment.SetEnvironmentVariable("PATH", "/nonexistent");
            }
            else
            {
                File.Move(client, client + ".away");
            }
            // The finally block restores PATH and the client file even when the wait times out, so
            // later tests start from the same setup.
            try
            {
                Controller.StartClient(true);
                WaitFor(() => Controller.State == ZalraDorControllerState.Error);
            }
            finally
            {
                Environment.SetEnvironmentVariable("PATH", path);
                if (!monoMissing)
                {
                    File.Move(client + ".away", client);
                }
            }
            if (monoMissing)
            {
                Assert.NotEmpty(Controller.ErrorMessage);
                // With PATH emptied, the controller's own error message is appended to the
                // translated text; with the file missing, the text has no message.
                Assert.Equal("Error: Failed to start ZalraDor: " + Controller.ErrorMessage, Controller.GetStateTranslation());
            }
            else
            {
                Assert.Equal("Error: Failed to start ZalraDor.", Controller.GetStateTranslation());
            }
        }

        [Fact]
        public void ExitWithNoClientRunningTellsTheWindow()
        {
            Run(ExitWhenNotRunning);
        }

        private static void ExitWhenNotRunning()
        {
            ManualResetEvent notRunning = new ManualResetEvent(false);
            // The handler can run on whichever thread raises the event, so it signals an event
            // that the test thread waits on for 5 seconds.
            Controller.OnStateChanged += delegate
            {
                if (Controller.State == ZalraDorControllerState.NotRunning)
                {
                    notRunning.Set();
                }
            };
            // No client was started, yet Exit must still report NotRunning.
            Controller.Exit();
            Assert.True(notRunning.WaitOne(5000));
        }

        [Fact]
        public void StopWhileStartingEndsTheClientBeforeNotRunning()
        {
            Run(StopWhileStarting);
        }

        private static void StopWhileStarting()
        {
            // Clients from elsewhere may be running, so counts are taken relative to this
            // baseline.
            int before = ClientsRunning();
            Controller.StartClient(false);
            WaitFor(() => ClientsRunning() == before + 1);
            // The new process exists while the controller still says Starting, so StopClient hits
            // the starting phase.
            Assert.Equal(ZalraDorControllerState.Starting, Controller.State);
            Controller.StopClient();
            WaitFor(() => Controller.State == ZalraDorControllerState.NotRunning);
            int left = ClientsRunning();
            Controller.StartClient(false);
            WaitFor(() => Controller.State == ZalraDorControllerState.Running);
            int running = ClientsRunning();
            Exit();
            // Asserts come after Exit, so the client is stopped even when they fail.
            Assert.Equal(before, left);
            Assert.Equal(before + 1, running);
        }

        private static int ClientsRunning()
        {
            return Directory.GetDirectories("/proc").Count(dir =>
            {
                try
                {
                    // Folders such as /proc/sys have no cmdline, and a process may end mid-scan;
                    // the IOException this throws counts as no client.
                    return File.ReadAllText(dir + "/cmdline").Contains("ZalraDor.exe");
                }
                catch (IOException)
                {
                    return false;
                }
            });
        }

        [Fact]
        public void GermanCultureGivesGermanTextsAndClientLanguage()
        {
            Run(German, "de-DE");
        }

        private static void German()
        {
            // Text is German because the domain's default culture is de-DE.
            Assert.Equal("ZalraDor starten", Translation.Get(TKey.ButtonStart));
            Controller.StartClient(false);
            WaitFor(() => Controller.State == ZalraDorControllerState.Running);
            Assert.Equal("ZalraDor wurde gestartet: http://localhost:" + Controller.Port + "/", Controller.GetStateTranslation());
            string page = new WebClient().DownloadString("http://localhost:" + Controller.Port + "/");
            Exit();
            // The client's page shows its lang: argument, so this checks the language that the
            // controller passed on.
            Assert.Contains("Language: de", page);
        }

        [Fact]
        public void SecondLauncherDoesNotGetTheMutex()
        {
            MethodInfo createMutex = typeof(MainClass).GetMethod("CreateMutex", BindingFlags.NonPublic | BindingFlags.Static);
            // Both calls run in the same process, so the first one holds the mutex and the second
            // is refused.
            Assert.True((bool)createMutex.Invoke(null, null));
            Assert.False((bool)createMutex.Invoke(null, null));
        }

        private static T Field<T>(MainWindow window, string name)
        {
            return (T)typeof(MainWindow).GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(window);
        }

        private static string ButtonText(Gtk.Button button)
        {
            // The button's content is an Alignment holding an HBox, whose second child is the
            // label.
            Gtk.HBox box = (Gtk.HBox)((Gtk.Alignment)button.Child).Child;
            return ((Gtk.Label)box.Children[1]).Text;
        }
    }
}
