/*
 * Offers a font family and a style for one option and stores them as two keys, a name string and a
 * style int. The name list holds the installed families plus the default name, sorted. The style
 * list follows the order of the Styles array, so a combo index and an array index mean the same
 * style. Either combo raises OnValueChanged when its selection changes, including while the
 * constructor sets the defaults.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using ControlExtensions;

namespace OptionControls
{
    /// <summary>
    /// A font family drop-down and a style drop-down (regular, bold, italic, bold italic) in one
    /// row. The values are stored as "&lt;Id&gt;.FontName" (string) and "&lt;Id&gt;.FontStyle" (int).
    /// </summary>
    public sealed class OptionFontNameAndStyle : OptionControl
    {
        /// <summary>
        /// The style combo is filled in this order, and FontStyle converts between a FontStyle and
        /// a combo index through it.
        /// </summary>
        private static readonly FontStyle[] Styles = { FontStyle.Regular, FontStyle.Bold, FontStyle.Italic, FontStyle.Bold | FontStyle.Italic };

        private readonly ComboBox _nameComboBox;
        private readonly ComboBox _styleComboBox;
        private readonly Button _resetButton;
        private readonly string _defaultName;
        private readonly FontStyle _defaultStyle;

        public string FontName
        {
            get { return (string)_nameComboBox.SelectedItem; }
            // A name that is not in the list selects the first, alphabetically lowest entry. The
            // list is never empty because the default name is always added.
            set { _nameComboBox.SelectedItem = _nameComboBox.Items.Contains(value) ? value : _nameComboBox.Items[0]; }
        }

        public FontStyle FontStyle
        {
            // When nothing is selected (index -1), the style reads as Regular.
            get { return Styles[Math.Max(0, _styleComboBox.SelectedIndex)]; }
            // A style outside the array, such as Underline, selects Regular at index 0.
            set { _styleComboBox.SelectedIndex = Math.Max(0, Array.IndexOf(Styles, value)); }
        }

        public OptionFontNameAndStyle(Enum optId, OptionContext optContext, string defaultName, FontStyle defaultStyle)
            : base(optId, optContext)
        {
            SuspendLayout();

            _nameComboBox = new ComboBox { Name = "fontName", DropDownStyle = ComboBoxStyle.DropDownList, FlatStyle = FlatStyle.System };
            // The default name is listed even where that family is not installed; the host's
            // font lookup then picks a substitute.
            _nameComboBox.Items.AddRange(FontFamily.Families.Select(f => f.Name).Union(new[] { defaultName }).OrderBy(n => n).ToArray());
            _styleComboBox = new ComboBox { Name = "fontStyle", DropDownStyle = ComboBoxStyle.DropDownList, FlatStyle = FlatStyle.System };
            // Bold | Italic prints as "Bold, Italic", so its text key is "FontStyle.BoldItalic"
            // and its second argument is "Bold Italic".
            _styleComboBox.Items.AddRange(Styles.Select(s => (object)optContext.MapKeyToText("FontStyle." + s.ToString().Replace(", ", ""), s.ToString().Replace(",", ""))).ToArray());
            _nameComboBox.SelectedIndexChanged += (s, e) => OnValueChanged();
            _styleComboBox.SelectedIndexChanged += (s, e) => OnValueChanged();
            _resetButton = CreateResetButton();

            Controls.AddRange(new Control[] { _displayNameControl, _labelControl, _nameComboBox, _styleComboBox, _resetButton, _descriptionControl });

            _defaultName = defaultName;
            _defaultStyle = defaultStyle;
            // The defaults are set through the properties so that the combos show them.
            FontName = defaultName;
            FontStyle = defaultStyle;

            ShowResetButton = !Ui.propertyBasedLook;
            ResumeLayout(false);
        }

        protected override void OnLayout(LayoutEventArgs levent)
        {
            int top = LayoutBegin();
            int left = LayoutLabel(top, out Rectangle labelRect);
            int right = LayoutResetButton(_resetButton, top);
            // The name takes two thirds of the row, the style the rest.
            int split = left + (right - left) * 2 / 3;
            _nameComboBox.Bounds = new Rectangle(left, top, split - left - Ui.hMargin / 2, _nameComboBox.Height);
            _styleComboBox.Bounds = new Rectangle(split, top, right - split, _styleComboBox.Height);
            labelRect.Y += (_nameComboBox.Height - labelRect.Height) / 2;
            _labelControl.Bounds = labelRect;
            _resetButton.Top = _nameComboBox.Top + (_nameComboBox.Height - _resetButton.Height) / 2;
            LayoutEnd(_nameComboBox.Bottom, _resetButton.Bottom);
            base.OnLayout(levent);
        }

        protected override void OnReset()
        {
            FontName = _defaultName;
            FontStyle = _defaultStyle;
        }

        public override void OptionDefaultToValues(OptionDictionary values)
        {
            // The option is stored under two keys derived from Id, one with a ".FontName" suffix
            // and one with ".FontStyle".
            values[Id + ".FontName"] = _defaultName;
            values[Id + ".FontStyle"] = (int)_defaultStyle;
        }

        public override void OptionToValues(OptionDictionary values)
        {
            values[Id + ".FontName"] = FontName;
            values[Id + ".FontStyle"] = (int)FontStyle;
        }

        public override void ValuesToOption(OptionDictionary values)
        {
            // Missing keys fall back to the defaults.
            FontName = values.TryGetValue(Id + ".FontName", out object name) ? (string)name : _defaultName;
            // The style is stored as an int and cast back. An int that matches no entry of Styles
            // shows as Regular.
            FontStyle = values.TryGetValue(Id + ".FontStyle", out object style) ? (FontStyle)(int)style : _defaultStyle;
        }

        public static FontFamily GetOptionValueFontName(Enum optId, OptionDictionary values)
        {
            // The stored name is used as it is, without the list fallback that the FontName setter
            // applies.
            return new FontFamily((string)values[optId + ".FontName"]);
        }

        public static FontStyle GetOptionValueFontStyle(Enum optId, OptionDictionary values)
        {
            return (FontStyle)(int)values[optId + ".FontStyle"];
        }
    }
}
