using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.IO;
using Microsoft.Win32;

namespace Velnefen
{
	/// <summary>
	/// Application settings stored in the registry
	/// </summary>
	public sealed class Settings
	{
		/// <summary>
		/// Application name
		/// </summary>
		public const string NAME = "Text Pro";

		/// <summary>
		/// Application's main version
		/// </summary>
		public const string VERSION = "2.0";

		/// <summary>
		/// Application name and it's version
		/// </summary>
		public const string NAME_VERSION = NAME + " " + VERSION;

		/// <summary>
		/// Registy keys for most-recently-used documents
		/// </summary>
		public const string MRU_PREFIX = "MRU";

		/// <summary>
		/// Registry keys for most-recently-used documents for the fractal
		/// </summary>
		public const string MRU_FRACTAL_PREFIX = "FRAC";

		/// <summary>
		/// Key for fractal type
		/// </summary>
		public const string KEY_FRACTAL_TYPE = "Fractal Type";

		/// <summary>
		/// Key for mandelbrot
		/// </summary>
		public const string KEY_MANDELBROT = "Mandelbrot";

		/// <summary>
		/// Key for julia
		/// </summary>
		public const string KEY_JULIA = "Julia";

		/// <summary>
		/// Max number of documents to open
		/// </summary>
		public const int MAX_DOC = 100;

		/// <summary>
		/// Max number of nodes
		/// </summary>
		public const int MAX_NODES = 1000;

		/// <summary>
		/// Min dots per inch
		/// </summary>
		public const int MIN_RESOLUTION = 1;

		/// <summary>
		/// Max dots per inch
		/// </summary>
		public const int MAX_RESOLUTION = 1000;

		/// <summary>
		/// Default dots per inch
		/// </summary>
		public const int DEFAULT_RESOLUTION = 180;

		/// <summary>
		/// Max image file size
		/// </summary>
		public const int MAX_IMAGE_SIZE = 10000;

		/// <summary>
		/// Max square image file size
		/// </summary>
		public const int MAX_SQUARE_IMAGE_SIZE = 16000000;

		/// <summary>
		/// The default new image width
		/// </summary>
		public const int NEW_IMAGE_WIDTH = 1024;

		/// <summary>
		/// The default new image height
		/// </summary>
		public const int NEW_IMAGE_HEIGHT = 768;

		/// <summary>
		/// The default template width
		/// </summary>
		public const int TEMPLATE_WIDTH = 1024;

		/// <summary>
		/// The default template height
		/// </summary>
		public const int TEMPLATE_HEIGHT = 768;

		/// <summary>
		/// Root of untitled documents
		/// </summary>
		public const string NAME_ROOT = "PAS";

		/// <summary>
		/// The resource file for clipart gallery
		/// </summary>
		public const string CLIPART_FILE = "\\Resources\\Clipart.xml";

		/// <summary>
		/// The clipart backup file
		/// </summary>
		public const string CLIPART_BACKUP = "\\Resources\\Clipart.backup";

		/// <summary>
		/// The earth image
		/// </summary>
		public const string EARTH_FILE = "\\Resources\\Planets\\Earth.jpg";

		/// <summary>
		/// The mars image
		/// </summary>
		public const string MARS_FILE = "\\Resources\\Planets\\Mars.jpg";

		/// <summary>
		/// The moon image
		/// </summary>
		public const string MOON_FILE = "\\Resources\\Planets\\Moon.jpg";

		/// <summary>
		/// The clothes peg image
		/// </summary>
		public const string CLOTHES_PEG_FILE = "\\Resources\\Images\\clothes_peg.png";

		/// <summary>
		/// The push pin1 image
		/// </summary>
		public const string PUSHPIN1_FILE = "\\Resources\\Images\\pushpin1.png";

		/// <summary>
		/// The push pin2 image
		/// </summary>
		public const string PUSHPIN2_FILE = "\\Resources\\Images\\pushpin2.png";

		/// <summary>
		/// The sticker1 image
		/// </summary>
		public const string STICKER1_FILE = "\\Resources\\Images\\sticker1.png";

		/// <summary>
		/// The sticker2 image
		/// </summary>
		public const string STICKER2_FILE = "\\Resources\\Images\\sticker2.png";

		/// <summary>
		/// The stamp image
		/// </summary>
		public const string STAMP_FILE = "\\Resources\\Images\\stamp.png";

		/// <summary>
		/// The triangular stamp image
		/// </summary>
		public const string TRIANGULAR_STAMP_FILE = "\\Resources\\Images\\triangular_stamp.png";

		/// <summary>
		/// The envelope image
		/// </summary>
		public const string ENVELOPE_FILE = "\\Resources\\Images\\envelope.png";

		/// <summary>
		/// The filmstrip image
		/// </summary>
		public const string FILMSTRIP_FILE = "Velnefen.Resources.Images.filmstrip.png";

		/// <summary>
		/// The stampsheet image
		/// </summary>
		public const string STAMPSHEET_FILE = "Velnefen.Resources.Images.stampsheet.png";

		/// <summary>
		/// The standard stamp image
		/// </summary>
		public const string STAMP_LANDSCAPE_FILE = "Velnefen.Resources.Images.stamp_landscape.png";

		/// <summary>
		/// Mask directory
		/// </summary>
		public const string MASK_FILE = "Velnefen.Resources.Masks.Image";

		/// <summary>
		/// Mask count
		/// </summary>
		public const int MASK_COUNT = 37;

		/// <summary>
		/// Frames directory
		/// </summary>
		public const string FRAME_FILE = "Velnefen.Resources.Frames.WRM";

		/// <summary>
		/// Textures directory
		/// </summary>
		public const string TEXTURES_PATH = "Velnefen.Resources.Textures.";

		/// <summary>
		/// Graphic directory
		/// </summary>
		public const string GRAPHIC_FILE = "Velnefen.Resources.Graphic.Graphic ";

		/// <summary>
		/// Ruminations directory
		/// </summary>
		public const string RUMINATIONS_PATH = "Velnefen.Resources.Ruminations.";

		/// <summary>
		/// The martini image
		/// </summary>
		public const string MARTINI_FILE = "Velnefen.Resources.martini.bmp";

		/// <summary>
		/// The arrow image
		/// </summary>
		public const string ARROW_FILE = "Velnefen.Resources.Slider.arrow.png";

		/// <summary>
		/// The pan tool cursor image
		/// </summary>
		public const string CURSOR_PAN_TOOL = "Velnefen.Resources.Cursors.PanToolCursor.cur";

		/// <summary>
		/// The pan tool cursor when mouse is down
		/// </summary>
		public const string CURSOR_PAN_TOOL_MOUSE_DOWN = "Velnefen.Resources.Cursors.PanToolCursorMouseDown.cur";

		/// <summary>
		/// The color picker tool cursor image
		/// </summary>
		public const string CURSOR_COLORPICKER = "Velnefen.Resources.Cursors.ColorpickerToolCursor.cur";
		/// <summary>
		/// The root key
		/// </summary>
		private const string hkcuKey = @"SOFTWARE\Pribero\Text Pro 2.0";

		/// <summary>
		/// Registration name
		/// </summary>
		public const string KEY_REGISTRATIONNAME = "RegistrationName";

		/// <summary>
		/// Registration key
		/// </summary>
		public const string KEY_REGISTRATIONKEY = "RegistrationKey";

		/// <summary>
		/// Application's language code
		/// </summary>
		public const string KEY_LANGUAGE = "Language";
		/// <summary>
		/// Default language code
		/// 
		/// 0 - English
		/// </summary>
		public const int LANGUAGE = 0;

		/// <summary>
		/// Slideshow directory
		/// </summary>
		public const string KEY_SLIDESHOW_DIRECTORY = "SlideshowDirectory";

		/// <summary>
		/// Slideshow interval
		/// </summary>
		public const string KEY_SLIDESHOW_INTERVAL = "SlideshowInterval";

		/// <summary>
		/// Batch input folder
		/// </summary>
		public const string KEY_BATCH_INPUTFOLDER = "BatchInputfolder";

		/// <summary>
		/// Batch output folder
		/// </summary>
		public const string KEY_BATCH_OUTPUTFOLDER = "BatchOutputfolder";

		/// <summary>
		/// Default slideshow index
		/// </summary>
		public const int SLIDESHOW_INDEX = 0;

		/// <summary>
		/// Default slideshow interval
		/// </summary>
		public const int SLIDESHOW_INTERVAL = 2000;

        /// <summary>
        /// Grid lines
        /// </summary>
        public const string KEY_GRID_ALLIMAGES = "GridAllImages";
        
        /// <summary>
        /// Grid size key
        /// </summary>
        public const string KEY_GRID_SIZE = "GridSize";

        /// <summary>
        /// Grid color key
        /// </summary>
        public const string KEY_GRID_COLOR = "GridColor";

        /// <summary>
        /// Default value for grid show all images
        /// </summary>
        public const bool GRID_ALLIMAGES = true;

        /// <summary>
        /// Default value for grid size
        /// </summary>
		public const int GRID_SIZE = 20;

        /// <summary>
        /// Default grid color
        /// </summary>
		public static Color GRID_COLOR = Color.LightGray;

        /// <summary>
        /// Default grid line style
        /// </summary>
		public const DashStyle GRID_DASHSTYLE = DashStyle.Solid;

        /// <summary>
        /// Key for shadow show all images
        /// </summary>
        public const string KEY_SHADOW_ALLIMAGES = "ShadowAllImages";
        
        /// <summary>
        /// Shadow X key
        /// </summary>
        public const string KEY_SHADOW_X = "ShadowX";
        
        /// <summary>
        /// Shadow Y key
        /// </summary>
        public const string KEY_SHADOW_Y = "ShadowY";
        
        /// <summary>
        /// Shadow color key
        /// </summary>
        public const string KEY_SHADOW_COLOR = "ShadowColor";
        
        /// <summary>
        /// Shadow opacity key
        /// </summary>
        public const string KEY_SHADOW_OPACITY = "ShadowOpacity";

        /// <summary>
        /// Default value for shadow all images
        /// </summary>
		public const bool SHADOW_ALLIMAGES = false;

        /// <summary>
        /// Default value for shadow X
        /// </summary>
		public const int SHADOW_X = 10;

        /// <summary>
        /// Default value for shadow y
        /// </summary>
		public const int SHADOW_Y = 10;

        /// <summary>
        /// Default color for shadow
        /// </summary>
		public static Color SHADOW_COLOR = Color.Black;

        /// <summary>
        /// Default shadow opacity
        /// </summary>
        public const int SHADOW_OPACITY = 20;

		/// <summary>
		/// Key for text tool
		/// </summary>
		public const string KEY_TEXT_TOOL = "TextTool";

		/// <summary>
		/// Key for text
		/// </summary>
		public const string KEY_TEXT = "Text";
		/// <summary>
		/// Default text
		/// </summary>
		public const string TEXT = "Your Text Here";

		/// <summary>
		/// Key for text font
		/// </summary>
		public const string KEY_TEXT_FONT = "TextFont";

		/// <summary>
		/// Default text font
		/// </summary>
		public static string TEXT_FONT = SystemLayer.Fonts.Arial;

		/// <summary>
		/// Key for text size
		/// </summary>
		public const string KEY_TEXT_SIZE = "TextSize";

		/// <summary>
		/// Default text size
		/// </summary>
		public const int TEXT_SIZE = 100;

		/// <summary>
		/// Key for text bold type
		/// </summary>
		public const string KEY_TEXT_BOLD = "TextBold";

		/// <summary>
		/// Default value for bold type
		/// </summary>
		public const bool TEXT_BOLD = true;

		/// <summary>
		/// Key for text italic type
		/// </summary>
		public const string KEY_TEXT_ITALIC = "TextItalic";

		/// <summary>
		/// Default value for italic type
		/// </summary>
		public const bool TEXT_ITALIC = false;

		/// <summary>
		/// Key for text underline type
		/// </summary>
		public const string KEY_TEXT_UNDERLINE = "Underline";

		/// <summary>
		/// Default value for underline
		/// </summary>
		public const bool TEXT_UNDERLINE = false;

		/// <summary>
		/// Key for text strikeout type
		/// </summary>
		public const string KEY_TEXT_STRIKEOUT = "StrikeOut";

		/// <summary>
		/// Default value for strikeout
		/// </summary>
		public const bool TEXT_STRIKEOUT = false;

		/// <summary>
		/// Key for text roundedge
		/// </summary>
		public const string KEY_TEXT_ROUNDEDGE = "Roundedge";

		/// <summary>
		/// Default value for roundedge
		/// </summary>
		public const bool TEXT_ROUNDEDGE = true;

		/// <summary>
		/// Key for text style
		/// </summary>
		public const string KEY_TEXT_STYLE = "TextStyle";
		/// <summary>
		/// Default text style
		/// </summary>
		public const int TEXT_STYLE = 93;

		/// <summary>
		/// Key for alternating1 mode
		/// </summary>
		public const string KEY_ALTERNATING1 = "Alternating1";

		/// <summary>
		/// Key for alternating2 mode
		/// </summary>
		public const string KEY_ALTERNATING2 = "Alternating2";

		/// <summary>
		/// Default value for alternating1
		/// </summary>
		public const bool ALTERNATING1 = false;

		/// <summary>
		/// Default value for alternating2
		/// </summary>
		public const bool ALTERNATING2 = false;


		/// <summary>
		/// Key for bend outside mode
		/// </summary>
		public const string KEY_BEND_OUTSIDE = "BendOutside";

		/// <summary>
		/// Key for bend inside mode
		/// </summary>
		public const string KEY_BEND_INSIDE = "BendInside";

		/// <summary>
		/// Default value for bend outside
		/// </summary>
		public const bool BEND_OUTSIDE = false;

		/// <summary>
		/// Default value for bend inside
		/// </summary>
		public const bool BEND_INSIDE = false;

		/// <summary>
		/// Key for recently used symbols
		/// </summary>
		public const string KEY_RECENTLY_USED_SYMBOLS = "RecentlyUsedSymbols";

		/// <summary>
		/// Key for toolbar standard
		/// </summary>
		public const string KEY_VIEW_TOOLBAR_STANDARD = "ToolbarStandard";
		/// <summary>
		/// Default value for toolbar standard
		/// </summary>
		public const bool VIEW_TOOLBAR_STANDARD = true;

		/// <summary>
		/// Key for toolbar effects
		/// </summary>
		public const string KEY_VIEW_TOOLBAR_EFFECTS = "ToolbarEffects";
		/// <summary>
		/// Default value for toolbar effects
		/// </summary>
		public const bool VIEW_TOOLBAR_EFFECTS = true;

		/// <summary>
		/// Key for toolbar text
		/// </summary>
		public const string KEY_VIEW_TOOLBAR_TEXT = "ToolbarText";
		/// <summary>
		/// Default value for toolbar text
		/// </summary>
		public const bool VIEW_TOOLBAR_TEXT = true;

		/// <summary>
		/// Key for view navigator
		/// </summary>
		public const string KEY_VIEW_NAVIGATOR = "Navigator";
		/// <summary>
		/// Default value for navigator
		/// </summary>
		public const bool VIEW_NAVIGATOR = true;

		/// <summary>
		/// Default duration for animation layers
		/// </summary>
		public const int ANIMATION_DEFAULT_DURATION = 200; // milliseconds

		/// <summary>
		/// Key for animation layer size
		/// </summary>
		public const string KEY_ANIMATION_THUMBNAIL_SIZE = "AnimationThumbnailSize";
		/// <summary>
		/// Default value for animation layer size
		/// </summary>
		public const int ANIMATION_THUMBNAIL_SIZE = 1;

		/// <summary>
		/// Key for bitmap layer thumbnail size
		/// </summary>
		public const string KEY_LAYER_THUMBNAIL_SIZE = "LayerThumbnailSize";
		/// <summary>
		/// Default value for bitmap layer thumbnail size
		/// </summary>
		public const int LAYER_THUMBNAIL_SIZE = 48;

		/// <summary>
		/// Key for view rulers
		/// </summary>
		public const string KEY_VIEW_RULERS = "Rulers";
		/// <summary>
		/// Default value for rulers
		/// </summary>
		public const bool VIEW_RULERS = true;

		/// <summary>
		/// Key for view rulers units
		/// </summary>
		public const string KEY_RULERS_UNITS = "RulersUnits";
		/// <summary>
		/// Default value for rulers units
		/// </summary>
		public const int RULERS_UNITS = 0;

		/// <summary>
		/// Key for panel width
		/// </summary>
		public const string KEY_PANEL_WIDTH = "PanelWidth";
		/// <summary>
		/// Default value for effects panel width
		/// </summary>
		public const int PANEL_WIDTH = 204;

		/// <summary>
		/// Key for foreground color 
		/// </summary>
		public const string KEY_FORE_COLOR = "ForeColor";
		/// <summary>
		/// Default value for foreground color
		/// </summary>
		public static Color FORE_COLOR = Color.Black;

		/// <summary>
		/// Key for background color 
		/// </summary>
		public const string KEY_BACK_COLOR = "BackColor";
		/// <summary>
		/// Default value for background color
		/// </summary>
		public static Color BACK_COLOR = Color.White;

		/// <summary>
		/// Key for color 1 
		/// </summary>
		public const string KEY_COLOR1 = "Color1";

		/// <summary>
		/// Key for color 2 
		/// </summary>
		public const string KEY_COLOR2 = "Color2";

		/// <summary>
		/// Key for color 3 
		/// </summary>
		public const string KEY_COLOR3 = "Color3";

		/// <summary>
		/// Key for color 4
		/// </summary>
		public const string KEY_COLOR4 = "Color4";

		/// <summary>
		/// Key for color 5
		/// </summary>
		public const string KEY_COLOR5 = "Color5";

		/// <summary>
		/// Key for color 6
		/// </summary>
		public const string KEY_COLOR6 = "Color6";

		/// <summary>
		/// Default value for color 1
		/// </summary>
		public static Color COLOR1 = Color.FromArgb(255, 128, 0);

		/// <summary>
		/// Default value for color 2
		/// </summary>
		public static Color COLOR2 = Color.White;

		/// <summary>
		/// Default value for color 3
		/// </summary>
		public static Color COLOR3 = Color.FromArgb(0, 128, 255);

		/// <summary>
		/// Key for brush index
		/// </summary>
		public const string KEY_BRUSH_INDEX = "BrushIndex";

		/// <summary>
		/// Key for tolerance index
		/// </summary>
		public const string KEY_TOLERANCE_INDEX = "ToleranceIndex";

		/// <summary>
		/// Key for width of pen
		/// </summary>
		public const string KEY_PEN_WIDTH = "PenWidth";

		/// <summary>
		/// Key for width of brush
		/// </summary>
		public const string KEY_BRUSH_WIDTH = "BrushWidth";

		/// <summary>
		/// Key for width of smear brush
		/// </summary>
		public const string KEY_SMEAR_WIDTH = "SmearWidth";

		/// <summary>
		/// Key for dash style index
		/// </summary>
		public const string KEY_DASHSTYLE_INDEX = "DashStyleIndex";

		/// <summary>
		/// Default value for brush index
		/// </summary>
		public const int BRUSH_INDEX = 0;

		/// <summary>
		/// Default value for tolerance index
		/// </summary>
		public const int TOLERANCE_INDEX = 10;

		/// <summary>
		/// Default value for width of pen
		/// </summary>
		public const int PEN_WIDTH = 5;

		/// <summary>
		/// Default value for width of brush
		/// </summary>
		public const int BRUSH_WIDTH = 100;

		/// <summary>
		/// Default value for width of smear brush
		/// </summary>
		public const int SMEAR_WIDTH = 50;

		/// <summary>
		/// Default value for dash style index
		/// </summary>
		public const int DASHSTYLE_INDEX = 0;

		/// <summary>
		/// Key for brush hardness
		/// </summary>
		public const string KEY_BRUSH_HARDNESS = "BrushHardness";

		/// <summary>
		/// Key for smudge hardness
		/// </summary>
		public const string KEY_SMUDGE_HARDNESS = "SmudgeHardness";

		/// <summary>
		/// Key for spatter hardness
		/// </summary>
		public const string KEY_SPLATTER_HARDNESS = "SpatterHardness";

		/// <summary>
		/// Default value for brush hardness
		/// </summary>
		public const int BRUSH_HARDNESS = 75;

		/// <summary>
		/// Default value for smudge hardness
		/// </summary>
		public const int SMUDGE_HARDNESS = 100;

		/// <summary>
		/// Default value for spatter hardness
		/// </summary>
		public const int SPATTER_HARDNESS = 60;

		/// <summary>
		/// Key for eraser ellipse shape
		/// </summary>
		public const string KEY_ERASER_ELLIPSE = "EraserEllipse";

		/// <summary>
		/// Key for eraser size
		/// </summary>
		public const string KEY_ERASER_SIZE = "EraserSize";

		/// <summary>
		/// Key for eraser tolerance
		/// </summary>
		public const string KEY_ERASER_TOLERANCE = "EraserTolerance";

		/// <summary>
		/// Key for brush tool effect strength
		/// </summary>
		public const string KEY_BRUSHTOOL_STRENGTH = "BrushToolStrength";

		/// <summary>
		/// Key for sharpen tool effect strength
		/// </summary>
		public const string KEY_SHARPENTOOL_STRENGTH = "SharpenToolStrength";

		/// <summary>
		/// Key for dodge tool effect strength
		/// </summary>
		public const string KEY_DODGETOOL_STRENGTH = "DodgeToolStrength";

		/// <summary>
		/// Key for burn tool effect strength
		/// </summary>
		public const string KEY_BURNTOOL_STRENGTH = "BurnToolStrength";

		/// <summary>
		/// Key for sponge tool effect strength
		/// </summary>
		public const string KEY_SPONGETOOL_STRENGTH = "SpongeToolStrength";

		/// <summary>
		/// Default value for eraser ellipse
		/// </summary>
		public const bool ERASER_ELLIPSE = true;

		/// <summary>
		/// Default value for eraser size
		/// </summary>
		public const int ERASER_SIZE = 49;

		/// <summary>
		/// Default value for eraser tolerance
		/// </summary>
		public const int ERASER_TOLERANCE = 10;

		/// <summary>
		/// Default strength for brush tool
		/// </summary>
		public const int BRUSHTOOL_STRENGTH = 10;

		/// <summary>
		/// Default strength for sharpen tool
		/// </summary>
		public const int SHARPENTOOL_STRENGTH = 10;

		/// <summary>
		/// Default strength for dodge tool
		/// </summary>
		public const int DODGETOOL_STRENGTH = 10;

		/// <summary>
		/// Default strength for burn tool
		/// </summary>
		public const int BURNTOOL_STRENGTH = 10;

		/// <summary>
		/// Default strength for sponge tool
		/// </summary>
		public const int SPONGETOOL_STRENGTH = 20;

		/// <summary>
		/// Key for transparent index
		/// </summary>
		public const string KEY_TRANSPARENT_INDEX = "TransparentIndex";

		/// <summary>
		/// Key for opacity index
		/// </summary>
		public const string KEY_OPACITY_INDEX = "OpacityIndex";

		/// <summary>
		/// Key for roundege
		/// </summary>
		public const string KEY_ROUNDEDGE = "RoundEdge";

		/// <summary>
		/// Key for antialias
		/// </summary>
		public const string KEY_ANTIALIAS = "Antialias";

		/// <summary>
		/// Default value for transparent index
		/// </summary>
		public const int TRANSPARENT_INDEX = 100;

		/// <summary>
		/// Default value for opacity index
		/// </summary>
		public const int OPACITY_INDEX = 100;

		/// <summary>
		/// Default value for rounded edge
		/// </summary>
		public const bool ROUNDEDGE = false;

		/// <summary>
		/// Default value for antialias
		/// </summary>
		public const bool ANTIALIAS = true;

		/// <summary>
		/// Key for last selected tab
		/// </summary>
		public const string KEY_TAB_INDEX = "TabIndex";

		/// <summary>
		/// Default value for last selected tab
		/// </summary>
		public const int TAB_INDEX = 0;

		/// <summary>
		/// Key for shape style
		/// </summary>
		public const string KEY_SHAPE = "Shape";

		/// <summary>
		/// Key for gradient style
		/// </summary>
		public const string KEY_GRADIENT = "Gradient";

		/// <summary>
		/// Static members class
		/// </summary>
		private Settings() { }

		/// <summary>
		/// Create a subkey if one does not exist
		/// </summary>
		/// <returns></returns>
		private static RegistryKey CreateSettingsKey(bool writable)
		{
			// Settings live under one fixed subkey of HKEY_CURRENT_USER. Each public accessor
			// opens that subkey for a single call and disposes it at once, so no handle is held
			// between calls.
			RegistryKey hkcu = Registry.CurrentUser;
			RegistryKey key = null;

			// A failed open is treated like a missing key, and the code falls through to creating
			// it.
			try
			{
				key = hkcu.OpenSubKey(hkcuKey, writable);
			}
			catch
			{
				key = null;
			}
			// CreateSubKey opens the key for writing if it already exists, so this branch also
			// covers an open that threw rather than returned null.
			if (key == null)
			{
				try
				{
					// The returned key is writable whatever value was asked for, so a read-only
					// request can come back with a writable key.
					key = hkcu.CreateSubKey(hkcuKey);
				}
				catch
				{
					// Errors from creating the key propagate to the caller. Every public accessor
					// below can therefore throw registry exceptions.
					throw;
				}
			}
			// This is never null. Either a key is returned or an exception has been raised.
			return key;
		}
		/// <summary>
		/// Delete key
		/// </summary>
		/// <param name="key">key</param>
		public static void Delete(string key)
		{
			using (RegistryKey registryKey = CreateSettingsKey(true))
			{
				// Passing false means a missing value is not an error, so deleting twice has no
				// effect.
				registryKey.DeleteValue(key, false);
			}
		}

		/// <summary>
		/// Delete keys
		/// </summary>
		/// <param name="keys">delete specified keys</param>
		public static void Delete(string[] keys)
		{
			// One key handle serves the whole batch. Missing names are skipped quietly, but a null
			// array throws when the loop starts.
			using (RegistryKey registryKey = CreateSettingsKey(true))
			{
				// The deletes are not atomic. If one of them throws, the names before it are
				// already gone.
				foreach (string key in keys)
					registryKey.DeleteValue(key, false);
			}
		}

		/// <summary>
		/// Get value from the registry
		/// </summary>
		/// <param name="key">key</param>
		/// <returns></returns>
		public static object GetObject(string key)
		{
			// Returns null when the value is absent. The stored type is whatever SetObject wrote,
			// which is a string for every typed setter in this class.
			using (RegistryKey registryKey = CreateSettingsKey(false))
			{
				return registryKey.GetValue(key);
			}
		}

		/// <summary>
		/// Get value from the registry
		/// </summary>
		/// <param name="key">key</param>
		/// <param name="defaultValue">Default value</param>
		/// <returns></returns>
		public static object GetObject(string key, object defaultValue)
		{
			using (RegistryKey registryKey = CreateSettingsKey(false))
			{
				// The default applies only when the value name is absent. A value that is present
				// but empty is returned as it stands.
				return registryKey.GetValue(key, defaultValue);
			}
		}

		/// <summary>
		/// Set key value in the registry
		/// </summary>
		/// <param name="key">key</param>
		/// <param name="value">value</param>
		public static void SetObject(string key, object value)
		{
			// SetValue picks the registry kind from the runtime type, so a string is stored as
			// REG_SZ.
			using (RegistryKey registryKey = CreateSettingsKey(true))
			{
				registryKey.SetValue(key, value);
			}
		}

		/// <summary>
		/// Get string value from the registry
		/// </summary>
		/// <param name="key">key</param>
		/// <returns></returns>
		public static string GetString(string key)
		{
			// The cast throws InvalidCastException if the stored value is not a string, for
			// example a DWORD written by some other tool.
			return (string)GetObject(key);
		}

		/// <summary>
		/// Get string value from the registry
		/// </summary>
		/// <param name="key">key</param>
		/// <param name="defaultValue">Default value</param>
		/// <returns></returns>
		public static string GetString(string key, string defaultValue)
		{
			return (string)GetObject(key, defaultValue);
		}

		/// <summary>
		/// Set key value in the registry
		/// </summary>
		/// <param name="key">key</param>
		/// <param name="value">value</param>
		public static void SetString(string key, string value)
		{
			SetObject(key, value);
		}

		/// <summary>
		/// Get boolean value from the registry
		/// </summary>
		/// <param name="key">key</param>
		/// <returns></returns>
		public static bool GetBoolean(string key)
		{
			// Booleans are stored as text such as "True" or "False". A missing value gives null,
			// and bool.Parse then throws ArgumentNullException.
			return bool.Parse(GetString(key));
		}

		/// <summary>
		/// Get boolean value from the registry
		/// </summary>
		/// <param name="key">key</param>
		/// <param name="defaultValue">Default value</param>
		/// <returns></returns>
		public static bool GetBoolean(string key, bool defaultValue)
		{
			// The default is turned to text and parsed back, so a missing value yields the
			// default. A value that is present but malformed still throws FormatException.
			return bool.Parse(GetString(key, defaultValue.ToString()));
		}

		/// <summary>
		/// Set key value in the registry
		/// </summary>
		/// <param name="key">key</param>
		/// <param name="value">value</param>
		public static void SetBoolean(string key, bool value)
		{
			// Stored through bool.ToString, which writes "True" or "False" and matches what the
			// getters parse.
			SetString(key, value.ToString());
		}

		/// <summary>
		/// Get integer value from the registry
		/// </summary>
		/// <param name="key">key</param>
		/// <returns></returns>
		public static int GetInt32(string key)
		{
			// A missing value throws ArgumentNullException, and non-numeric text throws
			// FormatException.
			return int.Parse(GetString(key));
		}

		/// <summary>
		/// Get integer value from the registry
		/// </summary>
		/// <param name="key">key</param>
		/// <param name="defaultValue">Default value</param>
		/// <returns></returns>
		public static int GetInt32(string key, int defaultValue)
		{
			// Parsing uses the current culture, which is the same culture SetInt32 formats with,
			// so a round trip on one machine is consistent.
			return int.Parse(GetString(key, defaultValue.ToString()));
		}

		/// <summary>
		/// Set key value in the registry
		/// </summary>
		/// <param name="key">key</param>
		/// <param name="value">value</param>
		public static void SetInt32(string key, int value)
		{
			// Stored as decimal text rather than a DWORD, so every reader must go through the
			// string path.
			SetString(key, value.ToString());
		}

		/// <summary>
		/// Get color value from the registry
		/// </summary>
		/// <param name="key">key</param>
		/// <param name="defaultValue">Default value</param>
		/// <returns></returns>
		public static Color GetColor(string key, Color defaultValue)
		{
			// Colours are kept as "R,G,B" text; for example 255,128,0 is stored as "255,128,0".
			// Alpha is not stored, and a colour that is read back is always opaque.
			try
			{
				// If the value is missing, the default colour is formatted the same way and then
				// parsed back.
				string[] s = GetString(key, defaultValue.R.ToString() + "," + defaultValue.G.ToString() + "," + defaultValue.B.ToString()).Split(',');
				// Fewer than three parts, non-numeric text, or a component outside 0 to 255 all
				// throw, and the catch below turns any of these into the default.
				return Color.FromArgb(int.Parse(s[0]), int.Parse(s[1]), int.Parse(s[2]));
			}
			catch
			{
				return defaultValue;
			}
		}

		/// <summary>
		/// Set key value in the registry
		/// </summary>
		/// <param name="key">key</param>
		/// <param name="value">value</param>
		public static void SetColor(string key, Color value)
		{
			// Only R, G and B are written. Any alpha in the value is lost and comes back as 255.
			SetString(key, value.R.ToString() + "," + value.G.ToString() + "," + value.B.ToString());
		}

		/// <summary>
		/// Get image from the registry
		/// </summary>
		/// <param name="key">key</param>
		/// <returns></returns>
		public static Image GetImage(string key)
		{
			try
			{
				// The image is stored as Base64 text of PNG bytes. A missing value throws here,
				// and that exception is reported and ends as null.
				byte[] imageBytes = Convert.FromBase64String(GetString(key));
				// This stream backs the decoded image, which is copied before the stream is closed.
				MemoryStream stream = new MemoryStream(imageBytes);
				Image decoded = Image.FromStream(stream);
				Image thumb = new Bitmap(decoded);
				decoded.Dispose();

				// The stream is closed right after the image is decoded.
				stream.Close();
				return thumb;
			}
			catch (Exception ex)
			{
				// Reports the error to the developer and then falls through, so callers only ever
				// see null and never an exception.
				MyMessageBox.ErrorBoxDev(ex);
			}
			return null;
		}

		/// <summary>
		/// Set key value in the registry
		/// </summary>
		/// <param name="key">key</param>
		/// <param name="value">value</param>
		public static void SetImage(string key, Image thumb)
		{
			// A null image is stored as an empty string. Reading that back makes the Base64 decode
			// yield no bytes, and image decoding then fails.
			if (thumb == null)
			{
				SetString(key, "");
			}
			else
			{
				try
				{
					// PNG is used so that the image survives the round trip without loss.
					MemoryStream stream = new MemoryStream();
					thumb.Save(stream, ImageFormat.Png);
					// GetBuffer returns the whole internal buffer, which can be longer than the
					// data written. The extra bytes come after the end of the PNG and are included
					// in the Base64 text.
					string buffer = Convert.ToBase64String(stream.GetBuffer());
					SetString(key, buffer);
					stream.Close();
				}
				catch (Exception ex)
				{
					// Save and registry errors are only reported. Whatever value was stored before
					// is left as it was.
					MyMessageBox.ErrorBoxDev(ex);
				}
			}
		}
	}
}
