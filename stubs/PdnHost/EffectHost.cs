// Stand-in for the host program's effect and file handling: tokens, values, rendering in bands, PNG in and out.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Imaging;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using PaintDotNet;
using PaintDotNet.Effects;
using PaintDotNet.IO;
using PaintDotNet.PropertySystem;

namespace PdnHost
{
    public static class EffectHost
    {
        /// <summary>The token the host starts with: the property defaults, else the token its own dialog makes, else none.</summary>
        public static EffectConfigToken CreateDefaultToken(Effect effect)
        {
            if (effect is PropertyBasedEffect pbe) return pbe.CreateDefaultToken();
            if (!effect.CheckForEffectFlags(EffectFlags.Configurable)) return null;
            using (EffectConfigDialog dialog = effect.CreateConfigDialog())
            {
                if (dialog == null) return null;
                dialog.Effect = effect;
                return (EffectConfigToken)dialog.EffectToken?.Clone();
            }
        }

        /// <summary>Sets a value on the token (or save token): a property of its PropertyCollection, else a key of a dictionary
        /// of values it holds, else a field or property.</summary>
        public static void SetValue(object token, string name, string text)
        {
            // The host has no way to set what a part's own registration check decides.
            if (token.GetType().FullName == "Velnefen.TextProConfigToken" && name.Equals("Watermark", StringComparison.OrdinalIgnoreCase))
                throw new ArgumentException("can't set Watermark: Text Pro's registration check decides it, not the host");
            PropertyInfo propsInfo = token.GetType().GetProperty("Properties", BindingFlags.Public | BindingFlags.Instance);
            if (propsInfo?.GetValue(token) is PropertyCollection props)
            {
                Property p = props.FindPropertyByName(name) ?? throw new ArgumentException("No property " + name);
                p.Value = ParseForProperty(p, text);
                return;
            }
            // A token that keeps its values in a dictionary by key: the text parsed to the type of the value there.
            foreach (PropertyInfo dictInfo in token.GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance))
            {
                if (dictInfo.GetIndexParameters().Length == 0 && dictInfo.GetValue(token) is System.Collections.Generic.IDictionary<string, object> items
                    && items.TryGetValue(name, out object old) && old != null)
                {
                    items[name] = old is int && text.StartsWith("#") ? ParseColor(text).ToArgb() : Parse(old.GetType(), text);
                    return;
                }
            }
            Type t = token.GetType();
            const BindingFlags flags = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.IgnoreCase;
            FieldInfo f = t.GetField(name, flags);
            if (f != null) { f.SetValue(token, Parse(f.FieldType, text)); return; }
            PropertyInfo pi = t.GetProperty(name, flags) ?? throw new ArgumentException("No field or property " + name + " on " + t.Name);
            pi.SetValue(token, Parse(pi.PropertyType, text));
        }

        /// <summary>Sets each Name=Value on the token, in order.</summary>
        public static void SetValues(object token, IEnumerable<string> assignments)
        {
            foreach (string a in assignments)
            {
                int eq = a.IndexOf('=');
                if (eq < 0) throw new ArgumentException("can't set " + a + ": Name=Value is needed");
                SetValue(token, a.Substring(0, eq), a.Substring(eq + 1));
            }
        }

        private static object ParseForProperty(Property p, string text)
        {
            switch (p)
            {
                case StaticListChoiceProperty choice:
                    {
                        object[] values = choice.ValueChoices;
                        object match = values.FirstOrDefault(v => string.Equals(v.ToString(), text, StringComparison.OrdinalIgnoreCase));
                        if (match != null) return match;
                        if (int.TryParse(text, out int index) && index >= 0 && index < values.Length) return values[index];
                        throw new ArgumentException(p.Name + ": choose one of " + string.Join(", ", values));
                    }
                case Int32VectorProperty _:
                    {
                        int[] xy = text.Split(',').Select(s => int.Parse(s, CultureInfo.InvariantCulture)).ToArray();
                        return Pair.Create(xy[0], xy[1]);
                    }
                case Int32Property _ when text.StartsWith("#"):
                    return int.Parse(text.Substring(1), NumberStyles.HexNumber);
                default:
                    return Parse(p.ValueType, text);
            }
        }

        /// <summary>Text to a value of the type: numbers in invariant culture, enums by name, colours as #RRGGBB or #AARRGGBB, a Pair of doubles or a PointF as x,y, a 3-vector as x,y,z.</summary>
        public static object Parse(Type type, string text)
        {
            if (type == typeof(string)) return text;
            if (type.IsEnum) return Enum.Parse(type, text, true);
            if (type == typeof(ColorBgra)) return ColorBgra.FromColor(ParseColor(text));
            double[] Numbers() => text.Split(',').Select(s => double.Parse(s, CultureInfo.InvariantCulture)).ToArray();
            if (type == typeof(Pair<double, double>)) { double[] v = Numbers(); return Pair.Create(v[0], v[1]); }
            if (type == typeof(PointF)) { double[] v = Numbers(); return new PointF((float)v[0], (float)v[1]); }
            if (type == typeof(Tuple<double, double, double>)) { double[] v = Numbers(); return Tuple.Create(v[0], v[1], v[2]); }
            if (type == typeof(Color)) return ParseColor(text);
            if (type == typeof(bool) && (text == "0" || text == "1")) return text == "1";
            if (typeof(IConvertible).IsAssignableFrom(type)) return Convert.ChangeType(text, type, CultureInfo.InvariantCulture);
            return TypeDescriptor.GetConverter(type).ConvertFromInvariantString(text);
        }

        public static Color ParseColor(string text)
        {
            string hex = text.TrimStart('#');
            uint v = uint.Parse(hex, NumberStyles.HexNumber);
            return hex.Length <= 6 ? Color.FromArgb((int)(v | 0xff000000)) : Color.FromArgb((int)v);
        }

        /// <summary>The environment the host gives an effect: colours, the selection (null: all) and the source.</summary>
        public static void SetEnvironment(Effect effect, Surface source, Rectangle? selection, ColorBgra primary, ColorBgra secondary)
        {
            PdnRegion region = selection.HasValue ? new PdnRegion(Rectangle.Intersect(selection.Value, source.Bounds)) : null;
            effect.EnvironmentParameters = new EffectEnvironmentParameters(primary, secondary, 2.0f, region, source);
        }

        /// <summary>Puts the image on the clipboard as the host's Copy does: as a bitmap and as a PNG stream.</summary>
        public static void CopyToClipboard(Surface image)
        {
            Bitmap bitmap = ToBitmap(image);
            MemoryStream png = new MemoryStream();
            bitmap.Save(png, ImageFormat.Png);
            System.Windows.Forms.DataObject data = new System.Windows.Forms.DataObject();
            data.SetData(bitmap);
            data.SetData("PNG", false, png);
            System.Threading.Thread sta = new System.Threading.Thread(() => System.Windows.Forms.Clipboard.SetDataObject(data));
            sta.SetApartmentState(System.Threading.ApartmentState.STA);
            sta.Start();
            sta.Join();
        }

        /// <summary>Does what the host does: the destination starts as a copy of the source, the cancel request is cleared, SetRenderInfo,
        /// then Render over the selection cut into bands, one after another.</summary>
        public static Surface Render(Effect effect, EffectConfigToken token, Surface source) => Render(effect, token, source, source.Clone());

        // Each surface keeps its RenderArgs, as the host gives an effect the same source and destination for its whole session.
        private static readonly System.Runtime.CompilerServices.ConditionalWeakTable<Surface, RenderArgs> renderArgs = new System.Runtime.CompilerServices.ConditionalWeakTable<Surface, RenderArgs>();

        /// <summary>Renders into the given destination (the dialog's live preview keeps one for the whole dialog);
        /// of what the effect writes, each band keeps what its own call rendered, and outside the selection the pixels are the source's.</summary>
        public static Surface Render(Effect effect, EffectConfigToken token, Surface source, Surface dst)
        {
            PdnRegion selection = effect.EnvironmentParameters.GetSelection(source.Bounds);
            using (Surface result = source.Clone())
            {
                RenderArgs dstArgs = renderArgs.GetValue(dst, s => new RenderArgs(s)), srcArgs = renderArgs.GetValue(source, s => new RenderArgs(s));
                effect.IsCancelRequested = false; // each render starts uncancelled; a cancel signalled from here on stops its bands
                effect.SetRenderInfo(token, dstArgs, srcArgs);
                Rectangle[] bands = Bands(selection);
                for (int i = 0; i < bands.Length; i++)
                {
                    effect.Render(token, dstArgs, srcArgs, bands, i, 1);
                    result.CopySurface(dst, bands[i]);
                }
                dst.CopySurface(result);
            }
            return dst;
        }

        /// <summary>The effect's own dialog, as the host shows it: for the effect and its source, with the live preview (it
        /// renders the dialog's token when the dialog opens and each time the token changes, into the one destination
        /// kept for the whole dialog). `show` shows it and tells whether it ended with OK; gives the OK token, else null.</summary>
        public static EffectConfigToken ShowDialog(Effect effect, Surface source, Surface dst, Func<EffectConfigDialog, bool> show)
        {
            using (EffectConfigDialog dialog = effect.CreateConfigDialog() ?? throw new ArgumentException(effect.Name + " has no dialog"))
            {
                dialog.Effect = effect;
                dialog.EffectSourceSurface = source;
                EventHandler preview = (s, e) => { if (dialog.EffectToken != null) Render(effect, (EffectConfigToken)dialog.EffectToken.Clone(), source, dst); };
                dialog.Shown += preview;
                dialog.EffectTokenChanged += preview;
                return show(dialog) ? dialog.EffectToken : null;
            }
        }

        /// <summary>The selection's rectangles cut into bands of at most 16 rows.</summary>
        public static Rectangle[] Bands(PdnRegion selection)
        {
            return selection.GetRegionScansInt().SelectMany(r =>
                Enumerable.Range(0, (r.Height + 15) / 16).Select(i => new Rectangle(r.X, r.Y + i * 16, r.Width, Math.Min(16, r.Height - i * 16)))).ToArray();
        }

        public static Surface LoadImage(string path)
        {
            using (Bitmap b = new Bitmap(path)) return Surface.CopyFromBitmap(b);
        }

        public static void SavePng(Surface surface, string path)
        {
            using (Bitmap b = ToBitmap(surface)) b.Save(path, ImageFormat.Png);
        }

        /// <summary>A copy of the surface as a 32bppArgb bitmap (straight alpha, every value kept).</summary>
        public static Bitmap ToBitmap(Surface surface)
        {
            Bitmap b = new Bitmap(surface.Width, surface.Height, PixelFormat.Format32bppArgb);
            BitmapData data = b.LockBits(new Rectangle(0, 0, b.Width, b.Height), ImageLockMode.WriteOnly, PixelFormat.Format32bppArgb);
            unsafe
            {
                for (int y = 0; y < surface.Height; y++)
                    Buffer.MemoryCopy(surface.GetRowAddressUnchecked(y), (byte*)data.Scan0 + (long)y * data.Stride, surface.Width * 4L, surface.Width * 4L);
            }
            b.UnlockBits(data);
            return b;
        }

        /// <summary>Loads a file through the file type, handing it the host's SiphonStream, and flattens it.</summary>
        public static Surface Open(FileType fileType, string path)
        {
            using (FileStream fs = File.OpenRead(path))
            using (SiphonStream input = new SiphonStream(fs))
            using (Document doc = fileType.Load(input))
            {
                Surface s = new Surface(doc.Width, doc.Height);
                doc.Flatten(s);
                return s;
            }
        }

        /// <summary>Saves a one-layer document made from the surface, with the file type's default save token and the given values.</summary>
        public static void Save(FileType fileType, Surface image, string path, params string[] assignments)
        {
            SaveConfigToken token = fileType.CreateDefaultSaveConfigToken();
            SetValues(token, assignments);
            using (Document doc = new Document(image.Width, image.Height))
            using (Surface scratch = new Surface(image.Width, image.Height))
            using (FileStream fs = File.Create(path))
            {
                doc.Layers.Add(new BitmapLayer(image.Clone()) { Name = "Background" });
                fileType.Save(doc, fs, token, scratch, (s, e) => { }, false);
            }
        }
    }
}
