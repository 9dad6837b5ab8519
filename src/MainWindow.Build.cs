public partial class MainWindow
{
	private global::Gtk.HBox hbox1;
	private global::Gtk.VBox vbox1;
	private global::Gtk.Alignment alignment6;
	private global::Gtk.HBox hbox3;
	private global::Gtk.Button buttonStart;
	private global::Gtk.Button buttonExit;
	private global::Gtk.Alignment alignment5;
	private global::Gtk.HBox hbox2;
	private global::Gtk.Label labelInfo;

	/// <summary>
	/// Stetic-style layout: a fixed-size, centred, non-resizable window with a status label above a
	/// row of two buttons.
	/// </summary>
	protected virtual void Build ()
	{
		global::Stetic.Gui.Initialize (this);
		this.WidthRequest = 400;
		this.HeightRequest = 150;
		this.Name = "MainWindow";
		this.Title = global::Mono.Unix.Catalog.GetString ("ZalraDor");
		// The icon path is relative to the launcher's base directory; a missing App.ico makes the
		// Pixbuf constructor throw and the window is never built.
		this.Icon = new global::Gdk.Pixbuf (global::System.IO.Path.Combine (global::System.AppDomain.CurrentDomain.BaseDirectory, "./App.ico"));
		this.WindowPosition = global::Gtk.WindowPosition.Center;
		this.Resizable = false;
		this.AllowGrow = false;

		this.hbox1 = new global::Gtk.HBox ();
		this.hbox1.Name = "hbox1";
		this.hbox1.Spacing = 6;

		this.vbox1 = new global::Gtk.VBox ();
		this.vbox1.Name = "vbox1";
		this.vbox1.Spacing = 6;

		this.alignment6 = new global::Gtk.Alignment (0.9F, 0.5F, 1F, 1F);
		this.alignment6.Name = "alignment6";
		this.alignment6.BottomPadding = ((uint)(5));

		this.hbox3 = new global::Gtk.HBox ();
		this.hbox3.Name = "hbox3";
		this.hbox3.Spacing = 5;

		this.buttonStart = new global::Gtk.Button ();
		this.buttonStart.CanFocus = true;
		this.buttonStart.Name = "buttonStart";
		this.buttonStart.UseUnderline = true;
		global::Gtk.Alignment startAlignment = new global::Gtk.Alignment (0.5F, 0.5F, 0F, 0F);
		global::Gtk.HBox startBox = new global::Gtk.HBox ();
		startBox.Spacing = 2;
		global::Gtk.Image startImage = new global::Gtk.Image ();
		// Stock icon names resolve through IconLoader, which falls back to a drawn placeholder
		// when the theme lacks them.
		startImage.Pixbuf = global::Stetic.IconLoader.LoadIcon (this, "stock_media-play", global::Gtk.IconSize.Button);
		startBox.Add (startImage);
		global::Gtk.Label startLabel = new global::Gtk.Label ();
		// Stetic English default; the constructor replaces it with the Translation text through
		// GtkUtil.SetButtonLabel.
		startLabel.LabelProp = global::Mono.Unix.Catalog.GetString ("Start ZalraDor");
		startLabel.UseUnderline = true;
		startBox.Add (startLabel);
		startAlignment.Add (startBox);
		this.buttonStart.Add (startAlignment);
		this.hbox3.Add (this.buttonStart);
		// BoxChild packing: with PackType.End the child at Position 0 sits rightmost, so Start
		// appears right of Exit.
		global::Gtk.Box.BoxChild startChild = ((global::Gtk.Box.BoxChild)(this.hbox3 [this.buttonStart]));
		startChild.PackType = global::Gtk.PackType.End;
		startChild.Position = 0;
		startChild.Expand = false;
		startChild.Fill = false;
		startChild.Padding = ((uint)(5));

		this.buttonExit = new global::Gtk.Button ();
		this.buttonExit.CanFocus = true;
		this.buttonExit.Name = "buttonExit";
		this.buttonExit.UseUnderline = true;
		global::Gtk.Alignment exitAlignment = new global::Gtk.Alignment (0.5F, 0.5F, 0F, 0F);
		global::Gtk.HBox exitBox = new global::Gtk.HBox ();
		exitBox.Spacing = 2;
		global::Gtk.Image exitImage = new global::Gtk.Image ();
		exitImage.Pixbuf = global::Stetic.IconLoader.LoadIcon (this, "gtk-cancel", global::Gtk.IconSize.Button);
		exitBox.Add (exitImage);
		global::Gtk.Label exitLabel = new global::Gtk.Label ();
		exitLabel.LabelProp = global::Mono.Unix.Catalog.GetString ("Exit ZalraDor");
		exitLabel.UseUnderline = true;
		exitBox.Add (exitLabel);
		exitAlignment.Add (exitBox);
		this.buttonExit.Add (exitAlignment);
		this.hbox3.Add (this.buttonExit);
		global::Gtk.Box.BoxChild exitChild = ((global::Gtk.Box.BoxChild)(this.hbox3 [this.buttonExit]));
		exitChild.PackType = global::Gtk.PackType.End;
		exitChild.Position = 1;
		exitChild.Expand = false;
		exitChild.Fill = false;

		this.alignment6.Add (this.hbox3);
		this.vbox1.Add (this.alignment6);
		// Packing the button row at End with Position 0 puts it at the bottom of vbox1, under the
		// status label.
		global::Gtk.Box.BoxChild buttonsChild = ((global::Gtk.Box.BoxChild)(this.vbox1 [this.alignment6]));
		buttonsChild.PackType = global::Gtk.PackType.End;
		buttonsChild.Position = 0;
		buttonsChild.Expand = false;
		buttonsChild.Fill = false;

		this.alignment5 = new global::Gtk.Alignment (0.5F, 0.5F, 1F, 1F);
		this.alignment5.Name = "alignment5";
		this.alignment5.TopPadding = ((uint)(15));
		this.alignment5.BottomPadding = ((uint)(15));
		this.alignment5.BorderWidth = ((uint)(5));

		this.hbox2 = new global::Gtk.HBox ();
		this.hbox2.Name = "hbox2";
		this.hbox2.Spacing = 10;

		this.labelInfo = new global::Gtk.Label ();
		this.labelInfo.Name = "labelInfo";
		this.labelInfo.Xalign = 0F;
		// Placeholder text; OnControllerStateChanged overwrites it with the translated state
		// during construction.
		this.labelInfo.LabelProp = global::Mono.Unix.Catalog.GetString ("Label");
		this.hbox2.Add (this.labelInfo);
		global::Gtk.Box.BoxChild labelChild = ((global::Gtk.Box.BoxChild)(this.hbox2 [this.labelInfo]));
		labelChild.Position = 0;

		this.alignment5.Add (this.hbox2);
		this.vbox1.Add (this.alignment5);
		global::Gtk.Box.BoxChild infoChild = ((global::Gtk.Box.BoxChild)(this.vbox1 [this.alignment5]));
		infoChild.PackType = global::Gtk.PackType.End;
		infoChild.Position = 1;
		infoChild.Padding = ((uint)(5));

		this.hbox1.Add (this.vbox1);
		global::Gtk.Box.BoxChild contentChild = ((global::Gtk.Box.BoxChild)(this.hbox1 [this.vbox1]));
		contentChild.Position = 0;
		contentChild.Padding = ((uint)(15));

		this.Add (this.hbox1);
		if ((this.Child != null)) {
			this.Child.ShowAll ();
		}
		this.DefaultWidth = 410;
		this.DefaultHeight = 178;
		this.Show ();
		// Handlers are attached last, after Show, so no event reaches the partial class before its
		// fields are set.
		this.DeleteEvent += new global::Gtk.DeleteEventHandler (this.OnDeleteEvent);
		this.buttonExit.Clicked += new global::System.EventHandler (this.OnButtonExitClicked);
		this.buttonStart.Clicked += new global::System.EventHandler (this.OnButtonStartClicked);
	}
}
