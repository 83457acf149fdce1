using System.Collections.Generic;
using System.IO;

namespace ClipperLib
{
    using Path = List<IntPoint>;
    using Paths = List<List<IntPoint>>;

    /// <summary>
    /// Boolean operation a clip applies between subject and clip polygons.
    /// </summary>
    public enum ClipType { ctIntersection, ctUnion, ctDifference, ctXor }
    public enum PolyType { ptSubject, ptClip }
    //By far the most widely used winding rules for polygon filling are EvenOdd & NonZero (GDI, GDI+, XLib, OpenGL, Cairo, AGG, Quartz, SVG, Gr32)
    //Others rules include Positive, Negative and ABS_GTR_EQ_TWO (only in OpenGL)
    public enum PolyFillType { pftEvenOdd, pftNonZero, pftPositive, pftNegative }

    /// <summary>
    /// Direction an edge runs along a horizontal sweep.
    /// </summary>
    internal enum Direction { dRightToLeft, dLeftToRight };
    internal enum EdgeSide { esLeft, esRight };
    /// <summary>
    /// How an open path's ends are shaped when offsetting.
    /// </summary>
    public enum EndType { etClosed, etButt, etSquare, etRound };
    /// <summary>
    /// How corners are joined when offsetting.
    /// </summary>
    public enum JoinType { jtSquare, jtRound, jtMiter };
}
