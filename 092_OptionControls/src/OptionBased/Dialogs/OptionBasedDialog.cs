/*
 * Hosts a panel of option controls above a row of command buttons, and copies the edited values
 * into a caller's dictionary when Ok is pressed. ShowDialog keeps the dictionary, then builds the
 * controls in CreateControls. It takes a preset list, or calls OnSetupOptions followed by Validate
 * and OnAdaptOptions. It then calls OnShowSetup, runs the modal loop and passes the result to
 * OnShowResult. OnLoad sizes the window from DoLayout's measured ideal size, and OnLayout calls
 * DoLayout again on every layout pass. A requested focus target is applied once on the first
 * activation, and the constructor and OnLoad toggle Ui.IgnoreSuspendDrawing around construction
 * and loading.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Xml.Serialization;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using OptionControls;
using ControlExtensions;
using OptionBased.Effects;


namespace OptionBased.Dialogs
{
    /// <summary>
    /// A base dialog for managing Option type controls and values
    /// </summary>
    public abstract class OptionBasedDialog : PaintDotNet.PdnBaseForm
    {
        #region Constants

        /// <summary>
        /// Client size in 96-DPI units, scaled through Ui.ScaleWidth/ScaleHeight in CreateControls;
        /// OnLoad also uses the height as the minimum client height.
        /// </summary>
        private const int DefaultClientWidth96Dpi = 345;
        private const int DefaultClientHeight96Dpi = 125;

        #endregion Constants

        #region Members

        /// <summary>
        /// Stays null until ShowDialog calls CreateControls, which is why Option throws before that
        /// point.
        /// </summary>
        private OptionControlList _options;             // Control declarations and options association
        private OptionPanel _optionsPanel;                      // Option container panel
        private ControlEtchedLine _separatorLine;               // Horizontal egde for main panel 
        private Button _resetButton;                   // Command "Reset"
        private UserControl _resetButtonPanel;        // Panel for reset button (used for sticky handling)
        private ControlSplitButton _commandButton;      // Command "Menu"
        private ControlExecuteButton _okButton;         // Command "Ok"
        private ControlExecuteButton _cancelButton;     // Command "Cancel"

        /// <summary>
        /// The same dictionary object the caller passed to ShowDialog; OkButtonClicked fills it and
        /// OnShowResult receives it, so results reach the caller through that reference.
        /// </summary>
        private OptionDictionary _values;               // Reference for results

        private OptionContext _context;                 // Configuration context for options
        private string _dialogKeyName;                  // Base name for localization
        private bool _addAbout;                         // Should this dialog support command "About"
        /// <summary>
        /// When non-null, CreateControls uses this list as is and skips OnSetupOptions, Validate
        /// and OnAdaptOptions.
        /// </summary>
        private OptionControlList _oldOptions;          // Controls with internal value objects, preconfigured
        /// <summary>
        /// Only the focus-taking constructor sets this; ShowDialog copies it into
        /// _setFocusedOption, which OnActivated clears after one use, so later activations keep
        /// whatever focus the user chose.
        /// </summary>
        private bool _useFocusedOption;                 // Focus a certain option when shown
        private bool _setFocusedOption;                 // Focus still to be set on activation
        private Enum _focusedOption;                    // Option to be focused
        #endregion // Members

        #region AddIns

        /// <summary>
        /// Build list of options and configure all virtuals
        /// Will be called even if no options are requested via ShowDialog(oldOptions).
        /// It is assumed that in this case all "operational" parameters are provided.
        /// </summary>
        protected abstract OptionControlList OnSetupOptions(OptionContext optContext);

        [DllImport("User32", EntryPoint = "GetGuiResources")]
        private static extern int GetGuiResources(IntPtr hProcess, int uiFlags);

        /// <summary>
        /// Called if OnSetupOptions has setup proper options (options not {null}) for validation and adaption ...
        /// </summary>
        protected virtual void OnAdaptOptions() { 
            // optional, but usually called ...
        }

        /// <summary>
        /// Runs after CreateControls and before the modal loop, so an override can already reach
        /// controls through Option.
        /// </summary>
        protected virtual void OnShowSetup(){ 
            // clients dummy, maybe useful since OnShowResult does exist
        }

        /// <summary>
        /// Runs after the modal loop for every result; values are only written on Ok, so after
        /// Cancel the dictionary holds what the caller passed in.
        /// </summary>
        protected virtual void OnShowResult(DialogResult result, OptionDictionary values) { 
        }

        #endregion AddIns

        #region Access

        /// <summary>
        /// Get an OptionControl from the dialog (not necessarily an option)
        /// </summary>
        public OptionControl Option(Enum optId) {
            // Lookup uses the enum value's name as the key, so the enum member names must match
            // the names the option list searches by.
            if(_options == null) {
                throw new Exception("OptionControlList is not set at this time!");
            }
            return _options.Find(optId.ToString());
        }

        public bool OptionsAvailable {
            get { return _options != null; }
        }

        // Load option values from dialog
        private void LoadIntoTokenFromDialog(OptionDictionary items){
            // Each control in the panel writes its own entries through OptionToValues; the lock
            // only excludes other code that locks the same dictionary object.
            lock(items){
                foreach(OptionControl optCtrl in _optionsPanel.Controls) {
                    optCtrl.OptionToValues(items);
                }
            }
        }

        #endregion Access

        #region Methods

        /// <summary>
        /// Preprocess keyboard messages for the dialog
        /// </summary>
        protected override bool ProcessCmdKey(ref Message msg, Keys keyData){
            // Returning false without calling base reports every key as unhandled at this level,
            // so the base form's own command-key handling is skipped and keys continue through
            // normal processing.
            return false;
        }

        private void ResetButtonClicked(object sender, System.EventArgs e){
            // Only the controls are reset; the values dictionary changes only when Ok is pressed.
            _optionsPanel.Reset();
        }

        private void OkButtonClicked(object sender, System.EventArgs e) {
            // DialogResult is set before Close so ShowDialog returns OK; moving focus to Ok makes
            // the control being edited get its Leave/validation events before its value is read.
            DialogResult = DialogResult.OK;
            _okButton.Focus();
            LoadIntoTokenFromDialog(_values);
            Close();
        }

        private void CancelButtonClicked(object sender, System.EventArgs e) {
            // DialogResult is not set here, so closing the modal form yields Cancel and _values is
            // left untouched.
            Close();
        }

        private void AboutButtonClicked(object sender, System.EventArgs e) {
            // Built from the context's assembly and this dialog's title, and shown modally over
            // this dialog.
            Form aboutDialog = new OptionBasedEffectAboutDialog(_context.Assembly, this.Text, null, _context);
            aboutDialog.ShowDialog(this);
        }

        private void cm_Opening(object sender, CancelEventArgs e) {
        }

        protected override void OnLoad(EventArgs e) {
            base.OnLoad(e);

            // Panel layout is switched on only at load, after CreateControls has added every
            // control.
            _optionsPanel.AllowLayout = true;

            // The second pass measures again starting from the size the first pass applied, so the
            // minimum and final sizes reflect the resized window.
            for (int loop = 0; loop < 2; loop++) {
                // DoLayout(true) returns the current width and the current height plus the panel's
                // shortfall; e.g. client height 125, panel 80 and ideal 200 give 245.
                Size idealClientSize = DoLayout(true);
                Size idealWindowSize = ClientSizeToWindowSize(idealClientSize);

                #region Debug
                Ui.Debug("*OptionDialog*: OnLoad dialog ideal(" + loop + ") w=" + idealWindowSize.Width + "(" + idealClientSize.Width + ") h=" + idealWindowSize.Height + "(" + idealClientSize.Height + ")");
                if(_optionsPanel != null) {
                    Ui.Debug("                     OnLoad panel is w=" + _optionsPanel.Width + "(" + _optionsPanel.ClientSize.Width + ") h=" + _optionsPanel.Height + "(" + _optionsPanel.ClientSize.Height + ")");
                }
                #endregion

                // Keeps the window from becoming narrower than the measured width or shorter than
                // the scaled default height.
                MinimumSize = ClientSizeToWindowSize(new Size(idealClientSize.Width, Ui.ScaleHeight(DefaultClientHeight96Dpi)));

                Rectangle screenWorkingArea = Screen.FromControl(this).WorkingArea;
                // Despite the names, clientSize holds the ideal window size clipped to the
                // screen's working area, and windowSize converts it back to a client size for the
                // comparison below.
                Size clientSize = new Size(Math.Min(screenWorkingArea.Width, idealWindowSize.Width), Math.Min(screenWorkingArea.Height, idealWindowSize.Height));
                Size windowSize = WindowSizeToClientSize(clientSize);

                // Resizing and the extra layout happen only when the size actually differs.
                if (ClientSize != windowSize)
                {
                    ClientSize = windowSize;
                    DoLayout(false);
                }

                // Make sure that control list will always show a vertical scroll bar
                ClientSize = new Size(ClientSize.Width, Math.Min(ClientSize.Height, (screenWorkingArea.Height * 9) / 10));

                #region Debug
                Ui.Debug("*Done*OptionDialog*: OnLoad dialog set(" + loop + ") w=" + this.Width + "(" + this.ClientSize.Width + ") h=" + this.Height + "(" + this.ClientSize.Height + ")");
                if (_optionsPanel != null) {
                    Ui.Debug("                     OnLoad panel is w=" + _optionsPanel.Width + "(" + _optionsPanel.ClientSize.Width + ") h=" + _optionsPanel.Height + "(" + _optionsPanel.ClientSize.Height + ")");
                }
                #endregion
            }

            #region CenterToOwner or CenterToMain
            // With an owner the dialog centres on it; otherwise it centres on the main form's
            // desktop bounds, and without either the location is left unchanged.
            if (Owner != null) {
                CenterToParent();
            } else {
                Form mainForm = Ui.GetMainForm();
                if(mainForm != null) {
                    Rectangle rc = mainForm.DesktopBounds;
                    // E.g. main form Left 100 and Width 1000 with a dialog Width 400 give Left =
                    // 100 + (1000 - 400) / 2 = 400.
                    Location = new Point(rc.Left + (rc.Width - Width) / 2, rc.Top + (rc.Height - Height) / 2);
                }
            }
            #endregion CenterToOwner or CenterToMain
            // Ends the window opened in the constructor, so drawing suspension is ignored from
            // construction until loading finishes.
            Ui.IgnoreSuspendDrawing = false;
        }

        // See OptionControlList for some side effects ...
        protected override void OnActivated(EventArgs e) {
            base.OnActivated(e);

            // Focus is set once; the option control is a container, so its first selectable child
            // is selected instead.
            if(_setFocusedOption) {
                _setFocusedOption = false;
                OptionControl optCtrl = Option(_focusedOption);
                Ui.Test(@"OnActivated " + optCtrl.Id + " CanFocus=" + optCtrl.CanFocus + " CanSelect=" + optCtrl.CanSelect);
                foreach(Control c in optCtrl.Controls) {
                    if(c.CanSelect) {
                        c.Select(); // works for Radio and Check ...
                        break; // Done ...
                    }
                }
            }
        }

        protected override void OnClosed(EventArgs ea) {
            // Resets the Font assigned from Ui.Font in CreateControls back to the ambient font
            // before closing.
            Font = null;
            base.OnClosed(ea);
        }

        protected override void OnLayout(LayoutEventArgs levent) {
            DoLayout(false);
            base.OnLayout(levent);
        }

        /// <summary>
        /// Measures the non-client frame on each side by comparing the client rectangle in screen
        /// coordinates with the form bounds, e.g. form Top 100 and client top 131 give 31; the
        /// bottom is raised to at least Ui.bottomMargin.
        /// </summary>
        private Padding Border(Control control) {

            Padding padReturn = new Padding();

            Rectangle rcCtrl = RectangleToScreen(ClientRectangle);
            padReturn.Left = rcCtrl.Left - Left;
            padReturn.Top = rcCtrl.Top - Top;
            padReturn.Right = Right - rcCtrl.Right;
            padReturn.Bottom = Bottom - rcCtrl.Bottom;
            if(padReturn.Bottom < Ui.bottomMargin) {
                padReturn.Bottom = Ui.bottomMargin;
            }
            return padReturn;
        }

        // Place all dialog controls, optionally returning the ideal client size
        private Size DoLayout(bool calcIdeal) {
            // Width left for the panel and separator between the left and right margins.
            int clientWidth = ClientSize.Width - Ui.leftMargin - Ui.rightMargin;

            Padding border;
            // With glass, the only border used is a gap above the buttons equal to the frame's
            // bottom thickness, and the buttons sit on the client edge; otherwise the Ui margins
            // surround everything.
            if(IsGlassEffectivelyEnabled) {
                border = new Padding(0, Border(this).Bottom, 0, 0);
            } else {
                border = new Padding(Ui.leftMargin, Ui.topMargin, Ui.rightMargin, Ui.bottomMargin);
            }
            int buttonIndent = Ui.leftMargin;

            // Command buttons
            Size buttonSize = _cancelButton.GetPreferredSize(Size.Empty);
            // Buttons are placed right to left with their bottoms aligned: Cancel is inset by
            // border.Right plus buttonIndent, and Ok sits left of it with Ui.hButtonMargin between
            // them.
            _cancelButton.Bounds = new Rectangle(ClientSize.Width - border.Right - buttonSize.Width - buttonIndent, ClientSize.Height - border.Bottom - buttonSize.Height, buttonSize.Width, buttonSize.Height);
            buttonSize = _okButton.GetPreferredSize(Size.Empty);
            _okButton.Bounds = new Rectangle(_cancelButton.Left - Ui.hButtonMargin - buttonSize.Width, ClientSize.Height - border.Bottom - buttonSize.Height, buttonSize.Width, buttonSize.Height);
            // A square as tall as Cancel; the reset button fills it from (0,0), so it moves with
            // the panel wherever the panel is placed.
            _resetButtonPanel.Bounds = new Rectangle(border.Left + buttonIndent, ClientSize.Height - border.Bottom - _cancelButton.Height, _cancelButton.Height, _cancelButton.Height);
            _resetButton.Bounds = new Rectangle(0, 0, _cancelButton.Height, _cancelButton.Height);
            Size menuSize = _commandButton.GetPreferredSize(Size.Empty);
            // The menu button is positioned every time, but it appears only if CreateControls
            // added it, which happens when _addAbout is set.
            _commandButton.Bounds = new Rectangle(_resetButtonPanel.Right + Ui.hButtonMargin, ClientSize.Height - border.Bottom - menuSize.Height, menuSize.Width, menuSize.Height);

            // Separator line
            _separatorLine.Visible = !IsGlassEffectivelyEnabled;
            _separatorLine.Size = _separatorLine.GetPreferredSize(new Size(clientWidth, 0));
            // The separator sits directly above the border.Top gap over Cancel.
            _separatorLine.Location = new Point(Ui.leftMargin, _cancelButton.Top - border.Top - _separatorLine.Height);

            // Option panel
            _optionsPanel.Location = new Point(Ui.leftMargin, Ui.topMargin);
            _optionsPanel.Width = clientWidth;
            // Fills the space down to the separator; e.g. Cancel top 300, border.Top 12, separator
            // 2 and margins 6/6 give 300-12-2-6-6 = 274.
            _optionsPanel.Height = _cancelButton.Top - border.Top - (_separatorLine.Visible ? _separatorLine.Height : 0) - Ui.bottomMargin - Ui.topMargin;

            int extraHeight = 0;
            if(calcIdeal) {
                // Negative when the panel is taller than it needs to be, which makes the returned
                // height smaller than the current one.
                extraHeight = _optionsPanel.CalcIdealHeight(clientWidth) - _optionsPanel.Height;
            }
            _optionsPanel.PerformLayout();

            if(IsGlassEffectivelyEnabled) {
                // The glass region covers the button strip from the client bottom up to border.Top
                // above Cancel.
                GlassInset = new Padding(0, 0, 0, ClientSize.Height - _cancelButton.Top + border.Top);
            }

            return new Size(ClientSize.Width, ClientSize.Height + extraHeight);
        }

        // Create and place all dialog controls ...
        private void CreateControls(OptionControlList options) {

            // Layout stays suspended while controls are created; ResumeLayout(false) at the end
            // applies none, leaving the real layout to OnLoad.
            SuspendLayout();

            this.Font = Ui.Font;

            if(options != null) {
                _options = options;
            } else {
                // An empty list replaces null so the panel loop and Option still work when no
                // options are provided.
                _options = OnSetupOptions(_context);
                if(_options == null) {
                    _options = new OptionControlList();
                }
                _options.Validate();
                OnAdaptOptions();
            }

            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            // The title key is dialogKeyName + ".Title" resolved through the context, while the
            // button texts go through Ui.MapKeyToText.
            this.Text = _context.MapKeyToText(_dialogKeyName + ".Title");

            DoubleBuffered = true;

            // No taskbar buttons ...
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.IsGlassDesired = true; // PaintDotNet._true_ call behaviour not working ...
            this.AutoHandleGlassRelatedOptimizations = true;

            if(Ui.IsPdn4) { this.BackColor = System.Drawing.Color.White; }

            // Option panel
            this._optionsPanel = new OptionPanel();
            this._optionsPanel.Name = "optionPanel";
            this._optionsPanel.SuspendLayout();
            // LoadIntoTokenFromDialog later walks these same panel children to collect values.
            foreach (OptionControl optCtrl in _options) {
                _optionsPanel.Controls.Add(optCtrl);
            }
            this._optionsPanel.ResumeLayout(false);

            // Horizontal separator line
            this._separatorLine = new ControlEtchedLine();
            this._separatorLine.Name = "separatorLine";
            // Reset button (stick to last of olther button under all conditions of changing client window size ...)
            this._resetButtonPanel = new UserControl();
            this._resetButtonPanel.BackColor = Color.Transparent;
            this._resetButton = new Button();
            this._resetButton.Name = "resetButton";
            this._resetButton.AutoSize = true;
            this._resetButton.FlatStyle = FlatStyle.Standard;
            this._resetButton.Image = Ui.ResetButtonImage;
            this._resetButton.BackColor = Color.Transparent;
            this._resetButton.Click += new System.EventHandler(ResetButtonClicked);
            ToolTip ttReset = new ToolTip();
            // Strip the accelerator from the command text
            ttReset.SetToolTip(_resetButton, Ui.MapKeyToText("Command.ResetAll").Replace("&", ""));
            _resetButton.Visible = true;

            _resetButtonPanel.Controls.Add(_resetButton);

            // Special "Menu" entry
            this._commandButton = new ControlSplitButton();
            _commandButton.Name = "commandButton";
            _commandButton.Text = Ui.MapKeyToText("Command.Menu");
            _commandButton.TextImageRelation = TextImageRelation.Overlay;
            ContextMenuStrip cmS = new ContextMenuStrip();
            // The 16x16 menu image size is scaled for the current DPI.
            cmS.ImageScalingSize = Ui.ScaleSize(new Size(16, 16));
            cmS.Opening += new CancelEventHandler(cm_Opening);
            _commandButton.SplitMenuStrip = cmS;
            ToolStripMenuItem tmi = new ToolStripMenuItem(Ui.MapKeyToText("Command.About"), null, AboutButtonClicked);
            cmS.Items.Add(tmi);

            // Ok button
            this._okButton = new ControlExecuteButton();
            this._okButton.Name = "okButton";
            this._okButton.Text = Ui.MapKeyToText("Command.Ok");
            this._okButton.Click += new System.EventHandler(OkButtonClicked);

            // Cancel button
            this._cancelButton = new ControlExecuteButton();
            this._cancelButton.Name = "cancelButton";
            this._cancelButton.Text = Ui.MapKeyToText("Command.Cancel");
            this._cancelButton.Click += new System.EventHandler(CancelButtonClicked);

            base.Controls.AddRange(new Control[] {
			this._optionsPanel,
			this._separatorLine,
            this._resetButtonPanel});
            // The About item is reachable only when the menu button is added.
            if (_addAbout) { base.Controls.Add(_commandButton); }
            base.Controls.AddRange(new Control[] {
			this._okButton,
			this._cancelButton});

            // Enter triggers Ok, including its value loading, and Escape triggers Cancel.
            this.AcceptButton = this._okButton;
            this.CancelButton = this._cancelButton;

            // Starting size only; OnLoad replaces it with the measured size.
            ClientSize = new System.Drawing.Size(Ui.ScaleWidth(DefaultClientWidth96Dpi), Ui.ScaleHeight(DefaultClientHeight96Dpi));
            ResumeLayout(false);
        }

        /// <summary>
        /// Options context with values allover the dialog
        /// </summary>
        // Convenience ...
        public OptionBasedDialog(string dialogKeyName, OptionContext context, bool addAbout)
            : this(dialogKeyName, context, addAbout, (OptionControlList)null) {
        }

        public OptionBasedDialog(string dialogKeyName, OptionContext context, bool addAbout, Enum focusedOption)
            : this(dialogKeyName, context, addAbout, (OptionControlList)null) {
            _useFocusedOption = true;
            _focusedOption = focusedOption;
        }
        // Convenience ...
        public OptionBasedDialog(string dialogKeyName, OptionContext context, Enum focusedOption)
            : this(dialogKeyName, context, false, focusedOption) {
        }

        /// <summary>
        /// Options context with some predefined values
        /// </summary>
        internal OptionBasedDialog(string dialogKeyName, OptionContext context, bool addAbout, OptionControlList oldOptions) {

            // Only stores the configuration; controls are built in ShowDialog, so Option throws
            // until then.
            _dialogKeyName = dialogKeyName;
            _context = context;
            _oldOptions = oldOptions;

            _addAbout = addAbout;

            // Cleared again at the end of OnLoad.
            Ui.IgnoreSuspendDrawing = true;
        }

        /// <summary>
        /// Show options dialog and return results when ok
        /// </summary>
        /// <param name="owner">owner</param>
        /// <returns>result of the dialog, use values.Int(example.A.ToString()) string for access parameter</returns>
        public DialogResult ShowDialog(IWin32Window owner) {
            // Uses a fresh dictionary that the caller never sees; the values reach only
            // OnShowResult.
            OptionDictionary values = null;
            return ShowDialog(owner, ref values);
        }

        /// <summary>
        /// Show value loaded dialog using internal option set
        /// </summary>
        /// <param name="owner">owner</param>
        /// <param name="values">values dictionary</param>
        /// <returns>result of the dialog, use values for reading option values</returns>
        public DialogResult ShowDialog(IWin32Window owner, ref OptionDictionary values) {
            // A null ref argument is replaced with a new dictionary, which the caller gets back.
            if (values == null) { values = new OptionDictionary(); }
            _values = values;
            CreateControls(_oldOptions);
            OnShowSetup();
            // Arms the one-time focus that OnActivated applies.
            _setFocusedOption = _useFocusedOption;
            DialogResult rc = base.ShowDialog(owner);
            OnShowResult(rc, _values);
            return rc;
        }

        #endregion Methods
    }
}
