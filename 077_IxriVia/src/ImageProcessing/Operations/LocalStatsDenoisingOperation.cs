/*
 * Denoises a bitmap. It first linearises gamma into DstBitmap and, if ChrominanceMultiplyer is not
 * 1, converts three-plane images to YCbCr. It then filters each plane against a cached
 * IIR-smoothed copy (_smoothStat) and finally converts back to RGB. The cache survives between
 * Apply calls and is dropped only by SourceChanged, which also runs when LocalStatsSmoothing
 * changes or when ChrominanceMultiplyer moves to or from 1. With a Pool set, the cache is handed
 * to the pool as a reclaimable candidate between runs and withdrawn again at the start of Apply.
 */
using System;
using System.Threading.Tasks;
using System.Runtime.InteropServices;
using IxriVia.Mathematics;
using IxriVia.Mathematics.LinearAlgebra;
using RealMath = IxriVia.Mathematics.RealMath;

namespace IxriVia.ImageProcessing.Operations
{
    public partial class LocalStatsDenoisingOperation : BitmapFlexOperation
    {
        /// <summary>
        /// Optional pool that supplies and takes back planes. When it is null, fresh bitmaps are
        /// allocated instead.
        /// </summary>
        public BitmapPlanePool Pool;
        public Action<float> ProgressCallback;
        public float FilterWeight = 1f;
        public float Sigma = 5f;
        float _localStatsSmoothing = 2;
        public float LocalStatsSmoothing
        {
            get { return _localStatsSmoothing; }
            set 
            {
                if (value != _localStatsSmoothing)
                {
                    _localStatsSmoothing = value;
                    SourceChanged();
                }
            }
        }
        public float SmoothStatWeight = 10;
        public float EdgeStatWeight = 10;

        float _chrominanceMultiplyer = 1;
        public float ChrominanceMultiplyer
        {
            get { return _chrominanceMultiplyer; }
            set 
            {
                // Only a change to or from 1 invalidates the cache, because that decides whether
                // the smoothing runs on YCbCr or RGB data. A change from 2 to 3, for example,
                // keeps the cache.
                if ((_chrominanceMultiplyer == 1) != (value == 1))
                    SourceChanged();
                _chrominanceMultiplyer = value;
            }
        }

        public string ExternalOpError { get; private set; }

        [DllImport("ImageProcessingAmp", EntryPoint = "LocalStatsDenoisingFilterCore")]
        unsafe static extern IntPtr LocalStatsDenoisingFilterCore(
            float* src,
            float* dst,
            float* localStats0,
            float* kernel,
            int width,
            int height,
            int kernelSize,
            float smoothWeight,
            float edgeWeight,
            float filterWeight);

        PlanarBitmap _smoothStat;
        MatrixFloat _kernel;
        int _progress;

        /// <summary>
        /// Discards the cached smoothed statistics, returning them to the pool when one is set, so
        /// the next Apply recomputes them.
        /// </summary>
        public override void SourceChanged()
        {
            base.SourceChanged();
            if (Pool != null)
            {
                if (_smoothStat != null)
                    Pool.Put(ref _smoothStat);
            }
            else
                _smoothStat = null;
        }

        public override void Apply()
        {
            ExternalOpError = null;
            // Zero filter weight or an infinite stat weight makes the filter a no-op, so the
            // source is only copied. When there is no separate source, DstBitmap is left
            // untouched.
            if (FilterWeight == 0 ||
                float.IsPositiveInfinity(SmoothStatWeight) ||
                float.IsPositiveInfinity(EdgeStatWeight))
            {
                if (SrcBitmap != null && SrcBitmap != DstBitmap)
                    DstBitmap.Assign(SrcBitmap);
                return;
            }

            // Withdraws the cached plane from the pool's candidates so it is not reclaimed while
            // this run still reads it.
            if (Pool != null && _smoothStat != null)
                Pool.RemoveCandidate(_smoothStat[0]);

            // Writes linear-gamma pixels into DstBitmap, from which every later step reads. The
            // result is left labelled with gamma 1.
            var setGammaOp = new SetGammaOperation() 
                {
                    SrcBitmap = SrcBitmap,
                    DstBitmap = DstBitmap,
                    ConvertPixels = true,
                    NewGamma = 1        // Linearise gamma
                };
            setGammaOp.Apply();

            ColorSpaceConversionOperation csOp = null;
            if (ChrominanceMultiplyer != 1 && DstBitmap.PlaneCount == 3)
            {
                csOp = new ColorSpaceConversionOperation()
                    {
                        Trans = ColorSpaceConversionOperation.YCbCrTransform,
                        DstBitmap = DstBitmap
                    };
                csOp.Apply();
            }

            // The smoothed copy is computed from the converted DstBitmap only when no cache
            // exists.
            if (_smoothStat == null)
            {
                var smoothOp = new IIRSmoothOperation()
                {
                    FilterSize = LocalStatsSmoothing,
                    SrcBitmap = DstBitmap,
                    DstBitmap = _smoothStat = Pool == null ? new PlanarBitmap(2.2f) : Pool.Get(DstBitmap)
                };
                smoothOp.Apply();
            }

            // OR-ing with 1 forces an odd kernel size with a centre tap. Sigma 5 gives 15|1 = 15,
            // and Sigma 2 gives 6|1 = 7.
            _kernel = TextureGenerator.CreateGaussTexture((int)(Sigma * 3) | 1, Sigma);

            var srcBitmap = SrcBitmap;
            try
            {
                // With the source cleared, base.Apply does not read the original, unlinearised
                // pixels. The finally block restores SrcBitmap even if filtering throws.
                SrcBitmap = null;
                _progress = 0;
                base.Apply();
            }
            finally
            {
                SrcBitmap = srcBitmap;
            }

            _kernel = null;

            // Offers the cache back to the pool. The callback lets the pool reclaim it and null
            // the field, which forces a recompute on the next run.
            if (Pool != null)
                Pool.PutCandidate(_smoothStat[0], () => Pool.Put(ref _smoothStat));

            // Inverting the stored transform turns YCbCr back into RGB in place.
            if (csOp != null)
            {
                csOp.Trans = csOp.Trans.Invert();
                csOp.Apply();
            }

			if (ProgressCallback != null)
				ProgressCallback(100);
        }

        protected override void ApplyToPlane(BitmapPlane srcPlane, BitmapPlane dstPlane, int planeIndex)
        {
            // A non-positive Sigma skips filtering and outputs the smoothed plane itself.
            if (Sigma <= 0)
                dstPlane.Assign(_smoothStat[planeIndex]);
            else
            {
                dstPlane.New(srcPlane.Width, srcPlane.Height, Pool);
                // Plane 0 uses multiplier 1, while the other planes scale their statistic weights
                // by ChrominanceMultiplyer.
                WeightedSmoothFilterPlaneExternal(srcPlane, dstPlane, _smoothStat[planeIndex], 
                    planeIndex == 0 ? 1 : ChrominanceMultiplyer);
            }
        }

        /// <summary>
        /// Builds three statistic planes from the smoothed plane: its weighted copy, a horizontal
        /// difference and a vertical difference. It then takes Gaussian-weighted sums of their
        /// sigmoids and of the source around each pixel, with edge pixels clamped. The output
        /// blends the blurred source with a term built from the two difference sums.
        /// </summary>
        void WeightedSmoothFilterPlane(BitmapPlane srcPlane,
            BitmapPlane dstPlane, BitmapPlane smoothPlane, float weightMultiplyer)
        {
            var localStats = new PlanarBitmap(3, 1.0f);
            localStats[0] = Pool == null ? new BitmapPlane(smoothPlane) : Pool.Clone(smoothPlane);

            // A [-w, 0, w] kernel, with w = EdgeStatWeight × multiplier, gives a scaled central
            // difference along the row.
            var firOp = new FIRFilterOperation()
            {
                SrcBitmap = new PlanarBitmap(smoothPlane, 1.0f),
                DstBitmap = new PlanarBitmap(2.2f),
                Kernel = new MatrixFloat(new float[,] { 
                    { -EdgeStatWeight * weightMultiplyer, 0, EdgeStatWeight * weightMultiplyer} })
            };

            firOp.Apply();

            localStats[1] = firOp.DstBitmap[0];

            firOp.DstBitmap = new PlanarBitmap(2.2f);
            // Transposing the kernel turns the same filter into a vertical difference for the
            // second statistic.
            firOp.Kernel.Transpose();
            firOp.Apply();

            localStats[2] = firOp.DstBitmap[0];

            localStats[0].Mult(SmoothStatWeight * weightMultiplyer);

            int halfSizeX = _kernel.NCols / 2;
            int halfSizeY = _kernel.NRows / 2;

            // Rows are independent and each writes only its own output row, so they can run in
            // parallel.
            Parallel.For(0, srcPlane.Height, y =>
                {
                    for (int x = 0; x < dstPlane.Width; x++)
                    {
                        float nn = 0;
                        float n = 0;
                        float p = 0;
                        float pp = 0;
                        for (int r = 0; r < _kernel.NRows; r++)
                        {
                            int yk = y + r - halfSizeY;
                            if (yk < 0)
                                yk = 0;
                            else if (yk >= dstPlane.Height)
                                yk = dstPlane.Height - 1;
                            for (int c = 0; c < _kernel.NCols; c++)
                            {
                                int xk = x + c - halfSizeX;
                                if (xk < 0)
                                    xk = 0;
                                else if (xk >= dstPlane.Width)
                                    xk = dstPlane.Width - 1;
                                nn += _kernel.Elements[r, c] 
                                    * RealMath.Sigmoid(localStats[1].Elements[yk, xk]);
                                n += _kernel.Elements[r, c] 
                                    * RealMath.Sigmoid(localStats[2].Elements[yk, xk]);
                                p += _kernel.Elements[r, c] 
                                    * RealMath.Sigmoid(localStats[0].Elements[yk, xk]);
                                pp += _kernel.Elements[r, c] * srcPlane.Elements[yk, xk];
                            }
                        }

                        // The weighted sums are capped at 1, so p acts as a blend fraction between
                        // 0 and 1.
                        if (p > 1)
                            p = 1;
                        if (nn > 1)
                            nn = 1;
                        if (n > 1)
                            n = 1;

                        // p = 0 gives the plain Gaussian blur pp. p = 1 gives (s+nn+1)(s+n+1)−1
                        // for source value s, which reduces to s²+2s when nn and n are 0.
                        dstPlane.Elements[y, x] = (1 - p) * pp +
                            p * ((srcPlane.Elements[y, x] + nn + 1) * (srcPlane.Elements[y, x] + n + 1) - 1);
                    }
                });

            // Returns the temporary statistic planes when a pool is set.
            Pool?.Put(ref localStats);
        }
    }
}
