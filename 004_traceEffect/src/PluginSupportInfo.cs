/*
 * Implements a Paint.NET edge-tracing effect. Each pixel's R+G+B sum is compared with eight
 * neighbours at a chosen distance. Pixels with enough contrasting neighbours become black, and the
 * rest become white or keep their original colour. OnSetRenderInfo copies the dialog's values into
 * fields, and OnRender passes each region of interest to Render. Render writes the threshold into
 * the shared __thresh field that contrast reads, so contrast only uses the current threshold after
 * Render has set it. PluginSupportInfo supplies author, version and naming metadata, mostly read
 * from the assembly's attributes.
 */
namespace __traceEffect
{
    public class PluginSupportInfo : PaintDotNet.IPluginSupportInfo
    {
        #region Misc
        public string Author { get { return "Fenletec"; } }
        /// <summary>
        /// Takes the first AssemblyCopyrightAttribute on the assembly; if the assembly carries
        /// none, the [0] index throws.
        /// </summary>
        public string Copyright { get { return ((System.Reflection.AssemblyCopyrightAttribute)this.GetType().Assembly.GetCustomAttributes(typeof(System.Reflection.AssemblyCopyrightAttribute), false)[0]).Copyright; } }
        public string DisplayName { get { return ((System.Reflection.AssemblyProductAttribute)this.GetType().Assembly.GetCustomAttributes(typeof(System.Reflection.AssemblyProductAttribute), false)[0]).Product; } }
        public System.Version Version { get { return this.GetType().Assembly.GetName().Version; } }
        public System.Uri WebsiteUri { get { return new System.Uri("https://github.com/Briberen/Paint.net-Plugins"); } }
        #endregion
    }
    [PaintDotNet.PluginSupportInfo(typeof(PluginSupportInfo), DisplayName="__trace")]
    public class __traceEffectPlugin
        : PaintDotNet.Effects.PropertyBasedEffect
    {
        #region UICode
        public static string StaticName
        {
            get
            {
                return "Trace";
            }
        }
        public static System.Drawing.Image StaticIcon
        {
            get
            {
                return new System.Drawing.Bitmap(typeof(__traceEffectPlugin), "trace.png");
            }
        }
        /// <summary>
        /// Keys for the property collection and config UI; each maps to the field of the same name
        /// below.
        /// </summary>
        public enum PropertyNames
        {
            Amount1,
            Amount2,
            Amount3,
            Amount4,
            Amount5,
        }
        /// <summary>
        /// These defaults match the property defaults and are overwritten from the token in
        /// OnSetRenderInfo before each render.
        /// </summary>
        private int Amount1 = 1;
        private int Amount2 = 85;
        private int Amount3 = 1;
        private bool Amount4 = false;
        private bool Amount5 = false;
        /// <summary>
        /// Set by Render and read by contrast, so contrast relies on Render having run first.
        /// </summary>
        private int __thresh;
        #endregion
        /// <summary>
        /// Puts the effect in the Artistic submenu; the Configurable flag makes the host open the
        /// dialog built by OnCreateConfigUI.
        /// </summary>
        public __traceEffectPlugin()
            : base(StaticName, StaticIcon, PaintDotNet.Effects.SubmenuNames.Artistic, PaintDotNet.Effects.EffectFlags.Configurable)
        {
        }

        #region UICode
        protected override PaintDotNet.PropertySystem.PropertyCollection OnCreatePropertyCollection()
        {
            System.Collections.Generic.List<PaintDotNet.PropertySystem.Property> props = new System.Collections.Generic.List<PaintDotNet.PropertySystem.Property>();
            // Neighbour distance in pixels, from 1 to 10, default 1.
            props.Add(new PaintDotNet.PropertySystem.Int32Property(PropertyNames.Amount1, 1, 1, 10));
            // Threshold default 85, range 1 to 765; 765 is 3 × 255, the largest possible
            // difference between two R+G+B sums, so the top value only matches black against
            // white.
            props.Add(new PaintDotNet.PropertySystem.Int32Property(PropertyNames.Amount2, 0x00000055, 1, 0x000002FD));
            // Range 1 to 8 matches the eight neighbours Render checks; at 8, every neighbour must
            // contrast.
            props.Add(new PaintDotNet.PropertySystem.Int32Property(PropertyNames.Amount3, 1, 1, 8));
            props.Add(new PaintDotNet.PropertySystem.BooleanProperty(PropertyNames.Amount4, false));
            props.Add(new PaintDotNet.PropertySystem.BooleanProperty(PropertyNames.Amount5, false));
            return new PaintDotNet.PropertySystem.PropertyCollection(props);
        }
        protected override PaintDotNet.IndirectUI.ControlInfo OnCreateConfigUI(PaintDotNet.PropertySystem.PropertyCollection props)
        {
            PaintDotNet.IndirectUI.ControlInfo configUI = PaintDotNet.Effects.PropertyBasedEffect.CreateDefaultConfigUI(props);
            configUI.SetPropertyControlValue(PropertyNames.Amount1, PaintDotNet.IndirectUI.ControlInfoPropertyNames.DisplayName, "Distance");
            configUI.SetPropertyControlValue(PropertyNames.Amount2, PaintDotNet.IndirectUI.ControlInfoPropertyNames.DisplayName, "Threshold");
            configUI.SetPropertyControlValue(PropertyNames.Amount3, PaintDotNet.IndirectUI.ControlInfoPropertyNames.DisplayName, "Minimum Neighbors");
            // The display name is blanked so that the description text serves as the checkbox
            // label.
            configUI.SetPropertyControlValue(PropertyNames.Amount4, PaintDotNet.IndirectUI.ControlInfoPropertyNames.DisplayName, string.Empty);
            configUI.SetPropertyControlValue(PropertyNames.Amount4, PaintDotNet.IndirectUI.ControlInfoPropertyNames.Description, "Black on Alpha");
            configUI.SetPropertyControlValue(PropertyNames.Amount5, PaintDotNet.IndirectUI.ControlInfoPropertyNames.DisplayName, string.Empty);
            configUI.SetPropertyControlValue(PropertyNames.Amount5, PaintDotNet.IndirectUI.ControlInfoPropertyNames.Description, "Preserve Original");
            return configUI;
        }
        protected override void OnSetRenderInfo(PaintDotNet.Effects.PropertyBasedEffectConfigToken newToken, PaintDotNet.RenderArgs dstArgs, PaintDotNet.RenderArgs srcArgs)
        {
            // Copies the user's values into fields so that Render reads them instead of querying
            // the token per pixel.
            this.Amount1 = ((PaintDotNet.PropertySystem.Int32Property)newToken.GetProperty(PropertyNames.Amount1)).Value;
            this.Amount2 = ((PaintDotNet.PropertySystem.Int32Property)newToken.GetProperty(PropertyNames.Amount2)).Value;
            this.Amount3 = ((PaintDotNet.PropertySystem.Int32Property)newToken.GetProperty(PropertyNames.Amount3)).Value;
            this.Amount4 = ((PaintDotNet.PropertySystem.BooleanProperty)newToken.GetProperty(PropertyNames.Amount4)).Value;
            this.Amount5 = ((PaintDotNet.PropertySystem.BooleanProperty)newToken.GetProperty(PropertyNames.Amount5)).Value;
            base.OnSetRenderInfo(newToken, dstArgs, srcArgs);
        }
        protected override void OnCustomizeConfigUIWindowProperties(PaintDotNet.PropertySystem.PropertyCollection props)
        {
            // Change the effect's window title
            props[PaintDotNet.IndirectUI.ControlInfoPropertyNames.WindowTitle].Value = ("Trace");
            base.OnCustomizeConfigUIWindowProperties(props);
        }
        #endregion
        protected override void OnRender(System.Drawing.Rectangle[] rois, int startIndex, int length)
        {
            // An empty batch of regions renders nothing.
            if (length == 0) return;
            for (int i = startIndex; i < startIndex + length; ++i)
            {
                Render(this.DstArgs.Surface, this.SrcArgs.Surface, rois[i]);
            }
        }
        
        #region Algorithm Code
        
        private void Render(PaintDotNet.Surface dst, PaintDotNet.Surface src, System.Drawing.Rectangle rect)
        {
            // Bounding box of the selection; it sets the high-side limits for neighbour lookups.
            System.Drawing.Rectangle selectionRegion = base.EnvironmentParameters.GetSelection(src.Bounds).GetBoundsInt();
            int middleX = ((selectionRegion.Right - selectionRegion.Left) / 2) + selectionRegion.Left;//center X coord of image
            int middleY = ((selectionRegion.Bottom - selectionRegion.Top) / 2) + selectionRegion.Top;//center Y coord of image
            // With a selection from Left 0 to Right 100, middleX is 50 and selRight is 99; the Min
            // also keeps the value inside the surface.
            int selRight = System.Math.Min((middleX * 2) - 1, src.Width - 1);
            int selBottom = System.Math.Min((middleY * 2) - 1, src.Height - 1);
            PaintDotNet.ColorBgra ct;   // current y, current x
            PaintDotNet.ColorBgra dt;   // lower y, current x
            PaintDotNet.ColorBgra ut;   // upper y, current x
            PaintDotNet.ColorBgra cr;   // current y, right x
            PaintDotNet.ColorBgra cl;   // current y, left x
            PaintDotNet.ColorBgra dr;   // lower y, right x
            PaintDotNet.ColorBgra dl;   // lower y, left x
            PaintDotNet.ColorBgra ul;   // upper y, left x
            PaintDotNet.ColorBgra ur;   // upper y, right x
            int tsum; // horizontal neighbors sum
            int cnt = 0; // contrast count
            int dist = Amount1;     // neighbor distance (in px)
            __thresh = Amount2;      // sum threshold
            int min_neighbors = Amount3; // min contrast neighbors
            bool oba = Amount4; // black on alpha
            bool org = Amount5; // preserve original

            for (int y = rect.Top; y < rect.Bottom; ++y)
            {
                for (int x = rect.Left; x < rect.Right; ++x)
                {
                    ct = src[x, y];

                    tsum = sum(ct);

                    // Neighbour coordinates are clamped to 0 on the low side and to selRight or
                    // selBottom on the high side, so near the edges a neighbour may be a nearer
                    // pixel or the pixel itself.
                    dt = src[x, System.Math.Min(y+dist,selBottom)];
                    ut = src[x, System.Math.Max(y-dist,0)];
                    cr = src[System.Math.Min(x+dist,selRight), y];
                    cl = src[System.Math.Max(x-dist,0), y];
                    dr = src[System.Math.Min(x+dist,selRight), System.Math.Min(y+dist,selBottom)];
                    ul = src[System.Math.Max(x-dist,0), System.Math.Max(y-dist,0)];
                    dl = src[System.Math.Max(x-dist,0), System.Math.Min(y+dist,selBottom)];
                    ur = src[System.Math.Min(x+dist,selRight), System.Math.Max(y-dist,0)];

                    // Reset for each pixel so counts do not carry over from the previous one.
                    cnt = 0;
                    if (contrast(tsum,dt))
                        cnt++;
                    if (contrast(tsum,ut))
                        cnt++;
                    if (contrast(tsum,cr))
                        cnt++;
                    if (contrast(tsum,cl))
                        cnt++;
                    if (contrast(tsum,dr))
                        cnt++;
                    if (contrast(tsum,ul))
                        cnt++;
                    if (contrast(tsum,dl))
                        cnt++;
                    if (contrast(tsum,ur))
                        cnt++;

                    // An edge pixel becomes black; with Black on Alpha it is also made fully
                    // opaque, otherwise its alpha is kept.
                    if (cnt >= min_neighbors){
                        ct.R = unchecked((byte)0x000);
                        ct.G = unchecked((byte)0x000);
                        ct.B = unchecked((byte)0x000);
                        ct.A = (oba ? unchecked((byte)0x0ff) : ct.A);
                    }else if(!org){
                        ct.R = unchecked((byte)0x0ff);
                        ct.G = unchecked((byte)0x0ff);
                        ct.B = unchecked((byte)0x0ff);
                        ct.A = (oba ? unchecked((byte)0x000) : ct.A);
                    }
                    // Every pixel in the rectangle is written, including unchanged ones, because
                    // dst starts separate from src.
                    dst[x, y] = ct;
                }
            }

        }

        public int sum(PaintDotNet.ColorBgra px)
        {
            int s = 0;
            // Ranges from 0 to 765; alpha is not included.
            s = px.R + px.G + px.B;
            return s;
        }

        public bool contrast(int origin_sum, PaintDotNet.ColorBgra px)
        {
            // Example: the pixel (100,100,100) has a sum of 300 and the neighbour (30,30,30) has
            // 90, so the difference is 210, which is at least the default 85 and counts as
            // contrast.
            int fm = System.Math.Abs(sum(px)-origin_sum);
            if (fm >= __thresh)
                return true;
            else
                return false;
        }
        #endregion
    }
}
