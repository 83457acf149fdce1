/*
 * Rearranges the selection's pixels along a square spiral. It walks outward ring by ring from the
 * selection's centre, and each spiral position inside the selection receives the next source
 * pixel, taken in reading order from the selection's top-left corner. The effect has no settings
 * and is flagged SingleThreaded. Each render call walks the whole spiral, whatever region it was
 * given.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Drawing;
using PaintDotNet;
using PaintDotNet.Effects;
using PaintDotNet.PropertySystem;
using PaintDotNet.IndirectUI;
using PaintDotNet.Rendering;
using CodeArtEng.DspToolbox;
using PolyGlitch.DSP;
using PolyGlitch.Effects;

namespace PolyGlitch
{
    [PluginSupportInfo(typeof(PluginSupportInfo), DisplayName = "Spiral Transform")]
    public class PolyGlitchSpiralTransformEffect : PropertyBasedEffect
    {
        public static Image StaticIcon
        {
            get
            {
                return null;
            }
        }
        public static string StaticName
        {
            get
            {
                return "Spiral Transform";
            }
        }

        public static string SubmenuName
        {
            get
            {
                return "PolyGlitch";
            }
        }
        public PolyGlitchSpiralTransformEffect()
            : base(StaticName, StaticIcon, SubmenuName, EffectFlags.SingleThreaded)
        {
        }

        protected override PropertyCollection OnCreatePropertyCollection()
        {
            List<Property> props = new List<Property>
              {
            };

            return new PropertyCollection(props);
        }

        protected override void OnCustomizeConfigUIWindowProperties(PropertyCollection props)
        {
            // Change the effect's window title
            props[ControlInfoPropertyNames.WindowTitle].Value = "Spiral Transform";

            base.OnCustomizeConfigUIWindowProperties(props);
        }
        protected override void OnRender(Rectangle[] rois, int startIndex, int length)
        {
            if (length == 0) return;

            //  Each ROI is a rectangle, in the region that actually gets pixels rendered.
            for (int i = startIndex; i < startIndex + length; ++i)
            {
                Render(DstArgs.Surface, SrcArgs.Surface, rois[i]);
            }
        }

        protected override void OnSetRenderInfo(PropertyBasedEffectConfigToken newToken, RenderArgs dstArgs, RenderArgs srcArgs)
        {


            base.OnSetRenderInfo(newToken, dstArgs, srcArgs);
        }
        private void Render(Surface dst, Surface src, Rectangle rect)
        {
            Rectangle selection = this.EnvironmentParameters.GetSelection(src.Bounds).GetBoundsInt();
            int centerX = (((selection.Right - selection.Left) / 2));
            int centerX2 = selection.Left;
            int centerY = (((selection.Bottom - selection.Top) / 2));
            int centerY2 = selection.Top;
            int x = 0, y = 0, currentX = 0, currentY = 0, currentPixel = 0;
            // The walk takes max(width, height) squared steps. A 100-pixel region walks 10000
            // positions, and rings 1 to 49 use the first 9800 of them.
            var length = (int)Math.Pow(Math.Max(rect.Width, rect.Height), 2);
            for (var i = 0; i < length; i++)
            {
                // Ring 1 holds steps 0 to 7, and ring 2 begins at step 8, because sqrt(9) = 3
                // gives (3 - 1) / 2 = 1.
                int ring = (int)Math.Floor((Math.Sqrt(i + 1) - 1) / 2) + 1;        // The ring level, 1 or greater means not the center pixel

                // Each ring r holds 8r positions, so ring r starts at 4r(r-1): ring 2 at 8, ring 3
                // at 24.
                int ringStart = 8 * ring * (ring - 1) / 2;        // the index corresponding to the start of the ring level
                int ringSize = ring * 2;

                // The +1 makes each ring's last step wrap to 0: in ring 1, steps 0 to 7 give
                // indices 1 to 7 and then 0.
                int orientationIndex = (1 + i - ringStart) % (ring * 8);

                int orientation = (int)Math.Floor(orientationIndex / (ring * 2.0));
                // Each side of a ring covers 2r indices. Ring 1 visits offsets (0,-1), (1,-1),
                // (1,0), (1,1), (0,1), (-1,1), (-1,0), (-1,-1), going clockwise from the top with
                // y growing downward.
                switch (orientation)
                {
                    case 0:
                        x = orientationIndex - ring;
                        y = -ring;
                        break;
                    case 1:
                        x = ring;
                        y = orientationIndex % ringSize - ring;
                        break;
                    case 2:
                        x = ring - (orientationIndex % ringSize);
                        y = ring;
                        break;
                    case 3:
                        x = -ring;
                        y = ring - (orientationIndex % ringSize);
                        break;
                }
                // Offsets are centred on selection.Left plus half the selection width, so a
                // selection spanning 0 to 100 centres on 50.
                x += centerX2 + centerX;
                y += centerY2 + centerY;

                // Positions outside the selection are skipped without consuming a source pixel, so
                // the source order stays continuous.
                if (x >= selection.Left && x < selection.Right && y >= selection.Top && y < selection.Bottom)
                {
                    // currentPixel counts the positions written so far and is split by the region
                    // width. With width 100, count 250 reads column 50 of row 2, measured from the
                    // selection's top-left corner.
                    currentX = (currentPixel) % rect.Width;
                    currentY = (currentPixel - currentX) / rect.Width;
                    dst[x, y] = src[centerX2 + currentX, centerY2 + currentY];
                    currentPixel++;
                }
            }
        }
    }
}
