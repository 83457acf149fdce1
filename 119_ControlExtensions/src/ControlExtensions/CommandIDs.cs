/*
 * Numeric command identifiers in two separate ranges: view commands run from 0x1000 to 0x1037 and
 * window commands from 0x2000 to 0x200D. Because the ranges do not overlap, a raw id is enough to
 * tell which enum it belongs to.
 */
namespace ControlExtensions {
	#region DocView command IDs

	// 0x1000
	public enum CommandViewId {
		/// <summary>
		/// Grouped commands (zoom, align, scroll, unit) start with a parent id, and the group's
		/// members follow it at consecutive values.
		/// </summary>
		View = 0x1000,

		ViewZoom = 0x1001,
		ViewZoomIn = 0x1002,
		ViewZoomOut = 0x1003,
		ViewZoomLock = 0x1004,
		ViewZoomSelection = 0x1005,
		ViewZoomPct100 = 0x1006,
		ViewZoomMode = 0x1007,
		/// <summary>
		/// The offset from ViewZoomModeBasic matches DocZoomEnum; for example,
		/// ViewZoomModeCalibrated 0x100A minus 0x1008 gives 2, which is Calibrated.
		/// </summary>
		ViewZoomModeBasic = 0x1008,
		ViewZoomModeScaled = 0x1009,
		ViewZoomModeCalibrated = 0x100A,
		ViewZoomOthers = 0x100B,
		/// <summary>
		/// Pct100 sits apart at 0x1006, and the other percentages run from 6 to 3200 starting here.
		/// </summary>
		ViewZoomPct6 = 0x100C,
		ViewZoomPct12 = 0x100D,
		ViewZoomPct25 = 0x100E,
		ViewZoomPct50 = 0x100F,
		ViewZoomPct200 = 0x1010,
		ViewZoomPct400 = 0x1011,
		ViewZoomPct800 = 0x1012,
		ViewZoomPct1600 = 0x1013,
		ViewZoomPct3200 = 0x1014,

		ViewAlign = 0x1015,
		ViewAlignTopLeft = 0x1016,
		ViewAlignTop = 0x1017,
		ViewAlignTopRight = 0x1018,
		ViewAlignLeft = 0x1019,
		ViewAlignMiddle = 0x101A,
		ViewAlignRight = 0x101B,
		ViewAlignBottomLeft = 0x101C,
		ViewAlignBottom = 0x101D,
		ViewAlignBottomRight = 0x101E,

		ViewScroll = 0x101F,
		ViewScrollLineLeft = 0x1020,
		ViewScrollLineRight = 0x1021,
		ViewScrollLineUp = 0x1022,
		ViewScrollLineDown = 0x1023,
		ViewScrollPageLeft = 0x1024,
		ViewScrollPageRight = 0x1025,
		ViewScrollPageUp = 0x1026,
		ViewScrollPageDown = 0x1027,

		ViewUnit = 0x1028,
		/// <summary>
		/// The offset from ViewUnitPixel equals the matching DocUnitEnum value; for example, 0x102A
		/// minus 0x1029 gives 1, which is Inch.
		/// </summary>
		ViewUnitPixel = 0x1029,
		ViewUnitInch = 0x102A,
		ViewUnitCentimeter = 0x102B,
		ViewUnitMillimeter = 0x102C,
		ViewUnitPercent = 0x102D,

		ViewPixelGrid = 0x102E,
		ViewRulers = 0x102F,
		ViewScrollBars = 0x1030,
		ViewGuides = 0x1031,
		ViewHints = 0x1032,
		ViewSelection = 0x1033,
		ViewBorder = 0x1034,
		ViewSurroundColor = 0x1035,
		ViewBackgroundColor = 0x1036,
		ViewBorderColor = 0x1037
	}

	#endregion
}

namespace ControlExtensions {
	#region Window command IDs

	// 0x2000
	public enum CommandWindowId {
		Window = 0x2000,
		WindowSystemmenu = 0x2001,
		WindowClose = 0x2002,
		WindowRestore = 0x2003,
		WindowMinimize = 0x2004,
		WindowMaximize = 0x2005,
		WindowFullscreen = 0x2006,
		WindowToggleFullscreen = 0x2007,
		WindowToggleCaptionBar = 0x2008,
		WindowToggleMenuBar = 0x2009,
		WindowToggleToolBar = 0x200A,
		WindowToggleStatusBar = 0x200B,
		WindowToggleNarrowLook = 0x200C,
		WindowRememberBounds = 0x200D
	}

	#endregion
}
