/*
 * Defines a Paint.NET effect plugin with two integer settings, a blur radius and a saturation
 * offset, plus the metadata class named by its attribute. The host builds the property collection
 * and dialog, then calls OnSetRenderInfo, which copies the chosen values into fields, and then
 * calls OnRender for batches of rectangles. Each rectangle is run through the built-in sharpen and
 * Gaussian blur effects, which write into the destination surface. A per-pixel pass then mixes
 * that blurred result with the inverted source, overlays the mix with itself and with the source,
 * and adjusts saturation.
 */
using System;
using System.Collections.Generic;
using PaintDotNet.Effects;
using System.Reflection;
using PaintDotNet;
using System.Drawing;
using PaintDotNet.PropertySystem;
using PaintDotNet.IndirectUI;
using PaintDotNet.Effects;


namespace DraganEffectEffect
{
    /// <summary>
    /// Supplies the plugin metadata that the host reads through the PluginSupportInfo attribute on
    /// the effect class.
    /// </summary>
    public class PluginSupportInfo : IPluginSupportInfo
    {
        public string Author
        {
            get
            {
                return "Sample Author";
            }
        }
        public string Copyright
        {
            get
            {
                return ((AssemblyCopyrightAttribute)GetType().Assembly.GetCustomAttributes(typeof(AssemblyCopyrightAttribute),false)[0]).Copyright;
            }
        }
        public string DisplayName
        {
            get
            {
                return ((AssemblyProductAttribute)GetType().Assembly.GetCustomAttributes(typeof(AssemblyProductAttribute), false)[0]).Product;
            }
        }
        public Version Version
        {
            get
            {
                return GetType().Assembly.GetName().Version;
            }
        }
        public Uri WebsiteUri
        {
            get
            {
                return new Uri("http://www.getpaint.net/redirect/plugins.html");
            }
        }
    }
    [PluginSupportInfo(typeof(PluginSupportInfo), DisplayName="Эффект Драгана")]
    public class DraganEffectEffectPlugin : PropertyBasedEffect
    {
        public static string StaticName
        {
            get
            {
                return "Эффект Драгана";
            }
        }

        public static Image StaticIcon
        {
            get
            {
                // Loads the embedded resource resolved against this type's namespace, creating a
                // new Bitmap on every call.
                return new Bitmap(typeof(DraganEffectEffectPlugin), "draganeffect.png");
            }
        }
        public enum PropertyNames
        {
            Amount1,
            Amount2,
        }
        public DraganEffectEffectPlugin()
            : base(DraganEffectEffectPlugin.StaticName, DraganEffectEffectPlugin.StaticIcon, SubmenuNames.Artistic, EffectFlags.Configurable)
        {
        }

        protected override PaintDotNet.PropertySystem.PropertyCollection OnCreatePropertyCollection()
        {
            List<Property> props = new List<Property>();

            // Blur radius passed to the Gaussian blur: default 5, range 1 to 100.
            props.Add(new Int32Property(PropertyNames.Amount1, 5, 1, 100));
            // Saturation offset: default 0, range -20 to 20, which Render maps to a saturation of
            // 60 to 140.
            props.Add(new Int32Property(PropertyNames.Amount2, 0, -20, 20));

            return new PropertyCollection(props);
        }

        protected override ControlInfo OnCreateConfigUI(PropertyCollection props)
        {
            ControlInfo configUI = PropertyBasedEffect.CreateDefaultConfigUI(props);

            configUI.SetPropertyControlValue(PropertyNames.Amount1, ControlInfoPropertyNames.DisplayName,"Резкость");
            configUI.SetPropertyControlValue(PropertyNames.Amount1, ControlInfoPropertyNames.SliderColors, new ColorBgra[]
			{ 
				ColorBgra.White,
				ColorBgra.LightGray,
				ColorBgra.LightSlateGray
			});
            configUI.SetPropertyControlValue(PropertyNames.Amount2, ControlInfoPropertyNames.DisplayName,"Оттенок");
            configUI.SetPropertyControlValue(PropertyNames.Amount2, ControlInfoPropertyNames.SliderColors, new ColorBgra[]
			{ 
				ColorBgra.LightGray,
                ColorBgra.FromBgr(255, 201, 127),
                ColorBgra.FromBgr(0, 127, 255)
			});

            return configUI;
        }

        /// <summary>
        /// Render reads only the fields set here, so the host must call this before OnRender for
        /// each new token.
        /// </summary>
        protected override void OnSetRenderInfo(PropertyBasedEffectConfigToken newToken, RenderArgs dstArgs, RenderArgs srcArgs)
        {
            this.Amount1 = newToken.GetProperty<Int32Property>(PropertyNames.Amount1).Value;
            this.Amount2 = newToken.GetProperty<Int32Property>(PropertyNames.Amount2).Value;
            base.OnSetRenderInfo(newToken, dstArgs, srcArgs);
        }
        protected override void OnCustomizeConfigUIWindowProperties(PropertyCollection props)
        {
            props[ControlInfoPropertyNames.WindowTitle].Value = "Эффект Драгана v1.0    Sample Author 2016";
            base.OnCustomizeConfigUIWindowProperties(props);
        }

        private int Amount1 = 5;
        private int Amount2;

        private PaintDotNet.UnaryPixelOps.Invert invertOp = new PaintDotNet.UnaryPixelOps.Invert();
        private PaintDotNet.UnaryPixelOps.Desaturate desaturateOp = new PaintDotNet.UnaryPixelOps.Desaturate();
        private PaintDotNet.UnaryPixelOps.HueSaturationLightness saturationOp;
        private PaintDotNet.UserBlendOps.NormalBlendOp normalOp = new PaintDotNet.UserBlendOps.NormalBlendOp();
        private PaintDotNet.UserBlendOps.OverlayBlendOp overlayOp = new PaintDotNet.UserBlendOps.OverlayBlendOp();
        /// <summary>
        /// Renders rois[startIndex] through rois[startIndex + length - 1], one rectangle at a time.
        /// </summary>
        protected override void OnRender(Rectangle[] rois, int startIndex, int length)
        {
            if (length == 0) return;
            for (int i = startIndex; i < startIndex + length; ++i)
            {
                Render(DstArgs.Surface, SrcArgs.Surface, rois[i]);
            }
        }

        private void Render(Surface dst, Surface src, Rectangle rect)
        {
            // Each call creates and configures fresh effect instances, so nothing is shared
            // between rectangles.
            PaintDotNet.Effects.SharpenEffect sharpenEfect = new PaintDotNet.Effects.SharpenEffect();
            PaintDotNet.PropertySystem.PropertyCollection sharpenProperties = sharpenEfect.CreatePropertyCollection();
            PaintDotNet.Effects.PropertyBasedEffectConfigToken paramsToken = new PaintDotNet.Effects.PropertyBasedEffectConfigToken(sharpenProperties);
            paramsToken.SetPropertyValue(SharpenEffect.PropertyNames.Amount, 20);
            sharpenEfect.SetRenderInfo(paramsToken, new RenderArgs(dst), new RenderArgs(src));
            sharpenEfect.Render(new Rectangle[] { rect }, 0, 1);

            PaintDotNet.Effects.GaussianBlurEffect blurEffect = new PaintDotNet.Effects.GaussianBlurEffect();
            PaintDotNet.PropertySystem.PropertyCollection effectProperties = blurEffect.CreatePropertyCollection();
            PaintDotNet.Effects.PropertyBasedEffectConfigToken effectToken = new PaintDotNet.Effects.PropertyBasedEffectConfigToken(effectProperties);
            effectToken.SetPropertyValue(GaussianBlurEffect.PropertyNames.Radius, Amount1);
            // The blur reads from src and writes into dst, so dst now holds the blurred rectangle
            // that the loop below reads.
            blurEffect.SetRenderInfo(effectToken, new RenderArgs(dst), new RenderArgs(src));
            blurEffect.Render(new Rectangle[] { rect }, 0, 1);
            for (int y = rect.Top; y < rect.Bottom; ++y)
			{
				for (int x = rect.Left; x < rect.Right; ++x)
				{ 
                    ColorBgra Pixel = src[x, y];
                    Pixel = invertOp.Apply(Pixel);
                    ColorBgra tempPixel = dst[x, y];
                    // Halves the blurred pixel's alpha, for example 255 becomes 127, so the normal
                    // blend lays the blur over the inverted source at about half strength.
                    tempPixel.A = Int32Util.ClampToByte(tempPixel.A / 2);

                    Pixel = normalOp.Apply(Pixel, tempPixel);
                    // Inverting again after the blend returns the colors to their non-inverted
                    // range.
                    Pixel = invertOp.Apply(Pixel);
                    tempPixel = Pixel;
                    ColorBgra tempPixel2 = Pixel;
                    ColorBgra tempPixel3 = Pixel;
                    tempPixel2.A = 255;
                    tempPixel3.A = 75;
                    // Overlays the pixel with a fully opaque copy of itself, then with a copy at
                    // alpha 75 for a weaker second pass.
                    Pixel = overlayOp.Apply(tempPixel, tempPixel2);
                    Pixel = overlayOp.Apply(Pixel, tempPixel3);                   
                    
                    // Restores the source alpha before the final overlay with the original source
                    // pixel.
                    Pixel.A = src[x, y].A;
                    Pixel = overlayOp.Apply(Pixel, src[x, y]);

                    // Rebuilt for every pixel from Amount2; for example, Amount2 = 5 gives
                    // saturation 110 and Amount2 = -20 gives 60, with hue and lightness at 0.
                    saturationOp = new PaintDotNet.UnaryPixelOps.HueSaturationLightness(0, (Amount2*2)+100, 0);
                    Pixel = saturationOp.Apply(Pixel);

					dst[x, y] = Pixel;
                }
			}
        }
    }
}
