/*
 * Contour-drawing Paint.NET effect in the Stylize submenu. OnSetRenderInfo copies the two slider
 * values into fields before rendering, and OnRender then calls Render for each rectangle in the
 * batch. Render first writes a Gaussian blur of the source into the destination. It then compares
 * each source pixel with its blurred copy and turns the difference into a gray level. Pixels whose
 * brightness reaches the threshold take the secondary color and the rest take the primary color,
 * so the result uses only those two colors.
 */
using System.Collections.Generic;
using System.Drawing;
using PaintDotNet;
using PaintDotNet.Effects;
using PaintDotNet.IndirectUI;
using PaintDotNet.PropertySystem;

namespace dorneRen
{
    [PluginSupportInfo(typeof(dorneRen.PluginSupportInfo), DisplayName="obdevel")]
    public class dorneRenPlugin : PropertyBasedEffect
    {
        public static string StaticName
        {
            get
            {
                return "Контуры (PrivaVex)";
            }
        }

        public static Image StaticIcon
        {
            get
            {
                return new Bitmap(typeof(dorneRen.dorneRenPlugin), "privavex_countors.png");
            }
        }

        public enum PropertyNames
        {
            Amount1,
            Amount2
        }
		
		/// <summary>
		/// The three pixel operations are created once and reused for every pixel of every
		/// rectangle.
		/// </summary>
		private UserBlendOp  differenceOp = new PaintDotNet.UserBlendOps.DifferenceBlendOp();
		private UserBlendOp darkenOp = new PaintDotNet.UserBlendOps.DarkenBlendOp();
		private UnaryPixelOps.Invert invertOp = new PaintDotNet.UnaryPixelOps.Invert();
		/// <summary>
		/// Blur radius passed to the Gaussian blur; the initial value matches the property default.
		/// </summary>
		private int Amount1 = 10;
		/// <summary>
		/// Brightness threshold compared with the HSV Value of each gray result; the initial value
		/// matches the property default.
		/// </summary>
		private int Amount2 = 90;
		
		#region needed overrides
        public dorneRenPlugin()
            : base(StaticName, StaticIcon, SubmenuNames.Stylize, EffectFlags.Configurable)
        {
        }
        #endregion

        // this is called to set up the default values for controls in the dialog
        protected override PropertyCollection OnCreatePropertyCollection()
        {
            List<Property> props = new List<Property>();

            // Both sliders are integers from 0 to 100, defaulting to 10 and 90 to match the field
            // initializers.
            props.Add(new Int32Property(PropertyNames.Amount1, 10, 0, 100));
            props.Add(new Int32Property(PropertyNames.Amount2, 90, 0, 100));

            return new PropertyCollection(props);
        }        
       
        // this is called to set up the UI layout, once the UI object has been instantiated
        // APIv2
        protected override ControlInfo OnCreateConfigUI(PropertyCollection props)
        {
            ControlInfo configUI = CreateDefaultConfigUI(props);
 
            configUI.SetPropertyControlValue(PropertyNames.Amount1, ControlInfoPropertyNames.DisplayName, "Контуры");
            configUI.SetPropertyControlValue(PropertyNames.Amount2, ControlInfoPropertyNames.DisplayName, "Контрастность");

            return configUI;
        }

        // this is called when the effect is first rendered, and after any parameter change
        protected override void OnSetRenderInfo(PropertyBasedEffectConfigToken newToken, RenderArgs dstArgs, RenderArgs srcArgs)
        {
            // Render reads the fields, not the token, so both values are copied here before any
            // rendering uses them.
            Amount1 = ((Int32Property)newToken.GetProperty(PropertyNames.Amount1)).Value;
            Amount2 = ((Int32Property)newToken.GetProperty(PropertyNames.Amount2)).Value;

            base.OnSetRenderInfo(newToken, dstArgs, srcArgs);
        }
		
		// this is called to customize the appearance of the parameters window
		protected override void OnCustomizeConfigUIWindowProperties(PropertyCollection props)
		{
			// Add help text to effect UI
			props[ControlInfoPropertyNames.WindowHelpContent].Value = "Контуры - www.contours.example";

			// Be sure to call base class after specifying the help text.
			base.OnCustomizeConfigUIWindowProperties(props);
		}
		
        // this is the main rendering loop
		protected override void OnRender(Rectangle[] rois, int startIndex, int length)
		{
			// An empty batch does no work; otherwise the loop covers rois[startIndex] up to
			// rois[startIndex + length - 1].
			if (length == 0) return;
			for (int i = startIndex; i < startIndex + length; ++i)
			{
				Render(DstArgs.Surface, SrcArgs.Surface, rois[i]);
			}			
		}
		
		// and the actual rendering
		private void Render(Surface dst, Surface src, Rectangle rect)
		{
			// get the primary and secondary colors
			ColorBgra PrimaryColor = EnvironmentParameters.PrimaryColor;
			ColorBgra SecondaryColor =  EnvironmentParameters.SecondaryColor;

			// initialization of Gaussian Blur
			GaussianBlurEffect blur = new GaussianBlurEffect();
			
			// A fresh blur effect and token are set up for every rectangle, with its radius taken
			// from Amount1.
			PropertyCollection blurProperties	= blur.CreatePropertyCollection();
			
			PropertyBasedEffectConfigToken blurToken = new PropertyBasedEffectConfigToken(blurProperties);
			
			blurToken.SetPropertyValue(GaussianBlurEffect.PropertyNames.Radius, Amount1);
			
			// The blur reads src and writes into dst, so dst holds blurred pixels until the loop
			// below overwrites them.
			blur.SetRenderInfo(blurToken, new RenderArgs(dst), new RenderArgs(src));		

			// rendering
			blur.Render(new Rectangle[] {rect}, 0, 1);

			for (int _y = rect.Top; _y < rect.Bottom; _y++)
			{
				for (int _x = rect.Left; _x < rect.Right; _x++)
				{
					ColorBgra srcPixel = src[_x, _y];
					// This is the blurred pixel, not the final output.
					ColorBgra dstPixel = dst[_x, _y];
					ColorBgra compPixel;
					byte bg;

					// Darken keeps the per-channel minimum, and the difference with the source
					// leaves only how much darker the blur is. For example, source 200 and blur
					// 150 give 150, then 50, then 205 after inversion. Source 100 and blur 150
					// give 100, then 0, then 255.
					compPixel = darkenOp.Apply(srcPixel, dstPixel);
					compPixel = differenceOp.Apply(compPixel, srcPixel);
					compPixel = invertOp.Apply(compPixel);
					
					// The integer average truncates, so 205, 205 and 205 give 205.
					bg = (byte)((compPixel.R + compPixel.G + compPixel.B) / 3);

					compPixel.R = bg;
					compPixel.G = bg;
					compPixel.B = bg;
					
					Color color = compPixel.ToColor();
					HsvColor hsvcolor = HsvColor.FromColor(color);

					// A gray of 255 gives Value 100, while 205 gives about 80.
					int val = hsvcolor.Value;

					// At the default of 90, flat areas at 255 become the secondary color and edges
					// near 205 become the primary color.
					if (val >= Amount2)
					{
						// Alpha is copied as well, so the source pixel's transparency is replaced.
						compPixel.R = SecondaryColor.R;
						compPixel.G = SecondaryColor.G;
						compPixel.B = SecondaryColor.B;
						compPixel.A = SecondaryColor.A;
					}
					else
					{
						compPixel.R = PrimaryColor.R;
						compPixel.G = PrimaryColor.G;
						compPixel.B = PrimaryColor.B;
						compPixel.A = PrimaryColor.A;
					}
					
					dst[_x, _y] = compPixel;
				}
			}
		}		
    }
}
