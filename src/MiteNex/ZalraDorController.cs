using System;
using System.IO;
using System.Net.Sockets;
using System.Diagnostics;
using System.Threading;

namespace MiteNex
{
    public enum ZalraDorControllerState
    {
        NotRunning,
        Starting,
        Running,
        Stopping,
        Error
    }

    public delegate void StateChangedDlg();

    /// <summary>
    /// Singleton that owns the client's lifecycle. All state fields are guarded by locking the
    /// instance, and the Run loop waits on the same monitor.
    /// </summary>
    public sealed class ZalraDorController
    {
        public static readonly ZalraDorController Instance = new ZalraDorController();

        public bool OpenWebbrowser;

        public ZalraDorControllerState State;
        public int Port;
        public string MagicCode;
        public string ErrorMessage;

        private ProcessStartThread startThread = null;

        private bool exit = false;
        
        public event StateChangedDlg OnStateChanged;

        private ZalraDorController()
        {
            // Foreground thread, so the process keeps living until Exit lets Run break out.
            Thread th = new Thread(Run);
            th.Start();
        }

        public void StartClient(bool openWebBrowser)
        {
            lock (this)
            {
                // Start is ignored while Starting or Running, so repeated clicks start only one
                // process.
                if (State != ZalraDorControllerState.Starting && State != ZalraDorControllerState.Running)
                {
                    OpenWebbrowser = openWebBrowser;
                    ChangeState(ZalraDorControllerState.Starting);
                }
            }
        }

        public void StopClient()
        {
            lock (this)
            {
                if (State != ZalraDorControllerState.Stopping && State != ZalraDorControllerState.NotRunning)
                {
                    OpenWebbrowser = false;
                    ChangeState(ZalraDorControllerState.Stopping);
                }
            }
        }

        /// <summary>
        /// Sets exit and wakes Run, which cancels any start thread; from Running it passes through
        /// Stopping first.
        /// </summary>
        public void Exit()
        {
            lock (this)
            {
                exit = true;
                if (State == ZalraDorControllerState.Running)
                {
                    ChangeState(ZalraDorControllerState.Stopping);
                }
                Monitor.PulseAll(this);
            }
        }

        /// <summary>
        /// Port stays 0 until the client's webserver file has been read, so no browser opens before
        /// that.
        /// </summary>
        public bool StartWebbrowser()
        {
            if (Port > 0)
            {
                try
                {
                    ZalraDorUtil.OpenWebBrowser("http://localhost:" + Port + "/");
                    return true;
                }
                catch (Exception ex)
                {
                    Console.WriteLine(ex);
                }
            }
            return false;
        }

        public String GetStateTranslation()
        {
            lock (this)
            {
                switch (State)
                {
                    case ZalraDorControllerState.NotRunning:
                        return Translation.Get(TKey.StateNotRunning);
                    case ZalraDorControllerState.Starting:
                        return Translation.Get(TKey.StateStarting);
                    case ZalraDorControllerState.Running:
                        return String.Format(Translation.Get(TKey.StateRunning), Port);
                    case ZalraDorControllerState.Stopping:
                        return Translation.Get(TKey.StateStopping);
                    case ZalraDorControllerState.Error:
                        String msg = ErrorMessage;
                        if (msg != null && msg.Length > 0)
                        {
                            return String.Format(Translation.Get(TKey.StateErrorInfo), msg);
                        }
                        else
                        {
                            return Translation.Get(TKey.StateError);
                        }
                    default:
                        return String.Empty;
                }
            }
        }

        /// <summary>
        /// Every real transition wakes Run and raises OnStateChanged; setting the same state again
        /// does nothing.
        /// </summary>
        private void ChangeState(ZalraDorControllerState newState)
        {
            lock (this)
            {
                if (State != newState)
                {
                    State = newState;
                    Monitor.PulseAll(this);
                    FireStateChanged();
                }
            }
        }

        private void FireStateChanged()
        {
            // Raised on a new thread so handlers never run while ChangeState's caller holds the
            // lock. The handler then runs under the lock, so it must not wait on another thread
            // that needs it.
            Thread th = new Thread(delegate()
                {
                    try
                    {
                        lock (this)
                        {
                            if (OnStateChanged != null)
                            {
                                OnStateChanged();
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        Console.WriteLine(ex);
                    }
                });
            th.Start();
        }

        /// <summary>
        /// Loop that reacts to state changes: it creates the start thread for Starting and cancels
        /// it on Stopping or exit, waiting on the monitor between passes.
        /// </summary>
        private void Run()
        {
            while (true)
            {
                try
                {
                    lock (this)
                    {
                        if (State == ZalraDorControllerState.Starting && startThread == null)
                        {
                            try
                            {
                                // Only one start thread exists at a time; it clears itself through
                                // ChangeState with resetThread.
                                startThread = new ProcessStartThread(this);
                            }
                            catch
                            {
                            }
                        }
                        if (exit || State == ZalraDorControllerState.Stopping)
                        {
                            if (startThread != null)
                            {
                                try
                                {
                                    startThread.Cancel();
                                }
                                catch
                                {
                                }
                                // Cleared at once, so a stop requested during start needs no
                                // second pass; the cancelled thread's own later state changes are
                                // then accepted only because startThread is null.
                                startThread = null;
                            }
                            else
                            {
                                // With no process to stop, Stopping or exit moves straight to
                                // NotRunning, which lets the window quit; on exit from NotRunning
                                // the state does not change, so the window is told here.
                                if (State == ZalraDorControllerState.NotRunning)
                                {
                                    FireStateChanged();
                                }
                                ChangeState(ZalraDorControllerState.NotRunning);
                            }
                        }

                        if (exit)
                        {
                            break;
                        }

                        // Monitor.Wait releases the lock; PulseAll from ChangeState or Exit wakes
                        // this loop.
                        Monitor.Wait(this);
                    }
                }
                catch (Exception ex)
                {
                    Console.WriteLine(ex);
                }
            }
        }

        private class ProcessStartThread
        {
            public ProcessStartThread(ZalraDorController ctl)
            {
                this.ctl = ctl;

                Thread th = new Thread(Run);
                th.IsBackground = true;
                th.Start();
            }

            private void Run()
            {
                try
                {
                    // The old file is removed first so a stale port from an earlier run is not
                    // taken as the new client being ready.
                    ZalraDorUtil.DeleteWebserverInfo();
                    
                    String file = Path.Combine(Path.GetDirectoryName(ZalraDorUtil.GetApplicationPath()), "ZalraDor.exe");
                    String lang = LauncherUtil.Language;
                    // Arguments look like "\"/dir/ZalraDor.exe\" lang:de"; the quotes keep paths
                    // with spaces intact.
                    String param = String.Format("\"{0}\" lang:{1}", file, lang);
                    
                    ProcessStartInfo startInfo = new ProcessStartInfo("mono");
                    startInfo.Arguments = param;
                    startInfo.UseShellExecute = false;
                    startInfo.RedirectStandardError = false;
                    startInfo.RedirectStandardInput = false;
                    startInfo.RedirectStandardOutput = false;
                    process = Process.Start(startInfo);

                    // Polls every 200 ms until the client writes its webserver file, exits early,
                    // or the start is cancelled.
                    while (!IsCancel)
                    {
                        // The client exiting before it publishes a port counts as a failed start.
                        if (process.HasExited)
                        {
                            lock (ctl)
                            {
                                ctl.ErrorMessage = null;
                                ChangeState(ZalraDorControllerState.Error, null, true);
                            }
                            try
                            {
                                process.WaitForExit();
                            }
                            catch
                            {
                            }
                            return;
                        }

                        info = ZalraDorUtil.GetWebserverInfo();
                        if (info != null)
                        {
                            lock (ctl)
                            {
                                ctl.Port = info.Port;
                                ctl.MagicCode = info.Magic;
                            }
                            break;
                        }
                        Thread.Sleep(200);
                    }

                    // The browser opens only if the user asked for it at start and no stop came in
                    // meanwhile.
                    if (!IsCancel && ctl.OpenWebbrowser && info != null)
                    {
                        ctl.StartWebbrowser();
                    }

                    if (!IsCancel)
                    {
                        ChangeState(ZalraDorControllerState.Running, null, false);
                        // Blocks for the client's whole lifetime; when it ends, state drops to
                        // NotRunning.
                        process.WaitForExit();
                    }
                }
                catch (Exception ex)
                {
                    ChangeState(ZalraDorControllerState.Error, ex.Message, true);
                    return;
                }

                // A cancelled start is set to NotRunning by StopClient once the process has stopped.
                if (!IsCancel)
                {
                    ChangeState(ZalraDorControllerState.NotRunning, null, true);
                }
            }
            
            private bool IsCancel
            {
                get
                {
                    lock (ctl)
                    {
                        return cancel;
                    }
                }
            }

            /// <summary>
            /// Idempotent: only the first call starts the stopping thread.
            /// </summary>
            public void Cancel()
            {
                lock (ctl)
                {
                    if (!cancel)
                    {
                        cancel = true;
                        Thread th = new Thread(StopClient);
                        th.Start();
                    }
                }
            }

            /// <summary>
            /// First asks the client to exit over HTTP up to three times, 500 ms apart, then kills
            /// the process if it is still alive after waiting a further second.
            /// </summary>
            private void StopClient()
            {
                LauncherUtil.Log("Stop client");

                WebserverInfo inf;
                lock (ctl)
                {
                    inf = info;
                }
                
                if (inf != null)
                {
                    try
                    {
                        for (int i = 0; i < 3; i++)
                        {
                            if (IsClientRunning())
                            {
                                LauncherUtil.Log("Sending stop http request");
                                ZalraDorUtil.StopZalraDorClient(inf);
                                Thread.Sleep(500);
                            }
                        }
                    }
                    catch
                    {
                    }
                }

                if (process != null)
                {
                    for (int i = 0; i < 3; i++)
                    {
                        if (IsClientRunning())
                        {
                            Thread.Sleep(1000);
                            if (IsClientRunning())
                            {
                                LauncherUtil.Log("Kill process");
                                try
                                {
                                    process.Kill();
                                }
                                catch
                                {
                                }
                            }
                        }
                    }
                }

                LauncherUtil.Log("Client stopped");
                ChangeState(ZalraDorControllerState.NotRunning, null, true);
            }
            
            private void ChangeState(ZalraDorControllerState state, String errorMsg, bool resetThread)
            {
                lock (ctl)
                {
                    // Updates from a thread that is no longer current are dropped, so a cancelled
                    // start cannot overwrite a newer one's state.
                    if (ctl.startThread == null || ctl.startThread == this)
                    {
                        ctl.ErrorMessage = errorMsg;
                        ctl.ChangeState(state);
                        if (resetThread)
                        {
                            ctl.startThread = null;
                        }
                    }
                }
            }

            private bool IsClientRunning()
            {
                LauncherUtil.Log("IsClientRunning?");

                try
                {
                    if (process != null)
                    {
                        if (!process.HasExited)
                        {
                            LauncherUtil.Log("-> yes (Process still running)");
                            return true;
                        }
                        else
                        {
                            LauncherUtil.Log("-> no");
                            return false;
                        }
                    }
                }
                catch
                {
                }

                LauncherUtil.Log("-> no");
                return false;
            }

            private ZalraDorController ctl;
            private bool       cancel;

            private WebserverInfo info;
            private Process process;
        };
    }
}
