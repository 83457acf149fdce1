/*
 * An option control that hosts child option controls inside a group box which can be switched on
 * and off. Its own value is the activation flag, stored under Id + ".Activated". Changing the flag
 * enables or disables every child option control and raises ValueChanged. Defaults, saving,
 * loading, reset, id lookup and id collection all recurse into each OptionControl inside the group
 * box, including the hidden description child. Value changes of children added through Add are
 * forwarded through OnChildValueChanged.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using ControlExtensions;
using OptionControls;

namespace OptionControls
{
    public sealed class OptionPanelGroupBox :
        OptionControl,
        IEnumerable<OptionControl>
    {
        /// <summary>
        /// The InternalGroupBox supplies the Activatable and Activated state and raises
        /// ActivatedChanged.
        /// </summary>
        private readonly InternalGroupBox _groupBox;

        public void Add(OptionControl oc)
        {
            // Adds the child, then moves the description control back to the last index so it
            // stays after every added child. Finally it subscribes so the child's value changes
            // bubble up.
            Ui.Debug("OptionContainerGroupBox: Add child" + oc.Id);
            _groupBox.SuspendLayout();
            _groupBox.Controls.Add(oc);
            _groupBox.Controls.SetChildIndex(_groupBoxDescription, _groupBox.Controls.Count - 1);
            _groupBox.ResumeLayout(false);
            oc.ValueChanged += ChildOptionControl_ValueChanged;
        }

        #region  Enumeration

        public IEnumerator<OptionControl> GetEnumerator()
        {
            // Yields only OptionControl children, so the description control is included.
            foreach (Control c in _groupBox.Controls)
            {
                if (c is OptionControl)
                {
                    yield return (OptionControl)c;
                }
            }
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        #endregion

        private void ChildOptionControl_ValueChanged(object sender, OptionValueEventArgs ovea)
        {
            OnChildValueChanged(ovea);
        }

        #region OptionControl

        public bool Activatable
        {
            get
            {
                return _groupBox.Activatable;
            }
            set
            {
                _groupBox.Activatable = value;
            }
        }

        public bool Activated
        {
            get
            {
                return _groupBox.Activated;
            }
            set
            {
                // The handler is called directly after the set. During construction this matters,
                // because the event subscription happens only after Activated is first assigned.
                _groupBox.Activated = value;
                GroupBox_ActivatedChanged(this, EventArgs.Empty);
            }
        }

        public bool Value
        {
            get
            {
                // Value is an alias for Activated, so both read and write the same key in the
                // dictionary.
                return Activated;
            }
            set
            {
                Activated = value;
            }
        }

        private void GroupBox_ActivatedChanged(object sender, EventArgs e)
        {
            bool enabled = _groupBox.Activated;
            // Runs over every OptionControl child, the description control included, and then
            // raises ValueChanged for the group.
            foreach (Control c in _groupBox.Controls)
            {
                if (c is OptionControl)
                {
                    c.Enabled = enabled;
                }
            }
            OnValueChanged();
        }

        public GroupBox GroupBox
        {
            get
            {
                return _groupBox;
            }
        }

        public OptionPanelGroupBox(Enum optId, OptionContext optContext)
            : this(optId, optContext, false, true)
        {
        }

        public OptionPanelGroupBox(Enum optId, OptionContext optContext, bool activatable, bool defaultActivated)
            : base(optId, optContext)
        {
            _defaultActivated = defaultActivated;

            this.SuspendLayout();

            // The description child gets the id Id + "~", an empty display name and the group's
            // own Description.
            _groupBoxDescription = new OptionVoid(Id + "~", optContext) { DisplayName = "", Description = Description };
            _groupBox = new InternalGroupBox { Name = Id };
            this.Activatable = activatable;
            // Runs before ActivatedChanged is subscribed and before any child exists. Only the
            // direct handler call runs, raising ValueChanged once.
            this.Activated = defaultActivated;
            _groupBox.Text = this.DisplayName;
            _groupBox.ActivatedChanged += GroupBox_ActivatedChanged;
            _groupBox.Controls.Add(_groupBoxDescription);

            // The group box is this control's only direct child, and all option children live
            // inside it.
            this.Controls.AddRange(new Control[] { _groupBox });
            this.ResumeLayout(false);
        }

        private OptionControl _groupBoxDescription;
        private bool _defaultActivated;

        protected override void OnLayout(LayoutEventArgs levent)
        {
            Ui.Debug("{ OnLayout OptionContainerGroupBox");
            int y = 0;
            _groupBox.Location = new Point(0, y);
            // The group box first fills the client area. After its own layout, this control takes
            // the group box's bottom as its height. Because the box sits at y 0, the bottom equals
            // the box's height.
            _groupBox.Size = this.ClientSize;
            _groupBox.PerformLayout();
            y = _groupBox.Bottom;
            this.ClientSize = new Size(this.ClientSize.Width, y);
            base.OnLayout(levent);
            Ui.Debug("} OnLayout OptionContainerGroupBox");
        }

        protected override void OnReset()
        {
            // The activation is restored first, then each child resets, so children that were
            // disabled are re-enabled before they reset when the default is active.
            this.Activated = _defaultActivated;
            foreach (Control c in _groupBox.Controls)
            {
                if (c is OptionControl)
                {
                    ((OptionControl)c).Reset();
                }
            }
        }

        public override void OptionDefaultToValues(OptionDictionary values)
        {
            // Stores the default flag and then every child's defaults, whatever the current
            // activation state.
            values[this.Id + ".Activated"] = _defaultActivated;
            foreach (Control c in _groupBox.Controls)
            {
                if (c is OptionControl)
                {
                    ((OptionControl)c).OptionDefaultToValues(values);
                }
            }
        }

        public override void OptionToValues(OptionDictionary values)
        {
            values[this.Id + ".Activated"] = Value;
            foreach (Control c in _groupBox.Controls)
            {
                // Children whose ValuesToOptionBlocked is set are left out when saving.
                if (c is OptionControl && !((OptionControl)c).ValuesToOptionBlocked)
                {
                    ((OptionControl)c).OptionToValues(values);
                }
            }
        }

        public override void ValuesToOption(OptionDictionary values)
        {
            object value;
            // A missing key falls back to the constructor default. A stored value that is not a
            // bool makes the cast throw.
            this.Value = values.TryGetValue(this.Id + ".Activated", out value) ? (bool)value : _defaultActivated;
            foreach (Control c in _groupBox.Controls)
            {
                if (c is OptionControl)
                {
                    try
                    {
                        if (!((OptionControl)c).ValuesToOptionBlocked)
                        {
                            ((OptionControl)c).ValuesToOption(values);
                        }
                    }
                    catch (Exception exc)
                    {
                        // Wraps the failure in an exception whose message is the child's Id.
                        // Nested groups therefore produce a chain of ids down to the failing
                        // control.
                        throw new Exception(((OptionControl)c).Id, exc);
                    }
                }
            }
        }

        #endregion

        public static bool GetOptionValue(Enum optId, OptionDictionary values)
        {
            // Unlike ValuesToOption there is no fallback to the default here, so the key must
            // already be present.
            return (bool)values[optId + ".Activated"];
        }

        public override OptionControl OptionControlById(string id)
        {
            // A depth-first search over the children runs before this control's own id is checked,
            // and the first match wins.
            foreach (Control c in _groupBox.Controls)
            {
                if (c is OptionControl)
                {
                    OptionControl r = ((OptionControl)c).OptionControlById(id);
                    if (r != null)
                    {
                        return r;
                    }
                }
            }
            return base.OptionControlById(id);
        }

        public override string CollectId(HashSet<string> idSet)
        {
            // Child ids are collected before this control's own id. The first conflicting id found
            // is returned at once, and the rest are not collected.
            foreach (Control c in _groupBox.Controls)
            {
                if (c is OptionControl)
                {
                    string conflictId = ((OptionControl)c).CollectId(idSet);
                    if (conflictId != null)
                    {
                        return conflictId;
                    }
                }
            }
            return base.CollectId(idSet);
        }
    }
}
