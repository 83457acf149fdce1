// Stand-in for the host program: its start. Loads the parts beside it and runs their effects and file types.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using PaintDotNet;
using PaintDotNet.Effects;

namespace PdnHost
{
    public static class Program
    {
        private const string Usage =
@"usage:
  PdnHost.exe list
  PdnHost.exe run ""<effect name>"" in.png out.png [Name=Value ...] [--select x,y,w,h] [--primary #RRGGBB] [--secondary #RRGGBB] [--clipboard img.png]
  PdnHost.exe dialog ""<effect name>"" in.png out.png [--select ...] [--primary ...] [--secondary ...]
  PdnHost.exe open in.<ext> out.png
  PdnHost.exe save in.png out.<ext> [Name=Value ...]";

        [STAThread]
        public static int Main(string[] args)
        {
            try
            {
                if (args.Length == 0) { Console.Error.WriteLine(Usage); return 2; }
                PluginLoader loader = new PluginLoader();
                switch (args[0])
                {
                    case "list": return List(loader);
                    case "run": return RunEffect(loader, args, false);
                    case "dialog": return RunEffect(loader, args, true);
                    case "open":
                        EffectHost.SavePng(MainWindow.Run(() => EffectHost.Open(loader.FindFileType(args[1], false), args[1])), args[2]);
                        return 0;
                    case "save":
                        EffectHost.Save(loader.FindFileType(args[2], true), EffectHost.LoadImage(args[1]), args[2], args.Skip(3).ToArray());
                        return 0;
                    default: Console.Error.WriteLine(Usage); return 2;
                }
            }
            catch (Exception e)
            {
                Console.Error.WriteLine("error: " + e);
                return 1;
            }
        }

        private static int List(PluginLoader loader)
        {
            foreach (Effect e in loader.Effects)
            {
                string menu = e.Category == EffectCategory.Adjustment ? "Adjustments" : "Effects" + (e.SubMenuName != null ? " > " + e.SubMenuName : "");
                Console.WriteLine($"effect    {e.Name}\t[{menu}]\t{e.GetType().Assembly.GetName().Name}: {e.GetType().FullName}");
            }
            foreach (FileType f in loader.FileTypes)
            {
                string can = (f.SupportsLoading ? "load" : "") + (f.SupportsLoading && f.SupportsSaving ? "+" : "") + (f.SupportsSaving ? "save" : "");
                Console.WriteLine($"filetype  {f.Name}\t[{string.Join(" ", f.Extensions)}] {can}\t{f.GetType().Assembly.GetName().Name}: {f.GetType().FullName}");
            }
            foreach (string err in loader.Errors) Console.WriteLine("not loaded: " + err);
            return 0;
        }

        private static int RunEffect(PluginLoader loader, string[] args, bool showDialog)
        {
            Effect effect = loader.CreateEffect(args[1]);
            Surface source = EffectHost.LoadImage(args[2]);
            string outPath = args[3];
            Rectangle? selection = null;
            ColorBgra primary = ColorBgra.Black, secondary = ColorBgra.White;
            List<string> assignments = new List<string>();
            for (int i = 4; i < args.Length; i++)
            {
                switch (args[i])
                {
                    case "--select":
                        int[] r = args[++i].Split(',').Select(int.Parse).ToArray();
                        selection = new Rectangle(r[0], r[1], r[2], r[3]);
                        break;
                    case "--primary": primary = ColorBgra.FromColor(EffectHost.ParseColor(args[++i])); break;
                    case "--secondary": secondary = ColorBgra.FromColor(EffectHost.ParseColor(args[++i])); break;
                    case "--clipboard": EffectHost.CopyToClipboard(EffectHost.LoadImage(args[++i])); break;
                    default: assignments.Add(args[i]); break;
                }
            }
            EffectHost.SetEnvironment(effect, source, selection, primary, secondary);
            if (showDialog) Application.EnableVisualStyles();

            // Where there is a display, the host's main window stays open while the dialog shows and the effect
            // renders, as the host's does: parts find it through Application.OpenForms.
            Surface dst = source.Clone();
            int result = MainWindow.Run(() =>
            {
                EffectConfigToken token;
                if (showDialog)
                {
                    token = EffectHost.ShowDialog(effect, source, dst, dialog => dialog.ShowDialog() == DialogResult.OK);
                    if (token == null) { Console.Error.WriteLine("cancelled"); return 3; }
                }
                else token = EffectHost.CreateDefaultToken(effect);

                if (token == null && assignments.Count > 0) throw new ArgumentException("can't set " + assignments[0] + ": the effect has no settings");
                EffectHost.SetValues(token, assignments);
                // The OK token (or the given settings) renders last.
                EffectHost.Render(effect, token, source, dst);
                return 0;
            });
            if (result != 0) return result;
            EffectHost.SavePng(dst, outPath);
            Console.WriteLine("wrote " + outPath);
            return 0;
        }
    }
}
