using System;
using System.Collections;

namespace MiteNex
{
    public enum TKey
    {
        ButtonStart,
        ButtonExit,
        StateNotRunning,
        StateStarting,
        StateRunning,
        StateStopping,
        StateError,
        StateErrorInfo
    };
    
    public static class Translation
    {
        /// <summary>
        /// Built once at type load from LauncherUtil.Language; later language changes are not
        /// picked up.
        /// </summary>
        private static Hashtable translations = Init();

        // Initialisiert die Übersetzungslisten
        private static Hashtable Init()
        {
            Hashtable t = new Hashtable();
            // English is always loaded first, so any key German leaves out still has English text.
            English(t);
            if (LauncherUtil.Language == "de")
            {
                German(t);
            }
            return t;
        }

        private static void English(Hashtable t)
        {
            t[TKey.ButtonStart]            = "Start ZalraDor";
            t[TKey.ButtonExit]             = "Exit ZalraDor";
            t[TKey.StateNotRunning]        = "ZalraDor not started.";
            t[TKey.StateStarting]          = "Starting ZalraDor";
            t[TKey.StateRunning]           = "ZalraDor started: http://localhost:{0}/";
            t[TKey.StateStopping]          = "Exiting ZalraDor";
            t[TKey.StateError]             = "Error: Failed to start ZalraDor.";
            t[TKey.StateErrorInfo]         = "Error: Failed to start ZalraDor: {0}";
        }

        private static void German(Hashtable t)
        {
            t[TKey.ButtonStart]            = "ZalraDor starten";
            t[TKey.ButtonExit]             = "ZalraDor beenden";
            t[TKey.StateNotRunning]        = "ZalraDor wurde nicht gestartet.";
            t[TKey.StateStarting]          = "ZalraDor wird gestartet";
            t[TKey.StateRunning]           = "ZalraDor wurde gestartet: http://localhost:{0}/";
            t[TKey.StateStopping]          = "ZalraDor wird beendet";
            t[TKey.StateError]             = "Fehler: ZalraDor konnte leider nicht gestartet werden.";
            t[TKey.StateErrorInfo]         = "Fehler: ZalraDor konnte leider nicht gestartet werden: ({0})";
        }

        /// <summary>
        /// Unknown keys give an empty string rather than null, so callers can format or show it
        /// directly.
        /// </summary>
        public static String Get(TKey key)
        {
            String value = (String) translations[key];
            return (value != null)?value:String.Empty;
        }
    }
}
