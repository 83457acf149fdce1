/*
 * Draws a block of text on the image, centred on a point picked inside the selection, with an
 * optional outline stroke and a solid or linear-gradient fill. OnCreatePropertyCollection declares
 * the settings and their rules, and OnCreateConfigUI labels them and shows the selected image
 * behind the location picker. OnSetRenderInfo copies the chosen values into the Amount fields
 * before rendering. OnRender passes each region to Render, which only reads those fields. Render
 * copies the source region, builds the text as a path, and clips all drawing to that region, so
 * each call changes only its own pixels.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Text;
using PaintDotNet;
using PaintDotNet.Effects;
using PaintDotNet.Rendering;
using PaintDotNet.Threading;
using PaintDotNet.PropertySystem;
using PaintDotNet.IndirectUI;

namespace OutlinedGradientTextEffect
{
    [PluginSupportInfo(typeof(OutlinedGradientTextEffect.PluginSupportInfo), DisplayName="Outlined / Gradient text")]
    public class OutlinedGradientTextEffectPlugin
            : PropertyBasedEffect
    {
        /// <summary>
        /// Keys for the settings; OnSetRenderInfo reads each value back by the same key, and the
        /// trailing comments give each key's meaning.
        /// </summary>
        public enum PropertyNames
        {
            Amount1, //string - text
            Amount2, //dropdown - font family
            Amount3, //slider - font size
            Amount4, //int slider - outline width
            Amount5, //color - outline color above 0
            Amount6, //color - fill color
            Amount7, // choice (solid, vertical gradient, horizontal gradient, diagonal gradient, reverse diagonal gradient)
            Amount8, // secondary color
            Amount9, // gradient blend amount
            Amount10 // offset
        }

        /// <summary>
        /// Order matters: OnSetRenderInfo casts the chosen member to int, and Render treats 0 as
        /// solid, 1 vertical, 2 horizontal, 3 diagonal and 4 reverse diagonal, matching the display
        /// names set in OnCreateConfigUI.
        /// </summary>
        public enum Amount7Options
        {
            Amount7Option1,
            Amount7Option2,
            Amount7Option3,
            Amount7Option4,
            Amount7Option5
        }

        public static string StaticName
        {
            get
            {
                return "Outlined / Gradient text";
            }
        }

        public static Image StaticIcon
        {
            get
            {
        		// Loads an embedded resource found relative to this type's namespace, creating a
        		// new Bitmap on every read.
        		return new Bitmap(typeof(OutlinedGradientTextEffectPlugin), "outlinedText_icon.png");
            }
        }

        public static string SubmenuName
        {
            get
            {
                return "Text Formations";
            }
        }

        public OutlinedGradientTextEffectPlugin()
            : base(StaticName, StaticIcon, SubmenuName, EffectFlags.Configurable)
        {
        }

        // default values
        string Amount1 = "TEST";
        /// <summary>
        /// These starting values are replaced by OnSetRenderInfo before any render runs.
        /// </summary>
        FontFamily Amount2 = new FontFamily("Arial");
        int Amount3 = 72;
        int Amount4 = 8;
        ColorBgra Amount5 = ColorBgra.FromBgr(0, 0, 0);
        ColorBgra Amount6 = ColorBgra.FromBgr(255, 255, 255);
        byte Amount7 = 0;
        ColorBgra Amount8 = ColorBgra.FromBgr(0, 0, 0);
        double Amount9 = 1;
        /// <summary>
        /// Both components range from -1 to 1; Render maps them onto the selection's bounds.
        /// </summary>
        Pair<double, double> Amount10 = Pair.Create(0.0, 0.0);

        protected override PropertyCollection OnCreatePropertyCollection()
        {
            List<Property> props = new List<Property>();
            // Copies of the primary and secondary colors with alpha forced to 255, because the
            // color settings below store only opaque RGB in the range 0 to 0xffffff.
            var pc = EnvironmentParameters.PrimaryColor;
            pc.A = 255;
            ColorBgra sc = this.EnvironmentParameters.SecondaryColor;
            sc.A = 255;
            // The text defaults to empty, which Render replaces with a single space.
            props.Add(new StringProperty(PropertyNames.Amount1, "", 32767));
            var families = new System.Drawing.Text.InstalledFontCollection().Families;
            // Index 0 selects the first installed family; OnCreateConfigUI enumerates the same
            // collection again to label each entry.
            props.Add(new StaticListChoiceProperty(PropertyNames.Amount2, families, 0, false));
            props.Add(new Int32Property(PropertyNames.Amount3, 72, 2, 400));
            props.Add(new Int32Property(PropertyNames.Amount4, 8, 0, 100));
            // The outline and secondary fill default to the primary color, and the fill defaults
            // to the secondary color.
            props.Add(new Int32Property(PropertyNames.Amount5, pc.ToOpaqueInt32(), 0x0, 0xffffff));
            props.Add(new Int32Property(PropertyNames.Amount6, sc.ToOpaqueInt32(), 0x0, 0xffffff));
            // Enum.IsDefined is true for 0, so the default is always Amount7Option1, the solid
            // fill.
            Amount7Options amount7Default = (Enum.IsDefined(typeof(Amount7Options), 0)) ? (Amount7Options)0 : Amount7Options.Amount7Option1;
            props.Add(StaticListChoiceProperty.CreateForEnum(PropertyNames.Amount7, amount7Default, false));
            props.Add(new Int32Property(PropertyNames.Amount8, pc.ToOpaqueInt32(), 0x0, 0xffffff));
            props.Add(new DoubleProperty(PropertyNames.Amount9, 1, 0.0, 1.0));
            props.Add(new DoubleVectorProperty(PropertyNames.Amount10, Pair.Create(0.0, 0.0), Pair.Create(-1.0, -1.0), Pair.Create(1.0, 1.0)));

            List<PropertyCollectionRule> propRules = new List<PropertyCollectionRule>();
            // The secondary color and reflection point are read-only while Solid Fill is chosen;
            // Render then gives both gradient ends the same color, so they would have no visible
            // effect.
            propRules.Add(new ReadOnlyBoundToValueRule<object,StaticListChoiceProperty>("Amount8","Amount7",Amount7Options.Amount7Option1,false));
            propRules.Add(new ReadOnlyBoundToValueRule<object,StaticListChoiceProperty>("Amount9","Amount7",Amount7Options.Amount7Option1,false));
            return new PropertyCollection(props, propRules);
        }

        protected override ControlInfo OnCreateConfigUI(PropertyCollection props)
        {
            ControlInfo ui = CreateDefaultConfigUI(props);
            ui.SetPropertyControlValue(PropertyNames.Amount1, ControlInfoPropertyNames.DisplayName, "Text");
            ui.SetPropertyControlType(PropertyNames.Amount1, PropertyControlType.TextBox);
            ui.SetPropertyControlValue(PropertyNames.Amount1, ControlInfoPropertyNames.Multiline, true);
            
            ui.SetPropertyControlValue(PropertyNames.Amount2, ControlInfoPropertyNames.DisplayName, "Font");
            // Without these display names, each FontFamily entry in the dropdown would not be
            // shown by its Name.
            PropertyControlInfo FontControl = ui.FindControlForPropertyName(PropertyNames.Amount2);
            var families = new System.Drawing.Text.InstalledFontCollection().Families;
            foreach (FontFamily family in families)
			{
               FontControl.SetValueDisplayName(family, family.Name);
			}
			
            ui.SetPropertyControlValue(PropertyNames.Amount3, ControlInfoPropertyNames.DisplayName, "Font size");
            ui.SetPropertyControlValue(PropertyNames.Amount4, ControlInfoPropertyNames.DisplayName, "Outline size");
            ui.SetPropertyControlValue(PropertyNames.Amount5, ControlInfoPropertyNames.DisplayName, "Outline color");
            ui.SetPropertyControlType(PropertyNames.Amount5, PropertyControlType.ColorWheel);
            ui.SetPropertyControlValue(PropertyNames.Amount6, ControlInfoPropertyNames.DisplayName, "Fill color");
            ui.SetPropertyControlType(PropertyNames.Amount6, PropertyControlType.ColorWheel);
            ui.SetPropertyControlValue(PropertyNames.Amount7, ControlInfoPropertyNames.DisplayName, "Fill Type");
            PropertyControlInfo FillControl = ui.FindControlForPropertyName(PropertyNames.Amount7);
            FillControl.SetValueDisplayName(Amount7Options.Amount7Option1, "Solid Fill");
            FillControl.SetValueDisplayName(Amount7Options.Amount7Option2, "Vertical Gradient");
            FillControl.SetValueDisplayName(Amount7Options.Amount7Option3, "Horizontal Gradient");
            FillControl.SetValueDisplayName(Amount7Options.Amount7Option4, "Diagonal Gradient");
            FillControl.SetValueDisplayName(Amount7Options.Amount7Option5, "Reverse Diagonal Gradient");
            ui.SetPropertyControlValue(PropertyNames.Amount8, ControlInfoPropertyNames.DisplayName, "Secondary Fill Color");
            ui.SetPropertyControlType(PropertyNames.Amount8, PropertyControlType.ColorWheel);
            ui.SetPropertyControlValue(PropertyNames.Amount9, ControlInfoPropertyNames.DisplayName, "Reflection point");
            // Step sizes suit the 0 to 1 range of the reflection point.
            ui.SetPropertyControlValue(PropertyNames.Amount9, ControlInfoPropertyNames.SliderLargeChange, 0.25);
            ui.SetPropertyControlValue(PropertyNames.Amount9, ControlInfoPropertyNames.SliderSmallChange, 0.05);
            ui.SetPropertyControlValue(PropertyNames.Amount9, ControlInfoPropertyNames.UpDownIncrement, 0.01);
            ui.SetPropertyControlValue(PropertyNames.Amount9, ControlInfoPropertyNames.DecimalPlaces, 3);

            ui.SetPropertyControlValue(PropertyNames.Amount10, ControlInfoPropertyNames.DisplayName, "Location");
            ui.SetPropertyControlValue(PropertyNames.Amount10, ControlInfoPropertyNames.SliderSmallChangeX, 0.05);
            ui.SetPropertyControlValue(PropertyNames.Amount10, ControlInfoPropertyNames.SliderLargeChangeX, 0.25);
            ui.SetPropertyControlValue(PropertyNames.Amount10, ControlInfoPropertyNames.UpDownIncrementX, 0.01);
            ui.SetPropertyControlValue(PropertyNames.Amount10, ControlInfoPropertyNames.SliderSmallChangeY, 0.05);
            ui.SetPropertyControlValue(PropertyNames.Amount10, ControlInfoPropertyNames.SliderLargeChangeY, 0.25);
            ui.SetPropertyControlValue(PropertyNames.Amount10, ControlInfoPropertyNames.UpDownIncrementY, 0.01);
            ui.SetPropertyControlValue(PropertyNames.Amount10, ControlInfoPropertyNames.DecimalPlaces, 3);

            // The bounding box of the selection in the source image is shown behind the location
            // picker, so the picker's -1 and 1 line up with the selection edges that Render maps
            // them to.
            Rectangle sel = EnvironmentParameters.GetSelection(EnvironmentParameters.SourceSurface.Bounds).GetBoundsInt();
            ImageResource imgres = ImageResource.FromImage(EnvironmentParameters.SourceSurface.CreateAliasedBitmap(sel));
            ui.SetPropertyControlValue(PropertyNames.Amount10, ControlInfoPropertyNames.StaticImageUnderlay, imgres);
            return ui;
        }

        protected override void OnCustomizeConfigUIWindowProperties(PropertyCollection props)
        {
            // Change the effect's window title
            props[ControlInfoPropertyNames.WindowTitle].Value = "Outlined / Gradient text";
            // Add help button to effect UI
            props[ControlInfoPropertyNames.WindowHelpContentType].Value = WindowHelpContentType.PlainText;
            props[ControlInfoPropertyNames.WindowHelpContent].Value =  
                                "Outlined / Gradient text v1.0" +
                                "\nCopyright ©2018 by Jane Roe & John Doe" +
                                "\nAll rights reserved.";
            // The base call comes after the title and help text are set.
            base.OnCustomizeConfigUIWindowProperties(props);
        }

        protected override void OnSetRenderInfo(PropertyBasedEffectConfigToken newToken, RenderArgs dstArgs, RenderArgs srcArgs)
        {
            // Each setting is copied out of the token into its field, which Render then reads.
            Amount1 = ((StringProperty)newToken.GetProperty(PropertyNames.Amount1)).Value;
            var fam = (FontFamily)((StaticListChoiceProperty)newToken.GetProperty(PropertyNames.Amount2)).Value;
            // A new FontFamily is created from the chosen family's name instead of keeping the
            // list's object.
            Amount2 = new FontFamily(fam.Name);
            Amount3 = ((Int32Property)newToken.GetProperty(PropertyNames.Amount3)).Value;
            Amount4 = ((Int32Property)newToken.GetProperty(PropertyNames.Amount4)).Value;
            // FromOpaqueInt32 gives an alpha of 255, so the outline and fill colors are fully
            // opaque.
            Amount5 = (ColorBgra.FromOpaqueInt32(((Int32Property)newToken.GetProperty(PropertyNames.Amount5)).Value));
            Amount6 = (ColorBgra.FromOpaqueInt32(((Int32Property)newToken.GetProperty(PropertyNames.Amount6)).Value));
            // The chosen enum value is boxed, so it is unboxed to int and then narrowed to a byte
            // from 0 to 4.
            Amount7 = (byte)(int)((StaticListChoiceProperty)newToken.GetProperty(PropertyNames.Amount7)).Value;
            Amount8 = (ColorBgra.FromOpaqueInt32(((Int32Property)newToken.GetProperty(PropertyNames.Amount8)).Value));
            Amount9 = ((DoubleProperty)newToken.GetProperty(PropertyNames.Amount9)).Value;
            Amount10 = ((DoubleVectorProperty)newToken.GetProperty(PropertyNames.Amount10)).Value;
            base.OnSetRenderInfo(newToken, dstArgs, srcArgs);
        }

        /// <summary>
        /// Renders the rectangles from startIndex through startIndex + length - 1 one by one.
        /// </summary>
        protected override void OnRender(Rectangle[] rois, int startIndex, int length)
        {
            if (length == 0) return;
            for (int i = startIndex; i < startIndex + length; i++)
            {
                Render(DstArgs.Surface, SrcArgs.Surface, rois[i]);
            }
        }

        private void Render(Surface dst, Surface src, Rectangle rect)
        {

            // The selection bounds are recomputed for every rectangle and used only to place the
            // text.
            Rectangle sel = EnvironmentParameters.GetSelection(src.Bounds).GetBoundsInt();
            // The source pixels of this region are copied first, so the text is drawn over the
            // original image and untouched areas stay unchanged.
            dst.CopySurface(src, rect.Location, rect);

            // Maps -1..1 onto left..right: with left 0 and right 200, First 0 gives 1/2*200 = 100
            // (the centre), -1 gives 0, and 1 gives 200. The next line does the same for the
            // vertical axis.
            int px = (int)Math.Round((Amount10.First + 1)/2 * (sel.Right - sel.Left) + sel.Left);
            int py = (int)Math.Round((Amount10.Second + 1)/2 * (sel.Bottom - sel.Top) + sel.Top);
            

            string text = Amount1;
            // An empty string becomes one space, so measuring and the path both get a single
            // character that draws nothing visible.
            if (text == "")
                text = " ";
            
            FontFamily font = Amount2;
            int fontSize = Amount3;
            int outlineWidth = Amount4;
            Color outlineColor = (Color)Amount5;
            byte outlineAlpha = 255;
          
            // This Graphics draws onto the destination surface and is disposed at the end of
            // Render.
            Graphics g = new RenderArgs(dst).Graphics;

            g.SmoothingMode = SmoothingMode.AntiAlias;
            g.TextRenderingHint = TextRenderingHint.AntiAlias;

            // With both alignments centred, the point passed to AddString becomes the middle of
            // the text block, so (px, py) is the text's centre.
            StringFormat format = new StringFormat();
            format.Alignment = StringAlignment.Center;
            format.LineAlignment = StringAlignment.Center;

            ColorBgra fillColor1 = Amount6;
            ColorBgra fillColor2 = Amount8;            
            
            // For a solid fill, both gradient ends get the fill color, so the brush paints a
            // single color.
            if (Amount7 == 0)
                fillColor2 = fillColor1;


            SizeF textSize;

            textSize = default(SizeF);
            // The measured width and height of the text, with the size in points, set where the
            // gradient starts and ends.
            textSize = g.MeasureString(text, new Font(Amount2, Amount3));

            // The default end points are used only for the solid fill, where both colors are equal
            // and the direction makes no difference.
            int x1 = 0;
			int y1 = 0;
			int x2 = 1;
			int y2 = 1;
		
            switch ((int) Amount7)
		    {
		        // Vertical: runs from the top to the bottom of the measured box at px; with py 100
		        // and height 40, y1 is 80 and y2 is 120.
		        case 1:
		        {
		            x1 = px;
                    x2 = px;
                    y1 = (int) (py - textSize.Height / 2);
                    y2 = (int) (py + textSize.Height / 2);
				    break;
		        }
		        // Horizontal: runs from the left to the right edge of the measured box at py.
		        case 2:
		        {
		            x1 = (int) (px - textSize.Width / 2);
                    x2 = (int) (px + textSize.Width / 2);
                    y1 = py;
                     y2 = py;
				    break;
		        }
		        // Diagonal: runs from the top-left to the bottom-right corner of the measured box.
		        case 3:
		        {
		            x1 = (int) (px - textSize.Width / 2);
					y1 = (int) (py - textSize.Height / 2);
					x2 = (int) (px + textSize.Width / 2);
					y2 = (int) (py + textSize.Height / 2);
				break;
		        }
		        // Reverse diagonal: runs from the top-right to the bottom-left corner.
		        case 4:
		        {
		            x1 = (int) (px + textSize.Width / 2);
					y1 = (int) (py - textSize.Height / 2);
					x2 = (int) (px - textSize.Width / 2);
					y2 = (int) (py + textSize.Height / 2);
				break;
		        }
		   }
			
            using (GraphicsPath path = new GraphicsPath())
            using (Pen p = new Pen(Color.FromArgb(outlineAlpha, outlineColor), outlineWidth))
            using (System.Drawing.Drawing2D.LinearGradientBrush brush = new System.Drawing.Drawing2D.LinearGradientBrush(new Point(x1, y1), new Point(x2, y2), (Color)fillColor1, (Color)fillColor2))
            {
                // The fill reaches the secondary color at the focus fraction along the gradient
                // and fades back to the fill color at both ends; 1 gives a plain fill-to-secondary
                // ramp, and 0.5 puts the secondary color in the middle.
                brush.SetBlendTriangularShape((float)Amount9);
                // The path can span several regions, so clipping keeps this call's drawing inside
                // its own rectangle.
                g.Clip = new Region(rect);

                FontFamily fam;
                try
                {
                    // If a family can no longer be created from its name, Arial is used instead.
                    fam = new FontFamily(font.Name);
                }
                catch
                {
                    fam = new FontFamily("Arial");
                }
                // Round joins keep thick outlines from forming spikes at sharp corners of the
                // glyphs.
                p.LineJoin = System.Drawing.Drawing2D.LineJoin.Round;
                // Converts points to pixels with DpiY / 72, so 72 points at 96 dpi gives an em
                // size of 96 pixels; style 0 is regular.
                path.AddString(text, fam, 0, (g.DpiY * (int)fontSize) / 72, new PointF(px, py), format);

                // The pen is centred on the path and the fill is painted after it, so the fill
                // covers the inner half of the stroke; a width of 8 shows about 4 pixels outside
                // the glyphs, and 0 skips the outline.
                if (Amount4 > 0)
                    g.DrawPath(p, path);

                g.FillPath(brush, path);
            }

            g.Dispose();
        }
    }
}
