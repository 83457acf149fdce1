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
  [PluginSupportInfo(typeof(PluginSupportInfo), DisplayName = "Newton Fractal")]
  public class NewtonFractalEffectPlugin : PropertyBasedEffect
  {
    private int Amount2;
    private int Amount3;
    private double Amount6;
    private bool Amount13;
    private bool Amount14;

    private double ang;
    private double bgfreq;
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
    /// The culture name is read once when the type loads. It must equal "French" or "Russian"
    /// exactly, so only the neutral culture names match; region-qualified names fall back to
    /// English.
    /// </summary>
    public static string CICC = CultureInfo.CurrentUICulture.EnglishName;

    public static string StaticName
    {
      get
      {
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
        // This loads an embedded resource named relative to this type's namespace, and builds a
        // new bitmap on each access.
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


    public NewtonFractalEffectPlugin()
      : base(NewtonFractalEffectPlugin.StaticName, NewtonFractalEffectPlugin.StaticIcon, NewtonFractalEffectPlugin.SubmenuName, EffectFlags.Configurable)
    {
    }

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
      List<Property> list = new List<Property>();
      // The minimum and maximum here bound the values Render receives. The zoom minimum of 1 keeps
      // num3 above zero, and the exponent maximum of 17 matches the last tolerance case.
      list.Add(new Int32Property(PropertyNames.Amount1, 16, 1, 999999));
      list.Add(new Int32Property(PropertyNames.Amount2, 0, -9999, 9999));
      list.Add(new Int32Property(PropertyNames.Amount3, 0, -9999, 9999));
      list.Add(new Int32Property(PropertyNames.Amount4, 128, 0, 255));
      list.Add(new DoubleProperty(PropertyNames.Amount5, 9.0, -100.0, 100.0));
      list.Add(new DoubleProperty(PropertyNames.Amount6, 0.0, -100.0, 100.0));
      list.Add(new DoubleProperty(PropertyNames.Amount7, 75.0, -100.0, 100.0));
      list.Add(new DoubleProperty(PropertyNames.Amount8, 5.0, -100.0, 100.0));
      list.Add(new Int32Property(PropertyNames.Amount9, 10, 0, 17));
      list.Add(new Int32Property(PropertyNames.Amount10, 50, 1, 500));
      list.Add(new Int32Property(PropertyNames.Amount11, 50, 1, 500));
      list.Add(new DoubleProperty(PropertyNames.Amount12, 45.0, -180.0, 180.0));
      list.Add(new BooleanProperty(PropertyNames.Amount13, false));
      list.Add(new BooleanProperty(PropertyNames.Amount14, false));
      return new PropertyCollection(list);
    }

    protected override ControlInfo OnCreateConfigUI(PropertyCollection props)
    {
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
      // The checkboxes get no heading. Their text comes from Description, which is shown beside
      // the box.
      fractalControlInfo.SetPropertyControlValue(PropertyNames.Amount13, ControlInfoPropertyNames.DisplayName, string.Empty);
      fractalControlInfo.SetPropertyControlValue(PropertyNames.Amount14, ControlInfoPropertyNames.DisplayName, string.Empty);
      // Amounts 6 to 8 have no heading of their own, so they sit under Amount5's label, which
      // names all four factors A / B / C / D.
      fractalControlInfo.SetPropertyControlValue(PropertyNames.Amount6, ControlInfoPropertyNames.DisplayName, string.Empty);
      fractalControlInfo.SetPropertyControlValue(PropertyNames.Amount7, ControlInfoPropertyNames.DisplayName, string.Empty);
      fractalControlInfo.SetPropertyControlValue(PropertyNames.Amount8, ControlInfoPropertyNames.DisplayName, string.Empty);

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
      // The token's values are copied into fields here, before any render call. Render reads only
      // these fields, so a new property must be copied here as well.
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
      // The base call comes after the fields are set, keeping the base class's handling after this
      // state is ready.
      base.OnSetRenderInfo(newToken, dstArgs, srcArgs);
    }

    protected override void OnCustomizeConfigUIWindowProperties(PropertyCollection props)
    {
      props[ControlInfoPropertyNames.WindowHelpContentType].Value = WindowHelpContentType.PlainText;
      Version v = Assembly.GetExecutingAssembly().GetName().Version;
      Assembly currentAssembly = typeof(PluginSupportInfo).Assembly;
      AssemblyDescriptionAttribute assemblyDescAttr = (AssemblyDescriptionAttribute)Attribute.GetCustomAttribute(currentAssembly, typeof(AssemblyDescriptionAttribute));
      // The version is formatted as " V" plus the four numbers joined by dots, followed by the
      // assembly description between blank lines.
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

    /// <summary>
    /// Paint.NET may hand this method a slice of the rectangle list; only the entries from
    /// startIndex to startIndex + length are drawn, and an empty slice returns at once.
    /// </summary>
    protected override void OnRender(Rectangle[] rois, int startIndex, int length)
    {
      if (length == 0)
        return;
      for (int index = startIndex; index < startIndex + length; ++index)
        this.Render(this.DstArgs.Surface, this.SrcArgs.Surface, rois[index]);
    }

    private void Render(Surface dst, Surface src, Rectangle rect)
    {
      // Centering uses the whole selection's bounds, not the tile rect, so every tile shares one
      // origin and the texture has no seams between tiles.
      Rectangle selection = EnvironmentParameters.GetSelection(src.Bounds).GetBoundsInt();
      // The zoom percentage becomes a plain factor; the default of 16 gives 0.16.
      double num3 = (double)this.Amount1 / 100.0;
      // The base factor stays near 0.889. Amount6 is limited to ±100, so num4 runs from 0.78888888
      // to 0.98888888.
      double num4 = 0.88888888 + this.Amount6 / 1000.0;
      double num5 = this.Amount7 / 10.0;
      double num6 = this.Amount8 / 10.0;
      // The percentage becomes a factor; the default of 50 gives 0.5. The angle is converted from
      // degrees to radians.
      this.bgfreq = (double)this.Amount11 / 100.0;
      this.ang = this.Amount12 * Math.PI / 180.0;
      long num7 = (long)(selection.Right - selection.Left);
      long num8 = (long)(selection.Bottom - selection.Top);
      int num10 = 0;
      double num11 = 1.0;
      // The tolerance is 10 to the power of minus Amount9. The property is limited to 0..17, so
      // every allowed value has a case. A setting of 10 stops at 1E-10; 0 stops as soon as both
      // coordinates move less than 1.
      switch (this.Amount9)
      {
        case 0:
          num11 = 1.0;
          break;

        case 1:
          num11 = 0.1;
          break;

        case 2:
          num11 = 0.01;
          break;

        case 3:
          num11 = 0.001;
          break;

        case 4:
          num11 = 0.0001;
          break;

        case 5:
          num11 = 1E-05;
          break;

        case 6:
          num11 = 1E-06;
          break;

        case 7:
          num11 = 1E-07;
          break;

        case 8:
          num11 = 1E-08;
          break;

        case 9:
          num11 = 1E-09;
          break;

        case 10:
          num11 = 1E-10;
          break;

        case 11:
          num11 = 1E-11;
          break;

        case 12:
          num11 = 1E-12;
          break;

        case 13:
          num11 = 1E-13;
          break;

        case 14:
          num11 = 1E-14;
          break;

        case 15:
          num11 = 1E-15;
          break;

        case 16:
          num11 = 1E-16;
          break;

        case 17:
          num11 = 1E-17;
          break;
      }
      for (int index1 = rect.Top; index1 < rect.Bottom; ++index1)
      {
        // Cancellation is checked once per row, so a long depth setting still stops within one
        // row.
        if (this.IsCancelRequested)
          return;
        // This is the pixel's vertical offset from the selection center, shifted by the pan / 100.
        // It feeds only the radial term passed to the color function, not the iteration.
        double num12 = index1 - selection.Top - num8 / 2L - this.Amount3 / 100.0;
        double num13 = num12 * num12;
        for (int index2 = rect.Left; index2 < rect.Right; ++index2)
        {
          ColorBgra color = src[index2, index1];
          double num14 = index2 - selection.Left - num7 / 2L - this.Amount2 / 100.0;
          double num15 = num14 * num14;
          // This maps a pixel to fractal coordinates. With a 1000-pixel-wide selection and zoom
          // 16, the right edge gives 500 * 100 / (0.16 * 1000) = 312.5, minus the pan / 100. num7
          // / 2L is integer division, so a 101-pixel width centers on 50.
          double x1 = (index2 - selection.Left - num7 / 2L) * 100.0 / (num3 * (double)num7) - this.Amount2 / 100.0;
          double x2 = (index1 - selection.Top - num8 / 2L) * 100.0 / (num3 * (double)num8) - this.Amount3 / 100.0;
          // The count starts at 1 and the loop runs while it is below Amount10. A depth of 1
          // therefore does no iteration and yields 1; otherwise the count ends between 1 and
          // Amount10.
          int index3 = 1;
          while (index3 < this.Amount10)
          {
            double num16 = x1 * x1;
            double num17 = num16 * x1;
            double num18 = num17 * x1;
            double num19 = num18 * x1;
            double num20 = num19 * x1;
            double num21 = num20 * x1;
            double num22 = num21 * x1;
            double num23 = x2 * x2;
            double num24 = num23 * x2;
            double num25 = num24 * x2;
            double num26 = num25 * x2;
            double num27 = num26 * x2;
            double num28 = num27 * x2;
            double num29 = num28 * x2;
            // num31 is half the squared radius raised to the eighth power by three squarings. For
            // x = y = 1 it is 1, and for x = y = 2 it is 4^8 = 65536.
            double num30 = (num16 + num23) / 2.0;
            double num31 = num30 * num30;
            num31 *= num31;
            num31 *= num31;
            // Both products depend only on the settings, not on the orbit. With the defaults (A =
            // 9, num5 = 7.5, num6 = 0.5), num32 = 67.5 and num33 = 33.75.
            double num32 = num5 * (double)this.Amount5;
            double num33 = num32 * num6;
            double num34 = num4 * x2 - ((double)this.Amount5 * num21 * x2 - num32 * num19 * num24 + num32 * num17 * num26 - (double)this.Amount5 * x1 * num28) / num31;
            double num35 = num4 * x1 + (num22 - num33 * num20 * num23 + 2.5 * num33 * num18 * num25 - num33 * num16 * num27 + num29) / num31;
            // The orbit stops only when both components have moved less than the tolerance in this
            // step. Otherwise it moves to the new point and counts one more iteration.
            if (Math.Abs(num35 - x1) < num11 && Math.Abs(num34 - x2) < num11)
              break;
            x1 = num35;
            x2 = num34;
            ++index3;
          }
          // The iteration count is the value the color functions turn into a hue phase.
          num10 = index3;
          // With symmetry on, a second orbit starts from the pixel mirrored through the
          // selection's far edges. Its count is averaged with the first by integer division, so 7
          // and 10 give 8.
          if (this.Amount14)
          {
            double x3 = (selection.Right - index2 - num7 / 2L) * 100.0 / (num3 * (double)num7) - this.Amount2 / 100.0;
            double x4 = (selection.Bottom - index1 - num8 / 2L) * 100.0 / (num3 * (double)num8) - this.Amount3 / 100.0;
            int index4 = 1;
            double x5;
            double x6;
            while (index4 < Amount10)
            {
              double num38 = x3 * x3;
              double num39 = num38 * x3;
              double num40 = num39 * x3;
              double num41 = num40 * x3;
              double num42 = num41 * x3;
              double num43 = num42 * x3;
              double num44 = num43 * x3;
              double num45 = x4 * x4;
              double num46 = num45 * x4;
              double num47 = num46 * x4;
              double num48 = num47 * x4;
              double num49 = num48 * x4;
              double num50 = num49 * x4;
              double num51 = num50 * x4;
              double num52 = (num38 + num45) / 2.0;
              double num53 = num52 * num52;
              num53 *= num53;
              num53 *= num53;
              double num54 = num5 * (double)this.Amount5;
              double num55 = num54 * num6;
              x5 = num4 * x4 - ((double)this.Amount5 * num43 * x4 - num54 * num41 * num46 + num54 * num39 * num48 - (double)this.Amount5 * x3 * num50) / num53;
              x6 = num4 * x3 + (num44 - num55 * num42 * num45 + 2.5 * num55 * num40 * num47 - num55 * num38 * num49 + num51) / num53;
              // This uses the same stop rule as the first orbit, written as its negation, so both
              // orbits count steps the same way.
              if (Math.Abs(x6 - x3) >= num11 || Math.Abs(x5 - x4) >= num11)
              {
                ++index4;
                x3 = x6;
                x4 = x5;
              }
              else
                break;
            }
            num10 += index4;
            num10 /= 2;
          }
          // w is the pixel's distance in pixels from the panned center. With the alternate
          // function, w and the count are both scaled from degrees. Otherwise only w is scaled,
          // and the count adds to the phase in radians, which shifts hue much faster.
          ColorBgra ch = this.Amount13 ? this.Func(Math.Sqrt(num15 + num13), (double)num10) : this.Funcb(Math.Sqrt(num15 + num13), (double)num10);
          // Each pixel is overwritten. The source color read above does not enter the result.
          dst[index2, index1] = ch;
        }
      }
    }

    private ColorBgra Funcb(double w, double t)
    {
      // The frequency multiplies the whole phase, including the color angle. At bgfreq 0.5, each
      // iteration step moves the phase by 0.5 radian.
      double d = this.bgfreq * (this.ang + t + w * Math.PI / 180.0);
      // Channels are given as blue, green, red with phases 0, pi/2 and pi around 128. Amount4 sets
      // the swing, and values past 0..255 clamp. At 128, a sine of 1 gives 256, which clamps to
      // 255, and a sine of -1 gives 0.
      return ColorBgra.FromBgr(Int32Util.ClampToByte((int) (128.0 + (double) this.Amount4 * Math.Sin(d))), Int32Util.ClampToByte((int) (128.0 + (double) this.Amount4 * Math.Sin(1.5707963267948966 + d))), Int32Util.ClampToByte((int) (128.0 + (double) this.Amount4 * Math.Sin(Math.PI + d))));
    }

    private ColorBgra Func(double w, double t)
    {
      // Unlike Funcb, the count is scaled by pi/180 together with w. One iteration step therefore
      // moves the phase by only bgfreq degrees.
      double d = this.bgfreq * (this.ang + (t + w) * Math.PI / 180.0);
      return ColorBgra.FromBgr(Int32Util.ClampToByte((int)(128.0 + (double) this.Amount4 * Math.Sin(d))), Int32Util.ClampToByte((int)(128.0 + (double) this.Amount4 * Math.Sin(1.5707963267948966 + d))), Int32Util.ClampToByte((int)(128.0 + (double) this.Amount4 * Math.Sin(Math.PI + d))));
    }
  }
}
