/*
 * An option that holds no value and only shows its display name and description, followed by extra
 * vertical space. Layout takes the height from LayoutBegin, removes one Ui.vMargin when that
 * height is positive, and adds InnerSpace scaled through Ui.ScaleHeight. It then hands the result
 * to LayoutEnd. Reset and the dictionary methods do nothing.
 */
using System;
using System.Windows.Forms;
using System.Xml.XPath;
using ControlExtensions;

namespace OptionControls
{
	public sealed class OptionVoid : OptionControl
	{
        private int _innerSpace;
        /// <summary>
        /// On get, obtains the innerSpace value.
        /// On set, sets the new value for innerSpace and updates the UI.
        /// </summary>
        public int InnerSpace
        {
            get { return _innerSpace; }
            set
            {
                if (value != _innerSpace)
                {
                    _innerSpace = value;
                    // Layout must rerun because the control's height includes InnerSpace.
                    PerformLayout();
                    Invalidate();
                }
            }
        }


		public OptionVoid(Enum optId, OptionContext optContext) : this(optId.ToString(), optContext) {}
        public OptionVoid(string id, OptionContext optContext) : base(id, optContext)
		{
            SuspendLayout();

            // It has no input, so it is left out of the tab order.
            TabStop = false;

            Controls.AddRange(new Control[] {
				_displayNameControl,
				_descriptionControl
			});

			ResumeLayout(false);
		}


		protected override void OnLayout(LayoutEventArgs levent)
		{
			int y0 = LayoutBegin();
            // Subtracts the margin only when y0 is positive, so a zero start stays at zero before
            // the inner space is added.
            if (y0 > 0) { y0 -= Ui.vMargin; }

            y0 += Ui.ScaleHeight(_innerSpace);

            LayoutEnd(y0);

            base.OnLayout(levent);
		}

        protected override void OnReset() { }


        #region Methods for OptionBasedEffectConfigDialog integration
        /// <summary>
        /// There is no value, so nothing is written to or read from the dictionary.
        /// </summary>
        public override void OptionDefaultToValues(OptionDictionary values) { }
        public override void OptionToValues(OptionDictionary values) { }
        public override void ValuesToOption(OptionDictionary values) { }
        #endregion
	}
}
