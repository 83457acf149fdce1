/*
 * Paints a fractal texture over the selection. Each pixel is mapped to a point in the plane and
 * run through a fixed rational map until two successive points differ by less than a tolerance, or
 * a depth limit is reached. The step count and the pixel's distance from the selection center then
 * pick a color from three phase-shifted sine waves. Settings flow in this order:
 * OnCreatePropertyCollection defines ranges and defaults, OnCreateConfigUI shapes the dialog, and
 * OnSetRenderInfo copies the token into fields. OnRender then calls Render once per rectangle.
 * Render also writes bgfreq and ang, which Func and Funcb read, so those two must be set before
 * any pixel is colored.
 */
using PaintDotNet;
using PaintDotNet.Effects;
using PaintDotNet.IndirectUI;
using PaintDotNet.PropertySystem;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Reflection;
using System.Globalization;

namespace NewtonFractalEffect
{
  /// <summary>
  /// The attribute gives the host the support-info type and the display name shown for the effect.
  /// </summary>
  [PluginSupportInfo(typeof(PluginSupportInfo), DisplayName = "Newton Fractal")]
  public class NewtonFractalEffectPlugin : PropertyBasedEffect
  {
    /// <summary>
    /// These fields receive their values only in OnSetRenderInfo. Before that they hold the C#
    /// defaults: zero, 0.0 and false.
    /// </summary>
    private int Amount2;
    private int Amount3;
    private double Amount6;
    private bool Amount13;
    private bool Amount14;

    /// <summary>
    /// ang and bgfreq are derived values. Render writes them from Amount12 and Amount11 on every
    /// call, and Func and Funcb read them when picking a color.
    /// </summary>
    private double ang;
    private double bgfreq;
    /// <summary>
    /// These initializers match the defaults in OnCreatePropertyCollection, and OnSetRenderInfo
    /// overwrites them before any render.
    /// </summary>
    private int Amount1 = 16;
    private int Amount4 = 128;
    private double Amount5 = 9.0;
    private double Amount7 = 75.0;
    private double Amount8 = 5.0;
    private int Amount9 = 10;
    private int Amount10 = 50;
    private int Amount11 = 50;
    private double Amount12 = 45.0;

    /// <summary>
    /// This is read once, when the type is initialized, so a later change of UI culture does not
    /// affect the labels or names.
    /// </summary>
    public static string CICC = CultureInfo.CurrentUICulture.EnglishName;

    public static string StaticName
    {
      get
      {
        // Only an EnglishName equal to exactly "French" or "Russian" selects those texts. Any
        // other value, including a culture name with a region in brackets, falls through to
        // English.
        if (CICC == "French")
        {
          return "Fractale de Newton ";
        }
        else if (CICC == "Russian")
        {
          return "Фрактал Ньютона";
        }
        return "Newton Fractal";
      }
    }

    public static Image StaticIcon
    {
      get
      {
        // Loads the PNG resource that is embedded in this assembly, scoped to the class's
        // namespace. A new Bitmap is created on every read.
        return new Bitmap(typeof(NewtonFractalEffectPlugin), "NewtonFractal.png");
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
    /// EffectFlags.Configurable makes the host open the dialog built by OnCreateConfigUI before
    /// rendering.
    /// </summary>
    public NewtonFractalEffectPlugin()
      : base(NewtonFractalEffectPlugin.StaticName, NewtonFractalEffectPlugin.StaticIcon, NewtonFractalEffectPlugin.SubmenuName, EffectFlags.Configurable)
    {
    }

    /// <summary>
    /// These names are the keys shared by the property collection, the UI settings and the token
    /// lookups in OnSetRenderInfo, so all three must use the same member for a setting.
    /// </summary>
    public enum PropertyNames
    {
      Amount1,
      Amount2,
      Amount3,
      Amount4,
      Amount5,
      Amount6,
      Amount7,
      Amount8,
      Amount9,
      Amount10,
      Amount11,
      Amount12,
      Amount13,
      Amount14
    }

    protected override PropertyCollection OnCreatePropertyCollection()
    {
      List<Property> props = new List<Property>();
      // The minimum and maximum here bound the values Render receives. The zoom minimum of 1 keeps
      // zoomFactor above zero, and the exponent maximum of 17 matches the last tolerance case.
      props.Add(new Int32Property(PropertyNames.Amount1, 16, 1, 999999));
      // Pan is stored in hundredths. The range ±9999 becomes an offset of ±99.99 units in fractal
      // coordinates, and the same amount in pixels for the distance that drives the color.
      props.Add(new Int32Property(PropertyNames.Amount2, 0, -9999, 9999));
      props.Add(new Int32Property(PropertyNames.Amount3, 0, -9999, 9999));
      // This is the sine amplitude in Func and Funcb. At 128 a channel spans 0 to 256 before it is
      // clamped, and at 255 the channels saturate at both ends for much of each cycle.
      props.Add(new Int32Property(PropertyNames.Amount4, 128, 0, 255));
      props.Add(new DoubleProperty(PropertyNames.Amount5, 9.0, -100.0, 100.0));
      props.Add(new DoubleProperty(PropertyNames.Amount6, 0.0, -100.0, 100.0));
      props.Add(new DoubleProperty(PropertyNames.Amount7, 75.0, -100.0, 100.0));
      props.Add(new DoubleProperty(PropertyNames.Amount8, 5.0, -100.0, 100.0));
      props.Add(new Int32Property(PropertyNames.Amount9, 10, 0, 17));
      // Depth caps the iteration count. Since counting starts at 1, a depth of 1 runs no steps,
      // and every pixel then gets a count of 1.
      props.Add(new Int32Property(PropertyNames.Amount10, 50, 1, 500));
      props.Add(new Int32Property(PropertyNames.Amount11, 50, 1, 500));
      // Degrees in the range ±180. Render converts this to radians for ang.
      props.Add(new DoubleProperty(PropertyNames.Amount12, 45.0, -180.0, 180.0));
      props.Add(new BooleanProperty(PropertyNames.Amount13, false));
      props.Add(new BooleanProperty(PropertyNames.Amount14, false));
      return new PropertyCollection(props);
    }

    protected override ControlInfo OnCreateConfigUI(PropertyCollection props)
    {
      // Starts from the generated default controls, then adjusts step sizes, decimals, control
      // types and labels one property at a time.
      ControlInfo fractalControlInfo = CreateDefaultConfigUI(props);
      fractalControlInfo.SetPropertyControlValue(PropertyNames.Amount1, ControlInfoPropertyNames.LargeChangeValue, 10);
      fractalControlInfo.SetPropertyControlValue(PropertyNames.Amount1, ControlInfoPropertyNames.SmallChangeValue, 1);
      fractalControlInfo.SetPropertyControlValue(PropertyNames.Amount1, ControlInfoPropertyNames.UpDownIncrement, 5);
      fractalControlInfo.SetPropertyControlValue(PropertyNames.Amount5, ControlInfoPropertyNames.LargeChangeValue, 1.0);
      fractalControlInfo.SetPropertyControlValue(PropertyNames.Amount5, ControlInfoPropertyNames.SmallChangeValue, 0.1);
      fractalControlInfo.SetPropertyControlValue(PropertyNames.Amount5, ControlInfoPropertyNames.UpDownIncrement, 0.5);
      fractalControlInfo.SetPropertyControlValue(PropertyNames.Amount5, ControlInfoPropertyNames.DecimalPlaces, 3);
      fractalControlInfo.SetPropertyControlValue(PropertyNames.Amount6, ControlInfoPropertyNames.LargeChangeValue, 1.0);
      fractalControlInfo.SetPropertyControlValue(PropertyNames.Amount6, ControlInfoPropertyNames.SmallChangeValue, 0.1);
      fractalControlInfo.SetPropertyControlValue(PropertyNames.Amount6, ControlInfoPropertyNames.UpDownIncrement, 0.5);
      fractalControlInfo.SetPropertyControlValue(PropertyNames.Amount6, ControlInfoPropertyNames.DecimalPlaces, 3);
      fractalControlInfo.SetPropertyControlValue(PropertyNames.Amount7, ControlInfoPropertyNames.LargeChangeValue, 1.0);
      fractalControlInfo.SetPropertyControlValue(PropertyNames.Amount7, ControlInfoPropertyNames.SmallChangeValue, 0.1);
      fractalControlInfo.SetPropertyControlValue(PropertyNames.Amount7, ControlInfoPropertyNames.UpDownIncrement, 0.5);
      fractalControlInfo.SetPropertyControlValue(PropertyNames.Amount7, ControlInfoPropertyNames.DecimalPlaces, 3);
      fractalControlInfo.SetPropertyControlValue(PropertyNames.Amount8, ControlInfoPropertyNames.LargeChangeValue, 1.0);
      fractalControlInfo.SetPropertyControlValue(PropertyNames.Amount8, ControlInfoPropertyNames.SmallChangeValue, 0.1);
      fractalControlInfo.SetPropertyControlValue(PropertyNames.Amount8, ControlInfoPropertyNames.UpDownIncrement, 0.5);
      fractalControlInfo.SetPropertyControlValue(PropertyNames.Amount8, ControlInfoPropertyNames.DecimalPlaces, 3);
      fractalControlInfo.SetPropertyControlType(PropertyNames.Amount12, PropertyControlType.AngleChooser);
      fractalControlInfo.SetPropertyControlValue(PropertyNames.Amount12, ControlInfoPropertyNames.DecimalPlaces, 1);
      // Clearing these labels means the boxes for Amount6 to Amount8 sit unlabeled under the
      // single "A / B / C / D" caption of Amount5. It also means the two check boxes show only the
      // Description text set below.
      fractalControlInfo.SetPropertyControlValue(PropertyNames.Amount13, ControlInfoPropertyNames.DisplayName, string.Empty);
      fractalControlInfo.SetPropertyControlValue(PropertyNames.Amount14, ControlInfoPropertyNames.DisplayName, string.Empty);
      fractalControlInfo.SetPropertyControlValue(PropertyNames.Amount6, ControlInfoPropertyNames.DisplayName, string.Empty);
      fractalControlInfo.SetPropertyControlValue(PropertyNames.Amount7, ControlInfoPropertyNames.DisplayName, string.Empty);
      fractalControlInfo.SetPropertyControlValue(PropertyNames.Amount8, ControlInfoPropertyNames.DisplayName, string.Empty);

      // These two colors set the gradient drawn on the slider for each of the four factor
      // controls.
      fractalControlInfo.SetPropertyControlValue(PropertyNames.Amount5, ControlInfoPropertyNames.ColorWheelSchemeColors, new ColorBgra[]
      {
            ColorBgra.FromBgr(150, 150, 240),
            ColorBgra.FromBgr(240, 150, 150)
      });

      fractalControlInfo.SetPropertyControlValue(PropertyNames.Amount6, ControlInfoPropertyNames.ColorWheelSchemeColors, new ColorBgra[]
      {
            ColorBgra.FromBgr(150, 150, 240),
            ColorBgra.FromBgr(240, 150, 150)
      });

      fractalControlInfo.SetPropertyControlValue(PropertyNames.Amount7, ControlInfoPropertyNames.ColorWheelSchemeColors, new ColorBgra[]
      {
            ColorBgra.FromBgr(150, 150, 240),
            ColorBgra.FromBgr(240, 150, 150)
      });

      fractalControlInfo.SetPropertyControlValue(PropertyNames.Amount8, ControlInfoPropertyNames.ColorWheelSchemeColors, new ColorBgra[]
      {
            ColorBgra.FromBgr(150, 150, 240),
            ColorBgra.FromBgr(240, 150, 150)
      });

      // Same culture test as StaticName. Only the listed properties get a localized caption; the
      // rest keep the default or an empty label.
      if (CICC == "French")
      {
        fractalControlInfo.SetPropertyControlValue(PropertyNames.Amount1, ControlInfoPropertyNames.DisplayName, "Zoom");
        fractalControlInfo.SetPropertyControlValue(PropertyNames.Amount2, ControlInfoPropertyNames.DisplayName, "Déplacement Horizontal");
        fractalControlInfo.SetPropertyControlValue(PropertyNames.Amount3, ControlInfoPropertyNames.DisplayName, "Déplacement Vertical");
        fractalControlInfo.SetPropertyControlValue(PropertyNames.Amount4, ControlInfoPropertyNames.DisplayName, "Interval de couleurs");
        fractalControlInfo.SetPropertyControlValue(PropertyNames.Amount5, ControlInfoPropertyNames.DisplayName, "Coef A / B / C / D");
        fractalControlInfo.SetPropertyControlValue(PropertyNames.Amount9, ControlInfoPropertyNames.DisplayName, "Exposant");
        fractalControlInfo.SetPropertyControlValue(PropertyNames.Amount10, ControlInfoPropertyNames.DisplayName, "Profondeur");
        fractalControlInfo.SetPropertyControlValue(PropertyNames.Amount11, ControlInfoPropertyNames.DisplayName, "Fréquence arrière-plan");
        fractalControlInfo.SetPropertyControlValue(PropertyNames.Amount12, ControlInfoPropertyNames.DisplayName, "Angle de couleur");
        fractalControlInfo.SetPropertyControlValue(PropertyNames.Amount13, ControlInfoPropertyNames.Description, "Fonction alternative de couleur");
        fractalControlInfo.SetPropertyControlValue(PropertyNames.Amount14, ControlInfoPropertyNames.Description, "Symétrie");
      }
      else if (CICC == "Russian")
      {
        fractalControlInfo.SetPropertyControlValue(PropertyNames.Amount1, ControlInfoPropertyNames.DisplayName, "Масштаб");
        fractalControlInfo.SetPropertyControlValue(PropertyNames.Amount2, ControlInfoPropertyNames.DisplayName, "Смещение по горизонтали");
        fractalControlInfo.SetPropertyControlValue(PropertyNames.Amount3, ControlInfoPropertyNames.DisplayName, "Смещение по вертикали");
        fractalControlInfo.SetPropertyControlValue(PropertyNames.Amount4, ControlInfoPropertyNames.DisplayName, "Шкала цветов");
        fractalControlInfo.SetPropertyControlValue(PropertyNames.Amount5, ControlInfoPropertyNames.DisplayName, "Коэффициент A / B / C / D");
        fractalControlInfo.SetPropertyControlValue(PropertyNames.Amount9, ControlInfoPropertyNames.DisplayName, "Экспонента");
        fractalControlInfo.SetPropertyControlValue(PropertyNames.Amount10, ControlInfoPropertyNames.DisplayName, "Глубина");
        fractalControlInfo.SetPropertyControlValue(PropertyNames.Amount11, ControlInfoPropertyNames.DisplayName, "Частота фона");
        fractalControlInfo.SetPropertyControlValue(PropertyNames.Amount12, ControlInfoPropertyNames.DisplayName, "Цветовой угол");
        fractalControlInfo.SetPropertyControlValue(PropertyNames.Amount13, ControlInfoPropertyNames.Description, "Альтернативная функция цвета");
        fractalControlInfo.SetPropertyControlValue(PropertyNames.Amount14, ControlInfoPropertyNames.Description, "Симметрия");
      }
      else
      {
        fractalControlInfo.SetPropertyControlValue(PropertyNames.Amount1, ControlInfoPropertyNames.DisplayName, "Zoom");
        fractalControlInfo.SetPropertyControlValue(PropertyNames.Amount2, ControlInfoPropertyNames.DisplayName, "Horizontal pan");
        fractalControlInfo.SetPropertyControlValue(PropertyNames.Amount3, ControlInfoPropertyNames.DisplayName, "Vertical pan");
        fractalControlInfo.SetPropertyControlValue(PropertyNames.Amount4, ControlInfoPropertyNames.DisplayName, "Range of Colors");
        fractalControlInfo.SetPropertyControlValue(PropertyNames.Amount5, ControlInfoPropertyNames.DisplayName, "Factor A / B / C / D");
        fractalControlInfo.SetPropertyControlValue(PropertyNames.Amount9, ControlInfoPropertyNames.DisplayName, "Exponent");
        fractalControlInfo.SetPropertyControlValue(PropertyNames.Amount10, ControlInfoPropertyNames.DisplayName, "Depth");
        fractalControlInfo.SetPropertyControlValue(PropertyNames.Amount11, ControlInfoPropertyNames.DisplayName, "Background frequency");
        fractalControlInfo.SetPropertyControlValue(PropertyNames.Amount12, ControlInfoPropertyNames.DisplayName, "Color angle");
        fractalControlInfo.SetPropertyControlValue(PropertyNames.Amount13, ControlInfoPropertyNames.Description, "Alternate color function");
        fractalControlInfo.SetPropertyControlValue(PropertyNames.Amount14, ControlInfoPropertyNames.Description, "Symmetry");
      }
      return fractalControlInfo;
    }

    protected override void OnSetRenderInfo(PropertyBasedEffectConfigToken newToken, RenderArgs dstArgs, RenderArgs srcArgs)
    {
      // Every setting is copied from the token into a field here, so Render works only from fields
      // and never reads the token.
      Amount1 = newToken.GetProperty<Int32Property>(PropertyNames.Amount1).Value;
      Amount2 = newToken.GetProperty<Int32Property>(PropertyNames.Amount2).Value;
      Amount3 = newToken.GetProperty<Int32Property>(PropertyNames.Amount3).Value;
      Amount4 = newToken.GetProperty<Int32Property>(PropertyNames.Amount4).Value;
      Amount5 = newToken.GetProperty<DoubleProperty>(PropertyNames.Amount5).Value;
      Amount6 = newToken.GetProperty<DoubleProperty>(PropertyNames.Amount6).Value;
      Amount7 = newToken.GetProperty<DoubleProperty>(PropertyNames.Amount7).Value;
      Amount8 = newToken.GetProperty<DoubleProperty>(PropertyNames.Amount8).Value;
      Amount9 = newToken.GetProperty<Int32Property>(PropertyNames.Amount9).Value;
      Amount10 = newToken.GetProperty<Int32Property>(PropertyNames.Amount10).Value;
      Amount11 = newToken.GetProperty<Int32Property>(PropertyNames.Amount11).Value;
      Amount12 = newToken.GetProperty<DoubleProperty>(PropertyNames.Amount12).Value;
      Amount13 = newToken.GetProperty<BooleanProperty>(PropertyNames.Amount13).Value;
      Amount14 = newToken.GetProperty<BooleanProperty>(PropertyNames.Amount14).Value;
      base.OnSetRenderInfo(newToken, dstArgs, srcArgs);
    }

    protected override void OnCustomizeConfigUIWindowProperties(PropertyCollection props)
    {
      props[ControlInfoPropertyNames.WindowHelpContentType].Value = WindowHelpContentType.PlainText;
      // The version comes from the executing assembly, while the description comes from the
      // assembly of PluginSupportInfo. The description lookup needs an
      // AssemblyDescriptionAttribute to be present, or dereferencing it fails.
      Version v = Assembly.GetExecutingAssembly().GetName().Version;
      Assembly currentAssembly = typeof(PluginSupportInfo).Assembly;
      AssemblyDescriptionAttribute assemblyDescAttr = (AssemblyDescriptionAttribute)Attribute.GetCustomAttribute(currentAssembly, typeof(AssemblyDescriptionAttribute));
      string assemblyDescription = " V" + v.Major.ToString() + "." + v.Minor.ToString() + "." + v.Build.ToString() + "." + v.Revision.ToString() + "\n\n" + assemblyDescAttr.Description + "\n";

      if (CICC == "French")
      {
        props[ControlInfoPropertyNames.WindowTitle].Value = "Texture Newton Fractal";
        props[ControlInfoPropertyNames.WindowHelpContent].Value = "Texture Newton Fractal " + assemblyDescription + "\nCopyright ©2017 Sample Author\nTous droits réservés.";
      }
      else if (CICC == "Russian")
      {
        props[ControlInfoPropertyNames.WindowTitle].Value = "Структура фрактала Ньютона";
        props[ControlInfoPropertyNames.WindowHelpContent].Value = "Фрактал Ньютона " + assemblyDescription + "\nCopyright ©Sample Author, 2017\nВсе права защищены.";
      }
      else
      {
        props[ControlInfoPropertyNames.WindowTitle].Value = "Newton Fractal Texture";
        props[ControlInfoPropertyNames.WindowHelpContent].Value = "Newton Fractal Texture " + assemblyDescription + "\nCopyright ©2017 Sample Author\nAll rights reserved.";
      }

      base.OnCustomizeConfigUIWindowProperties(props);
    }

    protected override void OnRender(Rectangle[] rois, int startIndex, int length)
    {
      if (length == 0)
        return;
      // Renders rois[startIndex] through rois[startIndex + length - 1], each on its own. Each
      // rectangle's result depends only on the settings and the selection bounds, never on other
      // rectangles.
      for (int index = startIndex; index < startIndex + length; ++index)
        this.Render(this.DstArgs.Surface, this.SrcArgs.Surface, rois[index]);
    }

    private void Render(Surface dst, Surface src, Rectangle rect)
    {
      // All mapping is relative to the selection's bounding box, not the rectangle being rendered,
      // so the pattern stays continuous across rectangles.
      Rectangle selection = EnvironmentParameters.GetSelection(src.Bounds).GetBoundsInt();
      double zoomFactor = (double)this.Amount1 / 100.0;
      // The base factor stays near 0.889. Amount6 is limited to ±100, so baseFactor runs from
      // 0.78888888 to 0.98888888.
      double baseFactor = 0.88888888 + this.Amount6 / 1000.0;
      double factorC = this.Amount7 / 10.0;
      double factorD = this.Amount8 / 10.0;
      // Amount11, ranging from 1 to 500, gives a frequency from 0.01 to 5 that scales the whole
      // sine phase.
      this.bgfreq = (double)this.Amount11 / 100.0;
      // For example, 45 degrees becomes about 0.785 radians, and the ±180 range maps to ±π.
      this.ang = this.Amount12 * Math.PI / 180.0;
      long selectionWidth = (long)(selection.Right - selection.Left);
      long selectionHeight = (long)(selection.Bottom - selection.Top);
      int iterationCount = 0;
      double tolerance = 1.0;
      // The tolerance is 10 to the power of minus Amount9. The property range of 0 to 17 is
      // matched case for case, so the initial 1.0 is used only when Amount9 is 0. For example, the
      // default of 10 gives 1E-10.
      switch (this.Amount9)
      {
        case 0:
          tolerance = 1.0;
          break;

        case 1:
          tolerance = 0.1;
          break;

        case 2:
          tolerance = 0.01;
          break;

        case 3:
          tolerance = 0.001;
          break;

        case 4:
          tolerance = 0.0001;
          break;

        case 5:
          tolerance = 1E-05;
          break;

        case 6:
          tolerance = 1E-06;
          break;

        case 7:
          tolerance = 1E-07;
          break;

        case 8:
          tolerance = 1E-08;
          break;

        case 9:
          tolerance = 1E-09;
          break;

        case 10:
          tolerance = 1E-10;
          break;

        case 11:
          tolerance = 1E-11;
          break;

        case 12:
          tolerance = 1E-12;
          break;

        case 13:
          tolerance = 1E-13;
          break;

        case 14:
          tolerance = 1E-14;
          break;

        case 15:
          tolerance = 1E-15;
          break;

        case 16:
          tolerance = 1E-16;
          break;

        case 17:
          tolerance = 1E-17;
          break;
      }
      for (int y = rect.Top; y < rect.Bottom; ++y)
      {
        // Cancellation is checked once per row, so a cancel takes effect after at most one row of
        // work.
        if (this.IsCancelRequested)
          return;
        // dy and dx measure pixel distance from the selection center, shifted by the pan in
        // hundredths of a pixel. They feed only the color, not the orbit.
        double dy = y - selection.Top - selectionHeight / 2L - this.Amount3 / 100.0;
        double dySquared = dy * dy;
        for (int x = rect.Left; x < rect.Right; ++x)
        {
          ColorBgra color = src[x, y];
          double dx = x - selection.Left - selectionWidth / 2L - this.Amount2 / 100.0;
          double dxSquared = dx * dx;
          // This maps a pixel to fractal coordinates. With a 1000-pixel-wide selection and zoom
          // 16, the right edge gives 500 * 100 / (0.16 * 1000) = 312.5, minus the pan / 100.
          // selectionWidth / 2L is integer division, so a 101-pixel width centers on 50.
          double orbitX = (x - selection.Left - selectionWidth / 2L) * 100.0 / (zoomFactor * (double)selectionWidth) - this.Amount2 / 100.0;
          double orbitY = (y - selection.Top - selectionHeight / 2L) * 100.0 / (zoomFactor * (double)selectionHeight) - this.Amount3 / 100.0;
          // The count starts at 1. If the first step already converges, the break comes before the
          // increment and the count stays 1. The largest possible value is Amount10.
          int iteration = 1;
          while (iteration < this.Amount10)
          {
            double xPow2 = orbitX * orbitX;
            double xPow3 = xPow2 * orbitX;
            double xPow4 = xPow3 * orbitX;
            double xPow5 = xPow4 * orbitX;
            double xPow6 = xPow5 * orbitX;
            double xPow7 = xPow6 * orbitX;
            double xPow8 = xPow7 * orbitX;
            double yPow2 = orbitY * orbitY;
            double yPow3 = yPow2 * orbitY;
            double yPow4 = yPow3 * orbitY;
            double yPow5 = yPow4 * orbitY;
            double yPow6 = yPow5 * orbitY;
            double yPow7 = yPow6 * orbitY;
            double yPow8 = yPow7 * orbitY;
            // halfSquaredRadiusPow8 is half the squared radius raised to the eighth power by three
            // squarings. For orbitX = orbitY = 1 it is 1, and for orbitX = orbitY = 2 it is
            // 4^8 = 65536.
            double halfSquaredRadius = (xPow2 + yPow2) / 2.0;
            double halfSquaredRadiusPow8 = halfSquaredRadius * halfSquaredRadius;
            halfSquaredRadiusPow8 *= halfSquaredRadiusPow8;
            halfSquaredRadiusPow8 *= halfSquaredRadiusPow8;
            // Both products depend only on the settings, not on the orbit. With the defaults (A =
            // 9, factorC = 7.5, factorD = 0.5), productAC = 67.5 and productACD = 33.75.
            double productAC = factorC * (double)this.Amount5;
            double productACD = productAC * factorD;
            // The numerator and the divisor are both of degree 8, so the added term depends only
            // on the direction of the point, not its distance. Each step therefore shrinks the
            // point by baseFactor and adds a bounded offset. With the defaults, (1, 1) maps to
            // (0.8889 + 18.875, 0.8889) = (19.76, 0.889). At (0, 0) the divisor is zero, which
            // gives NaN, so the test below never passes and the loop runs to the depth limit.
            double nextY = baseFactor * orbitY - ((double)this.Amount5 * xPow7 * orbitY - productAC * xPow5 * yPow3 + productAC * xPow3 * yPow5 - (double)this.Amount5 * orbitX * yPow7) / halfSquaredRadiusPow8;
            double nextX = baseFactor * orbitX + (xPow8 - productACD * xPow6 * yPow2 + 2.5 * productACD * xPow4 * yPow4 - productACD * xPow2 * yPow6 + yPow8) / halfSquaredRadiusPow8;
            // Both coordinates must move by less than the tolerance in the same step. With a
            // tolerance of 1, any small step stops the loop at once.
            if (Math.Abs(nextX - orbitX) < tolerance && Math.Abs(nextY - orbitY) < tolerance)
              break;
            orbitX = nextX;
            orbitY = nextY;
            ++iteration;
          }
          // Without the symmetry option this raw count is what gets colored.
          iterationCount = iteration;
          if (this.Amount14)
          {
            // This negates the pixel's offset from the center before subtracting the same pan. For
            // a 1000-pixel width with Left at 0, x = 0 gives an offset of -500 here instead of the
            // original -500's mirror... that is, +500 here versus -500 for the original point. For
            // an odd width the negated offset is off by one pixel.
            double mirrorX = (selection.Right - x - selectionWidth / 2L) * 100.0 / (zoomFactor * (double)selectionWidth) - this.Amount2 / 100.0;
            double mirrorY = (selection.Bottom - y - selectionHeight / 2L) * 100.0 / (zoomFactor * (double)selectionHeight) - this.Amount3 / 100.0;
            int mirrorIteration = 1;
            double nextMirrorY;
            double nextMirrorX;
            while (mirrorIteration < Amount10)
            {
              double mirrorXPow2 = mirrorX * mirrorX;
              double mirrorXPow3 = mirrorXPow2 * mirrorX;
              double mirrorXPow4 = mirrorXPow3 * mirrorX;
              double mirrorXPow5 = mirrorXPow4 * mirrorX;
              double mirrorXPow6 = mirrorXPow5 * mirrorX;
              double mirrorXPow7 = mirrorXPow6 * mirrorX;
              double mirrorXPow8 = mirrorXPow7 * mirrorX;
              double mirrorYPow2 = mirrorY * mirrorY;
              double mirrorYPow3 = mirrorYPow2 * mirrorY;
              double mirrorYPow4 = mirrorYPow3 * mirrorY;
              double mirrorYPow5 = mirrorYPow4 * mirrorY;
              double mirrorYPow6 = mirrorYPow5 * mirrorY;
              double mirrorYPow7 = mirrorYPow6 * mirrorY;
              double mirrorYPow8 = mirrorYPow7 * mirrorY;
              double mirrorHalfSquaredRadius = (mirrorXPow2 + mirrorYPow2) / 2.0;
              double mirrorHalfSquaredRadiusPow8 = mirrorHalfSquaredRadius * mirrorHalfSquaredRadius;
              mirrorHalfSquaredRadiusPow8 *= mirrorHalfSquaredRadiusPow8;
              mirrorHalfSquaredRadiusPow8 *= mirrorHalfSquaredRadiusPow8;
              double mirrorProductAC = factorC * (double)this.Amount5;
              double mirrorProductACD = mirrorProductAC * factorD;
              nextMirrorY = baseFactor * mirrorY - ((double)this.Amount5 * mirrorXPow7 * mirrorY - mirrorProductAC * mirrorXPow5 * mirrorYPow3 + mirrorProductAC * mirrorXPow3 * mirrorYPow5 - (double)this.Amount5 * mirrorX * mirrorYPow7) / mirrorHalfSquaredRadiusPow8;
              nextMirrorX = baseFactor * mirrorX + (mirrorXPow8 - mirrorProductACD * mirrorXPow6 * mirrorYPow2 + 2.5 * mirrorProductACD * mirrorXPow4 * mirrorYPow4 - mirrorProductACD * mirrorXPow2 * mirrorYPow6 + mirrorYPow8) / mirrorHalfSquaredRadiusPow8;
              // This is the main loop's test inverted. When a difference is NaN, both comparisons
              // are false, so this loop ends instead of running on.
              if (Math.Abs(nextMirrorX - mirrorX) >= tolerance || Math.Abs(nextMirrorY - mirrorY) >= tolerance)
              {
                ++mirrorIteration;
                mirrorX = nextMirrorX;
                mirrorY = nextMirrorY;
              }
              else
                break;
            }
            // The two counts are averaged with integer division. For example, 7 and 10 give 8,
            // which makes mirrored pixels tend toward similar colors.
            iterationCount += mirrorIteration;
            iterationCount /= 2;
          }
          // Amount13 chooses Func, and the default is Funcb. Both take the same pixel distance and
          // step count and differ only in how they build the phase.
          ColorBgra ch = this.Amount13 ? this.Func(Math.Sqrt(dxSquared + dySquared), (double)iterationCount) : this.Funcb(Math.Sqrt(dxSquared + dySquared), (double)iterationCount);
          dst[x, y] = ch;
        }
      }
    }

    /// <summary>
    /// Funcb treats the step count t as radians and the distance w as degrees, so each extra step
    /// shifts the hue strongly while distance changes it slowly.
    /// </summary>
    private ColorBgra Funcb(double w, double t)
    {
      double d = this.bgfreq * (this.ang + t + w * Math.PI / 180.0);
      // The three channels are 128 plus Amount4 times sin d, cos d and -sin d, truncated and then
      // clamped to 0 to 255. With Amount4 = 128, bgfreq = 0.5, ang = 45° (about 0.785), t = 3 and
      // w = 0: d = 1.893, blue = 249, green = 87 and red = 6.
      return ColorBgra.FromBgr(Int32Util.ClampToByte((int) (128.0 + (double) this.Amount4 * Math.Sin(d))), Int32Util.ClampToByte((int) (128.0 + (double) this.Amount4 * Math.Sin(1.5707963267948966 + d))), Int32Util.ClampToByte((int) (128.0 + (double) this.Amount4 * Math.Sin(Math.PI + d))));
    }

    /// <summary>
    /// Func converts the sum of the step count and the distance from degrees together. A step then
    /// moves the phase only about 0.0175 times bgfreq, which gives broad, slowly changing bands.
    /// </summary>
    private ColorBgra Func(double w, double t)
    {
      double d = this.bgfreq * (this.ang + (t + w) * Math.PI / 180.0);
      return ColorBgra.FromBgr(Int32Util.ClampToByte((int)(128.0 + (double) this.Amount4 * Math.Sin(d))), Int32Util.ClampToByte((int)(128.0 + (double) this.Amount4 * Math.Sin(1.5707963267948966 + d))), Int32Util.ClampToByte((int)(128.0 + (double) this.Amount4 * Math.Sin(Math.PI + d))));
    }
  }
}
