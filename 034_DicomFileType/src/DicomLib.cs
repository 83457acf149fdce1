/*
 * Wraps one parsed DICOM dataset for the loader. The constructor reads the whole stream into
 * memory and parses it. ContainsImage decides from the modality and lossy-compression tags whether
 * to render. ImageData decodes raw pixels into 16-bit values once and caches them, and GetBitmap
 * maps those values through a window onto opaque grayscale pixels. Tag properties query the
 * dataset through a fresh selector on each access, so Read must have parsed a dataset before they
 * are used.
 */
using System;
using System.IO;
using System.Drawing;
using System.Drawing.Imaging;
using System.Linq;
using EvilDICOM.Core;
using EvilDICOM.Core.Selection;
using EvilDICOM.Core.Enums;

namespace DicomFileType
{
    public class DicomLib
    {
        /// <summary>
        /// ContainsImage counts a dataset as an image only if its modality matches one of these
        /// codes exactly, case included.
        /// </summary>
        private static readonly string[] ImageModalities = { "RTIMAGE", "PT", "OT", "CT", "US", "MR", "CR", "DX" };
        private ushort[] _imageData;

        private DICOMObject _dicomObject;


        public DicomLib(Stream input)
        {
            Initialize();
            Read(input);
        }

        private DICOMSelector Sel
        {
            get
            {
                return _dicomObject.GetSelector();
            }

        }

        public string LossyCompression
        {
            get
            {
                return Sel.LossyImageCompression?.GetDataOrDefault();
            }
        }

        public ushort BitsAllocated
        {
            get
            {
                return Sel.BitsAllocated.GetDataOrDefault();
            }
        }


        public ushort Cols
        {
            get
            {
                return Sel.Columns.GetDataOrDefault();
            }
        }


        public ushort Rows
        {
            get
            {
                return Sel.Rows.GetDataOrDefault();
            }
        }

        public ushort[] ImageData
        {
            get
            {
                if (_imageData != null)
                {
                    return _imageData;
                }

                using (var reader = new BinaryReader(_dicomObject.PixelStream))
                {
                    // One value per pixel. Only 8- and 16-bit allocations are decoded; any other
                    // size leaves every entry zero.
                    var count = Rows * Cols;
                    var imageData = new ushort[count];

                    switch (BitsAllocated)
                    {
                        case 8:
                            for (int i = 0; i < count; i++)
                            {
                                // Eight-bit samples are multiplied by 128, so 255 becomes 32640.
                                imageData[i] = (ushort)(reader.ReadByte() * 128);
                            }
                            break;

                        case 16:
                            for (int i = 0; i < count; i++)
                            {
                                // BinaryReader reads little-endian words.
                                imageData[i] = reader.ReadUInt16();
                            }
                            break;
                    }

                    _imageData = imageData;
                }

                return _imageData;
            }
        }

        public string Modality
        {
            get
            {
                return Sel.Modality?.GetDataOrDefault() ?? "";
            }
        }

        private void Initialize()
        {
            _dicomObject = new DICOMObject();
        }

        public bool Read(Stream input)
        {
            using (MemoryStream streamCopy = new MemoryStream())
            {
                input.CopyTo(streamCopy);
                // The input is buffered whole and parsed with implicit VR little endian passed as
                // the transfer syntax.
                _dicomObject = DICOMObject.Read(streamCopy.ToArray(), TransferSyntax.IMPLICIT_VR_LITTLE_ENDIAN);
            }

            return _dicomObject != null;
        }

        public bool ContainsImage()
        {
            if (!ImageModalities.Contains(Modality))
            {
                return false;
            }

            if (string.IsNullOrEmpty(LossyCompression))
            {
                return true;
            }

            // A non-numeric flag counts as uncompressed. A numeric one passes only when it is
            // zero, so "00" passes and "01" fails.
            return !int.TryParse(LossyCompression, out int result) || result == 0;
        }

        public unsafe Bitmap GetBitmap(int windowWidth, int windowLevel)
        {
            var bitmap = new Bitmap(Cols, Rows);

            var rect = new Rectangle(0, 0, Cols, Rows);
            var bitmapData =
                bitmap.LockBits(rect, ImageLockMode.WriteOnly, PixelFormat.Format32bppArgb);

            var ptr = (uint*)bitmapData.Scan0;

            // Lower edge of the window; with width 4000 and level 2000, min is 0.
            var min = windowLevel - (windowWidth / 2);

            var imageData = ImageData;

            fixed (ushort* ptr2 = imageData)
            {
                for (int i = 0; i < imageData.Length; i++)
                {
                    // Linear map from the window onto 0..255, rounded half up: pixel 2000 gives
                    // 255*2000/4000+0.5, truncated to 128. Results outside 0..255 are clamped
                    // below.
                    int value = (int)(255.0 * (ptr2[i] - min) / windowWidth + 0.5);

                    value = Math.Min(255, value);
                    value = Math.Max(0, value);

                    // Packs full alpha with the same gray in red, green and blue.
                    ptr[i] = (uint)(0xFF000000 + ((byte)value << 16) + ((byte)value << 8) + (byte)value);
                }
            }

            bitmap.UnlockBits(bitmapData);

            return bitmap;
        }
    }
}
