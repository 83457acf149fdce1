/*
 * Paints a gray italic hint text, the cue, inside a text box while the box is empty and enabled.
 * UpdateCue works out whether the cue should show. Each time that state changes, it switches the
 * UserPaint style on or off, so OnPaint takes over drawing only while the cue is visible. The
 * check runs again after the handle is created, when the text changes and when Enabled changes.
 * Ctrl+A is also taken over so that it selects all the text.
 */
using System;
using System.Windows.Forms;
using System.Drawing;

namespace ControlExtensions
{
    public class ControlEditBox
        : TextBox
    {
        public string Cue
        {
            get
            {
                return _cue;
            }
            
            set
            {
                if (value != _cue)
                {
                    _cue = value;

                    // UpdateCue returns true when it has already invalidated, or when there is no
                    // handle yet. So this extra Invalidate runs only when the show state stayed
                    // the same but the cue text itself changed.
                    if (!UpdateCue())
                    {
                        Invalidate();
                    }
                }
            }
        }
        
        private Color _cueColor = SystemColors.GrayText;
        public Color CueColor
        {
            get
            {
                return _cueColor;
            }
            
            set
            {
                if (value != _cueColor)
                {
                    _cueColor = value;
                    Invalidate();
                }
            }
        }
        
        private bool UpdateCue()
        {
            // Before the handle exists nothing can be shown, and OnHandleCreated runs this check
            // again later.
            if (!IsHandleCreated)
            {
                return true;
            }

            // Example: empty text on an enabled box gives true. Typing one character flips it to
            // false, clears UserPaint and leaves painting to the native box again.
            bool newShow = Text.Length == 0 && Enabled;
            
            if (newShow != _showCue)
            {
                _showCue = newShow;
                SetStyle(ControlStyles.UserPaint, newShow);
                Invalidate();
                return true;
            }
            
            return false;
        }
        
        protected override void OnEnabledChanged(EventArgs e)
        {
            base.OnEnabledChanged(e);
            UpdateCue();
        }
        
        protected override void OnPaint(PaintEventArgs e)
        {
            using (SolidBrush b = new SolidBrush(_cueColor))
            {
                // The italic font is created for each paint and disposed right after drawing. The
                // cue is drawn at (1, 1) before the base painting runs.
                Font font = new Font(this.Font, FontStyle.Italic);
                e.Graphics.DrawString(_cue, font, b, new Point(1, 1));
                font.Dispose();
            }
            
            base.OnPaint(e);
        }

        protected override void OnHandleCreated(EventArgs e)
        {
            base.OnHandleCreated(e);
            UpdateCue();
        }
        
        protected override void OnTextChanged(EventArgs e)
        {
            base.OnTextChanged(e);
            UpdateCue();
        }
        
        protected override bool IsInputKey(Keys keyData)
        {
            switch (keyData)
            {
                // Treating Ctrl+A as an input key lets it reach OnKeyDown below instead of being
                // handled as a dialog key.
                case Keys.Control | Keys.A:
                    return true;

                default:
                    return base.IsInputKey(keyData);
            }
        }
        
        protected override void OnKeyDown(KeyEventArgs e)
        {
            switch (e.KeyData)
            {
                case Keys.Control | Keys.A:
                    // Marking the key handled keeps the base handling from also acting on this
                    // keystroke.
                    e.Handled = true;                    
                    Select(0, Text.Length);
                    break;
                    
                default:
                    base.OnKeyDown(e);
                    break;
            }
        }

        public ControlEditBox()
        {
            // Double buffering keeps the cue from flickering while UserPaint is on.
            DoubleBuffered = true;
        }
        
        private string _cue;
        private bool _showCue;
    }
}
