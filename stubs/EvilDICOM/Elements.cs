// Stand-in for EvilDICOM's element types: a data element's value as the reader found it, decoded on request.
using System.Text;

namespace EvilDICOM.Core.Element
{
    /// <summary>A code string (CS): text padded with spaces; several values are split by '\'.</summary>
    public class CodeString
    {
        private readonly byte[] data;

        public CodeString(byte[] data) { this.data = data; }

        /// <summary>The first value, without its padding; null when the element is empty.</summary>
        public string GetDataOrDefault()
        {
            if (data.Length == 0) return null;
            return Encoding.ASCII.GetString(data).Split('\\')[0].Trim(' ', '\0');
        }
    }

    /// <summary>An unsigned short (US), little endian; the first of its values.</summary>
    public class UnsignedShort
    {
        private readonly byte[] data;

        public UnsignedShort(byte[] data) { this.data = data; }

        /// <summary>The first value; 0 when the element is empty.</summary>
        public ushort GetDataOrDefault() => data.Length < 2 ? (ushort)0 : (ushort)(data[0] | data[1] << 8);
    }
}
