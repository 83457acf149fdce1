/*
 * Implements a Paint.NET effect that draws one vertical and one horizontal 1-pixel line across the
 * current selection, at a position the user picks in a 2D control. OnCreatePropertyCollection
 * defines the three settings and OnCreateConfigUI labels them. OnSetRenderInfo copies the chosen
 * values into fields before rendering. OnRender then hands each region of interest to Render,
 * which copies source pixels and replaces only those on the two lines. EffectStrings supplies
 * every visible text.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Reflection;

using PaintDotNet;
using PaintDotNet.Effects;
using PaintDotNet.IndirectUI;
using PaintDotNet.PropertySystem;

namespace CenterLines
{
  public class PluginSupportInfo : IPluginSupportInfo
  {
    public string Author
    {
      get
      {
        // Takes the first AssemblyCopyrightAttribute; indexing [0] throws if the assembly carries
        // none.
        return ((AssemblyCopyrightAttribute)GetType().Assembly.GetCustomAttributes(typeof(AssemblyCopyrightAttribute), false)[0]).Copyright;
      }
    }

    public string Copyright
    {
      get
      {
        return EffectStrings.EffectDescription;
      }
    }

    public string Configuration
    {
      get
      {
        return EffectStrings.EffectKeywords;
      }
    }

    public string DisplayName
    {
      get
      {
        return EffectStrings.EffectName;
      }
    }

    public Version Version
    {
      get
      {
        return GetType().Assembly.GetName().Version;
      }
    }

    public Uri WebsiteUri
    {
      get
      {
        return new Uri(EffectStrings.Website);
      }
    }
  }

  [PluginSupportInfo(typeof(PluginSupportInfo))]
  public class CenterLinesPlugin : PropertyBasedEffect
  {
    /// <summary>
    /// Loaded once from an embedded resource found relative to the CenterLinesPlugin type's
    /// namespace.
    /// </summary>
    private readonly static Image StaticIcon = new Bitmap(typeof(CenterLinesPlugin), "centerlines.png");

    public static string SubmenuName
    {
      get
      {
        return "Tools";
      }
    }

    public CenterLinesPlugin() : base(EffectStrings.EffectName, StaticIcon, SubmenuName, new EffectOptions { Flags = EffectFlags.Configurable })
    {
    }

    public enum ColorOptions
    {
      Primary,
      Secondary,
      Custom
    }

    public enum PropertyNames
    {
      Color,
      CustomColor,
      Position
    }

    protected override PropertyCollection OnCreatePropertyCollection()
    {
      var properties = new List<Property>();
      // Enum.IsDefined checks whether value 0 exists; since Primary is 0, Primary becomes the
      // default choice.
      var defaultColorChoice = Enum.IsDefined(typeof(ColorOptions), 0) ? ColorOptions.Primary : default(ColorOptions);

      properties.Add(StaticListChoiceProperty.CreateForEnum(PropertyNames.Color, defaultColorChoice, false));
      // The colour is kept as an opaque RGB integer limited to 0x000000–0xFFFFFF, so no alpha is
      // stored; black gives 0.
      properties.Add(new Int32Property(PropertyNames.CustomColor, ColorBgra.ToOpaqueInt32(ColorBgra.Black), 0x000000, 0xffffff));
      // Each axis runs from -1 to 1, and (0, 0) means the centre of the selection.
      properties.Add(new DoubleVectorProperty(PropertyNames.Position, Pair.Create(0.0, 0.0), Pair.Create(-1.0, -1.0), Pair.Create(1.0, 1.0)));

      var propertyRules = new List<PropertyCollectionRule>();

      // With the inverse flag set, the custom colour wheel is read-only unless Color is set to
      // Custom.
      propertyRules.Add(new ReadOnlyBoundToValueRule<object, StaticListChoiceProperty>(PropertyNames.CustomColor, PropertyNames.Color, ColorOptions.Custom, true));

      return new PropertyCollection(properties, propertyRules);
    }

    protected override ControlInfo OnCreateConfigUI(PropertyCollection props)
    {
      var configUI = CreateDefaultConfigUI(props);

      configUI.SetPropertyControlValue(PropertyNames.Color, ControlInfoPropertyNames.DisplayName, EffectStrings.Color);

      var propertyControlColor = configUI.FindControlForPropertyName(PropertyNames.Color);

      propertyControlColor.SetValueDisplayName(ColorOptions.Primary, EffectStrings.Primary);
      propertyControlColor.SetValueDisplayName(ColorOptions.Secondary, EffectStrings.Secondary);
      propertyControlColor.SetValueDisplayName(ColorOptions.Custom, EffectStrings.Custom);

      configUI.SetPropertyControlValue(PropertyNames.CustomColor, ControlInfoPropertyNames.DisplayName, string.Empty);
      configUI.SetPropertyControlType(PropertyNames.CustomColor, PropertyControlType.ColorWheel);

      configUI.SetPropertyControlValue(PropertyNames.Position, ControlInfoPropertyNames.DisplayName, EffectStrings.Position);
      configUI.SetPropertyControlValue(PropertyNames.Position, ControlInfoPropertyNames.SliderSmallChangeX, 0.05d);
      configUI.SetPropertyControlValue(PropertyNames.Position, ControlInfoPropertyNames.SliderLargeChangeX, 0.25d);
      configUI.SetPropertyControlValue(PropertyNames.Position, ControlInfoPropertyNames.UpDownIncrementX, 0.01d);
      configUI.SetPropertyControlValue(PropertyNames.Position, ControlInfoPropertyNames.SliderSmallChangeY, 0.05d);
      configUI.SetPropertyControlValue(PropertyNames.Position, ControlInfoPropertyNames.SliderLargeChangeY, 0.25d);
      configUI.SetPropertyControlValue(PropertyNames.Position, ControlInfoPropertyNames.UpDownIncrementY, 0.01d);

      // The preview underlay covers only the selection's bounding rectangle, which matches the
      // area Render maps Position onto.
      var srcBounds = EnvironmentParameters.GetSelection(EnvironmentParameters.SourceSurface.Bounds).GetBoundsInt();
      var source = ImageResource.FromImage(EnvironmentParameters.SourceSurface.CreateAliasedBitmap(srcBounds));

      configUI.SetPropertyControlValue(PropertyNames.Position, ControlInfoPropertyNames.StaticImageUnderlay, source);

      return configUI;
    }

    protected override void OnCustomizeConfigUIWindowProperties(PropertyCollection props)
    {
      // Version.ToString(2) keeps only major.minor, for example "1.2".
      props[ControlInfoPropertyNames.WindowTitle].Value = EffectStrings.EffectName + "  v" + GetType().Assembly.GetName().Version.ToString(2);
      props[ControlInfoPropertyNames.WindowHelpContentType].Value = WindowHelpContentType.PlainText;
      props[ControlInfoPropertyNames.WindowHelpContent].Value = EffectStrings.EffectName + "  v" + GetType().Assembly.GetName().Version.ToString(2) + "\n\n" + EffectStrings.Help;

      base.OnCustomizeConfigUIWindowProperties(props);
    }

    private byte Color;
    private ColorBgra CustomColor;
    private Pair<double, double> Position;

    protected override void OnSetRenderInfo(PropertyBasedEffectConfigToken newToken, RenderArgs dstArgs, RenderArgs srcArgs)
    {
      // The enum is unboxed to int and then narrowed to byte, giving 0, 1 or 2 to match the switch
      // in Render.
      Color = (byte)(int)newToken.GetProperty<StaticListChoiceProperty>(PropertyNames.Color).Value;
      CustomColor = ColorBgra.FromOpaqueInt32(newToken.GetProperty<Int32Property>(PropertyNames.CustomColor).Value);
      Position = newToken.GetProperty<DoubleVectorProperty>(PropertyNames.Position).Value;

      base.OnSetRenderInfo(newToken, dstArgs, srcArgs);
    }

    /// <summary>
    /// Each call covers the slice rois[startIndex .. startIndex+length-1]; an empty slice returns
    /// at once.
    /// </summary>
    protected override void OnRender(Rectangle[] rois, int startIndex, int length)
    {
      if (length == 0)
      {
        return;
      }

      for (var i = startIndex; i < startIndex + length; ++i)
      {
        Render(DstArgs.Surface, SrcArgs.Surface, rois[i]);
      }
    }

    private void Render(Surface dst, Surface src, Rectangle rect)
    {
      // Lines are placed within the selection's bounding box rather than the whole canvas.
      var srcBounds = EnvironmentParameters.GetSelection(src.Bounds).GetBoundsInt();
      var primary = EnvironmentParameters.PrimaryColor;
      var secondary = EnvironmentParameters.SecondaryColor;
      var color = default(ColorBgra);
      // Width and height are the index of the last column and row, so Position -1 maps to the
      // first pixel and +1 to the last. For example, bounds 0..100 give width 99; Position 0 gives
      // xFactor 0.5 and Math.Round(49.5) = 50.
      var width = srcBounds.Right - srcBounds.Left - 1;
      var height = srcBounds.Bottom - srcBounds.Top - 1;
      var xFactor = (Position.First + 1.0) / 2.0;
      var yFactor = (Position.Second + 1.0) / 2.0;
      var offsetX = (int)Math.Round(xFactor * width) + srcBounds.Left;
      var offsetY = (int)Math.Round(yFactor * height) + srcBounds.Top;

      for (int y = rect.Top; y < rect.Bottom; y++)
      {
        // Cancellation is checked once per row, and returning leaves the rest of this rectangle
        // unwritten.
        if (IsCancelRequested)
        {
          return;
        }

        for (int x = rect.Left; x < rect.Right; x++)
        {
          // The source pixel stays as the colour only if Color matches none of the three cases.
          color = src[x, y];

          switch (Color)
          {
            case (byte)ColorOptions.Primary:
              color = primary;
              break;
            case (byte)ColorOptions.Secondary:
              color = secondary; 
              break;
            case (byte)ColorOptions.Custom:
              color = CustomColor;
              break;
          }

          // The OR draws the full vertical line at offsetX and the full horizontal line at
          // offsetY; every other pixel is copied unchanged.
          if (x == offsetX || y == offsetY)
          {
            dst[x, y] = color;
          }
          else
          {
            dst[x, y] = src[x, y];
          }
        }
      }
    }
  }
}
