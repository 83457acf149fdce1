/*
 * Holds the persistable settings of a Paint.NET effect: two square counts and two major values per
 * axis, two mode integers and six flags. The parameterless constructor sets the defaults, and
 * Clone goes through the protected copy constructor to produce an independent instance.
 */
using System;

#region GRAPHMAKER CODE
namespace GraphMaker
{
	/// <summary>
	/// Configuration token for the graph plugin. It defines/stores
	/// all of the persistable properties for it.
	/// </summary>
	public class EffectPluginConfigToken : PaintDotNet.Effects.EffectConfigToken
	{
		public int XSquares;
		public int YSquares;
		public int XMajor;
		public int YMajor;
		public int Type;
		public int DrawMode;
		public bool Alpha;
		public bool KeepBG;
		public bool Invert;
		public bool UseBrushWidth;
		public bool UseVariation;
		public bool Linked;

		public EffectPluginConfigToken()
		{
			// Defaults are 10 squares and a major value of 5 on each axis, with both modes at 0;
			// KeepBG and Linked start true, the other flags false.
			XSquares = 10;
			YSquares = 10;
			XMajor = 5;
			YMajor = 5;
			Type = 0;
			DrawMode = 0;
			Alpha = false;
			KeepBG = true;
			Invert = false;
			UseBrushWidth = false;
			UseVariation = false;
			Linked = true;
		}

		/// <summary>
		/// Passing copyMe to base lets the base token copy its own state; any field added later
		/// must also be copied here, or clones will lose it.
		/// </summary>
		protected EffectPluginConfigToken(EffectPluginConfigToken copyMe)
			: base(copyMe)
		{
			this.XSquares = copyMe.XSquares;
			this.YSquares = copyMe.YSquares;
			this.XMajor = copyMe.XMajor;
			this.YMajor = copyMe.YMajor;
			this.Type = copyMe.Type;
			this.DrawMode = copyMe.DrawMode;
			this.Alpha = copyMe.Alpha;
			this.KeepBG = copyMe.KeepBG;
			this.Invert = copyMe.Invert;
			this.UseBrushWidth = copyMe.UseBrushWidth;
			this.UseVariation = copyMe.UseVariation;
			this.Linked = copyMe.Linked;
		}

		public override object Clone()
		{
			// Returns a new token built by the copy constructor. Every field is an int or bool, so
			// changing the clone never changes this token.
			return new GraphMaker.EffectPluginConfigToken(this);
		}

	}
}
#endregion
