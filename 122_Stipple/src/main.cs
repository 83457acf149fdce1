/*
 * Paint.NET effect that redraws the selection as stippled dots, with more and larger dots where
 * the source is dark. OnSetRenderInfo runs first: InitParameters reads the settings and reseeds
 * the thread-static random, then CreateStipple does a greedy pass. That pass visits candidate
 * pixels darkest first, accepts each one that lies outside every exclusion circle, records its dot
 * in dotGrid and adds a new circle. OnRender later only reads dotGrid, the grid sizes and the
 * parameters, so it relies on OnSetRenderInfo having finished for the current settings. For each
 * pixel it blends the dots listed in that pixel's 10-pixel cell over the background, using
 * GetLevel's anti-aliased coverage.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using PaintDotNet;
using PaintDotNet.Effects;
using PaintDotNet.IndirectUI;
using PaintDotNet.PropertySystem;
using PaintDotNet.Rendering;

namespace Stipple
{
    /// <summary>
    /// A candidate dot position, relative to the selection's top-left corner, with its lightness
    /// level (0 darkest, 255 lightest) after bias is applied.
    /// </summary>
    internal struct LevelPoint : IComparable<LevelPoint>
    {
        public short x;
        public short y;
        public byte level;

        public LevelPoint(short xVal, short yVal, byte levelVal)
        {
            x = xVal;
            y = yVal;
            level = levelVal;
        }

        /// <summary>
        /// Orders by level first, then row, then column, so darker points come first; returns 0
        /// only when all three fields match. Example: (x=5, y=2, level=10) against (x=1, y=3,
        /// level=10) has equal levels, and y 2 &lt; 3 gives -1.
        /// </summary>
        public int CompareTo(LevelPoint p)
        {
            #region Test
            if (level < p.level) { return -1; }
            if (level > p.level) { return 1; }
            if (y < p.y) { return -1; }
            if (y > p.y) { return 1; }
            if (x < p.x) { return -1; }
            if (x > p.x) { return 1; }
            return 0;
            #endregion
        }
    }

    // This is used for storing the location of a dot.
    internal struct PixelPoint
    {
        public int x;
        public int y;
        public ColorBgra colour;
        public double radiusSquared;
        public double innerRadiusSquared;
        public double outerRadiusSquared;

        /// <summary>
        /// Precomputes the squared radii that GetLevel needs. rDiff is the radius itself up to 1
        /// and is 1 beyond that, giving a ring from radius-rDiff (clamped at 0) to radius+rDiff.
        /// Example radius 2.5: inner 1.5, outer 3.5, squares 2.25, 6.25 and 12.25. Radius 0.5:
        /// inner 0, outer 1.
        /// </summary>
        public PixelPoint(int xVal, int yVal, ColorBgra colourVal, double radius)
        {
            x = xVal;
            y = yVal;
            colour = colourVal;

            double rDiff = radius <= 1.0 ? radius : 1.0;
            double innerRad = Math.Max(radius - rDiff, 0);
            double outerRad = radius + rDiff;

            radiusSquared = radius * radius;
            innerRadiusSquared = innerRad * innerRad;
            outerRadiusSquared = outerRad * outerRad;
        }
    }

    // Used to make sure dots do not overlap.
    internal struct Circle
    {
        /// <summary>
        /// Centre in selection-relative coordinates, matching the LevelPoint positions that
        /// InAnyCircle tests.
        /// </summary>
        public int xCentre;
        public int yCentre;
        /// <summary>
        /// Integer squared radius, compared inclusively against an integer squared distance.
        /// </summary>
        public int radiusSquared;

        public Circle(int xVal, int yVal, int rSquaredVal)
        {
            xCentre = xVal;
            yCentre = yVal;
            radiusSquared = rSquaredVal;
        }
    }

    public class StipplePlugin : PropertyBasedEffect
    {
        #region static
        /// <summary>
        /// Cell edge in pixels for both dotGrid and the exclusion-circle grid. AddCircle's upper
        /// cell bounds divide by the literal 10, which matches this value.
        /// </summary>
        private const int GridSize = 10;    // Speeds up rendering by splitting dots into a grid.

        public static string StaticName
        {
            get
            {
                return "Stipple";
            }
        }

        public static string StaticWindowTitle
        {
            get
            {
                #region Test
                return "Stipple v1.1";
                #endregion
            }
        }

        public static Bitmap StaticIcon
        {
            get
            {
                #region Test
                // Loads the icon from an embedded resource found relative to this type's
                // namespace.
                return new Bitmap(typeof(StipplePlugin), "EffectPluginIcon.png");
                #endregion
            }
        }

        public static string StaticSubMenuName
        {
            get
            {
                return SubmenuNames.Artistic;
            }
        }
        #endregion

        #region Variables

        // parameters
        private ColorBgra paramForeground;
        private ColorBgra paramBackground;
        /// <summary>
        /// Half of the Dot size setting, because that setting is a diameter.
        /// </summary>
        private double paramDotRadius;
        /// <summary>
        /// Radius used for the lightest dots; AddDot interpolates between this and paramDotRadius
        /// by level.
        /// </summary>
        private double paramMinDotRadius;
        /// <summary>
        /// Squash scaled to 0..1.5. It shrinks the exclusion radius in CreateStipple, letting dots
        /// sit closer together.
        /// </summary>
        private double paramOverlap;
        /// <summary>
        /// Spread after its piecewise mapping to 0.5..13. It sets how fast the exclusion radius
        /// grows with lightness.
        /// </summary>
        private double paramSpread;
        /// <summary>
        /// Exponent applied to normalized lightness; 0 means the curve is skipped.
        /// </summary>
        private double paramBias;
        /// <summary>
        /// Lightness threshold on the 0..255 scale; pixels above it get no dot.
        /// </summary>
        private double paramLightnessThreshold;
        private bool paramMultiColoured;
        private bool paramDistorted;

        // Selection details
        private int XMin;
        /// <summary>
        /// Selection bounds in image coordinates. They convert the selection-relative LevelPoint
        /// positions into surface positions.
        /// </summary>
        private int YMin;
        private int WidthVal;
        private int HeightVal;

        /// <summary>
        /// Computed from the whole surface, not the selection, so any image coordinate divided by
        /// GridSize is a valid index.
        /// </summary>
        private int gridWidth;                                  // How many grid cells across the image is divided into.
        private int gridHeight;                                 // How many grid cells down the image is divided into.
        /// <summary>
        /// Each cell lists every dot whose outer radius may reach a pixel in that cell; a cell with
        /// no dots stays null.
        /// </summary>
        private LinkedList<PixelPoint>[,] dotGrid;              // Stores what dots to render in each grid element.
        [ThreadStatic]
        private static Random random;                           // For randomly choosing which dots to start at + distort.
        /// <summary>
        /// Reseed button value (0..255), shifted and XORed with instanceSeed to form the Random
        /// seed.
        /// </summary>
        private int randomSeed;                                 // Manual randomness seed
        private int instanceSeed;                               // Automatic randomness seed

        #endregion

        // Called when the user first does the effect, calls ctype and passes in the static properties.
        public StipplePlugin()
            : base(StaticName, StaticIcon, StaticSubMenuName, EffectFlags.Configurable)
        {
            // Fixed for the life of this effect instance, so re-rendering with the same settings
            // and Reseed value reproduces the same pattern. A new instance gets a different
            // pattern.
            instanceSeed = (int)DateTime.Now.Ticks;
        }

        #region Properties       
        protected override PropertyCollection OnCreatePropertyCollection()
        {
            List<Property> props = new List<Property>();

            // Colours are stored as opaque 24-bit ints, which is why the range stops at 0xffffff;
            // the defaults come from the current primary and secondary colours.
            props.Add(new Int32Property(PropName.Foreground, GetPrimaryColour().ToOpaqueInt32(), 0x000000, 0xffffff));
            props.Add(new Int32Property(PropName.Background, GetSecondaryColour().ToOpaqueInt32(), 0x000000, 0xffffff));
            props.Add(new DoubleProperty(PropName.DotSize, 2.5, 1, 25));
            props.Add(new DoubleProperty(PropName.DotSizeVar, 0, 0, 1));
            props.Add(new DoubleProperty(PropName.Spread, 0.5, 0, 1));
            props.Add(new DoubleProperty(PropName.Overlap, 0, 0, 1));
            props.Add(new DoubleProperty(PropName.Bias, 0, -1, 1));
            props.Add(new DoubleProperty(PropName.LightnessThreshold, 1, 0, 1));
            props.Add(new BooleanProperty(PropName.MultiColoured, false));
            props.Add(new BooleanProperty(PropName.Distorted, false));
            props.Add(new BooleanProperty(PropName.TransparentBG, false));
            // Each press of the increment button changes this value, which changes the seed built
            // in InitParameters.
            props.Add(new Int32Property(PropName.Reseed, 0, byte.MinValue, byte.MaxValue));

            return new PropertyCollection(props);
        }
        #endregion

        // This generates the user interface for the screen.
        protected override ControlInfo OnCreateConfigUI(PropertyCollection props)
        {
            ControlInfo configUI = CreateDefaultConfigUI(props);

            configUI.SetPropertyControlValue(PropName.Foreground, ControlInfoPropertyNames.DisplayName, "Dot color");
            configUI.SetPropertyControlType(PropName.Foreground, PropertyControlType.ColorWheel);
            configUI.SetPropertyControlValue(PropName.Background, ControlInfoPropertyNames.DisplayName, "Background color");
            configUI.SetPropertyControlType(PropName.Background, PropertyControlType.ColorWheel);
            CreateDoubleUI(configUI, PropName.DotSize, "Dot size");
            CreateDoubleUI(configUI, PropName.DotSizeVar, "Size variation");
            CreateDoubleUI(configUI, PropName.Spread, "Spread");
            CreateDoubleUI(configUI, PropName.Overlap, "Squash");
            CreateDoubleUI(configUI, PropName.Bias, "Bias");
            CreateDoubleUI(configUI, PropName.LightnessThreshold, "Lightness threshold");
            configUI.SetPropertyControlValue(PropName.MultiColoured, ControlInfoPropertyNames.DisplayName, "");
            configUI.SetPropertyControlValue(PropName.MultiColoured, ControlInfoPropertyNames.Description, "Colored dots");
            configUI.SetPropertyControlValue(PropName.Distorted, ControlInfoPropertyNames.DisplayName, "");
            configUI.SetPropertyControlValue(PropName.Distorted, ControlInfoPropertyNames.Description, "Distorted dots");
            configUI.SetPropertyControlValue(PropName.TransparentBG, ControlInfoPropertyNames.DisplayName, "");
            configUI.SetPropertyControlValue(PropName.TransparentBG, ControlInfoPropertyNames.Description, "Transparent background");
            configUI.SetPropertyControlValue(PropName.Reseed, ControlInfoPropertyNames.DisplayName, "");
            configUI.SetPropertyControlType(PropName.Reseed, PropertyControlType.IncrementButton);
            configUI.SetPropertyControlValue(PropName.Reseed, ControlInfoPropertyNames.ButtonText, "Reseed");

            return configUI;
        }
        /// <summary>
        /// Gives a double slider its display name and step sizes: 0.25 large, 0.05 small, 0.01 for
        /// the up/down arrows.
        /// </summary>
        private void CreateDoubleUI(ControlInfo configUI, PropName propName, string desc)
        {
            configUI.SetPropertyControlValue(propName, ControlInfoPropertyNames.DisplayName, desc);
            configUI.SetPropertyControlValue(propName, ControlInfoPropertyNames.SliderLargeChange, 0.25);
            configUI.SetPropertyControlValue(propName, ControlInfoPropertyNames.SliderSmallChange, 0.05);
            configUI.SetPropertyControlValue(propName, ControlInfoPropertyNames.UpDownIncrement, 0.01);
        }
        
        // Sets the window title for the plugin.
        protected override void OnCustomizeConfigUIWindowProperties(PropertyCollection props)
        {
            // Change the effect's window title
            props[ControlInfoPropertyNames.WindowTitle].Value = StaticWindowTitle;
            base.OnCustomizeConfigUIWindowProperties(props);
        }

        // Read the numbers from PDN's user interface, and set the private varialbes that they correspont to
        private void InitParameters(PropertyBasedEffectConfigToken newToken, RenderArgs dstArgs, RenderArgs srcArgs)
        {
            paramForeground = ColorBgra.FromOpaqueInt32(newToken.GetProperty<Int32Property>(PropName.Foreground).Value);
            paramBackground = ColorBgra.FromOpaqueInt32(newToken.GetProperty<Int32Property>(PropName.Background).Value);
            // Default slider value 2.5 gives radius 1.25.
            paramDotRadius = newToken.GetProperty<DoubleProperty>(PropName.DotSize).Value * 0.5;
            // Variation 0 keeps the minimum equal to the radius; variation 1 would give 0, so it
            // is clamped to 0.5. Example: radius 1.25 and variation 0.4 give 0.75.
            paramMinDotRadius = Math.Max(paramDotRadius * (1-newToken.GetProperty<DoubleProperty>(PropName.DotSizeVar).Value), 0.5);
            paramOverlap = newToken.GetProperty<DoubleProperty>(PropName.Overlap).Value * 1.5;

            double spreadVal = newToken.GetProperty<DoubleProperty>(PropName.Spread).Value;
            double biasVal = newToken.GetProperty<DoubleProperty>(PropName.Bias).Value;
            // A threshold of 1 becomes 255, which admits every pixel in CreateAllPoints.
            paramLightnessThreshold = newToken.GetProperty<DoubleProperty>(PropName.LightnessThreshold).Value * 255;
            paramMultiColoured = newToken.GetProperty<BooleanProperty>(PropName.MultiColoured).Value;
            paramDistorted = newToken.GetProperty<BooleanProperty>(PropName.Distorted).Value;

            if (newToken.GetProperty<BooleanProperty>(PropName.TransparentBG).Value)
            {
                // Only alpha is cleared, so the background's RGB still feeds the partial-coverage
                // blends in Render.
                paramBackground.A = 0;
            }

            // Two linear pieces that meet at slider 0.5 (0.5*5+0.5 = 3 and 0.5*20-7 = 3). Slider 0
            // maps to 0.5 and slider 1 maps to 13, so the upper half of the slider changes spacing
            // much faster.
            paramSpread = spreadVal <= 0.5 ? spreadVal * 5 + 0.5 : spreadVal * 20 - 7;

            // Negative bias gives an exponent above 1, which darkens midtones: -1 gives 11.
            // Positive bias gives an exponent below 1, which lightens: 0.5 gives 0.505 and 1 gives
            // 0.01. Zero stays 0 so the curve is skipped.
            paramBias = 0;
            if (biasVal < 0)
            {
                paramBias = 1 - biasVal * 10;
            }
            else if (biasVal > 0)
            {
                paramBias = 1 - biasVal * 0.99;
            }

            // The byte cast keeps the value in 0..255, and the shift by 16 moves it into the
            // seed's upper bits. A new Random is made on every call, so the same settings always
            // replay the same shuffle and distortion.
            randomSeed = (byte)newToken.GetProperty<Int32Property>(PropName.Reseed).Value;
            random = new Random(instanceSeed ^ (randomSeed << 16));
        }

        // Called before rendering, after the user has edited a value.
        protected override void OnSetRenderInfo(PropertyBasedEffectConfigToken newToken, RenderArgs dstArgs, RenderArgs srcArgs)
        {
            // Must run before CreateStipple, which reads every parameter and the fresh random.
            InitParameters(newToken, dstArgs, srcArgs);

            // Copy bounds from srcSurface & environment
            Rectangle selection = base.EnvironmentParameters.GetSelection(srcArgs.Surface.Bounds).GetBoundsInt();

            XMin = selection.Left;
            YMin = selection.Top;
            WidthVal = selection.Width;
            HeightVal = selection.Height;

            // Exceptions are caught and passed to Debug.Assert, so base.OnSetRenderInfo is still
            // called.
            try
            {
                CreateStipple(srcArgs.Surface);
            }
            catch (Exception ex)
            {
                string message = string.Format("In OnSetRenderInfo(): {0}:\nSTACK TRACE\n{1}", ex.Message, ex.StackTrace);
                System.Diagnostics.Debug.Assert(false, message);
            }

            base.OnSetRenderInfo(newToken, dstArgs, srcArgs);
        }
        

        #region Stipple calculation
        /// <summary>
        /// The grid sizes must be set before dotGrid is allocated, because AddSingleDot clamps its
        /// cell range to them.
        /// </summary>
        private void CreateStipple(Surface src)
        {
            // Calculate how many grid cells cover the canvas horizontally & vertically
            gridWidth = (src.Bounds.Width + GridSize - 1) / GridSize;
            gridHeight = (src.Bounds.Height + GridSize - 1) / GridSize;

            List<Circle>[,] circleGrid = new List<Circle>[gridWidth, gridHeight];      // Used to check for overlapping of dots 
            List<LevelPoint> points = CreateAllPoints(src);     // Gets locations of all candidate points
            // Spread 3 (slider 0.5) gives about 0.01294 extra exclusion radius per lightness
            // level.
            double sizeChange = 1.1 * paramSpread / 255;        // Amount to increase size of dots by as darkness increases

            dotGrid = new LinkedList<PixelPoint>[gridWidth, gridHeight];    // Stores where dots should be rendered
            for (int i = 0; i < points.Count; i++)
            {
                LevelPoint p = points[i];
                // Points arrive darkest first, so darker areas claim space before lighter ones can
                // block them.
                if (!InAnyCircle(circleGrid, p.x, p.y))
                {
                    // AddDot works in image coordinates, while the circles stay
                    // selection-relative.
                    AddDot(p.x + XMin, p.y + YMin, src, p.level);   // Add dot

                    // Add circles to make sure nearby dots do not overlap.
                    double innerRadius = paramDotRadius * (2 - paramOverlap) + (1 + paramDotRadius * 0.2) * (p.level * sizeChange);
                    // The truncated radius (4 in the example) only picks the covered cells. The
                    // squared radius (16.96 + 1 - 0 = 17.96, truncated to 17) is used for the
                    // distance test.
                    AddCircle(circleGrid, p.x, p.y, (int)innerRadius, (int)(Square(innerRadius) + 1 - paramOverlap), src);
                }
            }
        }

        // Returns whether the point (xPos, yPos) is within the radius of any circle.
        private bool InAnyCircle(List<Circle>[,] circleGrid, int xPos, int yPos)
        {
            // Only the point's own cell is checked. This is enough because AddCircle registers
            // each circle in every cell its bounding square touches.
            int xIndex = xPos / GridSize;
            int yIndex = yPos / GridSize;
            if (circleGrid[xIndex, yIndex] != null)
            {
                foreach (Circle c in circleGrid[xIndex, yIndex])
                {
                    int dist = Square(xPos - c.xCentre) + Square(yPos - c.yCentre);
                    if (dist <= c.radiusSquared)
                    { return true; }
                }
            }
            return false;
        }

        // Adds a circle to the specified grid. The circle is used to stop dots from being too close.
        private void AddCircle(List<Circle>[,] circleGrid, int xPos, int yPos, int radius, int radiusSquared, Surface src)
        {
            // One extra pixel makes up for the truncation of the radius before the cell range is
            // computed.
            radius++;
            // Bounds are clamped to the surface before dividing, so the indices stay inside
            // circleGrid.
            int xMin = Math.Max(xPos - radius, 0) / GridSize;
            int xMax = Math.Min(xPos + radius, src.Bounds.Width - 1) / 10;
            int yMin = Math.Max(yPos - radius, 0) / GridSize;
            int yMax = Math.Min(yPos + radius,  src.Bounds.Height - 1) / 10;

            for (int x = xMin; x <= xMax; x++)
            {
                for (int y = yMin; y <= yMax; y++)
                {
                    if (circleGrid[x, y] == null)
                    {
                        circleGrid[x, y] = new List<Circle>();
                    }
                    
                    circleGrid[x, y].Add(new Circle(xPos, yPos, radiusSquared));
                }
            }
        }

        // Returns all inital points to start placing dots.
        private List<LevelPoint> CreateAllPoints(Surface src)
        {
            // The truncated radius doubles as a margin, keeping candidates at least that far
            // inside the selection. Example: radius 1.25 gives margin 1, so x runs from 1 to
            // WidthVal-2.
            short dotSize = (short)(paramDotRadius);
            List<LevelPoint> levelPoints = new List<LevelPoint>();  // Coord and level for each point
            // The whole selection area is an upper bound on the number of candidates.
            levelPoints.Capacity = WidthVal * HeightVal;

            int count = 0;
            for (short x = dotSize; x < WidthVal - dotSize; x++)
            {
                for (short y = dotSize; y < HeightVal - dotSize; y++)
                {
                    // This is the lightness in the range [0, 255]
                    ColorBgra pixel = src[x + XMin, y + YMin];
                    // Rec. 601 luma weights; alpha is ignored.
                    double lightness = pixel.R * 0.299 + pixel.G * 0.587 + pixel.B * 0.114;

                    if (paramBias != 0)
                    {
                        // Example: lightness 128 with exponent 11 gives about 0.13, nearly black,
                        // while exponent 0.505 gives about 180.
                        lightness = 255 * Math.Pow(lightness / 255, paramBias);
                    }

                    // The test is inclusive, so a threshold of 255 keeps every pixel.
                    if (lightness <= paramLightnessThreshold)
                    {
                        levelPoints.Add(new LevelPoint(x, y, (byte)lightness));
                    }
                }
                count++;
            }
            SortByLevelAndShuffle(levelPoints);

            return levelPoints;
        }

        // This sorts by level and shuffles the points
        private void SortByLevelAndShuffle(List<LevelPoint> points)
        {
            // Bucket sort into one list per level, written back in place. The total count does not
            // change, so the index never passes the list's end. Shuffling inside each level keeps
            // equal-level dots from filling in scan order.
            List<LevelPoint>[] tmpArray = new List<LevelPoint>[256];
            for (int i = 0; i < 256; i++)
            {
                tmpArray[i] = new List<LevelPoint>();
            }

            for (int i = 0; i < points.Count; i++)
            {
                tmpArray[points[i].level].Add(points[i]);
            }

            int index = 0;
            for (int l = 0; l < 256; l++)
            {
                List<LevelPoint> levelPoint = tmpArray[l];

                Shuffle(levelPoint);

                for (int i = 0; i < levelPoint.Count; i++)
                {
                    points[index++] = levelPoint[i];
                }
            }
        }

        // Knuth Shuffle
        private void Shuffle(List<LevelPoint> levelPoint)
        {
            // Fisher–Yates: i + Next(Count - i) picks from i to Count-1. Lists with zero or one
            // entry are left as they are.
            for (int i = 0; i < levelPoint.Count - 1; i++)
            {
                int indexVal = i + random.Next(levelPoint.Count - i);
                if (indexVal != i)
                {
                    LevelPoint temp = levelPoint[i];
                    levelPoint[i] = levelPoint[indexVal];
                    levelPoint[indexVal] = temp;
                }
            }
        }
        #endregion

        #region Dot calculation & rendering
        // Adds a dot to the dot grid.
        private void AddDot(int xPos, int yPos, Surface src, byte level)
        {
            // Radius falls linearly from paramDotRadius at level 0 to paramMinDotRadius at level
            // 255. Example: 2 and 1 at level 128 give about 1.498.
            double rad = paramDotRadius;
            if (paramMinDotRadius != paramDotRadius)
            {
                rad -= (paramDotRadius - paramMinDotRadius) * level / 255;
            }
            // The colour is sampled once at the starting pixel, before distortion moves the
            // position.
            ColorBgra col = src[xPos, yPos];

            if (paramDistorted)
            {
                int prevDirX = 0;
                int prevDirY = 0;
                // Draws three smaller sub-dots, each one step from the previous, to form a ragged
                // blob.
                for (int it = 0; it < 3; it++)
                {
                    double dist = 0;
                    if (rad > 3.5)
                    {
                        // Above radius 3.5 the sub-dots get relatively bigger. Example: radius 5.5
                        // adds 0.06, so the factor ranges from 0.61 to 0.81.
                        dist = (rad - 3.5) * 0.03;
                    }
                    double r = rad * (0.55 + dist + random.NextDouble() * 0.2);

                    if (r < 0.5)
                    {
                        r = 0.5;
                    }

                    AddSingleDot(xPos, yPos, col, r);

                    // It is currently picking a position around that is not diagonal from the previous,
                    // is not the opposite direction from the previous, and out of 3 remaining choices.
                    int dirX, dirY;
                    // With a previous step of (1,1) this rejects (1,1), (1,-1) and (-1,1). A step
                    // of (0,0) is rejected only when the previous step was also (0,0), as on the
                    // first pass.
                    while (true)
                    {
                        dirX = random.Next(3) - 1;
                        dirY = random.Next(3) - 1;
                        if (dirX == prevDirX && dirY == -prevDirY)
                        { continue; }
                        if (dirX == -prevDirX && dirY == prevDirY)
                        { continue; }
                        if (dirX == prevDirX && dirY == prevDirY)
                        { continue; }
                        break;
                    }
                    prevDirX = dirX;
                    prevDirY = dirY;
                    xPos += dirX;
                    yPos += dirY;
                }
            }
            else
            {
                AddSingleDot(xPos, yPos, col, rad);
            }
        }

        // Add the pixel to the list of dots in the grid. This might appear that it is only being added 
        // to one grid square, but actually it does two things. It means that any grid square that is x
        // away from the point must include this dot, and due to the use of LinkedList, all grid squares 
        // that contain that point must also contain the same dot in the same order as any other list.
        private void AddSingleDot(int xPos, int yPos, ColorBgra colour, double radius)
        {
            PixelPoint dot = new PixelPoint(xPos, yPos, colour, radius);
            // The cell range covers the dot's bounding square plus 1 pixel, which holds the outer
            // radius because rDiff is at most 1. Example: x=23, r=2.5 gives (int)19.5/10 = 1 and
            // (int)26.5/10 = 2, so cells 1..2.
            int xMin = Math.Max((int)(xPos - radius - 1) / GridSize, 0);
            int xMax = Math.Min((int)(xPos + radius + 1) / GridSize, gridWidth - 1);
            int yMin = Math.Max((int)(yPos - radius - 1) / GridSize, 0);
            int yMax = Math.Min((int)(yPos + radius + 1) / GridSize, gridHeight - 1);
            for (int x = xMin; x <= xMax; x++)
            {
                for (int y = yMin; y <= yMax; y++)
                {
                    if (dotGrid[x, y] == null)
                    { 
                        dotGrid[x, y] = new LinkedList<PixelPoint>(); 
                    }
                    
                    // Dots added later, which are lighter, come first in every cell list, so
                    // Render blends them before the darker dots that were added earlier.
                    dotGrid[x, y].AddFirst(dot);
                }
            }
        }

        // Renders the pixels in dotGrid to the dst surface.
        protected override void OnRender(Rectangle[] rois, int startIndex, int length)
        {
            // Each rectangle is rendered on its own; only dotGrid and the parameters are read.
            if (length == 0)
            { return; }

            try
            {
                for (int i = startIndex; i < startIndex + length; ++i)
                {
                    Render(base.DstArgs.Surface, base.SrcArgs.Surface, rois[i]);
                }
            }
            catch (Exception ex)
            {
                string message = string.Format("While rendering: {0}:\nSTACK TRACE\n{1}", ex.Message, ex.StackTrace);
                System.Diagnostics.Debug.Assert(false, message);
            }
        }

        // Writes the contents of dotGrid to dst.
        private void Render(Surface dst, Surface src, Rectangle rect)
        {
            // In single-colour mode only the alpha of this copy changes per dot; in multi-colour
            // mode the RGB is replaced by each dot's sampled colour.
            ColorBgra foreColour = paramForeground;
            for (int yVal = rect.Top; yVal < rect.Bottom; ++yVal)
            {
                for (int xVal = rect.Left; xVal < rect.Right; ++xVal)
                {
                    // Every pixel starts as the background, so pixels without dots are still
                    // written.
                    ColorBgra pixelColour = paramBackground;

                    int xGrid = xVal / GridSize;
                    int yGrid = yVal / GridSize;

                    if (dotGrid[xGrid, yGrid] != null)
                    {
                        foreach (PixelPoint dot in dotGrid[xGrid, yGrid])
                        {
                            byte lev = GetLevel(dot, xVal, yVal);
                            if (lev != 0)
                            {
                                if (paramMultiColoured)
                                {
                                    foreColour = dot.colour;
                                }
                                foreColour.A = lev;
                                // Full coverage replaces everything blended so far. Partial
                                // coverage is blended over it, with alpha recomputed from the
                                // previous alpha and the coverage.
                                if (lev == 255)
                                {
                                    pixelColour = foreColour;
                                }
                                else
                                {
                                    byte oldAlpha = pixelColour.A;
                                    pixelColour = UserBlendOps.NormalBlendOp.ApplyStatic(pixelColour, foreColour);
                                    pixelColour.A = PixelOp.ComputeAlpha(oldAlpha, lev);
                                }
                            }
                        }
                    }
                    dst[xVal, yVal] = pixelColour;
                }
            }
        }  
  
        // Calculates and returns the level of the pixel with coordinates (x, y) 
        // for dot p. The level is in the range [0, 255] so it can be used as
        // the alpha of a pixel.
        private byte GetLevel(PixelPoint p, int x, int y)
        {
            // If it is within the inner radius of the center, it is fully coloured.
            int distToCenter = Square(x - p.x) + Square(y - p.y);
            // Integer squared distance compared against the precomputed double squares.
            if (distToCenter <= p.innerRadiusSquared) { return 255; }

            // Ring pixels sample a 5×5 grid at offsets -0.5 to 0.5 in steps of 0.25; the 0.51
            // bound lets the last sample survive rounding. Example: 13 of 25 samples inside gives
            // 0.52*255, about 132.
            if (distToCenter < p.outerRadiusSquared)
            {
                int level = 0;  // Each level adds 4%
                for (double xPos = x - 0.5; xPos <= x + 0.51; xPos += 0.25)
                {
                    for (double yPos = y - 0.5; yPos <= y + 0.51; yPos += 0.25)
                    {
                        double dist = Square(xPos - p.x) + Square(yPos - p.y);
                        if (dist < p.radiusSquared) { level++; }
                    }
                }
                double interp = level / 25.0;
                return (byte)(interp * 255);
            }
            return 0;
        }
        #endregion

        #region Helper functions
        private int Square(int x)
        {
            return x * x;
        }

        private double Square(double x)
        {
            return x * x;
        }

        private int Clamp(int x, int minVal, int maxVal)
        {
            if (x < minVal) { return minVal; }
            if (x > maxVal) { return maxVal; }
            return x;
        }
        /// <summary>
        /// Converts the environment's primary colour to an opaque ColorBgra, used as the property
        /// default.
        /// </summary>
        private ColorBgra GetPrimaryColour()
        {
            return ColorBgra.FromBgra(base.EnvironmentParameters.PrimaryColor.B,
                                      base.EnvironmentParameters.PrimaryColor.G,
                                      base.EnvironmentParameters.PrimaryColor.R, 255);
        }

        private ColorBgra GetSecondaryColour()
        {
            return ColorBgra.FromBgra(base.EnvironmentParameters.SecondaryColor.B,
                                      base.EnvironmentParameters.SecondaryColor.G,
                                      base.EnvironmentParameters.SecondaryColor.R, 255);
        }
        #endregion
    }

    #region Line UI properties
    /// <summary>
    /// Keys shared by OnCreatePropertyCollection, OnCreateConfigUI and InitParameters; every key
    /// read in InitParameters needs a matching property in the collection.
    /// </summary>
    internal enum PropName
    {
        Foreground,
        Background,
        DotSize,
        DotSizeVar,       
        Overlap,
        Spread,
        Bias,
        LightnessThreshold,
        MultiColoured,
        Distorted,
        TransparentBG,
        Reseed,
    }
    #endregion
}
