// Stand-in for the host's document metadata: the EXIF items a file type hands the document, kept in order, and named text values.
using System.Collections.Generic;
using System.Drawing.Imaging;

namespace PaintDotNet
{
    public sealed class Metadata
    {
        private readonly List<PropertyItem> exifValues = new List<PropertyItem>();
        private readonly Dictionary<string, string> userValues = new Dictionary<string, string>();

        public void AddExifValues(PropertyItem[] items) => exifValues.AddRange(items);

        /// <summary>The text stored under the name, or null.</summary>
        public string GetUserValue(string name) => userValues.TryGetValue(name, out string value) ? value : null;
        public void SetUserValue(string name, string value) => userValues[name] = value;
    }
}
