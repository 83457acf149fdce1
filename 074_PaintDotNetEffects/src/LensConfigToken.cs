/*
 * Carries an effect's settings: four integer amounts, two surfaces, an image name and k. Clone
 * hands back a new token built field by field from this one.
 */
using PaintDotNet;
using PaintDotNet.Effects;
using System.Drawing;
using System.Runtime;

namespace PaintDotNet.Effects
{
    public class LensConfigToken : EffectConfigToken
    {
        public int amount2;

        public int amount3;

        public int amount4;

        public int amount5;

        public Surface Image;

        public Surface Image2;

        public string ImageName;

        public int k;

        public LensConfigToken()
        {
            // k starts at 5 while every other field starts at zero or null, so a fresh token holds
            // no image.
            k = 5;
            amount2 = 0;
            amount3 = 0;
            amount4 = 0;
            amount5 = 0;
            Image = null;
            Image2 = null;
            ImageName = null;
        }

        protected LensConfigToken(LensConfigToken copyMe) : base(copyMe)
        {
            k = copyMe.k;
            amount2 = copyMe.amount2;
            amount3 = copyMe.amount3;
            amount4 = copyMe.amount4;
            amount5 = copyMe.amount5;
            // Surfaces are assigned by reference, so the copy and the original share the same
            // Surface objects.
            Image = copyMe.Image;
            Image2 = copyMe.Image2;
            ImageName = copyMe.ImageName;
        }

        public override object Clone()
        {
            // Goes through the protected copy constructor so every field, k included, carries into
            // the new token.
            return new LensConfigToken(this);
        }
    }
}
