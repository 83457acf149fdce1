/*
 * Configuration token carrying one flag, Save, which LesEffets reads in OnSetRenderInfo to decide
 * whether to draw the captured image.
 */
using Taltario.My;
using PaintDotNet;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using Microsoft.VisualBasic.CompilerServices;
using PaintDotNet.Effects;

namespace Taltario
{
	public class LesObjets : EffectConfigToken
    {
        public bool Save
        {
            get
            {
                return this.m_Save;
            }
            set
            {
                this.m_Save = value;
            }
        }

        public LesObjets(bool save)
        {
            this.Save = save;
        }

        /// <summary>
        /// Backs Clone, so every copy the host makes keeps the Save value.
        /// </summary>
        protected LesObjets(LesObjets copyMe) : base(copyMe)
        {
            this.Save = copyMe.Save;
        }

        public override object Clone()
        {
            return new LesObjets(this);
        }

        private bool m_Save;
    }
}
