using System.Drawing;
using System.Drawing.Drawing2D;

using TextDistortionEffect.Distortions;
using Distortion = TextDistortionEffect.Contracts.IDistortion;

namespace TextDistortionEffect
{
	/// <summary>
	/// Applies a Distortion (a shape's IDistortion) to each point of a GraphicsPath.
	/// </summary>
	public class DistortionService
	{
		private Distortion m_distortion;
		private GraphicsPath m_path;
		private float m_aliasingFactor;

		public DistortionService(Distortion distortion, GraphicsPath path, float aliasingFactor)
		{
			m_distortion = distortion;
			m_path = path;
			m_aliasingFactor = aliasingFactor;
		}

		/// <summary>
		/// Returns a new path with the same point types and fill mode. The source path is left
		/// unchanged.
		/// </summary>
		public GraphicsPath ApplyDistortion()
		{
			// An empty path would give empty bounds and arrays, so an empty path is returned
			// early.
			if (m_path.PointCount == 0)
				return new GraphicsPath();

            GraphicsPath distortedPath = m_path.Clone() as GraphicsPath;

			// Rounding to integers means sub-pixel offsets shift all points by the same amount.
			Rectangle distortedPathBounds = Rectangle.Round(distortedPath.GetBounds());

            PointF[] distortedPathPoints = new PointF[distortedPath.PointCount];

            for (int i = 0; i < m_path.PointCount; ++i)
				distortedPathPoints[i] = DistortPoint(distortedPath.PathPoints[i], distortedPathBounds);



            // The point count and types are unchanged, so the curve and subpath structure is
            // preserved.
            GraphicsPath returnPath = new GraphicsPath(distortedPathPoints, m_path.PathTypes);

			returnPath.FillMode = m_path.FillMode;

			return returnPath;
		}

		public PointF DistortPoint(PointF point)
		{
			return DistortPoint(point, Rectangle.Round(m_path.GetBounds()));
		}

		/// <summary>
		/// The shapes measure the point, in image coordinates, against the source path's own
		/// bounds; the rounded bounds are not needed for that.
		/// </summary>
		public PointF DistortPoint(PointF point, Rectangle bounds)
		{
			return m_distortion.Distort(m_path, point);
		}

	}
}
