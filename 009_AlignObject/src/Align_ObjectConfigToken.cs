/*
 * Stores an effect's settings as three flags and seven integers, which start as true, true, false
 * and all zeros. Clone copies every field through the protected constructor, so a copy can change
 * without changing the original.
 */
using PaintDotNet;
using PaintDotNet.Effects;
using System.Windows.Forms;
namespace Align_Object
{
    public class Align_ObjectConfigToken : EffectConfigToken
    {
        public bool fTime;
        public bool scan;
        public bool chkBoxTest;
        public int btnClick;
        public int x1;
        public int x2;
        public int y1;
        public int y2;
        public int xPos;
        public int yPos;
        public Align_ObjectConfigToken()
        {
            this.fTime = true;
            this.scan = true;
            this.chkBoxTest = false;
            this.btnClick = 0;
            this.x1 = 0;
            this.x2 = 0;
            this.y1 = 0;
            this.y2 = 0;
            this.xPos = 0;
            this.yPos = 0;
        }

        /// <summary>
        /// Hands copyMe to the base constructor first, then copies all ten fields; a field added
        /// later must be copied here too, or clones reset it to its type's default.
        /// </summary>
        protected Align_ObjectConfigToken(Align_ObjectConfigToken copyMe)
          : base((EffectConfigToken)copyMe)
        {
            this.btnClick = copyMe.btnClick;
            this.fTime = copyMe.fTime;
            this.scan = copyMe.scan;
            this.chkBoxTest = copyMe.chkBoxTest;
            this.x1 = copyMe.x1;
            this.x2 = copyMe.x2;
            this.y1 = copyMe.y1;
            this.y2 = copyMe.y2;
            this.xPos = copyMe.xPos;
            this.yPos = copyMe.yPos;
        }

        public override object Clone()
        {
            // Builds the copy with the protected constructor above, so the clone is again an
            // Align_ObjectConfigToken.
            return (object)new Align_ObjectConfigToken((Align_ObjectConfigToken)this);
        }
    }
}
