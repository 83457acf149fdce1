/*
 * Shows help text for an effect, either through Paint.NET's IndirectUI window-help properties or
 * in a modal dialog of its own. ShowMenu accepts a string or zipped bytes, decoding the bytes
 * through UnzipString. Text that starts with an http or https scheme is opened through the host
 * shell service instead of being shown. Otherwise ShowMenu builds a form with a read-only
 * RichTextBox and an OK button, whose captions come from user32 string resources with English
 * fallbacks. Links clicked in the box go through the effect stored by ShowMenu. Dispose releases
 * the two controls kept from the last ShowMenu call.
 */
using System;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows.Forms;
using PaintDotNet;
using PaintDotNet.AppModel;
using PaintDotNet.Effects;
using PaintDotNet.IndirectUI;
using PaintDotNet.PropertySystem;
using System.Drawing;
using System.IO;
using System.IO.Compression;

namespace UtensilsPDN
{
	public class HelpMenu : IDisposable
	{
		#region Show Menu
		private PropertyBasedEffect Effect;

		public static void EnableMenuIndirectUI(PropertyCollection props, string helpText)
		{
			// Null or empty text turns the help button off; any other text is published as rich
			// text.
			if ((helpText == null) || (helpText == ""))
			{
				props[ControlInfoPropertyNames.WindowHelpContentType].Value = WindowHelpContentType.None;
				return;
			}
			props[ControlInfoPropertyNames.WindowHelpContentType].Value = WindowHelpContentType.RichText;
			props[ControlInfoPropertyNames.WindowHelpContent].Value = helpText;
		}

		public static void DisableMenuIndirectUI(PropertyCollection props)
		{
			props[ControlInfoPropertyNames.WindowHelpContentType].Value = WindowHelpContentType.None;
		}

		private const int DefaultHelpMenuHeight = 430;
		#region UnzipString
		/// <summary>
		/// Only the first archive entry is read, and only when its name ends in .rtf; otherwise the
		/// result is null.
		/// </summary>
		private static string UnzipString(byte[] zippedText)
		{
			string textOut = null;
			MemoryStream archiveStream = null;
			try
			{
				archiveStream = new MemoryStream(zippedText);
				using (MemoryStream zappedRefStream = new MemoryStream())
				{
					using (ZipArchive archive = new ZipArchive(archiveStream))
					{
						// Once ZipArchive owns the stream, the local is cleared, so the finally
						// block disposes the stream only if the archive constructor threw.
						archiveStream = null;

						ZipArchiveEntry zappedRef = archive.Entries[0];
						if (zappedRef.FullName.EndsWith(".rtf", StringComparison.OrdinalIgnoreCase))
						{
							using (Stream zappedRefArchiveStream = zappedRef.Open())
							using (StreamReader readerZappedRef = new StreamReader(
								zappedRef.Open(),
								Encoding.UTF8))
							{
								textOut = readerZappedRef.ReadToEnd();
							}
						}
					}
				}
			}
			finally
			{
				if (archiveStream != null)
				{
					archiveStream.Dispose();


				}

			}
			return textOut;
		}
		#endregion

		#region windowsInterop DllImport (GetModuleHandle, LoadString)
		[DllImport("kernel32.dll", CharSet = CharSet.Unicode)]
		static extern IntPtr GetModuleHandle(string lpModuleName);

		[DllImport("user32.dll", CharSet = CharSet.Unicode)]
		static extern int LoadString(IntPtr hInstance, uint uID, StringBuilder lpBuffer, int nBufferMax);
		#endregion

		#region LinkClicked
		private void rtb_LinkClicked(object sender, LinkClickedEventArgs e)
		{

			// Uses the effect stored by ShowMenu, so this handler works only after ShowMenu has
			// run.
			Effect.Services.GetService<IShellService>().LaunchUrl(null, e.LinkText);
			btn_HelpBoxOKButton.Focus();
		}
		#endregion

		#region LoadLocalizedString

		/// <summary>
		/// Returns defaultText when the module is not already loaded in the process or has no
		/// non-empty string for ident.
		/// </summary>
		private static string LoadLocalizedString(string libraryName, uint ident, string defaultText, int formHeight = DefaultHelpMenuHeight)
		{
			if (formHeight <= 0)
				formHeight = DefaultHelpMenuHeight;
			IntPtr mod = GetModuleHandle(libraryName);
			if (mod != IntPtr.Zero)
			{
				StringBuilder buffer = new StringBuilder(1024);
				if (LoadString(mod, ident, buffer, 1024) > 0)
				{
					return buffer.ToString();
				}
			}
			return defaultText;
		}
		#endregion
		// Main Help menu display
		#region ShowMenu
		private RichTextBox rtb_HelpBox;
		private Button btn_HelpBoxOKButton;

		public void ShowMenu(PropertyBasedEffect effect, string formName, Image formIcon, object helpTextObj, int formHeight = DefaultHelpMenuHeight)
		{
			string helpText = null;
			// Only string and byte[] are converted; the exact type is compared, so subclasses do
			// not match.
			if (helpTextObj.GetType() == typeof(string))
			{
				helpText = (string)helpTextObj;
			}
			else if (helpTextObj.GetType() == typeof(byte[]))
			{
				helpText = UnzipString((byte[])helpTextObj);
			}
			if (formHeight <= 0)
				formHeight = DefaultHelpMenuHeight;
			Effect = effect;
			// ToLower makes the scheme test case-insensitive.
			if ((helpText.ToLower().StartsWith("http://")) || (helpText.ToLower().StartsWith("https://")))
			{
				Effect.Services.GetService<IShellService>().LaunchUrl(null, helpText);
				return;
			}
			using (Form outputForm = new Form())
			{
				outputForm.Text = formName + " - " + LoadLocalizedString("user32.dll", 808, "Help");
				outputForm.AutoSize = false;
				// The children are placed relative to formHeight. At 430 the button sits at y 359
				// and the text box is 348 high, and their anchors keep this layout when the dialog
				// is resized.
				outputForm.Size = new Size(580, formHeight);
				outputForm.MinimumSize = new Size(330, 282);
				outputForm.FormBorderStyle = FormBorderStyle.Sizable;
				outputForm.ShowInTaskbar = false;
				outputForm.MinimizeBox = false;
				outputForm.StartPosition = FormStartPosition.CenterParent;

				if (formIcon != null)
				{
					outputForm.Icon = System.Drawing.Icon.FromHandle(((Bitmap)formIcon).GetHicon());
				}
				else
				{
					outputForm.ShowIcon = false;
				}

				btn_HelpBoxOKButton = new Button();
				btn_HelpBoxOKButton.Text = LoadLocalizedString("user32.dll", 800, "OK");
				btn_HelpBoxOKButton.DialogResult = DialogResult.Cancel;
				btn_HelpBoxOKButton.Size = new Size(84, 24);
				btn_HelpBoxOKButton.Location = new Point(474, formHeight - 71);
				btn_HelpBoxOKButton.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
				outputForm.Controls.Add(btn_HelpBoxOKButton);

				rtb_HelpBox = new RichTextBox();
				rtb_HelpBox.Size = new Size(564, formHeight - 82);
				rtb_HelpBox.Location = new Point(0, 0);
				rtb_HelpBox.Anchor = (AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right);
				rtb_HelpBox.DetectUrls = true;
				rtb_HelpBox.WordWrap = true;
				rtb_HelpBox.ScrollBars = RichTextBoxScrollBars.ForcedVertical;
				rtb_HelpBox.BorderStyle = BorderStyle.None;
				rtb_HelpBox.Font = new Font(rtb_HelpBox.SelectionFont.Name, 10);
				rtb_HelpBox.LinkClicked += new LinkClickedEventHandler(rtb_LinkClicked);
				rtb_HelpBox.ReadOnly = false;
				// The text box is writable while the RTF is assigned and is locked again right
				// after.
				rtb_HelpBox.Rtf = helpText;
				rtb_HelpBox.ReadOnly = true;
				outputForm.Controls.Add(rtb_HelpBox);
				// ShowDialog blocks until the dialog closes, and the using block then disposes the
				// form.
				outputForm.ShowDialog();
			}
		}
		#endregion

		#region Dispose
		/// <summary>
		/// Only the managed path releases anything, and only the controls created by the most
		/// recent ShowMenu.
		/// </summary>
		protected virtual void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (rtb_HelpBox != null) rtb_HelpBox.Dispose();
				if (btn_HelpBoxOKButton != null) btn_HelpBoxOKButton.Dispose();
			}
		}
		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}
		#endregion
	}
}
#endregion
