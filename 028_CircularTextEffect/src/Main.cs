using PaintDotNet;
using PaintDotNet.Effects;
using PaintDotNet.IndirectUI;
using PaintDotNet.PropertySystem;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.IO;
using System.Reflection;

namespace CircularTextEffect
{
    /// <summary>
    /// Paint.NET supports the ability to display a custom attribution for each
    /// plugin; it is included in the About dialog (Menu Bar -> Help -> About)
    /// and also in the list in Effect Options, which is accessed from the
    /// Effects -> Configure Effects ... menu item.
    /// 
    /// This is all accomplished by creating a class that implements the 
    /// IPluginSupportInfo interface, and applying the PluginSupportInfo
    /// attribute to the effect class you create.
    /// </summary>
    public class PluginSupportInfo
        : IPluginSupportInfo
    {
        public string Author
        {
            get
            {
                // The [0] index requires the attribute to be present on the assembly; without it
                // this throws.
                return ((AssemblyCopyrightAttribute)GetType().Assembly.GetCustomAttributes(typeof(AssemblyCopyrightAttribute), false)[0]).Copyright;
            }
        }

        public string Copyright
        {
            get
            {
                return ((AssemblyDescriptionAttribute)GetType().Assembly.GetCustomAttributes(typeof(AssemblyDescriptionAttribute), false)[0]).Description;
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

    /// <summary>
    /// Paint.NET supports a variety of different types of extensions. This
    /// one is a Effect, specifically a 'Property Based Effect'. The
    /// other types are, at the time of this writing: FileTypes.
    /// 
    /// Property Based Effects automatically create graphical user interfaces
    /// which can let the user perform parameterized image manipulations. Most,
    /// but not all, image effects included with Paint.NET are property 
    /// based effects.
    /// 
    /// Property Based Effects are built around handling the process of showing
    /// the configuration dialog, which is itself also automatically created
    /// by examining the set of properties you have defined. The effect renders
    /// with 32-bit color depth (with an alpha channel, so 4 channels total).
    /// Effects have support for rendering with multiple processing
    /// cores for improved performance. However, you do need to perform the
    /// actual rendering of each pixel in an thread-safe way; this is discussed
    /// in more detail in the code.
    /// </summary>
    [PluginSupportInfo(typeof(PluginSupportInfo), DisplayName = "Circular text")]
    public class CircularTextEffectPlugin : PropertyBasedEffect
    {

        public static string StaticName
        {
            get
            {
                return "Circular text";
            }
        }

        public static Image StaticIcon
        {
            get
            {
                // The icon is loaded as an embedded resource found by the type's namespace plus
                // this name. A new Bitmap is created on each access.
                return new Bitmap(typeof(CircularTextEffectPlugin), "CircularTextIcon.png");
            }
        }

        public static string SubmenuName
        {
            get
            {
                return "Text Formations";
            }
        }

        /// <summary>
        /// EffectFlags.Configurable is what makes Paint.NET show the settings dialog before
        /// rendering.
        /// </summary>
        public CircularTextEffectPlugin()
            : base(StaticName,
                   StaticIcon,
                   SubmenuName,
                   EffectFlags.Configurable)
        {
        }

        // Define any additional data elements that you need for the effect
        // here. Each property item is automagically saved and restored for the
        // effect when the user change parameters, moves the history slider, etc.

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
            Amount9,
            Amount10,
            Amount11,
            Amount12,
        }

        #region UI Initialization

        /// <summary>
        /// This function defines the strings, integer ranges, default values,
        /// etc., which auto-generate the effect's UI. 
        /// </summary>
        /// <remarks>
        /// For any properties that you define, you need to add some
        /// information about them to this function so that they will appear in
        /// the effect's dialog box.
        /// </remarks>
        protected override PropertyCollection OnCreatePropertyCollection()
        {
            List<Property> props = new List<Property>();

            // For each of the following Property items, the first string 
            // argument is the name of the property. This is used to identify it
            // in the Effect class' Token class. You can treat it like a 'key'
            // in a hash table.
            //
            // The last argument is the default value. Simple ones, like for
            // BooleanProperty and DoubleProperty are pretty straightforward.
            // For more complex objects, like ColorBgra, you can supply the color
            // either as a 32-bit packed int ('(int)unchecked((uint)-1)' means 
            // white) or as a ColorBgra struct.

            ColorBgra primaryColor = EnvironmentParameters.PrimaryColor;
            ColorBgra secondaryColor = EnvironmentParameters.SecondaryColor;

            // The string is limited to 255 characters; the empty default draws nothing.
            props.Add(new StringProperty(PropertyNames.Amount1, "", 255));

            FontFamily[] families = new System.Drawing.Text.InstalledFontCollection().Families;
            // Index 0 picks the first installed family as the default.
            props.Add(new StaticListChoiceProperty(PropertyNames.Amount2, families, 0, false));

            props.Add(new BooleanProperty(PropertyNames.Amount3, false));

            props.Add(new BooleanProperty(PropertyNames.Amount4, false));

            // The font size in points, from 5 to 500. It also sets the gap to the outer guide
            // circle.
            props.Add(new DoubleProperty(PropertyNames.Amount5, 35, 5, 500));

            // The range stops at 0xffffff, with no alpha byte. That matches the hidden alpha
            // control and the opaque conversion in OnSetRenderInfo.
            props.Add(new Int32Property(PropertyNames.Amount6, ColorBgra.ToOpaqueInt32((ColorBgra)Color.Red), 0, 0xffffff));

            // Degrees. With the default 90, customTextPos is 0, so the text is centred at the top
            // of the circle (or at the bottom when anti-clockwise).
            props.Add(new DoubleProperty(PropertyNames.Amount7, 90, -180, 180));

            // The centre is given relative to the selection: (0,0) is its middle and (-1,-1) its
            // top-left corner.
            props.Add(new DoubleVectorProperty(PropertyNames.Amount8,
                                               Pair.Create(0.0, 0.0),
                                               Pair.Create(-1.0, -1.0),
                                               Pair.Create(+1.0, +1.0)));

            // Amount9 is a multiplier on each glyph's arc step; 1 keeps the measured widths.
            props.Add(new DoubleProperty(PropertyNames.Amount9, 1, 0.001, 10));

            // Amount10 is a fraction of half the shorter selection side. At 1 the circle touches
            // the nearer pair of edges, and above 1 it runs past them.
            props.Add(new DoubleProperty(PropertyNames.Amount10, 0.7, 0.01, 2));

            props.Add(new BooleanProperty(PropertyNames.Amount11, false));

            props.Add(new BooleanProperty(PropertyNames.Amount12, false));

            // Here we new up a new PropertyCollection, giving it the List we
            // built above.
            return new PropertyCollection(props);
        }

        /// <summary>
        /// This function is where we implement the configuration UI which is 
        /// auto-generated based on the list of properties returned from 
        /// OnCreatePropertyCollection().
        /// </summary>
        protected override ControlInfo OnCreateConfigUI(PropertyCollection props)
        {
            ControlInfo configUI = CreateDefaultConfigUI(props);

            /* PropertyNames.Amount1 */
            /* apply custom settings to the general property "PropertyNames.Amount1" */
            configUI.SetPropertyControlValue(PropertyNames.Amount1, ControlInfoPropertyNames.DisplayName, "Text");
            configUI.SetPropertyControlType(PropertyNames.Amount1, PropertyControlType.TextBox);
            configUI.SetPropertyControlValue(PropertyNames.Amount1, ControlInfoPropertyNames.ShowResetButton, true);

            /* PropertyNames.Amount2 */
            /* apply custom settings to the general property "PropertyNames.Amount2" */
            configUI.SetPropertyControlValue(PropertyNames.Amount2, ControlInfoPropertyNames.DisplayName, "Font");

            /* tune settings of the selection_list property "PropertyNames.Amount2" */
            PropertyControlInfo Amount2Control = configUI.FindControlForPropertyName(PropertyNames.Amount2);
            FontFamily[] families = new System.Drawing.Text.InstalledFontCollection().Families;
            foreach (FontFamily family in families)
            {
                // Sets the name the font list shows for each family.
                Amount2Control.SetValueDisplayName(family, family.Name);
            }

            /* PropertyNames.Amount3 */
            /* apply custom settings to the general property "PropertyNames.Amount3" */
            configUI.SetPropertyControlValue(PropertyNames.Amount3, ControlInfoPropertyNames.DisplayName, String.Empty);
            configUI.SetPropertyControlValue(PropertyNames.Amount3, ControlInfoPropertyNames.Description, "Bold");

            /* PropertyNames.Amount4 */
            /* apply custom settings to the general property "PropertyNames.Amount4" */
            configUI.SetPropertyControlValue(PropertyNames.Amount4, ControlInfoPropertyNames.DisplayName, String.Empty);
            configUI.SetPropertyControlValue(PropertyNames.Amount4, ControlInfoPropertyNames.Description, "Italic");

            /* PropertyNames.Amount5 */
            /* apply custom settings to the general property "PropertyNames.Amount5" */
            configUI.SetPropertyControlValue(PropertyNames.Amount5, ControlInfoPropertyNames.DisplayName, "Size");

            /* apply custom settings to the slider property "PropertyNames.Amount5" */
            configUI.SetPropertyControlValue(PropertyNames.Amount5, ControlInfoPropertyNames.SliderLargeChange, 0.25);
            configUI.SetPropertyControlValue(PropertyNames.Amount5, ControlInfoPropertyNames.SliderSmallChange, 0.05);
            configUI.SetPropertyControlValue(PropertyNames.Amount5, ControlInfoPropertyNames.UpDownIncrement, 0.01);
            configUI.SetPropertyControlValue(PropertyNames.Amount5, ControlInfoPropertyNames.DecimalPlaces, 3);

            /* PropertyNames.Amount6 */
            /* apply custom settings to the general property "PropertyNames.Amount6" */
            configUI.SetPropertyControlValue(PropertyNames.Amount6, ControlInfoPropertyNames.DisplayName, "Color");
            // The colour wheel edits the 24-bit RGB value of Amount6.
            configUI.SetPropertyControlType(PropertyNames.Amount6, PropertyControlType.ColorWheel);
            configUI.SetPropertyControlValue(PropertyNames.Amount6, ControlInfoPropertyNames.ShowHexAndAlphaControls, false);

            /* PropertyNames.Amount7 */
            /* apply custom settings to the general property "PropertyNames.Amount7" */
            configUI.SetPropertyControlValue(PropertyNames.Amount7, ControlInfoPropertyNames.DisplayName, "Text position");
            // The angle chooser edits the degrees in Amount7.
            configUI.SetPropertyControlType(PropertyNames.Amount7, PropertyControlType.AngleChooser);
            configUI.SetPropertyControlValue(PropertyNames.Amount7, ControlInfoPropertyNames.DecimalPlaces, 3);

            /* PropertyNames.Amount8 */
            /* apply custom settings to the general property "PropertyNames.Amount8" */
            configUI.SetPropertyControlValue(PropertyNames.Amount8, ControlInfoPropertyNames.DisplayName, "");

            /* apply custom settings to the slider property "PropertyNames.Amount8" */
            configUI.SetPropertyControlValue(PropertyNames.Amount8, ControlInfoPropertyNames.SliderSmallChangeX, 0.05);
            configUI.SetPropertyControlValue(PropertyNames.Amount8, ControlInfoPropertyNames.SliderLargeChangeX, 0.25);
            configUI.SetPropertyControlValue(PropertyNames.Amount8, ControlInfoPropertyNames.UpDownIncrementX, 0.01);
            configUI.SetPropertyControlValue(PropertyNames.Amount8, ControlInfoPropertyNames.SliderSmallChangeY, 0.05);
            configUI.SetPropertyControlValue(PropertyNames.Amount8, ControlInfoPropertyNames.SliderLargeChangeY, 0.25);
            configUI.SetPropertyControlValue(PropertyNames.Amount8, ControlInfoPropertyNames.UpDownIncrementY, 0.01);
            configUI.SetPropertyControlValue(PropertyNames.Amount8, ControlInfoPropertyNames.DecimalPlaces, 3);

            {
                Surface surface = this.EnvironmentParameters.SourceSurface;
                Rectangle selection = this.EnvironmentParameters.GetSelection(surface.Bounds).GetBoundsInt();
                // The underlay is the selection's area, which is exactly the area the -1..1 centre
                // coordinates map onto.
                ImageResource underlay = ImageResource.FromImage(surface.CreateAliasedBitmap(selection));
                configUI.SetPropertyControlValue(PropertyNames.Amount8, ControlInfoPropertyNames.StaticImageUnderlay, underlay);

                /* PropertyNames.Amount9 */
                /* apply custom settings to the general property "PropertyNames.Amount9" */
                configUI.SetPropertyControlValue(PropertyNames.Amount9, ControlInfoPropertyNames.DisplayName, "Character spacing");

                /* apply custom settings to the slider property "PropertyNames.Amount9" */
                configUI.SetPropertyControlValue(PropertyNames.Amount9, ControlInfoPropertyNames.SliderLargeChange, 0.25);
                configUI.SetPropertyControlValue(PropertyNames.Amount9, ControlInfoPropertyNames.SliderSmallChange, 0.05);
                configUI.SetPropertyControlValue(PropertyNames.Amount9, ControlInfoPropertyNames.UpDownIncrement, 0.01);
                configUI.SetPropertyControlValue(PropertyNames.Amount9, ControlInfoPropertyNames.DecimalPlaces, 3);

                /* PropertyNames.Amount10 */
                /* apply custom settings to the general property "PropertyNames.Amount10" */
                configUI.SetPropertyControlValue(PropertyNames.Amount10, ControlInfoPropertyNames.DisplayName, "Radius");

                /* apply custom settings to the slider property "PropertyNames.Amount10" */
                configUI.SetPropertyControlValue(PropertyNames.Amount10, ControlInfoPropertyNames.SliderLargeChange, 0.25);
                configUI.SetPropertyControlValue(PropertyNames.Amount10, ControlInfoPropertyNames.SliderSmallChange, 0.05);
                configUI.SetPropertyControlValue(PropertyNames.Amount10, ControlInfoPropertyNames.UpDownIncrement, 0.01);
                configUI.SetPropertyControlValue(PropertyNames.Amount10, ControlInfoPropertyNames.DecimalPlaces, 3);

                /* PropertyNames.Amount11 */
                /* apply custom settings to the general property "PropertyNames.Amount11" */
                configUI.SetPropertyControlValue(PropertyNames.Amount11, ControlInfoPropertyNames.DisplayName, String.Empty);
                configUI.SetPropertyControlValue(PropertyNames.Amount11, ControlInfoPropertyNames.Description, "Text direction: anti-clockwise");

                /* PropertyNames.Amount12 */
                /* apply custom settings to the general property "PropertyNames.Amount12" */
                configUI.SetPropertyControlValue(PropertyNames.Amount12, ControlInfoPropertyNames.DisplayName, String.Empty);
                // The dialog is built from this ControlInfo, so every setting above must be
                // applied before it is returned.
                configUI.SetPropertyControlValue(PropertyNames.Amount12, ControlInfoPropertyNames.Description, "Draw the circles (with Primary Color)"); return configUI; } }

        protected override void OnCustomizeConfigUIWindowProperties(PropertyCollection props)
        {
            //add help button to effect UI
            props[ControlInfoPropertyNames.WindowTitle].Value = "Circular text";   // window top title bar
            props[ControlInfoPropertyNames.WindowHelpContentType].Value = WindowHelpContentType.PlainText;
            props[ControlInfoPropertyNames.WindowHelpContent].Value = "Circular text v1.1" + "\nCopyright ©2018 by welnorix" +
              "\nAll rights reserved.";

            base.OnCustomizeConfigUIWindowProperties(props);
        }
        #endregion

        #region Render Method
        /// <summary>
        /// These defaults apply only until OnSetRenderInfo copies the token's values. The fields
        /// are written there and only read by the worker threads.
        /// </summary>
        private string Amount1 = "TEST";
        private FontFamily Amount2 = new FontFamily("Arial");
        private bool Amount3;
        private bool Amount4;
        private double Amount5 = 35.0;
        private ColorBgra Amount6 = ColorBgra.FromBgr(0, 0, 255);
        private double Amount7 = 90.0;
        private Pair<double, double> Amount8 = Pair.Create(0.0, 0.0);
        private double Amount9 = 1.0;
        private double Amount10 = 0.7;
        private bool Amount11;
        private bool Amount12;

        protected override void OnSetRenderInfo(PropertyBasedEffectConfigToken newToken, RenderArgs dstArgs, RenderArgs srcArgs)
        {
            // Handle any setup for a render here.
            // This method will be called before multiple worker threads
            // invoke your Render() method. This means you do not have to
            // worry about thread-safety for anything you do in here. However,
            // you cannot perform the actual rendering in this method, because
            // it is not called as part of a worker thread, and also Render() 
            // may be called multiple times for each call to this method.
            Amount1 = newToken.GetProperty<StringProperty>(PropertyNames.Amount1).Value;

            FontFamily Amount2_temp = (FontFamily)newToken.GetProperty<StaticListChoiceProperty>(PropertyNames.Amount2).Value;
            // Builds a separate FontFamily from the chosen family's name. The render then holds
            // its own instance rather than the one kept in the choice list.
            Amount2 = new FontFamily(Amount2_temp.Name);

            Amount3 = newToken.GetProperty<BooleanProperty>(PropertyNames.Amount3).Value;

            Amount4 = newToken.GetProperty<BooleanProperty>(PropertyNames.Amount4).Value;

            Amount5 = newToken.GetProperty<DoubleProperty>(PropertyNames.Amount5).Value;

            // FromOpaqueInt32 forces alpha to 255. The property stores only 24-bit RGB
            // (0..0xffffff), so the text colour is always opaque.
            Amount6 = ColorBgra.FromOpaqueInt32(newToken.GetProperty<Int32Property>(PropertyNames.Amount6).Value);

            Amount7 = newToken.GetProperty<DoubleProperty>(PropertyNames.Amount7).Value;

            Amount8 = newToken.GetProperty<DoubleVectorProperty>(PropertyNames.Amount8).Value;

            Amount9 = newToken.GetProperty<DoubleProperty>(PropertyNames.Amount9).Value;

            Amount10 = newToken.GetProperty<DoubleProperty>(PropertyNames.Amount10).Value;

            Amount11 = newToken.GetProperty<BooleanProperty>(PropertyNames.Amount11).Value;

            Amount12 = newToken.GetProperty<BooleanProperty>(PropertyNames.Amount12).Value;

            base.OnSetRenderInfo(newToken, dstArgs, srcArgs);
        }


        // OnRender is called for each portion of the image selection that
        // needs to be rendered. For images with no selection this will only
        // be called once. For images with a selection this will be called
        // one or more times, as needed, based on the internal architecture of
        // Paint.NET.
        protected override void OnRender(Rectangle[] rois, int startIndex, int length)
        {
            // As stated in the 'OnSetRenderInfo()' method above, you need to handle 
            // all of the rendering for the effect in this method;
            // this method will be called one or more times in a worker thread.
            if (length == 0) return;
            // Renders rois[startIndex] through rois[startIndex + length - 1], one tile per call to
            // Render.
            for (int i = startIndex; i < startIndex + length; ++i)
            {
                Render(DstArgs.Surface, SrcArgs.Surface, rois[i]);
            }
        }
        #endregion
        #region Render implementation

        // Be mindful that Render() may be called by multiple threads in
        // parallel, so be sure to always use thread-safe methods.
        private void Render(Surface dst, Surface src, Rectangle rect)
        {
            // Radius and centre come from the whole selection, not from rect, so every tile
            // computes the same circle and the tiles join up.
            Rectangle selection = EnvironmentParameters.GetSelection(src.Bounds).GetBoundsInt();
            // The guide circles use the current primary colour, not the Color property.
            Color primaryColor = (Color)EnvironmentParameters.PrimaryColor;
            // Each call first copies its tile from the source, then draws the whole text over it.
            // The clip set below keeps the drawing inside rect, so parallel calls never write
            // outside their own tile.
            dst.CopySurface(src, rect.Location, rect);
            using (RenderArgs rArgs = new RenderArgs(dst))
            {
                Graphics g = rArgs.Graphics;
                g.SmoothingMode = SmoothingMode.AntiAlias;
                g.TextRenderingHint = System.Drawing.Text.TextRenderingHint.AntiAlias;

                StringFormat format = new StringFormat();
                format.Alignment = StringAlignment.Center;
                format.LineAlignment = StringAlignment.Center;

                // This constructor takes Amount5 as an em-size in points. The style is applied
                // separately by the styled font below.
                System.Drawing.Font fnt = new System.Drawing.Font(Amount2, (float)Amount5);

                FontStyle fntStyle = FontStyle.Regular;
                if (Amount3) { fntStyle = fntStyle | FontStyle.Bold; }
                if (Amount4) { fntStyle = fntStyle | FontStyle.Italic; }

                // Without this clip, a call would draw text across tiles that other threads are
                // copying or drawing.
                g.Clip = new Region(rect);

                using (SolidBrush sb = new SolidBrush((Color)Amount6))
                {
                    // The guide circles are 5 px wide.
                    using (Pen pen1 = new Pen(primaryColor, 5))
                    {
                        // The integer division truncates before the float multiply. Example: a
                        // 801x600 selection gives 600 / 2 = 300, and 300 * 0.7 = 210 px.
                        float radius1 = Math.Min(selection.Width, selection.Height) / 2 * (float)Amount10;
                        float dia1 = 2 * radius1;
                        // The outer guide circle sits 2.5 font sizes beyond the text circle.
                        // Example: 210 + 2.5 * 35 = 297.5 px.
                        float radius2 = Math.Min(selection.Width, selection.Height) / 2 * (float)Amount10 + 2.5f * (float)Amount5;
                        float dia2 = 2 * radius2;

                        // Converts (-1,-1)-(1,1) to (left,top)-(right,bottom)
                        float centerx = (float)Math.Round((Amount8.First + 1) / 2.0 * (selection.Right - selection.Left) + selection.Left);
                        float centery = (float)Math.Round((Amount8.Second + 1) / 2.0 * (selection.Bottom - selection.Top) + selection.Top);

                        g.SmoothingMode = SmoothingMode.AntiAlias;
                        g.TextRenderingHint = System.Drawing.Text.TextRenderingHint.AntiAlias;

                        using (Font styledFnt = new Font(fnt, fntStyle))
                        {
                            // The circles are drawn before the text, so the text lies on top of
                            // them.
                            if (Amount12)
                            {
                                g.DrawEllipse(pen1, centerx - radius1, centery - radius1, dia1, dia1);
                                g.DrawEllipse(pen1, centerx - radius2, centery - radius2, dia2, dia2);
                            }
                            // The same string goes to both parameters, and only the one for the
                            // chosen direction is drawn.
                            DrawTextOnCircle(g, styledFnt, sb, radius1, centerx, centery, Amount1, Amount1);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Draws a string in a circle.
        /// </summary>
        /// <param name="g">Graphics - eg. Response.Graphics, Graphics.FromImage etc...</param>
        /// <param name="font">The font to use to draw the text.</param>
        /// <param name="brush">The color / style etc to use to draw the text.</param>
        /// <param name="radius1">The circle from which to draw the text from.</param>
        /// <param name="centerX">Horizontal center of the circle.</param>
        /// <param name="centerY">Vertical center of the circle.</param>
        /// <param name="top_text">Text along the top of the circle.</param>
        /// <param name="bottom_text">Text along the bottom of the circle.</param>
        private void DrawTextOnCircle(Graphics g, Font font, Brush brush, float radius1, float centerX, float centerY, string top_text, string bottom_text)
        {
            // Converts a pixel width into radians of arc (arc length divided by radius), so glyph
            // widths can be added to angles. Example: radius 210 and a 21 px glyph give 0.1 rad.
            double scaleFactor = 1.0f / radius1;
            using (StringFormat format = new StringFormat())
            {
                format.Alignment = StringAlignment.Center;
                format.LineAlignment = StringAlignment.Far;

                /* We specify custom text position and define angle starting rad angle where text render should start */
                float customTextPos = (float)(Amount7 - 90) * (float)Math.PI / 180;
                /* radian / degrees */
                double degrees = 180.0f / Math.PI;
                List<RectangleF> positions;
                double startRad, currentRad;
                int i, j;

                // Exactly one of the two branches runs, chosen by Amount11. Empty text measures to
                // an empty list and draws nothing.
                if (!Amount11)
                {
                    /* draw the top text, rotating the characters from left to right. */
                    positions = MeasureCharacters(g, font, top_text);

                    /* center the string at this angle. */
                    startRad = (-Math.PI / 2) - customTextPos;
                    // The start angle is -PI/2, the top of the circle, since GDI+ y grows
                    // downward, and customTextPos shifts it. The start angle is then moved back by
                    // half the string's total arc, so the string is centred on that angle.
                    for (i = 0; i < top_text.Length; i++)
                        startRad -= (positions[i].Width / 2) * scaleFactor * Amount9;

                    currentRad = startRad;

                    for (j = 0; j < top_text.Length; j++)
                    {
                        // The angle advances half a glyph width before drawing and half after, so
                        // each glyph is centred on its own arc segment. Amount9 scales both
                        // halves. Example: a 21 px glyph at radius 210 with spacing 1 moves 0.05
                        // rad each way.
                        currentRad += (positions[j].Width / 2f) * scaleFactor * Amount9;
                        double x = centerX + radius1 * Math.Cos(currentRad);
                        double y = centerY + radius1 * Math.Sin(currentRad);

                        // Adding PI/2 turns the glyph so its baseline is tangent to the circle and
                        // its top points outward. LineAlignment Far puts the glyph's bottom at the
                        // point, so the text stands just outside radius1.
                        g.RotateTransform((float)(degrees * (currentRad + (Math.PI / 2))));
                        // The rotation is applied first and the translation is appended after it,
                        // so the glyph turns about its own origin before it moves to (x, y). In
                        // the reverse order the glyph would swing about the image origin.
                        g.TranslateTransform((float)x, (float)y, MatrixOrder.Append);
                        /* draw out the current character of the string. */
                        g.DrawString(top_text[j].ToString(), font, brush, 0.0f, 0.0f, format);
                        // Without the reset, each glyph's rotation and translation would add onto
                        // the previous one.
                        g.ResetTransform();

                        currentRad += (positions[j].Width / 2f) * scaleFactor * Amount9;
                    }
                }

                if (Amount11)
                {
                    customTextPos = (float)(Amount7 - 90) * (float)Math.PI / 180;
                    positions = MeasureCharacters(g, font, bottom_text);

                    /* center the string at this angle. */
                    startRad = (Math.PI / 2) - customTextPos;

                    for (i = 0; i < bottom_text.Length; i++)
                        startRad += (positions[i].Width / 2f) * scaleFactor * Amount9;

                    currentRad = startRad;

                    format.Alignment = StringAlignment.Center;
                    // Near hangs each glyph below the point. With the rotation of currentRad -
                    // PI/2, the text again lies outside radius1 and reads upright at the bottom.
                    format.LineAlignment = StringAlignment.Near;

                    /* draw the bottom text, rotating the characters from right to left. */
                    for (i = 0; i < bottom_text.Length; i++)
                    {
                        // The angle decreases here, so the letters advance anticlockwise on
                        // screen.
                        currentRad -= (positions[i].Width / 2f) * scaleFactor * Amount9;
                        double x = centerX + radius1 * Math.Cos(currentRad);
                        double y = centerY + radius1 * Math.Sin(currentRad);

                        g.RotateTransform((float)(degrees * (currentRad - (Math.PI / 2))));
                        g.TranslateTransform((float)x, (float)y, MatrixOrder.Append);
                        /* draw out the current character of the string. */
                        g.DrawString(bottom_text[i].ToString(), font, brush, 0.0f, 0.0f, format);
                        g.ResetTransform();

                        currentRad -= (positions[i].Width / 2f) * scaleFactor * Amount9;
                    }
                }
            }
        }

        /// <summary>
        /// Determine size of text sections. Break into 32 character chunks.
        /// </summary>
        /// <param name="gr">Graphics used for measuring.</param>
        /// <param name="font"></param>
        /// <param name="text"></param>
        /// <returns></returns>
        private List<RectangleF> MeasureCharacters(Graphics gr, Font font, string text)
        {
            /* in order to scale the positioning of the characters around a path, */
            /* we MUST MeasureCharacterRanges on a maximum of 32 characters at a time. */
            /* See: http://support.microsoft.com/default.aspx?kbid=916511 */

            List<RectangleF> positions = new List<RectangleF>();

            /* build up a string of the max size, 32 chars, and measure it. */
            float posX = 0.0f;
            // GDI+ measures at most 32 character ranges per call, so the text is measured in
            // chunks. Example: 70 characters are measured as 32, 32 and 6.
            for (int pos = 0; pos < text.Length; pos += 32)
            {
                /* create the substring to measure. */
                int subStrLength = 32;
                if (pos + subStrLength >= text.Length) subStrLength = text.Length - pos;

                string subStr = text.Substring(pos, subStrLength);

                /* measure this substring by the available number of pixels. */
                List<RectangleF> measuredSizes = MeasureCharactersInWord(gr, font, subStr);

                /* initialize the position of the 1st character (if this is the 1st substring). */
                if (pos == 0) posX += measuredSizes[0].Left;

                // Left positions are accumulated from widths, but DrawTextOnCircle reads only
                // Width and the list index. The list must stay one entry per character, in order.
                for (int i = 0; i < measuredSizes.Count; i++)
                {
                    /* create a new rectangle to use the absolute position of this character. */
                    RectangleF charBounds = new RectangleF(posX, measuredSizes[i].Top, measuredSizes[i].Width, measuredSizes[i].Height);

                    /* add the absolutely positioned character to the list of characters. */
                    positions.Add(charBounds);
                    /* move to the next character, using a substring to get the proper width of kerned characters. */
                    posX += measuredSizes[i].Width;
                }
            }

            /* return the list of characters and their sizes. */
            return positions;
        }

        /// <summary>
        /// This method measures a section of the string.
        /// </summary>
        /// <param name="g"></param>
        /// <param name="font">Font style.</param>
        /// <param name="text">String to evaluate.</param>
        /// <returns></returns>
        private List<RectangleF> MeasureCharactersInWord(Graphics g, Font font, string text)
        {
            List<RectangleF> positions = new List<RectangleF>();

            using (StringFormat format = new StringFormat())
            {
                format.Alignment = StringAlignment.Near;
                format.LineAlignment = StringAlignment.Near;
                format.Trimming = StringTrimming.None;
                // Without this flag, spaces at the end of a chunk would measure as zero width and
                // the letters around them would close up.
                format.FormatFlags = StringFormatFlags.MeasureTrailingSpaces;

                /* prepare a list of all the individual characters measured in this string. */
                CharacterRange[] ranges = new CharacterRange[text.Length];
                // Each range covers one UTF-16 char. MeasureCharacterRanges returns one region per
                // range in the same order, so region index equals character index.
                for (int i = 0; i < text.Length; i++) ranges[i] = new CharacterRange(i, 1);
                format.SetMeasurableCharacterRanges(ranges);

                /* measure the string, getting the boundaries of all the characters. */
                RectangleF layout = new RectangleF(0, 0, 10000, 100);
                // All characters are measured inside one string in a single call, so the measured
                // widths come from the text as laid out together rather than from each character
                // alone.
                Region[] stringRegions = g.MeasureCharacterRanges(text, font, layout, format);

                /* go through each character in the measured string. */
                foreach (Region stringRegion in stringRegions)
                {
                    /* add them to a list of positions. */
                    positions.Add(stringRegion.GetBounds(g));
                }
            }

            return positions;
        }
        #endregion
    }
}
