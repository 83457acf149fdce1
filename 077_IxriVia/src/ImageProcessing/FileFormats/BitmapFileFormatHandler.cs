/*
 * Base class for format handlers that read and write a PlanarBitmap through streams. Subclasses
 * override the stream methods and the two format-list methods. The file methods open a FileStream
 * and pass the file's extension as the format key, lowercased and with its leading dot, such as
 * ".png". Without overrides, both format lists are null and both stream methods throw
 * NotImplementedException.
 */
using System;
using System.IO;

namespace IxriVia.ImageProcessing.FileFormats
{
    public abstract class BitmapFileFormatHandler
    {
        public virtual string GetLoadFormats()
        {
            return null;
        }

        public virtual string GetSaveFormats()
        {
            return null;
        }

        public virtual void LoadFromStream(Stream source, 
            string formatExt, PlanarBitmap bitmap,
            PlanarBitmap.DecodingOptions decodingOptions)
        {
            throw new NotImplementedException();
        }

        public virtual void SaveToStream(Stream dest, string formatExt, PlanarBitmap bitmap)
        {
            throw new NotImplementedException();
        }

        public virtual void LoadFromFile(string fileName, PlanarBitmap bitmap, 
            PlanarBitmap.DecodingOptions decodingOptions)
        {
            using (var sourceStream = new FileStream(fileName, FileMode.Open, FileAccess.Read))
                LoadFromStream(sourceStream, Path.GetExtension(fileName).ToLower(), bitmap, decodingOptions);
        }

        public virtual void SaveToFile(string fileName, PlanarBitmap bitmap)
        {
            // FileMode.Create truncates an existing file before the handler writes to it.
            using (var destStream = new FileStream(fileName, FileMode.Create, FileAccess.Write))
                SaveToStream(destStream, Path.GetExtension(fileName).ToLower(), bitmap);
        }
    }
}
