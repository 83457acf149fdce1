/*
 * Wraps a WinForms Form and drives its window state (normal, minimized, maximized and borderless
 * fullscreen) through command methods, and through a static message hook that dispatches
 * system-menu codes returned by AppMenuStrip. Fullscreen is not stored as a flag: it is read back
 * from the form as Maximized together with FormBorderStyle.None, and the border style saved on
 * entering fullscreen is put back when leaving it. The toolbar, status bar and narrow-look flags
 * only trigger a relayout and repaint, so the layout code has to read them. ColorPalette is a list
 * of named colors with a shared, lazily built 40-entry default and a lookup by ARGB value.
 */
using System;
using System.Security.Permissions;
using PaintDotNet;
using PaintDotNet.Data;
using PaintDotNet.IndirectUI;
using PaintDotNet.PropertySystem;
using System.Windows.Forms;
using System.Drawing;
using System.Collections.Generic;
using System.ComponentModel.Design;

namespace ControlExtensions {
	///////////////////////////////////////////////////////////////////////////////
	// AppFormHost


	// [app-logic] AppFormHost
	public class AppFormHost
	{

		///////////////////////////////////////////////////////////////////////////
		// main app - [viewcontrol]
		public Form HostedForm { get; set; }

		// WndProcForm results: WM_IGNORE leaves the message to the form's own handling,
		// IDC_INFO_ABOUT is the About item of the system menu.
		public const uint WM_IGNORE = 0;
		/// <summary>
		/// Aliases the AppMenuStrip code, so callers can compare the result of WndProcForm against
		/// this host's constant.
		/// </summary>
		public const uint IDC_INFO_ABOUT = AppMenuStrip.SC_USER_ABOUT;

		/// <summary>
		/// addFullscreen is both stored in HasFullscreen, which gates CanFullscreen, and passed to
		/// AppMenuStrip as a menu flag, so the menu item and the ability stay in step.
		/// </summary>
		public AppFormHost(Form form, bool addPopupMenu, bool addFullscreen, bool addAbout)
		{
			HostedForm = form;
			HasFullscreen = addFullscreen;

			// system menu extension flags
			int menuFlags = 0;
			// Each option sets its own bit: popup menu 0x20, fullscreen 0x40, About 0x10. For
			// example, all three options give 0x70 and none gives 0.
			if (addPopupMenu)
				menuFlags |= 0x20;
			if (addFullscreen)
				menuFlags |= 0x40;
			if (addAbout)
				menuFlags |= 0x10;

			// The combined flags go to AppMenuStrip together with the form.
			AppMenuStrip.FormHandleCreated(form, menuFlags);
		}

		///////////////////////////////////////////////////////////////////////////
		// command handling


		// commands: window combination of SystemMenu commands and own ones
		// [sys-interact]
		// [gui-command]
		public void Command_WindowClose()
		{
			// DialogResult is set before Close, so a caller waiting on ShowDialog reads Cancel.
			HostedForm.DialogResult = DialogResult.Cancel;
			HostedForm.Close();
		}

		// [sys-interact]
		// [gui-command]
		public bool Command_WindowRestore(Enum commmandId)
		{
			// The command id is ignored. This returns false when the form is already Normal,
			// because Restore checks CanRestore.
			return Restore();
		}

		// [sys-interact]
		// [gui-command]
		public bool Command_WindowMinimize(Enum commandId)
		{
			return Minimize();
		}


		///////////////////////////////////////////////////////////////////////////



		// [sys-interact]
		// [gui-command]
		public bool Command_WindowMaximize(Enum commandId)
		{
			return Maximize();
		}


		///////////////////////////////////////////////////////////////////////////


		// expected always in system menu
		// [sys-interact]
		// [gui-command]
		public bool Command_WindowRememberBounds(Enum commandId)
		{
			// Only flips the flag and always reports success. Nothing here reads or applies the
			// bounds.
			RememberBounds = !RememberBounds;
			return true;
		}

		///////////////////////////////////////////////////////////////////////////

		// [sys-interact]
		// [gui-command]
		public bool Command_WindowFullscreen(Enum commandId)
		{
			return Fullscreen();
		}

		// [sys-interact]
		// [gui-command]
		public bool Command_WindowToggleFullscreen(Enum commandId)
		{
			// Leaving fullscreen always goes to Normal, not to any state the form had before
			// fullscreen.
			if (IsFullscreen)
				return Restore();
			else
				return Fullscreen();
		}
		///////////////////////////////////////////////////////////////////////////

		// [sys-interact]
		// [gui-command]
		public bool Command_WindowSystemmenu(Enum commandId)
		{
			// The fullscreen state is passed along so AppMenuStrip can build the menu for a
			// borderless window.
			AppMenuStrip.TrackSystemMenu(HostedForm, IsFullscreen);
			return true;
		}



		///////////////////////////////////////////////////////////////////////////
		// window state methods

		// contained states - implied to Uids!
		public enum MyWindowState
		{
			/// <summary>
			/// Undefined never results from the refresh in SetMyWindowState. Requesting it hits the
			/// default branch, changes nothing on the form, yet is still committed.
			/// </summary>
			Undefined = 0,
			Normal = 1,
			Minimized = 2,
			Maximized = 3,

			Fullscreen = 4, // dedicated state
		};

		/// <summary>
		/// Holds the last committed state. It is overwritten from the live form at the start of
		/// every SetMyWindowState call, so between calls it can lag behind the user.
		/// </summary>
		private MyWindowState _myWindowState;

		public void SetMyWindowState(MyWindowState newMyWindowState)
		{
			// The committed state is first refreshed from the live form, so a change made
			// outside this method (for example by the user) is seen here.
			_myWindowState = IsFullscreen ? MyWindowState.Fullscreen
				: (HostedForm.WindowState == FormWindowState.Maximized) ? MyWindowState.Maximized
				: (HostedForm.WindowState == FormWindowState.Minimized) ? MyWindowState.Minimized
				: MyWindowState.Normal;
			// Requesting the state the form is already in does nothing, so repeated commands are
			// harmless.
			if (newMyWindowState != _myWindowState)
			{
				switch (newMyWindowState)
				{
					// Leaving fullscreen must put the border back before the state change, or the
					// form would stay borderless. If fullscreen was never entered,
					// oldFormBorderStyle still holds its default None, so a form designed without
					// a border stays borderless.
					case MyWindowState.Normal:
						// ensure formBorderstyle from fullscreen state reset

						if (HostedForm.FormBorderStyle == FormBorderStyle.None)
							HostedForm.FormBorderStyle = oldFormBorderStyle;

						HostedForm.WindowState = FormWindowState.Normal;
						break;

					case MyWindowState.Minimized:
						// ensure formBorderstyle from fullscreen state reset
						
						if (HostedForm.FormBorderStyle == FormBorderStyle.None)
							HostedForm.FormBorderStyle = oldFormBorderStyle;

						HostedForm.WindowState = FormWindowState.Minimized;
						break;

					case MyWindowState.Maximized:
						// ensure formBorderstyle from fullscreen state reset
						if (HostedForm.FormBorderStyle == FormBorderStyle.None)
							HostedForm.FormBorderStyle = oldFormBorderStyle;

						HostedForm.WindowState = FormWindowState.Maximized;
						break;

					// Fullscreen reads Bounds, so the form is first brought to Normal; otherwise
					// the maximized rectangle would be captured.
					case MyWindowState.Fullscreen:
						// !needs to be normal!
						if (_myWindowState != MyWindowState.Normal)
							HostedForm.WindowState = FormWindowState.Normal;

						Rectangle rect = HostedForm.Bounds;			// Geometry: window, not client = physical screen geometry

						// The style is saved before it is set to None; in the reverse order the
						// later restore would put back None.
						oldFormBorderStyle = HostedForm.FormBorderStyle;
						HostedForm.FormBorderStyle = FormBorderStyle.None;
						// Re-applies the captured rectangle after the border change, then
						// maximizes. Maximized plus None is exactly what IsFullscreen tests.
						HostedForm.Bounds = rect; // restore pos&size before going maximized without border

						HostedForm.WindowState = FormWindowState.Maximized;
						break;

					default:
						// ignore
						break;
				}

				_myWindowState = newMyWindowState; // commit
			}
		}

		public bool CanRestore
		{
			get
			{
				// Also true when the form is minimized or fullscreen, since fullscreen is a
				// Maximized form.
				return  HostedForm.WindowState != FormWindowState.Normal;
			}
		}

		public bool Restore()
		{
			if (CanRestore)
			{
				SetMyWindowState(MyWindowState.Normal);
				return true;
			}
			return false;
		}

		public bool CanMinimize
		{
			get
			{
				// Honors the designer's MinimizeBox, so a form without that box cannot be
				// minimized through commands or the system menu hook.
				return HostedForm.MinimizeBox &&
						(HostedForm.WindowState != FormWindowState.Minimized);
			}
		}

		public bool Minimize()
		{
			if (CanMinimize)
			{
				SetMyWindowState(MyWindowState.Minimized);
				return true;
			}
			return false;
		}

		public bool IsMaximized
		{
			get
			{
				// Excludes the borderless case, so fullscreen does not count as maximized.
				// CanMaximize is therefore true in fullscreen, and Maximize then restores the
				// border while the form stays maximized.
				return (HostedForm.WindowState == FormWindowState.Maximized) &&	 (HostedForm.FormBorderStyle != FormBorderStyle.None);
			}
		}

		public bool CanMaximize
		{
			get
			{
				return HostedForm.MaximizeBox && !IsMaximized;
			}
		}

		public bool Maximize()
		{
			if (CanMaximize)
			{
				SetMyWindowState(MyWindowState.Maximized);
				return true;
			}
			return false;
		}

		// fullscreen

		public bool HasFullscreen { get; private set; }

		public bool IsFullscreen
		{
			get
			{
				return (HostedForm.WindowState == FormWindowState.Maximized) &&	(HostedForm.FormBorderStyle == FormBorderStyle.None);
			}
		}

		public bool CanFullscreen
		{
			get
			{
				// False whenever the constructor was not given addFullscreen, so Fullscreen and
				// the toggle command do nothing in that case.
				return HasFullscreen && !IsFullscreen;
			}
		}

		public bool Fullscreen()
		{
			if (CanFullscreen)
			{
				SetMyWindowState(MyWindowState.Fullscreen);
				return true;
			}
			return false;
		}

		///////////////////////////////////////////////////////////////////////////
		// public props

		public bool RememberBounds { get; set; }

		// keep that for later enhancement; retained to avoid changes in calling code
		public bool ShowCaptionBar
		{
			// Always true, and the setter discards its value, so Command_WindowToggleCaptionBar
			// has no visible effect.
			get { return true;  }
			set	{    }
		}
		

		public bool ShowMenuBar
		{
			get
			{
				// Only an AppMenuStrip set as MainMenuStrip counts. With any other strip or none,
				// the getter reports false and the setter does nothing.
				AppMenuStrip amenus = HostedForm.MainMenuStrip as AppMenuStrip;
				return (amenus != null) && amenus.ShowPermanent;
			}
			set
			{
				AppMenuStrip amenus = HostedForm.MainMenuStrip as AppMenuStrip;
				if ((amenus != null) && (value != amenus.ShowPermanent))
					amenus.ShowPermanent = value;
			}
		}

		// toolbar and statusbar visibility share one relayout + invalidate per change

		bool _ShowToolBar = true;
		/// <summary>
		/// Both bars start visible. The setters compare before assigning, so setting the same value
		/// causes no relayout.
		/// </summary>
		bool _ShowStatusBar = true;

		public bool ShowToolBar
		{
			get { return  _ShowToolBar; }
			set
			{
				if (value != _ShowToolBar)
				{
					_ShowToolBar = value;

					// A hidden form is not relaid out here; it picks up the new flag at its next
					// layout.
					if (HostedForm.Visible)
					{
						HostedForm.PerformLayout();
						HostedForm.Invalidate();
					}
				}
			}
		}

		public bool ShowStatusBar
		{
			get { return _ShowStatusBar; }
			set
			{
				if (value != _ShowStatusBar)
				{
					_ShowStatusBar = value;

					if (HostedForm.Visible)
					{
						HostedForm.PerformLayout();
						HostedForm.Invalidate();
					}
				}
			}
		}



		private void Command_WindowToggleCaptionBar()
		{
			ShowCaptionBar = !ShowCaptionBar;
		}

		public void Command_WindowToggleMenuBar()
		{
			ShowMenuBar = !ShowMenuBar;
		}

		public void Command_WindowToggleToolBar()
		{
			ShowToolBar = !ShowToolBar;
		}


		public void Command_WindowToggleStatusBar()
		{
			ShowStatusBar = !ShowStatusBar;
		}

		/// <summary>
		/// Follows the same pattern as the bar flags: change, then relayout and repaint only while
		/// visible.
		/// </summary>
		private bool _NarrowLook = false;
		public bool NarrowLook
		{
			get { return _NarrowLook;  }
			set
			{
				if (value != _NarrowLook)
				{
					_NarrowLook = value;

					if (HostedForm.Visible)
					{
						HostedForm.PerformLayout();
						HostedForm.Invalidate();
					}
				}
			}


		}

		public void Command_WindowToggleNarrowLook()
		{
			NarrowLook = !NarrowLook;
		}



		/// <summary>
		/// Written only when entering fullscreen and read by the three non-fullscreen branches of
		/// SetMyWindowState.
		/// </summary>
		private FormBorderStyle oldFormBorderStyle;

		///////////////////////////////////////////////////////////////////////////
		// static util

		// [wndproc-hook][wndproc-forward]
		// returns SC_CLOSE, SC_RESTORE, SC_MINIMIZE, SC_MINIMIZE, SC_SIZE, SC_MOVE, SC_MAXIMIZE, SC_NEXTWINDOW, SC_PREVWINDOW, SC_VSCROLL, SC_HSCROLL, SC_MOUSEMENU, SC_KEYMENU, SC_ARRANGE, SC_TASKLIST, SC_SCREENSAVE, SC_HOTKEY
		public static uint WndProcForm(AppFormHost formHost, ref Message m) // Byte = normal WM_SYSCOMMAND button uint
		{
			// AppMenuStrip handles the message itself. A null host is allowed: it is treated as
			// not fullscreen and nothing is dispatched.
			uint scCode = AppMenuStrip.WndProcForm(ref m, (formHost != null) && formHost.IsFullscreen);

			if (formHost != null)
			{
				switch (scCode)
				{
					// SC_CLOSE takes no action here; it is only returned, leaving closing to the
					// caller.
					case (int)AppMenuStrip.SystemCommandCodes.SC_CLOSE:
						break;
					// Each handled code calls the guarded method, so a command not allowed by the
					// form (for example minimize without MinimizeBox) is dropped silently.
					case (int)AppMenuStrip.SystemCommandCodes.SC_MINIMIZE:
						formHost.Minimize();
						break;
					case (int)AppMenuStrip.SystemCommandCodes.SC_MAXIMIZE:
						formHost.Maximize();
						break;
					case (int)AppMenuStrip.SystemCommandCodes.SC_RESTORE:
						formHost.Restore();
						break;
					case (int)AppMenuStrip.SystemCommandCodes.SC_FULLSCREEN:
						formHost.Fullscreen();
						break;
				}
			}

			// The code is returned whether or not a case matched, so the caller can act on others
			// such as IDC_INFO_ABOUT.
			return scCode;
		}
	}



	///////////////////////////////////////////////////////////////////////////////
	// AppMenuStrip




	///////////////////////////////////////////////////////////////////////////////
	// ColorPalette

	// [helper][ui-dialog]
	// named color entries, 40 standard colors
	// [ui-define]

	public class ColorPaletteEntry 
	{
		public string Name;
		public Color Color;

		public ColorPaletteEntry(string name, Color color)
		{
			Name = name;
			Color = color;
		}
	}

	/// <summary>
	/// Indexes into this list are what IndexOfColor returns, so the entry order matters.
	/// </summary>
	public class ColorPalette : List<ColorPaletteEntry>
	{
		private static ColorPalette _default;

		public int IndexOfColor(Color color)
		{
			// Color.Empty returns -1 at once. Other colors are compared by ARGB only, so a named
			// color such as Color.Black (0xFF000000) matches the FromArgb(0,0,0) entry at index 0.
			// With duplicates, the first entry found wins.
			if (color != Color.Empty) // simple int compare of the ARGB value
			{
				int colorValue = color.ToArgb();
				for (int i = 0; i < Count;i++)
				{
					if (this[i].Color.ToArgb() == colorValue)
						return i;
				}
			}
			return -1;
		}

		public static ColorPalette Default
		{
			get
			{
				// Built on first access, with display names taken from Ui.MapKeyToText at that
				// moment. Later calls return the same list, so a change made to it by one caller
				// is seen by all.
				if (_default == null)
				{
					_default = new ColorPalette
					{
						
						
						
						new ColorPaletteEntry(Ui.MapKeyToText("Color.000000"), Color.FromArgb(0,0,0)),
		new ColorPaletteEntry(Ui.MapKeyToText("Color.993300"), Color.FromArgb(153,51,0)),
		new ColorPaletteEntry(Ui.MapKeyToText("Color.333300"), Color.FromArgb(51,51,0)),
		new ColorPaletteEntry(Ui.MapKeyToText("Color.003300"), Color.FromArgb(0,51,0)),
		new ColorPaletteEntry(Ui.MapKeyToText("Color.003366"), Color.FromArgb(0,51,102)),
		new ColorPaletteEntry(Ui.MapKeyToText("Color.000080"), Color.FromArgb(0,0,128)),
		new ColorPaletteEntry(Ui.MapKeyToText("Color.333399"), Color.FromArgb(51,51,153)),
		new ColorPaletteEntry(Ui.MapKeyToText("Color.333333"), Color.FromArgb(51,51,51)),
		new ColorPaletteEntry(Ui.MapKeyToText("Color.800000"), Color.FromArgb(128,0,0)),
		new ColorPaletteEntry(Ui.MapKeyToText("Color.FF6600"), Color.FromArgb(255,102,0)),
		new ColorPaletteEntry(Ui.MapKeyToText("Color.808000"), Color.FromArgb(128,128,0)),
		new ColorPaletteEntry(Ui.MapKeyToText("Color.008000"), Color.FromArgb(0,128,0)),
		new ColorPaletteEntry(Ui.MapKeyToText("Color.008080"), Color.FromArgb(0,128,128)),
		new ColorPaletteEntry(Ui.MapKeyToText("Color.0000FF"), Color.FromArgb(0,0,255)),
		new ColorPaletteEntry(Ui.MapKeyToText("Color.666699"), Color.FromArgb(102,102,153)),
		new ColorPaletteEntry(Ui.MapKeyToText("Color.808080"), Color.FromArgb(128,128,128)),
		new ColorPaletteEntry(Ui.MapKeyToText("Color.FF0000"), Color.FromArgb(255,0,0)),
		new ColorPaletteEntry(Ui.MapKeyToText("Color.FF9900"), Color.FromArgb(255,153,0)),
		new ColorPaletteEntry(Ui.MapKeyToText("Color.99CC00"), Color.FromArgb(153,204,0)),
		new ColorPaletteEntry(Ui.MapKeyToText("Color.339966"), Color.FromArgb(51,153,102)),
		new ColorPaletteEntry(Ui.MapKeyToText("Color.33CCCC"), Color.FromArgb(51,204,204)),
		new ColorPaletteEntry(Ui.MapKeyToText("Color.3366FF"), Color.FromArgb(51,102,255)),
		new ColorPaletteEntry(Ui.MapKeyToText("Color.800080"), Color.FromArgb(128,0,128)),
		new ColorPaletteEntry(Ui.MapKeyToText("Color.969696"), Color.FromArgb(150,150,150)),
		new ColorPaletteEntry(Ui.MapKeyToText("Color.FF00FF"), Color.FromArgb(255,0,255)),
		new ColorPaletteEntry(Ui.MapKeyToText("Color.FFCC00"), Color.FromArgb(255,204,0)),
		new ColorPaletteEntry(Ui.MapKeyToText("Color.FFFF00"), Color.FromArgb(255,255,0)),
		new ColorPaletteEntry(Ui.MapKeyToText("Color.00FF00"), Color.FromArgb(0,255,0)),
		new ColorPaletteEntry(Ui.MapKeyToText("Color.00FFFF"), Color.FromArgb(0,255,255)),
		new ColorPaletteEntry(Ui.MapKeyToText("Color.00CCFF"), Color.FromArgb(0,204,255)),
		new ColorPaletteEntry(Ui.MapKeyToText("Color.993366"), Color.FromArgb(153,51,102)),
		new ColorPaletteEntry(Ui.MapKeyToText("Color.C0C0C0"), Color.FromArgb(192,192,192)),
		new ColorPaletteEntry(Ui.MapKeyToText("Color.FF99CC"), Color.FromArgb(255,153,204)),
		new ColorPaletteEntry(Ui.MapKeyToText("Color.FFCC99"), Color.FromArgb(255,204,153)),
		new ColorPaletteEntry(Ui.MapKeyToText("Color.FFFF99"), Color.FromArgb(255,255,153)),
		new ColorPaletteEntry(Ui.MapKeyToText("Color.CCFFCC"), Color.FromArgb(204,255,204)),
		new ColorPaletteEntry(Ui.MapKeyToText("Color.CCFFFF"), Color.FromArgb(204,255,255)),
		new ColorPaletteEntry(Ui.MapKeyToText("Color.99CCFF"), Color.FromArgb(153,204,255)),
		new ColorPaletteEntry(Ui.MapKeyToText("Color.CC99FF"), Color.FromArgb(204,153,255)),
		new ColorPaletteEntry(Ui.MapKeyToText("Color.FFFFFF"), Color.FromArgb(255,255,255))
						
						
						
						};
				}
				// Holds 40 entries in a fixed order, from black at index 0 to white at index 39.
				return _default;
			}
		}

	}
}
