/*
 * Warps planes through a displacement map: each output pixel (x, y) samples the source, with
 * interpolation, at (x plus the horizontal offset, y plus the vertical offset). The offsets come
 * either from maps set directly or from two functions of normalised coordinates. PrepareMapping
 * samples those functions over the grid and scales them to pixels, and WarpLenses holds named
 * presets that install such functions from one parameter. Apply builds maps only when one is
 * missing, and SetFunctions clears them so that new functions take effect.
 */
using System;
using System.Threading.Tasks;
using IxriVia.Mathematics;

namespace IxriVia.ImageProcessing.Operations
{
    public static class WarpLenses
    {
        /// <summary>
        /// Each entry pairs a name with an action that takes the operation and a parameter par,
        /// then calls SetFunctions. The functions receive x and y in [-1, 1] and return offsets in
        /// units of half the image size.
        /// </summary>
        public static readonly Tuple<string, Action<IDisplacementMapOperation, float>>[] Lenses =
        {
            Tuple.Create<string, Action<IDisplacementMapOperation, float>>("Center",
                (op, par) =>
                {
                    // sin(x·π) is zero at x = -1, 0 and 1, and (1 - y²) is zero at y = ±1, so the
                    // centre lines and borders stay fixed. par 0.5 gives no displacement, and the
                    // sign flips across it. Example: par 0, x 0.5, y 0 gives 1 · 0.5 · 0.5 · 1 =
                    // 0.25.
                    op.SetFunctions(
                        (x, y) => (float)Math.Sin(x * Math.PI) * (0.5f - par) * 0.5f * (1 - y * y),
                        (x, y) => (float)Math.Sin(y * Math.PI) * (0.5f - par) * 0.5f * (1 - x * x));
                }),

            Tuple.Create<string, Action<IDisplacementMapOperation, float>>("Cone",
                (op, par) =>
                {
                    // The amplitude is fixed, and par moves the peak of the vertical falloff to y
                    // = 1.8·par - 0.9: par 0 puts it at -0.9 and par 1 at 0.9.
                    op.SetFunctions(
                        (x, y) => (float)Math.Sin(x * Math.PI) * -0.39999998f * 0.5f * (1 - (y + 0.9f - 1.8f * par).Sqr()),
                        (x, y) => (float)Math.Sin(y * Math.PI) * -0.39999998f * 0.5f * (1 - x.Sqr()));
                }),

            Tuple.Create<string, Action<IDisplacementMapOperation, float>>("Horizontal",
                (op, par) =>
                {
                    op.SetFunctions(
                        (x, y) => (float)Math.Sin(x * Math.PI) * (0.5f - par) * 0.5f * (1 - y * y),
                        (x, y) => 0);
                }),

            Tuple.Create<string, Action<IDisplacementMapOperation, float>>("Wrinkle",
                (op, par) =>
                {
                    // Below 0.5, rows shift sideways following sin(y·50); from 0.5 up, columns
                    // shift vertically following sin(x·50). The amplitude is zero at 0.5 and
                    // reaches 0.04 at par 0 or 1.
                    if (par < 0.5f)
                    {
                        op.SetFunctions(
                            (x, y) => (float)Math.Sin(y * 50) * (0.5f - par) * 0.08f,
                            (x, y) => 0);
                    }
                    else
                    {
                        op.SetFunctions(
                            (x, y) => 0,
                            (x, y) => (float)Math.Sin(x * 50) * (par - 0.5f) * 0.08f);
                    }
                }),

            Tuple.Create<string, Action<IDisplacementMapOperation, float>>("Twirl",
                (op, par) =>
                {
                    op.SetFunctions(
                        (x, y) =>
                        {
                            var len = Math.Sqrt(x * x + y * y);
                            // The rotation angle in radians is par·(2·len - 1): -par at the
                            // centre, 0 at radius 0.5 and par at radius 1. The functions return
                            // the rotated point minus the original one.
                            var dir = par * len - par * (1 - len);

                            return x * (float)Math.Cos(dir) - y * (float)Math.Sin(dir) - x;
                        },
                        (x, y) =>
                        {
                            var len = Math.Sqrt(x * x + y * y);
                            var dir = par * len - par * (1 - len);

                            return x * (float)Math.Sin(dir) + y * (float)Math.Cos(dir) - y;
                        });
                })
        };
    }

    public class DisplacementMapOperation : BitmapOperation, IDisplacementMapOperation
    {
        public BitmapPlane HorzDisplacementMap;
        public BitmapPlane VertDisplacementMap;

        private Func<float, float, float> _dx, _dy;

        public void SetFunctions(Func<float, float, float> dx, Func<float, float, float> dy)
        {
            _dx = dx;
            _dy = dy;

            HorzDisplacementMap = null;
            VertDisplacementMap = null;
        }

        public void PrepareMapping(Func<float, float, float> dx, Func<float, float, float> dy,
            int width = 0, int height = 0)
        {
            // Sizes below 2 take the source size, which makes 0 mean "same as source". A size of 1
            // would make hw zero and the scale 1/hw infinite.
            if (width < 2) width = GetSource().Width;
            if (height < 2) height = GetSource().Height;

            if (HorzDisplacementMap == null)
            {
                HorzDisplacementMap = new BitmapPlane();
            }

            HorzDisplacementMap.New(width, height);

            if (VertDisplacementMap == null)
            {
                VertDisplacementMap = new BitmapPlane();
            }

            VertDisplacementMap.New(width, height);

            float hw = (width - 1) * 0.5f;
            float hh = (height - 1) * 0.5f;

            // Pixel x maps to xp = x·sx - 1 in [-1, 1]. For width 101, hw is 50, so x 0, 50 and
            // 100 give -1, 0 and 1, and a dx result of 0.1 becomes a 5-pixel offset.
            float sx = 1 / hw;
            var sy = 1 / hh;

            Parallel.For(0, height, y =>
            {
                var yp = y * sy - 1;

                for (var x = 0; x < width; x++)
                {
                    var xp = x * sx - 1;

                    HorzDisplacementMap[x, y] = dx(xp, yp) * hw;
                    VertDisplacementMap[x, y] = dy(xp, yp) * hh;
                }
            });
        }

        /// <summary>
        /// Same sampling as the other overload, but each function also receives r, the distance of
        /// (xp, yp) from the centre.
        /// </summary>
        public void PrepareMapping(
            Func<float, float, float, float> dx,
            Func<float, float, float, float> dy,
            int width = 0, int height = 0)
        {
            if (width < 2) width = GetSource().Width;
            if (height < 2) height = GetSource().Height;

            if (HorzDisplacementMap == null)
            {
                HorzDisplacementMap = new BitmapPlane();
            }

            HorzDisplacementMap.New(width, height);

            if (VertDisplacementMap == null)
            {
                VertDisplacementMap = new BitmapPlane();
            }

            VertDisplacementMap.New(width, height);

            float hw = (width - 1) * 0.5f;
            float hh = (height - 1) * 0.5f;

            float sx = 1 / hw;
            var sy = 1 / hh;

            Parallel.For(0, height, y =>
            {
                var yp = y * sy - 1;

                for (var x = 0; x < width; x++)
                {
                    var xp = x * sx - 1;
                    var r = (float)Math.Sqrt(xp * xp + yp * yp);

                    HorzDisplacementMap[x, y] = dx(xp, yp, r) * hw;
                    VertDisplacementMap[x, y] = dy(xp, yp, r) * hh;
                }
            });
        }

        public override void Apply()
        {
            // Maps that were set directly are kept. Without them, SetFunctions must have been
            // called, or there are no functions to sample.
            if (HorzDisplacementMap == null || VertDisplacementMap == null)
            {
                PrepareMapping(_dx, _dy);
            }

            base.Apply();
        }

        protected override unsafe void ApplyToPlane(BitmapPlane srcPlane, BitmapPlane dstPlane)
        {
            // The output takes the size of the maps, not of the source. Both maps are read at the
            // output's rows and columns, so they must share that size.
            dstPlane.New(HorzDisplacementMap.Width, HorzDisplacementMap.Height);

            Parallel.For(0, dstPlane.Height, y =>
            {
                fixed (float* dstPtr = &dstPlane.Elements[y, 0])
                fixed (float* hDispPtr = &HorzDisplacementMap.Elements[y, 0])
                fixed (float* vDispPtr = &VertDisplacementMap.Elements[y, 0])
                {
                    for (var x = 0; x < dstPlane.Width; x++)
                    {
                        dstPtr[x] = srcPlane.GetPixelInterpolate(x + hDispPtr[x], y + vDispPtr[x]);
                    }
                }
            });
        }
    }
}
