/*
 * Saves layered documents with the ImZIP file type and reads them back, checking the archive
 * entries and the reloaded layers. Save applies Name=Value settings to a default save token and
 * writes the document to memory, and Entries lists the entry names in archive order. Zip and Png
 * build hand-made archives of blank images, which test the loader on inputs the saver never
 * writes.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;
using PaintDotNet;
using PdnHost;
using Xunit;

namespace PluginTests
{
    public class P084PropertyBasedFileTypesTests
    {
        private static FileType ImZip => TestHost.Loader.FileTypes.First(f => f.Name == "ImZIP");

        private static byte[] Save(Document doc, params string[] assignments)
        {
            SaveConfigToken token = ImZip.CreateDefaultSaveConfigToken();
            foreach (string a in assignments) EffectHost.SetValue(token, a.Split('=')[0], a.Split('=')[1]);
            using (MemoryStream ms = new MemoryStream())
            using (Surface scratch = new Surface(doc.Width, doc.Height))
            {
                // The scratch surface matches the document's size, and the progress callback does
                // nothing.
                ImZip.Save(doc, ms, token, scratch, (s, e) => { }, false);
                return ms.ToArray();
            }
        }

        private static string[] Entries(byte[] zip)
        {
            using (ZipArchive a = new ZipArchive(new MemoryStream(zip))) return a.Entries.Select(e => e.FullName).ToArray();
        }

        private static byte[] Zip(params (string name, byte[] data)[] entries)
        {
            using (MemoryStream ms = new MemoryStream())
            {
                // The archive is left open on ms and disposed before ToArray. Disposing writes the
                // archive's trailing directory, so reading earlier would give a truncated zip.
                using (ZipArchive a = new ZipArchive(ms, ZipArchiveMode.Create, true))
                    foreach (var (name, data) in entries)
                        using (Stream s = a.CreateEntry(name).Open()) s.Write(data, 0, data.Length);
                return ms.ToArray();
            }
        }

        private static byte[] Png(int w, int h)
        {
            using (Bitmap b = new Bitmap(w, h))
            using (MemoryStream ms = new MemoryStream()) { b.Save(ms, ImageFormat.Png); return ms.ToArray(); }
        }

        [Theory]
        [InlineData("Png")]
        [InlineData("Bmp")]  // 32-bit BMP entries keep their alpha when read back
        public void TwoLayersKeepNamesVisibilityBlendOpacityAndPixels(string imageType)
        {
            Document doc = new Document(4, 3);
            BitmapLayer back = new BitmapLayer(TestHost.Gradient(4, 3)) { Name = "Back" };
            BitmapLayer top = new BitmapLayer(TestHost.Image(4, 3, (x, y) => ColorBgra.FromBgra(255, (byte)(60 * x), 0, (byte)(255 - 40 * y)))) { Name = "Top, 50%", Visible = false, Opacity = 128 };
            top.SetBlendOp(new UserBlendOps.MultiplyBlendOp());
            doc.Layers.Add(back);
            doc.Layers.Add(top);
            byte[] zip = Save(doc, "ImageType=" + imageType);
            string ext = imageType == "Png" ? ".png" : ".bmp";
            // Each entry name encodes the layer index, row and column, then the name, visibility,
            // blend mode and opacity. A comma in the layer name becomes %002C and a percent sign
            // becomes %0025, so the name can't break the comma-separated fields.
            Assert.Equal(new[] { "Thumbnail.png", "PaintDotNet.txt", "L1,R1,C1,Back,visible,normal,255" + ext, "L2,R1,C1,Top%002C 50%0025,hidden,multiply,128" + ext }, Entries(zip));

            Document loaded = ImZip.Load(new MemoryStream(zip));
            Assert.Equal(2, loaded.Layers.Count);
            BitmapLayer l0 = (BitmapLayer)loaded.Layers[0], l1 = (BitmapLayer)loaded.Layers[1];
            Assert.Equal(new object[] { "Back", true, (byte)255, "NormalBlendOp" }, new object[] { l0.Name, l0.Visible, l0.Opacity, l0.BlendOp.GetType().Name });
            Assert.Equal(new object[] { "Top, 50%", false, (byte)128, "MultiplyBlendOp" }, new object[] { l1.Name, l1.Visible, l1.Opacity, l1.BlendOp.GetType().Name });
            // Pixels must come back exactly, including the top layer's alpha of 255, 215 and 175
            // down its rows.
            for (int y = 0; y < 3; y++)
                for (int x = 0; x < 4; x++)
                {
                    Assert.Equal(back.Surface[x, y], l0.Surface[x, y]);
                    Assert.Equal(top.Surface[x, y], l1.Surface[x, y]);
                }
        }

        [Theory]
        [InlineData("Rectangle", 4, 3)]  // 16x8 tiles
        [InlineData("Square", 2, 3)]     // the tile height follows the width: 16x16
        public void TilingCutsEachLayerIntoNumberedTiles(string tiling, int rows, int columns)
        {
            Document doc = new Document(40, 30);
            doc.Layers.Add(new BitmapLayer(TestHost.Gradient(40, 30)) { Name = "Background" });
            string[] names = Entries(Save(doc, "TilingChoice=" + tiling, "TileWidth=16", "TileHeight=8", "AddThumbnail=false"));
            // Rectangle: ceil(30/8) = 4 rows by ceil(40/16) = 3 columns gives 12 tiles. Square:
            // ceil(30/16) = 2 rows by 3 columns gives 6 tiles. The extra entry is the first one,
            // PaintDotNet.txt, since the thumbnail is turned off.
            Assert.Equal(1 + rows * columns, names.Length);
            // Only the first tile of a layer carries the layer's name and attributes; later tiles
            // carry just L, R and C.
            Assert.Equal("L1,R1,C1,Background,visible,normal,255.png", names[1]);
            Assert.Equal("L1,R" + rows + ",C" + columns + ".png", names.Last());
        }

        [Fact]
        public void ArchiveWithoutSignatureLoadsSameSizedImagesAsLayers()
        {
            // Without PaintDotNet.txt, each image becomes a layer named after its entry. The 3 x 3
            // c.png doesn't match the 2 x 2 size and is dropped, as is the text entry.
            Document doc = ImZip.Load(new MemoryStream(Zip(("a.png", Png(2, 2)), ("b.png", Png(2, 2)), ("c.png", Png(3, 3)), ("readme.txt", Encoding.ASCII.GetBytes("hi")))));
            Assert.Equal(new[] { "a.png", "b.png" }, doc.Layers.Select(l => l.Name));
            Assert.Equal(new Size(2, 2), doc.Size);
        }

        [Fact]
        public void BadSignatureOrMissingTileRefusesToLoad()
        {
            byte[] pdn3 = Encoding.ASCII.GetBytes("PDN3");
            Assert.Contains("Unsupported", Assert.ThrowsAny<Exception>(() => ImZip.Load(new MemoryStream(Zip(("PaintDotNet.txt", Encoding.ASCII.GetBytes("PDN2")))))).Message);
            // Tiles R1C1, R1C2 and R2C1 imply a 2 x 2 grid, so the absent R2C2 makes the load
            // fail.
            Assert.Contains("Missing tiles", Assert.ThrowsAny<Exception>(() => ImZip.Load(new MemoryStream(Zip(("PaintDotNet.txt", pdn3),
                ("L1,R1,C1,a,visible,normal,255.png", Png(2, 2)), ("L1,R1,C2.png", Png(2, 2)), ("L1,R2,C1.png", Png(2, 2)))))).Message);
        }
    }
}
