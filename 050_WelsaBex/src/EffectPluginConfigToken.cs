using System;
using System.Drawing;
using PaintDotNet;
using PaintDotNet.Effects;

namespace WelsaBex {
	/// <summary>
	/// The settings of the intensity warp, as the dialog edits them and OnSetRenderInfo reads them.
	/// </summary>
	public class EffectPluginConfigToken : EffectConfigToken {
		public double CtrlAmnt;
		public double DtailAmnt;
		public bool FlipShade;
		// 0 the picture, 1 a radial gradient, 2-5 the textures lettuce, fire, silver and ice,
		// 6-7 the clipboard tiled or stretched, 8-9 the file texPath tiled or stretched.
		public byte SelIdx;
		public ColorBgra ColorMain;
		public ColorBgra ColorHigh;
		public ColorBgra ColorShade;
		// 0 linear intensity, 1 its square root, 2 its square.
		public int radIdx;
		public string texPath;
		public PointF Shift;
		public float ZoomAmnt;

		public EffectPluginConfigToken() : base() {
			CtrlAmnt = 1.0;
			DtailAmnt = 0.5;
			FlipShade = false;
			SelIdx = 0;
			ColorMain = ColorBgra.FromBgr(128, 128, 128);
			ColorHigh = ColorBgra.White;
			ColorShade = ColorBgra.Black;
			radIdx = 0;
			texPath = string.Empty;
			Shift = new PointF();
			ZoomAmnt = 1.0f;
		}

		protected EffectPluginConfigToken(EffectPluginConfigToken copyMe) : base(copyMe) {
			CtrlAmnt = copyMe.CtrlAmnt;
			DtailAmnt = copyMe.DtailAmnt;
			FlipShade = copyMe.FlipShade;
			SelIdx = copyMe.SelIdx;
			ColorMain = copyMe.ColorMain;
			ColorHigh = copyMe.ColorHigh;
			ColorShade = copyMe.ColorShade;
			radIdx = copyMe.radIdx;
			texPath = copyMe.texPath;
			Shift = copyMe.Shift;
			ZoomAmnt = copyMe.ZoomAmnt;
		}

		public override object Clone() {
			return new EffectPluginConfigToken(this);
		}
	}
}
