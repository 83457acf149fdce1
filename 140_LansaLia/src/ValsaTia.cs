/*
 * Renders a Paint.NET cloud effect from seven settings: two seed bytes, the cloud count,
 * intensity, billow size, a transparency switch and a color. OnSetRenderInfo copies the settings
 * from the token into fields, and OnRender then calls Render for each rectangle of interest.
 * Render copies the source into the tile, blacks out the selection unless transparency is on, and
 * draws many soft ellipses that fade to clear at their edges. Every tile reseeds the same
 * generator from the two seed bytes, so all tiles draw the same clouds and, each clipped to its
 * own rectangle, join into one image.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Reflection;
using System.Runtime.CompilerServices;
using PaintDotNet;
using PaintDotNet.Effects;
using PaintDotNet.IndirectUI;
using PaintDotNet.PropertySystem;

namespace LansaLia
{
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
                return ((AssemblyCopyrightAttribute)base.GetType().Assembly.GetCustomAttributes(typeof(AssemblyCopyrightAttribute), false)[0]).Copyright;
            }
        }

        public string DisplayName
        {
            get
            {
                return ((AssemblyProductAttribute)base.GetType().Assembly.GetCustomAttributes(typeof(AssemblyProductAttribute), false)[0]).Product;
            }
        }

        public Version Version
        {
            get
            {
                return base.GetType().Assembly.GetName().Version;
            }
        }

        public Uri WebsiteUri
        {
            get
            {
                return new Uri("http://www.cloudplugin.example");
            }
        }
    }

    /// <summary>
    /// Appears under the Render submenu and is configurable, so the host shows the dialog built
    /// below before rendering.
    /// </summary>
    [PluginSupportInfo(typeof(PluginSupportInfo), DisplayName= "ValsaTia")]
    public class LansaLiaPlugin : PropertyBasedEffect
    {
        public static string StaticName
        {
            get
            {
                return "Cloud Control";
            }
        }

        public static Image StaticIcon
        {
            get
            {
                return null;
            }
        }

        /// <summary>
        /// Truncating the ticks to int gives each instance a seed that depends on when it was
        /// created.
        /// </summary>
        public LansaLiaPlugin() : base(LansaLiaPlugin.StaticName, LansaLiaPlugin.StaticIcon, SubmenuNames.Render, EffectFlags.Configurable)
        {
            this.instanceSeed = (int)DateTime.Now.Ticks;
        }

        protected override PropertyCollection OnCreatePropertyCollection()
        {
            List<Property> properties = new List<Property>();
            // Amount1 and Amount2 are seed bytes limited to 0–255, and the dialog turns them into
            // increment buttons, so each click changes the cloud layout.
            properties.Add(new Int32Property(PropertyNames.Amount1, 0, 0, 255));
            properties.Add(new Int32Property(PropertyNames.Amount2, 0, 0, 255));
            // Amount3 is the number of ellipses drawn, from 1000 to 10000.
            properties.Add(new Int32Property(PropertyNames.Amount3, 3000, 1000, 10000));
            properties.Add(new Int32Property(PropertyNames.Amount4, 32, 0, 120));
            properties.Add(new Int32Property(PropertyNames.Amount5, 100, 5, 300));
            properties.Add(new BooleanProperty(PropertyNames.Amount6, true));
            // The default color is the primary color with alpha forced to 255, stored as a 24-bit
            // int limited to 0–0xFFFFFF.
            properties.Add(new Int32Property(PropertyNames.Amount7, ColorBgra.ToOpaqueInt32(ColorBgra.FromBgra(base.EnvironmentParameters.PrimaryColor.B, base.EnvironmentParameters.PrimaryColor.G, base.EnvironmentParameters.PrimaryColor.R, 255)), 0, 0x00FFFFFF));
            return new PropertyCollection(properties);
        }

        protected override ControlInfo OnCreateConfigUI(PropertyCollection props)
        {
            ControlInfo configUI = CreateDefaultConfigUI(props);
            // The label is blanked because the button text carries the meaning.
            configUI.SetPropertyControlValue(LansaLiaPlugin.PropertyNames.Amount1, ControlInfoPropertyNames.DisplayName, string.Empty);
            configUI.SetPropertyControlType(LansaLiaPlugin.PropertyNames.Amount1, PropertyControlType.IncrementButton);
            configUI.SetPropertyControlValue(LansaLiaPlugin.PropertyNames.Amount1, ControlInfoPropertyNames.ButtonText, "Reseed Major");
            configUI.SetPropertyControlValue(LansaLiaPlugin.PropertyNames.Amount2, ControlInfoPropertyNames.DisplayName, string.Empty);
            configUI.SetPropertyControlType(LansaLiaPlugin.PropertyNames.Amount2, PropertyControlType.IncrementButton);
            configUI.SetPropertyControlValue(LansaLiaPlugin.PropertyNames.Amount2, ControlInfoPropertyNames.ButtonText, "Reseed Minor");
            configUI.SetPropertyControlValue(LansaLiaPlugin.PropertyNames.Amount3, ControlInfoPropertyNames.DisplayName, "Cloud Thickness");
            configUI.SetPropertyControlValue(LansaLiaPlugin.PropertyNames.Amount4, ControlInfoPropertyNames.DisplayName, "Intensity");
            configUI.SetPropertyControlValue(LansaLiaPlugin.PropertyNames.Amount5, ControlInfoPropertyNames.DisplayName, "Billow Size");
            configUI.SetPropertyControlValue(LansaLiaPlugin.PropertyNames.Amount6, ControlInfoPropertyNames.DisplayName, string.Empty);
            configUI.SetPropertyControlValue(LansaLiaPlugin.PropertyNames.Amount6, ControlInfoPropertyNames.Description, "Alpha Transparency");
            configUI.SetPropertyControlValue(LansaLiaPlugin.PropertyNames.Amount7, ControlInfoPropertyNames.DisplayName, "Cloud Color");
            configUI.SetPropertyControlType(LansaLiaPlugin.PropertyNames.Amount7, PropertyControlType.ColorWheel);
            return configUI;
        }

        protected override void OnSetRenderInfo(PropertyBasedEffectConfigToken newToken, RenderArgs dstArgs, RenderArgs srcArgs)
        {
            // The byte cast keeps the value because the property limits it to 0–255.
            this.Amount1 = (byte)newToken.GetProperty<Int32Property>(PropertyNames.Amount1).Value;
            this.randomSeed = this.Amount1;
            this.Amount2 = (byte)newToken.GetProperty<Int32Property>(PropertyNames.Amount2).Value;
            this.randomSeed = this.Amount2;
            this.Amount3 = newToken.GetProperty<Int32Property>(PropertyNames.Amount3).Value;
            this.Amount4 = newToken.GetProperty<Int32Property>(PropertyNames.Amount4).Value;
            this.Amount5 = newToken.GetProperty<Int32Property>(PropertyNames.Amount5).Value;
            this.Amount6 = newToken.GetProperty<BooleanProperty>(PropertyNames.Amount6).Value;
            // Turns the stored 24-bit int back into an opaque ColorBgra.
            this.Amount7 = ColorBgra.FromOpaqueInt32(newToken.GetProperty<Int32Property>(PropertyNames.Amount7).Value);
            base.OnSetRenderInfo(newToken, dstArgs, srcArgs);
        }

        protected override void OnCustomizeConfigUIWindowProperties(PropertyCollection props)
        {
            // Change the effect's window title
            props[ControlInfoPropertyNames.WindowTitle].Value = "Clouds Control PlugIn - v1.2";
            base.OnCustomizeConfigUIWindowProperties(props);
        }

        protected override void OnRender(Rectangle[] rois, int startIndex, int length)
        {
            // An empty batch returns early, so rois[startIndex] is never read.
            if (length == 0)
            {
                return;
            }
            LansaLiaPlugin.RandomNumber = this.GetRandomNumberGenerator(rois, startIndex);
            for (int rectangleIndex = startIndex; rectangleIndex < startIndex + length; rectangleIndex++)
            {
                this.Render(base.DstArgs.Surface, base.SrcArgs.Surface, rois[rectangleIndex]);
            }
        }

        private Random GetRandomNumberGenerator(Rectangle[] rois, int startIndex)
        {
            Rectangle rectangle = rois[startIndex];
            // Shifts bind tighter than XOR, so this is instanceSeed ^ (randomSeed << 16) ^ (X <<
            // 8) ^ Y.
            return new Random(this.instanceSeed ^ this.randomSeed << 16 ^ rectangle.X << 8 ^ rectangle.Y);
        }

        private void Render(Surface dst, Surface src, Rectangle rect)
        {
            // The seed is rebuilt for every tile, so each tile draws the same sequence. For
            // example, Amount1 = 2 and Amount2 = 5 give 517, and each of the 65536 byte pairs
            // gives a different seed.
            Random myrandom = new Random(this.Amount1 * 256 + this.Amount2);

            // Clouds are placed over the whole selection, not the tile, so each tile computes
            // every cloud and keeps only what falls inside rect.
            Rectangle selectionBounds = base.EnvironmentParameters.GetSelection(src.Bounds).GetBoundsInt();

            int XStart = (selectionBounds.Left);
            int YStart = (selectionBounds.Top);

            int CloudThickness = this.Amount3;
            int Intensity = this.Amount4;
            // Black is laid down only when Alpha Transparency is unchecked.
            bool Blackblend = !this.Amount6;
            double BillowSize = this.Amount5;
            ColorBgra cloudcolor = this.Amount7;

            // Copies the source into the tile first, so that with transparency on, the clouds
            // blend over the original pixels.
            dst.CopySurface(src, rect.Location, rect);
        
            RenderArgs renderArgs = new RenderArgs(dst);
            Graphics g = renderArgs.Graphics;

            // The clip limits drawing to this tile, so tiles never overwrite each other.
            g.Clip = new Region(rect);
            g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
            if (Blackblend == true)
            {
                SolidBrush myblackbrush = new SolidBrush(Color.Black);
                // Covers the full selection, but the clip keeps only the part inside rect.
                g.FillRectangle(myblackbrush, new Rectangle(selectionBounds.Left, selectionBounds.Top, selectionBounds.Width, selectionBounds.Height));
                myblackbrush.Dispose();
            }
            for (int i = 0; i < CloudThickness; i++)
            {
                // The integer divisions set a floor that grows with the selection width. For width
                // 1024 and BillowSize 100, the floor is 32 + 8 = 40, giving diameters from 40 up
                // to nearly 140.
                double RandomCloudMass = (myrandom.NextDouble() * BillowSize) + ((double)(selectionBounds.Width / 32)) + ((double)(selectionBounds.Width / 128));
                System.Drawing.Drawing2D.GraphicsPath path = new System.Drawing.Drawing2D.GraphicsPath();

                // The square is centred on a random point inside the selection, so edge clouds can
                // extend past the selection bounds.
                Rectangle Surface = new Rectangle((int)(XStart + (myrandom.NextDouble() * selectionBounds.Width) - (RandomCloudMass / 2)), (int)(YStart + (myrandom.NextDouble() * selectionBounds.Height) - (RandomCloudMass / 2)), (int)(RandomCloudMass), (int)(RandomCloudMass));
                path.AddEllipse(Surface);

                using (System.Drawing.Drawing2D.PathGradientBrush brush = new System.Drawing.Drawing2D.PathGradientBrush(path))
                {
                    // With Intensity 32, the centre alpha is between 8 and 39. The maximum of 120
                    // yields at most 127, which still fits a byte.
                    cloudcolor.A = (byte)((myrandom.NextDouble() * Intensity) + 8);
                    brush.CenterColor = (Color)cloudcolor;
                    // Setting the edge alpha to 0 makes each ellipse fade from its centre to
                    // clear. cloudcolor is a struct copy, so Amount7 keeps its own value.
                    cloudcolor.A = 0x00;
                    brush.SurroundColors = new Color[] { (Color)cloudcolor };
                    g.FillEllipse(brush, Surface);
                }
                path.Dispose();
            }
            renderArgs.Dispose();
        }

        /// <summary>
        /// These initial values match the property defaults, except Amount7, whose default comes
        /// from the primary color.
        /// </summary>
        private int Amount3 = 3000;

        private int Amount4 = 32;

        private int Amount5 = 100;

        private bool Amount6 = true;

        private ColorBgra Amount7 = ColorBgra.FromBgr(0, 0, 0);

        [ThreadStatic]
        private static Random RandomNumber;

        private int randomSeed;

        private int instanceSeed;
        private byte Amount1;
        private byte Amount2;

        /// <summary>
        /// Each name is used as the key that links a property, its dialog control and its value
        /// read in OnSetRenderInfo.
        /// </summary>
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

    }
}
