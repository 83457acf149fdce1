using System;
using System.Windows.Forms;
using System.Drawing;
using PaintDotNet.Effects;
using PaintDotNet;

namespace GraphMaker
{
    /// <summary>
    /// An implementation of the PaintDotNet.Effects.Effect class
    /// that renders a grid or checkerboard over the selection.
    /// </summary>
    public class EffectPlugin : Effect
    {
        public static string StaticSubMenuName
        {
            get
            {
                return SubmenuNames.Render;
            }
        }
		
		public static string StaticName
		{
			get
			{
				return "Graph/CheckerBoard Maker ";
			}
		}
		
		public static Bitmap StaticIcon 
        {
			get
			{
				return new Bitmap(typeof(EffectPlugin), "EffectPluginIcon.png");
			}
        }
        
        /// <summary>
        /// Initializes a new Instance of the EffectPlugin class.
        /// </summary>
        public EffectPlugin()
            : base(StaticName, StaticIcon, StaticSubMenuName, EffectFlags.Configurable)
        {
        }
        
        /// <summary>
        /// Returns the ConfigDialog object if this effect is configurable or a null reference
        /// if this effect is not configurable (it shouldn't be created in that case, anyways).
        /// </summary>
        /// <remarks>
        /// This method will not be called if IsConfigurable returns false.
        /// </remarks>
        /// <returns>The ConfigDialog required by this effect, or null.</returns>
        public override EffectConfigDialog CreateConfigDialog()
        {
            return new EffectPluginConfigDialog();
        }
        public enum DrawColor {None, Primary, Secondary}
        public double GetLine(int value, int numSquares, int max)
        {
        	return (double) ((double)(value * max) / (double) numSquares);
        }
        
        public DrawColor ShouldDraw(int x, int y, Rectangle selection, EffectPluginConfigToken parameters, double brushWidth)
        {
        	x -= selection.Left;
        	y -= selection.Top;
        	// Map the pixel to its cell by flooring x*XSquares/Width, so cells can differ by one
        	// pixel. For example, width 100 and 4 squares put x=30 at 120/100, which is cell 1.
        	int xSquare = (int) ((double) (x * parameters.XSquares) / (double) selection.Width);
        	int ySquare = (int) ((double) (y * parameters.YSquares) / (double) selection.Height);
        	// In checkerboard mode, cells whose index sum matches the chosen parity are filled
        	// with the primary colour at once. UseVariation flips which parity is filled. Other
        	// cells go on to the line test.
        	if (parameters.Type == 1 && (xSquare + ySquare)%2 == 0 && !parameters.UseVariation) return DrawColor.Primary;
        	if (parameters.Type == 1 && (xSquare + ySquare)%2 !=0 && parameters.UseVariation) return DrawColor.Primary;
        	bool isVertical, isHorizontal;
        	double leftLine, rightLine, topLine, bottomLine;
        	leftLine = Math.Abs(x - GetLine(xSquare, parameters.XSquares, selection.Width));
        	rightLine = Math.Abs(x - GetLine(xSquare + 1, parameters.XSquares, selection.Width));
        	topLine = Math.Abs(y - GetLine(ySquare, parameters.YSquares, selection.Height));
        	bottomLine = Math.Abs(y - GetLine(ySquare + 1, parameters.YSquares, selection.Height));
        	
        	
        	// The left and top lines use <= while the right and bottom lines use <. A pixel
        	// exactly halfway between two lines therefore belongs to the left or top one.
        	isVertical = leftLine <= (brushWidth) / 2;
        	if (rightLine < (brushWidth ) / 2)
        	{
        		isVertical = true;
        		// Move to the index of the right line, so the major-line test below checks the
        		// line actually drawn.
        		xSquare++;
        	}

        	isHorizontal = topLine <= (brushWidth) / 2;
        	if (bottomLine < (brushWidth) / 2)
        	{
        		isHorizontal = true;
        		ySquare++;
        	}
        	
        	if (isVertical || isHorizontal)
        	{
        		// The > 0 check keeps a zero major setting from causing a modulo by zero. Vertical
        		// majors are counted from the left edge at index 0.
        		if (parameters.XMajor > 0 && isVertical && xSquare % parameters.XMajor == 0)
        		{
        			return DrawColor.Secondary;
        		}
        		else if (parameters.YMajor > 0 && isHorizontal && (parameters.YSquares - ySquare) % parameters.YMajor == 0)
        		{
        			return DrawColor.Secondary;
        		}
        		else 
        			return DrawColor.Primary;
        	}
        	else
        	{
        		// With KeepBG set, non-line pixels keep the source pixel. Otherwise they are
        		// filled with the secondary colour.
        		if (parameters.KeepBG)
        			return DrawColor.None;
        		else 
        			return DrawColor.Secondary;
        	}
        }

        /// <summary>
        /// Renders the Effect given the current parameters and rendering information.
        /// </summary>
        /// <param name="parameters">The parameters to use during rendering.</param>
        /// <param name="dstArgs">The destination surface.</param>
        /// <param name="srcArgs">The source surface.</param>
        /// <param name="rois">An array of rectangles that need rendering.</param>
        /// <param name="startIndex">The index within rois to start rendering from.</param>
        /// <param name="length">The number of rectangles within rois to render.</param>
        /// <remarks>
        /// This method should not return until rendering has been completed.
        /// </remarks>
        public override void Render(EffectConfigToken parameters, RenderArgs dstArgs, RenderArgs srcArgs, Rectangle[] rois, int startIndex, int length)
        {
        	EffectPluginConfigToken _parameters = (EffectPluginConfigToken) parameters;
            int xSquares = _parameters.XSquares;
            int ySquares = _parameters.YSquares;
            bool alpha = _parameters.Alpha;
            bool keepBG = _parameters.KeepBG;
            bool invert = _parameters.Invert;
            bool useBrushWidth = _parameters.UseBrushWidth;
            bool useVariation = _parameters.UseVariation;
            bool linked = _parameters.Linked;
            int type = _parameters.Type;
            int drawMode = _parameters.DrawMode;
            PdnRegion pdnSelection = this.EnvironmentParameters.GetSelection(srcArgs.Surface.Bounds);
            // The grid is laid over the bounding rectangle of the selection, not its exact shape.
            Rectangle selection = this.EnvironmentParameters.GetSelection(srcArgs.Surface.Bounds).GetBoundsInt();
            long selectionWidth = selection.Right - selection.Left;
            long selectionHeight = selection.Bottom - selection.Top;
            long centerX = (selection.Right - selection.Left)/2 + selection.Left;
            long centerY = (selection.Bottom - selection.Top)/2 + selection.Top;
            
            // we need to copy the unaffected pixels from the source to the destination

            ColorBgra pixel;
            
            float brushWidth = this.EnvironmentParameters.BrushWidth;
            
            // Without the brush width, lines are 1 pixel wide. Checkerboard mode uses 0, so only
            // pixels lying exactly on a cell boundary count as lines.
            if (!useBrushWidth) brushWidth = 1;
            if (type == 1) brushWidth = 0;
            
            ColorBgra pc, sc;
            // Invert swaps the two colours for fills, lines and major lines alike.
            if (invert)
            {
            	pc = EnvironmentParameters.SecondaryColor;
            	sc = EnvironmentParameters.PrimaryColor;
            }
            else
            {
            	pc = EnvironmentParameters.PrimaryColor;
            	sc = EnvironmentParameters.SecondaryColor;
            }
        	
            for (int i = startIndex; i < startIndex + length; ++i)
            {
            	Rectangle roi = rois[i];
            	
	            for (int y = roi.Top; y < roi.Bottom; ++y)
	            {
	                for (int x = roi.Left; x < roi.Right; ++x)
	                {
	                	dstArgs.Surface[x, y] = srcArgs.Surface[x, y];
	                }
	            }
	            // draw
	            for (int y = roi.Top; y < roi.Bottom; ++y)
	            {
	                for (int x = roi.Left; x < roi.Right; ++x)
	                {
	                	pixel = srcArgs.Surface.GetBilinearSample(x, y);
	                
	                	DrawColor toDraw = ShouldDraw(x, y, selection, _parameters, brushWidth);
	                	
	                	if (toDraw != DrawColor.None)
	                	{
		                	ColorBgra set = toDraw == DrawColor.Primary? pc : sc;
		                	// In alpha-only mode the source colour channels stay, and only the
		                	// transparency comes from the chosen colour.
		                	if (!alpha)
		                	{
		                		pixel.R = set.R;
		                		pixel.G = set.G;
		                		pixel.B = set.B;
		                	}
		                	pixel.A = set.A;
	                	}
	                	dstArgs.Surface[x, y] = pixel;
	                }
	            }
            }
        }
    }
}
