using Gtk;

namespace MiteNex
{
	public class MainClass
	{
		private static System.Threading.Mutex mutex = null;
		
		public static void Main (string[] args)
		{
			try
			{
				// A named mutex limits the launcher to one instance; a second one exits without
				// showing a window.
				if (CreateMutex())
				{
					Application.Init ();
					MainWindow win = new MainWindow ();
					win.Show ();
					Application.Run ();
				}
			}
			finally
			{
				ReleaseMutex();
			}
		}
		
		private static bool CreateMutex()
		{
			try
			{
				bool created = false;
				// initiallyOwned true, so the first process holds the mutex until ReleaseMutex. If
				// creation throws, the launcher still runs.
				mutex = new System.Threading.Mutex(true, "MiteNex", out created);
				if (!created)
				{
					LauncherUtil.Log("Failed to create mutex");
					return false;
				}
			}
			catch
			{
			}
			return true;
		}
		
		private static void ReleaseMutex()
		{
			if (mutex != null)
			{
				try
				{
					mutex.ReleaseMutex();
				}
				catch
				{
				}
			}
		}
	}
}
