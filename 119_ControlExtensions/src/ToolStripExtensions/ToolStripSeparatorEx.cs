/*
 * Provides a tool strip separator that asks to be as tall as its strip when laid out in a
 * horizontal or table strip.
 */
using System.Windows.Forms;
using System.Drawing;
using System.Resources;

namespace ToolStripExtensions
{
    class ToolStripSeparatorEx : ToolStripSeparator
    {
        /// <summary>
        /// True unless the separator sits in a drop-down menu or a vertical-stack strip. Owner is
        /// consulted when the separator has no Parent yet.
        /// </summary>
        private bool IsVertical
        {
            get
            {
                ToolStrip parent = Parent;
                if (parent == null)
                {
                    parent = Owner;
                }

                ToolStripDropDownMenu owner = parent as ToolStripDropDownMenu;

                if (owner != null) 
                {
                    return false; 
                }

                switch (parent.LayoutStyle)
                {
                    case ToolStripLayoutStyle.VerticalStackWithOverflow:
                        return false;
                    case ToolStripLayoutStyle.HorizontalStackWithOverflow:
                    case ToolStripLayoutStyle.Table:
                    default:
                        return true;
                }
            }
        }

        /// <summary>
        /// Height is stretched only when a Parent exists, so a separator known only through Owner
        /// keeps the base size.
        /// </summary>
        public override Size GetPreferredSize(Size constrainingSize)
        {
            Size ret = base.GetPreferredSize(constrainingSize);

            if (IsVertical && Parent != null)
            {
                ret.Height = Parent.Height;
            }

            return ret;
        }
    }
}
