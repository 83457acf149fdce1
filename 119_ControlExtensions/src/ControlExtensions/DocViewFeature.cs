namespace ControlExtensions {
	public enum DocViewFeature {
		/// <summary>
		/// Show and AllowToggle flags come in adjacent bit pairs; each Allow bit is the Show bit
		/// shifted left by one.
		/// </summary>
		ShowPixelGrid = 0x0001,
		AllowTogglePixelGrid = 0x0002,
		ShowGuides = 0x0004,
		AllowToggleGuides = 0x0008,

		ShowRulers = 0x0010,
		AllowToggleRulers = 0x0020,
		ShowScrollBars = 0x0040,
		AllowToggleScrollBars = 0x0080,

		ShowDocBorder = 0x0100,
		AllowToggleDocBorder = 0x0200,
		ShowDocSelection = 0x0400,
		AllowToggleDocSelection = 0x0800,

		ShowHints = 0x1000,
		AllowToggleHints = 0x2000,
		AllowZoomToSelection = 0x4000,
		WheelZoomWithoutControlKey = 0x8000,

		/// <summary>
		/// All sets every one of the sixteen defined bits.
		/// </summary>
		All = 0xFFFF,

		/// <summary>
		/// Beyond the sixteen toggle bits: the zoom follows the view size (zoom to window), the
		/// view smooths when it scales down, and a zoom below 1 keeps square pixels.
		/// </summary>
		BindBoundsToView = 0x10000,
		HighQualityWhenScaleDown = 0x20000,
		SmallerThan1EqualSquarePixel = 0x40000
	}
}
