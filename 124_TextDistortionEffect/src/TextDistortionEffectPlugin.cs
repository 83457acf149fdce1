/*
 * Turns a text string into a filled, warped GDI+ path and draws it onto a Paint.NET surface.
 * OnSetupOptions builds the dialog. OnSetRenderInfo copies the chosen values from the config token
 * into the AmountN fields. OnRender then calls Render for each region, and Render reads only those
 * fields. Render builds the text path centred in the selection, can outline the chosen shape's
 * envelope in green, picks one of twenty IDistortion shapes by index for a DistortionService, can
 * plot a distorted dot grid, fills the distorted text, and can overlay the undistorted text. The
 * guide switch, the shape switch and the Spot read-only handler all use the same index 0 to 19, so
 * the three must stay aligned.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

using OptionBased.Effects;
using PaintDotNet.Effects;
using PaintDotNet;
using OptionControls;
using ControlExtensions;

using TextDistortionEffect.Distortions;
using System.Drawing.Text;
using System.Drawing.Imaging;


namespace TextDistortionEffect
    {
    /// <summary>
    /// The attribute links the effect to the PluginSupportInfo type and sets the name shown for it.
    /// </summary>
    [PluginSupportInfo(typeof(PluginSupportInfo), DisplayName = "Text Distortion")]
    public class TextDistortionEffectPlugin : OptionBasedEffect
        {

        #region special

        /// <summary>
        /// Text size from the Size slider (10 to 500). It is passed as the em size to
        /// GraphicsPath.AddString.
        /// </summary>
        private double Amount1 = 0;
        /// <summary>
        /// Fill colour of the distorted text, alpha included.
        /// </summary>
        private Color Amount2 = Color.Black;
        /// <summary>
        /// Distortion intensity in -10 to 10. Every shape scales its offsets by the text bounds
        /// height times this value, so the sign flips the direction of the bend.
        /// </summary>
        private double Amount3 = 0;
        /// <summary>
        /// True when the View bounds box is checked. Render then draws the green guide outline.
        /// </summary>
        private bool Amount4 = false;
        /// <summary>
        /// Text drawn by Render, centred on the selection.
        /// </summary>
        private string Amount5 = "";
        /// <summary>
        /// Font family from the combined font option. Render creates a new FontFamily from its
        /// name.
        /// </summary>
        private FontFamily Amount6 = new FontFamily("Arial");
       
        /// <summary>
        /// True when the View grid box is checked. Render then plots distorted sample points in
        /// red.
        /// </summary>
        private bool Amount8 = false;
        /// <summary>
        /// Font style flags, cast to int for GraphicsPath.AddString.
        /// </summary>
        private FontStyle Amount7 = FontStyle.Regular;
        /// <summary>
        /// Shape index 0 to 19. The guide switch, the shape switch and the Spot read-only rule all
        /// use this same numbering.
        /// </summary>
        private byte Amount9 = 0;
        /// <summary>
        /// True when the View source box is checked. Render then paints the undistorted text and
        /// its bounds on top.
        /// </summary>
        private bool Amount10 = false;
        /// <summary>
        /// Spot position as a fraction of the text width, 0 to 1. For the wave shape
        /// OnSetRenderInfo adds 0.5 to it.
        /// </summary>
        private double Amount11 = 1;
        /// <summary>
        /// 0 for Preview, 1 for ApplyDistortion. Render turns it into the aliasing factor handed to
        /// DistortionService.
        /// </summary>
        private byte Amount12 = 0;

        #endregion



        /// <summary>
        /// Passes the effect type, the embedded icon and the Configurable flag, so Paint.NET opens
        /// the options dialog before rendering.
        /// </summary>
        public TextDistortionEffectPlugin() : base(typeof(TextDistortionEffectPlugin), StaticIcon, EffectFlags.Configurable)
            {
            }

        /// <summary>
        /// The Bitmap(Type, string) constructor reads a TextDistortion.png resource embedded in the
        /// assembly under this type's namespace. Being static, the icon exists before the
        /// constructor passes it to the base.
        /// </summary>
        private static readonly Image StaticIcon = new Bitmap(typeof(TextDistortionEffectPlugin), "TextDistortion.png");

        #region "EffectOption" enumeration-------------------------------------------------------------------

        /// <summary>
        /// Keys that identify each option control. Token values are read back by the same keys, so
        /// a control and the code that reads it must use the same member.
        /// </summary>
        private enum OptionNames
            {
            MainPanel,
            DistortIntensity,
            TextString,                 
            TextColor,
            TextSize,
            TextFont,     
            TextHeight,
            FontNameAndStyle,
            DistortionButton,
            ViewGuide,
          
            Spot,
            Precision

            }

        /// <summary>
        /// Type argument for the distortion button control. Its value is read back as an int index
        /// 0 to 19, not as a member of this enum.
        /// </summary>
        private enum DistortionButtonEnum
            {
            Bulge                       
            }

        /// <summary>
        /// One check box per member, in this order. The default bool array {true, false, false}
        /// checks ViewBounds only.
        /// </summary>
        private enum ViewEnum
            {
            ViewBounds,
            ViewGrid,
            ViewSource

            }

        /// <summary>
        /// Radio choice between a fast preview and the final distortion. It is mapped to Amount12.
        /// </summary>
        private enum PrecisionEnum
            {
            Preview,
            ApplyDistortion
            }

        #endregion









        #region "effect UI management"--------------------------------------------------------------------

        /// <summary>
        /// No UI customisation, so the base defaults apply.
        /// </summary>
        protected override ConfigurationOfUI OnCustomizeUI()
        {
            return new ConfigurationOfUI()
            {
             
            };
        }

        /// <summary>
        /// Resizable dialog at normal width, with keyboard focus on the Size slider when it opens.
        /// </summary>
        protected override ConfigurationOfDialog OnCustomizeDialog() => new ConfigurationOfDialog()
        {
            IsSizable = true,
            WidthScale = 1,
            OptionFocusedOnActivation = (Enum)OptionNames.TextSize,
        };


        /// <summary>
        /// Builds the single page of controls. Each control's constructor takes its key, the
        /// context and its default value; sliders also take their minimum and maximum.
        /// </summary>
        protected override OptionControlList OnSetupOptions(OptionContext optContext)
        {
            Rectangle selectionRect = this.EnvironmentParameters.GetSelection(EnvironmentParameters.SourceSurface.Bounds).GetBoundsInt();

            // Initial distortion button index. 17 selects Hexagon in the Render switch.
            byte defaultDistortion = 17;

            // Defaults: size 50 in 10 to 500, intensity 3.5 in -10 to 10, spot 0.5 in 0 to 1, and
            // an opaque colour with alpha 255.
            return new OptionControlList
            {

                #region " main panel"
                #region 'text panel'
                new OptionPanelPage((Enum)OptionNames.MainPanel, optContext)
                {
                    #region 'test'


                    // Defaults to Arial Regular, matching the initial values of Amount6 and
                    // Amount7.
                    new OptionFontNameAndStyle((Enum)OptionNames.FontNameAndStyle, optContext, "Arial", FontStyle.Regular)
                    {

                        // Reset buttons appear only on the Size, Color, Intensity and Spot
                        // controls.
                        ShowResetButton = false,
                        DisplayName = "Font"
                    },



                    new OptionStringEditBox((Enum)OptionNames.TextString, optContext, "THIS TEXT IS DISTORTED", 255)
                    {
                        ShowResetButton = false,
                        DisplayName = "Text",
                        Rows = 3
                    },


                    new OptionDoubleSlider((Enum)OptionNames.TextSize, optContext, 50, 10, 500)
                    {
                        DisplayName = "",
                        ShowResetButton = true,
                        Label = "Size",
                        DecimalPlaces = 1,
                        SliderSmallChange = 0.1,
                        UpDownIncrement = 0.1,
                        Indent = 2
                    },



                    new OptionColorsBoxAlpha((Enum)OptionNames.TextColor, optContext, Color.FromArgb(255, 51, 102, 255), 255)
                    {
                        DisplayName = "",
                        ShowResetButton = true,
                        Indent = 2,
                        Label="Color"
                    },
                    #endregion
                    #region distortion panel

                    new OptionDistortionButtons<DistortionButtonEnum>((Enum)OptionNames.DistortionButton, optContext, defaultDistortion)
                    {
                        ShowResetButton = false,
                        DisplayName = "Distortion",
                        Label = "Style",
                        Indent = 1
                    },



                    new OptionDoubleSlider((Enum)OptionNames.DistortIntensity, optContext, 3.5, -10, 10)
                    {
                        DisplayName = "",
                        ShowResetButton = true,
                        Label = "Intensity",
                        DecimalPlaces = 1,
                        SliderLargeChange = 1.0,
                        SliderSmallChange = 0.1,
                        UpDownIncrement = 0.1,
                        Indent = 2
                    },


                    new OptionDoubleSlider((Enum)OptionNames.Spot, optContext, 0.5, 0, 1,false)
                    {
                        DisplayName = "",
                        ShowResetButton = true,
                        Label = "Spot",
                        DecimalPlaces = 3,
                        SliderLargeChange = 0.01,
                        SliderSmallChange = 0.001,
                        UpDownIncrement = 0.001,
                        Indent = 2
                    },



                    new OptionEnumRadioButtons<PrecisionEnum>((Enum)OptionNames.Precision, optContext, PrecisionEnum.Preview)
                    {
                        DisplayName = "",
                        ShowResetButton = false,
                        Columns=3,
                        Indent=2
                    },

                    new OptionEnumCheckBoxes<ViewEnum>((Enum)OptionNames.ViewGuide, optContext, new bool[] { true, false, false })
                    {
                        // Three columns put all three view check boxes on a single row.
                        DisplayName = "View",
                        ShowResetButton = false,
                        Columns = 3,//this is the lowest possible
                        Indent=1
                    }

                    #endregion


                }
                #endregion

              
                #endregion

            };
        }
        #endregion


        /// <summary>
        /// Runs once the option controls exist. It wires the distortion buttons to the handler that
        /// locks or unlocks the Spot slider.
        /// </summary>
        protected override void OnAdaptOptions()
        {
            Option((Enum)OptionNames.DistortionButton).ValueChanged += DistortionButton_ValueChanged;
        }

        /// <summary>
        /// Recomputes the Spot slider's read-only state each time the shape changes. The negated
        /// chain is true for indices 0 to 4, 7 to 11, 14 and 15, and the final test adds 19, so
        /// Spot stays editable only for 5, 6, 12, 13, 16, 17 and 18. Example: index 19 (Height)
        /// passes every inequality, so the negation alone gives false, but the trailing test still
        /// makes Spot read-only.
        /// </summary>
        private void DistortionButton_ValueChanged(object sender, EventArgs e)
        {
            // The control's Value is the raw shape index 0 to 19.
            int myvalue = ((OptionDistortionButtons<DistortionButtonEnum>)Option((Enum)OptionNames.DistortionButton)).Value;

            // the spot slider is only used by flag, wave, roof, reflected roof, trapezoid LR, hexagon and up/down arrow
            Option((Enum)OptionNames.Spot).ReadOnly = !(myvalue != 0 && myvalue != 1 && myvalue != 2 && myvalue != 3 && myvalue != 4 &&
                myvalue != 7 && myvalue != 8 && myvalue != 9 && myvalue != 10 && myvalue != 11 &&
                myvalue != 14 && myvalue != 15) || myvalue == 19;

        }




        #region "token retrieval and processing code"--------------------------------------------------------

        /// <summary>
        /// Copies every option from the token into the AmountN fields, then hands the token to the
        /// base implementation. Render can then run on many regions reading plain fields instead of
        /// the token.
        /// </summary>
        protected override void OnSetRenderInfo(OptionBasedEffectConfigToken newToken, RenderArgs dstArgs, RenderArgs srcArgs)
        {
            //// Get the current Effect Settings 
            Amount1 = OptionControls.OptionTypeSlider<double>.GetOptionValue((Enum)OptionNames.TextSize, newToken.Items);

            // Colour including its alpha channel.
            Amount2 = OptionColorsBoxAlpha.GetOptionValue((Enum)OptionNames.TextColor, newToken.Items);



            Amount3 = OptionControls.OptionTypeSlider<double>.GetOptionValue((Enum)OptionNames.DistortIntensity, newToken.Items);

            // The three view check boxes are read one by one from the same option: bounds into
            // Amount4, grid into Amount8, source into Amount10.
            Amount4 = OptionControls.OptionEnumCheckBoxes<ViewEnum>.GetOptionChecked((Enum)OptionNames.ViewGuide, (ViewEnum)ViewEnum.ViewBounds, newToken.Items);

            Amount8 = OptionControls.OptionEnumCheckBoxes<ViewEnum>.GetOptionChecked((Enum)OptionNames.ViewGuide, (ViewEnum)ViewEnum.ViewGrid, newToken.Items);

            Amount5 = OptionControls.OptionStringEditBox.GetOptionValue((Enum)OptionNames.TextString, newToken.Items);

            // Font name and style come from one combined control and are stored separately.
            Amount6 = OptionFontNameAndStyle.GetOptionValueFontName((Enum)OptionNames.FontNameAndStyle, newToken.Items);
            Amount7 = OptionFontNameAndStyle.GetOptionValueFontStyle((Enum)OptionNames.FontNameAndStyle, newToken.Items);

            Amount10 = OptionControls.OptionEnumCheckBoxes<ViewEnum>.GetOptionChecked((Enum)OptionNames.ViewGuide, (ViewEnum)ViewEnum.ViewSource, newToken.Items);

            // Read before the shape switch below, because the wave case adjusts it.
            Amount11 = OptionControls.OptionTypeSlider<double>.GetOptionValue((Enum)OptionNames.Spot, newToken.Items);

            //get option value for precision
            PrecisionEnum PrecisionEnumVar = OptionControls.OptionEnumRadioButtons<PrecisionEnum>.GetOptionValue((Enum)OptionNames.Precision, newToken.Items);
            // Maps the radio choice to 0 or 1. Any other value would leave Amount12 unchanged.
            switch (PrecisionEnumVar)
                {
                case PrecisionEnum.Preview:
                    Amount12 = 0;
                    break;

                case PrecisionEnum.ApplyDistortion:
                    Amount12 = 1;
                    break;

                }


            // Shape index from the distortion buttons.
            int DistortionButtonValue = OptionDistortionButtons<DistortionButtonEnum>.GetOptionValue((Enum)OptionNames.DistortionButton, newToken.Items);
            switch (DistortionButtonValue)
                {

                // Wave shifts the spot value by 0.5, so the slider's 0 to 1 becomes 0.5 to 1.5. At
                // the default 0.5 it becomes 1.0, which places the wave's turning points at a
                // quarter, a half and three quarters of the text width in Render.
                case 6:
                    Amount9 = 6;
                    Amount11 += 0.5;
                    break;
               
                // Indices outside 0 to 19 are ignored and the previous shape stays in place
                // (initially 0, Bulge). The range check also keeps the byte cast from wrapping
                // around.
                default:
                    if (DistortionButtonValue >= 0 && DistortionButtonValue <= 19)
                        Amount9 = (byte)DistortionButtonValue;
                    break;

                }


            base.OnSetRenderInfo(newToken, dstArgs, srcArgs);
            }
        #endregion

        #region "effect rendering code"----------------------------------------------------------------------
       

      
        /// <summary>
        /// Renders each rectangle from rois[startIndex] to rois[startIndex + length - 1] on its
        /// own. Each call rebuilds the whole text path and draws it clipped to that rectangle.
        /// </summary>
        protected override void OnRender(Rectangle[] rois, int startIndex, int length)
            {
            if (length == 0) return;
            for (int i = startIndex; i < startIndex + length; ++i)
                {
                Render(DstArgs.Surface, SrcArgs.Surface, rois[i]);
                }
            }
      

        /// <summary>
        /// Draws the complete effect into one rectangle of dst. The rectangle's pixels are first
        /// copied from src and all drawing is clipped to it, so separately rendered regions join
        /// into one image.
        /// </summary>
        private void Render(Surface dst, Surface src, Rectangle rect)
            {
            
            // The text is centred on the selection, not on the rectangle being rendered, so every
            // region computes the same path.
            Rectangle selectionRect = EnvironmentParameters.GetSelection(src.Bounds).GetBoundsInt();

            // Integer midpoint, rounded down. A selection from Left = 10 to Right = 111 gives 101
            // / 2 = 50, plus 10, so xmid = 60.
            int xmid = (selectionRect.Right - selectionRect.Left) / 2 + selectionRect.Left;
            int ymid = (selectionRect.Bottom - selectionRect.Top) / 2 + selectionRect.Top;

            // Seven points make two cubic Bezier segments for AddBeziers (three points per segment
            // plus the start point). Only the wave case fills this array.
            PointF[] bezierSequence = new PointF[7];

            float fontSize = (float)Amount1;
            double distortIntensity = Amount3;
            double spot = Amount11;
            byte precision = Amount12;

            // Preview passes 4 and the final render passes 0.2. The value is only handed on to
            // DistortionService.
            float aliasingFactor = 0.2f;
            if (precision == 0) aliasingFactor = 4;

            // Restores the source pixels of this rectangle, so anything the drawing does not cover
            // keeps the original image.
            dst.CopySurface(src, rect.Location, rect);

            // RenderArgs supplies a Graphics that draws on the whole dst surface, which is why a
            // clip is set below.
            using (RenderArgs renderArgs = new RenderArgs(dst))
                {


                using (SolidBrush b = new SolidBrush(Amount2))
                    {

                    System.Drawing.Graphics g = renderArgs.Graphics;

                    g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;

                    // Limits drawing to the current region, so this call leaves pixels outside
                    // rect untouched.
                    g.Clip = new Region(rect);

                    // prepare string
                    GraphicsPath stringPath = new GraphicsPath();
                    // Centring on both axes makes the point passed to AddString the centre of the
                    // text block rather than its top-left corner.
                    StringFormat sf = new StringFormat()
                        {
                        Alignment = StringAlignment.Center,
                        LineAlignment = StringAlignment.Center,
                        Trimming = StringTrimming.Character
                        };
                    string lines = Amount5;

                    // Builds the text outline at (xmid, ymid). The style flags are passed as an
                    // int and the font size as the em size.
                    stringPath.AddString(lines, new FontFamily(Amount6.Name), (int)Amount7, (float)fontSize,
                    new Point(xmid, ymid), sf);




                    

                    // Bounds of the undistorted text. Every guide shape, the grid and the source
                    // overlay are measured from it.
                    RectangleF bounds = stringPath.GetBounds();

                    GraphicsPath guidePath = new GraphicsPath();



                    // Corners of the text bounds: p1 bottom-left, p2 bottom-right, p3 top-left, p4
                    // top-right. Several guide cases overwrite them with moved corners.
                    PointF p1 = new PointF(bounds.Left, bounds.Bottom);
                    PointF p2 = new PointF(bounds.Right, bounds.Bottom);
                    PointF p3 = new PointF(bounds.Left, bounds.Top);
                    PointF p4 = new PointF(bounds.Right, bounds.Top);





                    // Each case traces the envelope the chosen shape aims for: left side p1 to p3,
                    // then the top edge, right side p4 to p2, then the bottom edge. The offset is
                    // the bounds height times the intensity. In image coordinates y grows
                    // downward, so subtracting from Top moves a point up.
                    if (Amount4)
                        {
                        switch (Amount9)
                            {
                            // Bulge: the top control points rise and the bottom ones drop by
                            // height × intensity. A cubic Bezier whose two control points sit d
                            // away bows by 0.75·d at its middle. So height 40 and intensity 3.5
                            // give d = 140 and a 105-pixel bulge on each edge.
                            case 0:

                                    guidePath.AddLine(p1, p3);
                                    guidePath.AddBezier(p3, new PointF(bounds.Left, bounds.Top + bounds.Height * (float)distortIntensity * -1), new PointF(bounds.Right, bounds.Top + bounds.Height * (float)distortIntensity * -1), p4);
                                    guidePath.AddLine(p4, p2);
                                    guidePath.AddBezier(p2, new PointF(bounds.Right, bounds.Bottom + bounds.Height * (float)distortIntensity), new PointF(bounds.Left, bounds.Bottom + bounds.Height * (float)distortIntensity), p1);
                                    break;
                            // Only the bottom bows. p4 to p2 is added to the same figure, so
                            // GraphicsPath joins p3 to p4 with a straight top edge.
                            case 1:
                                 
                                      guidePath.AddLine(p1, p3);
                                    guidePath.AddLine(p4, p2);
                                    guidePath.AddBezier(p2, new PointF(bounds.Right, bounds.Bottom + bounds.Height * (float)distortIntensity), new PointF(bounds.Left, bounds.Bottom + bounds.Height * (float)distortIntensity), p1);
                                    break;
                            // Mirror of case 1: only the top bows outward, and the straight bottom
                            // edge is the automatic join from p2 to p1.
                            case 2:
                                  
                                    guidePath.AddLine(p4, p2);
                                    guidePath.AddLine(p1, p3);
                                    guidePath.AddBezier(p3, new PointF(bounds.Left, bounds.Top + bounds.Height * (float)distortIntensity * -1), new PointF(bounds.Right, bounds.Top + bounds.Height * (float)distortIntensity * -1), p4);
                                    break;
                            // The top controls are Top + height × intensity and the bottom ones
                            // Bottom + height × intensity. Both edges therefore bend downward
                            // together.
                            case 3:
                                
                                    guidePath.AddLine(p1, p3);
                                    guidePath.AddBezier(p3, new PointF(bounds.Left, bounds.Top - bounds.Height * (float)distortIntensity * -1), new PointF(bounds.Right, bounds.Top - bounds.Height * (float)distortIntensity * -1), p4);
                                    guidePath.AddLine(p4, p2);
                                    guidePath.AddBezier(p2, new PointF(bounds.Right, bounds.Bottom + bounds.Height * (float)distortIntensity), new PointF(bounds.Left, bounds.Bottom + bounds.Height * (float)distortIntensity), p1);
                                    break;
                            // Both edges bend upward: the top controls sit above Top and the
                            // bottom ones at Bottom − height × intensity.
                            case 4:
                                    guidePath.AddLine(p1, p3);
                                    guidePath.AddBezier(p3, new PointF(bounds.Left, bounds.Top + bounds.Height * (float)distortIntensity * -1), new PointF(bounds.Right, bounds.Top + bounds.Height * (float)distortIntensity * -1), p4);
                                    guidePath.AddLine(p4, p2);
                                    guidePath.AddBezier(p2, new PointF(bounds.Right, bounds.Bottom - bounds.Height * (float)distortIntensity), new PointF(bounds.Left, bounds.Bottom - bounds.Height * (float)distortIntensity), p1);
                                    break;
                            // Flag: both control points of an edge share the x at spot across the
                            // width, one raised and one lowered by height × intensity, so each
                            // edge forms an S-curve. Spot 0.5 on a width of 200 puts them at Left
                            // + 100.
                            case 5:
                                float xflag = bounds.Left + (bounds.Right - bounds.Left) * (float)spot;
                                guidePath.AddLine(p1, p3);
                                guidePath.AddBezier(p3, new PointF(xflag, bounds.Top + bounds.Height * (float)distortIntensity * -1), new PointF(xflag, bounds.Top - bounds.Height * (float)distortIntensity * -1), p4);
                                guidePath.AddLine(p4, p2);
                                guidePath.AddBezier(p2, new PointF(xflag, bounds.Bottom + bounds.Height * (float)distortIntensity), new PointF(xflag, bounds.Bottom - bounds.Height * (float)distortIntensity), p1);
                                break;
                            // Wave: each edge is two Bezier segments meeting at x3wave on the
                            // original line, with control pairs at x1wave and x4wave pulled up and
                            // down in turn. The fractions 0.25, 0.5 and 0.75 are scaled by spot,
                            // which was already raised by 0.5. At spot 1.0 they land at a quarter,
                            // a half and three quarters of the width.
                            case 6:
                                float x1wave = bounds.Left + (bounds.Right - bounds.Left) * 0.25f * (float)spot;
                                float y1wave = bounds.Top + bounds.Height * (float)distortIntensity * -1;
                                float x2wave = x1wave;
                                float y2wave = bounds.Top - bounds.Height * (float)distortIntensity * -1;
                                float x3wave = bounds.Left + (bounds.Right - bounds.Left) * 0.5f * (float)spot;

                                float y3wave = bounds.Top;

                                float x4wave = bounds.Left + (bounds.Right - bounds.Left) * 0.75f * (float)spot;
                                float y4wave = y1wave;
                                float x5wave = x4wave;
                                float y5wave = y2wave;
                                float x6wave = x1wave;
                                float y6wave = bounds.Bottom - bounds.Height * (float)distortIntensity;
                                float x7wave = x6wave;
                                float y7wave = bounds.Bottom + bounds.Height * (float)distortIntensity;
                                float x8wave = x3wave;
                                float y8wave = bounds.Bottom;
                                float x9wave = x4wave;
                                float y9wave = y6wave;
                                float x10wave = x9wave;
                                float y10wave = y7wave;

                                bezierSequence = new PointF[]
                                {
                                        p3,  //top start
                                        new PointF(x1wave,y1wave),
                                        new PointF(x2wave,y2wave),
                                        new PointF(x3wave,y3wave),
                                        new PointF(x4wave,y4wave),
                                        new PointF(x5wave,y5wave),
                                        p4  //top end...
                                };


                                // The bottom edge runs right to left, so its controls come in
                                // reverse x order with the up and down offsets swapped. Near each
                                // end of a segment the top and bottom are pulled the same way,
                                // keeping the edges parallel.
                                PointF[] bzseq2 = new PointF[]
                                    {
                                        p2, //baseline start
                                        new PointF(x10wave,y10wave),
                                        new PointF(x9wave,y9wave),
                                        new PointF(x8wave,y8wave),
                                        new PointF(x7wave,y7wave),
                                        new PointF(x6wave,y6wave),
                                        p1 //baseline end
                                };
                                guidePath.AddLine(p1, p3);
                                guidePath.AddBeziers(bezierSequence);


                                


                                guidePath.AddLine(p4, p2);
                                guidePath.AddBeziers(bzseq2);
                                break;

                            // Pillow: all four corners move outward by height × intensity while
                            // the edge controls stay on the original corners. The middle of each
                            // edge moves only a quarter as far as the corners (0.25·d).
                            case 7:

                                p3 = new PointF(bounds.Left, bounds.Top - bounds.Height * (float)distortIntensity);
                                p4 = new PointF(bounds.Right, bounds.Top - bounds.Height * (float)distortIntensity);

                                p1 = new PointF(bounds.Left, bounds.Bottom + bounds.Height * (float)distortIntensity);
                                p2 = new PointF(bounds.Right, bounds.Bottom + bounds.Height * (float)distortIntensity);

                                guidePath.AddLine(p1, p3);
                                guidePath.AddBezier(p3, new PointF(bounds.Left, bounds.Top), new PointF(bounds.Right, bounds.Top), p4);
                                guidePath.AddLine(p4, p2);
                                guidePath.AddBezier(p2, new PointF(bounds.Right, bounds.Bottom), new PointF(bounds.Left, bounds.Bottom), p1);
                                break;

                            // Bridge: only the bottom corners drop; the top edge stays on the
                            // original line.
                            case 8:
                               
                                p3 = new PointF(bounds.Left, bounds.Top);
                                p4 = new PointF(bounds.Right, bounds.Top);

                                p1 = new PointF(bounds.Left, bounds.Bottom + bounds.Height * (float)distortIntensity);
                                p2 = new PointF(bounds.Right, bounds.Bottom + bounds.Height * (float)distortIntensity);

                                guidePath.AddLine(p1, p3);
                                guidePath.AddBezier(p3, new PointF(bounds.Left, bounds.Top), new PointF(bounds.Right, bounds.Top), p4);
                                guidePath.AddLine(p4, p2);
                                guidePath.AddBezier(p2, new PointF(bounds.Right, bounds.Bottom), new PointF(bounds.Left, bounds.Bottom), p1);
                                break;
                            // Reflected bridge: only the top corners rise; the bottom edge stays
                            // on the original line.
                            case 9:

                                p3 = new PointF(bounds.Left, bounds.Top - bounds.Height * (float)distortIntensity);
                                p4 = new PointF(bounds.Right, bounds.Top - bounds.Height * (float)distortIntensity);

                                p1 = new PointF(bounds.Left, bounds.Bottom);
                                p2 = new PointF(bounds.Right, bounds.Bottom);

                                guidePath.AddLine(p1, p3);
                                guidePath.AddBezier(p3, new PointF(bounds.Left, bounds.Top), new PointF(bounds.Right, bounds.Top), p4);
                                guidePath.AddLine(p4, p2);
                                guidePath.AddBezier(p2, new PointF(bounds.Right, bounds.Bottom), new PointF(bounds.Left, bounds.Bottom), p1);
                                break;

                            // The right corners spread apart by height × intensity while the left
                            // ones stay put, so the envelope widens toward the right.
                            case 10:

                                p3 = new PointF(bounds.Left, bounds.Top);
                                p4 = new PointF(bounds.Right, bounds.Top - bounds.Height * (float)distortIntensity);

                                p1 = new PointF(bounds.Left, bounds.Bottom);
                                p2 = new PointF(bounds.Right, bounds.Bottom + bounds.Height * (float)distortIntensity);

                                guidePath.AddLine(p1, p3);
                                guidePath.AddBezier(p3, new PointF(bounds.Left, bounds.Top), new PointF(bounds.Right, bounds.Top), p4);
                                guidePath.AddLine(p4, p2);
                                guidePath.AddBezier(p2, new PointF(bounds.Right, bounds.Bottom), new PointF(bounds.Left, bounds.Bottom), p1);
                                break;
                            // Mirror of case 10: the left corners spread apart.
                            case 11:

                                

                                p3 = new PointF(bounds.Left, bounds.Top - bounds.Height * (float)distortIntensity);
                                p4 = new PointF(bounds.Right, bounds.Top);

                                p1 = new PointF(bounds.Left, bounds.Bottom + bounds.Height * (float)distortIntensity);
                                p2 = new PointF(bounds.Right, bounds.Bottom);

                                guidePath.AddLine(p1, p3);
                                guidePath.AddBezier(p3, new PointF(bounds.Left, bounds.Top), new PointF(bounds.Right, bounds.Top), p4);
                                guidePath.AddLine(p4, p2);
                                guidePath.AddBezier(p2, new PointF(bounds.Right, bounds.Bottom), new PointF(bounds.Left, bounds.Bottom), p1);
                                break;
                            // Roof: the top runs from the top-left corner up to a peak at spot
                            // across the width, height × intensity above Top. The automatic join
                            // then continues it down to p4, and the bottom stays straight.
                            case 12:
                                float xpoint = (bounds.Right - bounds.Left) * (float)spot + bounds.Left;
                                PointF[] rpoints = { new PointF(bounds.Left, bounds.Top), new PointF(xpoint, bounds.Top + bounds.Height * (float)distortIntensity * -1) };
                                guidePath.AddLine(p1, p3);
                                guidePath.AddLines(rpoints);
                                guidePath.AddLine(p4, p2);
                                guidePath.AddLine(p1, p2);
                                break;
                            // Reflected roof: the bottom is a polyline from the bottom-right
                            // corner through a point height × intensity below Bottom at spot, then
                            // to the bottom-left. The top is the automatic join from p3 to p4.
                            case 13:
                                float recxpoint = (bounds.Right - bounds.Left) * (float)spot + bounds.Left;
                                PointF[] rrpoints = { new PointF(bounds.Right, bounds.Bottom), new PointF(recxpoint, bounds.Bottom - bounds.Height * (float)distortIntensity * -1), new PointF(bounds.Left, bounds.Bottom) };

                                guidePath.AddLine(p1, p3);

                                guidePath.AddLine(p4, p2);
                                guidePath.AddLines(rrpoints);
                                break;
                            // The left corners spread out and straight edges run to the unmoved
                            // right corners. For a positive intensity the trapezoid is taller on
                            // the left.
                            case 14:
                                p3 = new PointF(bounds.Left, bounds.Top - bounds.Height * (float)distortIntensity);
                                p4 = new PointF(bounds.Right, bounds.Top);

                                p1 = new PointF(bounds.Left, bounds.Bottom + bounds.Height * (float)distortIntensity);
                                p2 = new PointF(bounds.Right, bounds.Bottom);

                                PointF[] rrp = { new PointF(bounds.Left, bounds.Top - bounds.Height * (float)distortIntensity) };

                                guidePath.AddLine(p1, p3);

                                guidePath.AddLines(rrp);


                                guidePath.AddLine(p4, p2);

                                

                                guidePath.AddLine(p2, p1);
                                break;
                            // Mirror of case 14: the right corners spread, so the trapezoid is
                            // taller on the right.
                            case 15:
                                p3 = new PointF(bounds.Left, bounds.Top);
                                p4 = new PointF(bounds.Right, bounds.Top - bounds.Height * (float)distortIntensity);

                                p1 = new PointF(bounds.Left, bounds.Bottom);
                                p2 = new PointF(bounds.Right, bounds.Bottom + bounds.Height * (float)distortIntensity);


                                guidePath.AddLine(p1, p3);

                                PointF[] lrp = { new PointF(bounds.Right, bounds.Top - bounds.Height * (float)distortIntensity) };
                                guidePath.AddLines(lrp);

                                guidePath.AddLine(p4, p2);

                                guidePath.AddLine(p2, p1);
                                break;
                            // All corners spread by height × intensity, but the top and bottom
                            // edges pass through the original Top and Bottom at the spot x, so the
                            // envelope pinches there. xpoint is the local declared under case 12;
                            // switch sections share one scope, so here it is only reassigned.
                            case 16:
                                p3 = new PointF(bounds.Left, bounds.Top - (bounds.Height) * (float)distortIntensity);
                                p4 = new PointF(bounds.Right, bounds.Top - (bounds.Height) * (float)distortIntensity);

                                p1 = new PointF(bounds.Left, bounds.Bottom + bounds.Height * (float)distortIntensity);
                                p2 = new PointF(bounds.Right, bounds.Bottom + bounds.Height * (float)distortIntensity);

                                xpoint = (bounds.Right - bounds.Left) * (float)spot + bounds.Left;
                                PointF[] lrpoints = { new PointF(xpoint, bounds.Bottom) };
                                PointF[] rhpoints = { new PointF(xpoint, bounds.Top) };

                                guidePath.AddLine(p1, p3);
                                guidePath.AddLines(rhpoints);
                                guidePath.AddLine(p4, p2);
                                guidePath.AddLines(lrpoints);
                                guidePath.AddLine(new PointF(xpoint, bounds.Bottom), p1);
                                break;

                            // Hexagon: the corners stay on the bounds, with a top apex raised and
                            // a bottom apex lowered by height × intensity at the spot x.
                            case 17:
                                p1 = new PointF(bounds.Left, bounds.Bottom);
                                p2 = new PointF(bounds.Right, bounds.Bottom);
                                p3 = new PointF(bounds.Left, bounds.Top);
                                p4 = new PointF(bounds.Right, bounds.Top);
                                
                                 xpoint = (bounds.Right - bounds.Left) * (float)spot + bounds.Left;
                                PointF[] hexpoints = { p3, new PointF(xpoint, bounds.Top + bounds.Height * (float)distortIntensity * -1), p4, p2, new PointF(xpoint, bounds.Bottom - bounds.Height * (float)distortIntensity * -1), p1 };
                                guidePath.AddLine(p1, p3);

                                guidePath.AddLines(hexpoints);
                                break;
                            // Up/down arrow: like the hexagon, but the bottom apex is Bottom −
                            // height × intensity, so both apexes move the same way.
                            case 18:
                                 p1 = new PointF(bounds.Left, bounds.Bottom);
                                p2 = new PointF(bounds.Right, bounds.Bottom);
                                p3 = new PointF(bounds.Left, bounds.Top);
                                p4 = new PointF(bounds.Right, bounds.Top);
                                 xpoint = (bounds.Right - bounds.Left) * (float)spot + bounds.Left;
                                PointF[] upponts = { p3, new PointF(xpoint, bounds.Top + bounds.Height * (float)distortIntensity * -1), p4, p2, new PointF(xpoint, bounds.Bottom + bounds.Height * (float)distortIntensity * -1), p1 };
                                guidePath.AddLines(upponts);
                                guidePath.AddLine(p1, p3);
                                break;
                            // Height: a rectangle stretched by h19 above and below. Height 40 and
                            // intensity 3.5 give h19 = 140 and an outline 320 pixels tall.
                            case 19:
                                float h19 = bounds.Height * (float)distortIntensity;
                                p3 = new PointF(bounds.Left, bounds.Top - h19);
                                p4 = new PointF(bounds.Right, bounds.Top - h19);

                                p1 = new PointF(bounds.Left, bounds.Bottom + h19);
                                p2 = new PointF(bounds.Right, bounds.Bottom + h19);

                            

                                guidePath.AddLine(p1, p3);
                                guidePath.AddLine(p3, p4);
                                guidePath.AddLine(p4, p2);
                                guidePath.AddLine(p2, p1);
                                break;

                            }//end select to create outline for guide...



                        // Converts the Bezier segments to line segments before the guide is drawn
                        // in green.
                        guidePath.Flatten();

                        //draw guide....
                        g.DrawPath(new Pen(Brushes.Green), guidePath);
                        }

                    #region "distortions------------------------------------------------------------------"

                    // Starts with Bulge. The switch below replaces it for each index from 0 to 19,
                    // the only range Amount9 is ever given.
                    DistortionService distortionService = new DistortionService(new Bulge() { Intensity = distortIntensity }, stringPath, aliasingFactor);


                    // Chooses the shape by the same index as the guide. Each shape gets the
                    // intensity, and those that unlock the Spot slider also get the spot value.
                    // All share the source text path and the aliasing factor.
                    switch (Amount9)
                        {

                        case 0:

                            distortionService = new DistortionService(new Bulge() { Intensity = distortIntensity }, stringPath, aliasingFactor);
                            break;
                        case 1:
                            distortionService = new DistortionService(new LowerDome() { Intensity = distortIntensity }, stringPath, aliasingFactor);
                            break;
                        case 2:
                            distortionService = new DistortionService(new UpperDome() { Intensity = distortIntensity }, stringPath, aliasingFactor);
                            break;
                        case 3:
                            distortionService = new DistortionService(new LowerArch() { Intensity = distortIntensity }, stringPath, aliasingFactor);
                            break;
                        case 4:
                            distortionService = new DistortionService(new UpperArch() { Intensity = distortIntensity }, stringPath, aliasingFactor);
                            break;
                        case 5:
                            distortionService = new DistortionService(new Flag() { Intensity = distortIntensity, Spot = spot }, stringPath, aliasingFactor);
                            break;
                        // Wave receives the spot value already shifted by 0.5 in OnSetRenderInfo.
                        case 6:
                            distortionService = new DistortionService(new Wave() { Intensity = distortIntensity, Spot = spot }, stringPath, aliasingFactor);
                            break;
                        case 7:
                            distortionService = new DistortionService(new Pillow() { Intensity = distortIntensity }, stringPath, aliasingFactor);
                            break;
                        case 8:
                            distortionService = new DistortionService(new Bridge() { Intensity = distortIntensity }, stringPath, aliasingFactor);
                            break;
                        case 9:
                            distortionService = new DistortionService(new BridgeReflected() { Intensity = distortIntensity }, stringPath, aliasingFactor);
                            break;
                        case 10:

                            distortionService = new DistortionService(new TrumpetRight() { Intensity = distortIntensity }, stringPath, aliasingFactor);
                            break;
                        case 11:

                            distortionService = new DistortionService(new TrumpetLeft() { Intensity = distortIntensity }, stringPath, aliasingFactor);
                            break;
                        case 12:

                            distortionService = new DistortionService(new Roof() { Intensity = distortIntensity, Spot = spot }, stringPath, aliasingFactor);
                            break;
                        case 13:

                            distortionService = new DistortionService(new RoofReflected() { Intensity = distortIntensity, Spot = spot }, stringPath, aliasingFactor);
                            break;
                        case 14:

                            distortionService = new DistortionService(new TrapezoidLeft() { Intensity = distortIntensity }, stringPath, aliasingFactor);
                            break;
                        case 15:

                            distortionService = new DistortionService(new TrapezoidRight() { Intensity = distortIntensity }, stringPath, aliasingFactor);
                            break;
                        case 16:

                            distortionService = new DistortionService(new TrapezoidLR() { Intensity = distortIntensity, Spot = spot }, stringPath, aliasingFactor);
                            break;
                        case 17:
                            distortionService = new DistortionService(new Hexagon() { Intensity = distortIntensity, Spot = spot }, stringPath, aliasingFactor);
                            break;
                        case 18:
                            distortionService = new DistortionService(new UpDownArrow() { Intensity = distortIntensity, Spot = spot }, stringPath, aliasingFactor);
                            break;
                        case 19:
                            distortionService = new DistortionService(new Height() { Intensity = distortIntensity }, stringPath, aliasingFactor);
                            break;





                        }
                    #endregion


                    #region "visual test for amount#8 the grid"

                    // Samples the undistorted bounds every 10 pixels across and 5 down, starting
                    // at offsets 1 and 0.5 because i and j begin at 0.1. Each distorted sample is
                    // drawn as a 2×2 red dot centred on it. For a width of 200, i runs from 0.1 to
                    // 19.1, giving 20 columns at x offsets 1 to 191.
                    if (Amount8)
                        for (float i = 0.1f; i <= bounds.Width / 10; i++)
                            {
                            float gridx = i * 10;
                            for (float j = 0.1f; j <= bounds.Height / 5; j++)
                                {
                                float gridy = j * 5;
                                // The shape measures each point against the same source path as
                                // the text, so grid dots and glyphs are warped consistently.
                                PointF gridP = distortionService.DistortPoint(new PointF(gridx + bounds.Left, gridy + bounds.Top));
                                g.FillEllipse(new SolidBrush(Color.Red), gridP.X - 1, gridP.Y - 1, 2, 2);

                                }
                            }
                    #endregion

                    // do the drawing
                    g.FillPath(b, distortionService.ApplyDistortion());

                    //final drawing on top
                    if (Amount10)
                        {
                        // Source overlay: paints the undistorted text in orchid over the result
                        // and outlines its bounds, truncated to whole pixels, in black.
                        g.FillPath(Brushes.Orchid, stringPath);
                        g.DrawRectangle(new Pen(Brushes.Black), Rectangle.Truncate(bounds));

                        }

                    }
                }


            }
        #endregion
        }
    }
