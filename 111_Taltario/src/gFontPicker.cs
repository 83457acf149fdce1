/*
 * Shows a drop-down list of font family names, taken either from the installed fonts or from the
 * .ttf files in one folder, and draws each entry in its own typeface. FillList fills Items and
 * raises CountChange with the resulting count. MeasureItem and DrawItem each call GetFont to build
 * a Font for an item at _FontSize. For private fonts, GetFont looks up PFC.Families by the item's
 * index, so the order of Items must match the family order; FillList keeps this by adding names in
 * that order. Setting CollectionType refills the list, and so does setting PrivatePath while
 * private fonts are selected.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Text;
using System.IO;
using System.Windows.Forms;

namespace Taltario
{

    [ToolboxBitmap(typeof(System.Windows.Forms.ComboBox))]
    public class gFontPicker : ComboBox
    {
        /// <summary>
        /// Handlers receive the number of items in the list after a fill.
        /// </summary>
        public delegate void CountChangeEventHandler(int FCount);

        public delegate void HoverSelectEventHandler(object sender, string fontname);

        /// <summary>
        /// Null until a private fill finds an existing folder, and replaced on each such fill.
        /// While it is null, a private-mode lookup in GetFont throws and falls back to Arial 10.
        /// </summary>
        private PrivateFontCollection PFC;

        /// <summary>
        /// Three-stop colour blend used as the background of the highlighted row.
        /// </summary>
        private readonly ColorBlend blend;
        private const string Pack = "Pack my box with five dozen liquor jugs.";

        private const string ABC = "ABCDEFG abcdefg 1234567890";

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private CountChangeEventHandler CountChangeEvent;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private HoverSelectEventHandler HoverSelectEvent;

        /// <summary>
        /// Starts as Pack, but _SampleText stays null until the SampleType setter runs, so
        /// highlighted rows show the font name until then.
        /// </summary>
        private eSampleText _SampleType;

        private eCollectionType _CollectionType;

        private string _PrivatePath;

        private string _SampleText;

        private string _CustomText;

        private Color _SampleForeColor;

        private Color _AccentColorA;

        private Color _AccentColorB;

        private float _FontSize;

        public enum eCollectionType
        {
            InstalledFonts = 0,
            PrivateFonts = 1
        }

        /// <summary>
        /// FontName maps to an empty sample, which makes DrawItem draw the item name instead.
        /// </summary>
        public enum eSampleText
        {
            Pack = 0,
            ABC = 1,
            FontName = 2,
            Custom = 3
        }



        [DebuggerNonUserCode()]
        public gFontPicker(System.ComponentModel.IContainer container) : this()
        {
            // Registering with the container lets it dispose this control along with its other
            // components.
            if (container != null) container.Add(this);
        }

        [DebuggerNonUserCode()]
        protected override void Dispose(bool disposing)
        {
            try {
                if (disposing && _components != null) {
                    _components.Dispose();
                }
            } finally {
                base.Dispose(disposing);
            }
        }

        //Required by the Component Designer

        private System.ComponentModel.IContainer _components;

        //NOTE: The following procedure is required by the Component Designer
        //It can be modified using the Component Designer.
        [DebuggerStepThrough()]
        private void InitializeComponent()
        {
            this._components = new System.ComponentModel.Container();
        }

        ////This event is fired when the combo is populated With the user defined collection
        ////This event passes the count of the fonts in the Selected collection
        public event CountChangeEventHandler CountChange
        {
            // Lock-free subscribe: the handler is combined with a snapshot, and CompareExchange
            // stores the result only if the field still equals that snapshot. Otherwise the loop
            // retries with the newer value, so concurrent subscribers are not lost.
            add
            {
                CountChangeEventHandler CountChangeEvent = this.CountChangeEvent;
                CountChangeEventHandler value2;
                do {
                    value2 = CountChangeEvent;
                    CountChangeEvent = System.Threading.Interlocked.CompareExchange(ref this.CountChangeEvent, (CountChangeEventHandler)System.Delegate.Combine(value2, value), value2);
                } while ((object)CountChangeEvent != (object)value2);
            }
            // Same compare-and-retry loop as add, using Delegate.Remove.
            remove
            {
                CountChangeEventHandler CountChangeEvent = this.CountChangeEvent;
                CountChangeEventHandler value2;
                do {
                    value2 = CountChangeEvent;
                    CountChangeEvent = System.Threading.Interlocked.CompareExchange(ref this.CountChangeEvent, (CountChangeEventHandler)System.Delegate.Remove(value2, value), value2);
                } while ((object)CountChangeEvent != (object)value2);
            }
        }

        //This event is fired everytime an item In the combobox is highlighted
        //This passes the sender obj, and the highlighted Font Name
        public event HoverSelectEventHandler HoverSelect
        {
            // Same lock-free pattern as CountChange.
            add
            {
                HoverSelectEventHandler HoverSelectEvent = this.HoverSelectEvent;
                HoverSelectEventHandler value2;
                do {
                    value2 = HoverSelectEvent;
                    HoverSelectEvent = System.Threading.Interlocked.CompareExchange(ref this.HoverSelectEvent, (HoverSelectEventHandler)System.Delegate.Combine(value2, value), value2);
                } while ((object)HoverSelectEvent != (object)value2);
            }
            remove
            {
                HoverSelectEventHandler HoverSelectEvent = this.HoverSelectEvent;
                HoverSelectEventHandler value2;
                do {
                    value2 = HoverSelectEvent;
                    HoverSelectEvent = System.Threading.Interlocked.CompareExchange(ref this.HoverSelectEvent, (HoverSelectEventHandler)System.Delegate.Remove(value2, value), value2);
                } while ((object)HoverSelectEvent != (object)value2);
            }
        }

        public gFontPicker() : base()
        {

            this.blend = new ColorBlend();
            this._CollectionType = eCollectionType.InstalledFonts;
            this._SampleForeColor = Color.Blue;
            this._AccentColorA = Color.AliceBlue;
            this._AccentColorB = Color.LightSteelBlue;
            this._FontSize = 14;
            this.InitializeComponent();
            //Windows 8 Changes
            this.DrawMode = DrawMode.OwnerDrawVariable;
            this.DrawItem += List_DrawItem;
            this.MeasureItem += List_MeasureItem;
            this.Items.Clear();
            this.AutoSize = false;
            this.DropDownHeight = 500;
            this.DropDownWidth = 350;
            this.Width = 200;
            // Positions must have as many entries as Colors, three here, running from 0 to 1.
            this.blend.Colors = new Color[] { Color.Beige, Color.Khaki, Color.Beige };
            this.blend.Positions = new float[] { 0, 0.5f, 1.0f };
        }

        [Category("FontPicker")]
        public eSampleText SampleType
        {
            get { return this._SampleType; }
            set
            {
                this._SampleType = value;
                switch (value) {
                    case eSampleText.Pack:
                        this._SampleText = Pack;
                        break;
                    case eSampleText.ABC:
                        this._SampleText = ABC;
                        break;
                    // Copies the current custom text; later edits reach _SampleText through the
                    // CustomText setter.
                    case eSampleText.Custom:
                        this._SampleText = this._CustomText;
                        break;
                    case eSampleText.FontName:
                        this._SampleText = "";
                        break;
                }
            }
        }


        [Category("FontPicker")]
        public eCollectionType CollectionType
        {
            get { return this._CollectionType; }
            set
            {
                // Refills on every assignment, even when the value does not change.
                this._CollectionType = value;
                this.FillList();
            }
        }


        [Category("FontPicker")]
        [Editor(typeof(FolderBrowserDialog), typeof(System.Drawing.Design.UITypeEditor))]
        public string PrivatePath
        {
            get { return this._PrivatePath; }
            set
            {
                // Only refills when the private collection is active; in installed mode the path
                // is just stored.
                this._PrivatePath = value;
                if (this._CollectionType == eCollectionType.PrivateFonts)
                    this.FillList();
            }
        }

        [Category("FontPicker")]
        [Browsable(false)]
        public Font SelectedFont
        {
            // Each call builds a new Font. With nothing selected, the index is -1: installed mode
            // looks up Text, and private mode throws on Families[-1] and returns Arial 10.
            get { return GetFont(Text, SelectedIndex, _FontSize); }
        }

        [Category("FontPicker")]
        [Browsable(false)]
        public string SampleText
        {
            get { return this._SampleText; }
            // Overrides the sample directly until SampleType, or CustomText in Custom mode, is set
            // again.
            set { this._SampleText = value; }
        }

        //Custom text option
        [Category("FontPicker")]
        public string CustomText
        {
            get { return this._CustomText; }
            set
            {
                this._CustomText = value;
                if (this._SampleType == eSampleText.Custom)
                    this._SampleText = value;
            }
        }


        [Category("FontPicker")]
        public Color SampleForeColor
        {
            get { return this._SampleForeColor; }
            set { this._SampleForeColor = value; }
        }


        [Category("FontPicker")]
        public Color AccentColorA
        {
            get { return this._AccentColorA; }
            set { this._AccentColorA = value; }
        }

        [Category("FontPicker")]
        public Color AccentColorB
        {
            get { return this._AccentColorB; }
            set { this._AccentColorB = value; }
        }

        [Category("FontPicker")]
        public float FontSize
        {
            get { return this._FontSize; }
            set
            {
                this._FontSize = value;
                // Switching DrawMode away and back makes item heights be measured again at the new
                // size.
                this.DrawMode = DrawMode.OwnerDrawFixed;
                this.DrawMode = DrawMode.OwnerDrawVariable;
            }
        }

        private void FillList()
        {
            // The list is cleared before the design-mode check, so the designer shows an empty
            // box.
            Items.Clear();
            Text = "";
            // At design time, no fonts are enumerated and CountChange is not raised.
            if (DesignMode)
                return;
            switch (_CollectionType) {
                case eCollectionType.InstalledFonts:
                    // The collection is disposed once its family names have been copied into
                    // Items.
                    using (var ifonts = new InstalledFontCollection()) {
                        foreach (FontFamily f in ifonts.Families) {
                            this.Items.Add(f.Name);
                        }
                    }
                    break;
                case eCollectionType.PrivateFonts:
                    // With no path set, or no such folder, the private collection is left empty. The
                    // list is cleared, the count event reports zero, and nothing is selected.
                    if (_PrivatePath is object && Directory.Exists(_PrivatePath)) {
                        PFC = new PrivateFontCollection();
                        DirectoryInfo DI = new DirectoryInfo(_PrivatePath);
                        // Only top-level files matching *.ttf are loaded. The full path is rebuilt
                        // from _PrivatePath and the file name with a backslash.
                        foreach (FileInfo FI in DI.GetFiles("*.ttf")) {
                            try {
                                PFC.AddFontFile(string.Format("{0}\\{1}", _PrivatePath, FI.Name));
                            } catch (Exception) {
                                Microsoft.VisualBasic.Interaction.MsgBox(FI.Name + " Not a Valid font");
                            }
                        }
                        foreach (FontFamily f in PFC.Families) {
                            this.Items.Add(f.Name);
                        }
                    }
                    break;
            }
            // Selecting the first item puts a font in the edit portion as soon as the list is
            // filled.
            if (this.Items.Count > 0)
                this.SelectedIndex = 0;
            // Raised even when the count is zero, such as for an empty or missing folder.
            if (CountChangeEvent is object)
                CountChangeEvent(this.Items.Count);
        }

        /// <summary>
        /// Installed fonts are resolved by name and private fonts by index into PFC.Families. Any
        /// failure, such as an unknown name, a null PFC or a bad index, yields Arial 10. The caller
        /// owns the returned Font.
        /// </summary>
        private Font GetFont(string itemString, int eindex, float fSize)
        {
            Font ListFont;
            try {
                if (_CollectionType == eCollectionType.InstalledFonts) {
                    ListFont = ValidateFont(itemString, fSize);
                } else {
                    ListFont = ValidateFont(this.PFC.Families[eindex], fSize);
                }
            } catch (Exception) {
                ListFont = new Font("Arial", 10);
            }
            return ListFont;
        }

        public void List_MeasureItem(object sender, System.Windows.Forms.MeasureItemEventArgs e)
        {
            ComboBox cboo = (ComboBox)sender;
            // Guards against a measure request for an index past the end of the list.
            if (e.Index >= cboo.Items.Count)
                return;
            string itemString = cboo.Items[e.Index].ToString();
            // Row height is the font's line height plus 10; for example, a height of 21.3 gives
            // 31.3, which rounds to 31.
            e.ItemHeight = (int)Math.Round((double)(GetFont(itemString, e.Index, this._FontSize).GetHeight() + 10));
        }

        private void List_DrawItem(object sender, System.Windows.Forms.DrawItemEventArgs e)
        {
            ComboBox whatBox = (ComboBox)sender;
            // An index of -1 means there is no item to draw, such as an empty edit portion.
            if (e.Index == -1)
                return;
            e.Graphics.TextRenderingHint = System.Drawing.Text.TextRenderingHint.AntiAlias;

            // The 35-pixel offset clears the 30-pixel accent strip drawn on unselected rows, plus
            // a 5-pixel gap.
            Point sampleLocation = new Point(e.Bounds.X + 35, e.Bounds.Y + 5);
            string itemString = whatBox.Items[e.Index].ToString();
            Font ListFont = GetFont(itemString, e.Index, _FontSize);

            try {
                // The edit portion is left to the default drawing; nothing is painted here.
                if ((e.State & DrawItemState.ComboBoxEdit) == DrawItemState.ComboBoxEdit) {
                } else if ((e.State & DrawItemState.Selected) == DrawItemState.Selected) {
                    // Inset by one pixel on each side so the border drawn below stays inside the
                    // item bounds.
                    Rectangle display = new Rectangle(e.Bounds.X + 1, e.Bounds.Y + 1, e.Bounds.Width - 2, e.Bounds.Height - 2);

                    // The White and Black end colours are replaced by the blend's
                    // InterpolationColors on the next line.
                    using (LinearGradientBrush lgb = new LinearGradientBrush(display, Color.White, Color.Black, LinearGradientMode.Vertical)) {
                        lgb.InterpolationColors = this.blend;
                        e.Graphics.FillRectangle(lgb, display);
                    }

                    e.Graphics.DrawRectangle(Pens.LightSteelBlue, display);

                    //Fire hoverselect event
                    if (this.HoverSelectEvent is object)
                        HoverSelectEvent(this, itemString);

                    // With no sample text, the row shows the font name in its own face.
                    if (string.IsNullOrEmpty(this.SampleText))
                        TextRenderer.DrawText(e.Graphics, itemString, ListFont, sampleLocation, this.ForeColor);
                    else {
                        TextRenderer.DrawText(e.Graphics, this.SampleText, ListFont, sampleLocation, this.ForeColor);
                    }
                } else {
                    // Unselected rows: plain background, a 30-pixel horizontal gradient strip on
                    // the left, then the name in its own font.
                    using (SolidBrush background = new SolidBrush(this.BackColor)) {
                        e.Graphics.FillRectangle(background, e.Bounds);
                    }
                    Rectangle accentRec = new Rectangle(e.Bounds.X, e.Bounds.Y, 30, e.Bounds.Height);
                    using (LinearGradientBrush accentgradient = new LinearGradientBrush(accentRec, this.AccentColorA, this.AccentColorB, LinearGradientMode.Horizontal))
                        e.Graphics.FillRectangle(accentgradient, accentRec);
                    TextRenderer.DrawText(e.Graphics, itemString, ListFont, sampleLocation, this.ForeColor);
                }
            }
            //TextRenderer offers better quality rendering than e.Graphics.DrawString
            finally {
                // The per-item font is disposed even if drawing throws.
                ListFont.Dispose();
            }
        }

        /// <summary>
        /// Constructing FontFamily from a name that is not installed throws ArgumentException;
        /// GetFont catches this and falls back to Arial.
        /// </summary>
        public static Font ValidateFont(string FontName, float FontSize)
        {
            FontStyle FStyle = default(FontStyle);
            // The temporary family can be disposed here because the Font is made from its name
            // and does not depend on this FontFamily instance.
            using (var FontChecker = new FontFamily(FontName)) {
                FStyle = GetFontStyle(FontChecker);
                return new Font(FontChecker.Name, FontSize, FStyle);
            }
        }

        /// <summary>
        /// Used for private fonts, where the family object itself comes from the
        /// PrivateFontCollection rather than from a name lookup.
        /// </summary>
        public static Font ValidateFont(FontFamily fFamily, float FontSize)
        {
            var FStyle = GetFontStyle(fFamily);
            return new Font(fFamily, FontSize, FStyle);
        }

        /// <summary>
        /// Returns the first available style in the order Regular, Bold, Italic, Bold|Italic,
        /// Underline. A bold-only family gives Bold, so the Font constructor is not asked for a
        /// missing Regular style. If none is available, the default value, Regular, is returned.
        /// </summary>
        public static FontStyle GetFontStyle(FontFamily fFamily)
        {
            FontStyle FStyle = new FontStyle();

            if (fFamily.IsStyleAvailable(FontStyle.Regular)) {
                FStyle = FontStyle.Regular;
            }
            else if (fFamily.IsStyleAvailable(FontStyle.Bold)) {
                FStyle = FontStyle.Bold;
            } else if (fFamily.IsStyleAvailable(FontStyle.Italic)) {
                FStyle = FontStyle.Italic;
            } else if (fFamily.IsStyleAvailable(FontStyle.Bold | FontStyle.Italic)) {
                FStyle = FontStyle.Bold | FontStyle.Italic;
            } else if (fFamily.IsStyleAvailable(FontStyle.Underline)) {
                FStyle = FontStyle.Underline;
            }
            return FStyle;
        }
    }//End class Definition
}
