/*
 * A kaleidoscope distortion effect for Paint.NET that declares twelve settings, labels them in a
 * dialog, and copies the chosen values into the Amount fields in OnSetRenderInfo. OnRender then
 * hands each rectangle to Render, so those fields must be set before any rendering starts. Render
 * takes every pixel inside the selection's ellipse or rectangle, converts it to an angle and
 * radius around the selection center, and folds the angle into one of several repeated wedges. It
 * then samples the source at that radius and folded angle around a chosen source center. Pixels
 * outside the shape keep the source or take the background color, and a band of the chosen border
 * width takes the border color.
 */
namespace MideVia
{
    using PaintDotNet;
    using PaintDotNet.Effects;
    using PaintDotNet.IndirectUI;
    using PaintDotNet.PropertySystem;
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using System.Runtime.CompilerServices;
    using System.Reflection;

    public class PluginSupportInfo : IPluginSupportInfo
    {
        public string Author
        {
            get
            {
                return "jdoe";
            }
        }
        public string Copyright
        {
            get
            {
                return ((AssemblyCopyrightAttribute)this.GetType().Assembly.GetCustomAttributes(typeof(AssemblyCopyrightAttribute), false)[0]).Copyright;
            }
        }
        public string DisplayName
        {
            get
            {
                return ((AssemblyProductAttribute)this.GetType().Assembly.GetCustomAttributes(typeof(AssemblyProductAttribute), false)[0]).Product;
            }
        }
        /// <summary>
        /// Taken from the assembly name, so it follows the assembly's version attribute.
        /// </summary>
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
                return new Uri("http://www.getpaint.net/redirect/plugins.html");
            }
        }
    }

    /// <summary>
    /// Links the support info type above to this effect.
    /// </summary>
    [PluginSupportInfo(typeof(PluginSupportInfo), DisplayName="QUARIZA KAL")]
    public class MideViaPlugin : PropertyBasedEffect
    {
        public static string StaticName
        {
            get
            {
                return "QUARIZA Kaleidoscope";
            }
        }
        /// <summary>
        /// Builds a new Bitmap from the embedded resource on each access; the type argument scopes
        /// the resource lookup to MideViaPlugin's namespace.
        /// </summary>
        public static Image StaticIcon
        {
            get
            {
                return new Bitmap(typeof(MideViaPlugin), "DPLKAL.png");
            }
        }
        
        /// <summary>
        /// These defaults match the property defaults, but OnSetRenderInfo overwrites every field
        /// before rendering, so Render only ever sees the user's values.
        /// </summary>
        private Pair<double, double> Amount1 = Pair.Create<double, double>(0.0, 0.0);
        private double Amount2;
        private double Amount3;
        private double Amount4 = 1.0;
        private int Amount5 = 4;
        private byte Amount6 = 0;
        private bool Amount7 = false;
        private bool Amount8 = true;
        private int Amount9 = 0;
        private bool Amount10 = false;
        /// <summary>
        /// The property built for this field takes its default from the primary color, not from
        /// this black.
        /// </summary>
        private ColorBgra Amount11 = ColorBgra.FromBgr(0,0,0);
        private bool Amount12 = false;
        
        public MideViaPlugin() : 
                base(MideViaPlugin.StaticName, MideViaPlugin.StaticIcon, SubmenuNames.Distort, EffectFlags.Configurable)
        {
        }

        /// <summary>
        /// Declares each setting with its default and range; Amount1 is a point with each axis in
        /// -1..1, and Amount4 stays between 0.1 and 10, so the later division by zoom never divides
        /// by zero.
        /// </summary>
        protected override PropertyCollection OnCreatePropertyCollection()
        {
            List<Property> props = new List<Property>();
            props.Add(new DoubleVectorProperty(PropertyNames.Amount1, Pair.Create<double, double>(0.0, 0.0), Pair.Create<double, double>(-1.0, -1.0), Pair.Create<double, double>(1.0, 1.0)));
            props.Add(new DoubleProperty(PropertyNames.Amount2, 0, -180, 180));
            props.Add(new DoubleProperty(PropertyNames.Amount3, 0, -180, 180));
            props.Add(new DoubleProperty(PropertyNames.Amount4, 1, 0.1, 10.0));
            props.Add(new Int32Property(PropertyNames.Amount5, 4, 1, 50));
            props.Add(StaticListChoiceProperty.CreateForEnum<Amount6Options>(PropertyNames.Amount6, Amount6Options.Amount6Option1, false));
            props.Add(new BooleanProperty(PropertyNames.Amount7, false));
            props.Add(new BooleanProperty(PropertyNames.Amount8, true));
            props.Add(new Int32Property(PropertyNames.Amount9, 0, 0, 512));
            props.Add(new BooleanProperty(PropertyNames.Amount10, false));
            // The color is stored as an int with alpha dropped, which is why the range ends at
            // 0xffffff.
            props.Add(new Int32Property(PropertyNames.Amount11, ColorBgra.ToOpaqueInt32(ColorBgra.FromBgra(this.EnvironmentParameters.PrimaryColor.B, this.EnvironmentParameters.PrimaryColor.G, this.EnvironmentParameters.PrimaryColor.R, 0xff)), 0, 0xffffff));
            props.Add(new BooleanProperty(PropertyNames.Amount12, false));
            return new PropertyCollection(props);
        }

        protected override ControlInfo OnCreateConfigUI(PropertyCollection props)
        {
            // Starts from the default controls and then only changes labels, step sizes and
            // control types.
            ControlInfo configUI = PropertyBasedEffect.CreateDefaultConfigUI(props);
            configUI.SetPropertyControlValue(PropertyNames.Amount1, ControlInfoPropertyNames.DisplayName, "Source Center");
            configUI.SetPropertyControlValue(PropertyNames.Amount1, ControlInfoPropertyNames.SliderSmallChangeX, 0.05);
            configUI.SetPropertyControlValue(PropertyNames.Amount1, ControlInfoPropertyNames.SliderLargeChangeX, 0.25);
            configUI.SetPropertyControlValue(PropertyNames.Amount1, ControlInfoPropertyNames.UpDownIncrementX, 0.01);
            configUI.SetPropertyControlValue(PropertyNames.Amount1, ControlInfoPropertyNames.SliderSmallChangeY, 0.05);
            configUI.SetPropertyControlValue(PropertyNames.Amount1, ControlInfoPropertyNames.SliderLargeChangeY, 0.25);
            configUI.SetPropertyControlValue(PropertyNames.Amount1, ControlInfoPropertyNames.UpDownIncrementY, 0.01);

	    // The aliased bitmap shares the source surface's pixels and is shown behind the center
	    // picker, so the center can be chosen directly on the image.
	    Surface source = EnvironmentParameters.SourceSurface;
            Bitmap sourceBitmap = source.CreateAliasedBitmap();
	    ImageResource imageResource = ImageResource.FromImage(sourceBitmap);
	    configUI.SetPropertyControlValue(PropertyNames.Amount1, ControlInfoPropertyNames.StaticImageUnderlay, imageResource);

            configUI.SetPropertyControlValue(PropertyNames.Amount2, ControlInfoPropertyNames.DisplayName, "Source Angle");
            configUI.SetPropertyControlValue(PropertyNames.Amount2, ControlInfoPropertyNames.SliderLargeChange, 0.25);
            configUI.SetPropertyControlValue(PropertyNames.Amount2, ControlInfoPropertyNames.SliderSmallChange, 0.05);
            configUI.SetPropertyControlValue(PropertyNames.Amount2, ControlInfoPropertyNames.UpDownIncrement, 0.01);

            configUI.SetPropertyControlValue(PropertyNames.Amount3, ControlInfoPropertyNames.DisplayName, "Destination Angle");
            configUI.SetPropertyControlValue(PropertyNames.Amount3, ControlInfoPropertyNames.SliderLargeChange, 0.25);
            configUI.SetPropertyControlValue(PropertyNames.Amount3, ControlInfoPropertyNames.SliderSmallChange, 0.05);
            configUI.SetPropertyControlValue(PropertyNames.Amount3, ControlInfoPropertyNames.UpDownIncrement, 0.01);

            configUI.SetPropertyControlValue(PropertyNames.Amount4, ControlInfoPropertyNames.DisplayName, "Zoom");
            configUI.SetPropertyControlValue(PropertyNames.Amount4, ControlInfoPropertyNames.SliderLargeChange, 0.25);
            configUI.SetPropertyControlValue(PropertyNames.Amount4, ControlInfoPropertyNames.SliderSmallChange, 0.05);
            configUI.SetPropertyControlValue(PropertyNames.Amount4, ControlInfoPropertyNames.UpDownIncrement, 0.01);

	    configUI.SetPropertyControlValue(PropertyNames.Amount5, ControlInfoPropertyNames.DisplayName, "Repetitions");

	    configUI.SetPropertyControlValue(PropertyNames.Amount6, ControlInfoPropertyNames.DisplayName, "Imaging Type");
            PropertyControlInfo imagingControl = configUI.FindControlForPropertyName(PropertyNames.Amount6);
            imagingControl.SetValueDisplayName(Amount6Options.Amount6Option1, "Reflect");
            imagingControl.SetValueDisplayName(Amount6Options.Amount6Option2, "Left");
            imagingControl.SetValueDisplayName(Amount6Options.Amount6Option3, "Right");

	    // The boolean settings get an empty display name and put their text in Description, which
	    // becomes the checkbox caption.
	    configUI.SetPropertyControlValue(PropertyNames.Amount7, ControlInfoPropertyNames.DisplayName, string.Empty);
            configUI.SetPropertyControlValue(PropertyNames.Amount7, ControlInfoPropertyNames.Description, "Clamp Edge");

	    configUI.SetPropertyControlValue(PropertyNames.Amount8, ControlInfoPropertyNames.DisplayName, string.Empty);
            configUI.SetPropertyControlValue(PropertyNames.Amount8, ControlInfoPropertyNames.Description, "Ellipse");

	    configUI.SetPropertyControlValue(PropertyNames.Amount9, ControlInfoPropertyNames.DisplayName, "Border Width (0 for none)");

	    configUI.SetPropertyControlValue(PropertyNames.Amount10, ControlInfoPropertyNames.DisplayName, string.Empty);
            configUI.SetPropertyControlValue(PropertyNames.Amount10, ControlInfoPropertyNames.Description, "Colored Ellipse Background");

	    configUI.SetPropertyControlValue(PropertyNames.Amount11, ControlInfoPropertyNames.DisplayName, "Border/BackGround Color");
            // Shows the int color property as a color wheel instead of a number.
            configUI.SetPropertyControlType(PropertyNames.Amount11, PropertyControlType.ColorWheel);

	    configUI.SetPropertyControlValue(PropertyNames.Amount12, ControlInfoPropertyNames.DisplayName, string.Empty);
            configUI.SetPropertyControlValue(PropertyNames.Amount12, ControlInfoPropertyNames.Description, "Distort");

            return configUI;
        }

        /// <summary>
        /// Copies the token's values into fields for Render; each cast must match the property type
        /// declared in OnCreatePropertyCollection.
        /// </summary>
        protected override void OnSetRenderInfo(PropertyBasedEffectConfigToken newToken, RenderArgs dstArgs, RenderArgs srcArgs)
        {
            this.Amount1 = ((DoubleVectorProperty)newToken.GetProperty(PropertyNames.Amount1)).Value;
            this.Amount2 = ((DoubleProperty)newToken.GetProperty(PropertyNames.Amount2)).Value;
            this.Amount3 = ((DoubleProperty)newToken.GetProperty(PropertyNames.Amount3)).Value;
            this.Amount4 = ((DoubleProperty)newToken.GetProperty(PropertyNames.Amount4)).Value;
            this.Amount5 = ((Int32Property)newToken.GetProperty(PropertyNames.Amount5)).Value;
            // The enum value goes through int to byte, giving 0, 1 or 2, which are the cases
            // Render switches on.
            this.Amount6 = (byte)(int)((StaticListChoiceProperty)newToken.GetProperty(PropertyNames.Amount6)).Value;
            this.Amount7 = ((BooleanProperty)newToken.GetProperty(PropertyNames.Amount7)).Value;
            this.Amount8 = ((BooleanProperty)newToken.GetProperty(PropertyNames.Amount8)).Value;
            this.Amount9 = ((Int32Property)newToken.GetProperty(PropertyNames.Amount9)).Value;
            this.Amount10 = ((BooleanProperty)newToken.GetProperty(PropertyNames.Amount10)).Value;
            this.Amount11 = ColorBgra.FromOpaqueInt32(((Int32Property)newToken.GetProperty(PropertyNames.Amount11)).Value);
            this.Amount12 = ((BooleanProperty)newToken.GetProperty(PropertyNames.Amount12)).Value;
            base.OnSetRenderInfo(newToken, dstArgs, srcArgs);
        }

        protected override void OnCustomizeConfigUIWindowProperties(PropertyCollection props)
        {
            // Change the effect’s window title.
            props[ControlInfoPropertyNames.WindowTitle].Value = "QUARIZA Kaleidoscope";
            base.OnCustomizeConfigUIWindowProperties(props);
        }

        /// <summary>
        /// Renders only the slice of rectangles from startIndex to startIndex+length.
        /// </summary>
        protected override void OnRender(Rectangle[] rois, int startIndex, int length)
        {
            if (length == 0)
            {
                return;
            }

            for (int i = startIndex; i < (startIndex + length); i++)
            {
                this.Render(base.DstArgs.Surface, base.SrcArgs.Surface, rois[i]);
            }
        }

        private void Render(Surface dst, Surface src, Rectangle rect)
        {
	    //Get Selection Boundary
	    Rectangle selBounds = EnvironmentParameters.GetSelection(src.Bounds).GetBoundsInt();

            int iSrcX;
            int iSrcY;
            double PI = Math.PI;
            ColorBgra colorSrc;

	    double srcXOffset = this.Amount1.First;
	    double srcYOffset = this.Amount1.Second;
	    // Degrees become radians, e.g. 90 gives PI/2.
	    double srcAngle = this.Amount2 / 180 * PI;
	    double destAngle = this.Amount3 / 180 * PI;
	    double zoom = this.Amount4;
	    int repetitions = this.Amount5;
	    byte imagingType = this.Amount6;
	    bool clampEdge = this.Amount7;
	    bool ellips = this.Amount8;
            int borderWidth = this.Amount9;
            bool colBG = this.Amount10;
            ColorBgra borderColor = this.Amount11;
            bool distort = this.Amount12;
		
	    int srcWidth = src.Width;
            int srcHeight = src.Height;

	    int maxX = rect.Right;
            int minX = rect.Left;
            int minY = rect.Top;
            int maxY = rect.Bottom;
                
            int selMaxX = selBounds.Right;
            int selMinX = selBounds.Left;
            int selMinY = selBounds.Top;
            int selMaxY = selBounds.Bottom;

	    int selWidth = selMaxX - selMinX;
	    int selHeight = selMaxY - selMinY;
            
            // Scales selection distances up to source distances by the smaller of the two size
            // ratios. For an 800x600 image with a 400x200 selection, the ratios are 2 and 3, so 2
            // is used and a 100-pixel radius in the selection samples 200 pixels of source.
            double srcWidthRatio = (double)srcWidth / (double)selWidth;
	    double srcHeightRatio = (double)srcHeight / (double)selHeight;
	    double srcLongerRatio = Math.Min(srcWidthRatio, srcHeightRatio);

	    // Maps the -1..1 offset onto the whole source image, not the selection; for width 800 an
	    // offset of 0.5 gives 200+400=600.
	    int XSource = (int)((srcXOffset * srcWidth / 2) + srcWidth / 2);
	    int YSource = (int)((srcYOffset * srcHeight / 2) + srcHeight / 2);
	    int XDest = selWidth / 2 + selMinX;
	    int YDest = selHeight / 2 + selMinY;
            
	    // Reflect and Distort each double the wedge count, so 4 repetitions with both set become
	    // 16.
	    if (imagingType == (byte)Amount6Options.Amount6Option1)
	    {
	        repetitions = repetitions * 2;
	    }
	    if (distort == true)
	    {
	        repetitions = repetitions * 2;
	    }

	    // With a colored background the border band is removed and the whole inside of the shape
	    // is filled with the pattern.
	    if (colBG == true)
	    {
	        borderWidth = 0;
	    }

            for (int y = minY; y < maxY; y++)
	    {
                for (int x = minX; x < maxX; x++)
		{
		    // This value is kept only if the selection is empty; both branches below overwrite it.
		    colorSrc = src[x, y];

		        if (IsIn(x,y, selMinX, selMinY, selMaxX-selMinX, selMaxY-selMinY, ellips) == true)
                {
                    // Inside the shape the pixel starts as border color and is replaced only if it
                    // also lies in the shape inset by borderWidth.
                    colorSrc = borderColor;

                    int longRadius = Math.Min(selMaxX-selMinX,selMaxY-selMinY) / 2;
                    // If the border is at least half the shorter side, the inset shape would have
                    // no size, so the whole shape stays border color; with borderWidth 0 the inner
                    // test equals the outer one.
                    if(borderWidth < longRadius && IsIn(x,y, selMinX+borderWidth, selMinY+borderWidth, selMaxX-selMinX-2*borderWidth, selMaxY-selMinY-2*borderWidth, ellips)==true)
                    {                        
                        int XRelative = x - XDest;
                        int YRelative = y - YDest;
                        double XYRatio;
		        if (distort == false)
                        {
                            XYRatio = 1.0;
                        }
                        else
                        {
                            XYRatio = 0.5;
                        }
		        // Atan2 of (y, -x) plus PI gives an angle from 0 to 2PI, which is then rotated by
		        // destAngle and stretched by the repetitions. With Distort, the 0.5 factor undoes
		        // the extra doubling here, but the doubled count still sets the wedge width below.
		        double spin = XYRatio * repetitions * (Math.Atan2((double)YRelative, (double)XRelative*(-1)) + PI - destAngle);
		        // Computes a sector index from 0 to repetitions-1 so whole turns can be
		        // subtracted. With 8 repetitions and destAngle 0, a pixel straight above the
		        // center gives spin 4PI: (19PI)/(PI/4)=76, plus 4 gives 80, divided by 8 gives 10,
		        // and 10 % 8 = 2.
		        int reflectTest = (int)(((spin + (2 * repetitions - 1) * PI)/(PI / repetitions * 2) + repetitions / 2) / repetitions) % repetitions;
		        // Continuing that example, left gives (4PI-4PI)/8 = 0 and right gives PI/4-0 =
		        // PI/4, two mirror-image angles inside one wedge of width 2PI/repetitions.
		        double spinReflectLeft = (spin - reflectTest * 2 * PI) / repetitions;
		        double spinReflectRight = ((2 * PI / repetitions) - (spin - reflectTest * 2 * PI) / repetitions);

		        // Reflect alternates between the two angles on odd and even sectors, so
		        // neighboring wedges mirror each other; Left and Right use one direction for every
		        // sector.
		        switch (imagingType)
		        {
			    case 0:
			        spin = ((reflectTest % 2 > 0) ? spinReflectLeft : spinReflectRight);
			        break;
			    case 1:
			        spin = spinReflectLeft;
			        break;
			    case 2:
			        spin = spinReflectRight;
			        break;
			    default:
			        break;
		        }

		        // Subtracting srcAngle rotates the direction in which the source is sampled.
		        double deltaY = Math.Sin(spin - srcAngle);
		        double deltaX = Math.Cos(spin - srcAngle);

		        // The offsets are scaled to source size and truncated to whole pixels before the
		        // radius is taken.
		        int  XRel = (int)(XRelative * srcLongerRatio);
		        int  YRel = (int)(YRelative * srcLongerRatio);
		        double polarSquare = XRel * XRel + YRel * YRel;
		        // The coordinates were already scaled by srcLongerRatio, so the ratio is not applied
		        // again here. Zoom above 1 shrinks the radius, so a smaller source area
		        // fills the pattern.
		        double polarRadius = Math.Sqrt(polarSquare) / zoom;
			    
		        // Steps from the source center along the folded direction; a center of 600 with
		        // radius 100 and deltaX 1 lands on 700.
		        iSrcX = (int)(XSource + polarRadius * deltaX);
		        iSrcY = (int)(YSource + polarRadius * deltaY);

		        // Clamp pins points beyond the image to its edge pixels, while Repeat wraps them
		        // with a modulo.
		        if (clampEdge == true)
		        {
		            iSrcX = Clamp(iSrcX, srcWidth - 1);
		            iSrcY = Clamp(iSrcY, srcHeight - 1);
		        }
		        else
		        {
		            iSrcX = Repeat(iSrcX, srcWidth);
		            iSrcY = Repeat(iSrcY, srcHeight);
		        }
			    
                        // Repeat keeps the sign of negative inputs, so Abs turns -5 into 5 and
                        // mirrors such points back into the image.
                        colorSrc = src[Math.Abs(iSrcX), Math.Abs(iSrcY)];
                    }
		        }
		        else
		        {
                    // Outside the shape the pixel is background color when that option is on;
                    // otherwise it is copied unchanged.
                    colorSrc = ((colBG == true)? borderColor : src[x, y]);
		        }

	            dst[x,y] = colorSrc;
		    }        
	    }
	}
	
	/// <summary>
	/// Tests whether a point lies in the box at (rx, ry) of size rl by rh, or in the ellipse
	/// inscribed in that box when elips is set.
	/// </summary>
	public bool IsIn(int x, int y, int rx, int ry, int rl, int rh, bool elips) 
        { 
            bool isIn = false;
            if (elips == true) 
            { 
                int centerX = rx + rl/2; 
                int centerY = ry + rh/2; 
                int radiusX = (x - centerX)*(x - centerX); 
                int radiusY = (y - centerY)*(y - centerY); 
                float longX = rl*rl; 
                float longY = rh*rh; 
                // Equivalent to (dx/(rl/2))^2 + (dy/(rh/2))^2 < 1; for rl 200 and rh 100, dx 90
                // gives 4*8100/40000 = 0.81, which is inside, and dx 100 gives exactly 1, which is
                // outside.
                isIn = (4*((radiusX / longX) + (radiusY / longY)) < 1); 
            } 
            else 
            { 
                // The box test includes both edges, so x = rx+rl still counts as inside.
                isIn = (x < rx ? 0 : 
                       (x > rx + rl ? 0 : 
                       (y < ry ? 0 : 
                       (y > ry + rh ? 0 : 1)))) == 1; 
            } 
            return isIn; 
        } 

        /// <summary>
        /// Limits the value to 0..upper; callers pass the last valid index.
        /// </summary>
        public int Clamp(int iValue, int upper)
        {
            return Math.Max(Math.Min(iValue, upper), 0);
        }

	public int Repeat(int iValue, int upper)
	{
	    // The C# remainder keeps the dividend's sign, so results range from -(upper-1) to upper-1
	    // and callers apply Abs.
	    int nRep = iValue % upper;
            return nRep;
	}
	
	/// <summary>
	/// Keys each property by name; the same members are used when building, labeling and reading
	/// the settings.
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
            Amount9,
            Amount10,
            Amount11,
            Amount12
        }

        /// <summary>
        /// The order gives 0 for Reflect, 1 for Left and 2 for Right, matching the cases in Render.
        /// </summary>
        public enum Amount6Options
        {
            Amount6Option1,
            Amount6Option2,
            Amount6Option3
        }

    }
}
