/*
 * Maps one point of a source path to its distorted position.
 */
using System.Drawing;
using System.Drawing.Drawing2D;

namespace TextDistortionEffect.Contracts
{
    public interface IDistortion
    {
        PointF Distort(GraphicsPath source, PointF point);
    }
}
