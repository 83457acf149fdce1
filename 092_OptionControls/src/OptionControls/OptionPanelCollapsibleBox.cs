/*
 * Shows a set of child option controls under a clickable header that hides or shows them, and
 * stacks the visible children vertically below that header. The collapsed state lives in the
 * header, and each toggle re-runs the layout before raising CollapsedChanged. Reset, defaults,
 * reading and writing an OptionDictionary, and id lookups are forwarded to each child
 * OptionControl in Controls order. Children added through Add also have their ValueChanged routed
 * to OnChildValueChanged.
 */
using ControlExtensions;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace OptionControls
{
    /// <summary>
    /// Option control that is a container of other option controls and collapses the contained controls under a heading that can be clicked to expand or collapse.
    /// </summary>
    public sealed class OptionPanelCollapsibleBox : OptionControl, IEnumerable<OptionControl>, IEnumerable
    {
        #region Public methods
        public void Add(OptionControl oc)
        {
            // Layout is suspended so that adding the child and reordering the description control
            // are laid out once, at ResumeLayout.
            SuspendLayout();
            Controls.Add(oc);
            // Moves the description control to the last index, so each newly added child comes
            // before it in Controls order.
            Controls.SetChildIndex(_descriptionControl, Controls.Count - 1);
            // A child's value change is reported as a child change of this box.
            oc.ValueChanged += ChildOptionControl_ValueChanged;
            ResumeLayout(false);
        }

        public IEnumerator<OptionControl> GetEnumerator()
        {
            // Yields children in Controls order and skips any control that is not an
            // OptionControl.
            foreach (Control oc in Controls)
            {
                if (oc is OptionControl)
                {
                    yield return (OptionControl)oc;
                }
            }
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
        #endregion

        #region Event handling
        private void ChildOptionControl_ValueChanged(object sender, OptionValueEventArgs ovea)
        {
            OnChildValueChanged(ovea);
        }
        #endregion

        #region Construction
        public OptionPanelCollapsibleBox(Enum optId, OptionContext optContext)
            : this(optId, optContext, false)
        {
        }

        public OptionPanelCollapsibleBox(Enum optId, OptionContext optContext, bool collapsed)
            : base(optId, optContext)
        {
            // Only used as the header's initial Collapsed value.
            _defaultCollapsed = collapsed;
            SuspendLayout();
            AutoScroll = false;

            _headerControl = new ControlHeaderCollapser()
                {
                    Name = this.Id + "-HeaderCollapser",
                    Text = this.DisplayName,
                    Collapsed = _defaultCollapsed,
                    RightMargin = 0
                };
            _headerControl.CollapsedChanged += HeaderControl_CollapsedChanged;

            // The header is added first, so it precedes every child added later through Add.
            Controls.AddRange(new Control[] { _headerControl, base._descriptionControl });
            ResumeLayout(false);
        }
        #endregion

        #region Private and protected fields
        private ControlHeaderCollapser _headerControl;
        private bool _defaultCollapsed;
        #endregion

        #region New public properties
        /// <summary>
        /// There is no separate field for this; reads and writes go straight to the header.
        /// </summary>
        public bool Collapsed
        {
            get
            {
                return _headerControl.Collapsed;
            }
            set
            {
                _headerControl.Collapsed = value;
            }
        }
        #endregion

        #region Events
        public event EventHandler CollapsedChanged;
        #endregion

        #region Event handling
        private void HeaderControl_CollapsedChanged(object sender, EventArgs e)
        {
            // The layout is redone before listeners are told, so they see the box with its
            // children already hidden or shown.
            DoLayout();
            if (CollapsedChanged != null)
            {
                CollapsedChanged(this, e);
            }
        }
        #endregion

        #region Methods
        /// <summary>
        /// Uses the manual stacking in DoLayout in place of the base layout.
        /// </summary>
        protected override void OnLayout(LayoutEventArgs levent)
        {
            DoLayout();
        }

        private void DoLayout()
        {
            // Put the header control at the top of the box
            _headerControl.Location = new Point(0, 0);
            // Passing a height of 1 leaves the header free to choose its own height at the box's
            // full width.
            _headerControl.Size = _headerControl.GetPreferredSize(new Size(ClientSize.Width, 1));

            // Start laying out the child controls below the header
            int top = _headerControl.Bottom;

            // If box is collapsed the child controls are hidden
            bool showChildren = !Collapsed;
            OptionControl oc;
            int controlTop;
            foreach (Control c in Controls)
            {
                oc = c as OptionControl;
                if (oc != null)
                {
                    // A collapsed box hides every child and places none of them, so top stays at
                    // the header's bottom.
                    oc.Visible = showChildren;
                    if (showChildren)
                    {
                        oc.Visible = true;
                        // Add some vertical space between controls
                        controlTop = top + (oc.SuppressTopMargin ? 0 : Ui.vOptionMargin);
                        oc.Bounds = new System.Drawing.Rectangle(0, controlTop, ClientSize.Width, oc.Height);
                        // A zero-height child does not move top, so it adds neither its height nor
                        // its margin to the stack.
                        if (oc.Height > 0)
                        {
                            // Next control goes below this control
                            top = oc.Bottom;
                        }
                    }
                }
            }
            // Passes the bottom of the last child placed, or the header's bottom when the box is
            // collapsed or has no children.
            LayoutEnd(top);
        }

        protected override void OnReset()
        {
            foreach (Control c in Controls)
            {
                if (c is OptionControl)
                {
                    ((OptionControl)c).Reset();
                }
            }
        }

        public override void OptionDefaultToValues(OptionDictionary values)
        {
            foreach (Control c in Controls)
            {
                if (c is OptionControl)
                {
                    ((OptionControl)c).OptionDefaultToValues(values);
                }
            }
        }

        public override void OptionToValues(OptionDictionary values)
        {
            foreach (Control c in Controls)
            {
                // Children flagged ValuesToOptionBlocked are skipped when reading values as well
                // as when writing them.
                if (c is OptionControl && !(c as OptionControl).ValuesToOptionBlocked)
                {
                    ((OptionControl)c).OptionToValues(values);
                }
            }
        }

        public override void ValuesToOption(OptionDictionary values)
        {
            foreach (Control c in Controls)
            {
                if (c is OptionControl)
                {
                    try
                    {
                        if (!(c as OptionControl).ValuesToOptionBlocked)
                        {
                            ((OptionControl)c).ValuesToOption(values);
                        }
                    }
                    catch (Exception ex)
                    {
                        // Wraps the failure with the child's Id as the message, so nested boxes
                        // build a chain of ids down to the failing control.
                        throw new Exception((c as OptionControl).Id, ex);
                    }
                }
            }
        }

        public override OptionControl OptionControlById(string id)
        {
            OptionControl ret;
            foreach (Control c in Controls)
            {
                if (c is OptionControl)
                {
                    // The search is depth-first and the first match in Controls order wins. If no
                    // child matches, the base lookup runs.
                    ret = ((OptionControl)c).OptionControlById(id);
                    if (ret != null)
                    {
                        return ret;
                    }
                }
            }
            return base.OptionControlById(id);
        }

        public override string CollectId(HashSet<string> idSet)
        {
            string ret;
            foreach (Control c in Controls)
            {
                if (c is OptionControl)
                {
                    // The first non-null result from any child ends the walk. If every child
                    // returns null, the base method gives the result.
                    ret = ((OptionControl)c).CollectId(idSet);
                    if (ret != null)
                    {
                        return ret;
                    }
                }
            }
            return base.CollectId(idSet);
        }
        #endregion
    }
}
