/*
 * Adds a configurable effect to the Paint.NET Render submenu, whose settings come from
 * EffectPluginConfigDialog as an EffectPluginConfigToken. All output is produced in
 * OnSetRenderInfo: when the token's Save flag is set, the destination surface is cleared and a
 * bitmap read from a fixed file in the temp directory is drawn onto it. Render does nothing, so a
 * false Save flag leaves the destination unchanged.
 */
using System.Drawing;
using System.Windows.Forms;

using System.IO;
using PaintDotNet;
using PaintDotNet.Effects;

namespace LorveTec
{
	[PluginSupportInfo(typeof(PluginSupportInfo), DisplayName = "SplineMaster")]
	public class EffectPlugin : Effect
	{
		bool dosave;
		#region "Construction"

		// Change the effect menu to which this effect adds an item
		public static string StaticSubMenuName {
			get { return SubmenuNames.Render; }
		}

		// Change the name which is displayed in the Effects menu
		public static string StaticName {
			get { return "SplineMaster"; }
		}

		public static Bitmap StaticImage {
			get { return Properties.Resources.Icon; }
		}

		public EffectPlugin() : base(StaticName, StaticImage, StaticSubMenuName, EffectFlags.Configurable)
		{
		}
		#endregion

		public override EffectConfigDialog CreateConfigDialog()
		{
			return new EffectPluginConfigDialog();
		}

		#region "Methods"

		protected override void OnSetRenderInfo(EffectConfigToken parameters, RenderArgs dstArgs, RenderArgs srcArgs)
		{
			EffectPluginConfigToken token = (EffectPluginConfigToken)parameters;
			dosave = token.Save;
			base.OnSetRenderInfo(parameters, dstArgs, srcArgs);
			if (dosave) {
				//First load the (temporary) bitmap
				Bitmap srcb = new Bitmap(Path.GetTempPath() + "VALBEVIA.bmp");
				RenderArgs a = new RenderArgs(dstArgs.Surface);
				Graphics g = a.Graphics;
				// Clearing first makes pixels the bitmap does not cover transparent instead of
				// keeping earlier content.
				g.Clear(Color.Transparent);
				g.DrawImage(srcb, 0, 0);
				g.Dispose();
				srcb.Dispose();
			}
		}

		/// <summary>
		/// Left empty on purpose: the whole surface is already written in OnSetRenderInfo.
		/// </summary>
		public override void Render(EffectConfigToken parameters, RenderArgs dstArgs, RenderArgs srcArgs, Rectangle[] rois, int startIndex, int length)
		{
		}

		protected override void OnDispose(bool disposing)
		{
		}
		#endregion

	}
}
