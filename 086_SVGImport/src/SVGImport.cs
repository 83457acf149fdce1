/*
 * Imports SVG files into Paint.NET by writing the input to a temp .svg file, running the external
 * "inkscape" command to export it as a temp .png, and loading that PNG as a Document. Any failure
 * while loading shows a message and returns a blank 500x500 document. Saving shows an error and
 * writes a 10x10 blank BMP. The factory exposes this single file type.
 */
using System.IO;
using System.Windows.Forms;

using PaintDotNet;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Drawing2D;
using System.Drawing.Printing;

// Import SVG using Inkscape as a backend. Saving as SVG is not supported.

namespace SVGImport
{
    public class MyFileType : FileType
    {
        public MyFileType()
            : base("Scalable Vector Graphics",
                   FileTypeFlags.SupportsLoading,
                   new string[] { ".svg" })
        {
        }

        protected override Document OnLoad(Stream input)
        {

             try {
                // Both temp paths use fixed names in the temp folder, so each load overwrites the
                // files from the previous one.
                string tempFilePath1 = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "convpng258.svg");
                string tempFilePath2 = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "convpng258.png");

                // make SVG into a temp file on hard drive
                byte[] buffer = new byte[input.Length];
                // The buffer is sized from input.Length, so the stream must support Length.
                input.Read(buffer, 0, buffer.Length);
                
                System.IO.FileStream outFile = new System.IO.FileStream(tempFilePath1, System.IO.FileMode.Create);
                outFile.Write(buffer, 0, buffer.Length);
                outFile.Close();

                //run inkscape to convert to a PNG temp file
                string cmd = "-f \"" + tempFilePath1 + "\" -e \"" + tempFilePath2 + "\"";
                // "-f" names the SVG to read and "-e" names the PNG to export.
                Process process = Process.Start(new ProcessStartInfo("inkscape", cmd));
                // This blocks until inkscape exits, so the PNG is complete before it is opened
                // below.
                process.WaitForExit();

                //load png into Paint.Net and delete temp file
                Stream png = new System.IO.FileStream(tempFilePath2, System.IO.FileMode.Open);
                System.Drawing.Image im = System.Drawing.Image.FromStream(png);
                Document doc = Document.FromImage(im);
                // The stream closes only after Document.FromImage, because an Image from
                // FromStream reads from its open stream.
                png.Close();
                System.IO.File.Delete(tempFilePath2);
                System.IO.File.Delete(tempFilePath1);

                 return doc;
                
            } catch {
                // A missing inkscape, a missing PNG or an unreadable image all end here.
                MessageBox.Show("Problem Importing File");
                Bitmap blank = new Bitmap(500, 500);
                return PaintDotNet.Document.FromImage(blank);
            }

        }
        protected override void OnSave(Document input, Stream output, SaveConfigToken token,Surface scratchSurface, ProgressEventHandler callback)
        {

            // Saving is not supported.
            
            MessageBox.Show("Saving not supported", "", MessageBoxButtons.OK, MessageBoxIcon.Error);
            // This runs for every save, whatever the document holds.
            Bitmap blank = new Bitmap(10, 10);
            blank.Save(output, ImageFormat.Bmp);
        }

    }

    public class MyFileTypeFactory
        : IFileTypeFactory
    {
        public FileType[] GetFileTypeInstances()
        {
            return new FileType[] { new MyFileType() };
        }
    }
}
