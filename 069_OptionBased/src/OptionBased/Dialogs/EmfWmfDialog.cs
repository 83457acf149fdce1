/*
 * Shows the header facts of a loaded EMF or WMF metafile and lets the user choose the resolution,
 * anti-aliasing and background used to rasterise it. The caller must set MetafileHeader before the
 * dialog builds its options, because OnSetupOptions reads it both for the read-only file group and
 * to seed the render resolution. While the user edits the resolution,
 * RenderResolution_PreValueChanged recomputes the pixel extent shown beside it. On OK,
 * OnShowResult copies the chosen values into the public properties; otherwise those properties
 * keep their defaults.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Windows.Forms;
using OptionControls;
using ControlExtensions;

namespace OptionBased.Dialogs
{
	public class EmfWmfDialog : OptionBasedDialog
	{
		/// <summary>
		/// Seeds the anti-aliasing check box. Nothing in this class assigns it, so the box starts
		/// unchecked.
		/// </summary>
		private bool defaultAntiAliasing;
		/// <summary>
		/// Must be set before the options are built, since every file value and the extent preview
		/// are derived from it.
		/// </summary>
		public MetafileHeader MetafileHeader { get; set; }
		public float DpiX { get; private set; }
		public float DpiY { get; private set; }
		public bool AntiAliasing { get; private set; }
		public Color Background { get; private set; }

		#region DialogName enum

		/// <summary>
		/// Identifiers passed to each option control and used again by Option(...) to find that
		/// control after setup.
		/// </summary>
		private enum OptionNames
		{
			FileBox,
			FileType,
			FileResolution,
			FilePhysicalSize,
			FileExtent,
			RenderBox,
			RenderResolution,
			RenderExtent,
			RenderAntiAliasing,
			RenderBackground,
			Remark,
		};
		#endregion

		protected override OptionControlList OnSetupOptions(OptionContext optContext) {
			string fileType;
			// The first matching test picks the label, and a header that matches none is shown as
			// "?".
			if (MetafileHeader.IsEmfPlus()) {
				fileType = "EMF+ (Enhanced Metafile, GDI Plus)";
			} else if (MetafileHeader.IsEmf()) {
				fileType = "EMF (Enhanced Metafile, GDI Basic)";
			} else if (MetafileHeader.IsWmf()) {
				fileType = "WMF (Windows Metafile, 16bit)";
			} else {
				fileType = "?";
			}
			
			var rectangle = MetafileHeader.Bounds;
			// Inches are converted to centimetres by multiplying by 2.54. For example, bounds 960
			// wide at DpiX 96 is 10 inches, which is shown as 25.4 cm.
			var physicalDimension = new SizeF(rectangle.Width/MetafileHeader.DpiX * 2.54f, MetafileHeader.Bounds.Height/MetafileHeader.DpiY * 2.54f);
			OptionControlList options = new OptionControlList()
			{
				new OptionPanelGroupBox(OptionNames.FileBox, optContext)
				{
					new OptionStringText(OptionNames.FileType, optContext, fileType),
					new OptionDoubleVectorViewBox(OptionNames.FilePhysicalSize, optContext, physicalDimension.Width, physicalDimension.Height) {
						BoxWidthType = BoxWidthType.AutoSize,
						NumericUnit = new CmNumericUnit(),
						Infix = "x"
					},
					new OptionDoubleVectorViewBox(OptionNames.FileExtent, optContext, MetafileHeader.Bounds.Width, MetafileHeader.Bounds.Height) {
						BoxWidthType = BoxWidthType.AutoSize,
						NumericUnit = new NumericUnit("vpx"),
						Infix = "x"
					},
				},
				new OptionPanelGroupBox(OptionNames.RenderBox, optContext)
				{
					new OptionDoubleVectorEditBox(OptionNames.RenderResolution, optContext, MetafileHeader.DpiX, 0, 100000, MetafileHeader.DpiY, 0, 100000) {
						// The edit box starts at the file's own dpi, so the render extent at first
						// equals the file extent. Each axis accepts values from 0 to 100000.
						BoxWidthType = BoxWidthType.AutoSize,
						NumericUnit = new DpiNumericUnit(),
						Cue = "Enter dpi",
						Format = "0.##",
						Infix = "x",
						DecimalPlaces = 2,
						PreValueChangedInit = RenderResolution_PreValueChanged
					},
					new OptionDoubleVectorViewBox(OptionNames.RenderExtent, optContext, MetafileHeader.Bounds.Width, MetafileHeader.Bounds.Height) {
						BoxWidthType = BoxWidthType.AutoSize,
						NumericUnit = new NumericUnit("px"),
						Infix = "x"
					},
					new OptionBooleanCheckBox(OptionNames.RenderAntiAliasing, optContext, defaultAntiAliasing),
					new OptionColorWheel(OptionNames.RenderBackground, optContext, Color.Transparent, ColorWheelEnum.Palette)
				},
				new OptionVoid(OptionNames.Remark, optContext)
			};
			return options;
		}
		
		/// <summary>
		/// Keeps the pixel extent preview in step with the entered resolution by scaling the file
		/// bounds by the new dpi over the file dpi. For example, bounds 960 at 96 dpi with 192
		/// entered gives 1920 px. The loader applies the same formula to size the layer.
		/// </summary>
		void RenderResolution_PreValueChanged(object sender, OptionValueEventArgs e) {
			var rrOption = (OptionDoubleVectorEditBox)Option(OptionNames.RenderResolution);
			var reOption = (OptionDoubleVectorViewBox)Option(OptionNames.RenderExtent);
			reOption.ValueX = Math.Round(MetafileHeader.Bounds.Width * rrOption.ValueX / MetafileHeader.DpiX);
			reOption.ValueY = Math.Round(MetafileHeader.Bounds.Height * rrOption.ValueY / MetafileHeader.DpiY);
		}

		/// <summary>
		/// Only an OK result copies the resolution, anti-aliasing flag and background into the
		/// properties the loader reads. The base handler runs for every result.
		/// </summary>
		protected override void OnShowResult(DialogResult result, OptionDictionary values) {
			if (result == DialogResult.OK) {
				var renderResolutionOption = (OptionDoubleVectorEditBox)Option(OptionNames.RenderResolution);
				DpiX = (float)renderResolutionOption.ValueX;
				DpiY = (float)renderResolutionOption.ValueY;
				AntiAliasing = ((OptionBooleanCheckBox)Option(OptionNames.RenderAntiAliasing)).Value;
				Background = ((OptionColorWheel)Option(OptionNames.RenderBackground)).Value;
			}
			base.OnShowResult(result, values);
		}
		
		public EmfWmfDialog(string dialogName, OptionContext optContext)
			: base(dialogName, optContext, true, OptionNames.RenderResolution) { }
	}
}
