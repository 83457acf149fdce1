/*
 * Base for Paint.NET effects that copy a computed planar image into the destination surface and
 * show a small progress window during long work. Subclasses call UpdateResult from their render
 * pass with the regions they were given. For each rectangle it picks a plain copy, or a
 * gamma-mapped copy when the result carries a gamma table. CreateProgressBar finds the effect's
 * dialog and caches it in _effectForm. Each ProgressForm posts its updates and its disposal to a
 * form's UI thread, so render threads never touch the controls directly.
 */
using PaintDotNet;
using PaintDotNet.Effects;
using System;
using System.Linq;

namespace IxriVia.PaintDotNet.Plugins
{
  public abstract class IxriViaPropertyBasedEffect : PropertyBasedEffect
  {
    protected System.Windows.Forms.Form _effectForm;
    
    protected IxriViaPropertyBasedEffect(string name, System.Drawing.Image image, string subMenuName) : base(name, image, subMenuName, new EffectOptions() { Flags = EffectFlags.Configurable, RenderingSchedule = EffectRenderingSchedule.All })
    { }

    /// <summary>
    /// Handles only the slice rois[startIndex .. startIndex + length - 1], so callers can split one
    /// region list across several calls; each rectangle is written independently.
    /// </summary>
    protected void UpdateResult(IxriVia.ImageProcessing.PlanarBitmap result, System.Drawing.Rectangle[] rois, int startIndex, int length)
    {
      for (var r = startIndex; r < startIndex + length; r++)
      {
        var rect = rois[r];

        if (result.GammaLUT == null)
        {
          this.CopyResult(result, rect);
        }
        else
        {
          this.CopyResultApplyGamma(result, rect);
        }
      }
    }

    private void CopyResult(IxriVia.ImageProcessing.PlanarBitmap result, System.Drawing.Rectangle rect)
    {
      // Each parallel iteration writes one whole row of the rectangle, so no two iterations write
      // the same pixel.
      System.Threading.Tasks.Parallel.For(rect.Top, rect.Bottom, y =>
      {
        for (var x = rect.Left; x < rect.Right; x++)
        {
          DstArgs.Surface[x, y] = result[x, y];
        }
      });
    }
    private void CopyResultApplyGamma(IxriVia.ImageProcessing.PlanarBitmap result, System.Drawing.Rectangle rect)
    {
      // As on writing a bitmap, each 0..1 plane value (clamped) is looked up in the float-to-byte table, which applies 1 / Gamma.
      var lut = result.GammaLUT;
      // Clamps to 0..1, scales to the table's last index and adds 0.5 to round to nearest: -0.2
      // gives index 0, and 1.3 gives index FloatGammaLUTMax.
      Func<float, byte> toByte = v => lut[(int)(Math.Min(Math.Max(v, 0f), 1f) * IxriVia.ImageProcessing.BitmapGammaLookup.FloatGammaLUTMax + 0.5f)];
      System.Threading.Tasks.Parallel.For(rect.Top, rect.Bottom, y =>
      {
        for (var x = rect.Left; x < rect.Right; x++)
        {
          // FromBgra takes blue first, so plane 2 feeds blue and plane 0 feeds red; alpha is
          // forced to 255 on this path.
          DstArgs.Surface[x, y] = ColorBgra.FromBgra(toByte(result.Planes[2][x, y]), toByte(result.Planes[1][x, y]), toByte(result.Planes[0][x, y]), 255);
        }
      });
    }

    protected ProgressForm CreateProgressBar()
    {
      if (_effectForm == null)
      {
        // Matches the open form whose caption equals the effect name; if none matches the field
        // stays null and the search is repeated on the next call.
        _effectForm = System.Windows.Forms.Application.OpenForms.Cast<System.Windows.Forms.Form>().FirstOrDefault(f => f.Text == this.Name);
      }

      return new ProgressForm(_effectForm);
    }

    protected class ProgressForm : System.Windows.Forms.Form
    {
      private readonly System.Windows.Forms.Form _effectForm;
      private readonly System.Windows.Forms.ProgressBar _progressBar;

      /// <summary>
      /// Lets the progress window appear without taking focus from the effect dialog.
      /// </summary>
      protected override bool ShowWithoutActivation
      {
        get { return true; }
      }

      public ProgressForm(System.Windows.Forms.Form effectForm)
      {
        _effectForm = effectForm;
        this.AutoSize = true;
        this.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
        this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
        this.ShowInTaskbar = false;
        this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
        // Without a dialog, the window sits 4 pixels right of and below the first open form, and
        // updates are posted through that form; otherwise it sits directly under the dialog's
        // bottom-left corner.
        if (effectForm == null)
        {
          // Updates are then posted to that form's UI thread.
          _effectForm = System.Windows.Forms.Application.OpenForms[0];
          var loc = _effectForm.Location;
          loc.Offset(new System.Drawing.Point(4, 4));
          this.Location = loc;
        }
        else
        {
          this.Location = new System.Drawing.Point(effectForm.Left, effectForm.Bottom);
        }
        _progressBar = new System.Windows.Forms.ProgressBar();
        _progressBar.Location = new System.Drawing.Point(3, 3);
        _progressBar.Width = 252;
        _progressBar.Height = 10;
        _progressBar.Value = 0;
        _progressBar.Maximum = 100;

        this.Controls.Add(_progressBar);
      }

      public float Progress
      {
        set
        {
          // The setter may run on a render thread, so the change is posted to the UI thread. The
          // value is truncated (42.9 shows as 42) and must lie within 0..100, the bar's range. The
          // window appears on the first value below 100, so a final 100 only fills the bar.
          _effectForm.BeginInvoke(new Action(() => 
          {
            this._progressBar.Value = (int)value;
            if (value < 100f && !this.Visible)
            {
              this.Show();
              this.Update();
            }
          }));
        }
      }
      public void DisposeSafe()
      {
        // Posted through the same form as the progress updates, so it runs after any updates
        // already queued there.
        _effectForm.BeginInvoke(new Action(() => this.Dispose()));
      }

    }

  }

}
