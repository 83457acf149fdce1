/*
 * Edits one ChannelModification through a row of drop-downs, number boxes and buttons, and keeps
 * those controls and the model in step. Each control handler writes its new value into the stored
 * modification only when the value differs, then asks AfterValueUpdate to rebuild the layout and
 * notify listeners. The move, add and remove buttons only raise request events that carry this
 * row, so the subscriber must change the row list itself. UpdateLayout(true) copies the model into
 * the controls, which is why SetupComboBoxItems must fill the lists first and why the nested item
 * classes compare by value.
 */
using System;
using System.Windows.Forms;

namespace ModifyChannelsEffect
{
    public partial class ChannelModificationControl : UserControl
    {
        #region fields and properties
        /// <summary>
        /// The modification this row edits; every handler below writes into it, and UpdateLayout
        /// reads it to decide which inputs are shown.
        /// </summary>
        private ChannelModification m_Modification;
        public ChannelModification Modification => m_Modification;
        #endregion

        #region events
        /// <summary>
        /// The four Request events pass this row, so one handler can serve a whole list of rows and
        /// still tell which row asked.
        /// </summary>
        public event Action<ChannelModificationControl> RequestMoveUp;
        public event Action<ChannelModificationControl> RequestMoveDown;
        public event Action<ChannelModificationControl> RequestAdd;
        public event Action<ChannelModificationControl> RequestRemoval;
        /// <summary>
        /// Raised after a model change that listeners should act on: from AfterValueUpdate only
        /// while the row is enabled, and from the Enabled checkbox on every toggle.
        /// </summary>
        public event Action ValueUpdated;
        #endregion

        /// <summary>
        /// The designer and parameterless creation start from the identity modification for the red
        /// target channel.
        /// </summary>
        public ChannelModificationControl()
            : this(ChannelModification.GetIdentity(TargetChannel.Red))
        { }

        public ChannelModificationControl(ChannelModification mod)
        {
            InitializeComponent();
            // The lists must be filled before UpdateLayout(true) below, because selecting an item
            // by value can only match an item already in a list.
            SetupComboBoxItems();

            m_Modification = mod;
            // Passing true pushes the model into the controls; each SelectedIndexChanged or
            // ValueChanged raised by this finds the model already equal, so nothing is written
            // back and ValueUpdated is not raised.
            this.UpdateLayout(true);
        }

        #region GUI control state
        public bool CanMoveUp
        {
            // Showing or hiding the button is the whole state, so a hidden button also reports
            // that the row cannot move.
            get => btn_MoveUp.Visible;
            set => btn_MoveUp.Visible = value;
        }
        public bool CanMoveDown
        {
            get => btn_MoveDown.Visible;
            set => btn_MoveDown.Visible = value;
        }
        public bool CanBeRemoved
        {
            // Unlike the move buttons, remove is disabled rather than hidden, which keeps the
            // column visible but greyed.
            get => btn_Remove.Enabled;
            set => btn_Remove.Enabled = value;
        }
        #endregion

        #region GUI event handling
        private void btn_MoveUp_Click(object sender, EventArgs e)
        {
            RequestMoveUp?.Invoke(this);
        }

        private void btn_MoveDown_Click(object sender, EventArgs e)
        {
            RequestMoveDown?.Invoke(this);
        }

        private void btn_Remove_Click(object sender, EventArgs e)
        {
            RequestRemoval?.Invoke(this);
        }

        private void btn_Add_Click(object sender, EventArgs e)
        {
            RequestAdd?.Invoke(this);
        }

        private void cbx_TargetChannel_SelectedIndexChanged(object sender, EventArgs e)
        {
            TargetChannel value = (cbx_TargetChannel.SelectedItem as TargetChannelComboBoxItem).Value;
            // The inequality check keeps programmatic selection from UpdateLayout(true) from being
            // treated as an edit; the other handlers below follow the same pattern.
            if(m_Modification.TargetChannel != value)
            {
                // Changing the target channel still goes through AfterValueUpdate, so the layout
                // is rebuilt even though visibility depends only on the operations.
                m_Modification.TargetChannel = value;
                AfterValueUpdate();
            }
        }

        private void cbx_TargetChannelOperation_SelectedIndexChanged(object sender, EventArgs e)
        {
            TargetChannelOperation value = (cbx_TargetChannelOperation.SelectedItem as TargetChannelOperationComboBoxItem).Value;
            if(m_Modification.TargetChannelOperation != value)
            {
                // A new target operation can switch between constant, unary, binary and ternary
                // layouts, so AfterValueUpdate rebuilds which source controls are shown.
                m_Modification.TargetChannelOperation = value;
                AfterValueUpdate();
            }
        }

        private void cbx_SourceChannel1Operation_SelectedIndexChanged(object sender, EventArgs e)
        {
            SourceChannelOperation value = (cbx_SourceChannel1Operation.SelectedItem as SourceChannelOperationComboBoxItem).Value;
            if(m_Modification.SourceChannel1Operation != value)
            {
                m_Modification.SourceChannel1Operation = value;
                AfterValueUpdate();
            }
        }

        private void cbx_SourceChannel2Operation_SelectedIndexChanged(object sender, EventArgs e)
        {
            SourceChannelOperation value = (cbx_SourceChannel2Operation.SelectedItem as SourceChannelOperationComboBoxItem).Value;
            if(m_Modification.SourceChannel2Operation != value)
            {
                m_Modification.SourceChannel2Operation = value;
                AfterValueUpdate();
            }
        }

        private void cbx_SourceChannel1_SelectedIndexChanged(object sender, EventArgs e)
        {
            SourceChannel value = (cbx_SourceChannel1.SelectedItem as SourceChannelComboBoxItem).Value;
            if(m_Modification.SourceChannel1 != value)
            {
                m_Modification.SourceChannel1 = value;
                AfterValueUpdate();
            }
        }

        private void cbx_SourceChannel2_SelectedIndexChanged(object sender, EventArgs e)
        {
            SourceChannel value = (cbx_SourceChannel2.SelectedItem as SourceChannelComboBoxItem).Value;
            if(m_Modification.SourceChannel2 != value)
            {
                m_Modification.SourceChannel2 = value;
                AfterValueUpdate();
            }
        }

        private void nud_Value1_ValueChanged(object sender, EventArgs e)
        {
            // The decimal is cut to an int; the designer limits both boxes to whole numbers
            // between 0 and 255 unless UpdateLayout narrows that range.
            int value = (int)nud_Value1.Value;
            if(m_Modification.ConstValue1 != value)
            {
                m_Modification.ConstValue1 = value;
                AfterValueUpdate();
            }
        }

        private void nud_Value2_ValueChanged(object sender, EventArgs e)
        {
            int value = (int)nud_Value2.Value;
            if(m_Modification.ConstValue2 != value)
            {
                m_Modification.ConstValue2 = value;
                AfterValueUpdate();
            }
        }

        private void chb_Enabled_CheckedChanged(object sender, EventArgs e)
        {
            bool enabled = chb_Enabled.Checked;
            if(m_Modification.Enabled != enabled)
            {
                m_Modification.Enabled = enabled;
                // This skips AfterValueUpdate on purpose: the layout does not depend on Enabled,
                // and listeners must hear about the change in both directions, including when the
                // row is switched off.
                ValueUpdated?.Invoke();
            }
        }

        /// <summary>
        /// Rebuilds visibility without touching control values, then notifies only for enabled
        /// rows, so edits to a disabled row change the model without raising ValueUpdated.
        /// </summary>
        private void AfterValueUpdate()
        {
            UpdateLayout(false);
            if(m_Modification.Enabled)
            {
                ValueUpdated?.Invoke();
            }
        }

        private void UpdateLayout(bool updateControlValues)
        {
            // Layout is suspended on the row and both flow panels so the many visibility and
            // margin changes below cause a single relayout at the end.
            this.SuspendLayout();
            this.flp_Source1.SuspendLayout();
            this.flp_Source2.SuspendLayout();

            if(updateControlValues)
            {
                // update control values from modification
                cbx_TargetChannel.SelectedItem = new TargetChannelComboBoxItem((byte)m_Modification.TargetChannel);
                // A new item instance is enough here, because the item classes compare by Value
                // and the combo box matches it against the item already in its list.
                cbx_SourceChannel1.SelectedItem = new SourceChannelComboBoxItem((byte)m_Modification.SourceChannel1);
                cbx_SourceChannel2.SelectedItem = new SourceChannelComboBoxItem((byte)m_Modification.SourceChannel2);

                cbx_TargetChannelOperation.SelectedItem = new TargetChannelOperationComboBoxItem((byte)m_Modification.TargetChannelOperation);
                cbx_SourceChannel1Operation.SelectedItem = new SourceChannelOperationComboBoxItem((byte)m_Modification.SourceChannel1Operation);
                cbx_SourceChannel2Operation.SelectedItem = new SourceChannelOperationComboBoxItem((byte)m_Modification.SourceChannel2Operation);

                nud_Value1.Value = m_Modification.ConstValue1;
                nud_Value2.Value = m_Modification.ConstValue2;

                chb_Enabled.Checked = m_Modification.Enabled;
            }

            // Every flag starts false, so a control stays hidden unless the operation type below
            // asks for it.
            bool visibleCbx1 = false;
            bool visibleCbx2 = false;
            bool visibleSrc1 = false;
            bool visibleSrc2 = false;
            bool visibleNud1 = false;
            bool visibleNud2 = false;
            bool visibleFlp2 = false;

            // reset nud maximum and margin
            nud_Value1.Maximum = 255;
            nud_Value2.Minimum = 0;
            // Zero margin keeps value 2 beside the second source combo; the Ternary case overrides
            // it below.
            nud_Value2.Margin = new Padding(0);

            switch(m_Modification.TargetChannelOperationType)
            {
            case TargetChannelOperationType.Constant:
                // no source channel, use const
                visibleNud1 = true;
                break;
            case TargetChannelOperationType.Unary:
                // source 1 is always a channel
                visibleSrc1 = true;
                break;
            case TargetChannelOperationType.Binary:
                // source 1 can be a unary operation on a channel or a constant
                visibleCbx1 = true;
                // An operation of unary type on source 1 shows the channel combo; any other type
                // shows the constant box instead, so exactly one of the two is visible.
                visibleSrc1 = m_Modification.SourceChannel1OperationType == SourceChannelOperationType.Unary;
                visibleNud1 = !visibleSrc1;

                // source 2 can be a unary operation on a channel or a constant
                visibleCbx2 = true;
                visibleSrc2 = m_Modification.SourceChannel2OperationType == SourceChannelOperationType.Unary;
                visibleNud2 = !visibleSrc2;
                visibleFlp2 = true;
                break;
            case TargetChannelOperationType.Ternary:
                // source 1 is a channel with a constant
                visibleSrc1 = true;
                visibleNud1 = true;

                // source 2 is always a constant
                visibleNud2 = true;
                visibleFlp2 = true;

                // Clamp reads ConstValue1 as the lower bound and ConstValue2 as the upper bound,
                // and keeps the lower bound strictly below the upper one.
                if(m_Modification.TargetChannelOperation == TargetChannelOperation.Clamp)
                {
                    // enforce minimum and maximum
                    int minimum = m_Modification.ConstValue1;
                    int maximum = m_Modification.ConstValue2;
                    // Example: min 200 and max 100 give limits 99 and 201, so the pair becomes 99
                    // and 201; with min 10 and max 50 the limits are 49 and 11, and both values
                    // stay as they are.
                    byte mimimumLimitMax = (byte)Math.Max(maximum - 1, 0);
                    byte maximumLimitMin = (byte)Math.Min(minimum + 1, 255);

                    minimum = Math.Min(minimum, mimimumLimitMax);
                    maximum = Math.Max(maximum, maximumLimitMin);

                    // The model is updated before the boxes, so their ValueChanged handlers find
                    // equal values and do not start another update.
                    m_Modification.ConstValue1 = minimum;
                    m_Modification.ConstValue2 = maximum;

                    nud_Value1.Value = minimum;
                    nud_Value2.Value = maximum;

                    // set corresponding minimum and maximum values
                    nud_Value1.Maximum = mimimumLimitMax;
                    nud_Value2.Minimum = maximumLimitMin;
                }

                // align value 2 below value 1
                nud_Value2.Margin = new Padding(92, 0, 0, 0);
                break;
            }

            if(m_Modification.TargetChannelOperation == TargetChannelOperation.Divide)
            {
                // For Divide this makes the value 2 box visible whatever the second source shows.
                visibleNud2 = true;

                // don't allow a constant divisor of zero
                if(m_Modification.SourceChannel2Operation == SourceChannelOperation.Constant)
                {
                    // Raising Minimum lifts a Value of 0 up to 1; the ValueChanged that follows
                    // then writes the new divisor back into the modification.
                    nud_Value2.Minimum = 1;
                }
            }

            // The header reads as an operation heading whenever an operation combo is shown, and
            // the second header only appears then.
            if(visibleCbx1 || visibleCbx2)
            {
                lbl_Source1.Text = s_ResourceManager.GetString("SourceOperationLabel");
                lbl_Source2.Visible = true;
            }
            else
            {
                lbl_Source1.Text = s_ResourceManager.GetString("SourceLabel");
                lbl_Source2.Visible = false;
            }
            // While panel 2 is hidden its children keep their previous visibility, and the panel's
            // own Visible flag hides them all.
            if(visibleFlp2)
            {
                cbx_SourceChannel2Operation.Visible = visibleCbx2;
                cbx_SourceChannel2.Visible = visibleSrc2;
                nud_Value2.Visible = visibleNud2;
            }
            cbx_SourceChannel1Operation.Visible = visibleCbx1;
            cbx_SourceChannel1.Visible = visibleSrc1;
            nud_Value1.Visible = visibleNud1;

            this.flp_Source2.Visible = visibleFlp2;

            // Passing true relays the panels and the row now, after all visibility changes are in
            // place.
            this.flp_Source1.ResumeLayout(true);
            this.flp_Source2.ResumeLayout(true);
            this.ResumeLayout(true);
        }
        #endregion

        /// <summary>
        /// The item values follow the enum codes: target channels 0 to 5 plus 11, target operations
        /// 0 to 12, source channels 0 to 10, and source operations 0 to 4.
        /// </summary>
        private void SetupComboBoxItems()
        {
            ComboBox.ObjectCollection cbxTargetItems = cbx_TargetChannel.Items;
            ComboBox.ObjectCollection cbxTargetOperationItems = cbx_TargetChannelOperation.Items;

            cbxTargetItems.Clear();

            for(int i = 0; i <= 5; i++)
            {
                cbxTargetItems.Add(new TargetChannelComboBoxItem(i));
            }
            cbxTargetItems.Add(new TargetChannelComboBoxItem(11));

            cbxTargetOperationItems.Clear();

            for(int i = 0; i <= 12; i++)
            {
                cbxTargetOperationItems.Add(new TargetChannelOperationComboBoxItem(i));
            }

            // The two list variables are reused: from here on they hold the source 1 and source 2
            // lists, which get identical items.
            cbxTargetItems = cbx_SourceChannel1.Items;
            cbxTargetOperationItems = cbx_SourceChannel2.Items;

            cbxTargetItems.Clear();
            cbxTargetOperationItems.Clear();

            for(int i = 0; i <= 10; i++)
            {
                cbxTargetItems.Add(new SourceChannelComboBoxItem(i));
                cbxTargetOperationItems.Add(new SourceChannelComboBoxItem(i));
            }

            cbxTargetItems = cbx_SourceChannel1Operation.Items;
            cbxTargetOperationItems = cbx_SourceChannel2Operation.Items;

            cbxTargetItems.Clear();
            cbxTargetOperationItems.Clear();

            for(int i = 0; i <= 4; i++)
            {
                cbxTargetItems.Add(new SourceChannelOperationComboBoxItem(i));
                cbxTargetOperationItems.Add(new SourceChannelOperationComboBoxItem(i));
            }
        }

        /// <summary>
        /// Wraps a TargetChannel for a combo box: ToString supplies the localized text, and Equals
        /// compares only Value, so a fresh instance selects the matching list entry.
        /// </summary>
        private class TargetChannelComboBoxItem
        {
            private readonly int hashCode;
            private readonly string m_DisplayValue;
            public TargetChannel Value { get; }

            public TargetChannelComboBoxItem(int value)
            {
                this.Value = (TargetChannel)(byte)value;
                this.hashCode = value;
                // The text comes from the resource keyed "Channel" plus the number; source channel
                // items use the same keys, so the same code shows the same name in both lists.
                this.m_DisplayValue = s_ResourceManager.GetString("Channel" + value);
            }

            public override bool Equals(object obj)
            {
                return obj is TargetChannelComboBoxItem item &&
                    this.Value == item.Value;
            }

            /// <summary>
            /// The hash is the raw constructor number, so items equal by Value hash alike for the
            /// values the lists use.
            /// </summary>
            public override int GetHashCode() => this.hashCode;
            public override string ToString() => m_DisplayValue;
        }

        private class TargetChannelOperationComboBoxItem
        {
            private readonly int hashCode;
            private readonly string m_DisplayValue;
            public TargetChannelOperation Value { get; }

            public TargetChannelOperationComboBoxItem(int value)
            {
                this.Value = (TargetChannelOperation)(byte)value;
                this.hashCode = value;
                // Target and source operation items share "ChannelOperation" keys, so an operation
                // shows the same name in the target and source lists.
                this.m_DisplayValue = s_ResourceManager.GetString("ChannelOperation" + value);
            }

            public override bool Equals(object obj)
            {
                return obj is TargetChannelOperationComboBoxItem item &&
                    this.Value == item.Value;
            }

            public override int GetHashCode() => this.hashCode;
            public override string ToString() => m_DisplayValue;
        }

        private class SourceChannelComboBoxItem
        {
            private readonly int hashCode;
            private readonly string m_DisplayValue;
            public SourceChannel Value { get; }

            public SourceChannelComboBoxItem(int value)
            {
                this.Value = (SourceChannel)(byte)value;
                this.hashCode = value;
                this.m_DisplayValue = s_ResourceManager.GetString("Channel" + value);
            }

            public override bool Equals(object obj)
            {
                return obj is SourceChannelComboBoxItem item &&
                    this.Value == item.Value;
            }

            public override int GetHashCode() => this.hashCode;
            public override string ToString() => m_DisplayValue;
        }

        private class SourceChannelOperationComboBoxItem
        {
            private readonly int hashCode;
            private readonly string m_DisplayValue;
            public SourceChannelOperation Value { get; }

            public SourceChannelOperationComboBoxItem(int value)
            {
                // Source operations go through the same byte cast as the other items, so the list
                // index and the enum value match for 0 to 4.
                this.Value = (SourceChannelOperation)(byte)value;
                this.hashCode = value;
                this.m_DisplayValue = s_ResourceManager.GetString("ChannelOperation" + value);
            }

            public override bool Equals(object obj)
            {
                return obj is SourceChannelOperationComboBoxItem item &&
                    this.Value == item.Value;
            }

            public override int GetHashCode() => this.hashCode;
            public override string ToString() => m_DisplayValue;
        }
    }
}
