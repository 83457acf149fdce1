/*
 * Implements a Paint.NET effect that shifts dark and light pixels by adjustable offsets.
 * OnCreatePropertyCollection defines nine settings, OnSetRenderInfo copies their values into
 * fields before rendering, and OnRender passes each region to Render, which reads the source
 * surface and writes the destination. Render has two modes, picked by Amount4: one compares a
 * single brightness per pixel with Amount1 and moves all three channels together, the other tests
 * each channel against its own limit and moves it alone. Every result is clamped to 0..255.
 * PluginSupportInfo fills the about data from the assembly's attributes.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Reflection;
using System.Drawing;
using PaintDotNet;
using PaintDotNet.Effects;
using PaintDotNet.IndirectUI;
using PaintDotNet.PropertySystem;
using PaintDotNet.Rendering;
using System.Drawing.Imaging;


namespace ChangeExtremeColorsEffect
   {
    /// <summary>
    /// Each text property reads an assembly attribute and takes element [0], so that attribute must
    /// be present or the indexing throws.
    /// </summary>
    public class PluginSupportInfo : IPluginSupportInfo
    {
        public string Author
        {
            get { return ((AssemblyCopyrightAttribute)this.GetType().Assembly.GetCustomAttributes(typeof(AssemblyCopyrightAttribute), false)[0]).Copyright; }
        }

        public string Copyright
        {
            get { return ((AssemblyDescriptionAttribute)this.GetType().Assembly.GetCustomAttributes(typeof(AssemblyDescriptionAttribute), false)[0]).Description; }
        }

        public string DisplayName
        {
            get { return ((AssemblyProductAttribute)this.GetType().Assembly.GetCustomAttributes(typeof(AssemblyProductAttribute), false)[0]).Product; }
        }

        public Version Version
        {
            get { return this.GetType().Assembly.GetName().Version; }
        }

        public Uri WebsiteUri
        {
            get { return new Uri("http://forums.getpaint.net/index.php?showtopic=112347"); }
        }

    }
    /// <summary>
    /// Links the effect to PluginSupportInfo so the host can show its author, version and display
    /// name.
    /// </summary>
    [PaintDotNet.PluginSupportInfo(typeof(PluginSupportInfo), DisplayName = "Change Extreme Colors")]
    public class ChangeExtremeColorsEffectPlugin
        : PropertyBasedEffect
    {

     
   
        public static string StaticName
        {
   		get
   		    {
               
          return "Change Extreme Colors";
      }
  }
  
        /// <summary>
        /// Loads the icon from a manifest resource whose name is resolved against the namespace of
        /// the given type, so the PNG must be embedded under that name.
        /// </summary>
        public static Image StaticIcon
        {
   		get
   		    {
                return new Bitmap(typeof(ChangeExtremeColorsEffectPlugin), "ChangeExtremeColors.png");
       }
  }
  
        public static string SubmenuName
        {
   		get
   		    {
         return "Color";
      }
  }
       

        /// <summary>
        /// EffectFlags.Configurable makes the host open the dialog built by OnCreateConfigUI before
        /// rendering.
        /// </summary>
        public ChangeExtremeColorsEffectPlugin()
            : base(StaticName, StaticIcon, SubmenuName, EffectFlags.Configurable)
        {
        }
   

        /// <summary>
        /// Members must match the string names used in the rules below, since those rules refer to
        /// properties by text.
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
            Amount9
        }

        /// <summary>
        /// Starting values match the property defaults, but OnSetRenderInfo overwrites all nine
        /// before each render.
        /// </summary>
        int Amount1 = 128;
        int Amount2 = 128;
        int Amount3 = 128;
        bool Amount4 = true;
        bool Amount5 = true;
        int Amount6 = 0;
        bool Amount7 = true;
        int Amount8 = 0;
        bool Amount9 = false;
      
        protected override PropertyCollection OnCreatePropertyCollection()
        {
           
        List<Property> props = new List<Property>();

            
            // Amount1 to Amount3 are per-channel limits in 0..255; Amount1 also serves as the
            // shared limit when Amount4 is set.
            props.Add(new Int32Property(PropertyNames.Amount1, 128, 0, 255));
            props.Add(new Int32Property(PropertyNames.Amount2, 128, 0, 255));
            props.Add(new Int32Property(PropertyNames.Amount3,  128, 0, 255));
            props.Add(new BooleanProperty (PropertyNames.Amount4, true));
            props.Add(new BooleanProperty(PropertyNames.Amount5, true));
            // Amount6 and Amount8 are signed offsets in -255..255, so they can darken or brighten.
            props.Add(new Int32Property(PropertyNames.Amount6, 0, -255, 255));
            props.Add(new BooleanProperty(PropertyNames.Amount7, true));
            props.Add(new Int32Property(PropertyNames.Amount8,  0, -255, 255));
            props.Add(new BooleanProperty(PropertyNames.Amount9, false));

            List<PropertyCollectionRule> propRules = new List<PropertyCollectionRule>();

            // Each rule ties the read-only state of its first property to the checkbox named
            // second; the third argument inverts that link.
            propRules.Add(new ReadOnlyBoundToBooleanRule("Amount2", "Amount4", false));
            propRules.Add(new ReadOnlyBoundToBooleanRule("Amount3", "Amount4", false));
            propRules.Add(new ReadOnlyBoundToBooleanRule("Amount6", "Amount5", true));
            propRules.Add(new ReadOnlyBoundToBooleanRule("Amount8", "Amount7", true));
            propRules.Add(new ReadOnlyBoundToBooleanRule("Amount9", "Amount4", true));
            
            return  new PropertyCollection(props, propRules);
        }

        protected override ControlInfo OnCreateConfigUI(PropertyCollection props)
        {
            // Starts from the default controls and then overrides labels and slider colors.
            ControlInfo configUI = CreateDefaultConfigUI(props);

            configUI.SetPropertyControlValue(PropertyNames.Amount1,     ControlInfoPropertyNames.DisplayName, "Limit for Red"); 
            // The two colors give the slider its gradient, from White to the channel's color.
            configUI.SetPropertyControlValue(PropertyNames.Amount1, ControlInfoPropertyNames.ControlColors, new ColorBgra[2] {ColorBgra.White , ColorBgra.Red });

            configUI.SetPropertyControlValue(PropertyNames.Amount2, ControlInfoPropertyNames.DisplayName, "Limit for Green");
            configUI.SetPropertyControlValue(PropertyNames.Amount2, ControlInfoPropertyNames.ControlColors, new ColorBgra[2] { ColorBgra.White, ColorBgra.Green });

            configUI.SetPropertyControlValue(PropertyNames.Amount3, ControlInfoPropertyNames.DisplayName, "Limit for Blue");
            configUI.SetPropertyControlValue(PropertyNames.Amount3, ControlInfoPropertyNames.ControlColors, new ColorBgra[2] { ColorBgra.White, ColorBgra.Blue });

            // An empty display name with a description shows the checkbox with only its own text.
            configUI.SetPropertyControlValue(PropertyNames.Amount4, ControlInfoPropertyNames.DisplayName, String.Empty);
            configUI.SetPropertyControlValue(PropertyNames.Amount4, ControlInfoPropertyNames.Description, "Same values (Red)");

            configUI.SetPropertyControlValue(PropertyNames.Amount5, ControlInfoPropertyNames.DisplayName, String.Empty);
            configUI.SetPropertyControlValue(PropertyNames.Amount5, ControlInfoPropertyNames.Description, "Dark Colors");

            configUI.SetPropertyControlValue(PropertyNames.Amount6, ControlInfoPropertyNames.DisplayName, "Dark adjustment");
            configUI.SetPropertyControlValue(PropertyNames.Amount6,     ControlInfoPropertyNames.ControlColors,     new ColorBgra[2] {ColorBgra.Black , ColorBgra.White}); 
            
            configUI.SetPropertyControlValue(PropertyNames.Amount7,     ControlInfoPropertyNames.DisplayName, String.Empty); 
            configUI.SetPropertyControlValue(PropertyNames.Amount7, ControlInfoPropertyNames.Description, "Light Colors");

            configUI.SetPropertyControlValue(PropertyNames.Amount8,     ControlInfoPropertyNames.DisplayName,    "Light adjusment");
            configUI.SetPropertyControlValue(PropertyNames.Amount8,     ControlInfoPropertyNames.ControlColors,     new ColorBgra[2] {ColorBgra.Black , ColorBgra.White}); 
            
            configUI.SetPropertyControlValue(PropertyNames.Amount9,     ControlInfoPropertyNames.DisplayName,   String.Empty);
            configUI.SetPropertyControlValue(PropertyNames.Amount9, ControlInfoPropertyNames.Description, "Average/Maximum of channels");

            return configUI;
        }

        /// <summary>
        /// Sets the title and plain-text help before the base class applies its own settings.
        /// </summary>
        protected override void OnCustomizeConfigUIWindowProperties (PropertyCollection props)
        {
          props[ControlInfoPropertyNames.WindowTitle].Value = "Change Extreme Colors";
          props[ControlInfoPropertyNames.WindowHelpContentType].Value = WindowHelpContentType.PlainText;
          props[ControlInfoPropertyNames.WindowHelpContent].Value = "Change Extreme Colors v0,92\nCopyright ©2018 by Sample Author\nAll rights reserved.";
            base.OnCustomizeConfigUIWindowProperties(props);
        }

        /// <summary>
        /// The host calls this with the chosen settings before OnRender, so Render always sees
        /// values taken from the current token.
        /// </summary>
        protected override void OnSetRenderInfo(PropertyBasedEffectConfigToken newToken, RenderArgs dstArgs, RenderArgs srcArgs)
        {
            Amount1 = newToken.GetProperty<Int32Property>(PropertyNames.Amount1).Value;
            Amount2 = newToken.GetProperty<Int32Property>(PropertyNames.Amount2).Value;
            Amount3 = newToken.GetProperty<Int32Property>(PropertyNames.Amount3).Value;
            Amount4 = newToken.GetProperty<BooleanProperty>(PropertyNames.Amount4).Value;
            Amount5 = newToken.GetProperty<BooleanProperty>(PropertyNames.Amount5).Value;
            Amount6 = newToken.GetProperty<Int32Property>(PropertyNames.Amount6).Value; 
            Amount7 = newToken.GetProperty<BooleanProperty>(PropertyNames.Amount7).Value;
            Amount8 = newToken.GetProperty<Int32Property>(PropertyNames.Amount8).Value; 
            Amount9 = newToken.GetProperty<BooleanProperty>(PropertyNames.Amount9).Value;

            base.OnSetRenderInfo(newToken, dstArgs, srcArgs);
        }

        protected override void OnRender(Rectangle[] rois, int startIndex, int length)
        {
            // Returns at once on an empty slice; otherwise renders rois[startIndex] up to
            // startIndex + length - 1.
            if (length == 0) return;
            for (int i = startIndex; i < startIndex + length; ++i)
            {
                Render(DstArgs.Surface, SrcArgs.Surface, rois[i]);
            }
        }

        /// <summary>
        /// Reads only src and writes only dst within rect, so regions can be rendered on their own.
        /// </summary>
        void Render(Surface dst, Surface src, Rectangle rect)
        {
            
        ColorBgra color;
            int  R, G, B;
            int hilo ;
            int hi, lo;

            // Shared mode: all three channels are tested against Amount1 alone.
            if (Amount4)
            {
              Amount2 = Amount1;
              Amount3 = Amount1;
 
            // Cancellation is checked once per row, so a partly written rectangle may remain when
            // it stops.
            for (int y = rect.Top; y < rect.Bottom; y++)
            {

                if (IsCancelRequested) return;


                for (int x = rect.Left; x < rect.Right; x++)
                {
                    color = src [x, y]; 
                    hilo = 0;
                     R = color.R;
                     G = color.G;
                     B = color.B;
                    // hi holds the pixel's brightness: the largest channel when Amount9 is set,
                    // else the integer mean. Example (30, 60, 90) gives 90 or 60.
                    if (Amount9) {hi = R; if (hi<G) {hi = G;} if (hi<B) {hi = B;}
                    } else {hi = (R+B+G)/3;}
                    // With Amount1 = 128, brightness 60 qualifies as dark; Amount6 = -40 turns
                    // (30, 60, 90) into (-10, 20, 50) before clamping.
                    if (Amount5 && hi<=Amount1) {hilo += Amount6;}
                    // Light test measures distance from white. With a limit of 128 or more a pixel
                    // can pass both tests; hi = 127 and limit 128 gives 127 <= 128 and 128 <= 128,
                    // so both offsets add up.
                    if (Amount7 && (255-hi)<=Amount1) {hilo += Amount8;}
                       

                    // One shared offset keeps the channel differences, so hue is kept until
                    // clamping cuts a channel.
                    R += hilo ; G += hilo; B += hilo;
                    // Clamps to the byte range; in the example above -10 becomes 0, giving (0, 20,
                    // 50).
                    color.R = R < 0 ? (byte)0 : (R > 255 ? (byte)255 :(byte)R);
                    color.G = G < 0 ? (byte)0 : (G > 255 ? (byte)255 :(byte)G);
                    color.B = B < 0 ? (byte)0 : (B > 255 ? (byte)255 :(byte)B);
     


                    dst[x, y] = color;
    
                }
            }

        }
 
 else
    {
 
 // Per-channel mode: red is tested against Amount1, green against Amount2 and blue against
 // Amount3.
 for (int y = rect.Top; y < rect.Bottom; y++)
 {
 if (IsCancelRequested) return;
    for (int x = rect.Left; x < rect.Right; x++)
     {
         color = src [x, y]; 
         // hilo, hi and lo here are the separate offsets for red, green and blue.
         hilo = 0; hi = 0; lo = 0; 
         R = color.R;
         G = color.G;
         B = color.B;

         // Each channel at or below its own limit gets Amount6, so one pixel can have some
         // channels moved and others not.
         if (Amount5) {
             if (R<=Amount1)  {  hilo += Amount6;}
             if (G<=Amount2)  {  hi += Amount6;}
             if (B<=Amount3)  {  lo += Amount6;}
         }

         if (Amount7) {
             // Light test for each channel subtracts from 256; R = 200 with limit 100 gives 56 <=
             // 100, so red gets Amount8.
             if ((256-R)<=Amount1)  {  hilo += Amount8;}
             if ((256-G)<=Amount2)  {  hi += Amount8;}
             if ((256-B)<=Amount3)  {  lo += Amount8;}
         }


          // Channels are moved by different amounts, so unlike shared mode this can change the hue
          // before clamping.
          R += hilo ; G += hi; B += lo;
          color.R = R < 0 ? (byte)0 : (R > 255 ? (byte)255 :(byte)R);
          color.G = G < 0 ? (byte)0 : (G > 255 ? (byte)255 :(byte)G);
          color.B = B < 0 ? (byte)0 : (B > 255 ? (byte)255 :(byte)B);


     dst[x, y] = color;
    
    }


}
}

	
}
    }
}
