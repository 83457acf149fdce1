/*
 * Resizes planes and planar bitmaps. AbstractResizeOperation checks the target size and runs a
 * single plane through the bitmap machinery by wrapping it in one-plane bitmaps. The canvas
 * variant keeps source pixels at the origin, the duplication variant tiles the source, and the
 * half variant averages 2x2 blocks.
 */
using System;
using IxriVia.Mathematics;
using IxriVia.Mathematics.LinearAlgebra;

namespace IxriVia.ImageProcessing.Operations
{
	public static class ResizeExtensions
	{
		public static void ResizeCanvas(this BitmapPlane plane, int newWidth, int newHeight)
		{
			BitmapPlane newPlane = new BitmapPlane();
			ResizeCanvasOperation op = new ResizeCanvasOperation();
			op.NewWidth = newWidth;
			op.NewHeight = newHeight;
			op.Apply(plane, newPlane);
			plane.TakeOver(newPlane);
		}

		public static void ResizeBilinear(this PlanarBitmap bitmap, int newWidth, int newHeight)
		{
			var op = new ResizeBilinearOperation();
			op.NewWidth = newWidth;
			op.NewHeight = newHeight;
			op.DstBitmap = bitmap;
			op.Apply();
		}
	}
	public abstract class AbstractResizeOperation : BitmapOperation
	{
		public int NewWidth;
		public int NewHeight;

		public override void Apply()
		{
			if (NewWidth < 1 || NewHeight < 1) throw new Exception("Invalid size");
			base.Apply();
		}

		public void Apply(BitmapPlane srcPlane, BitmapPlane dstPlane)
		{
			this.DstBitmap = new PlanarBitmap(1);
			this.DstBitmap[0] = dstPlane;
			// With no source, the base Apply works in place on the wrapped plane. If that leaves a
			// different plane object in slot 0, its content is taken over into dstPlane so the
			// caller sees the result.
			if (srcPlane == null)
			{
				this.SrcBitmap = null;
				this.Apply();
				if (this.DstBitmap[0] != dstPlane)
					dstPlane.TakeOver(this.DstBitmap[0]);
			}
			else
			{
				this.SrcBitmap = new PlanarBitmap(1);
				this.SrcBitmap[0] = srcPlane;
				this.Apply();
			}
		}
	}
	public class ResizeCanvasOperation : AbstractResizeOperation
	{
		protected override void ApplyToPlane(BitmapPlane srcPlane, BitmapPlane dstPlane)
		{
			dstPlane.New(NewWidth, NewHeight);
			// Pasting at (0, 0) keeps the top-left corner: shrinking crops the right and bottom,
			// and growing leaves the new area as New left it.
			dstPlane.Paste(srcPlane, 0, 0);
		}

		/// <summary>
		/// This hides the inherited Apply(srcPlane, dstPlane): through a ResizeCanvasOperation
		/// reference it calls ApplyToPlane directly, skipping the size check and the bitmap
		/// wrapping.
		/// </summary>
		public void Apply(BitmapPlane SrcPlane, BitmapPlane DstPlane)
		{
			this.ApplyToPlane(SrcPlane, DstPlane);
		}
	}

	public class ResizeDuplicationOperation : ResizeCanvasOperation
	{
		protected override void ApplyToPlane(BitmapPlane srcPlane, BitmapPlane dstPlane)
		{
			dstPlane.New(NewWidth, NewHeight);
			// Copies start at multiples of the source size; for example, a 3-wide source in width
			// 8 is pasted at u = 0, 3 and 6.
			for (int v = 0; v < NewHeight; v += srcPlane.Height)
			{
				for (int u = 0; u < NewWidth; u += srcPlane.Width)
				{
					dstPlane.Paste(srcPlane, u, v);
				}
			}
		}
	}
	
	public partial class ResizeHalfOperation : BitmapOperation
	{
		protected override void ApplyToPlane(BitmapPlane srcPlane, BitmapPlane dstPlane)
		{
			Apply(srcPlane, dstPlane);
		}
		public static void Apply(BitmapPlane srcPlane, BitmapPlane dstPlane)
		{
			dstPlane.New(srcPlane.Width / 2, srcPlane.Height / 2);
			Apply(srcPlane, dstPlane, new ROI(0, dstPlane.Width - 1, 0, dstPlane.Height - 1));
		}

		public unsafe static void Apply(LinearBitmap32 source, LinearBitmap32 dest)
		{
			// Integer division drops an odd last row or column, so a 5x5 source gives 2x2.
			dest.New(source.Width / 2, source.Height / 2);
			fixed (int* srcMap = source.Map)
			{
				fixed (int* dstMap = dest.Map)
				{
					byte* dstPtr = (byte*)dstMap;
					int srcY = 0;
					for (int y = 0; y < dest.Height; y++)
					{
						byte* srcCurPtr = (byte*)(srcMap + srcY * source.Width);
						byte* srcNextPtr = srcCurPtr + source.Width * 4;
						int srcX = 0;
						for (int x = 0; x < dest.Width; x++)
						{
							// Each of the four bytes of a pixel is averaged over the 2x2 block,
							// with 2 added before the shift to round to nearest: 10, 11, 12 and 13
							// give 48 >> 2 = 12.
							for (int i = 0; i < 4; i++)
							{
								*dstPtr = (byte)((srcCurPtr[srcX + i] + srcCurPtr[srcX + i + 4] + srcNextPtr[srcX + i] + srcNextPtr[srcX + i + 4] + 2) >> 2);
								dstPtr++;
							}
							srcX += 2 * 4;
						}
						srcY += 2;
					}
				}
			}
		}

		public static ROI GetSourceROI(BitmapPlane src, BitmapPlane dst, ROI dstROI)
		{
			// Destination pixel x covers source pixels 2x and 2x+1, so ROI Left 1, Right 3 maps to
			// source 2..7.
			ROI srcROI = new ROI(dstROI.Left * 2, dstROI.Right * 2 + 1, dstROI.Top * 2, dstROI.Bottom * 2 + 1);
			return srcROI;
		}
	}
}
