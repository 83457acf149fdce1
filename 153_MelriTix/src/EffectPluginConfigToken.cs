/*
 * Holds the effect's settings, a save flag and an Origins array, as a Paint.NET config token;
 * Clone builds a copy through the protected copy constructor.
 */
namespace MelriTix
{
    using PaintDotNet.Effects;

    public class EffectPluginConfigToken : EffectConfigToken
    {
        private bool save = false;
        private Origins[] lastgrid = null;

        public bool Save
        {
            get { return this.save; }
            set { this.save = value; }
        }

        public Origins[] LastGrid
        {
            get { return this.lastgrid; }
            set { this.lastgrid = value; }
        }

        public EffectPluginConfigToken(bool save, Origins[] lastgrid)
        {
            this.Save = save;
            this.LastGrid = lastgrid;
        }

        protected EffectPluginConfigToken(EffectPluginConfigToken copyMe)
            : base(copyMe)
        {
            this.Save = copyMe.Save;
            // Only the array reference is copied, so a clone and its source share one Origins
            // array and changes to its elements show in both.
            this.LastGrid = copyMe.LastGrid;
        }

        public override object Clone()
        {
            // The copy constructor passes copyMe to the base constructor, so the base token's
            // state is copied along with these two properties.
            return new EffectPluginConfigToken(this);
        }
    }
}
