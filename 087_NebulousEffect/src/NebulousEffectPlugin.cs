/*
 * Implements a Paint.NET texture effect that colors each pixel from the polar coordinates of a
 * scaled position, which can also be bent by a wave disturbance. The host builds the property list
 * and dialog, then calls OnSetRenderInfo to copy the chosen values into fields. After that,
 * OnRender hands each rectangle to Render. Render derives constants for the call and maps each
 * pixel relative to either the selection center or the image origin. It then asks Func or FuncG
 * for the color. Dialog labels and help text are picked by comparing the UI culture's English
 * name.
 */
using System;
using System.Collections.Generic;
using System.Globalization ;
using System.Drawing;
using PaintDotNet;
using PaintDotNet.Effects;
using PaintDotNet.IndirectUI;
using PaintDotNet.PropertySystem;
using System.Reflection;

namespace NebulousEffect
{
	/// <summary>
	/// Registers PluginSupportInfo as the source of the author, version and link metadata that the
	/// host shows for this effect.
	/// </summary>
	[PluginSupportInfo(typeof(PluginSupportInfo), DisplayName = "Nebulous")]
  
  
   public class NebulousEffectPlugin
    : PropertyBasedEffect
   {
    /// <summary>
    /// Render settings; OnSetRenderInfo replaces these starting values from the token before any
    /// render call.
    /// </summary>
    private int FactX = 20;
    private int FactY = 20;
    private int FactW = 0;
    private int DistLvl = 0;
    private int DistH = 0;
    private int DistV = 0;
    private bool Centr = true;
    private bool GrayLvl = false;
    private double ClrAngle = 0.0;
    /// <summary>
    /// Render writes k and ang at its start, and Func and FuncG read them, so those helpers rely on
    /// Render having set them first.
    /// </summary>
    private double k;
    private double ang;

    /// <summary>
    /// Read once when the class is initialized, so a later culture change is not seen. Exact string
    /// equality is used, so any English name other than the two tested ones gets the default texts.
    /// </summary>
    public static string CICC = CultureInfo.CurrentUICulture.EnglishName;
    
    public static string StaticName
    {
      get
      {
        if (CICC == "French")
            return "Nebulous" ;
        else if (CICC == "Russian")
            return "??Nebulous" ;
        else 
            return "Nebulous";          
      }
     }
   
    /// <summary>
    /// Each read builds a new Bitmap from the Nebulous.png resource embedded in the assembly,
    /// looked up relative to this type's namespace.
    /// </summary>
    public static Image StaticIcon
    {
      get
      {
        return new Bitmap(typeof(NebulousEffectPlugin), "Nebulous.png");
      }
    }

    public static string SubmenuName
    {
      get
      {
        return "Texture"; 
      }
    }

    public NebulousEffectPlugin()
      : base(StaticName, StaticIcon, SubmenuName, EffectFlags.Configurable)
    {
     }
   
    public enum PropertyNames
    {
		FactX,
		FactY,
		FactW,
		DistLvl,
		DistH,    
		DistV,            
		Centr,
		GrayLvl,
		ClrAngle
    }

    /// <summary>
    /// The PropertyNames members are the keys, so they must match the GetProperty calls in
    /// OnSetRenderInfo. A DistLvl of 0 switches the disturbance off entirely.
    /// </summary>
    protected override PropertyCollection OnCreatePropertyCollection()
    {
      List<Property> props = new List<Property>();

			props.Add(new Int32Property(PropertyNames.FactX, 20, -1000, 1000));
			props.Add(new Int32Property(PropertyNames.FactY, 20, -1000, 1000));
			props.Add(new Int32Property(PropertyNames.FactW, 0, -1000, 1000));
			props.Add(new Int32Property(PropertyNames.DistLvl, 0, 0, 1000));
			props.Add(new Int32Property(PropertyNames.DistH, 5, -1000, 1000));
			props.Add(new Int32Property(PropertyNames.DistV, 5, -1000, 1000));
			props.Add(new BooleanProperty(PropertyNames.Centr, true));
			props.Add(new BooleanProperty(PropertyNames.GrayLvl, false));
			props.Add(new DoubleProperty(PropertyNames.ClrAngle, 0, -180.0, 180.0));

      return new PropertyCollection(props);
    }

    protected override ControlInfo OnCreateConfigUI(PropertyCollection props)
    {
       ControlInfo cu = CreateDefaultConfigUI(props);
       // The checkboxes get an empty display name because their visible text is set through
       // Description below.
       cu.SetPropertyControlValue(PropertyNames.Centr , ControlInfoPropertyNames.DisplayName , String.Empty);
       cu.SetPropertyControlValue(PropertyNames.GrayLvl , ControlInfoPropertyNames.DisplayName , String.Empty);
   	   if (CICC == "French")
        {
  
          cu.SetPropertyControlValue(PropertyNames.FactX, ControlInfoPropertyNames.DisplayName, "facteur X");
          cu.SetPropertyControlValue(PropertyNames.FactY, ControlInfoPropertyNames.DisplayName, "facteur Y");
          cu.SetPropertyControlValue(PropertyNames.FactW, ControlInfoPropertyNames.DisplayName, "Vague");
          cu.SetPropertyControlValue(PropertyNames.DistLvl, ControlInfoPropertyNames.DisplayName, "Perturbation");
          cu.SetPropertyControlValue(PropertyNames.DistH, ControlInfoPropertyNames.DisplayName, "Perturbation horizontale");
          cu.SetPropertyControlValue(PropertyNames.DistV, ControlInfoPropertyNames.DisplayName, "Perturbation verticale");
          cu.SetPropertyControlValue(PropertyNames.Centr, ControlInfoPropertyNames.Description, "Centré");
          cu.SetPropertyControlValue(PropertyNames.GrayLvl, ControlInfoPropertyNames.Description, "Niveau de gris");
          cu.SetPropertyControlValue(PropertyNames.ClrAngle, ControlInfoPropertyNames.DisplayName, "Angle de couleur");

        }
        else if (CICC == "Russian")
        {
           cu.SetPropertyControlValue(PropertyNames.FactX , ControlInfoPropertyNames.DisplayName , "X factor");
           cu.SetPropertyControlValue(PropertyNames.FactY , ControlInfoPropertyNames.DisplayName , "Y factor");
           cu.SetPropertyControlValue(PropertyNames.FactW , ControlInfoPropertyNames.DisplayName , "Wave");
            cu.SetPropertyControlValue(PropertyNames.DistLvl, ControlInfoPropertyNames.DisplayName, "Disturbance factor");
            cu.SetPropertyControlValue(PropertyNames.DistH , ControlInfoPropertyNames.DisplayName , "Horizontal Disturbance");
            cu.SetPropertyControlValue(PropertyNames.DistV , ControlInfoPropertyNames.DisplayName , "Vertical Disturbance");
            cu.SetPropertyControlValue(PropertyNames.Centr , ControlInfoPropertyNames.Description , "Centered");
            cu.SetPropertyControlValue(PropertyNames.GrayLvl , ControlInfoPropertyNames.Description , "Level of grays");
            cu.SetPropertyControlValue(PropertyNames.ClrAngle , ControlInfoPropertyNames.DisplayName , "Color Angle");
        }

       else
        {

          cu.SetPropertyControlValue(PropertyNames.FactX, ControlInfoPropertyNames.DisplayName, "X factor");
          cu.SetPropertyControlValue(PropertyNames.FactY, ControlInfoPropertyNames.DisplayName, "Y factor");
          cu.SetPropertyControlValue(PropertyNames.FactW, ControlInfoPropertyNames.DisplayName, "Wave");
          cu.SetPropertyControlValue(PropertyNames.DistLvl, ControlInfoPropertyNames.DisplayName, "Disturbance factor");
          cu.SetPropertyControlValue(PropertyNames.DistH, ControlInfoPropertyNames.DisplayName, "Horizontal Disturbance");
          cu.SetPropertyControlValue(PropertyNames.DistV, ControlInfoPropertyNames.DisplayName, "Vertical Disturbance");
          cu.SetPropertyControlValue(PropertyNames.Centr, ControlInfoPropertyNames.Description, "Centered");
            cu.SetPropertyControlValue(PropertyNames.GrayLvl, ControlInfoPropertyNames.Description, "Level of grays");
            cu.SetPropertyControlValue(PropertyNames.ClrAngle, ControlInfoPropertyNames.DisplayName, "Color Angle");
         }
        
       // The color angle is edited in degrees on an angle dial, with arrow steps of one degree;
       // Render converts it to radians.
       cu.SetPropertyControlType(PropertyNames.ClrAngle, PropertyControlType.AngleChooser);
       cu.SetPropertyControlValue(PropertyNames.ClrAngle, ControlInfoPropertyNames.SliderSmallChange, 1);
 return cu;
    }

    protected override void OnSetRenderInfo(PropertyBasedEffectConfigToken newToken,
                                            RenderArgs dstArgs, RenderArgs srcArgs)
    {
      FactX = newToken.GetProperty<Int32Property>(PropertyNames.FactX).Value;
      FactY = newToken.GetProperty<Int32Property>(PropertyNames.FactY).Value;
      FactW = newToken.GetProperty<Int32Property>(PropertyNames.FactW).Value;
      DistLvl = newToken.GetProperty<Int32Property>(PropertyNames.DistLvl).Value;
      DistH = newToken.GetProperty<Int32Property>(PropertyNames.DistH).Value;
      DistV = newToken.GetProperty<Int32Property>(PropertyNames.DistV).Value;
      Centr = newToken.GetProperty<BooleanProperty>(PropertyNames.Centr).Value;
      GrayLvl = newToken.GetProperty<BooleanProperty>(PropertyNames.GrayLvl).Value;
      ClrAngle = newToken.GetProperty<DoubleProperty>(PropertyNames.ClrAngle).Value;
     
      base.OnSetRenderInfo(newToken, dstArgs, srcArgs);
 }
 
 
   protected override void OnCustomizeConfigUIWindowProperties(PropertyCollection props)
        {
      // Add help button to effect UI dialog
      props[ControlInfoPropertyNames.WindowHelpContentType].Value = WindowHelpContentType.PlainText;
      // Add help text to effect UI dialog
            Version v = Assembly.GetExecutingAssembly().GetName().Version;
            Assembly ass = typeof(PluginSupportInfo).Assembly;
            AssemblyDescriptionAttribute at = (AssemblyDescriptionAttribute)Attribute.GetCustomAttribute(ass, typeof(AssemblyDescriptionAttribute));
            string str ;
            str =  " V" + v.Major +"."+ v.Minor + "." + v.Build + "." + v.Revision + "\n\n" + at.Description + "\n";
            if (CICC == "French")
            {
             props[ControlInfoPropertyNames.WindowTitle].Value = "Nebulous";
             props[ControlInfoPropertyNames.WindowHelpContent].Value = "Nebulous " + str + "\nCopyright ©2017 TexCrafter (Sam Example)\nTous droits réservés.";
            }
            else if (CICC == "Russian")
            {
             props[ControlInfoPropertyNames.WindowTitle].Value = "??Nebulous";
             props[ControlInfoPropertyNames.WindowHelpContent].Value = "??Nebulous " + str + "\nCopyright ©TexCrafter (Sam Example), 2017\nВсе права защищены.";
            }
            else
            {
              props[ControlInfoPropertyNames.WindowTitle].Value = "Nebulous"; 
              props[ControlInfoPropertyNames.WindowHelpContent].Value = "Nebulous " + str + "\nCopyright ©2017 TexCrafter (Sam Example)\nAll rights reserved.";

            }
    base.OnCustomizeConfigUIWindowProperties(props);

        }

    protected override void OnRender(Rectangle[] rois, int startIndex, int length)
    {
      // Each rectangle covers its own pixels and reads only the shared settings, so each one is
      // rendered independently.
      if (length == 0) return;
      for (int i = startIndex; i < startIndex + length; ++i)
      {
        Render(DstArgs.Surface, SrcArgs.Surface, rois[i]);
      }
    }

   unsafe void Render(Surface dst, Surface src, Rectangle rect)
    {
  		  // The selection's bounding box is used only to find the center when Centr is set.
  		  Rectangle selection = EnvironmentParameters.GetSelection(src.Bounds).GetBoundsInt();
          // FactW shifts the swirl strength around π: 0 gives k = π, and 10 gives π + 1.
          k = Math.PI + FactW/10.0;
          ang = ClrAngle * Math.PI / 180.0;
          // Sets the period of the disturbance waves: DistLvl 50 gives h = π / 0.5 = 2π. With
          // DistLvl 0 this divides by zero and yields infinity, but h is then unused because the
          // disturbance block is skipped.
          double h = Math.PI / (DistLvl/100.0);
          double distH = (double) DistH;
          double distV = (double) DistV;
          // The factors are in tenths: the default 20 becomes 2.0, and a negative value mirrors
          // that axis.
          double factX = (double) FactX/10.0;
          double factY = (double) FactY/10.0; 
          // The origin is the selection's center when centered, otherwise the image's top-left
          // corner. Example: a selection from x 0 to 100 gives decX = 50, so pixel x = 60 has i =
          // 10 and, with factX 2.0, X = 20.
          int decX = Centr ? ( (selection.Right - selection.Left)/2 + selection.Left) : 0;
          int decY = Centr ? ( (selection.Bottom - selection.Top)/2 + selection.Top)  : 0;
      
         for (int y = rect.Top; y < rect.Bottom; y++)
         {
            // Cancellation is checked once per row, so a canceled render stops at the next row
            // boundary.
            if (IsCancelRequested) return;
            // Points to the first pixel of this row inside the rectangle; the pointer advances one
            // pixel per column below.
            ColorBgra* pdst = dst.GetPointAddress(rect.Left,y);
            int j = y - decY;
            for (int x = rect.Left; x < rect.Right; x++)
            {
               
                 int i = x - decX;
                 int X = (int)(factX * i);
                 int Y = (int)(factY * j);
                 if (DistLvl > 0)
                  {
                    // Both offsets use the same sine and cosine waves of sheared coordinates,
                    // combined with opposite signs and truncated to whole units.
                    if (distH != 0.0)
                        X += (int)(distH * (Math.Sin((i + j/2.0)/h) - Math.Cos((j - i/2.0)/h)));

                    if (distV != 0.0)
                        Y += (int)(-distV * (Math.Sin((i + j/2.0)/h) + Math.Cos((j - i/2.0)/h))) ;
                  }

                 // The point is passed as radius and angle; Atan2 returns 0 at the origin.
                 if (GrayLvl)
                         *pdst = FuncG(Math.Sqrt((double)X*X + (double)Y*Y), Math.Atan2(Y, X)) ;    
                 else
                       *pdst = Func(Math.Sqrt((double)X*X + (double)Y*Y), Math.Atan2(Y, X)) ;

                 pdst++;				
            }           	    
         }

}

/// <summary>
/// The radius is scaled down by 100, and the angle is bent by sin(t)·cos(r)·k, then offset by the
/// radius and the color angle. The channels are one sine shifted by π/2 and π, so G = 128 + 127·cos
/// t and B = 128 − 127·sin t; at t = 0 this gives R 128, G 255, B 128. Values stay within 1 to 255.
/// </summary>
private ColorBgra Func(double r, double t)
{
      r /= 100.0;
      t = Math.Sin(t)*Math.Cos(r)*k + r + ang;
      int R = (int)(128.0 + 127.0*Math.Sin(t));
      int G = (int)(128.0 + 127.0*Math.Sin(Math.PI / 2.0 + t));
      int B = (int)(128.0 + 127.0*Math.Sin(Math.PI + t));     

      return ColorBgra.FromBgr(Int32Util.ClampToByte(R), Int32Util.ClampToByte(G), Int32Util.ClampToByte(B));
}

/// <summary>
/// Uses the same phase as Func, but the three shifted sines sum to cos t because sin(t) and sin(π +
/// t) cancel. So Z = 128 + 127·cos t, a gray from 1 at t = π to 255 at t = 0.
/// </summary>
private ColorBgra FuncG(double r, double t)
{
      r /= 100.0;
      t = Math.Sin(t)*Math.Cos(r)*k + r + ang;
      int Z = (int)(128.0 + 127.0*(Math.Sin(t) + Math.Sin(Math.PI / 2.0 + t) + Math.Sin(Math.PI + t)));

      return ColorBgra.FromBgr(Int32Util.ClampToByte(Z), Int32Util.ClampToByte(Z), Int32Util.ClampToByte(Z));
}
   }
}
