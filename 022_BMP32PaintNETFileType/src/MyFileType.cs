/*
 * Reads and writes 32-bit BMP images for Paint.NET under the ".bmpx" extension. Loading parses the
 * 54-byte header, hands files of other bit depths to System.Drawing, and decodes 32-bit pixels
 * itself so the alpha byte is kept. Saving renders the document to a bitmap, then writes a
 * 122-byte header followed by BGRA pixel rows in bottom-up order. The factory class is the entry
 * point that gives Paint.NET an instance of the file type.
 */
using System;
using System.Runtime.InteropServices;    // For marshalling C#<->C++ structs. Yes, it works ;-)
using System.IO;
using System.Drawing;
using System.Drawing.Imaging;
using PaintDotNet;
using System.Windows.Forms;


namespace BMP32_Paint.NET_FileType
{
    public class MyFileType : PaintDotNet.FileType
    {
        /// <summary>
        /// Registers the display name, load and save support, and ".bmpx" as the only extension
        /// this type claims.
        /// </summary>
        public MyFileType()
            : base("32-bit Bitmap Image", FileTypeFlags.SupportsLoading | FileTypeFlags.SupportsSaving, new string[] { ".bmpx" })
        {
        }

        /// <summary>
        /// Holds the fields that follow the two "BM" bytes: the file header and the 40-byte info
        /// header. Only BitCount, Width, Height and ImageOffset are used by the loader.
        /// </summary>
        private struct Bitmap32FileHeader
        {
            public int FileSize;
            public int Reserved;
            public int ImageOffset;
            public int InfoHeaderSize;
            public int Width;
            public int Height;
            public short Planes;
            public short BitCount;
            public int Compression;
            public int SizeImage;
            public int HorizontalPixelsPerMeter;
            public int VerticalPixelsPerMeter;
            public int UsedColors;
            public int ImportantColors;
            

            /// <summary>
            /// Each field is read at its fixed byte offset, so data must be at least 54 bytes long;
            /// the last read at offset 50 uses bytes 50 to 53. BitConverter uses the machine byte
            /// order, which matches the little-endian file layout on little-endian hosts.
            /// </summary>
            public static Bitmap32FileHeader FromBytes(byte[] data)
            {
                return new Bitmap32FileHeader()
                {
                    FileSize = BitConverter.ToInt32(data, 2),
                    Reserved = BitConverter.ToInt32(data, 6),
                    ImageOffset = BitConverter.ToInt32(data, 10),
                    InfoHeaderSize = BitConverter.ToInt32(data, 14),
                    Width = BitConverter.ToInt32(data, 18),
                    Height = BitConverter.ToInt32(data, 22),
                    Planes = BitConverter.ToInt16(data, 26),
                    BitCount = BitConverter.ToInt16(data, 28),
                    Compression = BitConverter.ToInt32(data, 30),
                    SizeImage = BitConverter.ToInt32(data, 34),
                    HorizontalPixelsPerMeter = BitConverter.ToInt32(data, 38),
                    VerticalPixelsPerMeter = BitConverter.ToInt32(data, 42),
                    UsedColors = BitConverter.ToInt32(data, 46),
                    ImportantColors = BitConverter.ToInt32(data, 50)
                };
            }
        }

        protected override Document OnLoad(Stream input)
        {
            try
            {
                // 54 bytes cover the 14-byte file header plus the 40-byte info header, which is
                // all FromBytes reads.
                byte[] data = new byte[54];
                input.Read(data, 0, 54);

                // The first two bytes must be the ASCII signature "BM".
                if (data[0] != 0x42 || data[1] != 0x4D)
                {
                    throw new FormatException("Le fichier n'était pas un Bitmap correct");
                }

                Bitmap32FileHeader params32 = Bitmap32FileHeader.FromBytes(data);

                Bitmap img = null;
                // Depths other than 32 bits go to the System.Drawing decoder, so the stream is
                // rewound to include the header it needs.
                if (params32.BitCount != 32)
                {
                    input.Position = 0;
                    img = new Bitmap(input);
                }
                else
                {
                    int imgWidth = params32.Width;
                    int imgHeight = params32.Height;

                    long available = input.Length - params32.ImageOffset;
                    // Rejects non-positive sizes, so top-down files with a negative height are
                    // refused. It also rejects files too short for the pixels: a 100x50 image
                    // needs 100*50*4 = 20000 bytes after ImageOffset. The long cast keeps the
                    // product from overflowing int.
                    if (imgWidth <= 0 || imgHeight <= 0 || params32.ImageOffset < 0 ||
                        (long)imgWidth * imgHeight * 4 > available)
                    {
                        throw new FormatException("Le fichier n'était pas un Bitmap correct");
                    }

                    input.Position = params32.ImageOffset;

                    img = new Bitmap(imgWidth, imgHeight, System.Drawing.Imaging.PixelFormat.Format32bppArgb);
                    // Rows are stored bottom-up, so the first row in the file fills y = imgHeight
                    // - 1. Each row is read as width*4 bytes with no padding, which 32-bit rows
                    // never need.
                    for (int y = imgHeight - 1; y >= 0; y--)
                    {
                        for (int x = 0; x != imgWidth; x++)
                        {
                            byte[] pixel = new byte[4];
                            input.Read(pixel, 0, 4);

                            // Pixel bytes are stored as blue, green, red, alpha, so they are
                            // reversed into FromArgb's alpha, red, green, blue order.
                            Color toto = System.Drawing.Color.FromArgb(pixel[3], pixel[2], pixel[1], pixel[0]);
                            img.SetPixel(x, y, toto);
                        }
                    }
                }

                
                return Document.FromImage(img);
            }
            catch (System.Exception e)
            {
                // Any failure is shown to the user and a blank 500x500 document is returned, so
                // the caller never sees the exception.
                MessageBox.Show(e.ToString());
                Bitmap bip = new Bitmap(500, 500);
                return Document.FromImage(bip);
            }
        }

        protected override void OnSave(Document input, Stream output, SaveConfigToken token, Surface scratchSurface, ProgressEventHandler callback)
        {
            // The document is flattened onto a new surface of the same size, and its bitmap
            // supplies the pixels to write.
            RenderArgs ra = new RenderArgs(new Surface(input.Size));
            input.Render(ra);

            Bitmap imgInput = ra.Bitmap;

            byte[] Zero = BitConverter.GetBytes(0);
            byte[] One = BitConverter.GetBytes(1);

            int width = imgInput.Width, height = imgInput.Height;
            // 122 bytes is the 14-byte file header plus the 108-byte version 4 info header written
            // below. Pixel data starts right after it.
            int dwHeaderSize = 122;
            int dwImageSize = width * height * 4;
            int dwFileSize = dwHeaderSize + dwImageSize;

            // Converts dots per inch to pixels per meter (39.37008 inches per meter). For example,
            // 96 DPI gives 3779.53, which rounds to 3780.
            int dwXResMeters = (int)Math.Round(imgInput.HorizontalResolution * 39.37008F, 0);
            int dwYResMeteres = (int)Math.Round(imgInput.VerticalResolution * 39.37008F, 0);


            output.WriteByte(0x42);
            output.WriteByte(0x4D);//std::string("BM");

            output.Write(BitConverter.GetBytes(dwFileSize), 0, 4); // Taille du fichier
            output.Write(BitConverter.GetBytes(0), 0, 4);	// bfReserved1 et 2, mis à 0
            output.Write(BitConverter.GetBytes(dwHeaderSize), 0, 4);	// Début des données de l'image

            // An info header size of 108 marks the version 4 header, which includes the color
            // masks.
            output.Write(BitConverter.GetBytes(108), 0, 4);

            output.Write(BitConverter.GetBytes(width), 0, 4);
            output.Write(BitConverter.GetBytes(height), 0, 4);

            output.Write(BitConverter.GetBytes((short)1), 0, 2);
            output.Write(BitConverter.GetBytes((short)32), 0, 2);
            // Compression 3 means bit fields, so readers take channel positions from the four
            // masks that follow. Red, green, blue and alpha are each mapped to one byte of the
            // BGRA pixel.
            output.Write(BitConverter.GetBytes(3), 0, 4);
            output.Write(BitConverter.GetBytes((int)dwImageSize), 0, 4);
            output.Write(BitConverter.GetBytes((int)dwXResMeters), 0, 4);
            output.Write(BitConverter.GetBytes((int)dwYResMeteres), 0, 4);
            output.Write(BitConverter.GetBytes(0), 0, 4);
            output.Write(BitConverter.GetBytes(0), 0, 4);

            ///*bmv4Header*/
            output.Write(BitConverter.GetBytes(0xFF0000), 0, 4);
            output.Write(BitConverter.GetBytes(0x00FF00), 0, 4);
            output.Write(BitConverter.GetBytes(0x0000FF), 0, 4);
            output.Write(BitConverter.GetBytes((uint)0xFF000000), 0, 4);
            output.Write(BitConverter.GetBytes(1), 0, 4);

            // XYZ Ciexyztrile : 
            for (int i = 0; i < 3; i++)
            {
                output.Write(BitConverter.GetBytes(0), 0, 4);
                output.Write(BitConverter.GetBytes(0), 0, 4);
                output.Write(BitConverter.GetBytes(1), 0, 4);

            }

            // biGammaRed; ///* Gamma red coordinate scale value. */
            output.Write(BitConverter.GetBytes(0), 0, 4);
            // biGammaGreen; ///* Gamma green coordinate scale value. */
            output.Write(BitConverter.GetBytes(0), 0, 4);
            // biGammaBlue; ///* Gamma blue coordinate scale value. */
            output.Write(BitConverter.GetBytes(0), 0, 4);

            // For 32bpp ARGB bitmaps, whole rows are copied straight from locked memory, since
            // that layout is already BGRA in memory.
            if (imgInput.PixelFormat == PixelFormat.Format32bppArgb)
            {
                BitmapData bmpdata = null;
                try
                {
                    bmpdata = imgInput.LockBits(new Rectangle(0, 0, width, height), System.Drawing.Imaging.ImageLockMode.ReadOnly, PixelFormat.Format32bppArgb);


                    int step = bmpdata.Stride;

                    // Each row buffer holds the full stride, including any padding bytes.
                    byte[] line = new byte[Math.Abs(step)];

                    // A positive stride means Scan0 is the top row, so copying starts at the last
                    // row and steps back one stride at a time to write bottom-up.
                    if (step > 0)
                    {
                        IntPtr p = new IntPtr(bmpdata.Scan0.ToInt64() + (height - 1) * step);

                        for (int i = 0; i < height; i++)
                        {
                            System.Runtime.InteropServices.Marshal.Copy(p, line, 0, line.Length);
                            output.Write(line, 0, line.Length);
                            p = new IntPtr(p.ToInt64() - step);
                        }
                    }
                    else
                    {
                        // With a negative stride, rows are walked from Scan0 by adding the stride,
                        // so each step moves to the previous address.
                        IntPtr p = bmpdata.Scan0;

                        for (int i = 0; i < height; i++)
                        {
                            System.Runtime.InteropServices.Marshal.Copy(p, line, 0, line.Length);
                            output.Write(line, 0, line.Length);
                            p = new IntPtr(p.ToInt64() + step);
                        }
                    }
                }
                finally
                {
                    // Unlocking runs even if a write throws, so the bitmap is released.
                    if (bmpdata != null) imgInput.UnlockBits(bmpdata);
                }
            }
            else
            {
                // Other pixel formats are converted one pixel at a time through GetPixel, written
                // bottom-up in BGRA order.
                for (int y = height - 1; y >= 0; y--)
                {
                    for (int x = 0; x < width; x++)
                    {
                        Color couleur = imgInput.GetPixel(x, y);
                        output.WriteByte(couleur.B);
                        output.WriteByte(couleur.G);
                        output.WriteByte(couleur.R);
                        output.WriteByte(couleur.A);
                    }
                    // Progress is reported once per row. With height 200, the first row reports
                    // 100*1/200 = 0 and the last row reports 100.
                    callback(this, new ProgressEventArgs(100 * (height - y) / height));
                }
            }
        }
    }

    /// <summary>
    /// Paint.NET creates this factory to discover which file types the plugin provides.
    /// </summary>
    public class MyFileTypeFactory : IFileTypeFactory
    {
        public MyFileTypeFactory()
        {
        }

        public PaintDotNet.FileType[] GetFileTypeInstances()
        {
            // The array holds a single entry, so this plugin exposes exactly one file type.
            FileType[] types = new FileType[1];

            types[0] = new MyFileType();
            return types;
        }
    }
}
