/*
 * Holds a threshold value for an in-place bitmap operation.
 */
namespace IxriVia.ImageProcessing.Operations
{
    public class ThresholdOperation : InPlaceBitmapOperation
    {
        public float Threshold;
    }
}
