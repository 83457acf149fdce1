/*
 * Stamps a line of text or a PNG image onto the picture, placed at one of nine anchor points
 * inside the bounding box of the current selection. The host builds the dialog from
 * OnCreatePropertyCollection and OnCreateConfigUI. It then calls OnSetRenderInfo, which copies
 * every chosen value into the private fields, before OnRender hands each region of interest to
 * Render. Render copies the source region to the destination, may overwrite several fields
 * (personal-signature mode, a missing image path), and then draws the stamp clipped to that
 * region. Because positions come from the selection rather than from the region, each region
 * paints its own slice of the same stamp.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Text;
using System.IO;
using PaintDotNet;
using PaintDotNet.Effects;
using PaintDotNet.IndirectUI;
using PaintDotNet.PropertySystem;

namespace SignatureEffect
{
    /// <summary>
    /// Links the host's support information to PluginSupportInfo and gives the same display name
    /// that StaticName returns.
    /// </summary>
    [PluginSupportInfo(typeof(PluginSupportInfo), DisplayName = "Signature stamp")]
    public class SignatureEffectPlugin : PropertyBasedEffect
    {
        public static string StaticName
        {
            get
            {
                return "Signature stamp";
            }
        }

        public static System.Drawing.Image StaticIcon
        {
            get
            {
                // Loads the icon from an embedded resource named Signature.png, looked up in the
                // namespace of SignatureEffectPlugin; a new Bitmap is created on every read.
                return new System.Drawing.Bitmap(typeof(SignatureEffectPlugin), "Signature.png");
            }
        }

        public static string SubmenuName
        {
            get
            {
                // Null means no submenu, so the effect is listed directly rather than under a
                // group.
                return null;
            }
        }

        /// <summary>
        /// Configurable makes the host show the dialog built from the property collection before
        /// rendering.
        /// </summary>
        public SignatureEffectPlugin()
            : base(StaticName, StaticIcon, SubmenuName, EffectFlags.Configurable)
        {
        }

        /// <summary>
        /// Property keys in dialog order; OnSetRenderInfo reads each one back into the field of the
        /// same name, and the rules in OnCreatePropertyCollection refer to six of them by their
        /// string names.
        /// </summary>
        public enum PropertyNames
        {
            Amount1,
            Amount2,
            Amount3,
            Amount4,
            Amount5,
            Amount6,
            Amount7,
            Amount8,
            Amount9,
            Amount10,
            Amount11,
            Amount12,
            Amount13,
            Amount14,
            Amount15
        }

        /// <summary>
        /// Font style choices, labelled Normal, Italic, Bold and Bold Italic in the dialog;
        /// Amount5Option1 has no case in Render's switch and falls to its Regular default.
        /// </summary>
        public enum Amount5Options
        {
            Amount5Option1,
            Amount5Option2,
            Amount5Option3,
            Amount5Option4
        }

        /// <summary>
        /// Nine anchor positions: the eight around the edge, clockwise from the top-left corner,
        /// then the centre; the dialog labels and Render's placement switch both follow this order.
        /// </summary>
        public enum Amount7Options
        {
            Amount7Option1,
            Amount7Option2,
            Amount7Option3,
            Amount7Option4,
            Amount7Option5,
            Amount7Option6,
            Amount7Option7,
            Amount7Option8,
            Amount7Option9
        }

        /// <summary>
        /// Back-layer choices: none, a one-pixel outline, or a four-step trail. Render's
        /// personal-signature mode assigns the literal 1, which selects the outline only while
        /// Amount9Option2 stays second.
        /// </summary>
        public enum Amount9Options
        {
            Amount9Option1,
            Amount9Option2,
            Amount9Option3
        }

        /// <summary>
        /// Builds the dialog's properties and their defaults. Colours are stored as 24-bit
        /// integers, with alpha in separate 0 to 255 properties, so the palette colours get alpha
        /// 255 before packing. With the enums as declared, the Enum.IsDefined checks pick the named
        /// default; the fallback to the first member applies only if that member were removed.
        /// </summary>
        protected override PropertyCollection OnCreatePropertyCollection()
        {
            List<Property> props = new List<Property>();
            ColorBgra PrimaryColor = EnvironmentParameters.PrimaryColor;
            PrimaryColor.A = 255;
            ColorBgra SecondaryColor = EnvironmentParameters.SecondaryColor;
            SecondaryColor.A = 255;
            props.Add(new BooleanProperty(PropertyNames.Amount1, false));
            props.Add(new StringProperty(PropertyNames.Amount2, "", 255));
            // Text size from 6 to 100, default 12; Render passes it to the Font constructor, which
            // reads it as points.
            props.Add(new Int32Property(PropertyNames.Amount3, 12, 6, 100));
            System.Drawing.FontFamily[] Families = new System.Drawing.Text.InstalledFontCollection().Families;
            // Offers every installed font family and defaults to the first one enumerated, not the
            // Arial of the field initializer.
            props.Add(new StaticListChoiceProperty(PropertyNames.Amount4, Families, 0, false));
            SignatureEffectPlugin.Amount5Options Amount5Default = Enum.IsDefined(typeof(SignatureEffectPlugin.Amount5Options), (int)Amount5Options.Amount5Option3) ? SignatureEffectPlugin.Amount5Options.Amount5Option3 : ((SignatureEffectPlugin.Amount5Options)0);
            props.Add(StaticListChoiceProperty.CreateForEnum(PropertyNames.Amount5, Amount5Default, false));
            // Margin from the selection edge in pixels; a negative value, down to -10, pushes the
            // stamp past the edge.
            props.Add(new Int32Property(PropertyNames.Amount6, 5, -10, 400));
            SignatureEffectPlugin.Amount7Options Amount7Default = Enum.IsDefined(typeof(SignatureEffectPlugin.Amount7Options), (int)Amount7Options.Amount7Option5) ? SignatureEffectPlugin.Amount7Options.Amount7Option5 : ((SignatureEffectPlugin.Amount7Options)0);
            props.Add(StaticListChoiceProperty.CreateForEnum(PropertyNames.Amount7, Amount7Default, false));
            props.Add(new BooleanProperty(PropertyNames.Amount8, true));
            SignatureEffectPlugin.Amount9Options Amount9Default = Enum.IsDefined(typeof(SignatureEffectPlugin.Amount9Options), (int)Amount9Options.Amount9Option3) ? SignatureEffectPlugin.Amount9Options.Amount9Option3 : ((SignatureEffectPlugin.Amount9Options)0);
            props.Add(StaticListChoiceProperty.CreateForEnum(PropertyNames.Amount9, Amount9Default, false));
            // Foreground colour packed as 0xRRGGBB from the primary colour; the 0x00FFFFFF upper
            // bound leaves no room for alpha, which Amount11 supplies.
            props.Add(new Int32Property(PropertyNames.Amount10, ColorBgra.ToOpaqueInt32(PrimaryColor), 0, 0x00FFFFFF));
            props.Add(new Int32Property(PropertyNames.Amount11, 255, 0, 0xFF));
            props.Add(new Int32Property(PropertyNames.Amount12, ColorBgra.ToOpaqueInt32(SecondaryColor), 0, 0x00FFFFFF));
            // Background alpha defaults to 120 of 255, so an outline or trail in the back colour
            // starts semi-transparent.
            props.Add(new Int32Property(PropertyNames.Amount13, 120, 0, 0xFF));
            props.Add(new BooleanProperty(PropertyNames.Amount14, false));
            props.Add(new BooleanProperty(PropertyNames.Amount15, false));
            // Each rule locks a control while Amount1 is true. These are exactly the six values
            // Render replaces in personal-signature mode, so edits to them would not show up in
            // the output.
            List<PropertyCollectionRule> propRules = new List<PropertyCollectionRule>();
            propRules.Add(new ReadOnlyBoundToBooleanRule("Amount2", "Amount1", false));
            propRules.Add(new ReadOnlyBoundToBooleanRule("Amount3", "Amount1", false));
            propRules.Add(new ReadOnlyBoundToBooleanRule("Amount4", "Amount1", false));
            propRules.Add(new ReadOnlyBoundToBooleanRule("Amount5", "Amount1", false));
            propRules.Add(new ReadOnlyBoundToBooleanRule("Amount8", "Amount1", false));
            propRules.Add(new ReadOnlyBoundToBooleanRule("Amount9", "Amount1", false));
            return new PropertyCollection(props, propRules);
        }

        /// <summary>
        /// Labels each property. Check boxes get an empty display name and carry their caption in
        /// Description, and each choice list gets a readable name for every value.
        /// </summary>
        protected override ControlInfo OnCreateConfigUI(PropertyCollection props)
        {
            ControlInfo configUI = CreateDefaultConfigUI(props);
            configUI.SetPropertyControlValue(PropertyNames.Amount1, ControlInfoPropertyNames.DisplayName, string.Empty);
            configUI.SetPropertyControlValue(PropertyNames.Amount1, ControlInfoPropertyNames.Description, "Personal signature");
            configUI.SetPropertyControlValue(PropertyNames.Amount2, ControlInfoPropertyNames.DisplayName, "Signature text");
            configUI.SetPropertyControlValue(PropertyNames.Amount3, ControlInfoPropertyNames.DisplayName, "Size");
            configUI.SetPropertyControlValue(PropertyNames.Amount4, ControlInfoPropertyNames.DisplayName, "Font");
            PropertyControlInfo Amount4Control = configUI.FindControlForPropertyName(PropertyNames.Amount4);
            // The installed families are enumerated again here so that each font choice is
            // labelled with its family name.
            System.Drawing.FontFamily[] Families = new System.Drawing.Text.InstalledFontCollection().Families;
            foreach (System.Drawing.FontFamily fontFamily in Families)
            {
                Amount4Control.SetValueDisplayName(fontFamily, fontFamily.Name);
            }

            configUI.SetPropertyControlValue(PropertyNames.Amount5, ControlInfoPropertyNames.DisplayName, "Font style");
            PropertyControlInfo Amount5Control = configUI.FindControlForPropertyName(PropertyNames.Amount5);
            Amount5Control.SetValueDisplayName(Amount5Options.Amount5Option1, "Normal");
            Amount5Control.SetValueDisplayName(Amount5Options.Amount5Option2, "Italic");
            Amount5Control.SetValueDisplayName(Amount5Options.Amount5Option3, "Bold");
            Amount5Control.SetValueDisplayName(Amount5Options.Amount5Option4, "Bold Italic");
            configUI.SetPropertyControlValue(PropertyNames.Amount6, ControlInfoPropertyNames.DisplayName, "Margin");
            configUI.SetPropertyControlValue(PropertyNames.Amount7, ControlInfoPropertyNames.DisplayName, "Position");
            PropertyControlInfo Amount7Control = configUI.FindControlForPropertyName(PropertyNames.Amount7);
            Amount7Control.SetValueDisplayName(Amount7Options.Amount7Option1, "Top-Left");
            Amount7Control.SetValueDisplayName(Amount7Options.Amount7Option2, "Top");
            Amount7Control.SetValueDisplayName(Amount7Options.Amount7Option3, "Top-Right");
            Amount7Control.SetValueDisplayName(Amount7Options.Amount7Option4, "Right");
            Amount7Control.SetValueDisplayName(Amount7Options.Amount7Option5, "Bottom-Right");
            Amount7Control.SetValueDisplayName(Amount7Options.Amount7Option6, "Bottom");
            Amount7Control.SetValueDisplayName(Amount7Options.Amount7Option7, "Bottom-Left");
            Amount7Control.SetValueDisplayName(Amount7Options.Amount7Option8, "Left");
            Amount7Control.SetValueDisplayName(Amount7Options.Amount7Option9, "Center");
            configUI.SetPropertyControlValue(PropertyNames.Amount8, ControlInfoPropertyNames.DisplayName, string.Empty);
            configUI.SetPropertyControlValue(PropertyNames.Amount8, ControlInfoPropertyNames.Description, "AntiAlias");
            configUI.SetPropertyControlValue(PropertyNames.Amount9, ControlInfoPropertyNames.DisplayName, "Draw with secondary color");
            PropertyControlInfo Amount9Control = configUI.FindControlForPropertyName(PropertyNames.Amount9);
            Amount9Control.SetValueDisplayName(Amount9Options.Amount9Option1, "Nothing");
            Amount9Control.SetValueDisplayName(Amount9Options.Amount9Option2, "Background");
            Amount9Control.SetValueDisplayName(Amount9Options.Amount9Option3, "Trail");
            configUI.SetPropertyControlValue(PropertyNames.Amount10, ControlInfoPropertyNames.DisplayName, "Fore color");
            // The four-way colour picker edits the packed 24-bit value created in
            // OnCreatePropertyCollection.
            configUI.SetPropertyControlType(PropertyNames.Amount10, PropertyControlType.FourWayColorPicker);
            configUI.SetPropertyControlValue(PropertyNames.Amount11, ControlInfoPropertyNames.DisplayName, "Fore color transparency");
            configUI.SetPropertyControlValue(PropertyNames.Amount12, ControlInfoPropertyNames.DisplayName, "Back color");
            configUI.SetPropertyControlType(PropertyNames.Amount12, PropertyControlType.FourWayColorPicker);
            configUI.SetPropertyControlValue(PropertyNames.Amount13, ControlInfoPropertyNames.DisplayName, "Back color transparency");
            configUI.SetPropertyControlValue(PropertyNames.Amount14, ControlInfoPropertyNames.DisplayName, string.Empty);
            configUI.SetPropertyControlValue(PropertyNames.Amount14, ControlInfoPropertyNames.Description, "Swap Colors");
            configUI.SetPropertyControlValue(PropertyNames.Amount15, ControlInfoPropertyNames.DisplayName, string.Empty);
            configUI.SetPropertyControlValue(PropertyNames.Amount15, ControlInfoPropertyNames.Description, "Text is a valid path to an image.png");
            return configUI;
        }

        protected override void OnCustomizeConfigUIWindowProperties(PropertyCollection props)
        {
            // Change the effect's window title
            props[ControlInfoPropertyNames.WindowTitle].Value = "Signature stamp";

            // Add help button to effect UI
            props[ControlInfoPropertyNames.WindowHelpContentType].Value = WindowHelpContentType.PlainText;

            // Edit this to create content for the help window:
            props[ControlInfoPropertyNames.WindowHelpContent].Value = "Signature stamp v1,3\nCopyright ©2018 by MelraRio (Pat Example)\nAll rights reserved.";
            base.OnCustomizeConfigUIWindowProperties(props);
        }

        /// <summary>
        /// Render-time copies of the properties. The initializers matter only until OnSetRenderInfo
        /// overwrites them, and Render itself may overwrite several.
        /// </summary>
        bool Amount1;

        string Amount2 = "Your text";

        int Amount3 = 12;

        /// <summary>
        /// Replaced in OnSetRenderInfo, and replaced by Tahoma in Render's personal-signature mode.
        /// </summary>
        System.Drawing.FontFamily Amount4 = new System.Drawing.FontFamily("Arial");

        byte Amount5 = (byte)SignatureEffectPlugin.Amount5Options.Amount5Option3;

        int Amount6 = 5;

        byte Amount7 = (byte)SignatureEffectPlugin.Amount7Options.Amount7Option5;

        bool Amount8 = true;

        byte Amount9 = (byte)SignatureEffectPlugin.Amount9Options.Amount9Option3;

        /// <summary>
        /// Foreground colour; its alpha is not part of the stored property and is set from Amount11
        /// on every Render call.
        /// </summary>
        ColorBgra Amount10 = ColorBgra.FromBgr(0, 0, 0);

        int Amount11 = 255;

        ColorBgra Amount12 = ColorBgra.FromBgr(255, 255, 255);

        int Amount13 = 120;

        bool Amount14;

        bool Amount15;

        /// <summary>
        /// Copies the token's values into the fields before any OnRender call. Choice properties
        /// come back as boxed enums, so they are cast to int before narrowing to byte. The font
        /// family is rebuilt from its name, so the field holds its own FontFamily instance.
        /// </summary>
        protected override void OnSetRenderInfo(PropertyBasedEffectConfigToken newToken, RenderArgs dstArgs, RenderArgs srcArgs)
        {
            Amount1 = newToken.GetProperty<BooleanProperty>(SignatureEffectPlugin.PropertyNames.Amount1).Value;
            Amount2 = newToken.GetProperty<StringProperty>(SignatureEffectPlugin.PropertyNames.Amount2).Value;
            Amount3 = newToken.GetProperty<Int32Property>(SignatureEffectPlugin.PropertyNames.Amount3).Value;
            System.Drawing.FontFamily tempFont = (System.Drawing.FontFamily)newToken.GetProperty<StaticListChoiceProperty>(SignatureEffectPlugin.PropertyNames.Amount4).Value;
            Amount4 = new System.Drawing.FontFamily(tempFont.Name);
            Amount5 = (byte)(int)newToken.GetProperty<StaticListChoiceProperty>(SignatureEffectPlugin.PropertyNames.Amount5).Value;
            Amount6 = newToken.GetProperty<Int32Property>(SignatureEffectPlugin.PropertyNames.Amount6).Value;
            Amount7 = (byte)(int)newToken.GetProperty<StaticListChoiceProperty>(SignatureEffectPlugin.PropertyNames.Amount7).Value;
            Amount8 = newToken.GetProperty<BooleanProperty>(SignatureEffectPlugin.PropertyNames.Amount8).Value;
            Amount9 = (byte)(int)newToken.GetProperty<StaticListChoiceProperty>(SignatureEffectPlugin.PropertyNames.Amount9).Value;
            // The packed 24-bit integer becomes a ColorBgra; Render later replaces its alpha with
            // Amount11.
            Amount10 = ColorBgra.FromOpaqueInt32(newToken.GetProperty<Int32Property>(SignatureEffectPlugin.PropertyNames.Amount10).Value);
            Amount11 = newToken.GetProperty<Int32Property>(SignatureEffectPlugin.PropertyNames.Amount11).Value;
            Amount12 = ColorBgra.FromOpaqueInt32(newToken.GetProperty<Int32Property>(SignatureEffectPlugin.PropertyNames.Amount12).Value);
            Amount13 = newToken.GetProperty<Int32Property>(SignatureEffectPlugin.PropertyNames.Amount13).Value;
            Amount14 = newToken.GetProperty<BooleanProperty>(SignatureEffectPlugin.PropertyNames.Amount14).Value;
            Amount15 = newToken.GetProperty<BooleanProperty>(SignatureEffectPlugin.PropertyNames.Amount15).Value;
            base.OnSetRenderInfo(newToken, dstArgs, srcArgs);
        }

        /// <summary>
        /// Renders the rectangles of rois from startIndex for length entries, one at a time; an
        /// empty slice returns at once.
        /// </summary>
        protected override void OnRender(Rectangle[] rois, int startIndex, int length)
        {
            if (length == 0)
                return;
            for (int i = startIndex; i < (startIndex + length); ++i)
            {
                Render(DstArgs.Surface, SrcArgs.Surface, rois[i]);
            }
        }

        private void Render(Surface dst, Surface src, Rectangle rect)
        {
            // Placement uses the integer bounding box of the selection, not rect, so every tile
            // agrees on where the stamp sits.
            Rectangle selection = EnvironmentParameters.GetSelection(src.Bounds).GetBoundsInt();
            // The source tile is copied unchanged first, so pixels the stamp does not cover pass
            // through and the stamp lands on top of the original image.
            dst.CopySurface(src, rect.Location, rect);
            // A cancel at this point leaves the tile as a plain copy of the source.
            if (IsCancelRequested) { return; }
            // Personal-signature mode replaces the text, size, font, style, antialias and
            // back-layer choices. It writes the shared fields, so the new values hold for every
            // later tile until OnSetRenderInfo runs again.
            if (Amount1)
            {
                string author = "MelraRio";
                // The year comes from the clock at render time, e.g. "© MelraRio 2024" when
                // rendered that year.
                this.Amount2 = "© " + author + " " + System.DateTime.Now.ToString("yyyy");
                Amount3 = 8;
                Amount4 = new System.Drawing.FontFamily("Tahoma");
                // 0 is Amount5Option1, which the style switch draws as Regular.
                Amount5 = 0;
                Amount8 = true;
                // 1 is Amount9Option2, the four-offset outline in the back colour.
                Amount9 = 1;
            }

            // In image mode Amount2 is a file path. If no file exists there, the mode is switched
            // off for this and later tiles and the path is drawn as text with an error marker,
            // appended only once because Amount15 is now false.
            if (Amount15)
            {
                if (!File.Exists(Amount2))
                {
                    Amount15 = false;
                    this.Amount2 += ":Error!";
                }
            }

            // Alpha comes from the separate transparency properties; for example, an Amount13 of
            // 120 gives the back colour an alpha of 120 out of 255.
            Amount10.A = (byte)Amount11;
            Amount12.A = (byte)Amount13;
            System.Drawing.SolidBrush bColor = new System.Drawing.SolidBrush((System.Drawing.Color)Amount12);
            System.Drawing.SolidBrush fColor = new System.Drawing.SolidBrush((System.Drawing.Color)Amount10);

            // Swap exchanges the roles: the foreground colour then paints the outline or trail,
            // and the back colour paints the main text.
            if (Amount14) {
              bColor = new System.Drawing.SolidBrush((System.Drawing.Color)Amount10);
              fColor = new System.Drawing.SolidBrush((System.Drawing.Color)Amount12);
            }

            // A Graphics over the destination surface; clipping to rect keeps this call from
            // painting outside its own tile.
            System.Drawing.Graphics g = new RenderArgs(dst).Graphics;
            g.Clip = new System.Drawing.Region(rect);
            // With antialias on, smoothing, interpolation and pixel offset are set to high
            // quality. With it off, text is rendered one bit per pixel and grid-fitted, which
            // gives hard edges.
            if (Amount8)
            {
                g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
                g.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.HighQualityBicubic;
                g.PixelOffsetMode = System.Drawing.Drawing2D.PixelOffsetMode.HighQuality;
            }
            else
            {
                g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.Default;
                g.TextRenderingHint = System.Drawing.Text.TextRenderingHint.SingleBitPerPixelGridFit;
            }
            // Regular is kept for Amount5Option1 and for any value outside the enum.
            System.Drawing.FontStyle style = System.Drawing.FontStyle.Regular;
            switch (Amount5)
            {
                case (int)Amount5Options.Amount5Option2:
                    style = System.Drawing.FontStyle.Italic;
                    break;
                case (int)Amount5Options.Amount5Option3:
                    style = System.Drawing.FontStyle.Bold;
                    break;
                case (int)Amount5Options.Amount5Option4:
                    style = System.Drawing.FontStyle.Bold | System.Drawing.FontStyle.Italic;
                    break;
            }
            // If the family lacks the chosen face, the first available of Regular, Bold, Italic
            // and Bold Italic is used. For example, a family with only a bold face that is asked
            // for Italic gets Bold. If none is available, the requested style stays.
            if (!Amount4.IsStyleAvailable(style))
            {
                foreach (System.Drawing.FontStyle s in new[] { System.Drawing.FontStyle.Regular, System.Drawing.FontStyle.Bold, System.Drawing.FontStyle.Italic, System.Drawing.FontStyle.Bold | System.Drawing.FontStyle.Italic })
                {
                    if (Amount4.IsStyleAvailable(s)) { style = s; break; }
                }
            }
            System.Drawing.Font drawFont = new System.Drawing.Font(Amount4, Amount3, style);
            string text = Amount2;
            // MeasureString returns a float size and ToSize truncates it, so the box used for
            // placement can be up to one pixel smaller than the text.
            System.Drawing.Size textSize = g.MeasureString(text, drawFont).ToSize();
            int width = textSize.Width;
            int height = textSize.Height;
            System.Drawing.Bitmap txtImg = null;
            // In image mode the placement box is the image's pixel size; the measured text size is
            // then not used.
            if (Amount15)
            {
                txtImg = (System.Drawing.Bitmap)System.Drawing.Image.FromFile(Amount2);
                width = txtImg.Width;
                height = txtImg.Height;
            }
            // Top-Left (Amount7Option1) and any unlisted value keep both coordinates at the
            // selection corner plus the margin.
            int Left = selection.Left + Amount6;
            int Top = selection.Top + Amount6;
            // Centred axes ignore the margin, and far edges subtract both the box and the margin.
            // Example: for a selection at 0,0 of 800x600, text of 120x20 and a margin of 5,
            // Bottom-Right gives Left 800-120-5 = 675 and Top 600-20-5 = 575, while Top gives Left
            // (800-120)/2 = 340 and Top 5.
            switch (Amount7)
            {
                case (int)Amount7Options.Amount7Option2:
                    Left = (selection.Width - width) / 2 + selection.Left;
                    break;
                case (int)Amount7Options.Amount7Option3:
                    Left = selection.Width - width + selection.Left - Amount6;
                    break;
                case (int)Amount7Options.Amount7Option4:
                    Left = selection.Width - width + selection.Left - Amount6;
                    Top = (selection.Height - height) / 2 + selection.Top;
                    break;
                case (int)Amount7Options.Amount7Option5:
                    Left = selection.Width - width + selection.Left - Amount6;
                    Top = selection.Height - height + selection.Top - Amount6;
                    break;
                case (int)Amount7Options.Amount7Option6:
                    Left = (selection.Width - width) / 2 + selection.Left;
                    Top = selection.Height - height + selection.Top - Amount6;
                    break;
                case (int)Amount7Options.Amount7Option7:
                    Top = selection.Height - height + selection.Top - Amount6;
                    break;
                case (int)Amount7Options.Amount7Option8:
                    Top = (selection.Height - height) / 2 + selection.Top;
                    break;
                case (int)Amount7Options.Amount7Option9:
                    Left = (selection.Width - width) / 2 + selection.Left;
                    Top = (selection.Height - height) / 2 + selection.Top;
                    break;
            }
            // An image is drawn at its own size with no outline or trail. Text draws its
            // back-colour layer first, so the foreground copy ends up on top.
            if (Amount15)
            {
                g.DrawImage(txtImg, Left, Top);
            }
            else
            {
                // Amount9Option1 matches no case, so only the foreground text is drawn.
                switch (Amount9)
                {
                    // Background: four copies, offset one pixel diagonally in each direction, form
                    // an outline around the glyphs.
                    case (int)Amount9Options.Amount9Option2:
                        g.DrawString(text, drawFont, bColor, Left - 1, Top - 1);
                        g.DrawString(text, drawFont, bColor, Left - 1, Top + 1);
                        g.DrawString(text, drawFont, bColor, Left + 1, Top - 1);
                        g.DrawString(text, drawFont, bColor, Left + 1, Top + 1);
                        break;
                    // Trail: copies stepped 1 to 4 pixels down and to the right form a shadow
                    // behind the text.
                    case (int)Amount9Options.Amount9Option3:
                        g.DrawString(text, drawFont, bColor, Left + 1, Top + 1);
                        g.DrawString(text, drawFont, bColor, Left + 2, Top + 2);
                        g.DrawString(text, drawFont, bColor, Left + 3, Top + 3);
                        g.DrawString(text, drawFont, bColor, Left + 4, Top + 4);
                        break;
                }
                g.DrawString(text, drawFont, fColor, Left, Top);
            }

            // The brushes, the Graphics, the font and any loaded image are released at the end of
            // each tile; the fields stay as Render left them.
            bColor.Dispose();
            fColor.Dispose();
            g.Dispose();
            drawFont.Dispose();
            if (txtImg != null) { txtImg.Dispose(); }
        }
    }
}
