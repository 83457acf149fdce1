using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using PaintDotNet;
using PaintDotNet.Effects;
using RalveLia;

namespace BriviLio
{
    /// <summary>
    /// Draws FilCount filaments along the curve through the token's nodes into a layer of the base colour,
    /// then blends that layer over the image with the chosen blend mode. Each filament takes the nodes
    /// moved at random by up to Spread of the image's diagonal, a curve tension between the inner and
    /// outer curvature, and a sideways wave of Definition turns per node. Samples fall every 10 / Diffusion
    /// pixels and are counted per pixel; each sample may break or resume the filament with chance
    /// Fragment. A pixel's count climbs from the base colour through start and mid to the end colour,
    /// which it reaches at Intensity / 10 samples (the climb shaped by MixBias).
    /// </summary>
    public class EffectPlugin : Effect
    {
        public static string StaticName
        {
            get { return "Filaments"; }
        }
        public static string StaticSubMenuName
        {
            get { return SubmenuNames.Render; }
        }

        private readonly Random seeds = new Random();
        private int seed;
        /// <summary>Samples per pixel of the last filaments, kept so that a token without reset only recolours them.</summary>
        private int[] hits;
        private Size hitsSize;
        private Surface layer;
        private UserBlendOp blendOp;

        public EffectPlugin()
            : base(StaticName, null, StaticSubMenuName, EffectFlags.Configurable)
        {
        }

        public override EffectConfigDialog CreateConfigDialog()
        {
            return new EffectPluginConfigDialog();
        }

        protected override void OnSetRenderInfo(EffectConfigToken parameters, RenderArgs dstArgs, RenderArgs srcArgs)
        {
            EffectPluginConfigToken token = (EffectPluginConfigToken)parameters;
            Size size = srcArgs.Size;
            // After STOP! (Stop 0) the filaments drawn so far stay; without reset they are only recoloured.
            bool keep = hits != null && hitsSize == size && (token.Stop == 0 || !token.reset);
            if (!keep)
            {
                if (token.reset || hits == null)
                {
                    seed = seeds.Next();
                }
                hits = new int[size.Width * size.Height];
                hitsSize = size;
                DrawFilaments(token, size);
            }
            passClass.ThreadID = 100;
            layer = Colourise(token, size);
            blendOp = UserBlendOps.CreateBlendOp(UserBlendOps.GetBlendOps()[token.BlendIndex]);
            base.OnSetRenderInfo(parameters, dstArgs, srcArgs);
        }

        private void DrawFilaments(EffectPluginConfigToken token, Size size)
        {
            Random rnd = new Random(seed);
            double diagonal = Math.Sqrt((double)size.Width * size.Width + (double)size.Height * size.Height);
            float outer = token.Variations;
            float inner = token.Variations * token.Variations2;
            double step = 10.0 / token.Diffusion;
            int pen = token.Thickness + 1;
            passClass.Block = true;
            try
            {
                for (int f = 0; f < token.FilCount; f++)
                {
                    // A newer pass, or STOP!, has been asked for: this one ends here.
                    if (token.Stop != 0 && token.Stop != passClass.LastPass)
                    {
                        break;
                    }
                    passClass.ThreadID = f * 100 / token.FilCount;

                    PointF[] nodes = new PointF[token.Epicenter.Length];
                    for (int i = 0; i < nodes.Length; i++)
                    {
                        nodes[i] = new PointF((float)(token.Epicenter[i].X * size.Width + Gauss(rnd) * token.Spread * diagonal),
                            (float)(token.Epicenter[i].Y * size.Height + Gauss(rnd) * token.Spread * diagonal));
                    }
                    float tension = inner + (outer - inner) * (float)rnd.NextDouble();
                    double amplitude = token.Spread * diagonal * rnd.NextDouble();
                    double phase = rnd.NextDouble() * 2 * Math.PI;

                    PointF[] line;
                    using (GraphicsPath path = new GraphicsPath())
                    {
                        if (token.Looped)
                        {
                            path.AddClosedCurve(nodes, tension);
                        }
                        else
                        {
                            path.AddCurve(nodes, tension);
                        }
                        path.Flatten(null, 0.25f);
                        line = path.PathPoints;
                    }
                    if (token.Looped)
                    {
                        Array.Resize(ref line, line.Length + 1);
                        line[line.Length - 1] = line[0];
                    }

                    double length = 0;
                    for (int i = 1; i < line.Length; i++)
                    {
                        length += Math.Sqrt(Square(line[i].X - line[i - 1].X) + Square(line[i].Y - line[i - 1].Y));
                    }
                    double turns = token.Definition * nodes.Length;
                    bool on = true;
                    double walked = 0, next = 0;
                    for (int i = 1; i < line.Length; i++)
                    {
                        double dx = line[i].X - line[i - 1].X, dy = line[i].Y - line[i - 1].Y;
                        double segment = Math.Sqrt(dx * dx + dy * dy);
                        for (; segment > 0 && next < walked + segment; next += step)
                        {
                            if (rnd.NextDouble() < token.Fragment)
                            {
                                on = !on;
                            }
                            if (on)
                            {
                                double d = next - walked;
                                double wave = amplitude * Math.Sin(2 * Math.PI * turns * next / length + phase);
                                Stamp(line[i - 1].X + (dx * d - dy * wave) / segment, line[i - 1].Y + (dy * d + dx * wave) / segment, pen, size);
                            }
                        }
                        walked += segment;
                    }
                }
            }
            finally
            {
                passClass.Block = false;
            }
        }

        /// <summary>Counts a sample on the pen's square of pixels (1, 2 or 3 wide) round the point.</summary>
        private void Stamp(double x, double y, int pen, Size size)
        {
            int left = (int)Math.Floor(x - (pen - 1) / 2.0);
            int top = (int)Math.Floor(y - (pen - 1) / 2.0);
            for (int py = Math.Max(0, top); py < Math.Min(size.Height, top + pen); py++)
            {
                for (int px = Math.Max(0, left); px < Math.Min(size.Width, left + pen); px++)
                {
                    hits[py * size.Width + px]++;
                }
            }
        }

        private Surface Colourise(EffectPluginConfigToken token, Size size)
        {
            double full = token.Intensity / 10.0;
            ColorBgra[] stops = { ColorBgra.FromColor(token.BColor), ColorBgra.FromColor(token.SColor), ColorBgra.FromColor(token.MColor), ColorBgra.FromColor(token.EColor) };
            ColorBgra[] table = new ColorBgra[(int)Math.Ceiling(full) + 1];
            for (int n = 0; n < table.Length; n++)
            {
                double t = Math.Pow(Math.Min(1, n / full), 1 / token.MixBias) * 3;
                int k = Math.Min(2, (int)t);
                table[n] = ColorBgra.Lerp(stops[k], stops[k + 1], t - k);
            }
            Surface surface = new Surface(size);
            for (int y = 0; y < size.Height; y++)
            {
                for (int x = 0; x < size.Width; x++)
                {
                    surface[x, y] = table[Math.Min(table.Length - 1, hits[y * size.Width + x])];
                }
            }
            return surface;
        }

        private static double Gauss(Random rnd)
        {
            return Math.Sqrt(-2 * Math.Log(1 - rnd.NextDouble())) * Math.Cos(2 * Math.PI * rnd.NextDouble());
        }

        private static double Square(double v)
        {
            return v * v;
        }

        public override void Render(EffectConfigToken parameters, RenderArgs dstArgs, RenderArgs srcArgs, Rectangle[] rois, int startIndex, int length)
        {
            Surface dst = dstArgs.Surface, src = srcArgs.Surface;
            for (int r = startIndex; r < startIndex + length; r++)
            {
                Rectangle rect = rois[r];
                for (int y = rect.Top; y < rect.Bottom; y++)
                {
                    for (int x = rect.Left; x < rect.Right; x++)
                    {
                        dst[x, y] = blendOp.Apply(src[x, y], layer[x, y]);
                    }
                }
            }
        }
    }
}
