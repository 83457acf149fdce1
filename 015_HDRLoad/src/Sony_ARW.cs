/*
 * Registers a Paint.NET loader for several camera raw extensions that decodes each image through
 * WPF imaging and carries a fixed set of EXIF tags into the resulting document. OnLoad first
 * recovers the file path from the stream Paint.NET passes in, then reopens the file by that path
 * twice: once to read metadata tags into ExifValue records, and once to decode the pixels into a
 * GDI+ Bitmap. The Bitmap becomes the Document, and the ExifValue records are then turned into
 * PropertyItem objects and added to its metadata. MyFileTypeFactory is the entry point that hands
 * Paint.NET the single MyFileType instance.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using PaintDotNet;
using System.IO;
using System.IO.Compression;
using System.Drawing;
using System.Drawing.Imaging;
using System.Windows.Media.Imaging;
using System.Windows.Forms;

namespace HDRLoad
{
    /// <summary>
    /// A load-only file type: everything goes through OnLoad, and saving is not offered because
    /// only SupportsLoading is passed to the base.
    /// </summary>
    public class MyFileType: FileType
    {
        /// <summary>
        /// The first extension in the array, ".arw", is the default one for this type; all eight
        /// extensions share the same loading path.
        /// </summary>
        public MyFileType()
            : base("HDR Load", FileTypeFlags.SupportsLoading, new string[] { ".arw", ".srf", ".sr2", ".nef", ".nrw", ".cr2", ".crw", ".orf" }) // need to specify default file extension
        {
        }

        /// <summary>
        /// Works from the file path rather than the stream, so the path must be recovered before
        /// any decoding; metadata is read before the pixels and attached after the Document exists.
        /// </summary>
        protected override Document OnLoad(Stream input)
        {
            // first get the raw RGB values and load them into the current surface
            string fileName = RetrieveFileName(input);
            // Reads the tags in a separate pass by path; tags that are absent or have an
            // unexpected type are just missing from the returned array.
            ExifValue[] properties = RetrieveMetaData(fileName);
            Document currentDoc;


            // The Bitmap is disposed when this block ends, so the Document and its metadata are
            // built inside it.
            using (Bitmap rawBmp = GetRawBitmap(fileName))
            {
                currentDoc = Document.FromImage(rawBmp);
                // second retrieve the exif data and load to document metadata
                List<PropertyItem> items = new List<PropertyItem>();

                // The list passed here is replaced inside the method, so its contents here have no
                // effect.
                FillDocumentMetadata(properties, currentDoc, items);
            }

            return currentDoc;
        }

        /// <summary>
        /// Converts each ExifValue into a PropertyItem and adds it to the document's EXIF metadata
        /// one at a time, in the order the tags were read.
        /// </summary>
        private static void FillDocumentMetadata(ExifValue[] properties, Document currentDoc, List<PropertyItem> items)
        {
            foreach (ExifValue item in properties)
            {
                // Each pass builds a one-element array, so AddExifValues is called once per tag.
                items = new List<PropertyItem>();
                // you can not create PropertyItems directly so you have to
                // play around with Constructors to create empty new ones
                System.Reflection.ConstructorInfo[] info = typeof(PropertyItem).GetConstructors(System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);
                object[] param = new object[0];
                // Relies on the first non-public instance constructor of PropertyItem taking no
                // arguments, because it is invoked with an empty parameter array.
                PropertyItem i1 = (PropertyItem)info[0].Invoke(param);
                i1.Id = item.id;
                i1.Len = item.len;
                i1.Type = item.type;
                i1.Value = item.value;
                items.Add(i1);
                currentDoc.Metadata.AddExifValues(items.ToArray());
            }
        }

        /// <summary>
        /// Paint.NET supplies a wrapper stream, not the file itself; this digs out the wrapped
        /// FileStream to learn the path on disk.
        /// </summary>
        private static string RetrieveFileName(Stream input)
        {
            // The cast throws InvalidCastException if the input is not a SiphonStream, so this
            // only works with that wrapper.
            PaintDotNet.IO.SiphonStream onputStream = (PaintDotNet.IO.SiphonStream)input;
            // Reads the private field named "stream" by reflection; if the field is missing, or
            // does not hold a FileStream, the next lines fail with a null reference.
            System.Reflection.FieldInfo fi = onputStream.GetType().GetField("stream", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);
            var inputStream = fi.GetValue(onputStream) as FileStream;

            string fileName = inputStream.Name;

            // Both the wrapper and the inner file stream are closed here, so the rest of the load
            // has to open the file again by name.
            onputStream.Close();
            onputStream.Dispose();

            inputStream.Close();
            inputStream.Dispose();
            return fileName;
        }

        /// <summary>
        /// Opens the file read-only and uses the first frame's WIC metadata to look up a fixed list
        /// of EXIF tags, converting each found value to raw bytes plus an EXIF type code.
        /// </summary>
        private ExifValue[] RetrieveMetaData(string fileName)
        {
            using (Stream originalInputStream = System.IO.File.Open(fileName, FileMode.Open, System.IO.FileAccess.Read))
            {
                // With BitmapCacheOption.None the decoder reads from the open stream, so all
                // metadata queries stay inside this using block.
                var m_decoder = System.Windows.Media.Imaging.BitmapDecoder.Create(originalInputStream, BitmapCreateOptions.PreservePixelFormat, BitmapCacheOption.None);
                var m_bitmap = m_decoder.Frames[0];
                var m_BitmapMetadata = m_bitmap.Metadata as System.Windows.Media.Imaging.BitmapMetadata;

                List<ExifValue> itemList = new List<ExifValue>();
                try
                {
                    // Paths of the form "/ifd/{ushort=N}" address tag N in the main image
                    // directory. A missing tag gives null, which makes the string helper throw, so
                    // the catch skips only that tag.
                    string clicked = (string)m_BitmapMetadata.GetQuery("/ifd/{ushort=270}");
                    InsertStringExifValue(itemList, clicked, 270);
                }
                catch (Exception ex)
                {
                    LogError(ex);
                }

                try
                {
                    string clicked = (string)m_BitmapMetadata.GetQuery("/ifd/{ushort=271}");
                    InsertStringExifValue(itemList, clicked, 271);
                }
                catch (Exception ex) { LogError(ex); }

                try
                {
                    string clicked = (string)m_BitmapMetadata.GetQuery("/ifd/{ushort=272}");
                    InsertStringExifValue(itemList, clicked, 272);
                }
                catch (Exception ex) { LogError(ex); }

                try
                {
                    // Orientation (274) is stored as EXIF type 3 (SHORT), using the 2 bytes of the
                    // ushort.
                    ushort orientation = (ushort)m_BitmapMetadata.GetQuery("/ifd/{ushort=274}");
                    itemList.Add(new ExifValue(274, BitConverter.GetBytes(orientation).Length, 3, BitConverter.GetBytes(orientation)));
                }
                catch (Exception ex) { LogError(ex); }

                try
                {
                    // Resolution tags arrive as an unsigned 64-bit value; its 8 bytes are stored
                    // with EXIF type 5 (RATIONAL).
                    System.UInt64 XResolution = (System.UInt64)m_BitmapMetadata.GetQuery("/ifd/{ushort=282}");
                    itemList.Add(new ExifValue(282, BitConverter.GetBytes(XResolution).Length, 5, BitConverter.GetBytes(XResolution)));
                }
                catch (Exception ex) { LogError(ex); }

                try
                {
                    ulong YResolution = (System.UInt64)m_BitmapMetadata.GetQuery("/ifd/{ushort=283}");
                    itemList.Add(new ExifValue(283, BitConverter.GetBytes(YResolution).Length, 5, BitConverter.GetBytes(YResolution)));
                }
                catch (Exception ex) { LogError(ex); }

                try
                {
                    ushort ResolutionUnit = (ushort)m_BitmapMetadata.GetQuery("/ifd/{ushort=296}");
                    itemList.Add(new ExifValue(296, BitConverter.GetBytes(ResolutionUnit).Length, 3, BitConverter.GetBytes(ResolutionUnit)));
                }
                catch (Exception ex) { LogError(ex); }

                try
                {
                    // Nesting under tag 34665, the Exif sub-directory pointer, reaches tags inside
                    // the Exif directory. The result is stored as tag 34855 whatever the local
                    // variable is called.
                    ushort ResolutionUnit = (ushort)m_BitmapMetadata.GetQuery("/ifd/{ushort=34665}/{ushort=34855}");
                    itemList.Add(new ExifValue(34855, BitConverter.GetBytes(ResolutionUnit).Length, 3, BitConverter.GetBytes(ResolutionUnit)));
                }
                catch (Exception ex) { LogError(ex); }

                // Artist - 305
                try
                {
                    string clicked = (string)m_BitmapMetadata.GetQuery("/ifd/{ushort=305}");
                    InsertStringExifValue(itemList, clicked, 305);
                }
                catch (Exception ex) { LogError(ex); }

                // DateTime - 306
                try
                {
                    string clicked = (string)m_BitmapMetadata.GetQuery("/ifd/{ushort=306}");
                    InsertStringExifValue(itemList, clicked, 306);
                }
                catch (Exception ex) { LogError(ex); }

                // ExposureTime - 33434
                try
                {
                    // Unboxing requires the exact boxed type; if the metadata returns any other
                    // numeric type, the cast throws and the tag is skipped.
                    ulong prop33434 = (ulong)m_BitmapMetadata.GetQuery("/ifd/{ushort=34665}/{ushort=33434}");
                    InsertExifUint64Value(itemList, prop33434, 33434);
                }
                catch (Exception ex) { LogError(ex); }

                // FNumber - 33437
                try
                {
                    ulong FNumber = (ulong)m_BitmapMetadata.GetQuery("/ifd/{ushort=34665}/{ushort=33437}");
                    InsertExifUint64Value(itemList, FNumber, 33437);
                }
                catch (Exception ex) { LogError(ex); }

                // ExposureProgram - 34850  UInt16 
                try
                {
                    ushort iso = (ushort)m_BitmapMetadata.GetQuery("/ifd/{ushort=34665}/{ushort=34850}");
                    InsertExifUint16Value(itemList, iso, 34850);
                }
                catch (Exception ex) { LogError(ex); }

                // DateTimeOriginal - 36867
                try
                {
                    string prop36867 = (string)m_BitmapMetadata.GetQuery("/ifd/{ushort=34665}/{ushort=36867}");
                    InsertStringExifValue(itemList, prop36867, 36867);
                }
                catch (Exception ex) { LogError(ex); }

                // DateTimeDigitized - 36868
                try
                {
                    string prop36868 = (string)m_BitmapMetadata.GetQuery("/ifd/{ushort=34665}/{ushort=36868}");
                    InsertStringExifValue(itemList, prop36868, 36868);
                }
                catch (Exception ex) { LogError(ex); }

                // CompressedBitsPerPixel - 37122
                try
                {
                    ulong prop37122 = (ulong)m_BitmapMetadata.GetQuery("/ifd/{ushort=34665}/{ushort=37122}");
                    InsertExifUint64Value(itemList, prop37122, 37122);
                }
                catch (Exception ex) { LogError(ex); }

                // BrightnessValue - 37379   long
                try
                {
                    // Signed 64-bit values are stored with EXIF type 10 (SRATIONAL) by
                    // InsertExiflongValue.
                    long prop37377 = (long)m_BitmapMetadata.GetQuery("/ifd/{ushort=34665}/{ushort=37379}");
                    InsertExiflongValue(itemList, prop37377, 37379);
                }
                catch (Exception ex) { LogError(ex); }

                // ExposureBiasValue - 37380   long
                try
                {
                    long prop37378 = (long)m_BitmapMetadata.GetQuery("/ifd/{ushort=34665}/{ushort=37380}");
                    InsertExiflongValue(itemList, prop37378, 37380);
                }
                catch (Exception ex) { LogError(ex); }

                // MaxApertureValue - 37381   UInt64
                try
                {
                    System.UInt64 prop37379 = (System.UInt64)m_BitmapMetadata.GetQuery("/ifd/{ushort=34665}/{ushort=37381}");
                    InsertExifUint64Value(itemList, prop37379, 37381);
                }
                catch (Exception ex) { LogError(ex); }

                // MeteringMode - 37383
                try
                {
                    ushort prop37381 = (ushort)m_BitmapMetadata.GetQuery("/ifd/{ushort=34665}/{ushort=37383}");
                    itemList.Add(new ExifValue(37383, BitConverter.GetBytes(prop37381).Length, 3, BitConverter.GetBytes(prop37381)));
                }
                catch (Exception ex) { LogError(ex); }

                // LightSource - 37384
                try
                {
                    ushort prop37383 = (ushort)m_BitmapMetadata.GetQuery("/ifd/{ushort=34665}/{ushort=37384}");
                    InsertExifUint16Value(itemList, prop37383, 37384);
                }
                catch (Exception ex) { LogError(ex); }

                // Flash - 37385
                try
                {
                    ushort prop37385 = (ushort)m_BitmapMetadata.GetQuery("/ifd/{ushort=34665}/{ushort=37385}");
                    InsertExifUint16Value(itemList, prop37385, 37385);
                }
                catch (Exception ex) { LogError(ex); }

                // FocalLength - 37386
                try
                {
                    System.UInt64 prop37386 = (System.UInt64)m_BitmapMetadata.GetQuery("/ifd/{ushort=34665}/{ushort=37386}");
                    InsertExifUint64Value(itemList, prop37386, 37386);
                }
                catch (Exception ex) { LogError(ex); }

                // ColorSpace - 40961
                try
                {
                    ushort prop37386 = (ushort)m_BitmapMetadata.GetQuery("/ifd/{ushort=34665}/{ushort=40961}");
                    InsertExifUint16Value(itemList, prop37386, 40961);
                }
                catch (Exception ex) { LogError(ex); }

                // PixelXDimension - 40962
                try
                {
                    // The pixel dimensions are read as 32-bit values, so each stored value is 4
                    // bytes long.
                    uint prop40960 = (uint)m_BitmapMetadata.GetQuery("/ifd/{ushort=34665}/{ushort=40962}");
                    InsertExifUint32Value(itemList, prop40960, 40962);
                }
                catch (Exception ex) { LogError(ex); }

                // PixelYDimension - 40963
                try
                {
                    uint prop40962 = (uint)m_BitmapMetadata.GetQuery("/ifd/{ushort=34665}/{ushort=40963}");
                    InsertExifUint32Value(itemList, prop40962, 40963);
                }
                catch (Exception ex) { LogError(ex); }

                // DigitalZoomRatio - 41988
                try
                {
                    System.UInt64 prop41988 = (System.UInt64)m_BitmapMetadata.GetQuery("/ifd/{ushort=34665}/{ushort=41988}");
                    InsertExifUint64Value(itemList, prop41988, 41988);
                }
                catch (Exception ex) { LogError(ex); }

                // FocalLengthIn35mmFilm - 41989
                try
                {
                    ushort prop41989 = (ushort)m_BitmapMetadata.GetQuery("/ifd/{ushort=34665}/{ushort=41989}");
                    InsertExifUint16Value(itemList, prop41989, 41989);
                }
                catch (Exception ex) { LogError(ex); }

                // The returned array holds only the tags whose lookup and cast succeeded, in the
                // order they were queried.
                return itemList.ToArray();
            }
        }

        private void LogError(Exception ex)
        {
            return;
        }

        /// <summary>
        /// Adds a signed value as 8 bytes with EXIF type 10; the length is the size of a long, so
        /// it is always 8.
        /// </summary>
        private static void InsertExiflongValue(List<ExifValue> itemList, long prop37379, int id)
        {
            itemList.Add(new ExifValue(id, BitConverter.GetBytes(prop37379).Length, 10, BitConverter.GetBytes(prop37379)));
        }

        /// <summary>
        /// Adds a ushort as 2 bytes with EXIF type 3 (SHORT); for example, 1 becomes bytes 01 00 on
        /// a little-endian machine, with length 2.
        /// </summary>
        private static void InsertExifUint16Value(List<ExifValue> itemList, ushort iso, int id)
        {
            itemList.Add(new ExifValue(id, BitConverter.GetBytes(iso).Length, 3, BitConverter.GetBytes(iso)));
        }

        /// <summary>
        /// Takes a 32-bit value, so the stored value and length are 4 bytes, while the type code
        /// passed is 3.
        /// </summary>
        private static void InsertExifUint32Value(List<ExifValue> itemList, uint iso, int id)
        {
            itemList.Add(new ExifValue(id, BitConverter.GetBytes(iso).Length, 3, BitConverter.GetBytes(iso)));
        }

        /// <summary>
        /// Adds an unsigned 64-bit value as 8 bytes with EXIF type 5 (RATIONAL).
        /// </summary>
        private static void InsertExifUint64Value(List<ExifValue> itemList, ulong prop33434, int id)
        {
            itemList.Add(new ExifValue(id, BitConverter.GetBytes(prop33434).Length, 5, BitConverter.GetBytes(prop33434)));

        }

        /// <summary>
        /// Stores a string as EXIF type 2 (ASCII) with a trailing zero byte. For "ABC" the byte
        /// count is 3, the array has 4 entries, the last is 0, and the recorded length is 4. A null
        /// title throws ArgumentNullException, which the caller catches.
        /// </summary>
        private static void InsertStringExifValue(List<ExifValue> itemList, string title, int id)
        {
            var enc = new System.Text.ASCIIEncoding();
            // ASCIIEncoding uses one byte per character and turns non-ASCII characters into '?',
            // so the count matches the number of characters.
            byte[] stg = new byte[enc.GetByteCount(title) + 1];
            Array.Copy(enc.GetBytes(title), stg, enc.GetByteCount(title));
            stg[stg.Length - 1] = 0x00; itemList.Add(new ExifValue(id, enc.GetByteCount(title) + 1, 2, stg));
        }

        /// <summary>
        /// Decodes the file at path p through WPF and returns it as a GDI+ Bitmap. The path must be
        /// absolute, or the Uri constructor throws UriFormatException.
        /// </summary>
        private Bitmap GetRawBitmap(string p)
        {
            Uri imageUri = new Uri(p, UriKind.Absolute);
            // BitmapImage decodes through the WIC codec registered for the file's format, so only
            // formats with such a codec load here.
            BitmapSource bitmapSource = new BitmapImage(imageUri);

            var b = ConvertToTiffEncodedBitmap(bitmapSource);
            bitmapSource = null;
            return b;
        }

        /// <summary>
        /// Moves pixels from WPF to GDI+ by encoding them to BMP in memory and building a Bitmap
        /// from that stream. On any exception it shows a message box and returns null.
        /// </summary>
        private Bitmap ConvertToTiffEncodedBitmap(BitmapSource src)
        {
            try
            {
                // The MemoryStream is not disposed, because a Bitmap created from a stream needs
                // that stream for as long as the Bitmap exists.
                MemoryStream stream = new MemoryStream();
                BitmapEncoder encoder = new BmpBitmapEncoder();
                encoder.Frames.Add(BitmapFrame.Create(src));
                encoder.Save(stream);
                // The encoder leaves the stream position at the end; the Bitmap constructor still
                // reads the image from the stream's data.
                return new Bitmap(stream);
            }
            catch { MessageBox.Show("failed"); return null; }
        }
    }

    /// <summary>
    /// Paint.NET looks for this factory interface to find file types; it returns a new one-element
    /// array with a fresh MyFileType on each call.
    /// </summary>
    public class MyFileTypeFactory : IFileTypeFactory
    {
    #region "IFileTypeFactory Members"
        public FileType[] GetFileTypeInstances()
        {
            FileType[] fileTypeArray = new FileType[] { new MyFileType() };
            return fileTypeArray;
        }
        #endregion
    }

    /// <summary>
    /// A plain holder for one EXIF tag, filled in RetrieveMetaData and copied field by field into a
    /// PropertyItem.
    /// </summary>
    public class ExifValue
    {
        /// <summary>
        /// The EXIF tag number, such as 274 or 33434.
        /// </summary>
        public int id;
        /// <summary>
        /// The length in bytes, equal to the size of value in every record made by this class.
        /// </summary>
        public int len;
        /// <summary>
        /// The EXIF type code: 2 for ASCII, 3 for SHORT, 5 for RATIONAL, or 10 for SRATIONAL.
        /// </summary>
        public short type;
        /// <summary>
        /// The raw tag bytes as produced by BitConverter or ASCIIEncoding, stored in the machine's
        /// byte order.
        /// </summary>
        public byte[] value;
        public ExifValue(int i, int l, short t, byte[] v)
        {
            this.id = i;
            this.len = l;
            this.type = t;
            this.value = v;
        }
    }

}
