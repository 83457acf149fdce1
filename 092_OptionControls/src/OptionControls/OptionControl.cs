/*
 * Serves as the abstract base for one editable option, made of a header for the display name, a
 * side label, a body built by a subclass, a description footer and an optional reset button. The
 * constructor reads texts from the OptionContext under keys formed from Id, such as Id + ".Label"
 * and Id + ".Description". A subclass's OnLayout is expected to call LayoutBegin, then LayoutLabel
 * and LayoutResetButton, position its own body, and finish with LayoutEnd given the body's
 * bottoms. Setters that change layout-relevant state call PerformLayout. Value changes go first to
 * PreValueChanged handlers and then to ValueChanged handlers, and subclasses move values to and
 * from an OptionDictionary through the abstract methods.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using ControlExtensions;

namespace OptionControls
{
    public abstract class OptionControl : UserControl
    {
        #region Constructors

        /// <summary>
        /// The enum member's name becomes the option Id.
        /// </summary>
        public OptionControl(Enum optId, OptionContext optContext)
            : this(optId.ToString(), optContext)
        {
        }

        /// <summary>
        /// Both flags start true. A reset button is shown only while both are true (see
        /// OptionShowResetButton).
        /// </summary>
        private bool _showResetButton = true;
        private bool _individualResetButtons = true;

        public OptionControl(string id, OptionContext optContext)
        {
            Id = id;
            Context = optContext;
            this.Name = "Option-" + id;
            this.DoubleBuffered = true;
            this.SuspendLayout();
            // None of the header, label or description controls is added to Controls here. The
            // shown subclass adds them itself.
            _displayNameControl = new ControlHeaderLabel()
            {
                Name = "optionHeader",
                RightMargin = 0,
                TabStop = false,
            };

            _labelControl = new ControlLabel()
            {
                Name = "optionLabel",
                Text = optContext.MapKeyToText(Id + ".Label"),
                TabStop = false,
            };

            // The second argument is Id when the label text is empty and an empty string
            // otherwise. Setting DisplayName here already calls the virtual OnDisplayNameChanged
            // before any subclass constructor body runs, so overrides must not depend on subclass
            // fields.
            DisplayName = optContext.MapKeyToText(Id + ".DisplayName", string.IsNullOrEmpty(_labelControl.Text) ? Id : "");

            _descriptionControl = new ControlDescription()
            {
                Name = "optionFooter",
                AutoSize = false,
                TabStop = false,
            };
            Description = optContext.MapKeyToText(Id + ".Description");
            ToolTipText = optContext.MapKeyToText(Id + ".ToolTip");

            this.ResumeLayout(false);
        }

        protected override void Dispose(bool disposing)
        {
            // The tooltip exists only if the ToolTip property was read, so it is disposed only in
            // that case.
            if (disposing && _toolTip != null)
            {
                _toolTip.Dispose();
                _toolTip = null;
            }
            base.Dispose(disposing);
        }

        #endregion

        #region Properties

        public string Id { get; private set; }

        public OptionContext Context { get; private set; }

        public string ToolTipText 
        {
            get
            {
                return _ToolTipText;
            }

            set
            {
                if (value != _ToolTipText)
                {
                    _ToolTipText = value;
                    if (ToolTipTextChanged != null)
                        ToolTipTextChanged(this, EventArgs.Empty);
                }
            }
        }
        private string _ToolTipText;
        public event EventHandler ToolTipTextChanged;

        protected ToolTip ToolTip
        {
            get
            {
                // The tooltip is created on first use, for example when CreateResetButton attaches
                // its hint.
                return _toolTip ?? (_toolTip = new ToolTip());
            }
        }

        public int Indent
        {
            get
            {
                return _indent;
            }

            set
            {
                if (value != _indent)
                {
                    _indent = value;
                    this.PerformLayout();
                }
            }
        }

        public int LayoutIndent()
        {
            // Returns one Ui.indent when the header is visible plus one per Indent level, so a
            // visible header with Indent 2 gives 3 × Ui.indent. It depends on the visibility that
            // LayoutBegin sets, so call it after LayoutBegin.
            return (_displayNameControl.Visible ? Ui.indent : 0) + (Indent * Ui.indent);
        }

        #endregion

        #region Rendering

        #region Help

        protected int LayoutBegin()
        {
            // Places the header at the top across the full width, with zero height when there is
            // no display name. Returns the y where the body starts: the header bottom plus
            // vMargin, or 0 without a header.
            bool hasDisplayName = !string.IsNullOrEmpty(DisplayName);

            _displayNameControl.Visible = hasDisplayName;
            _displayNameControl.Bounds = new Rectangle(new Point(0,0),
                    hasDisplayName ? _displayNameControl.GetPreferredSize(new Size(ClientSize.Width, 1)) : new Size(ClientSize.Width, 0));
            return hasDisplayName ? _displayNameControl.Bottom + Ui.vMargin : 0;
        }

        /// <summary>
        /// Takes the bottoms of the body parts, puts the description below the lowest one and
        /// shrinks ClientSize to end at the description's bottom, which it returns.
        /// </summary>
        protected int LayoutEnd(params int[] vPosList)
        {
            bool hasFooter = !string.IsNullOrEmpty(Description);
            int vPos = 0;            
            for (int i = 0; i < vPosList.Length; ++i)
            {
                if (vPos < vPosList[i])
                    vPos = vPosList[i];
            }
            // The gap is added only when there is a footer and something above it. For bottoms 40
            // and 55 with vMargin 4, the description starts at 59. With no bottoms or all zero, it
            // starts at 0.
            if (hasFooter && vPos > 0)
            {
                vPos += Ui.vMargin;
            }            

            int layoutIndent = LayoutIndent();
            int layoutWidth = ClientSize.Width;
            // The description is indented like the body and wraps within the remaining width.
            // Without a footer it gets an empty size, so its Bottom equals vPos and the control
            // ends right after the body.
            Size preferredSize = hasFooter ? _descriptionControl.GetPreferredSize(new Size(layoutWidth - layoutIndent, 1)) : Size.Empty;            
            
            _descriptionControl.Bounds = new Rectangle(new Point(layoutIndent, vPos), preferredSize);
            _descriptionControl.Visible = hasFooter;
            ClientSize = new Size(ClientSize.Width, _descriptionControl.Bottom);
            return _descriptionControl.Bottom;
        }

        protected int LayoutLabel(Control control, int vPos, out Rectangle bounds)
        {
            // The label is hidden when its text is empty. The returned x is where the body may
            // start: left + width + hMargin, or just left when hidden.
            int left = LayoutIndent();
            control.Visible = !string.IsNullOrEmpty(control.Text);
            
            if (control.Visible)
            {
                var preferredSize = control.GetPreferredSize(new Size(1, 1));
                // A minimum width of baseLabelWidth keeps the bodies of differently labelled
                // options starting at the same x. For example, an indent of 20 and a preferred
                // width of 50 with baseLabelWidth 80 returns 20 + 80 + hMargin.
                if (preferredSize.Width < Ui.baseLabelWidth)
                {
                    preferredSize.Width = Ui.baseLabelWidth;
                }

                // The bounds are returned, not applied, so the caller can adjust them (for example
                // to centre vertically) before assigning them.
                bounds = new Rectangle(new Point(left, vPos), preferredSize);
                return left + preferredSize.Width + Ui.hMargin;
            }
            else
            {
                bounds = new Rectangle(left, vPos, 0, 0);
                return left;
            }
        }

        protected int LayoutLabel(int vPos, out Rectangle bounds)
        {
            return LayoutLabel(_labelControl, vPos, out bounds);
        }
        #endregion

        #region Reset Button

        private void ResetButtonClick(object sender, EventArgs e)
        {
            OnReset();
        }

        protected Button CreateResetButton()
        {
            // The default handler routes clicks to the subclass's OnReset.
            return CreateResetButton(ResetButtonClick);
        }

        protected Button CreateResetButton(EventHandler eh)
        {
            Button button = new Button()
            {
                AutoSize = false,
                Name = "resetButton",
                FlatStyle = FlatStyle.Standard,
                BackColor = Color.Transparent,
            };

            button.Click += eh;
            button.Image = Ui.ResetButtonImage;
            // Every '&' is removed from the command text, because in button captions it marks an
            // access key but a tooltip would show it literally.
            ToolTip.SetToolTip(button, Ui.MapKeyToText("Command.Reset").Replace("&", ""));
            return button;
        }

        protected int LayoutResetButton(Button resetButton, int vPos)
        {
            // A hidden button gets zero size, so the body can extend to the right edge.
            bool decideVisible = OptionShowResetButton();
            resetButton.Visible = decideVisible;
            resetButton.Size = decideVisible ?
                new Size(Ui.baseIconButtonWidth, Ui.baseIconButtonHeight):
                new Size(0,0);

            // The button must already have a Parent, since its right edge is taken from the
            // parent's client width.
            int clientRight = resetButton.Parent.ClientSize.Width;
            resetButton.Location = new Point(clientRight - resetButton.Width, vPos);
            // Returns the right limit for the body. With a parent width of 300, a button width of
            // 24 and hMargin 4, that gives 300 − 4 − 24 = 272.
            return clientRight - (decideVisible ? Ui.hMargin + resetButton.Width : 0);
        }

        #endregion

        public bool SuppressTopMargin
        {
            get
            {
                return _suppressTopMargin;
            }

            set
            {
                if (_suppressTopMargin != value)
                {
                    _suppressTopMargin = value;
                    this.PerformLayout();
                }
            }
        }

        public string DisplayName
        {
            get
            {
                return _displayName;
            }

            set
            {
                // Nothing happens when the value is unchanged. Otherwise the header text, the
                // change hook and the layout are all updated.
                if (_displayName != value)
                {
                    _displayName = value;
                    _displayNameControl.Text = value;
                    OnDisplayNameChanged();
                    this.PerformLayout();
                }
            }
        }

        protected virtual void OnDisplayNameChanged()
        {
            if (DisplayNameChanged != null)
                DisplayNameChanged(this, EventArgs.Empty);
        }
        public event EventHandler DisplayNameChanged;

        public Image DisplayImage
        {
            get
            {
                return _displayImage;
            }

            set
            {
                // Unlike the other setters, there is no equality check, so assigning the same
                // image still calls the hook.
                _displayImage = value;
                OnDisplayImageChanged();
            }
        }

        protected virtual void OnDisplayImageChanged()
        {
        }

        public string Label
        {
            get
            {
                return _labelControl.Text;
            }

            set
            {
                if (value != _labelControl.Text)
                {
                    _labelControl.Text = value;
                    this.PerformLayout();
                }
            }
        }

        public string Description
        {
            get
            {
                return _description;
            }

            set
            {
                if (_description != value)
                {
                    _description = value;
                    _descriptionControl.Text = value;
                    OnDescriptionChanged();
                    this.PerformLayout();
                }
            }
        }

        protected virtual void OnDescriptionChanged()
        {
        }

        public bool ReadOnly
        {
            get
            {
                return _readonly;
            }

            set
            {
                if (_readonly != value)
                {
                    _readonly = value;
                    // Read-only disables the whole control, which also disables every child editor
                    // inside it.
                    this.Enabled = !ReadOnly;
                    OnReadOnlyChanged();
                    this.PerformLayout();
                }
            }
        }

        protected virtual void OnReadOnlyChanged()
        {
        }
        #endregion

        #region Events

        public event OptionValueEventHandler PreValueChanged
        {
            // Handlers are kept in private delegates so OnValueChanged can call the
            // PreValueChanged list before the ValueChanged list.
            add { _onPreValueChanged += value; }
            remove { _onPreValueChanged -= value; }
        }

        public OptionValueEventHandler PreValueChangedInit
        {
            // A write-only property lets a handler be attached inside an object initializer. Each
            // assignment adds another handler rather than replacing the previous one.
            set { this.PreValueChanged += value; }
        }

        public event OptionValueEventHandler ValueChanged
        {
            add { _onValueChanged += value; }
            remove { _onValueChanged -= value; }
        }

        protected virtual void OnValueChanged()
        {
            // Both handler lists receive the same args instance, which carries this control's
            // SuppressTokenUpdate.
            OptionValueEventArgs ovea = new OptionValueEventArgs
            {
                SuppressTokenUpdate = this.SuppressTokenUpdate
            };
            if (_onPreValueChanged != null)
            {
                _onPreValueChanged(this, ovea);
            }
            if (_onValueChanged != null)
            {
                _onValueChanged(this, ovea);
            }
        }

        /// <summary>
        /// Passes args created elsewhere straight to ValueChanged handlers, skipping
        /// PreValueChanged.
        /// </summary>
        public void OnChildValueChanged(OptionValueEventArgs ovea)
        {
            if (_onValueChanged != null)
            {
                _onValueChanged(this, ovea);
            }
        }

        #endregion

        public bool SuppressTokenUpdate { get; set; }

        #region ResetButton Methods and Props

        public bool ShowResetButton
        {
            get
            {
                return _showResetButton;
            }

            set
            {
                // Unlike the other layout setters, this one relays out even when the value is
                // unchanged.
                _showResetButton = value;
                this.PerformLayout();
            }
        }

        public bool OptionShowResetButton()
        {
            return this.ShowResetButton && this.IndividualResetButtons;
        }

        public bool IndividualResetButtons
        {
            get
            {
                return _individualResetButtons;
            }

            set
            {
                if (_individualResetButtons != value)
                {
                    _individualResetButtons = value;
                    this.PerformLayout();
                }
            }
        }

        #endregion

        #region Methods

        // Interface methods

        public void Reset()
        {
            OnReset();
        }

        protected abstract void OnReset();

        /// <summary>
        /// These three methods copy defaults into a dictionary, copy the current state into it, and
        /// load the state from it. Each subclass defines its own keys.
        /// </summary>
        public abstract void OptionDefaultToValues(OptionDictionary values);
        public abstract void OptionToValues(OptionDictionary values);
        public abstract void ValuesToOption(OptionDictionary values);

        #endregion

        #region Etc

        public bool ValuesToOptionBlocked { get; set; }

        #endregion

        protected override void OnHelpRequested(HelpEventArgs hevent)
        {
            // When the help key maps to a non-null text, that text is started as a process. Any
            // exception is swallowed, and the request is marked handled even if starting failed.
            string helpFile = Context.MapKeyToText(Id + ".Help");
            if (helpFile != null)
            {
                try
                {
                    System.Diagnostics.Process.Start(helpFile);
                }
                catch
                {
                }
                hevent.Handled = true;
            }
        }

        public virtual OptionControl OptionControlById(string id)
        {
            // A single option matches only its own Id and returns null for any other id.
            if (id == this.Id)
            {
                return this;
            }
            else
            {
                return null;
            }
        }

        public virtual string CollectId(HashSet<string> idSet)
        {
            // Detects duplicate Ids across options. The first control with Id "Size" adds it and
            // returns null, and a later one returns "Size".
            if (idSet.Contains(Id))
            {
                return Id;
            }
            idSet.Add(Id);
            return null;
        }
        #region Member Variables
        private bool _suppressTopMargin;
        private ToolTip _toolTip;
        private int _indent;

        /// <summary>
        /// The header, label and description fields are protected so subclasses can add these
        /// controls and position them in their own layout.
        /// </summary>
        protected ControlHeaderLabel _displayNameControl;
        private string _displayName;
        private Image _displayImage;
        protected readonly ControlLabel _labelControl;
        protected ControlDescription _descriptionControl;
        private string _description;
        private bool _readonly;
        private OptionValueEventHandler _onPreValueChanged;
        private OptionValueEventHandler _onValueChanged;
        #endregion
    }
}
