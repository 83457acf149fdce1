/*
 * Convolves each plane with the Kernel matrix. With EdgeHandling.Warp, rows and columns wrap
 * around the plane. Otherwise ApplyToPlaneClampExternal is tried first; if it reports false, the
 * interior is convolved through pointers and the four border strips go to ApplyToPlaneClamp. Both
 * Apply entry points clear ExternalOpError first, so it reflects only the current run.
 */
using System;
using System.Runtime.InteropServices;
using System.Threading.Tasks;
using IxriVia.Mathematics;
using IxriVia.Mathematics.LinearAlgebra;

namespace IxriVia.ImageProcessing.Operations
{
    public partial class FIRFilterOperation : BitmapOperation
    {
        /// <summary>
        /// Native entry point in the ImageProcessingAmp library. It takes raw pointers to the
        /// source, destination and kernel plus their sizes, and returns an IntPtr.
        /// </summary>
        [DllImport("ImageProcessingAmp")]
        static extern unsafe IntPtr FIRFilterCore(float* src, float* dst, float* kernel, int width, int height, int kernelWidth, int kernelHeight);

        public EdgeHandling EdgeHandlingMode;
        public MatrixFloat Kernel;

        public string ExternalOpError
        {
            get; private set;
        }

        protected void ApplyToPlaneWarp(BitmapPlane srcPlane, BitmapPlane dstPlane)
        {
            var halfSizeX = Kernel.NCols / 2;
            var halfSizeY = Kernel.NRows / 2;

            Parallel.For(0, srcPlane.Height, y =>
            {
                int lineIndex = y;
                // Example: with height 10, a 3-row kernel and y 0, the loop walks rows 9, 0 and 1
                // while k counts kernel rows 0 to 2. Kernel sizes must be odd so that k and xx +
                // halfSizeX stay inside the kernel.
                int lineIndex1 = FIRFilterOperation.Wrap(lineIndex - halfSizeY, srcPlane.Height);
                int lineIndex2 = FIRFilterOperation.Wrap(lineIndex + halfSizeY, srcPlane.Height);

                for (var x = 0; x < dstPlane.Width; x++)
                {
                    var value = 0.0f;

                    var coffs = Kernel.Elements;

                    for (var xx = -halfSizeX; xx <= halfSizeX; xx++)
                    {
                        var recIndex = FIRFilterOperation.Wrap(x + xx, srcPlane.Width);
                        var k = 0;

                        for (var yy = lineIndex1; ; yy = FIRFilterOperation.Wrap(yy + 1, srcPlane.Height))
                        {
                            value += srcPlane.Elements[yy, recIndex] * coffs[k++, xx + halfSizeX];

                            if (yy == lineIndex2) break;
                        }
                    }

                    dstPlane.Elements[lineIndex, x] = value;
                }
            });
        }

        protected override unsafe void ApplyToPlane(BitmapPlane srcPlane, BitmapPlane dstPlane)
        {
            dstPlane.New(srcPlane.Width, srcPlane.Height);

            if (EdgeHandlingMode == EdgeHandling.Warp)
            {
                ApplyToPlaneWarp(srcPlane, dstPlane);

                return;
            }

            if (ApplyToPlaneClampExternal(srcPlane, dstPlane))
                return;

            var halfSizeX = Kernel.NCols / 2;
            var halfSizeY = Kernel.NRows / 2;

            // In the interior rows and columns the whole kernel fits inside the plane, so no edge
            // handling is needed. A 3x3 kernel on a 100x80 plane covers columns 1 to 98 and rows 1
            // to 78.
            Parallel.For(halfSizeY, dstPlane.Height - halfSizeY, y =>
            {
                var rowIndex = y;
                var lineIndex = rowIndex * srcPlane.Width;

                for (var x = halfSizeX; x < dstPlane.Width - halfSizeX; x++)
                {
                    var value = 0.0f;

                    fixed (float* basePtr = srcPlane.Elements)
                    fixed (float* dstBasePtr = dstPlane.Elements)
                    fixed (float* kernelBasePtr = Kernel.Elements)
                    {
                        var coffs = kernelBasePtr;
                        int k = 0;

                        for (var yy = -halfSizeY; yy <= halfSizeY; yy++)
                        {
                            // Elements and Kernel.Elements are read as flat row-major arrays.
                            // recIndex starts at the window's leftmost pixel in the current kernel
                            // row, and k runs once through every kernel coefficient.
                            var recIndex = x + (rowIndex + yy) * srcPlane.Width - halfSizeX;

                            for (var xx = -halfSizeX; xx <= halfSizeX; xx++)
                            {
                                value += basePtr[recIndex++] * coffs[k++];
                            }
                        }
                        dstBasePtr[lineIndex + x] = value;
                    }
                }
            });

            // The four strips cover the rest: full-width top and bottom bands of halfSizeY rows,
            // then left and right bands of halfSizeX columns between them.
            Parallel.Invoke(
                () => ApplyToPlaneClamp(srcPlane, dstPlane, ROI.Rectangle(0, 0, dstPlane.Width, halfSizeY)),
                () => ApplyToPlaneClamp(srcPlane, dstPlane,
                    ROI.Rectangle(0, dstPlane.Height - halfSizeY, dstPlane.Width, halfSizeY)),
                () => ApplyToPlaneClamp(srcPlane, dstPlane,
                    ROI.Rectangle(0, halfSizeY, halfSizeX, dstPlane.Height - 2 * halfSizeY)),
                () => ApplyToPlaneClamp(srcPlane, dstPlane,
                    ROI.Rectangle(dstPlane.Width - halfSizeX, halfSizeY, halfSizeX, dstPlane.Height - 2 * halfSizeY)));
        }

        internal static int Wrap(int i, int size)
        {
            // Brings i into [0, size) by adding or subtracting whole periods: Wrap(-2, 10) is 8
            // and Wrap(11, 10) is 1. size must be positive.
            while (i < 0)
            {
                i += size;
            }
            while (i >= size)
            {
                i -= size;
            }
            return i;
        }

        public override void Apply()
        {
            ExternalOpError = null;
            base.Apply();
        }

        public void Apply(BitmapPlane srcPlane, BitmapPlane dstPlane)
        {
            ExternalOpError = null;
            ApplyToPlane(srcPlane, dstPlane);
        }

        /// <summary>
        /// Uses a fresh operation, so EdgeHandlingMode keeps its default value.
        /// </summary>
        public static void ApplyToPlane(BitmapPlane source, BitmapPlane dest, MatrixFloat Kernel)
        {
            var op = new FIRFilterOperation();
            op.Kernel = Kernel;
            op.Apply(source, dest);
        }
    }
}
