/*
 * Implements a Paint.NET distortion effect that remaps an image between polar and rectangular
 * layouts. The property collection defines the direction, center offset, angle, scale and quality.
 * The config UI labels these in French, Russian or English and shows the source image under the
 * offset control. OnSetRenderInfo copies the chosen values into instance fields, converting the
 * angle to radians and deriving the sample count. OnRender then sends each region of interest to
 * P2R or R2P, which read only those fields, supersample each destination pixel and blend the
 * samples.
 */
namespace PaintDotNet.Effects
{
    using PaintDotNet;
    using PaintDotNet.Effects;
    using PaintDotNet.IndirectUI;
    using PaintDotNet.PropertySystem;
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using System.Globalization;

    public sealed class PolarEffect : PropertyBasedEffect
    {
        /// <summary>
        /// Holds the selected ChoiceList value as an int; OnRender compares it against P2R and
        /// treats anything else as R2P.
        /// </summary>
        private int choice;
        /// <summary>
        /// Fractional shift of the center per axis, in -1..1; both mappings multiply the bounds
        /// center by (1 + value).
        /// </summary>
        private Pair<double, double> offset;
        private double angle;
        private double scale;
        private double PIx2 = (2.0 * Math.PI);
        private double PId2 = (Math.PI / 2.0);
        private int quality;
        /// <summary>
        /// Supersamples per destination pixel, quality squared plus one; it also sizes the
        /// stackalloc buffers in both mappings.
        /// </summary>
        private int aaSampleCount;
        /// <summary>
        /// Chooses the menu name by an exact match of CICC against "French" and "Russian", falling
        /// back to English for any other culture name.
        /// </summary>
        public static string StaticName
        {
            get
            {
                if (CICC == "French") return "Transformation polaire";
                else if (CICC == "Russian") return "Полярные преобразования";
                else return "Polar transformation";
            }
        }

        public static Bitmap StaticImage
        {
            get
            {
                return Polar.Resource.Polar;
            }
        }

        public static string StaticSubMenuName
        {
            get
            {
                return SubmenuNames.Distort;
            }
        }

        public PolarEffect()
            : base(StaticName, StaticImage, StaticSubMenuName, EffectFlags.Configurable)
        {
        }

        protected override unsafe PropertyCollection OnCreatePropertyCollection()
        {
            List<Property> props = new List<Property>();

            props.Add(StaticListChoiceProperty.CreateForEnum(PropertyNames.Choice, ChoiceList.P2R, false));
            // Offset defaults to (0,0) with each axis limited to -1..1; with bounds starting at
            // zero, -1 moves the center to the left or top edge and +1 to the right or bottom
            // edge.
            props.Add(new DoubleVectorProperty(PropertyNames.Offset, Pair.Create(0.0, 0.0), Pair.Create(-1.0, -1.0), Pair.Create(1.0, 1.0)));
            props.Add(new DoubleProperty(PropertyNames.Angle, 0.0, -180.0, 180.0));
            // Scale is a percentage from 0.1 to 200, default 100; P2R and R2P each turn it into a
            // different factor.
            props.Add(new DoubleProperty(PropertyNames.Scale, 100.0, 0.1, 200.0));
            // Quality 1..5 becomes 2..26 samples per pixel through quality*quality+1.
            props.Add(new Int32Property(PropertyNames.Quality, 2, 1, 5));

            return new PropertyCollection(props);
        }

        protected override unsafe ControlInfo OnCreateConfigUI(PropertyCollection props)
        {
            ControlInfo configUI = CreateDefaultConfigUI(props);
            PropertyControlInfo choiceControlInfo;
            PropertyControlInfo PCichoiceControlInfo;

            // The same culture test as StaticName picks the language for every label; any
            // unmatched culture gets the English labels.
            if (CICC == "French")
            {
                configUI.SetPropertyControlValue(PropertyNames.Choice, ControlInfoPropertyNames.DisplayName, "Choisir le type d'effect");
                PCichoiceControlInfo = configUI.FindControlForPropertyName(PropertyNames.Choice);
                PCichoiceControlInfo.SetValueDisplayName(ChoiceList.P2R, "Transformer de polaire vers rectangulaire");
                PCichoiceControlInfo.SetValueDisplayName(ChoiceList.R2P, "Transformer de rectangulaire vers polaire");
                configUI.SetPropertyControlValue(PropertyNames.Offset, ControlInfoPropertyNames.DisplayName, "Déplacement du centre X,Y");
                configUI.SetPropertyControlValue(PropertyNames.Angle, ControlInfoPropertyNames.DisplayName, "Angle");
                configUI.SetPropertyControlValue(PropertyNames.Scale, ControlInfoPropertyNames.DisplayName, "Echelle");
                configUI.SetPropertyControlValue(PropertyNames.Quality, ControlInfoPropertyNames.DisplayName, "Qualité");
            }
            else if (CICC == "Russian")
            {
                configUI.SetPropertyControlValue(PropertyNames.Choice, ControlInfoPropertyNames.DisplayName, "Выбор типа преобразования");
                choiceControlInfo = configUI.FindControlForPropertyName(PropertyNames.Choice);
                choiceControlInfo.SetValueDisplayName(ChoiceList.P2R, "Круг в прямоугольник");
                choiceControlInfo.SetValueDisplayName(ChoiceList.R2P, "Прямоугольник в круг");
                configUI.SetPropertyControlValue(PropertyNames.Offset, ControlInfoPropertyNames.DisplayName, "X,Y позиция центра");
                configUI.SetPropertyControlValue(PropertyNames.Angle, ControlInfoPropertyNames.DisplayName, "Угол");
                configUI.SetPropertyControlValue(PropertyNames.Scale, ControlInfoPropertyNames.DisplayName, "Масштаб");
                configUI.SetPropertyControlValue(PropertyNames.Quality, ControlInfoPropertyNames.DisplayName, "Качество");
            }
            else
            {
                configUI.SetPropertyControlValue(PropertyNames.Choice, ControlInfoPropertyNames.DisplayName, "Choose the effect");
                PCichoiceControlInfo = configUI.FindControlForPropertyName(PropertyNames.Choice);
                PCichoiceControlInfo.SetValueDisplayName(ChoiceList.P2R, "Transform polar to rectangular");
                PCichoiceControlInfo.SetValueDisplayName(ChoiceList.R2P, "Transform rectangular to polar");
                configUI.SetPropertyControlValue(PropertyNames.Offset, ControlInfoPropertyNames.DisplayName, "X,Y Offset of the center");
                configUI.SetPropertyControlValue(PropertyNames.Angle, ControlInfoPropertyNames.DisplayName, "Angle");
                configUI.SetPropertyControlValue(PropertyNames.Scale, ControlInfoPropertyNames.DisplayName, "Scale");
                configUI.SetPropertyControlValue(PropertyNames.Quality, ControlInfoPropertyNames.DisplayName, "Quality");
            }

            // The source surface is wrapped as a bitmap so the offset pad can show the image as an
            // underlay, letting the user place the center visually.
            Surface srcagr = this.EnvironmentParameters.SourceSurface;
            Bitmap srcaggregate = srcagr.CreateAliasedBitmap();
            ImageResource ir = ImageResource.FromImage(srcaggregate);

            configUI.SetPropertyControlType(PropertyNames.Choice, PropertyControlType.RadioButton);
            configUI.SetPropertyControlValue(PropertyNames.Offset, ControlInfoPropertyNames.SliderSmallChangeX, 0.05);
            configUI.SetPropertyControlValue(PropertyNames.Offset, ControlInfoPropertyNames.SliderLargeChangeX, 0.2);
            configUI.SetPropertyControlValue(PropertyNames.Offset, ControlInfoPropertyNames.UpDownIncrementX, 0.01);
            configUI.SetPropertyControlValue(PropertyNames.Offset, ControlInfoPropertyNames.SliderSmallChangeY, 0.05);
            configUI.SetPropertyControlValue(PropertyNames.Offset, ControlInfoPropertyNames.SliderLargeChangeY, 0.2);
            configUI.SetPropertyControlValue(PropertyNames.Offset, ControlInfoPropertyNames.UpDownIncrementY, 0.01);
            configUI.SetPropertyControlValue(PropertyNames.Offset, ControlInfoPropertyNames.StaticImageUnderlay, ir);
            configUI.SetPropertyControlType(PropertyNames.Angle, PropertyControlType.AngleChooser);

            return configUI;
        }

        protected override unsafe void OnSetRenderInfo(PropertyBasedEffectConfigToken newToken, RenderArgs dstArgs, RenderArgs srcArgs)
        {
            // Reads every property from the new token into fields, so rendering never touches the
            // token directly.
            this.choice = (int)((StaticListChoiceProperty)newToken.GetProperty(PropertyNames.Choice)).Value;
            this.offset = ((DoubleVectorProperty)newToken.GetProperty(PropertyNames.Offset)).Value;
            // Converts degrees to radians, e.g. 90 becomes PI/2, because both mappings add the
            // angle to values from Math functions.
            this.angle = (((double)((DoubleProperty)newToken.GetProperty(PropertyNames.Angle)).Value) * Math.PI) / 180.0;
            this.scale = ((DoubleProperty)newToken.GetProperty(PropertyNames.Scale)).Value;
            this.quality = ((Int32Property)newToken.GetProperty(PropertyNames.Quality)).Value;
            // Quality 2 gives 5 samples and quality 5 gives 26.
            this.aaSampleCount = (this.quality * this.quality) + 1;
            base.OnSetRenderInfo(newToken, dstArgs, srcArgs);
        }

        /// <summary>
        /// Treats each destination column as an angle and each row as a radius, then samples the
        /// source at that polar point around the offset center.
        /// </summary>
        private unsafe void P2R(Surface dst, Surface src, Rectangle rect)
        {
            PointF* aaSamples2 = stackalloc PointF[this.aaSampleCount];
            for (int aaSample = 0; aaSample < this.aaSampleCount; aaSample++)
            {
                // Builds a sample grid inside the pixel: with quality 2 and 5 samples, fx runs 0,
                // 0.4, 0.8, 0.2, 0.6 after the whole part is dropped, and fy runs 0, 0.2, 0.4,
                // 0.6, 0.8.
                double fx = (((double)(aaSample * this.quality)) / ((double)this.aaSampleCount));
                double fy = ((double)aaSample) / ((double)this.aaSampleCount);
                fx -= (int)fx;
                aaSamples2[aaSample] = new PointF((float)fx, (float)fy);
            }
            ColorBgra* colors = stackalloc ColorBgra[this.aaSampleCount];
            Rectangle selectionBounds = base.EnvironmentParameters.GetSelection(src.Bounds).GetBoundsInt();
            // Image width; dividing a column by it maps one full width onto one full turn.
            float pos_max = ((float)(dst.Bounds.Right - dst.Bounds.Left));
            double xc = (dst.Bounds.Left + dst.Bounds.Right) / 2.0;
            double yc = (dst.Bounds.Top + dst.Bounds.Bottom) / 2.0;
            // With a 200-pixel width starting at zero, xc is 100 and an offset of 0.5 moves oxc to
            // 150.
            double oxc = xc * (1.0 + this.offset.First);
            double oyc = yc * (1.0 + this.offset.Second);
            for (int y = rect.Top; y < rect.Bottom; ++y)
            {
                for (int x = rect.Left; x < rect.Right; ++x)
                {
                    // Maps scale 100 to 0 and scale 200 to 1, so the radius divisor below goes
                    // from 2 down to 1; the 0.1 minimum gives a divisor near 3.
                    float scalef = ((float)this.scale - 100f) / 100f;
                    for (int aaIndex = 0; aaIndex < this.aaSampleCount; ++aaIndex)
                    {
                        PointF aaOffset = aaSamples2[aaIndex];
                        float fxSrc = x + aaOffset.X;
                        float fySrc = y - aaOffset.Y;

                        // At the default scale a row y becomes radius y/2; at scale 200 the radius
                        // equals y.
                        float radius_Z = fySrc / (2f - scalef);
                        // Column x becomes angle 2*PI*x/width, so on a 200-wide image column 50
                        // gives PI/2 before the angle is added.
                        float theta_Z = (float)(this.PIx2 * (fxSrc / pos_max));

                        theta_Z += (float)this.angle;

                        float offsetx = (float)(radius_Z * Math.Cos(theta_Z));
                        float offsety = (float)(radius_Z * Math.Sin(theta_Z));

                        float sampleLocationf_xs = (float)(oxc + offsetx);
                        // Y is subtracted because image rows grow downward, so a positive sine
                        // samples above the center; column 50 at angle 0 reads straight above it.
                        float sampleLocationf_ys = (float)(oyc - offsety);
                        colors[aaIndex] = src.GetBilinearSample(sampleLocationf_xs, sampleLocationf_ys);
                    }
                    // Averages the samples into a single anti-aliased destination pixel.
                    dst[x, y] = ColorBgra.Blend(colors, this.aaSampleCount);
                }
            }
        }

        /// <summary>
        /// Inverse mapping: each destination pixel is turned into a distance and angle around the
        /// offset center, and those pick a source column and row.
        /// </summary>
        private unsafe void R2P(Surface dst, Surface src, Rectangle rect)
        {
            ColorBgra* colors = stackalloc ColorBgra[this.aaSampleCount];
            PointF[] aaSamples = new PointF[this.aaSampleCount];
            for (int aaSample = 0; aaSample < this.aaSampleCount; ++aaSample)
            {
                double fx = (((double)(aaSample * this.quality)) / ((double)this.aaSampleCount));
                double fy = ((double)aaSample) / ((double)this.aaSampleCount);
                fx -= (int)fx;
                aaSamples[aaSample] = new PointF((float)fx, (float)fy);
            }
            PdnRegion selection = base.EnvironmentParameters.GetSelection(src.Bounds);
            Rectangle selectionBounds = base.EnvironmentParameters.GetSelection(src.Bounds).GetBoundsInt();
            // The bounds sum is divided as an integer before it becomes a double, so an odd sum
            // rounds down.
            double xc = (dst.Bounds.Left + dst.Bounds.Right) / 2;
            double yc = (dst.Bounds.Top + dst.Bounds.Bottom) / 2;

            double oxc = xc * (1.0 + this.offset.First);
            double oyc = yc * (1.0 + this.offset.Second);

            // The larger of the two offset center coordinates, scaled by the percentage, sets the
            // radius; at 200x100 with scale 100 and no offset, oxc is 100, oyc is 50 and rmax is
            // 100.
            double rmax;
            if (oxc > oyc)
            { rmax = oxc * (this.scale / 100); }
            else
            { rmax = oyc * (this.scale / 100); }

           
            // Copy the source into the destination area first
            for (int y = rect.Top; y < rect.Bottom; ++y)
            {
                for (int x = rect.Left; x < rect.Right; ++x)
                {
                    dst[x, y] = src[x, y];
                }
            }

            // Apply transformed source
            for (int y = rect.Top; y < rect.Bottom; ++y)
            {
                for (int x = rect.Left; x < rect.Right; ++x)
                {
                    for (int aaIndex = 0; aaIndex < this.aaSampleCount; ++aaIndex)
                    {
                        PointF aaOffset = aaSamples[aaIndex];
                        float fxSrc = x + aaOffset.X;
                        float fySrc = y - aaOffset.Y;

                        // Compute rho and theta
                        double dx = fxSrc - oxc;
                        // Weights the two axes differently so the radius spreads across the image;
                        // in the 200x100 example dx is multiplied by 50/100*2 = 1 and dy by
                        // 100/100*2 = 2.
                        dx *= ((oyc / rmax * 2));
                        double dy = oyc - fySrc;
                        dy *= ((oxc / rmax * 2));

                        double rho = Math.Sqrt((dx * dx) + (dy * dy));

                        // theta
                        double theta;
                        // Atan cannot take dy/dx when dx is zero, so a vertical direction gets
                        // PI/2, plus PI when the point is below the center.
                        if (dx == 0.0f)
                        {
                            theta = this.PId2 + angle;
                            if (dy < 0.0f)
                                theta += Math.PI;
                        }
                        else
                        {
                            theta = Math.Atan(dy / dx) + angle;
                        }
                        if (dx < 0.0f) theta += Math.PI;
                        if ((dx > 0.0f) && (dy < 0.0f)) theta += this.PIx2;
                        // The quadrant fixes bring theta near the 0..2*PI range, and subtracting
                        // PI/2 makes straight up angle 0. A point right of the center ends at
                        // 3*PI/2 after the wrap below.
                        theta -= this.PId2;
                        if (theta < 0.0f) theta += this.PIx2;

                        // Turns the angle into a column: 0..2*PI spans 0..2*oxc, so with oxc 100
                        // the point right of the center lands on column 150.
                        theta = (theta * oxc) / Math.PI;

                        int sampleLocation_xs = (int)(theta + 0.5f);
                        // A column that rounds up to the right edge is moved onto the last valid
                        // column.
                        if (sampleLocation_xs == dst.Bounds.Right) sampleLocation_xs--;
                        int sampleLocation_ys = (int)(rho + 0.5f);
                        // Only a rounded column and row inside the bounds are read from the
                        // source.
                        if ((sampleLocation_xs >= dst.Bounds.Left) &&
                            (sampleLocation_xs < dst.Bounds.Right) &&
                            (sampleLocation_ys >= dst.Bounds.Top) &&
                            (sampleLocation_ys < dst.Bounds.Bottom))
                        {
                            colors[aaIndex] = src.GetBilinearSample((float)sampleLocation_xs, (float)sampleLocation_ys);
                        }
                        else
                        {
                          // A radius past the bottom, with a valid column, repeats the last source
                          // row instead of leaving the pixel unmapped.
                          if ((sampleLocation_xs >= dst.Bounds.Left) &&
                              (sampleLocation_xs < dst.Bounds.Right) &&
                              (sampleLocation_ys >= dst.Bounds.Bottom))
                          {
                            colors[aaIndex] = src.GetBilinearSample((float)sampleLocation_xs, (float)(dst.Bounds.Bottom - 1));
                          }
                          else
                          {
                            // Any other out-of-range point, such as a column outside the bounds,
                            // keeps the source pixel at the same position.
                            colors[aaIndex] = src[x, y];
                          }
                        }
                    }
                    dst[x, y] = ColorBgra.Blend(colors, this.aaSampleCount);

                }
            }
        }

        /// <summary>
        /// Renders only the rectangles from startIndex for length entries and uses the fields set
        /// in OnSetRenderInfo for each one.
        /// </summary>
        protected override unsafe void OnRender(Rectangle[] rois, int startIndex, int length)
        {
            Surface dst = base.DstArgs.Surface;
            Surface src = base.SrcArgs.Surface;

            for (int i = startIndex; i < (startIndex + length); ++i)
            {
                Rectangle rect = rois[i];

                // Any value other than P2R, including R2P, takes the rectangular-to-polar path.
                if (this.choice == (int)ChoiceList.P2R)
                {
                    this.P2R(dst, src, rect);
                }
                else
                {
                  this.R2P(dst, src, rect);
                }

            }
        }
      /// <summary>
      /// Read once when the class is initialized from the current UI culture's English name;
      /// StaticName and the config UI compare it with whole strings.
      /// </summary>
      public static string CICC = CultureInfo.CurrentUICulture.EnglishName;
      public enum ChoiceList
        {
            P2R,
            R2P
        }

        public enum PropertyNames
        {
            Choice,
            Angle,
            Offset,
            Scale,
            Quality
        }
    }
}
