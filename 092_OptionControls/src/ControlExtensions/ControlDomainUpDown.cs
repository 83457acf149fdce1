/*
 * Selects the whole text whenever the domain up-down box gains focus or steps up or down, so that
 * the next typed input replaces it.
 */
#region Using directives

using System.Windows.Forms;
using System;

#endregion

namespace ControlExtensions
{
    public sealed class ControlDomainUpDown : DomainUpDown
    {
        protected override void OnEnter(EventArgs e)
        {
            base.OnEnter(e);
            Select(0, Text.Length);
        }

        public override void UpButton()
        {
            base.UpButton();
            Select(0, Text.Length);
        }

        public override void DownButton()
        {
            base.DownButton();
            Select(0, Text.Length);
        }
    }
}
