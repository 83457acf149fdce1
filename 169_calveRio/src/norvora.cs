/*
 * Paint.NET render effect that paints a repeating stripe pattern over the canvas. The host builds
 * the four settings from OnCreatePropertyCollection and labels them in OnCreateConfigUI. It then
 * copies the chosen values into private fields through OnSetRenderInfo, and after that calls
 * OnRender for batches of rectangles, whose Render reads those fields for each pixel. For each
 * pixel a pattern test decides whether it lies on a stripe. Matching pixels are recolored by the
 * chosen fill mode, and all others are copied from the source unchanged.
 */
using PaintDotNet;
using PaintDotNet.Effects;
using PaintDotNet.PropertySystem;
using PaintDotNet.IndirectUI;
using System;
using System.Collections.Generic;
using System.Drawing;
namespace calveRio
{
    [PluginSupportInfo(typeof(PluginSupportInfo), DisplayName = "norvora")]
    public class calveRioPlugin : PaintDotNet.Effects.PropertyBasedEffect
    {
        public static string StaticName
        {
        get
        {
          return ("Линии или полоски (PrivaVex)");
        }
        }

        public static Image StaticIcon
        {
        get
        {
          // Bitmap(Type, string) looks the icon up as an embedded resource relative to this
          // class's namespace, and a new Bitmap is created on every access.
          return new Bitmap(typeof(calveRioPlugin), "ico_privavex_lines.png");
        }
        }

        /// <summary>
        /// Registers the effect under the Render submenu; Configurable makes the host show the
        /// dialog built in OnCreateConfigUI.
        /// </summary>
        public calveRioPlugin()
        : base(StaticName, StaticIcon, SubmenuNames.Render, EffectFlags.Configurable)
        {		
        }

        /// <summary>
        /// Keys that tie each property to its dialog control and to the value read back in
        /// OnSetRenderInfo. By the dialog labels, Amount1 is stripe thickness, Amount2 the gap,
        /// Amount3 the pattern and Amount4 the fill.
        /// </summary>
        public enum PropertyNames
    {
      Amount1,
      Amount2,
      Amount3,
      Amount4
    } 

      protected override PropertyCollection OnCreatePropertyCollection()
      {
            List<Property> props = new List<Property>();

        // Thickness and gap are both limited to 1..200, so their sum, the stripe period used in
        // Render, lies between 2 and 400 and is never zero.
        props.Add(new Int32Property(PropertyNames.Amount1, 1, 1, 200));
        props.Add(new Int32Property(PropertyNames.Amount2, 1, 1, 200));
                // Both choice lists default to their first option; Render later compares them by
                // zero-based enum position.
                props.Add(StaticListChoiceProperty.CreateForEnum<Amount3Options>(PropertyNames.Amount3, Amount3Options.Amount3Option1, false));
                props.Add(StaticListChoiceProperty.CreateForEnum<Amount4Options>(PropertyNames.Amount4, Amount4Options.Amount4Option1, false));
      

        return new PropertyCollection(props);
    }

        /// <summary>
        /// Snapshot of the settings, written by OnSetRenderInfo and read by every Render call;
        /// these initial values only matter before the first token arrives.
        /// </summary>
        private int Amount1 = 1;
        private int Amount2 = 1;
        private byte Amount3;
        private byte Amount4;

    /// <summary>
    /// Member order is significant: Render tests Amount3 against positions 0..5, so reordering
    /// these members changes which pattern each choice draws.
    /// </summary>
    public enum Amount3Options
    {
      Amount3Option1,
      Amount3Option2,
      Amount3Option3,
      Amount3Option4,
      Amount3Option5,
      Amount3Option6,
    }
    /// <summary>
    /// Render tests Amount4 against positions 0..3 in this order: primary color, transparent,
    /// vertical gradient, horizontal gradient.
    /// </summary>
    public enum Amount4Options
    {
      Amount4Option1,
      Amount4Option2,
      Amount4Option3,
      Amount4Option4
    }
     protected override PaintDotNet.IndirectUI.ControlInfo OnCreateConfigUI(PropertyCollection props)
     {
        ControlInfo configUI = CreateDefaultConfigUI(props);

        configUI.SetPropertyControlValue(PropertyNames.Amount1, ControlInfoPropertyNames.DisplayName, "Толщина линии");
        configUI.SetPropertyControlValue(PropertyNames.Amount2, ControlInfoPropertyNames.DisplayName, "Расстояние между линиями");
        configUI.SetPropertyControlValue(PropertyNames.Amount3, ControlInfoPropertyNames.DisplayName, "Действие");
            // Captions for the pattern choices, in enum order: horizontal lines, vertical lines,
            // grid, squares, circles and a pattern.
            PropertyControlInfo propCtrl = configUI.FindControlForPropertyName(PropertyNames.Amount3);
            propCtrl.SetValueDisplayName(Amount3Options.Amount3Option1, "Горизонтальные линии");
            propCtrl.SetValueDisplayName(Amount3Options.Amount3Option2, "Вертикальные линии");
            propCtrl.SetValueDisplayName(Amount3Options.Amount3Option3, "Сетка");
            propCtrl.SetValueDisplayName(Amount3Options.Amount3Option4, "Квадратики");
            propCtrl.SetValueDisplayName(Amount3Options.Amount3Option5, "Окружности");
            propCtrl.SetValueDisplayName(Amount3Options.Amount3Option6, "Узор №1");
        configUI.SetPropertyControlValue(PropertyNames.Amount4, ControlInfoPropertyNames.DisplayName, "Тип линий");
            PropertyControlInfo propCtrl2 = configUI.FindControlForPropertyName(PropertyNames.Amount4);
            propCtrl2.SetValueDisplayName(Amount4Options.Amount4Option1, "Основным цветом");
            propCtrl2.SetValueDisplayName(Amount4Options.Amount4Option2, "Прозрачные линии");
            propCtrl2.SetValueDisplayName(Amount4Options.Amount4Option3, "Градиентом сверху вниз");
            propCtrl2.SetValueDisplayName(Amount4Options.Amount4Option4, "Градиентом слева направо");
        
      
        return configUI;
    }
         protected override void OnSetRenderInfo(PropertyBasedEffectConfigToken newToken,PaintDotNet.RenderArgs dstArgs, PaintDotNet.RenderArgs srcArgs)
    {
    Amount1 = newToken.GetProperty<Int32Property>(PropertyNames.Amount1).Value;
    Amount2 = newToken.GetProperty<Int32Property>(PropertyNames.Amount2).Value;
    // The boxed enum is unboxed as int and then narrowed to byte; the enums have at most six
    // members, so the position survives the cast.
    Amount3 = (byte)(int)newToken.GetProperty<StaticListChoiceProperty>(PropertyNames.Amount3).Value;
    Amount4 = (byte)(int)newToken.GetProperty<StaticListChoiceProperty>(PropertyNames.Amount4).Value;
        // The fields are filled before the base call, so they are already set when rendering
        // starts with this token.
        base.OnSetRenderInfo(newToken, dstArgs, srcArgs);
    }

    protected override void OnCustomizeConfigUIWindowProperties(PropertyCollection props)
    {
        props[ControlInfoPropertyNames.WindowTitle].Value = "Линии - http://effects.example - v 1.2";
        base.OnCustomizeConfigUIWindowProperties(props);
    }
         protected override void OnRender(Rectangle[] rois, int startIndex, int length)
        {
            // Each rectangle in rois[startIndex .. startIndex+length-1] is rendered on its own, so
            // Render must not rely on any other rectangle.
            if (length == 0) return;
            for (int i = startIndex; i < startIndex + length; ++i)
            {
                Render(DstArgs.Surface, SrcArgs.Surface, rois[i]);
            }
        }

        void Render(Surface dst, Surface src, Rectangle rect)
        {
            // The selection's bounding box supplies the circle center and the span of both
            // gradients.
            Rectangle sel = EnvironmentParameters.GetSelection(src.Bounds).GetBoundsInt();
            // Integer midpoint: a selection from Left 10 to Right 110 gives 100/2 + 10 = 60.
            long selCenterX = (sel.Right  - sel.Left) /2 + sel.Left;       
            long selCenterY = (sel.Bottom - sel.Top) /2 + sel.Top;
            ColorBgra primaryColor = EnvironmentParameters.PrimaryColor;
            ColorBgra secondaryColor = EnvironmentParameters.SecondaryColor;
            float brushWidth = (float)EnvironmentParameters.BrushWidth;
            // By default the gradient spans the selection width from its left edge. Fill mode 2
            // swaps in the height and top edge, so that gradient runs along y.
            float SizeGradientX = (float)(sel.Right - sel.Left);
            float GradientStartX = (float)(sel.Left);
            if (Amount4==2) { SizeGradientX = (float)(sel.Bottom - sel.Top);
            GradientStartX = (float)(sel.Top);
            }
            
                for (int y = rect.Top; y < rect.Bottom; ++y)
                    {
                        for (int x = rect.Left; x < rect.Right; ++x)
                        {
     
                              // Work starts from the source pixel, so pixels off the stripes are
                              // copied unchanged and the transparent fill keeps the source color
                              // channels.
                              ColorBgra srcColor = src[x, y];                            
                              bool pass = false;
                              if (Amount3 ==0)
          {
              
                    // The first Amount1 positions of each period of Amount1+Amount2 lie on a
                    // stripe. With thickness 3 and gap 2, y=7 gives 7%5=2<3 (drawn) and y=8 gives
                    // 3 (not drawn).
                    pass = (y % (Amount1 + Amount2)) < Amount1;
          }
                              if (Amount3 ==1)
          {
          
                        pass = (x % (Amount1 + Amount2)) < Amount1;
          }
                              if (Amount3 ==2)
          {
          
                        // Grid: a pixel is drawn if it lies on a stripe in either direction.
                        pass = ((x % (Amount1 + Amount2)) < Amount1) || ((y % (Amount1 + Amount2)) < Amount1);
          }
                              if (Amount3 ==3)
          {
          
                        // Squares: a pixel is drawn only where a vertical and a horizontal stripe
                        // cross, which leaves Amount1-sized blocks.
                        pass = ((x % (Amount1 + Amount2)) < Amount1) && ((y % (Amount1 + Amount2)) < Amount1);
          }
                              if (Amount3 ==4)
          {
          
                        // Rings: the Euclidean distance to the selection center is taken modulo
                        // the period, giving concentric bands Amount1 wide around that center.
                        pass = ((Math.Sqrt((x - selCenterX )* (x - selCenterX) + (y - selCenterY) * (y - selCenterY))) % (Amount1 + Amount2)) < Amount1;
          }
                              if (Amount3 ==5)
          {
          
                        // The product of the coordinates taken modulo the period bends the stripes
                        // into curves instead of straight lines.
                        pass = ((x*y) % (Amount1 + Amount2)) < Amount1;
          }
                              if (pass == true)
                              {
                                     if (Amount4==0)
                                            {
                                          
                                          // Solid fill replaces all four channels with the primary
                                          // color, including its alpha.
                                          srcColor.R = (byte)primaryColor.R;
                                          srcColor.G = (byte)primaryColor.G;
                                          srcColor.B = (byte)primaryColor.B;
                                          srcColor.A = (byte)primaryColor.A;
                                            }
                                            if (Amount4==1)
                                            {
                                          
                                          // Only alpha is cleared, so stripes cut transparent
                                          // holes while the color channels stay as they were.
                                          srcColor.A = 0;
                                            }                                    
                                            if (Amount4==2)
                                            {
                                          // This is the fraction of the way down the selection.
                                          // With Top 0 and height 100, y=25 gives 0.25, so a
                                          // primary R of 200 and a secondary R of 0 blend to
                                          // 200*0.75 + 0*0.25 = 150.
                                          float GradientKoefY = (float)(y - GradientStartX ) / SizeGradientX;
                                          int Ra = (int)((primaryColor.R) * (1 - GradientKoefY) + (secondaryColor.R) * GradientKoefY);
                                          int G = (int)((primaryColor.G) * (1 - GradientKoefY) + (secondaryColor.G) * GradientKoefY);
                                          int B = (int)((primaryColor.B) * (1 - GradientKoefY) + (secondaryColor.B) * GradientKoefY);
                                          int A = (int)((primaryColor.A) * (1 - GradientKoefY) + (secondaryColor.A) * GradientKoefY);
                                          srcColor.R = (byte)Ra;
                                          srcColor.G = (byte)G;
                                          srcColor.B = (byte)B;
                                          srcColor.A = (byte)A;

                                            }
                                            if (Amount4==3)
                                            {
                                          // Same blend, but along x from the selection's left edge
                                          // across its width.
                                          float GradientKoefX = (float)(x - GradientStartX) / SizeGradientX;
                                          int Ra = (int)((primaryColor.R) * (1 - GradientKoefX) + (secondaryColor.R) * GradientKoefX);
                                          int G = (int)((primaryColor.G) * (1 - GradientKoefX) + (secondaryColor.G) * GradientKoefX);
                                          int B = (int)((primaryColor.B) * (1 - GradientKoefX) + (secondaryColor.B) * GradientKoefX);
                                          int A = (int)((primaryColor.A) * (1 - GradientKoefX) + (secondaryColor.A) * GradientKoefX);
                                          srcColor.R = (byte)Ra;
                                          srcColor.G = (byte)G;
                                          srcColor.B = (byte)B;
                                          srcColor.A = (byte)A;

                                            }
                              
                              }
                        // Every pixel of the rectangle is written to the destination, whether it
                        // was changed or not.
                        dst[x, y] = srcColor;
                        
                    }
                }
         
        }

        
    }

}
