/*
 * Implements a Paint.NET color-cutting effect and the metadata the host shows for it. The user
 * picks a key color, a sensitivity and one of three modes. OnSetRenderInfo copies those choices
 * into fields, and OnRender passes each requested rectangle to Render, which visits it pixel by
 * pixel. Each source pixel is compared with the key color using a weighted squared RGB distance.
 * Pixels within the sensitivity threshold are kept, or in mode 2 faded toward transparency; the
 * remaining pixels are made transparent, turned gray or left unchanged, depending on the mode.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Reflection;
using PaintDotNet;
using PaintDotNet.Effects;
using PaintDotNet.IndirectUI;
using PaintDotNet.PropertySystem;

namespace miviLix
{
  public class PluginSupportInfo
        : IPluginSupportInfo
  {
    public string Author
    {
      get
      {
        return "PrivaVex";
      }
    }

    public string Copyright
    {
      get
      {
        return ((AssemblyCopyrightAttribute)base.GetType().Assembly.GetCustomAttributes(typeof(AssemblyCopyrightAttribute), false)[0]).Copyright;
      }
    }

    public string DisplayName
    {
      get
      {
        return ((AssemblyProductAttribute)base.GetType().Assembly.GetCustomAttributes(typeof(AssemblyProductAttribute), false)[0]).Product;
      }
    }

    public Version Version
    {
      get
      {
        return base.GetType().Assembly.GetName().Version;
      }
    }

    public Uri WebsiteUri
    {
      get
      {
        return new Uri("http://plugins.example");
      }
    }
  }
  
  [PluginSupportInfo(typeof(PluginSupportInfo), DisplayName = "belnora")]
  public class miviLixPlugin 
        : PropertyBasedEffect
  {
    public static string StaticName
    {
      get
      {
        return "Вырезать цвет (PrivaVex)";
      }
    }

    public static Image StaticIcon
    {
      get
      {
        return new Bitmap(typeof(miviLixPlugin), "ico.png");
      }
    }

    /// <summary>
    /// Key color, sensitivity and mode index, which Render reads directly; OnSetRenderInfo
    /// overwrites these initial values from the config token before rendering.
    /// </summary>
    private ColorBgra Amount1 = ColorBgra.FromBgr(byte.MaxValue, byte.MaxValue, byte.MaxValue);
    private int Amount2 = 25;
    private byte Amount3 = 2;
    
    public enum PropertyNames
    {
      Amount1,
      Amount2,
      Amount3
    }

    public enum Amount3Options
    {
      Amount3Option1,
      Amount3Option2,
      Amount3Option3
    }
    
    public miviLixPlugin()
            : base(miviLixPlugin.StaticName, miviLixPlugin.StaticIcon, "Color", EffectFlags.Configurable)
    {
    }

    protected override PropertyCollection OnCreatePropertyCollection()
    {
      List<Property> list = new List<Property>();
      // The default key color is the current primary color with alpha forced to 255, stored as an
      // opaque 24-bit int, hence the 0..16777215 range.
      list.Add((Property)new Int32Property((object)miviLixPlugin.PropertyNames.Amount1, ColorBgra.ToOpaqueInt32(ColorBgra.FromBgra(this.EnvironmentParameters.PrimaryColor.B, this.EnvironmentParameters.PrimaryColor.G, this.EnvironmentParameters.PrimaryColor.R, byte.MaxValue)), 0, 16777215));
      list.Add((Property)new Int32Property((object)miviLixPlugin.PropertyNames.Amount2, 25, 0, 100));
      // Option order matters: Render compares the chosen option's position (0, 1 or 2) with
      // Amount3.
      list.Add((Property)StaticListChoiceProperty.CreateForEnum<miviLixPlugin.Amount3Options>((object)miviLixPlugin.PropertyNames.Amount3, miviLixPlugin.Amount3Options.Amount3Option1, false));
      return new PropertyCollection((IEnumerable<Property>)list);
    }

    protected override ControlInfo OnCreateConfigUI(PropertyCollection props)
    {
      ControlInfo configUi = CreateDefaultConfigUI((IEnumerable<Property>)props);
      configUi.SetPropertyControlValue((object)miviLixPlugin.PropertyNames.Amount1, ControlInfoPropertyNames.DisplayName, (object)"Цвет, к которому применяем эффект");
      configUi.SetPropertyControlType((object)miviLixPlugin.PropertyNames.Amount1, PropertyControlType.ColorWheel);
      configUi.SetPropertyControlValue((object)miviLixPlugin.PropertyNames.Amount2, ControlInfoPropertyNames.DisplayName, (object)"Чувствительность в определении цвета");
      configUi.SetPropertyControlValue((object)miviLixPlugin.PropertyNames.Amount3, ControlInfoPropertyNames.DisplayName, (object)"Тип действия эффекта");
      PropertyControlInfo propertyControlInfo = configUi.FindControlForPropertyName((object)miviLixPlugin.PropertyNames.Amount3);
      propertyControlInfo.SetValueDisplayName((object)miviLixPlugin.Amount3Options.Amount3Option1, "1. Оставить цвет, остальные прозрачный фон");
      propertyControlInfo.SetValueDisplayName((object)miviLixPlugin.Amount3Options.Amount3Option2, "2. Оставить цвет, остальное черно-белым");
      propertyControlInfo.SetValueDisplayName((object)miviLixPlugin.Amount3Options.Amount3Option3, "3. Удалить цвет как фон");
      return configUi;
    }

    protected override void OnSetRenderInfo(PropertyBasedEffectConfigToken newToken, RenderArgs dstArgs, RenderArgs srcArgs)
    {
      this.Amount1 = ColorBgra.FromOpaqueInt32((int)newToken.GetProperty<Int32Property>((object)miviLixPlugin.PropertyNames.Amount1).Value);
      this.Amount2 = (int)newToken.GetProperty<Int32Property>((object)miviLixPlugin.PropertyNames.Amount2).Value;
      // The boxed enum value is converted to its ordinal, so Amount3Option1..3 become 0..2.
      this.Amount3 = (byte)(int)newToken.GetProperty<StaticListChoiceProperty>((object)miviLixPlugin.PropertyNames.Amount3).Value;
      base.OnSetRenderInfo(newToken, dstArgs, srcArgs);
    }

    protected override void OnCustomizeConfigUIWindowProperties(PropertyCollection props)
    {
      props[(object)ControlInfoPropertyNames.WindowTitle].Value = (object)"Вырезать цвет - http://plugins.example - v2.0";
      base.OnCustomizeConfigUIWindowProperties(props);
    }

    protected override void OnRender(Rectangle[] rois, int startIndex, int length)
    {
      if (length == 0)
        return;
      // Only the slice rois[startIndex] through rois[startIndex + length - 1] is handled in this
      // call.
      for (int index = startIndex; index < startIndex + length; ++index)
        this.Render(this.DstArgs.Surface, this.SrcArgs.Surface, rois[index]);
    }

    /// <summary>
    /// Solves the blend equation below for the new value; for example, GetNewColor(150, 100, 0.5)
    /// gives (150 - 100 * 0.5) / 0.5 = 200. With alpha 0 the input color is returned unchanged.
    /// </summary>
    private byte GetNewColor(int gnc_color, int gnc_key, double gnc_alpha)
    {
      // Un-blends for the alpha Render writes: c = key * (1 - a) + new * a.
      double unblended = gnc_alpha > 0.0 ? ((double) gnc_color - (double) gnc_key * (1.0 - gnc_alpha)) / gnc_alpha : (double) gnc_color;
      // A pixel far from the key relative to its alpha yields values outside 0..255, so they are
      // clamped before the cast to byte.
      if (unblended < 0.0)
        unblended = 0.0;
      if (unblended > (double) byte.MaxValue)
        unblended = (double) byte.MaxValue;
      return (byte) unblended;
    }

    private void Render(Surface dst, Surface src, Rectangle rect)
    {
      this.EnvironmentParameters.GetSelection(src.Bounds).GetBoundsInt();
      int thresholdScale = 40000;
      int amount1R = (int) this.Amount1.R;
      int amount1G = (int) this.Amount1.G;
      int amount1B = (int) this.Amount1.B;
      Math.Sqrt((double) (amount1R * amount1R + amount1G * amount1G + amount1B * amount1B));
      for (int top = rect.Top; top < rect.Bottom; ++top)
      {
        for (int left = rect.Left; left < rect.Right; ++left)
        {
          ColorBgra color = src[left, top];
          int r = (int) color.R;
          int g = (int) color.G;
          int b = (int) color.B;
          // Weights 30/50/11 make green differences count most. For example, a pixel that differs
          // from the key only by 100 in green gives 50 * 10000 = 500000.
          double distance = 30.0 * (double) ((r - amount1R) * (r - amount1R)) + 50.0 * (double) ((g - amount1G) * (g - amount1G)) + 11.0 * (double) ((b - amount1B) * (b - amount1B));
          // The threshold is Amount2 * 40000: at the default 25 it is 1000000, so the example
          // above is inside. At 100 it is 4000000, below the largest possible distance of 91 * 255
          // * 255 = 5917275, so very different colors stay outside even at full sensitivity.
          if (distance <= (double) (this.Amount2 * thresholdScale))
          {
            if ((int) this.Amount3 == 2)
            {
              // ratio is 0 at an exact key match and 1 at the threshold; the 500000 example gives
              // 0.5 and alpha 127. An exact match gets alpha 0 and vanishes, while pixels near the
              // threshold stay almost opaque.
              double ratio = distance / (double) (this.Amount2 * thresholdScale);
              color.R = this.GetNewColor(r, amount1R, ratio);
              color.G = this.GetNewColor(g, amount1G, ratio);
              color.B = this.GetNewColor(b, amount1B, ratio);
              color.A = (byte) (255.0 * ratio);
              dst[left, top] = color;
            }
            else
              dst[left, top] = color;
          }
          else 
          {
            // Outside the threshold, mode 0 clears alpha but keeps RGB, mode 1 turns the pixel
            // gray, and mode 2 copies it unchanged.
            if ((int) this.Amount3 == 0)
            {
              color.A = (byte) 0;
              dst[left, top] = color;
            }
            else if ((int) this.Amount3 == 1)
            {
              // The sum is divided as integers before conversion, so the gray level is truncated:
              // (10 + 20 + 31) / 3 = 20. The pixel's alpha is kept.
              double gray = (double) ((r + g + b) / 3);
              color.R = (byte) gray;
              color.G = (byte) gray;
              color.B = (byte) gray;
              dst[left, top] = color;
            }
            if ((int) this.Amount3 == 2)
              dst[left, top] = color;
          }
        }
      }
    }
  }
}
