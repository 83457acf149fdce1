namespace ZoomBlurDeluxe
{
    using PaintDotNet;
    using PaintDotNet.Effects;

    // The BlurQuality enum helps us determine what level of blur the user wants
    public enum BlurQuality
    {
        /// <summary>
        /// Each value maps to one radio button in the dialog and to one case in Render's switch. A
        /// value with no case in Render falls back to 4 samples.
        /// </summary>
        Low,
        Medium,
        High
    }

    // The config token (ConfigToken) is sort of like the model of the Effect.
    // It stores all the values - in the case of our Zoom Blurs, Amount, Center, etc.
    // It also describes how to clone (deep copy version of itself).
    public class ZoomBlurDeluxeConfigToken : PaintDotNet.Effects.EffectConfigToken
    {
        #region private values
        private int m_amount;
        private double m_centerX;
        private double m_centerY;
        private BlurQuality m_quality;
        #endregion

        #region public properties
        // Amount represents the amount of zoom.
        public int Amount
        {
            // Render scales the blur length by Amount / 256. The dialog's track bar keeps Amount
            // within 1 to 256.
            get
            {
                return this.m_amount;
            }

            set
            {
                this.m_amount = value;
            }
        }

        // The X component of the center of zoom.
        // Represented as a 0-1 double, relative to picture width.
        public double CenterX
        {
            get
            {
                return this.m_centerX;
            }

            set
            {
                this.m_centerX = value;
            }
        }

        // The Y component of the center of zoom
        // Represented as a 0-1 double, relative to picture height.
        public double CenterY
        {
            get
            {
                return this.m_centerY;
            }

            set
            {
                this.m_centerY = value;
            }
        }

        // The quality of the blur.
        // Number of samples per pixel - Low: 8, Medium: 32, High: 64
        public BlurQuality Quality
        {
            get
            {
                return this.m_quality;
            }

            set
            {
                this.m_quality = value;
            }
        }
        #endregion
        
        // Default constructor
        public ZoomBlurDeluxeConfigToken()
        {
            // Defaults must stay inside the dialog's ranges: Amount 1 to 256, centres 0 to 1
            // (shown as 0 to 100). Otherwise loading the dialog throws.
            this.m_amount = 20;
            this.m_centerX = 0.5;
            this.m_centerY = 0.5;
            this.m_quality = BlurQuality.Low;
        }

        // The "guts" of the Clone() method
        protected ZoomBlurDeluxeConfigToken(ZoomBlurDeluxeConfigToken copyMe)
            : base(copyMe)
        {
            // Every field must be copied here. A field left out comes back as zero (Low for
            // Quality) in every clone.
            this.m_amount = copyMe.m_amount;
            this.m_centerX = copyMe.m_centerX;
            this.m_centerY = copyMe.m_centerY;
            this.m_quality = copyMe.m_quality;
        }

        // Returns a deep copy of itself, based upon Clone().
        public override object Clone()
        {
            return new ZoomBlurDeluxeConfigToken(this);
        }
    }
}
