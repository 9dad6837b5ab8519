namespace Stetic {
	using System;

	internal class Gui {
		
		static bool initialized;

		internal static void Initialize (Gtk.Widget iconRenderer) 
		{
			if (!initialized) {
				initialized = true;
			}
		}
	}

	internal class IconLoader {
	
		/// <summary>
		/// Tries the stock icon, then the icon theme, then the stock missing image, and finally
		/// draws a w-by-w placeholder.
		/// </summary>
		public static Gdk.Pixbuf LoadIcon (Gtk.Widget widget, string name, Gtk.IconSize size)
		{
			Gdk.Pixbuf res = widget.RenderIcon (name, size, null);
			if (res != null)
				return res;
			
			int w, h;
			Gtk.Icon.SizeLookup (size, out w, out h);
			
			try {
				return Gtk.IconTheme.Default.LoadIcon (name, w, 0);
			} catch (Exception) {
				// The name check stops recursion when the missing-image icon itself fails to load.
				if (name != "gtk-missing-image")
					return LoadIcon (widget, "gtk-missing-image", size);
				
				// if even the missing image cannot be loaded, create one
				Gdk.Pixmap pmap = new Gdk.Pixmap (Gdk.Screen.Default.RootWindow, w, w);
				Gdk.GC gc = new Gdk.GC (pmap);
				gc.RgbFgColor = new Gdk.Color (255, 255, 255);
				pmap.DrawRectangle (gc, true, 0, 0, w, w);
				gc.RgbFgColor = new Gdk.Color (0, 0, 0);
				pmap.DrawRectangle (gc, false, 0, 0, w - 1, w - 1);
				gc.SetLineAttributes (3, Gdk.LineStyle.Solid, Gdk.CapStyle.Round, Gdk.JoinStyle.Round);
				gc.RgbFgColor = new Gdk.Color (255, 0, 0);
				// Two red diagonals inset by a quarter; for w = 16 they run from 4,4 to 11,11 and
				// from 11,4 to 4,11.
				pmap.DrawLine (gc, w / 4, w / 4, w - 1 - w / 4, w - 1 - w / 4);
				pmap.DrawLine (gc, w - 1 - w / 4, w / 4, w / 4, w - 1 - w / 4);
				return Gdk.Pixbuf.FromDrawable (pmap, pmap.Colormap, 0, 0, 0, 0, w, w);
			}
		}
	}
	
	internal class ActionGroups {
		
		public static Gtk.ActionGroup GetActionGroup (System.Type type)
		{
			return GetActionGroup (type.FullName);
		}
		
		public static Gtk.ActionGroup GetActionGroup (string name)
		{
			return null;
		}
	}
}
