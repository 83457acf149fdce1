using System;
using System.IO;
using System.Text;

namespace Tpf_Palette{
    /// <summary>
    /// Holds a palette as four parallel byte arrays (red, green, blue, quant3), 256 entries by
    /// default. Each quant3 byte packs 6 bits of alpha above 2 bits of quantise hint, and
    /// alpha_lost_bits keeps the 2 low alpha bits that quant3 has no room for, four entries per
    /// byte.
    /// </summary>
    public class TpfPalette{
        public readonly Byte alpMltDvd = 4; //x
        public readonly Byte qntMltDvd = 85; //x
        /// <summary>
        /// 0xFC keeps the top six bits of a byte, so alpha 0xB7 is stored as 0xB4. QuantMask below
        /// is the complement, 0x03.
        /// </summary>
        readonly Byte AlphaMask = (Byte)(0xFF - 0x03); //x
        readonly Byte QuantMask = (Byte)(0xFF - 0xFC); //yyyyyydd (6bits alpha 2bits qunat);
        public byte[] red = new byte[256]; //x
        public byte[] green = new byte[256]; //x
        public byte[] blue = new byte[256]; //x
        public byte[] quant3 = new byte[256]; //x use 2 !! 6bit alpha 2 bit quantise
        
        //x legacy alpha support
        public byte[] alpha_lost_bits = new byte[65]; //x
        // end legacy

        public int overide_size = 0; //x -test

        public byte version = 0; //-u

        /* function legacy */
        public readonly Byte muldiv_4_bit = (Byte)((Byte)(2 << 3) + 1); //x 17 (00010001)
        /* function legacy end */
        readonly Char[] text_hex_key = new Char[]{'0','1','2','3','4','5','6','7',
            '8','9','A','B','C','D','E','F',';','|'}; // hex to char translation for text file read/write

        public TpfPalette()
        {
            int size = 256;
            quant3 = new byte[size];
            red = new byte[size];
            green = new byte[size];
            blue = new byte[size];
            // One byte holds four 2-bit slots, so 256 entries need 64 bytes. The +1 covers sizes
            // that are not multiples of four.
            alpha_lost_bits = new byte[(size / 4) + 1];
            overide_size = 0;
        }

        public TpfPalette(int size)
        {
            quant3 = new byte[size];
            red = new byte[size];
            green = new byte[size];
            blue = new byte[size];
            alpha_lost_bits = new byte[(size / 4) + 1];
            overide_size = 0;
        }


        /// <summary>
        /// Returns the 2 low alpha bits saved for an entry. Entry 5 sits in byte 1 at shift 2, so
        /// the mask is 0x30 and the result is shifted back down by 2.
        /// </summary>
        public byte get_alph_lost_bits(int index)
        {
            const Byte bit_depth = 2;
            const UInt32 number_of_entrys_per_byte = 1u * (8U / bit_depth);
            int aindex = (int)(index / number_of_entrys_per_byte);
            int bits_shift = (int)(index % number_of_entrys_per_byte);

            return (byte)((alpha_lost_bits[aindex] & (((1 << bit_depth) - 1) << (bits_shift * bit_depth))) >> (bits_shift * bit_depth));
        }

        /// <summary>
        /// Replaces only this entry's 2-bit slot. The slot is first subtracted to zero, then the
        /// low two bits of value are added, so the other three entries in the byte stay as they
        /// were. Any higher bits of value are discarded here.
        /// </summary>
        public void set_alph_lost_bits(int index, byte value)
        {
            const Byte bit_depth = 2;
            const UInt32 number_of_entrys_per_byte = 1u * (8U / bit_depth);
            int aindex = (int)(index / number_of_entrys_per_byte);
            int bits_shift = (int)(index % number_of_entrys_per_byte);

            alpha_lost_bits[aindex] -= (byte)(alpha_lost_bits[aindex] & (((1 << bit_depth) - 1) << (bits_shift * bit_depth)));

            alpha_lost_bits[aindex] += (byte)(((value & ((1 << bit_depth) - 1)) << (bits_shift * bit_depth)));
        }

        /// <summary>
        /// Writes a 1024-byte file made of four 256-byte planes: red, green, blue, then the packed
        /// alpha/quantise bytes. Only the first 256 entries are written, so a larger palette is cut
        /// short and a smaller one throws.
        /// </summary>
        public void Write(Stream output)
        {
            for (int i = 0; i < 256; i++)
                output.WriteByte(red[i]);

            for (int i = 0; i < 256; i++)
                output.WriteByte(green[i]);

            for (int i = 0; i < 256; i++)
                output.WriteByte(blue[i]);

            for (int i = 0; i < 256; i++)
                output.WriteByte(quant3[i]);
        }

        /// <summary>
        /// Turns the stream's -1 end marker into an exception, so a file that is too short fails
        /// instead of padding the palette with 0xFF.
        /// </summary>
        private byte ReadByte(Stream input)
        {
            var nextByte = input.ReadByte();
            if (nextByte == -1)
            {
                throw new EndOfStreamException();
            }

            return (byte)nextByte;
        }

        public void Read(Stream input)
        {
            /* 
            * The Palette (%tpf) has a Simple byte[] structure
            * 256 red bytes, then 256 green, 256 blue and 256 alpha/quantise bytes
            */
            for (int i = 0; i < 256; i++)
                red[i] = ReadByte(input);

            for (int i = 0; i < 256; i++)
                green[i] = ReadByte(input);

            for (int i = 0; i < 256; i++)
                blue[i] = ReadByte(input);

            // read the alpha/quantise bytes
            //  % {6'bits'of'alpha'}{2'bits'of'quantise}
            for (int i = 0; i < 256; i++)
            {
                quant3[i] = ReadByte(input);
            }
        }
        /// <summary>
        /// Returns the 2-bit quantise hint, 0..3.
        /// </summary>
        public Byte getQuant3(int index)
        {
            return (Byte)(quant3[index] & QuantMask);
        }
        /// <summary>
        /// Keeps the alpha bits and replaces only the low two bits, so the quantise and alpha
        /// setters can be called in either order.
        /// </summary>
        public void setQuant3(int index, Byte input)
        {
            quant3[index] = (Byte)((quant3[index] & AlphaMask) + (input & QuantMask));
        }
        public Byte getAlpha252(int index)
        {
            return (Byte)(quant3[index] & AlphaMask);
        }
        /// <summary>
        /// Stores the top six alpha bits in quant3 and also saves the low two bits in
        /// alpha_lost_bits, so get_full_alpha can rebuild all 8 bits. The binary files never write
        /// alpha_lost_bits, so only the text format keeps full alpha.
        /// </summary>
        public void setAlpha252(int index, Byte input)
        {
            quant3[index] = (Byte)((quant3[index] & QuantMask) + (input & AlphaMask));
            set_alph_lost_bits(index, input);
        }
        /// <summary>
        /// Rebuilds 8-bit alpha, for example 0xB4 from quant3 plus 3 from the saved bits gives
        /// 0xB7.
        /// </summary>
        public Byte get_full_alpha(int index)
        {
            return (Byte)(get_alph_lost_bits(index) + (quant3[index] & AlphaMask));
        }

        /// <summary>
        /// Writes a 512-byte file: each channel is cut to 4 bits (value / 17) and two entries are
        /// packed per byte, first entry in the high nibble. The quant plane keeps only the 2
        /// quantise bits and drops alpha completely.
        /// </summary>
        public void Write_compressed_4_bit(Stream output) // 4 bit chanel, 2 bit row (Compressed)
        {   // Palette Writer
            Byte my_byte = 0;
            //compress red
            for (int i = 0; i < (256 / 2); i++) // 2 bytes in, 1 byte out
            {
                // Integer division rounds down, so 254 becomes 14 (not 15) and reads back as 238.
                my_byte = (Byte)((red[i * 2] / muldiv_4_bit) << (4));
                my_byte += (Byte)(red[i * 2 + 1] / muldiv_4_bit);
                output.WriteByte(my_byte);
            }

            //compress green   
            for (int i = 0; i < (256 / 2); i++) // 2 bytes in, 1 byte out
            {
                my_byte = (Byte)((green[i * 2] / muldiv_4_bit) << (4));
                my_byte += (Byte)(green[i * 2 + 1] / muldiv_4_bit);
                output.WriteByte(my_byte);
            }

            //compress blue
            for (int i = 0; i < (256 / 2); i++) // 2 bytes in, 1 byte out
            {
                my_byte = (Byte)((blue[i * 2] / muldiv_4_bit) << (4));
                my_byte += (Byte)(blue[i * 2 + 1] / muldiv_4_bit);
                output.WriteByte(my_byte);
            }

            //compress quant3
            for (int i = 0; i < (256 / 2); i++) // 2 bytes in, 1 byte out
            {
                my_byte = (Byte)((quant3[i * 2] & 3) << (4));
                my_byte += (Byte)(quant3[i * 2 + 1] & 3);
                output.WriteByte(my_byte);
            }
        }
        /// <summary>
        /// Reverses Write_compressed_4_bit. Nibbles are multiplied by 17 to spread them over
        /// 0..255, and the four planes must be read in the same order they were written.
        /// </summary>
        public void Read_compressed_4_bit(Stream input) // 4 bit chanel, 2 bit row (Compressed)
        {
            //read the RGB Palette 4 bits, keep only the indexed rows at 2 bits
            //convert the 4bit pixels back to 8bit
            Byte readin = 0;
            //decompression red
            for (int i = 0; i < (256 / 2); i++) // 1 byte in, 2 bytes out
            {
                readin = ReadByte(input);
                red[i * 2] = (byte)(((readin & 0xF0) >> (4)) * muldiv_4_bit);
                red[i * 2 + 1] = (byte)(((readin & 0x0F)) * muldiv_4_bit);
            }

            for (int i = 0; i < (256 / 2); i++) // 1 byte in, 2 bytes out
            {
                readin = ReadByte(input);
                green[i * 2] = (byte)(((readin & 0xF0) >> (4)) * muldiv_4_bit);
                green[i * 2 + 1] = (byte)(((readin & 0x0F)) * muldiv_4_bit);
            }

            for (int i = 0; i < (256 / 2); i++) // 1 byte in, 2 bytes out
            {
                readin = ReadByte(input);
                blue[i * 2] = (byte)(((readin & 0xF0) >> (4)) * muldiv_4_bit);
                blue[i * 2 + 1] = (byte)(((readin & 0x0F)) * muldiv_4_bit);
            }

            for (int i = 0; i < (256 / 2); i++) // 1 byte in, 2 bytes out
            {
                readin = ReadByte(input);
                // Only 2 bits per entry are read, through masks 0x30 and 0x03. Adding 252 sets all
                // six alpha bits, so every entry loads fully opaque with its quantise hint intact.
                quant3[i * 2] = (byte)(((readin & 0x30) >> (4)) + 252);
                quant3[i * 2 + 1] = (byte)(((readin & 0x03)) + 252);
            }
        }

        /// <summary>
        /// Writes the editor's text palette as one line per entry, AARRGGBB in upper-case hex. When
        /// an entry's quantise hint is not the default 3, an extra ";|0q" line follows it; it
        /// starts with a semicolon, so a plain text-palette reader treats it as a comment.
        /// </summary>
        public void Write_pdn_text(Stream output) // A human readable version of the palette
        {
            /* This is the Human readable version     FF112233 (argb)    ,; -extra data, no tabs|chars|
             ======================
             A Paint.NET v3.36 palette file.
             Lines that start with a semicolon are comments
             Colors are written as 8-digit hexadecimal numbers: aarrggbb
             For example, this would specify green: FF00FF00
             The alpha ("aa") value specifies how transparent a color is. FF means fully opaque, 00 is fully transparent.
             The palette must consist of 96 colors. If there are less than this, the remaining color slots will be set to white (FFFFFFFF).
             If there are more, then the remaining colors will be ignored.
            */

            int overides = 0;
            // end_of_line is the plural "s" used in the summary comment; it is cleared when
            // exactly one instruction is counted.
            String end_of_line = "s";
            for (int i = 0; i < red.Length; i++)
            {
                if (i < red.Length)
                {
                    /* We count how many quant instructions that are not default */
                    if (getQuant3(i) != 3)
                    {
                        // Entries are counted only when overide_size is set. With overide_size at
                        // 0 the count stays 0 and the quant help lines are left out.
                        if (this.overide_size > 0)
                        {
                            if (i < this.overide_size) overides++;
                        }
                    }
                }

            }
            if (overides == 1) end_of_line = "";

            char[][] comment_text = new char[][] { 
            "; Paint.NET Palette File".ToCharArray(),
            "; Lines that start with a semicolon are comments".ToCharArray(),
            "; Colors are written as 8 - digit hexadecimal numbers: aarrggbb".ToCharArray(),
            "; For example, this would specify green:FF00FF00".ToCharArray(),
            "; The alpha ('aa') value specifies how transparent a color is. FF is fully opaque, 00 is fully transparent.".ToCharArray(),
            "; A palette must consist of ninety six(96) colors.If there are less than this, the remaining color".ToCharArray(),
            "; slots will be set to white (FFFFFFFF).If there are more, then the remaining colors will be ignored.".ToCharArray()};

            char[][] write_comment_text = new char[][] { 
                "; a comment on the line after an entry can hold it's quantise instructions for use with Talvenor's Palette Format".ToCharArray(),
            "; example quant data: ;|00 = ingnore, ;|01 = undefined, ;|02 = exact match, ;|03 = normal. Default = normal".ToCharArray(),
                ("; File contained "+Convert.ToString(overides)+" quant instruction"+end_of_line+" when saved, ( quant normal (;|03) are ommited on save )").ToCharArray()};

            // The separator is the platform newline, converted to ASCII bytes once and reused for
            // every line.
            byte[] lineSeparator = Encoding.ASCII.GetBytes(Environment.NewLine);

            for (int i = 0; i < comment_text.Length; i++)
            {
                for (int k = 0; k < comment_text[i].Length; k++)
                {
                    // Convert.ToByte throws for any char above 255, so the comment texts must stay
                    // single-byte characters.
                    output.WriteByte(Convert.ToByte(comment_text[i][k]));
                }
                output.Write(lineSeparator, 0, lineSeparator.Length);
            }

            if (overides > 0)
            {
                for (int i = 0; i < write_comment_text.Length; i++) // write in quant instruction to user
                {
                    for (int k = 0; k < write_comment_text[i].Length; k++)
                    {
                        output.WriteByte(Convert.ToByte(write_comment_text[i][k]));
                    }
                    output.Write(lineSeparator, 0, lineSeparator.Length);

                }
            }

            for (int i = 0; i < red.Length; i++) // write in palette plus quant instruction after
            {
                if (i < red.Length)
                {
                    if (this.overide_size > 0)
                    {
                        // Entries at or beyond overide_size are not written. With overide_size 0
                        // every entry in the arrays is written.
                        if (i >= this.overide_size) break;
                    }
                    // The separator goes before each entry except the first, so the file does not
                    // end with a newline unless a quant line follows the last entry.
                    if (i != 0) output.Write(lineSeparator, 0, lineSeparator.Length);
                    /* TRANSPARANCY BYTE ARGB*/
                    output.WriteByte(Convert.ToByte(text_hex_key[(this.get_full_alpha(i) & 0xF0) >> 4]));
                    output.WriteByte(Convert.ToByte(text_hex_key[this.get_full_alpha(i) & 0x0F]));

                    /* RED BYTE ARGB*/
                    output.WriteByte(Convert.ToByte(text_hex_key[(red[i] & 0xF0) >> 4]));
                    output.WriteByte(Convert.ToByte(text_hex_key[red[i] & 0x0F]));

                    /* GREEN BYTE ARGB*/
                    output.WriteByte(Convert.ToByte(text_hex_key[(green[i] & 0xF0) >> 4]));
                    output.WriteByte(Convert.ToByte(text_hex_key[green[i] & 0x0F]));

                    /* BLUE BYTE ARGB*/
                    output.WriteByte(Convert.ToByte(text_hex_key[(blue[i] & 0xF0) >> 4]));
                    output.WriteByte(Convert.ToByte(text_hex_key[blue[i] & 0x0F]));

                    if (getQuant3(i) != 3)
                    {
                        output.Write(lineSeparator, 0, lineSeparator.Length);
                        output.WriteByte(Convert.ToByte(';'));
                        output.WriteByte(Convert.ToByte('|'));
                        output.WriteByte(Convert.ToByte(text_hex_key[0]));
                        // The quantise hint is at most 3, so the high digit is always 0.
                        output.WriteByte(Convert.ToByte(text_hex_key[(getQuant3(i) & 0x0F)]));
                    }


                }

            }
        }
        /// <summary>
        /// Grows every array so that index becomes valid, giving a new size of index + 1. Arrays
        /// that are already large enough are never shrunk.
        /// </summary>
        public void expand(int index)
        {
            if (index >= red.Length)
            {
                int new_size = red.Length + (index - red.Length) + 1;
                Array.Resize<byte>(ref quant3, new_size);
                Array.Resize<byte>(ref red,new_size);
                Array.Resize<byte>(ref green,new_size);
                Array.Resize<byte>(ref blue,new_size);
                // Keeps alpha_lost_bits at one byte per four entries plus one, matching the
                // constructors.
                Array.Resize<byte>(ref alpha_lost_bits,1 + new_size/4);
                
            }
        }
        public void drop_in_new_entries(int index,byte q)
        {
            expand(index);
            setQuant3(index, q);
        }
        /// <summary>
        /// expand has to run before the setters, or an index past the end throws.
        /// </summary>
        public void drop_in_new_entries(int index, byte r, byte g, byte b, byte a)
        {
            expand(index);
            setAlpha252(index, a);
            red[index] = r;
            blue[index] = b;
            green[index] = g;
        }
        public void drop_in_new_entries(int index, byte r, byte g, byte b, byte a, byte q)
        {
            expand(index);
            setAlpha252(index, a);
            red[index] = r;
            blue[index] = b;
            green[index] = g;
            setQuant3(index, q);
        }
        /// <summary>
        /// Parses the text palette. Any line of at least 8 characters that does not start with ';'
        /// becomes the next entry, read from its first 8 characters. A ";|hh" line sets the
        /// quantise hint of the entry read just before it. Other lines are skipped.
        /// </summary>
        public void Read_pdn_text(System.IO.Stream input) // Read Youman Readable Palette
        {
            // The reader is never disposed, so the caller's stream stays open.
            System.IO.StreamReader my_Reader = new System.IO.StreamReader(input);
            String message_line;
            /* This is the Human readable version     FF112233 (argb)    ; -extra data, no tabs|chars||
             ======================
             A Paint.NET v3.36 palette file.
             Lines that start with a semicolon are comments
             Colors are written as 8-digit hexadecimal numbers: aarrggbb
             For example, this would specify green: FF00FF00
             The alpha ("aa") value specifies how transparent a color is. FF means fully opaque, 00 is fully transparent.
             The palette must consist of 96 colors. If there are less than this, the remaining color slots will be set to white (FFFFFFFF).
             If there are more, then the remaining colors will be ignored.
            */
            /* QUANT INSTRUCTIONS
             * ; a comment on the line after an entry can hold it's quantise instructions for use with Talvenor's Palette Format

             ; example quant data: ;|00 = ingnore, ;|01 = undefined, ;|02 = exact match, (;|03 = normal, default should not need to be used)
            */
            int overide_read_size=0;
            Byte read_alpha=0;
            Byte read_red = 0;
            Byte read_green = 0;
            Byte read_blue = 0;
            Byte read_quant = 3;

            while ((message_line = my_Reader.ReadLine()) != null)
            {
                Char[] cbuffer = message_line.ToCharArray();
                if (cbuffer.Length >= 4 && cbuffer[0] == ';' && cbuffer[1]=='|')
                {
                    // Only digits and upper-case A-F match. A character that is not found adds
                    // nothing, so a lower-case digit is read as 0.
                    for (int i = 0; i < 16; i++)
                    {
                        if (cbuffer[2] == text_hex_key[i])
                        {
                            read_quant = (Byte)((Byte)i << 4);
                            break;
                        }
                    }
                    for (int i = 0; i < 16; i++)
                    {
                        if (cbuffer[3] == text_hex_key[i])
                        {
                            read_quant += (Byte)i;
                            break;
                        }
                    }

                    /* Set the value of the previous palette entry to quant input */
                    if (overide_read_size > 0)
                    {
                        // overide_read_size is the number of entries read so far, so minus 1 is
                        // the index of the previous entry. A ";|" line before any entry is
                        // ignored, but the value it read is kept and applied to the next entry.
                        if (overide_read_size - 1 < red.Length)
                        {
                            setQuant3(overide_read_size - 1, read_quant);
                            read_quant = 3; // quantise reset to default 3
                        }
                    }
                }
                else if (cbuffer.Length >= 8 && cbuffer[0] != ';')
                {
                    for (int i = 0; i < 16; i++)
                    {
                        if (cbuffer[0] == text_hex_key[i])
                        {
                            read_alpha = (Byte)((Byte)i << 4);
                            break;
                        }
                    }
                    for (int i = 0; i < 16; i++)
                    {
                        if (cbuffer[1] == text_hex_key[i])
                        {
                            read_alpha += (Byte)i;
                            break;
                        }
                    }
                    for (int i = 0; i < 16; i++)
                    {
                        if (cbuffer[2] == text_hex_key[i])
                        {
                            read_red = (Byte)((Byte)i << 4);
                            break;
                        }
                    }
                    for (int i = 0; i < 16; i++)
                    {
                        if (cbuffer[3] == text_hex_key[i])
                        {
                            read_red += (Byte)i;
                            break;
                        }
                    }

                    for (int i = 0; i < 16; i++)
                    {
                        if (cbuffer[4] == text_hex_key[i])
                        {
                            read_green = (Byte)((Byte)i << 4);
                            break;
                        }
                    }
                    for (int i = 0; i < 16; i++)
                    {
                        if (cbuffer[5] == text_hex_key[i])
                        {
                            read_green += (Byte)i;
                            break;
                        }
                    }

                    for (int i = 0; i < 16; i++)
                    {
                        if (cbuffer[6] == text_hex_key[i])
                        {
                            read_blue = (Byte)((Byte)i << 4);
                            break;
                        }
                    }
                    for (int i = 0; i < 16; i++)
                    {
                        if (cbuffer[7] == text_hex_key[i])
                        {
                            read_blue += (Byte)i;
                            break;
                        }
                    }

                    // The array is filled in place first. Every entry past the current length
                    // grows the arrays by exactly one.
                    if (overide_read_size < red.Length)
                    {
                        setAlpha252(overide_read_size, read_alpha);
                        red[overide_read_size] = read_red;
                        blue[overide_read_size] = read_blue;
                        green[overide_read_size] = read_green;
                        setQuant3(overide_read_size, read_quant); //control over quantisation, along width
                        overide_read_size++;
                    }
                    else
                    {
                        /* We've overide the previous size allocation (256) */
                        int new_size = red.Length + 1;
                        Array.Resize<byte>(ref quant3, new_size);
                        Array.Resize<byte>(ref red, new_size);
                        Array.Resize<byte>(ref green, new_size);
                        Array.Resize<byte>(ref blue, new_size);
                        Array.Resize<byte>(ref alpha_lost_bits, 1 + new_size / 4);
                        setAlpha252(overide_read_size, read_alpha);
                        red[overide_read_size] = read_red;
                        blue[overide_read_size] = read_blue;
                        green[overide_read_size] = read_green;
                        setQuant3(overide_read_size, read_quant); //control over quantisation, along width
                        overide_read_size++;
                    }
                    // overide_size records how many entries the file held. Slots beyond it keep
                    // their earlier contents, which is zero for a fresh palette.
                    this.overide_size = overide_read_size;
                    read_alpha = 0;
                    read_red = 0;
                    read_green = 0;
                    read_blue = 0;
                    read_quant = 3;
                }
            }
        }
    }
}
