/*
 * Renders a Polaroid-style frame over the image as a Paint.NET effect: a filled rectangle in one
 * palette color, an inner window that either shows the source pixels or a fixed color, and a text
 * label drawn below that window. OnCreatePropertyCollection defines the settings and
 * OnCreateConfigUI labels them. OnSetRenderInfo copies the chosen values into the Amount fields.
 * OnRender then passes each region of interest to Render, which reads only those fields. Render
 * first writes pixels and then draws the label with GDI+, clipped both to the label area and to
 * the current region.
 */
using PaintDotNet;
using PaintDotNet.Effects;
using PaintDotNet.IndirectUI;
using PaintDotNet.PropertySystem;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Text;
using System.Reflection;

namespace PolariodFrameEffect // Plugin namespace
{
    public class PluginSupportInfo :
    IPluginSupportInfo
    {
        public string Author
        {
            get
            {
                return "EvdaBex";
            }
        }


        /// <summary>
        /// Requires the assembly to carry an AssemblyCopyrightAttribute, because it indexes the
        /// first match directly; the same holds for AssemblyProductAttribute in DisplayName.
        /// </summary>
        public string Copyright
        {
            get
            {
                // Automatically access AssemblyCopyrightAttribute for copyright information.
                return ((AssemblyCopyrightAttribute)GetType().Assembly.GetCustomAttributes(typeof(AssemblyCopyrightAttribute), false)[0]).Copyright;
            }
        }

        public string DisplayName
        {
            get
            {
                // Automatically access AssemblyProductAttribute for product information.
                return ((AssemblyProductAttribute)GetType().Assembly.GetCustomAttributes(typeof(AssemblyProductAttribute), false)[0]).Product;
            }
        }


        public Version Version
        {
            get
            {
                // Automatically access the assembly for version information.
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

    [PluginSupportInfo(typeof(PluginSupportInfo), DisplayName = "PolariodFrame")]
    public class PolariodFrameEffectPlugin : PropertyBasedEffect
    {
        public static string StaticName
        {
            get
            {
                return "Polaroid Frame";
            }
        }

        /// <summary>
        /// Loads an embedded resource named relative to this type's namespace and builds a new
        /// Bitmap on every get.
        /// </summary>
        public static System.Drawing.Image StaticIcon
        {
            get
            {
                return new Bitmap(typeof(PolariodFrameEffectPlugin), "Polaroid Frame.png");
            }
        }

        /// <summary>
        /// These members key both the property collection and the config UI controls, so a property
        /// and its control must use the same member.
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



        /// <summary>
        /// Render reads these fields; OnSetRenderInfo overwrites all of them with the token's
        /// values before rendering.
        /// </summary>
        private int Amount1 = 380;
        private Pair<double, double> Amount2 = Pair.Create(0.0, 0.0);
        private bool Amount3 = false;
        private bool Amount4 = true;
        private System.Drawing.FontFamily Amount5 = new FontFamily("Arial"); 
        private int Amount6 = 12;
        private string Amount7 = "Your text here";

        /// <summary>
        /// Places the effect in the Render submenu and marks it configurable so the dialog from
        /// OnCreateConfigUI is shown.
        /// </summary>
        public PolariodFrameEffectPlugin()
            : base(StaticName, StaticIcon, SubmenuNames.Render, EffectFlags.Configurable)
        {

        }

        protected override PropertyCollection OnCreatePropertyCollection()
        {
            List<Property> props = new List<Property>();

            // Frame size is limited to 20..1000 and scales every frame and window dimension in
            // Render.
            props.Add(new Int32Property(PropertyNames.Amount1, 380, 20, 1000));
            // Each axis ranges from -1 to 1; Render maps (0,0) to the centre of the selection's
            // bounding box.
            props.Add(new
            DoubleVectorProperty(PropertyNames.Amount2,
            Pair.Create(0.0, 0.0),
            Pair.Create(-1.0, -1.0),
            Pair.Create(1.0, 1.0)));
            props.Add(new BooleanProperty(PropertyNames.Amount3, false));
            props.Add(new BooleanProperty(PropertyNames.Amount4, true));

            // The default index 0 selects the first installed family, not Arial, so the field's
            // Arial default is replaced once OnSetRenderInfo runs.
            System.Drawing.FontFamily[] families = new InstalledFontCollection().Families;
            props.Add(new StaticListChoiceProperty(PropertyNames.Amount5, families, 0, false));
                     
                
            props.Add(new Int32Property(PropertyNames.Amount6, 12, 8, 48));
            // Defaults to an empty label with at most 255 characters, so the field's initial text
            // is never drawn.
            props.Add(new StringProperty(PropertyNames.Amount7, "", 255));

            return new PropertyCollection(props);
        }

        protected override ControlInfo OnCreateConfigUI(PropertyCollection props)
        {
            ControlInfo configUI = CreateDefaultConfigUI(props);

            // - configUI is the object that represents your config screen
            // - configUI already contains the UI for sliders, check boxes
            
            configUI.SetPropertyControlValue(PropertyNames.Amount1, ControlInfoPropertyNames.DisplayName, "Frame Size");
            configUI.SetPropertyControlValue(PropertyNames.Amount2, ControlInfoPropertyNames.DisplayName, "Frame Position");
            configUI.SetPropertyControlValue(PropertyNames.Amount2, ControlInfoPropertyNames.SliderSmallChangeX, 0.05);
            configUI.SetPropertyControlValue(PropertyNames.Amount2, ControlInfoPropertyNames.SliderLargeChangeX, 0.25);
            configUI.SetPropertyControlValue(PropertyNames.Amount2, ControlInfoPropertyNames.UpDownIncrementX, 0.01);
            configUI.SetPropertyControlValue(PropertyNames.Amount2, ControlInfoPropertyNames.SliderSmallChangeY, 0.05);
            configUI.SetPropertyControlValue(PropertyNames.Amount2, ControlInfoPropertyNames.SliderLargeChangeY, 0.25);
            configUI.SetPropertyControlValue(PropertyNames.Amount2, ControlInfoPropertyNames.UpDownIncrementY, 0.01);

            // The source image is aliased into a bitmap and shown beneath the position control, so
            // the user places the frame directly on the picture.
            Surface source = this.EnvironmentParameters.SourceSurface;
            Bitmap sourceBitmap = source.CreateAliasedBitmap();
            ImageResource sourceImageResource = ImageResource.FromImage(sourceBitmap);
            configUI.SetPropertyControlValue(PropertyNames.Amount2, ControlInfoPropertyNames.StaticImageUnderlay, sourceImageResource);

            // An empty display name leaves only the description beside each checkbox.
            configUI.SetPropertyControlValue(PropertyNames.Amount3, ControlInfoPropertyNames.DisplayName, string.Empty);
            configUI.SetPropertyControlValue(PropertyNames.Amount3, ControlInfoPropertyNames.Description, "Swap Colors");
            
            configUI.SetPropertyControlValue(PropertyNames.Amount4, ControlInfoPropertyNames.DisplayName, string.Empty);
            configUI.SetPropertyControlValue(PropertyNames.Amount4, ControlInfoPropertyNames.Description, "Develop Image");

            configUI.SetPropertyControlValue(PropertyNames.Amount5, ControlInfoPropertyNames.DisplayName, "Choose Font");
            PropertyControlInfo Amount5Control = configUI.FindControlForPropertyName(PropertyNames.Amount5);

            // Labels each font choice with its family name instead of the object's default string.
            System.Drawing.FontFamily[] families = new InstalledFontCollection().Families;
            foreach (FontFamily family in families)
                Amount5Control.SetValueDisplayName(family, family.Name);
           
            configUI.SetPropertyControlValue(PropertyNames.Amount6, ControlInfoPropertyNames.DisplayName, "Font Size");

            configUI.SetPropertyControlValue(PropertyNames.Amount7, ControlInfoPropertyNames.DisplayName, "Polaroid Label");

            

            return configUI;
        }


        /// <summary>
        /// Runs before rendering and is the only place the fields change, so Render sees one
        /// consistent set of values.
        /// </summary>
        protected override void OnSetRenderInfo(PropertyBasedEffectConfigToken newToken, RenderArgs dstArgs, RenderArgs srcArgs)
        {
            Amount1 = newToken.GetProperty<Int32Property>(PropertyNames.Amount1).Value;
            Amount2 = newToken.GetProperty<DoubleVectorProperty>(PropertyNames.Amount2).Value;
            Amount3 = newToken.GetProperty<BooleanProperty>(PropertyNames.Amount3).Value;
            Amount4 = newToken.GetProperty<BooleanProperty>(PropertyNames.Amount4).Value;
            FontFamily Font = (FontFamily)newToken.GetProperty<StaticListChoiceProperty>(PropertyNames.Amount5).Value;
            // Stores a fresh FontFamily built from the chosen name; Render uses only Amount5.Name.
            Amount5 = new FontFamily(Font.Name);
            Amount6 = newToken.GetProperty<Int32Property>(PropertyNames.Amount6).Value;
            Amount7 = newToken.GetProperty<StringProperty>(PropertyNames.Amount7).Value;

            base.OnSetRenderInfo(newToken, dstArgs, srcArgs);
        }

        protected override void OnCustomizeConfigUIWindowProperties(PropertyCollection props)
        {
            props[ControlInfoPropertyNames.WindowTitle].Value = "Polaroid Frame - (c) 2010 EvdaBex";
            base.OnCustomizeConfigUIWindowProperties(props);
        }

        protected override void OnRender(Rectangle[] rois, int startIndex, int length)
        {
            if (length == 0) return;
            for (int i = startIndex; i < startIndex + length; ++i)
            {
                Render(DstArgs.Surface, SrcArgs.Surface, rois[i]);
            }
        }

        void Render(Surface dst, Surface src, Rectangle rect)
        {
            // Positions are relative to the selection's bounding box, not the whole image.
            Rectangle selection = this.EnvironmentParameters.GetSelection(src.Bounds).GetBoundsInt();

            // Maps -1..1 to 0..1: -1 gives 0, 0 gives 0.5, 1 gives 1.
            double XNormal = (Amount2.First + 1.0) / 2.0;
            double YNormal = (Amount2.Second + 1.0) / 2.0;
            // The offset is the selection width times the normalised value, measured from
            // selection.Left; e.g. left 0, width 800 and 0.0 give XOffset 400.
            int XOffset = selection.Left + (int)Math.Round((XNormal * (selection.Right - selection.Left)));
            int YOffset = selection.Top + (int)Math.Round((YNormal * (selection.Bottom - selection.Top)));

            ColorBgra primaryColor = this.EnvironmentParameters.PrimaryColor;
            ColorBgra secondaryColor = this.EnvironmentParameters.SecondaryColor;
            ColorBgra newColor;

            // Integer arithmetic throughout; with Amount1 380, the half-height is 380*1350/2000 =
            // 256 and the half-width 380*1100/2000 = 209, so the frame spans 513 by 419 pixels
            // inclusive.
            int borderTop = YOffset - Amount1 * 1350 / 2000;
            int borderBot = YOffset + Amount1 * 1350 / 2000;
            int borderLeft = XOffset - Amount1 * 1100 / 2000;
            int borderRight = XOffset + Amount1 * 1100 / 2000;

            // With Amount1 380, the window starts 28 rows below the frame top and is (190*2) = 380
            // rows tall; an odd Amount1 such as 381 also gives 380. Its half-width is 380*975/2000
            // = 185.
            int textTop = borderTop + Amount1 * 75 /  1000;
            int textBottom = textTop + ((Amount1 / 2) *2);
            int textLeft = XOffset - Amount1 * 975 / 2000;
            int textRight = XOffset + Amount1 * 975 / 2000;

            // The frame is filled with primaryColor and the label drawn with secondaryColor, so
            // the default false fills the frame with the palette's secondary color and writes the
            // text in the primary.
            if (Amount3 == true)
            {
                primaryColor = this.EnvironmentParameters.PrimaryColor;
                secondaryColor = this.EnvironmentParameters.SecondaryColor;
            }
            else
            {
                secondaryColor = this.EnvironmentParameters.PrimaryColor;
                primaryColor = this.EnvironmentParameters.SecondaryColor;
            }

            for (int y = rect.Top; y < rect.Bottom; ++y)
            {
                for (int x = rect.Left; x < rect.Right; ++x)
                {
                    newColor = src[x, y];
                    // Frame bounds are inclusive while the window test below is strict, so a
                    // one-pixel frame-coloured edge remains around the window.
                    if (x >= borderLeft & x <= borderRight & y >= borderTop & y <= borderBot)
                    {
                        newColor=primaryColor;
                        if (x > textLeft && x < textRight && y > textTop && y < textBottom)
                        {
                            // When false, only R, G and B are replaced, so the window keeps
                            // primaryColor's alpha.
                            switch (Amount4)
                            {
                                case(false):
                                    newColor.R = 132;
                                    newColor.G = 81;
                                    newColor.B = 59;                                              
                                    break;
                                case(true):
                                    newColor = src[x, y];
                                    break;
                            }
                            
                        }
                        
                    }
                    // Pixels outside the frame are copied unchanged from the source.
                    dst[x, y] = newColor;
                }
            }
            // Text is drawn after the pixel pass so that it sits on top of the frame fill.
            try
            {
                RenderArgs ra = new RenderArgs(dst);
                Graphics g = ra.Graphics;
                g.SmoothingMode = SmoothingMode.AntiAlias;
                // The label box starts Amount1*40/1000 below the window (15 for 380), is
                // Amount1*975/1000 wide (370, matching the window) and reaches the frame bottom.
                Rectangle rectB = new Rectangle(textLeft, textBottom + Amount1 * 40 / 1000, Amount1 * 975 / 1000, borderBot - (textBottom + Amount1 * 40 / 1000));
                Region newtextclip = new Region(rectB);
                
                g.Clip = newtextclip;
                // Each call draws the whole string but clips it to its own rectangle, so a label
                // that crosses several regions is assembled piece by piece.
                g.IntersectClip(rect);
                SolidBrush drawBrush = new SolidBrush(System.Drawing.Color.FromArgb(secondaryColor.A, secondaryColor.R, secondaryColor.G, secondaryColor.B));
                // Amount6 sets the size in points of a font built from the chosen family name.
                System.Drawing.Font fonttodraw = new System.Drawing.Font(Amount5.Name, Amount6);
                g.TextRenderingHint = TextRenderingHint.AntiAliasGridFit;
                g.DrawString(Amount7, fonttodraw, drawBrush, textLeft, (textBottom + Amount1*40/1000));
                fonttodraw.Dispose();
                drawBrush.Dispose();
                newtextclip.Dispose();
                ra.Dispose();
            }
            catch
                {
                    //if text does not fit or is not applied correctly the plugin will still work
                }

            }
          }
    }
