/*
 * Shades an image by the direction of its local brightness slope, compared with a chosen light
 * angle, and gives it a lit or embossed look inside Paint.NET. OnSetRenderInfo copies the dialog
 * settings into fields, and OnRender passes each rectangle to Render. Render sets the shared state
 * (Src, the subsample grid, offsetang) and then, for each pixel, calls GetBotPandTopPAA. That
 * method averages GetBotPandTopP over a grid of subsamples, and GetBotPandTopP turns the gradient
 * angle from tgangle into grey and colour shades. GetShading then blends the two shades into the
 * written pixel. The sampling methods read the fields Render sets, so Render must set them before
 * any sampling.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Reflection;
using PaintDotNet;
using PaintDotNet.Effects;
using PaintDotNet.IndirectUI;
using PaintDotNet.PropertySystem;

namespace TGAngleEffect
{

  // Plug-in support info.

  public class PluginSupportInfo : IPluginSupportInfo
  {
    public string Author
    {
      get
      {
        return "Grey slate (Alex Sample)";
      }
    }

    public string Copyright
    {
      get
      {
        return ((AssemblyCopyrightAttribute)GetType().Assembly.GetCustomAttributes(typeof(AssemblyCopyrightAttribute), false)[0]).Copyright;
      }
    }

    public string DisplayName
    {
      get
      {
        return ((AssemblyProductAttribute)GetType().Assembly.GetCustomAttributes(typeof(AssemblyProductAttribute), false)[0]).Product;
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
        return new Uri("http://www.getpaint.net/redirect/plugins.html");
      }
    }
  }


  //STRUCT TO HOLD
  //TWO colour PIXELS

  public struct TwoPixels
  {
    /// <summary>
    /// BWpix is the grey shade and Colpix is the same shade applied to the source colour, both with
    /// the same alpha; this pair travels from the sampling methods to GetShading.
    /// </summary>
    public ColorBgra BWpix;
    public ColorBgra Colpix;

    public TwoPixels(ColorBgra tBWpix, ColorBgra tColpix)
    {
      BWpix = tBWpix;
      Colpix = tColpix;
    }
  }

  /// <summary>
  /// The effect: it declares the five settings and their dialog, caches their values, and renders
  /// each requested rectangle pixel by pixel with optional supersampling.
  /// </summary>
  [PluginSupportInfo(typeof(PluginSupportInfo))]
  public class TGTest1EffectPlugin : PropertyBasedEffect
  {
    //GLOBALS//////////////////////////////////


    public static string StaticName
    {
      get
      {
        return "TGAngle";
      }
    }


    public static Image StaticIcon
    {
      get
      {
        return TGAngle.Properties.Resources.TGTestIcon;
      }
    }

    /// <summary>
    /// These defaults are replaced from the token in OnSetRenderInfo before any rendering, so only
    /// the property defaults declared below reach the user.
    /// </summary>
    private double angle = 90;

    //renders

    private double rake = 0.5;

    /// <summary>
    /// Picks the branch in GetShading; values 0 to 13 are plain blend ops and 14 to 19 are tinted
    /// variants.
    /// </summary>
    private BlendtypeOptions blendtype;

    /// <summary>
    /// Range 0 to 1; GetShading scales it to the colour layer's alpha (0 to 255).
    /// </summary>
    private double colour;

    /// <summary>
    /// Used by Render as both grid dimensions, so n gives n×n subsamples per pixel.
    /// </summary>
    private int aalevel = 1;

    //WORK VARIABLES


    //aa subs --- set on each pixel rendering

    //number of samples each from x and y add to get total samples
    private int ssXSamples;

    /// <summary>
    /// ssSamples is ssXSamples × ssYSamples, and ssTwiceSamples is double that; both are used only
    /// for the rounded alpha average in GetBotPandTopPAA.
    /// </summary>
    private int ssYSamples;

    //total sample

    private int ssSamples;

    //TWICE total sample

    private int ssTwiceSamples;

    //start position and x and y steps of sample grid over pixel
    private float ssXStart;

    /// <summary>
    /// ssXStart and ssYStart are offsets subtracted from the pixel coordinate, chosen so the grid
    /// of samples is centred on it.
    /// </summary>
    private float ssYStart;

    //x and y increase within pixel between samples

    private float ssXStep;

    private float ssYStep;




    //WORK VARIABLES
    //src

    private Surface Src;

    //colour variables

    private int B;
    private int G;
    private int R;
    /// <summary>
    /// Each blend op is created once per effect instance and reused for every pixel in GetShading;
    /// normalOp is also used to build the tints of the metal and gem modes.
    /// </summary>
    private UserBlendOp normalOp = new UserBlendOps.NormalBlendOp();
    private UserBlendOp multiplyOp = new UserBlendOps.MultiplyBlendOp();
    private UserBlendOp additiveOp = new UserBlendOps.AdditiveBlendOp();
    private UserBlendOp colorburnOp = new UserBlendOps.ColorBurnBlendOp();
    private UserBlendOp colordodgeOp = new UserBlendOps.ColorDodgeBlendOp();
    private UserBlendOp reflectOp = new UserBlendOps.ReflectBlendOp();
    private UserBlendOp glowOp = new UserBlendOps.GlowBlendOp();
    private UserBlendOp overlayOp = new UserBlendOps.OverlayBlendOp();
    private UserBlendOp differenceOp = new UserBlendOps.DifferenceBlendOp();
    private UserBlendOp negationOp = new UserBlendOps.NegationBlendOp();
    private UserBlendOp lightenOp = new UserBlendOps.LightenBlendOp();
    private UserBlendOp darkenOp = new UserBlendOps.DarkenBlendOp();
    private UserBlendOp screenOp = new UserBlendOps.ScreenBlendOp();
    private UserBlendOp xorOp = new UserBlendOps.XorBlendOp();
    /// <summary>
    /// Light direction in radians, shifted by pi; Render sets it, and GetBotPandTopP compares each
    /// gradient angle against it.
    /// </summary>
    private double offsetang;
    private double pi = Math.PI;


    //METHODS
    //CONSTRUCTOR

    public TGTest1EffectPlugin()
             : base(StaticName, StaticIcon, SubmenuNames.Stylize, EffectFlags.Configurable)
    {

    }

    //enums
    public enum BlendtypeOptions
    {
      /// <summary>
      /// The numbers are the stored choice values; the cast in OnSetRenderInfo depends on them
      /// matching the enum order.
      /// </summary>
      Normal = 0,
      Multiply = 1,
      Additive = 2,
      ColorBurn = 3,
      ColorDodge = 4,
      Reflect = 5,
      Glow = 6,
      Overlay = 7,
      Difference = 8,
      Negation = 9,
      Lighten = 10,
      Darken = 11,
      Screen = 12,
      Xor = 13,
      Gold = 14,
      Copper = 15,
      Ruby = 16,
      Amethyst = 17,
      Sapphire = 18,
      Emerald = 19
       
    }
    /// <summary>
    /// These names are the keys shared by the property collection, the dialog setup and the token
    /// reads in OnSetRenderInfo, so all three must use the same member.
    /// </summary>
    public enum PropertyNames
    {
      Angle,
      Rake,
      Blendtype,
      Colouring,
      AAlevel
    }

    protected override PropertyCollection OnCreatePropertyCollection()
    {
      List<Property> props = new List<Property>();

      // The angle is in degrees from -180 to 180; Render converts it to radians.
      props.Add(new DoubleProperty(PropertyNames.Angle, 90, -180, +180));
      props.Add(new DoubleProperty(PropertyNames.Rake, 0.5, 0, 1));


      props.Add(StaticListChoiceProperty.CreateForEnum<BlendtypeOptions>(PropertyNames.Blendtype, BlendtypeOptions.Normal, false));

      props.Add(new DoubleProperty(PropertyNames.Colouring, 0.5, 0, 1));


      // The default of 2 gives 4 subsamples per pixel and the maximum of 4 gives 16. Each
      // subsample costs ten bilinear lookups (nine in tgangle plus one for the colour), so the
      // cost grows with the square of this level.
      props.Add(new Int32Property(PropertyNames.AAlevel, 2, 1, 4));



      return new PropertyCollection(props);
    }

    protected override ControlInfo OnCreateConfigUI(PropertyCollection props)
    {
      ControlInfo configUI = CreateDefaultConfigUI(props);

      configUI.SetPropertyControlValue(PropertyNames.Angle, ControlInfoPropertyNames.DisplayName, "Light angle");
      // Shows the Angle setting as a dial rather than a slider.
      configUI.SetPropertyControlType(PropertyNames.Angle, PropertyControlType.AngleChooser);

      configUI.SetPropertyControlValue(PropertyNames.Rake, ControlInfoPropertyNames.DisplayName, "Rake");
      configUI.SetPropertyControlValue(PropertyNames.Rake, ControlInfoPropertyNames.SliderSmallChange, 0.25);
      configUI.SetPropertyControlValue(PropertyNames.Rake, ControlInfoPropertyNames.SliderLargeChange, 0.05);
      configUI.SetPropertyControlValue(PropertyNames.Rake, ControlInfoPropertyNames.UpDownIncrement, 0.01);


      configUI.SetPropertyControlValue(PropertyNames.Blendtype, ControlInfoPropertyNames.DisplayName, "Colour blend mode");
      // Gives each enum value its label in the drop-down; a value added to BlendtypeOptions needs
      // a label here.
      PropertyControlInfo Blendtype = configUI.FindControlForPropertyName(PropertyNames.Blendtype);
      Blendtype.SetValueDisplayName(BlendtypeOptions.Normal, "Normal");

      Blendtype.SetValueDisplayName(BlendtypeOptions.Multiply, "Multiply");
      Blendtype.SetValueDisplayName(BlendtypeOptions.Additive, "Additive");
      Blendtype.SetValueDisplayName(BlendtypeOptions.ColorBurn, "Color Burn");
      Blendtype.SetValueDisplayName(BlendtypeOptions.ColorDodge, "Color Dodge");
      Blendtype.SetValueDisplayName(BlendtypeOptions.Reflect, "Reflect");
      Blendtype.SetValueDisplayName(BlendtypeOptions.Glow, "Glow");
      Blendtype.SetValueDisplayName(BlendtypeOptions.Overlay, "Overlay");
      Blendtype.SetValueDisplayName(BlendtypeOptions.Difference, "Difference");
      Blendtype.SetValueDisplayName(BlendtypeOptions.Negation, "Negation");
      Blendtype.SetValueDisplayName(BlendtypeOptions.Lighten, "Lighten");
      Blendtype.SetValueDisplayName(BlendtypeOptions.Darken, "Darken");
      Blendtype.SetValueDisplayName(BlendtypeOptions.Screen, "Screen");


      Blendtype.SetValueDisplayName(BlendtypeOptions.Xor, "Xor");

      Blendtype.SetValueDisplayName(BlendtypeOptions.Gold, "Gold");

      Blendtype.SetValueDisplayName(BlendtypeOptions.Copper, "Copper");
      Blendtype.SetValueDisplayName(BlendtypeOptions.Ruby, "Ruby");
      Blendtype.SetValueDisplayName(BlendtypeOptions.Amethyst, "Amethyst");
      Blendtype.SetValueDisplayName(BlendtypeOptions.Sapphire, "Sapphire");
      Blendtype.SetValueDisplayName(BlendtypeOptions.Emerald, "Emerald");


      configUI.SetPropertyControlValue(PropertyNames.Colouring, ControlInfoPropertyNames.DisplayName, "Colouring");
      configUI.SetPropertyControlValue(PropertyNames.Colouring, ControlInfoPropertyNames.SliderSmallChange, 0.25);
      configUI.SetPropertyControlValue(PropertyNames.Colouring, ControlInfoPropertyNames.SliderLargeChange, 0.05);
      configUI.SetPropertyControlValue(PropertyNames.Colouring, ControlInfoPropertyNames.UpDownIncrement, 0.01);



      configUI.SetPropertyControlValue(PropertyNames.AAlevel, ControlInfoPropertyNames.DisplayName, "AAsmoothing (slower > 2!)");

      return configUI;

    }

    protected override void OnSetRenderInfo(PropertyBasedEffectConfigToken newToken, RenderArgs dstArgs, RenderArgs srcArgs)
    {
      // Reads every setting from the token into fields before rendering, because the render
      // methods read only the fields.
      angle = newToken.GetProperty<DoubleProperty>(PropertyNames.Angle).Value;
     
      rake = newToken.GetProperty<DoubleProperty>(PropertyNames.Rake).Value;
      blendtype = (BlendtypeOptions)newToken.GetProperty<StaticListChoiceProperty>(PropertyNames.Blendtype).Value;
      colour = newToken.GetProperty<DoubleProperty>(PropertyNames.Colouring).Value;
      aalevel = newToken.GetProperty<Int32Property>(PropertyNames.AAlevel).Value;

      base.OnSetRenderInfo(newToken, dstArgs, srcArgs);
    }

    protected override void OnCustomizeConfigUIWindowProperties(PropertyCollection props)
    {
      // Add help button to effect UI
      props[ControlInfoPropertyNames.WindowHelpContent].Value = "TG Angle           July'17   Grey slate";

      // The help text is set before the base call so the base sees the filled window properties.
      base.OnCustomizeConfigUIWindowProperties(props);
    }

    protected override void OnRender(Rectangle[] rois, int startIndex, int length)
    {
      // An empty batch returns at once; otherwise each rectangle from startIndex up to
      // startIndex+length is rendered in turn.
      if (length == 0) return;
      for (int i = startIndex; i < startIndex + length; ++i)
      {
                // Each call passes the current source and destination surfaces, and Render writes
                // them into shared fields again.
                Render(DstArgs.Surface, SrcArgs.Surface, rois[i]);
      }
    }

    //this function returns the angle of the local image gradient in polars in radians at x y points
    //using 8 surrounding pixels
    private double tgangle(float x, float y, Surface src)
    {
      //temp angle	
      double tempangle = 0;

      //centre
      ColorBgra cpix = src.GetBilinearSampleClamped(x, y);

      //centre alpha
      int cpix24 = cpix.A;

      //if totally transparent return 0

      if (cpix24 == 0)
      {
        //col angle is 0
        return tempangle;
      }

      // The centre's brightness is B+G+R, from 0 to 765; each neighbour is measured the same way.
      int csum = cpix.B + cpix.G + cpix.R;


      int c0;
      //top left
      ColorBgra pix1 = src.GetBilinearSampleClamped(x - 1, y - 1);

      // A transparent neighbour takes the centre sum, so it adds no difference and edges next to
      // transparency don't read as steep slopes.
      if (pix1.A == 0)
      {
        c0 = csum;
      }
      else
      {
        c0 = pix1.B + pix1.G + pix1.R;
      }

      //top centre

      int c1;
      ColorBgra pix2 = src.GetBilinearSampleClamped(x, y - 1);
      if (pix2.A == 0)
      {
        c1 = csum;
      }
      else
      {
        c1 = pix2.B + pix2.G + pix2.R;
      }

      //top right

      int c2;
      ColorBgra pix3 = src.GetBilinearSampleClamped(x + 1, y - 1);
      if (pix3.A == 0)
      {
        c2 = csum;
      }
      else
      {
        c2 = pix3.B + pix3.G + pix3.R;
      }

      //mid left

      int c3;
      ColorBgra pix4 = src.GetBilinearSampleClamped(x - 1, y);
      if (pix4.A == 0)
      {
        c3 = csum;
      }
      else
      {
        c3 = pix4.B + pix4.G + pix4.R;
      }

      //mid right

      int c4;
      ColorBgra pix5 = src.GetBilinearSampleClamped(x + 1, y);
      if (pix5.A == 0)
      {
        c4 = csum;
      }
      else
      {
        c4 = pix5.B + pix5.G + pix5.R;
      }

      //bot left

      int c5;
      ColorBgra pix6 = src.GetBilinearSampleClamped(x - 1, y + 1);
      if (pix6.A == 0)
      {
        c5 = csum;
      }
      else
      {
        c5 = pix6.B + pix6.G + pix6.R;
      }

      //bot centre

      int c6;
      ColorBgra pix7 = src.GetBilinearSampleClamped(x, y + 1);
      if (pix7.A == 0)
      {
        c6 = csum;
      }
      else
      {
        c6 = pix7.B + pix7.G + pix7.R;
      }

      //bot right

      int c7;
      ColorBgra pix8 = src.GetBilinearSampleClamped(x + 1, y + 1);
      if (pix8.A == 0)
      {
        c7 = csum;
      }
      else
      {
        c7 = pix8.B + pix8.G + pix8.R;
      }


      //TGGradient calculations
      // --------------------------------------------

      //col where total is total light energy
      double total = (c0 + c1 + c2 + c3 + csum + c4 + c5 + c6 + c7) / 9.0;


      //compute again relative to average rest of local RGB

      double c4_total = c4 - total;

      // The weights in each difference below sum to zero, so subtracting the mean cancels out and
      // doesn't change the angle.
      double c2_total = c2 - total;
      double c1_total = c1 - total;
      double c0_total = c0 - total;
      double c3_total = c3 - total;
      double c5_total = c5 - total;
      double c6_total = c6 - total;
      double c7_total = c7 - total;


      //Calculate x and y differential magnitude

      double XDgRaTG = (c4_total + 0.5 * (c2_total + c7_total) -
                      c3_total - 0.5 * (c0_total + c5_total)) / 1530;

      // Sobel-style differences with weight 1 for the middle row or column and 0.5 for the
      // corners. X is positive when the right side is brighter; Y is positive when the row above
      // (y-1) is brighter. Dividing both by the same positive constant leaves the Atan2 result
      // unchanged.
      double YDgRaTG = (c1_total + 0.5 *
                      (c2_total + c0_total) - c6_total
                      - 0.5 * (c5_total + c7_total)) / 1530;

      //angle of the gradient
      tempangle = (float)Math.Atan2(YDgRaTG, XDgRaTG);
      // Atan2 gives a value from -pi to pi; on a flat area both differences are 0 and the angle is
      // 0, the same as for a transparent centre.
      return tempangle;

    }

    //get shading colour according to blend and colour

    private ColorBgra GetShading(TwoPixels topandbot)
    {
      ColorBgra coltop = topandbot.Colpix;
      ColorBgra coltopbot = topandbot.BWpix;



      // The colour layer's alpha comes from the Colouring slider, e.g. 0.5 gives (byte)127.5 =
      // 127; the pixel's own alpha is restored at the end.
      coltop.A = (byte)(colour * 255);

      ColorBgra outcol = coltop;

      //compute bw alpha for gold copper etc
      byte alpc = (byte)(((coltop.B + coltop.G + coltop.R

        ) / 765.0) * 255);

      // Each blend puts the colour shade (coltop) over the grey shade (coltopbot), so the
      // Colouring alpha sets how strongly colour shows.
      switch (blendtype)
      {
        case BlendtypeOptions.Normal:
          outcol = normalOp.Apply(coltopbot, coltop);
          break;
        case BlendtypeOptions.Multiply:
          outcol = multiplyOp.Apply(coltopbot, coltop);
          break;
        case BlendtypeOptions.Additive:
          outcol = additiveOp.Apply(coltopbot, coltop);
          break;
        case BlendtypeOptions.ColorBurn:
          outcol = colorburnOp.Apply(coltopbot, coltop);
          break;
        case BlendtypeOptions.ColorDodge:
          outcol = colordodgeOp.Apply(coltopbot, coltop);
          break;
        case BlendtypeOptions.Reflect:
          outcol = reflectOp.Apply(coltopbot, coltop);
          break;
        case BlendtypeOptions.Glow:
          outcol = glowOp.Apply(coltopbot, coltop);
          break;
        case BlendtypeOptions.Overlay:
          outcol = overlayOp.Apply(coltopbot, coltop);
          break;
        case BlendtypeOptions.Difference:
          outcol = differenceOp.Apply(coltopbot, coltop);
          break;
        case BlendtypeOptions.Negation:
          outcol = negationOp.Apply(coltopbot, coltop);
          break;
        case BlendtypeOptions.Lighten:
          outcol = lightenOp.Apply(coltopbot, coltop);
          break;
        case BlendtypeOptions.Darken:
          outcol = darkenOp.Apply(coltopbot, coltop);
          break;
        case BlendtypeOptions.Screen:
          outcol = screenOp.Apply(coltopbot, coltop);
          break;
        case BlendtypeOptions.Xor:
          outcol = xorOp.Apply(coltopbot, coltop);
          break;

        //GOLD
        case BlendtypeOptions.Gold:
          {
            //gold adjust to accent cols
            ColorBgra f2 = ColorBgra.FromBgr(0, 60, 109);
            // f2 is a dark base and f3 a light accent whose alpha is the colour shade's brightness
            // (alpc). For example, a shade of (100,150,200) gives 450/765×255 = 150, so brighter
            // shading shows more of f3. The resulting tint gets the Colouring alpha and is
            // glow-blended onto the grey shade.
            ColorBgra f3 = ColorBgra.FromBgr(135, 219, 255);
            f3.A = alpc;
            coltop = normalOp.Apply(f2, f3);
            coltop.A = (byte)(colour * 255);
            outcol = glowOp.Apply(coltopbot, coltop);
          }
          break;

        //COPPER
        case BlendtypeOptions.Copper:
          {
            //copper adjust to accent cols
            ColorBgra f2 = ColorBgra.FromBgr(23, 31, 96);

            // Same pattern as Gold, with a different base and accent pair.
            ColorBgra f3 = ColorBgra.FromBgr(93, 142, 247);
            f3.A = alpc;
            coltop = normalOp.Apply(f2, f3);
            coltop.A = (byte)(colour * 255);
            outcol = glowOp.Apply(coltopbot, coltop);
          }
          break;

        //RUBY
        case BlendtypeOptions.Ruby:
          {
            //ruby adjust to accent cols
            ColorBgra f2 = ColorBgra.FromBgr(91, 0, 165);

            // Same pattern as Gold, with a different base and accent pair.
            ColorBgra f3 = ColorBgra.FromBgr(107, 124, 255);
            f3.A = alpc;
            coltop = normalOp.Apply(f2, f3);
            coltop.A = (byte)(colour * 255);
            outcol = glowOp.Apply(coltopbot, coltop);
          }
          break;

        //AMETHYST
        case BlendtypeOptions.Amethyst:
          {
            //amethyst adjust to accent cols
            ColorBgra f2 = ColorBgra.FromBgr(114, 0, 63);

            // Same pattern as Gold, with a different base and accent pair.
            ColorBgra f3 = ColorBgra.FromBgr(255, 109, 242);
            f3.A = alpc;
            coltop = normalOp.Apply(f2, f3);
            coltop.A = (byte)(colour * 255);
            outcol = glowOp.Apply(coltopbot, coltop);
          }
          break;

        //SAPPHIRE
        case BlendtypeOptions.Sapphire:
          {
            //sapphire adjust to accent cols
            ColorBgra f2 = ColorBgra.FromBgr(140, 0, 0);

            // Same pattern as Gold, with a different base and accent pair.
            ColorBgra f3 = ColorBgra.FromBgr(255, 240, 155);
            f3.A = alpc;
            coltop = normalOp.Apply(f2, f3);
            coltop.A = (byte)(colour * 255);
            outcol = glowOp.Apply(coltopbot, coltop);
          }
          break;
        //EMERALD
        case BlendtypeOptions.Emerald:
          {
            //emerald adjust to accent cols
            ColorBgra f2 = ColorBgra.FromBgr(61, 76, 0);

            // Same pattern as Gold, with a different base and accent pair.
            ColorBgra f3 = ColorBgra.FromBgr(127, 255, 180);
            f3.A = alpc;
            coltop = normalOp.Apply(f2, f3);
            coltop.A = (byte)(colour * 255);
            outcol = glowOp.Apply(coltopbot, coltop);
          }
          break;
      }

      //restore original alpha take BW alpha
      outcol.A = coltopbot.A;

      // Before this return the output alpha is set to the grey shade's alpha, which is the
      // averaged source alpha, so the effect keeps the image's transparency whatever the blend did
      // to alpha.
      return outcol;

    }

    //AA STUFF//////////////////////////////////////////////////

    //precompute sampling data so it is not recalculated per pixel
    private void SetupForSubpixels(int xSamples, int ySamples)
    {
      // setup subsample statics which depend only on the sample counts
      ssXSamples = xSamples;
      // Sets only the grid fields; this must run before GetBotPandTopPAA, which reads them.
      ssYSamples = ySamples;
      ssSamples = (xSamples * ySamples);
      ssTwiceSamples = (xSamples * ySamples * 2);
      ssXStep = 1.0f / (float)xSamples;
      ssYStep = 1.0f / (float)ySamples;
      // Example: 2 samples gives step 0.5 and start 0.25, so samples fall at x-0.25 and x+0.25; 1
      // sample gives step 1 and start 0, a single sample at x.
      ssXStart =  0.5f * (1.0f - ssXStep);
      ssYStart = 0.5f * (1.0f - ssYStep);
    }

    //samples a grid of subpixels over a pixel, calculates the shading
    //for each and returns the alpha weighted averages of the
    //black and white and colour versions

    private TwoPixels GetBotPandTopPAA(float cx, float cy)
    {
      //transparent

      ColorBgra intrn = ColorBgra.AliceBlue;

      // intw is white with zero alpha and is returned when every subsample is fully transparent.
      ColorBgra intpa = intrn;

      //white

      ColorBgra intw = ColorBgra.FromBgra(255, 255, 255, 0);


      //location of first sample
      float xsubsamp = cx - ssXStart;
      // The first sample is at the grid's top-left; inner loops step right by ssXStep and rows
      // step down by ssYStep.
      float ysubsamp = cy - ssYStart;

      //alpha weighted sums of the bw and colour versions
      int bwB = 0;
      int bwG = 0;
      int bwR = 0;
      int alphaSum = 0;
      int colB = 0;
      int colG = 0;
      int colR = 0;

      float offsetY = ysubsamp;

      //sum the subsamples

      for (int j = 0; j < ssYSamples; j++)
      {
        float offsetX = xsubsamp;

        for (int i = 0; i < ssXSamples; i++)
        {
          TwoPixels topandbot = GetBotPandTopP(offsetX, offsetY);
          intrn = topandbot.BWpix;
          intpa = topandbot.Colpix;

          //test on alpha so background beyond the alpha gradient
          //(pixel alpha = 0) has zero weight in the outcome

          int optimasA = intrn.A;

          //alpha > 0 means partly opaque include in sum
          if (optimasA != 0)
          {
            // Each channel is weighted by the sample's alpha, so mostly transparent samples affect
            // the average colour less. The largest sum, 16 × 255 × 255, fits easily in an int.
            bwB += optimasA * intrn.B;

            colB += optimasA * intpa.B;

            bwG += optimasA * intrn.G;

            colG += optimasA * intpa.G;

            bwR += optimasA * intrn.R;

            colR += optimasA * intpa.R;

            alphaSum += optimasA;

          }

          offsetX += ssXStep;
        }

        offsetY += ssYStep;
      }

      // With no opaque subsample there is nothing to average, and the division below would be by
      // zero.
      if (alphaSum == 0)
      {
        // clear return struct
        TwoPixels strTBZERO;
        strTBZERO.BWpix = intw;
        strTBZERO.Colpix = intw;

        return strTBZERO;
      }

      //rounded alpha weighted average of each component
      int twiceAlphaSum = alphaSum << 1;

      // (2·sum + n) / (2·n) is sum/n rounded half up in integers. Example: alphas 255 and 128 with
      // B 100 and 200 give sum 51100 and n 383, so 102583/766 = 133, matching 133.42 rounded.
      bwB = ((bwB << 1) + alphaSum) / twiceAlphaSum;
      colB = ((colB << 1) + alphaSum) / twiceAlphaSum;
      bwG = ((bwG << 1) + alphaSum) / twiceAlphaSum;
      colG = ((colG << 1) + alphaSum) / twiceAlphaSum;
      bwR = ((bwR << 1) + alphaSum) / twiceAlphaSum;
      colR = ((colR << 1) + alphaSum) / twiceAlphaSum;

      //rounded average alpha over all samples
      alphaSum = (twiceAlphaSum + ssSamples) / ssTwiceSamples;

      // The average alpha is taken over all samples, transparent ones included, and rounded the
      // same way: alphaSum 383 over 4 samples gives (766+4)/8 = 96 for 95.75.
      byte so = Int32Util.ClampToByte(alphaSum);

      // build return struct

      TwoPixels sret;
      //bw version
      sret.BWpix = ColorBgra.FromBgra((byte)bwB, (byte)bwG, (byte)bwR, so);

      //colour version

      sret.Colpix = ColorBgra.FromBgra((byte)colB, (byte)colG, (byte)colR, so);

      return sret;

    }

    // convert col to bw and apply luminance gradient on this
    // returns black and white and colour versions
    private TwoPixels GetBotPandTopP(float x, float y)
    {

      //get x, y image gradient angle


      double pointangle = tgangle(x, y, Src) + pi;

      //select point col and alpha


      ColorBgra col = Src.GetBilinearSampleClamped(x, y);

      // pointangle is tgangle's result plus pi, so it lies from 0 to 2pi, the same span as
      // offsetang.
      ColorBgra outrgbn = col;

      ColorBgra outrgbd = col;

     

      TwoPixels onepixout;



      ////////////////////////////////////

      //difference to the light angle

      double ungle = Math.Abs(Math.Min(pointangle - offsetang, offsetang - pointangle)) / 2;

      // min(d, -d) is -|d|, so ungle is |pointangle - offsetang| / 2, from 0 to pi. The % pi maps
      // a full-turn difference of 2pi (ungle = pi) to 0, so a direction equal to the light and one
      // a full turn away shade the same.
      double tmpCC = 1.0 - Math.Abs(Math.Sin(ungle % pi));
      double tmpSS = Math.Abs(Math.Cos(ungle % pi));

      // Both terms lie from 0 to 1, so uval does too. Slope facing the light (ungle 0) gives 1,
      // and facing away (ungle pi/2) gives 0. At a quarter turn (ungle pi/4) it gives 0.707 with
      // rake 1, 0.293 with rake 0 and 0.5 with the default 0.5.
      double uval = (rake) * tmpSS + (1.0 - rake) * tmpCC;

      ////////////////////////////////////


      //256 max for each component
      int B, G, R;
      // These locals hold one grey level, uval×255, for all three channels.
      B = G = R = (int)(uval * 255);

      // The colour shade scales each source channel by uval, so brightness follows the lighting
      // while hue stays.
      double rval2 = uval * col.R;
      double gval2 = uval * col.G;
      double bval2 = uval * col.B;






      /////////////////////////////////

      //black and white and colour versions

      outrgbn = ColorBgra.FromBgra(Int32Util.ClampToByte(B), Int32Util.ClampToByte(G), Int32Util.ClampToByte(R), col.A);



      // Both versions keep the source alpha, which GetBotPandTopPAA then uses as the sample's
      // weight.
      outrgbd = ColorBgra.FromBgra(Int32Util.ClampToByte((int)bval2), Int32Util.ClampToByte((int)gval2), Int32Util.ClampToByte((int)rval2), (col.A));

      onepixout.BWpix = outrgbn;
      onepixout.Colpix = outrgbd;

      return onepixout;

    }

    private void Render(Surface dst, Surface src, Rectangle rect)
    {

      // Src is read by GetBotPandTopP and tgangle, so it must be set before the pixel loop.
      Src = src;



      // Both grid dimensions come from the one AAlevel setting.
      SetupForSubpixels(aalevel, aalevel);


      ColorBgra output = ColorBgra.AliceBlue;



      // Degrees to radians, plus pi: an angle of 90 gives 1.5pi, and -180 gives 0.
      offsetang = (angle / 180) * Math.PI + Math.PI;


      //NOW RENDER
      for (int j = rect.Top; j < rect.Bottom; j++)
      {
        // Each pixel passes its integer coordinates as the grid centre; the grey and colour
        // averages are then combined by GetShading.
        for (int i = rect.Left; i < rect.Right; i++)
        {
          //get new AArgb output

          output = GetShading(GetBotPandTopPAA(i, j));


          // Only pixels inside rect are written, so separate rectangles can be rendered
          // independently.
          dst[i, j] = output;

        }


      }



    }




    ////END RENDER CODE
  }
}
