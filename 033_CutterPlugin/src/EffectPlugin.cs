using Microsoft.Win32;
using PaintDotNet;
using PaintDotNet.Effects;
using System;
using System.Drawing;
using System.Windows.Forms;

namespace CutterPlugin
{
	/// <summary>
	/// Plugin register.
	/// </summary>
	public class EffectPlugin : Effect
	{
		private string _language;

		/// <summary>
		/// Locale name.
		/// </summary>
		public static new string StaticName
		{
			get
			{
				// The editor's UI language is read from the current user's registry; a missing key
				// or value falls back to "en-US".
				RegistryKey r = Registry.CurrentUser.OpenSubKey(@"Software\paint.net");
				string current = r != null && r.GetValue("UI/Language") != null ? r.GetValue("UI/Language").ToString() : "en-US";
				// Only "ru" gets a translated name; "nl" and every other language get the English
				// text.
				switch(current)
				{
					case "ru":
						return "Резак";
					case "nl":
						return "Cutter";
					default:
						return "Cutter";
				}
			}
		}

        /// <summary>
        /// Item icon.
        /// </summary>
        public static Bitmap StaticImage
		{
			get
			{
				return Properties.Resources.IconCutter;
			}
		}

		/// <summary>
		/// Name of the submenu item.
		/// </summary>
		public static new string StaticSubMenuName
		{
			get
			{
				RegistryKey r = Registry.CurrentUser.OpenSubKey(@"Software\paint.net");
				string current = r != null && r.GetValue("UI/Language") != null ? r.GetValue("UI/Language").ToString() : "en-US";
				switch(current)
				{
					case "ru":
						return "Инструменты";
					case "nl":
						return "Tools";
					default:
						return "Tools";
				}
			}
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="EffectPlugin" />.
		/// </summary>
		public EffectPlugin()
			: base(StaticName, StaticImage, StaticSubMenuName, EffectFlags.Configurable)
		{
			RegistryKey r = Registry.CurrentUser.OpenSubKey(@"Software\paint.net");
			// The language is read once per instance and passed to every config dialog it creates.
			_language = r != null && r.GetValue("UI/Language") != null ? r.GetValue("UI/Language").ToString() : "en-US";
		}

		/// <summary>
		/// Creates config dialog of the plugin.
		/// </summary>
		/// <returns><see cref="EffectPluginConfigDialog"/></returns>
		public override EffectConfigDialog CreateConfigDialog()
		{
			return new EffectPluginConfigDialog(_language);
		}

		/// <summary>
		/// Main plugin acion.
		/// Used only for preview of the effect.
		/// </summary>
		/// <param name="parameters">Holds our parameters.</param>
		/// <param name="dstArgs">Destination buffer.</param>
		/// <param name="srcArgs">Sourse buffer.</param>
		/// <param name="rois">Array of rectangle we are to manipulate.</param>
		/// <param name="startIndex">Index referencing region of interest that should be the first one rendered.</param>
		/// <param name="length">The number of rectangles to render.</param>
		public override void Render(EffectConfigToken parameters, RenderArgs dstArgs, RenderArgs srcArgs, Rectangle[] rois, int startIndex, int length)
		{
		}
	}
}
