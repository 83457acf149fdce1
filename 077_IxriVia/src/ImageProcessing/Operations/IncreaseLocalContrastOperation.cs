/*
 * Raises local contrast by stretching every color plane so that the local minimum and maximum
 * around each pixel map to 0 and 1; other modes output a min-filtered, max-filtered or edge plane
 * instead. The source is first converted to the requested Gamma. Per-pixel minimum and maximum
 * over all color planes are then taken and optionally smoothed. These are spread by an
 * edge-weighted IIR filter, by an FIR filter, or into a vertical gradient from the top and bottom
 * strips. Intermediates are cached across Apply calls: setters drop only the caches their value
 * affects, SourceChanged drops all of them, and the pool may reclaim planes between runs through
 * candidate callbacks.
 */
using System;
using IxriVia.Mathematics;

namespace IxriVia.ImageProcessing.Operations
{
    public partial class IncreaseLocalContrastOperation : BitmapOperation
    {
        /// <summary>
        /// The first three modes stretch the source with min/max planes built by IIR filtering, FIR
        /// filtering or a vertical gradient. The rest write a min- or max-filtered copy of each
        /// color plane, or the edge plane.
        /// </summary>
        public enum OperationType
        {
            IIRIncreaseLocalContrast,
            FIRIncreaseLocalContrast,
            AutoVerticalGradient,
            IIRMin,
            IIRMax,
            FIRMin,
            FIRMax,
            EdgeDetect
        }

        /// <summary>
        /// True when _gammaCorrectedSrcBitmap was created here and so is put back into the pool on
        /// SourceChanged; false when it is SrcBitmap itself, which is only dropped.
        /// </summary>
        private bool _ownsGammaCorrectedSrcBitmap;
        private PlanarBitmap _gammaCorrectedSrcBitmap;
        /// <summary>
        /// Grayscale of the gamma-corrected source, used only as input for the edge plane.
        /// </summary>
        private BitmapPlane _grayPlane;
        /// <summary>
        /// Per-pixel minimum (and in the next field, maximum) across all color planes, smoothed by
        /// OutlierReductionFilterSize when that is positive.
        /// </summary>
        private BitmapPlane _minComponentPlane;
        private BitmapPlane _maxComponentPlane;
        /// <summary>
        /// Local minimum and maximum that LocalHistogramStretch maps to 0 and 1.
        /// </summary>
        private BitmapPlane _minPlane;
        private BitmapPlane _maxPlane; 
        /// <summary>
        /// Weight plane for the IIR min/max filters: 1 minus edge strength, clamped to 0.001..1.
        /// </summary>
        private BitmapPlane _edgePlane;
        /// <summary>
        /// Set by setters whose value changes the min/max planes; Apply then rebuilds them even
        /// when cached.
        /// </summary>
        private bool _updateMinMax;
        public BitmapPlanePool Pool;
        public Action<float> ProgressCallback;

        private void UpdateProgress(float progress)
        {
            ProgressCallback?.Invoke(progress);
        }

        /// <summary>
        /// The smoothing is baked into the component planes, so a change drops them as well as
        /// flagging the min/max planes.
        /// </summary>
        public float OutlierReductionFilterSize
        {
            get => _outlierReductionFilterSize;
            set
            {
                if (value != _outlierReductionFilterSize)
                {
                    _outlierReductionFilterSize = value;
                    _updateMinMax = true;
                    if (Pool == null)
                    {
                        _minComponentPlane = null;
                        _maxComponentPlane = null;
                    }
                    else
                    {
                        Pool.Put(ref _minComponentPlane);
                        Pool.Put(ref _maxComponentPlane);
                    }
                }
            }
        }

        /// <summary>
        /// Only the filtering step from the component planes depends on this, so the component
        /// planes stay cached.
        /// </summary>
        public float LocalMinMaxFilterSize
        {
            get => _localMinMaxFilterSize;
            set
            {
                if (value != _localMinMaxFilterSize)
                {
                    _localMinMaxFilterSize = value;
                    _updateMinMax = true;
                }
            }
        }

        /// <summary>
        /// EnsureMinimumDifference alters the min/max planes in place, so a new value needs them
        /// rebuilt from the component planes.
        /// </summary>
        public float MaxContrast
        {
            get => _maxContrast;
            set
            {
                if (value != _maxContrast)
                {
                    _maxContrast = value;
                    _updateMinMax = true;
                }
            }
        }

        /// <summary>
        /// The IIR min/max filters are weighted by the edge plane, so a change also flags the
        /// min/max planes for rebuilding.
        /// </summary>
        public float EdgeDetection
        {
            get => _edgeDetection;
            set
            {
                if (value != _edgeDetection)
                {
                    _edgeDetection = value;
                    _updateMinMax = true;
                    // The edge plane depends on EdgeDetection, so it is dropped here. When a pool
                    // is set, it is taken off the candidate list and returned to the pool.
                    if (Pool == null)
                        _edgePlane = null;
                    else
                        Pool.Put(ref _edgePlane);
                }
            }
        }

        /// <summary>
        /// Every cache derives from the gamma-corrected source, so a change goes through
        /// SourceChanged. NaN means keep the source gamma; because NaN != NaN, assigning NaN always
        /// triggers SourceChanged, even when the value already is NaN.
        /// </summary>
        public float Gamma
        {
            get => _gamma;
            set
            {
                if (value != _gamma)
                {
                    _gamma = value;
                    SourceChanged();
                }
            }
        }

        public OperationType Operation
        {
            get => _operation;
            set
            {
                if (value != _operation)
                {
                    _operation = value;
                    _updateMinMax = true;
                }
            }
        }

        /// <summary>
        /// Without a pool the caches are simply dropped; with one, each cached plane is put back. A
        /// gamma-corrected bitmap that is just SrcBitmap is never put into the pool.
        /// </summary>
        public override void SourceChanged()
        {
            base.SourceChanged();

            //cached data must be invalidated
            if (Pool == null)
            {
                _gammaCorrectedSrcBitmap = null;
                _grayPlane = null;
                _minComponentPlane = null;
                _maxComponentPlane = null;
                _minPlane = null;
                _maxPlane = null;
                _edgePlane = null;
            }
            else
            {
                if(_ownsGammaCorrectedSrcBitmap)
                    Pool.Put(ref _gammaCorrectedSrcBitmap);
                else
                    _gammaCorrectedSrcBitmap = null;
                Pool.Put(ref _grayPlane);
                Pool.Put(ref _minComponentPlane);
                Pool.Put(ref _maxComponentPlane);
                Pool.Put(ref _minPlane);
                Pool.Put(ref _maxPlane);
                Pool.Put(ref _edgePlane);
            }
        }

        /// <summary>
        /// Widens each local range narrower than 1 - MaxContrast to exactly that width, so the
        /// stretch gain is at most 1/(1 - MaxContrast). The added width is split in proportion to
        /// min and 1 - max. Example: MaxContrast 0.5 gives a required width of 0.5, and min 0.4
        /// with max 0.5 (diff 0.1) moves min down by 0.4·0.4/0.9 ≈ 0.178 to ≈ 0.222. Max is then
        /// set to ≈ 0.722.
        /// </summary>
        private unsafe void EnsureMinimumDifference()
        {
            float requiredDiff = 1f - MaxContrast;
            int width = _minPlane.Width;
            System.Threading.Tasks.Parallel.For(0, _minPlane.Height, y =>
            {
                fixed (float* pMin = &_minPlane.Elements[y, 0])
                fixed (float* pMax = &_maxPlane.Elements[y, 0])
                {
                    for (int x = 0; x < width; ++x)
                    {
                        float currentDiff = pMax[x] - pMin[x];
                        if (currentDiff < requiredDiff)
                        {
                            float extent = pMin[x] + (requiredDiff - currentDiff) * pMin[x] / (currentDiff - 1f);
                            pMin[x] = extent;
                            pMax[x] = extent + requiredDiff;
                        }
                    }
                }
            });
        }

        /// <summary>
        /// Maps each value linearly from [min, max] to [0, 1], so min 0.2, max 0.6 and source 0.4
        /// give 0.5; results are not clamped. A range of 1e-6 or less copies the source instead of
        /// dividing by nearly zero. The same _minPlane and _maxPlane serve every color plane, so
        /// they must be built first.
        /// </summary>
        protected unsafe void LocalHistogramStretch(BitmapPlane srcPlane, BitmapPlane dstPlane)
        {
            System.Threading.Tasks.Parallel.For(0, srcPlane.Height, y =>
            {
                fixed (float* pMin = &_minPlane.Elements[y, 0])
                fixed (float* pMax = &_maxPlane.Elements[y, 0])
                fixed (float* pSrc = &srcPlane.Elements[y, 0])
                fixed (float* pDst = &dstPlane.Elements[y, 0])
                {
                    int width = srcPlane.Width;
                    for (int x = 0; x < width; ++x)
                    {
                        float currentDiff = pMax[x] - pMin[x];
                        if (currentDiff > 1e-6f)
                            pDst[x] = (pSrc[x] - pMin[x]) / currentDiff;
                        else
                            pDst[x] = pSrc[x];
                    }
                }
            });
        }

        /// <summary>
        /// Gaussian weights with 2·round(L)+1 taps, where L is LocalMinMaxFilterSize, computed as
        /// exp(-d²/(L/2)²). For L 4 there are 9 taps: the centre is 1, distance 2 gives e^-1 ≈
        /// 0.368 and the ends e^-4 ≈ 0.018.
        /// </summary>
        protected float[] CreateGaussFilterLine()
        {
            float[] kernel = new float[LocalMinMaxFilterSize.Round() * 2 + 1];
            int origin = kernel.Length / 2;
            float filter = RealMath.Sqr(LocalMinMaxFilterSize / 2f);
            for (int x = 0; x < kernel.Length; ++x)
                kernel[x] = (float)Math.Exp(-RealMath.Sqr(x - origin) / filter);
            return kernel;
        }

        /// <summary>
        /// Half-circle profile with 2·round(L/2)+1 taps, computed as sqrt(r² - d²)/r with r the
        /// centre index. For L 4 the taps are 0, 0.866, 1, 0.866 and 0.
        /// </summary>
        protected float[] CreateCircleFilterLine()
        {
            float[] kernel = new float[(LocalMinMaxFilterSize / 2f).Round() * 2 + 1];
            int origin = kernel.Length / 2;
            for (int x = 0; x < kernel.Length; ++x)
                kernel[x] = (float)(Math.Sqrt(RealMath.Sqr(1f * origin) - RealMath.Sqr(origin - x)) / origin);
            return kernel;
        }

        /// <summary>
        /// Built only when not cached, starting from a pool clone of plane 0. Needs a non-null
        /// Pool, which Apply provides. The min and max tasks each call one of these and write only
        /// their own field, so they can run concurrently.
        /// </summary>
        private void PrepareMinComponentPlane()
        {
            if (_minComponentPlane == null)
            {
                _minComponentPlane = Pool.Clone(_gammaCorrectedSrcBitmap.Planes[0]);
                for (int p = 1; p < _gammaCorrectedSrcBitmap.PlaneCount; ++p)
                    _minComponentPlane.Min(_gammaCorrectedSrcBitmap.Planes[p]);
                if (OutlierReductionFilterSize > 0f)
                    _minComponentPlane.IIRSmooth(OutlierReductionFilterSize);
            }
        }

        private void PrepareMaxComponentPlane()
        {
            if (_maxComponentPlane == null)
            {
                _maxComponentPlane = Pool.Clone(_gammaCorrectedSrcBitmap.Planes[0]);
                for (int p = 1; p < _gammaCorrectedSrcBitmap.PlaneCount; ++p)
                    _maxComponentPlane.Max(_gammaCorrectedSrcBitmap.Planes[p]);
                if (OutlierReductionFilterSize > 0f)
                    _maxComponentPlane.IIRSmooth(OutlierReductionFilterSize);
            }
        }

        /// <summary>
        /// Min and max filtering run as two tasks while this thread allocates DstBitmap; reading
        /// both Results waits until the planes are complete. Cached min/max planes are refilled
        /// from the component planes rather than reallocated. The IIR size here is half of
        /// LocalMinMaxFilterSize, and _edgePlane is null when EdgeDetection is not positive.
        /// </summary>
        private void UpdateMinMaxIIR()
        {
            var minTask = System.Threading.Tasks.Task<BitmapPlane>.Factory.StartNew(() =>
            {
                PrepareMinComponentPlane();
                if (_minPlane == null)
                    _minPlane = Pool.Clone(_minComponentPlane);
                else
                    _minPlane.Assign(_minComponentPlane, Pool);
                IIRMinMaxOperation.MinFilter(_minPlane, _edgePlane, LocalMinMaxFilterSize / 2f);
                return _minPlane;
            });
            var maxTask = System.Threading.Tasks.Task<BitmapPlane>.Factory.StartNew(() =>
            {
                PrepareMaxComponentPlane();
                if (_maxPlane == null)
                    _maxPlane = Pool.Clone(_maxComponentPlane);
                else
                    _maxPlane.Assign(_maxComponentPlane, Pool);
                IIRMinMaxOperation.MaxFilter(_maxPlane, _edgePlane, LocalMinMaxFilterSize / 2f);
                return _maxPlane;
            });
            DstBitmap.New(_gammaCorrectedSrcBitmap.Width, _gammaCorrectedSrcBitmap.Height, _gammaCorrectedSrcBitmap.PlaneCount, _gammaCorrectedSrcBitmap.Gamma, Pool);
            _minPlane = minTask.Result;
            _maxPlane = maxTask.Result;
        }

        /// <summary>
        /// The component plane is filtered into a separate plane of its size with the Gaussian
        /// kernel, leaving the component plane unchanged for reuse.
        /// </summary>
        private void UpdateMinMaxFIR()
        {
            var kernelHorz = CreateGaussFilterLine();
            var minTask = System.Threading.Tasks.Task<BitmapPlane>.Factory.StartNew(() =>
            {
                PrepareMinComponentPlane();
                if (_minPlane == null)
                    _minPlane = Pool.Get(_minComponentPlane);
                FIRMinMaxOperation.MinFilter(_minComponentPlane, _minPlane, kernelHorz);
                return _minPlane;
            });
            var maxTask = System.Threading.Tasks.Task<BitmapPlane>.Factory.StartNew(() =>
            {
                PrepareMaxComponentPlane();
                if (_maxPlane == null)
                    _maxPlane = Pool.Get(_maxComponentPlane);
                FIRMinMaxOperation.MaxFilter(_maxComponentPlane, _maxPlane, kernelHorz);
                return _maxPlane;
            });
            DstBitmap.New(_gammaCorrectedSrcBitmap.Width, _gammaCorrectedSrcBitmap.Height, _gammaCorrectedSrcBitmap.PlaneCount, _gammaCorrectedSrcBitmap.Gamma, Pool);
            _minPlane = minTask.Result;
            _maxPlane = maxTask.Result;
        }

        /// <summary>
        /// Strip height is LocalMinMaxFilterSize rounded and clamped to 1..image height; 100 on a
        /// 60-row image gives 60, so both strips cover the whole image. The min of the top and
        /// bottom strips (max for the max plane) become the two values passed to
        /// CreateVerticalGradient.
        /// </summary>
        private void UpdateMinMaxAutoGradient()
        {
            int roiHeight = LocalMinMaxFilterSize.Round().EnsureRange(1, _gammaCorrectedSrcBitmap.Height);
            var minTask = System.Threading.Tasks.Task<BitmapPlane>.Factory.StartNew(() =>
            {
                PrepareMinComponentPlane();
                float topValue = _minComponentPlane.Min(ROI.Rectangle(0, 0, _minComponentPlane.Width, roiHeight));
                float bottomValue = _minComponentPlane.Min(ROI.Rectangle(0, _minComponentPlane.Height - roiHeight, _minComponentPlane.Width, roiHeight));
                if (_minPlane == null)
                    _minPlane = Pool.Get(_minComponentPlane.Width, _minComponentPlane.Height);
                CreateVerticalGradient(_minPlane, topValue, bottomValue);
                return _minPlane;
            });
            var maxTask = System.Threading.Tasks.Task<BitmapPlane>.Factory.StartNew(() =>
            {
                PrepareMaxComponentPlane();
                float topValue = _maxComponentPlane.Max(ROI.Rectangle(0, 0, _maxComponentPlane.Width, roiHeight));
                float bottomValue = _maxComponentPlane.Max(ROI.Rectangle(0, _maxComponentPlane.Height - roiHeight, _maxComponentPlane.Width, roiHeight));
                if (_maxPlane == null)
                    _maxPlane = Pool.Get(_maxComponentPlane.Width, _maxComponentPlane.Height);
                CreateVerticalGradient(_maxPlane, topValue, bottomValue);
                return _maxPlane;
            });
            DstBitmap.New(_gammaCorrectedSrcBitmap.Width, _gammaCorrectedSrcBitmap.Height, _gammaCorrectedSrcBitmap.PlaneCount, _gammaCorrectedSrcBitmap.Gamma, Pool);
            _minPlane = minTask.Result;
            _maxPlane = maxTask.Result;
        }

        /// <summary>
        /// Built only when EdgeDetection is positive and none is cached. The detector output is
        /// inverted so flat areas give 1 and strong edges approach 0, then clamped at 0.001 so no
        /// weight reaches zero.
        /// </summary>
        private void UpdateEdgePlane()
        {
            if (EdgeDetection > 0 && _edgePlane == null)
            {
                if (_grayPlane == null)
                    _grayPlane = _gammaCorrectedSrcBitmap.ToGrayscalePlane(false, null);
                var edgeDetect = new EdgeDetectFilter { FilterSize = 0.1f, Scale = EdgeDetection };
                _edgePlane = Pool.Get(_grayPlane);
                edgeDetect.Apply(_grayPlane, _edgePlane);
                _edgePlane.SubtractFrom(1f);
                _edgePlane.EnsureRange(0.001f, 1f);
            }
        }

        public override void Apply()
        {
            // Without a caller's pool, a temporary one serves this run and is cleared again at the
            // end.
            bool deletePool = Pool == null;
            if (deletePool)
                Pool = new BitmapPlanePool();

            // Cached planes are taken off the candidate list so the pool cannot reclaim them while
            // this run uses them.
            Pool.RemoveCandidate(_grayPlane);
            Pool.RemoveCandidate(_edgePlane);

            // Built once and cached until SourceChanged. A differing Gamma converts into a pool
            // bitmap. With no SrcBitmap the run is in place, so DstBitmap's pixels are taken over
            // into a new bitmap before DstBitmap is reallocated as output. Otherwise SrcBitmap is
            // used directly.
            if (_gammaCorrectedSrcBitmap == null)
            {
                if (!float.IsNaN(Gamma) && GetSource().Gamma != Gamma)
                {
                    SetGammaOperation gammaOp = new SetGammaOperation { SrcBitmap = GetSource() };
                    _gammaCorrectedSrcBitmap = Pool.Get(gammaOp.SrcBitmap);
                    gammaOp.DstBitmap = _gammaCorrectedSrcBitmap;
                    gammaOp.NewGamma = Gamma;
                    gammaOp.Apply();
                    _ownsGammaCorrectedSrcBitmap = true;
                }
                else if (SrcBitmap == null)
                {
                    _gammaCorrectedSrcBitmap = new PlanarBitmap(2.2f);
                    _gammaCorrectedSrcBitmap.TakeOver(DstBitmap);
                    _ownsGammaCorrectedSrcBitmap = true;
                }
                else
                {
                    _gammaCorrectedSrcBitmap = SrcBitmap;
                    _ownsGammaCorrectedSrcBitmap = false;
                }
            }
            if (Operation == OperationType.IIRIncreaseLocalContrast ||
                Operation == OperationType.IIRMax || Operation == OperationType.IIRMin || 
                Operation == OperationType.EdgeDetect)
            {
                UpdateEdgePlane();
                UpdateProgress(10f);
            }
            else
            {
                // Modes other than the IIR ones and EdgeDetect need no edge plane.
                _edgePlane = null;
            }
            //apply local histogram stretching
            if (Operation == OperationType.IIRIncreaseLocalContrast || 
                Operation == OperationType.FIRIncreaseLocalContrast || Operation == OperationType.AutoVerticalGradient)
            {
                Pool.RemoveCandidate(_minPlane);
                Pool.RemoveCandidate(_maxPlane);
                Pool.RemoveCandidate(_minComponentPlane);
                Pool.RemoveCandidate(_maxComponentPlane);
                // Rebuilt only when a setter flagged a change or a plane is missing. Each Update
                // method also allocates DstBitmap, which the else branch does when the cached
                // planes are reused.
                if (_updateMinMax || _minPlane == null || _maxPlane == null)
                {
                    _updateMinMax = false;
                    switch (Operation)
                    {
                        case OperationType.IIRIncreaseLocalContrast:
                            UpdateMinMaxIIR();
                            break;
                        case OperationType.FIRIncreaseLocalContrast:
                            UpdateMinMaxFIR();
                            break;
                        case OperationType.AutoVerticalGradient:
                            UpdateMinMaxAutoGradient();
                            break;
                        default:
                            throw new NotImplementedException();
                    }
                    // Component planes are offered back as candidates, with a callback that puts
                    // the field into the pool.
                    Pool.PutCandidate(_minComponentPlane, () => Pool.Put(ref _minComponentPlane));
                    Pool.PutCandidate(_maxComponentPlane, () => Pool.Put(ref _maxComponentPlane));
                    // At MaxContrast 1 the required width is 0, so the widening step is skipped.
                    if (MaxContrast < 1f)
                        EnsureMinimumDifference();
                    UpdateProgress(50f);
                }
                else
                    DstBitmap.New(_gammaCorrectedSrcBitmap.Width, _gammaCorrectedSrcBitmap.Height, _gammaCorrectedSrcBitmap.PlaneCount, _gammaCorrectedSrcBitmap.Gamma, Pool);
                System.Threading.Tasks.Parallel.For(0, _gammaCorrectedSrcBitmap.PlaneCount, i =>
                {
                    LocalHistogramStretch(_gammaCorrectedSrcBitmap.Planes[i], DstBitmap.Planes[i]);
                });
                Pool.PutCandidate(_minPlane, () => Pool.Put(ref _minPlane));
                Pool.PutCandidate(_maxPlane, () => Pool.Put(ref _maxPlane));
            }
            else
                base.Apply();

            // if we are not modifying local min-max we want to reuse this plane
            if (_grayPlane != null)
                Pool.PutCandidate(_grayPlane, () => Pool.Put(ref _grayPlane));
            if (_edgePlane != null)
                Pool.PutCandidate(_edgePlane, () => Pool.Put(ref _edgePlane));

            // The output keeps the gamma the stretching was done in, not necessarily the original
            // source gamma.
            DstBitmap.Gamma = _gammaCorrectedSrcBitmap.Gamma;
            if (deletePool)
                Pool = null;
            UpdateProgress(100f);
        }

        /// <summary>
        /// The srcPlane argument is replaced with the gamma-corrected plane of the same index. IIR
        /// min/max use the full LocalMinMaxFilterSize here, twice the size used by UpdateMinMaxIIR.
        /// EdgeDetect without an edge plane outputs all 1, the weight of an edge-free area.
        /// </summary>
        protected override void ApplyToPlane(BitmapPlane srcPlane, BitmapPlane dstPlane, int planeIndex)
        {
            srcPlane = _gammaCorrectedSrcBitmap[planeIndex];
            switch (Operation)
            {
                case OperationType.IIRMin:
                    dstPlane.Assign(srcPlane, Pool);
                    IIRMinMaxOperation.MinFilter(dstPlane, _edgePlane, LocalMinMaxFilterSize);
                    break;
                case OperationType.IIRMax:
                    dstPlane.Assign(srcPlane, Pool);
                    IIRMinMaxOperation.MaxFilter(dstPlane, _edgePlane, LocalMinMaxFilterSize);
                    break;
                case OperationType.FIRMin:
                    FIRMinMaxOperation.MinFilter(srcPlane, dstPlane, CreateGaussFilterLine());
                    break;
                case OperationType.FIRMax:
                    FIRMinMaxOperation.MaxFilter(srcPlane, dstPlane, CreateGaussFilterLine());
                    break;
                case OperationType.EdgeDetect:
                    if (_edgePlane != null)
                        dstPlane.Assign(_edgePlane, Pool);
                    else
                        dstPlane.Fill(1f);
                    break;
                default:
                    throw new NotImplementedException();
            }
        }

        private OperationType _operation;
        private float _outlierReductionFilterSize;
        private float _edgeDetection;
        /// <summary>
        /// Defaults: filter size 100, MaxContrast 1 (no minimum range enforced), Gamma NaN (keep
        /// the source gamma).
        /// </summary>
        private float _localMinMaxFilterSize = 100.0f;
        private float _maxContrast = 1f;
        private float _gamma = float.NaN;

    }
}
