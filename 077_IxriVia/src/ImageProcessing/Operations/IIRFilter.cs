/*
 * Implements separable recursive filters that change a plane in place: each row and then each
 * column is swept forward and backward with the one-pole running average acc = (acc*f + v)/(1+f).
 * Smoothing writes that average, highpass writes the pixel minus it, and the min/max filters let
 * the accumulator jump to a new extreme and then decay back, spreading minima or maxima with a
 * soft falloff. The extension methods either configure an operation and call Apply, or call the
 * static plane routines directly. All operations derive from InPlaceBitmapOperation, so
 * ApplyToPlane receives the same plane as source and destination.
 */
using System;
using System.Linq;
using IxriVia.Mathematics.LinearAlgebra;
using IxriVia.Mathematics;
using System.Threading.Tasks;

namespace IxriVia.ImageProcessing.Operations
{
	public static class IIRFilterExtensions
	{
		public static void IIRSmooth(this PlanarBitmap bitmap, float filterSize)
		{
			var filter = new IIRSmoothOperation();
			filter.DstBitmap = bitmap;
			filter.FilterSize = filterSize;
			filter.Apply();
		}
		public static void IIRSmooth(this BitmapPlane plane, float filterSize)
		{
			IIRSmoothOperation.Apply(plane, filterSize);
		}

		public static void IIRHighpass(this PlanarBitmap bitmap, float filterSize, float scale, float bias)
		{
			var filter = new IIRHighpassOperation();
			filter.DstBitmap = bitmap;
			filter.FilterSize = filterSize;
			filter.Scale = scale;
			filter.Bias = bias;
			filter.Apply();
		}
		/// <summary>
		/// No DstBitmap is set; Apply(plane) calls ApplyToPlane on the given plane directly,
		/// bypassing the bitmap-level Apply.
		/// </summary>
		public static void IIRHighpass(this BitmapPlane plane, float filterSize, float scale, float bias)
		{
			var filter = new IIRHighpassOperation();
			filter.FilterSize = filterSize;
			filter.Scale = scale;
			filter.Bias = bias;
			filter.Apply(plane);
		}

		public static void IIRSharpen(this PlanarBitmap bitmap, float filterStrength, float filterSize)
		{
			var filter = new IIRSharpenOperation();
			filter.DstBitmap = bitmap;
			filter.FilterStrength = filterStrength;
			filter.FilterSize = filterSize;
			filter.Apply();
		}
	}

	public class IIRSmoothOperation : InPlaceBitmapOperation
	{
		/// <summary>
		/// srcPlane is ignored; the in-place base class passes the same plane for both arguments.
		/// </summary>
		protected override void ApplyToPlane(BitmapPlane srcPlane, BitmapPlane plane)
		{
			Apply(plane, FilterSize);
		}
		public static void Apply(BitmapPlane plane, float filterSize)
		{
			if (filterSize == 0) return;
			// A size of 0 returned above and leaves the plane untouched. The size is divided by 4
			// to give the feedback weight f, and scale = 1/(1+f), so each step keeps f/(1+f) of
			// the history. For FilterSize 10, f = 2.5 and scale ≈ 0.286: an accumulator at 0
			// meeting a pixel of 1 moves to 0.286.
			filterSize /= 4;
			var scale = (float)(1 / (1 + filterSize));
			Parallel.For(0, plane.Height, y =>
			{
				float acc = plane[0, y];
				for (int x = 1; x < plane.Width; x++)
				{
					acc = (acc * filterSize + plane[x, y]) * scale;
					plane[x, y] = acc;
				}
				// At x = Width-1 the accumulator already equals the stored pixel, so that step
				// leaves it unchanged. The backward sweep then offsets the lag of the forward
				// sweep.
				for (int x = plane.Width - 1; x >= 0; x--)
				{
					acc = (acc * filterSize + plane[x, y]) * scale;
					plane[x, y] = acc;
				}
			});
			// Column sweeps start only after every row is done, so they smooth the already
			// row-smoothed values, giving a 2D blur.
			Parallel.For(0, plane.Width, x =>
			{
				float acc = plane[x, 0];
				for (int y = 1; y < plane.Height; y++)
				{
					acc = (acc * filterSize + plane[x, y]) * scale;
					plane[x, y] = acc;
				}
				for (int y = plane.Height - 1; y >= 0; y--)
				{
					acc = (acc * filterSize + plane[x, y]) * scale;
					plane[x, y] = acc;
				}
			});
		}
		public void Apply(BitmapPlane plane)
		{
			this.ApplyToPlane(plane, plane);
		}

		public float FilterSize = 10f;
	}

	/// <summary>
	/// IIR highpass filter
	/// </summary>
	public class IIRHighpassOperation : InPlaceBitmapOperation
	{
		public BitmapPlanePool Pool;
		public float Bias = 0;

		/// <summary>
		/// Each row is walked by raw pointer from Elements[y, 0], which relies on a row's pixels
		/// being contiguous. The first pixel is set to 0 and each later one to its value minus the
		/// running average. The backward sweep then seeds acc with the last, already highpassed,
		/// value and walks down to x = 0, subtracting a second running average from the forward
		/// result.
		/// </summary>
		public static void ApplyHorizontal(BitmapPlane plane, float filterSize)
		{
			var scale = (float)(1 / (1 + filterSize));
			int width = plane.Width;
			Parallel.For(0, plane.Height, y =>
			{
				unsafe
				{
					fixed (float* pIndexedData = &plane.Elements[y, 0])
					{
						float* data = pIndexedData;
						float acc = (*data);
						(*data) = 0;
						for (int x = 1; x < width; x++)
						{
							data++;
							acc = (acc * filterSize + (*data)) * scale;
							(*data) = (*data) - acc;
						}
						acc = (*data);
						for (int x = 1; x < width; x++)
						{
							data--;
							acc = (acc * filterSize + (*data)) * scale;
							(*data) = (*data) - acc;
						}
					}
				}
			});
		}

		/// <summary>
		/// Same scheme per column: starting at Elements[0, x], the pointer moves by width floats
		/// per step, which assumes rows are stored back to back with no padding.
		/// </summary>
		public static void ApplyVertical(BitmapPlane plane, float filterSize)
		{
			var scale = (float)(1 / (1 + filterSize));
			int width = plane.Width;
			int height = plane.Height;
			Parallel.For(0, plane.Width, x =>
			{
				unsafe
				{
					fixed (float* pIndexedData = &plane.Elements[0, x])
					{
						float* data = pIndexedData;
						float acc = (*data);
						(*data) = 0;
						for (int y = 1; y < height; y++)
						{
							data += width;
							acc = (acc * filterSize + (*data)) * scale;
							(*data) = (*data) - acc;
						}
						acc = (*data);
						for (int y = 1; y < height; y++)
						{
							data -= width;
							acc = (acc * filterSize + (*data)) * scale;
							(*data) = (*data) - acc;
						}
					}
				}
			});
		}

		protected override void ApplyToPlane(BitmapPlane srcPlane, BitmapPlane plane)
		{
			// A size of zero skips filtering and turns the plane into a constant Bias.
			if (FilterSize == 0)
			{
				plane.Fill(Bias);
				return;
			}
			var filterSize = FilterSize * 0.25f;
			// Both passes need the unfiltered input, so the vertical one works on a copy and runs
			// concurrently with the horizontal pass on the original. The copy comes from Pool when
			// it is set and is returned to it afterwards. The two results are summed.
			var vertPlane = Pool != null ? Pool.Clone(plane) : new BitmapPlane(plane);
			Parallel.Invoke(() =>
			{
				ApplyHorizontal(plane, filterSize);
			}, () =>
			{
				ApplyVertical(vertPlane, filterSize);
			});
			plane.Add(vertPlane);
			if (Pool != null) Pool.Put(vertPlane);
			// The gain uses half the size, not the quarter used for the passes: for FilterSize 10,
			// h = 5 and the factor is Scale·6/25 = 0.24·Scale, applied before Bias is added.
			filterSize = FilterSize * 0.5f;
			plane.Mult(Scale * (1 + filterSize) / (filterSize * filterSize));
			plane.Add(Bias);
		}

		public void Apply(BitmapPlane plane)
		{
			this.ApplyToPlane(plane, plane);
		}

		public float FilterSize = 10f;
		public float Scale = 1f;
	}

	/// <summary>
	/// IIR min/max filter
	/// </summary>
	public class IIRMinMaxOperation : InPlaceBitmapOperation
	{
		public enum OperationType { Min, Max };
		public OperationType Operation;
		public float FilterSize = 100f;
		public BitmapPlane EdgePlane;

		protected override void ApplyToPlane(BitmapPlane srcPlane, BitmapPlane dstPlane)
		{
			// Only dstPlane is changed; a set EdgePlane selects the edge-weighted variants,
			// otherwise the plain ones run.
			switch (this.Operation)
			{
				case OperationType.Min:
					if (EdgePlane == null) MinFilter(dstPlane, FilterSize);
					else MinFilter(dstPlane, EdgePlane, FilterSize);
					break;
				case OperationType.Max:
					if (EdgePlane == null) MaxFilter(dstPlane, FilterSize);
					else MaxFilter(dstPlane, EdgePlane, FilterSize);
					break;
				default:
					throw new NotImplementedException();
			}
		}

		/// <summary>
		/// A non-positive size leaves the plane unchanged. Two rounds of row-then-column sweeps
		/// run. In each step a darker pixel is copied straight into the accumulator, while a
		/// brighter one is only approached by the running average. With f = 2.5, acc 0.2 meeting
		/// 1.0 becomes (0.5+1)/3.5 ≈ 0.43, so dark areas widen into brighter ones with a gradual
		/// edge.
		/// </summary>
		public static void MinFilter(BitmapPlane plane, float filterSize)
		{
			if (filterSize <= 0) return;
			filterSize /= 4;
			var scale = (float)(1 / (1 + filterSize));
			for (int i = 0; i < 2; i++)
			{
				// Horizontal
				Parallel.For(0, plane.Height, y =>
				{
					float acc = plane[0, y];
					for (int x = 1; x < plane.Width; x++)
					{
						if (plane[x, y] < acc) acc = plane[x, y];
						else acc = (acc * filterSize + plane[x, y]) * scale;
						plane[x, y] = acc;
					}
					for (int x = plane.Width - 1; x >= 0; x--)
					{
						if (plane[x, y] < acc) acc = plane[x, y];
						else acc = (acc * filterSize + plane[x, y]) * scale;
						plane[x, y] = acc;
					}
				});
				// Vertical
				Parallel.For(0, plane.Width, x =>
				{
					float acc = plane[x, 0];
					for (int y = 1; y < plane.Height; y++)
					{
						if (plane[x, y] < acc) acc = plane[x, y];
						else acc = (acc * filterSize + plane[x, y]) * scale;
						plane[x, y] = acc;
					}
					for (int y = plane.Height - 1; y >= 0; y--)
					{
						if (plane[x, y] < acc) acc = plane[x, y];
						else acc = (acc * filterSize + plane[x, y]) * scale;
						plane[x, y] = acc;
					}
				});
			}
		}

		/// <summary>
		/// Mirror of MinFilter: a brighter pixel replaces the accumulator and a darker one is
		/// approached gradually, so bright areas spread.
		/// </summary>
		public static void MaxFilter(BitmapPlane plane, float filterSize)
		{
			if (filterSize <= 0) return;
			filterSize /= 4;
			var scale = (float)(1 / (1 + filterSize));
			for (int i = 0; i < 2; i++)
			{
				// Horizontal
				Parallel.For(0, plane.Height, y =>
				{
					float acc = plane[0, y];
					for (int x = 1; x < plane.Width; x++)
					{
						if (plane[x, y] > acc) acc = plane[x, y];
						else acc = (acc * filterSize + plane[x, y]) * scale;
						plane[x, y] = acc;
					}
					for (int x = plane.Width - 1; x >= 0; x--)
					{
						if (plane[x, y] > acc) acc = plane[x, y];
						else acc = (acc * filterSize + plane[x, y]) * scale;
						plane[x, y] = acc;
					}
				});
				// Vertical
				Parallel.For(0, plane.Width, x =>
				{
					float acc = plane[x, 0];
					for (int y = 1; y < plane.Height; y++)
					{
						if (plane[x, y] > acc) acc = plane[x, y];
						else acc = (acc * filterSize + plane[x, y]) * scale;
						plane[x, y] = acc;
					}
					for (int y = plane.Height - 1; y >= 0; y--)
					{
						if (plane[x, y] > acc) acc = plane[x, y];
						else acc = (acc * filterSize + plane[x, y]) * scale;
						plane[x, y] = acc;
					}
				});
			}
		}

		public static void MinFilter(BitmapPlane plane, BitmapPlane edgePlane, float filterSize)
		{
			// An infinite size fills the plane with its global minimum, and a null edgePlane falls
			// back to the plain filter. Otherwise the size is divided by 20 and eight rounds are
			// run.
			if (float.IsInfinity(filterSize))
			{
				plane.Fill(plane.Min());
				return;
			}
			if (edgePlane == null)
			{
				MinFilter(plane, filterSize);
				return;
			}
			filterSize /= 20;
			for (int i = 0; i < 8; i++)
			{
				// Horizontal
				Parallel.For(0, plane.Height, y =>
				{
					// The value, pre-multiplied by its edge weight, and the edge weight are
					// accumulated separately, and each output pixel is the ratio accValue /
					// accEdge, which is finite only while accEdge is non-zero. The decay step
					// blends in the previous pixel (prim), while the jump test uses the current
					// one.
					float accValue = plane[0, y] * edgePlane[0, y];
					float accEdge = edgePlane[0, y];
					for (int x = 1; x < plane.Width; x++)
					{
						var primEdge = edgePlane[x - 1, y];
						var curEdge = edgePlane[x, y];
						if (curEdge < accEdge) accEdge = curEdge;
						else accEdge = (accEdge * filterSize + primEdge) / (1 + filterSize);

						float primPixel = plane[x - 1, y] * primEdge;
						float curPixel = plane[x, y] * curEdge;
						if (curPixel < accValue) accValue = curPixel;
						else accValue = (accValue * filterSize + primPixel) / (1 + filterSize);
						plane[x, y] = accValue / accEdge;
					}
					// The backward sweep starts at Width-2 and keeps both accumulators from the
					// forward sweep, so the last pixel is not revisited.
					for (int x = plane.Width - 2; x >= 0; x--)
					{
						var primEdge = edgePlane[x + 1, y];
						var curEdge = edgePlane[x, y];
						if (curEdge < accEdge) accEdge = curEdge;
						else accEdge = (accEdge * filterSize + primEdge) / (1 + filterSize);

						float primPixel = plane[x + 1, y] * primEdge;
						float curPixel = plane[x, y] * curEdge;
						if (curPixel < accValue) accValue = curPixel;
						else accValue = (accValue * filterSize + primPixel) / (1 + filterSize);
						plane[x, y] = accValue / accEdge;
					}
				});

				// Vertical
				Parallel.For(0, plane.Width, x =>
				{
					float accValue = plane[x, 0] * edgePlane[x, 0];
					float accEdge = edgePlane[x, 0];
					for (int y = 1; y < plane.Height; y++)
					{
						var primEdge = edgePlane[x, y - 1];
						var curEdge = edgePlane[x, y];
						if (curEdge < accEdge) accEdge = curEdge;
						else accEdge = (accEdge * filterSize + primEdge) / (1 + filterSize);

						float primPixel = plane[x, y - 1] * primEdge;
						float curPixel = plane[x, y] * curEdge;
						if (curPixel < accValue) accValue = curPixel;
						else accValue = (accValue * filterSize + primPixel) / (1 + filterSize);
						plane[x, y] = accValue / accEdge;
					}
					for (int y = plane.Height - 2; y >= 0; y--)
					{
						var primEdge = edgePlane[x, y + 1];
						var curEdge = edgePlane[x, y];
						if (curEdge < accEdge) accEdge = curEdge;
						else accEdge = (accEdge * filterSize + primEdge) / (1 + filterSize);

						float primPixel = plane[x, y + 1] * primEdge;
						float curPixel = plane[x, y] * curEdge;
						if (curPixel < accValue) accValue = curPixel;
						else accValue = (accValue * filterSize + primPixel) / (1 + filterSize);
						plane[x, y] = accValue / accEdge;
					}
				});
			}
		}

		public static void MaxFilter(BitmapPlane plane, BitmapPlane edgePlane, float filterSize)
		{
			// Same as the edge-aware MinFilter with the value test reversed; an infinite size
			// fills the plane with its global maximum.
			if (float.IsInfinity(filterSize))
			{
				plane.Fill(plane.Max());
				return;
			}
			if (edgePlane == null)
			{
				MaxFilter(plane, filterSize);
				return;
			}
			filterSize /= 20;
			for (int i = 0; i < 8; i++)
			{
				// Horizontal
				Parallel.For(0, plane.Height, y =>
				{
					float accValue = plane[0, y] * edgePlane[0, y];
					float accEdge = edgePlane[0, y];
					for (int x = 1; x < plane.Width; x++)
					{
						var primEdge = edgePlane[x - 1, y];
						var curEdge = edgePlane[x, y];
						// The edge accumulator uses the minimum rule here too; only the value test
						// differs from MinFilter.
						if (curEdge < accEdge) accEdge = curEdge;
						else accEdge = (accEdge * filterSize + primEdge) / (1 + filterSize);

						float primPixel = plane[x - 1, y] * primEdge;
						float curPixel = plane[x, y] * curEdge;
						if (curPixel > accValue) accValue = curPixel;
						else accValue = (accValue * filterSize + primPixel) / (1 + filterSize);
						plane[x, y] = accValue / accEdge;
					}
					for (int x = plane.Width - 2; x >= 0; x--)
					{
						var primEdge = edgePlane[x + 1, y];
						var curEdge = edgePlane[x, y];
						if (curEdge < accEdge) accEdge = curEdge;
						else accEdge = (accEdge * filterSize + primEdge) / (1 + filterSize);

						float primPixel = plane[x + 1, y] * primEdge;
						float curPixel = plane[x, y] * curEdge;
						if (curPixel > accValue) accValue = curPixel;
						else accValue = (accValue * filterSize + primPixel) / (1 + filterSize);
						plane[x, y] = accValue / accEdge;
					}
				});

				// Vertical
				Parallel.For(0, plane.Width, x =>
				{
					float accValue = plane[x, 0] * edgePlane[x, 0];
					float accEdge = edgePlane[x, 0];
					for (int y = 1; y < plane.Height; y++)
					{
						var primEdge = edgePlane[x, y - 1];
						var curEdge = edgePlane[x, y];
						if (curEdge < accEdge) accEdge = curEdge;
						else accEdge = (accEdge * filterSize + primEdge) / (1 + filterSize);

						float primPixel = plane[x, y - 1] * primEdge;
						float curPixel = plane[x, y] * curEdge;
						if (curPixel > accValue) accValue = curPixel;
						else accValue = (accValue * filterSize + primPixel) / (1 + filterSize);
						plane[x, y] = accValue / accEdge;
					}
					for (int y = plane.Height - 2; y >= 0; y--)
					{
						var primEdge = edgePlane[x, y + 1];
						var curEdge = edgePlane[x, y];
						if (curEdge < accEdge) accEdge = curEdge;
						else accEdge = (accEdge * filterSize + primEdge) / (1 + filterSize);

						float primPixel = plane[x, y + 1] * primEdge;
						float curPixel = plane[x, y] * curEdge;
						if (curPixel > accValue) accValue = curPixel;
						else accValue = (accValue * filterSize + primPixel) / (1 + filterSize);
						plane[x, y] = accValue / accEdge;
					}
				});
			}
		}

	}

}
