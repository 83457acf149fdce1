/*
 * Paint.NET Stylize effect that redraws the selection as a halftone grid of dots or boxes.
 * OnCreatePropertyCollection defines six settings, OnCreateConfigUI labels them, OnSetRenderInfo
 * copies the chosen values into the private fields, and OnRender passes each region of interest to
 * Render. Render copies the source, paints a background over the selection bounds, then walks a
 * grid of cells anchored at the selection's top-left corner. At each cell corner it samples the
 * source and draws a shape that grows as the sample darkens, in one tone color or in a cycling
 * cyan, magenta, yellow and black pattern.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using PaintDotNet;
using PaintDotNet.Effects;
using PaintDotNet.PropertySystem;
using PaintDotNet.IndirectUI;

namespace FenlaFen
{
    [PluginSupportInfo(typeof(PluginSupportInfo),DisplayName="DraveZa")]
    public class FenlaFenPlugin
        : PaintDotNet.Effects.PropertyBasedEffect
    {

        public static string StaticName
        {
            get
            {
                return "Half Tone";                
            }
        }



        public static Image StaticIcon
        {
            get
            {
                return null;
            }
        }

        public enum Amount3Options
        {
            Amount3Option1,
            Amount3Option2
        }
        /// <summary>
        /// Render-time copies of the settings, overwritten by OnSetRenderInfo; Amount2 set to true
        /// selects the four-color pattern instead of the single tone.
        /// </summary>
        private bool Amount2;
        /// <summary>
        /// Numeric value of the Dither Shape choice: 0 draws ellipses, any other value draws
        /// rectangles.
        /// </summary>
        private byte Amount3;
        /// <summary>
        /// Grid step in pixels, limited to 2..16 by its property.
        /// </summary>
        private int Amount1 = 4;
        private ColorBgra Amount4 = ColorBgra.FromBgr(0,0,0);
        private bool Amount5;
        private ColorBgra Amount6 = ColorBgra.FromBgr(0,0,0);
        /// <summary>
        /// Keys shared by the property list, the dialog setup and the token lookups, so each
        /// setting is found by the same name in all three.
        /// </summary>
        public enum PropertyNames
        {
            Amount1,
            Amount2,
            Amount3,
            Amount4,
            Amount5,
            Amount6
        }

            

        /// <summary>
        /// Configurable makes the host show the settings dialog before rendering.
        /// </summary>
        public FenlaFenPlugin()
            : base(StaticName, StaticIcon, PaintDotNet.Effects.SubmenuNames.Stylize, EffectFlags.Configurable)
        {
        }

        protected override PropertyCollection OnCreatePropertyCollection()
        {
            List<Property> props = new List<Property>();
            
            // A minimum of 2 keeps Render's grid step above zero, so its loops always advance.
            props.Add(new Int32Property(PropertyNames.Amount1, 4, 2, 16));
            props.Add(new BooleanProperty(PropertyNames.Amount2, false));
            props.Add(StaticListChoiceProperty.CreateForEnum<Amount3Options>(PropertyNames.Amount3, Amount3Options.Amount3Option1, false));
            // The color is held as an opaque 24-bit int (0 to 0xffffff) so a color wheel can edit
            // it; the default is the current primary color with alpha forced to 255.
            props.Add(new Int32Property(PropertyNames.Amount4, ColorBgra.ToOpaqueInt32(ColorBgra.FromBgra(this.EnvironmentParameters.PrimaryColor.B, this.EnvironmentParameters.PrimaryColor.G, this.EnvironmentParameters.PrimaryColor.R, 255)), 0, 0xffffff)); 
            props.Add(new BooleanProperty(PropertyNames.Amount5, false));
            // Same encoding as the tone color, defaulting to the current secondary color.
            props.Add(new Int32Property(PropertyNames.Amount6, ColorBgra.ToOpaqueInt32(ColorBgra.FromBgra(this.EnvironmentParameters.SecondaryColor.B, this.EnvironmentParameters.SecondaryColor.G, this.EnvironmentParameters.SecondaryColor.R, 255)), 0, 16777215)); 
            return new PropertyCollection(props);
        }

         protected override ControlInfo OnCreateConfigUI(PropertyCollection props)
        {
            ControlInfo configUI = CreateDefaultConfigUI(props);

            configUI.SetPropertyControlValue(PropertyNames.Amount1, ControlInfoPropertyNames.DisplayName, "Cell Size");
            // An empty display name leaves the Description as the checkbox's only label.
            configUI.SetPropertyControlValue(PropertyNames.Amount2, ControlInfoPropertyNames.DisplayName, string.Empty);
            configUI.SetPropertyControlValue(PropertyNames.Amount2, ControlInfoPropertyNames.Description, "Color Dither");
            configUI.SetPropertyControlValue(PropertyNames.Amount3, ControlInfoPropertyNames.DisplayName, "Dither Shape");
            // Radio buttons show the two enum values under the names set just below.
            configUI.SetPropertyControlType(PropertyNames.Amount3, PropertyControlType.RadioButton);
            PropertyControlInfo amount3Control = configUI.FindControlForPropertyName(PropertyNames.Amount3);
            amount3Control.SetValueDisplayName(Amount3Options.Amount3Option1, "Dots");
            amount3Control.SetValueDisplayName(Amount3Options.Amount3Option2, "Boxes");
            configUI.SetPropertyControlValue(PropertyNames.Amount4, ControlInfoPropertyNames.DisplayName, "Two Tone Color");
            configUI.SetPropertyControlType(PropertyNames.Amount4, PropertyControlType.ColorWheel);
            configUI.SetPropertyControlValue(PropertyNames.Amount5, ControlInfoPropertyNames.DisplayName, string.Empty);
            configUI.SetPropertyControlValue(PropertyNames.Amount5, ControlInfoPropertyNames.Description, "Use Background Color");
            configUI.SetPropertyControlValue(PropertyNames.Amount6, ControlInfoPropertyNames.DisplayName, "Background Color");
            configUI.SetPropertyControlType(PropertyNames.Amount6, PropertyControlType.ColorWheel);
            return configUI;
         }

         protected override void OnSetRenderInfo(PropertyBasedEffectConfigToken newToken, RenderArgs dstArgs, RenderArgs srcArgs)
         {
             Amount1 = (newToken.GetProperty<Int32Property>(PropertyNames.Amount1)).Value;
             Amount2 = (newToken.GetProperty<BooleanProperty>(PropertyNames.Amount2)).Value;
             // The enum is unboxed to int and narrowed to byte, giving 0 for Dots and 1 for Boxes.
             Amount3 = (byte)(int)(newToken.GetProperty<StaticListChoiceProperty>(PropertyNames.Amount3)).Value;
             // FromOpaqueInt32 rebuilds a fully opaque color from the stored 24-bit value.
             Amount4 = ColorBgra.FromOpaqueInt32(newToken.GetProperty<Int32Property>(PropertyNames.Amount4).Value);
             Amount5 = (newToken.GetProperty<BooleanProperty>(PropertyNames.Amount5)).Value;
             Amount6 = ColorBgra.FromOpaqueInt32(newToken.GetProperty<Int32Property>(PropertyNames.Amount6).Value);
             base.OnSetRenderInfo(newToken, dstArgs, srcArgs);
          }

         protected override void OnCustomizeConfigUIWindowProperties(PropertyCollection props)
         {
             props[ControlInfoPropertyNames.WindowTitle].Value = "Half Tone - v1.0";
             base.OnCustomizeConfigUIWindowProperties(props);
         }

          protected override void OnRender(Rectangle[] rois, int startIndex, int length)
          {        
              // An empty batch returns without touching the destination.
              if (length == 0) 
              {
                  return;
              }
            for(int i = startIndex; i < startIndex + length;++i)
            {
                Render(DstArgs.Surface, SrcArgs.Surface, rois[i]);
            }
          }
        
  
        void Render(Surface dst, Surface src, Rectangle rect)
        {
            Rectangle selection = EnvironmentParameters.GetSelection(src.Bounds).GetBoundsInt();
            float cellSize = Amount1;
            // Inverted: true here means the single-tone path, which is the default because Amount2
            // starts false.
            bool dither = (!Amount2);
            int ditherShape = Amount3;
            ColorBgra tonecolor = Amount4;
            bool usebackgroundColor = Amount5;
            ColorBgra backgroundColor = Amount6;

            // Copying first keeps source pixels in any part of this region outside the selection's
            // bounding box.
            dst.CopySurface(src, rect.Location, rect);



            Graphics gd = new RenderArgs(dst).Graphics;
            // The cell loops cover the whole selection on every call, so the clip limits drawing
            // to this region; because the grid is anchored to the selection corner, shapes that
            // straddle region edges are drawn identically by neighboring calls.
            gd.Clip = new Region(rect);
            gd.SmoothingMode = SmoothingMode.AntiAlias;
            SolidBrush backgroundBrush = new SolidBrush(Color.White);
            // Without the checkbox the background is white.
            if (usebackgroundColor == true)
            {
                backgroundBrush = new SolidBrush((Color)backgroundColor);
            }
            gd.FillRectangle(backgroundBrush, new Rectangle(selection.Left, selection.Top, selection.Width, selection.Height));
            backgroundBrush.Dispose();
            
            gd.CompositingMode = CompositingMode.SourceOver;


            ColorBgra currentPixel;
            
            SolidBrush fillbrush = new SolidBrush((Color)tonecolor);
           
            SolidBrush blackcolorBrush = new SolidBrush(Color.Black); //Process
            SolidBrush cyancolorBrush = new SolidBrush(Color.Cyan); //Process
            SolidBrush magentacolorBrush = new SolidBrush(Color.Magenta); //Process
            SolidBrush yellowcolorBrush = new SolidBrush(Color.Yellow); //Process
            
            SolidBrush usedBrush = blackcolorBrush;
            float dia = 0;
            Rectangle ellipceR;
            int ycounter = 0;
 
            for (float y = selection.Top; y < selection.Bottom; y += cellSize)
            {
                int xcounter = 0;
                
                for (float x = selection.Left ; x < selection.Right; x += cellSize)
                {
                   
                    // Samples come from the source, so the background just painted never affects
                    // the shape sizes.
                    currentPixel = src.GetBilinearSampleClamped(x , y);
                    if (dither == true)
                    {
                        // Average brightness in 0..1; for cell size 4 and R=G=B=128, value is
                        // about 0.502, dia is about 1.99 and the truncated width is 1, while a
                        // white sample gives 0 and draws nothing.
                        float value = (((float)currentPixel.R + currentPixel.G + currentPixel.B) / 3) / 255;
                        dia = (1 - value) * cellSize;
                        // Odd rows shift left by half a cell to stagger the grid; the shape's
                        // corner is the cell corner plus half a cell minus dia, with width and
                        // height dia truncated to int.
                        ellipceR = new Rectangle((int)(x + (cellSize/2) - ((ycounter % 2) * cellSize / 2) - dia), (int)(y + (cellSize / 2) - dia), (int)dia, (int)dia);
                        usedBrush = fillbrush; 
                    }
                    else //Four colourdithering
                    {
                        
                        float offset = (cellSize / 2);                        
                        // One entry per cell of a 4x4 pattern; rows 1 and 3 of each block are
                        // shifted right by half a cell.
                        float[] offSets = { 0, 0, 0, 0, 
                                            offset, offset, offset, offset,
                                            0, 0, 0, 0,
                                            offset, offset, offset, offset};

                        // Picks which ink each cell of the 4x4 block draws: 0 cyan, 1 magenta, 2
                        // yellow, 3 black.
                        int[] toneLookup = { 0, 1, 2, 3, 2, 3, 0, 1, 3, 0, 1, 2, 2, 3, 0, 1 };

                        // Row-major index into the 4x4 block; row 1, column 2 gives index 6, so
                        // toneLookup gives 0 (cyan) and offSets gives half a cell.
                        int toneLookupindex = ((ycounter % 4) * 4) + (xcounter % 4);
                        
                        switch (toneLookup[toneLookupindex])
                        {
                            case 0:
                                {
                                    // Cyan grows as red falls, so a sample with R=0 gives a
                                    // full-cell dot.
                                    float value = ((float)currentPixel.R) / 255 ;
                                    dia = (1 - value) * cellSize;
                                    usedBrush = cyancolorBrush; 
                                    break;
                                }
                                
                            case 1:
                                {
                                    // Magenta is sized from the green channel.
                                    float value = ((float)currentPixel.G) / 255;
                                    dia = (1 - value) * cellSize;
                                    usedBrush = magentacolorBrush;
                                    break;
                                }
                            case 2:
                                {
                                    // Yellow is sized from the blue channel.
                                    float value = ((float)currentPixel.B) / 255;
                                    dia = (1 - value) * cellSize;
                                    usedBrush = yellowcolorBrush;
                                    break;
                                }
                            case 3:
                                {
                                    // Black uses the same brightness average as the single-tone
                                    // path.
                                    float value = (((float)currentPixel.R + currentPixel.G + currentPixel.B) / 3) / 255;
                                    dia = (1 - value) * cellSize;
                                    usedBrush = blackcolorBrush;
                                    break;
                                }
                        }
                        ellipceR = new Rectangle((int)(x + (cellSize / 2) + offSets[toneLookupindex] - dia), (int)(y + (cellSize / 2) - dia), (int)dia, (int)dia);
                        
                    }




                    // Both shapes use the same bounding rectangle, so boxes cover the full square
                    // that dots are inscribed in.
                    if (ditherShape == 0)
                    {
                        gd.FillEllipse(usedBrush , ellipceR);
                    }
                    else
                    {
                        gd.FillRectangle(usedBrush , ellipceR);
                    }
                    
                    xcounter += 1;
                }
                ycounter += 1;
                
            }
  
        // The four ink brushes and the tone brush are created once per Render call and released
        // here.
        blackcolorBrush.Dispose();       
        cyancolorBrush.Dispose();
        magentacolorBrush.Dispose();
        yellowcolorBrush.Dispose();
        usedBrush.Dispose();   
            


            fillbrush.Dispose();
             
            
        }
    }
}
