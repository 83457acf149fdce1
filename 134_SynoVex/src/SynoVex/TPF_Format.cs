using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows.Forms;

using PaintDotNet;
using Tpf_Palette;

namespace SynoVex
{
    /// <summary>
    /// Registers the three file types with the editor: the 1 KB binary palette, the 512-byte mini
    /// palette and the text palette.
    /// </summary>
    public class TpfFileTypes
            : IFileTypeFactory
    {
        public static readonly FileType Tpf = new TpfFileType(); // general tpf basic requirment, readable by all - 1k
        public static readonly FileType Mpf = new TpfFileType("Talvenor's Palette Format, Mini", ".mpf"); // mini tpf, only uses half the info, so only 512b
        public static readonly FileType Ttxt = new TpfFileType("Talvenor's Palette Format, as PDN.txt palette", ".txt"); // should open in pdn no ploblem


        private static FileType[] fileTypes = new FileType[]
        {
            Tpf,
            Mpf,
            Ttxt
        };

        public FileType[] GetFileTypeInstances()
        {
            return (FileType[])fileTypes.Clone();
        }
    }

    [Guid("D22EBDD9-0A86-4e00-957B-550010B82C09")]
    public class TpfFileType
        : FileType
    {
        private Byte ver = 0;

        public Tpf_Palette.TpfPalette colourMap = new TpfPalette(); // used to write/read a tpf file

        /// <summary>
        /// The extension chooses the format through ver: 1 for .mpf, 2 for .txt, and 0 otherwise.
        /// </summary>
        public TpfFileType(String desc, String ext) // constructor for the mini tpf and the PDN.txt file types
            :base(desc, FileTypeFlags.SupportsSaving | FileTypeFlags.SupportsLoading, new string[] { ext })
        {
            if (ext == ".mpf") ver = 1; // special case w/ mini tpf
            else if (ext == ".t.txt" || ext == ".txt") ver = 2; // text file, Human Readable, basic operation
        }
        public TpfFileType() // default tpf
            : base("Talvenor's Palette Format", FileTypeFlags.SupportsSaving | FileTypeFlags.SupportsLoading, new string[] { ".tpf" })
        {
        }

        public override SaveConfigWidget CreateSaveConfigWidget()
        {
            return new TpfSaveConfigWidget();
        }

        /// <summary>
        /// Passes this type's format to the save widget through a static field, so the help
        /// drop-down opens on the matching entry.
        /// </summary>
        protected override SaveConfigToken OnCreateDefaultSaveConfigToken()
        {
            if (ver == 2) global_vars.ver_for_help = 2;
            else if (ver == 1) global_vars.ver_for_help = 1;
            else global_vars.ver_for_help = 0;

            return new TpfSaveConfigToken();
        }

        /// <summary>
        /// Draws the palette as a 32-pixel-wide image. Even rows (0, 2, ...) hold colour entries
        /// and odd rows show the quantise hints in the red channel. 256 entries fill 16 rows.
        /// </summary>
        protected override Document OnLoad(Stream input)
        {
            int ai = 0; // alpha index
            int ci = 0; // quantize index
            bool alpha_toggle = true;

            const int bitmap_col = 32; //x
            int bitmap_row = 16;

            this.colourMap = new TpfPalette(); // I know we could just use "=null", but I prefer this because it satisfies the various compilers

            /* load the info into the palette, Write and Read method must have the same bit patterns, so that one function undos the other */
            if (ver == 1) // preserve the old round trip for mini tpf's, doesnt use comments
                colourMap.Read_compressed_4_bit(input);
            else if (ver == 2) // this is the PDN.txt format, has comments, ver 2 is the numeric version
                colourMap.Read_pdn_text(input);
            else
                colourMap.Read(input);

            if (ver == 2)
            {
                /* this is the lines needed to fill 32 palette entrys per line */
                bitmap_row = 2 * (1 + (colourMap.overide_size - 1) / bitmap_col);
            }
            BitmapLayer layer = Layer.CreateBackgroundLayer(bitmap_col, bitmap_row);

            try
            {
                Surface surface = layer.Surface;
                surface.Clear(ColorBgra.White); // x act as filler/ padding

                uint[] pb = new uint[bitmap_col];

                for (int i = 0; i < bitmap_row; i++) // this will be shown along height of the bitmap (i) line 0 = layer 1
                {
                    MemoryBlock scan = surface.GetRow(i);
                    Array.Clear(pb, 0, bitmap_col);
                    int f = 0;
                    for (int j = 0; j < bitmap_col; j++)
                    {

                        // The indexes wrap to 0, so rows past the end of the palette repeat
                        // earlier entries instead of throwing.
                        if (ai >= colourMap.red.Length) ai = 0;
                        if (ci >= colourMap.red.Length) ci = 0;

                        Byte red = colourMap.red[ai];
                        Byte green = colourMap.green[ai];
                        Byte blue = colourMap.blue[ai];
                        Byte alpha = 0xFF; // needed for PDN.txt File (ver2)
                        if (ver == 2)
                        {
                            alpha = colourMap.get_full_alpha(ai);
                        }
                        else
                        {
                            // Turns the 6-bit stored alpha into 0..255. A stored 252 gives (63 +
                            // 1) * 4 - 1 = 255, and 0 gives 3; the next step sets 3 to 0 so that
                            // fully transparent stays transparent.
                            alpha = (Byte)((((colourMap.getAlpha252(ai) >> 2) + 1) * colourMap.alpMltDvd) - 1);
                        }

                        if (alpha_toggle == true)
                        {
                            if (alpha == 3 && !(ver == 2)) alpha = 0; // 4 - 1 alpha round trip error, not needed for PDN.txt

                            ColorBgra c1 = ColorBgra.FromBgra(blue, green, red, alpha);
                            scan[f + 0] = c1[0];
                            scan[f + 1] = c1[1];
                            scan[f + 2] = c1[2];
                            scan[f + 3] = c1[3];
                            ai++;
                            // illitrate along the width
                        }
                        else
                        {
                            // A hint of 0..3 becomes red 0, 85, 170 or 255, matching the values
                            // the help text lists.
                            ColorBgra c1 = ColorBgra.FromBgr(0, 0, (Byte)(colourMap.getQuant3(ci) * colourMap.qntMltDvd));
                            /* Show where the pallete ends with a Alpha pink shade */
                            if (colourMap.overide_size > 0)
                            {
                                // The slot just after the last text entry is drawn as red 0 with
                                // green and blue 255, which is the same end-of-palette key that
                                // OnSave looks for.
                                if (ci == colourMap.overide_size)
                                {
                                    c1.B = 0xFF;
                                    c1.G = c1.B;
                                };
                            }

                            scan[f + 0] = c1[0];
                            scan[f + 1] = c1[1];
                            scan[f + 2] = c1[2];
                            scan[f + 3] = c1[3];

                            ci++;
                        }
                        f += 4;

                    }

                    alpha_toggle = !alpha_toggle;
                }

                Document document = new Document(surface.Width, surface.Height);

                document.Layers.Add(layer);
                // Clearing the local hands ownership of the layer to the document, so the finally
                // block does not dispose it.
                layer = null;
                return document;
            }
            finally
            {
                if (layer != null)
                {
                    layer.Dispose();
                    layer = null;
                }
            }
        }

        protected override unsafe void OnSave(Document input, Stream output, // the type of the item (input output), the item itself (input, output)
            SaveConfigToken token, Surface scratchSurface, ProgressEventHandler callback)
        {
            int ai = 0; // alpha index
            int ci = 0; // quantize index
            bool alpha_toggle = true;
            TpfSaveConfigToken myToken = (TpfSaveConfigToken)token; //x doesnt appear to be used, but it might be a state thing

            const int bitmap_col = 32;
            int bitmap_row = 16;
            // The text format takes its size from the image height, rounded up to an even number,
            // so every colour row has a quantise row after it.
            if (ver == 2)
            {
                /* Look at the height of the input image to get needed rows */
                bitmap_row = scratchSurface.Height;
                // scratchSurface.Width is always 32, thats how we know its Human readable
                if (bitmap_row % 2 != 0) //act as acknowledage no quant3 data exists on this layer
                {
                    bitmap_row++; //even number always gets added
                }
                if (bitmap_row < 1)
                {
                    bitmap_row++; // we need atleast 1 row, width should already be 32
                }
            }
            
            if (ver == 2)
            {
                // Half the rows hold colours, 32 each, so a 6-row image gives a 96-entry palette.
                colourMap = new TpfPalette((bitmap_row/2) * bitmap_col); // only half the rows hold palette entries
            }
            else this.colourMap = new TpfPalette(); // quick workaround for spurnious colourmaps (hopefully zero)
        
            // Pixels the document does not cover come out white and transparent.
            scratchSurface.Clear(ColorBgra.FromBgra(0xFF, 0xFF, 0xFF, 0)); // white, transparant

            using (RenderArgs ra = new RenderArgs(scratchSurface))
                input.Render(ra, true);

            ai = 0;
            for (int y = 0; y < bitmap_row && y < scratchSurface.Height; y++)
            {
                ColorBgra* p = scratchSurface.GetRowAddressUnchecked(y); // y toggles between palette and quantise rows
                for (int x = 0; x < bitmap_col && x < scratchSurface.Width; x++)
                {
                    int r = p->R;
                    int gr = p->G;
                    int bl = p->B;
                    int al = p->A;
                    if (ai >= colourMap.red.Length) ai = 0;
                    if (ci >= colourMap.red.Length) ci = 0;

                    /* This allow a lazyness in capturing the palette */
                    if (alpha_toggle)
                    {
                        colourMap.red[ai] = (Byte)r;
                        colourMap.green[ai] = (Byte)gr;
                        colourMap.blue[ai] = (Byte)bl;
                        /* change alpha to roundtrip error correct */
                        if (ver == 2)
                        {
                            colourMap.setAlpha252(ai, (Byte)al);
                        }
                        else
                        {
                            // Divides alpha by 4 and shifts left by 2, which clears the low two
                            // bits, e.g. 183 becomes 180. The precedence is (al / 4) << 2.
                            colourMap.setAlpha252(ai, (Byte)(al / colourMap.alpMltDvd << 2));
                        }
                        ai++;
                    }
                    else
                    {
                        /* This allows us to hold the quantization instructions, 
                        should user ever wish to access them, also 2bit and 4bit chanel*/
                        colourMap.setQuant3(ci, (Byte)(r / colourMap.qntMltDvd));
                        // A quantise pixel with red 0 and green and blue 255 marks the end of the
                        // palette. overide_size is only ever raised, so the furthest marker wins,
                        // and a marker at index 0 counts as 1.
                        if (r == 0 && gr == bl && bl == 0xFF)
                        {        // act as key, as this will never be seen on screen (Red 0, 0xFFFF)
                            if (colourMap.overide_size < ci) // r is already set to be 000ff
                            {
                                if (ci < 1) colourMap.overide_size = 1; // advised to start on 2nd as 1st is always start
                                else colourMap.overide_size = ci;
                            }
                        }
                        ci++;
                    }

                    p++;
                }
                alpha_toggle = !alpha_toggle;
            }
            if (ver == 1)
            {
                colourMap.Write_compressed_4_bit(output); // attempt to write a minimal file
            }
             else if (ver == 2)
            {
                colourMap.Write_pdn_text(output); // attempt to write PDN.txt 
            }
            else
                colourMap.Write(output);

            if (callback != null) callback(this, new ProgressEventArgs(100.0));

        }
    }
    /// <summary>
    /// Static state shared between the file type and the save widget, which is created separately.
    /// volatile makes every read go to memory.
    /// </summary>
    public static class global_vars
    {
        public static volatile int ver_for_help = 0; // mirrors ver, selects the help text
    }
    public class TpfSaveConfigWidget
        : SaveConfigWidget
    {
        private System.ComponentModel.IContainer components = null;
        private const byte palette_byte_width = 4;
        private Byte[] new_talvenor_formated_palette = new Byte[1024];

        public TpfSaveConfigWidget()
        {
            InitializeComponent();
        }

        private System.Windows.Forms.Label label3; // shows the help text for the selected format
        private ComboBox comboBox1;

        protected override void InitFileType() 
        {
            this.fileType = new TpfFileType();
        }
       protected override void InitWidgetFromToken(SaveConfigToken token)
        {
        }

       /// <summary>
       /// One help text for each drop-down entry, in the same order: TPF, MiniTPF, text palette,
       /// misc.
       /// </summary>
       private string[] help_messages = new String[]{
"The picture used should be 32\npixels wide and 16 pixels high.\n-The odd rows 1, 3, 5, 7, 9, 11," +
    "\n13 and 15 hold palette data,\nwhile the even rows hold\nthe Quantise data (using" + 
    "\nthe pixel's red chanel)\n2bit Quantise values are:\n0: (ignore), 85: (?),\n170: (exact), 255: (Normal)" +
    "\n-6 bit Alpha Channel.\n(Basic TPF Files are 1 KB)",
        "Mini Tpf's are half size" + 
    "\n but they are less precise" + 
    "\n(512 byte)(4 bits per chanel,\n2 bit quantise, 2 bit alpha)\nThe picture used should be 32" + 
    "\npixels wide and 16 pixels high." + 
    "\nOdd rows 1, 3, 5, 7, etc. hold" + 
    "\npalette data. Even rows' red" + 
    "\nchanels hold the quantise data" + 
    "\n(Palette stores 256 colours)" + 
    "\n2bit Quantise values are:\n0: (ignore), 85: (?)," +
    "\n170: (exact), 255: (Normal)\n",
        "supports Paint Dot Net Palettes\nThe picture should be 32 Pixels" +
    "\nwide and an even number high" +
    "\nOdd rows 1, 3, 5, 7, etc. hold" + 
    "\npalette data, while even rows'" + 
    "\nred chanels are quantise data" +
    "\na quantise pixel set to: r0," +
    "\ng255,b255 ends a palette early" + 
    "\nPalette can be any size from 1" + 
    "\nentry to the max value of a" + 
    "\nsigned int32 (not advised)" +
    "\nFull 8 bit Alpha is preserved" +
    "\n2bit Quantise values are:" +
    "\n0: (ignore), 85: (?),\n170: (exact), 255: (Normal)\n",
        "other info\nnot yet added\n\n\n\n\n\n\n"
        };

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                    components = null;
                }
            }
            base.Dispose(disposing);
        }


        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(TpfSaveConfigWidget));
            this.label3 = new System.Windows.Forms.Label();
            this.comboBox1 = new System.Windows.Forms.ComboBox();
            this.SuspendLayout();
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(0, 24);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(137, 156);
            this.label3.TabIndex = 2;
            this.label3.Text = resources.GetString("label3.Text");
            // 
            // comboBox1
            // 
            this.comboBox1.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBox1.FormattingEnabled = true;
            this.comboBox1.Items.AddRange(new object[] {
            "About TPF Format",
            "About MiniTPF Format",
            "About PDN.txt Format",
            "Help:Misc"});
            this.comboBox1.Location = new System.Drawing.Point(3, 0);
            this.comboBox1.Name = "comboBox1";
            this.comboBox1.Size = new System.Drawing.Size(140, 21);
            this.comboBox1.TabIndex = 6;
            this.comboBox1.SelectedIndexChanged += new System.EventHandler(this.comboBox1_SelectedIndexChanged);
            // 
            // TpfSaveConfigWidget
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.AutoScroll = true;
            this.Controls.Add(this.comboBox1);
            this.Controls.Add(this.label3);
            this.Name = "TpfSaveConfigWidget";
            this.Size = new System.Drawing.Size(156, 276);
            this.Load += new System.EventHandler(this.PcxSaveConfigWidget_Load);
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        private void PcxSaveConfigWidget_Load(object sender, EventArgs e)
        {
            // Falls back to the first help entry if the stored format index has no matching
            // drop-down entry.
            if (global_vars.ver_for_help < this.comboBox1.Items.Count) this.comboBox1.SelectedIndex = global_vars.ver_for_help;
            else comboBox1.SelectedIndex = 0;
        }
        private void show_help(int num)
        {
            if (num < help_messages.Length)
                label3.Text = help_messages[num];
        }

        private void comboBox1_SelectedIndexChanged(object sender, EventArgs e)
        {
            if(comboBox1.SelectedIndex < help_messages.Length)
            {
                show_help(comboBox1.SelectedIndex);
            }
        }
    }
}
