/*
 * Draws a rotationally repeated closed-curve ornament into the current selection as a Paint.NET
 * effect. OnSetupOptions builds the dialog, including seven point sliders, and OnAdaptOptions
 * wires the colour and preset handlers; choosing a preset runs varyPoints, which reseeds a Random
 * from the stored first point, replaces or jitters all seven points and writes them back to the
 * sliders. OnSetRenderInfo reads every option from the token, paints the whole ornament once with
 * GDI+ into a bitmap the size of the selection bounds and keeps it in tmp. OnRender then only
 * copies tmp into the destination. xmax and ymax are shared: OnSetupOptions sets them to the
 * slider limits, OnSetRenderInfo overwrites them with half the selection size, and varyPoints uses
 * whichever values were set last.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Drawing2D;
using System.Drawing.Text;
using PaintDotNet;
using PaintDotNet.Effects;
using OptionBased.Effects;
using OptionControls;


namespace mandala
{
    /// <summary>
    /// Effect whose rendering is split in two: all drawing happens once per token in
    /// OnSetRenderInfo, and OnRender is a per-rectangle copy out of the cached surface.
    /// </summary>
    [PluginSupportInfo(typeof(PluginSupportInfo), DisplayName = "Mandala")]

    public class MandalaEffectPlugin : OptionBasedEffect
    {
        
        public static string StaticName
        {
            get
            {
                return "Mandala";
            }
        }

        /// <summary>
        /// Builds a new Bitmap from the embedded resource "icon.png", resolved relative to this
        /// type, on every read.
        /// </summary>
        public static Image StaticIcon
        {
            get
            {
                return new Bitmap(typeof(MandalaEffectPlugin), "icon.png");
            }
        }

        /// <summary>
        /// Places the effect in the host's Render submenu.
        /// </summary>
        public static string SubmenuName
        {
            get
            {
                return SubmenuNames.Render;
            }
        }

        /// <summary>
        /// Passes the icon and the Configurable flag to the option-based base class, so the effect
        /// opens its options dialog.
        /// </summary>
        public MandalaEffectPlugin()
            : base(typeof(MandalaEffectPlugin), StaticIcon, EffectFlags.Configurable)
        {
        }

        /// <summary>
        /// Holds the finished ornament for the whole selection; OnSetRenderInfo fills it and Render
        /// reads from it, so it must be set before any OnRender call.
        /// </summary>
        private Surface tmp;
        /// <summary>
        /// One generator per thread; varyPoints replaces it with a freshly seeded instance on every
        /// call.
        /// </summary>
        [ThreadStatic]
        private static Random RandomNumber;
        /// <summary>
        /// Both seeds are copied from xval1 and yval1 just before the generator is created.
        /// </summary>
        private int randomSeed;
        private int instanceSeed;
        /// <summary>
        /// Selection bounds minus one, e.g. an 801 x 601 selection gives W = 800 and H = 600.
        /// </summary>
        private int H, W;
        /// <summary>
        /// Slider limits (400, 300) after OnSetupOptions, half of W and H after OnSetRenderInfo;
        /// varyPoints and the path brush centre read them.
        /// </summary>
        private int xmax, ymax;
        /// <summary>
        /// The seven curve points built from the sliders, plus their integer average.
        /// </summary>
        private Point point1, point2, point3, point4, point5, point6, point7, centroid;
        /// <summary>
        /// Last known point coordinates; they seed the slider defaults in OnSetupOptions and are
        /// rewritten by varyPoints.
        /// </summary>
        private int xval1, yval1, xval2, yval2, xval3, yval3, xval4, yval4, xval5, yval5, xval6, yval6, xval7, yval7;

        /// <summary>
        /// Kept as fields so varyPoints can read and set the live slider values.
        /// </summary>
        OptionInt32VectorSlider p1, p2, p3, p4, p5, p6, p7;
        OptionEnumDropDown<BoxEnum> box;


        /// <summary>
        /// Preset choices; Option_ValueChanged maps Random, Variation and MinorVariation to
        /// divisors 1, 8 and 30 for varyPoints.
        /// </summary>
        enum BoxEnum
        {
            None,
            Random,
            Variation,
            MinorVariation
        }


        /// <summary>
        /// Values are read back as bytes 0, 1, 2, so the drawing loop's tests depend on this member
        /// order.
        /// </summary>
        private enum DrawFillEnum
        {
            Draw,
            Fill,
            Both
        }

        /// <summary>
        /// Read back as byte 0, 1 or 2 and switched on numerically; the three colour enums must
        /// keep this order.
        /// </summary>
        private enum ScColorEnum
        {
            PrimaryColor,
            SecondaryColor,
            Custom
        }

        private enum AcColorEnum
        {
            PrimaryColor,
            SecondaryColor,
            Custom
        }

        private enum BgColorEnum
        {
            PrimaryColor,
            SecondaryColor,
            Custom
        }

        /// <summary>
        /// Index order matches the default array { false, true } passed in OnSetupOptions.
        /// </summary>
        private enum CkBoxes
        {
            UsePathDraw,
            UsePathFill
        }

        /// <summary>
        /// Each member is the key for one control and its value in the config token, so a control
        /// and its GetOptionValue call must use the same member.
        /// </summary>
        private enum OptionNames
        {
            Option,
            Rotations,
            Tension,
            Thickness,
            Angle,
            RectSize,
            Zoom,
            DrawFill,
            ColorTabs,
            ScColorTab,
            AcColorTab,
            BgColorTab,
            ScColor,
            ScColorWheel,
            AcColor,
            AcColorWheel,
            BgColor,
            BgColorWheel,
            CkBoxes,
            PathControls,
            BlendF1,
            BlendF2,
            BlendF3,
            BlendF4,
            BlendP1,
            BlendP2,
            SigmaFocus,
            SigmaScale,
            AntiAlias,
            Points,
            PVec1,
            PVec2,
            PVec3,
            PVec4,
            PVec5,
            PVec6,
            PVec7
        }

        /// <summary>
        /// Creates every control with its default and range and nests them into tab, page and
        /// collapsible panels; the point sliders take their defaults from the xval/yval fields.
        /// </summary>
        protected override OptionControlList OnSetupOptions(OptionContext optContext)
        {
           
            // These limits bound the point sliders; OnSetRenderInfo later replaces them with half
            // the selection size.
            xmax = 400;
            ymax = 300;

            // xval1 equal to zero is taken as "not yet set", so all seven defaults are loaded
            // together; a zero produced by varyPoints also triggers this reset.
            if(xval1 == 0) 
            {
                xval1 = 260;
                yval1 = 220;
                xval2 = 150;
                yval2 = 100;
                xval3 = 230;
                yval3 = 140;
                xval4 = 50;
                yval4 = 250;
                xval5 = 140;
                yval5 = 50;
                xval6 = 50;
                yval6 = 100;
                xval7 = 350;
                yval7 = 280;
            }


            box = new OptionEnumDropDown<BoxEnum>(OptionNames.Option, optContext);

            // Slider range 0 to 10; OnSetRenderInfo maps it exponentially before use as the GDI+
            // curve tension.
            var tension = new OptionDoubleSlider(OptionNames.Tension, optContext, 2.15, 0.0, 10.0);
            var rotations = new OptionInt32Slider(OptionNames.Rotations, optContext, 5, 2, 30);
            var thickness = new OptionInt32Slider(OptionNames.Thickness, optContext, 10, 1, 12);
            var angle = new OptionDoubleRotator(OptionNames.Angle, optContext);
            var rectSize = new OptionInt32Slider(OptionNames.RectSize, optContext, 8, 1, 20);
            var zoom = new OptionDoubleSlider(OptionNames.Zoom, optContext, 1.0, 0.1, 10.0);

            var blendf1 = new OptionDoubleSlider(OptionNames.BlendF1, optContext, 0.0, 0.0, 1.0);
            var blendf2 = new OptionDoubleSlider(OptionNames.BlendF2, optContext, 0.15, 0.0, 1.0);
            var blendf3 = new OptionDoubleSlider(OptionNames.BlendF3, optContext, 0.79, 0.0, 1.0);
            var blendf4 = new OptionDoubleSlider(OptionNames.BlendF4, optContext, 0.1, 0.0, 1.0);
            var blendp1 = new OptionDoubleSlider(OptionNames.BlendP1, optContext, 0.04, 0.0, 1.0);
            var blendp2 = new OptionDoubleSlider(OptionNames.BlendP2, optContext, 0.76, 0.0, 1.0);

            var focal = new OptionDoubleSlider(OptionNames.SigmaFocus, optContext, 0.5, 0.0, 1.0);
            var scale = new OptionDoubleSlider(OptionNames.SigmaScale, optContext, 1.0, 0.0, 1.0);

            var antialias = new OptionBooleanCheckBox(OptionNames.AntiAlias, optContext, true);

            // Each vector slider spans 1..xmax by 1..ymax and starts at the matching xval/yval
            // pair.
            p1 = new OptionInt32VectorSlider(OptionNames.PVec1, optContext, xval1, 1, xmax, yval1, 1, ymax, false);
            p2 = new OptionInt32VectorSlider(OptionNames.PVec2, optContext, xval2, 1, xmax, yval2, 1, ymax, false);
            p3 = new OptionInt32VectorSlider(OptionNames.PVec3, optContext, xval3, 1, xmax, yval3, 1, ymax, false);
            p4 = new OptionInt32VectorSlider(OptionNames.PVec4, optContext, xval4, 1, xmax, yval4, 1, ymax, false);
            p5 = new OptionInt32VectorSlider(OptionNames.PVec5, optContext, xval5, 1, xmax, yval5, 1, ymax, false);
            p6 = new OptionInt32VectorSlider(OptionNames.PVec6, optContext, xval6, 1, xmax, yval6, 1, ymax, false);
            p7 = new OptionInt32VectorSlider(OptionNames.PVec7, optContext, xval7, 1, xmax, yval7, 1, ymax, false);

            OptionControlList controlList = new OptionControlList();


            controlList.Add(box);
            controlList.Add(rotations);
            controlList.Add(tension);
            controlList.Add(thickness);
            controlList.Add(angle);
            controlList.Add(focal);
            controlList.Add(scale);
            controlList.Add(rectSize);
            controlList.Add(zoom);

            // Defaults to outline only; Fill adds the filled body and Both does both in each pass.
            controlList.Add(new OptionEnumRadioButtons<DrawFillEnum>(OptionNames.DrawFill, optContext, DrawFillEnum.Draw) { Packed = true });

            var colorTabsPage = new OptionPanelPagesAsTabs(OptionNames.ColorTabs, optContext);

            var scColorTabPage = new OptionPanelPage(OptionNames.ScColorTab, optContext);
            scColorTabPage.Add(new OptionEnumRadioButtons<ScColorEnum>(OptionNames.ScColor, optContext, ScColorEnum.Custom) { Packed = true });
            scColorTabPage.Add(new OptionColorWheel(OptionNames.ScColorWheel, optContext, ColorBgra.Aqua, ColorWheelEnum.ColorMethodsASC1));
            colorTabsPage.Add(scColorTabPage);

            var acColorTabPage = new OptionPanelPage(OptionNames.AcColorTab, optContext);
            acColorTabPage.Add(new OptionEnumRadioButtons<AcColorEnum>(OptionNames.AcColor, optContext, AcColorEnum.Custom) { Packed = true });
            acColorTabPage.Add(new OptionColorWheel(OptionNames.AcColorWheel, optContext, ColorBgra.Gold, ColorWheelEnum.ColorMethodsASC1));
            colorTabsPage.Add(acColorTabPage);

            var bgColorTabPage = new OptionPanelPage(OptionNames.BgColorTab, optContext);
            bgColorTabPage.Add(new OptionEnumRadioButtons<BgColorEnum>(OptionNames.BgColor, optContext, BgColorEnum.Custom) { Packed = true });
            bgColorTabPage.Add(new OptionColorWheel(OptionNames.BgColorWheel, optContext, ColorBgra.Black, ColorWheelEnum.ColorMethodsASC1));
            colorTabsPage.Add(bgColorTabPage);
            controlList.Add(colorTabsPage);

            
            // UsePathDraw starts off and UsePathFill starts on, so the default fill uses the path
            // gradient and the outline uses the linear gradient.
            controlList.Add(new OptionEnumCheckBoxes<CkBoxes>(OptionNames.CkBoxes, optContext, new bool[] { false, true }) { Columns = 2 });

            var pathControlsPage = new OptionPanelCollapsibleBox(OptionNames.PathControls, optContext, true);

            pathControlsPage.Add(blendf1);
            pathControlsPage.Add(blendf2);
            pathControlsPage.Add(blendf3);
            pathControlsPage.Add(blendf4);
            pathControlsPage.Add(blendp1);
            pathControlsPage.Add(blendp2);
            controlList.Add(pathControlsPage);

            controlList.Add(antialias);

            var pointsPage = new OptionPanelCollapsibleBox(OptionNames.Points, optContext, true);

            pointsPage.Add(p1);
            pointsPage.Add(p2);
            pointsPage.Add(p3);
            pointsPage.Add(p4);
            pointsPage.Add(p5);
            pointsPage.Add(p6);
            pointsPage.Add(p7);
            controlList.Add(pointsPage);

            return controlList;
        }


        /// <summary>
        /// Attaches the change handlers once the controls exist, then runs the three colour-wheel
        /// rules so their read-only state matches the defaults before any change event fires.
        /// </summary>
        protected override void OnAdaptOptions()
        {
            Option(OptionNames.ColorTabs).SuppressTokenUpdate = true;
            Option(OptionNames.ScColor).ValueChanged += ScColorRadio_ValueChanged;
            Option(OptionNames.AcColor).ValueChanged += AcColorRadio_ValueChanged;
            Option(OptionNames.BgColor).ValueChanged += BgColorRadio_ValueChanged;
            Option(OptionNames.Option).ValueChanged += Option_ValueChanged;
            ScColorWheel_Rule();
            AcColorWheel_Rule();
            BgColorWheel_Rule();
        }

        /// <summary>
        /// Runs only from the UI; varyPoints ends by setting the dropdown back to None, which
        /// re-enters here and falls into the None case, so nothing recurses.
        /// </summary>
        private void Option_ValueChanged(object sender, EventArgs e)
        {
            switch (box.Value)
            {
                case BoxEnum.None:            // none 
                    break;
                case BoxEnum.Random:       // wide variation
                    varyPoints(1);
                    break;
                case BoxEnum.Variation:          // narrow variation
                    varyPoints(8);
                    break;
                case BoxEnum.MinorVariation:     // fine variation
                    varyPoints(30);
                    break;
            }
        }

        private void ScColorRadio_ValueChanged(object sender, EventArgs e)
        {
            ScColorWheel_Rule();
        }

        /// <summary>
        /// A wheel is editable only while its radio group is on Custom; the Primary and Secondary
        /// choices come from the palette at render time instead.
        /// </summary>
        private void ScColorWheel_Rule()
        {
            Option(OptionNames.ScColorWheel).ReadOnly = (((OptionEnumRadioButtons<ScColorEnum>)Option(OptionNames.ScColor)).Value != ScColorEnum.Custom);
        }


        private void AcColorRadio_ValueChanged(object sender, EventArgs e)
        {
            AcColorWheel_Rule();
        }

        private void AcColorWheel_Rule()
        {
            Option(OptionNames.AcColorWheel).ReadOnly = (((OptionEnumRadioButtons<AcColorEnum>)Option(OptionNames.AcColor)).Value != AcColorEnum.Custom);
        }

        private void BgColorRadio_ValueChanged(object sender, EventArgs e)
        {
            BgColorWheel_Rule();
        }

        private void BgColorWheel_Rule()
        {
            Option(OptionNames.BgColorWheel).ReadOnly = (((OptionEnumRadioButtons<BgColorEnum>)Option(OptionNames.BgColor)).Value != BgColorEnum.Custom);
        }

        private byte iOption;
        private int iRotations;
        private double iTension;
        private int iThickness;
        private int iRectSize;
        private float iZoom;
        private float iAngle;
        private bool iUsePathDraw;
        private bool iUsePathFill;
        private ColorBgra iAcColor;
        private ColorBgra iBgColor;
        private ColorBgra iScColor;
        private bool iAntiAlias;
        private double iBlendF1;
        private double iBlendF2;
        private double iBlendF3;
        private double iBlendF4;
        private double iBlendP1;
        private double iBlendP2;
        private double iSigmaFocus;
        private double iSigmaScale;
        private int iPVec1X;
        private int iPVec1Y;
        private int iPVec2X;
        private int iPVec2Y;
        private int iPVec3X;
        private int iPVec3Y;
        private int iPVec4X;
        private int iPVec4Y;
        private int iPVec5X;
        private int iPVec5Y;
        private int iPVec6X;
        private int iPVec6Y;
        private int iPVec7X;
        private int iPVec7Y;

        /// <summary>
        /// Copies every option into fields, builds the seven points and draws the ornament into a
        /// selection-sized bitmap; the result is stored in tmp before the base call, so the later
        /// OnRender calls only copy pixels.
        /// </summary>
        protected override void OnSetRenderInfo(OptionBasedEffectConfigToken newToken, RenderArgs dstArgs, RenderArgs srcArgs)
        {

            // Get the values of our options and store them in member variables.
            // This way we don't have to fetch the values in the OnRender methods later
            // which makes the code path there more efficient.

            byte scParams = (byte)OptionEnumRadioButtons<ScColorEnum>.GetOptionValue(OptionNames.ScColor, newToken.Items);

            byte acParams = (byte)OptionEnumRadioButtons<AcColorEnum>.GetOptionValue(OptionNames.AcColor, newToken.Items);

            byte bgParams = (byte)OptionEnumRadioButtons<BgColorEnum>.GetOptionValue(OptionNames.BgColor, newToken.Items);

            // 0 = Draw, 1 = Fill, 2 = Both, following DrawFillEnum's order.
            byte drawFillParams = (byte)OptionEnumRadioButtons<DrawFillEnum>.GetOptionValue(OptionNames.DrawFill, newToken.Items);

            iOption = (byte)OptionEnumDropDown<BoxEnum>.GetOptionValue(OptionNames.Option, newToken.Items);

            iRotations = OptionTypeSlider<int>.GetOptionValue(OptionNames.Rotations, newToken.Items);

            iTension = OptionTypeSlider<double>.GetOptionValue(OptionNames.Tension, newToken.Items);

            iThickness = OptionTypeSlider<int>.GetOptionValue(OptionNames.Thickness, newToken.Items);

            iAngle = (float)OptionDoubleRotator.GetOptionValue(OptionNames.Angle, newToken.Items);

            iRectSize = OptionTypeSlider<int>.GetOptionValue(OptionNames.RectSize, newToken.Items);

            iZoom = (float)OptionTypeSlider<double>.GetOptionValue(OptionNames.Zoom, newToken.Items);

            iSigmaFocus = OptionTypeSlider<double>.GetOptionValue(OptionNames.SigmaFocus, newToken.Items);

            iSigmaScale = OptionTypeSlider<double>.GetOptionValue(OptionNames.SigmaScale, newToken.Items);

            // Case numbers follow ScColorEnum's order: 0 primary, 1 secondary, 2 the wheel value.
            switch (scParams)
            {
                case 0:
                    iScColor = EnvironmentParameters.PrimaryColor;
                    break;
                case 1:
                    iScColor = EnvironmentParameters.SecondaryColor;
                    break;
                case 2:
                    iScColor = (ColorBgra)OptionColorWheel.GetOptionValue(OptionNames.ScColorWheel, newToken.Items);
                    break;
            }
            switch (acParams)
            {
                case 0:
                    iAcColor = EnvironmentParameters.PrimaryColor;
                    break;
                case 1:
                    iAcColor = EnvironmentParameters.SecondaryColor;
                    break;
                case 2:
                    iAcColor = (ColorBgra)OptionColorWheel.GetOptionValue(OptionNames.AcColorWheel, newToken.Items);
                    break;
            }

            switch (bgParams)
            {
                case 0:
                    iBgColor = EnvironmentParameters.PrimaryColor;
                    break;
                case 1:
                    iBgColor = EnvironmentParameters.SecondaryColor;
                    break;
                case 2:
                    iBgColor = (ColorBgra)OptionColorWheel.GetOptionValue(OptionNames.BgColorWheel, newToken.Items);
                    break;
            }

            // Each flag chooses which brush is used: true selects the path gradient, false the
            // linear gradient.
            iUsePathDraw = OptionEnumCheckBoxes<CkBoxes>.GetOptionChecked(OptionNames.CkBoxes, CkBoxes.UsePathDraw, newToken.Items);
            iUsePathFill = OptionEnumCheckBoxes<CkBoxes>.GetOptionChecked(OptionNames.CkBoxes, CkBoxes.UsePathFill, newToken.Items);
            iBlendF1 = OptionTypeSlider<double>.GetOptionValue(OptionNames.BlendF1, newToken.Items);

            iBlendF2 = OptionTypeSlider<double>.GetOptionValue(OptionNames.BlendF2, newToken.Items);

            iBlendF3 = OptionTypeSlider<double>.GetOptionValue(OptionNames.BlendF3, newToken.Items);

            iBlendF4 = OptionTypeSlider<double>.GetOptionValue(OptionNames.BlendF4, newToken.Items);

            iBlendP1 = OptionTypeSlider<double>.GetOptionValue(OptionNames.BlendP1, newToken.Items);

            iBlendP2 = OptionTypeSlider<double>.GetOptionValue(OptionNames.BlendP2, newToken.Items);

            iAntiAlias = OptionBooleanCheckBox.GetOptionValue(OptionNames.AntiAlias, newToken.Items);

            // Each vector is read twice, once for X and once for Y.
            iPVec1X = OptionTypeVectorSlider<int>.GetOptionValue(OptionNames.PVec1, newToken.Items).X;
            iPVec1Y = OptionTypeVectorSlider<int>.GetOptionValue(OptionNames.PVec1, newToken.Items).Y;
            iPVec2X = OptionTypeVectorSlider<int>.GetOptionValue(OptionNames.PVec2, newToken.Items).X;
            iPVec2Y = OptionTypeVectorSlider<int>.GetOptionValue(OptionNames.PVec2, newToken.Items).Y;
            iPVec3X = OptionTypeVectorSlider<int>.GetOptionValue(OptionNames.PVec3, newToken.Items).X;
            iPVec3Y = OptionTypeVectorSlider<int>.GetOptionValue(OptionNames.PVec3, newToken.Items).Y;
            iPVec4X = OptionTypeVectorSlider<int>.GetOptionValue(OptionNames.PVec4, newToken.Items).X;
            iPVec4Y = OptionTypeVectorSlider<int>.GetOptionValue(OptionNames.PVec4, newToken.Items).Y;
            iPVec5X = OptionTypeVectorSlider<int>.GetOptionValue(OptionNames.PVec5, newToken.Items).X;
            iPVec5Y = OptionTypeVectorSlider<int>.GetOptionValue(OptionNames.PVec5, newToken.Items).Y;
            iPVec6X = OptionTypeVectorSlider<int>.GetOptionValue(OptionNames.PVec6, newToken.Items).X;
            iPVec6Y = OptionTypeVectorSlider<int>.GetOptionValue(OptionNames.PVec6, newToken.Items).Y;
            iPVec7X = OptionTypeVectorSlider<int>.GetOptionValue(OptionNames.PVec7, newToken.Items).X;
            iPVec7Y = OptionTypeVectorSlider<int>.GetOptionValue(OptionNames.PVec7, newToken.Items).Y;


            point1 = new Point(iPVec1X, iPVec1Y);
            point2 = new Point(iPVec2X, iPVec2Y);
            point3 = new Point(iPVec3X, iPVec3Y);
            point4 = new Point(iPVec4X, iPVec4Y);
            point5 = new Point(iPVec5X, iPVec5Y);
            point6 = new Point(iPVec6X, iPVec6Y);
            point7 = new Point(iPVec7X, iPVec7Y);
                     

            // if there is no tmp, we create one "just in time"
            if (tmp == null)
            {
                tmp = new Surface(srcArgs.Size);
            }
            // Bounding box of the selection in image coordinates; the bitmap matches its size, and
            // Render subtracts its top-left corner again.
            Rectangle rect = EnvironmentParameters.GetSelection(srcArgs.Surface.Bounds).GetBoundsInt();

            int rotations = iRotations;
            float maxdegrees = 360;
            // Angle between copies, e.g. 5 rotations gives 72 degrees; the slider minimum of 2
            // keeps the divisor non-zero.
            float degrees = maxdegrees / rotations;
            float centerColorAngle = 45;


            float blendF1 = (float)iBlendF1;
            float blendF2 = (float)iBlendF2;
            float blendF3 = (float)iBlendF3;
            float blendF4 = (float)iBlendF4;
            float blendP1 = (float)iBlendP1;
            float blendP2 = (float)iBlendP2;

            float focal = (float)iSigmaFocus;
            float scale = (float)iSigmaScale;
            float[] factorsBlend = { blendF1, blendF2, blendF3, blendF4 };
            float[] positionsBlend = { 0.0f, blendP1, blendP2, 1.0f };

            var backColor = iBgColor;
            var scColor = iScColor;
            var acColor = iAcColor;
            var tensionClosedCurve = iTension;
            // Maps the slider exponentially: 0 gives 0, the default 2.15 gives exp(0.717) - 1 ≈
            // 1.05, and 10 gives about 27.0.
            tensionClosedCurve = Math.Exp(tensionClosedCurve / 3) - 1;
            var tension1 = (float)tensionClosedCurve;
            var thickness1 = iThickness;
            bool UsePathDraw = iUsePathDraw;
            bool UsePathFill = iUsePathFill;
            bool AntiAlias = iAntiAlias;
            float focusscaleX = 0.8f;
            float focusscaleY = 0.8f;
            // xmax and ymax become half of these, e.g. 400 and 300 for an 801 x 601 selection.
            H = rect.Height - 1;
            W = rect.Width - 1;
            xmax = W / 2;
            ymax = H / 2;

            // Sized to the selection bounds, not the whole image, so its pixel (0,0) corresponds
            // to the selection's top-left corner.
            using (Bitmap bitmap = new Bitmap(rect.Width, rect.Height, PixelFormat.Format32bppArgb))
            {
                Graphics gfx = Graphics.FromImage(bitmap);
                Rectangle rect1 = new Rectangle(0, 0, rect.Width, rect.Height);
                using (SolidBrush backBrush = new SolidBrush(backColor))
                {
                    // Painted before any transform is applied, so the whole bitmap starts as the
                    // background colour and areas with no curve keep it.
                    gfx.FillRectangle(backBrush, rect1);
                }

                if (AntiAlias) gfx.SmoothingMode = SmoothingMode.HighQuality;
                Point[] draw1Points = { point1, point2, point3, point4, point5, point6, point7 };

                try
                {
                    // With the default points the sums are 1230 and 1140, giving (175, 162) after
                    // integer division by 7.
                    centroid = getCentroid(draw1Points);
                    // Atan2 gives the centroid's direction from the origin in radians; for (175,
                    // 162) that is about 0.747, or about 42.8 degrees after conversion.
                    var centroidRadius = Math.Atan2(centroid.Y, centroid.X);
                    centerColorAngle = ((float)centroidRadius * 360) / (float)(2 * Math.PI);

                    // Order of these transforms matters: GDI+ prepends each call, so points are
                    // zoomed first, then rotated, then translated by the selection's width and
                    // height, and finally halved; the halving is what puts the ornament's origin
                    // at the middle of the bitmap.
                    gfx.ScaleTransform(0.5f, 0.5f);
                    // Translating by rect.Width and rect.Height under a 0.5 scale lands the origin
                    // at (Width/2, Height/2) in bitmap space, which is the bitmap centre.
                    gfx.TranslateTransform((float)rect.Width, (float)(rect.Height));
                    // Alternate fill leaves areas where the curve crosses itself an even number of
                    // times unfilled.
                    FillMode fillMode = FillMode.Alternate;
                    using (GraphicsPath gp = new GraphicsPath())
                    {
                        // The path traces the same closed curve through the seven points that the
                        // drawing calls use.
                        gp.AddClosedCurve(draw1Points);
                        using (PathGradientBrush pgBrush = new PathGradientBrush(gp))
                        {
                            // Shades from the first colour at the centre to the background colour
                            // at the path edge, so a filled body fades into the backdrop.
                            pgBrush.CenterColor = scColor;
                            Color[] colors = { backColor };
                            pgBrush.SurroundColors = colors;
                            pgBrush.FocusScales = new PointF(focusscaleX, focusscaleY);
                            // The centre is set in point coordinates at (xmax, ymax), half the
                            // selection size, not at the centroid.
                            pgBrush.CenterPoint = new PointF((float)xmax, (float)ymax);

                            // Positions are fixed at 0 and 1 at the ends, with the two position
                            // sliders in between, so the four factors always pair with four
                            // positions.
                            Blend fBlend = new Blend();
                            fBlend.Factors = factorsBlend;
                            fBlend.Positions = positionsBlend;
                            pgBrush.Blend = fBlend;

                            // Integer math: with xmax = 400, ymax = 300 and size 8 this is 320 x
                            // 240; a zero width or height makes the brush constructor below throw,
                            // and the catch then swallows it.
                            Rectangle rect2 = new Rectangle(0, 0, xmax * iRectSize / 10, ymax * iRectSize / 10);
                            // The gradient runs along centerColorAngle, so its direction follows
                            // the centroid, and it tiles across the drawing in rect2-sized steps.
                            using (LinearGradientBrush hgBrush = new LinearGradientBrush(rect2, scColor, acColor, centerColorAngle))
                            {
                                // Shapes the gradient as a bell curve, with both arguments held in
                                // 0..1 by their sliders.
                                hgBrush.SetSigmaBellShape(focal, scale);
                                Pen hughPen;
                                // The outline pen takes its colour from one of the two gradient
                                // brushes; it never uses a flat colour.
                                if (UsePathDraw)
                                {
                                    hughPen = new Pen(pgBrush, thickness1);
                                }
                                else
                                {
                                    hughPen = new Pen(hgBrush, thickness1);
                                }

                                // Rotating by 89.5 minus the centroid's angle turns the centroid
                                // direction to 89.5 degrees, plus the Angle option, in the y-down
                                // space; the zoom is then applied before this rotation, about the
                                // point-space origin.
                                gfx.RotateTransform(89.5F - centerColorAngle + iAngle);
                                gfx.ScaleTransform(iZoom, iZoom);

                                // j runs from 0 to rotations inclusive, e.g. six passes for 5
                                // rotations; the last pass has turned a full 360 degrees and lands
                                // on the first.
                                for (int j = 0; j <= rotations; j++)
                                {
                                    // Outline for Draw (0) and Both (2); it is drawn before the
                                    // fill, so in Both mode the fill covers the inner part of the
                                    // stroke.
                                    if (drawFillParams != 1)
                                    {
                                        gfx.DrawClosedCurve(hughPen, draw1Points, tension1, fillMode);
                                    }

                                    // Fill for Fill (1) and Both (2).
                                    if (drawFillParams > 0)
                                    {
                                        if (UsePathFill)
                                            gfx.FillClosedCurve(pgBrush, draw1Points, fillMode, tension1);
                                        else
                                            gfx.FillClosedCurve(hgBrush, draw1Points, fillMode, tension1);
                                    }

                                    // Prepended to the transform, so each later pass turns the
                                    // points one more step about the point-space origin, which
                                    // maps to the bitmap centre.
                                    gfx.RotateTransform(degrees);
                                }
                                // Clears the accumulated rotations and scales once all copies are
                                // drawn.
                                gfx.ResetTransform();

                            }
                        }
                    }
                }
                catch
                {
                }
                // Any exception from the drawing steps is swallowed above, so tmp still receives
                // the bitmap as far as it was drawn, at least the background fill.
                tmp = Surface.CopyFromBitmap(bitmap);
            }
            // The base call comes last, so tmp is complete before any render call.
            base.OnSetRenderInfo(newToken, dstArgs, srcArgs);
        }

        /// <summary>
        /// The host passes a slice of the rectangle array; each rectangle is filled from the cached
        /// ornament.
        /// </summary>
        protected override void OnRender(Rectangle[] renderRects, int startIndex, int length)
        {
            if (length == 0) return;
            for (int i = startIndex; i < startIndex + length; ++i)
            {
                Render(DstArgs.Surface, SrcArgs.Surface, renderRects[i]);
            }
        }

        /// <summary>
        /// Pure copy: every destination pixel in rect comes from tmp, so the source image does not
        /// show through inside the selection bounds.
        /// </summary>
        private void Render(Surface dst, Surface src, Rectangle rect)
        {

            // Recomputed here because tmp's origin is the selection's top-left corner, not the
            // image origin.
            Rectangle rect1 = EnvironmentParameters.GetSelection(src.Bounds).GetBoundsInt();

            // render
            for (int y = rect.Top; y < rect.Bottom; y++)
            {
                // Checked once per row, so a cancel leaves the remaining rows of this rectangle
                // unwritten.
                if (IsCancelRequested) return;
                for (int x = rect.Left; x < rect.Right; x++)
                {
                    // Shifts image coordinates into tmp's coordinates, e.g. a selection starting
                    // at (100, 50) reads tmp at (x - 100, y - 50).
                    dst[x, y] = tmp.GetBilinearSample(x - rect1.Left, y - rect1.Top);
                }
            }
        }

        /// <summary>
        /// Selects the property-style layout for the options dialog.
        /// </summary>
        protected override ConfigurationOfUI OnCustomizeUI()
        {
            return new ConfigurationOfUI() { PropertyBasedLook = true };
        }

        protected override ConfigurationOfDialog OnCustomizeDialog()
        {
            return new ConfigurationOfDialog();
        }


        /// <summary>
        /// Integer average of the points; an empty array would divide by zero, and the only caller
        /// always passes seven points.
        /// </summary>
        private Point getCentroid(Point[] par)
        {
            int px = 0;
            int py = 0;

            for (int i = 0; i < par.Length; i++)
            {
                px += par[i].X;
                py += par[i].Y;
            }

            // Integer division truncates toward zero, e.g. 1230 / 7 gives 175, not 175.7.
            px /= par.Length;
            py /= par.Length;
            return new Point(px, py);
        }

        /// <summary>
        /// With invar 1 it picks all seven points afresh in 0..xmax-1 and 0..ymax-1; otherwise it
        /// offsets each current slider point by up to xmax / invar and ymax / invar.
        /// </summary>
        private void varyPoints(int invar)
        {
            instanceSeed = xval1;
            randomSeed = yval1;
            // The seed comes from xval1 and yval1, e.g. 260 ^ (220 << 16) = 14418180; the same
            // first point always gives the same result, but each call moves that point, so
            // repeated presets differ.
            RandomNumber = new Random(unchecked(instanceSeed ^ (randomSeed << 16)));

            // Random.Next's upper bound is exclusive, so values can be 0 but never reach xmax or
            // ymax.
            if (invar == 1)
            {
                xval1 = RandomNumber.Next(0, xmax);
                yval1 = RandomNumber.Next(0, ymax);
                xval2 = RandomNumber.Next(0, xmax);
                yval2 = RandomNumber.Next(0, ymax);
                xval3 = RandomNumber.Next(0, xmax);
                yval3 = RandomNumber.Next(0, ymax);
                xval4 = RandomNumber.Next(0, xmax);
                yval4 = RandomNumber.Next(0, ymax);
                xval5 = RandomNumber.Next(0, xmax);
                yval5 = RandomNumber.Next(0, ymax);
                xval6 = RandomNumber.Next(0, xmax);
                yval6 = RandomNumber.Next(0, ymax);
                xval7 = RandomNumber.Next(0, xmax);
                yval7 = RandomNumber.Next(0, ymax);
            }
            else
            {
                // E.g. xmax 400 gives 50 for Variation and 13 for MinorVariation; Next(-50, 50)
                // then yields offsets from -50 to 49, and a result of 0 makes Next(0, 0) return 0.
                int xrand = xmax / invar;
                int yrand = ymax / invar;

                // Starts from the live slider values rather than the stored fields, so manual
                // edits made since the last preset are kept.
                xval1 = p1.ValueX;
                yval1 = p1.ValueY;
                xval2 = p2.ValueX;
                yval2 = p2.ValueY;
                xval3 = p3.ValueX;
                yval3 = p3.ValueY;
                xval4 = p4.ValueX;
                yval4 = p4.ValueY;
                xval5 = p5.ValueX;
                yval5 = p5.ValueY;
                xval6 = p6.ValueX;
                yval6 = p6.ValueY;
                xval7 = p7.ValueX;
                yval7 = p7.ValueY;

                // The jittered values are not clamped here, so they may fall outside the slider
                // ranges.
                xval1 = xval1 + (RandomNumber.Next(-xrand, xrand));
                yval1 = yval1 + (RandomNumber.Next(-yrand, yrand));
                xval2 = xval2 + (RandomNumber.Next(-xrand, xrand));
                yval2 = yval2 + (RandomNumber.Next(-yrand, yrand));
                xval3 = xval3 + (RandomNumber.Next(-xrand, xrand));
                yval3 = yval3 + (RandomNumber.Next(-yrand, yrand));
                xval4 = xval4 + (RandomNumber.Next(-xrand, xrand));
                yval4 = yval4 + (RandomNumber.Next(-yrand, yrand));
                xval5 = xval5 + (RandomNumber.Next(-xrand, xrand));
                yval5 = yval5 + (RandomNumber.Next(-yrand, yrand));
                xval6 = xval6 + (RandomNumber.Next(-xrand, xrand));
                yval6 = yval6 + (RandomNumber.Next(-yrand, yrand));
                xval7 = xval7 + (RandomNumber.Next(-xrand, xrand));
                yval7 = yval7 + (RandomNumber.Next(-yrand, yrand));
            }

            // Pushes the new points to the sliders; the dropdown is then set back to None so the
            // same preset can be picked again, and the nested change event does nothing.
            p1.SetValues(xval1, yval1);
            p2.SetValues(xval2, yval2);
            p3.SetValues(xval3, yval3);
            p4.SetValues(xval4, yval4);
            p5.SetValues(xval5, yval5);
            p6.SetValues(xval6, yval6);
            p7.SetValues(xval7, yval7);

            // reset box 
            box.Value = BoxEnum.None;
            
       }
    }
}
