/*
 * Wraps a local-statistics denoising operation as a Paint.NET effect with a settings dialog.
 * OnSetRenderInfo runs when settings change. It reloads the source into planar bitmaps when the
 * source bitmap changes, copies derived values into the operation, and raises _paramsChanged only
 * when something differs. OnRender then runs the operation once under the same lock, with a
 * progress window and cancellation. It copies the shared result into each requested region, or
 * copies the source untouched when the original is to be shown. The operation object serves both
 * as the holder of all working state and as the lock.
 */
using PaintDotNet;
using PaintDotNet.Effects;
using PaintDotNet.PropertySystem;
using System;
using System.Collections.Generic;

namespace IxriVia.PaintDotNet.Plugins.LocalStatsDenoisingFilter
{

  public class EffectPlugin : IxriViaPropertyBasedEffect
  {
    /// <summary>
    /// Reference of the source bitmap last loaded; a different reference triggers a reload.
    /// </summary>
    private System.Drawing.Bitmap _srcBitmap;
    private bool _showOriginal;
    /// <summary>
    /// Set whenever the input or a parameter changes and cleared only after a completed Apply, so a
    /// cancelled run is repeated on the next render.
    /// </summary>
    private bool _paramsChanged;

    private readonly IxriVia.ImageProcessing.Operations.LocalStatsDenoisingOperation _localStatsDenoising = new IxriVia.ImageProcessing.Operations.LocalStatsDenoisingOperation();

    public EffectPlugin() : base("Local stats denoising", null, SubmenuNames.Noise)
    {
      IxriVia.ImageProcessing.Operations.AMP.Status = IxriVia.ImageProcessing.Operations.AMPStatus.Disabled;
    }

    protected override PropertyCollection OnCreatePropertyCollection()
    {
      List<Property> props = new List<Property>();
      // Each slider is given as default, minimum, maximum.
      props.Add(new DoubleProperty(PropertyNames.Weight, 1, 0, 1));
      props.Add(new DoubleProperty(PropertyNames.Strength, 2, 0, 10));
      props.Add(new DoubleProperty(PropertyNames.ChrominanceStrength, 0, 0, 10));
      props.Add(new DoubleProperty(PropertyNames.Sigma, 5, 0, 10));
      props.Add(new DoubleProperty(PropertyNames.Smoothing, 2, 0, 10));
      props.Add(new BooleanProperty(PropertyNames.ShowOriginal, false));

      List<PropertyCollectionRule> propRules = new List<PropertyCollectionRule>();

      return new PropertyCollection(props, propRules);
    }

    protected override global::PaintDotNet.IndirectUI.ControlInfo OnCreateConfigUI(PropertyCollection props)
    {
      var configUI = CreateDefaultConfigUI(props);
      configUI.SetPropertyControlValue(PropertyNames.Weight, global::PaintDotNet.IndirectUI.ControlInfoPropertyNames.DisplayName, "Noise filter weight");
      configUI.SetPropertyControlValue(PropertyNames.Weight, global::PaintDotNet.IndirectUI.ControlInfoPropertyNames.TickFrequency, 0.1d);
      configUI.SetPropertyControlValue(PropertyNames.Weight, global::PaintDotNet.IndirectUI.ControlInfoPropertyNames.SmallStep, 0.1d);

      configUI.SetPropertyControlValue(PropertyNames.Strength, global::PaintDotNet.IndirectUI.ControlInfoPropertyNames.DisplayName, "Luminance filter strength");
      configUI.SetPropertyControlValue(PropertyNames.Strength, global::PaintDotNet.IndirectUI.ControlInfoPropertyNames.TickFrequency, 0.5d);
      configUI.SetPropertyControlValue(PropertyNames.Strength, global::PaintDotNet.IndirectUI.ControlInfoPropertyNames.SmallStep, 0.5d);

      configUI.SetPropertyControlValue(PropertyNames.ChrominanceStrength, global::PaintDotNet.IndirectUI.ControlInfoPropertyNames.DisplayName, "Extra chrominance filter strength");
      configUI.SetPropertyControlValue(PropertyNames.ChrominanceStrength, global::PaintDotNet.IndirectUI.ControlInfoPropertyNames.TickFrequency, 0.5d);
      configUI.SetPropertyControlValue(PropertyNames.ChrominanceStrength, global::PaintDotNet.IndirectUI.ControlInfoPropertyNames.SmallStep, 0.5d);
      
      configUI.SetPropertyControlValue(PropertyNames.Sigma, global::PaintDotNet.IndirectUI.ControlInfoPropertyNames.DisplayName, "Smoothing filter size");
      configUI.SetPropertyControlValue(PropertyNames.Sigma, global::PaintDotNet.IndirectUI.ControlInfoPropertyNames.TickFrequency, 0.5d);
      configUI.SetPropertyControlValue(PropertyNames.Sigma, global::PaintDotNet.IndirectUI.ControlInfoPropertyNames.SmallStep, 0.5d);

      configUI.SetPropertyControlValue(PropertyNames.Smoothing, global::PaintDotNet.IndirectUI.ControlInfoPropertyNames.DisplayName, "Local stats smoothing");
      configUI.SetPropertyControlValue(PropertyNames.Smoothing, global::PaintDotNet.IndirectUI.ControlInfoPropertyNames.TickFrequency, 0.5d);
      configUI.SetPropertyControlValue(PropertyNames.Smoothing, global::PaintDotNet.IndirectUI.ControlInfoPropertyNames.SmallStep, 0.5d);

      configUI.SetPropertyControlValue(PropertyNames.ShowOriginal, global::PaintDotNet.IndirectUI.ControlInfoPropertyNames.DisplayName, "Preview");
      configUI.SetPropertyControlValue(PropertyNames.ShowOriginal, global::PaintDotNet.IndirectUI.ControlInfoPropertyNames.Description, "Show original");

      return configUI;
    }

    protected override void OnSetRenderInfo(PropertyBasedEffectConfigToken newToken, RenderArgs dstArgs, RenderArgs srcArgs)
    {
      // Reads a slider by its enum key and narrows the double to float for the operation.
      Func<PropertyNames, float> getProp = p => (float)newToken.GetProperty<DoubleProperty>(p).Value;

      // Same lock as OnRender, so parameters never change while Apply runs or while the result is
      // fetched.
      lock (_localStatsDenoising)
      {
        if (base.SrcArgs.Bitmap != _srcBitmap)
        {
          _srcBitmap = base.SrcArgs.Bitmap;

          // Fresh source and destination bitmaps are built, and SourceChanged is called before any
          // later Apply.
          _localStatsDenoising.SrcBitmap = new IxriVia.ImageProcessing.PlanarBitmap(1f);
          _localStatsDenoising.SrcBitmap.Assign(_srcBitmap);
          _localStatsDenoising.DstBitmap = new IxriVia.ImageProcessing.PlanarBitmap(1f);
          _localStatsDenoising.SourceChanged();
          this._paramsChanged = true;
        }

        var fv = getProp(PropertyNames.Weight);
        if (fv != _localStatsDenoising.FilterWeight)
        {
          _localStatsDenoising.FilterWeight = fv;
          this._paramsChanged = true;
        }

        fv = getProp(PropertyNames.Sigma);
        if (fv != _localStatsDenoising.Sigma)
        {
          _localStatsDenoising.Sigma = fv;
          this._paramsChanged = true;
        }

        fv = getProp(PropertyNames.Smoothing);
        if (fv != _localStatsDenoising.LocalStatsSmoothing)
        {
          _localStatsDenoising.LocalStatsSmoothing = fv;
          this._paramsChanged = true;
        }

        // Strength divides, so a higher slider gives a lower weight: smoothing 2 and strength 2
        // give 20 × 3 / 2 = 30. This uses the smoothing value stored just above, so that step must
        // come first.
        fv = 20f * (1f + _localStatsDenoising.LocalStatsSmoothing) / getProp(PropertyNames.Strength);
        if (fv != _localStatsDenoising.SmoothStatWeight)
        {
          _localStatsDenoising.SmoothStatWeight = fv;
          this._paramsChanged = true;
        }

        // Same formula as the smooth weight, so both weights always hold the same value.
        fv = 20f * (1f + _localStatsDenoising.LocalStatsSmoothing) / getProp(PropertyNames.Strength);
        if (fv != this._localStatsDenoising.EdgeStatWeight)
        {
          _localStatsDenoising.EdgeStatWeight = fv;
          this._paramsChanged = true;
        }

        // Adds the extra strength to the divisor and keeps the result as a ratio to the edge
        // weight, capped at 1. With smoothing 2, strength 2 and extra 2, 60 / 4 = 15 and 15 / 30 =
        // 0.5. With extra 0 the two weights match and the ratio is exactly 1.
        fv = 20f * (1f + _localStatsDenoising.LocalStatsSmoothing) / (getProp(PropertyNames.Strength) + getProp(PropertyNames.ChrominanceStrength));
        fv = fv == _localStatsDenoising.EdgeStatWeight ? 1 : Math.Min(1, fv / _localStatsDenoising.EdgeStatWeight);
        if (fv != _localStatsDenoising.ChrominanceMultiplyer)
        {
          _localStatsDenoising.ChrominanceMultiplyer = fv;
          this._paramsChanged = true;
        }

        // Read on every call but never raises _paramsChanged, since toggling the preview needs no
        // new Apply.
        _showOriginal = newToken.GetProperty<BooleanProperty>(PropertyNames.ShowOriginal).Value;
      }
      base.OnSetRenderInfo(newToken, dstArgs, srcArgs);
    }

    /// <summary>
    /// Identity op used to copy source pixels unchanged when the original is shown.
    /// </summary>
    private UnaryPixelOps.Identity Nop = new UnaryPixelOps.Identity();

    protected override void OnRender(System.Drawing.Rectangle[] rois, int startIndex, int length)
    {
      if (_showOriginal)
      {
        // Copies only the requested regions and skips the lock and all computation.
        Nop.Apply(DstArgs.Surface, SrcArgs.Surface, rois, startIndex, length);
        return;
      }

      IxriVia.ImageProcessing.PlanarBitmap result;
      lock (_localStatsDenoising)
      {
        if (this._paramsChanged)
        {
          ProgressForm progressForm = null;
          try
          {
            progressForm = this.CreateProgressBar();
            // Called by the operation with its progress; throwing here is how a cancel request
            // stops Apply.
            _localStatsDenoising.ProgressCallback = (float progress) =>
               {
                 if (IsCancelRequested)
                 {
                   throw new System.OperationCanceledException();
                 }
                 progressForm.Progress = progress;
               };
            _localStatsDenoising.Apply();
            // Reports 100 after Apply returns, which fills the bar without showing the window.
            // This call checks for cancellation once more, before _paramsChanged is cleared.
            _localStatsDenoising.ProgressCallback?.Invoke(100);
            this._paramsChanged = false;
          }
          catch (System.AggregateException e)
          {
            // Cancellation raised inside parallel work arrives wrapped; only an innermost
            // OperationCanceledException is ignored, and anything else is rethrown.
            if (IxriVia.Utilities.Exceptions.ExceptionEx.InnerExceptionRecursive(e) is System.OperationCanceledException)
            {
            }
            else
            {
              throw;
            }
          }
          catch (System.OperationCanceledException)
          {
          }
          finally
          {
            // Detaches the callback and closes the window whether Apply finished, was cancelled or
            // failed.
            _localStatsDenoising.ProgressCallback = null;
            if (progressForm != null)
            {
              progressForm.DisposeSafe();
            }
          }
        }

        // Fetched under the lock; the copy below runs outside it, so render calls for other
        // regions can copy at the same time.
        result = _localStatsDenoising.DstBitmap;
      }
      // After a cancelled run the result may be incomplete, so nothing is written.
      if (base.IsCancelRequested)
      {
        return;
      }

      this.UpdateResult(result, rois, startIndex, length);
    }

    public enum PropertyNames
    {
      Weight,
      Strength,
      ChrominanceStrength,
      Sigma,
      Smoothing,
      ShowOriginal
    }
  }
}
