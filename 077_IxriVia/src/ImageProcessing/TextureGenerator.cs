/*
 * Builds small fixed planes for use as textures and convolution kernels: a checkerboard, a
 * Gaussian bump, and fixed Gauss and Sobel kernels.
 */
using System;
using IxriVia.Mathematics;

namespace IxriVia.ImageProcessing
{
	public class TextureGenerator
	{
		public static BitmapPlane CreatePixelTexture(int xPixSize, int yPixSize)
		{
			// The plane is a 2x2 grid of tiles of the given size; the two tiles on one diagonal
			// are 0 and the other two are 1.
			BitmapPlane tex = new BitmapPlane(xPixSize * 2, yPixSize * 2);
			tex.FillRect(ROI.Rectangle(0, 0, xPixSize, yPixSize), 0);
			tex.FillRect(ROI.Rectangle(xPixSize, 0, xPixSize, yPixSize), 1);
			tex.FillRect(ROI.Rectangle(0, yPixSize, xPixSize, yPixSize), 1);
			tex.FillRect(ROI.Rectangle(xPixSize, yPixSize, xPixSize, yPixSize), 0);
			return tex;
		}

		public static BitmapPlane CreateGaussTexture(int width, int height, double spread)
		{
			BitmapPlane result = new BitmapPlane(width, height);
			int halfSizeX = width >> 1;
			int halfSizeY = height >> 1;
			var variance = spread * spread;
			System.Threading.Tasks.Parallel.For(0, height, y =>
			{
				for (int x = 0; x < width; x++)
				{
					// The value is exp(-d²/spread²), with d the distance from (width>>1,
					// height>>1), so the centre is 1 and, with spread 2, a pixel two steps away
					// gets exp(-1) ≈ 0.37.
					result[x, y] = (float)Math.Exp(-(RealMath.Sqr((float)(x - halfSizeX)) + RealMath.Sqr((float)(y - halfSizeY))) / variance);
				}
			});
			return result;
		}

		public static BitmapPlane CreateGaussTexture(int size, float spread) { return CreateGaussTexture(size, size, spread); }

		public static BitmapPlane GetGauss5Kernel()
		{
			float[,] data ={
				{2, 4, 5, 4, 2},
				{4, 9, 12, 9, 4},
				{5, 12, 15, 12, 5},
				{4, 9, 12, 9, 4},
				{2, 4, 5, 4, 2}};
			BitmapPlane GaussKernel = new BitmapPlane();
			GaussKernel.Assign(data);
			// The weights add up to 159, so dividing makes the kernel sum to 1 and keeps overall
			// brightness.
			GaussKernel.Mult(1 / 159F);
			return GaussKernel;
		}

		public static BitmapPlane SobelOperatorVert()
		{
			float[,] data ={
				{-1, -2, -1},
				{0, 0, 0},
				{1, 2, 1}};
			BitmapPlane kernel = new BitmapPlane();
			kernel.Assign(data);
			return kernel;
		}

		public static BitmapPlane SobelOperatorHorz()
		{
			float[,] data ={
				{-1, 0, 1},
				{-2, 0, 2},
				{-1, 0, 1}};
			BitmapPlane kernel = new BitmapPlane();
			kernel.Assign(data);
			return kernel;
		}

		public static PlanarBitmap TextureBitmap(BitmapPlane plane)
		{
			return plane.ToPlanarBitmap(3);
		}
	}
}
