using System.Drawing;
using PaintDotNet.Effects;

namespace Velnefen
{
	/// <summary>
	/// What the dialog hands the effect: whether to render (only OK sets it), the text tool, the
	/// text rectangle in image pixels, the image size it was made for, and the watermark flag.
	/// </summary>
	public class TextProConfigToken : EffectConfigToken
	{
		public bool Render;
		public TextTool textTool;
		public RectangleF TextRect;
		public int W;
		public int H;
		public bool Watermark = true;

		public TextProConfigToken(bool render, TextTool textTool, RectangleF textRect)
		{
			Render = render;
			this.textTool = textTool;
			TextRect = textRect;
		}

		protected TextProConfigToken(TextProConfigToken copyMe)
			: base(copyMe)
		{
			Render = copyMe.Render;
			textTool = copyMe.textTool;
			TextRect = copyMe.TextRect;
			W = copyMe.W;
			H = copyMe.H;
			Watermark = copyMe.Watermark;
		}

		public override object Clone()
		{
			return new TextProConfigToken(this);
		}
	}
}
