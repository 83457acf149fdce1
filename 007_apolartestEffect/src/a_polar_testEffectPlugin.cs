/*
 * A Paint.NET distort effect that turns each destination pixel's polar position around the
 * selection centre into a Cartesian sample position in the source. OnCreatePropertyCollection and
 * OnCreateConfigUI define and label seven settings, and OnSetRenderInfo copies the chosen values
 * into fields before rendering. OnRender passes each rectangle in its slice to Render. Render
 * scales the angle into a source x and the distance into a source y, then folds both by reflection
 * or wrapping. quality then averages a 3x3 neighbourhood at that point. Render sets the src, width
 * and height fields that quality reads, so it must run before any quality call.
 */
using PaintDotNet;
using PaintDotNet.Effects;
using PaintDotNet.IndirectUI;
using PaintDotNet.PropertySystem;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;

namespace a_polar_testEffect
{
	[PluginSupportInfo(typeof(PluginSupportInfo), DisplayName = "a_polar_test")]
	public class a_polar_testEffectPlugin : PropertyBasedEffect
	{
		public static string StaticName
		{
			get
			{
				return "Polar Kaleidoscope";
			}
		}

		public static Image StaticIcon
		{
			get
			{
				return new Bitmap(typeof(a_polar_testEffectPlugin), "pkal.png");
			}
		}

		/// <summary>
		/// The Configurable flag makes the host show the dialog built from the property collection,
		/// and the effect is listed under the Distort submenu.
		/// </summary>
		public a_polar_testEffectPlugin()
			: base(StaticName, StaticIcon, SubmenuNames.Distort, EffectFlags.Configurable)
		{
		}
		
		public enum PropertyNames
		{
			Amount1,
			Amount2,
			Amount3,
			Amount4,
			Amount5,
			Amount6,
			Amount7
		}
		
		public enum Amount4Options
		{
			Amount4Option1,
			Amount4Option2
		}

		public enum Amount5Options
		{
			Amount5Option1,
			Amount5Option2
		}
		/// <summary>
		/// These fields hold the values last copied in by OnSetRenderInfo. Their initial values
		/// match the property defaults.
		/// </summary>
		private int		Amount1 = 6;  	// [0,50] Pieces
		private double	Amount2 = 0.00;	// [0,1] Fine tuning for pieces: Piece Fine-Tuning
		double			Amount3 = 4.00; // [1,50] Zoom (in) amount: Zoom Out
		byte			Amount4 = 0;	// {Reflect, Wrap} Mirror/wrap along X axis for every piece: Piece Reflect
		byte			Amount5 = 0;	// {Reflect, Wrap} Mirror/wrap along Y for increasing levels of zoom-in: Zoom Reflect
		bool			Amount6 = false;// Full transform checkbox: Full Transform
		int				Amount7 = 2;	// [1,5] Quality

		protected override PropertyCollection OnCreatePropertyCollection()
		{
			List<Property> props = new List<Property>();

			props.Add(new Int32Property(PropertyNames.Amount1, 6, 0, 50));
			props.Add(new DoubleProperty(PropertyNames.Amount2, 0.00, 0.00, 1.00));
			props.Add(new DoubleProperty(PropertyNames.Amount3, 4.00, 1.00, 50.00));
			// The choice list is built from the enum. Its first member becomes 0 in Amount4, which
			// Render treats as reflect; any other value means wrap.
			props.Add(StaticListChoiceProperty.CreateForEnum<Amount4Options>(PropertyNames.Amount4, Amount4Options.Amount4Option1, false));
			props.Add(StaticListChoiceProperty.CreateForEnum<Amount5Options>(PropertyNames.Amount5, Amount5Options.Amount5Option1, false));
			props.Add(new BooleanProperty(PropertyNames.Amount6, false));
			props.Add(new Int32Property(PropertyNames.Amount7, 2, 1, 5));
			
			return new PropertyCollection(props);
		}

		protected override ControlInfo OnCreateConfigUI(PropertyCollection props)
		{
			ControlInfo configUI = CreateDefaultConfigUI(props);
			
			configUI.SetPropertyControlValue(PropertyNames.Amount1, ControlInfoPropertyNames.DisplayName, "Pieces");
			
			configUI.SetPropertyControlValue(PropertyNames.Amount2, ControlInfoPropertyNames.DisplayName, "Piece Fine-Tuning");
			configUI.SetPropertyControlValue(PropertyNames.Amount2, ControlInfoPropertyNames.SliderLargeChange, 0.25);
			configUI.SetPropertyControlValue(PropertyNames.Amount2, ControlInfoPropertyNames.SliderSmallChange, 0.05);
			configUI.SetPropertyControlValue(PropertyNames.Amount2, ControlInfoPropertyNames.UpDownIncrement,  0.01);
			
			configUI.SetPropertyControlValue(PropertyNames.Amount3, ControlInfoPropertyNames.DisplayName, "Zoom Out");
			configUI.SetPropertyControlValue(PropertyNames.Amount3, ControlInfoPropertyNames.SliderLargeChange, 0.25);
			configUI.SetPropertyControlValue(PropertyNames.Amount3, ControlInfoPropertyNames.SliderSmallChange, 0.05);
			configUI.SetPropertyControlValue(PropertyNames.Amount3, ControlInfoPropertyNames.UpDownIncrement,  0.01);
			
			configUI.SetPropertyControlValue(PropertyNames.Amount4, ControlInfoPropertyNames.DisplayName, "Piece Reflect");
			PropertyControlInfo Amount4Control = configUI.FindControlForPropertyName(PropertyNames.Amount4);
			Amount4Control.SetValueDisplayName(Amount4Options.Amount4Option1, "Reflect");
			Amount4Control.SetValueDisplayName(Amount4Options.Amount4Option2, "Wrap");
			
			configUI.SetPropertyControlValue(PropertyNames.Amount5, ControlInfoPropertyNames.DisplayName, "Zoom Reflect");
			PropertyControlInfo Amount5Control = configUI.FindControlForPropertyName(PropertyNames.Amount5);
			Amount5Control.SetValueDisplayName(Amount5Options.Amount5Option1, "Reflect");
			Amount5Control.SetValueDisplayName(Amount5Options.Amount5Option2, "Wrap");
			
			// The display name is left blank and the Description supplies the text for the
			// checkbox.
			configUI.SetPropertyControlValue(PropertyNames.Amount6, ControlInfoPropertyNames.DisplayName, string.Empty);
			configUI.SetPropertyControlValue(PropertyNames.Amount6, ControlInfoPropertyNames.Description, "Full Transform");
			
			configUI.SetPropertyControlValue(PropertyNames.Amount7, ControlInfoPropertyNames.DisplayName, "Quality");

			return configUI;
		}

		//The Token is the effect's config data wrapper, containing all property values. 
		protected override void OnSetRenderInfo(PropertyBasedEffectConfigToken newToken, RenderArgs dstArgs, RenderArgs srcArgs)
		{
			Amount1 = ((Int32Property)newToken.GetProperty(PropertyNames.Amount1)).Value;
			Amount2 = ((DoubleProperty)newToken.GetProperty(PropertyNames.Amount2)).Value;
			Amount3 = ((DoubleProperty)newToken.GetProperty(PropertyNames.Amount3)).Value;
			// The choice Value is the boxed enum, so it is unboxed to int before narrowing to
			// byte. For example, Amount4Option2 becomes 1.
			Amount4 = (byte)(int)((StaticListChoiceProperty)newToken.GetProperty(PropertyNames.Amount4)).Value;
			Amount5 = (byte)(int)((StaticListChoiceProperty)newToken.GetProperty(PropertyNames.Amount5)).Value;
			Amount6 = ((BooleanProperty)newToken.GetProperty(PropertyNames.Amount6)).Value;
			Amount7 = ((Int32Property)newToken.GetProperty(PropertyNames.Amount7)).Value;
			base.OnSetRenderInfo(newToken, dstArgs, srcArgs);
		}

		protected override void OnCustomizeConfigUIWindowProperties(PropertyCollection props)
		{
			// Change the effect's window title
			props[ControlInfoPropertyNames.WindowTitle].Value = StaticName;
			
			base.OnCustomizeConfigUIWindowProperties(props);
		}
		protected override void OnRender(Rectangle[] rois, int startIndex, int length)
		{
			// An empty slice has nothing to render.
			if (length == 0)
			{
				return;
			}

			// Only the slice of rois from startIndex to startIndex+length-1 is handled in this
			// call.
			for (int i = startIndex; i < startIndex + length; ++i)
			{
				Render(DstArgs.Surface, SrcArgs.Surface, rois[i]);
			}
		}
		
		/// <summary>
		/// Render sets these fields, and quality reads them to sample the source and clamp
		/// neighbour coordinates.
		/// </summary>
		private Surface src;
		int width, height;
		
		void Render(Surface dst, Surface src, Rectangle rect)
		{
			this.src = src;
			// w and h are the centre of the selection's bounding box. For example, Left 10 and
			// Right 110 give w = 100/2 + 10 = 60.
			Rectangle selection = base.EnvironmentParameters.GetSelection(src.Bounds).GetBoundsInt();
			int w = (selection.Right - selection.Left)/2 + selection.Left,
				h = (selection.Bottom - selection.Top)/2 + selection.Top;
			int xf = 0, yf = 0;
			double xtune = Amount1 + Amount2,
				   ztune = Amount3;
			byte xmode = Amount4,
				 ymode = Amount5;
			bool full = Amount6;
			int qual = Amount7;
			// The sampled area spans twice the centre coordinate from the origin, capped at the
			// surface size. With w = 60, len is 120, and both wrap and reflect use 119.
			int xdif = 0, ydif = 0,
				len = Math.Min(w*2, src.Width), len2 = Math.Min(h*2, src.Height);
			// The last valid sample index on each axis. quality uses these to clamp neighbours,
			// and the folding below uses len-1 and len2-1.
			width = len - 1;
			height = len2 - 1;
				
			double dist = 0, angle = 0;
			
			for (int y = rect.Top; y < rect.Bottom; y++)
			{
				for (int x = rect.Left; x < rect.Right; x++)
				{
					xdif = x-w;
					ydif = y-h;
					dist = Math.Sqrt(Math.Pow(xdif, 2) + Math.Pow(ydif, 2)); //Pythagorean Theorem
					double asin, acos;
					// asin lies in [-90,90] and acos in [0,180]. Taking |asin| and flipping it
					// when acos < 90 gives 0 directly left of the centre, 90 straight up or down,
					// and 180 directly right.
					asin = Math.Asin(ydif/dist) * 180 / Math.PI;
					acos = Math.Acos(xdif/dist) * 180 / Math.PI;
					angle = Math.Abs(asin);
					if (acos < 90) {
						angle = 180 - angle;
					}
					// Without the full transform, points above and below the centre get the same
					// angle, so the image is mirrored top to bottom. With it, the angle for points
					// above is negated and then shifted into 180 to 360.
					if (full && asin < 0)
						angle = -angle;
					if (angle < 0) angle += 360; // Fixes angle to make it give a number between 0-360;
					double xangle;
					// The angle becomes a fraction of the sample width, and the piece count
					// multiplies it. With len 120, angle 90 and xtune 6, this gives 120*90/360 =
					// 30, and xf = 180.
					xangle = len * angle;
					xangle /= 360;
					xf = (int)(xangle*xtune); // Finds the new modded X in the piece
					// Distance from the centre, scaled by the zoom value, becomes the source row.
					yf = (int)(dist*ztune);
					// Reflection folds xf back and forth within 0..len-1, while wrapping repeats
					// it. With len-1 = 119 and xf = 180, mirror gives 58 and the modulo gives 61.
					if (xmode == 0)
						xf = mirror(xf, len-1);
					else
						xf %= len-1;
					if (ymode == 0)
					   yf = mirror(yf, len2-1);
					else
						yf %= len2-1;
					// C# % keeps the sign of a negative operand, so negative indexes are clamped
					// to 0 here.
					if (xf < 0) xf = 0;
					if (yf < 0) yf = 0;
					
					dst[x, y] = quality(xf, yf, qual);
				} 
			}
		}
		
		/// <summary>
		/// Averages R, G and B over the pixel and its eight neighbours at an offset of qual-1, and
		/// keeps the centre pixel's alpha. With qual 1 the offset is 0, all nine samples are the
		/// same pixel, and the colour is returned unchanged. With qual 5 the samples lie 4 pixels
		/// away, clamped to 0 and to width or height.
		/// </summary>
		private ColorBgra quality(int x, int y, int qual)
		{
			qual--;
			if (qual < 0) qual = 0;
			ColorBgra col = src[x,y],
			          up = src[x, Math.Min(y+qual, height)],
			          down = src[x, Math.Max(y-qual, 0)],
			          left = src[Math.Max(x-qual, 0), y],
			          right = src[Math.Min(x+qual, width), y],
			          upleft = src[Math.Max(x-qual, 0), Math.Min(y+qual, height)],
			          upright = src[Math.Min(x+qual, width), Math.Min(y+qual,height)],
			          downleft = src[Math.Max(x-qual, 0), Math.Max(y-qual, 0)],
			          downright = src[Math.Min(x+qual, width), Math.Max(y-qual,0)];
			// The sum of nine bytes is at most 2295. Dividing it by 9 always fits back in a byte.
			col.R = (byte)((col.R + up.R + down.R + left.R + right.R + upleft.R + upright.R + downleft.R + downright.R)/9);
			col.G = (byte)((col.G + up.G + down.G + left.G + right.G + upleft.G + upright.G + downleft.G + downright.G)/9);
			col.B = (byte)((col.B + up.B + down.B + left.B + right.B + upleft.B + upright.B + downleft.B + downright.B)/9);
			return col;
		}

		/// <summary>
		/// Folds num into 0..amt as a triangle wave with period 2*amt. For num 180 and amt 119, 180
		/// % 238 is 180, which is above 119, so the result is 238 - 180 = 58. amt must be positive,
		/// because zero makes the modulo divide by zero.
		/// </summary>
		private int mirror(int num, int amt)
		{
			int amount = amt*2;
			num %= amount;
			if (num > amt) num = amount - num;
			return num;
		}
	}
}
