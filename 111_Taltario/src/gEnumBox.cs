using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace Taltario
{
    /// <summary>
    /// A drop-down listing the member names of an enum chosen by EnumStyle; for HatchStyle each
    /// item is drawn with a sample of its pattern.
    /// </summary>
    public class gEnumBox : ComboBox
    {
        public enum eStyle
        {
            HatchStyle
        }

        private eStyle _EnumStyle;

        public eStyle EnumStyle
        {
            get { return _EnumStyle; }
            set
            {
                _EnumStyle = value;
                this.Items.Clear();
                this.Items.AddRange(Enum.GetNames(typeof(HatchStyle)));
            }
        }

        protected override void OnDrawItem(DrawItemEventArgs e)
        {
            e.DrawBackground();
            if (e.Index >= 0)
            {
                string name = (string)this.Items[e.Index];
                HatchStyle hs = (HatchStyle)Enum.Parse(typeof(HatchStyle), name);
                using (HatchBrush b = new HatchBrush(hs, Color.Black, Color.White))
                    e.Graphics.FillRectangle(b, e.Bounds.Left + 2, e.Bounds.Top + 2, 30, e.Bounds.Height - 4);
                TextRenderer.DrawText(e.Graphics, name, e.Font, new Point(e.Bounds.Left + 35, e.Bounds.Top + 1), e.ForeColor);
            }
            e.DrawFocusRectangle();
        }
    }
}
