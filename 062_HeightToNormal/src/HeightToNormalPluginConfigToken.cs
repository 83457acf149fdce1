using PaintDotNet.Effects;

namespace HeightToNormal
{
    // Effect Configuration Class.  Can be used to store GUI Settings

    public class HeightToNormalPluginConfigToken : EffectConfigToken
    {

        // Height scale applied to the heights read from the image
        public float Scale = 1.0f;

        //This will be a dummy case for the blank constructor
        public HeightToNormalPluginConfigToken()
        {
        }

        //Copy constructor for when an effect is called and PDN needs to push paramaters
        protected HeightToNormalPluginConfigToken(HeightToNormalPluginConfigToken copyMe)
            : base(copyMe)
        {
            // Every setting field must be copied here, or Clone would return it at its default
            // value.
            this.Scale = copyMe.Scale;
        }

        // This function is to store the parameters before the effect is rendered
        public override object Clone()
        {
            // When its called it calls the copy constructor and sends the values the config dialog had set.
            return new HeightToNormalPluginConfigToken(this);
        }

    }
}
