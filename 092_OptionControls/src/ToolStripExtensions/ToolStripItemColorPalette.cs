/*
 * Hosts a ControlColorPalette as a tool strip item and exposes the palette's Color directly. The
 * item forwards the palette's ColorChanged and ChooseColor events with itself as sender. Before
 * raising either event, it calls PerformClick on itself.
 */
using System;
using System.Windows.Forms;
using System.Drawing;

namespace ToolStripExtensions
{
    using ControlExtensions;
    using ecm = System.ComponentModel;

    public class ToolStripItemColorPalette : ToolStripControlHost
    {
        public ToolStripItemColorPalette(
            ColorPaletteOption options)
            : base(new ControlColorPalette(options))
        {
        }

        public ToolStripItemColorPalette(
            ColorPaletteOption options,
            Color defaultColor)
            : base(new ControlColorPalette(options, defaultColor))
        {
        }

        public ToolStripItemColorPalette(
            ColorPaletteOption options,
            Color defaultColor,
            Color color)
            : base(new ControlColorPalette(options, defaultColor, color))
        {
        }

        /// <summary>
        /// The cast relies on the hosted control being the ControlColorPalette passed to the base
        /// constructor.
        /// </summary>
        protected override void OnSubscribeControlEvents(Control c)
        {
            base.OnSubscribeControlEvents(c);
            ControlColorPalette control = (ControlColorPalette)c;
            control.ColorChanged += new ColorEventHandler(this.OnColorChanged);
            control.ChooseColor += new EventHandler(this.OnChooseColor);
        }

        protected override void OnUnsubscribeControlEvents(Control c)
        {
            base.OnUnsubscribeControlEvents(c);
            ControlColorPalette control = (ControlColorPalette)c;
            // Removal works because delegates to the same instance method compare equal, so the
            // new delegate matches the one added.
            control.ColorChanged -= new ColorEventHandler(this.OnColorChanged);
            control.ChooseColor -= new EventHandler(this.OnChooseColor);
        }

        private void OnColorChanged(object sender, ColorEventArgs e)
        {
            this.CancelItem();
            // Copied to a local before the null check, so a handler removed in between cannot lead
            // to a call on null.
            ColorEventHandler colorChanged = this.ColorChanged;
            if (colorChanged != null)
            {
                colorChanged(this, e);
            }
        }

        public event ColorEventHandler ColorChanged;

        private void OnChooseColor(object sender, EventArgs e)
        {
            this.CancelItem();
            EventHandler chooseColor = this.ChooseColor;
            if (chooseColor != null)
            {
                chooseColor(this, e);
            }
        }

        public event EventHandler ChooseColor;

        /// <summary>
        /// Clicks the item, so this item's Click handlers run before the palette event is passed
        /// on.
        /// </summary>
        private void CancelItem()
        {
            this.PerformClick();
        }

        /// <summary>
        /// Reads and writes go straight to the hosted palette; the item keeps no copy of the color.
        /// </summary>
        public Color Color
        {
            get { return ((ControlColorPalette)Control).Color; }
            set { ((ControlColorPalette)Control).Color = value; }
        }
    }
}
