/*
 * Converts between a flattened image and a Netpbm stream. Save takes its colour model and encoding
 * from the tuple type or the save token, writes an ASCII header, then writes each row as text or
 * raw bytes and reports progress after each row. Load buffers the whole stream, has the nested
 * Reader parse the header past whitespace and comments, and decodes every sample into a single
 * Background layer, scaled to 0–255. AdaptConfigUI only relabels the save dialog's controls, which
 * it finds through PropertyNames.
 */
using PaintDotNet;
using PaintDotNet.IndirectUI;
using PaintDotNet.PropertySystem;
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace PnmPropertyBasedFileType
{
    /// <summary>
    /// The Netpbm codec shared by the four file types: reads P1-P7 (plain and raw PBM, PGM, PPM and
    /// PAM) and writes the format its tuple type names, with the options of the save dialog.
    /// </summary>
    class Pnm
    {
        /// <summary>
        /// Selects the output format: the first three fix the colour model and write P1–P6, while
        /// ARBITRARY writes PAM (P7) with a colour model chosen by the user.
        /// </summary>
        public enum TuplTypeEnum { BLACKANDWHITE, GRAYSCALE, RGB, ARBITRARY }

        /// <summary>
        /// The order matters, because Save indexes pamTuplTypes with the numeric value of this
        /// enum.
        /// </summary>
        public enum ColorModelEnum { BlackAndWhite, BlackAndWhiteAlpha, Grayscale, GrayscaleAlpha, RGB, RGBAlpha }

        public enum PlainOrRawEnum { Plain, Raw }

        /// <summary>
        /// Keys shared by the save token's properties and the dialog controls that AdaptConfigUI
        /// looks up.
        /// </summary>
        public enum PropertyNames { PlainOrRaw, ColorModel, MaxChannelValue, BackgroundColor, InfoButton }

        /// <summary>
        /// These defaults are used by GetValue when the token has no property of that name.
        /// </summary>
        public static readonly PlainOrRawEnum defaultPlainOrRaw = PlainOrRawEnum.Raw;
        public static readonly ColorModelEnum defaultColorModel = ColorModelEnum.RGBAlpha;
        public static readonly int defaultMaxChannelValue = 255;
        // Pixels are laid over this colour (0xRRGGBB) when the colour model keeps no alpha.
        public static readonly int defaulBackgroundColor = 0xffffff;

        // The PAM TUPLTYPE written for each colour model.
        static readonly string[] pamTuplTypes = { "BLACKANDWHITE", "BLACKANDWHITE_ALPHA", "GRAYSCALE", "GRAYSCALE_ALPHA", "RGB", "RGB_ALPHA" };

        /// <summary>
        /// Fixed per instance; decides which header Save writes and which text the Info button
        /// shows.
        /// </summary>
        readonly TuplTypeEnum tuplType;
        readonly string label;
        readonly string tupleName;

        public Pnm(TuplTypeEnum tuplType, string label, string tupleName)
        {
            this.tuplType = tuplType;
            this.label = label;
            this.tupleName = tupleName;
        }

        /// <summary>
        /// The first three controls are optional and are relabelled only when present.
        /// BackgroundColor and InfoButton are used without a null check, so the token's property
        /// set must contain them.
        /// </summary>
        public void AdaptConfigUI(ControlInfo configUI)
        {
            PropertyControlInfo control;
            if ((control = configUI.FindControlForPropertyName(PropertyNames.PlainOrRaw)) != null)
            {
                control.ControlType = PropertyControlType.RadioButton;
                control.ControlProperties[ControlInfoPropertyNames.DisplayName.ToString()] = "Encoding";
                control.SetValueDisplayName(PlainOrRawEnum.Plain, "Plain (text)");
                control.SetValueDisplayName(PlainOrRawEnum.Raw, "Raw (binary)");
            }
            if ((control = configUI.FindControlForPropertyName(PropertyNames.ColorModel)) != null)
            {
                control.ControlProperties[ControlInfoPropertyNames.DisplayName.ToString()] = "Color model";
                control.SetValueDisplayName(ColorModelEnum.BlackAndWhite, "Black and white");
                control.SetValueDisplayName(ColorModelEnum.BlackAndWhiteAlpha, "Black and white with alpha");
                control.SetValueDisplayName(ColorModelEnum.Grayscale, "Grayscale");
                control.SetValueDisplayName(ColorModelEnum.GrayscaleAlpha, "Grayscale with alpha");
                control.SetValueDisplayName(ColorModelEnum.RGB, "RGB");
                control.SetValueDisplayName(ColorModelEnum.RGBAlpha, "RGB with alpha");
            }
            if ((control = configUI.FindControlForPropertyName(PropertyNames.MaxChannelValue)) != null)
            {
                control.ControlProperties[ControlInfoPropertyNames.DisplayName.ToString()] = "Maximum channel value";
            }
            control = configUI.FindControlForPropertyName(PropertyNames.BackgroundColor);
            control.ControlType = PropertyControlType.ColorWheel;
            control.ControlProperties[ControlInfoPropertyNames.DisplayName.ToString()] = "Background color (for transparent pixels)";
            control = configUI.FindControlForPropertyName(PropertyNames.InfoButton);
            control.ControlType = PropertyControlType.IncrementButton;
            // With an empty tupleName, the label is shown alone, without parentheses.
            control.ControlProperties[ControlInfoPropertyNames.DisplayName.ToString()] = label + (tupleName.Length > 0 ? " (" + tupleName + ")" : "");
            control.ControlProperties[ControlInfoPropertyNames.ButtonText.ToString()] = "Info";
            // ARBITRARY files are always binary, so only the other types mention the plain-or-raw
            // choice.
            control.ControlProperties[ControlInfoPropertyNames.Description.ToString()] = tuplType == TuplTypeEnum.ARBITRARY
                ? label + ": binary samples of the chosen color model, with or without alpha."
                : label + ": " + tupleName + " samples, written as plain text or raw binary.";
        }

        /// <summary>
        /// Looks up a property by enum name and casts its value. If the property is absent, it
        /// returns the fallback, which lets file types with no such property fall back to the
        /// defaults.
        /// </summary>
        static T GetValue<T>(PropertyBasedSaveConfigToken token, PropertyNames name, T fallback)
        {
            Property property = token.Properties.FindPropertyByName(name);
            return property == null ? fallback : (T)property.Value;
        }

        public void Save(Document input, Stream output, PropertyBasedSaveConfigToken token, Surface scratchSurface, ProgressEventHandler progressCallback)
        {
            // The three fixed tuple types ignore the token's colour model and never carry alpha;
            // only ARBITRARY reads it.
            ColorModelEnum colorModel = tuplType == TuplTypeEnum.BLACKANDWHITE ? ColorModelEnum.BlackAndWhite
                : tuplType == TuplTypeEnum.GRAYSCALE ? ColorModelEnum.Grayscale
                : tuplType == TuplTypeEnum.RGB ? ColorModelEnum.RGB
                : (ColorModelEnum)GetValue<object>(token, PropertyNames.ColorModel, defaultColorModel);
            // PAM is always written raw, so plain is possible only for P1–P3.
            bool plain = tuplType != TuplTypeEnum.ARBITRARY && (PlainOrRawEnum)GetValue<object>(token, PropertyNames.PlainOrRaw, defaultPlainOrRaw) == PlainOrRawEnum.Plain;
            bool blackAndWhite = colorModel == ColorModelEnum.BlackAndWhite || colorModel == ColorModelEnum.BlackAndWhiteAlpha;
            // Black-and-white output always has a maximum of 1, whatever the token holds.
            int maxValue = blackAndWhite ? 1 : GetValue(token, PropertyNames.MaxChannelValue, defaultMaxChannelValue);
            int background = GetValue(token, PropertyNames.BackgroundColor, defaulBackgroundColor);
            bool alpha = colorModel == ColorModelEnum.BlackAndWhiteAlpha || colorModel == ColorModelEnum.GrayscaleAlpha || colorModel == ColorModelEnum.RGBAlpha;
            bool color = colorModel == ColorModelEnum.RGB || colorModel == ColorModelEnum.RGBAlpha;
            // One sample for grey or black-and-white, three for RGB, plus one for alpha. For
            // example, RGBAlpha gives 4 and GrayscaleAlpha gives 2.
            int depth = (color ? 3 : 1) + (alpha ? 1 : 0);

            // Merges every layer into scratchSurface; all later pixel reads come from there.
            input.Flatten(scratchSurface);
            int width = input.Width, height = input.Height;

            string header;
            if (tuplType == TuplTypeEnum.ARBITRARY)
            {
                // The PAM header lists every field as its own line and ends with ENDHDR, which
                // Load requires.
                header = "P7\nWIDTH " + width + "\nHEIGHT " + height + "\nDEPTH " + depth + "\nMAXVAL " + maxValue
                    + "\nTUPLTYPE " + pamTuplTypes[(int)colorModel] + "\nENDHDR\n";
            }
            else
            {
                // Plain formats are P1–P3 and raw formats add 3. For example, raw grayscale is 2 +
                // 3, giving P5.
                int magic = (tuplType == TuplTypeEnum.BLACKANDWHITE ? 1 : tuplType == TuplTypeEnum.GRAYSCALE ? 2 : 3) + (plain ? 0 : 3);
                // PBM headers carry no maximum value, so that line is left out.
                header = "P" + magic + "\n" + width + " " + height + "\n" + (tuplType == TuplTypeEnum.BLACKANDWHITE ? "" : maxValue + "\n");
            }
            byte[] headerBytes = Encoding.ASCII.GetBytes(header);
            output.Write(headerBytes, 0, headerBytes.Length);

            // PBM stores 1 for black; every other black-and-white model stores 1 for white.
            bool pbm = tuplType == TuplTypeEnum.BLACKANDWHITE;
            // Reused for every pixel; only the first depth entries are filled.
            int[] samples = new int[depth];
            // Carries plain text from pixel to pixel within a row. It is flushed when a row ends
            // or when the next number would push it past 70 characters.
            StringBuilder line = new StringBuilder();
            for (int y = 0; y < height; y++)
            {
                // A fresh buffer for each row, written in one call at the end of the row.
                List<byte> rawRow = new List<byte>();
                // Accumulates PBM raw bits, most significant first, until eight have been
                // gathered.
                int bits = 0, bitCount = 0;
                for (int x = 0; x < width; x++)
                {
                    ColorBgra c = scratchSurface[x, y];
                    if (!alpha)
                    {
                        // Lay the pixel over the background colour.
                        int a = c.A;
                        // Rounded alpha blend over the background colour. Alpha 0 gives the
                        // background exactly, alpha 255 keeps the pixel, and B 200 at alpha 128
                        // over white gives (25600 + 32385 + 127) / 255 = 227.
                        c = ColorBgra.FromBgr(
                            (byte)((c.B * a + (background & 0xff) * (255 - a) + 127) / 255),
                            (byte)((c.G * a + ((background >> 8) & 0xff) * (255 - a) + 127) / 255),
                            (byte)((c.R * a + ((background >> 16) & 0xff) * (255 - a) + 127) / 255));
                    }
                    if (color)
                    {
                        samples[0] = c.R; samples[1] = c.G; samples[2] = c.B;
                    }
                    else
                    {
                        // Non-colour models store one intensity sample.
                        samples[0] = c.GetIntensityByte();
                    }
                    // Alpha always goes last, after the colour or intensity samples.
                    if (alpha) samples[depth - 1] = c.A;
                    for (int i = 0; i < depth; i++)
                    {
                        // Black-and-white thresholds at 128. Otherwise the sample is rescaled with
                        // rounding: with maxValue 1000, 200 becomes (200000 + 127) / 255 = 784.
                        samples[i] = blackAndWhite ? (samples[i] >= 128 ? 1 : 0) : (samples[i] * maxValue + 127) / 255;
                    }
                    // Reverses the black-and-white bit only for PBM, matching the rule in the
                    // comment above.
                    if (pbm) samples[0] = 1 - samples[0];

                    if (pbm && !plain)
                    {
                        // Raw PBM packs one bit per pixel. The continue skips the per-sample
                        // writer, so no byte is emitted per pixel.
                        bits = (bits << 1) | samples[0];
                        if (++bitCount == 8) { rawRow.Add((byte)bits); bits = 0; bitCount = 0; }
                        continue;
                    }
                    for (int i = 0; i < depth; i++)
                    {
                        if (plain)
                        {
                            string text = samples[i].ToString();
                            // Starts a new text line when adding a space and this number would
                            // exceed 70 characters, flushing what has been gathered so far.
                            if (line.Length > 0 && line.Length + 1 + text.Length > 70)
                            {
                                line.Append('\n');
                                WriteText(output, line);
                            }
                            if (line.Length > 0) line.Append(' ');
                            line.Append(text);
                        }
                        else if (maxValue > 255)
                        {
                            // Samples above 255 take two bytes, high byte first, which is the
                            // order Load reads.
                            rawRow.Add((byte)(samples[i] >> 8));
                            rawRow.Add((byte)samples[i]);
                        }
                        else
                        {
                            rawRow.Add((byte)samples[i]);
                        }
                    }
                }
                // Pads a partial last byte with zero bits on the right. For a width of 10, the two
                // leftover bits shift left by 6, so every row fills whole bytes.
                if (bitCount > 0) rawRow.Add((byte)(bits << (8 - bitCount)));
                if (plain)
                {
                    // Each plain row ends with a newline and flushes, so a text line never spans
                    // two image rows.
                    line.Append('\n');
                    WriteText(output, line);
                }
                else
                {
                    output.Write(rawRow.ToArray(), 0, rawRow.Count);
                }
                // Reports the percentage of rows done; the last row reports 100.
                progressCallback?.Invoke(this, new ProgressEventArgs(100.0 * (y + 1) / height));
            }
        }

        /// <summary>
        /// Writes the buffered text as ASCII and empties the builder so the same instance can be
        /// reused.
        /// </summary>
        static void WriteText(Stream output, StringBuilder line)
        {
            byte[] bytes = Encoding.ASCII.GetBytes(line.ToString());
            output.Write(bytes, 0, bytes.Length);
            line.Clear();
        }

        public Document Load(Stream input)
        {
            // Copies the whole input into memory, because Reader works on a byte array by index.
            MemoryStream copy = new MemoryStream();
            input.CopyTo(copy);
            Reader reader = new Reader(copy.ToArray());

            if (reader.Next() != 'P') throw new FormatException("Not a " + label + " file: no Netpbm magic number.");
            // Reads the byte after 'P' as a digit, so P7 gives 7. Any other byte falls outside 1–7
            // and is rejected.
            int magic = reader.Next() - '0';
            // The message turns the value back into the character that was actually read.
            if (magic < 1 || magic > 7) throw new FormatException("Not a " + label + " file: unknown Netpbm format P" + (char)(magic + '0') + ".");

            int width, height, depth, maxValue;
            if (magic == 7)
            {
                // Starts at zero, so a header missing WIDTH, HEIGHT, DEPTH or MAXVAL fails the
                // range checks below.
                width = height = depth = maxValue = 0;
                // Reads key words until ENDHDR. Each known key consumes its value, and TUPLTYPE's
                // single word is skipped, since the layout is taken from DEPTH alone.
                for (string key = reader.Word(); key != "ENDHDR"; key = reader.Word())
                {
                    switch (key)
                    {
                        case "WIDTH": width = reader.Number(); break;
                        case "HEIGHT": height = reader.Number(); break;
                        case "DEPTH": depth = reader.Number(); break;
                        case "MAXVAL": maxValue = reader.Number(); break;
                        case "TUPLTYPE": reader.Word(); break;
                        // An empty word means the data ran out before ENDHDR was found.
                        case "": throw new EndOfStreamException("The PAM header has no ENDHDR.");
                        default: throw new FormatException("Unknown PAM header line " + key + ".");
                    }
                }
                // Only depths of 1 to 4 map to a pixel layout: grey, grey with alpha, RGB, RGB
                // with alpha.
                if (depth < 1 || depth > 4) throw new FormatException("PAM depth " + depth + " is not 1 to 4.");
            }
            else
            {
                width = reader.Number();
                height = reader.Number();
                // P3 and P6 carry RGB; all other P1–P6 formats carry one sample per pixel.
                depth = magic == 3 || magic == 6 ? 3 : 1;
                // PBM has no maximum-value field, so 1 is assumed.
                maxValue = magic == 1 || magic == 4 ? 1 : reader.Number();
            }
            // Also catches a PAM header that never set WIDTH or HEIGHT.
            if (width <= 0 || height <= 0) throw new FormatException("Image size " + width + "x" + height + " is not valid.");
            // 65535 is the largest value two bytes can hold, which is the widest sample the raster
            // reader handles.
            if (maxValue < 1 || maxValue > 65535) throw new FormatException("Maximum value " + maxValue + " is not 1 to 65535.");
            // P1–P3 are text rasters; P4–P7 are binary.
            bool plain = magic <= 3;
            // A single whitespace byte separates a binary raster from its header.
            if (!plain) reader.Next();

            // The image is built as one opaque-or-alpha layer named Background, which is added to
            // the document after all pixels are set.
            Document document = new Document(width, height);
            BitmapLayer layer = new BitmapLayer(width, height) { Name = "Background" };
            int[] samples = new int[depth];
            for (int y = 0; y < height; y++)
            {
                for (int x = 0; x < width; x++)
                {
                    for (int i = 0; i < depth; i++)
                    {
                        // Plain PBM stores 1 for black, so it is reversed to make 1 white before
                        // scaling.
                        if (magic == 1) samples[i] = 1 - reader.Digit();
                        else if (magic == 4) samples[i] = 1 - ((reader.At(x / 8) >> (7 - x % 8)) & 1);
                        else if (plain) samples[i] = reader.Number();
                        else if (maxValue > 255) samples[i] = (reader.Next() << 8) | reader.Next();
                        else samples[i] = reader.Next();
                        // Rejects samples above the header's maximum before scaling, so the result
                        // stays within 0–255.
                        if (samples[i] > maxValue) throw new FormatException("Sample " + samples[i] + " is above the maximum value " + maxValue + ".");
                        // Rescales to 0–255 with rounding. With maxValue 1000, 784 becomes (199920
                        // + 500) / 1000 = 200, and with maxValue 1, 1 becomes 255.
                        samples[i] = (samples[i] * 255 + maxValue / 2) / maxValue;
                    }
                    // Depths 2 and 4 carry alpha as their last sample; otherwise the pixel is
                    // opaque.
                    int alpha = depth == 2 || depth == 4 ? samples[depth - 1] : 255;
                    // FromBgra takes blue first, so samples[2] (blue) leads and samples[0] (red)
                    // comes third; grey fills all three channels.
                    layer.Surface[x, y] = depth >= 3
                        ? ColorBgra.FromBgra((byte)samples[2], (byte)samples[1], (byte)samples[0], (byte)alpha)
                        : ColorBgra.FromBgra((byte)samples[0], (byte)samples[0], (byte)samples[0], (byte)alpha);
                }
                // Moves past the row's packed bytes. A width of 10 takes (10 + 7) / 8 = 2 bytes,
                // including the padding bits.
                if (magic == 4) reader.Skip((width + 7) / 8);
            }
            document.Layers.Add(layer);
            return document;
        }

        /// <summary>Reads Netpbm bytes: header words and numbers (skipping whitespace and # comments) and raster bytes.</summary>
        class Reader
        {
            /// <summary>
            /// The whole file. position is the index of the next unread byte and only moves
            /// forward.
            /// </summary>
            readonly byte[] data;
            int position;

            public Reader(byte[] data)
            {
                this.data = data;
            }

            /// <summary>
            /// Returns the next byte and advances; reading past the end raises
            /// EndOfStreamException.
            /// </summary>
            public int Next()
            {
                if (position >= data.Length) throw new EndOfStreamException("The Netpbm file ends early.");
                return data[position++];
            }

            /// <summary>
            /// Peeks offset bytes ahead of the position without moving it, with the same
            /// end-of-data check as Next.
            /// </summary>
            public int At(int offset)
            {
                if (position + offset >= data.Length) throw new EndOfStreamException("The Netpbm file ends early.");
                return data[position + offset];
            }

            /// <summary>
            /// Moves forward without a bounds check; the next Next or At past the end raises
            /// EndOfStreamException.
            /// </summary>
            public void Skip(int count)
            {
                position += count;
            }

            /// <summary>
            /// Skips whitespace and comments. A '#' skips up to the newline, and the newline itself
            /// is then skipped as whitespace.
            /// </summary>
            void SkipSpace()
            {
                while (position < data.Length && (char.IsWhiteSpace((char)data[position]) || data[position] == '#'))
                {
                    if (data[position] == '#')
                        while (position < data.Length && data[position] != '\n') position++;
                    else
                        position++;
                }
            }

            /// <summary>
            /// Returns the run of non-whitespace bytes after any space or comment; at the end of
            /// data it returns an empty string.
            /// </summary>
            public string Word()
            {
                SkipSpace();
                int start = position;
                while (position < data.Length && !char.IsWhiteSpace((char)data[position])) position++;
                return Encoding.ASCII.GetString(data, start, position - start);
            }

            /// <summary>
            /// Accepts only non-negative integers. An empty word means end of data and gets
            /// EndOfStreamException; any other text gets FormatException.
            /// </summary>
            public int Number()
            {
                string word = Word();
                if (!int.TryParse(word, out int value) || value < 0)
                    throw word.Length == 0 ? new EndOfStreamException("The Netpbm file ends early.") : (Exception)new FormatException("'" + word + "' is not a number.");
                return value;
            }

            // A plain PBM sample: one 0 or 1, with or without whitespace between.
            public int Digit()
            {
                // Skips whitespace first, so both "0 1 1" and "011" read as three samples.
                SkipSpace();
                int c = Next();
                // Anything other than ASCII 0 or 1 is rejected.
                if (c != '0' && c != '1') throw new FormatException("'" + (char)c + "' is not a PBM sample.");
                return c - '0';
            }
        }
    }
}
