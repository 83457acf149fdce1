namespace IxriVia.ImageProcessing.Operations
{
    public partial class IncreaseLocalContrastOperation
    {
        /// <summary>
        /// Fills plane with rows going linearly from topValue (first row) to bottomValue (last row).
        /// </summary>
        static void CreateVerticalGradient(BitmapPlane plane, float topValue, float bottomValue)
        {
            for (var y = 0; y < plane.Height; y++)
            {
                var value = plane.Height > 1 ? topValue + (bottomValue - topValue) * y / (plane.Height - 1) : topValue;
                for (var x = 0; x < plane.Width; x++)
                    plane[x, y] = value;
            }
        }
    }
}
