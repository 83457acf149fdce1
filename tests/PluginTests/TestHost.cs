using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using PaintDotNet;
using PaintDotNet.Effects;
using PdnHost;
using Xunit;

// GDI+ under Mono (libgdiplus, fontconfig) is not safe to drive from several threads at once.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace PluginTests
{
    /// <summary>Runs parts the way the host joins them: loaded from bin/ by the host's loader.</summary>
    public static class TestHost
    {
        private static readonly Lazy<PluginLoader> loader = new Lazy<PluginLoader>(() => new PluginLoader());
        public static PluginLoader Loader => loader.Value;

        /// <summary>A surface whose pixels are given by f(x, y).</summary>
        public static Surface Image(int width, int height, Func<int, int, ColorBgra> f)
        {
            Surface s = new Surface(width, height);
            for (int y = 0; y < height; y++)
                for (int x = 0; x < width; x++) s[x, y] = f(x, y);
            return s;
        }

        /// <summary>A gradient test image: R = 20x, G = 30y, B = 7(x+y), opaque.</summary>
        public static Surface Gradient(int width = 8, int height = 8) =>
            Image(width, height, (x, y) => ColorBgra.FromBgra((byte)(7 * (x + y)), (byte)(30 * y), (byte)(20 * x), 255));

        /// <summary>Runs the effect named as the menu shows it, with its default token and the given values.</summary>
        public static Surface Run(string effectName, Surface source, params string[] assignments) =>
            Run(effectName, source, null, ColorBgra.Black, ColorBgra.White, assignments);

        public static Surface Run(string effectName, Surface source, Rectangle? selection, ColorBgra primary, ColorBgra secondary, params string[] assignments)
        {
            Effect effect = Loader.CreateEffect(effectName);
            EffectHost.SetEnvironment(effect, source, selection, primary, secondary);
            EffectConfigToken token = EffectHost.CreateDefaultToken(effect);
            EffectHost.SetValues(token, assignments);
            return EffectHost.Render(effect, token, source);
        }

        /// <summary>Runs the effect's own dialog as the host's `dialog` does, `drive` standing in for the user (true for OK),
        /// then renders the OK token last into the picture the live preview kept.</summary>
        public static Surface Dialog(string effectName, Surface source, Func<EffectConfigDialog, bool> drive)
        {
            Effect effect = Loader.CreateEffect(effectName);
            EffectHost.SetEnvironment(effect, source, null, ColorBgra.Black, ColorBgra.White);
            Surface dst = source.Clone();
            return EffectHost.Render(effect, EffectHost.ShowDialog(effect, source, dst, drive), source, dst);
        }

        /// <summary>Runs the job while a helper thread answers the save dialog it opens ("Save As") with the path.</summary>
        public static T AnswerSaveDialog<T>(string path, Func<T> job)
        {
            Thread answer = new Thread(() =>
            {
                for (int i = 0; i < 250; i++, Thread.Sleep(20))
                {
                    Form dialog = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.Visible && f.Text == "Save As");
                    if (dialog == null) continue;
                    dialog.Invoke((Action)(() =>
                    {
                        Find(dialog, c => c is ComboBox box && box.DropDownStyle == ComboBoxStyle.DropDown).Text = path; // the file name box
                        ((Button)dialog.AcceptButton).PerformClick();
                    }));
                    return;
                }
            });
            answer.Start();
            T result = job();
            answer.Join();
            return result;
        }

        private static Control Find(Control c, Func<Control, bool> match) =>
            match(c) ? c : c.Controls.Cast<Control>().Select(k => Find(k, match)).FirstOrDefault(k => k != null);

        /// <summary>The effect's help: its embedded resource run through the effect's own DecompressString.</summary>
        public static string HelpRtf(Effect effect, string resourceName)
        {
            string text;
            using (StreamReader r = new StreamReader(effect.GetType().Assembly.GetManifestResourceStream(resourceName))) text = r.ReadToEnd();
            return (string)effect.GetType().GetMethod("DecompressString").Invoke(null, new object[] { text });
        }
    }
}
