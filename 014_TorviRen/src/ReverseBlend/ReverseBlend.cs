/*
 * Removes a known background from a flattened image. For each pixel it recovers the most
 * transparent foreground colour and alpha that, composited over that background, give back the
 * pixel. OnSetRenderInfo copies the dialog's settings into instance fields, and OnRender reads
 * them. OnRender picks the background: the primary or secondary colour, a statistic of the
 * selection, or a same-size clipboard image. It then scales a per-channel tolerance and runs
 * ReverseBlend on every pixel in parallel, while GetAverage and GetStdDev supply the selection
 * statistics and clipboard access runs on its own STA thread.
 */
using TorviRen.Properties;
using PaintDotNet;
using PaintDotNet.Effects;
using PaintDotNet.IndirectUI;
using PaintDotNet.PropertySystem;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;


namespace TorviRen.ReverseBlend
{
    /// <summary>
    /// Supplies the plugin's about-box details, with Version taken from the assembly version.
    /// </summary>
    public class PluginSupportInfo
        : IPluginSupportInfo
    {
        public string Author { get { return "Sam Sample"; } }
        /// <summary>
        /// Reads the first AssemblyCopyrightAttribute on the assembly, so the assembly must carry
        /// one or indexing [0] throws.
        /// </summary>
        public string Copyright { get { return ((AssemblyCopyrightAttribute)GetType().Assembly.GetCustomAttributes(typeof(AssemblyCopyrightAttribute), false)[0]).Copyright; } }
        public string DisplayName { get { return "Reverse Blend"; } }
        public Version Version { get { return GetType().Assembly.GetName().Version; } }
        public Uri WebsiteUri { get { return new Uri("http://www.getpaint.net/redirect/plugins.html"); } }
    }

    [PluginSupportInfo(typeof(PluginSupportInfo))]
    public class ReverseBlendEffectPlugin
        : PropertyBasedEffect
        {
        /// <summary>
        /// Keys of the dialog's properties; OnCreatePropertyCollection, OnCreateConfigUI and
        /// OnSetRenderInfo look properties up by these values.
        /// </summary>
        public enum PropertyNames
        {
            Background,
            UseAverage,
            UseStandardDeviation,
            Tolerance,
            UseDominantColor,
            DominantColorMaxDeviation,
            UseImageFromClipboard,
            CopyBackgroundToClipboard
        }

        /// <summary>
        /// Ways to choose the background. BackgroundSourceList pairs each one with a resource
        /// string named "BackgroundSources_" plus the member name, so a member added here needs a
        /// matching resource.
        /// </summary>
        public enum BackgroundSources
        {
            PrimaryColor,
            SecondaryColor,
            AverageColor,
            DominantColor,
            ClipboardImage
        }

        /// <summary>
        /// OnSetRenderInfo overwrites these from the config token; the initial values only seed the
        /// defaults in OnCreatePropertyCollection. _tolerance and _dominandColorMaxDev are
        /// fractions 0..1, shown in the dialog as whole percents.
        /// </summary>
        private bool _useStdDeviation = false;
        private double _tolerance = 0.0;
        private double _dominandColorMaxDev = 0.1d;
        private bool _copyBackgroundToClipboard = false;
        private BackgroundSources _bgSource = BackgroundSources.PrimaryColor;

        /// <summary>
        /// Registers under the submenu "Reverse Operations" with no icon; EffectFlags.Configurable
        /// makes the host show the dialog built below.
        /// </summary>
        public ReverseBlendEffectPlugin()
            : base("Reverse Blend", null, "Reverse Operations", EffectFlags.Configurable)
        { }

        protected override PropertyCollection OnCreatePropertyCollection()
        {
            // Tolerance is a percent from 0 to 100 and the dominant-colour deviation from 1 to
            // 100, both converted from the fraction fields, so 0.1 gives 10.
            Property[] props = new Property[]
            {
                new Int32Property(PropertyNames.Tolerance, (int)Math.Round(100.0 * _tolerance), 0, 100),
                new StaticListChoiceProperty(PropertyNames.Background, BackgroundSourceList.Values),
                new BooleanProperty(PropertyNames.UseStandardDeviation, _useStdDeviation, true),
                new Int32Property(PropertyNames.DominantColorMaxDeviation, (int)Math.Round(100.0 * _dominandColorMaxDev), 1, 100),
                new BooleanProperty(PropertyNames.CopyBackgroundToClipboard, _copyBackgroundToClipboard, false)
            };

            List<PropertyCollectionRule> propRules = new List<PropertyCollectionRule>();

            // Ties each option to its background choice, keyed by the localized list string. With
            // the last argument true, the standard-deviation box is editable only while Background
            // is the average-colour entry, and the max-deviation slider only while it is the
            // dominant-colour entry.
            propRules.Add(new ReadOnlyBoundToValueRule<object, StaticListChoiceProperty>(PropertyNames.UseStandardDeviation, PropertyNames.Background, BackgroundSourceList.GetValue(BackgroundSources.AverageColor), true));
            propRules.Add(new ReadOnlyBoundToValueRule<object, StaticListChoiceProperty>(PropertyNames.DominantColorMaxDeviation, PropertyNames.Background, BackgroundSourceList.GetValue(BackgroundSources.DominantColor), true));

            return new PropertyCollection(props, propRules);
        }

        protected override ControlInfo OnCreateConfigUI(PropertyCollection props)
        {
            // The two check boxes get an empty display name and carry their text in Description
            // instead; the slider gets a clearer label.
            ControlInfo configUI = base.OnCreateConfigUI(props);

            configUI.SetPropertyControlValue(PropertyNames.UseStandardDeviation, ControlInfoPropertyNames.DisplayName, string.Empty);
            configUI.SetPropertyControlValue(PropertyNames.UseStandardDeviation, ControlInfoPropertyNames.Description, "Use standard Deviation * Tolerance as actual Tolerance");
            configUI.SetPropertyControlValue(PropertyNames.DominantColorMaxDeviation, ControlInfoPropertyNames.DisplayName, "Dominant Color: Max Deviation");
            configUI.SetPropertyControlValue(PropertyNames.CopyBackgroundToClipboard, ControlInfoPropertyNames.DisplayName, string.Empty);
            configUI.SetPropertyControlValue(PropertyNames.CopyBackgroundToClipboard, ControlInfoPropertyNames.Description, "Copy Background to Clipboard");

            return configUI;
        }

        protected override void OnSetRenderInfo(PropertyBasedEffectConfigToken newToken, RenderArgs dstArgs, RenderArgs srcArgs)
        {
            // Copies every setting into fields so that OnRender needs no token. The percent
            // sliders are divided by 100, so a Tolerance of 25 becomes 0.25.
            _useStdDeviation = newToken.GetProperty<BooleanProperty>(PropertyNames.UseStandardDeviation).Value;
            _tolerance = (double)newToken.GetProperty<Int32Property>(PropertyNames.Tolerance).Value / 100.0d;
            _dominandColorMaxDev = (double)newToken.GetProperty<Int32Property>(PropertyNames.DominantColorMaxDeviation).Value / 100.0d;
            _copyBackgroundToClipboard = newToken.GetProperty<BooleanProperty>(PropertyNames.CopyBackgroundToClipboard).Value;
            // A list value not found in the table falls back to PrimaryColor.
            _bgSource = BackgroundSourceList.GetBackgroundSource(newToken.GetProperty<StaticListChoiceProperty>(PropertyNames.Background).Value);
            base.OnSetRenderInfo(newToken, dstArgs, srcArgs);
        }

        /// <summary>
        /// Two-way map between BackgroundSources members and their localized resource strings,
        /// which are the values the dialog list shows and returns.
        /// </summary>
        private static class BackgroundSourceList
        {
            private static Dictionary<object, BackgroundSources> _dict1;
            private static Dictionary<BackgroundSources, object> _dict2;

            /// <summary>
            /// Builds both maps once from every enum member. Dictionary.Add throws on a repeated or
            /// null key, so the resource strings must be present and distinct or the type
            /// initializer fails.
            /// </summary>
            static BackgroundSourceList()
            {
                BackgroundSources[] vals = (BackgroundSources[])Enum.GetValues(typeof(BackgroundSources));
                _dict1 = new Dictionary<object, BackgroundSources>(vals.Length);
                _dict2 = new Dictionary<BackgroundSources, object>(vals.Length);
                System.Resources.ResourceManager resManager = Resources.ResourceManager;
                foreach (BackgroundSources s in vals)
                {
                    string str = resManager.GetString("BackgroundSources_" + s);
                    _dict1.Add(str, s);
                    _dict2.Add(s, str);
                }
            }

            /// <summary>
            /// Returns a new array of the display strings on each get, so callers cannot alter the
            /// map.
            /// </summary>
            public static object[] Values
            {
                get { object[] vals = new object[_dict1.Count]; _dict1.Keys.CopyTo(vals, 0); return vals; }
            }

            public static BackgroundSources GetBackgroundSource(object val)
            {
                BackgroundSources ret;
                // Unknown values map to PrimaryColor rather than throwing.
                if (!_dict1.TryGetValue(val, out ret)) return BackgroundSources.PrimaryColor;
                return ret;
            }

            public static object GetValue(BackgroundSources val)
            {
                object ret;
                // An unknown member yields an empty string.
                if (!_dict2.TryGetValue(val, out ret)) return string.Empty;
                return ret;
            }
        }
    
        /// <summary>
        /// Each call finds the background, scales the tolerance, then unblends only its own
        /// renderRects into dst.
        /// </summary>
        protected override void OnRender(Rectangle[] renderRects, int startIndex, int length)
        {
            ColorBgra bg;
            Surface src, dst, bgSurface = null, background;
            src = base.SrcArgs.Surface;
            dst = base.DstArgs.Surface;
            // The background colour is taken over the whole selection, not only this call's
            // renderRects, so that every chunk gets the same one.
            Rectangle[] selection = base.EnvironmentParameters.GetSelection(src.Bounds).GetRegionScansReadOnlyInt();
            // Tolerance starts at 255 per channel, so without the standard-deviation option it is
            // simply the slider fraction of the full range.
            ColorBgra tol = new ColorBgra() { Bgra = 0xFFFFFFFF };

            // The primary colour is the default, and it stays in effect for ClipboardImage when no
            // usable image is found.
            bg = base.EnvironmentParameters.PrimaryColor;
            if (_bgSource == BackgroundSources.SecondaryColor)
            {
                bg = base.EnvironmentParameters.SecondaryColor;
            }
            else if (_bgSource == BackgroundSources.AverageColor)
            {
                bg = GetAverage(src, dst, selection);
                // With this option on, the tolerance base becomes the per-channel standard
                // deviation around the average instead of 255.
                if (_useStdDeviation) tol = GetStdDev(src, dst, selection, bg);
            }
            else if (_bgSource == BackgroundSources.DominantColor)
            {
                // The range starts as the full 0..255 on every channel, so the first average and
                // deviation cover all selected pixels.
                ColorBgra minValue = new ColorBgra();
                ColorBgra maxValue = new ColorBgra() { Bgra = 0xFFFFFFFF };
                bg = GetAverage(src, dst, selection, minValue, maxValue);

                // Converts the slider fraction to channel units: 0.1 * 255 = 25.5, which
                // Math.Round rounds to even as 26.
                byte maxDev = (byte)Math.Round(_dominandColorMaxDev * (double)byte.MaxValue);
                ColorBgra stdDev = GetStdDev(src, dst, selection, bg, minValue, maxValue);
                // Narrows the accepted range to average ± deviation per channel and recomputes
                // both. This repeats until no channel spreads more than maxDev, so pixels far from
                // the main cluster drop out each round, or until a round leaves the range as it
                // was (two equal clusters), when the average of what is left is taken.
                while (stdDev.R > maxDev || stdDev.G > maxDev || stdDev.B > maxDev || stdDev.A > maxDev)
                {
                    // Each round rescans the selection twice, so cancellation is checked before
                    // every round.
                    if (IsCancelRequested) return;

                    ColorBgra oldMin = minValue, oldMax = maxValue;
                    // For example, an average R of 120 with a deviation of 40 keeps R within
                    // 80..160; bounds are clamped to 0..255 before the byte cast.
                    minValue.R = (byte)Math.Max(0, bg.R - stdDev.R);
                    minValue.G = (byte)Math.Max(0, bg.G - stdDev.G);
                    minValue.B = (byte)Math.Max(0, bg.B - stdDev.B);
                    minValue.A = (byte)Math.Max(0, bg.A - stdDev.A);
                    maxValue.R = (byte)Math.Min(byte.MaxValue, bg.R + stdDev.R);
                    maxValue.G = (byte)Math.Min(byte.MaxValue, bg.G + stdDev.G);
                    maxValue.B = (byte)Math.Min(byte.MaxValue, bg.B + stdDev.B);
                    maxValue.A = (byte)Math.Min(byte.MaxValue, bg.A + stdDev.A);
                    if (minValue == oldMin && maxValue == oldMax) break;

                    bg = GetAverage(src, dst, selection, minValue, maxValue);
                    stdDev = GetStdDev(src, dst, selection, bg, minValue, maxValue);
                }
            }
            else if (_bgSource == BackgroundSources.ClipboardImage)
            {
                // A missing image, or one whose size differs from the source, leaves bgSurface
                // null, so the primary colour is used instead.
                bgSurface = CopyFromClipboard();
                if (bgSurface != null)
                    if (bgSurface.Size != src.Size)
                        bgSurface = null;
            }

            // Scales each channel of the base by the slider fraction: a base of 255 at 20% gives
            // 51, and a standard deviation of 30 at 50% gives 15.
            tol.R = (byte)Math.Round(((double)tol.R) * _tolerance);
            tol.G = (byte)Math.Round(((double)tol.G) * _tolerance);
            tol.B = (byte)Math.Round(((double)tol.B) * _tolerance);
            tol.A = (byte)Math.Round(((double)tol.A) * _tolerance);

            background = null;
            if (_copyBackgroundToClipboard)
            {
                // Pixels outside the selection keep the secondary colour in the copied image. The
                // whole selection is filled, not only renderRects, so every call copies all of it.
                background = new Surface(src.Size, SurfaceCreationFlags.None);
                background.Clear(base.EnvironmentParameters.SecondaryColor);
                foreach (Rectangle rect in selection)
                    for (int y = rect.Top; y < rect.Bottom; y++)
                        for (int x = rect.Left; x < rect.Right; x++)
                            background[x, y] = (bgSurface != null) ? bgSurface[x, y] : bg;
            }

            // Rectangles, and the rows inside each one, run in parallel, and every row checks for
            // cancellation before doing any work.
            Parallel.For(0, renderRects.Length, delegate(int i)
            {
                if (IsCancelRequested) return;

                Rectangle rect = renderRects[i];
                Parallel.For(rect.Top, rect.Bottom, delegate(int y)
                {
                    if (IsCancelRequested) return;

                    for (int x = rect.Left; x < rect.Right; x++)
                    {
                        // A clipboard image gives each pixel its own background; otherwise every
                        // pixel shares bg.
                        ColorBgra pixelBg = (bgSurface != null) ? bgSurface[x, y] : bg;
                        dst[x, y] = ReverseBlend(src[x, y], pixelBg, tol);
                    }
                });
            });

            // The copy is skipped when rendering was cancelled.
            if (_copyBackgroundToClipboard && !IsCancelRequested) CopyToClipboard(background);
        }

        /// <summary>
        /// Clipboard calls need a single-threaded apartment, so the read runs on a new STA thread
        /// and Join blocks until retVal is set. retVal stays null when the clipboard holds no
        /// image.
        /// </summary>
        private static Surface CopyFromClipboard()
        {
            Surface retVal = null;
            Thread t = new Thread(delegate() { Image img = Clipboard.GetImage(); if (img != null) retVal = Surface.CopyFromGdipImage(img); });
            t.SetApartmentState(ApartmentState.STA);
            t.Start();
            t.Join();
            return retVal;
        }

        private static void CopyToClipboard(Surface surface)
        {
            // Uses the same STA-thread pattern for writing; the bitmap aliases the surface's
            // memory, and Join keeps the surface in use until SetImage returns.
            Thread t = new Thread(delegate() { Bitmap img = surface.CreateAliasedBitmap(false); Clipboard.SetImage(img); });
            t.SetApartmentState(ApartmentState.STA);
            t.Start();
            t.Join();
        }

        private static ColorBgra GetAverage(Surface src, Surface dst, Rectangle[] rects)
        {
            // The full channel range means every selected pixel is averaged.
            return GetAverage(src, dst, rects, new ColorBgra(), new ColorBgra() { Bgra = 0xFFFFFFFF });
        }

        /// <summary>
        /// Returns the mean of the src pixels in rects whose four channels all lie within
        /// minValue..maxValue inclusive. Each row sums into locals and merges into the totals under
        /// the lock once, so there is one lock per row. When no pixel qualifies, the count is
        /// raised to 1, giving transparent black (all zero) instead of a division by zero.
        /// </summary>
        private static ColorBgra GetAverage(Surface src, Surface dst, Rectangle[] rects, ColorBgra minValue, ColorBgra maxValue)
        {
            long rt = 0, gt = 0, bt = 0, at = 0; long ct = 0L;

            Object _lock = new Object();
            Parallel.For(0, rects.Length, delegate(int i)
            {
                Rectangle rect = rects[i];
                Parallel.For(rect.Top, rect.Bottom, delegate(int y)
                {
                    int r = 0, g = 0, b = 0, a = 0;
                    long c = 0L;
                    for (int x = rect.Left; x < rect.Right; x++)
                    {
                        ColorBgra cb = src[x, y];

                        if (cb.R < minValue.R || cb.R > maxValue.R) continue;
                        if (cb.G < minValue.G || cb.G > maxValue.G) continue;
                        if (cb.B < minValue.B || cb.B > maxValue.B) continue;
                        if (cb.A < minValue.A || cb.A > maxValue.A) continue;

                        r += cb.R; g += cb.G; b += cb.B; a += cb.A;
                        c++;
                    }

                    lock (_lock) { rt += r; gt += g; bt += b; at += a; ct += c; }
                });
            });
            ct = Math.Max(ct, 1L);

            // Each channel is rounded to the nearest integer; R totals of 31 over 2 pixels give
            // 15.5, which rounds to even as 16.
            return new ColorBgra() { R = (byte)Math.Round((double)rt / ct), G = (byte)Math.Round((double)gt / ct), B = (byte)Math.Round((double)bt / ct), A = (byte)Math.Round((double)at / ct) };
        }

        private static ColorBgra GetStdDev(Surface src, Surface dst, Rectangle[] rects, ColorBgra average)
        {
            return GetStdDev(src, dst, rects, average, new ColorBgra(), new ColorBgra() { Bgra = 0xFFFFFFFF });
        }

        /// <summary>
        /// Returns the population standard deviation per channel: the square root of the mean
        /// squared distance from average, using the same pixel filter as GetAverage. OnRender
        /// passes an average computed over the same range.
        /// </summary>
        private static ColorBgra GetStdDev(Surface src, Surface dst, Rectangle[] rects, ColorBgra average, ColorBgra minValue, ColorBgra maxValue)
        {
            double rt = 0, gt = 0, bt = 0, at = 0;
            long ct = 0L;

            Object _lock = new Object();
            Parallel.For(0, rects.Length, delegate(int i)
            {
                Rectangle rect = rects[i];
                Parallel.For(rect.Top, rect.Bottom, delegate(int y)
                {
                    double r = 0.0d, g = 0.0d, b = 0.0d, a = 0.0d;
                    long c = 0L;
                    for (int x = rect.Left; x < rect.Right; x++)
                    {
                        ColorBgra cb = src[x, y];

                        if (cb.R < minValue.R || cb.R > maxValue.R) continue;
                        if (cb.G < minValue.G || cb.G > maxValue.G) continue;
                        if (cb.B < minValue.B || cb.B > maxValue.B) continue;
                        if (cb.A < minValue.A || cb.A > maxValue.A) continue;

                        int dev = cb.R - average.R;
                        r += dev * dev;
                        dev = cb.G - average.G;
                        g += dev * dev;
                        dev = cb.B - average.B;
                        b += dev * dev;
                        dev = cb.A - average.A;
                        a += dev * dev;

                        c++;
                    }

                    lock (_lock) { rt += r; gt += g; bt += b; at += a; ct += c; }
                });
            });
            // An empty set gives zero deviation on every channel, which also ends the
            // dominant-colour loop.
            ct = Math.Max(ct, 1L);
            return new ColorBgra() { R = (byte)Math.Round(Math.Sqrt(rt / ct)), G = (byte)Math.Round(Math.Sqrt(gt / ct)), B = (byte)Math.Round(Math.Sqrt(bt / ct)), A = (byte)Math.Round(Math.Sqrt(at / ct)) };
        }

        /// <summary>
        /// Treats blend as a foreground composited over background and recovers that foreground:
        /// first the smallest alpha that can explain the pixel, then the colour that this alpha
        /// implies.
        /// </summary>
        private static ColorBgra ReverseBlend(ColorBgra blend, ColorBgra background, ColorBgra tolerance)
        {
            double alpha = ReverseBlend_GetAlpha(blend, background, tolerance);
            return ReverseBlend_GetColor(alpha, blend, background, tolerance);
        }

        private static double ReverseBlend_GetAlpha(ColorBgra blend, ColorBgra background, ColorBgra tolerance)
        {
            // For a translucent background only the alpha channel decides, from blend.A = 255a +
            // (1 - a) background.A. A blend less opaque than the background gives 0.
            if (background.A < 255)
                return Math.Max(0.0d, ((double)blend.A - background.A) / (255.0d - background.A));

            // For an opaque background each colour channel gives the least alpha it needs, and the
            // largest of the three keeps every channel's foreground within 0..255.
            double alpha = ReverseBlend_GetAlpha(blend.R, background.R, tolerance.R);
            alpha = Math.Max(alpha, ReverseBlend_GetAlpha(blend.G, background.G, tolerance.G));
            alpha = Math.Max(alpha, ReverseBlend_GetAlpha(blend.B, background.B, tolerance.B));

            return alpha;
        }

        /// <summary>
        /// Moves background toward blend by up to tolerance without passing it, so differences
        /// within tolerance count as background. A brighter pixel needs diff/(255 - background),
        /// since the foreground is at most 255, and a darker one needs diff/background, since it is
        /// at least 0. Background 200 and blend 230 give 30/55 ≈ 0.545; with tolerance 40 the
        /// background becomes 230 and alpha 0.
        /// </summary>
        private static double ReverseBlend_GetAlpha(byte blend, byte background, byte tolerance)
        {
            if (blend < background) background = (byte)Math.Max(blend, background - tolerance);
            else if (blend > background) background = (byte)Math.Min(blend, background + tolerance);
            double diff = blend - background;
            if (diff == 0.0d) return 0.0d;
            if (diff > 0.0d) return diff / (255 - background);
            return -diff / background;
        }

        /// <summary>
        /// Solves blend = a*fg + (1 - a)*background for fg after the same tolerance shift as the
        /// alpha step, so both steps agree. With background 200, blend 230 and a ≈ 0.545, fg =
        /// 30/0.545 + 200 = 255.
        /// </summary>
        private static byte ReverseBlend_GetColor(double a_f, byte blend, byte background, byte tolerance)
        {
            if (a_f == 0.0d) return 0;
            if (blend < background) background = (byte)Math.Max(blend, background - tolerance);
            else if (blend > background) background = (byte)Math.Min(blend, background + tolerance);
            return (byte)Math.Round((blend - background) / a_f + background);
        }
        
        private static ColorBgra ReverseBlend_GetColor(double a_f, ColorBgra blend, ColorBgra background, ColorBgra tolerance)
        {
            // Zero alpha means the pixel is pure background, and it is returned as transparent
            // black.
            if (a_f == 0.0d) return new ColorBgra();

            ColorBgra retVal = new ColorBgra();
            retVal.A = (byte)Math.Round(a_f * 255.0d);
            if (background.A < 255)
            {
                // Follows from the premultiplied over rule: blend.A/255 * blend = a*fg + (1 -
                // a)*background.A/255 * background, so fg = blend*z - background*z2. Tolerance is
                // not used on this path.
                double z = blend.A / 255.0d / a_f;
                double z2 = (1.0d - a_f) * (background.A / 255.0d) / a_f;

                // The blend's bytes are rounded, so the solved colour can land just outside 0..255.
                retVal.R = Int32Util.ClampToByte((int)Math.Round(blend.R * z - z2 * background.R));
                retVal.G = Int32Util.ClampToByte((int)Math.Round(blend.G * z - z2 * background.G));
                retVal.B = Int32Util.ClampToByte((int)Math.Round(blend.B * z - z2 * background.B));
            }
            else
            {
                // With an opaque background, each channel is solved on its own using the shared
                // alpha.
                retVal.R = ReverseBlend_GetColor(a_f, blend.R, background.R, tolerance.R);
                retVal.G = ReverseBlend_GetColor(a_f, blend.G, background.G, tolerance.G);
                retVal.B = ReverseBlend_GetColor(a_f, blend.B, background.B, tolerance.B);
            }

            return retVal;
        }
    }
}
