/*
 * Carries an effect's settings: a tile size, a sound flag and a source-layer overwrite flag, with
 * Clone making a field-by-field copy through the protected copy constructor.
 */
using PaintDotNet.Effects;

namespace TileWorld
{
    public class EffectPluginConfigToken : EffectConfigToken
    {
        public int storedTileSize;
        public bool soundStatus;
        public bool sourceLayerOverwrite;


        /// <summary>
        /// New tokens start with a tile size of 32 and both flags on.
        /// </summary>
        public EffectPluginConfigToken()
        {
            this.storedTileSize = 32;
            this.soundStatus = true;
            this.sourceLayerOverwrite = true;
        }

        protected EffectPluginConfigToken(EffectPluginConfigToken copyMe)
            : base(copyMe)
        {
            this.storedTileSize = copyMe.storedTileSize;
            this.soundStatus = copyMe.soundStatus;
            this.sourceLayerOverwrite = copyMe.sourceLayerOverwrite;
        }

        public override object Clone()
        {
            return new EffectPluginConfigToken(this);
        }
    }
}
