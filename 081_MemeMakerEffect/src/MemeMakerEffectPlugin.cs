/*
 * Paint.NET effect that draws two lines of Impact text, one at the top and one at the bottom of
 * the selection's bounding box, each filled and outlined, optionally over a soft drop shadow.
 * OnCreatePropertyCollection and OnCreateConfigUI define nine settings. OnSetRenderInfo copies
 * them into fields and, when the shadow is on, paints black, offset copies of both lines into the
 * shared wrk surface. Render then handles one rectangle at a time: it either blurs wrk into dst
 * and blends that over the source, or just copies the source, and finally draws the text paths
 * clipped to that rectangle. The shadow path relies on OnSetRenderInfo having filled wrk before
 * any Render call.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using PaintDotNet;
using PaintDotNet.Effects;
using PaintDotNet.IndirectUI;
using PaintDotNet.Rendering;
using static PaintDotNet.UserBlendOps;
using PaintDotNet.PropertySystem;

namespace MemeMakerEffect
{
    [PluginSupportInfo(typeof(PluginSupportInfo), DisplayName = "Meme Maker")]
    public class MemeMakerEffectPlugin
        : PropertyBasedEffect
    {
        public static string StaticName
        {
            get { return "Meme Maker"; }
        }

        public static Image StaticIcon
        {
            // Loads the embedded MemeMaker.png resource, scoped by this type's namespace, and
            // builds a new Bitmap on every access.
            get { return new Bitmap(typeof(MemeMakerEffectPlugin), "MemeMaker.png"); }
        }

        public static string SubmenuName
        {
            get { return SubmenuNames.Photo; }
        }

        /// <summary>
        /// As the config UI labels them: 1 and 3 are the top and bottom text, 2 and 4 their sizes,
        /// and 5 to 9 toggle caps, centering, palette colors, color swap and shadow.
        /// </summary>
        public enum PropertyNames
        {
            Amount1,
            Amount2,
            Amount3,
            Amount4,
            Amount5,
            Amount6,
            Amount7,
            Amount8,
            Amount9
        }

        public MemeMakerEffectPlugin()
            : base(StaticName, StaticIcon, SubmenuName, EffectFlags.Configurable)
        {
        }

        protected override PropertyCollection OnCreatePropertyCollection()
        {
            List<Property> props = new List<Property>();
            // Empty by default, with a maximum length of 32767 characters.
            props.Add(new StringProperty(PropertyNames.Amount1, "", 32767));
            // Size in points, from 10 to 100 with a default of 36; it also sets the outline stroke
            // width.
            props.Add(new Int32Property(PropertyNames.Amount2, 36, 10, 100));
            props.Add(new StringProperty(PropertyNames.Amount3, "", 32767));
            props.Add(new Int32Property(PropertyNames.Amount4, 36, 10, 100));
            props.Add(new BooleanProperty(PropertyNames.Amount5, true));
            props.Add(new BooleanProperty(PropertyNames.Amount6, true));
            props.Add(new BooleanProperty(PropertyNames.Amount7, false));
            props.Add(new BooleanProperty(PropertyNames.Amount8, false));
            props.Add(new BooleanProperty(PropertyNames.Amount9, false));

            return new PropertyCollection(props);
        }

        protected override ControlInfo OnCreateConfigUI(PropertyCollection props)
        {
            ControlInfo configUI = CreateDefaultConfigUI(props);

            configUI.SetPropertyControlValue(PropertyNames.Amount1, ControlInfoPropertyNames.DisplayName, "Top Text");
            configUI.SetPropertyControlType(PropertyNames.Amount1, PropertyControlType.TextBox);
            configUI.SetPropertyControlValue(PropertyNames.Amount1, ControlInfoPropertyNames.ShowHeaderLine, true);
            configUI.SetPropertyControlValue(PropertyNames.Amount2, ControlInfoPropertyNames.DisplayName, "Size");
            configUI.SetPropertyControlValue(PropertyNames.Amount3, ControlInfoPropertyNames.DisplayName, "Bottom Text");
            configUI.SetPropertyControlType(PropertyNames.Amount3, PropertyControlType.TextBox);
            configUI.SetPropertyControlValue(PropertyNames.Amount3, ControlInfoPropertyNames.ShowHeaderLine, true);
            configUI.SetPropertyControlValue(PropertyNames.Amount4, ControlInfoPropertyNames.DisplayName, "Size");
            // Each checkbox gets an empty display name, so only its Description text labels it.
            configUI.SetPropertyControlValue(PropertyNames.Amount5, ControlInfoPropertyNames.DisplayName, string.Empty);
            configUI.SetPropertyControlValue(PropertyNames.Amount5, ControlInfoPropertyNames.Description, "ALL CAPS");
            configUI.SetPropertyControlValue(PropertyNames.Amount6, ControlInfoPropertyNames.DisplayName, string.Empty);
            configUI.SetPropertyControlValue(PropertyNames.Amount6, ControlInfoPropertyNames.Description, "Centered");
            configUI.SetPropertyControlValue(PropertyNames.Amount7, ControlInfoPropertyNames.DisplayName, string.Empty);
            configUI.SetPropertyControlValue(PropertyNames.Amount7, ControlInfoPropertyNames.Description, "Use Primary/Secondary Colors");
            configUI.SetPropertyControlValue(PropertyNames.Amount8, ControlInfoPropertyNames.DisplayName, string.Empty);
            configUI.SetPropertyControlValue(PropertyNames.Amount8, ControlInfoPropertyNames.Description, "Swap Colors");
            configUI.SetPropertyControlValue(PropertyNames.Amount9, ControlInfoPropertyNames.DisplayName, string.Empty);
            configUI.SetPropertyControlValue(PropertyNames.Amount9, ControlInfoPropertyNames.Description, "Shadow");

            return configUI;
        }

        /// <summary>
        /// Copies of the token values, written in OnSetRenderInfo and read by Render; their initial
        /// values match the property defaults.
        /// </summary>
        string Amount1 = "";
        int Amount2 = 36;
        string Amount3 = "";
        int Amount4 = 36;
        bool Amount5 = true;
        bool Amount6 = true;
        bool Amount7 = false;
        bool Amount8 = false;
        bool Amount9 = false;
        /// <summary>
        /// Blends each faded shadow pixel over the matching source pixel.
        /// </summary>
        private NormalBlendOp normalOp = new NormalBlendOp();
        /// <summary>
        /// Created once at source size and reused; holds the black shadow text that Render blurs.
        /// </summary>
        private Surface wrk;

        protected override void OnSetRenderInfo(PropertyBasedEffectConfigToken newToken, RenderArgs dstArgs, RenderArgs srcArgs)
        {
            Amount1 = newToken.GetProperty<StringProperty>(PropertyNames.Amount1).Value;
            Amount2 = newToken.GetProperty<Int32Property>(PropertyNames.Amount2).Value;
            Amount3 = newToken.GetProperty<StringProperty>(PropertyNames.Amount3).Value;
            Amount4 = newToken.GetProperty<Int32Property>(PropertyNames.Amount4).Value;
            Amount5 = newToken.GetProperty<BooleanProperty>(PropertyNames.Amount5).Value;
            Amount6 = newToken.GetProperty<BooleanProperty>(PropertyNames.Amount6).Value;
            Amount7 = newToken.GetProperty<BooleanProperty>(PropertyNames.Amount7).Value;
            Amount8 = newToken.GetProperty<BooleanProperty>(PropertyNames.Amount8).Value;
            Amount9 = newToken.GetProperty<BooleanProperty>(PropertyNames.Amount9).Value;

            // Do all of your math and rendering in this area.
            if (Amount9)
            {
                // Integer bounding box of the selection; both lines are placed relative to it
                // rather than to the canvas.
                Rectangle selection = EnvironmentParameters.GetSelection(srcArgs.Bounds).GetBoundsInt();
                if (wrk == null)
                {
                    wrk = new Surface(srcArgs.Size);
                }
                // Cleared on every call so shadow text from earlier settings does not remain.
                wrk.Clear(ColorBgra.Transparent);
                SolidBrush brushBlack = new SolidBrush(ColorBgra.Black);
                int outlinePx = Amount2;
                // Shadow stroke is size/8, e.g. 36 gives 4.5 px, wider than the size/9 stroke
                // Render uses, so the shadow extends past the visible outline.
                float outline = outlinePx / 8f;
                int outlinePx2 = Amount4;
                float outline2 = outlinePx2 / 8f;
                Graphics gfx = new RenderArgs(wrk).Graphics;
                gfx.Clip = new Region(new Rectangle(0, 0, wrk.Width, wrk.Height));
                gfx.SmoothingMode = SmoothingMode.AntiAlias;
                // font2 is only used to measure the bottom line's height.
                Font font2 = new Font("Impact", outlinePx2);
                string texta = Amount1;
                if (Amount5)
                {
                    texta = texta.ToUpper();
                }
                string textb = Amount3;
                if (Amount5)
                {
                    textb = textb.ToUpper();
                }
                // Find the center point and adjust for text
                SizeF textSizeb = new SizeF();
                textSizeb = gfx.MeasureString(textb, font2);
                int x  = selection.Left;
                int y  = selection.Top;
                // Places the bottom line so its measured height ends at the selection bottom, e.g.
                // bottom 600 and height 60 gives y2 = 540.
                int y2 = (int)(selection.Bottom - textSizeb.Height);
                StringFormat drawFormat = new StringFormat();
                if (Amount6)
                {
                    drawFormat.Alignment = StringAlignment.Center;
                    // With center alignment the origin becomes the horizontal midpoint, e.g. Left
                    // 100 and Width 400 gives x = 300.
                    x = ((selection.Width / 2) + selection.Left);
                }
                Pen penBlackOutline = new Pen(brushBlack, outline);
                penBlackOutline.LineJoin = LineJoin.Round;
                Pen penWhiteOutline2 = new Pen(brushBlack, outline2);
                penWhiteOutline2.LineJoin = LineJoin.Round;
                GraphicsPath gp = new GraphicsPath();
                // Converts points to pixels for the em size, e.g. 36 pt at 96 dpi gives 48; the +3
                // offset shifts the shadow down and to the right.
                gp.AddString(texta, new FontFamily("Impact"), (int)FontStyle.Regular, (gfx.DpiY * outlinePx) / 72f, new Point(x+3,y+3), drawFormat);
                gfx.DrawPath(penBlackOutline, gp);
                // Stroke and fill are both black, which gives a solid silhouette for the blur.
                gfx.FillPath(brushBlack, gp);
                gp = new GraphicsPath();
                gp.AddString(textb, new FontFamily("Impact"), (int)FontStyle.Regular, (gfx.DpiY * outlinePx2) / 72f, new Point(x+3, y2+3), drawFormat);
                gfx.DrawPath(penWhiteOutline2, gp);
                gfx.FillPath(brushBlack, gp);
            }


            base.OnSetRenderInfo(newToken, dstArgs, srcArgs);
        }

        protected override void OnCustomizeConfigUIWindowProperties(PropertyCollection props)
        {
            // Change the effect's window title
            props[ControlInfoPropertyNames.WindowTitle].Value = "ElvoZa's Meme Maker v1.3";
            base.OnCustomizeConfigUIWindowProperties(props);
        }

        protected override void OnRender(Rectangle[] rois, int startIndex, int length)
        {
            if (length == 0) return;
            for (int i = startIndex; i < startIndex + length; ++i)
            {
                // Each rectangle is rendered independently, so Render must only touch pixels
                // inside its rect.
                Render(DstArgs.Surface, SrcArgs.Surface, rois[i]);
            }
        }

        void Render(Surface dst, Surface src, Rectangle rect)
        {
            ColorBgra colorPrimary = EnvironmentParameters.PrimaryColor;
            ColorBgra colorSecondary = EnvironmentParameters.SecondaryColor;
            SolidBrush brushPrimary = new SolidBrush(colorPrimary);
            SolidBrush brushSecondary = new SolidBrush(colorSecondary);
            SolidBrush brushBlack = new SolidBrush(ColorBgra.Black);
            SolidBrush brushWhite = new SolidBrush(ColorBgra.White);
            // Recomputed here so the text positions match the shadow drawn in OnSetRenderInfo.
            Rectangle selection = EnvironmentParameters.GetSelection(src.Bounds).GetBoundsInt();
                        
            if (Amount9)
            {
                // Add shadow behind text
                var blurEffect = new GaussianBlurEffect();
                // Blurs wrk with radius 3 into dst for this rect only; wrk must already hold the
                // shadow text.
                var blurConfig = new PropertyBasedEffectConfigToken(blurEffect.CreatePropertyCollection());
                blurConfig.SetPropertyValue(GaussianBlurEffect.PropertyNames.Radius, 3);
                blurEffect.SetRenderInfo(blurConfig, new RenderArgs(dst), new RenderArgs(wrk));
                blurEffect.Render(new Rectangle[] { rect }, 0, 1);
            
                for (int y = rect.Top; y < rect.Bottom; ++y)
                {
                    // On cancel the brushes are disposed and the method returns, so the remaining
                    // rows of rect keep the blur output without the source blended in.
                    if (IsCancelRequested)
                    {
                        brushPrimary.Dispose();
                        brushSecondary.Dispose();
                        brushBlack.Dispose();
                        brushWhite.Dispose();
                        return;
                    }
                    for (int x = rect.Left; x < rect.Right; ++x)
                    {
                        ColorBgra color = dst[x, y];
                        // Cuts shadow opacity to 40%, e.g. alpha 255 becomes 102, before it is
                        // blended over the source pixel.
                        color.A = (byte)(color.A * 0.4);
                        dst[x, y] = normalOp.Apply(src[x, y], color);
                    }
                }
            }
            else
            {
                // Without a shadow, dst starts as a plain copy of the source for this rect.
                dst.CopySurface(src, rect.Location, rect);
            }
            
            // Default is a black outline with white fill; swap reverses this. With palette colors
            // on, the outline is primary and the fill secondary, also reversed by swap.
            SolidBrush outline = Amount8 ? brushWhite : brushBlack;
            SolidBrush text = Amount8 ? brushBlack : brushWhite;
            if (Amount7)
            {
                outline = Amount8 ? brushSecondary : brushPrimary;
                text = Amount8 ? brushPrimary : brushSecondary;
            }
            string texta = Amount1;
            string textb = Amount3;
            int outlinePx = Amount2;
            int outlinePx2 = Amount4;
            // Stroke width is size/9, e.g. 36 gives 4 px.
            float outline1 = (float)outlinePx / 9;
            float outline2 = (float)outlinePx2 / 9;
            if (Amount5)
            {
                texta = texta.ToUpper();
            }
            if (Amount5)
            {
                textb = textb.ToUpper();
            }
            // Find the center point and adjust for text
            RenderArgs dstArgs = new RenderArgs(dst);
            Graphics gfx2 = dstArgs.Graphics;
            // Clipping to rect keeps drawing inside this tile, even though the paths are built for
            // the whole selection each time.
            gfx2.SetClip(rect);
            gfx2.SmoothingMode = SmoothingMode.AntiAlias;
            Font font2 = new Font("Impact", outlinePx2);
            SizeF textSizeb = new SizeF();
            textSizeb = gfx2.MeasureString(textb, font2);
            int x2 = selection.Left;
            int y1 = selection.Top;
            // Uses the same measurement as the shadow pass, so the two bottom lines line up apart
            // from the 3 px offset.
            int y2 = (int)(selection.Bottom - textSizeb.Height);
            StringFormat drawFormat = new StringFormat();
            if (Amount6)
            {
                drawFormat.Alignment = StringAlignment.Center;
                x2 = ((selection.Width / 2) + selection.Left);
            } 
            // Both pens use the outline brush; only their widths differ, following each line's
            // size.
            Pen penBlackOutline = new Pen(outline, outline1);
            penBlackOutline.LineJoin = LineJoin.Round;
            Pen penWhiteOutline2 = new Pen(outline, outline2);
            penWhiteOutline2.LineJoin = LineJoin.Round;
            GraphicsPath gp = new GraphicsPath();
            // Same point-to-pixel em size as the shadow pass, but with no offset.
            gp.AddString(texta, new FontFamily("Impact"), (int)FontStyle.Regular, (gfx2.DpiY * outlinePx) / 72f, new Point(x2,y1), drawFormat);
            gfx2.DrawPath(penBlackOutline, gp);
            // The stroke is drawn first and the fill is drawn over it, so the fill hides the inner
            // half of the outline.
            gfx2.FillPath(text, gp);
            gp.Dispose();
            gp = new GraphicsPath();
            gp.AddString(textb, new FontFamily("Impact"), (int)FontStyle.Regular, (gfx2.DpiY * outlinePx2) / 72f, new Point(x2, y2), drawFormat);
            gfx2.DrawPath(penWhiteOutline2, gp);
            gfx2.FillPath(text, gp);
            gp.Dispose();
            penBlackOutline.Dispose();
            penWhiteOutline2.Dispose();
            drawFormat.Dispose();
            font2.Dispose();
            dstArgs.Dispose();
            brushPrimary.Dispose();
            brushSecondary.Dispose();
            brushBlack.Dispose();
            brushWhite.Dispose();
        }
    }
}
