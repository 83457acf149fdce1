// Stand-in for the host's document metadata: the EXIF items a file type hands the document, kept in order.
using System.Collections.Generic;
using System.Drawing.Imaging;

namespace PaintDotNet
{
    public sealed class Metadata
    {
        private readonly List<PropertyItem> exifValues = new List<PropertyItem>();

        public void AddExifValues(PropertyItem[] items) => exifValues.AddRange(items);
    }
}
