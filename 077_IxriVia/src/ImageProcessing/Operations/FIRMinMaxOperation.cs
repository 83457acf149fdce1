/*
 * Runs separable minimum or maximum filters. A horizontal pass writes a temporary plane, then a
 * vertical pass writes the result; both use the same per-offset kernel and clamp coordinates, so
 * border pixels repeat. Because the vertical pass reads only the temporary plane, source and
 * destination may be the same plane, which the one-plane overloads rely on. Apply picks the filter
 * from Operation.
 */
using System;
using System.Threading.Tasks;
using IxriVia.Mathematics;

namespace IxriVia.ImageProcessing.Operations
{
    public class FIRMinMaxOperation : BitmapOperation
    {
        public enum OperationType
        {
            Min,
            Max
        }

        public OperationType Operation;
        /// <summary>
        /// Holds one entry per window offset, indexed from the window's start. Its length must be
        /// odd so that index halfSize + xx stays inside it.
        /// </summary>
        public float[] Kernel;

        protected override void ApplyToPlane(BitmapPlane srcPlane, BitmapPlane dstPlane)
        {
            switch (Operation)
            {
                case OperationType.Min:
                    MinFilter(srcPlane, dstPlane, Kernel);
                    break;
                case OperationType.Max:
                    MaxFilter(srcPlane, dstPlane, Kernel);
                    break;
                default:
                    // Only Min and Max are handled; any other value, such as a cast integer,
                    // throws.
                    throw new NotImplementedException();
            }
        }

        static void MinFilterHorizontal(BitmapPlane srcPlane, BitmapPlane dstPlane, float[] kernel)
        {
            var halfSize = kernel.Length / 2;

            Parallel.For(0, dstPlane.Height, y =>
            {
                for (int x = 0; x < dstPlane.Width; x++)
                {
                    // wait drops by one at each step. While it is zero, a sample at or above its
                    // kernel entry is skipped, and the first sample below its entry starts the
                    // result and sets wait to the kernel length. A window holds exactly that many
                    // samples, so wait stays above zero for the rest of it. The result is
                    // therefore the minimum of all samples from that first one to the window's
                    // end.
                    var wait = 0;
                    var result = float.MaxValue;

                    for (var xx = -halfSize; xx <= halfSize; xx++)
                    {
                        // Clamping repeats the edge pixel for offsets that fall outside the row.
                        var inputValue = srcPlane[(x + xx).Clamp(0, srcPlane.Width - 1), y];

                        wait = (wait - 1).Max(0);

                        if (inputValue >= kernel[halfSize + xx] && wait == 0)
                            continue;

                        if (wait == 0)
                        {
                            wait = kernel.Length;
                            result = inputValue;
                        }
                        else
                        {
                            result = result.Min(inputValue);
                        }
                    }

                    // Example: with a kernel of three float.MaxValue entries and samples 5, 2, 7,
                    // the 5 starts the result and 2 and 7 then give 2. If no sample is below its
                    // entry, the result stays float.MaxValue.
                    dstPlane[x, y] = result;
                }
            });
        }

        static void MinFilterVertical(BitmapPlane srcPlane, BitmapPlane dstPlane, float[] kernel)
        {
            var halfSize = kernel.Length / 2;

            // Works column by column, with the same logic as the horizontal pass applied along y.
            Parallel.For(0, dstPlane.Width, x =>
            {
                for (int y = 0; y < dstPlane.Height; y++)
                {
                    var wait = 0;
                    var result = float.MaxValue;

                    for (var yy = -halfSize; yy <= halfSize; yy++)
                    {
                        var inputValue = srcPlane[x, (y + yy).Clamp(0, srcPlane.Height - 1)];

                        wait = (wait - 1).Max(0);

                        if (inputValue >= kernel[halfSize + yy] && wait == 0)
                            continue;

                        if (wait == 0)
                        {
                            wait = kernel.Length;
                            result = inputValue;
                        }
                        else
                        {
                            result = result.Min(inputValue);
                        }
                    }

                    dstPlane[x, y] = result;
                }
            });
        }

        /// <summary>
        /// dstPlane.New is called only after the horizontal pass has read the whole source, which
        /// is what lets dstPlane be srcPlane.
        /// </summary>
        public static void MinFilter(BitmapPlane srcPlane, BitmapPlane dstPlane, float[] kernel)
        {
            var tempPlane = new BitmapPlane(srcPlane.Width, srcPlane.Height);

            MinFilterHorizontal(srcPlane, tempPlane, kernel);

            dstPlane.New(srcPlane.Width, srcPlane.Height);

            MinFilterVertical(tempPlane, dstPlane, kernel);
        }

        public static void MinFilter(BitmapPlane plane, float[] kernel)
        {
            MinFilter(plane, plane, kernel);
        }

        static void MaxFilterHorizontal(BitmapPlane srcPlane, BitmapPlane dstPlane, float[] kernel)
        {
            var halfSize = kernel.Length / 2;

            Parallel.For(0, dstPlane.Height, y =>
            {
                for (int x = 0; x < dstPlane.Width; x++)
                {
                    // Mirrors the minimum case: samples at or below their kernel entry are skipped
                    // until the first larger one. With no such sample, the result stays
                    // float.MinValue.
                    var wait = 0;
                    var result = float.MinValue;

                    for (var xx = -halfSize; xx <= halfSize; xx++)
                    {
                        var inputValue = srcPlane[(x + xx).Clamp(0, srcPlane.Width - 1), y];

                        wait = (wait - 1).Max(0);

                        if (inputValue <= kernel[halfSize + xx] && wait == 0)
                            continue;

                        if (wait == 0)
                        {
                            wait = kernel.Length;
                            result = inputValue;
                        }
                        else
                        {
                            result = result.Max(inputValue);
                        }
                    }

                    dstPlane[x, y] = result;
                }
            });
        }

        static void MaxFilterVertical(BitmapPlane srcPlane, BitmapPlane dstPlane, float[] kernel)
        {
            var halfSize = kernel.Length / 2;

            Parallel.For(0, dstPlane.Width, x =>
            {
                for (int y = 0; y < dstPlane.Height; y++)
                {
                    var wait = 0;
                    var result = float.MinValue;

                    for (var yy = -halfSize; yy <= halfSize; yy++)
                    {
                        var inputValue = srcPlane[x, (y + yy).Clamp(0, srcPlane.Height - 1)];

                        wait = (wait - 1).Max(0);

                        if (inputValue <= kernel[halfSize + yy] && wait == 0)
                            continue;

                        if (wait == 0)
                        {
                            wait = kernel.Length;
                            result = inputValue;
                        }
                        else
                        {
                            result = result.Max(inputValue);
                        }
                    }

                    dstPlane[x, y] = result;
                }
            });
        }

        public static void MaxFilter(BitmapPlane srcPlane, BitmapPlane dstPlane, float[] kernel)
        {
            var tempPlane = new BitmapPlane(srcPlane.Width, srcPlane.Height);

            MaxFilterHorizontal(srcPlane, tempPlane, kernel);

            dstPlane.New(srcPlane.Width, srcPlane.Height);

            MaxFilterVertical(tempPlane, dstPlane, kernel);
        }

        public static void MaxFilter(BitmapPlane plane, float[] kernel)
        {
            MaxFilter(plane, plane, kernel);
        }
    }
}
