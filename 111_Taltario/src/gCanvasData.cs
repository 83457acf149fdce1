/*
 * Keeps a list of gAnnotater objects with a bitmap, and lets XML serialization carry the bitmap as
 * bytes under the element OrigionalImage while the Bitmap property is skipped.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Xml.Serialization;

namespace Taltario
{
    [Serializable()]
    public class gCanvasData
    {
        public List<gAnnotater> gAnnotates;
         private Bitmap _Image;

        public gCanvasData()
        {

            // Starts with an empty list rather than null.
            gAnnotates = new List<gAnnotater>();
        }

        [XmlIgnore]
        public Bitmap Image 
        { get { return _Image; } 
            set { _Image = value; } 
        }

        [XmlElement("OrigionalImage")]
        [Browsable(false)]
        public byte[] PictureByteArray
        {
            get
            {
                if (_Image != null)
                {
                    // The bitmap's type converter encodes it to bytes, and the setter decodes
                    // those bytes back through a MemoryStream.
                    TypeConverter tc = TypeDescriptor.GetConverter(_Image.GetType());
                    return (byte[])tc.ConvertTo(_Image, typeof(byte[]));
                }
                return null;
            }
            set
            {
                // A null value clears the image instead of throwing.
                if (value != null)
                    _Image = new Bitmap(new MemoryStream(value));
                else
                    _Image = null;
            }
        }
    }
}
