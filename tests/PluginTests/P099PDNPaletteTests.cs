/*
 * Exercises the PDNPalette part's palette handler: saving palettes as text files of ARGB hex
 * lines, listing them and loading them back. WithHandler gives each test its own temporary folder
 * holding a copy of the part and an empty palette folder. It creates a Handler inside a new
 * application domain, opens it on those paths and runs the test body. In finally it unloads the
 * domain and then deletes the folder tree. Handler reaches the part only through reflection, so
 * values cross the domain as colours, ARGB integers and strings. Lines reads a saved file back and
 * drops lines that begin with a semicolon.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using PdnHost;
using Xunit;

namespace PluginTests
{
    public class P099PDNPaletteTests
    {
        private const string Current = "PDN Current Image";

        // The part loaded by the host's loader from a copy in a temporary folder, in an application domain
        // of its own (this one holds it from bin/ already), so the settings file it keeps beside itself
        // (PDNPalette.xml, naming the palette folder) is written there; the palette folder is new too.
        private static void WithHandler(Action<Handler, string> body)
        {
            // A GUID-named root keeps separate runs from sharing folders, and because the part and
            // palette folders sit under it, one recursive delete removes both.
            string temp = Path.Combine(Path.GetTempPath(), "p099-" + Guid.NewGuid().ToString("N")), part = Path.Combine(temp, "part"), folder = Path.Combine(temp, "palettes");
            Directory.CreateDirectory(part);
            Directory.CreateDirectory(folder);
            File.Copy(Path.Combine(PluginLoader.DefaultDirectory, "099_PDNPalette.dll"), Path.Combine(part, "099_PDNPalette.dll"));
            // ApplicationBase is set to the plugin directory, so assemblies the new domain needs
            // are probed from there.
            AppDomain domain = AppDomain.CreateDomain("p099", null, new AppDomainSetup { ApplicationBase = PluginLoader.DefaultDirectory });
            try
            {
                // Loads this test assembly into the new domain by its file path and returns a
                // proxy, because Handler derives from MarshalByRefObject; every call on h then
                // runs in that domain.
                Handler h = (Handler)domain.CreateInstanceFromAndUnwrap(new Uri(typeof(Handler).Assembly.CodeBase).LocalPath, typeof(Handler).FullName);
                h.Open(part, folder);
                body(h, folder);
            }
            finally
            {
                // The domain is unloaded before the delete, so the copied part is no longer in use
                // by that domain when its folder is removed.
                AppDomain.Unload(domain);
                Directory.Delete(temp, true);
            }
        }

        /// <summary>The part's PaletteHandler in the other domain; palettes cross as colours.</summary>
        public class Handler : MarshalByRefObject
        {
            /// <summary>
            /// The part's PaletteHandler, held as object because its type is known only by
            /// reflection; it is null until Open runs.
            /// </summary>
            private object h;

            public void Open(string part, string folder)
            {
                // The loader over the part folder has to yield exactly one assembly, because
                // Single throws otherwise; the handler is made with its parameterless constructor.
                h = Activator.CreateInstance(new PluginLoader(part).Assemblies.Single().GetType("PDNPalette.PaletteHandler"));
                // Setting the folder before any save or load makes files go to the test's empty
                // palette folder.
                h.GetType().GetProperty("PaletteFolder").SetValue(h, folder);
            }

            public void Save(string name, params Color[] colors) => Call("SavePalette", Palette(colors), name);
            /// <summary>
            /// The loaded ColorPalette is flattened to ARGB integers, which return across the
            /// domain by value.
            /// </summary>
            public int[] Load(string name) => ((ColorPalette)Call("LoadPalette", name)).Entries.Select(c => c.ToArgb()).ToArray();
            public string[] Files() => (string[])Call("PaletteFiles");

            /// <summary>
            /// The overload is found from the arguments' runtime types, so no argument may be null.
            /// </summary>
            private object Call(string name, params object[] args) =>
                h.GetType().GetMethod(name, args.Select(a => a.GetType()).ToArray()).Invoke(h, args);
        }

        // A 256-entry palette: the given colours, then the first one repeated.
        private static ColorPalette Palette(params Color[] colors)
        {
            ColorPalette p = new Bitmap(1, 1, PixelFormat.Format8bppIndexed).Palette;
            // Entries past the given colours copy colors[0], so at least one colour has to be
            // passed.
            for (int i = 0; i < p.Entries.Length; i++) p.Entries[i] = colors[i < colors.Length ? i : 0];
            return p;
        }

        private static string[] Lines(string folder, string name) =>
            File.ReadAllLines(Path.Combine(folder, name + ".txt")).Where(l => !l.StartsWith(";")).ToArray();

        [Fact]
        public void SaveSortsByHueDropsDuplicatesAndLoadReadsItBack()
        {
            WithHandler((h, folder) =>
            {
                // Red appears twice, and a transparent green sits beside opaque Lime. The file
                // should read red, transparent green, lime, blue: sorted by hue, one red dropped,
                // and both greens kept because their alpha differs.
                h.Save("Mine", Color.Blue, Color.Red, Color.FromArgb(0, 0, 255, 0), Color.Lime, Color.Red);
                Assert.Equal(new[] { "FFFF0000", "0000FF00", "FF00FF00", "FF0000FF" }, Lines(folder, "Mine"));
                Assert.Equal(new[] { "Mine" }, h.Files());
                // Entries come back in file order, so p[1] is the transparent green and p[3] is
                // blue; entries after the file's four are black.
                int[] p = h.Load("Mine");
                Assert.Equal(Color.FromArgb(0, 0, 255, 0).ToArgb(), p[1]);
                Assert.Equal(Color.Blue.ToArgb(), p[3]);
                Assert.Equal(Color.Black.ToArgb(), p[4]);
            });
        }

        [Fact]
        public void OpaqueColourAndTransparentNextBrightnessAreBothKept()
        {
            // Grey 128 has value 50, grey 130 value 51: with a key step of 255 their keys met.
            WithHandler((h, folder) =>
            {
                h.Save("Greys", Color.FromArgb(255, 128, 128, 128), Color.FromArgb(0, 130, 130, 130));
                Assert.Equal(new[] { "FF808080", "00828282" }, Lines(folder, "Greys"));
            });
        }

        [Fact]
        public void LoadSkipsCommentsAndBadLinesAndStopsAt96()
        {
            WithHandler((h, folder) =>
            {
                // The comment line, "zz" and the nine-digit line are skipped and lowercase hex is
                // read. The 100 repeated lines are cut so there are 96 entries in all, which
                // leaves p[96] black.
                File.WriteAllLines(Path.Combine(folder, "Hand.txt"), new[] { "; note", "zz", "123456789", "ff102030", "80FFFFFF" }.Concat(Enumerable.Repeat("FF0000FF", 100)));
                int[] p = h.Load("Hand");
                Assert.Equal(unchecked((int)0xFF102030), p[0]);
                Assert.Equal(unchecked((int)0x80FFFFFF), p[1]);
                Assert.Equal(unchecked((int)0xFF0000FF), p[95]);
                Assert.Equal(Color.Black.ToArgb(), p[96]);
            });
        }

        [Fact]
        public void LoadSkipsEmptyLines()
        {
            WithHandler((h, folder) =>
            {
                File.WriteAllLines(Path.Combine(folder, "Blank.txt"), new[] { "FF102030", "", "FF0000FF" });
                // The blank line adds no entry, so the second entry is the file's third line.
                Assert.Equal(new[] { unchecked((int)0xFF102030), unchecked((int)0xFF0000FF) }, h.Load("Blank").Take(2).ToArray());
            });
        }

        [Fact]
        public void CurrentImagePaletteIsOverwrittenWithoutAsking()
        {
            WithHandler((h, folder) =>
            {
                h.Save(Current, Color.Red);
                h.Save(Current, Color.Blue);
                Assert.Equal(new[] { "FF0000FF" }, Lines(folder, Current));
            });
        }
    }
}
