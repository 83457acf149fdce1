using System;
using System.Collections.Generic;
using System.IO;
using System.Diagnostics;
using System.Reflection;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Windows.Forms;
using System.Text;
using PaintDotNet;
using PaintDotNet.PropertySystem;
using PaintDotNet.IndirectUI;
using Ionic.Zip;

using GraphicsExtensions;
using ControlExtensions;

using Ui = ControlExtensions.Ui;

namespace PropertyBasedFileTypes
{
    /// <summary>
    /// <para>The main class of the ImZIP.FileType plugin for Paint.NET
    /// The plugin adds a new file type to Paint.NET to open and save ZIP files
    /// that store one image file per layer (or per layer tile) inside.
    /// </para>
    /// </summary>
    internal class OpenFileType :
        PropertyBasedFileTypeWithContext
    {
        private enum PropertyNames
        {
            ImageType,
            AddThumbnail,
            AddComposite,
            InfoButton,
            TilingChoice,
            TileWidth,
            TileHeight,
        }

        private enum ImageTypeEnum
        {
            Png,
            Bmp,
            Gif,
            Jpeg,
        }

        private enum TilingEnum
        {
            None,
            Square,
            Rectangle,
        }

        public const string PLUGIN_HOME_LINK = @"http://forums.plugin-home.example/viewforum.php?title=Paint.NET Tools";
        public const string PLUGIN_FRIENDLY_NAME = @"ImZIP.FileType";

        internal OpenFileType(Type classType, FileTypeFlags ftf, string[] extensions)
            : base(classType, ftf, extensions)
        {
        } // _constructor

        #region property system override sections 1 and 2
        // Creates a PropertyCollection instance that specifies the properties that a user can alter, what their
        // default values should be, and what rules should be applied to the properties.
        public override PropertyCollection OnCreateSavePropertyCollection()
        {
            ResetInfoButton(); //If the user cancelled the configuration, the InfoButton
            // should not be "pressed" anymore when reopened.

            List<Property> props = new List<Property>
            {
                new Int32Property(PropertyNames.InfoButton, 0, 0, 255),
                StaticListChoiceProperty.CreateForEnum<ImageTypeEnum>(PropertyNames.ImageType, ImageTypeEnum.Png, false),
                new BooleanProperty(PropertyNames.AddThumbnail, true),
                new BooleanProperty(PropertyNames.AddComposite, false),
                StaticListChoiceProperty.CreateForEnum<TilingEnum>(PropertyNames.TilingChoice, TilingEnum.None, false),
                new Int32Property(PropertyNames.TileWidth, 256, 8, 2048),
                new Int32Property(PropertyNames.TileHeight, 256, 8, 2048),
            };

            // TileWidth is read-only while the choice is None. The inverted second rule keeps
            // TileHeight read-only for every choice except Rectangle.
            List<PropertyCollectionRule> propRules = new List<PropertyCollectionRule>
            {
                //- Tile Width and Height properties are depending on the value of the type of tiling. 
                new ReadOnlyBoundToValueRule<object, StaticListChoiceProperty>(PropertyNames.TileWidth,
                    PropertyNames.TilingChoice, TilingEnum.None, false),

                new ReadOnlyBoundToValueRule<object, StaticListChoiceProperty>(PropertyNames.TileHeight,
                    PropertyNames.TilingChoice, TilingEnum.Rectangle, true),
            };

            return new PropertyCollection(props, propRules);
        } // OnCreateSavePropertyCollection():PropertyCollection

        // define a (locale aware) UI-control for each property 
        public override ControlInfo OnCreateSaveConfigUI(PropertyCollection props)
        {
            ControlInfo configUI = CreateDefaultSaveConfigUI(props); //PaintDotNet.PropertyBasedFileType

            // Set the display names and control types for all controls above:
            // All user-visible strings must be localized, i.e. they should be
            // loaded from resource files using Context.MapKeyToText
            configUI.SetPropertyControlType(PropertyNames.ImageType, PropertyControlType.RadioButton);
            configUI.SetPropertyControlValue(PropertyNames.ImageType, ControlInfoPropertyNames.DisplayName,
                Context.MapKeyToText(@"ImageType.DisplayName"));
            configUI.SetPropertyControlValue(PropertyNames.ImageType, ControlInfoPropertyNames.Description,
                Context.MapKeyToText(@"ImageType.Description"));

            // localize the radiobutton values:
            PropertyControlInfo controlInfo = configUI.FindControlForPropertyName(PropertyNames.ImageType);
            controlInfo.SetValueDisplayName(ImageTypeEnum.Png, Context.MapKeyToText(@"ImageTypeEnum.Png"));
            controlInfo.SetValueDisplayName(ImageTypeEnum.Bmp, Context.MapKeyToText(@"ImageTypeEnum.Bmp"));
            controlInfo.SetValueDisplayName(ImageTypeEnum.Gif, Context.MapKeyToText(@"ImageTypeEnum.Gif"));
            controlInfo.SetValueDisplayName(ImageTypeEnum.Jpeg, Context.MapKeyToText(@"ImageTypeEnum.Jpeg"));

            #region Name for a thumbnail checkbox
            // Has to be loaded from resource files using Context.MapKeyToText:
            configUI.SetPropertyControlValue(PropertyNames.AddThumbnail, ControlInfoPropertyNames.DisplayName,
                Context.MapKeyToText(@"AddThumbnail.DisplayName"));

            configUI.SetPropertyControlValue(PropertyNames.AddThumbnail, ControlInfoPropertyNames.Description,
                Context.MapKeyToText(@"AddThumbnail.Text"));
            #endregion Name for a thumbnail checkbox

            #region Name for a composite checkbox
            // Has to be loaded from resource files using Context.MapKeyToText:
            configUI.SetPropertyControlValue(PropertyNames.AddComposite, ControlInfoPropertyNames.DisplayName,
                Context.MapKeyToText(@"AddComposite.DisplayName"));
            
            configUI.SetPropertyControlValue(PropertyNames.AddComposite, ControlInfoPropertyNames.Description,
                Context.MapKeyToText(@"AddComposite.Text"));
            #endregion Name for a composite checkbox

            Version assemblyVersion = GetType().Assembly.GetName().Version;
            // For example, assembly version 1.2 gives "ImZIP.FileType v1.2".
            String version = assemblyVersion.Major + @"." + assemblyVersion.Minor;
            // Each click on the increment button raises the integer value, which is limited to
            // 0..255.
            configUI.SetPropertyControlType(PropertyNames.InfoButton, PropertyControlType.IncrementButton);
            configUI.SetPropertyControlValue(PropertyNames.InfoButton, ControlInfoPropertyNames.DisplayName,
                string.Concat(@"ImZIP.FileType v", version));
            configUI.SetPropertyControlValue(PropertyNames.InfoButton, ControlInfoPropertyNames.ButtonText,
                Context.MapKeyToText(@"InfoButton.Text"));
            configUI.SetPropertyControlValue(PropertyNames.InfoButton, ControlInfoPropertyNames.Description,
                Context.MapKeyToText(@"InfoButton.Description"));

            // Set the display names and control types for all controls above:
            configUI.SetPropertyControlValue(PropertyNames.TilingChoice, ControlInfoPropertyNames.DisplayName,
                Context.MapKeyToText(@"TilingChoice.DisplayName"));
            controlInfo = configUI.FindControlForPropertyName(PropertyNames.TilingChoice);
            // Localize radiobuttons values:
            controlInfo.SetValueDisplayName(TilingEnum.None, Context.MapKeyToText(@"TilingEnum.None"));
            controlInfo.SetValueDisplayName(TilingEnum.Square, Context.MapKeyToText(@"TilingEnum.Square"));
            controlInfo.SetValueDisplayName(TilingEnum.Rectangle, Context.MapKeyToText(@"TilingEnum.Rectangle"));

            configUI.SetPropertyControlValue(PropertyNames.TileWidth, ControlInfoPropertyNames.DisplayName, @"");
            configUI.SetPropertyControlValue(PropertyNames.TileHeight, ControlInfoPropertyNames.DisplayName, @"");

            return configUI;
        } // OnCreateSaveConfigUI(PropertyCollection props):ControlInfo

        #endregion property system override sections 1 and 2

        /// <summary>
        /// Collection of methods to save a Paint.NET document file
        /// to an ImZIP file
        /// </summary>
        #region save/write a Paint.NET file to a ZIP file

        /// <summary>
        /// Saves a Paint.NET document as an ImZIP archive.
        /// </summary>
        /// <param name="input">The Paint.NET document to be saved to ZIP</param>
        /// <param name="output">A stream to write into, taken from the Paint.NET
        /// open file dialog</param>
        /// <param name="scratchSurface">only required, when thumbnail or composite
        /// image output was chosen by the user</param>
        /// <param name="progressCallback">can update the Paint.NET progress bar
        /// during the save process</param>
        /// <param name="token">The save options chosen by the user</param>
        protected override void OnSaveT(Document input, Stream output, PropertyBasedSaveConfigToken token,
            Surface scratchSurface, ProgressEventHandler progressCallback)
        {
            Ui.Test(@"OnSave: Begin");
            try
            {
                DoSave(input, output, token, scratchSurface, progressCallback);
                // The progress bar is set to 100 only after every entry has been written.
                progressCallback(this, new ProgressEventArgs(100.0));
            }
            catch (Exception exc)
            {
                Ui.Test(@"OnSave: " + exc.Message + "\n" + exc.StackTrace);
                throw exc;
            } // _try_catch
            finally
            {
                Ui.Test(@"OnSave: End");
            } // _try_catch
        } // OnSaveT()

        /// <summary>
        /// Writes the layers, and the optional thumbnail and composite images, into the ZIP archive.
        /// </summary>
        /// <param name="input">The Paint.NET document to be saved to ZIP</param>
        /// <param name="output">A stream to write into, taken from the Paint.NET
        /// open file dialog</param>
        /// <param name="scratchSurface">only required, when thumbnail or composite
        /// image output was chosen by the user</param>
        /// <param name="progressCallback">can update the Paint.NET progress bar
        /// during the save process</param>
        /// <param name="token">The save options chosen by the user</param>
        private void DoSave(Document input, Stream output, PropertyBasedSaveConfigToken token,
            Surface scratchSurface, ProgressEventHandler progressCallback)
        {
            #region Load user selected options of interest
            HandleInfoButtonClick(token, PropertyNames.InfoButton);

            // get selected options:
            ImageTypeEnum imageType = (ImageTypeEnum)((StaticListChoiceProperty)
                token.GetProperty(PropertyNames.ImageType)).Value;
            Boolean addThumbnail = (Boolean)token.GetProperty(PropertyNames.AddThumbnail).Value;
            Boolean addComposite = (Boolean)token.GetProperty(PropertyNames.AddComposite).Value;
            TilingEnum tilingChoice = (TilingEnum)((StaticListChoiceProperty)
                token.GetProperty(PropertyNames.TilingChoice)).Value;
            Int32 tileWidth = (Int32)token.GetProperty(PropertyNames.TileWidth).Value;
            Int32 tileHeight = (Int32)token.GetProperty(PropertyNames.TileHeight).Value;
            // Square tiling uses the width for both sides. This matches the rule that makes
            // TileHeight read-only unless the choice is Rectangle.
            if (tilingChoice != TilingEnum.Rectangle)
            {
                tileHeight = tileWidth;
            }
            #endregion Load user selected options of interest

            #region Targeted Bitmap Output format:
            // GIF and JPEG are flattened onto this white. JPEG stores no alpha, and GIF only
            // stores on/off transparency.
            Color backgroundColor = Color.White;
            String ftExt;
            ImageFormat ftImageFormat;
            Color bitmapBackColor;
            switch (imageType)
            {
                case ImageTypeEnum.Png:
                // Any value outside the enum falls back to PNG.
                default:
                    ftExt = @".png";
                    ftImageFormat = ImageFormat.Png;
                    bitmapBackColor = Color.Empty;
                    break;

                case ImageTypeEnum.Bmp:
                    ftExt = @".bmp";
                    ftImageFormat = ImageFormat.Bmp;
                    bitmapBackColor = Color.Empty;
                    break;

                case ImageTypeEnum.Gif:
                    ftExt = @".gif";
                    ftImageFormat = ImageFormat.Gif;
                    bitmapBackColor = backgroundColor;
                    break;

                case ImageTypeEnum.Jpeg:
                    ftExt = @".jpg";
                    ftImageFormat = ImageFormat.Jpeg;
                    bitmapBackColor = backgroundColor;
                    break;
            } // switch targeted Bitmap Output
            #endregion Targeted Bitmap Output format

            #region Do the saving of Target File
            Boolean associateAlpha = true;

            // Convert the resolution to dots per inch, the unit used by bitmaps.
            float dotsPerUnitX = (float)input.DpuX;
            float dotsPerUnitY = (float)input.DpuY;
            MeasurementUnit fromUnit = input.DpuUnit;
            if (fromUnit == MeasurementUnit.Centimeter)
            {
                // 2.54 cm make one inch. For example, 118.11 dots per cm gives 299.9994, which
                // rounds to 300.00 dpi. Other units are passed through unchanged.
                dotsPerUnitX = (dotsPerUnitX * 2.54f);
                dotsPerUnitY = (dotsPerUnitY * 2.54f);
            }
            dotsPerUnitX = (float)Math.Round(dotsPerUnitX, 2);
            dotsPerUnitY = (float)Math.Round(dotsPerUnitY, 2);

            // leaveOpen keeps the stream that was passed in open. Disposing zipFile in the finally
            // block completes the archive.
            ZipOutputStream zipFile = new ZipOutputStream(output, true /*leaveOpen*/);
            try
            {

                // The flattened image is shared by the thumbnail and the composite, so the
                // document is flattened at most once.
                Boolean scratchSurfaceFlat = false;

                // Care for a thumb image stored as a separate file
                Ui.Test(@"OnSave: Add thumbnail file: " + addThumbnail);
                if (addThumbnail)
                {
                    if (!scratchSurfaceFlat)
                    {
                        input.Flatten(scratchSurface);
                        scratchSurfaceFlat = true;
                    } // if scratchSurfaceFlat
                    using (Bitmap bitmap = scratchSurface.CreateAliasedBitmap())
                    {
                        // The thumbnail keeps its aspect ratio within 256x256 and is always PNG,
                        // whatever image type was chosen.
                        Size thumbnailSize = FitSize(bitmap.Size, new Size(256, 256));
                        using (Bitmap thumbnailBitmap = new Bitmap(thumbnailSize.Width,
                            thumbnailSize.Height))
                        {
                            String thumbName = @"Thumbnail.png";
                            using (Graphics g = Graphics.FromImage(thumbnailBitmap))
                            {
                                g.DrawImage(bitmap, new Rectangle(Point.Empty, /*zero in our context*/
                                    thumbnailSize), new Rectangle(Point.Empty, /*zero of picture*/
                                    bitmap.Size), GraphicsUnit.Pixel);
                            } // using Graphics
                            zipFile.PutNextEntry(thumbName);
                            ZipStreamSaveBitmap(zipFile, thumbnailBitmap, ImageFormat.Png);
                        } // Bitmap _newThumbnailBitmap
                    } // Bitmap _newBitmap
                } // if addThumbnail care

                // Check for a composite image that is saved separately
                Ui.Test(@"OnSave: Add composite file: " + addComposite);
                if (addComposite)
                {
                    if (!scratchSurfaceFlat)
                    {
                        input.Flatten(scratchSurface);
                        scratchSurfaceFlat = true;
                    } // if scratchSurfaceFlat
                    using (Bitmap bitmap = scratchSurface.CreateAliasedBitmap(associateAlpha))
                    {
                        // The composite uses the chosen format and the same background handling as
                        // untiled layers.
                        string compositeName = @"Composite" + ftExt;
                        bitmap.SetResolution(dotsPerUnitX, dotsPerUnitY);
                        zipFile.PutNextEntry(compositeName);
                        ZipStreamSaveBitmap(zipFile, bitmap, ftImageFormat, bitmapBackColor);
                    } // Bitmap _newBitmap
                } // if addComposite

                #region Write a signature file called "PaintDotNet.txt"
                Ui.Test(@"OnSave: Add signature file: true");
                // The loader looks this entry up by name and requires its first line to be exactly
                // "PDN3". Without it, the archive is opened as a plain set of images.
                zipFile.PutNextEntry(@"PaintDotNet.txt");
                // The writer is only flushed, never disposed. Disposing a StreamWriter would close
                // zipFile as well.
                StreamWriter pdnWriter = new StreamWriter(zipFile, Encoding.UTF8);

                pdnWriter.Write(@"PDN3");
                pdnWriter.Flush();
                #endregion Write a signature file called "PaintDotNet.txt"

                // Then write a ZIP archive with all layers (and optional tiles) as PDN3
                Int32 layerCount = input.Layers.Count;
                for (Int32 layerIndex = 0; layerIndex < layerCount; layerIndex++)
                {
                    // Each layer is cast to BitmapLayer, so any other layer type would throw here.
                    BitmapLayer bitmapLayer = (BitmapLayer)input.Layers[layerIndex];
                    String layerAttributes = LayerAttributesToText(bitmapLayer, layerIndex);

                    using (Bitmap bitmap = bitmapLayer.Surface.CreateAliasedBitmap(associateAlpha))
                    {
                        // Check for tile output in this layer
                        if (tilingChoice != TilingEnum.None)
                        {
                            // Rectangle Tiling:
                            Int32 rowCount = (bitmap.Height + tileHeight - 1) / tileHeight;
                            // Both counts round up, so a partial tile covers the remainder. For
                            // example, 600x400 with 256 tiles gives 3 columns and 2 rows.
                            Int32 columnCount = (bitmap.Width + tileWidth - 1) / tileWidth;
                            Int32 tileCountX = rowCount * columnCount;
                            Int32 tileCount = layerCount * tileCountX;

                            for (Int32 rowIndex = 0; rowIndex < rowCount; rowIndex++)
                            {
                                for (Int32 columnIndex = 0; columnIndex < columnCount;columnIndex++)
                                {
                                    // This gives the share of all tiles done across layers. For
                                    // example, with 2 layers of 6 tiles, layer index 1, row 1,
                                    // column 2 gives (6 + 3 + 2) * 100 / 12 ≈ 91.7.
                                    progressCallback(this, new ProgressEventArgs(((double)layerIndex * tileCountX +
                                            rowIndex * columnCount + columnIndex) * 100.0 / tileCount));
                                    Ui.Test(@"OnSave: L" + layerIndex + @" R" + rowIndex + @" C" + columnIndex);

                                    Int32 tileOriginX = (tileWidth * columnIndex);
                                    Int32 tileOriginY = (tileHeight * rowIndex);
                                    // Edge tiles are clipped to what is left. For example, column
                                    // 3 of a 600 px layer is 600 - 512 = 88 wide.
                                    Int32 tileWidthX = Math.Min(bitmap.Width - tileOriginX, tileWidth);
                                    Int32 tileHeightX = Math.Min(bitmap.Height - tileOriginY, tileHeight);
                                    using (Bitmap tileBitmap = new Bitmap(tileWidthX, tileHeightX))
                                    {
                                        tileBitmap.SetResolution(dotsPerUnitX, dotsPerUnitY);
                                        using (Graphics g = Graphics.FromImage(tileBitmap))
                                        {
                                            // Tiles get their background here, because the
                                            // three-argument ZipStreamSaveBitmap below applies
                                            // none.
                                            if (bitmapBackColor != Color.Empty)
                                            {
                                                g.Clear(backgroundColor);
                                                g.CompositingMode = CompositingMode.SourceOver;
                                            }
                                            else
                                            {
                                                // SourceCopy copies the alpha unchanged into the
                                                // fresh, transparent tile instead of blending.
                                                g.CompositingMode = CompositingMode.SourceCopy;
                                            }
                                            g.DrawImage(bitmap, new Rectangle(0, 0, tileWidthX,
                                                tileHeightX), new Rectangle(tileOriginX, tileOriginY,
                                                tileWidthX, tileHeightX), GraphicsUnit.Pixel);
                                        }
                                        // Indices are 1-based and padded to the digit count of
                                        // their total. For example, 12 layers, 2 rows and 3
                                        // columns give "L01,R1,C1" for the first tile.
                                        String tileName = 
			                    @"L" + IndexText(@"", layerIndex, layerCount) +
			                    @",R" + IndexText(@"", rowIndex, rowCount) + 
			                    @",C" + IndexText(@"", columnIndex, columnCount);
                                        // Only the first tile of each layer gets the attributes in
                                        // its name. The loader reads them from the R1,C1 entry
                                        // alone.
                                        if (rowIndex == 0 && columnIndex == 0)
                                        {
                                            tileName += layerAttributes;
                                        }
                                        zipFile.PutNextEntry(tileName + ftExt);
                                        ZipStreamSaveBitmap(zipFile, tileBitmap, ftImageFormat);
                                    } // Bitmap _tileBitmap
                                } // for int columnIndex <columnCount;columnIndex++
                            } // for int rowIndex <rowCount;rowIndex++
                        }
                        else // No tiling, but entire layer out (unity tiling L1R1C1)
                        {
                            progressCallback(this, new ProgressEventArgs(((double)layerIndex * 100.0 /
                                input.Layers.Count)));
                            
                            Ui.Test(@"OnSave: L" + layerIndex + @" R1 C1");
                            bitmap.SetResolution(dotsPerUnitX, dotsPerUnitY);
                            if (layerIndex == 0)
                            {
                                Ui.Test(@"Doc xDpi=" + dotsPerUnitX + @", yDpi=" + dotsPerUnitY);
                                Ui.Test(@"Save xDpi=" + bitmap.HorizontalResolution +
                                    @", yDpi=" + bitmap.VerticalResolution);
                            }

                            // An untiled layer is saved as a one-by-one grid, for example
                            // "L1,R1,C1,Background,visible,normal,255.png". The loader then takes
                            // its single-tile path.
                            zipFile.PutNextEntry(IndexText(@"L", layerIndex, layerCount) + @",R1,C1" +
			        layerAttributes + ftExt);
                            ZipStreamSaveBitmap(zipFile, bitmap, ftImageFormat, bitmapBackColor);
                        } // _if has Choice of ImZIP handling
                    } // Bitmap _bitmap
                } // for loop _layerIndex
            } // _try
            finally
            {
                if (zipFile != null)
                    zipFile.Dispose();
            } // try & finally
            #endregion Do the saving of Target File
        } // DoSave(Document input):void

        // Helper method for scaling the bitmaps
        /// <summary>
        /// Scales a size down to fit into a maximum size, keeping its aspect ratio
        /// </summary>
        /// <param name="imageSize"></param>
        /// <param name="maxSize"></param>
        /// <returns></returns>
        private Size FitSize(Size imageSize, Size maxSize)
        {
            if (imageSize.Width <= maxSize.Width && imageSize.Height <= maxSize.Height)
            {
                return imageSize;
            }
            // This compares aspect ratios without division. For example, 1024x512 gives 256x128,
            // and 300x600 gives 128x256. Images already inside the limit are returned unscaled.
            if (maxSize.Height * imageSize.Width < maxSize.Width * imageSize.Height)
            {
                imageSize.Width = imageSize.Width * maxSize.Height / imageSize.Height;
                imageSize.Height = maxSize.Height;
            }
            else
            {
                imageSize.Height = imageSize.Height * maxSize.Width / imageSize.Width;
                imageSize.Width = maxSize.Width;
            }
            return imageSize;
        }

        /// <summary>
        /// Formats a 1-based index after a prefix, padded with leading zeros
        /// to the number of digits of n
        /// </summary>
        /// <param name="prefix">text in front of the number</param>
        /// <param name="index">0-based index</param>
        /// <param name="n">count that gives the number of digits</param>
        /// <returns>prefix followed by the padded number</returns>
        private String IndexText(String prefix, Int32 index, Int32 n)
        {
            // The width is floor(log10(n)) + 1 digits. For example, n = 12 with index 0 gives
            // "01", and n = 9 gives "1". n must be at least 1.
            return prefix + (index + 1).ToString("D" + Math.Floor(Math.Log10(n) + 1));
        }

        /// <summary>
        /// A utility method to store an image as a single file within the archive
        /// </summary>
        /// <param name="stream"></param>
        /// <param name="bitmap"></param>
        /// <param name="imageFormat"></param>
        private void ZipStreamSaveBitmap(ZipOutputStream stream, Bitmap bitmap, ImageFormat imageFormat)
        {
            using (MemoryStream bitmapStream = new MemoryStream())
            {
                bitmap.Save(bitmapStream, imageFormat);
                bitmapStream.Position = 0;
                // Bitmap.Save goes through a MemoryStream first, so the encoder gets a seekable
                // stream. The ZIP entry is then written sequentially in one piece.
                byte[] bitmapBuffer = bitmapStream.ToArray();
                stream.Write(bitmapBuffer, 0, bitmapBuffer.Length);
            } // MemoryStream
        } // ZipStreamSaveBitmap(ZipOutputStream, Bitmap, ImageFormat)

        /// <summary>
        /// <para>
        /// Another utility method to store an image as a single file within the
        /// archive taking care of clearing the background canvas to a given background
        /// color when doing so
        /// </para>
        /// </summary>
        /// <param name="zipStream"></param>
        /// <param name="image"></param>
        /// <param name="imageFormat"></param>
        /// <param name="imageBackColor"></param>
        private void ZipStreamSaveBitmap(ZipOutputStream zipStream, Bitmap image,
            ImageFormat imageFormat, Color imageBackColor)
        {
            // Color.Empty means the pixels are written with their alpha as is. Any other color is
            // painted first, and SourceOver blends the image onto it, so transparent areas take
            // that color.
            if (imageBackColor != Color.Empty)
            {
                using (Bitmap bitmap = new Bitmap(image.Width, image.Height))
                {
                    using (Graphics graphics = Graphics.FromImage(bitmap))
                    {
                        graphics.Clear(imageBackColor);
                        graphics.CompositingMode = CompositingMode.SourceOver;
                        graphics.DrawImage(image, new Rectangle(0, 0, image.Width, image.Height),
                            new Rectangle(0, 0, image.Width, image.Height), GraphicsUnit.Pixel);
                    } // using Graphics
                    ZipStreamSaveBitmap(zipStream, bitmap, imageFormat);
                } // using Bitmap _bitmap
            }
            else
            {
                ZipStreamSaveBitmap(zipStream, image, imageFormat);
            }
        } // ZipStreamSaveBitmap(ZipOutputStream, Bitmap, ImageFormat, Color)

        #endregion save/write a Paint.NET file to a ZIP file

        /// <summary>
        /// <para>Collection of methods to open an ImZIP file and hand
        /// it to Paint.NET
        /// </para>
        /// </summary>
        #region opening/reading an ImZIP file
        /// <summary>
        /// Opens an ImZIP archive as a Paint.NET document
        /// </summary>
        /// <param name="input">stream from Paint.NET that was loaded from disk</param>
        /// <returns>Document to be opened by Paint.NET</returns>
        protected override Document OnLoad(Stream input)
        {
            Ui.Test(@"OnLoad: Begin");
            Document document = null;
            try
            {
                using (ZipFile zipFile = ZipFile.Read(input))
                {
                    // The header entry is found by its name alone. Its position in the archive
                    // does not matter.
                    ZipEntry pdnZipEntry = zipFile[@"PaintDotNet.txt"];
                    if (pdnZipEntry == null)
                    {
                        // No PDN file, try just loading all files in the archive as layers
                        foreach (ZipEntry zipEntry in zipFile)
                        {
                            if (!zipEntry.IsDirectory)
                            {
                                Ui.Test(@"ImZipOpen: ZipFile.Read");
                                using (MemoryStream entryStream = new MemoryStream())
                                {
                                    zipEntry.Extract(entryStream);
                                    entryStream.Position = 0;
                                    Bitmap layerBitmap = null;
                                    try
                                    {
                                        // Entries that fail to decode are skipped by the empty
                                        // catch. If nothing decodes, document stays null and null
                                        // is returned.
                                        layerBitmap = new Bitmap(entryStream);
                                        if (document == null)
                                        {
                                            document = new Document(layerBitmap.Width,
                                                layerBitmap.Height);
                                        }
                                        else if (document.Size != layerBitmap.Size)
                                        {
                                            // The first decoded image fixes the document size.
                                            // Later images of a different size are left out.
                                            continue;
                                        }
                                        Surface layerSurface = Surface.CopyFromBitmap(layerBitmap,
                                            false /*associateAlpha*/);
                                        BitmapLayer bitmapLayer = new BitmapLayer(layerSurface);
                                        bitmapLayer.Name = zipEntry.FileName;
                                        bitmapLayer.Visible = true;
                                        bitmapLayer.SetBlendOp(new UserBlendOps.NormalBlendOp());
                                        bitmapLayer.Opacity = (Byte)255;
                                        document.Layers.Add(bitmapLayer);
                                        layerBitmap.Dispose();
                                    }
                                    catch
                                    {
                                    }
                                } // using MemoryStream
                            } // if not zip directory
                        } // foreach ZipEntry
                    } // if no Paint.NET document header file
                    else
                    {
                        // Load as Paint.NET:
                        using (MemoryStream pdnStream = new MemoryStream())
                        {
                            pdnZipEntry.Extract(pdnStream);
                            pdnStream.Position = 0;
                            using (StreamReader pdnReader = new StreamReader(pdnStream, true))
                            {
                                String pdnHeader = pdnReader.ReadLine();
                                // The reader detects the byte order mark, so the UTF-8 preamble
                                // written by the save does not end up in this comparison.
                                if (pdnHeader != @"PDN3")
                                {
                                    throw new Exception(@"Unsupported PDN variant");
                                }
                            } // using StreamReader
                        } // using MemoryStream

                        // Count layers and tiles to find image size:
                        Int32 layerCount, rowCount, columnCount;

                        Int32[] layerMap = FindTiles(zipFile, out layerCount, out rowCount, out columnCount);

                        Ui.Test(@"L" + layerCount + @" R" + rowCount + @" C" + columnCount);

                        #region tile filter
                        //#1 rowCount == 1 && columnCount == 1
                        if (rowCount == 1 && columnCount == 1)
                        {
                            // In this path each layer is a single entry, found through layerMap in
                            // layer order.
                            for (Int32 layerIndex = 0; layerIndex < layerCount; layerIndex++)
                            {
                                ZipEntry zipEntry = zipFile[layerMap[layerIndex]];
                                using (MemoryStream entryStream = new MemoryStream())
                                {
                                    zipEntry.Extract(entryStream);
                                    entryStream.Position = 0;//byte array index 0 
                                    Bitmap layerBitmap = GraphicsExtensions.FormatBMP.LoadArgb(entryStream);
                                    if (layerBitmap == null)
                                    {
                                        // When LoadArgb returns null, the stream is rewound before
                                        // GDI+ decodes it, because the first attempt may have
                                        // moved the position.
                                        entryStream.Position = 0;
                                        layerBitmap = new Bitmap(entryStream);
                                    }
                                    if (document == null)
                                    {
                                        document = new Document(layerBitmap.Width, layerBitmap.Height);
                                        // The saver always stores dots per inch, so the unit is
                                        // set to Inch. The resolution is rounded to one decimal.
                                        document.DpuUnit = MeasurementUnit.Inch;
                                        document.DpuX = Math.Round(layerBitmap.HorizontalResolution, 1);
                                        document.DpuY = Math.Round(layerBitmap.VerticalResolution, 1);
                                        Ui.Test(@"Load xDpi=" + document.DpuX + @" yDpi=" + document.DpuY);
                                    }
                                    // The surface is a copy of the pixels, so the bitmap can be
                                    // disposed right after.
                                    Surface layerSurface = Surface.CopyFromBitmap(layerBitmap);
                                    BitmapLayer bitmapLayer = new BitmapLayer(layerSurface);
                                    LayerAttributesFromText(bitmapLayer, zipEntry.FileName);
                                    document.Layers.Add(bitmapLayer);
                                    layerBitmap.Dispose();
                                } // using MemoryStream
                            } // foreach Int32 _layerIndex
                        }
                        else
                        //#2 tiling with more than one row or column
                        {
                            #region load tiled images

                            // This is the last tile of the first layer, at the bottom right. It is
                            // read before the loop because its size gives the width and height of
                            // the clipped edge tiles.
                            Int32 tileIndex = (rowCount * columnCount) - 1;

                            Bitmap tileBitmap = null;
                            using (MemoryStream bitmapStream = new MemoryStream())
                            {
                                zipFile[layerMap[tileIndex]].Extract(bitmapStream);
                                bitmapStream.Position = 0;
                                tileBitmap = FormatBMP.LoadArgb(bitmapStream);
                                if (tileBitmap == null)
                                {
                                    tileBitmap = new Bitmap(bitmapStream);
                                }
                            } // using MemoryStream
                            Bitmap layerBitmap = null;
                            Graphics graphics = null;
                            Int32 imageIndex = 0;
                            // form a layer 0 onwards reading images and forming tiles,
                            Int32 tileWidth = 0;
                            Int32 tileHeight = 0;
                            Int32 imageWidth = 0;
                            Int32 imageHeight = 0;
                            for (Int32 layerIndex = 0; layerIndex < layerCount; layerIndex++)
                            {
                                for (Int32 rowIndex = 0; rowIndex < rowCount; rowIndex++)
                                {
                                    for (Int32 columnIndex = 0; columnIndex < columnCount; columnIndex++)
                                    {
                                        Ui.Test(@"I" + imageIndex + @" L" + layerIndex + @" R" + rowIndex + @" C" + columnIndex);

                                        // Get a cached image first:
                                        Bitmap imageBitmap;
                                        // The cached bottom-right tile is reused here instead of
                                        // being extracted a second time.
                                        if (imageIndex == tileIndex)
                                        {
                                            imageBitmap = tileBitmap;
                                        }
                                        else
                                        {
                                            using (MemoryStream bitmapStream = new MemoryStream())
                                            {
                                                zipFile[layerMap[imageIndex]].Extract(bitmapStream);
                                                bitmapStream.Position = 0;
                                                imageBitmap = FormatBMP.LoadArgb(bitmapStream);
                                                if (imageBitmap == null)
                                                {
                                                    imageBitmap = new Bitmap(bitmapStream);
                                                }
                                            } // using MemoryStream
                                        }

                                        if (document == null)
                                        {
                                            // The first tile (L1,R1,C1) defines the full tile
                                            // size. Every tile is placed at a multiple of it.
                                            tileWidth = imageBitmap.Width;
                                            tileHeight = imageBitmap.Height;
                                            // Only the last column and row can be narrower than
                                            // the first tile. For example, with 3 columns of 256
                                            // and a last tile 88 wide, the width is 256*2 + 88 =
                                            // 600.
                                            imageWidth = (tileWidth * (columnCount - 1)) + tileBitmap.Width;
                                            imageHeight = (tileHeight * (rowCount - 1)) + tileBitmap.Height;
                                            document = new Document(imageWidth, imageHeight);
                                            document.DpuUnit = MeasurementUnit.Inch;
                                            document.DpuX = Math.Round(imageBitmap.HorizontalResolution, 1);
                                            document.DpuY = Math.Round(imageBitmap.VerticalResolution, 1);
                                            Ui.Test(@"Load xDpi=" + document.DpuX + @" yDpi=" + document.DpuY);
                                        }

                                        // A layer starts at its first tile. The previous layer's
                                        // Graphics and bitmap are released here, and the last
                                        // layer's are released after the loops.
                                        if (columnIndex == 0 && rowIndex == 0)
                                        {
                                            // Start newlayer:
                                            if (graphics != null)
                                                graphics.Dispose();
                                            if (layerBitmap != null)
                                                layerBitmap.Dispose();
                                            BitmapLayer bitmapLayer = new BitmapLayer(document.Width,
                                                document.Height);
                                            // The aliased bitmap draws directly into the layer
                                            // surface, so the tiles drawn through graphics become
                                            // the layer pixels.
                                            layerBitmap = bitmapLayer.Surface.CreateAliasedBitmap();
                                            graphics = Graphics.FromImage(layerBitmap);
                                            // At this point imageIndex is the layer's R1,C1 entry.
                                            // Only that entry carries the layer attributes in its
                                            // name when saving.
                                            LayerAttributesFromText(bitmapLayer, zipFile[layerMap[imageIndex]].FileName);
                                            document.Layers.Add(bitmapLayer);
                                        } // if columnIndex == 0

                                        // Draw current image tile to its place in the layer:
                                        graphics.DrawImage(imageBitmap, new Rectangle(columnIndex*tileWidth,
                                            rowIndex * tileHeight, imageBitmap.Width, imageBitmap.Height),
                                            new Rectangle(0, 0, imageBitmap.Width, imageBitmap.Height),
                                            GraphicsUnit.Pixel);
                                        // This also disposes the cached tileBitmap when its turn
                                        // comes. Its size must only be read before that point,
                                        // which holds because the document is created at
                                        // imageIndex 0.
                                        imageBitmap.Dispose();
                                        imageIndex++;
                                    } // foreach Int32 columnIndex
                                } // foreach Int32 rowIndex
                            } // foreach Int32 layerIndex
                            if (graphics != null)
                                graphics.Dispose();
                            if (layerBitmap != null)
                                layerBitmap.Dispose();
                            #endregion load tiled images
                        } // if block if (rowCount == 1 && columnCount == 1)
                        #endregion tile filter
                    } // if Paint.NET document header file
                } // using ZipFile
            } // try
            catch (Exception exc)
            {
                Ui.Test(@"ImZipOpen: " + exc.Message + "\n" + exc.StackTrace);
                throw exc;
            } // try_catch
            Ui.Test(@"OnLoad: End");
            return document;
        } // OnLoad()

        struct TileTriple
        {
            public Int32 layer;
            public Int32 row;
            public Int32 column;
        } // _struct TileTriple

        /// <summary>
        /// Past the end this returns -1 instead of throwing, so every character test in ExtractLRC
        /// simply fails on a short name.
        /// </summary>
        private Int32 CharGet(ref String s, Int32 i)
        {
            if (i >= s.Length)
            {
                return -1;
            }
            else
            {
                return s[i];
            } // _if ! of i >= s.Length      
        }   // _prvt CharGet

        private bool CharIsDigit(ref String s, Int32 i)
        {
            if (i >= s.Length)
            {
                return false;
            }
            else
            {
                return Char.IsDigit(s[i]);
            } // _if ! of i >= s.Length
        } // _prvt CharIsDigit

        /// <summary>
        /// This parses the prefix "L&lt;digits&gt;,R&lt;digits&gt;,C&lt;digits&gt;" and returns the
        /// index just after the column digits, or -1 if the pattern breaks. For example,
        /// "L2,R1,C3,x.png" gives 2, 1, 3 and returns 8. Leading zeros are accepted, and an empty
        /// digit run yields 0.
        /// </summary>
        private Int32 ExtractLRC(String s, out Int32 layer, out Int32 row, out Int32 column)
        {
            layer = 0;
            row = 0;
            column = 0;
            Int32 i = 0;
            if (CharGet(ref s, i++) == 'L')
            {
                while (CharIsDigit(ref s, i))
                {
                    layer = layer * 10 + (CharGet(ref s, i++) - '0');
                }
                if (CharGet(ref s, i++) == ',')
                {
                    if (CharGet(ref s, i++) == 'R')
                    {
                        while (CharIsDigit(ref s, i))
                        {
                            row = row * 10 + (CharGet(ref s, i++) - '0');
                        }
                        if (CharGet(ref s, i++) == ',')
                        {
                            if (CharGet(ref s, i++) == 'C')
                            {
                                while (CharIsDigit(ref s, i))
                                {
                                    column = column * 10 + (CharGet(ref s, i++) - '0');
                                }
                                return i;
                            }
                        }
                    }
                }
            }
            return -1;
        }   // _prvt ExtractLRC

        /// <summary>
        /// Scan file names (L,R,C tuples) until layers row and column are known.
        /// </summary>
        /// <param name="zipFile">archive file</param>
        /// <param name="layers">layer number, if archive valid</param>
        /// <param name="rows">row number, if archive valid</param>
        /// <param name="columns">column number, if archive valid</param>
        /// <returns></returns>
        private Int32[] FindTiles(ZipFile zipFile, out Int32 layers, out Int32 rows,
            out Int32 columns)
        {
            layers = 0;
            rows = 0;
            columns = 0;
            // This array is indexed like the archive, so position i always describes zipFile[i].
            TileTriple[] tileTriples = new TileTriple[zipFile.Count];
            Int32 tilesFound = 0;

            for (Int32 i = 0; i < zipFile.Count; i++)
            {
                ZipEntry zipEntry = zipFile[i];
                Int32 layer;
                Int32 row;
                Int32 column;
                if (!zipEntry.IsDirectory && (ExtractLRC(zipEntry.FileName, out layer,
                    out row, out column) >= 0))
                {
                    tileTriples[i].layer = layer;
                    tileTriples[i].row = row;                   
                    tileTriples[i].column = column;
                    // A triple with a zero index, such as "L0,R1,C1", is parsed but neither
                    // counted nor mapped. The same holds for "L,R1,C1" with no digits.
                    if (layer > 0 && row > 0 && column > 0)
                    {
                        tilesFound++;
                    }
                    // The grid size is taken from the largest index seen in each dimension, not
                    // from the number of entries.
                    if (layer > layers)
                    {
                        layers = layer;
                    }
                    if (row > rows)
                    {
                        rows = row;
                    }
                    if (column > columns)
                    {
                        columns = column;
                    }
                }
                else
                {
                    // Entries that are not tiles, such as PaintDotNet.txt, Thumbnail.png or
                    // Composite.png, are marked with layer -1. The mapping loop skips them because
                    // of its "> 0" test.
                    tileTriples[i].layer = -1;
                }
            }

            // Every position in the layer/row/column grid needs its own entry,
            // so the grid can never be larger than the number of tile entries.
            Int64 tileTotal = (Int64)layers * rows * columns;
            if (tileTotal > tilesFound)
            {
                throw new Exception(@"Missing tiles: L" + layers + @" R" + rows + @" C" + columns +
                    @" needs " + tileTotal + @" tiles, but only " + tilesFound + @" were found");
            }

            // This cast cannot overflow. tileTotal was just checked to be at most tilesFound,
            // which is at most zipFile.Count.
            Int32[] layerMap = new Int32[(Int32)tileTotal];

            for (Int32 i = 0; i < layerMap.Length; i++)
            {
                // -1 marks a free slot. Entry indices start at 0, so this value cannot clash with
                // a real entry.
                layerMap[i] = -1;
            }

            for (Int32 i = 0; i < tileTriples.Length; i++)
            {
                Int32 layer = tileTriples[i].layer;
                Int32 row = tileTriples[i].row;
                Int32 column = tileTriples[i].column;
                if (layer > 0 && row > 0 && column > 0)
                {
                    // Tiles are stored layer by layer, row by row, column by column, with 1-based
                    // indices. For example, with 2 rows and 3 columns, L2,R1,C3 lands at offset
                    // 1*6 + 0*3 + 2 = 8. The loader walks imageIndex in this same order.
                    Int32 offset = (layer - 1) * rows * columns + (row - 1) * columns + (column - 1);
                    // A slot that already holds an entry index means two file names decode to the
                    // same triple. Padded and unpadded forms, such as L1 and L01, count as the
                    // same.
                    if (layerMap[offset] >= 0)
                    {
                        throw new Exception(@"The tile with the id L" + 
                            layer + @" R" + row + @"C" + column +
				        @" exists more than once!");
                    }
                    // This stores the position of the entry in the archive, not the tile number,
                    // so the loader can fetch it with zipFile[layerMap[n]].
                    layerMap[offset] = i;
                }
            }

            for (Int32 i = 0; i < layerMap.Length; i++)
            {
                if (layerMap[i] < 0)
                {
                    Int32 layer = i / (rows * columns);
                    i %= rows * columns;
                    Int32 row = i / columns;
                    i %= columns;
                    throw new Exception(@"Missing tile L" + (layer + 1) + @" R" + (row + 1) +
                        @" C" + (i + 1));
                }
            }

            return layerMap;
        } // FindTiles

        /// <summary>
        /// Generate string representations of the attributes of a layer
        /// (for storing it in a file name).
        /// </summary>
        /// <param name="bitmapLayer"></param>
        /// <param name="layerIndex"></param>
        /// <returns></returns>
        private String LayerAttributesToText(BitmapLayer bitmapLayer, Int32 layerIndex)
        {
            String attributes;
            String layerName = String.Empty;
            Char c; 
            String blendType;

            // An empty name still writes its comma, so the later fields keep their positions.
            if (!String.IsNullOrEmpty(bitmapLayer.Name))
            {
                String name = bitmapLayer.Name;
                for (int i = 0; i < name.Length; i++)
                {
                    c = name[i];
                    if (Char.IsLetterOrDigit(c) || (c == ' ') || (c == '_') ||
                        (c == '-'))
                    {
                        layerName += c;
                    }
                    else {
                        // Every character other than a letter, digit, space, '_' or '-' becomes
                        // '%' plus four hex digits. For example, "a,b" becomes "a%002Cb". This
                        // keeps commas and dots out of the field split on load.
                        layerName += @"%" + ((int)c).ToString("X4");
                    }
                } // _loop _layerName  
            }
            // For example, a blend type named NormalBlendOp is written as "normal".
            blendType = ((object)bitmapLayer.BlendOp).GetType().Name.ToLower();
            if (blendType.EndsWith(@"blendop"))
            {
                blendType = blendType.Remove(blendType.Length - 7);
            }

            // Sum up the attributes
            attributes = @"," + layerName;
            attributes += ("," + (bitmapLayer.Visible ? @"visible" : "hidden") +
                "," + blendType + "," + bitmapLayer.Opacity);
            return attributes;
        } // LayerAttributesToText()

        /// <summary>
        /// Utility method to set layer attributes from the layer tile file name
        /// </summary>
        /// <param name="bitmapLayer"></param>
        /// <param name="filename"></param>
        private void LayerAttributesFromText(BitmapLayer bitmapLayer, String filename)
        {
            // The name splits into L, R and C, then name, visible or hidden, blend and opacity.
            // The last field still carries the extension, as in "255.png".
            String[] parts = filename.Split(',');//elements.
            String layerName = String.Empty;

            // A name with no fourth field, such as "L1,R1,C1.png", leaves the layer with an empty
            // name, visible, Normal blend and opacity 255.
            if (parts.Length > 3)
            {
                String name = parts[3];
                for (Int32 j = 0; j < name.Length; j++)
                {
                    if (name[j] != '%')
                    {
                        layerName += name[j];
                    }
                    else {
                        // This decodes the escape written by LayerAttributesToText. It expects
                        // exactly four hex digits after '%', so "%002C" becomes ','.
                        layerName += Convert.ToChar(Convert.ToInt32(name.Substring(j + 1, 4), 16));
                        j += 4;
                    }
                } // _loop _layerName  
            } // _if layer (else unnamed layer)

            Boolean visible = true;
            if (parts.Length > 4)
            {
                visible = (parts[4] == @"visible");
            } // _if show or hide layer

            UserBlendOp blendMode = new UserBlendOps.NormalBlendOp();
            if (parts.Length > 5)
            {
                Type[] blendOptions = UserBlendOps.GetBlendOps();
                for (Int32 i = 0; i < blendOptions.Length; i++)
                {
                    // Dropping 7 characters mirrors the removal of "blendop" when saving, so
                    // NormalBlendOp matches "normal". An unmatched text keeps the Normal blend.
                    if (blendOptions[i].Name.Substring(0, blendOptions[i].Name.Length - 7).ToLower() ==
                        parts[5])
                    {
                        blendMode = UserBlendOps.CreateBlendOp(blendOptions[i]);
                        break;
                    }
                }
            } // _if BlendOption
       
            Byte opacity = 255;
            if (parts.Length > 6)
            {
                // Cutting at the first '.' removes the file extension. Names cannot add a '.'
                // because LayerAttributesToText escapes it.
                opacity = (Byte)Convert.ToInt16(parts[6].Split('.')[0]);
            } // _if Opacity Range

            bitmapLayer.Name = layerName;
            bitmapLayer.Visible = visible;
            bitmapLayer.SetBlendOp(blendMode);
            bitmapLayer.Opacity = opacity;
        } // LayerAttributesFromText()
        #endregion opening/reading an ImZIP file
    } // _internal class OpenFileType
} // _namespace PropertyBasedFileTypes
