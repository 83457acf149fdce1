/*
 * Carries the dialog settings to the effect: a save flag, handle visibility, line width,
 * antialiasing, tension, opacity, cap and line-style codes stored as plain ints, and four colors.
 * Clone goes through the protected copy constructor, which copies each property. A new setting
 * must therefore be added to both constructors, or cloned tokens will lose it.
 */
using System.Drawing;

using PaintDotNet.Effects;

namespace LorveTec
{
	public class EffectPluginConfigToken : EffectConfigToken
	{

		#region "Constructor"

		/// <summary>
		/// Arguments are positional, and several have the same type, so callers must keep this
		/// exact order.
		/// </summary>
		public EffectPluginConfigToken(bool save, bool showhandles, int linewidth, bool antialias, int tension, int opaque, int scap, int lstyle, int ecap, Color colorpan, Color selectpan, Color nodepan, Color fillpan) : base()
		{
			Save = save;
			ShowHandles = showhandles;
			lineWidth = linewidth;
			AntiAliasBox = antialias;
			Tension = tension;
			Opaque = opaque;
			SCap = scap;
			LStyle = lstyle;
			ECap = ecap;
			ColorPanel = colorpan;
			SelectPanel = selectpan;
			NodePanel = nodepan;
			fillPanel = fillpan;
		}

		/// <summary>
		/// Every property is a bool, an int or a Color value, so this copy shares no state with
		/// copyMe.
		/// </summary>
		protected EffectPluginConfigToken(EffectPluginConfigToken copyMe) : base(copyMe)
		{
			this.Save = copyMe.Save;
			this.ShowHandles = copyMe.ShowHandles;
			this.lineWidth = copyMe.lineWidth;
			this.AntiAliasBox = copyMe.AntiAliasBox;
			this.Tension = copyMe.Tension;
			this.Opaque = copyMe.Opaque;
			this.SCap = copyMe.SCap;
			this.LStyle = copyMe.LStyle;
			this.ECap = copyMe.ECap;
			this.ColorPanel = copyMe.ColorPanel;
			this.SelectPanel = copyMe.SelectPanel;
			this.NodePanel = copyMe.NodePanel;
			this.fillPanel = copyMe.fillPanel;
		}
		#endregion

		public override object Clone()
		{
			return new EffectPluginConfigToken(this);
		}

		#region "Properties"

		/// <summary>
		/// Read by EffectPlugin.OnSetRenderInfo to decide whether the temp bitmap is drawn onto the
		/// destination.
		/// </summary>
		public bool Save { get; set; }

		public bool ShowHandles { get; set; }

		public int lineWidth { get; set; }

		public bool AntiAliasBox { get; set; }

		public int Tension { get; set; }

		public int Opaque { get; set; }

		public int SCap { get; set; }

		public int LStyle { get; set; }

		public int ECap { get; set; }

		public Color ColorPanel { get; set; }
		public Color SelectPanel { get; set; }
		public Color NodePanel { get; set; }
		public Color fillPanel { get; set; }
		#endregion
	}
}
