using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Taltario
{
    /// <summary>
    /// A drop-down of the named colours, each item drawn with its swatch. The item text is the
    /// colour's name (read back with Color.FromName); HoverSelect tells of the colour under the
    /// mouse while the list is open.
    /// </summary>
    public class gColorCombo : ComboBox
    {
        public delegate void HoverSelectEventHandler(object sender, string ColorText, Color ColorValue);

        public event HoverSelectEventHandler HoverSelect;

        private bool _InitializeColor;
        private int hoverIndex = -1;

        public gColorCombo(IContainer container)
        {
            container?.Add(this);
            foreach (KnownColor kc in Enum.GetValues(typeof(KnownColor)))
            {
                Color c = Color.FromKnownColor(kc);
                if (!c.IsSystemColor && c.A == 255)
                    this.Items.Add(c.Name);
            }
        }

        /// <summary>
        /// True selects the first colour at once; false leaves the box empty until the user picks.
        /// </summary>
        public bool InitializeColor
        {
            get { return _InitializeColor; }
            set
            {
                _InitializeColor = value;
                if (value && this.Items.Count > 0 && this.SelectedIndex < 0)
                    this.SelectedIndex = 0;
            }
        }

        protected override void OnDrawItem(DrawItemEventArgs e)
        {
            e.DrawBackground();
            if (e.Index >= 0)
            {
                string name = (string)this.Items[e.Index];
                Color c = Color.FromName(name);
                using (SolidBrush b = new SolidBrush(c))
                    e.Graphics.FillRectangle(b, e.Bounds.Left + 2, e.Bounds.Top + 2, 20, e.Bounds.Height - 4);
                e.Graphics.DrawRectangle(Pens.Black, e.Bounds.Left + 2, e.Bounds.Top + 2, 20, e.Bounds.Height - 4);
                TextRenderer.DrawText(e.Graphics, name, e.Font, new Point(e.Bounds.Left + 25, e.Bounds.Top + 1), e.ForeColor);
                if (this.DroppedDown && (e.State & DrawItemState.Selected) != 0 && e.Index != hoverIndex)
                {
                    hoverIndex = e.Index;
                    HoverSelect?.Invoke(this, name, c);
                }
            }
            e.DrawFocusRectangle();
        }

        protected override void OnDropDownClosed(EventArgs e)
        {
            hoverIndex = -1;
            base.OnDropDownClosed(e);
        }
    }
}
