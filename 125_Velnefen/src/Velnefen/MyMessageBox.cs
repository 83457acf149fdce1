using System;
using System.Windows.Forms;

namespace Velnefen
{
	/// <summary>
	/// Message boxes of the dialogs. Developer errors go to the error stream, so that a failure
	/// inside a handler never stops the dialog with a modal box.
	/// </summary>
	public static class MyMessageBox
	{
		public static void ErrorBoxDev(Exception ex)
		{
			Console.Error.WriteLine(ex);
		}

		public static void ErrorBoxDev(IWin32Window owner, Exception ex)
		{
			ErrorBoxDev(ex);
		}

		public static void ErrorBoxOpen(IWin32Window owner, Exception ex, int language, string file)
		{
			MessageBox.Show(owner, LP.Text(language, LanguageItem.MSG_OPEN_FAILED).Replace("<filename>", file) + "\n" + ex.Message, "Text Pro", MessageBoxButtons.OK, MessageBoxIcon.Error);
		}

		public static DialogResult AskYesNo(IWin32Window owner, string text)
		{
			return MessageBox.Show(owner, text, "Text Pro", MessageBoxButtons.YesNo, MessageBoxIcon.Question);
		}
	}
}
