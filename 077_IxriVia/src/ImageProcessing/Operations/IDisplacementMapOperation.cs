/*
 * Edge modes, and an operation that takes x and y displacement functions of two coordinates.
 */
using System;
using IxriVia.Mathematics.LinearAlgebra;

namespace IxriVia.ImageProcessing.Operations
{
	public enum EdgeHandling { Clamp, Warp }

	public interface IDisplacementMapOperation
	{
		void SetFunctions(Func<float, float, float> dx, Func<float, float, float> dy);
	}
}
