/*
 * Supplies the small picture shown beside each shape in the effect's shape drop-down. The plugin's
 * OnSetupOptions passes DistorsionToSymbolImage to that list as its id-to-bitmap callback.
 * GetDistorsionImage then maps the given DistortionEnum member to the embedded resource bitmap for
 * that shape.
 */
namespace ImageDistortionEffect
{
    public class DistortionImg
    {
        /// <summary>
        /// Public entry point whose signature matches the drop-down's callback; it only forwards to
        /// GetDistorsionImage.
        /// </summary>
        public static System.Drawing.Bitmap DistorsionToSymbolImage(ImageDistortionEffectPlugin.DistortionEnum distimg)
        {
            return GetDistorsionImage(distimg);
        }

        static System.Drawing.Bitmap GetDistorsionImage(ImageDistortionEffectPlugin.DistortionEnum distimg)
        {
            // Fallback is an empty 16 by 16 bitmap. Every one of the nineteen DistortionEnum
            // members has a case below, so only an integer outside the enum, cast to it, reaches
            // this value.
            System.Drawing.Bitmap img = new System.Drawing.Bitmap(16, 16);
            // A new DistortionEnum member needs a case here as well as cases in the plugin's
            // OnSetRenderInfo and Render, or its list entry shows the empty fallback.
            switch (distimg)
            {
                case ImageDistortionEffectPlugin.DistortionEnum.Arch:
                    img = ImageDistortionEffect.Properties.Resources.Arch;
                    break;

                case ImageDistortionEffectPlugin.DistortionEnum.DiagStretch:
                    // Resource names match the member names except here, where DiagStretch uses
                    // the Stretch bitmap.
                    img = ImageDistortionEffect.Properties.Resources.Stretch;
                    break;

                case ImageDistortionEffectPlugin.DistortionEnum.BulgePillow:
                    img = ImageDistortionEffect.Properties.Resources.BulgePillow;
                    break;

                case ImageDistortionEffectPlugin.DistortionEnum.Flag:
                    img = ImageDistortionEffect.Properties.Resources.Flag;
                    break;

                case ImageDistortionEffectPlugin.DistortionEnum.Fly:
                    img = ImageDistortionEffect.Properties.Resources.Fly;
                    break;

                case ImageDistortionEffectPlugin.DistortionEnum.Funel:
                    img = ImageDistortionEffect.Properties.Resources.Funel;
                    break;

                case ImageDistortionEffectPlugin.DistortionEnum.Glass:
                    img = ImageDistortionEffect.Properties.Resources.Glass;
                    break;

                case ImageDistortionEffectPlugin.DistortionEnum.Ribbon:
                    img = ImageDistortionEffect.Properties.Resources.Ribbon;
                    break;


                case ImageDistortionEffectPlugin.DistortionEnum.Rise:
                    img = ImageDistortionEffect.Properties.Resources.Rise;
                    break;

                case ImageDistortionEffectPlugin.DistortionEnum.Roof:
                    img = ImageDistortionEffect.Properties.Resources.Roof;
                    break;

                case ImageDistortionEffectPlugin.DistortionEnum.Tilt:
                    img = ImageDistortionEffect.Properties.Resources.Tilt;
                    break;

                case ImageDistortionEffectPlugin.DistortionEnum.Trumpet:
                    img = ImageDistortionEffect.Properties.Resources.Trumpet;
                    break;

                case ImageDistortionEffectPlugin.DistortionEnum.Wave:
                    img = ImageDistortionEffect.Properties.Resources.Wave;
                    break;

                case ImageDistortionEffectPlugin.DistortionEnum.Wing:
                    img = ImageDistortionEffect.Properties.Resources.Wing;
                    break;

                case ImageDistortionEffectPlugin.DistortionEnum.Zoom:
                    img = ImageDistortionEffect.Properties.Resources.Zoom;
                    break;

                case ImageDistortionEffectPlugin.DistortionEnum.DoubleWave:
                    img = ImageDistortionEffect.Properties.Resources.DoubleWave;
                    break;

                case ImageDistortionEffectPlugin.DistortionEnum.Wiggless1:
                    img = ImageDistortionEffect.Properties.Resources.Wiggless1;
                    break;

                case ImageDistortionEffectPlugin.DistortionEnum.Wiggless2:
                    img = ImageDistortionEffect.Properties.Resources.Wiggless2;
                    break;

                case ImageDistortionEffectPlugin.DistortionEnum.Rotate:
                    img = ImageDistortionEffect.Properties.Resources.Rotate;
                    break;
            }

            return img;
        }
    }
}
