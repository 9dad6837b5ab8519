using System;
using System.Globalization;

namespace MiteNex
{
    public static class LauncherUtil
    {
        /// <summary>
        /// Cached on first use, so the language stays fixed for the process lifetime.
        /// </summary>
        private static String language = null;
        public  static String Language
        {
            get
            {
                if (language == null)
                {
                    try
                    {
                        // Two-letter code in lower case, for example "de"; it is also passed to
                        // the client as lang:.
                        language = CultureInfo.CurrentCulture.TwoLetterISOLanguageName.ToLower();
                    }
                    catch
                    {
                        // Falls back to English when the culture cannot be read.
                        language = "en";
                    }
                }
                return language;
            }
        }

        public static void Log(string msg)
        {
            Console.WriteLine(msg);
        }
    }
}
