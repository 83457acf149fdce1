using System;
using System.Linq;
using System.IO;
using PaintDotNet;
using System.Drawing;

namespace HisFileType
{
    /// <summary>
    /// Holds one HIS image: the fixed header fields, 34 opaque header bytes kept for
    /// round-tripping, and the pixels as 16-bit values whatever the file stored.
    /// </summary>
    public class HisData
    {
        /// <summary>
        /// Header bytes after TypeOfNumbers: 2+2+2+4+2+8 (six words)+8+2 = 32 bytes are parsed,
        /// plus these 34, gives the 68-byte header that Write emits.
        /// </summary>
        private const int RestHisFileHeader = 34;

        private ushort _headerSize, _imageHeaderSize;
        private byte[] _fillHisDataHeader = new byte[HisData.RestHisFileHeader];

        #region Properties
        public ushort FileType { get; private set; }
        public ushort HeaderVersion { get; private set; }
        public UInt32 FileSize { get; private set; }
        public ushort Ulx { get; private set; }
        public ushort Uly { get; private set; }
        public ushort Brx { get; private set; }
        public ushort Bry { get; private set; }
        public ushort NrOfFrames { get; private set; }
        public ushort Correction { get; private set; }
        public double IntegrationTime { get; private set; }
        public ushort[] ImageData { get; private set; } = new ushort[0];
        public ushort TypeOfNumbers { get; set; }
        public ushort OriginalTypeOfNumbers { get; private set; }
        public UInt64 UniformityBot { get; private set; }
        public UInt64 UniformityTop { get; private set; }

        /// <summary>
        /// Works with Ulx and Brx to determine the width of the image.
        /// </summary>
        public int Cols
        {
            get
            {
                // Corners are inclusive, so Ulx=1, Brx=512 gives 512 columns; Brx < Ulx yields
                // zero or negative, which ReadImageData rejects.
                return Brx - Ulx + 1;
            }
            set
            {
                // Setting the size always re-anchors the corner at 1, so Brx equals the width and
                // any original offset is lost on save.
                Ulx = (ushort)1;
                Brx = (ushort)value;
            }
        }

        /// <summary>
        /// Works with Uly and Bry to determine the height of the image.
        /// </summary>
        public int Rows
        {
            get
            {
                return Bry - Uly + 1;
            }
            set
            {
                Uly = (ushort)1;
                Bry = (ushort)value;
            }
        }

        /// <summary>
        /// Returns the number of bytes per pixel, depending on <see cref="TypeOfNumbers"/>.
        /// </summary>
        public int PixelSize
        {
            // Returns 0 for any type other than 4 or 32; ReadImageData then leaves ImageData null.
            get {
                int pixelSize = 0;

                switch (TypeOfNumbers)
                {
                    case 4: // uint16
                        pixelSize = 2;
                        break;
                    case 32: // float
                        pixelSize = 4;
                        break;
                }

                return pixelSize;
            }
        }

        /// <summary>
        /// In Unit: mm
        /// </summary>
        public double PixelSpacingX { get; set; } = 0.4;
        /// <summary>
        /// In Unit: mm
        /// </summary>
        public double PixelSpacingY { get; set; } = 0.4;
        #endregion

        public HisData()
        {
            Initialize();
        }

        private void Initialize()
        {
            // HIS file dummy data
            FileType = 28672; // 0x7000
            // Defaults describe a valid 1x1 uint16 file so Write works before any Read or SetData.
            _headerSize = 68;
            HeaderVersion = 0;
            _imageHeaderSize = 86; // IZW file type = 10
            NrOfFrames = 1;
            TypeOfNumbers = 4; // uint16
            OriginalTypeOfNumbers = 0;
            Correction = 0;
            IntegrationTime = 0.0;
            _fillHisDataHeader = new byte[RestHisFileHeader];

            //Create dummy image data since constants don't work (image size = 0x01)
            Rows = 1;
            Cols = 1;
            ImageData = new ushort[1];

            // 68 + 86 + 1*1*2 = 156 bytes.
            FileSize = (uint)_headerSize + _imageHeaderSize + (uint)(Cols * Rows * 2);
        }

        ~HisData()
        {
            _fillHisDataHeader = null;
            ImageData = null;
        }

        /// <summary>
        /// Read header from file stream
        /// </summary>
        /// <param name="input">2D image file</param>
        /// <returns>BinaryReader object</returns>
        private BinaryReader ReadHeader(Stream input)
        {
            BinaryReader reader = new BinaryReader(input);

            FileType = reader.ReadUInt16();
            _headerSize = reader.ReadUInt16();
            HeaderVersion = reader.ReadUInt16();
            FileSize = reader.ReadUInt32();
            _imageHeaderSize = reader.ReadUInt16();
            Ulx = reader.ReadUInt16();
            Uly = reader.ReadUInt16();
            Brx = reader.ReadUInt16();
            Bry = reader.ReadUInt16();
            NrOfFrames = reader.ReadUInt16();
            Correction = reader.ReadUInt16();
            IntegrationTime = reader.ReadDouble();

            TypeOfNumbers = reader.ReadUInt16();
            // Kept because TypeOfNumbers is changed to 4 after 32-bit data is scaled down.
            OriginalTypeOfNumbers = TypeOfNumbers;
            // Read the remaining bytes of the HIS header
            _fillHisDataHeader = reader.ReadBytes(HisData.RestHisFileHeader);
            // Throw away whatever else is in the header
            reader.ReadBytes(_imageHeaderSize);

            // The reader is returned positioned at the first pixel; it wraps the caller's stream,
            // so closing it closes that stream too.
            return reader;
        }

        private unsafe void ReadImageData(BinaryReader reader)
        {
            if (Cols <= 0 || Rows <= 0)
            {
                throw new InvalidDataException("Invalid image dimensions in HIS header.");
            }

            long totalPixelCountLong = (long)Cols * Rows;
            // Checked on bytes, not pixels, because the 16-bit path allocates 2 * count bytes in
            // one int-sized array.
            if (totalPixelCountLong * 2 > int.MaxValue)
            {
                throw new InvalidDataException("Image dimensions in HIS header are too large.");
            }

            int totalPixelCount = (int)totalPixelCountLong;

            // If needed, convert the float 32 buffer into an UInt16 buffer
            int pixelSize = this.PixelSize;

            Stream baseStream = reader.BaseStream;
            // Only checked on seekable streams; otherwise a short file surfaces as a short read or
            // an EndOfStreamException from ReadUInt32.
            if (pixelSize > 0 && baseStream.CanSeek && totalPixelCountLong * pixelSize > baseStream.Length - baseStream.Position)
            {
                throw new EndOfStreamException("HIS file is shorter than the image size in its header.");
            }

            // We always want return UInt16 because PDN works with that
            ImageData = new ushort[totalPixelCount];
            switch (pixelSize)
            {
                case 2: // 16 Bit data, straight to target array
                    byte[] tempArray = reader.ReadBytes(2 * totalPixelCount);
                    if (tempArray.Length < 2 * totalPixelCount)
                    {
                        throw new EndOfStreamException("HIS file is shorter than the image size in its header.");
                    }
                    fixed (ushort* imageDataPtr = ImageData)
                    {
                        // Raw bytes are copied as-is, so pixel byte order is whatever the machine
                        // uses, in practice little-endian.
                        System.Runtime.InteropServices.Marshal.Copy(tempArray, 0, (IntPtr)imageDataPtr, 2 * totalPixelCount);
                    }
                    break;
                // Note the case label is the byte size from PixelSize, not the TypeOfNumbers code
                // 32.
                case 4: // 32 Bit data, dynamically down convert to 16 Bit values
                    var dataInUint32 = new UInt32[totalPixelCount];

                    //find the maximum value in the data set:
                    UInt32 maxVal = 0;
                    UInt32 minVal = UInt32.MaxValue;
                    fixed (UInt32* imageDataPtr = dataInUint32)
                    {
                        UInt32 data;
                        for (int i = 0; i < totalPixelCount; i++)
                        {
                            data = reader.ReadUInt32();
                            maxVal = Math.Max(maxVal, data);
                            minVal = Math.Min(minVal, data);
                            imageDataPtr[i] = data;
                        }
                    }
                    // The unscaled range is kept here, since the stored pixels no longer hold it.
                    UniformityTop = maxVal;
                    UniformityBot = minVal;

                    //Avoid divide by zero if the data are constant
                    if (maxVal == minVal)
                    {
                        // Widens a flat image to a range of 16 so the factor is finite; every
                        // pixel then maps to round(65535/16 * 8) = 32768. Unsigned wrap can occur
                        // if the constant is below 8 or above UInt32.MaxValue - 8.
                        maxVal += 8; //totally arbitrary
                        minVal -= 8; //totally arbitrary
                    }

                    //calculate a factor that expands the data to the full 16 bit range:
                    double factor = (double)UInt16.MaxValue / (maxVal - minVal);
                    //create the new image data:
                    fixed (UInt32* imageDataPtr = dataInUint32)
                    {
                        fixed (ushort* imageDataPtr2 = ImageData)
                        {
                            for (int i = 0; i < totalPixelCount; i++)
                            {
                                // Min-max stretch: with min 1000 and max 5000, factor =
                                // 65535/4000, so 3000 maps to 32768 (rounded). Min caps rounding
                                // overshoot at 65535.
                                double valueAfterConversion = Math.Min(Math.Round(factor * (imageDataPtr[i] - minVal)), UInt16.MaxValue);
                                imageDataPtr2[i] = (ushort)valueAfterConversion;
                            }
                        }
                    }
                    this.TypeOfNumbers = 4; //update the type describing the current data we're carrying around, so that if we save the data it'll be uint16
                    break;
                default:
                    // Unknown pixel types leave no data; later callers would fail on the null
                    // array.
                    ImageData = null;
                    break;
            }
        }

        /// <summary>
        /// Read data (header and data)
        /// </summary>
        /// <param name="input">2D image file</param>
        public void Read(Stream input)
        {
            var reader = ReadHeader(input);
            ReadImageData(reader);

            reader.Close();
        }

        /// <summary>
        /// Writes image and header data to stream
        /// </summary>
        public void Write(Stream output)
        {
            BinaryWriter writer = new BinaryWriter(output);

            // Update file size first, make sure no constants are kept
            FileSize = (uint)_headerSize + _imageHeaderSize + (uint)(Cols * Rows * 2);

            // Write 68 byte header
            writer.Write(FileType);
            writer.Write(_headerSize);
            writer.Write(HeaderVersion);
            writer.Write(FileSize);
            writer.Write(_imageHeaderSize);

            writer.Write(Ulx);
            writer.Write(Uly);
            writer.Write(Brx);
            writer.Write(Bry);
            writer.Write(NrOfFrames);
            writer.Write(Correction);
            writer.Write(IntegrationTime);
            writer.Write(TypeOfNumbers);

            // Write remaining header
            writer.Write(_fillHisDataHeader);

            // Write image header with 0x00 values. See "9.1.2. HISfileheader and range file definitions" (page 100).
            writer.Write(new byte[_imageHeaderSize]);

            // Write image data (width*height pixels)
            for (int i = 0; i < Cols * Rows; i++)
            {
                writer.Write(ImageData[i]);
            }
        }

        /// <summary>
        /// Replaces current values and uint16 data/size. Does not convert data.
        /// </summary>
        /// <param name="cols">Width of data</param>
        /// <param name="rows">Height of data</param>
        /// <param name="data">uint16 Array</param>
        public HisData SetData(int cols, int rows, UInt16[] data)
        {
            // Computed from the arguments, so it stays correct even though the size setters run
            // after.
            FileSize = (uint)_headerSize + _imageHeaderSize + (uint)(cols * rows * 2);
            Rows = rows;
            Cols = cols;
            // The array is stored by reference; its length is not checked against cols * rows.
            ImageData = data;

            return this;
        }

        /// <summary>
        /// Create 32 Bit bitmap using windowing/level from uint16 array.
        /// </summary>
        /// <param name="windowWidth">Defines width for linear grayscale transform</param>
        /// <param name="windowLevel">Level for linear grayscale transform</param>
        /// <returns>Bitmap object</returns>
        public Bitmap GetBitmap(int windowWidth, int windowLevel)
        {
            // Target bitmap
            Bitmap res = new Bitmap(Cols, Rows);
            Rectangle rect = new Rectangle(0, 0, Cols, Rows);
            System.Drawing.Imaging.BitmapData resData = res.LockBits(rect, System.Drawing.Imaging.ImageLockMode.WriteOnly, System.Drawing.Imaging.PixelFormat.Format32bppArgb);

            // Pixel structure: BGRA
            unsafe
            {
                uint* allPixels = (uint*)resData.Scan0;
                // Window spans [levelLow, levelLow + width]; level 127, width 229 gives 13..242
                // mapped to 0..255. A width of 0 divides by zero before clamping.
                int levelLow = windowLevel - windowWidth / 2;

                // Windowing & Leveling
                fixed (ushort* imageDataPtr = ImageData)
                {
                    for (int i = 0; i < ImageData.Length; i++)
                    {
                        // Pixels are written contiguously, which assumes Stride == Cols * 4; true
                        // for 32bpp bitmaps.
                        int pixelCurr = (int)Math.Round(255.0 * (imageDataPtr[i] - levelLow) / windowWidth);
                        pixelCurr = Math.Min(255, pixelCurr); // Make sure fromPixel <= 255
                        pixelCurr = Math.Max(0, pixelCurr);   // Make sure 0 <= fromPixel

                        // Alpha must be 255 (0xFF)
                        allPixels[i] = (uint)(0xFF000000 + pixelCurr * 0x010000 + pixelCurr * 0x000100 + pixelCurr);
                    }
                }
            }

            res.UnlockBits(resData);
            return res;
        }

        /// <summary>
        /// Overwrite current data with new image data.
        /// </summary>
        /// <param name="pixelData">PdN Surface object holding new image data</param>
        public unsafe void SetImageData(Surface pixelData, int windowWidth, int windowLevel)
        {
            int cols = pixelData.Width;
            int rows = pixelData.Height;
            ushort[] temp = new ushort[cols * rows];

            int tempIdx = 0;
            int levelLow = windowLevel - windowWidth / 2;
            fixed (ushort * imageDataPtr = temp)
            {
                for (int row = 0; row < rows; row++)
                {
                    for (int col = 0; col < cols; col++)
                    {
                        var bgra = pixelData[col, row];
                        // Colour edits are averaged to gray so all channels contribute.
                        var grayscalePixel = (bgra.R + bgra.G + bgra.B) / 3;

                        //convert into original range
                        imageDataPtr[tempIdx++] = (ushort)Math.Max(0.0, Math.Min(Math.Round((double)windowWidth * grayscalePixel / 255 + levelLow), UInt16.MaxValue));
                    }
                }
            }

            SetData(cols, rows, temp);
        }
    }
}
