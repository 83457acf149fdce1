/*
 * Runs per-plane image operations: a caller sets DstBitmap, optionally SrcBitmap, and calls Apply,
 * which sizes the destination and runs ApplyToPlane for every plane on parallel threads.
 * Subclasses override one of the two ApplyToPlane overloads. The three Apply variants differ in
 * what they read when no source is set: a temporary takeover of the destination, a copy modified
 * in place, or a fresh source built from the destination. BitmapPixelOperation fills each
 * destination pixel from a callback, and its static helpers map values pixel by pixel without an
 * operation object.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using IxriVia.Mathematics;

namespace IxriVia.ImageProcessing.Operations
{
	public abstract class BitmapOperation
	{
		public PlanarBitmap SrcBitmap;
		public PlanarBitmap DstBitmap;

		public virtual void SourceChanged()
		{
		}

		protected PlanarBitmap GetSource()
		{
			return SrcBitmap != null ? SrcBitmap : DstBitmap;
		}

		/// <summary>
		/// Subclasses must override this or the three-argument overload; the default three-argument
		/// version routes here, so overriding neither throws.
		/// </summary>
		protected virtual void ApplyToPlane(BitmapPlane srcPlane, BitmapPlane dstPlane)
		{
			throw new NotImplementedException();
		}
		protected virtual void ApplyToPlane(BitmapPlane srcPlane, BitmapPlane dstPlane, int planeIndex)
		{
			ApplyToPlane(srcPlane, dstPlane);
		}

		public virtual void Apply()
		{
			var usedSrcBitmap = false;
			// With no source, the destination's content is handed to a temporary source via
			// TakeOver so it can still be read while DstBitmap is rebuilt by New; the finally
			// block clears SrcBitmap again, so each later call repeats this.
			if (this.SrcBitmap == null)
			{
				usedSrcBitmap = true;
				this.SrcBitmap = new PlanarBitmap();
				this.SrcBitmap.TakeOver(DstBitmap);
			}
			try
			{
				DstBitmap.New(SrcBitmap.Planes.Count(), SrcBitmap.Gamma);
				// Planes run concurrently, so ApplyToPlane must touch only the two planes it is
				// given.
				Parallel.For(0, SrcBitmap.Planes.Length, i =>
				{
					this.ApplyToPlane(SrcBitmap.Planes[i], DstBitmap.Planes[i], i);
				});
			}
			finally
			{
				if (usedSrcBitmap)
					this.SrcBitmap = null;
			}
		}
	}

	public abstract class InPlaceBitmapOperation : BitmapOperation
	{
		public override void Apply()
		{
			if (this.SrcBitmap != null)
				this.DstBitmap.Assign(this.SrcBitmap);
			Parallel.For(0, this.DstBitmap.PlaneCount, i =>
			{
				this.ApplyToPlane(this.DstBitmap.Planes[i], this.DstBitmap.Planes[i], i);
			});
		}
	}

	public abstract class BitmapFlexOperation : BitmapOperation
	{
		public override void Apply()
		{
			var src = this.SrcBitmap != null ? this.SrcBitmap : new PlanarBitmap(this.DstBitmap);
			this.DstBitmap.New(src.Planes.Count(), src.Gamma);
			Parallel.For(0, src.PlaneCount, i =>
			{
				this.ApplyToPlane(src.Planes[i], this.DstBitmap.Planes[i], i);
			});
		}
	}

	public class BitmapPixelOperation : BitmapOperation
	{
		public int DstWidth;
		public int DstHeight;
		public GetPixelDelegate GetPixelCallback;

		public BitmapPixelOperation() { }
		public BitmapPixelOperation(GetPixelDelegate getPixelCallback, int dstWidth = 0, int dstHeight = 0) : this()
		{
			this.GetPixelCallback = getPixelCallback;
			this.DstWidth = dstWidth;
			this.DstHeight = dstHeight;
		}

		public delegate float GetPixelDelegate(int x, int y, int planeIndex, BitmapPlane source);
		protected virtual float GetPixel(int x, int y, int planeIndex, BitmapPlane source)
		{
			return this.GetPixelCallback(x, y, planeIndex, source);
		}

		protected override void ApplyToPlane(BitmapPlane srcPlane, BitmapPlane dstPlane, int planeIndex)
		{
			// Both zero keeps the source size; any other combination, even with one of them zero,
			// is used as given.
			if (this.DstWidth == 0 && this.DstHeight == 0)
				dstPlane.New(srcPlane.Width, srcPlane.Height);
			else
				dstPlane.New(this.DstWidth, this.DstHeight);
			Parallel.For(0, dstPlane.Height, y =>
			{
				for (int x = 0; x < dstPlane.Width; x++)
				{
					dstPlane[x, y] = this.GetPixel(x, y, planeIndex, srcPlane);
				}
			});
		}

		public static void ApplyToPlane(BitmapPlane srcPlane, BitmapPlane dstPlane, Func<float, float> pixelMapping)
		{
			dstPlane.New(srcPlane.Width, srcPlane.Height);
			Parallel.For(0, srcPlane.Height, y =>
			{
				for (int x = 0; x < dstPlane.Width; x++)
				{
					dstPlane[x, y] = pixelMapping(srcPlane[x, y]);
				}
			});
		}
		public static void ApplyToPlane(BitmapPlane srcPlane, BitmapPlane dstPlane, Func<float, float> pixelMapping, ROI roi)
		{
			dstPlane.New(srcPlane.Width, srcPlane.Height);
			// Unlike the overload above, this runs serially and writes only the inclusive ROI
			// rectangle; other destination pixels keep whatever New leaves there.
			for (int y = roi.Top; y <= roi.Bottom; y++)
			{
				for (int x = roi.Left; x <= roi.Right; x++)
				{
					dstPlane[x, y] = pixelMapping(srcPlane[x, y]);
				}
			}
		}

		public static void Apply(PlanarBitmap src, PlanarBitmap dst, Func<float, float> pixelMapping)
		{
			dst.New(src.Width, src.Height, src.PlaneCount, src.Gamma);
			for (int i = 0; i < src.PlaneCount; i++)
			{
				ApplyToPlane(src[i], dst[i], pixelMapping);
			}
		}
	}
}
