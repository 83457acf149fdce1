/*
 * Two Paint.NET effects remove image content by seam carving without changing the canvas size: one
 * cuts vertical seams and the other horizontal seams. All carving happens in OnSetRenderInfo on a
 * private working surface. Each requested cut seeds a greedy path from every opaque edge pixel,
 * removes the path with the lowest summed colour distance by shifting pixels over it, and fills
 * the freed edge with transparency. Render then copies that surface into each tile and reports
 * when the last pass found no seam. A help dialog decodes compressed RTF embedded in the assembly.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.Drawing;
using PaintDotNet;
using PaintDotNet.Effects;
using PaintDotNet.IndirectUI;
using PaintDotNet.PropertySystem;
using PaintDotNet.Rendering;

using System.Reflection;
using System.IO;
using System.IO.Compression;
using System.Runtime.InteropServices;
using System.Text;

namespace SeamCarvingEffect
{
  /// <summary>
  /// Removes top-to-bottom seams: a path holds one x per row, and a cut shifts each row left from
  /// that x.
  /// </summary>
  [PluginSupportInfo(typeof(PluginSupportInfo), DisplayName = "Seam Carving - Vertical")]
  public class SeamCarvingEffectPlugin
    : PropertyBasedEffect
  {
    /// <summary>
    /// Both imports serve LoadLocalizedString, which reads text from a system module that is
    /// already loaded.
    /// </summary>
    [DllImport("kernel32.dll", CharSet = CharSet.Auto)]
    static extern IntPtr GetModuleHandle(string lpModuleName);

    [DllImport("user32.dll", CharSet = CharSet.Auto)]
    static extern int LoadString(IntPtr hInstance, uint uID, StringBuilder lpBuffer, int nBufferMax);

    public static string StaticName
    {
      get { return "Seam Carving - Vertical"; }
    }

    /// <summary>
    /// Builds a new Bitmap from an embedded resource on every access, found through this class's
    /// namespace.
    /// </summary>
    public static Image StaticIcon
    {
      get { return new Bitmap(typeof(SeamCarvingEffectPlugin), "SeamCarving.png"); }
    }

    public static string SubmenuName
    {
      get { return SubmenuNames.Photo; }
    }

    /// <summary>
    /// SingleThreaded asks the host to call Render from one thread. Render reads the fields wrk,
    /// Something2Do, SuccessfulCuts and Amount1, which OnSetRenderInfo sets.
    /// </summary>
    public SeamCarvingEffectPlugin()
      : base(StaticName, StaticIcon, SubmenuName, 
      EffectFlags.Configurable | PaintDotNet.Effects.EffectFlags.SingleThreaded)
    {
    }

    public enum PropertyNames
    {
      Amount1
    }

    // Our plugin

    int Amount1 = 1;
    RichTextBox rtb_HelpBox;
    /// <summary>
    /// Kept as a field so rtb_LinkClicked can move focus back to the help dialog's OK button.
    /// </summary>
    Button btn_HelpBoxOKButton;
    /// <summary>
    /// Carved copy of the source image: allocated on the first OnSetRenderInfo and reused after
    /// that.
    /// </summary>
    Surface wrk;
    /// <summary>
    /// Whether the last carving pass found a seam. It is false after a run whose final pass found
    /// none, and that is what makes Render show its message.
    /// </summary>
    bool Something2Do;
    /// <summary>
    /// Number of seams actually removed in the current run, at most Amount1.
    /// </summary>
    int SuccessfulCuts;

    protected override PropertyCollection OnCreatePropertyCollection()
    {
      List<Property> props = new List<Property>();

      // Amount to cut, default 1 and range 0 to 200. Each unit is one seam, which is one pixel of
      // content width.
      props.Add(new Int32Property(SeamCarvingEffectPlugin.PropertyNames.Amount1, 1, 0, 200));

      return new PropertyCollection(props);
    }

    protected override ControlInfo OnCreateConfigUI(PropertyCollection props)
    {
      ControlInfo configUI = CreateDefaultConfigUI(props);

      configUI.SetPropertyControlValue(PropertyNames.Amount1, ControlInfoPropertyNames.DisplayName, "Amount to cut"); // Change name
      // Check for selection trip
      RectangleF[] dataSets = EnvironmentParameters.GetSelection(EnvironmentParameters.SourceSurface.Bounds).GetRegionScans();
      // The selection counts as the whole image only when it scans as a single rectangle matching
      // the surface bounds. Anything else adds a warning under the slider but does not stop the
      // effect.
      if (dataSets.Count() > 1)
        configUI.SetPropertyControlValue(PropertyNames.Amount1, ControlInfoPropertyNames.Description, "Note: This effect is not designed to work with selections.\nPress Ctrl-D to deselect before running this effect.");
      else
        if ((dataSets[0].X != 0) || (dataSets[0].Y != 0) || (dataSets[0].Width != EnvironmentParameters.SourceSurface.Width) || (dataSets[0].Height != EnvironmentParameters.SourceSurface.Height))
          configUI.SetPropertyControlValue(PropertyNames.Amount1, ControlInfoPropertyNames.Description, "Note: This effect is not designed to work with selections.\nPress Ctrl-D to deselect before running this effect.");

      return configUI;
    }

    protected override void OnSetRenderInfo(PropertyBasedEffectConfigToken newToken, RenderArgs dstArgs, RenderArgs srcArgs)
    {
      Amount1 = ((Int32Property)newToken.GetProperty(SeamCarvingEffectPlugin.PropertyNames.Amount1)).Value;

      // wrk is refilled from the source on every settings change, so each run carves the original
      // image rather than adding to earlier cuts.
      if (wrk == null) wrk = new Surface(srcArgs.Size);
      wrk.CopySurface(srcArgs.Surface);
      // Both values restart each run so Render reports only this run's outcome.
      SuccessfulCuts = 0;
      Something2Do = false;

      if (Amount1 > 0)
      {
        // Each pass removes at most one seam, and the next pass searches the already narrowed wrk.
        for (int j = 0; j < Amount1; j++)
        {
          // Int32.MaxValue also marks a rejected path, so BestFit keeps this value only if no
          // start column yields a valid path.
          int BestFit = Int32.MaxValue;
          List<int> BestProj = new List<int>();

          for (int i = 0; i < wrk.Width; i++)
          {
            // Check cancel request, and return if so.
            if (IsCancelRequested)
              return;

            List<int> TestProj = new List<int>();
            int testfit = 0;
            // color3 is the colour the walk compares against. FindNearestColor replaces it with
            // the pixel chosen in each row, so the path follows gradual colour changes rather than
            // the start colour.
            ColorBgra color3 = wrk[i, 0];
            // width is the path's current x. TestProj gets one x per row, starting with row 0, so
            // a finished path has wrk.Height entries.
            int width = i;
            TestProj.Add(width);

            // Paths start only on fully opaque pixels, so the transparent columns left by earlier
            // cuts are never carved again.
            if (color3.A == 255)
            {
              for (int h = 1; h < wrk.Height; h++)
              {
                ColorBgra color = ColorBgra.Transparent;
                ColorBgra color2 = ColorBgra.Transparent;
                ColorBgra color4 = ColorBgra.Transparent;
                // A neighbour outside the image stays Transparent, which FindNearestColor skips
                // like any other non-opaque pixel.
                if (width > 0)
                  color = wrk[width - 1, h];
                color2 = wrk[width, h];
                if (width < wrk.Width - 2)
                  color4 = wrk[width + 1, h];

                int ColorDistance;
                // If none of the three candidates is opaque, the path would have to enter a
                // transparent area, so it is abandoned.
                if ((color.A == 255) || (color2.A == 255) || (color4.A == 255))
                {
                  // howmuch is -1, 0 or 1, and ColorDistance is the squared RGB distance to the
                  // chosen pixel. Example: at x=5 with distances left 40, down 90 and right 10,
                  // the walk moves to x=6 and adds 10 to testfit.
                  int howmuch = myUtils.FindNearestColor(color3, color, color2, color4, out ColorDistance, out color3);
                  width += howmuch;
                  testfit += ColorDistance;
                }
                else
                {
                  testfit = Int32.MaxValue; // mark as invalid geometry so we mustn't cut it.
                  break;
                }
                TestProj.Add(width);
              }
            }
            else
              testfit = Int32.MaxValue; // mark as invalid geometry so we mustn't cut it.

            // Strict less-than keeps the leftmost start among equally good paths. BestProj takes
            // the list itself, which is safe because each start builds a new TestProj.
            if ((testfit != Int32.MaxValue) && (testfit < BestFit))
            {
              BestProj = TestProj;
              BestFit = testfit;
            }
          }

          // When a pass finds nothing, wrk stays unchanged, so any remaining passes also find
          // nothing and Something2Do ends false.
          Something2Do = (BestFit != Int32.MaxValue) ? true : false;
          // Now cut our proj
          if (Something2Do)
          {
            SuccessfulCuts++;
            // Cancelling here returns with wrk partly shifted and skips the base call at the end.
            for (int y = 0; y < wrk.Height; y++)
            {
              // Check cancel request, and return if so.
              if (IsCancelRequested)
                return;
              for (int x = 0; x < wrk.Width; x++)
              {
                // From the seam's x rightwards, each pixel takes its right neighbour's value, and
                // the last column becomes transparent. Working left to right reads each neighbour
                // before it is overwritten. Example: the row a b c d e with BestProj[y] = 2
                // becomes a b d e Transparent.
                if (x >= BestProj[y])
                {
                  ColorBgra val = ColorBgra.Transparent;
                  if (x < wrk.Width - 1)
                    val = wrk[x + 1, y];
                  wrk[x, y] = val;
                }
              }
            }
          }
        }
      }
        
      base.OnSetRenderInfo(newToken, dstArgs, srcArgs);
    }
    /// <summary>
    /// Opens a clicked link through the host's shell service, then returns focus to the OK button,
    /// which OnWindowHelpButtonClicked must already have created.
    /// </summary>
    private void rtb_LinkClicked(object sender, LinkClickedEventArgs e)
    {
      Services.GetService<PaintDotNet.AppModel.IShellService>().LaunchUrl(null, e.LinkText);
      btn_HelpBoxOKButton.Focus();
    }

    /// <summary>
    /// Returns a string from the string table of an already loaded module, capped at 1024
    /// characters. Returns defaultText when the module isn't loaded or the string can't be read.
    /// </summary>
    static string LoadLocalizedString(string libraryName, uint ident, string defaultText)
    {
      IntPtr hInstance = GetModuleHandle(libraryName);
      if (hInstance != IntPtr.Zero)
      {
        var buffer = new StringBuilder(1024);
        if (LoadString(hInstance, ident, buffer, 1024) > 0)
          return buffer.ToString();
      }
      return defaultText;
    }

    /// <summary>
    /// Expects Base64 text whose bytes are a 4-byte length prefix, read by BitConverter in the
    /// machine's byte order, followed by gzip data. Returns the UTF-8 text of that many
    /// decompressed bytes.
    /// </summary>
    public static string DecompressString(string compressedText)
    {
      byte[] gzBuffer = Convert.FromBase64String(compressedText);

      using (MemoryStream ms = new MemoryStream())
      {
        int msgLength = BitConverter.ToInt32(gzBuffer, 0);
        ms.Write(gzBuffer, 4, gzBuffer.Length - 4);

        // The buffer size comes from the prefix. If the gzip stream ends early, the unfilled tail
        // stays as zero bytes and is decoded along with the rest.
        byte[] buffer = new byte[msgLength];

        // Rewinds after writing so the gzip reader starts at the first compressed byte.
        ms.Position = 0;
        using (GZipStream zip = new GZipStream(ms, CompressionMode.Decompress))
        {
          // Reads repeat until the buffer is full or the stream ends.
          int offset = 0;
          int read;
          while (offset < buffer.Length && (read = zip.Read(buffer, offset, buffer.Length - offset)) > 0)
          {
            offset += read;
          }
        }

        return Encoding.UTF8.GetString(buffer, 0, buffer.Length);
      }
    }

    // Added for External .rtz file help text display.
    private void OnWindowHelpButtonClicked(IWin32Window owner, string helpContent)
    {
      string helpText;
      // helpContent is used as a manifest resource name in this assembly, such as the .rtz name
      // given as WindowHelpContent below. That resource holds the Base64 text DecompressString
      // expects.
      Assembly SCassem = System.Reflection.Assembly.GetExecutingAssembly();
      string SCres = helpContent;
      using (Stream SCstream = SCassem.GetManifestResourceStream(SCres))
      using (StreamReader reader = new StreamReader(SCstream))
        {
          helpText = reader.ReadToEnd();
        }

      using (Form HelpBox = new Form())
      {
        // The title and button captions come from system string resources when available, with
        // English fallbacks.
        HelpBox.Text = StaticName + " - " + LoadLocalizedString("user32.dll", 808, "Help");
        HelpBox.AutoSize = false;
        HelpBox.Size = new Size(580, 430);
        HelpBox.MinimumSize = new Size(330, 282);
        HelpBox.FormBorderStyle = FormBorderStyle.Sizable;
        HelpBox.ShowInTaskbar = false;
        HelpBox.MinimizeBox = false;
        HelpBox.StartPosition = FormStartPosition.CenterParent;
        if (StaticIcon != null)
          HelpBox.Icon = Icon.FromHandle(((Bitmap)StaticIcon).GetHicon());

        btn_HelpBoxOKButton = new Button();
        btn_HelpBoxOKButton.Text = LoadLocalizedString("user32.dll", 800, "OK");
        // Any DialogResult other than None makes the button close the modal form, so OK simply
        // dismisses the dialog.
        btn_HelpBoxOKButton.DialogResult = DialogResult.Cancel;
        btn_HelpBoxOKButton.Size = new Size(84, 24);
        btn_HelpBoxOKButton.Location = new Point(474, 359);
        btn_HelpBoxOKButton.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
        HelpBox.Controls.Add(btn_HelpBoxOKButton);

        rtb_HelpBox = new RichTextBox();
        rtb_HelpBox.Size = new Size(564, 348);
        rtb_HelpBox.Location = new Point(0, 0);
        rtb_HelpBox.Anchor = (AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right);
        // Detected addresses become links that rtb_LinkClicked handles.
        rtb_HelpBox.DetectUrls = true;
        rtb_HelpBox.WordWrap = true;

        rtb_HelpBox.ScrollBars = RichTextBoxScrollBars.ForcedVertical;
        rtb_HelpBox.BorderStyle = BorderStyle.None;
        rtb_HelpBox.LinkClicked += new LinkClickedEventHandler(rtb_LinkClicked);

        // The RTF is loaded while the box is writable, then the box is locked so the reader can't
        // edit it.
        rtb_HelpBox.ReadOnly = false;
        rtb_HelpBox.Rtf = DecompressString(helpText);
        rtb_HelpBox.ReadOnly = true;

        HelpBox.Controls.Add(rtb_HelpBox);

        // Blocks until the dialog closes; the using block then disposes the form and its controls.
        HelpBox.ShowDialog();
      }
    }

    /// <summary>
    /// CustomViaCallback leaves showing the help to the plugin. The content string is the embedded
    /// resource name that OnWindowHelpButtonClicked opens.
    /// </summary>
    protected override void OnCustomizeConfigUIWindowProperties(PropertyCollection props)
    {
      props[ControlInfoPropertyNames.WindowTitle].Value = "ElvoZa's Vertical Seam Carving v2.2";
      props[ControlInfoPropertyNames.WindowHelpContent].Value = "SeamCarvingEffect.SeamCarvingHelp.rtz";
      props[ControlInfoPropertyNames.WindowHelpContentType].Value = WindowHelpContentType.CustomViaCallback;
      base.OnCustomizeConfigUIWindowProperties(props);
    }

    protected override void OnRender(Rectangle[] rois, int startIndex, int length)
    {
      // Carving is already done by this point, so each listed rectangle only needs copying.
      if (length == 0) return;
      for (int i = startIndex; i < startIndex + length; ++i)
      {
        Render(DstArgs.Surface, SrcArgs.Surface, rois[i]);
      }
    }
    /// <summary>
    /// Copies the carved image into one tile and, when the last carving pass found no seam, shows a
    /// summary message.
    /// </summary>
    private void Render(Surface dst, Surface src, Rectangle rect)
    {
      // Get center selection co-ords.
      Rectangle sel = EnvironmentParameters.GetSelection(src.Bounds).GetBoundsInt();
      // Adjust for Left/Top offset of original selection
      int centerx = ((sel.Right - sel.Left) / 2) + sel.Left;
      // The message is tied to the tile holding the selection's centre so it appears once per
      // render, not once per tile. Example: a full 801-by-600 selection gives the centre (400,
      // 300).
      int centery = ((sel.Bottom - sel.Top) / 2) + sel.Top;

      // Copies rect from wrk to the same location in dst, so each tile receives its own part of
      // the carved image.
      dst.CopySurface(wrk, rect.Location, rect);
      // Amount1 != 0 suppresses the message when no cut was requested. Something2Do is false only
      // if the final pass failed.
      if (rect.Contains(new Point(centerx, centery)) && (!Something2Do) && (Amount1 != 0))
      {
        // MessageBox is shown on the UI thread through the active form, or any open form when none
        // is active, because Render runs off that thread.
        Form owner = Form.ActiveForm ?? (Application.OpenForms.Count > 0 ? Application.OpenForms[0] : null);
        if (owner != null)
        owner.Invoke((Action)(() =>
        {
          // SuccessfulCuts separates "no seam at all" from "stopped early after some cuts".
          if (SuccessfulCuts == 0)
            MessageBox.Show("There are no unprotected paths through your photograph.\nYou may need to trim excess transparent areas before trying again.", "Warning", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
          else
            MessageBox.Show("The maximum safe paths through your photograph have been cut.\nTotal number of seams cut: " + SuccessfulCuts.ToString(), "Warning", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
        }));
      }
    }
  }

  /// <summary>
  /// Mirrors SeamCarvingEffectPlugin with rows and columns swapped. Paths run left to right with
  /// one y per column, and a cut shifts each column up from that y, leaving a transparent bottom
  /// row.
  /// </summary>
  [PluginSupportInfo(typeof(PluginSupportInfo), DisplayName = "Seam Carving - Horizontal")]
  public class SeamCarvingEffectHPlugin
    : PropertyBasedEffect
  {
    [DllImport("kernel32.dll", CharSet = CharSet.Auto)]
    static extern IntPtr GetModuleHandle(string lpModuleName);

    [DllImport("user32.dll", CharSet = CharSet.Auto)]
    static extern int LoadString(IntPtr hInstance, uint uID, StringBuilder lpBuffer, int nBufferMax);

    public static string StaticName
    {
      get { return "Seam Carving - Horizontal"; }
    }

    public static Image StaticIcon
    {
      // The resource is found through SeamCarvingEffectPlugin's type, which shares this class's
      // namespace.
      get { return new Bitmap(typeof(SeamCarvingEffectPlugin), "SeamCarvingH.png"); }
    }

    public static string SubmenuName
    {
      get { return SubmenuNames.Photo; }
    }

    public SeamCarvingEffectHPlugin()
      : base(StaticName, StaticIcon, SubmenuName, 
      EffectFlags.Configurable | PaintDotNet.Effects.EffectFlags.SingleThreaded)
    {
    }

    public enum PropertyNames
    {
      Amount1
    }

    // Our plugin

    int Amount1 = 1;
    RichTextBox rtb_HelpBox;
    Button btn_HelpBoxOKButton;
    Surface wrk;
    bool Something2Do;
    int SuccessfulCuts;

    protected override PropertyCollection OnCreatePropertyCollection()
    {
      List<Property> props = new List<Property>();

      props.Add(new Int32Property(SeamCarvingEffectHPlugin.PropertyNames.Amount1, 1, 0, 200));

      return new PropertyCollection(props);
    }

    protected override ControlInfo OnCreateConfigUI(PropertyCollection props)
    {
      ControlInfo configUI = CreateDefaultConfigUI(props);

      configUI.SetPropertyControlValue(PropertyNames.Amount1, ControlInfoPropertyNames.DisplayName, "Amount to cut"); // Change name
      // Check for selection trip
      RectangleF[] dataSets = EnvironmentParameters.GetSelection(EnvironmentParameters.SourceSurface.Bounds).GetRegionScans();
      if (dataSets.Count() > 1)
        configUI.SetPropertyControlValue(PropertyNames.Amount1, ControlInfoPropertyNames.Description, "Note: This effect is not designed to work with selections.\nPress Ctrl-D to deselect before running this effect.");
      else
        if ((dataSets[0].X != 0) || (dataSets[0].Y != 0) || (dataSets[0].Width != EnvironmentParameters.SourceSurface.Width) || (dataSets[0].Height != EnvironmentParameters.SourceSurface.Height))
          configUI.SetPropertyControlValue(PropertyNames.Amount1, ControlInfoPropertyNames.Description, "Note: This effect is not designed to work with selections.\nPress Ctrl-D to deselect before running this effect.");

      return configUI;
    }

    protected override void OnSetRenderInfo(PropertyBasedEffectConfigToken newToken, RenderArgs dstArgs, RenderArgs srcArgs)
    {
      Amount1 = ((Int32Property)newToken.GetProperty(SeamCarvingEffectHPlugin.PropertyNames.Amount1)).Value;

      // As in the vertical effect, each run restarts from the source image.
      if (wrk == null) wrk = new Surface(srcArgs.Size);
      wrk.CopySurface(srcArgs.Surface);
      SuccessfulCuts = 0;
      Something2Do = false;

      if (Amount1 > 0)
      {
        for (int j = 0; j < Amount1; j++)
        {
          int BestFit = Int32.MaxValue;
          List<int> BestProj = new List<int>();

          // Every row of the left column is tried as a start. The walk then moves one column right
          // per step, with height as its current y.
          for (int i = 0; i < wrk.Height; i++)
          {
            // Check cancel request, and return if so.
            if (IsCancelRequested)
              return;

            List<int> TestProj = new List<int>();
            int testfit = 0;
            ColorBgra color3 = wrk[0, i];
            int height = i;
            TestProj.Add(height);

            // Only opaque starts count, so the transparent rows left at the bottom by earlier cuts
            // are skipped.
            if (color3.A == 255)
            {
              for (int h = 1; h < wrk.Width; h++)
              {
                ColorBgra color = ColorBgra.Transparent;
                ColorBgra color2 = ColorBgra.Transparent;
                ColorBgra color4 = ColorBgra.Transparent;
                if (height > 0)
                  color = wrk[h, height - 1];
                color2 = wrk[h, height];
                if (height < wrk.Height - 2)
                  color4 = wrk[h, height + 1];

              int ColorDistance;
              if ((color.A == 255) || (color2.A == 255) || (color4.A == 255))
              {
                // Here -1 moves the path up a row and 1 moves it down.
                int howmuch = myUtils.FindNearestColor(color3, color, color2, color4, out ColorDistance, out color3);
                height += howmuch;
                testfit += ColorDistance;
              }
              else
              {
                testfit = Int32.MaxValue; // mark as invalid geometry so we mustn't cut it.
                break;
              }
              TestProj.Add(height);
            }
          }
          else
            testfit = Int32.MaxValue; // mark as invalid geometry so we mustn't cut it.

          // The lowest total wins, and ties go to the topmost start.
          if ((testfit != Int32.MaxValue) && (testfit < BestFit))
          {
            BestProj = TestProj;
            BestFit = testfit;
          }
        }

        Something2Do = (BestFit != Int32.MaxValue) ? true : false;
        // Now cut our proj
        if (Something2Do)
        {
          SuccessfulCuts++;
          // Here y indexes columns and x indexes rows. Each column takes the pixel below from
          // BestProj[y] downward, and the bottom row becomes transparent. Example: the column a b
          // c d with BestProj[y] = 1 becomes a c d Transparent.
          for (int y = 0; y < wrk.Width; y++)
          {
            // Check cancel request, and return if so.
            if (IsCancelRequested)
              return;
            for (int x = 0; x < wrk.Height; x++)
            {
              if (x >= BestProj[y])
              {
                ColorBgra val = ColorBgra.Transparent;
                if (x < wrk.Height - 1)
                  val = wrk[y, x + 1];
                wrk[y, x] = val;
              }
            }
          }
        }
      }
      }

      base.OnSetRenderInfo(newToken, dstArgs, srcArgs);
    }
    /// <summary>
    /// Like the vertical handler, this needs the OK button field already set by the help dialog.
    /// </summary>
    private void rtb_LinkClicked(object sender, LinkClickedEventArgs e)
    {
      Services.GetService<PaintDotNet.AppModel.IShellService>().LaunchUrl(null, e.LinkText);
      btn_HelpBoxOKButton.Focus();
    }

    static string LoadLocalizedString(string libraryName, uint ident, string defaultText)
    {
      IntPtr hInstance = GetModuleHandle(libraryName);
      if (hInstance != IntPtr.Zero)
      {
        var buffer = new StringBuilder(1024);
        if (LoadString(hInstance, ident, buffer, 1024) > 0)
          return buffer.ToString();
      }
      return defaultText;
    }

    public static string DecompressString(string compressedText)
    {
      // The same help text format as SeamCarvingEffectPlugin's, so its reader serves both.
      return SeamCarvingEffectPlugin.DecompressString(compressedText);
    }

    // Added for External .rtz file help text display.
    private void OnWindowHelpButtonClicked(IWin32Window owner, string helpContent)
    {
      string helpText;
      Assembly SCassem = System.Reflection.Assembly.GetExecutingAssembly();
      string SCres = helpContent;
      // Both effects name the same help resource, so they show identical help text.
      using (Stream SCstream = SCassem.GetManifestResourceStream(SCres))
      using (StreamReader reader = new StreamReader(SCstream))
      {
        helpText = reader.ReadToEnd();
      }

      using (Form HelpBox = new Form())
      {
        HelpBox.Text = StaticName + " - " + LoadLocalizedString("user32.dll", 808, "Help");
        HelpBox.AutoSize = false;
        HelpBox.Size = new Size(580, 430);
        HelpBox.MinimumSize = new Size(330, 282);
        HelpBox.FormBorderStyle = FormBorderStyle.Sizable;
        HelpBox.ShowInTaskbar = false;
        HelpBox.MinimizeBox = false;
        HelpBox.StartPosition = FormStartPosition.CenterParent;
        if (StaticIcon != null)
          HelpBox.Icon = Icon.FromHandle(((Bitmap)StaticIcon).GetHicon());

        btn_HelpBoxOKButton = new Button();
        btn_HelpBoxOKButton.Text = LoadLocalizedString("user32.dll", 800, "OK");
        btn_HelpBoxOKButton.DialogResult = DialogResult.Cancel;
        btn_HelpBoxOKButton.Size = new Size(84, 24);
        btn_HelpBoxOKButton.Location = new Point(474, 359);
        btn_HelpBoxOKButton.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
        HelpBox.Controls.Add(btn_HelpBoxOKButton);

        rtb_HelpBox = new RichTextBox();
        rtb_HelpBox.Size = new Size(564, 348);
        rtb_HelpBox.Location = new Point(0, 0);
        rtb_HelpBox.Anchor = (AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right);
        rtb_HelpBox.DetectUrls = true;
        rtb_HelpBox.WordWrap = true;

        rtb_HelpBox.ScrollBars = RichTextBoxScrollBars.ForcedVertical;
        rtb_HelpBox.BorderStyle = BorderStyle.None;
        rtb_HelpBox.LinkClicked += new LinkClickedEventHandler(rtb_LinkClicked);

        rtb_HelpBox.ReadOnly = false;
        rtb_HelpBox.Rtf = DecompressString(helpText);
        rtb_HelpBox.ReadOnly = true;

        HelpBox.Controls.Add(rtb_HelpBox);

        HelpBox.ShowDialog();
      }
    }

    protected override void OnCustomizeConfigUIWindowProperties(PropertyCollection props)
    {
      props[ControlInfoPropertyNames.WindowTitle].Value = "ElvoZa's Horizontal Seam Carving v2.2";
      props[ControlInfoPropertyNames.WindowHelpContent].Value = "SeamCarvingEffect.SeamCarvingHelp.rtz";
      props[ControlInfoPropertyNames.WindowHelpContentType].Value = WindowHelpContentType.CustomViaCallback;
      base.OnCustomizeConfigUIWindowProperties(props);
    }

    protected override void OnRender(Rectangle[] rois, int startIndex, int length)
    {
      if (length == 0) return;
      for (int i = startIndex; i < startIndex + length; ++i)
      {
        Render(DstArgs.Surface, SrcArgs.Surface, rois[i]);
      }
    }
    private void Render(Surface dst, Surface src, Rectangle rect)
    {
      // Get center selection co-ords.
      Rectangle sel = EnvironmentParameters.GetSelection(src.Bounds).GetBoundsInt();
      // Adjust for Left/Top offset of original selection
      int centerx = ((sel.Right - sel.Left) / 2) + sel.Left;
      int centery = ((sel.Bottom - sel.Top) / 2) + sel.Top;

      dst.CopySurface(wrk, rect.Location, rect);
      // Same single-message rule as the vertical effect: only in the tile containing the selection
      // centre, and only when the final pass found no seam.
      if (rect.Contains(new Point(centerx, centery)) && (!Something2Do) && (Amount1 != 0))
      {
        // Invoke runs the message on the owner form's thread; if no form is open, nothing is
        // shown.
        Form owner = Form.ActiveForm ?? (Application.OpenForms.Count > 0 ? Application.OpenForms[0] : null);
        if (owner != null)
        owner.Invoke((Action)(() =>
        {
          if (SuccessfulCuts == 0)
            MessageBox.Show("There are no unprotected paths through your photograph.\nYou may need to trim excess transparent areas before trying again.", "Warning", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
          else
            MessageBox.Show("The maximum safe paths through your photograph have been cut.\nTotal number of seams cut: " + SuccessfulCuts.ToString(), "Warning", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
        }));
      }
    }
  }
}
