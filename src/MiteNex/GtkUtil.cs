using System;
using Gtk;

namespace MiteNex
{
	public static class GtkUtil
	{
		/// <summary>
		/// Sets every label found under the button's Alignment and HBox children; other widget
		/// kinds are not searched, so an image-only button is left unchanged.
		/// </summary>
		public static void SetButtonLabel(Button button, String label)
		{
			if (button != null && label != null)
			{
				foreach (Widget w in button.Children)
				{
					_SetButtonLabel(w, label);
				}
			}
		}
		
		private static void _SetButtonLabel(Widget w, String label)
		{
			if (w is Alignment)
			{
				Alignment a = (Alignment) w;
				foreach (Widget wc in a.Children)
				{
					_SetButtonLabel(wc, label);
				}
			}
			else if (w is HBox)
			{
				HBox hb = (HBox) w;
				foreach (Widget wc in hb.Children)
				{
					_SetButtonLabel(wc, label);
				}
			}
			else if (w is Gtk.Label)
			{
				Gtk.Label lbl = (Gtk.Label) w;
				lbl.Text = label;
			}
		}
	}
}
