/*
 * Shifts each pixel of the current layer by an amount taken from the tone of a guide image, which
 * is the clipboard image if one can be read and the layer itself otherwise.
 * OnCreatePropertyCollection declares the settings, OnCreateConfigUI labels them, and
 * OnSetRenderInfo copies them into the Amount fields before OnRender passes each rectangle to
 * Render. Render turns guide tone into a displacement along the chosen angle, samples the layer at
 * the moved spot, can mirror coordinates at the canvas edges, shades the sample with one of the
 * blend ops, and takes alpha from one of seven sources. The clipboard image is read on an STA
 * thread and kept in _img for later tiles.
 */
using PaintDotNet;
using PaintDotNet.Effects;
using PaintDotNet.PropertySystem;
using PaintDotNet.IndirectUI;
using System;
using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Reflection;
using System.Windows.Forms;
using ClipDisplace;
using ClipDisplace.Properties;
using System.Threading;
using System.IO;

namespace ClipDisplaceEffect {
    /// <summary>
    /// Supplies the host's plugin metadata from assembly attributes; each string getter indexes
    /// element 0 of the attribute array, so an assembly without that attribute makes the getter
    /// throw IndexOutOfRangeException.
    /// </summary>
    public class PluginSupportInfo : IPluginSupportInfo {
        public string Author {
            get { return ((AssemblyCopyrightAttribute)GetType().Assembly.GetCustomAttributes(typeof(AssemblyCopyrightAttribute), false)[0]).Copyright; }
        }
        public string Copyright {
            get { return ((AssemblyDescriptionAttribute)GetType().Assembly.GetCustomAttributes(typeof(AssemblyDescriptionAttribute), false)[0]).Description; }
        }
        public string DisplayName {
            get { return ((AssemblyProductAttribute)GetType().Assembly.GetCustomAttributes(typeof(AssemblyProductAttribute), false)[0]).Product; }
        }
        /// <summary>
        /// Reads the version from the assembly name, so it follows whatever version the assembly is
        /// built with.
        /// </summary>
        public Version Version {
            get { return GetType().Assembly.GetName().Version; }
        }
        public Uri WebsiteUri {
            get { return new Uri("http://www.getpaint.net/redirect/plugins.html"); }
        }
    }

    /// <summary>
    /// Ties the effect to the support info type above, which the host queries for author, version
    /// and links.
    /// </summary>
    [PluginSupportInfo(typeof(PluginSupportInfo), DisplayName = "ClipDisplace")]
    public class ClipDisplaceEffectPlugin : PropertyBasedEffect {
        public static string StaticName {
            get {
                return "ClipDisplace";
            }
        }

        public static Image StaticIcon {
            get {
                return ClipDisplace.Properties.Resources.clipdisplaceIcon2;
            }
        }

        public static string SubmenuName {
            get { return SubmenuNames.Distort; }
        }

        /// <summary>
        /// Registers under the Distort submenu; the Configurable flag makes the host show the
        /// dialog built by OnCreateConfigUI before rendering.
        /// </summary>
        public ClipDisplaceEffectPlugin()
            : base(StaticName, StaticIcon, SubmenuName, EffectFlags.Configurable) {
        }

        /// <summary>
        /// These members are the property keys; creation, UI labelling and OnSetRenderInfo all look
        /// properties up by them, so a rename must be made in all three places.
        /// </summary>
        public enum PropertyNames {
            Amount1,
            Amount2,
            Amount3,
            Amount4,
            Amount5,
            Amount6,
            Amount7,
            Amount8
        }

        /// <summary>
        /// Percent of the selection's longer side, e.g. 5 on a 400 by 300 selection gives at most
        /// 20 pixels of shift in Render.
        /// </summary>
        double Amount1 = 5; // [-200.00..200.00] Maximum Displacement (% of longest side)
        double Amount2 = 45; // [-180..180] Direction
        /// <summary>
        /// Subtracted from the guide pixel's summed B+G+R, which runs 0..765, so a guide tone equal
        /// to this value gives no shift.
        /// </summary>
        int Amount3 = 383; // [0,383,765] Nuetral tone (0 = black, 383 = grey, 765 = white)
        /// <summary>
        /// The sign picks which cosine curve Render uses and the magnitude is that curve's blend
        /// weight against the straight-line response.
        /// </summary>
        double Amount4 = 0; // [-100.00..100.00,0] Convex...................Curve...................Concave
        /// <summary>
        /// Holds the list position of the chosen Amount5Options member; Render's first switch uses
        /// cases 0..14 in the same order, so the enum order must not change.
        /// </summary>
        byte Amount5 = 0; // many choicetype=0 - Shading method (-ve swaps layers)
        public enum Amount5Options {
            Amount5Option0,
            // [multiply/additve mix] multiply/additve mix
            Amount5Option1,
            // [normal] normal
            Amount5Option2,
            // [multiply] multiply
            Amount5Option3,
            // [additive] additive
            Amount5Option4,
            // [color burn] color burn
            Amount5Option5,
            // [color dodge] color dodge
            Amount5Option6,
            // [reflect] reflect
            Amount5Option7,
            // [glow] glow
            Amount5Option8,
            // [overlay] overlay
            Amount5Option9,
            // [difference] difference
            Amount5Option10,
            // [negation] negation
            Amount5Option11,
            // [lighten] lighten
            Amount5Option12,
            // [darken] darken
            Amount5Option13,
            // [screen] screen
            Amount5Option14,
            // [xor] xor
        }

        /// <summary>
        /// The magnitude sets shading strength as an alpha of 0..255, and a negative value swaps
        /// which pixel is the base layer in the blend.
        /// </summary>
        double Amount6 = 0; // [-100.00..100.00] Shading (from clipboard tone)
        /// <summary>
        /// Holds the list position 0..6 of the Amount7Options choice, matched one to one by
        /// Render's alpha switch.
        /// </summary>
        byte Amount7 = 0; // many choicetype=7 - Opacity to use
        public enum Amount7Options {
            Amount7Option1, // [distorted image (current layer)] distorted image (current layer)
            Amount7Option2, // [undistorted image (current layer)] undistorted image (current layer)
            Amount7Option3, // [maximum of distorted and undistorted] maximum of distorted and undistorted
            Amount7Option4, // [minimum of distorted and undistorted] minimum of distorted and undistorted
            Amount7Option5, // [minimum of clipboard and distorted image] minimum of clipboard and distorted image
            Amount7Option6, // [minimum of clipboard and undistorted] minimum of clipboard and undistorted
            Amount7Option7, // [clipboard only] clipboard only
        }

        /// <summary>
        /// When true, Render mirrors sample coordinates that leave the canvas instead of clamping
        /// them to the edge.
        /// </summary>
        bool Amount8 = false; // //Reflect if distorted off canvas

        /// <summary>
        /// Defines the ranges and defaults the dialog offers; the field initializers above are
        /// overwritten from these properties in OnSetRenderInfo before any render.
        /// </summary>
        protected override PropertyCollection OnCreatePropertyCollection() {
            List<Property> props = new List<Property>();

            props.Add(new DoubleProperty(PropertyNames.Amount1, 5, -200, 200));
            props.Add(new DoubleProperty(PropertyNames.Amount2, 90, -180, 180));
            props.Add(new Int32Property(PropertyNames.Amount3, 383, 0, 765));
            props.Add(new DoubleProperty(PropertyNames.Amount4, 0, -100, 100));

            // The default choice Amount5Option0 is position 0, which Render handles as the mixed
            // multiply/additive shading.
            props.Add(StaticListChoiceProperty.CreateForEnum<Amount5Options>(PropertyNames.Amount5, Amount5Options.Amount5Option0, false));

            props.Add(new DoubleProperty(PropertyNames.Amount6, 0, -100, 100));

            props.Add(StaticListChoiceProperty.CreateForEnum<Amount7Options>(PropertyNames.Amount7, Amount7Options.Amount7Option1, false));


            props.Add(new BooleanProperty(PropertyNames.Amount8, false));

            return new PropertyCollection(props);
        }

        /// <summary>
        /// Starts from the host's default controls and only changes captions, slider steps and
        /// choice labels; the ranges stay as set in OnCreatePropertyCollection.
        /// </summary>
        protected override ControlInfo OnCreateConfigUI(PropertyCollection props) {
            ControlInfo configUI = CreateDefaultConfigUI(props);

            configUI.SetPropertyControlValue(PropertyNames.Amount1, ControlInfoPropertyNames.DisplayName, "Maximum Displacement (% of longest side)");
            configUI.SetPropertyControlValue(PropertyNames.Amount1, ControlInfoPropertyNames.SliderLargeChange, 0.25);
            configUI.SetPropertyControlValue(PropertyNames.Amount1, ControlInfoPropertyNames.SliderSmallChange, 0.05);
            configUI.SetPropertyControlValue(PropertyNames.Amount1, ControlInfoPropertyNames.UpDownIncrement, 0.01);

            configUI.SetPropertyControlValue(PropertyNames.Amount2, ControlInfoPropertyNames.DisplayName, "Direction");
            // The angle chooser edits degrees in -180..180; Render converts them to radians.
            configUI.SetPropertyControlType(PropertyNames.Amount2, PropertyControlType.AngleChooser);

            configUI.SetPropertyControlValue(PropertyNames.Amount3, ControlInfoPropertyNames.DisplayName, "Nuetral tone (0 = black, 383 = grey, 765 = white)");
            configUI.SetPropertyControlValue(PropertyNames.Amount4, ControlInfoPropertyNames.DisplayName, "Convex...................Curve...................Concave");
            configUI.SetPropertyControlValue(PropertyNames.Amount4, ControlInfoPropertyNames.SliderLargeChange, 0.25);
            configUI.SetPropertyControlValue(PropertyNames.Amount4, ControlInfoPropertyNames.SliderSmallChange, 0.05);
            configUI.SetPropertyControlValue(PropertyNames.Amount4, ControlInfoPropertyNames.UpDownIncrement, 0.01);

            configUI.SetPropertyControlValue(PropertyNames.Amount5, ControlInfoPropertyNames.DisplayName, "Shading method (-ve swaps layers)");

            // Choice labels are keyed by enum value, so each SetValueDisplayName call must name
            // the member whose position matches the intended Render case.
            PropertyControlInfo Amount5Control = configUI.FindControlForPropertyName(PropertyNames.Amount5);
            Amount5Control.SetValueDisplayName(Amount5Options.Amount5Option0, "multiply/additve mix");
            Amount5Control.SetValueDisplayName(Amount5Options.Amount5Option1, "normal");
            Amount5Control.SetValueDisplayName(Amount5Options.Amount5Option2, "multiply");
            Amount5Control.SetValueDisplayName(Amount5Options.Amount5Option3, "additive");
            Amount5Control.SetValueDisplayName(Amount5Options.Amount5Option4, "color burn");
            Amount5Control.SetValueDisplayName(Amount5Options.Amount5Option5, "color dodge");
            Amount5Control.SetValueDisplayName(Amount5Options.Amount5Option6, "reflect");
            Amount5Control.SetValueDisplayName(Amount5Options.Amount5Option7, "glow");
            Amount5Control.SetValueDisplayName(Amount5Options.Amount5Option8, "overlay");
            Amount5Control.SetValueDisplayName(Amount5Options.Amount5Option9, "difference");
            Amount5Control.SetValueDisplayName(Amount5Options.Amount5Option10, "negation");
            Amount5Control.SetValueDisplayName(Amount5Options.Amount5Option11, "lighten");
            Amount5Control.SetValueDisplayName(Amount5Options.Amount5Option12, "darken");
            Amount5Control.SetValueDisplayName(Amount5Options.Amount5Option13, "screen");
            Amount5Control.SetValueDisplayName(Amount5Options.Amount5Option14, "xor");

            configUI.SetPropertyControlValue(PropertyNames.Amount6, ControlInfoPropertyNames.DisplayName, "Shading (from clipboard tone)");
            configUI.SetPropertyControlValue(PropertyNames.Amount6, ControlInfoPropertyNames.SliderLargeChange, 0.25);
            configUI.SetPropertyControlValue(PropertyNames.Amount6, ControlInfoPropertyNames.SliderSmallChange, 0.05);
            configUI.SetPropertyControlValue(PropertyNames.Amount6, ControlInfoPropertyNames.UpDownIncrement, 0.01);

            configUI.SetPropertyControlValue(PropertyNames.Amount7, ControlInfoPropertyNames.DisplayName, "Opacity to use");

            PropertyControlInfo Amount7Control = configUI.FindControlForPropertyName(PropertyNames.Amount7);
            Amount7Control.SetValueDisplayName(Amount7Options.Amount7Option1, "distorted image (current layer)");
            Amount7Control.SetValueDisplayName(Amount7Options.Amount7Option2, "undistorted image (current layer)");
            Amount7Control.SetValueDisplayName(Amount7Options.Amount7Option3, "maximum of distorted and undistorted");
            Amount7Control.SetValueDisplayName(Amount7Options.Amount7Option4, "minimum of distorted and undistorted");
            Amount7Control.SetValueDisplayName(Amount7Options.Amount7Option5, "minimum of clipboard and distorted image");
            Amount7Control.SetValueDisplayName(Amount7Options.Amount7Option6, "minimum of clipboard and undistorted");
            Amount7Control.SetValueDisplayName(Amount7Options.Amount7Option7, "clipboard only");

            // The caption is left blank and the text goes in Description instead.
            configUI.SetPropertyControlValue(PropertyNames.Amount8, ControlInfoPropertyNames.DisplayName, string.Empty);
            configUI.SetPropertyControlValue(PropertyNames.Amount8, ControlInfoPropertyNames.Description, "Reflect if distorted off canvas");

            return configUI;
        }
        //------------------------------------------------------
        // on token update...
        protected override void OnSetRenderInfo(PropertyBasedEffectConfigToken newToken, RenderArgs dstArgs, RenderArgs srcArgs) {
            // Runs before rendering on each token change, so every Render call reads these fields
            // rather than the token.
            Amount1 = newToken.GetProperty<DoubleProperty>(PropertyNames.Amount1).Value;
            Amount2 = newToken.GetProperty<DoubleProperty>(PropertyNames.Amount2).Value;
            Amount3 = newToken.GetProperty<Int32Property>(PropertyNames.Amount3).Value;
            Amount4 = newToken.GetProperty<DoubleProperty>(PropertyNames.Amount4).Value;
            // The choice value is the boxed enum member; casting to int gives its position, which
            // fits in a byte because there are 15 members.
            Amount5 = (byte)(int)newToken.GetProperty<StaticListChoiceProperty>(PropertyNames.Amount5).Value;
            Amount6 = newToken.GetProperty<DoubleProperty>(PropertyNames.Amount6).Value;
            Amount7 = (byte)(int)newToken.GetProperty<StaticListChoiceProperty>(PropertyNames.Amount7).Value;
            Amount8 = newToken.GetProperty<BooleanProperty>(PropertyNames.Amount8).Value;
            // The base call still runs so the host's own render setup is not skipped.
            base.OnSetRenderInfo(newToken, dstArgs, srcArgs);
        }

        /// <summary>
        /// Sets the dialog title and a plain-text help page describing the clipboard workflow.
        /// </summary>
        protected override void OnCustomizeConfigUIWindowProperties(PropertyCollection props) {
            // Change the effect's window title
            props[ControlInfoPropertyNames.WindowTitle].Value = "Clip Displace        Sam Example   Oct 2015";
            props[ControlInfoPropertyNames.WindowHelpContentType].Value = WindowHelpContentType.PlainText;
            props[ControlInfoPropertyNames.WindowHelpContent].Value = "Before running the plugin you will probably want to click on another layer or image, select it (Edit/Select all) and copy it (Edit/Copy). Then move to the layer you wish to distort and run the plugin. If there is no useable image on the clipboard it will distort the active selection by its own tones.If you get really stuck ask on the forum thread ;-)";
            base.OnCustomizeConfigUIWindowProperties(props);
        }

        //----- Render method

        protected override void OnRender(Rectangle[] rois, int startIndex, int length) {
            // A zero-length batch is skipped.
            if (length == 0) return;
            for (int i = startIndex; i < (startIndex + length); ++i) {
                // Each rectangle is rendered independently and Render writes only inside it, so
                // the host may split rectangles across calls.
                Render(DstArgs.Surface, SrcArgs. Surface, rois[i]);
            }
        }

        /// <summary>
        /// Cached guide image; null means either not yet read or nothing usable was found on the
        /// clipboard.
        /// </summary>
        Surface _img = null; // hang on to clipboard img for render
        private readonly object _imgLock = new object();
        /// <summary>
        /// Double-checked lock: the first check avoids locking once an image is cached, the second
        /// stops two render threads from both reading the clipboard. When nothing usable is found
        /// _img stays null, so each later access reads the clipboard again.
        /// </summary>
        protected Surface img {
            get {
                if (_img != null) return _img;
                lock (_imgLock) {
                    if (_img != null) return _img;
                    // Clipboard access needs a single-threaded apartment, so the read runs on a
                    // new STA thread; Join blocks until it finishes, so _img is set before it is
                    // returned.
                    Thread staThread = new Thread(new ThreadStart(GetImageFromClipboard));
                    staThread.SetApartmentState(ApartmentState.STA);
                    staThread.Start();
                    staThread.Join();
                    return _img;
                }
            }
        }
        /// <summary>
        /// A PNG entry is tried first and a plain bitmap only when no PNG entry exists; any
        /// exception is swallowed, leaving _img null so Render falls back to the layer itself.
        /// </summary>
        private void GetImageFromClipboard()
        {
            System.Drawing.Bitmap clipboardImage = null;
            IDataObject iData;
            object data;
            MemoryStream stream;
            try
            {
                iData = System.Windows.Forms.Clipboard.GetDataObject();
                if ((iData != null))
                    if (System.Windows.Forms.Clipboard.ContainsData("PNG"))
                    {
                        data = System.Windows.Forms.Clipboard.GetData("PNG");
                        // Only PNG data delivered as a MemoryStream is decoded; any other form
                        // leaves clipboardImage null.
                        if (data is System.IO.MemoryStream)
                        {
                            stream = data as System.IO.MemoryStream;
                            clipboardImage = (System.Drawing.Bitmap)System.Drawing.Image.FromStream(stream);
                        }
                    }
                    else if (iData.GetDataPresent(System.Windows.Forms.DataFormats.Bitmap))
                    {
                        clipboardImage = (System.Drawing.Bitmap)iData.GetData(typeof(System.Drawing.Bitmap));
                    }
            }
            catch (Exception)
            {
            }
            if (clipboardImage != null)
            {
                // Copies the bitmap into a Surface so Render can use its bilinear sampling.
                _img = Surface.CopyFromBitmap(clipboardImage);
            } else
            {
                _img = null;
            }
        }

        /// <summary>
        /// Computes one destination pixel per coordinate in rect from the source surface and the
        /// guide image; dst is written only inside rect and src is only read, so neighbouring tiles
        /// always see unshifted pixels.
        /// </summary>
        private void Render(Surface dst, Surface src, Rectangle rect) {
            // The scale comes from the whole selection's bounds, not from rect, so every tile of
            // one render uses the same numbers.
            Rectangle Rectangle1 = EnvironmentParameters.GetSelection(src.Bounds).GetBoundsInt();

            double PI = Math.PI;
            double HalfPI = PI / 2;
            int Height1 = Rectangle1.Height;
            int Width1 = Rectangle1.Width;

            // The longer side sets the scale, so a 400 by 300 selection gives Size1 = 400.
            int Size1 = Math.Max(Height1, Width1);
            // Maximum shift in pixels, e.g. Amount1 = 5 and Size1 = 400 give 20; a negative
            // Amount1 reverses the direction.
            float displacement = (float)(Amount1 / 100 * Size1);
            // Degrees to radians, e.g. 90 becomes PI/2.
            double rotation = Amount2 / 180.0 * PI;

            // Curve weight and its complement, e.g. Amount4 = -40 gives Amount4a = 0.4 and
            // Amount4b = 0.6.
            double Amount4a = Math.Abs(Amount4 / 100);
            double Amount4b = 1.0 - Amount4a;

            // Shading alpha, e.g. Amount6 = 50 gives 127 and -100 gives 255; the sign is handled
            // later by swapping layers.
            byte Amount6a = Int32Util.ClampToByte((int)(255 * Math.Abs(Amount6) / 100));
            float Amount6b = (float)(Math.Abs(Amount6) / 100);
            bool clipOK = false;

            // The guide source is chosen once per call, so every pixel in this tile uses the same
            // image.
            if (img != null) {
                clipOK = true;
            }

            for (int y = rect.Top; y < rect.Bottom; ++y) {
                if (IsCancelRequested) return;
                for (int x = rect.Left; x < rect.Right; ++x) {

                    ColorBgra SrcPixel, SrcPixel2, SrcPixel3, DstPixel;
                    // The unshifted pixel, kept for the alpha choices that use the undistorted
                    // image.
                    SrcPixel = src[x, y];

                    SrcPixel2 = SrcPixel;
                    SrcPixel3 = SrcPixel;
                    DstPixel = SrcPixel3;

                    if (IsCancelRequested) return;
                    if (clipOK) {

                        // The guide pixel at the same coordinates; wrapped sampling tiles a
                        // clipboard image smaller than the canvas instead of reading past its
                        // edge.
                        SrcPixel2 = img.GetBilinearSampleWrapped(x, y);
                    } else if (!clipOK)
                        SrcPixel2 = src.GetBilinearSampleWrapped(x, y);

                    // Summed channels range 0..765, e.g. pure white gives 765.
                    float Tone = SrcPixel2.B + SrcPixel2.G + SrcPixel2.R;

                    // Centres tone on the neutral value and scales it to about -1..1, e.g. Tone
                    // 765 with Amount3 383 gives about 0.4995 and Tone 0 gives about -0.5.
                    float T3 = (float)(Tone - Amount3) / 765;
                    float T1 = T3;
                    if (Amount4 > 0) {
                        // For positive Amount4 this equals -sin(T3*PI), e.g. T3 = 0.5 gives -1.
                        T1 = (float)(Math.Cos(T3 * PI + HalfPI));
                    };
                    if (Amount4 < 0) {
                        // For negative Amount4 this equals sin(T3*PI), e.g. T3 = 0.5 gives 1.
                        T1 = (float)(Math.Cos(T3 * PI - HalfPI));
                    };
                    // Blends the straight response with the curve; with Amount4 = 0, T1 equals T3
                    // and the weight is zero, so the response stays linear.
                    double T2 = (float)(T3 * Amount4b + T1 * Amount4a);

                    // Shift length in pixels, e.g. T2 = 0.5 with displacement 20 gives 10.
                    float disp = (float)(T2 * displacement);

                    // Rotation is negated for dy because y grows downward, so 90 degrees gives dx
                    // about 0 and dy = -disp, moving the sample up.
                    float dx = (float)(Math.Cos(rotation) * disp);
                    float dy = (float)(Math.Sin(-rotation) * disp);

                    // A fully transparent guide pixel gives no shift, so its layer pixel is
                    // sampled in place.
                    if (SrcPixel2.A == 0) {
                        dx = 0;
                        dy = 0;
                    }

                    // The sample point is fractional; bilinear sampling below blends the four
                    // nearest pixels.
                    float sampleX = x + dx;
                    float sampleY = y + dy;
                    // With Reflect on, a coordinate below 0 is mirrored about 0. Past the last
                    // index, mod counts how many spans of (src.Width - 1) were crossed: odd counts
                    // run back from the far edge, even counts restart from 0. For example, with
                    // src.Width = 101, 130 becomes 100 - 30 = 70 and 230 becomes 30. A mirrored
                    // negative value that lands past the far edge is folded again by the next
                    // check.
                    if (Amount8) {
                        // reflected the displacement at the canvas edge. Works ok for single sample but in the long run distortion could be complete.
                        if (sampleX < 0) {
                            sampleX = -sampleX;
                        };
                        if (sampleX >= src.Width - 1) {
                            int mod = (int)(sampleX / (src.Width - 1));
                            if (mod % 2 >= 1) {
                                sampleX = (src.Width - 1) - sampleX % (src.Width - 1);
                            } else if (mod % 2 < 1) {
                                sampleX = sampleX % (src.Width - 1);
                            }
                        }
                        if (sampleY < 0) {
                            sampleY = -sampleY;
                        };
                        if (sampleY >= src.Height - 1) {
                            int mod = (int)(sampleY / (src.Height - 1));
                            if (mod % 2 >= 1) {
                                sampleY = (src.Height - 1) - sampleY % (src.Height - 1);
                            } else if (mod % 2 < 1) {
                                sampleY = sampleY % (src.Height - 1);
                            }
                        }
                    }

                    // Clamped sampling gives off-canvas points the nearest edge colour, which is
                    // what they get when reflection is off.
                    SrcPixel3 = src.GetBilinearSampleClamped(sampleX, sampleY);
                    // shader1 is the top layer and shader3 the base; a negative Amount6 swaps them
                    // so the guide colour becomes the base.
                    ColorBgra shader1 = SrcPixel2;
                    ColorBgra shader3 = SrcPixel3;
                    if (Amount6 < 0) {
                        shader1 = SrcPixel3;
                        shader3 = SrcPixel2;
                    }
                    // The top layer's alpha sets blend strength and the base is made opaque, so
                    // each blend op mixes at Amount6a.
                    shader1.A = Amount6a;
                    shader3.A = 255;
                    switch (Amount5) {
                        // Multiplies at half strength, adds the top layer to that product, mixes
                        // the sum back over it at alpha 196, then lays the result over the base at
                        // the shading strength.
                        case 0:
                            shader1.A = 127;
                            ColorBgra shader2 = multiplyOp.Apply(shader3, shader1);
                            shader2.A = 255;
                            shader1.A = 255;
                            ColorBgra shading = additiveOp.Apply(shader2, shader1);
                            shading.A = 196;
                            ColorBgra shading2 = normalOp.Apply(shader2, shading);
                            shading2.A = Amount6a;
                            DstPixel = normalOp.Apply(shader3, shading2);
                            break;

                        case 1:
                            DstPixel = normalOp.Apply(shader3, shader1);
                            break;

                        case 2:
                            DstPixel = multiplyOp.Apply(shader3, shader1);
                            break;

                        case 3:
                            DstPixel = additiveOp.Apply(shader3, shader1);
                            break;

                        case 4:
                            DstPixel = colorburnOp.Apply(shader3, shader1);
                            break;

                        case 5:
                            DstPixel = colordodgeOp.Apply(shader3, shader1);
                            break;

                        case 6:
                            DstPixel = reflectOp.Apply(shader3, shader1);
                            break;

                        case 7:
                            DstPixel = glowOp.Apply(shader3, shader1);
                            break;

                        case 8:
                            DstPixel = overlayOp.Apply(shader3, shader1);
                            break;

                        case 9:
                            DstPixel = differenceOp.Apply(shader3, shader1);
                            break;
                        case 10:
                            DstPixel = negationOp.Apply(shader3, shader1);
                            break;
                        case 11:
                            DstPixel = lightenOp.Apply(shader3, shader1);
                            break;
                        case 12:
                            DstPixel = darkenOp.Apply(shader3, shader1);
                            break;
                        case 13:
                            DstPixel = screenOp.Apply(shader3, shader1);
                            break;
                        case 14:
                            DstPixel = xorOp.Apply(shader3, shader1);
                            break;
                    }

                    // Alpha source by list position: 0 the shifted sample, 1 the undistorted
                    // pixel, 2 and 3 the max and min of those, 4 and 5 the min of the guide with
                    // shifted or undistorted, 6 the guide alone.
                    switch (Amount7) {
                        case 0:
                            DstPixel.A = SrcPixel3.A;
                            break;
                        case 1:
                            DstPixel.A = SrcPixel.A;
                            break;
                        case 2:
                            DstPixel.A = Math.Max(SrcPixel3.A, SrcPixel.A);
                            break;
                        case 3:
                            DstPixel.A = Math.Min(SrcPixel3.A, SrcPixel.A);
                            break;
                        case 4:
                            DstPixel.A = Math.Min(SrcPixel2.A, SrcPixel3.A);
                            break;
                        case 5:
                            DstPixel.A = Math.Min(SrcPixel2.A, SrcPixel.A);
                            break;
                        case 6:
                            DstPixel.A = SrcPixel2.A;
                            break;
                    }

                    // Only dst is written, so later pixels in the loop still read the original
                    // source.
                    dst[x, y] = DstPixel;
                }
            }
        }
        /// <summary>
        /// One instance of each blend op is created per effect object and reused by every Render
        /// call through Apply(base, top).
        /// </summary>
        private UserBlendOp normalOp = new UserBlendOps.NormalBlendOp();
        private UserBlendOp multiplyOp = new UserBlendOps.MultiplyBlendOp();
        private UserBlendOp additiveOp = new UserBlendOps.AdditiveBlendOp();
        private UserBlendOp colorburnOp = new UserBlendOps.ColorBurnBlendOp();
        private UserBlendOp colordodgeOp = new UserBlendOps.ColorDodgeBlendOp();
        private UserBlendOp reflectOp = new UserBlendOps.ReflectBlendOp();
        private UserBlendOp glowOp = new UserBlendOps.GlowBlendOp();
        private UserBlendOp overlayOp = new UserBlendOps.OverlayBlendOp();
        private UserBlendOp differenceOp = new UserBlendOps.DifferenceBlendOp();
        private UserBlendOp negationOp = new UserBlendOps.NegationBlendOp();
        private UserBlendOp lightenOp = new UserBlendOps.LightenBlendOp();
        private UserBlendOp darkenOp = new UserBlendOps.DarkenBlendOp();
        private UserBlendOp screenOp = new UserBlendOps.ScreenBlendOp();
        private UserBlendOp xorOp = new UserBlendOps.XorBlendOp();
    }
}
