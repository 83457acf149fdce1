/*
 * Renders a Julia-set texture as a configurable image effect. The host builds the property
 * collection and dialog, then passes each accepted setting through OnSetRenderInfo into private
 * fields. OnRender then calls Render for each rectangle it is given. Render derives the iteration
 * limits and the constant from those fields, stores them in shared fields, and calls Julia for
 * each sub-pixel sample. Each output pixel averages a number of samples chosen by Quality, and the
 * dialog title and help text depend on the current UI culture.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using PaintDotNet;
using PaintDotNet.Effects;
using PaintDotNet.IndirectUI;
using PaintDotNet.PropertySystem;
using System.Globalization;
using System.Reflection;

namespace JuliaPlusEffect
{
  [PluginSupportInfo(typeof(PluginSupportInfo), DisplayName = "Julia Plus")]
  public class JuliaPlusEffectPlugin : PropertyBasedEffect
  {
    #region Initalizations
    /// <summary>
    /// Read once, when the class is first used, and compared by exact equality with whole English
    /// culture names below; any other name gets the default strings.
    /// </summary>
    public static string CICC = CultureInfo.CurrentUICulture.EnglishName;

    public static string StaticName
    {
      get
      {
        if (CICC == "French")
          return "Spirale arc-en-ciel";

        return "Julia Plus";
      }
    }

    public static string StaticDescription
    {
      get
      {
        // Unlike StaticName, this checks the culture Name, so the French text appears only when
        // that name is exactly "fr".
        String CICC = CultureInfo.CurrentUICulture.Name;

        if (CICC == "fr")
          return "Le modèle de fractal de Julia avec plus de paramètres.";

        return "Fractal Julia with parameters to travel in.";
      }
    }

    public static string StaticCopyright
    {
      get
      {
        if (CICC == "French")
          return "Copyright ©2017 par MelraRio\nTous droits réservés.";

        return "Copyright ©2017 by MelraRio\nAll rights reserved.";
      }
    }

    public static Image StaticIcon
    {
      get
      {
        // Loads the PNG embedded as a resource scoped to this type's namespace; each get creates a
        // new Bitmap.
        return new Bitmap(typeof(JuliaPlusEffectPlugin), "JuliaPlus.png");
      }
    }

    public static string SubmenuName
    {
      get
      {
        return "Texture";
      }
    }

    /// <summary>
    /// The Configurable flag makes the host show the dialog built by OnCreateConfigUI before
    /// rendering.
    /// </summary>
    public JuliaPlusEffectPlugin()
      : base(StaticName, StaticIcon, SubmenuName, EffectFlags.Configurable)
    {
    }

    /// <summary>
    /// These members key the property collection, the dialog controls and the token lookups in
    /// OnSetRenderInfo, so adding or renaming one means updating all three methods.
    /// </summary>
    public enum PropertyNames
    {
      Heat,
      Zoom,
      Offset,
      Power2,
      Power10,
      Range,
      Detail,
      EffectX,
      EffectY,
      EffectR,
      EffectG,
      EffectB,
      Quality
    }
    #endregion

    #region UI Initialization
    protected override PropertyCollection OnCreatePropertyCollection()
    {
      // With the defaults, Render gets z = 1, at most 2^8 = 256 iterations and an escape bound of
      // 10^4 on x²+y². Power2 and Power10 are exponents, so their negative minimums give limits
      // below one.
      List<Property> props = new List<Property>
      {
        new DoubleProperty(PropertyNames.Heat, 4.0, .1, 40.0),
        new Int32Property(PropertyNames.Zoom, 1000, 1, 50000),
        new DoubleVectorProperty(PropertyNames.Offset, Pair.Create(0.0, 0.0), Pair.Create(-4.0, -4.0), Pair.Create(4.0, 4.0)),
        new Int32Property(PropertyNames.Power2, 8, -20, 20),
        new Int32Property(PropertyNames.Power10, 4, -1, 10),
        new DoubleProperty(PropertyNames.Range, 0.0, -2000.0, 2000.0),
        new DoubleProperty(PropertyNames.Detail, 0.0, -1000.0, 1000.0),
        new Int32Property(PropertyNames.EffectX, 10, -50, 50),
        new Int32Property(PropertyNames.EffectY, 10, -50, 50),
        new Int32Property(PropertyNames.EffectR, 768, 0, 1024),
        new Int32Property(PropertyNames.EffectG, 512, 0, 1024),
        new Int32Property(PropertyNames.EffectB, 256, 0, 1024),
        new Int32Property(PropertyNames.Quality, 0, 0, 5)
      };

      return new PropertyCollection(props);
    }

    protected override ControlInfo OnCreateConfigUI(PropertyCollection props)
    {
      // Starts from the default controls, then overrides the labels and step sizes.
      ControlInfo configUI = CreateDefaultConfigUI(props);

      // Every branch assigns a display name to each of the thirteen properties.
      if (CICC == "French")
      {
        configUI.SetPropertyControlValue(PropertyNames.Heat, ControlInfoPropertyNames.DisplayName, "Heat factor");
        configUI.SetPropertyControlValue(PropertyNames.Zoom, ControlInfoPropertyNames.DisplayName, "Zoom");
        configUI.SetPropertyControlValue(PropertyNames.Offset, ControlInfoPropertyNames.DisplayName, "Offset");
        configUI.SetPropertyControlValue(PropertyNames.Power2, ControlInfoPropertyNames.DisplayName, "Power two");
        configUI.SetPropertyControlValue(PropertyNames.Power10, ControlInfoPropertyNames.DisplayName, "Power ten");
        configUI.SetPropertyControlValue(PropertyNames.Range, ControlInfoPropertyNames.DisplayName, "Range");
        configUI.SetPropertyControlValue(PropertyNames.Detail, ControlInfoPropertyNames.DisplayName, "Detail adjustment");

        configUI.SetPropertyControlValue(PropertyNames.EffectX, ControlInfoPropertyNames.DisplayName, "Effect X");
        configUI.SetPropertyControlValue(PropertyNames.EffectY, ControlInfoPropertyNames.DisplayName, "Effect Y");
        configUI.SetPropertyControlValue(PropertyNames.EffectR, ControlInfoPropertyNames.DisplayName, "Effect Red");
        configUI.SetPropertyControlValue(PropertyNames.EffectG, ControlInfoPropertyNames.DisplayName, "Effect Green");
        configUI.SetPropertyControlValue(PropertyNames.EffectB, ControlInfoPropertyNames.DisplayName, "Effect Blue");

        configUI.SetPropertyControlValue(PropertyNames.Quality, ControlInfoPropertyNames.DisplayName, "Quality");
      }
      else if (CICC == "Russian")
      {
        configUI.SetPropertyControlValue(PropertyNames.Heat, ControlInfoPropertyNames.DisplayName, "Heat factor");
        configUI.SetPropertyControlValue(PropertyNames.Zoom, ControlInfoPropertyNames.DisplayName, "Zoom");
        configUI.SetPropertyControlValue(PropertyNames.Offset, ControlInfoPropertyNames.DisplayName, "Offset");
        configUI.SetPropertyControlValue(PropertyNames.Power2, ControlInfoPropertyNames.DisplayName, "Power two");
        configUI.SetPropertyControlValue(PropertyNames.Power10, ControlInfoPropertyNames.DisplayName, "Power ten");
        configUI.SetPropertyControlValue(PropertyNames.Range, ControlInfoPropertyNames.DisplayName, "Range");
        configUI.SetPropertyControlValue(PropertyNames.Detail, ControlInfoPropertyNames.DisplayName, "Detail adjustment");

        configUI.SetPropertyControlValue(PropertyNames.EffectX, ControlInfoPropertyNames.DisplayName, "Effect X");
        configUI.SetPropertyControlValue(PropertyNames.EffectY, ControlInfoPropertyNames.DisplayName, "Effect Y");
        configUI.SetPropertyControlValue(PropertyNames.EffectR, ControlInfoPropertyNames.DisplayName, "Effect Red");
        configUI.SetPropertyControlValue(PropertyNames.EffectG, ControlInfoPropertyNames.DisplayName, "Effect Green");
        configUI.SetPropertyControlValue(PropertyNames.EffectB, ControlInfoPropertyNames.DisplayName, "Effect Blue");

        configUI.SetPropertyControlValue(PropertyNames.Quality, ControlInfoPropertyNames.DisplayName, "Quality");
      }
      else
      {
        configUI.SetPropertyControlValue(PropertyNames.Heat, ControlInfoPropertyNames.DisplayName, "Heat factor");
        configUI.SetPropertyControlValue(PropertyNames.Zoom, ControlInfoPropertyNames.DisplayName, "Zoom");
        configUI.SetPropertyControlValue(PropertyNames.Offset, ControlInfoPropertyNames.DisplayName, "Offset");
        configUI.SetPropertyControlValue(PropertyNames.Power2, ControlInfoPropertyNames.DisplayName, "Power two");
        configUI.SetPropertyControlValue(PropertyNames.Power10, ControlInfoPropertyNames.DisplayName, "Power ten");
        configUI.SetPropertyControlValue(PropertyNames.Range, ControlInfoPropertyNames.DisplayName, "Range");
        configUI.SetPropertyControlValue(PropertyNames.Detail, ControlInfoPropertyNames.DisplayName, "Detail adjustment");

        configUI.SetPropertyControlValue(PropertyNames.EffectX, ControlInfoPropertyNames.DisplayName, "Effect X");
        configUI.SetPropertyControlValue(PropertyNames.EffectY, ControlInfoPropertyNames.DisplayName, "Effect Y");
        configUI.SetPropertyControlValue(PropertyNames.EffectR, ControlInfoPropertyNames.DisplayName, "Effect Red");
        configUI.SetPropertyControlValue(PropertyNames.EffectG, ControlInfoPropertyNames.DisplayName, "Effect Green");
        configUI.SetPropertyControlValue(PropertyNames.EffectB, ControlInfoPropertyNames.DisplayName, "Effect Blue");

        configUI.SetPropertyControlValue(PropertyNames.Quality, ControlInfoPropertyNames.DisplayName, "Quality");
      }

      // Adjustment settings
      configUI.SetPropertyControlValue(PropertyNames.Heat, ControlInfoPropertyNames.SliderLargeChange, 0.5);
      configUI.SetPropertyControlValue(PropertyNames.Heat, ControlInfoPropertyNames.SliderSmallChange, 0.1);
      configUI.SetPropertyControlValue(PropertyNames.Heat, ControlInfoPropertyNames.UpDownIncrement, 1.0);
      configUI.SetPropertyControlValue(PropertyNames.Heat, ControlInfoPropertyNames.DecimalPlaces, 2);

      configUI.SetPropertyControlValue(PropertyNames.Offset, ControlInfoPropertyNames.SliderSmallChangeX, 0.1);
      configUI.SetPropertyControlValue(PropertyNames.Offset, ControlInfoPropertyNames.SliderLargeChangeX, 0.5);
      configUI.SetPropertyControlValue(PropertyNames.Offset, ControlInfoPropertyNames.UpDownIncrementX, 0.5);
      configUI.SetPropertyControlValue(PropertyNames.Offset, ControlInfoPropertyNames.SliderSmallChangeY, 0.1);
      configUI.SetPropertyControlValue(PropertyNames.Offset, ControlInfoPropertyNames.SliderLargeChangeY, 0.5);
      configUI.SetPropertyControlValue(PropertyNames.Offset, ControlInfoPropertyNames.UpDownIncrementY, 0.5);
      configUI.SetPropertyControlValue(PropertyNames.Offset, ControlInfoPropertyNames.DecimalPlaces, 2);

      // The source image within the selection's bounding rectangle is shown under the Offset
      // picker, so the centre can be placed on the picture. Render turns Offset into px and py.
      Rectangle selection = EnvironmentParameters.GetSelection(EnvironmentParameters.SourceSurface.Bounds).GetBoundsInt();
      ImageResource imageResource = ImageResource.FromImage(EnvironmentParameters.SourceSurface.CreateAliasedBitmap(selection));
      configUI.SetPropertyControlValue(PropertyNames.Offset, ControlInfoPropertyNames.StaticImageUnderlay, imageResource);

      configUI.SetPropertyControlValue(PropertyNames.Range, ControlInfoPropertyNames.SliderLargeChange, 0.5);
      configUI.SetPropertyControlValue(PropertyNames.Range, ControlInfoPropertyNames.SliderSmallChange, 0.1);
      configUI.SetPropertyControlValue(PropertyNames.Range, ControlInfoPropertyNames.UpDownIncrement, 0.5);

      configUI.SetPropertyControlValue(PropertyNames.Detail, ControlInfoPropertyNames.SliderLargeChange, 0.5);
      configUI.SetPropertyControlValue(PropertyNames.Detail, ControlInfoPropertyNames.SliderSmallChange, 0.1);
      configUI.SetPropertyControlValue(PropertyNames.Detail, ControlInfoPropertyNames.UpDownIncrement, 0.5);

      return configUI;
    }

    /// <summary>
    /// Render reads only these fields, never the token, so any new property needs its own line here
    /// to reach the algorithm.
    /// </summary>
    protected override void OnSetRenderInfo(PropertyBasedEffectConfigToken newToken, RenderArgs dstArgs, RenderArgs srcArgs)
    {
      Heat_prop = newToken.GetProperty<DoubleProperty>(PropertyNames.Heat).Value;
      Zoom_prop = newToken.GetProperty<Int32Property>(PropertyNames.Zoom).Value;
      Offset = newToken.GetProperty<DoubleVectorProperty>(PropertyNames.Offset).Value;
      Power2_prop = newToken.GetProperty<Int32Property>(PropertyNames.Power2).Value;
      Power10_prop = newToken.GetProperty<Int32Property>(PropertyNames.Power10).Value;
      Range_prop = newToken.GetProperty<DoubleProperty>(PropertyNames.Range).Value;
      Detail_prop = newToken.GetProperty<DoubleProperty>(PropertyNames.Detail).Value;
      EffectX_prop = newToken.GetProperty<Int32Property>(PropertyNames.EffectX).Value;
      EffectY_prop = newToken.GetProperty<Int32Property>(PropertyNames.EffectY).Value;
      EffectR_prop = newToken.GetProperty<Int32Property>(PropertyNames.EffectR).Value;
      EffectG_prop = newToken.GetProperty<Int32Property>(PropertyNames.EffectG).Value;
      EffectB_prop = newToken.GetProperty<Int32Property>(PropertyNames.EffectB).Value;
      Quality_prop = newToken.GetProperty<Int32Property>(PropertyNames.Quality).Value;

      base.OnSetRenderInfo(newToken, dstArgs, srcArgs);
    }

    protected override void OnCustomizeConfigUIWindowProperties(PropertyCollection props)
    {
      // Change the effect's window's help text
      props[ControlInfoPropertyNames.WindowHelpContentType].Value = WindowHelpContentType.PlainText;

      Version ver = Assembly.GetExecutingAssembly().GetName().Version;
      string verv = " V" + ver.Major + "." + ver.Minor + "." + ver.Build + "." + ver.Revision + "\n\n" + StaticDescription + "\n";

      props[ControlInfoPropertyNames.WindowTitle].Value = StaticName;
      props[ControlInfoPropertyNames.WindowHelpContent].Value = StaticName + verv + "\n" + StaticCopyright;

      base.OnCustomizeConfigUIWindowProperties(props);
    }
    #endregion

    #region Algorithm

    private double Heat_prop, Range_prop, Detail_prop;

    private int Zoom_prop, Power2_prop, Power10_prop, EffectX_prop, EffectY_prop, EffectR_prop, EffectG_prop, EffectB_prop, Quality_prop;
    private Pair<double, double> Offset;

    /// <summary>
    /// Render writes these fields and Julia reads them, so Julia gives meaningful results only
    /// after Render has set them for the current settings.
    /// </summary>
    private double p2, p10, fxX, fxY;

    private double di, dr;

    private void Render(Surface dst, Surface src, Rectangle rect)
    {
      // Zoom 1000 gives z = 1, and Zoom 2000 gives z = 2, which halves the span of the plane
      // across the image.
      double z = Zoom_prop / 1000.0;

      p2 = Math.Pow(2, Power2_prop);
      p10 = Math.Pow(10, Power10_prop);

      // di and dr are the imaginary and real parts of the constant added on each iteration. With
      // defaults the constant is 0.3125 + 0.03i; Range 100 raises di to 0.04.
      di = 0.03 + (Range_prop / 10000.0);
      dr = 0.3125 + (Detail_prop / 10000.0);

      int b, g, r, a;
      var quality = Quality_prop;
      // Quality q gives q²+1 samples per pixel: 0 gives one sample at the pixel corner, 5 gives
      // 26.
      var management = (quality * quality) + 1;

      PointF[] coordinates = new PointF[management];

      for (int i = 0; i < management; i++)
      {
        // X is the fractional part of i·q/m and Y is i/m. For q = 2 and m = 5 the five points are
        // (0,0), (0.4,0.2), (0.8,0.4), (0.2,0.6) and (0.6,0.8).
        var value = new PointF((i * quality) / (float)management, i / (float)management);
        value.X -= (int)value.X;
        coordinates[i] = value;
      }

      fxX = EffectX_prop / 10.0;
      fxY = EffectY_prop / 10.0;
      double px = (1 - Offset.First) * dst.Width;
      double py = (1 - Offset.Second) * dst.Height;

      double w = dst.Width;
      double h = dst.Height;

      for (int y = rect.Top; y < rect.Bottom; y++)
      {
        if (IsCancelRequested)
          return;

        for (int x = rect.Left; x < rect.Right; x++)
        {
          b = g = r = a = 0;

          foreach (PointF c in coordinates)
          {
            // Effect calculations here
            double xh = c.X + x;
            double yh = c.Y + y;

            // Rounding a sample offset in [0,1) gives the pixel or its right or lower neighbour.
            // One height or width is added or subtracted, so a neighbour past the edge wraps to
            // row or column 0. Only a single size of overshoot is corrected.
            int sy = (int)(0.50 + yh);
            if (sy < 0)
              sy = sy + src.Height;
            if (sy >= src.Height)
              sy = sy - src.Height;

            int sx = (int)(0.50 + xh);
            if (sx < 0)
              sx = sx + src.Width;
            if (sx >= src.Width)
              sx = sx - src.Width;

            // With Offset (0,0), px equals w, so column w/2 maps to xj = 0 and the edges map to
            // about ±1/z. Offset (1,1) moves that origin to the top-left corner.
            double xj = ((2.00 * sx) - px) / z / w;
            double yj = ((2.00 * sy) - py) / z / h;
            // The point passed to Julia mixes each coordinate with the other, scaled by the aspect
            // ratio h/w, before Heat scales the returned count.
            var j = Heat_prop * Julia(xj - (yj * h / w), yj + (xj * h / w));

            // FromBgra takes blue first, so j − EffectR sets blue and j − EffectB sets red. Each
            // channel clamps to 0..255. For example, j = 200 with Heat 4 gives 800, so the first
            // channel is 32 and the rest are 255. A small j yields transparent black.
            var colorPlus = ColorBgra.FromBgra(Int32Util.ClampToByte((int)(j - EffectR_prop)), Int32Util.ClampToByte((int)(j - EffectG_prop)), Int32Util.ClampToByte((int)(j - EffectB_prop)), Int32Util.ClampToByte((int)(j * 1.25)));
            b += colorPlus.B;
            g += colorPlus.G;
            r += colorPlus.R;
            a += colorPlus.A;
          }

          // Each sum is at most 255 × management, so dividing by management always fits in a byte.
          dst[x, y] = ColorBgra.FromBgra((byte)(b / management), (byte)(g / management), (byte)(r / management), (byte)(a / management));
        }
      }
    }

    /// <summary>
    /// Iterates z ← z² + (dr + di·i) from (x, y) until the count reaches p2 or x²+y² reaches p10,
    /// then adds a fractional term for smooth shading. Example: with p2 = 256, ln p2 ≈ 5.545. A
    /// point escaping at count 10 where fxX·x² + fxY·y² = 10^4 (ln ≈ 9.21) adds 2·5.545/9.21 − 2 ≈
    /// −0.80, returning about 9.2.
    /// </summary>
    private double Julia(double x, double y)
    {
      double j = 0;

      while (j < p2 && (x * x + y * y < p10))
      {
        // Keeps 2x before x is overwritten, because the new y needs the old x: y' = 2xy + di.
        double xt = 2.00 * x;

        x = x * x - y * y + dr;
        y = xt * y + di;
        j++;
      }

      j += (2.0 * Math.Log(p2) / Math.Log(fxX * x * x + fxY * y * y)) - 2.00;

      return j;
    }


    /// <summary>
    /// The host may call this several times with different slices of rois. Each rectangle is
    /// rendered independently, and an empty slice returns at once.
    /// </summary>
    protected override void OnRender(Rectangle[] rois, int startIndex, int length)
    {
      if (length == 0)
        return;

      for (int i = startIndex; i < startIndex + length; ++i)
        Render(DstArgs.Surface, SrcArgs.Surface, rois[i]);
    }
    #endregion
  }
}
