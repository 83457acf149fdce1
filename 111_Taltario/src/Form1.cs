/*
 * Hosts a Paint.NET effect configuration dialog where text annotations are placed on a canvas
 * showing the effect's source surface, and the side panels edit whichever annotation the canvas
 * has selected. When the form loads, the source surface is wrapped in a bitmap and given to the
 * canvas, and the two colour pickers are seeded from a default gAnnotater that the form holds.
 * Each control event goes to a small Change_ method, which returns early when nothing is selected
 * and otherwise sets one property on the selected annotation. The OK button stores the canvas's
 * annotated image in CaptureImage.ImageFinal and sets the saver flag before the token is
 * refreshed, so saver reaches the token's Save value. The cancel button clears the flag and
 * closes.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;
using PaintDotNet.Effects;

namespace Taltario
{
    /// <summary>
    /// Dialog class derived from EffectConfigDialog. InitialInitToken supplies the first token, and
    /// the two Init overrides move the saver flag between the token and the dialog. Every control
    /// lives in a backing field that is reached through a virtual property at the end of the class,
    /// and those property setters attach the event handlers.
    /// </summary>
    [DesignerGenerated]
    public class Form1 : EffectConfigDialog
    {
        private int choixtype;
        /// <summary>
        /// Default annotation that acts as a colour source: its line colours seed MonCoul1, and its
        /// gradient colours and lesmulti values seed ColorBlendPicker1. aleagrad and atrnance also
        /// rewrite its gradient colour list before pushing the colours on.
        /// </summary>
        private gAnnotater lesdonnées;
        /// <summary>
        /// Flag copied into the token's Save by InitTokenFromDialog. It starts false in the
        /// constructor, Button3_Click sets it true, and Button5_Click and InitDialogFromToken set
        /// it back to false.
        /// </summary>
        private bool saver;
        /// <summary>
        /// Bitmap over the effect's source surface, stored through ImagePaint in Form1_Load and
        /// handed to the canvas as its image.
        /// </summary>
        private Bitmap orgImg;
        /// <summary>
        /// Container that the tooltip, the image lists and the colour and font pickers are created
        /// with in InitializeComponent; Dispose releases it.
        /// </summary>
        private System.ComponentModel.IContainer components;
        /// <summary>
        /// Control backing fields are hidden from the debugger and marked as accessed through the
        /// property of the same name below. That property's setter moves the event handlers
        /// whenever the control is replaced.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        [AccessedThroughProperty("FlowLayoutPanel1")]
        private FlowLayoutPanel _FlowLayoutPanel1;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        [AccessedThroughProperty("TextBox1")]
        private TextBox _TextBox1;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        [AccessedThroughProperty("Button1")]
        private Button _Button1;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        [AccessedThroughProperty("Button4")]
        private Button _Button4;
        [AccessedThroughProperty("Button2")]
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private Button _Button2;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        [AccessedThroughProperty("Label3")]
        private Label _Label3;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        [AccessedThroughProperty("chkBold")]
        private CheckBox _chkBold;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        [AccessedThroughProperty("chkItalic")]
        private CheckBox _chkItalic;
        [AccessedThroughProperty("tt")]
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private ToolTip _tt;
        [AccessedThroughProperty("ImageList1")]
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private ImageList _ImageList1;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        [AccessedThroughProperty("GFontPicker1")]
        private gFontPicker _GFontPicker1;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        [AccessedThroughProperty("GColorCombo1")]
        private gColorCombo _GColorCombo1;
        [AccessedThroughProperty("GSizer1")]
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private gSizer _GSizer1;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        [AccessedThroughProperty("TPolice")]
        private gSizer _TPolice;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        [AccessedThroughProperty("Label1")]
        private Label _Label1;
        [AccessedThroughProperty("Label4")]
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private Label _Label4;
        [AccessedThroughProperty("Label5")]
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private Label _Label5;
        [AccessedThroughProperty("Label6")]
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private Label _Label6;
        [AccessedThroughProperty("Label7")]
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private Label _Label7;
        [AccessedThroughProperty("TableLayoutPanel1")]
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private TableLayoutPanel _TableLayoutPanel1;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        [AccessedThroughProperty("GCanvas1")]
        private gCanvas _GCanvas1;
        [AccessedThroughProperty("TabControl1")]
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private TabControl _TabControl1;
        [AccessedThroughProperty("TabPage1")]
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private TabPage _TabPage1;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        [AccessedThroughProperty("TabPage2")]
        private TabPage _TabPage2;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        [AccessedThroughProperty("Label13")]
        private Label _Label13;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        [AccessedThroughProperty("Label10")]
        private Label _Label10;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        [AccessedThroughProperty("Label11")]
        private Label _Label11;
        [AccessedThroughProperty("Label12")]
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private Label _Label12;
        [AccessedThroughProperty("RadioButton5")]
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private RadioButton _RadioButton5;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        [AccessedThroughProperty("RadioButton2")]
        private RadioButton _RadioButton2;
        [AccessedThroughProperty("Label2")]
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private Label _Label2;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        [AccessedThroughProperty("Label8")]
        private Label _Label8;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        [AccessedThroughProperty("Label9")]
        private Label _Label9;
        [AccessedThroughProperty("RadioButton6")]
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private RadioButton _RadioButton6;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        [AccessedThroughProperty("RadioButton1")]
        private RadioButton _RadioButton1;
        [AccessedThroughProperty("Button5")]
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private Button _Button5;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        [AccessedThroughProperty("Button3")]
        private Button _Button3;
        [AccessedThroughProperty("CheckBox2")]
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private CheckBox _CheckBox2;
        [AccessedThroughProperty("Button6")]
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private Button _Button6;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        [AccessedThroughProperty("HScrollBar1")]
        private HScrollBar _HScrollBar1;
        [AccessedThroughProperty("Label16")]
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private Label _Label16;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        [AccessedThroughProperty("Label18")]
        private Label _Label18;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        [AccessedThroughProperty("HScrollBar5")]
        private HScrollBar _HScrollBar5;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        [AccessedThroughProperty("Label15")]
        private Label _Label15;
        [AccessedThroughProperty("RadioButton3")]
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private RadioButton _RadioButton3;
        [AccessedThroughProperty("Label17")]
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private Label _Label17;
        [AccessedThroughProperty("RadioButton4")]
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private RadioButton _RadioButton4;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        [AccessedThroughProperty("CheckBox1")]
        private CheckBox _CheckBox1;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        [AccessedThroughProperty("Button7")]
        private Button _Button7;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        [AccessedThroughProperty("Label14")]
        private Label _Label14;
        [AccessedThroughProperty("MonCoul1")]
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private MonCoul _MonCoul1;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        [AccessedThroughProperty("GSizer5")]
        private gSizer _GSizer5;
        [AccessedThroughProperty("GSizer4")]
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private gSizer _GSizer4;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        [AccessedThroughProperty("CmbDir3D")]
        private ComboBox _CmbDir3D;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        [AccessedThroughProperty("GSize3D")]
        private gSizer _GSize3D;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        [AccessedThroughProperty("GCol3D")]
        private gColorCombo _GCol3D;
        [AccessedThroughProperty("ColorBlendPicker1")]
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private ColorBlendPicker _ColorBlendPicker1;
        [AccessedThroughProperty("GEnumBox1")]
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private gEnumBox _GEnumBox1;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        [AccessedThroughProperty("RadioButton7")]
        private RadioButton _RadioButton7;
        [AccessedThroughProperty("GSizeDeg")]
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private gSizer _GSizeDeg;
        [AccessedThroughProperty("GColorCombo3")]
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private gColorCombo _GColorCombo3;
        [AccessedThroughProperty("Label19")]
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private Label _Label19;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        [AccessedThroughProperty("GSizer2")]
        private gSizer _GSizer2;
        [AccessedThroughProperty("Label20")]
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private Label _Label20;
        [AccessedThroughProperty("RadioButton8")]
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private RadioButton _RadioButton8;
        [AccessedThroughProperty("RadioButton9")]
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private RadioButton _RadioButton9;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        [AccessedThroughProperty("Button8")]
        private Button _Button8;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        [AccessedThroughProperty("TabPage3")]
        private TabPage _TabPage3;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        [AccessedThroughProperty("Label22")]
        private Label _Label22;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        [AccessedThroughProperty("GSizer6")]
        private gSizer _GSizer6;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        [AccessedThroughProperty("GSizer3")]
        private gSizer _GSizer3;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        [AccessedThroughProperty("Label21")]
        private Label _Label21;
        [AccessedThroughProperty("RadioButton10")]
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private RadioButton _RadioButton10;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        [AccessedThroughProperty("RadioButton11")]
        private RadioButton _RadioButton11;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        [AccessedThroughProperty("GSizer7")]
        private gSizer _GSizer7;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        [AccessedThroughProperty("ComboBox1")]
        private ComboBox _ComboBox1;
        [AccessedThroughProperty("ImageList2")]
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private ImageList _ImageList2;

        /// <summary>
        /// Builds the first token with false, the same value saver holds until OK is pressed.
        /// </summary>
        protected override void InitialInitToken()
        {
            this.theEffectToken = (EffectConfigToken)new LesObjets(false);
        }

        /// <summary>
        /// Copies saver into the token. Button3_Click sets saver to true before calling
        /// FinishTokenUpdate, so the refreshed token receives true.
        /// </summary>
        protected override void InitTokenFromDialog()
        {
            ((LesObjets)this.EffectToken).Save = this.saver;
        }

        /// <summary>
        /// Casts the incoming token but reads nothing from it, so the dialog reopens with saver
        /// false and its controls at their designer values. A token of any other type makes the
        /// cast throw InvalidCastException.
        /// </summary>
        protected override void InitDialogFromToken(EffectConfigToken effectToken)
        {
            LesObjets lesObjets = (LesObjets)effectToken;
            this.saver = false;
        }

        /// <summary>
        /// Write-only property. Form1_Load uses it to store the source bitmap before the same
        /// bitmap is given to the canvas.
        /// </summary>
        public Bitmap ImagePaint
        {
            set
            {
                this.orgImg = value;
            }
        }

        /// <summary>
        /// Load is hooked and lesdonnées is created before InitializeComponent builds the controls,
        /// so the colour source already exists when Load later seeds the pickers from it.
        /// </summary>
        public Form1()
        {
            this.Load += new EventHandler(this.Form1_Load);
            this.lesdonnées = new gAnnotater();
            this.saver = false;
            this.InitializeComponent();
        }

        /// <summary>
        /// Fills line-colour slots 0 to 7 of MonCoul1, eight slots to match GSizer4's maximum of 8
        /// lines, and copies each one to the selected annotation. With CheckBox2 ticked, slots
        /// alternate between the first two colours: slot 5 is odd and gets colour 1, slot 6 gets
        /// colour 0, and slots 0 and 1 are rewritten with themselves. Unticked, each slot gets an
        /// opaque random colour. Random.Next(255) returns 0 to 254, so no channel reaches 255.
        /// </summary>
        private void raleatoire()
        {
            Random random = new Random();
            int TopVal = 0;
            do
            {
                if (this.CheckBox2.Checked)
                    this.MonCoul1.SetColor(TopVal % 2 == 0 ? this.MonCoul1.GetColor(0) : this.MonCoul1.GetColor(1), TopVal);
                else
                    this.MonCoul1.SetColor(Color.FromArgb(byte.MaxValue, random.Next((int)byte.MaxValue), random.Next((int)byte.MaxValue), random.Next((int)byte.MaxValue)), TopVal);
                // Reads the slot back from MonCoul1 instead of reusing the computed colour, so the
                // annotation receives exactly what the picker stored.
                this.Change_lesLignesCouleur(this.MonCoul1.GetColor(TopVal), TopVal);
                checked { ++TopVal; }
            }
            while (TopVal <= 7);
            // Repaints the picker once, after all eight slots have changed.
            this.MonCoul1.RefreshColorPicker();
        }

        /// <summary>
        /// Walks gradient positions 2 to 18 of lesdonnées.mescoules. With CheckBox1 ticked, it
        /// calls Insert at each position with entry 0 for even positions and entry 1 for odd ones:
        /// position 4 gets entry 0 and position 7 gets entry 1. In both cases the entry now at that
        /// position is sent to the selected annotation. Finally it passes GSizer1's value to
        /// Change_legradient and reloads the blend picker through recolore.
        /// </summary>
        private void atrnance()
        {
            // Starting at 2 leaves entries 0 and 1 in place, because they supply the two
            // alternating colours.
            int Val = 2;
            do
            {
                if (this.CheckBox1.Checked)
                    this.lesdonnées.mescoules.Insert(Val, Val % 2 == 0 ? this.lesdonnées.mescoules[0] : this.lesdonnées.mescoules[1]);
                this.Change_TouteCoulDegrade(Val, this.lesdonnées.mescoules[Val]);
                checked { ++Val; }
            }
            while (Val <= 18);
            this.Change_legradient(this.GSizer1.Value);
            this.recolore();
        }

        /// <summary>
        /// Rebuilds gradient positions 0 to 18 of lesdonnées.mescoules with Insert and pushes each
        /// position to the selected annotation. With CheckBox1 ticked, positions 0 and 1 stay as
        /// they are and later positions take entry 0 or 1 by parity: position 8 gets entry 0 and
        /// position 11 gets entry 1. Unticked, every position from 0 on gets an opaque random
        /// colour with channels 0 to 254. The method ends by sending GSizeDeg's count and reloading
        /// ColorBlendPicker1.
        /// </summary>
        private void aleagrad()
        {
            Random random = new Random();
            int TopVal = 0;
            do
            {
                if (this.CheckBox1.Checked)
                {
                    // Positions 0 and 1 are the sources of the alternation, so they are skipped.
                    if (TopVal > 1)
                        this.lesdonnées.mescoules.Insert(TopVal, TopVal % 2 == 0 ? this.lesdonnées.mescoules[0] : this.lesdonnées.mescoules[1]);
                }
                else
                    this.lesdonnées.mescoules.Insert(TopVal, Color.FromArgb(byte.MaxValue, random.Next((int)byte.MaxValue), random.Next((int)byte.MaxValue), random.Next((int)byte.MaxValue)));
                this.Change_TouteCoulDegrade(TopVal, this.lesdonnées.mescoules[TopVal]);
                checked { ++TopVal; }
            }
            while (TopVal <= 18);
            // Sends GSizeDeg's value, 2 to 19 in the designer, as the annotation's LeCompte after
            // all 19 positions are written.
            this.Change_legradient(this.GSizeDeg.Value);
            this.recolore();
        }

        /// <summary>
        /// Copies the default annotation's line colours 0 to 10 into MonCoul1 slots 0 to 10. It
        /// writes eleven slots, while raleatoire fills only 0 to 7, and it never touches the
        /// selected annotation.
        /// </summary>
        private void upcolore()
        {
            int TopVal = 0;
            do
            {
                this.MonCoul1.SetColor(this.lesdonnées.get__mescouls(TopVal), TopVal);
                checked { ++TopVal; }
            }
            while (TopVal <= 10);
        }

        /// <summary>
        /// Loads twenty blend entries, 0 to 19, from lesdonnées into ColorBlendPicker1, pairing
        /// each colour with the lesmulti value at the same index. It then invalidates the picker so
        /// it repaints with the new entries. Form1_Load calls it once to seed the picker, and
        /// aleagrad and atrnance call it after rewriting the colours.
        /// </summary>
        private void recolore()
        {
            int TopVal = 0;
            do
            {
                this.ColorBlendPicker1.SetColor(TopVal, this.lesdonnées.get__mescoules(TopVal), this.lesdonnées.lesmulti[TopVal]);
                checked { ++TopVal; }
            }
            while (TopVal <= 19);
            this.ColorBlendPicker1.Invalidate();
        }

        /// <summary>
        /// Runs from the Load event hooked in the constructor. The source surface becomes orgImg,
        /// the canvas shows it at zoom 1.0, and both colour pickers are seeded from lesdonnées.
        /// </summary>
        private void Form1_Load(object sender, EventArgs e)
        {
            this.ImagePaint = this.EffectSourceSurface.CreateAliasedBitmap();
            this.GCanvas1.Image = (Image)this.orgImg;
            this.GCanvas1.ZoomFactor = 1.0;
            this.upcolore();
            this.recolore();
        }

        /// <summary>
        /// Owner-draw for the 3D direction list. It draws the ImageList1 picture with the same
        /// index as the item at the item's top-left corner; the items NO to S follow the image keys
        /// NO.png to Sud.png in order. Index is -1 when there is no item to draw, and that value
        /// would be out of range for Images. Only the picture is drawn, never the item text.
        /// </summary>
        private void CmbDir3D_DrawItem(object sender, DrawItemEventArgs e)
        {
            if (e.Index == -1)
                return;
            e.Graphics.DrawImage(this.ImageList1.Images[e.Index], (float)e.Bounds.Left, (float)e.Bounds.Top);
        }

        /// <summary>
        /// Called for each item because the combo is OwnerDrawVariable; every item gets the size of
        /// one ImageList1 image.
        /// </summary>
        private void CmbDir3D_MeasureItem(object sender, MeasureItemEventArgs e)
        {
            e.ItemHeight = this.ImageList1.ImageSize.Height;
            e.ItemWidth = this.ImageList1.ImageSize.Width;
        }

        /// <summary>
        /// Asks the canvas to add an annotation carrying the text box contents. IsNothing is true
        /// only for a null reference, so an empty string still gets through.
        /// </summary>
        private void Button1_Click(object sender, EventArgs e)
        {
            if (Information.IsNothing((object)this.TextBox1.Text))
                return;
            this.GCanvas1.AddAnotation(this.TextBox1.Text);
        }

        /// <summary>
        /// The canvas decides which annotation to delete; the form keeps no list of annotations of
        /// its own.
        /// </summary>
        private void Button2_Click(object sender, EventArgs e)
        {
            this.GCanvas1.DeleteAnnotation();
        }

        /// <summary>
        /// When the canvas reports a selection, loads that annotation's text and font into the
        /// toolbar, with SkipBuild raised for the whole sync. If the picker already shows the same
        /// font name, only the bold and italic buttons are synced. Otherwise the picker's text is
        /// changed, and if that raises SelectedIndexChanged, Change_Font updates the style buttons
        /// and rebuilds the font while SkipBuild is still true.
        /// </summary>
        private void GCanvas1_IsSelected(object sender)
        {
            this.GCanvas1.CurrgAnnotater.SkipBuild = true;
            this.TextBox1.Text = this.GCanvas1.CurrgAnnotater.Text;
            // CompareString with false makes a case-sensitive binary comparison, returning 0 only
            // for identical names.
            if (Operators.CompareString(this.GFontPicker1.Text, this.GCanvas1.CurrgAnnotater.Font.Name, false) == 0)
                this.UpdateStylebuttons(this.GCanvas1.CurrgAnnotater.Font.Style);
            else
                this.GFontPicker1.Text = this.GCanvas1.CurrgAnnotater.Font.Name;
            this.GCanvas1.CurrgAnnotater.SkipBuild = false;
        }

        /// <summary>
        /// Replaces the selected annotation's text through Change_Text. Unlike Button1, it creates
        /// nothing and does nothing when no annotation is selected.
        /// </summary>
        private void Button4_Click(object sender, EventArgs e)
        {
            if (Information.IsNothing((object)this.TextBox1.Text))
                return;
            this.Change_Text(this.TextBox1.Text);
        }

        /// <summary>
        /// Turns one style bit on or off for the selected annotation: Add ORs the bit in, and
        /// otherwise AND NOT masks it out. From Bold|Italic, removing Italic leaves Bold; from
        /// Regular, adding Bold gives Bold. The result passes through FixFontStyle, so a family
        /// without a regular face still gets a face it has, and a new Font with the same family and
        /// size replaces the old one.
        /// </summary>
        private void ChangeFontStyle(FontStyle Style, bool Add)
        {
            if (Information.IsNothing((object)this.GCanvas1.CurrgAnnotater))
                return;
            Font font = this.GCanvas1.CurrgAnnotater.Font;
            FontStyle FS = font.Style;
            FontStyle fontStyle = Add ? FS | Style : FS & ~Style;
            this.GCanvas1.CurrgAnnotater.Font = new Font(font.FontFamily, font.Size, this.FixFontStyle(font, fontStyle));
            this.Invalidate();
        }

        /// <summary>
        /// Overload taking a family name. new FontFamily throws ArgumentException when no installed
        /// family has that name.
        /// </summary>
        public FontStyle FixFontStyle(string FN, FontStyle FS)
        {
            return this.FixFontStyleFunc(new FontFamily(FN), FS);
        }

        /// <summary>
        /// Overload for an existing Font that checks against that font's family.
        /// </summary>
        public FontStyle FixFontStyle(Font FNT, FontStyle FS)
        {
            return this.FixFontStyleFunc(FNT.FontFamily, FS);
        }

        /// <summary>
        /// Returns the style unchanged when the family has a regular face. Otherwise it ORs in the
        /// first face the family offers, trying Bold, then Italic, then Bold|Italic, and ticks the
        /// matching toolbar buttons to show the forced style. For example, a bold-only family with
        /// FS Regular returns Bold and checks chkBold. A family offering none of these faces gets
        /// FS back unchanged.
        /// </summary>
        public FontStyle FixFontStyleFunc(FontFamily FF, FontStyle FS)
        {
            if (!FF.IsStyleAvailable(FontStyle.Regular))
            {
                if (FF.IsStyleAvailable(FontStyle.Bold))
                {
                    FS |= FontStyle.Bold;
                    // Setting Checked raises CheckedChanged, not Click. The style buttons are
                    // wired to Click, so this write does not call ChangeFontStyle again.
                    this.chkBold.Checked = true;
                }
                else if (FF.IsStyleAvailable(FontStyle.Italic))
                {
                    FS |= FontStyle.Italic;
                    this.chkItalic.Checked = true;
                }
                else if (FF.IsStyleAvailable(FontStyle.Bold | FontStyle.Italic))
                {
                    FS = FS | FontStyle.Italic | FontStyle.Bold;
                    this.chkItalic.Checked = true;
                    this.chkBold.Checked = true;
                }
            }
            return FS;
        }

        /// <summary>
        /// An auto-checking CheckBox has already toggled by the time Click is raised, so Checked is
        /// the requested state: true adds Bold and false removes it.
        /// </summary>
        private void chkBold_Click(object sender, EventArgs e)
        {
            this.ChangeFontStyle(FontStyle.Bold, ((CheckBox)sender).Checked);
        }

        /// <summary>
        /// Same handling as the bold button, for the italic bit.
        /// </summary>
        private void chkItalic_Click(object sender, EventArgs e)
        {
            this.ChangeFontStyle(FontStyle.Italic, ((CheckBox)sender).Checked);
        }

        /// <summary>
        /// A local variable is needed because Change_Font takes its argument by reference, and a
        /// property cannot be passed by ref.
        /// </summary>
        private void GFontPicker1_SelectedIndexChanged(object sender, EventArgs e)
        {
            Font Val = this.GFontPicker1.SelectedFont;
            this.Change_Font(ref Val);
        }

        /// <summary>
        /// Reads TPolice.Value, an integer from 12 to 144 in the designer, as the new point size.
        /// </summary>
        private void TPolice_ValueChanged(object sender, int Value, float ValueAdj)
        {
            this.Change_TextSize(this.TPolice.Value);
        }

        /// <summary>
        /// Every Change_ method follows this shape: it returns when the canvas has no selected
        /// annotation and otherwise writes one property, so controls can be moved before anything
        /// is selected. This one stores the hatch style picked in GEnumBox1.
        /// </summary>
        private void Change_Style(HatchStyle Val)
        {
            if (Information.IsNothing((object)this.GCanvas1.CurrgAnnotater))
                return;
            this.GCanvas1.CurrgAnnotater.lestyle = Val;
        }

        /// <summary>
        /// Writes gradient colour Val through set__mescoules, the same store that
        /// Change_laCoulBlend writes. aleagrad and atrnance call it for each position they rebuild.
        /// </summary>
        private void Change_TouteCoulDegrade(int Val, Color TopVal)
        {
            if (Information.IsNothing((object)this.GCanvas1.CurrgAnnotater))
                return;
            this.GCanvas1.CurrgAnnotater.set__mescoules(Val, TopVal);
        }

        /// <summary>
        /// Writes the blend colour through set_unecoule. ColorBlendPicker1_ColorChanged calls it
        /// together with Change_laCoulBlend for the same stop.
        /// </summary>
        private void Change_CoulDegrade(int Val, Color TopVal)
        {
            if (Information.IsNothing((object)this.GCanvas1.CurrgAnnotater))
                return;
            this.GCanvas1.CurrgAnnotater.set_unecoule(Val, TopVal);
        }

        /// <summary>
        /// Stores a stop position through the annotation's indexer. Here Val is the float position
        /// and TopVal is the stop index.
        /// </summary>
        private void Change_Positionr(float Val, int TopVal)
        {
            if (Information.IsNothing((object)this.GCanvas1.CurrgAnnotater))
                return;
            this.GCanvas1.CurrgAnnotater[TopVal] = Val;
        }

        /// <summary>
        /// Sets the gradient direction from HScrollBar1, whose designer range is 0 to 360.
        /// </summary>
        private void Change_sensdeg(int Val)
        {
            if (Information.IsNothing((object)this.GCanvas1.CurrgAnnotater))
                return;
            this.GCanvas1.CurrgAnnotater.SensDegrades = Val;
        }

        /// <summary>
        /// Sets the gradient size from HScrollBar5, which has minimum 1 and the default maximum of
        /// 100.
        /// </summary>
        private void Change_tailledeg(int Val)
        {
            if (Information.IsNothing((object)this.GCanvas1.CurrgAnnotater))
                return;
            this.GCanvas1.CurrgAnnotater.TailleDegrades = Val;
        }

        /// <summary>
        /// Writes line colour TopVal. raleatoire calls it for slots 0 to 7.
        /// </summary>
        private void Change_lesLignesCouleur(Color Val, int TopVal)
        {
            if (Information.IsNothing((object)this.GCanvas1.CurrgAnnotater))
                return;
            this.GCanvas1.CurrgAnnotater.set__mescouls(TopVal, Val);
        }

        /// <summary>
        /// LeCompte receives a colour count. Most callers pass GSizeDeg's value (2 to 19); atrnance
        /// passes GSizer1's value.
        /// </summary>
        private void Change_legradient(int Val)
        {
            if (Information.IsNothing((object)this.GCanvas1.CurrgAnnotater))
                return;
            this.GCanvas1.CurrgAnnotater.LeCompte = Val;
        }

        /// <summary>
        /// Sets the fill colour of the text from GColorCombo1.
        /// </summary>
        private void Change_TextColor(Color Val)
        {
            if (Information.IsNothing((object)this.GCanvas1.CurrgAnnotater))
                return;
            this.GCanvas1.CurrgAnnotater.TextColor = Val;
        }

        /// <summary>
        /// The texture colour from GColorCombo3 is written to the annotation's BackColor.
        /// </summary>
        private void Change_TextureColor(Color Val)
        {
            if (Information.IsNothing((object)this.GCanvas1.CurrgAnnotater))
                return;
            this.GCanvas1.CurrgAnnotater.BackColor = Val;
        }

        /// <summary>
        /// Direction3D receives the CmbDir3D index, 0 to 7 in the order NO, NE, SE, SO, O, E, N, S.
        /// </summary>
        private void Change_Direction(int Val)
        {
            if (Information.IsNothing((object)this.GCanvas1.CurrgAnnotater))
                return;
            this.GCanvas1.CurrgAnnotater.Direction3D = Val;
        }

        /// <summary>
        /// Size3D receives GSize3D's value, 4 to 60 in the designer.
        /// </summary>
        private void Change_Profondeur(int Val)
        {
            if (Information.IsNothing((object)this.GCanvas1.CurrgAnnotater))
                return;
            this.GCanvas1.CurrgAnnotater.Size3D = Val;
        }

        /// <summary>
        /// The text is assigned as given, including an empty string.
        /// </summary>
        private void Change_Text(string Val)
        {
            if (Information.IsNothing((object)this.GCanvas1.CurrgAnnotater))
                return;
            this.GCanvas1.CurrgAnnotater.Text = Val;
        }

        /// <summary>
        /// The colour chosen for 3D or glow in GCol3D is stored as TextOutlineColor.
        /// </summary>
        private void Change_TextOutlineColor(Color Val)
        {
            if (Information.IsNothing((object)this.GCanvas1.CurrgAnnotater))
                return;
            this.GCanvas1.CurrgAnnotater.TextOutlineColor = Val;
        }

        /// <summary>
        /// Reads MonCoul1.LeCX, the slot being edited, before the null check, and writes the colour
        /// to that same slot of the annotation.
        /// </summary>
        private void Change_LigneCouleur(Color Val)
        {
            int LeCX = this.MonCoul1.LeCX;
            if (Information.IsNothing((object)this.GCanvas1.CurrgAnnotater))
                return;
            this.GCanvas1.CurrgAnnotater.set__mescouls(LeCX, Val);
        }

        /// <summary>
        /// Reads LeP1, the active stop of the blend picker, and writes the colour to the same index
        /// of set__mescoules.
        /// </summary>
        private void Change_laCoulBlend(Color Val)
        {
            int leP1 = this.ColorBlendPicker1.LeP1;
            if (Information.IsNothing((object)this.GCanvas1.CurrgAnnotater))
                return;
            this.GCanvas1.CurrgAnnotater.set__mescoules(leP1, Val);
        }

        /// <summary>
        /// Line thickness comes from GSizer5, 2 to 32.
        /// </summary>
        private void Change_LargeurLigne(int Val)
        {
            if (Information.IsNothing((object)this.GCanvas1.CurrgAnnotater))
                return;
            this.GCanvas1.CurrgAnnotater.Epaisseurligne = Val;
        }

        /// <summary>
        /// Line count comes from GSizer4, 1 to 8.
        /// </summary>
        private void Change_Nombreligne(int Val)
        {
            if (Information.IsNothing((object)this.GCanvas1.CurrgAnnotater))
                return;
            this.GCanvas1.CurrgAnnotater.Nombreligne = Val;
        }

        /// <summary>
        /// Casts the integer straight to eTextType. The radio handlers pass 0 to 5, and a C# enum
        /// cast does not check that the value is a defined member.
        /// </summary>
        private void Change_TextType(int Val)
        {
            if (Information.IsNothing((object)this.GCanvas1.CurrgAnnotater))
                return;
            this.GCanvas1.CurrgAnnotater.TextType = (gAnnotater.eTextType)Val;
        }

        /// <summary>
        /// Rebuilds the annotation font from the chosen family. The size comes from TPolice rather
        /// than from the picked font, and the current style is corrected for the new family by
        /// FixFontStyle. The style buttons are synced before the font is assigned. For example,
        /// with TPolice at 48, switching to a family that has no regular face keeps size 48 and may
        /// add Bold or Italic.
        /// </summary>
        private void Change_Font(ref Font Val)
        {
            if (Information.IsNothing((object)this.GCanvas1.CurrgAnnotater))
                return;
            FontStyle style = this.FixFontStyle(Val, this.GCanvas1.CurrgAnnotater.Font.Style);
            this.UpdateStylebuttons(style);
            this.GCanvas1.CurrgAnnotater.Font = new Font(Val.FontFamily, (float)this.TPolice.Value, style);
        }

        /// <summary>
        /// ORing a bit into a style leaves it unchanged only when the bit is already set, so each
        /// line is a bit test. Bold|Italic ticks both buttons. Regular (0) ticks neither, because
        /// 0|Bold is Bold, which differs from 0.
        /// </summary>
        private void UpdateStylebuttons(FontStyle tFontStyle)
        {
            this.chkBold.Checked = (tFontStyle | FontStyle.Bold) == tFontStyle;
            this.chkItalic.Checked = (tFontStyle | FontStyle.Italic) == tFontStyle;
        }

        /// <summary>
        /// Keeps family and style and changes only the size. This Font constructor takes the size
        /// in points, and a new Font is built because Font properties are read-only.
        /// </summary>
        private void Change_TextSize(int Val)
        {
            if (Information.IsNothing((object)this.GCanvas1.CurrgAnnotater))
                return;
            this.GCanvas1.CurrgAnnotater.Font = new Font(this.GCanvas1.CurrgAnnotater.Font.FontFamily, (float)Val, this.GCanvas1.CurrgAnnotater.Font.Style);
        }

        /// <summary>
        /// QuelEffet receives 0, 1 or 2 from the texture radio buttons labelled Aucun, Texture and
        /// Dégrader.
        /// </summary>
        private void Change_valeurtexture(int Val)
        {
            if (Information.IsNothing((object)this.GCanvas1.CurrgAnnotater))
                return;
            this.GCanvas1.CurrgAnnotater.QuelEffet = (gAnnotater.EffetTexte)Val;
        }

        /// <summary>
        /// Opacity in percent, 0 to 100 from GSizer1.
        /// </summary>
        private void Change_TextOpacity(int Val)
        {
            if (Information.IsNothing((object)this.GCanvas1.CurrgAnnotater))
                return;
            this.GCanvas1.CurrgAnnotater.TextOpacity = Val;
        }

        /// <summary>
        /// Receives 0 from RadioButton10 (Normal) and 1 from RadioButton11 (character spacing).
        /// </summary>
        private void Change_Kerning(int Val)
        {
            if (Information.IsNothing((object)this.GCanvas1.CurrgAnnotater))
                return;
            this.GCanvas1.CurrgAnnotater.Kerning = (gAnnotater.eKerning)Val;
        }

        /// <summary>
        /// First-letter spacing from GSizer3, -20 to 40.
        /// </summary>
        private void Change_Premlettre(int Val)
        {
            if (Information.IsNothing((object)this.GCanvas1.CurrgAnnotater))
                return;
            this.GCanvas1.CurrgAnnotater.Premlettre = Val;
        }

        /// <summary>
        /// Spacing for all letters, taken as a float from GSizer6's adjusted value. GSizer6 has the
        /// same -20 to 40 range as GSizer3.
        /// </summary>
        private void Change_TouteLettre(float Val)
        {
            if (Information.IsNothing((object)this.GCanvas1.CurrgAnnotater))
                return;
            this.GCanvas1.CurrgAnnotater.TouteLettre = Val;
        }

        /// <summary>
        /// WarpStrength comes from GSizer7, 0 to 100, and starts at 75.
        /// </summary>
        private void Change_Largwarp(int Val)
        {
            if (Information.IsNothing((object)this.GCanvas1.CurrgAnnotater))
                return;
            this.GCanvas1.CurrgAnnotater.WarpStrength = Val;
        }

        /// <summary>
        /// Receives ComboBox1's index, 0 to 9, cast to eWarpType.
        /// </summary>
        private void Change_WarpType(int Val)
        {
            if (Information.IsNothing((object)this.GCanvas1.CurrgAnnotater))
                return;
            this.GCanvas1.CurrgAnnotater.WarpType = (gAnnotater.eWarpType)Val;
        }

        /// <summary>
        /// Uses the handler's Value argument as the opacity percentage.
        /// </summary>
        private void GSizer1_ValueChanged(object sender, int Value, float ValueAdj)
        {
            this.Change_TextOpacity(Value);
        }

        /// <summary>
        /// Color.FromName does not throw for an unknown name; it returns a colour with zero alpha,
        /// which then becomes the text colour.
        /// </summary>
        private void GColorCombo1_SelectedIndexChanged(object sender, EventArgs e)
        {
            this.Change_TextColor(Color.FromName(this.GColorCombo1.Text));
        }

        /// <summary>
        /// Hover preview: the colour under the pointer is applied at once, so moving over the list
        /// recolours the annotation before any item is chosen.
        /// </summary>
        private void GColorCombo1_HoverSelect(object sender, string ColorText, Color ColorValue)
        {
            this.Change_TextColor(ColorValue);
        }

        /// <summary>
        /// CheckedChanged fires on the button losing the check as well as on the one gaining it.
        /// Returning when unchecked makes only the newly chosen button send its type, here 0 for
        /// Normal, which is also the button checked in the designer.
        /// </summary>
        private void RadioButton6_CheckedChanged(object sender, EventArgs e)
        {
            if (!this.RadioButton6.Checked)
                return;
            this.Change_TextType(0);
        }

        /// <summary>
        /// Texte3D sends type 1.
        /// </summary>
        private void RadioButton1_CheckedChanged(object sender, EventArgs e)
        {
            if (!this.RadioButton1.Checked)
                return;
            this.Change_TextType(1);
        }

        /// <summary>
        /// Multi-line text sends type 2.
        /// </summary>
        private void RadioButton2_CheckedChanged(object sender, EventArgs e)
        {
            if (!this.RadioButton2.Checked)
                return;
            this.Change_TextType(2);
        }

        /// <summary>
        /// Multi-colour text sends type 3.
        /// </summary>
        private void RadioButton5_CheckedChanged(object sender, EventArgs e)
        {
            if (!this.RadioButton5.Checked)
                return;
            this.Change_TextType(3);
        }

        /// <summary>
        /// Glow (Lueur) sends type 4. It shares the colour, size and direction controls labelled
        /// for 3D or glow.
        /// </summary>
        private void RadioButton8_CheckedChanged(object sender, EventArgs e)
        {
            if (!this.RadioButton8.Checked)
                return;
            this.Change_TextType(4);
        }

        /// <summary>
        /// Applies the named 3D or glow colour. An unknown name gives a zero-alpha colour rather
        /// than an exception.
        /// </summary>
        private void GCol3D_SelectedIndexChanged(object sender, EventArgs e)
        {
            this.Change_TextOutlineColor(Color.FromName(this.GCol3D.Text));
        }

        /// <summary>
        /// Previews the 3D or glow colour while the pointer moves over the list.
        /// </summary>
        private void GCol3D_HoverSelect(object sender, string ColorText, Color ColorValue)
        {
            this.Change_TextOutlineColor(ColorValue);
        }

        /// <summary>
        /// Sends the 3D depth from the event's Value.
        /// </summary>
        private void GSize3D_ValueChanged(object sender, int Value, float ValueAdj)
        {
            this.Change_Profondeur(Value);
        }

        /// <summary>
        /// Sends the selected direction index to the annotation.
        /// </summary>
        private void CmbDir3D_SelectedIndexChanged(object sender, EventArgs e)
        {
            this.Change_Direction(this.CmbDir3D.SelectedIndex);
        }

        /// <summary>
        /// After a slot is edited, reads LeCX and sends that slot's colour to the same slot of the
        /// annotation through Change_LigneCouleur.
        /// </summary>
        private void MonCoul1_laValuesChanged(object sender, EventArgs e)
        {
            this.Change_LigneCouleur(this.MonCoul1.GetColor(this.MonCoul1.LeCX));
        }

        /// <summary>
        /// Copies the line count into MonCoul1.LeW (8 in the designer, the sizer's maximum) and
        /// then sends it to the annotation.
        /// </summary>
        private void GSizer4_ValueChanged(object sender, int Value, float ValueAdj)
        {
            this.MonCoul1.LeW = this.GSizer4.Value;
            this.Change_Nombreligne(this.GSizer4.Value);
        }

        /// <summary>
        /// Sends the line thickness read from the control rather than from the event argument.
        /// </summary>
        private void GSizer5_ValueChanged(object sender, int Value, float ValueAdj)
        {
            this.Change_LargeurLigne(this.GSizer5.Value);
        }

        /// <summary>
        /// Regenerates all eight line colours, either alternating or random depending on CheckBox2.
        /// </summary>
        private void Button6_Click(object sender, EventArgs e)
        {
            this.raleatoire();
        }

        /// <summary>
        /// Ticking or unticking the alternation box regenerates the colours immediately:
        /// alternating when it is now ticked, random when it is not.
        /// </summary>
        private void CheckBox2_Click(object sender, EventArgs e)
        {
            this.raleatoire();
        }

        /// <summary>
        /// Texture mode 0, no texture. This button is the one checked in the designer.
        /// </summary>
        private void RadioButton7_CheckedChanged(object sender, EventArgs e)
        {
            if (!this.RadioButton7.Checked)
                return;
            this.Change_valeurtexture(0);
        }

        /// <summary>
        /// Texture mode 1, hatch texture.
        /// </summary>
        private void RadioButton3_CheckedChanged(object sender, EventArgs e)
        {
            if (!this.RadioButton3.Checked)
                return;
            this.Change_valeurtexture(1);
        }

        /// <summary>
        /// Sends GSizeDeg's count before the checked test, so it runs when this button is unchecked
        /// too. Only checking the button switches the effect to 2, the gradient.
        /// </summary>
        private void RadioButton4_CheckedChanged(object sender, EventArgs e)
        {
            this.Change_legradient(this.GSizeDeg.Value);
            if (!this.RadioButton4.Checked)
                return;
            this.Change_valeurtexture(2);
        }

        /// <summary>
        /// Enum.Parse turns the displayed name into a HatchStyle member; for example "Horizontal"
        /// gives HatchStyle.Horizontal, value 0. Text that is not a member name makes it throw
        /// ArgumentException. The value goes through Conversions.ToInteger before it is cast back
        /// to HatchStyle.
        /// </summary>
        private void GEnumBox1_SelectedIndexChanged(object sender, EventArgs e)
        {
            this.Change_Style((HatchStyle)Conversions.ToInteger(Enum.Parse(typeof(HatchStyle), this.GEnumBox1.Text)));
        }

        /// <summary>
        /// Applies the named texture colour. An unknown name gives a zero-alpha colour.
        /// </summary>
        private void GColorCombo3_SelectedIndexChanged(object sender, EventArgs e)
        {
            this.Change_TextureColor(Color.FromName(this.GColorCombo3.Text));
        }

        /// <summary>
        /// Previews the texture colour while the pointer moves over the list.
        /// </summary>
        private void GColorCombo3_HoverSelect(object sender, string ColorText, Color ColorValue)
        {
            this.Change_TextureColor(ColorValue);
        }

        /// <summary>
        /// Keeps the picker's W equal to the colour count (both start at 9) and sends the count to
        /// the annotation.
        /// </summary>
        private void GSizeDeg_ValueChanged(object sender, int Value, float ValueAdj)
        {
            this.ColorBlendPicker1.W = this.GSizeDeg.Value;
            this.Change_legradient(Value);
        }

        /// <summary>
        /// Sends the position of the active stop LeP1 to the annotation under the same index.
        /// </summary>
        private void ColorBlendPicker1_PositionChanged(object sender, EventArgs e)
        {
            this.Change_Positionr(this.ColorBlendPicker1.GetPosition(this.ColorBlendPicker1.LeP1), this.ColorBlendPicker1.LeP1);
        }

        /// <summary>
        /// Writes the changed colour into both of the annotation's colour stores for stop LeP1,
        /// then repaints the picker.
        /// </summary>
        private void ColorBlendPicker1_ColorChanged(object sender, EventArgs e)
        {
            this.Change_CoulDegrade(this.ColorBlendPicker1.LeP1, this.ColorBlendPicker1.GetColor(this.ColorBlendPicker1.LeP1));
            this.Change_laCoulBlend(this.ColorBlendPicker1.GetColor(this.ColorBlendPicker1.LeP1));
            this.ColorBlendPicker1.Invalidate();
        }

        /// <summary>
        /// Sends the count, then aleagrad rebuilds the colours and sends the same GSizeDeg count
        /// again.
        /// </summary>
        private void Button7_Click(object sender, EventArgs e)
        {
            this.Change_legradient(this.GSizeDeg.Value);
            this.aleagrad();
        }

        /// <summary>
        /// Changing the alternation box rebuilds the gradient at once, alternating when it is
        /// ticked and random when it is not.
        /// </summary>
        private void CheckBox1_Click(object sender, EventArgs e)
        {
            this.Change_legradient(this.GSizeDeg.Value);
            this.aleagrad();
        }

        /// <summary>
        /// A scroll bar can be dragged only up to Maximum − LargeChange + 1, so with the default
        /// LargeChange of 10 the user reaches 351 at most.
        /// </summary>
        private void HScrollBar1_ValueChanged(object sender, EventArgs e)
        {
            this.Change_sensdeg(this.HScrollBar1.Value);
        }

        /// <summary>
        /// By the same scroll-bar rule, the user reaches 91 at most from the default maximum of
        /// 100.
        /// </summary>
        private void HScrollBar5_ValueChanged(object sender, EventArgs e)
        {
            this.Change_tailledeg(this.HScrollBar5.Value);
        }

        /// <summary>
        /// Zoom uses the adjusted float, not the integer Value. The designer pairs Value 100 with
        /// ValueAdjusted 1 and precision e100 over a range of 40 to 300.
        /// </summary>
        private void GSizer2_ValueChanged(object sender, int Value, float ValueAdj)
        {
            this.GCanvas1.ZoomFactor = (double)ValueAdj;
        }

        /// <summary>
        /// OK: resets the zoom, publishes the annotated image, refreshes the token with saver true,
        /// and closes with DialogResult.OK.
        /// </summary>
        private void Button3_Click(object sender, EventArgs e)
        {
            // Resets the zoom slider's adjusted value to 1 before the annotated image is read from
            // the canvas.
            this.GSizer2.ValueAdjusted = 1f;
            // Must come before FinishTokenUpdate so that InitTokenFromDialog copies true into the
            // token.
            this.saver = true;
            // The image is handed over through CaptureImage.ImageFinal, not through the token.
            CaptureImage.ImageFinal = this.GCanvas1.AnnotatedImage;
            this.FinishTokenUpdate();
            // Sets the OK result before closing. The cancel button closes without setting a
            // result.
            this.DialogResult = DialogResult.OK;
            this.Close();
        }

        /// <summary>
        /// Wired to Click rather than CheckedChanged, so it runs on user clicks and not when
        /// Checked is set in code. It sends kerning 0.
        /// </summary>
        private void RadioButton10_Click(object sender, EventArgs e)
        {
            if (!this.RadioButton10.Checked)
                return;
            this.Change_Kerning(0);
        }

        /// <summary>
        /// Sends kerning 1, character spacing, on a click that leaves this button checked.
        /// </summary>
        private void RadioButton11_Click(object sender, EventArgs e)
        {
            if (!this.RadioButton11.Checked)
                return;
            this.Change_Kerning(1);
        }

        /// <summary>
        /// Sends the integer Value. GSizer6's handler sends the float ValueAdj instead.
        /// </summary>
        private void GSizer3_ValueChanged(object sender, int Value, float ValueAdj)
        {
            this.Change_Premlettre(Value);
        }

        /// <summary>
        /// Passes ValueAdj, the float form, as TouteLettre.
        /// </summary>
        private void GSizer6_ValueChanged(object sender, int Value, float ValueAdj)
        {
            this.Change_TouteLettre(ValueAdj);
        }

        /// <summary>
        /// Switches the tab control to the Espace Texte page holding the spacing controls.
        /// </summary>
        private void Button8_Click(object sender, EventArgs e)
        {
            this.TabControl1.SelectedTab = this.TabPage3;
        }

        /// <summary>
        /// Click-wired like the kerning buttons. It sends text type 5 for transformed text, whose
        /// kind and strength come from ComboBox1 and GSizer7.
        /// </summary>
        private void RadioButton9_Click(object sender, EventArgs e)
        {
            if (!this.RadioButton9.Checked)
                return;
            this.Change_TextType(5);
        }

        /// <summary>
        /// SelectedIndex is -1 when the list has no selection; that case returns, so only 0 to 9
        /// reaches the cast.
        /// </summary>
        private void ComboBox1_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (this.ComboBox1.SelectedIndex <= -1)
                return;
            this.Change_WarpType(this.ComboBox1.SelectedIndex);
        }

        /// <summary>
        /// Only the ImageList2 picture with the same index is drawn and the item strings A to J
        /// never are, so the item order must follow the ten images, starting with menuArch.
        /// </summary>
        private void ComboBox1_DrawItem(object sender, DrawItemEventArgs e)
        {
            if (e.Index == -1)
                return;
            e.Graphics.DrawImage(this.ImageList2.Images[e.Index], (float)e.Bounds.Left, (float)e.Bounds.Top);
        }

        /// <summary>
        /// Gives every warp item the size of one ImageList2 image, because the list is
        /// OwnerDrawVariable.
        /// </summary>
        private void ComboBox1_MeasureItem(object sender, MeasureItemEventArgs e)
        {
            e.ItemHeight = this.ImageList2.ImageSize.Height;
            e.ItemWidth = this.ImageList2.ImageSize.Width;
        }

        /// <summary>
        /// Sends the warp strength from the event's Value.
        /// </summary>
        private void GSizer7_ValueChanged(object sender, int Value, float ValueAdj)
        {
            this.Change_Largwarp(Value);
        }

        /// <summary>
        /// Cancel: clears saver and closes without setting DialogResult or refreshing the token.
        /// </summary>
        private void Button5_Click(object sender, EventArgs e)
        {
            this.saver = false;
            this.Close();
        }

        /// <summary>
        /// Releases the components container only when disposing is true. base.Dispose sits in
        /// finally, so it runs on the early return and if disposing the container throws.
        /// </summary>
        [DebuggerNonUserCode]
        protected override void Dispose(bool disposing)
        {
            try
            {
                if (!disposing || this.components == null)
                    return;
                this.components.Dispose();
            }
            finally
            {
                base.Dispose(disposing);
            }
        }

        /// <summary>
        /// Designer layout: a flow panel of text and font tools on top, a table splitting the
        /// canvas (about 64%) from three option tabs (about 36%), and zoom, OK and cancel below.
        /// Each control property assignment runs its setter, which is how every handler gets
        /// attached. Layout is suspended while controls are added and resumed at the end. The
        /// minimum, maximum and start values set here fix the ranges that the Change_ methods
        /// receive.
        /// </summary>
        [DebuggerStepThrough]
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager componentResourceManager = new System.ComponentModel.ComponentResourceManager(typeof(Form1));
            this.FlowLayoutPanel1 = new FlowLayoutPanel();
            this.TextBox1 = new TextBox();
            this.Button1 = new Button();
            this.Button4 = new Button();
            this.Button2 = new Button();
            this.GFontPicker1 = new gFontPicker(this.components);
            this.GColorCombo1 = new gColorCombo(this.components);
            this.GSizer1 = new gSizer();
            this.chkBold = new CheckBox();
            this.chkItalic = new CheckBox();
            this.TPolice = new gSizer();
            this.Label3 = new Label();
            this.tt = new ToolTip(this.components);
            this.ComboBox1 = new ComboBox();
            this.ImageList1 = new ImageList(this.components);
            this.Label1 = new Label();
            this.Label4 = new Label();
            this.Label5 = new Label();
            this.Label6 = new Label();
            this.Label7 = new Label();
            this.TableLayoutPanel1 = new TableLayoutPanel();
            this.GCanvas1 = new gCanvas();
            this.TabControl1 = new TabControl();
            this.TabPage1 = new TabPage();
            this.GSizer7 = new gSizer();
            this.RadioButton9 = new RadioButton();
            this.Button8 = new Button();
            this.RadioButton8 = new RadioButton();
            this.MonCoul1 = new MonCoul();
            this.GSizer5 = new gSizer();
            this.GSizer4 = new gSizer();
            this.CmbDir3D = new ComboBox();
            this.GSize3D = new gSizer();
            this.GCol3D = new gColorCombo(this.components);
            this.CheckBox2 = new CheckBox();
            this.Button6 = new Button();
            this.Label13 = new Label();
            this.Label10 = new Label();
            this.Label11 = new Label();
            this.Label12 = new Label();
            this.RadioButton5 = new RadioButton();
            this.RadioButton2 = new RadioButton();
            this.Label2 = new Label();
            this.Label8 = new Label();
            this.Label9 = new Label();
            this.RadioButton6 = new RadioButton();
            this.RadioButton1 = new RadioButton();
            this.TabPage2 = new TabPage();
            this.GColorCombo3 = new gColorCombo(this.components);
            this.Label19 = new Label();
            this.RadioButton7 = new RadioButton();
            this.HScrollBar1 = new HScrollBar();
            this.Label16 = new Label();
            this.Label18 = new Label();
            this.HScrollBar5 = new HScrollBar();
            this.Label15 = new Label();
            this.RadioButton3 = new RadioButton();
            this.Label17 = new Label();
            this.RadioButton4 = new RadioButton();
            this.CheckBox1 = new CheckBox();
            this.Button7 = new Button();
            this.Label14 = new Label();
            this.GSizeDeg = new gSizer();
            this.GEnumBox1 = new gEnumBox();
            this.ColorBlendPicker1 = new ColorBlendPicker();
            this.TabPage3 = new TabPage();
            this.Label22 = new Label();
            this.Label21 = new Label();
            this.RadioButton10 = new RadioButton();
            this.RadioButton11 = new RadioButton();
            this.GSizer6 = new gSizer();
            this.GSizer3 = new gSizer();
            this.Button5 = new Button();
            this.Button3 = new Button();
            this.Label20 = new Label();
            this.GSizer2 = new gSizer();
            this.ImageList2 = new ImageList(this.components);
            this.FlowLayoutPanel1.SuspendLayout();
            this.TableLayoutPanel1.SuspendLayout();
            this.TabControl1.SuspendLayout();
            this.TabPage1.SuspendLayout();
            this.TabPage2.SuspendLayout();
            this.TabPage3.SuspendLayout();
            this.SuspendLayout();
            this.FlowLayoutPanel1.Controls.Add((Control)this.TextBox1);
            this.FlowLayoutPanel1.Controls.Add((Control)this.Button1);
            this.FlowLayoutPanel1.Controls.Add((Control)this.Button4);
            this.FlowLayoutPanel1.Controls.Add((Control)this.Button2);
            this.FlowLayoutPanel1.Controls.Add((Control)this.GFontPicker1);
            this.FlowLayoutPanel1.Controls.Add((Control)this.GColorCombo1);
            this.FlowLayoutPanel1.Controls.Add((Control)this.GSizer1);
            this.FlowLayoutPanel1.Controls.Add((Control)this.chkBold);
            this.FlowLayoutPanel1.Controls.Add((Control)this.chkItalic);
            this.FlowLayoutPanel1.Controls.Add((Control)this.TPolice);
            this.FlowLayoutPanel1.Location = new Point(0, 28);
            this.FlowLayoutPanel1.Name = "FlowLayoutPanel1";
            this.FlowLayoutPanel1.Size = new Size(743, 48);
            this.FlowLayoutPanel1.TabIndex = 0;
            this.TextBox1.Location = new Point(3, 3);
            this.TextBox1.Name = "TextBox1";
            this.TextBox1.Size = new Size(109, 20);
            this.TextBox1.TabIndex = 59;
            this.Button1.Font = new Font("Microsoft Sans Serif", 24f, FontStyle.Bold, GraphicsUnit.Point, (byte)0);
            this.Button1.Image = (Image)Taltario.My.Resources.Resources._15;
            this.Button1.Location = new Point(118, 3);
            this.Button1.Name = "Button1";
            this.Button1.Size = new Size(40, 41);
            this.Button1.TabIndex = 56;
            this.tt.SetToolTip((Control)this.Button1, "Ajout Texte");
            this.Button1.UseVisualStyleBackColor = true;
            this.Button4.Image = (Image)componentResourceManager.GetObject("Button4.Image");
            this.Button4.Location = new Point(164, 3);
            this.Button4.Name = "Button4";
            this.Button4.Size = new Size(42, 41);
            this.Button4.TabIndex = 58;
            this.tt.SetToolTip((Control)this.Button4, "Editer Texte");
            this.Button4.UseVisualStyleBackColor = true;
            this.Button2.Image = (Image)Taltario.My.Resources.Resources._17;
            this.Button2.Location = new Point(212, 3);
            this.Button2.Name = "Button2";
            this.Button2.Size = new Size(37, 41);
            this.Button2.TabIndex = 57;
            this.tt.SetToolTip((Control)this.Button2, "Sup. Texte");
            this.Button2.UseVisualStyleBackColor = true;
            this.GFontPicker1.AccentColorA = Color.AliceBlue;
            this.GFontPicker1.AccentColorB = Color.LightSteelBlue;
            this.GFontPicker1.CollectionType = gFontPicker.eCollectionType.InstalledFonts;
            this.GFontPicker1.CustomText = (string)null;
            this.GFontPicker1.DrawMode = DrawMode.OwnerDrawVariable;
            this.GFontPicker1.DropDownHeight = 500;
            this.GFontPicker1.DropDownWidth = 350;
            this.GFontPicker1.FontSize = 14f;
            this.GFontPicker1.FormattingEnabled = true;
            this.GFontPicker1.IntegralHeight = false;
            this.GFontPicker1.Location = new Point(255, 3);
            this.GFontPicker1.Name = "GFontPicker1";
            this.GFontPicker1.PrivatePath = (string)null;
            this.GFontPicker1.SampleForeColor = Color.Blue;
            this.GFontPicker1.SampleText = "Pack my box with five dozen liquor jugs.";
            this.GFontPicker1.SampleType = gFontPicker.eSampleText.Pack;
            this.GFontPicker1.Size = new Size(161, 21);
            this.GFontPicker1.TabIndex = 50;
            this.GColorCombo1.DrawMode = DrawMode.OwnerDrawFixed;
            this.GColorCombo1.DropDownHeight = 250;
            this.GColorCombo1.DropDownStyle = ComboBoxStyle.DropDownList;
            this.GColorCombo1.DropDownWidth = 150;
            this.GColorCombo1.FormattingEnabled = true;
            this.GColorCombo1.InitializeColor = false;
            this.GColorCombo1.IntegralHeight = false;
            this.GColorCombo1.Location = new Point(422, 3);
            this.GColorCombo1.MaxDropDownItems = 20;
            this.GColorCombo1.Name = "GColorCombo1";
            this.GColorCombo1.Size = new Size(56, 21);
            this.GColorCombo1.TabIndex = 60;
            this.GSizer1.Animate = true;
            this.GSizer1.AnimateSpeed = 5;
            this.GSizer1.AValuePrecision = gSizer.eValuePrecision.e1;
            this.GSizer1.BackColor = SystemColors.Window;
            this.GSizer1.BarWidth = 50;
            this.GSizer1.Increment = 1;
            this.GSizer1.Location = new Point(484, 3);
            this.GSizer1.Maximum = 100;
            this.GSizer1.Minimum = 0;
            this.GSizer1.Name = "GSizer1";
            this.GSizer1.ResetValue = 100;
            this.GSizer1.Size = new Size(55, 23);
            this.GSizer1.TabIndex = 50;
            this.GSizer1.Text = "GSizer1";
            this.GSizer1.Value = 100;
            this.GSizer1.ValueAdjusted = 100f;
            this.GSizer1.ValueBoxWidth = 38;
            this.GSizer1.ValueStrFormat = "{0}%";
            this.GSizer1.ValueToDisplay = gSizer.eValueToDisplay.Value;
            this.chkBold.Appearance = Appearance.Button;
            this.chkBold.Font = new Font("Microsoft Sans Serif", 8.25f, FontStyle.Bold, GraphicsUnit.Point, (byte)0);
            this.chkBold.Location = new Point(545, 3);
            this.chkBold.Name = "chkBold";
            this.chkBold.Size = new Size(24, 25);
            this.chkBold.TabIndex = 48;
            this.chkBold.Text = "G";
            this.chkBold.TextAlign = ContentAlignment.MiddleCenter;
            this.chkItalic.Appearance = Appearance.Button;
            this.chkItalic.Font = new Font("Microsoft Sans Serif", 8.25f, FontStyle.Bold, GraphicsUnit.Point, (byte)0);
            this.chkItalic.Location = new Point(575, 3);
            this.chkItalic.Name = "chkItalic";
            this.chkItalic.Size = new Size(25, 25);
            this.chkItalic.TabIndex = 49;
            this.chkItalic.Text = "I";
            this.chkItalic.TextAlign = ContentAlignment.MiddleCenter;
            this.TPolice.Animate = true;
            this.TPolice.AnimateSpeed = 5;
            this.TPolice.AValuePrecision = gSizer.eValuePrecision.e1;
            this.TPolice.BackColor = SystemColors.Window;
            this.TPolice.BarWidth = 50;
            this.TPolice.Increment = 1;
            this.TPolice.Location = new Point(606, 3);
            this.TPolice.Maximum = 144;
            this.TPolice.Minimum = 12;
            this.TPolice.Name = "TPolice";
            this.TPolice.ResetValue = 48;
            this.TPolice.Size = new Size(55, 23);
            this.TPolice.TabIndex = 61;
            this.TPolice.Text = "GSizer2";
            this.TPolice.Value = 48;
            this.TPolice.ValueAdjusted = 48f;
            this.TPolice.ValueBoxWidth = 38;
            this.TPolice.ValueStrFormat = "{0:n1}";
            this.TPolice.ValueToDisplay = gSizer.eValueToDisplay.Value;
            this.Label3.AutoSize = true;
            this.Label3.Location = new Point(542, 12);
            this.Label3.Name = "Label3";
            this.Label3.Size = new Size(62, 13);
            this.Label3.TabIndex = 47;
            this.Label3.Text = "Style Police";
            this.tt.IsBalloon = true;
            this.tt.ToolTipIcon = ToolTipIcon.Info;
            this.tt.ToolTipTitle = "CreaLogo";
            this.ComboBox1.DrawMode = DrawMode.OwnerDrawVariable;
            this.ComboBox1.DropDownStyle = ComboBoxStyle.DropDownList;
            this.ComboBox1.FormattingEnabled = true;
            this.ComboBox1.Items.AddRange(new object[10]{ (object)"A", (object)"B", (object)"C", (object)"D", (object)"E", (object)"F", (object)"G", (object)"H", (object)"I", (object)"J" });
            this.ComboBox1.Location = new Point(95, 26);
            this.ComboBox1.Name = "ComboBox1";
            this.ComboBox1.Size = new Size(42, 21);
            this.ComboBox1.TabIndex = 61;
            this.tt.SetToolTip((Control)this.ComboBox1, "Choix Transformation");
            this.ImageList1.ImageStream = (ImageListStreamer)componentResourceManager.GetObject("ImageList1.ImageStream");
            this.ImageList1.TransparentColor = Color.Transparent;
            this.ImageList1.Images.SetKeyName(0, "NO.png");
            this.ImageList1.Images.SetKeyName(1, "NE.png");
            this.ImageList1.Images.SetKeyName(2, "SE.png");
            this.ImageList1.Images.SetKeyName(3, "SO.png");
            this.ImageList1.Images.SetKeyName(4, "Ouest.png");
            this.ImageList1.Images.SetKeyName(5, "Est.png");
            this.ImageList1.Images.SetKeyName(6, "Nord.png");
            this.ImageList1.Images.SetKeyName(7, "Sud.png");
            this.Label1.AutoSize = true;
            this.Label1.Location = new Point(42, 12);
            this.Label1.Name = "Label1";
            this.Label1.Size = new Size(34, 13);
            this.Label1.TabIndex = 48;
            this.Label1.Text = "Texte";
            this.Label4.AutoSize = true;
            this.Label4.Location = new Point(161, 12);
            this.Label4.Name = "Label4";
            this.Label4.Size = new Size(31, 13);
            this.Label4.TabIndex = 50;
            this.Label4.Text = "Logo";
            this.Label5.AutoSize = true;
            this.Label5.Location = new Point(323, 12);
            this.Label5.Name = "Label5";
            this.Label5.Size = new Size(36, 13);
            this.Label5.TabIndex = 51;
            this.Label5.Text = "Police";
            this.Label6.AutoSize = true;
            this.Label6.Location = new Point(419, 12);
            this.Label6.Name = "Label6";
            this.Label6.Size = new Size(124, 13);
            this.Label6.TabIndex = 52;
            this.Label6.Text = "Couleur et opacité police";
            this.Label7.AutoSize = true;
            this.Label7.Location = new Point(603, 12);
            this.Label7.Name = "Label7";
            this.Label7.Size = new Size(64, 13);
            this.Label7.TabIndex = 53;
            this.Label7.Text = "Taille Police";
            this.TableLayoutPanel1.CellBorderStyle = TableLayoutPanelCellBorderStyle.Single;
            this.TableLayoutPanel1.ColumnCount = 2;
            this.TableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 63.8814f));
            this.TableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 36.1186f));
            this.TableLayoutPanel1.Controls.Add((Control)this.GCanvas1, 0, 0);
            this.TableLayoutPanel1.Controls.Add((Control)this.TabControl1, 1, 0);
            this.TableLayoutPanel1.Location = new Point(0, 82);
            this.TableLayoutPanel1.Name = "TableLayoutPanel1";
            this.TableLayoutPanel1.RowCount = 1;
            this.TableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Percent, 85.6338f));
            this.TableLayoutPanel1.Size = new Size(743, 356);
            this.TableLayoutPanel1.TabIndex = 54;
            this.GCanvas1.AnnotatedImage = (Image)null;
            this.GCanvas1.BackColor = Color.FromArgb((int)byte.MaxValue, 224, 224, 224);
            this.GCanvas1.CurrgAnnotater = (gAnnotater)null;
            this.GCanvas1.Dock = DockStyle.Fill;
            this.GCanvas1.Image = (Image)null;
            this.GCanvas1.Location = new Point(4, 4);
            this.GCanvas1.Name = "GCanvas1";
            this.GCanvas1.Size = new Size(466, 348);
            this.GCanvas1.TabIndex = 1;
            this.GCanvas1.ZoomFactor = 1.0;
            this.TabControl1.Controls.Add((Control)this.TabPage1);
            this.TabControl1.Controls.Add((Control)this.TabPage2);
            this.TabControl1.Controls.Add((Control)this.TabPage3);
            this.TabControl1.Dock = DockStyle.Fill;
            this.TabControl1.Location = new Point(477, 4);
            this.TabControl1.Name = "TabControl1";
            this.TabControl1.SelectedIndex = 0;
            this.TabControl1.Size = new Size(262, 348);
            this.TabControl1.TabIndex = 2;
            this.TabPage1.Controls.Add((Control)this.GSizer7);
            this.TabPage1.Controls.Add((Control)this.ComboBox1);
            this.TabPage1.Controls.Add((Control)this.RadioButton9);
            this.TabPage1.Controls.Add((Control)this.Button8);
            this.TabPage1.Controls.Add((Control)this.RadioButton8);
            this.TabPage1.Controls.Add((Control)this.MonCoul1);
            this.TabPage1.Controls.Add((Control)this.GSizer5);
            this.TabPage1.Controls.Add((Control)this.GSizer4);
            this.TabPage1.Controls.Add((Control)this.CmbDir3D);
            this.TabPage1.Controls.Add((Control)this.GSize3D);
            this.TabPage1.Controls.Add((Control)this.GCol3D);
            this.TabPage1.Controls.Add((Control)this.CheckBox2);
            this.TabPage1.Controls.Add((Control)this.Button6);
            this.TabPage1.Controls.Add((Control)this.Label13);
            this.TabPage1.Controls.Add((Control)this.Label10);
            this.TabPage1.Controls.Add((Control)this.Label11);
            this.TabPage1.Controls.Add((Control)this.Label12);
            this.TabPage1.Controls.Add((Control)this.RadioButton5);
            this.TabPage1.Controls.Add((Control)this.RadioButton2);
            this.TabPage1.Controls.Add((Control)this.Label2);
            this.TabPage1.Controls.Add((Control)this.Label8);
            this.TabPage1.Controls.Add((Control)this.Label9);
            this.TabPage1.Controls.Add((Control)this.RadioButton6);
            this.TabPage1.Controls.Add((Control)this.RadioButton1);
            this.TabPage1.Location = new Point(4, 22);
            this.TabPage1.Name = "TabPage1";
            this.TabPage1.Padding = new Padding(3);
            this.TabPage1.Size = new Size(254, 322);
            this.TabPage1.TabIndex = 0;
            this.TabPage1.Text = "Effet Texte";
            this.TabPage1.UseVisualStyleBackColor = true;
            this.GSizer7.Animate = true;
            this.GSizer7.AnimateSpeed = 5;
            this.GSizer7.AValuePrecision = gSizer.eValuePrecision.e1;
            this.GSizer7.BackColor = SystemColors.Window;
            this.GSizer7.BarWidth = 50;
            this.GSizer7.Increment = 1;
            this.GSizer7.Location = new Point(143, 24);
            this.GSizer7.Maximum = 100;
            this.GSizer7.Minimum = 0;
            this.GSizer7.Name = "GSizer7";
            this.GSizer7.ResetValue = 75;
            this.GSizer7.Size = new Size(55, 23);
            this.GSizer7.TabIndex = 62;
            this.GSizer7.Text = "GSizer7";
            this.GSizer7.Value = 75;
            this.GSizer7.ValueAdjusted = 75f;
            this.GSizer7.ValueBoxWidth = 38;
            this.GSizer7.ValueStrFormat = "{0}%";
            this.GSizer7.ValueToDisplay = gSizer.eValueToDisplay.Value;
            this.RadioButton9.AutoSize = true;
            this.RadioButton9.Font = new Font("Microsoft Sans Serif", 8.25f, FontStyle.Bold, GraphicsUnit.Point, (byte)0);
            this.RadioButton9.Location = new Point(95, 6);
            this.RadioButton9.Name = "RadioButton9";
            this.RadioButton9.Size = new Size(124, 17);
            this.RadioButton9.TabIndex = 50;
            this.RadioButton9.Text = "Transforme Texte";
            this.RadioButton9.UseVisualStyleBackColor = true;
            this.Button8.Location = new Point(9, 24);
            this.Button8.Name = "Button8";
            this.Button8.Size = new Size(53, 23);
            this.Button8.TabIndex = 49;
            this.Button8.Text = "Espace";
            this.Button8.UseVisualStyleBackColor = true;
            this.RadioButton8.AutoSize = true;
            this.RadioButton8.Font = new Font("Microsoft Sans Serif", 8.25f, FontStyle.Bold, GraphicsUnit.Point, (byte)0);
            this.RadioButton8.Location = new Point(123, 53);
            this.RadioButton8.Name = "RadioButton8";
            this.RadioButton8.Size = new Size(57, 17);
            this.RadioButton8.TabIndex = 48;
            this.RadioButton8.Text = "Lueur";
            this.RadioButton8.UseVisualStyleBackColor = true;
            this.MonCoul1.LeW = 8;
            this.MonCoul1.Location = new Point(80, 260);
            this.MonCoul1.Name = "MonCoul1";
            this.MonCoul1.Size = new Size(168, 15);
            this.MonCoul1.TabIndex = 47;
            this.MonCoul1.Text = "MonCoul1";
            this.GSizer5.Animate = true;
            this.GSizer5.AnimateSpeed = 5;
            this.GSizer5.AValuePrecision = gSizer.eValuePrecision.e1;
            this.GSizer5.BackColor = SystemColors.Window;
            this.GSizer5.BarWidth = 50;
            this.GSizer5.Increment = 1;
            this.GSizer5.Location = new Point(110, 231);
            this.GSizer5.Maximum = 32;
            this.GSizer5.Minimum = 2;
            this.GSizer5.Name = "GSizer5";
            this.GSizer5.ResetValue = 16;
            this.GSizer5.Size = new Size(55, 23);
            this.GSizer5.TabIndex = 46;
            this.GSizer5.Text = "GSizer5";
            this.GSizer5.Value = 16;
            this.GSizer5.ValueAdjusted = 16f;
            this.GSizer5.ValueBoxWidth = 38;
            this.GSizer5.ValueStrFormat = "{0}";
            this.GSizer5.ValueToDisplay = gSizer.eValueToDisplay.Value;
            this.GSizer4.Animate = true;
            this.GSizer4.AnimateSpeed = 5;
            this.GSizer4.AValuePrecision = gSizer.eValuePrecision.e1;
            this.GSizer4.BackColor = SystemColors.Window;
            this.GSizer4.BarWidth = 50;
            this.GSizer4.Increment = 1;
            this.GSizer4.Location = new Point(110, 198);
            this.GSizer4.Maximum = 8;
            this.GSizer4.Minimum = 1;
            this.GSizer4.Name = "GSizer4";
            this.GSizer4.ResetValue = 6;
            this.GSizer4.Size = new Size(55, 23);
            this.GSizer4.TabIndex = 45;
            this.GSizer4.Text = "GSizer4";
            this.GSizer4.Value = 6;
            this.GSizer4.ValueAdjusted = 6f;
            this.GSizer4.ValueBoxWidth = 38;
            this.GSizer4.ValueStrFormat = "{0}";
            this.GSizer4.ValueToDisplay = gSizer.eValueToDisplay.Value;
            this.CmbDir3D.DrawMode = DrawMode.OwnerDrawVariable;
            this.CmbDir3D.DropDownStyle = ComboBoxStyle.DropDownList;
            this.CmbDir3D.FormattingEnabled = true;
            this.CmbDir3D.ItemHeight = 16;
            this.CmbDir3D.Items.AddRange(new object[8]{ (object)"NO", (object)"NE", (object)"SE", (object)"SO", (object)"O", (object)"E", (object)"N", (object)"S" });
            this.CmbDir3D.Location = new Point(163, 139);
            this.CmbDir3D.Name = "CmbDir3D";
            this.CmbDir3D.Size = new Size(56, 22);
            this.CmbDir3D.TabIndex = 44;
            this.GSize3D.Animate = true;
            this.GSize3D.AnimateSpeed = 5;
            this.GSize3D.AValuePrecision = gSizer.eValuePrecision.e1;
            this.GSize3D.BackColor = SystemColors.Window;
            this.GSize3D.BarWidth = 50;
            this.GSize3D.Increment = 1;
            this.GSize3D.Location = new Point(110, 110);
            this.GSize3D.Maximum = 60;
            this.GSize3D.Minimum = 4;
            this.GSize3D.Name = "GSize3D";
            this.GSize3D.ResetValue = 10;
            this.GSize3D.Size = new Size(55, 23);
            this.GSize3D.TabIndex = 43;
            this.GSize3D.Text = "GSizer3";
            this.GSize3D.Value = 10;
            this.GSize3D.ValueAdjusted = 10f;
            this.GSize3D.ValueBoxWidth = 38;
            this.GSize3D.ValueStrFormat = "{0}";
            this.GSize3D.ValueToDisplay = gSizer.eValueToDisplay.Value;
            this.GCol3D.DrawMode = DrawMode.OwnerDrawFixed;
            this.GCol3D.DropDownHeight = 250;
            this.GCol3D.DropDownStyle = ComboBoxStyle.DropDownList;
            this.GCol3D.DropDownWidth = 150;
            this.GCol3D.FormattingEnabled = true;
            this.GCol3D.InitializeColor = false;
            this.GCol3D.IntegralHeight = false;
            this.GCol3D.Location = new Point(164, 76);
            this.GCol3D.MaxDropDownItems = 20;
            this.GCol3D.Name = "GCol3D";
            this.GCol3D.Size = new Size(55, 21);
            this.GCol3D.TabIndex = 42;
            this.CheckBox2.AutoSize = true;
            this.CheckBox2.Location = new Point(141, 296);
            this.CheckBox2.Name = "CheckBox2";
            this.CheckBox2.Size = new Size(92, 17);
            this.CheckBox2.TabIndex = 41;
            this.CheckBox2.Text = "Coul. Alternée";
            this.CheckBox2.UseVisualStyleBackColor = true;
            this.Button6.Image = (Image)Taltario.My.Resources.Resources.alea;
            this.Button6.Location = new Point(103, 290);
            this.Button6.Name = "Button6";
            this.Button6.Size = new Size(32, 23);
            this.Button6.TabIndex = 40;
            this.Button6.UseVisualStyleBackColor = true;
            this.Label13.AutoSize = true;
            this.Label13.Location = new Point(3, 231);
            this.Label13.Name = "Label13";
            this.Label13.Size = new Size(78, 13);
            this.Label13.TabIndex = 39;
            this.Label13.Text = "Epaisseur ligne";
            this.Label10.AutoSize = true;
            this.Label10.Location = new Point(3, 295);
            this.Label10.Name = "Label10";
            this.Label10.Size = new Size(89, 13);
            this.Label10.TabIndex = 38;
            this.Label10.Text = "Couleur aléatoire:";
            this.Label11.AutoSize = true;
            this.Label11.Location = new Point(3, 262);
            this.Label11.Name = "Label11";
            this.Label11.Size = new Size(71, 13);
            this.Label11.TabIndex = 37;
            this.Label11.Text = "Couleur ligne:";
            this.Label12.AutoSize = true;
            this.Label12.Location = new Point(3, 198);
            this.Label12.Name = "Label12";
            this.Label12.Size = new Size(72, 13);
            this.Label12.TabIndex = 36;
            this.Label12.Text = "Nombre ligne:";
            this.RadioButton5.CheckAlign = ContentAlignment.BottomCenter;
            this.RadioButton5.FlatStyle = FlatStyle.System;
            this.RadioButton5.Font = new Font("Microsoft Sans Serif", 8.25f, FontStyle.Bold, GraphicsUnit.Point, (byte)0);
            this.RadioButton5.Location = new Point(124, 169);
            this.RadioButton5.Name = "RadioButton5";
            this.RadioButton5.Size = new Size(127, 19);
            this.RadioButton5.TabIndex = 35;
            this.RadioButton5.Text = "Texte multi couleur";
            this.RadioButton5.TextAlign = ContentAlignment.MiddleCenter;
            this.RadioButton2.AutoSize = true;
            this.RadioButton2.Font = new Font("Microsoft Sans Serif", 8.25f, FontStyle.Bold, GraphicsUnit.Point, (byte)0);
            this.RadioButton2.Location = new Point(3, 169);
            this.RadioButton2.Name = "RadioButton2";
            this.RadioButton2.Size = new Size(115, 17);
            this.RadioButton2.TabIndex = 34;
            this.RadioButton2.Text = "Texte Multiligne";
            this.RadioButton2.UseVisualStyleBackColor = true;
            this.Label2.AutoSize = true;
            this.Label2.Location = new Point(6, 148);
            this.Label2.Name = "Label2";
            this.Label2.Size = new Size(87, 13);
            this.Label2.TabIndex = 28;
            this.Label2.Text = "Direction du 3D :";
            this.Label8.AutoSize = true;
            this.Label8.Location = new Point(6, 115);
            this.Label8.Name = "Label8";
            this.Label8.Size = new Size(65, 13);
            this.Label8.TabIndex = 27;
            this.Label8.Text = "Dimension  :";
            this.Label9.AutoSize = true;
            this.Label9.Location = new Point(6, 76);
            this.Label9.Name = "Label9";
            this.Label9.Size = new Size(114, 13);
            this.Label9.TabIndex = 26;
            this.Label9.Text = "Couleur  3D ou Lueur :";
            this.RadioButton6.AutoSize = true;
            this.RadioButton6.Checked = true;
            this.RadioButton6.Font = new Font("Microsoft Sans Serif", 8.25f, FontStyle.Bold, GraphicsUnit.Point, (byte)0);
            this.RadioButton6.Location = new Point(3, 6);
            this.RadioButton6.Name = "RadioButton6";
            this.RadioButton6.Size = new Size(64, 17);
            this.RadioButton6.TabIndex = 25;
            this.RadioButton6.TabStop = true;
            this.RadioButton6.Text = "Normal";
            this.RadioButton6.UseVisualStyleBackColor = true;
            this.RadioButton1.AutoSize = true;
            this.RadioButton1.Font = new Font("Microsoft Sans Serif", 8.25f, FontStyle.Bold, GraphicsUnit.Point, (byte)0);
            this.RadioButton1.Location = new Point(3, 56);
            this.RadioButton1.Name = "RadioButton1";
            this.RadioButton1.Size = new Size(73, 17);
            this.RadioButton1.TabIndex = 24;
            this.RadioButton1.Text = "Texte3D";
            this.RadioButton1.UseVisualStyleBackColor = true;
            this.TabPage2.Controls.Add((Control)this.GColorCombo3);
            this.TabPage2.Controls.Add((Control)this.Label19);
            this.TabPage2.Controls.Add((Control)this.RadioButton7);
            this.TabPage2.Controls.Add((Control)this.HScrollBar1);
            this.TabPage2.Controls.Add((Control)this.Label16);
            this.TabPage2.Controls.Add((Control)this.Label18);
            this.TabPage2.Controls.Add((Control)this.HScrollBar5);
            this.TabPage2.Controls.Add((Control)this.Label15);
            this.TabPage2.Controls.Add((Control)this.RadioButton3);
            this.TabPage2.Controls.Add((Control)this.Label17);
            this.TabPage2.Controls.Add((Control)this.RadioButton4);
            this.TabPage2.Controls.Add((Control)this.CheckBox1);
            this.TabPage2.Controls.Add((Control)this.Button7);
            this.TabPage2.Controls.Add((Control)this.Label14);
            this.TabPage2.Controls.Add((Control)this.GSizeDeg);
            this.TabPage2.Controls.Add((Control)this.GEnumBox1);
            this.TabPage2.Controls.Add((Control)this.ColorBlendPicker1);
            this.TabPage2.Location = new Point(4, 22);
            this.TabPage2.Name = "TabPage2";
            this.TabPage2.Padding = new Padding(3);
            this.TabPage2.Size = new Size(254, 322);
            this.TabPage2.TabIndex = 1;
            this.TabPage2.Text = "Remplissage";
            this.TabPage2.UseVisualStyleBackColor = true;
            this.GColorCombo3.DrawMode = DrawMode.OwnerDrawFixed;
            this.GColorCombo3.DropDownHeight = 250;
            this.GColorCombo3.DropDownStyle = ComboBoxStyle.DropDownList;
            this.GColorCombo3.DropDownWidth = 150;
            this.GColorCombo3.FormattingEnabled = true;
            this.GColorCombo3.InitializeColor = false;
            this.GColorCombo3.IntegralHeight = false;
            this.GColorCombo3.Location = new Point(170, 85);
            this.GColorCombo3.MaxDropDownItems = 20;
            this.GColorCombo3.Name = "GColorCombo3";
            this.GColorCombo3.Size = new Size(55, 21);
            this.GColorCombo3.TabIndex = 58;
            this.Label19.AutoSize = true;
            this.Label19.Location = new Point(169, 69);
            this.Label19.Name = "Label19";
            this.Label19.Size = new Size(82, 13);
            this.Label19.TabIndex = 57;
            this.Label19.Text = "Couleur Texture";
            this.RadioButton7.BackColor = Color.Transparent;
            this.RadioButton7.CheckAlign = ContentAlignment.BottomCenter;
            this.RadioButton7.Checked = true;
            this.RadioButton7.FlatStyle = FlatStyle.System;
            this.RadioButton7.Font = new Font("Microsoft Sans Serif", 8.25f, FontStyle.Bold, GraphicsUnit.Point, (byte)0);
            this.RadioButton7.Location = new Point(82, 16);
            this.RadioButton7.Name = "RadioButton7";
            this.RadioButton7.Size = new Size(80, 18);
            this.RadioButton7.TabIndex = 55;
            this.RadioButton7.TabStop = true;
            this.RadioButton7.Text = "Aucun";
            this.RadioButton7.TextAlign = ContentAlignment.MiddleCenter;
            this.RadioButton7.UseVisualStyleBackColor = false;
            this.HScrollBar1.Location = new Point(9, 256);
            this.HScrollBar1.Maximum = 360;
            this.HScrollBar1.Name = "HScrollBar1";
            this.HScrollBar1.Size = new Size(229, 16);
            this.HScrollBar1.TabIndex = 52;
            this.HScrollBar1.Value = 10;
            this.Label16.AutoSize = true;
            this.Label16.Location = new Point(4, 228);
            this.Label16.Name = "Label16";
            this.Label16.Size = new Size(73, 13);
            this.Label16.TabIndex = 51;
            this.Label16.Text = "Sens dégradé";
            this.Label18.Location = new Point(5, 284);
            this.Label18.Name = "Label18";
            this.Label18.Size = new Size(120, 16);
            this.Label18.TabIndex = 50;
            this.Label18.Text = "Taille du dégradé:";
            this.HScrollBar5.Location = new Point(8, 300);
            this.HScrollBar5.Minimum = 1;
            this.HScrollBar5.Name = "HScrollBar5";
            this.HScrollBar5.Size = new Size(229, 15);
            this.HScrollBar5.TabIndex = 49;
            this.HScrollBar5.Value = 25;
            this.Label15.AutoSize = true;
            this.Label15.Location = new Point(8, 69);
            this.Label15.Name = "Label15";
            this.Label15.Size = new Size(69, 13);
            this.Label15.TabIndex = 47;
            this.Label15.Text = "Style Texture";
            this.RadioButton3.BackColor = Color.Transparent;
            this.RadioButton3.CheckAlign = ContentAlignment.BottomCenter;
            this.RadioButton3.FlatStyle = FlatStyle.System;
            this.RadioButton3.Font = new Font("Microsoft Sans Serif", 8.25f, FontStyle.Bold, GraphicsUnit.Point, (byte)0);
            this.RadioButton3.Location = new Point(82, 50);
            this.RadioButton3.Name = "RadioButton3";
            this.RadioButton3.Size = new Size(80, 18);
            this.RadioButton3.TabIndex = 45;
            this.RadioButton3.Text = "Texture";
            this.RadioButton3.TextAlign = ContentAlignment.MiddleCenter;
            this.RadioButton3.UseVisualStyleBackColor = false;
            this.Label17.Location = new Point(3, 148);
            this.Label17.Name = "Label17";
            this.Label17.Size = new Size(92, 20);
            this.Label17.TabIndex = 48;
            this.Label17.Text = "Nombre couleur dégradé:";
            this.RadioButton4.CheckAlign = ContentAlignment.BottomCenter;
            this.RadioButton4.FlatStyle = FlatStyle.System;
            this.RadioButton4.Font = new Font("Microsoft Sans Serif", 8.25f, FontStyle.Bold, GraphicsUnit.Point, (byte)0);
            this.RadioButton4.Location = new Point(82, 112);
            this.RadioButton4.Name = "RadioButton4";
            this.RadioButton4.Size = new Size(80, 20);
            this.RadioButton4.TabIndex = 46;
            this.RadioButton4.Text = "Dégrader";
            this.RadioButton4.TextAlign = ContentAlignment.MiddleCenter;
            this.CheckBox1.AutoSize = true;
            this.CheckBox1.Location = new Point(150, 217);
            this.CheckBox1.Name = "CheckBox1";
            this.CheckBox1.Size = new Size(92, 17);
            this.CheckBox1.TabIndex = 44;
            this.CheckBox1.Text = "Coul. Alternée";
            this.CheckBox1.UseVisualStyleBackColor = true;
            this.Button7.Image = (Image)Taltario.My.Resources.Resources.alea;
            this.Button7.Location = new Point(112, 211);
            this.Button7.Name = "Button7";
            this.Button7.Size = new Size(32, 23);
            this.Button7.TabIndex = 43;
            this.Button7.UseVisualStyleBackColor = true;
            this.Label14.AutoSize = true;
            this.Label14.Location = new Point(6, 209);
            this.Label14.Name = "Label14";
            this.Label14.Size = new Size(89, 13);
            this.Label14.TabIndex = 42;
            this.Label14.Text = "Couleur aléatoire:";
            this.GSizeDeg.Animate = true;
            this.GSizeDeg.AnimateSpeed = 5;
            this.GSizeDeg.AValuePrecision = gSizer.eValuePrecision.e1;
            this.GSizeDeg.BackColor = SystemColors.Window;
            this.GSizeDeg.BarWidth = 50;
            this.GSizeDeg.Increment = 1;
            this.GSizeDeg.Location = new Point(101, 142);
            this.GSizeDeg.Maximum = 19;
            this.GSizeDeg.Minimum = 2;
            this.GSizeDeg.Name = "GSizeDeg";
            this.GSizeDeg.ResetValue = 9;
            this.GSizeDeg.Size = new Size(55, 23);
            this.GSizeDeg.TabIndex = 56;
            this.GSizeDeg.Text = "GSizer6";
            this.GSizeDeg.Value = 9;
            this.GSizeDeg.ValueAdjusted = 9f;
            this.GSizeDeg.ValueBoxWidth = 38;
            this.GSizeDeg.ValueStrFormat = "{0}";
            this.GSizeDeg.ValueToDisplay = gSizer.eValueToDisplay.Value;
            this.GEnumBox1.DrawMode = DrawMode.OwnerDrawFixed;
            this.GEnumBox1.DropDownStyle = ComboBoxStyle.DropDownList;
            this.GEnumBox1.EnumStyle = gEnumBox.eStyle.HatchStyle;
            this.GEnumBox1.FormattingEnabled = true;
            this.GEnumBox1.Location = new Point(7, 85);
            this.GEnumBox1.Name = "GEnumBox1";
            this.GEnumBox1.Size = new Size(151, 21);
            this.GEnumBox1.TabIndex = 54;
            this.ColorBlendPicker1.Location = new Point(9, 171);
            this.ColorBlendPicker1.Name = "ColorBlendPicker1";
            this.ColorBlendPicker1.Size = new Size(237, 35);
            this.ColorBlendPicker1.TabIndex = 53;
            this.ColorBlendPicker1.Text = "ColorBlendPicker1";
            this.ColorBlendPicker1.W = 9;
            this.TabPage3.Controls.Add((Control)this.Label22);
            this.TabPage3.Controls.Add((Control)this.Label21);
            this.TabPage3.Controls.Add((Control)this.RadioButton10);
            this.TabPage3.Controls.Add((Control)this.RadioButton11);
            this.TabPage3.Controls.Add((Control)this.GSizer6);
            this.TabPage3.Controls.Add((Control)this.GSizer3);
            this.TabPage3.Location = new Point(4, 22);
            this.TabPage3.Name = "TabPage3";
            this.TabPage3.Padding = new Padding(3);
            this.TabPage3.Size = new Size(254, 322);
            this.TabPage3.TabIndex = 2;
            this.TabPage3.Text = "Espace Texte";
            this.TabPage3.UseVisualStyleBackColor = true;
            this.Label22.AutoSize = true;
            this.Label22.Location = new Point(82, 193);
            this.Label22.Name = "Label22";
            this.Label22.Size = new Size(71, 13);
            this.Label22.TabIndex = 42;
            this.Label22.Text = "Toutes lettres";
            this.Label21.AutoSize = true;
            this.Label21.Location = new Point(92, 124);
            this.Label21.Name = "Label21";
            this.Label21.Size = new Size(58, 13);
            this.Label21.TabIndex = 39;
            this.Label21.Text = "1ère Lettre";
            this.RadioButton10.BackColor = Color.Transparent;
            this.RadioButton10.CheckAlign = ContentAlignment.BottomCenter;
            this.RadioButton10.Checked = true;
            this.RadioButton10.FlatStyle = FlatStyle.System;
            this.RadioButton10.Font = new Font("Microsoft Sans Serif", 8.25f, FontStyle.Bold, GraphicsUnit.Point, (byte)0);
            this.RadioButton10.Location = new Point(85, 79);
            this.RadioButton10.Name = "RadioButton10";
            this.RadioButton10.Size = new Size(80, 18);
            this.RadioButton10.TabIndex = 38;
            this.RadioButton10.TabStop = true;
            this.RadioButton10.Text = "Normal";
            this.RadioButton10.TextAlign = ContentAlignment.MiddleCenter;
            this.RadioButton10.UseVisualStyleBackColor = false;
            this.RadioButton11.BackColor = Color.Transparent;
            this.RadioButton11.CheckAlign = ContentAlignment.BottomCenter;
            this.RadioButton11.FlatStyle = FlatStyle.System;
            this.RadioButton11.Font = new Font("Microsoft Sans Serif", 8.25f, FontStyle.Bold, GraphicsUnit.Point, (byte)0);
            this.RadioButton11.Location = new Point(40, 103);
            this.RadioButton11.Name = "RadioButton11";
            this.RadioButton11.Size = new Size(174, 18);
            this.RadioButton11.TabIndex = 37;
            this.RadioButton11.Text = "Espacement charactère";
            this.RadioButton11.TextAlign = ContentAlignment.MiddleCenter;
            this.RadioButton11.UseVisualStyleBackColor = false;
            this.GSizer6.Animate = true;
            this.GSizer6.AnimateSpeed = 5;
            this.GSizer6.AValuePrecision = gSizer.eValuePrecision.e1;
            this.GSizer6.BackColor = SystemColors.Window;
            this.GSizer6.BarWidth = 50;
            this.GSizer6.Increment = 1;
            this.GSizer6.Location = new Point(94, 209);
            this.GSizer6.Maximum = 40;
            this.GSizer6.Minimum = -20;
            this.GSizer6.Name = "GSizer6";
            this.GSizer6.ResetValue = 0;
            this.GSizer6.Size = new Size(55, 23);
            this.GSizer6.TabIndex = 41;
            this.GSizer6.Text = "GSizer6";
            this.GSizer6.Value = 0;
            this.GSizer6.ValueAdjusted = 0f;
            this.GSizer6.ValueBoxWidth = 38;
            this.GSizer6.ValueStrFormat = "{0}";
            this.GSizer6.ValueToDisplay = gSizer.eValueToDisplay.Value;
            this.GSizer3.Animate = true;
            this.GSizer3.AnimateSpeed = 5;
            this.GSizer3.AValuePrecision = gSizer.eValuePrecision.e1;
            this.GSizer3.BackColor = SystemColors.Window;
            this.GSizer3.BarWidth = 50;
            this.GSizer3.Increment = 1;
            this.GSizer3.Location = new Point(95, 140);
            this.GSizer3.Maximum = 40;
            this.GSizer3.Minimum = -20;
            this.GSizer3.Name = "GSizer3";
            this.GSizer3.ResetValue = 0;
            this.GSizer3.Size = new Size(55, 23);
            this.GSizer3.TabIndex = 40;
            this.GSizer3.Text = "GSizer3";
            this.GSizer3.Value = 0;
            this.GSizer3.ValueAdjusted = 0f;
            this.GSizer3.ValueBoxWidth = 38;
            this.GSizer3.ValueStrFormat = "{0}";
            this.GSizer3.ValueToDisplay = gSizer.eValueToDisplay.Value;
            this.Button5.Image = (Image)Taltario.My.Resources.Resources.cance;
            this.Button5.Location = new Point(702, 440);
            this.Button5.Name = "Button5";
            this.Button5.Size = new Size(33, 34);
            this.Button5.TabIndex = 60;
            this.Button5.UseVisualStyleBackColor = true;
            this.Button3.Image = (Image)Taltario.My.Resources.Resources.oke1;
            this.Button3.Location = new Point(667, 440);
            this.Button3.Name = "Button3";
            this.Button3.Size = new Size(33, 34);
            this.Button3.TabIndex = 61;
            this.Button3.UseVisualStyleBackColor = true;
            this.Label20.AutoSize = true;
            this.Label20.Location = new Point(172, 451);
            this.Label20.Name = "Label20";
            this.Label20.Size = new Size(34, 13);
            this.Label20.TabIndex = 63;
            this.Label20.Text = "Zoom";
            this.GSizer2.Animate = true;
            this.GSizer2.AnimateSpeed = 5;
            this.GSizer2.AValuePrecision = gSizer.eValuePrecision.e100;
            this.GSizer2.BackColor = SystemColors.Window;
            this.GSizer2.BarWidth = 100;
            this.GSizer2.Increment = 1;
            this.GSizer2.Location = new Point(212, 444);
            this.GSizer2.Maximum = 300;
            this.GSizer2.Minimum = 40;
            this.GSizer2.Name = "GSizer2";
            this.GSizer2.ResetValue = 100;
            this.GSizer2.Size = new Size(55, 23);
            this.GSizer2.TabIndex = 62;
            this.GSizer2.Text = "GSizer2";
            this.GSizer2.Value = 100;
            this.GSizer2.ValueAdjusted = 1f;
            this.GSizer2.ValueBoxWidth = 38;
            this.GSizer2.ValueStrFormat = "{0}%";
            this.GSizer2.ValueToDisplay = gSizer.eValueToDisplay.Value;
            this.ImageList2.ImageStream = (ImageListStreamer)componentResourceManager.GetObject("ImageList2.ImageStream");
            this.ImageList2.TransparentColor = Color.Transparent;
            this.ImageList2.Images.SetKeyName(0, "menuArch.png");
            this.ImageList2.Images.SetKeyName(1, "menuBulge_resultat.png");
            this.ImageList2.Images.SetKeyName(2, "menuFlag_resultat.png");
            this.ImageList2.Images.SetKeyName(3, "menuWave_resultat.png");
            this.ImageList2.Images.SetKeyName(4, "menuRhombusLeft_resultat.png");
            this.ImageList2.Images.SetKeyName(5, "menuRhombusRight_resultat.png");
            this.ImageList2.Images.SetKeyName(6, "menuTrapeziumUpper_resultat.png");
            this.ImageList2.Images.SetKeyName(7, "menuTrapeziumLower_resultat.png");
            this.ImageList2.Images.SetKeyName(8, "menuTrapeziumLeft_resultat.png");
            this.ImageList2.Images.SetKeyName(9, "menuTrapeziumRight_resultat.png");
            this.AutoScaleDimensions = new SizeF(6f, 13f);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new Size(747, 475);
            this.Controls.Add((Control)this.Label20);
            this.Controls.Add((Control)this.GSizer2);
            this.Controls.Add((Control)this.Button3);
            this.Controls.Add((Control)this.Button5);
            this.Controls.Add((Control)this.Label7);
            this.Controls.Add((Control)this.Label6);
            this.Controls.Add((Control)this.Label5);
            this.Controls.Add((Control)this.Label4);
            this.Controls.Add((Control)this.Label1);
            this.Controls.Add((Control)this.Label3);
            this.Controls.Add((Control)this.FlowLayoutPanel1);
            this.Controls.Add((Control)this.TableLayoutPanel1);
            this.FormBorderStyle = FormBorderStyle.FixedToolWindow;
            this.Location = new Point(0, 0);
            this.Name = nameof(Form1);
            this.Text = "CreaLogo";
            this.FlowLayoutPanel1.ResumeLayout(false);
            this.FlowLayoutPanel1.PerformLayout();
            this.TableLayoutPanel1.ResumeLayout(false);
            this.TabControl1.ResumeLayout(false);
            this.TabPage1.ResumeLayout(false);
            this.TabPage1.PerformLayout();
            this.TabPage2.ResumeLayout(false);
            this.TabPage2.PerformLayout();
            this.TabPage3.ResumeLayout(false);
            this.TabPage3.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        /// <summary>
        /// Property without handlers: the setter only stores the field.
        /// MethodImplOptions.Synchronized makes each set lock on the form instance.
        /// </summary>
        internal virtual FlowLayoutPanel FlowLayoutPanel1
        {
            get
            {
                return this._FlowLayoutPanel1;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                this._FlowLayoutPanel1 = value;
            }
        }

        internal virtual TextBox TextBox1
        {
            get
            {
                return this._TextBox1;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                this._TextBox1 = value;
            }
        }

        /// <summary>
        /// Setter pattern for wired controls: it builds a delegate to the handler, removes it from
        /// the old control if there is one, stores the new control and adds the delegate to it.
        /// Removal works with a freshly built delegate because delegates to the same method on the
        /// same object compare equal. Assigning null only detaches.
        /// </summary>
        internal virtual Button Button1
        {
            get
            {
                return this._Button1;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                EventHandler eventHandler = new EventHandler(this.Button1_Click);
                Button button = this._Button1;
                if (button != null)
                    button.Click -= eventHandler;
                this._Button1 = value;
                button = this._Button1;
                if (button == null)
                    return;
                button.Click += eventHandler;
            }
        }

        /// <summary>
        /// Routes Click to Button4_Click, which edits the selected annotation's text.
        /// </summary>
        internal virtual Button Button4
        {
            get
            {
                return this._Button4;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                EventHandler eventHandler = new EventHandler(this.Button4_Click);
                Button button = this._Button4;
                if (button != null)
                    button.Click -= eventHandler;
                this._Button4 = value;
                button = this._Button4;
                if (button == null)
                    return;
                button.Click += eventHandler;
            }
        }

        /// <summary>
        /// Routes Click to Button2_Click, which asks the canvas to delete.
        /// </summary>
        internal virtual Button Button2
        {
            get
            {
                return this._Button2;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                EventHandler eventHandler = new EventHandler(this.Button2_Click);
                Button button = this._Button2;
                if (button != null)
                    button.Click -= eventHandler;
                this._Button2 = value;
                button = this._Button2;
                if (button == null)
                    return;
                button.Click += eventHandler;
            }
        }

        internal virtual Label Label3
        {
            get
            {
                return this._Label3;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                this._Label3 = value;
            }
        }

        /// <summary>
        /// Wires Click, not CheckedChanged, so FixFontStyleFunc and UpdateStylebuttons can set
        /// Checked without calling ChangeFontStyle again.
        /// </summary>
        internal virtual CheckBox chkBold
        {
            get
            {
                return this._chkBold;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                EventHandler eventHandler = new EventHandler(this.chkBold_Click);
                CheckBox checkBox = this._chkBold;
                if (checkBox != null)
                    checkBox.Click -= eventHandler;
                this._chkBold = value;
                checkBox = this._chkBold;
                if (checkBox == null)
                    return;
                checkBox.Click += eventHandler;
            }
        }

        /// <summary>
        /// Same Click wiring as chkBold, for the italic bit.
        /// </summary>
        internal virtual CheckBox chkItalic
        {
            get
            {
                return this._chkItalic;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                EventHandler eventHandler = new EventHandler(this.chkItalic_Click);
                CheckBox checkBox = this._chkItalic;
                if (checkBox != null)
                    checkBox.Click -= eventHandler;
                this._chkItalic = value;
                checkBox = this._chkItalic;
                if (checkBox == null)
                    return;
                checkBox.Click += eventHandler;
            }
        }

        /// <summary>
        /// Balloon tooltip created with components. It carries the hints for the add, edit, delete
        /// and warp controls.
        /// </summary>
        internal virtual ToolTip tt
        {
            get
            {
                return this._tt;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                this._tt = value;
            }
        }

        /// <summary>
        /// Holds the eight direction pictures, indexed like CmbDir3D's items; CmbDir3D's draw and
        /// measure handlers read it.
        /// </summary>
        internal virtual ImageList ImageList1
        {
            get
            {
                return this._ImageList1;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                this._ImageList1 = value;
            }
        }

        /// <summary>
        /// Wires SelectedIndexChanged. The handler also runs when GCanvas1_IsSelected changes the
        /// picker text, if that change selects another item.
        /// </summary>
        internal virtual gFontPicker GFontPicker1
        {
            get
            {
                return this._GFontPicker1;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                EventHandler eventHandler = new EventHandler(this.GFontPicker1_SelectedIndexChanged);
                gFontPicker picker = this._GFontPicker1;
                if (picker != null)
                    picker.SelectedIndexChanged -= eventHandler;
                this._GFontPicker1 = value;
                picker = this._GFontPicker1;
                if (picker == null)
                    return;
                picker.SelectedIndexChanged += eventHandler;
            }
        }

        /// <summary>
        /// Wires two events that are moved together: SelectedIndexChanged applies a named colour
        /// and HoverSelect previews a colour value.
        /// </summary>
        internal virtual gColorCombo GColorCombo1
        {
            get
            {
                return this._GColorCombo1;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                EventHandler eventHandler = new EventHandler(this.GColorCombo1_SelectedIndexChanged);
                gColorCombo.HoverSelectEventHandler selectEventHandler = new gColorCombo.HoverSelectEventHandler(this.GColorCombo1_HoverSelect);
                gColorCombo gcolorCombo = this._GColorCombo1;
                if (gcolorCombo != null)
                {
                    gcolorCombo.SelectedIndexChanged -= eventHandler;
                    gcolorCombo.HoverSelect -= selectEventHandler;
                }
                this._GColorCombo1 = value;
                gcolorCombo = this._GColorCombo1;
                if (gcolorCombo == null)
                    return;
                gcolorCombo.SelectedIndexChanged += eventHandler;
                gcolorCombo.HoverSelect += selectEventHandler;
            }
        }

        /// <summary>
        /// Uses the gSizer delegate, whose handler receives both Value and ValueAdj. Here it
        /// carries the opacity.
        /// </summary>
        internal virtual gSizer GSizer1
        {
            get
            {
                return this._GSizer1;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                gSizer.ValueChangedEventHandler changedEventHandler = new gSizer.ValueChangedEventHandler(this.GSizer1_ValueChanged);
                gSizer gsizer = this._GSizer1;
                if (gsizer != null)
                    gsizer.ValueChanged -= changedEventHandler;
                this._GSizer1 = value;
                gsizer = this._GSizer1;
                if (gsizer == null)
                    return;
                gsizer.ValueChanged += changedEventHandler;
            }
        }

        /// <summary>
        /// Font-size sizer whose handler reads TPolice.Value for Change_TextSize.
        /// </summary>
        internal virtual gSizer TPolice
        {
            get
            {
                return this._TPolice;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                gSizer.ValueChangedEventHandler changedEventHandler = new gSizer.ValueChangedEventHandler(this.TPolice_ValueChanged);
                gSizer gsizer = this._TPolice;
                if (gsizer != null)
                    gsizer.ValueChanged -= changedEventHandler;
                this._TPolice = value;
                gsizer = this._TPolice;
                if (gsizer == null)
                    return;
                gsizer.ValueChanged += changedEventHandler;
            }
        }

        /// <summary>
        /// Caption label with no handler; the setter only stores the field.
        /// </summary>
        internal virtual Label Label1
        {
            get
            {
                return this._Label1;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                this._Label1 = value;
            }
        }

        internal virtual Label Label4
        {
            get
            {
                return this._Label4;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                this._Label4 = value;
            }
        }

        internal virtual Label Label5
        {
            get
            {
                return this._Label5;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                this._Label5 = value;
            }
        }

        internal virtual Label Label6
        {
            get
            {
                return this._Label6;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                this._Label6 = value;
            }
        }

        internal virtual Label Label7
        {
            get
            {
                return this._Label7;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                this._Label7 = value;
            }
        }

        internal virtual TableLayoutPanel TableLayoutPanel1
        {
            get
            {
                return this._TableLayoutPanel1;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                this._TableLayoutPanel1 = value;
            }
        }

        /// <summary>
        /// IsSelected is the only canvas event handled here and drives the toolbar sync. Other
        /// methods read CurrgAnnotater directly when they run.
        /// </summary>
        internal virtual gCanvas GCanvas1
        {
            get
            {
                return this._GCanvas1;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                gCanvas.IsSelectedEventHandler selectedEventHandler = new gCanvas.IsSelectedEventHandler(this.GCanvas1_IsSelected);
                gCanvas gcanvas = this._GCanvas1;
                if (gcanvas != null)
                    gcanvas.IsSelected -= selectedEventHandler;
                this._GCanvas1 = value;
                gcanvas = this._GCanvas1;
                if (gcanvas == null)
                    return;
                gcanvas.IsSelected += selectedEventHandler;
            }
        }

        internal virtual TabControl TabControl1
        {
            get
            {
                return this._TabControl1;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                this._TabControl1 = value;
            }
        }

        internal virtual TabPage TabPage1
        {
            get
            {
                return this._TabPage1;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                this._TabPage1 = value;
            }
        }

        internal virtual TabPage TabPage2
        {
            get
            {
                return this._TabPage2;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                this._TabPage2 = value;
            }
        }

        internal virtual Label Label13
        {
            get
            {
                return this._Label13;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                this._Label13 = value;
            }
        }

        internal virtual Label Label10
        {
            get
            {
                return this._Label10;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                this._Label10 = value;
            }
        }

        internal virtual Label Label11
        {
            get
            {
                return this._Label11;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                this._Label11 = value;
            }
        }

        internal virtual Label Label12
        {
            get
            {
                return this._Label12;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                this._Label12 = value;
            }
        }

        /// <summary>
        /// Like the other text-type buttons, CheckedChanged is wired, so the handler also runs when
        /// the button loses its check and filters that case out.
        /// </summary>
        internal virtual RadioButton RadioButton5
        {
            get
            {
                return this._RadioButton5;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                EventHandler eventHandler = new EventHandler(this.RadioButton5_CheckedChanged);
                RadioButton radioButton = this._RadioButton5;
                if (radioButton != null)
                    radioButton.CheckedChanged -= eventHandler;
                this._RadioButton5 = value;
                radioButton = this._RadioButton5;
                if (radioButton == null)
                    return;
                radioButton.CheckedChanged += eventHandler;
            }
        }

        /// <summary>
        /// Routes CheckedChanged for the multi-line text type.
        /// </summary>
        internal virtual RadioButton RadioButton2
        {
            get
            {
                return this._RadioButton2;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                EventHandler eventHandler = new EventHandler(this.RadioButton2_CheckedChanged);
                RadioButton radioButton = this._RadioButton2;
                if (radioButton != null)
                    radioButton.CheckedChanged -= eventHandler;
                this._RadioButton2 = value;
                radioButton = this._RadioButton2;
                if (radioButton == null)
                    return;
                radioButton.CheckedChanged += eventHandler;
            }
        }

        internal virtual Label Label2
        {
            get
            {
                return this._Label2;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                this._Label2 = value;
            }
        }

        internal virtual Label Label8
        {
            get
            {
                return this._Label8;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                this._Label8 = value;
            }
        }

        internal virtual Label Label9
        {
            get
            {
                return this._Label9;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                this._Label9 = value;
            }
        }

        /// <summary>
        /// Routes CheckedChanged for the Normal type, the designer's initial choice.
        /// </summary>
        internal virtual RadioButton RadioButton6
        {
            get
            {
                return this._RadioButton6;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                EventHandler eventHandler = new EventHandler(this.RadioButton6_CheckedChanged);
                RadioButton radioButton = this._RadioButton6;
                if (radioButton != null)
                    radioButton.CheckedChanged -= eventHandler;
                this._RadioButton6 = value;
                radioButton = this._RadioButton6;
                if (radioButton == null)
                    return;
                radioButton.CheckedChanged += eventHandler;
            }
        }

        /// <summary>
        /// Routes CheckedChanged for the 3D type.
        /// </summary>
        internal virtual RadioButton RadioButton1
        {
            get
            {
                return this._RadioButton1;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                EventHandler eventHandler = new EventHandler(this.RadioButton1_CheckedChanged);
                RadioButton radioButton = this._RadioButton1;
                if (radioButton != null)
                    radioButton.CheckedChanged -= eventHandler;
                this._RadioButton1 = value;
                radioButton = this._RadioButton1;
                if (radioButton == null)
                    return;
                radioButton.CheckedChanged += eventHandler;
            }
        }

        /// <summary>
        /// Routes Click to the cancel handler.
        /// </summary>
        internal virtual Button Button5
        {
            get
            {
                return this._Button5;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                EventHandler eventHandler = new EventHandler(this.Button5_Click);
                Button button = this._Button5;
                if (button != null)
                    button.Click -= eventHandler;
                this._Button5 = value;
                button = this._Button5;
                if (button == null)
                    return;
                button.Click += eventHandler;
            }
        }

        /// <summary>
        /// Routes Click to the OK handler, the only path in this form that sets saver to true.
        /// </summary>
        internal virtual Button Button3
        {
            get
            {
                return this._Button3;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                EventHandler eventHandler = new EventHandler(this.Button3_Click);
                Button button = this._Button3;
                if (button != null)
                    button.Click -= eventHandler;
                this._Button3 = value;
                button = this._Button3;
                if (button == null)
                    return;
                button.Click += eventHandler;
            }
        }

        /// <summary>
        /// Click regenerates the line colours, so toggling the box takes effect without pressing
        /// the random button.
        /// </summary>
        internal virtual CheckBox CheckBox2
        {
            get
            {
                return this._CheckBox2;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                EventHandler eventHandler = new EventHandler(this.CheckBox2_Click);
                CheckBox checkBox = this._CheckBox2;
                if (checkBox != null)
                    checkBox.Click -= eventHandler;
                this._CheckBox2 = value;
                checkBox = this._CheckBox2;
                if (checkBox == null)
                    return;
                checkBox.Click += eventHandler;
            }
        }

        /// <summary>
        /// Routes Click to raleatoire through Button6_Click.
        /// </summary>
        internal virtual Button Button6
        {
            get
            {
                return this._Button6;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                EventHandler eventHandler = new EventHandler(this.Button6_Click);
                Button button = this._Button6;
                if (button != null)
                    button.Click -= eventHandler;
                this._Button6 = value;
                button = this._Button6;
                if (button == null)
                    return;
                button.Click += eventHandler;
            }
        }

        /// <summary>
        /// ValueChanged fires for mouse, keyboard and code changes alike, and each change sends a
        /// new direction.
        /// </summary>
        internal virtual HScrollBar HScrollBar1
        {
            get
            {
                return this._HScrollBar1;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                EventHandler eventHandler = new EventHandler(this.HScrollBar1_ValueChanged);
                HScrollBar hscrollBar = this._HScrollBar1;
                if (hscrollBar != null)
                    hscrollBar.ValueChanged -= eventHandler;
                this._HScrollBar1 = value;
                hscrollBar = this._HScrollBar1;
                if (hscrollBar == null)
                    return;
                hscrollBar.ValueChanged += eventHandler;
            }
        }

        internal virtual Label Label16
        {
            get
            {
                return this._Label16;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                this._Label16 = value;
            }
        }

        internal virtual Label Label18
        {
            get
            {
                return this._Label18;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                this._Label18 = value;
            }
        }

        /// <summary>
        /// ValueChanged sends the gradient size on every change.
        /// </summary>
        internal virtual HScrollBar HScrollBar5
        {
            get
            {
                return this._HScrollBar5;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                EventHandler eventHandler = new EventHandler(this.HScrollBar5_ValueChanged);
                HScrollBar hscrollBar = this._HScrollBar5;
                if (hscrollBar != null)
                    hscrollBar.ValueChanged -= eventHandler;
                this._HScrollBar5 = value;
                hscrollBar = this._HScrollBar5;
                if (hscrollBar == null)
                    return;
                hscrollBar.ValueChanged += eventHandler;
            }
        }

        internal virtual Label Label15
        {
            get
            {
                return this._Label15;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                this._Label15 = value;
            }
        }

        /// <summary>
        /// Routes CheckedChanged for the hatch texture mode.
        /// </summary>
        internal virtual RadioButton RadioButton3
        {
            get
            {
                return this._RadioButton3;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                EventHandler eventHandler = new EventHandler(this.RadioButton3_CheckedChanged);
                RadioButton radioButton = this._RadioButton3;
                if (radioButton != null)
                    radioButton.CheckedChanged -= eventHandler;
                this._RadioButton3 = value;
                radioButton = this._RadioButton3;
                if (radioButton == null)
                    return;
                radioButton.CheckedChanged += eventHandler;
            }
        }

        internal virtual Label Label17
        {
            get
            {
                return this._Label17;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                this._Label17 = value;
            }
        }

        /// <summary>
        /// Routes CheckedChanged for the gradient mode. Its handler sends the colour count before
        /// checking the state.
        /// </summary>
        internal virtual RadioButton RadioButton4
        {
            get
            {
                return this._RadioButton4;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                EventHandler eventHandler = new EventHandler(this.RadioButton4_CheckedChanged);
                RadioButton radioButton = this._RadioButton4;
                if (radioButton != null)
                    radioButton.CheckedChanged -= eventHandler;
                this._RadioButton4 = value;
                radioButton = this._RadioButton4;
                if (radioButton == null)
                    return;
                radioButton.CheckedChanged += eventHandler;
            }
        }

        /// <summary>
        /// Click rebuilds the gradient through aleagrad.
        /// </summary>
        internal virtual CheckBox CheckBox1
        {
            get
            {
                return this._CheckBox1;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                EventHandler eventHandler = new EventHandler(this.CheckBox1_Click);
                CheckBox checkBox = this._CheckBox1;
                if (checkBox != null)
                    checkBox.Click -= eventHandler;
                this._CheckBox1 = value;
                checkBox = this._CheckBox1;
                if (checkBox == null)
                    return;
                checkBox.Click += eventHandler;
            }
        }

        /// <summary>
        /// Routes Click to the gradient randomizer.
        /// </summary>
        internal virtual Button Button7
        {
            get
            {
                return this._Button7;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                EventHandler eventHandler = new EventHandler(this.Button7_Click);
                Button button = this._Button7;
                if (button != null)
                    button.Click -= eventHandler;
                this._Button7 = value;
                button = this._Button7;
                if (button == null)
                    return;
                button.Click += eventHandler;
            }
        }

        internal virtual Label Label14
        {
            get
            {
                return this._Label14;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                this._Label14 = value;
            }
        }

        /// <summary>
        /// Routes MonCoul1's own laValuesChanged event, which drives Change_LigneCouleur for slot
        /// LeCX.
        /// </summary>
        internal virtual MonCoul MonCoul1
        {
            get
            {
                return this._MonCoul1;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                EventHandler eventHandler = new EventHandler(this.MonCoul1_laValuesChanged);
                MonCoul monCoul = this._MonCoul1;
                if (monCoul != null)
                    monCoul.laValuesChanged -= eventHandler;
                this._MonCoul1 = value;
                monCoul = this._MonCoul1;
                if (monCoul == null)
                    return;
                monCoul.laValuesChanged += eventHandler;
            }
        }

        /// <summary>
        /// Routes line-thickness changes.
        /// </summary>
        internal virtual gSizer GSizer5
        {
            get
            {
                return this._GSizer5;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                gSizer.ValueChangedEventHandler changedEventHandler = new gSizer.ValueChangedEventHandler(this.GSizer5_ValueChanged);
                gSizer gsizer = this._GSizer5;
                if (gsizer != null)
                    gsizer.ValueChanged -= changedEventHandler;
                this._GSizer5 = value;
                gsizer = this._GSizer5;
                if (gsizer == null)
                    return;
                gsizer.ValueChanged += changedEventHandler;
            }
        }

        /// <summary>
        /// Routes line-count changes, which also resize MonCoul1 through LeW.
        /// </summary>
        internal virtual gSizer GSizer4
        {
            get
            {
                return this._GSizer4;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                gSizer.ValueChangedEventHandler changedEventHandler = new gSizer.ValueChangedEventHandler(this.GSizer4_ValueChanged);
                gSizer gsizer = this._GSizer4;
                if (gsizer != null)
                    gsizer.ValueChanged -= changedEventHandler;
                this._GSizer4 = value;
                gsizer = this._GSizer4;
                if (gsizer == null)
                    return;
                gsizer.ValueChanged += changedEventHandler;
            }
        }

        /// <summary>
        /// DrawItem and MeasureItem must be wired because the combo is OwnerDrawVariable and draws
        /// no items by itself. All three handlers are moved together.
        /// </summary>
        internal virtual ComboBox CmbDir3D
        {
            get
            {
                return this._CmbDir3D;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                DrawItemEventHandler drawItemEventHandler = new DrawItemEventHandler(this.CmbDir3D_DrawItem);
                MeasureItemEventHandler measureItemEventHandler = new MeasureItemEventHandler(this.CmbDir3D_MeasureItem);
                EventHandler eventHandler = new EventHandler(this.CmbDir3D_SelectedIndexChanged);
                ComboBox comboBox = this._CmbDir3D;
                if (comboBox != null)
                {
                    comboBox.DrawItem -= drawItemEventHandler;
                    comboBox.MeasureItem -= measureItemEventHandler;
                    comboBox.SelectedIndexChanged -= eventHandler;
                }
                this._CmbDir3D = value;
                comboBox = this._CmbDir3D;
                if (comboBox == null)
                    return;
                comboBox.DrawItem += drawItemEventHandler;
                comboBox.MeasureItem += measureItemEventHandler;
                comboBox.SelectedIndexChanged += eventHandler;
            }
        }

        /// <summary>
        /// Routes 3D depth changes.
        /// </summary>
        internal virtual gSizer GSize3D
        {
            get
            {
                return this._GSize3D;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                gSizer.ValueChangedEventHandler changedEventHandler = new gSizer.ValueChangedEventHandler(this.GSize3D_ValueChanged);
                gSizer gsizer = this._GSize3D;
                if (gsizer != null)
                    gsizer.ValueChanged -= changedEventHandler;
                this._GSize3D = value;
                gsizer = this._GSize3D;
                if (gsizer == null)
                    return;
                gsizer.ValueChanged += changedEventHandler;
            }
        }

        /// <summary>
        /// Same two-event wiring as GColorCombo1, for the 3D or glow colour.
        /// </summary>
        internal virtual gColorCombo GCol3D
        {
            get
            {
                return this._GCol3D;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                EventHandler eventHandler = new EventHandler(this.GCol3D_SelectedIndexChanged);
                gColorCombo.HoverSelectEventHandler selectEventHandler = new gColorCombo.HoverSelectEventHandler(this.GCol3D_HoverSelect);
                gColorCombo gcolorCombo = this._GCol3D;
                if (gcolorCombo != null)
                {
                    gcolorCombo.SelectedIndexChanged -= eventHandler;
                    gcolorCombo.HoverSelect -= selectEventHandler;
                }
                this._GCol3D = value;
                gcolorCombo = this._GCol3D;
                if (gcolorCombo == null)
                    return;
                gcolorCombo.SelectedIndexChanged += eventHandler;
                gcolorCombo.HoverSelect += selectEventHandler;
            }
        }

        /// <summary>
        /// Wires PositionChanged and ColorChanged; both handlers act on the active stop LeP1.
        /// </summary>
        internal virtual ColorBlendPicker ColorBlendPicker1
        {
            get
            {
                return this._ColorBlendPicker1;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                EventHandler eventHandler1 = new EventHandler(this.ColorBlendPicker1_PositionChanged);
                EventHandler eventHandler2 = new EventHandler(this.ColorBlendPicker1_ColorChanged);
                ColorBlendPicker blendPicker = this._ColorBlendPicker1;
                if (blendPicker != null)
                {
                    blendPicker.PositionChanged -= eventHandler1;
                    blendPicker.ColorChanged -= eventHandler2;
                }
                this._ColorBlendPicker1 = value;
                blendPicker = this._ColorBlendPicker1;
                if (blendPicker == null)
                    return;
                blendPicker.PositionChanged += eventHandler1;
                blendPicker.ColorChanged += eventHandler2;
            }
        }

        /// <summary>
        /// Routes the hatch-style list, whose handler parses the displayed name.
        /// </summary>
        internal virtual gEnumBox GEnumBox1
        {
            get
            {
                return this._GEnumBox1;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                EventHandler eventHandler = new EventHandler(this.GEnumBox1_SelectedIndexChanged);
                gEnumBox genumBox = this._GEnumBox1;
                if (genumBox != null)
                    genumBox.SelectedIndexChanged -= eventHandler;
                this._GEnumBox1 = value;
                genumBox = this._GEnumBox1;
                if (genumBox == null)
                    return;
                genumBox.SelectedIndexChanged += eventHandler;
            }
        }

        /// <summary>
        /// Routes CheckedChanged for texture mode 0.
        /// </summary>
        internal virtual RadioButton RadioButton7
        {
            get
            {
                return this._RadioButton7;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                EventHandler eventHandler = new EventHandler(this.RadioButton7_CheckedChanged);
                RadioButton radioButton = this._RadioButton7;
                if (radioButton != null)
                    radioButton.CheckedChanged -= eventHandler;
                this._RadioButton7 = value;
                radioButton = this._RadioButton7;
                if (radioButton == null)
                    return;
                radioButton.CheckedChanged += eventHandler;
            }
        }

        /// <summary>
        /// Routes colour-count changes, which also set ColorBlendPicker1.W.
        /// </summary>
        internal virtual gSizer GSizeDeg
        {
            get
            {
                return this._GSizeDeg;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                gSizer.ValueChangedEventHandler changedEventHandler = new gSizer.ValueChangedEventHandler(this.GSizeDeg_ValueChanged);
                gSizer gsizer = this._GSizeDeg;
                if (gsizer != null)
                    gsizer.ValueChanged -= changedEventHandler;
                this._GSizeDeg = value;
                gsizer = this._GSizeDeg;
                if (gsizer == null)
                    return;
                gsizer.ValueChanged += changedEventHandler;
            }
        }

        /// <summary>
        /// Same two-event wiring for the texture colour.
        /// </summary>
        internal virtual gColorCombo GColorCombo3
        {
            get
            {
                return this._GColorCombo3;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                EventHandler eventHandler = new EventHandler(this.GColorCombo3_SelectedIndexChanged);
                gColorCombo.HoverSelectEventHandler selectEventHandler = new gColorCombo.HoverSelectEventHandler(this.GColorCombo3_HoverSelect);
                gColorCombo gcolorCombo = this._GColorCombo3;
                if (gcolorCombo != null)
                {
                    gcolorCombo.SelectedIndexChanged -= eventHandler;
                    gcolorCombo.HoverSelect -= selectEventHandler;
                }
                this._GColorCombo3 = value;
                gcolorCombo = this._GColorCombo3;
                if (gcolorCombo == null)
                    return;
                gcolorCombo.SelectedIndexChanged += eventHandler;
                gcolorCombo.HoverSelect += selectEventHandler;
            }
        }

        internal virtual Label Label19
        {
            get
            {
                return this._Label19;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                this._Label19 = value;
            }
        }

        /// <summary>
        /// Routes zoom changes, whose handler reads ValueAdj as the zoom factor.
        /// </summary>
        internal virtual gSizer GSizer2
        {
            get
            {
                return this._GSizer2;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                gSizer.ValueChangedEventHandler changedEventHandler = new gSizer.ValueChangedEventHandler(this.GSizer2_ValueChanged);
                gSizer gsizer = this._GSizer2;
                if (gsizer != null)
                    gsizer.ValueChanged -= changedEventHandler;
                this._GSizer2 = value;
                gsizer = this._GSizer2;
                if (gsizer == null)
                    return;
                gsizer.ValueChanged += changedEventHandler;
            }
        }

        internal virtual Label Label20
        {
            get
            {
                return this._Label20;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                this._Label20 = value;
            }
        }

        /// <summary>
        /// Routes CheckedChanged for the glow type.
        /// </summary>
        internal virtual RadioButton RadioButton8
        {
            get
            {
                return this._RadioButton8;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                EventHandler eventHandler = new EventHandler(this.RadioButton8_CheckedChanged);
                RadioButton radioButton = this._RadioButton8;
                if (radioButton != null)
                    radioButton.CheckedChanged -= eventHandler;
                this._RadioButton8 = value;
                radioButton = this._RadioButton8;
                if (radioButton == null)
                    return;
                radioButton.CheckedChanged += eventHandler;
            }
        }

        /// <summary>
        /// Click-wired, unlike the other text-type buttons that use CheckedChanged.
        /// </summary>
        internal virtual RadioButton RadioButton9
        {
            get
            {
                return this._RadioButton9;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                EventHandler eventHandler = new EventHandler(this.RadioButton9_Click);
                RadioButton radioButton = this._RadioButton9;
                if (radioButton != null)
                    radioButton.Click -= eventHandler;
                this._RadioButton9 = value;
                radioButton = this._RadioButton9;
                if (radioButton == null)
                    return;
                radioButton.Click += eventHandler;
            }
        }

        /// <summary>
        /// Routes Click to the tab switch.
        /// </summary>
        internal virtual Button Button8
        {
            get
            {
                return this._Button8;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                EventHandler eventHandler = new EventHandler(this.Button8_Click);
                Button button = this._Button8;
                if (button != null)
                    button.Click -= eventHandler;
                this._Button8 = value;
                button = this._Button8;
                if (button == null)
                    return;
                button.Click += eventHandler;
            }
        }

        internal virtual TabPage TabPage3
        {
            get
            {
                return this._TabPage3;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                this._TabPage3 = value;
            }
        }

        internal virtual Label Label22
        {
            get
            {
                return this._Label22;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                this._Label22 = value;
            }
        }

        /// <summary>
        /// Routes spacing for all letters as a float.
        /// </summary>
        internal virtual gSizer GSizer6
        {
            get
            {
                return this._GSizer6;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                gSizer.ValueChangedEventHandler changedEventHandler = new gSizer.ValueChangedEventHandler(this.GSizer6_ValueChanged);
                gSizer gsizer = this._GSizer6;
                if (gsizer != null)
                    gsizer.ValueChanged -= changedEventHandler;
                this._GSizer6 = value;
                gsizer = this._GSizer6;
                if (gsizer == null)
                    return;
                gsizer.ValueChanged += changedEventHandler;
            }
        }

        /// <summary>
        /// Routes first-letter spacing as an integer.
        /// </summary>
        internal virtual gSizer GSizer3
        {
            get
            {
                return this._GSizer3;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                gSizer.ValueChangedEventHandler changedEventHandler = new gSizer.ValueChangedEventHandler(this.GSizer3_ValueChanged);
                gSizer gsizer = this._GSizer3;
                if (gsizer != null)
                    gsizer.ValueChanged -= changedEventHandler;
                this._GSizer3 = value;
                gsizer = this._GSizer3;
                if (gsizer == null)
                    return;
                gsizer.ValueChanged += changedEventHandler;
            }
        }

        internal virtual Label Label21
        {
            get
            {
                return this._Label21;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                this._Label21 = value;
            }
        }

        /// <summary>
        /// Click-wired kerning button for the normal setting.
        /// </summary>
        internal virtual RadioButton RadioButton10
        {
            get
            {
                return this._RadioButton10;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                EventHandler eventHandler = new EventHandler(this.RadioButton10_Click);
                RadioButton radioButton = this._RadioButton10;
                if (radioButton != null)
                    radioButton.Click -= eventHandler;
                this._RadioButton10 = value;
                radioButton = this._RadioButton10;
                if (radioButton == null)
                    return;
                radioButton.Click += eventHandler;
            }
        }

        /// <summary>
        /// Click-wired kerning button for character spacing.
        /// </summary>
        internal virtual RadioButton RadioButton11
        {
            get
            {
                return this._RadioButton11;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                EventHandler eventHandler = new EventHandler(this.RadioButton11_Click);
                RadioButton radioButton = this._RadioButton11;
                if (radioButton != null)
                    radioButton.Click -= eventHandler;
                this._RadioButton11 = value;
                radioButton = this._RadioButton11;
                if (radioButton == null)
                    return;
                radioButton.Click += eventHandler;
            }
        }

        /// <summary>
        /// Routes warp strength.
        /// </summary>
        internal virtual gSizer GSizer7
        {
            get
            {
                return this._GSizer7;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                gSizer.ValueChangedEventHandler changedEventHandler = new gSizer.ValueChangedEventHandler(this.GSizer7_ValueChanged);
                gSizer gsizer = this._GSizer7;
                if (gsizer != null)
                    gsizer.ValueChanged -= changedEventHandler;
                this._GSizer7 = value;
                gsizer = this._GSizer7;
                if (gsizer == null)
                    return;
                gsizer.ValueChanged += changedEventHandler;
            }
        }

        /// <summary>
        /// Wires selection plus owner-draw measuring and drawing; each setter moves all three
        /// handlers together.
        /// </summary>
        internal virtual ComboBox ComboBox1
        {
            get
            {
                return this._ComboBox1;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                EventHandler eventHandler = new EventHandler(this.ComboBox1_SelectedIndexChanged);
                DrawItemEventHandler drawItemEventHandler = new DrawItemEventHandler(this.ComboBox1_DrawItem);
                MeasureItemEventHandler measureItemEventHandler = new MeasureItemEventHandler(this.ComboBox1_MeasureItem);
                ComboBox comboBox = this._ComboBox1;
                if (comboBox != null)
                {
                    comboBox.SelectedIndexChanged -= eventHandler;
                    comboBox.DrawItem -= drawItemEventHandler;
                    comboBox.MeasureItem -= measureItemEventHandler;
                }
                this._ComboBox1 = value;
                comboBox = this._ComboBox1;
                if (comboBox == null)
                    return;
                comboBox.SelectedIndexChanged += eventHandler;
                comboBox.DrawItem += drawItemEventHandler;
                comboBox.MeasureItem += measureItemEventHandler;
            }
        }

        /// <summary>
        /// Holds the ten warp pictures, indexed like ComboBox1's items.
        /// </summary>
        internal virtual ImageList ImageList2
        {
            get
            {
                return this._ImageList2;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                this._ImageList2 = value;
            }
        }
    }
}
