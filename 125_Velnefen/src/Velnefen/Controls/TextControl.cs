/*
 * Toolbar user control that edits the text settings of the tool reached through an attached
 * TextForm. Each button, combo and warp-menu handler writes one setting into textTool and then
 * calls RefreshFilter so the form redraws. UpdateControl goes the other way and copies the tool's
 * state back into the controls. While it does, the updating flag stops the font and size
 * SelectedIndexChanged handlers from writing those values back. The font combo is owner-drawn so
 * each entry previews its own font. Its list switches between installed families and the tool's
 * private collection in dingbats mode, and font name and size are stored through Settings under
 * "TextFont" and "TextSize".
 */
namespace Velnefen.Controls
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Drawing;
    using System.Drawing.Text;
    using System.Windows.Forms;

    public class TextControl : UserControl
    {
        /// <summary>
        /// Null until the TextForm setter runs. Every handler goes through the derived textTool, so
        /// with no form attached the handlers do nothing.
        /// </summary>
        private TextForm textForm;
        /// <summary>
        /// Starts at -1 so that the first Language assignment of any other value fills in the
        /// texts.
        /// </summary>
        private int language = -1;
        /// <summary>
        /// Records which list cmbFont holds: true for the tool's private collection, false for
        /// installed families. UpdateControl compares it with the tool's Dingbats flag and rebuilds
        /// the list only when the two differ.
        /// </summary>
        private bool dingbats;
        /// <summary>
        /// Set while code fills the controls from the tool, so the font and size change handlers
        /// ignore the selection changes that this causes.
        /// </summary>
        private bool updating;
        /// <summary>
        /// Brushes kept for cmbFont_DrawItem: highlight colours for the selected item, window
        /// colours for the rest.
        /// </summary>
        private Brush highlightBrush = new SolidBrush(SystemColors.Highlight);
        private Brush highlightTextBrush = new SolidBrush(SystemColors.HighlightText);
        private Brush windowBrush = new SolidBrush(SystemColors.Window);
        private Brush windowTextBrush = new SolidBrush(SystemColors.WindowText);
        /// <summary>
        /// Cached list of installed families. PopulateFonts reads FontFamily.Families only when
        /// this is null, so a list assigned earlier is used as is.
        /// </summary>
        public FontFamily[] fontFamilies;
        private FontFamily arialFontFamily;
        /// <summary>
        /// Arial at 10 pt is used for the closed edit box, and Arial at 16 pt for the plain-text
        /// label in front of a symbol-font sample.
        /// </summary>
        private Font arialFont10;
        private Font arialFont16;
        private ToolStrip toolStrip1;
        public ToolStripComboBox cmbTextSize;
        public ToolStripButton btnBold;
        public ToolStripButton btnItalic;
        public ToolStripButton btnUnderline;
        public ToolStripButton btnStrikeOut;
        private ToolStripButton btnVertical;
        private ToolStripSeparator separatorAlign;
        private ToolStripButton btnLeft;
        private ToolStripButton btnCenter;
        private ToolStripButton btnRight;
        private ToolStripSeparator separatorStyle;
        private ToolStripButton btnBackground;
        private ToolStripButton btnOutline;
        private ToolStripButton btnD3Effect;
        private ToolStripButton btnShadow;
        private ToolStripSeparator separatorWarp;
        private ToolStripButton btnRandom;
        private ToolStripDropDownButton btnWarp;
        private ToolStripMenuItem menuArch;
        private ToolStripMenuItem menuBulge;
        private ToolStripSeparator toolStripSeparator1;
        private ToolStripSeparator toolStripMenuItem2;
        private ToolStripMenuItem menuTrapeziumUpper;
        private ToolStripSeparator toolStripMenuItem3;
        private ToolStripMenuItem menuFlag;
        private ToolStripMenuItem menuRhombusRight;
        private ToolStripMenuItem menuTrapeziumLower;
        private ToolStripMenuItem menuTrapeziumLeft;
        private ToolStripMenuItem menuTrapeziumRight;
        private ToolStripSeparator toolStripMenuItem4;
        private ToolStripSeparator menuSeperator;
        private ToolStripMenuItem menuWave;
        public ToolStripComboBox cmbFont;
        private ToolStripComboBox cmbWarpStrength;
        private ToolStripMenuItem menuNone;
        private ToolStripMenuItem menuRhombusLeft;
        private ToolStripMenuItem menuRise;
        private ToolStripMenuItem menuSink;
        private ToolStripButton btnFormat;

        public TextControl()
        {
            this.InitializeComponent();
            new SortTabIndex().Sort(this);
            // Owner-draw-variable mode makes the combo raise MeasureItem, which sets each row to
            // 28 pixels, and DrawItem, which paints each row.
            this.cmbFont.ComboBox.DrawMode = DrawMode.OwnerDrawVariable;
            this.cmbFont.ComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
            this.cmbFont.ComboBox.DropDownWidth = 320;
            this.cmbFont.ComboBox.ItemHeight = 0x10;
            this.cmbFont.ComboBox.MaxDropDownItems = 0x16;
            this.cmbFont.ComboBox.Size = new Size(200, 0x19);
            this.cmbFont.ComboBox.DrawItem += new DrawItemEventHandler(this.cmbFont_DrawItem);
            this.cmbFont.ComboBox.MeasureItem += new MeasureItemEventHandler(this.cmbFont_MeasureItem);
            // These Arial fonts live as long as the control. DrawItem disposes only the per-item
            // fonts it creates.
            this.arialFontFamily = new FontFamily(SystemLayer.Fonts.Arial);
            this.arialFont10 = new Font(this.arialFontFamily, 10f, FontStyle.Regular);
            this.arialFont16 = new Font(this.arialFontFamily, 16f, FontStyle.Regular);
            // Warp strength entries run from 0% to 100%, so the selected index equals the
            // percentage.
            for (int i = 0; i <= 100; i++)
            {
                this.cmbWarpStrength.Items.Add(i + "%");
            }
            // 0x4b selects index 75, which is 75%.
            this.cmbWarpStrength.SelectedIndex = 0x4b;
            // Text sizes run from 1 to 9999, so index = size - 1. For example, a size of 12 sits
            // at index 11.
            for (int j = 1; j <= 0x270f; j++)
            {
                this.cmbTextSize.Items.Add(j.ToString());
            }
            try
            {
                // No form is attached yet, so the SelectedIndexChanged handlers set off here
                // return at once. A stored size of 100 selects index 99. A stored size outside
                // 1–9999 gives an index the combo rejects, and the catch falls back to index 0,
                // which is size 1.
                this.cmbTextSize.SelectedIndex = Settings.GetInt32("TextSize", 100) - 1;
            }
            catch
            {
                this.cmbTextSize.SelectedIndex = 0;
            }
            // The combo is about to hold installed families, so this matches the dingbats flag to
            // that list.
            this.dingbats = false;
            this.PopulateFonts();
            try
            {
                // GetFontIndex returns 0 for an unknown name. The catch is reached only if the
                // settings lookup or the selection throws, for example when the list is empty.
                this.cmbFont.SelectedIndex = this.GetFontIndex(Settings.GetString("TextFont", Settings.TEXT_FONT));
            }
            catch
            {
                Util.SetDefaultFont(this.cmbFont.ComboBox);
            }
        }

        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the toolbar. The AddRange order sets the left-to-right order of the items.
        /// Separators split the warp drop-down into groups, and every item's Click or
        /// SelectedIndexChanged is wired to a handler below.
        /// </summary>
        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(TextControl));
            this.toolStrip1 = new ToolStrip();
            this.cmbFont = new ToolStripComboBox();
            this.cmbTextSize = new ToolStripComboBox();
            this.btnBold = new ToolStripButton();
            this.btnItalic = new ToolStripButton();
            this.btnUnderline = new ToolStripButton();
            this.btnStrikeOut = new ToolStripButton();
            this.btnVertical = new ToolStripButton();
            this.separatorAlign = new ToolStripSeparator();
            this.btnLeft = new ToolStripButton();
            this.btnCenter = new ToolStripButton();
            this.btnRight = new ToolStripButton();
            this.separatorStyle = new ToolStripSeparator();
            this.btnBackground = new ToolStripButton();
            this.btnOutline = new ToolStripButton();
            this.btnD3Effect = new ToolStripButton();
            this.btnShadow = new ToolStripButton();
            this.separatorWarp = new ToolStripSeparator();
            this.btnWarp = new ToolStripDropDownButton();
            this.menuNone = new ToolStripMenuItem();
            this.menuSeperator = new ToolStripSeparator();
            this.menuArch = new ToolStripMenuItem();
            this.menuBulge = new ToolStripMenuItem();
            this.toolStripMenuItem3 = new ToolStripSeparator();
            this.menuFlag = new ToolStripMenuItem();
            this.menuWave = new ToolStripMenuItem();
            this.menuRise = new ToolStripMenuItem();
            this.menuSink = new ToolStripMenuItem();
            this.toolStripMenuItem4 = new ToolStripSeparator();
            this.menuRhombusLeft = new ToolStripMenuItem();
            this.menuRhombusRight = new ToolStripMenuItem();
            this.toolStripMenuItem2 = new ToolStripSeparator();
            this.menuTrapeziumUpper = new ToolStripMenuItem();
            this.menuTrapeziumLower = new ToolStripMenuItem();
            this.menuTrapeziumLeft = new ToolStripMenuItem();
            this.menuTrapeziumRight = new ToolStripMenuItem();
            this.cmbWarpStrength = new ToolStripComboBox();
            this.toolStripSeparator1 = new ToolStripSeparator();
            this.btnRandom = new ToolStripButton();
            this.btnFormat = new ToolStripButton();
            this.toolStrip1.SuspendLayout();
            base.SuspendLayout();
            this.toolStrip1.GripStyle = ToolStripGripStyle.Hidden;
            this.toolStrip1.Items.AddRange(new ToolStripItem[] { this.cmbFont, this.cmbTextSize, this.btnBold, this.btnItalic, this.btnUnderline, this.btnStrikeOut, this.btnVertical, this.separatorAlign, this.btnLeft, this.btnCenter, this.btnRight, this.separatorStyle, this.btnBackground, this.btnOutline, this.btnD3Effect, this.btnShadow, this.separatorWarp, this.btnWarp, this.cmbWarpStrength, this.toolStripSeparator1, this.btnRandom, this.btnFormat });
            this.toolStrip1.Location = new Point(0, 0);
            this.toolStrip1.Name = "toolStrip1";
            this.toolStrip1.Size = new Size(0x382, 0x19);
            this.toolStrip1.TabIndex = 0x87;
            this.toolStrip1.Text = "toolStrip1";
            this.cmbFont.DropDownStyle = ComboBoxStyle.DropDownList;
            this.cmbFont.MaxDropDownItems = 12;
            this.cmbFont.Name = "cmbFont";
            this.cmbFont.Size = new Size(180, 0x19);
            this.cmbFont.SelectedIndexChanged += new EventHandler(this.cmbFont_SelectedIndexChanged);
            this.cmbTextSize.DropDownStyle = ComboBoxStyle.DropDownList;
            this.cmbTextSize.MaxDropDownItems = 20;
            this.cmbTextSize.Name = "cmbTextSize";
            this.cmbTextSize.Size = new Size(0x4b, 0x19);
            this.cmbTextSize.SelectedIndexChanged += new EventHandler(this.cmbTextSize_SelectedIndexChanged);
            this.btnBold.CheckOnClick = true;
            this.btnBold.DisplayStyle = ToolStripItemDisplayStyle.Image;
            this.btnBold.Image = (Image)resources.GetObject("btnBold.Image");
            this.btnBold.ImageTransparentColor = Color.Magenta;
            this.btnBold.Name = "btnBold";
            this.btnBold.Size = new Size(0x17, 0x16);
            this.btnBold.ToolTipText = "Bold";
            this.btnBold.Click += new EventHandler(this.btnBold_Click);
            this.btnItalic.CheckOnClick = true;
            this.btnItalic.DisplayStyle = ToolStripItemDisplayStyle.Image;
            this.btnItalic.Image = (Image)resources.GetObject("btnItalic.Image");
            this.btnItalic.ImageTransparentColor = Color.Magenta;
            this.btnItalic.Name = "btnItalic";
            this.btnItalic.Size = new Size(0x17, 0x16);
            this.btnItalic.ToolTipText = "Italic";
            this.btnItalic.Click += new EventHandler(this.btnItalic_Click);
            this.btnUnderline.CheckOnClick = true;
            this.btnUnderline.DisplayStyle = ToolStripItemDisplayStyle.Image;
            this.btnUnderline.Image = (Image)resources.GetObject("btnUnderline.Image");
            this.btnUnderline.ImageTransparentColor = Color.Magenta;
            this.btnUnderline.Name = "btnUnderline";
            this.btnUnderline.Size = new Size(0x17, 0x16);
            this.btnUnderline.ToolTipText = "Underline";
            this.btnUnderline.Click += new EventHandler(this.btnUnderline_Click);
            this.btnStrikeOut.CheckOnClick = true;
            this.btnStrikeOut.DisplayStyle = ToolStripItemDisplayStyle.Image;
            this.btnStrikeOut.Image = (Image)resources.GetObject("btnStrikeOut.Image");
            this.btnStrikeOut.ImageTransparentColor = Color.Magenta;
            this.btnStrikeOut.Name = "btnStrikeOut";
            this.btnStrikeOut.Size = new Size(0x17, 0x16);
            this.btnStrikeOut.ToolTipText = "Strike Out";
            this.btnStrikeOut.Click += new EventHandler(this.btnStrikeOut_Click);
            this.btnVertical.CheckOnClick = true;
            this.btnVertical.DisplayStyle = ToolStripItemDisplayStyle.Image;
            this.btnVertical.Image = (Image)resources.GetObject("btnVertical.Image");
            this.btnVertical.ImageTransparentColor = Color.Magenta;
            this.btnVertical.Name = "btnVertical";
            this.btnVertical.Size = new Size(0x17, 0x16);
            this.btnVertical.ToolTipText = "Vertical";
            this.btnVertical.Click += new EventHandler(this.btnVertical_Click);
            this.separatorAlign.Name = "separatorAlign";
            this.separatorAlign.Size = new Size(6, 0x19);
            this.btnLeft.CheckOnClick = true;
            this.btnLeft.DisplayStyle = ToolStripItemDisplayStyle.Image;
            this.btnLeft.Image = (Image)resources.GetObject("btnLeft.Image");
            this.btnLeft.ImageTransparentColor = Color.Magenta;
            this.btnLeft.Name = "btnLeft";
            this.btnLeft.Size = new Size(0x17, 0x16);
            this.btnLeft.ToolTipText = "Align Left";
            this.btnLeft.Click += new EventHandler(this.btnLeft_Click);
            this.btnCenter.CheckOnClick = true;
            this.btnCenter.DisplayStyle = ToolStripItemDisplayStyle.Image;
            this.btnCenter.Image = (Image)resources.GetObject("btnCenter.Image");
            this.btnCenter.ImageTransparentColor = Color.Magenta;
            this.btnCenter.Name = "btnCenter";
            this.btnCenter.Size = new Size(0x17, 0x16);
            this.btnCenter.ToolTipText = "Center";
            this.btnCenter.Click += new EventHandler(this.btnCenter_Click);
            this.btnRight.CheckOnClick = true;
            this.btnRight.DisplayStyle = ToolStripItemDisplayStyle.Image;
            this.btnRight.Image = (Image)resources.GetObject("btnRight.Image");
            this.btnRight.ImageTransparentColor = Color.Magenta;
            this.btnRight.Name = "btnRight";
            this.btnRight.Size = new Size(0x17, 0x16);
            this.btnRight.ToolTipText = "Align Right";
            this.btnRight.Click += new EventHandler(this.btnRight_Click);
            this.separatorStyle.Name = "separatorStyle";
            this.separatorStyle.Size = new Size(6, 0x19);
            this.btnBackground.CheckOnClick = true;
            this.btnBackground.DisplayStyle = ToolStripItemDisplayStyle.Image;
            this.btnBackground.Image = (Image)resources.GetObject("btnBackground.Image");
            this.btnBackground.ImageTransparentColor = Color.Magenta;
            this.btnBackground.Name = "btnBackground";
            this.btnBackground.Size = new Size(0x17, 0x16);
            this.btnBackground.ToolTipText = "Background";
            this.btnBackground.Click += new EventHandler(this.btnBackground_Click);
            this.btnOutline.CheckOnClick = true;
            this.btnOutline.DisplayStyle = ToolStripItemDisplayStyle.Image;
            this.btnOutline.Image = (Image)resources.GetObject("btnOutline.Image");
            this.btnOutline.ImageTransparentColor = Color.Magenta;
            this.btnOutline.Name = "btnOutline";
            this.btnOutline.Size = new Size(0x17, 0x16);
            this.btnOutline.ToolTipText = "Outline";
            this.btnOutline.Click += new EventHandler(this.btnOutline_Click);
            this.btnD3Effect.CheckOnClick = true;
            this.btnD3Effect.DisplayStyle = ToolStripItemDisplayStyle.Image;
            this.btnD3Effect.Image = (Image)resources.GetObject("btnD3Effect.Image");
            this.btnD3Effect.ImageTransparentColor = Color.Magenta;
            this.btnD3Effect.Name = "btnD3Effect";
            this.btnD3Effect.Size = new Size(0x17, 0x16);
            this.btnD3Effect.ToolTipText = "3D Effect";
            this.btnD3Effect.Click += new EventHandler(this.btnD3Effect_Click);
            this.btnShadow.CheckOnClick = true;
            this.btnShadow.DisplayStyle = ToolStripItemDisplayStyle.Image;
            this.btnShadow.Image = (Image)resources.GetObject("btnShadow.Image");
            this.btnShadow.ImageTransparentColor = Color.Magenta;
            this.btnShadow.Name = "btnShadow";
            this.btnShadow.Size = new Size(0x17, 0x16);
            this.btnShadow.ToolTipText = "Shadow";
            this.btnShadow.Click += new EventHandler(this.btnShadow_Click);
            this.separatorWarp.Name = "separatorWarp";
            this.separatorWarp.Size = new Size(6, 0x19);
            this.btnWarp.DropDownItems.AddRange(new ToolStripItem[] { this.menuNone, this.menuSeperator, this.menuArch, this.menuBulge, this.toolStripMenuItem3, this.menuFlag, this.menuWave, this.menuRise, this.menuSink, this.toolStripMenuItem4, this.menuRhombusLeft, this.menuRhombusRight, this.toolStripMenuItem2, this.menuTrapeziumUpper, this.menuTrapeziumLower, this.menuTrapeziumLeft, this.menuTrapeziumRight });
            this.btnWarp.Image = (Image)resources.GetObject("btnWarp.Image");
            this.btnWarp.ImageTransparentColor = Color.Magenta;
            this.btnWarp.Name = "btnWarp";
            this.btnWarp.Size = new Size(0x40, 0x16);
            this.btnWarp.Text = "Warp";
            this.btnWarp.ToolTipText = "Create warped text";
            this.menuNone.Name = "menuNone";
            this.menuNone.Size = new Size(0xa5, 0x16);
            this.menuNone.Text = "None";
            this.menuNone.Click += new EventHandler(this.menuNone_Click);
            this.menuSeperator.Name = "menuSeperator";
            this.menuSeperator.Size = new Size(0xa2, 6);
            this.menuArch.Image = (Image)resources.GetObject("menuArch.Image");
            this.menuArch.Name = "menuArch";
            this.menuArch.Size = new Size(0xa5, 0x16);
            this.menuArch.Text = "Arch";
            this.menuArch.Click += new EventHandler(this.menuArch_Click);
            this.menuBulge.Image = (Image)resources.GetObject("menuBulge.Image");
            this.menuBulge.Name = "menuBulge";
            this.menuBulge.Size = new Size(0xa5, 0x16);
            this.menuBulge.Text = "Bulge";
            this.menuBulge.Click += new EventHandler(this.menuBulge_Click);
            this.toolStripMenuItem3.Name = "toolStripMenuItem3";
            this.toolStripMenuItem3.Size = new Size(0xa2, 6);
            this.menuFlag.Image = (Image)resources.GetObject("menuFlag.Image");
            this.menuFlag.Name = "menuFlag";
            this.menuFlag.Size = new Size(0xa5, 0x16);
            this.menuFlag.Text = "Flag";
            this.menuFlag.Click += new EventHandler(this.menuFlag_Click);
            this.menuWave.Image = (Image)resources.GetObject("menuWave.Image");
            this.menuWave.Name = "menuWave";
            this.menuWave.Size = new Size(0xa5, 0x16);
            this.menuWave.Text = "Wave";
            this.menuWave.Click += new EventHandler(this.menuWave_Click);
            this.menuRise.Image = (Image)resources.GetObject("menuRise.Image");
            this.menuRise.Name = "menuRise";
            this.menuRise.Size = new Size(0xa5, 0x16);
            this.menuRise.Text = "Rise";
            this.menuRise.Click += new EventHandler(this.menuRise_Click);
            this.menuSink.Image = (Image)resources.GetObject("menuSink.Image");
            this.menuSink.Name = "menuSink";
            this.menuSink.Size = new Size(0xa5, 0x16);
            this.menuSink.Text = "Sink";
            this.menuSink.Click += new EventHandler(this.menuSink_Click);
            this.toolStripMenuItem4.Name = "toolStripMenuItem4";
            this.toolStripMenuItem4.Size = new Size(0xa2, 6);
            this.menuRhombusLeft.Image = (Image)resources.GetObject("menuRhombusLeft.Image");
            this.menuRhombusLeft.Name = "menuRhombusLeft";
            this.menuRhombusLeft.Size = new Size(0xa5, 0x16);
            this.menuRhombusLeft.Text = "Rhombus Left";
            this.menuRhombusLeft.Click += new EventHandler(this.menuRhombusLeft_Click);
            this.menuRhombusRight.Image = (Image)resources.GetObject("menuRhombusRight.Image");
            this.menuRhombusRight.Name = "menuRhombusRight";
            this.menuRhombusRight.Size = new Size(0xa5, 0x16);
            this.menuRhombusRight.Text = "Rhombus Right";
            this.menuRhombusRight.Click += new EventHandler(this.menuRhombusRight_Click);
            this.toolStripMenuItem2.Name = "toolStripMenuItem2";
            this.toolStripMenuItem2.Size = new Size(0xa2, 6);
            this.menuTrapeziumUpper.Image = (Image)resources.GetObject("menuTrapeziumUpper.Image");
            this.menuTrapeziumUpper.Name = "menuTrapeziumUpper";
            this.menuTrapeziumUpper.Size = new Size(0xa5, 0x16);
            this.menuTrapeziumUpper.Text = "Trapezium Upper";
            this.menuTrapeziumUpper.Click += new EventHandler(this.menuTrapeziumUpper_Click);
            this.menuTrapeziumLower.Image = (Image)resources.GetObject("menuTrapeziumLower.Image");
            this.menuTrapeziumLower.Name = "menuTrapeziumLower";
            this.menuTrapeziumLower.Size = new Size(0xa5, 0x16);
            this.menuTrapeziumLower.Text = "Trapezium Lower";
            this.menuTrapeziumLower.Click += new EventHandler(this.menuTrapeziumLower_Click);
            this.menuTrapeziumLeft.Image = (Image)resources.GetObject("menuTrapeziumLeft.Image");
            this.menuTrapeziumLeft.Name = "menuTrapeziumLeft";
            this.menuTrapeziumLeft.Size = new Size(0xa5, 0x16);
            this.menuTrapeziumLeft.Text = "Trapezium Left";
            this.menuTrapeziumLeft.Click += new EventHandler(this.menuTrapeziumLeft_Click);
            this.menuTrapeziumRight.Image = (Image)resources.GetObject("menuTrapeziumRight.Image");
            this.menuTrapeziumRight.Name = "menuTrapeziumRight";
            this.menuTrapeziumRight.Size = new Size(0xa5, 0x16);
            this.menuTrapeziumRight.Text = "Trapezium Right";
            this.menuTrapeziumRight.Click += new EventHandler(this.menuTrapeziumRight_Click);
            this.cmbWarpStrength.DropDownStyle = ComboBoxStyle.DropDownList;
            this.cmbWarpStrength.Name = "cmbWarpStrength";
            this.cmbWarpStrength.Size = new Size(0x4b, 0x19);
            this.cmbWarpStrength.SelectedIndexChanged += new EventHandler(this.cmbWarpStrength_SelectedIndexChanged);
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            this.toolStripSeparator1.Size = new Size(6, 0x19);
            this.btnRandom.DisplayStyle = ToolStripItemDisplayStyle.Image;
            this.btnRandom.Image = (Image)resources.GetObject("btnRandom.Image");
            this.btnRandom.ImageTransparentColor = Color.Magenta;
            this.btnRandom.Name = "btnRandom";
            this.btnRandom.Size = new Size(0x17, 0x16);
            this.btnRandom.ToolTipText = "Random Format";
            this.btnRandom.Click += new EventHandler(this.btnRandom_Click);
            this.btnFormat.Name = "btnFormat";
            this.btnFormat.Size = new Size(0x17, 0x16);
            base.Controls.Add(this.toolStrip1);
            base.Name = "TextControl";
            base.Size = new Size(0x382, 30);
            this.toolStrip1.ResumeLayout(false);
            this.toolStrip1.PerformLayout();
            base.ResumeLayout(false);
            base.PerformLayout();
        }

        /// <summary>
        /// Picks a random font for the tool. When the tool is not in dingbats mode and the first
        /// pick is a symbol font, it draws one more index and uses that second pick without
        /// checking it. The updating flag keeps cmbFont_SelectedIndexChanged out, so the family is
        /// written here directly, and no refresh or settings save happens.
        /// </summary>
        public void RandomValues()
        {
            if ((this.textTool != null) && (this.cmbFont.Items.Count != 0))
            {
                this.updating = true;
                try
                {
                    System.Random random = new System.Random();
                    int index = random.Next(this.cmbFont.Items.Count);
                    // The combo items are family-name strings, added by PopulateFonts or
                    // PopulatePrivateFonts.
                    string familyName = (string)this.cmbFont.Items[index];
                    if (!this.textTool.Dingbats)
                    {
                        // This 11 pt font is built only to ask IsSymbolFont, and it is disposed
                        // right after.
                        Font font = new Font(familyName, 11f);
                        if (SystemLayer.Fonts.IsSymbolFont(font))
                        {
                            index = random.Next(this.cmbFont.Items.Count);
                            familyName = (string)this.cmbFont.Items[index];
                        }
                        font.Dispose();
                    }
                    this.cmbFont.SelectedIndex = index;
                    this.textTool.FamilyName = familyName;
                }
                catch (Exception ex)
                {
                    MyMessageBox.ErrorBoxDev(this, ex);
                }
                // The catch handles every exception, so the flag is cleared on both paths.
                this.updating = false;
            }
        }

        /// <summary>
        /// Forwards to the form's RefreshFilter. With no form attached it does nothing.
        /// </summary>
        public void RefreshFilter(bool updateList)
        {
            if (this.textForm != null)
            {
                this.textForm.RefreshFilter();
            }
        }

        /// <summary>
        /// The warp menu toggles. Choosing the warp that is already active resets it to None: with
        /// Arch active, clicking Arch gives None, while clicking Bulge gives Bulge. The menu checks
        /// and the strength combo's visibility are then synced, and the form refreshes. Without a
        /// tool it only hides the strength combo.
        /// </summary>
        private void SetWarpType(WarpType warpType)
        {
            if (this.textTool == null)
            {
                this.cmbWarpStrength.Visible = false;
            }
            else
            {
                try
                {
                    if (this.textTool.WarpType == warpType)
                    {
                        this.textTool.WarpType = WarpType.None;
                    }
                    else
                    {
                        this.textTool.WarpType = warpType;
                    }
                    this.UpdateWarpMenu();
                    this.RefreshFilter(true);
                }
                catch (Exception exception)
                {
                    MyMessageBox.ErrorBoxDev(this, exception);
                }
            }
        }

        /// <summary>
        /// Syncs the warp drop-down with the tool. The strength combo is shown only while a warp
        /// other than None is set, and each listed menu item is checked when it matches the tool's
        /// WarpType.
        /// </summary>
        private void UpdateWarpMenu()
        {
            if (this.textTool == null)
            {
                this.cmbWarpStrength.Visible = false;
            }
            else
            {
                this.cmbWarpStrength.Visible = this.textTool.WarpType != WarpType.None;
                try
                {
                    this.menuArch.Checked = this.textTool.WarpType == WarpType.Arch;
                    this.menuBulge.Checked = this.textTool.WarpType == WarpType.Bulge;
                    this.menuFlag.Checked = this.textTool.WarpType == WarpType.Flag;
                    this.menuWave.Checked = this.textTool.WarpType == WarpType.Wave;
                    this.menuRhombusLeft.Checked = this.textTool.WarpType == WarpType.RhombusLeft;
                    this.menuRhombusRight.Checked = this.textTool.WarpType == WarpType.RhombusRight;
                    this.menuTrapeziumUpper.Checked = this.textTool.WarpType == WarpType.TrapeziumUpper;
                    this.menuTrapeziumLower.Checked = this.textTool.WarpType == WarpType.TrapeziumLower;
                    this.menuTrapeziumLeft.Checked = this.textTool.WarpType == WarpType.TrapeziumLeft;
                    this.menuTrapeziumRight.Checked = this.textTool.WarpType == WarpType.TrapeziumRight;
                    this.menuNone.Checked = this.textTool.WarpType == WarpType.None;
                }
                catch (Exception exception)
                {
                    MyMessageBox.ErrorBoxDev(this, exception);
                }
            }
        }

        /// <summary>
        /// Write-only. It shows or hides the warp, alignment, style and format items together,
        /// while the font, size, bold, italic, underline, strike-out, vertical and random items
        /// stay as they are. The TextForm setter also changes btnFormat and separatorWarp, so
        /// whichever of the two runs last decides those.
        /// </summary>
        public bool ButtonsVisible
        {
            set
            {
                this.separatorWarp.Visible = this.btnWarp.Visible = value;
                this.separatorAlign.Visible = this.separatorStyle.Visible = this.btnLeft.Visible = this.btnRight.Visible = this.btnCenter.Visible = this.btnBackground.Visible = this.btnOutline.Visible = this.btnD3Effect.Visible = this.btnShadow.Visible = this.btnFormat.Visible = value;
            }
        }

        /// <summary>
        /// Linear search using string equality. A name that is not found gives 0, the first font,
        /// so callers never get -1. On an empty list it still returns 0, which the combo's
        /// SelectedIndex setter rejects.
        /// </summary>
        private int GetFontIndex(string familyName)
        {
            for (int i = 0; i < this.cmbFont.Items.Count; i++)
            {
                if (((string)this.cmbFont.Items[i]) == familyName)
                {
                    return i;
                }
            }
            return 0;
        }

        /// <summary>
        /// Without a tool, the font and size are restored from the stored settings. With a tool,
        /// the font list is swapped if the dingbats mode changed, and every control is set from the
        /// tool's state. The chosen font and size are then written back to the tool and to the
        /// settings.
        /// </summary>
        public void UpdateControl()
        {
            if (this.textTool == null)
            {
                try
                {
                    this.cmbFont.SelectedIndex = this.GetFontIndex(Settings.GetString("TextFont", Settings.TEXT_FONT));
                    this.cmbTextSize.SelectedIndex = Settings.GetInt32("TextSize", 100) - 1;
                }
                catch (Exception exception)
                {
                    MyMessageBox.ErrorBoxDev(this, exception);
                }
            }
            else
            {
                this.updating = true;
                try
                {
                    // Dingbats mode also needs a private font collection. Without one, the
                    // installed list is used.
                    if (this.textTool.Dingbats && (this.textTool.privateFontCollection != null))
                    {
                        if (!this.dingbats)
                        {
                            this.PopulatePrivateFonts();
                            this.dingbats = true;
                        }
                    }
                    else if (this.dingbats)
                    {
                        this.PopulateFonts();
                        this.dingbats = false;
                    }
                    int textSize = this.textTool.TextSize;
                    if (this.cmbFont.Items.Count > 0)
                    {
                        string familyName = this.textTool.FamilyName;
                        // An empty family name means the tool has no font yet, so the stored font
                        // and size are used instead.
                        if (familyName == "")
                        {
                            try
                            {
                                familyName = Settings.GetString("TextFont", Settings.TEXT_FONT);
                                textSize = Settings.GetInt32("TextSize", 100);
                            }
                            catch (Exception exception)
                            {
                                MyMessageBox.ErrorBoxDev(this, exception);
                            }
                        }
                        this.cmbFont.SelectedIndex = this.GetFontIndex(familyName);
                        // Writes the resolved name back, so the tool always holds a name from the
                        // list. For example, an unknown "Foo" resolves to index 0, and the tool
                        // receives the first listed family.
                        this.textTool.FamilyName = this.cmbFont.Items[this.cmbFont.SelectedIndex].ToString();
                    }
                    // A size outside 1–9999 makes this line throw. The outer catch then reports
                    // it, and the controls after this line keep their old state.
                    this.cmbTextSize.SelectedIndex = textSize - 1;
                    this.textTool.TextSize = textSize;
                    this.btnLeft.Checked = this.textTool.Alignment == StringAlignment.Near;
                    this.btnCenter.Checked = this.textTool.Alignment == StringAlignment.Center;
                    this.btnRight.Checked = this.textTool.Alignment == StringAlignment.Far;
                    this.btnBold.Checked = this.textTool.Bold;
                    this.btnItalic.Checked = this.textTool.Italic;
                    this.btnStrikeOut.Checked = this.textTool.Strikeout;
                    this.btnUnderline.Checked = this.textTool.Underline;
                    this.btnVertical.Checked = this.textTool.Vertical;
                    this.btnBackground.Checked = this.textTool.Background;
                    this.btnOutline.Checked = this.textTool.Outline;
                    this.btnD3Effect.Checked = this.textTool.D3Effect;
                    this.btnShadow.Checked = this.textTool.DropShadow;
                    this.UpdateWarpMenu();
                    // cmbWarpStrength_SelectedIndexChanged does not check updating. When this
                    // index changes, it writes the same strength back to the tool, and if a warp
                    // is active it also calls RefreshFilter.
                    this.cmbWarpStrength.SelectedIndex = this.textTool.WarpStrength;
                    Settings.SetString("TextFont", this.textTool.FamilyName);
                    Settings.SetInt32("TextSize", this.textTool.TextSize);
                }
                catch (Exception exception2)
                {
                    MyMessageBox.ErrorBoxDev(this, exception2);
                }
                this.updating = false;
            }
        }

        /// <summary>
        /// Resolves a name through the tool when one is attached, so names from the private
        /// collection can be found. Otherwise it goes through SystemLayer.Fonts.
        /// </summary>
        private FontFamily GetFontFamily(string name)
        {
            if (this.textTool == null)
            {
                return SystemLayer.Fonts.GetFontFamily(name);
            }
            return this.textTool.GetFontFamily(name);
        }

        /// <summary>
        /// Paints one font row. The closed edit box shows the plain name in Arial 10. In dingbats
        /// mode, a row shows fixed sample letters in that font. A symbol font gets an Arial label
        /// followed by the name in its own glyphs, and any other font shows its name in itself.
        /// </summary>
        private void cmbFont_DrawItem(object sender, DrawItemEventArgs e)
        {
            // An index of -1 means there is no item to paint.
            if (e.Index != -1)
            {
                try
                {
                    Graphics g = e.Graphics;
                    bool forEdit = (e.State & DrawItemState.ComboBoxEdit) != DrawItemState.None;
                    string familyName = (string)this.cmbFont.Items[e.Index];
                    SizeF pc = e.Graphics.MeasureString(familyName, forEdit ? this.arialFont10 : this.arialFont16);
                    int width = (int)pc.Width;
                    Rectangle bounds = e.Bounds;
                    Rectangle rect = bounds;
                    // bounds is moved right to rect.Right, just past the measured name. For
                    // example, with an item Left of 0 and a 120-pixel Arial name, the symbol-font
                    // sample starts at x = 120.
                    rect.Width = rect.Left + width;
                    bounds.X = rect.Right;
                    FontFamily fontFamily = this.GetFontFamily(familyName);
                    Font font = new Font(fontFamily, 16f, FontStyle.Regular);
                    // 28 is the row height set in cmbFont_MeasureItem. A 16 pt rendering taller
                    // than that is replaced by a 14 pt one.
                    if (SystemLayer.Fonts.MeasureString(g, font, familyName).Height > 28f)
                    {
                        font.Dispose();
                        font = new Font(fontFamily, 14f, FontStyle.Regular);
                    }
                    bool symbolFont = SystemLayer.Fonts.IsSymbolFont(font);
                    Brush brush;
                    Brush windowTextBrush;
                    if ((e.State & DrawItemState.Selected) != DrawItemState.None)
                    {
                        brush = this.highlightBrush;
                        windowTextBrush = this.highlightTextBrush;
                    }
                    else
                    {
                        brush = this.windowBrush;
                        windowTextBrush = this.windowTextBrush;
                    }
                    g.FillRectangle(brush, e.Bounds);
                    if (forEdit)
                    {
                        g.DrawString(familyName, this.arialFont10, windowTextBrush, e.Bounds);
                    }
                    else if ((this.textTool != null) && this.textTool.Dingbats)
                    {
                        g.DrawString("abcdefghijklmnop", font, windowTextBrush, e.Bounds);
                    }
                    else if (symbolFont)
                    {
                        g.DrawString(familyName, this.arialFont16, windowTextBrush, e.Bounds);
                        g.DrawString(familyName, font, windowTextBrush, bounds);
                    }
                    else
                    {
                        g.DrawString(familyName, font, windowTextBrush, e.Bounds);
                    }
                    // Only the per-item font is disposed here. The Arial fonts and brushes are
                    // shared fields.
                    font.Dispose();
                    e.DrawFocusRectangle();
                }
                catch (Exception exception)
                {
                    MyMessageBox.ErrorBoxDev(this, exception);
                }
            }
        }

        /// <summary>
        /// Refills the combo from the tool's private collection. The caller must make sure
        /// privateFontCollection is not null, as UpdateControl does. A duplicate name is added
        /// once. A family is listed only if a 10 pt regular font can be built from it, and failures
        /// are reported in an error box.
        /// </summary>
        private void PopulatePrivateFonts()
        {
            if (this.textTool != null)
            {
                this.cmbFont.Items.Clear();
                foreach (FontFamily family in this.textTool.privateFontCollection.Families)
                {
                    if (!this.cmbFont.Items.Contains(family.Name))
                    {
                        try
                        {
                            Font font = new Font(family, 10f, FontStyle.Regular);
                            font.Dispose();
                            this.cmbFont.Items.Add(family.Name);
                        }
                        catch (Exception exception)
                        {
                            MyMessageBox.ErrorBoxDev(this, exception);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Refills the combo from the installed families. A duplicate name is added once. A family
        /// whose 10 pt regular Font constructor throws, for example one with no regular style, is
        /// skipped without a message.
        /// </summary>
        private void PopulateFonts()
        {
            if (this.fontFamilies == null)
            {
                this.fontFamilies = FontFamily.Families;
            }
            this.cmbFont.Items.Clear();
            foreach (FontFamily family in this.fontFamilies)
            {
                if (!this.cmbFont.Items.Contains(family.Name))
                {
                    try
                    {
                        Font font = new Font(family.Name, 10f, FontStyle.Regular);
                        font.Dispose();
                        this.cmbFont.Items.Add(family.Name);
                    }
                    catch
                    {
                    }
                }
            }
        }

        /// <summary>
        /// A user choice of font goes to the tool, refreshes the form and is stored as "TextFont".
        /// The change is ignored while updating or when no tool is attached.
        /// </summary>
        private void cmbFont_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (!this.updating && (this.textTool != null))
            {
                try
                {
                    this.textTool.FamilyName = this.cmbFont.Items[this.cmbFont.SelectedIndex].ToString();
                    this.RefreshFilter(true);
                    Settings.SetString("TextFont", this.textTool.FamilyName);
                }
                catch (Exception exception)
                {
                    MyMessageBox.ErrorBoxDev(this, exception);
                }
            }
        }

        /// <summary>
        /// Every row is a fixed 360 by 28 pixels, whatever the font, and DrawItem scales the sample
        /// to fit that height.
        /// </summary>
        private void cmbFont_MeasureItem(object sender, MeasureItemEventArgs e)
        {
            e.ItemWidth = 360;
            e.ItemHeight = 0x1c;
        }

        private void cmbTextSize_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (!this.updating && (this.textTool != null))
            {
                try
                {
                    // The index maps back to a size by adding one, so index 11 gives size 12. The
                    // new size is then stored as "TextSize".
                    this.textTool.TextSize = this.cmbTextSize.SelectedIndex + 1;
                    this.RefreshFilter(false);
                    Settings.SetInt32("TextSize", this.textTool.TextSize);
                }
                catch (Exception exception)
                {
                    MyMessageBox.ErrorBoxDev(this, exception);
                }
            }
        }

        /// <summary>
        /// CheckOnClick has already flipped Checked before Click fires, so this handler and the
        /// style handlers below copy the new state into the tool.
        /// </summary>
        private void btnBold_Click(object sender, EventArgs e)
        {
            if (this.textTool != null)
            {
                this.textTool.Bold = this.btnBold.Checked;
                this.RefreshFilter(true);
            }
        }

        private void btnItalic_Click(object sender, EventArgs e)
        {
            if (this.textTool != null)
            {
                this.textTool.Italic = this.btnItalic.Checked;
                this.RefreshFilter(true);
            }
        }

        private void btnUnderline_Click(object sender, EventArgs e)
        {
            if (this.textTool != null)
            {
                this.textTool.Underline = this.btnUnderline.Checked;
                this.RefreshFilter(true);
            }
        }

        private void btnStrikeOut_Click(object sender, EventArgs e)
        {
            if (this.textTool != null)
            {
                this.textTool.Strikeout = this.btnStrikeOut.Checked;
                this.RefreshFilter(true);
            }
        }

        private void btnVertical_Click(object sender, EventArgs e)
        {
            if (this.textTool != null)
            {
                this.textTool.Vertical = this.btnVertical.Checked;
                this.RefreshFilter(true);
            }
        }

        private void btnLeft_Click(object sender, EventArgs e)
        {
            this.Alignment("Left");
        }

        private void btnCenter_Click(object sender, EventArgs e)
        {
            this.Alignment("Center");
        }

        private void btnRight_Click(object sender, EventArgs e)
        {
            this.Alignment("Right");
        }

        private void btnBackground_Click(object sender, EventArgs e)
        {
            if (this.textTool != null)
            {
                this.textTool.Background = this.btnBackground.Checked;
                this.RefreshFilter(true);
            }
        }

        private void btnOutline_Click(object sender, EventArgs e)
        {
            if (this.textTool != null)
            {
                this.textTool.Outline = this.btnOutline.Checked;
                // Outline and 3D effect exclude each other. Turning outline on clears both the
                // tool's D3Effect and its button.
                if (this.textTool.Outline)
                {
                    this.textTool.D3Effect = this.btnD3Effect.Checked = false;
                }
                this.RefreshFilter(true);
            }
        }

        private void btnD3Effect_Click(object sender, EventArgs e)
        {
            if (this.textTool != null)
            {
                this.textTool.D3Effect = this.btnD3Effect.Checked;
                // This mirrors btnOutline_Click: turning the 3D effect on clears outline.
                if (this.textTool.D3Effect)
                {
                    this.textTool.Outline = this.btnOutline.Checked = false;
                }
                this.RefreshFilter(true);
            }
        }

        private void btnShadow_Click(object sender, EventArgs e)
        {
            if (this.textTool != null)
            {
                this.textTool.DropShadow = this.btnShadow.Checked;
                this.RefreshFilter(true);
            }
        }

        /// <summary>
        /// Asks the form to randomize the format, then copies only the background, outline, 3D and
        /// shadow states back into their buttons. The other controls are not resynced here.
        /// </summary>
        private void btnRandom_Click(object sender, EventArgs e)
        {
            if (this.textTool != null)
            {
                try
                {
                    this.TextToolChanged();
                    if (this.textForm != null)
                    {
                        this.textForm.RandomValues(false);
                    }
                    this.btnBackground.Checked = this.textTool.Background;
                    this.btnOutline.Checked = this.textTool.Outline;
                    this.btnD3Effect.Checked = this.textTool.D3Effect;
                    this.btnShadow.Checked = this.textTool.DropShadow;
                }
                catch (Exception exception)
                {
                    MyMessageBox.ErrorBoxDev(this, exception);
                }
            }
        }

        /// <summary>
        /// The three alignment buttons act as a radio group, and their checks are set even with no
        /// tool attached. The mapping is Left to Near, Center to Center and Right to Far. Any other
        /// string gives Near.
        /// </summary>
        private void Alignment(string action)
        {
            this.btnLeft.Checked = action == "Left";
            this.btnCenter.Checked = action == "Center";
            this.btnRight.Checked = action == "Right";
            if (this.textTool != null)
            {
                this.textTool.Alignment = (action == "Right") ? StringAlignment.Far : ((action == "Center") ? StringAlignment.Center : StringAlignment.Near);
                this.RefreshFilter(true);
            }
        }

        private void TextToolChanged()
        {
        }

        /// <summary>
        /// Each warp menu item passes its WarpType to SetWarpType, which applies the toggle rule.
        /// </summary>
        private void menuArch_Click(object sender, EventArgs e)
        {
            this.SetWarpType(WarpType.Arch);
        }

        private void menuBulge_Click(object sender, EventArgs e)
        {
            this.SetWarpType(WarpType.Bulge);
        }

        private void menuFlag_Click(object sender, EventArgs e)
        {
            this.SetWarpType(WarpType.Flag);
        }

        private void menuRhombusLeft_Click(object sender, EventArgs e)
        {
            this.SetWarpType(WarpType.RhombusLeft);
        }

        private void menuRhombusRight_Click(object sender, EventArgs e)
        {
            this.SetWarpType(WarpType.RhombusRight);
        }

        private void menuTrapeziumUpper_Click(object sender, EventArgs e)
        {
            this.SetWarpType(WarpType.TrapeziumUpper);
        }

        private void menuTrapeziumLower_Click(object sender, EventArgs e)
        {
            this.SetWarpType(WarpType.TrapeziumLower);
        }

        private void menuTrapeziumLeft_Click(object sender, EventArgs e)
        {
            this.SetWarpType(WarpType.TrapeziumLeft);
        }

        private void menuTrapeziumRight_Click(object sender, EventArgs e)
        {
            this.SetWarpType(WarpType.TrapeziumRight);
        }

        private void menuWave_Click(object sender, EventArgs e)
        {
            this.SetWarpType(WarpType.Wave);
        }

        /// <summary>
        /// The index is the strength percentage (0–100). It is stored on every change, but the form
        /// refreshes only while a warp is active. The updating flag is not checked here.
        /// </summary>
        private void cmbWarpStrength_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (this.textTool != null)
            {
                try
                {
                    this.textTool.WarpStrength = this.cmbWarpStrength.SelectedIndex;
                    if (this.textTool.WarpType != WarpType.None)
                    {
                        this.RefreshFilter(true);
                    }
                }
                catch (Exception exception)
                {
                    MyMessageBox.ErrorBoxDev(this, exception);
                }
            }
        }

        private void menuNone_Click(object sender, EventArgs e)
        {
            this.SetWarpType(WarpType.None);
        }

        private void menuRise_Click(object sender, EventArgs e)
        {
            this.SetWarpType(WarpType.Rise);
        }

        private void menuSink_Click(object sender, EventArgs e)
        {
            this.SetWarpType(WarpType.Sink);
        }

        /// <summary>
        /// Write-only. When the value differs from the current one, every tooltip, the format
        /// button text and all warp menu texts are looked up again for the new language.
        /// </summary>
        public int Language
        {
            set
            {
                if (this.language != value)
                {
                    this.language = value;
                    this.btnBold.ToolTipText = LP.Text(this.language, LanguageItem.Bold);
                    this.btnItalic.ToolTipText = LP.Text(this.language, LanguageItem.Italic);
                    this.btnUnderline.ToolTipText = LP.Text(this.language, LanguageItem.Underline);
                    this.btnStrikeOut.ToolTipText = LP.Text(this.language, LanguageItem.StrikeOut);
                    this.btnVertical.ToolTipText = LP.Text(this.language, LanguageItem.Vertical);
                    this.btnLeft.ToolTipText = LP.Text(this.language, LanguageItem.AlignLeft);
                    this.btnCenter.ToolTipText = LP.Text(this.language, LanguageItem.Centreren);
                    this.btnRight.ToolTipText = LP.Text(this.language, LanguageItem.AlignRight);
                    this.btnBackground.ToolTipText = LP.Text(this.language, LanguageItem.Background);
                    this.btnOutline.ToolTipText = LP.Text(this.language, LanguageItem.Outline);
                    this.btnD3Effect.ToolTipText = LP.Text(this.language, LanguageItem.D3Effect);
                    this.btnShadow.ToolTipText = LP.Text(this.language, LanguageItem.Shadow);
                    this.btnRandom.ToolTipText = LP.Text(this.language, LanguageItem.RandomFormat);
                    this.btnFormat.Text = LP.Text(this.language, LanguageItem.Format);
                    this.btnFormat.ToolTipText = LP.Text(this.language, LanguageItem.FormatText);
                    this.btnWarp.Text = LP.Text(this.language, LanguageItem.WarpWarp);
                    this.menuNone.Text = LP.Text(this.language, LanguageItem.WarpNone);
                    this.menuArch.Text = LP.Text(this.language, LanguageItem.WarpArch);
                    this.menuBulge.Text = LP.Text(this.language, LanguageItem.WarpBulge);
                    this.menuFlag.Text = LP.Text(this.language, LanguageItem.WarpFlag);
                    this.menuWave.Text = LP.Text(this.language, LanguageItem.WarpWave);
                    this.menuRise.Text = LP.Text(this.language, LanguageItem.WarpRise);
                    this.menuSink.Text = LP.Text(this.language, LanguageItem.WarpSink);
                    this.menuRhombusLeft.Text = LP.Text(this.language, LanguageItem.WarpRhombusLeft);
                    this.menuRhombusRight.Text = LP.Text(this.language, LanguageItem.WarpRhombusRight);
                    this.menuTrapeziumUpper.Text = LP.Text(this.language, LanguageItem.WarpTrapeziumUpper);
                    this.menuTrapeziumLower.Text = LP.Text(this.language, LanguageItem.WarpTrapeziumLower);
                    this.menuTrapeziumLeft.Text = LP.Text(this.language, LanguageItem.WarpTrapeziumLeft);
                    this.menuTrapeziumRight.Text = LP.Text(this.language, LanguageItem.WarpTrapeziumRight);
                }
            }
        }

        /// <summary>
        /// Attaching a form shows the strike-out and vertical buttons, hides the format button and
        /// the warp separator, and syncs the warp menu. The other controls are not filled from the
        /// tool here; UpdateControl does that.
        /// </summary>
        public TextForm TextForm
        {
            set
            {
                this.textForm = value;
                this.btnStrikeOut.Visible = this.btnVertical.Visible = true;
                this.btnFormat.Visible = this.separatorWarp.Visible = false;
                this.UpdateWarpMenu();
            }
        }

        /// <summary>
        /// Read from the form on every access, so it follows whatever tool the form holds at that
        /// moment. It is null when no form is attached.
        /// </summary>
        private TextTool textTool
        {
            get
            {
                if (this.textForm != null)
                {
                    return this.textForm.textTool;
                }
                return null;
            }
        }
    }
}
