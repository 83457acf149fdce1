/*
 * Holds settings shared by the distortions; Flag and UpDownArrow read Intensity and Spot.
 */
namespace TextDistortionEffect.Distortions {
    public class DistortionBase {
        public double Intensity { get; set; }

        public double Spot { get; set; }

        public double Precision { get; set; }
    }
}
