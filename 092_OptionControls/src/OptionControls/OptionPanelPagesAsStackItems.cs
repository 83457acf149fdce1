/*
 * Hosts several OptionPanelPage children stacked at one position and shows at most one of them,
 * selected by PageIndex. Add numbers each page through its Tag in insertion order, hides the page
 * and forwards its value changes. Reset, save, load, lookup by id and id collection each walk the
 * page children first and then handle the panel's own ".PageIndex" entry. Every page gets the same
 * rectangle and the height comes from the tallest page, so switching pages leaves the panel's
 * height unchanged.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace OptionControls
{
    public sealed class OptionPanelPagesAsStackItems : OptionControl, IEnumerable<OptionPanelPage>
    {
        private const int PAGES_OFFSET = 2;
        /// <summary>
        /// The constructor adds exactly three non-page children: the display name, the label and
        /// the description. Controls.Count minus 3 is therefore the page count.
        /// </summary>
        private const int PAGES_UNUSED = 3;
        /// <summary>
        /// Source of page tags, which run 0, 1, 2 in the order pages are added.
        /// </summary>
        int pageCount;
        int _defaultPageIndex;

        public void Add(OptionPanelPage optionPage)
        {
            SuspendLayout();

            optionPage.Tag = pageCount++;

            this.Controls.Add(optionPage);

            // Moves the description control back to the last child position after each page is
            // appended.
            this.Controls.SetChildIndex(_descriptionControl, this.Controls.Count-1);

            optionPage.Pages = this;
            // Pages stay hidden until PageIndex selects one.
            optionPage.Visible = false;

            optionPage.ValueChanged += ChildOptionControl_ValueChanged;

            ResumeLayout(false);
        }

        // required for declaring iterator
        public IEnumerator<OptionPanelPage> GetEnumerator()
        {
            // Yields only the page children, in child-collection order.
            foreach (var oc in this.Controls)
            {
                if (oc is OptionPanelPage)
                    yield return (OptionPanelPage)oc;
            }
        }

        // also required for declaring iterator
        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return this.GetEnumerator();
        }

        void ChildOptionControl_ValueChanged(object sender, OptionValueEventArgs ovea)
        {
            OnChildValueChanged(ovea);
        }

        /// <summary>
        /// A value of -1 means no page is shown, which is the state until a reset or a load applies
        /// an index.
        /// </summary>
        int _pageIndex = -1;
        public int PageIndex
        {
            get
            {
                return _pageIndex;
            }

            set
            {
                // Out-of-range values become -1 instead of throwing. With 3 pages, Controls.Count
                // is 6, so only 0 to 2 are valid and 5 becomes -1.
                if (value < 0 || value >= (Controls.Count - PAGES_UNUSED))
                {
                    value = -1;
                }

                if (value != _pageIndex)
                {
                    if (_pageIndex != -1)
                    {
                        // The old page is hidden before the new one is shown, so two pages are
                        // never visible together.
                        GetPageAtIndex(_pageIndex).Visible = false;
                    }
                    
                    if (value != -1)
                    {
                        GetPageAtIndex(value).Visible = true;
                    }
                    _pageIndex = value;

                    // Notifies only when the selection actually changed.
                    OnValueChanged();
                }
            }
        }

        private Control GetPageAtIndex(int index)
        {
            foreach (Control c in this.Controls)
            {
                // Unboxes the Tag as int. Add gives every page an int tag.
                if (c is OptionPanelPage && (int)c.Tag == index)
                    return c;
            }

            return null;
        }

        public OptionPanelPagesAsStackItems(
            System.Enum      optId,
            OptionContext    optContext
            )
            : this(
                optId, 
                optContext, 
                0
            )
        {
        }

        public OptionPanelPagesAsStackItems(
            System.Enum      optId,
            OptionContext    optContext,
            int              defaultPageIndex
            )
            : base(
                optId, 
                optContext
            )
        {
            SuspendLayout();

            DoubleBuffered = true;

            this.Controls.AddRange(
                new System.Windows.Forms.Control[] { 
                    _displayNameControl, 
                    _labelControl,
                    _descriptionControl,
                }
            );

            ResumeLayout(false);

            // The default is only stored here. No pages exist yet, so setting PageIndex now would
            // collapse it to -1.
            _defaultPageIndex = defaultPageIndex;
        }

        protected override void OnLayout(System.Windows.Forms.LayoutEventArgs levent)
        {
            int x;

            int y = LayoutBegin();

            x = LayoutLabel(y, out Rectangle labelBounds);

            int w = ClientSize.Width;
            // With no pages the bottom stays at y, which is what LayoutEnd then receives.
            int h = y;

            foreach (object next in Controls)
            {
                OptionPanelPage page = next as OptionPanelPage;

                if (page != null)
                {
                    // Every page, hidden or not, gets the same rectangle to the right of the label
                    // and keeps its own height.
                    page.Bounds = new Rectangle(x, y, w-x, page.Height);
                    // Each page is laid out before its Bottom is read, so the tallest page decides
                    // the height.
                    page.PerformLayout();

                    if (page.Bottom > h)
                        h = page.Bottom;
                }
            }

            _labelControl.Bounds = labelBounds;

            LayoutEnd(h);

            base.OnLayout(levent);
        }

        protected override void OnReset()
        {
            foreach (object next in Controls)
            {
                OptionPanelPage page = next as OptionPanelPage;

                if (page != null)
                {
                    page.Reset();
                }
            }

            // The pages are reset first, then the default page is selected.
            PageIndex = _defaultPageIndex;
        }

        public override void OptionDefaultToValues(OptionDictionary values)
        {
            foreach (object next in Controls)
            {
                OptionPanelPage page = next as OptionPanelPage;

                if (page != null)
                {
                    page.OptionDefaultToValues(values);
                }
            }
            // The page index shares the dictionary with the pages' entries, under the panel's Id
            // plus ".PageIndex".
            values[Id + ".PageIndex"] = _defaultPageIndex;
        }

        public override void OptionToValues(OptionDictionary values)
        {
            foreach (object next in Controls)
            {
                OptionPanelPage page = next as OptionPanelPage;

                if (page != null)
                {
                    page.OptionToValues(values);
                }
            }
            values[Id + ".PageIndex"] = PageIndex;
        }

        public override void ValuesToOption(OptionDictionary values)
        {
            foreach (object next in Controls)
            {
                OptionPanelPage page = next as OptionPanelPage;

                if (page != null)
                {
                    try
                    {
                        // Pages flagged ValuesToOptionBlocked are skipped and keep their current
                        // values.
                        if (!page.ValuesToOptionBlocked)
                        {
                            page.ValuesToOption(values);
                        }
                    }
                    catch (System.Exception exc)
                    {
                        // The wrapper's message is the failing page's Id, and the original
                        // exception becomes its InnerException.
                        throw new System.Exception(page.Id, exc);
                    }
                }
            }

            // A missing key falls back to the default index. A stored value that is not a boxed
            // int makes the unboxing throw.
            PageIndex =
                values.TryGetValue(Id + ".PageIndex", out object value) ?
                (int)value :
                _defaultPageIndex;
        }

        /// <summary>
        /// Searches the pages in child order, returns the first match, and only then asks the base
        /// class.
        /// </summary>
        public override OptionControl OptionControlById(string id)
        {
            foreach (object next in Controls)
            {
                OptionPanelPage page = next as OptionPanelPage;

                if (page != null)
                {
                    OptionControl oc = page.OptionControlById(id);

                    if (oc != null)
                        return oc;
                }
            }

            return base.OptionControlById(id);
        }

        public static int GetOptionPageIndex(System.Enum optId, OptionDictionary values)
        {
            // Reads the stored page index without an instance, using the enum value's name plus
            // ".PageIndex" as the key.
            return (int)values[optId.ToString() + ".PageIndex"];
        }

        public override string CollectId(HashSet<string> idSet)
        {
            foreach (object next in Controls)
            {
                OptionPanelPage page = next as OptionPanelPage;

                if (page != null)
                {
                    // Stops at the first error string that a page reports. The base check runs
                    // only when no page reports one.
                    string error = page.CollectId(idSet);

                    if (error != null)
                        return error;
                }
            }

            return base.CollectId(idSet);
        }
    }
}
