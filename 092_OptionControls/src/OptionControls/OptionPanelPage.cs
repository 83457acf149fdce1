using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using ControlExtensions;

namespace OptionControls
{
    /// <summary>
    /// A page of option controls stacked one below the other. Added to OptionPanelPagesAsTabs or
    /// OptionPanelPagesAsStackItems, its DisplayName is the tab text and it shows no header of
    /// its own; standing alone it shows its header like any option.
    /// </summary>
    public sealed class OptionPanelPage : OptionControl, IEnumerable<OptionControl>
    {
        public OptionPanelPage(Enum optId, OptionContext optContext)
            : base(optId, optContext)
        {
            SuspendLayout();
            AutoScroll = false;
            Controls.AddRange(new Control[] { _displayNameControl, _descriptionControl });
            ResumeLayout(false);
        }

        /// <summary>
        /// The pages container this page was added to; null for a page standing alone.
        /// </summary>
        public OptionControl Pages { get; set; }

        public void Add(OptionControl oc)
        {
            SuspendLayout();
            Controls.Add(oc);
            // The description stays the last child, after every added option control.
            Controls.SetChildIndex(_descriptionControl, Controls.Count - 1);
            oc.ValueChanged += ChildOptionControl_ValueChanged;
            ResumeLayout(false);
        }

        public IEnumerator<OptionControl> GetEnumerator()
        {
            foreach (Control c in Controls)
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

        private void ChildOptionControl_ValueChanged(object sender, OptionValueEventArgs ovea)
        {
            OnChildValueChanged(ovea);
        }

        /// <summary>
        /// Children stand one below the other with Ui.vOptionMargin between them (none above the
        /// first or above one that suppresses its top margin), indented as under a header: a
        /// pages container places the page Ui.indent to the left for that.
        /// </summary>
        protected override void OnLayout(LayoutEventArgs levent)
        {
            int top;
            int left;
            if (Pages == null)
            {
                top = LayoutBegin();
                left = LayoutIndent();
            }
            else
            {
                _displayNameControl.Visible = false;
                top = 0;
                left = Ui.indent;
            }

            bool first = true;
            foreach (OptionControl oc in this)
            {
                int controlTop = top + (first || oc.SuppressTopMargin ? 0 : Ui.vOptionMargin);
                oc.Bounds = new Rectangle(left, controlTop, ClientSize.Width - left, oc.Height);
                if (oc.Height > 0)
                {
                    top = oc.Bottom;
                }
                first = false;
            }
            LayoutEnd(top);
            base.OnLayout(levent);
        }

        protected override void OnReset()
        {
            foreach (OptionControl oc in this)
            {
                oc.Reset();
            }
        }

        public override void OptionDefaultToValues(OptionDictionary values)
        {
            foreach (OptionControl oc in this)
            {
                oc.OptionDefaultToValues(values);
            }
        }

        public override void OptionToValues(OptionDictionary values)
        {
            foreach (OptionControl oc in this)
            {
                if (!oc.ValuesToOptionBlocked)
                {
                    oc.OptionToValues(values);
                }
            }
        }

        public override void ValuesToOption(OptionDictionary values)
        {
            foreach (OptionControl oc in this)
            {
                try
                {
                    if (!oc.ValuesToOptionBlocked)
                    {
                        oc.ValuesToOption(values);
                    }
                }
                catch (Exception ex)
                {
                    // The failing child's Id is the message; its exception is the inner one.
                    throw new Exception(oc.Id, ex);
                }
            }
        }

        public override OptionControl OptionControlById(string id)
        {
            foreach (OptionControl oc in this)
            {
                OptionControl found = oc.OptionControlById(id);
                if (found != null)
                {
                    return found;
                }
            }
            return base.OptionControlById(id);
        }

        public override string CollectId(HashSet<string> idSet)
        {
            foreach (OptionControl oc in this)
            {
                string duplicateId = oc.CollectId(idSet);
                if (duplicateId != null)
                {
                    return duplicateId;
                }
            }
            return base.CollectId(idSet);
        }
    }
}
