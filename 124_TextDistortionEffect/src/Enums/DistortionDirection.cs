/*
 * Defines two distortion directions with explicit values: vertical is 0, horizontal is 1.
 */
namespace TextDistortionEffect.Enums
{
    public enum DistortionDirection
    {
        Vertical = 0,
        Horizontal = 1
    }
}
