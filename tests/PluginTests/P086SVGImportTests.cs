using System;
using System.IO;
using System.Linq;
using PaintDotNet;
using PdnHost;
using Xunit;

namespace PluginTests
{
    public class P086SVGImportTests
    {
        // The part runs "inkscape" from PATH: the stand-in in stubs/inkscape, which hands on to rsvg-convert.
        private static void UseInkscapeStandIn()
        {
            string dir = Path.GetFullPath(Path.Combine(PluginLoader.DefaultDirectory, "..", "stubs", "inkscape"));
            string[] path = Environment.GetEnvironmentVariable("PATH").Split(':');
            if (!path.Contains(dir)) Environment.SetEnvironmentVariable("PATH", dir + ":" + string.Join(":", path));
            // Without a renderer the part shows a message box, which would wait for ever.
            Assert.Contains(path, d => File.Exists(Path.Combine(d, "rsvg-convert")));
        }

        [Fact]
        public void TheSvgIsRenderedIntoTheDocumentAtItsSize()
        {
            UseInkscapeStandIn();
            string file = Path.GetTempFileName() + ".svg";
            File.WriteAllText(file, "<svg xmlns='http://www.w3.org/2000/svg' width='20' height='10'><rect width='10' height='10' fill='#ff0000'/>"
                + "<rect x='10' width='10' height='10' fill='#0000ff' fill-opacity='0.5'/></svg>");
            Surface s = EffectHost.Open(TestHost.Loader.FindFileType(file, false), file);
            File.Delete(file);
            Assert.Equal(new[] { 20, 10 }, new[] { s.Width, s.Height });
            Assert.Equal(ColorBgra.FromBgra(0, 0, 255, 255), s[9, 9]);
            Assert.Equal(ColorBgra.FromBgra(255, 0, 0, 128), s[10, 0]);
        }

        // The part can't write SVG, so the host offers no type that saves .svg and the user's file is left alone.
        [Fact]
        public void SvgIsNotOfferedForSaving()
        {
            Assert.Throws<ArgumentException>(() => TestHost.Loader.FindFileType("picture.svg", true));
        }
    }
}
