/*
 * Shades each sufficiently opaque object with a light-side colour on the edges facing a chosen
 * light point and a dark-side colour on the edges facing away, as a Paint.NET effect.
 * OnCreatePropertyCollection and OnCreateConfigUI build the dialog, and OnSetRenderInfo copies
 * every token value into fields before running Render once over the selection's bounding rectangle
 * into the private destSurface. OnRender then only copies the requested rectangles from that
 * surface. For each pixel, Render measures how far the object extends toward and away from the
 * light with Dist, reshapes the resulting ratio with shape, softens hard bevel ends with Aa, and
 * blends the colours.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;
using PaintDotNet;
using PaintDotNet.Effects;
using PaintDotNet.IndirectUI;
using PaintDotNet.PropertySystem;

namespace ObjectBevelEffect
{
    [PluginSupportInfo (typeof (PluginSupportInfo), DisplayName = "Object Bevel")]

    public class BevelObjectEffectPlugin
        : PropertyBasedEffect
    {


        // Properties

        public enum PropertyNames
        {
            /// <summary>
            /// Keys for the dialog's properties; OnSetRenderInfo reads each value back by the same
            /// key, so every entry needs a matching property in OnCreatePropertyCollection.
            /// </summary>
            LightPos,
            ParaLight,
            LDbiasrat,
            TotDist,
            LightCol,
            LightShape,
            LightColMix,
            DarkCol,
            DarkShape,
            DarkColMix,
            Seledge,
            LonObj,
            BevColsOnly,
            Athresh
        }

        /// <summary>
        /// Each option's position in this list becomes the byte stored in lightshape and switched
        /// on in shape(), so reordering the entries changes which curve each option selects.
        /// </summary>
        public enum LightShapeOptions
        {
            ConvexRound,
            InsetConvex,
            ConvexBevel,
            ConvexChamfer,
            DoubleConvex,
            ConvexLinearFlat,
            ConvexFlatLinear,
            ConcaveRound,
            InsetConcave,
            Flat
        }

        /// <summary>
        /// Mirrors LightShapeOptions entry for entry, because shape() reads the dark-side byte
        /// through the same switch.
        /// </summary>
        public enum DarkShapeOptions
        {
            ConvexRound,
            InsetConvex,
            ConvexBevel,
            ConvexChamfer,
            DoubleConvex,
            ConvexLinearFlat,
            ConvexFlatLinear,
            ConcaveRound,
            InsetConcave,
            Flat
        }

        // Destination Surface
        private Surface destSurface;

        /// <summary>
        /// Releases the buffer that holds the precomputed result. OnSetRenderInfo only creates it
        /// on its first call, so it may still be null here.
        /// </summary>
        protected override void OnDispose(bool disposing)
        {
            if (disposing)
            {
                if (destSurface != null)
                {
                    destSurface.Dispose();
                    destSurface = null;
                }
            }
            
            base.OnDispose(disposing);
        }

        public static string StaticName
        {
            get
            {
                return "Object Bevel";
            }
        }

        public static Image StaticIcon
        {
            get
            {
                return global::ObjectBevel.Properties.Resources.BevelObjectIcon;
            }
        }

        /// <summary>
        /// Render settings that OnSetRenderInfo overwrites from the token, so these initial values
        /// only matter before the first token arrives. lightpos places the crosshair in units of
        /// the selection's half-size, with 0 at the centre and -1 or 1 at the edges.
        /// </summary>
        Pair<double, double> lightpos = Pair.Create(0.0, -1.0);
        bool para = false;
        double lightdarkbias = 0.5;
        /// <summary>
        /// Render replaces itotdepth with the selection's diagonal when it holds the sentinel 201.
        /// OnSetRenderInfo reads it again from the token before every Render.
        /// </summary>
        int itotdepth = 20;
        int maxdepthval = 200;
        ColorBgra lightcol = ColorBgra.FromBgr(255, 255, 255);
        /// <summary>
        /// Both shape bytes index the switch in shape().
        /// </summary>
        byte lightshape = 0;
        double lightcolmix = 1.0;
        ColorBgra darkcol = ColorBgra.FromBgr(0, 0, 0);
        byte darkshape = 0;
        double darkcolmix = 1.0;
        bool seledge = true;
        bool lonobj = true;
        bool bevcolsonly = false;
        /// <summary>
        /// Any pixel with alpha at or below athresh is treated as background, both when sampling in
        /// Dist and when writing the output.
        /// </summary>
        int athresh = 0;
        double pi = Math.PI;

        public BevelObjectEffectPlugin ()
            : base(StaticName, StaticIcon, "Object", EffectFlags.Configurable)
        {
        }

        /// <summary>
        /// Declares the dialog's values, ranges and defaults. OnSetRenderInfo later reads them back
        /// by the same keys.
        /// </summary>
        protected override PropertyCollection OnCreatePropertyCollection ()
        {
            List<Property> props = new List<Property>();

            // A range of -2..2 on each axis lets the light sit outside the selection. The default
            // (0,-1) puts it at the middle of the top edge.
            props.Add(new DoubleVectorProperty(PropertyNames.LightPos, Pair.Create(0.0, -1.0), Pair.Create(-2.0,-2.0), (Pair.Create(2.0,2.0))));
            props.Add(new BooleanProperty(PropertyNames.ParaLight, false));
            props.Add(new DoubleProperty(PropertyNames.LDbiasrat, 0.5, 0.0, 1.0));
            // The maximum, 201, is a sentinel: Render swaps it for the length of the selection's
            // diagonal, so the bevel can span the whole object.
            props.Add(new Int32Property(PropertyNames.TotDist, 20, 1, 201));
            // Colours are stored as packed 24-bit RGB ints with alpha forced to 255. The light
            // side defaults to the secondary colour and the dark side to the primary colour.
            props.Add(new Int32Property(PropertyNames.LightCol, ColorBgra.ToOpaqueInt32(ColorBgra.FromBgra(EnvironmentParameters.SecondaryColor.B, EnvironmentParameters.SecondaryColor.G, EnvironmentParameters.SecondaryColor.R, 255)), 0x000000, 0xffffff));
            props.Add(StaticListChoiceProperty.CreateForEnum(PropertyNames.LightShape, LightShapeOptions.ConvexRound, false));
            props.Add(new DoubleProperty(PropertyNames.LightColMix, 1.0, 0.0, 1.0));
            props.Add(new Int32Property(PropertyNames.DarkCol, ColorBgra.ToOpaqueInt32(ColorBgra.FromBgra(EnvironmentParameters.PrimaryColor.B, EnvironmentParameters.PrimaryColor.G, EnvironmentParameters.PrimaryColor.R, 255)), 0x000000, 0xffffff));
            props.Add(StaticListChoiceProperty.CreateForEnum(PropertyNames.DarkShape, DarkShapeOptions.ConvexRound, false));
            props.Add(new DoubleProperty(PropertyNames.DarkColMix, 1.0, 0.0, 1.0));
            props.Add(new BooleanProperty(PropertyNames.Seledge, true));
            props.Add(new BooleanProperty(PropertyNames.LonObj, true));
            props.Add(new BooleanProperty(PropertyNames.BevColsOnly, false));
            // The upper limit of 254 leaves at least alpha 255 above the threshold, so fully
            // opaque pixels are always processed.
            props.Add(new Int32Property(PropertyNames.Athresh, 0, 0, 254));

            List<PropertyCollectionRule> propRules = new List<PropertyCollectionRule>();

            // Dist skips every lonobj check while para is set, so the rule ties whether the LonObj
            // box can be edited to the ParaLight value.
            propRules.Add(new ReadOnlyBoundToBooleanRule(PropertyNames.LonObj, PropertyNames.ParaLight, false));

            return new PropertyCollection(props, propRules);
        }

        /// <summary>
        /// Sets labels, step sizes and control types for the default controls. It does not change
        /// any values or ranges.
        /// </summary>
        protected override ControlInfo OnCreateConfigUI (PropertyCollection props)
        {
            ControlInfo configUI = CreateDefaultConfigUI(props);
  
            configUI.SetPropertyControlValue(PropertyNames.LightPos, ControlInfoPropertyNames.DisplayName,"Position of light source");
            configUI.SetPropertyControlValue(PropertyNames.LightPos, ControlInfoPropertyNames.SliderSmallChangeX, 0.05);
            configUI.SetPropertyControlValue(PropertyNames.LightPos, ControlInfoPropertyNames.SliderLargeChangeX, 0.25);
            configUI.SetPropertyControlValue(PropertyNames.LightPos, ControlInfoPropertyNames.UpDownIncrementX, 0.01);
            configUI.SetPropertyControlValue(PropertyNames.LightPos, ControlInfoPropertyNames.SliderSmallChangeY, 0.05);
            configUI.SetPropertyControlValue(PropertyNames.LightPos, ControlInfoPropertyNames.SliderLargeChangeY, 0.25);
            configUI.SetPropertyControlValue(PropertyNames.LightPos, ControlInfoPropertyNames.UpDownIncrementY, 0.01);
            // Shows the source image behind the position picker, so the crosshair can be placed
            // relative to the visible objects.
            var imgRes = ImageResource.FromImage(EnvironmentParameters.SourceSurface.CreateAliasedBitmap());
            configUI.SetPropertyControlValue(PropertyNames.LightPos, ControlInfoPropertyNames.StaticImageUnderlay, imgRes);
            configUI.SetPropertyControlValue(PropertyNames.LightPos, ControlInfoPropertyNames.DecimalPlaces, 3);


            configUI.SetPropertyControlValue(PropertyNames.ParaLight, ControlInfoPropertyNames.DisplayName, string.Empty);
            configUI.SetPropertyControlValue(PropertyNames.ParaLight, ControlInfoPropertyNames.Description, "Parallel light");

            configUI.SetPropertyControlValue(PropertyNames.LDbiasrat, ControlInfoPropertyNames.DisplayName, "Lightside....................BIAS.....................Darkside");
            configUI.SetPropertyControlValue(PropertyNames.LDbiasrat, ControlInfoPropertyNames.SliderSmallChange, 0.05);
            configUI.SetPropertyControlValue(PropertyNames.LDbiasrat, ControlInfoPropertyNames.SliderLargeChange, 0.25);
            configUI.SetPropertyControlValue(PropertyNames.LDbiasrat, ControlInfoPropertyNames.UpDownIncrement, 0.01);

            configUI.SetPropertyControlValue(PropertyNames.TotDist, ControlInfoPropertyNames.DisplayName, "Overall depth (if max uses object's full width)");

            configUI.SetPropertyControlValue(PropertyNames.LightCol, ControlInfoPropertyNames.DisplayName, "Light-side colour");
            configUI.SetPropertyControlType(PropertyNames.LightCol, PropertyControlType.ColorWheel);

            configUI.SetPropertyControlValue(PropertyNames.LightShape, ControlInfoPropertyNames.DisplayName, "Light-side shape");
            // Gives each enum value a readable name in the drop-down. The dark-side list below
            // repeats the same names.
            PropertyControlInfo LSControl = configUI.FindControlForPropertyName(PropertyNames.LightShape);
            LSControl.SetValueDisplayName(LightShapeOptions.ConvexRound, "convex round");
            LSControl.SetValueDisplayName(LightShapeOptions.InsetConvex, "inset convex");
            LSControl.SetValueDisplayName(LightShapeOptions.ConvexBevel, "convex bevel");
            LSControl.SetValueDisplayName(LightShapeOptions.ConvexChamfer, "convex chamfer");
            LSControl.SetValueDisplayName(LightShapeOptions.DoubleConvex, "double convex");
            LSControl.SetValueDisplayName(LightShapeOptions.ConvexLinearFlat, "convex linear-flat");
            LSControl.SetValueDisplayName(LightShapeOptions.ConvexFlatLinear, "convex flat-linear");
            LSControl.SetValueDisplayName(LightShapeOptions.ConcaveRound, "concave round");
            LSControl.SetValueDisplayName(LightShapeOptions.InsetConcave, "inset concave");
            LSControl.SetValueDisplayName(LightShapeOptions.Flat, "flat");

            configUI.SetPropertyControlValue(PropertyNames.LightColMix, ControlInfoPropertyNames.DisplayName, "Light-side mix");
            configUI.SetPropertyControlValue(PropertyNames.LightColMix, ControlInfoPropertyNames.SliderSmallChange, 0.05);
            configUI.SetPropertyControlValue(PropertyNames.LightColMix, ControlInfoPropertyNames.SliderLargeChange, 0.25);
            configUI.SetPropertyControlValue(PropertyNames.LightColMix, ControlInfoPropertyNames.UpDownIncrement, 0.01);

            configUI.SetPropertyControlValue(PropertyNames.DarkCol, ControlInfoPropertyNames.DisplayName, "Dark-side colour");
            configUI.SetPropertyControlType(PropertyNames.DarkCol, PropertyControlType.ColorWheel);

            configUI.SetPropertyControlValue(PropertyNames.DarkShape, ControlInfoPropertyNames.DisplayName, "Dark-side shape");
            PropertyControlInfo DSControl = configUI.FindControlForPropertyName(PropertyNames.DarkShape);
            DSControl.SetValueDisplayName(DarkShapeOptions.ConvexRound, "convex round");
            DSControl.SetValueDisplayName(DarkShapeOptions.InsetConvex, "inset convex");
            DSControl.SetValueDisplayName(DarkShapeOptions.ConvexBevel, "convex bevel");
            DSControl.SetValueDisplayName(DarkShapeOptions.ConvexChamfer, "convex chamfer");
            DSControl.SetValueDisplayName(DarkShapeOptions.DoubleConvex, "double convex");
            DSControl.SetValueDisplayName(DarkShapeOptions.ConvexLinearFlat, "convex linear-flat");
            DSControl.SetValueDisplayName(DarkShapeOptions.ConvexFlatLinear, "convex flat-linear");
            DSControl.SetValueDisplayName(DarkShapeOptions.ConcaveRound, "concave round");
            DSControl.SetValueDisplayName(DarkShapeOptions.InsetConcave, "inset concave");
            DSControl.SetValueDisplayName(DarkShapeOptions.Flat, "flat");

            configUI.SetPropertyControlValue(PropertyNames.DarkColMix, ControlInfoPropertyNames.DisplayName, "Dark-side mix");
            configUI.SetPropertyControlValue(PropertyNames.DarkColMix, ControlInfoPropertyNames.SliderSmallChange, 0.05);
            configUI.SetPropertyControlValue(PropertyNames.DarkColMix, ControlInfoPropertyNames.SliderLargeChange, 0.25);
            configUI.SetPropertyControlValue(PropertyNames.DarkColMix, ControlInfoPropertyNames.UpDownIncrement, 0.01);



            configUI.SetPropertyControlValue(PropertyNames.Seledge, ControlInfoPropertyNames.DisplayName, string.Empty);
            configUI.SetPropertyControlValue(PropertyNames.Seledge, ControlInfoPropertyNames.Description, "Treat canvas edge as object edge");

            configUI.SetPropertyControlValue(PropertyNames.LonObj, ControlInfoPropertyNames.DisplayName, string.Empty);
            configUI.SetPropertyControlValue(PropertyNames.LonObj, ControlInfoPropertyNames.Description, "Light at crosshairs if on object");

            configUI.SetPropertyControlValue(PropertyNames.BevColsOnly, ControlInfoPropertyNames.DisplayName, string.Empty);
            configUI.SetPropertyControlValue(PropertyNames.BevColsOnly, ControlInfoPropertyNames.Description, "keep only added bevel colours");
            
            configUI.SetPropertyControlValue(PropertyNames.Athresh, ControlInfoPropertyNames.DisplayName, "Alpha Threshold (not processed below this alpha)");

            return configUI;
 
        }


        /// <summary>
        /// Copies the token into fields and computes the whole effect here instead of in OnRender.
        /// Render needs the full selection, because Dist follows rays that can cross tile
        /// boundaries.
        /// </summary>
        protected override void OnSetRenderInfo (PropertyBasedEffectConfigToken newToken, RenderArgs dstArgs, RenderArgs srcArgs)
        {
        
            lightpos = ((DoubleVectorProperty)newToken.GetProperty(PropertyNames.LightPos)).Value;
            para = ((BooleanProperty)newToken.GetProperty(PropertyNames.ParaLight)).Value;
            lightdarkbias = ((DoubleProperty)newToken.GetProperty(PropertyNames.LDbiasrat)).Value;
            itotdepth = ((Int32Property)newToken.GetProperty(PropertyNames.TotDist)).Value;
            maxdepthval = ((Int32Property)newToken.GetProperty(PropertyNames.TotDist)).MaxValue;
            lightcol = ColorBgra.FromOpaqueInt32(((Int32Property)newToken.GetProperty(PropertyNames.LightCol)).Value);
            // The choice is boxed as its enum, so it is cast to int first and then narrowed to the
            // byte that shape() switches on.
            lightshape = (byte)(int)((StaticListChoiceProperty)newToken.GetProperty(PropertyNames.LightShape)).Value;
            lightcolmix = ((DoubleProperty)newToken.GetProperty(PropertyNames.LightColMix)).Value;
            darkcol = ColorBgra.FromOpaqueInt32(((Int32Property)newToken.GetProperty(PropertyNames.DarkCol)).Value);
            darkshape = (byte)(int)((StaticListChoiceProperty)newToken.GetProperty(PropertyNames.DarkShape)).Value;
            darkcolmix = ((DoubleProperty)newToken.GetProperty(PropertyNames.DarkColMix)).Value;
            seledge = ((BooleanProperty)newToken.GetProperty(PropertyNames.Seledge)).Value;
            lonobj = ((BooleanProperty)newToken.GetProperty(PropertyNames.LonObj)).Value;
            bevcolsonly = ((BooleanProperty)newToken.GetProperty(PropertyNames.BevColsOnly)).Value;
            athresh = ((Int32Property)newToken.GetProperty(PropertyNames.Athresh)).Value;
            
            // The buffer is allocated once at the size of the destination and reused for every
            // later token. OnDispose frees it.
            if (destSurface == null)
            {
                destSurface = new Surface (dstArgs.Surface.Width, dstArgs.Surface.Height);
            }

            Rectangle selection = EnvironmentParameters.GetSelection(srcArgs.Surface.Bounds).GetBoundsInt();

            // Runs on a single thread, and Render returns early if a cancel is requested. Any
            // pixels not reached by then keep whatever destSurface held before.
            Render(destSurface, srcArgs.Surface, selection);
            
            base.OnSetRenderInfo (newToken, dstArgs, srcArgs);

        }
        protected override void OnCustomizeConfigUIWindowProperties (PropertyCollection props)
        {
            // Change the effect's window title
            props[ControlInfoPropertyNames.WindowTitle].Value = "Object Bevel           March 2016  J. Sample";
            props[ControlInfoPropertyNames.WindowIsSizable].Value = true;
            
            base.OnCustomizeConfigUIWindowProperties(props);
            
        }

        /// <summary>
        /// Copies only the requested rectangles from the precomputed buffer. No effect math happens
        /// here.
        /// </summary>
        protected override void OnRender (Rectangle[] rois, int startIndex, int length)
        {
            if (length == 0)
                return;

            DstArgs.Surface.CopySurface(destSurface, rois);

      }

      /// <summary>
      /// Steps one pixel at a time from (x,y) along angle and adds up the sampled alpha as a
      /// fractional distance. It stops at the first sample at or below athresh, outside the
      /// selection bounds when seledge is set, or within one pixel of the crosshair under the
      /// lonobj rules. The stopping sample's alpha is included in the sum. Example: samples with
      /// alpha 255, 255 and 0 at d = 1, 2 and 3 give 1 + 1 + 0 = 2.
      /// </summary>
      double Dist(Surface src, Rectangle selection, int x, int y, float Cx, float Cy, double angle, double depth, bool islight)
    {   // distance from x,y in direction angle to nearest off-edge for this object
        double alphasum = 0;
         // With depth 20.0, idepth is 21, so the loop samples d = 1 through 20.
         int idepth = (int)(depth + 1);
        float xdirfl = (float)Math.Cos(angle);
        float ydirfl = (float)Math.Sin(angle);
        for (int d = 1; d < idepth; d++)
        {
          
            float fx = xdirfl * d + x;
            float fy = ydirfl * d + y;
            // Bilinear sampling lets partly covered edge pixels add fractional alpha, which makes
            // the distance subpixel. Clamped sampling keeps repeating the edge pixels beyond the
            // canvas.
            ColorBgra c2 = src.GetBilinearSampleClamped(fx, fy);
            alphasum += (double)c2.A / 255;
            if (c2.A <= athresh)
                return alphasum;
            
            if (seledge)
            {
                // Uses the selection's bounding rectangle, so with seledge set, a ray that leaves
                // it ends the object there even when pixels continue outside.
                if (((fx) < selection.Left || (fx) >= selection.Right || (fy) < selection.Top || (fy) >= selection.Bottom))
                   
                    return alphasum;
            }    

            if (lonobj)
            {
                // With lonobj set, a point light that sits on the object stops the light-side ray
                // at the crosshair, so the bevel is measured toward the light rather than past it.
                if (islight && !para && (Math.Abs(Cx - fx) <= 1f && Math.Abs(Cy - fy) <= 1f))
                    return alphasum;
            }

            // With lonobj cleared, the dark-side ray stops at the crosshair instead.
            if (!lonobj && !islight && !para && (Math.Abs(Cx - fx) <= 1f && Math.Abs(Cy - fy) <= 1f))
            
                    return alphasum;
        }
        // A ray that never stops reports exactly depth. The sum is not returned here, so this case
        // is treated as the object reaching the full bevel depth.
        return depth;  // returns explicit depth if goes beyond
    }


         /// <summary>
         /// Returns the transparency (1 minus alpha) of the point depth pixels from (x,y) along
         /// angle. Render multiplies a bevel's strength by it near the inner end of the bevel, so
         /// that end fades out against transparent pixels.
         /// </summary>
         float Aa(Surface src, Rectangle rect, int x, int y, double angle, double depth)
         {  // antialias alpha
             float xdirfl = (float)(Math.Cos(angle) * depth) + x;
             float ydirfl = (float)(Math.Sin(angle) * depth) + y;
             
                ColorBgra c2 = src.GetBilinearSampleClamped(xdirfl,ydirfl);
                return 1 - (c2.A / 255f);
         }


      
        
        /// <summary>
        /// Maps the ratio ldepvis or ddepvis (1 at the object edge, falling toward 0 at the bevel's
        /// inner end) through the curve for choice. Example at 0.75: case 2 gives 0.866, case 3
        /// gives 0.5625, case 5 gives 1, case 6 gives 0.667, case 7 gives 0.25, and case 8 gives
        /// -0.707, which the caller clamps to 0.
        /// </summary>
        double shape(double shapeF, byte choice)
        {
            double pi = Math.PI;

            switch (choice)
            {
                case 1: shapeF = Math.Abs(Math.Sin(shapeF * pi)); break;
                case 2: shapeF = Math.Sqrt(shapeF); break;
                case 3: shapeF *= shapeF; break;
                case 4: shapeF = Math.Abs(Math.Sin(shapeF * 2.0 * pi)); break;
                case 5: shapeF = Math.Min(2.0 * shapeF, 1.0); break;
                case 6: shapeF = 1.0 / Math.Max(2.0 * shapeF, 1.0); break;
                case 7: shapeF = 1.0 - shapeF; break;
                case 8: shapeF = Math.Cos(shapeF * pi); break;
                // Choices 6 to 9 stay at or near 1 as the ratio approaches 0, which leaves a hard
                // step at the inner end of the bevel. Render uses choice > 5 to switch on Aa
                // softening.
                case 9: shapeF = 1.0; break;
                // Choice 0 keeps the linear ratio unchanged.
                case 0: break;
            }

            return shapeF;
        }

        /// <summary>
        /// Computes every pixel inside rect into dest from src. Pixels at or below athresh become
        /// transparent white, and all others are blended with the light and/or dark bevel colour.
        /// </summary>
        void Render (Surface dest, Surface src, Rectangle rect)
        {
            
            // lightdarkbias moves the split of each pixel's depth between the two sides. At 0 the
            // light side gets the whole depth, and at 1 the dark side does.
            float lightbias = (float)lightdarkbias;
            float darkbias = 1 - lightbias;
            
            int lr = 255;
            int lg = 255;
            int lb = 255;

            int dr = 0;
            int dg = 0;
            int db = 0;



            Rectangle selection = EnvironmentParameters.GetSelection(src.Bounds).GetBoundsInt();
            int height = rect.Height;
            int width = rect.Width;


            // Diagonal of the selection bounds, used for the sentinel depth. Example: 300 by 400
            // gives 500.
            int bounddis = (int)Math.Sqrt(width * width + height * height);
            if (itotdepth == 201)
            {
                itotdepth = bounddis;
            }
            
            double totdepth = (double)itotdepth;

            // midx is integer half-width, so for a width of 101, midx is 50. With lightpos.First =
            // 1 and rect.Left = 10, Cx = 50 + 50 + 10 = 110.
            float midx = width / 2;
            float Cx = (float)((midx + lightpos.First * midx) + rect.Left);
            float midy = height / 2;
            float Cy = (float)((midy + lightpos.Second * midy) + rect.Top);

            // Parallel-light direction from the selection centre to the crosshair. With the
            // default (0,-1), atan2(-midy, 0) = -pi/2, which points toward smaller y, up the
            // image. A crosshair exactly at the centre gives angle 0.
            double langle = Math.Atan2((double)Cy - (midy + rect.Top),(double)Cx - (midx + rect.Left));  // angle to crosshairs in radians
            double dangle = langle + pi;    // opposite direction

            double ldepth = darkbias * totdepth;
            double ddepth = lightbias * totdepth;


            for (int y = rect.Top; y < rect.Bottom; ++y)
            {
                for (int x = rect.Left; x < rect.Right; ++x)
                {
                    // Checked per pixel, so an early return leaves the rest of dest untouched.
                    if (base.IsCancelRequested)
                        return;

                    // Reads the source's original value. cb is replaced with the blended result
                    // further down.
                    ColorBgra cb = src[x, y];
                    int ca = cb.A;

                    if (ca > athresh)
                    {
                        int outB = cb.B;
                        int outG = cb.G;
                        int outR = cb.R;

                        // A point light gets a fresh angle from each pixel toward the crosshair.
                        // With para set, the centre-based angles computed above are used for every
                        // pixel.
                        if (!para)
                        {
                            // angle from pixel to crosshairs in radians
                            langle = Math.Atan2((double)Cy - y, (double)Cx - x);  // angle to crosshairs
                            dangle = langle + pi;    // opposite direction
                        }
                        
                        // distance to nearest (but atleast object)
                        double ldist = Dist(src, selection, x, y, Cx, Cy, langle,totdepth, true);
                        // Measures how far the object extends toward the light and away from it,
                        // each capped at totdepth.
                        double ddist = Dist(src, selection, x, y, Cx, Cy, dangle,totdepth, false);

                        
                        // The object's thickness along this line decides the bevel depth, so thin
                        // parts get proportionally thinner bevels. Example: ldist 3 and ddist 7
                        // with totdepth 20 and bias 0.5 give ldepth = ddepth = 5. The light side
                        // applies with ldepvis = 1 - 3/5 = 0.4, and the dark side does not apply
                        // because 7 > 5.
                        double depth = ldist + ddist;
                        ldepth = darkbias * Math.Min(totdepth, depth);
                        ddepth = lightbias * Math.Min(totdepth, depth);

                        
                        // A zero depth would divide by zero, so full strength 1.0 is used instead.
                        double ldepvis = ldepth > 0 ? 1.0 - (ldist / ldepth) : 1.0;
                        double ddepvis = ddepth > 0 ? 1.0 - (ddist / ddepth) : 1.0;

                        bool OnEdge = false;

                        // Dark bevel: the pixel lies within ddepth of the edge facing away from
                        // the light.
                        if (ddist <= ddepth)      // DARKSIDE
                        {
                            ddepvis = shape(ddepvis, darkshape);

                            // OnEdge is not reset before the light block, so a dark shape above 5
                            // also turns on light-side softening for the same pixel.
                            if (darkshape > 5) OnEdge = true;

                            if (OnEdge)
                            {
                                // Only pixels within the last one or two pixels of the bevel depth
                                // are faded, by the transparency found at depth and at depth minus
                                // 1.
                                if (ddist > ddepth-1) ddepvis *= Aa(src, rect, x, y, dangle, ddepth);
                                if (ddist > ddepth - 2) ddepvis *= Aa(src, rect, x, y, dangle, ddepth-1);
                            }

                            // Clamping matters for choice 8, whose cosine goes negative, and keeps
                            // the blend weights within 0..1.
                            if (ddepvis > 1.0) ddepvis = 1.0;
                            if (ddepvis < 0.0) ddepvis = 0.0;

                           

                            double antiddepvis = 1.0 - ddepvis;

                            // First mixes the dark colour with the pixel by darkcolmix, then
                            // blends that result over the pixel by ddepvis. dr, dg and db take the
                            // blue, green and red channels in that order, matching outB, outG and
                            // outR.
                            double antidarkcolmix = 1 - darkcolmix;
                            dr = (int)((darkcol.B * darkcolmix) + (cb.B * antidarkcolmix));
                            dg = (int)((darkcol.G * darkcolmix) + (cb.G * antidarkcolmix));
                            db = (int)((darkcol.R * darkcolmix) + (cb.R * antidarkcolmix));

                            outB = (int)(ddepvis * dr + antiddepvis * cb.B);
                            outG = (int)(ddepvis * dg + antiddepvis * cb.G);
                            outR = (int)(ddepvis * db + antiddepvis * cb.R);
                       }
                        
                        
                        // Light bevel: if both sides apply, this block runs second, so its result
                        // replaces the dark-side output.
                        if (ldist <= ldepth)      // LIGHTSIDE
                        {
                            ldepvis = shape(ldepvis, lightshape);

                            if (lightshape > 5) OnEdge = true;

                            if (OnEdge)
                            {
                                if (ldist > ldepth-1) ldepvis *= Aa(src, rect, x, y, langle, ldepth);
                                if (ldist > ldepth - 2) ldepvis *= Aa(src, rect, x, y, langle, ldepth-1);
                            }

                             if (ldepvis > 1.0) ldepvis = 1.0;
                            if (ldepvis < 0.0) ldepvis = 0.0;

                            double antildepvis = 1.0 - ldepvis;

                            // Same two-step blend as the dark side. lr, lg and lb hold the blue,
                            // green and red values in that order.
                            double antilightcolmix = 1 - lightcolmix;
                            lr = (int)((lightcol.B * lightcolmix) + (cb.B * antilightcolmix));
                            lg = (int)((lightcol.G * lightcolmix) + (cb.G * antilightcolmix));
                            lb = (int)((lightcol.R * lightcolmix) + (cb.R * antilightcolmix));

                            outB = (int)(ldepvis * lr + antildepvis * cb.B);
                            outG = (int)(ldepvis * lg + antildepvis * cb.G);
                            outR = (int)(ldepvis * lb + antildepvis * cb.R);
                        
                        }

                        // Outputs only the bevel colour, with alpha equal to source alpha times
                        // strength times mix, and transparent white elsewhere. Here the dark side
                        // is written last, so it wins where both apply, unlike the blended path.
                        if (bevcolsonly)
                        {
                            ca = 0; outB = 255; outG = 255; outR = 255;
                            if (ldist <= ldepth)
                            {
                                outB = lightcol.B; outG = lightcol.G; outR = lightcol.R;
                                ca = (int)((double)cb.A * ldepvis * lightcolmix);
                            }

                            if (ddist <= ddepth)
                            {
                                outB = darkcol.B; outG = darkcol.G; outR = darkcol.R;
                                ca = (int)((double)cb.A * ddepvis * darkcolmix);
                            }
                        }

                        // Clamps every channel to 0..255 before packing. The blends can produce
                        // values outside that range, for example through ca in the bevel-only
                        // path.
                        cb = ColorBgra.FromBgra(Int32Util.ClampToByte(outB), Int32Util.ClampToByte(outG), Int32Util.ClampToByte(outR), Int32Util.ClampToByte(ca));
                    }

                    // Tests the source pixel again, so any pixel at or below the threshold becomes
                    // transparent white whether or not it was processed above.
                    if (src[x, y].A <= athresh) cb = ColorBgra.FromBgra(255, 255, 255, 0);

                    dest[x, y] = cb;


                }
            }
        }

    }
}
