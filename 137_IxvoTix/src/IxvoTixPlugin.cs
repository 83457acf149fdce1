/*
 * Recolors an image by brightness as a Paint.NET effect, mapping each pixel onto a gradient that
 * runs from a shadow color through a mid-tone color to a highlight color. Three packed-integer
 * properties, seeded from the palette's primary and secondary colors, are shown as color wheels.
 * OnSetRenderInfo unpacks them into the three ColorBgra fields, and Render reads those fields for
 * every pixel of each rectangle that OnRender passes it.
 */
using PaintDotNet;
using PaintDotNet.Effects;
using PaintDotNet.IndirectUI;
using PaintDotNet.PropertySystem;
using System;
using System.Collections.Generic;
using System.Drawing;

namespace IxvoTix
{
  [PluginSupportInfo(typeof(PluginSupportInfo), DisplayName = "TR'sColorizerHMS")]
  public class IxvoTixPlugin : PropertyBasedEffect
  {
    public static string StaticName
    {
      get
      {
        return "TR's ColorizerHMS";
      }
    }

    public static Image StaticIcon
    {
      get
      {
        return null;
      }
    }

    /// <summary>
    /// Shadow, mid-tone and highlight colors that Render blends between; OnSetRenderInfo overwrites
    /// them from the current token.
    /// </summary>
    private ColorBgra Amount1 = ColorBgra.FromBgr(0, 0, 0);
    private ColorBgra Amount2 = ColorBgra.FromBgr(0, 0, 0);
    private ColorBgra Amount3 = ColorBgra.FromBgr(0, 0, 0);

    public enum PropertyNames
    {
      Amount1,
      Amount2,
      Amount3
    }

    public IxvoTixPlugin()
      : base(IxvoTixPlugin.StaticName, IxvoTixPlugin.StaticIcon, "Color", EffectFlags.Configurable)
    {
    }

    protected override PropertyCollection OnCreatePropertyCollection()
    {
      List<Property> properties = new List<Property>();
      // Each color is held as an opaque packed RGB integer, so the range 0 to 16777215 (0xFFFFFF)
      // covers every 24-bit color and alpha is dropped.
      properties.Add((Property)new Int32Property(IxvoTixPlugin.PropertyNames.Amount1, ColorBgra.ToOpaqueInt32(ColorBgra.FromBgra(this.EnvironmentParameters.PrimaryColor.B, this.EnvironmentParameters.PrimaryColor.G, this.EnvironmentParameters.PrimaryColor.R, byte.MaxValue)), 0, 16777215));
      properties.Add((Property)new Int32Property(IxvoTixPlugin.PropertyNames.Amount2, ColorBgra.ToOpaqueInt32(ColorBgra.FromBgra(this.EnvironmentParameters.SecondaryColor.B, this.EnvironmentParameters.SecondaryColor.G, this.EnvironmentParameters.SecondaryColor.R, byte.MaxValue)), 0, 16777215));
      properties.Add((Property)new Int32Property(IxvoTixPlugin.PropertyNames.Amount3, ColorBgra.ToOpaqueInt32(ColorBgra.FromBgra(this.EnvironmentParameters.SecondaryColor.B, this.EnvironmentParameters.SecondaryColor.G, this.EnvironmentParameters.SecondaryColor.R, byte.MaxValue)), 0, 16777215));
      return new PropertyCollection((IEnumerable<Property>)properties);
    }

    protected override ControlInfo OnCreateConfigUI(PropertyCollection props)
    {
      // Swaps the default integer controls for color wheels and gives the three properties their
      // visible labels.
      ControlInfo configUi = PropertyBasedEffect.CreateDefaultConfigUI((IEnumerable<Property>) props);
      configUi.SetPropertyControlValue((object)IxvoTixPlugin.PropertyNames.Amount1, ControlInfoPropertyNames.DisplayName, (object)"Shadow");
      configUi.SetPropertyControlType((object)IxvoTixPlugin.PropertyNames.Amount1, PropertyControlType.ColorWheel);
      configUi.SetPropertyControlValue((object)IxvoTixPlugin.PropertyNames.Amount2, ControlInfoPropertyNames.DisplayName, (object)"Mid Tones");
      configUi.SetPropertyControlType((object)IxvoTixPlugin.PropertyNames.Amount2, PropertyControlType.ColorWheel);
      configUi.SetPropertyControlValue((object)IxvoTixPlugin.PropertyNames.Amount3, ControlInfoPropertyNames.DisplayName, (object)"Highlights");
      configUi.SetPropertyControlType((object)IxvoTixPlugin.PropertyNames.Amount3, PropertyControlType.ColorWheel);
      return configUi;
    }

    protected override void OnSetRenderInfo(PropertyBasedEffectConfigToken newToken, RenderArgs dstArgs, RenderArgs srcArgs)
    {
      // FromOpaqueInt32 rebuilds a color with alpha 255 from the packed value.
      this.Amount1 = ColorBgra.FromOpaqueInt32(newToken.GetProperty<Int32Property>((object) IxvoTixPlugin.PropertyNames.Amount1).Value);
      this.Amount2 = ColorBgra.FromOpaqueInt32(newToken.GetProperty<Int32Property>((object) IxvoTixPlugin.PropertyNames.Amount2).Value);
      this.Amount3 = ColorBgra.FromOpaqueInt32(newToken.GetProperty<Int32Property>((object) IxvoTixPlugin.PropertyNames.Amount3).Value);
      base.OnSetRenderInfo(newToken, dstArgs, srcArgs);
    }

    protected override void OnCustomizeConfigUIWindowProperties(PropertyCollection props)
    {
      props[(object) ControlInfoPropertyNames.WindowTitle].Value = (object) "TR's ColorizerHMS - v1.0";
      base.OnCustomizeConfigUIWindowProperties(props);
    }

    protected override void OnRender(Rectangle[] rois, int startIndex, int length)
    {
      if (length == 0)
        return;
      // Each call renders only rois[startIndex] through rois[startIndex + length - 1], so separate
      // calls can cover separate slices of the selection.
      for (int index = startIndex; index < startIndex + length; ++index)
        this.Render(this.DstArgs.Surface, this.SrcArgs.Surface, rois[index]);
    }

    private void Render(Surface dst, Surface src, Rectangle rect)
        {
            ColorBgra color;
            for (int y = rect.Top; y < rect.Bottom; y++)
            {
                for (int x = rect.Left; x < rect.Right; x++)
                {
                    color = src[x, y];
                    // The channel sum is divided as an integer before becoming a double, so lum is
                    // a whole number from 0 to 255.
                    double lum = (color.R + color.G + color.B) / 3;
                    // str is the distance from middle gray: 0 at lum 128, 1 at lum 0, about 0.99
                    // at lum 255; for lum 64, str = |0.5 - 1| = 0.5.
                    double str = Math.Abs(lum/128.0-1.0);

                    // The darker half computes Amount1*str + Amount2*(1 - str): lum 0 gives the
                    // shadow color exactly, and lum 64 lands each channel halfway between shadow
                    // and mid tone. Because str stays within 0 to 1, each result stays within 0 to
                    // 255 before the byte cast.
                    if (lum < 128)
                    {
                        color.R = (byte)(Amount1.R*str + Amount2.R  - Amount2.R*str);
                        color.G = (byte)(Amount1.G*str + Amount2.G  - Amount2.G*str);
                        color.B = (byte)(Amount1.B*str + Amount2.B  - Amount2.B*str);
                    }
                    else
                    {
                        // The brighter half blends mid tone toward highlight the same way; lum 128
                        // gives the mid-tone color exactly.
                        color.R = (byte)(Amount3.R*str + Amount2.R  - Amount2.R*str);
                        color.G = (byte)(Amount3.G*str + Amount2.G  - Amount2.G*str);
                        color.B = (byte)(Amount3.B*str + Amount2.B  - Amount2.B*str);
                    }
                    // Only R, G and B were replaced, so the source pixel's alpha is kept.
                    dst[x, y] = color;
                }
            }
        }

  }
}
