using System;
using Gtk;
using MiteNex;

public partial class MainWindow: Gtk.Window
{	
	#region Konstruktor
	
	/// <summary>
	/// Builds the widgets, swaps the Stetic labels for translated ones, subscribes to the
	/// controller, then starts the client at once.
	/// </summary>
	public MainWindow(): base (Gtk.WindowType.Toplevel)
	{
		Build ();
		
		GtkUtil.SetButtonLabel(buttonStart, Translation.Get(TKey.ButtonStart));
		GtkUtil.SetButtonLabel(buttonExit, Translation.Get(TKey.ButtonExit));
		
		InitController();

		StartClient();
	}
	
	#endregion

	#region Anzeige aktualisieren
	
	private void InitController()
	{
		// OnStateChanged is raised on a new thread per change, so the handler is handed on to the
		// Gtk main thread.
		ZalraDorController.Instance.OnStateChanged += delegate { Gtk.Application.Invoke(delegate { OnControllerStateChanged(); }); };
		// Called once by hand so the label shows the current state before the first change
		// arrives.
		OnControllerStateChanged();
	}
	
	private bool exitWhenStopped = false;
	
	private void OnControllerStateChanged()
	{
		try
		{
			// Quits only after StopClient set exitWhenStopped; a NotRunning state reached any
			// other way just updates the label.
			if (exitWhenStopped && ZalraDorController.Instance.State == ZalraDorControllerState.NotRunning)
			{
				try
				{
					this.Hide();
				}
				catch
				{
				}
				Gtk.Application.Quit();
				return;
			}
			
			labelInfo.Text = ZalraDorController.Instance.GetStateTranslation();
		}
		catch (Exception ex)
		{
			Console.WriteLine(ex);
		}
	}
	
	#endregion

	#region Fenster-Ereignisse
	
	/// <summary>
	/// RetVal = true keeps Gtk from destroying the window; it closes later through Application.Quit
	/// once the client reports NotRunning.
	/// </summary>
	protected void OnDeleteEvent(object sender, DeleteEventArgs a)
	{
		StopClient();
		a.RetVal = true;
	}
	
	protected virtual void OnButtonStartClicked (object sender, System.EventArgs e)
	{
		StartClient();
	}

	protected virtual void OnButtonExitClicked (object sender, System.EventArgs e)
	{
		StopClient();
	}
	
	#endregion

	#region ZalraDor Steuerung
	
	/// <summary>
	/// When the client already runs, a second Start only reopens the browser instead of starting
	/// another process.
	/// </summary>
	private void StartClient()
	{
		if (ZalraDorController.Instance.State == ZalraDorControllerState.Running)
		{
			ZalraDorController.Instance.StartWebbrowser();
		}
		else
		{
			ZalraDorController.Instance.StartClient(true);
		}
	}
	
	private void StopClient()
	{
		exitWhenStopped = true;
		ZalraDorController.Instance.Exit();
	}
	
	#endregion
}
