/*
 * Implements a Paint.NET effect that designs, prints and previews a paper kaleidocycle: a ring of
 * n tetrahedra, with n even from 6 to 20, joined at shared edges. OnSetRenderInfo copies the
 * dialog values into fields, then SetRenderInfoAction converts sizes to pixels, lays out the
 * design shapes and builds Model3D views whose visible faces are depth-sorted and given matrices
 * back into the design area. OnRender calls RenderRI for each region, which draws the design
 * template, the printable net with header and footer, or four views of the model. Texture moves
 * through GetMappingMatrix and GetBilinearPolygonSamples. RenderRI reads the layout fields and
 * models written during setup, so setup must run first.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Text;
using System.Globalization;
using System.Runtime.InteropServices;
using PaintDotNet;
using PaintDotNet.Effects;
using PaintDotNet.IndirectUI;
using PaintDotNet.PropertySystem;

namespace PaperKaleidocycles
{
    /// <summary>
    /// Holds the dialog values, layout results and prepared 3D models as instance fields.
    /// OnSetRenderInfo fills them once per settings change, and the OnRender calls that follow read
    /// them. A new setting therefore has to be copied into a field in OnSetRenderInfo or
    /// SetRenderInfoAction before RenderRI can use it.
    /// </summary>
    public sealed class PaperKaleidocyclesFx : PropertyBasedEffect
    {
        /// <summary>
        /// Target that OnSetRenderInfo hands to Process.Start when the info button counter changes;
        /// it is also written to the debug output just before.
        /// </summary>
        public const string PLUGIN_HOME_LINK = "http://forums.renlevex.example/viewforum.php?title=Paint.NET Tools";
        public const string PLUGIN_FRIENDLY_NAME = "Paper Kaleidocycles";
        public const string PLUGIN_FRIENDLY_NAME_GER = "Papier-Kaleidozyklen";
        /// <summary>
        /// The About description returned by GetResourceString spells out the same version text
        /// literally, so the two strings carry the version independently.
        /// </summary>
        public const string PLUGIN_FRIENDLY_VERSION = "v1.3";

        #region Debug

        /// <summary>
        /// Static and initialized to true, so Debug forwards every lifecycle and timing message to
        /// OutputDebugStringW.
        /// </summary>
        private static bool PLUGIN_DEBUG = true;

        #endregion

        /// <summary>
        /// Native call that passes a string to an attached debugger or a debug-output viewer; if
        /// nothing is listening, the text goes nowhere.
        /// </summary>
        [DllImport("kernel32.dll", CharSet = CharSet.Unicode)] // stdcall
        public static extern void OutputDebugStringW(
            [In][MarshalAs(UnmanagedType.LPWStr)] string lpOutputString);

        /// <summary>
        /// Single gate for all diagnostic text, so PLUGIN_DEBUG switches off everything the effect
        /// logs.
        /// </summary>
        public static void Debug(string message)
        {
            if (PLUGIN_DEBUG)
            {
                OutputDebugStringW(message);
            }
        }

        /// <summary>
        /// Static, so it is shared by every instance. OnRender restarts it when a ROI begins at the
        /// surface top and stops it when a ROI ends at the surface bottom, so the logged time spans
        /// a full pass only if those ROIs come first and last.
        /// </summary>
        private static Stopwatch sw = new Stopwatch();

        #region Plugin libraries

        /// <summary>
        /// Menu title chosen from ISENG, so it follows the UI language read when the type was
        /// initialized.
        /// </summary>
        private static string StaticName { get { return ISENG ? PLUGIN_FRIENDLY_NAME : PLUGIN_FRIENDLY_NAME_GER; } }
        private static Bitmap StaticImage { get { return Resource.EffectMenuBitmap; } }
        private static string StaticSubMenuName { get { return "Tools"; } }

        /// <summary>
        /// Read once at type initialization; a later change of the UI culture does not change any
        /// text.
        /// </summary>
        private static string CICC = CultureInfo.CurrentUICulture.EnglishName;
        /// <summary>
        /// English is selected unless the culture's EnglishName is exactly "German"; names that add
        /// a region in parentheses compare unequal and therefore also select English.
        /// </summary>
        private static bool ISENG = (CICC != "German");

        /// <summary>
        /// Carries one 3D view: vertices already transformed into image pixels, with X and Y on
        /// screen and Z used for depth; triangular faces as vertex-index triples; the visible faces
        /// in draw order; and per-face matrices into the design area. The usual order is to fill
        /// vertices and faces, transform the vertices with m3d, call SortFaces, then
        /// CalcMatricesForFaces, and finally pass the model to DrawModel.
        /// </summary>
        private class Model3D
        {
            /// <summary>
            /// View transform that callers apply to the vertices; DrawModel receives it again to
            /// place the axis lines in the same orientation.
            /// </summary>
            public Matrix3D m3d;
            public Point3D[] vertices;
            /// <summary>
            /// faces[i, k] is the k-th vertex index of face i; face i belongs to tetrahedron i / 4
            /// and plays role i % 4, which is also the top-view letter A..D.
            /// </summary>
            public int[,] faces;
            public Color[] colorFaces;
            /// <summary>
            /// Indices of the faces turned toward the viewer, in draw order, padded with -1 up to
            /// the face count; DrawModel, DumpFaces and CalcMatricesForFaces stop at the first -1.
            /// </summary>
            public int[] sortedFaces;
            public Point3D[] normals;
            /// <summary>
            /// Plane constant of each visible face, the dot product of its first vertex with its
            /// unit normal; entries of culled faces remain 0.
            /// </summary>
            public double[] ds;
            public bool showBackground, showName, showAxes, showFaces;
            /// <summary>
            /// Indexed by face number, not by position in sortedFaces; entries of culled faces stay
            /// null.
            /// </summary>
            public Matrix[] matrixFaces;
            /// <summary>
            /// Center and side length, in pixels, of the square cell the view occupies; DrawModel
            /// uses them for the background square, the name and the axis length.
            /// </summary>
            public int viewCenterX, viewCenterY, viewW;
            public string viewName;

            /// <summary>
            /// Extent of the model along each axis, computed as maximum minus minimum over all
            /// vertices. With no vertices the sentinels are never replaced, and MinValue minus
            /// MaxValue overflows to negative infinity.
            /// </summary>
            public Point3D Sizes()
            {
                int n = vertices.Length;
                // Starting each minimum at MaxValue and each maximum at MinValue makes the first
                // vertex set all six bounds.
                double x1 = Double.MaxValue, x2 = Double.MinValue;
                double y1 = Double.MaxValue, y2 = Double.MinValue;
                double z1 = Double.MaxValue, z2 = Double.MinValue;

                for (int i = 0; i < n; i++)
                {
                    double x = vertices[i].X;
                    if (x < x1)
                        x1 = x;
                    if (x > x2)
                        x2 = x;
                    double y = vertices[i].Y;
                    if (y < y1)
                        y1 = y;
                    if (y > y2)
                        y2 = y;
                    double z = vertices[i].Z;
                    if (z < z1)
                        z1 = z;
                    if (z > z2)
                        z2 = z;
                }

                return new Point3D(x2 - x1, y2 - y1, z2 - z1);
            }

            /// <summary>
            /// Axis-aligned screen rectangle of the projected model, ignoring Z. Example: vertices
            /// spanning X 10..50 and Y 5..25 give the rectangle (10, 5, 40, 20). Setup uses it to
            /// scale and place the example model.
            /// </summary>
            public RectangleF BoundsXY()
            {
                int n = vertices.Length;
                double x1 = Double.MaxValue, x2 = Double.MinValue;
                double y1 = Double.MaxValue, y2 = Double.MinValue;

                for (int i = 0; i < n; i++)
                {
                    double x = vertices[i].X;
                    if (x < x1)
                        x1 = x;
                    if (x > x2)
                        x2 = x;
                    double y = vertices[i].Y;
                    if (y < y1)
                        y1 = y;
                    if (y > y2)
                        y2 = y;
                }
                return new RectangleF((float)x1, (float)y1, (float)(x2 - x1), (float)(y2 - y1));
            }


            /// <summary>
            /// Uses the sign of the 2D cross product of edges v0→v1 and v0→v2 on screen. The 0.01
            /// threshold treats nearly edge-on triangles as hidden. Example: (0,0), (1,0), (0,1)
            /// gives 1, visible; swapping the last two points gives -1.
            /// </summary>
            private bool PlaneIsVisibleInZ(int v0, int v1, int v2)
            {
                double ax = vertices[v1].X - vertices[v0].X;
                double ay = vertices[v1].Y - vertices[v0].Y;
                double bx = vertices[v2].X - vertices[v0].X;
                double by = vertices[v2].Y - vertices[v0].Y;
                return ax * by - ay * bx > +0.01;
            }

            private bool IsFaceVisibleInZ(int iFace)
            {
                // Takes the first three corners of the face in their stored order, so the winding
                // written by CreateFacesOfAKaleidocycle decides the result.
                return PlaneIsVisibleInZ(faces[iFace, 0], faces[iFace, 1], faces[iFace, 2]);
            }

            private double Point3DMult(Point3D p1, Point3D p2)
            {
                return p1.X * p2.X + p1.Y * p2.Y + p1.Z * p2.Z;
            }

            /// <summary>
            /// Orders two faces that share vertices. It returns ±2 when they share an edge, ±1 when
            /// they share a single vertex, and 0 when they share none, so CompareFaces knows when
            /// to fall back to a plain depth comparison.
            /// </summary>
            private int CompareConnectedFaces(int iFace1, int iFace2)
            {
                // e1 and e2 collect, as bit masks, the positions (0..2) that the shared vertices
                // occupy inside face 1 and face 2.
                int e1 = 0, e2 = 0;
                for (int i = 0; i < 3; i++)
                {
                    for (int j = 0; j < 3; j++)
                    {
                        if (faces[iFace1, i] == faces[iFace2, j])
                        {
                            if (e1 == 0)          // first connection detected
                            {
                                e1 = (1 << i);
                                e2 = (1 << j);
                                // After the first match for vertex i, the inner loop stops and the
                                // next vertex of face 1 is checked; later matches go to the
                                // second-connection branch.
                                break;
                            }
                            else                  // second connection detected
                            {
                                // Two shared vertices mean a shared edge. XOR with 0x7 leaves only
                                // the bit of the unshared corner, and the shift turns bit 1, 2 or
                                // 4 into index 0, 1 or 2. Example: shared positions 0 and 2 give
                                // 0b101, the XOR gives 0b010 and the shift gives index 1.
                                e1 |= (1 << i);
                                e2 |= (1 << j);
                                e1 ^= 0x7;
                                e2 ^= 0x7;
                                e1 >>= 1;
                                e2 >>= 1;
                                // The face whose free corner has the smaller Z sorts first, so it
                                // is drawn earlier and can be painted over by the other.
                                return vertices[faces[iFace1, e1]].Z <= vertices[faces[iFace2, e2]].Z ? -2 : 2;
                            }
                        }
                    }
                }
                // Reaching here with e1 still zero means no vertex matched at all.
                if (e1 == 0)              // no connection detected
                    return 0;

                // znmax1 ends up holding the smallest Z and znmix1 the largest Z among the two
                // corners of face 1 that are not shared.
                double znmax1 = Double.MaxValue;
                double znmix1 = Double.MinValue;   
                // With a single shared vertex, e1 is 1 << i, so one right shift yields the index i
                // itself: 1 becomes 0, 2 becomes 1 and 4 becomes 2.
                e1 >>= 1;
                for (int i = 0; i < 3; i++)
                {
                    if (i != e1)
                    {
                        double z = vertices[faces[iFace1, i]].Z;
                        if (z < znmax1)
                            znmax1 = z;
                        if (z > znmix1)
                            znmix1 = z;
                    }
                }

                double znmax2 = Double.MaxValue;
                double znmix2 = Double.MinValue;
                // Same shift for face 2, giving the index of its shared corner.
                e2 >>= 1;
                for (int i = 0; i < 3; i++)
                {
                    if (i != e2)
                    {
                        double z = vertices[faces[iFace2, i]].Z;
                        if (z < znmax2)
                            znmax2 = z;
                        if (z > znmix2)
                            znmix2 = z;
                    }
                }
                
                // If the smaller Z values of the free corners differ by less than one unit, one
                // pixel after transformation, the larger ones decide; otherwise the smaller ones
                // do. Example: minima 10.2 and 10.7 with maxima 30 and 25 return 1, so face 2 is
                // drawn first.
                if (Math.Abs(znmax1 - znmax2) < 1)
                {
                    if (znmix1 <= znmix2)
                        return -1;
                    else
                        return 1;
                }

                if (znmax1 <= znmax2)
                    return -1;
                else
                    return 1;
            }

            /// <summary>
            /// Comparison for Array.Sort over sortedFaces. Padding entries sort to the end, faces
            /// that touch are ordered by CompareConnectedFaces, and all others by their smallest
            /// vertex Z, with the smaller one first.
            /// </summary>
            private int CompareFaces(int iFace1, int iFace2)
            {
                if ((iFace1 == iFace2))
                    return 0;
                // A -1 entry compares greater than any face, so the padding collects behind the
                // real faces, where the draw loops stop.
                if (iFace1 < 0)
                    return 1;
                if (iFace2 < 0)
                    return -1;

                int e = CompareConnectedFaces(iFace1, iFace2);
                if (e != 0)
                    return e;

                // zmax1 and zmax2 are tracked alongside the minima, but only the minima decide the
                // order below.
                double zmin1 = vertices[faces[iFace1, 0]].Z;
                double zmin2 = vertices[faces[iFace2, 0]].Z;
                double zmax1 = zmin1;
                double zmax2 = zmin2;
                for (int i = 1; i < 3; i++)
                {
                    double z1 = vertices[faces[iFace1, i]].Z;
                    if (z1 < zmin1)
                        zmin1 = z1;
                    if (z1 > zmax1)
                        zmax1 = z1;
                    double z2 = vertices[faces[iFace2, i]].Z;
                    if (z2 < zmin2)
                        zmin2 = z2;
                    if (z2 > zmax2)
                        zmax2 = z2;
                }

                // Equal minima return -1 for either argument order.
                e = zmin1 <= zmin2 ? -1 : 1;
                return e;
            }

            /// <summary>
            /// Unit normal from the cross product of edges p1→p2 and p1→p3. A degenerate triangle
            /// gives the zero vector; SortFaces then culls it because its Z is below 0.01.
            /// </summary>
            private Point3D PoylgonNormal(Point3D p1, Point3D p2, Point3D p3)
            {
                double v1x = p2.X - p1.X;
                double v2x = p3.X - p1.X;
                double v1y = p2.Y - p1.Y;
                double v2y = p3.Y - p1.Y;
                double v1z = p2.Z - p1.Z;
                double v2z = p3.Z - p1.Z;
                double cx = (v1y * v2z - v1z * v2y);
                double cy = (v1z * v2x - v1x * v2z);
                double cz = (v1x * v2y - v1y * v2x);
                double cl = Math.Sqrt(cx * cx + cy * cy + cz * cz);
                if (cl == 0)
                    return new Point3D(0, 0, 0);
                return new Point3D(cx / cl, cy / cl, cz / cl);
            }

            /// <summary>
            /// Computes a normal for every face, keeps only faces whose normal Z is at least 0.01,
            /// stores their plane constants, pads sortedFaces with -1 up to the face count and
            /// sorts it. Callers pass the model's own fields as arguments and out targets, so those
            /// fields receive the new arrays.
            /// </summary>
            public void SortFaces(int[,] faces, Point3D[] vertices, out int[] sortedFaces, out Point3D[] normals, out double[] ds)
            {
                int n = faces.GetLength(0);
                sortedFaces = new int[n];
                normals = new Point3D[n];
                ds = new double[n];

                int k = 0;
                for (int i = 0; i < n; i++)
                {
                    normals[i] = PoylgonNormal(vertices[faces[i, 0]], vertices[faces[i, 1]], vertices[faces[i, 2]]);
                    // Faces turned away from the viewer or seen almost edge-on are dropped here;
                    // they keep a zero ds entry and never get a slot in sortedFaces.
                    if (normals[i].Z < +0.01)
                        continue;
                    sortedFaces[k++] = i;
                    ds[i] = Point3DMult(vertices[faces[i, 0]], normals[i]);
                }
                while (k < n)
                    sortedFaces[k++] = -1;
                // The Comparison overload sorts all n entries, including the -1 padding, which
                // CompareFaces moves to the end.
                Array.Sort(sortedFaces, CompareFaces);
            }

            /// <summary>
            /// Debug label: the role letter A..D from iFace % 4 followed by the tetrahedron number.
            /// Example: face 9 gives "B2".
            /// </summary>
            private string FaceName(int iFace)
            {
                return (((char)('A' + (iFace % 4)))).ToString() + (iFace / 4);
            }

            /// <summary>
            /// Writes each visible face in draw order, with its three vertices relative to the view
            /// center and Y flipped to point up, followed by its normal. It stops at the first -1
            /// entry.
            /// </summary>
            private void DumpFaces(string message)
            {
                Debug(message);
                int n = sortedFaces.Length;
                for (int i = 0; i < n; i++)
                {
                    int iFace = sortedFaces[i];
                    if (iFace < 0)
                        return;

                    double zmin = vertices[faces[iFace, 0]].Z;
                    double zmax = zmin;

                    for (int j = 1; j < faces.GetLength(1); j++)
                    {
                        double z = vertices[faces[iFace, j]].Z;
                        if (z < zmin)
                            zmin = z;
                        if (z > zmax)
                            zmax = z;
                    }

                    int iv0 = faces[iFace, 0];
                    int iv1 = faces[iFace, 1];
                    int iv2 = faces[iFace, 2];

                    Debug("[" + i + "]=" +
                        FaceName(iFace) +
                        " (" +
                        (vertices[iv0].X - viewCenterX).ToString("F2").PadLeft(8) +
                        (viewCenterY - vertices[iv0].Y).ToString("F2").PadLeft(8) +
                        vertices[iv0].Z.ToString("F2").PadLeft(8) +
                        ") (" +
                        (vertices[iv1].X - viewCenterX).ToString("F2").PadLeft(8) +
                        (viewCenterY - vertices[iv1].Y).ToString("F2").PadLeft(8) +
                        vertices[iv1].Z.ToString("F2").PadLeft(8) +
                        ") (" +
                        (vertices[iv2].X - viewCenterX).ToString("F2").PadLeft(8) +
                        (viewCenterY - vertices[iv2].Y).ToString("F2").PadLeft(8) +
                        vertices[iv2].Z.ToString("F2").PadLeft(8) +
                        ") [" +
                        normals[iFace].X.ToString("F2").PadLeft(8) +
                        (-normals[iFace].Y).ToString("F2").PadLeft(8) +
                        normals[iFace].Z.ToString("F2").PadLeft(8) +
                        "]"
                        );

                }

            }

            /// <summary>
            /// Places a point at an angle in degrees and a distance from a center. Y grows downward
            /// as in image coordinates, so positive angles turn clockwise on screen.
            /// </summary>
            private void PointFromCenterDegF(ref PointF point, PointF center, double deg, double length)
            {
                double r = PaperKaleidocyclesFx.Deg2Rad(deg);
                point.X = (float)(length * Math.Cos(r) + center.X);
                point.Y = (float)(length * Math.Sin(r) + center.Y);
            }

            private void PointFromCenterDeg(ref PointF point, double centerX, double centerY, double deg, double length)
            {
                double r = PaperKaleidocyclesFx.Deg2Rad(deg);
                point.X = (float)(length * Math.Cos(r) + centerX);
                point.Y = (float)(length * Math.Sin(r) + centerY);
            }

            /// <summary>
            /// For every visible face, builds the matrix that takes its projected screen triangle
            /// to the matching triangle in the design area, so DrawModel can texture the face by
            /// sampling the design. It walks sortedFaces, so SortFaces must run first; it also
            /// switches showFaces on.
            /// </summary>
            public void CalcMatricesForFaces(int n, double a, double ah, DesignChoiceList designChoice, PointF[] designCenters, PointF[] triangle)
            {
                showFaces = true;
                int sortedFacesCount = faces.Length;
                matrixFaces = new Matrix[sortedFacesCount];
                for (int i = 0; i < sortedFacesCount; i++)
                {
                    int iFace = sortedFaces[i];
                    // The loop ends at the first -1 in sortedFaces, the first culled slot.
                    if (iFace < 0)
                        return;

                    // faceId selects which of the four top views (0..3, letters A..D) the face
                    // shows; vertexId selects which tetrahedron of the ring it belongs to.
                    int faceId = iFace % 4;
                    int vertexId = iFace / 4;
                    // Angle, in degrees, of this tetrahedron's sector in its top view; each
                    // tetrahedron turns by another 360/n. Example: n = 6 and vertexId 2 give -(90
                    // + 120) = -210.
                    double tDegStart = -(90 + vertexId * (360d / n));

                    PointF[] pointsDst = new PointF[3];
                    switch (designChoice)
                    {

                        case DesignChoiceList.BasedOnMirroring:
                            // When role parity and tetrahedron parity agree, the design triangle
                            // is used as it is; otherwise its first and third corners swap, which
                            // mirrors the texture on alternate faces. The first branch uses the
                            // shared triangle array itself, which GetMappingMatrix only reads.
                            if ((faceId % 2 == 0) == (vertexId % 2 == 0))
                            {
                                pointsDst = triangle;
                            }
                            else
                            {
                                pointsDst[0] = triangle[2];
                                pointsDst[1] = triangle[1];
                                pointsDst[2] = triangle[0];
                            }
                            break;

                        case DesignChoiceList.BasedOnRotating:
                            // Every face maps to the same orientation of the design triangle, so
                            // neighbouring faces show it rotated rather than mirrored.
                            pointsDst = triangle;
                            break;

                        // The target lies in top view faceId. Its corners are the outer corner at
                        // distance a along tDegStart, the view center, and a point ah away from
                        // the middle of that radius at a right angle, so each face covers one
                        // narrow triangle of the n-gon.
                        case DesignChoiceList.BasedOnTopViews:
                            if ((faceId % 2 == 0) == (vertexId % 2 == 0))
                            {
                                PointFromCenterDegF(ref pointsDst[0], designCenters[faceId], tDegStart, a);
                                pointsDst[1] = designCenters[faceId];
                                PointFromCenterDeg(ref pointsDst[2], (designCenters[faceId].X + pointsDst[0].X) / 2, (designCenters[faceId].Y + pointsDst[0].Y) / 2, (float)(tDegStart - 90), (float)ah);
                            }
                            else
                            {
                                // The other parity uses the neighbouring sector, one step of 360/n
                                // further, and builds its corners in reversed order.
                                tDegStart -= (360d / n);
                                pointsDst[1] = designCenters[faceId];
                                PointFromCenterDegF(ref pointsDst[2], designCenters[faceId], tDegStart, a);
                                PointFromCenterDeg(ref pointsDst[0], (designCenters[faceId].X + pointsDst[2].X) / 2, (designCenters[faceId].Y + pointsDst[2].Y) / 2, (float)(tDegStart + 90), (float)ah);
                            }
                            break;
                    }

                    PointF[] pointsSrc = new PointF[3];
                    pointsSrc[0] = vertices[faces[iFace, 0]].XY();
                    pointsSrc[1] = vertices[faces[iFace, 1]].XY();
                    pointsSrc[2] = vertices[faces[iFace, 2]].XY();
                    // Screen-to-design matrix; DrawModel passes it to GetBilinearPolygonSamples as
                    // the destination-to-source transform. It is null when the source triangle
                    // given to GetMappingMatrix is degenerate.
                    matrixFaces[iFace] = PaperKaleidocyclesFx.GetMappingMatrix(pointsSrc, pointsDst);
                }
            }

        }

        #endregion


        #region Parameter defaults

        /// <summary>
        /// Output mode draws the header and the footer only while this is true.
        /// </summary>
        private bool defaultAddHeaderAndFooter = true;
        /// <summary>
        /// Adds the square 3D-view box at the right end of the footer and reserves its width in
        /// both footer size calculations.
        /// </summary>
        private bool defaultAdd3DView = true;
        /// <summary>
        /// Static, so the flag is shared by all instances; OnCreateConfigUI clears it the first
        /// time it runs.
        /// </summary>
        private static bool initialCall = true;

        #endregion

        #region  Plugin's parameters

        private const ModeChoiceList defaultModeChoice = ModeChoiceList.Design;
        private const DesignChoiceList defaultDesignChoice = DesignChoiceList.BasedOnTopViews;
        private const TemplateChoiceList defaultTemplateChoice = TemplateChoiceList.Empty;
        private const ModelChoiceList defaultModelChoice = ModelChoiceList.Hexagonal;
        /// <summary>
        /// Default outer radius in the chosen unit. With cm at 96 DPI, 4.0 becomes about 151
        /// pixels.
        /// </summary>
        private const double defaultModelRadiusU = 4.0;
        private const double defaultCycleDeg = 0.0;
        /// <summary>
        /// Besides the border default, Cm2Point(g, defaultPaperBorder) uses this value in cm as the
        /// size of the model-name title, independent of the user's border setting.
        /// </summary>
        private const double defaultPaperBorder = 0.8;   // cm
        private const int defaultUnitDPI = 96;
        /// <summary>
        /// In cm; used as the gap between header, net and footer and as the size of several texts.
        /// </summary>
        private const double defaultHeaderAndFooterDistance = 0.4;
        /// <summary>
        /// Color of the design-mode title, work frame and explanation text.
        /// </summary>
        private Color defaultDesignForeColor = Color.White;
        private Color defaultDesignBackColor = Color.FromArgb(35, 35, 89);

        /// <summary>
        /// Right angles in radians; rad180 is the factor behind Deg2Rad and Rad2Deg.
        /// </summary>
        private const double rad90 = Math.PI / 2;
        private const double rad180 = Math.PI;
        private const double rad270 = 3 * Math.PI / 2;
        private const double rad360 = 2 * Math.PI;

        private ModeChoiceList propModeChoice;
        private DesignChoiceList propDesignChoice;
        private TemplateChoiceList propTemplateChoice;
        private ModelChoiceList propModelChoice;
        /// <summary>
        /// Radius as entered, in the unit chosen by UnitChoice; propModelRadiusU holds it
        /// multiplied by propFactor, in pixels.
        /// </summary>
        private double propModelRadiusUBase;
        private double propModelRadiusU;
        private double propCycleDeg;
        private Pair<double, double> propRollXY;
        /// <summary>
        /// Pan control components after the ±0.02 dead zone; setup negates propRollY in place
        /// before using it.
        /// </summary>
        private double propRollX;
        private double propRollY;
        private double propRotateZ;
        private double propPaperBorderBase;
        private double propPaperBorder;
        private UnitChoiceList propUnitChoice;
        private int propUnitDPI;
        private byte propInfoButton;
        /// <summary>
        /// Pixels per chosen unit: 1 for pixel, the DPI for inch, and DPI / 2.54 for cm.
        /// </summary>
        private double propFactor;
        /// <summary>
        /// True when Output or Visualization mode uses a built-in template; rendering then samples
        /// exampleSrc instead of the layer.
        /// </summary>
        private bool propUseExampleAsSrc;
        /// <summary>
        /// OnCreateConfigUI sets it so that the next OnSetRenderInfo records the button counter
        /// without acting on it.
        /// </summary>
        private bool ignoreButtons;

        /// <summary>
        /// Keys of the dialog properties; they tie together OnCreatePropertyCollection, its rules,
        /// OnCreateConfigUI and OnSetRenderInfo, so a renamed or added key must change in all four.
        /// </summary>
        private enum PropertyNames
        {
            ModeChoice,
            DesignChoice,
            TemplateChoice,
            ModelChoice,
            ModelRadiusU,
            CycleDeg,
            RollXY,
            RotateZDeg,
            PaperBorder,
            UnitChoice,
            UnitDPI,
            InfoButton
        }

        private enum ModeChoiceList
        {
            Design,
            Output,
            Visualization
        }

        private enum DesignChoiceList
        {
            BasedOnTopViews,
            BasedOnMirroring,
            BasedOnRotating
        }

        private enum TemplateChoiceList
        {
            Empty,
            LettersAndNumbers,
            FourSmileys,
            FourSeasons,
            MetalPlate1,
            MetalPlate2,
            Fabric1,
            Fabric2,
            Paper1,
            Paper2,
            GlassBead,
            GoldBead,
            Escher54,
            Escher56
        }

        /// <summary>
        /// Each value equals the number of tetrahedra n, and the code casts the choice to int and
        /// uses it directly. All values are even, which CreateFacesOfAKaleidocycle relies on
        /// because it builds n / 2 vertex quadruples to get 2n vertices.
        /// </summary>
        private enum ModelChoiceList
        {
            Hexagonal = 6,
            Octagonal = 8,
            Decagonal = 10,
            Dodecagonal = 12,
            Tetradecagonal = 14,
            Hexadecagonal = 16,
            Octadecagonal = 18,
            Icosagonal = 20
        }

        private enum UnitChoiceList
        {
            Pixel,
            Inch,
            Cm
        }

        #endregion

        #region Plugin internals

        #region GDI+ work

        /// <summary>
        /// Bit flags for DrawMarker directions: 0x01, 0x02 and 0x04 draw up-left, up and up-right;
        /// 0x10, 0x20 and 0x40 draw down-left, down and down-right. Inside this class an
        /// unqualified BottomLeft means this int, not OptimalPosition.BottomLeft.
        /// </summary>
        private const int TopLeft = 0x01;
        private const int TopCenter = 0x02;
        private const int TopRight = 0x04;
        private const int BottomLeft = 0x10;
        private const int BottomCenter = 0x20;
        private const int BottomRight = 0x40;

        /// <summary>
        /// Resamples src into dst inside polygonDst, clipped to clipRectDst. The clipped region is
        /// split into scan rectangles, and each covered destination pixel is mapped through
        /// mDstToSrc to a fractional source position whose bilinear sample is written straight into
        /// dst. The Graphics object only serves the region test, so its clip and antialiasing do
        /// not apply to these writes.
        /// </summary>
        private void GetBilinearPolygonSamples(Graphics g, Surface src, Surface dst, PointF[] polygonDst, Rectangle clipRectDst, Matrix mDstToSrc)
        {
            GraphicsPath path = new GraphicsPath();
            path.AddPolygon(polygonDst);
            Region region = new Region(path);
            region.Intersect(clipRectDst);
            // Returns early when the polygon lies outside the clip, so a ROI that misses the shape
            // costs only the region test.
            if (region.IsEmpty(g))
                return;
            // The elements are m11, m12, m21, m22, dx and dy, so the two lines below apply the
            // same affine transform as Matrix.TransformPoints without allocating per pixel.
            float[] elems = mDstToSrc.Elements;
            foreach (RectangleF r in region.GetRegionScans(new Matrix()))
            {
                // Scan rectangle edges can be fractional. Starting at the truncated edge and
                // looping while below the far edge covers every pixel row and column the rectangle
                // touches.
                for (int yDst = (int)r.Top; yDst < r.Bottom; yDst++)
                {
                    for (int xDst = (int)r.Left; xDst < r.Right; xDst++)
                    {
                        float xSrc = xDst * elems[0] + yDst * elems[2] + elems[4];
                        float ySrc = xDst * elems[1] + yDst * elems[3] + elems[5];
                        dst[xDst, yDst] = src.GetBilinearSample(xSrc, ySrc);
                    }
                }
            }

        }

        /// <summary>
        /// Draws one prepared view. It draws an optional white background square with the view name
        /// and coordinate axes, then each visible face in sortedFaces order. Each face is textured
        /// from src through its matrix, or filled white when showFaces is off, and then outlined in
        /// black. Later faces paint over earlier ones, which is what the depth sort provides.
        /// </summary>
        private void DrawModel(Graphics g, int n, Matrix3D m3D, Model3D model, Surface dst, Surface src, Rectangle clipRect)
        {
            if (model.showBackground)
            {
                Rectangle r = new Rectangle(model.viewCenterX - model.viewW / 2, model.viewCenterY - model.viewW / 2, model.viewW, model.viewW);
                // With a background, a cell that misses the current ROI is skipped entirely,
                // including its faces.
                if (!r.IntersectsWith(clipRect))
                    return;
                g.FillRectangle(Brushes.White, r);
                g.DrawRectangle(Pens.Black, r);
            }
            if (model.showName)
            {
                DrawOptimalPositionedString(g, new Font("Arial", Cm2Point(g, defaultHeaderAndFooterDistance)), Brushes.Black, OptimalPosition.TopLeft, model.viewCenterX - model.viewW / 2 + Cm2Point(g, 0.1), model.viewCenterY - model.viewW / 2 + Cm2Point(g, 0.1), model.viewName);
            }

            if (model.showAxes)
            {
                Point3D[] axes = new Point3D[6];
                // The axis half-length leaves 0.6 cm of the cell free around the X, Y and Z
                // labels.
                double l = model.viewW / 2 - Cm2Point(g, 0.6);
                axes[0] = new Point3D(-l, 0, 0);
                axes[1] = new Point3D(l, 0, 0);
                axes[2] = new Point3D(0, -l, 0);
                axes[3] = new Point3D(0, l, 0);
                axes[4] = new Point3D(0, 0, -l);
                axes[5] = new Point3D(0, 0, l);
                // The axes go through m3D, which callers pass as the model's own transform, so
                // they turn with the model and cross at its origin.
                m3D.TransformPoints(axes);

                g.DrawLine(Pens.DarkGray, axes[0].XY(), axes[1].XY()); DrawOptimalCenteredString(g, "X", new Font("Arial", Cm2Point(g, defaultHeaderAndFooterDistance)), Brushes.Black, axes[1].XY());
                g.DrawLine(Pens.DarkGray, axes[2].XY(), axes[3].XY()); DrawOptimalCenteredString(g, "Y", new Font("Arial", Cm2Point(g, defaultHeaderAndFooterDistance)), Brushes.Black, axes[3].XY());
                g.DrawLine(Pens.DarkGray, axes[4].XY(), axes[5].XY()); DrawOptimalCenteredString(g, "Z", new Font("Arial", Cm2Point(g, defaultHeaderAndFooterDistance)), Brushes.Black, axes[5].XY());
            }

            int nFaces = model.faces.GetLength(0);
            int nVertices = model.faces.GetLength(1);
            PointF[] points = new System.Drawing.PointF[nVertices];
            for (int iFaces0 = 0; iFaces0 < nFaces; iFaces0++)
            {
                int iFaces = model.sortedFaces[iFaces0];
                // A -1 marks the end of the visible faces, so drawing stops here.
                if (iFaces < 0)
                    return;
                points[0] = model.vertices[model.faces[iFaces, 0]].XY();
                float yMin = points[0].Y;
                float yMax = points[0].Y;
                for (int i = 1; i < nVertices; i++)
                {
                    points[i] = model.vertices[model.faces[iFaces, i]].XY();
                    if (points[i].Y < yMin)
                        yMin = points[i].Y;
                    if (points[i].Y > yMax)
                        yMax = points[i].Y;
                }

                // Quick vertical test: faces lying entirely above or below the ROI are skipped.
                // Horizontal misses are left to the region test in GetBilinearPolygonSamples.
                if (clipRect.Bottom < yMin || clipRect.Top > yMax)
                    continue;

                if (model.showFaces)
                {
                    Matrix matrixDst;
                    // Sampling uses a clone of the stored matrix, so the Matrix object kept in
                    // matrixFaces is only read here.
                    lock (matrixDst = model.matrixFaces[iFaces])
                        matrixDst = (Matrix)model.matrixFaces[iFaces].Clone();
                    GetBilinearPolygonSamples(g, src, dst, points, clipRect, matrixDst);
                }
                else
                {
                    g.FillPolygon(Brushes.White, points);
                }

                // Edges are drawn after the fill so the outline stays visible; (i + 1) % nVertices
                // closes the triangle.
                for (int i = 0; i < nVertices; i++)
                {
                    g.DrawLine(Pens.Black, model.vertices[model.faces[iFaces, i]].XY(), model.vertices[model.faces[iFaces, (i + 1) % nVertices]].XY());
                }
            }
        }


        #endregion

        #region  Math to create the model

        /// <summary>
        /// Same normal computation as the Model3D method of the same name, taking the corners from
        /// an array of at least three points.
        /// </summary>
        private Point3D PoylgonNormal(Point3D[] polygon)
        {
            double v1x = polygon[1].X - polygon[0].X;
            double v2x = polygon[2].X - polygon[0].X;
            double v1y = polygon[1].Y - polygon[0].Y;
            double v2y = polygon[2].Y - polygon[0].Y;
            double v1z = polygon[1].Z - polygon[0].Z;
            double v2z = polygon[2].Z - polygon[0].Z;
            double cx = (v1y * v2z - v1z * v2y);
            double cy = (v1z * v2x - v1x * v2z);
            double cz = (v1x * v2y - v1y * v2x);
            double cl = Math.Sqrt(cx * cx + cy * cy + cz * cz);
            if (cl == 0)
                return new Point3D(0, 0, 0);
            return new Point3D(cx / cl, cy / cl, cz / cl);
        }

        /// <summary>
        /// True when the screen-space cross product is zero or positive. In image coordinates,
        /// where Y grows downward, that means the first three points run clockwise on screen.
        /// </summary>
        private bool PoylgonNormalZIsPositive(Point3D[] polygon)
        {
            double v1x = polygon[1].X - polygon[0].X;
            double v2x = polygon[2].X - polygon[0].X;
            double v1y = polygon[1].Y - polygon[0].Y;
            double v2y = polygon[2].Y - polygon[0].Y;
            return v1x * v2y - v1y * v2x >= 0;
        }

        /// <summary>
        /// Returns the affine map that sends pointsSrc[0], [1] and [2] to pointsDst[0], [1] and
        /// [2]. The first matrix takes unit X, unit Y and the origin to the three source points.
        /// Inverting it gives coordinates relative to the source triangle, and appending the
        /// destination matrix, built the same way, turns those coordinates into positions in the
        /// destination triangle. Only the first three points of each array are used.
        /// </summary>
        private static Matrix GetMappingMatrix(PointF[] pointsSrc, PointF[] pointsDst)
        {
            Matrix matrix = new Matrix(pointsSrc[0].X - pointsSrc[2].X, pointsSrc[0].Y - pointsSrc[2].Y, pointsSrc[1].X - pointsSrc[2].X, pointsSrc[1].Y - pointsSrc[2].Y, pointsSrc[2].X, pointsSrc[2].Y);
            try
            {
                // Three collinear source points make the matrix singular; the exception from
                // Invert is caught and null is returned.
                matrix.Invert();
            }
            catch
            {
                return null;
            }
            Matrix matrixDst = new Matrix(pointsDst[0].X - pointsDst[2].X, pointsDst[0].Y - pointsDst[2].Y, pointsDst[1].X - pointsDst[2].X, pointsDst[1].Y - pointsDst[2].Y, pointsDst[2].X, pointsDst[2].Y);
            // Append applies matrixDst after the inverted source matrix. Example: source (1,0),
            // (0,1), (0,0) and destination (10,0), (0,10), (0,0) give a pure scale by 10.
            matrix.Multiply(matrixDst, MatrixOrder.Append);
            return matrix;
        }

        /// <summary>
        /// Builds the four corners of one tetrahedron from two opposite edges. AB runs along p, a
        /// unit direction in the XZ plane at angle tDeg, and CD runs along a. The vectors p, a and
        /// u are mutually perpendicular unit vectors, with k1 as their normalizer, and the two edge
        /// midpoints are t apart along u. Changing tDeg turns both edges, which is how the cycle
        /// state moves the whole ring.
        /// </summary>
        private void CalcTetrahedronOfKaleidocycle(int n, double tDeg, double len0P, double lenAP, double lenPB, out Point3D pointA, out Point3D pointB, out Point3D pointC, out Point3D pointD)
        {
            double lenA = lenAP;
            double lenB = lenPB;
            double tRad = Deg2Rad(360d / n);
            double rad = Deg2Rad(tDeg);
            double sinRad = Math.Sin(rad);
            double cosRad = Math.Cos(rad);
            double tanRad = Math.Tan(tRad);

            // t is the distance between the two edge midpoints. Example: with len0P = a/2, n = 6
            // and a = 1, t is 0.5 × tan 60°, about 0.866.
            double t = len0P * tanRad;
            Point3D p = new Point3D(cosRad, (double)0, sinRad);
            double k1 = 1 / Math.Sqrt(1 + sinRad * sinRad * tanRad * tanRad);
            Point3D a = new Point3D(k1 * (-sinRad), k1 * (-sinRad) * tanRad, k1 * cosRad);
            Point3D u = new Point3D(k1 * (-sinRad) * sinRad * tanRad, k1 * 1, k1 * cosRad * sinRad * tanRad);

            // Worked example for tDeg = 0 (so k1 = 1, p = (1,0,0), a = (0,0,1), u = (0,1,0)), n =
            // 6 and a = 1. The AB midpoint is (0.5, 0, 0) and the CD midpoint is (0.5, 0.866, 0),
            // giving A = (0,0,0), B = (1,0,0), C = (0.5,0.866,-0.5) and D = (0.5,0.866,0.5).
            double x0 = t * (u.Y / tanRad - u.X);
            double y0 = (double)0;
            double z0 = t * (-u.Z) / 2;
            double x1 = t * (u.Y / tanRad);
            double y1 = t * (u.Y);
            double z1 = t * (u.Z) / 2;

            pointA.X = x0 - lenA * p.X; pointA.Y = y0 - lenA * p.Y; pointA.Z = z0 - lenA * p.Z;
            pointB.X = x0 + lenB * p.X; pointB.Y = y0 + lenB * p.Y; pointB.Z = z0 + lenB * p.Z;
            pointC.X = x1 - lenA * a.X; pointC.Y = y1 - lenA * a.Y; pointC.Z = z1 - lenA * a.Z;
            pointD.X = x1 + lenB * a.X; pointD.Y = y1 + lenB * a.Y; pointD.Z = z1 + lenB * a.Z;

        }

        /// <summary>
        /// Fills the model with 2n vertices and 4n faces for a ring of n tetrahedra with edge
        /// length a. The vertices are built as n/2 quadruples, each rotated about Z to its place on
        /// the ring. Tetrahedron i then uses vertices 2i..2i+3 (mod 2n), so neighbours share a
        /// hinge edge, and each odd tetrahedron is formed from the second edge of one quadruple and
        /// the first edge of the next.
        /// </summary>
        private void CreateFacesOfAKaleidocycle(Model3D model, int n, double a, double cycleDeg)
        {
            int nModel = n * 2;
            model.vertices = new Point3D[nModel];

            // dtRad and startRad are in degrees and converted by Deg2Rad where they are used. For
            // n = 6 the three quadruples are turned by 90°, 210° and 330°.
            double dtRad = 360d / n;
            double startRad = 90d;
            // The sign flip sets the direction in which the cycle-state angle turns the edges.
            cycleDeg = -cycleDeg;

            int i;
            for (i = 0; i < (n / 2); i++)
            {
                Matrix3D mr;
                // Every quadruple uses half-lengths a/2, so both defining edges have length a and
                // the midpoint distance follows from a/2.
                CalcTetrahedronOfKaleidocycle(n, cycleDeg, a / 2, a / 2, a / 2, out model.vertices[i * 4 + 0], out model.vertices[i * 4 + 1], out model.vertices[i * 4 + 2], out model.vertices[i * 4 + 3]);
                mr = new Matrix3D();
                mr.RotateZ(Deg2Rad(startRad + dtRad * 2d * i));
                mr.TransformPoints(model.vertices, i * 4, 4);
            }

            int nFaces = n * 4;
            // Face i belongs to tetrahedron i / 4, and its role i % 4 matches the top-view letter
            // A..D used by CalcMatricesForFaces.
            model.faces = new int[nFaces, 3];
            model.colorFaces = new Color[nFaces];

            // record is the index of the first vertex of the current tetrahedron. It grows by 2
            // per tetrahedron, and the % nModel wraps the last tetrahedron back to vertices 0 and
            // 1, which closes the ring.
            int record = 0;
            i = 0;
            while (i < n)
            {
                // The corner order fixes each face's winding, and SortFaces uses that winding,
                // through the sign of the normal's Z, to decide which faces are visible.
                model.faces[i * 4, 0] = record + 1; model.faces[i * 4, 1] = record; model.faces[i * 4, 2] = (record + 3) % nModel; model.colorFaces[i * 4] = Color.Red;
                model.faces[i * 4 + 1, 0] = record; model.faces[i * 4 + 1, 1] = (record + 2) % nModel; model.faces[i * 4 + 1, 2] = (record + 3) % nModel; model.colorFaces[i * 4 + 1] = Color.Yellow;
                model.faces[i * 4 + 2, 0] = record; model.faces[i * 4 + 2, 1] = record + 1; model.faces[i * 4 + 2, 2] = (record + 2) % nModel; model.colorFaces[i * 4 + 2] = Color.Green;
                model.faces[i * 4 + 3, 0] = record + 1; model.faces[i * 4 + 3, 1] = (record + 3) % nModel; model.faces[i * 4 + 3, 2] = (record + 2) % nModel; model.colorFaces[i * 4 + 3] = Color.Blue;

                i++; record += 2;
                // Odd tetrahedra list their corners in different orders because their two edges
                // come from different quadruples; changing these orders changes which faces
                // SortFaces keeps.
                model.faces[i * 4, 0] = record + 1; model.faces[i * 4, 1] = (record + 2) % nModel; model.faces[i * 4, 2] = (record + 3) % nModel; model.colorFaces[i * 4] = Color.Red;
                model.faces[i * 4 + 1, 0] = record + 1; model.faces[i * 4 + 1, 1] = record; model.faces[i * 4 + 1, 2] = (record + 2) % nModel; model.colorFaces[i * 4 + 1] = Color.Yellow;
                model.faces[i * 4 + 2, 0] = record; model.faces[i * 4 + 2, 1] = (record + 3) % nModel; model.faces[i * 4 + 2, 2] = (record + 2) % nModel; model.colorFaces[i * 4 + 2] = Color.Green;
                model.faces[i * 4 + 3, 0] = record; model.faces[i * 4 + 3, 1] = record + 1; model.faces[i * 4 + 3, 2] = (record + 3) % nModel; model.colorFaces[i * 4 + 3] = Color.Blue;

                i++; record += 2;
            }
        }

        #endregion

        #region  Math to view the model

        #region Graphical resources

        /// <summary>
        /// Returns the built-in template bitmaps. Empty and LettersAndNumbers have none and get
        /// null; the drawing code then draws the layer, draws procedurally, or shows a '?'
        /// placeholder.
        /// </summary>
        private Bitmap GetDesignBitmap(TemplateChoiceList type)
        {
            switch (type)
            {
                default:
                    return (null);
                case TemplateChoiceList.FourSmileys:
                    return (Resource.Smileys_yellow);
                case TemplateChoiceList.FourSeasons:
                    return (Resource.Seasons);
                case TemplateChoiceList.MetalPlate1: return Resource.metal_plate_1;
                case TemplateChoiceList.MetalPlate2: return Resource.metal_plate_2;
                case TemplateChoiceList.Fabric1: return Resource.fabric_1;
                case TemplateChoiceList.Fabric2: return Resource.fabric_2;
                case TemplateChoiceList.Paper1: return Resource.paper_1;
                case TemplateChoiceList.Paper2: return Resource.paper_4;
                case TemplateChoiceList.GlassBead: return Resource.glass_bead;
                case TemplateChoiceList.GoldBead: return Resource.gold_bead;
                case TemplateChoiceList.Escher54: return Resource.escher54;
                case TemplateChoiceList.Escher56: return Resource.escher56;
            }
        }

        #endregion

        #region Precision calculation and conversion

        /// <summary>
        /// Single-precision version of Deg2Rad, used where the angle math stays in float.
        /// </summary>
        private static float Deg2RadF(float deg)
        {
            return deg * ((float)Math.PI) / 180;
        }
        
        /// <summary>
        /// Degrees to radians; 180 gives π.
        /// </summary>
        private static double Deg2Rad(double deg)
        {
            return deg * rad180 / 180;
        }

        private float Rad2DegF(float rad)
        {
            return rad * 180 / ((float)Math.PI);
        }

        private double Rad2Deg(double rad)
        {
            return rad * 180 / rad180;
        }

        /// <summary>
        /// Direction of the vector from point 1 to point 2, from Atan2, in the range (-π, π]; with
        /// Y growing downward, positive angles turn clockwise on screen.
        /// </summary>
        private float VectorAngleRadF(float x1, float y1, float x2, float y2)
        {
            return (float)Math.Atan2(y2 - y1, x2 - x1);
        }

        private float VectorAngleRadF(PointF p1, PointF p2)
        {
            return (float)Math.Atan2(p2.Y - p1.Y, p2.X - p1.X);
        }

        private double VectorAngleRad(double x1, double y1, double x2, double y2)
        {
            return Math.Atan2(y2 - y1, x2 - x1);
        }

        private float VectorAngleDegF(float x1, float y1, float x2, float y2)
        {
            return Rad2DegF((float)Math.Atan2(y2 - y1, x2 - x1));
        }

        private float VectorAngleDegF(PointF p1, PointF p2)
        {
            return Rad2DegF((float)Math.Atan2(p2.Y - p1.Y, p2.X - p1.X));
        }

        private double VectorAngleDeg(double x1, double y1, float x2, double y2)
        {
            return Rad2Deg(Math.Atan2(y2 - y1, x2 - x1));
        }

        /// <summary>
        /// Euclidean distance between two points.
        /// </summary>
        private float VectorLengthF(float x1, float y1, float x2, float y2)
        {
            float dx = x2 - x1;
            float dy = y2 - y1;
            return (float)Math.Sqrt(dx * dx + dy * dy);
        }

        private float VectorLengthF(PointF p1, PointF p2)
        {
            float dx = p2.X - p1.X;
            float dy = p2.Y - p1.Y;
            return (float)Math.Sqrt(dx * dx + dy * dy);
        }

        private double VectorLength(double x1, double y1, double x2, double y2)
        {
            double dx = x2 - x1;
            double dy = y2 - y1;
            return Math.Sqrt(dx * dx + dy * dy);
        }

        /// <summary>
        /// Polar to Cartesian around a center, angle in degrees; the overloads differ only in
        /// parameter types and precision.
        /// </summary>
        private void PointFromCenterDeg(ref PointF point, double centerX, double centerY, double deg, double length)
        {
            double r = Deg2Rad(deg);
            point.X = (float)(length * Math.Cos(r) + centerX);
            point.Y = (float)(length * Math.Sin(r) + centerY);
        }

        private void PointFromCenterDegF(ref PointF point, float centerX, float centerY, float deg, float length)
        {
            float r = Deg2RadF(deg);
            point.X = (float)(length * Math.Cos(r) + centerX);
            point.Y = (float)(length * Math.Sin(r) + centerY);
        }

        private void PointFromCenterDegF(ref PointF point, PointF center, double deg, double length)
        {
            double r = Deg2Rad(deg);
            point.X = (float)(length * Math.Cos(r) + center.X);
            point.Y = (float)(length * Math.Sin(r) + center.Y);
        }

        #endregion

        #region Graphical conversions and precision calculations

        /// <summary>
        /// Converts centimetres to pixels using the DPI from the dialog, whatever unit is selected,
        /// and never returns less than one pixel. Example at 96 DPI: 0.5 cm gives 18.9, while 0.02
        /// cm (0.76) is raised to 1.
        /// </summary>
        private double Cm2Pixel(double cm)
        {
            double pixels = cm * (propUnitDPI / 2.54);
            if (pixels < 1)
                return 1;
            return (pixels);
        }

        /// <summary>
        /// Converts points to device pixels with the Graphics object's vertical DPI; 12 pt at 96
        /// DPI is 16 px.
        /// </summary>
        private float GraphicsPoint2Pixel(Graphics g, float point)
        {
            return (point * g.DpiY / 72.0f);
        }

        private float GraphicsPixel2Point(Graphics g, float pixel)
        {
            return (pixel * 72.0f / g.DpiY);
        }

        /// <summary>
        /// Converts centimetres to a font size in points: first to pixels with the image DPI, then
        /// to points with the Graphics DPI. With both at 96, 0.4 cm gives 15.1 px and 11.3 pt.
        /// </summary>
        private float Cm2Point(Graphics g, double cm)
        {
            return GraphicsPixel2Point(g, (float)Cm2Pixel(cm));
        }

        /// <summary>
        /// Ink bounds of the string laid out from (0, 0) as a path, using the typographic format.
        /// Left and Top give the glyph offsets from the drawing origin, which the positioning
        /// helpers subtract.
        /// </summary>
        private RectangleF StringGetBounds(Graphics g, Font font, string str)
        {
            GraphicsPath path = new GraphicsPath();
            path.AddString(str, font.FontFamily, (int)font.Style, GraphicsPoint2Pixel(g, font.SizeInPoints), new PointF(0, 0), StringFormat.GenericTypographic);
            return path.GetBounds();
        }

        /// <summary>
        /// Same as the single-line overload, but lines wrap at width w.
        /// </summary>
        private RectangleF StringGetBounds(Graphics g, Font font, int w, string str)
        {
            GraphicsPath path = new GraphicsPath();
            path.AddString(str, font.FontFamily, (int)font.Style, GraphicsPoint2Pixel(g, font.SizeInPoints), new RectangleF(0, 0, w, float.MaxValue), StringFormat.GenericTypographic);
            return path.GetBounds();
        }

        private PointF StringGetBoundsPos(Graphics g, Font font, string str)
        {
            RectangleF bounds = StringGetBounds(g, font, str);
            return new PointF(bounds.Left, bounds.Top);
        }

        private SizeF StringGetBoundsSize(Graphics g, Font font, string str)
        {
            RectangleF bounds = StringGetBounds(g, font, str);
            return new SizeF(bounds.Width, bounds.Height);
        }

        private SizeF StringGetBoundsSize(Graphics g, Font font, int w, string str)
        {
            RectangleF bounds = StringGetBounds(g, font, w, str);
            return new SizeF(bounds.Width, bounds.Height);
        }

        /// <summary>
        /// Center of the ink bounds relative to the drawing origin, not the center of the layout
        /// box.
        /// </summary>
        private PointF StringGetBoundsCenter(Graphics g, Font font, string str)
        {
            RectangleF bounds = StringGetBounds(g, font, str);
            return new PointF(bounds.Left + bounds.Width / 2, bounds.Top + bounds.Height / 2);
        }

        /// <summary>
        /// Returns the localized model name for supported n; any other n gives the number followed
        /// by the generic suffix, for example "7-sided kaleidocycle" in English.
        /// </summary>
        private string N2String(int n)
        {
            switch (n)
            {
                case 6: return (GetResourceString(StrIds.ModelChoiceHexagonal));
                case 8: return (GetResourceString(StrIds.ModelChoiceOctagonal));
                case 10: return (GetResourceString(StrIds.ModelChoiceDecagonal));
                case 12: return (GetResourceString(StrIds.ModelChoiceDodecagonal));
                case 14: return (GetResourceString(StrIds.ModelChoiceTetradecagonal));
                case 16: return (GetResourceString(StrIds.ModelChoiceHexadecagonal));
                case 18: return (GetResourceString(StrIds.ModelChoiceOctadecagonal));
                case 20: return (GetResourceString(StrIds.ModelChoiceIcosagonal));
                default: return (n.ToString() + GetResourceString(StrIds.ModelChoiceN));
            }
        }

        #endregion

        #endregion


        #region Plugin life cycle

        #region  Constructor and destructor

        /// <summary>
        /// Passes the localized name, icon and submenu to the base effect, and prepares a
        /// horizontally flipped Escher56 bitmap for the mirrored sectors of top-view designs.
        /// </summary>
        public PaperKaleidocyclesFx()
            : base(StaticName, StaticImage, StaticSubMenuName, EffectFlags.Configurable)
        {
            Debug("Paper Kaleidocycles: New()");
            try
            {
                // new Bitmap(image) makes a separate copy, so the flip below changes only this
                // copy.
                designEscher56BitmapMirrored = new Bitmap(GetDesignBitmap(TemplateChoiceList.Escher56));
            }
            catch (Exception) { };
            designEscher56BitmapMirrored.RotateFlip(RotateFlipType.RotateNoneFlipX);
        }

        /// <summary>
        /// Only logs when the instance is finalized.
        /// </summary>
        ~PaperKaleidocyclesFx()
        {
            Debug("Paper Kaleidocycles: Destroy()");
        }

        #endregion

        #region Resource strings

        /// <summary>
        /// Keys for GetResourceString; a key needs a case there, otherwise null is returned.
        /// </summary>
        private enum StrIds
        {
            Kaleidocycle,
            TopViews,
            ThreeDView,
            RotatableView,
            TopView,
            FrontView,
            RightView,
            BottomView,
            ModeChoice,
            ModeChoiceDesign,
            ModeChoiceOutput,
            ModeChoiceVisualization,
            DesignChoiceBasedOnTopViews,
            DesignChoiceBasedOnMirroring,
            DesignChoiceBasedOnRotating,
            TemplateChoiceEmpty,
            TemplateChoiceLettersAndNumbers,
            TemplateChoiceFourSmileys,
            TemplateChoiceFourSeasons,
            TemplateChoiceMetalPlate1,
            TemplateChoiceMetalPlate2,
            TemplateChoiceFabric1,
            TemplateChoiceFabric2,
            TemplateChoicePaper1,
            TemplateChoicePaper2,
            TemplateChoiceGlassBead,
            TemplateChoiceGoldBead,
            TemplateChoiceEscher54,
            TemplateChoiceEscher56,
            ModelChoice,
            ModelChoiceHexagonal,
            ModelChoiceOctagonal,
            ModelChoiceDecagonal,
            ModelChoiceDodecagonal,
            ModelChoiceTetradecagonal,
            ModelChoiceHexadecagonal,
            ModelChoiceOctadecagonal,
            ModelChoiceIcosagonal,
            ModelChoiceN,
            DesignOuterRadius,
            DesignPaperBorder,
            UnitChoice,
            UnitChoicePixel,
            UnitChoiceInch,
            UnitChoiceCm,
            UnitChoiceSetDpiValue,
            ModelCycleState,
            ModelOrientation,
            AboutTitle,
            AboutGotoButton,
            AboutInstalledVersion,
            DesignModeBasedOnTopViews,
            DesignModeBasedOnMirroring,
            DesignModeBasedOnRotating,
            DesignModeElementList,
            OutputModeCreatedWith,
            OutputModeInstructionTitle,
            OutputModeInstructionText,
            OutputModeProvidedBy,
            WarningDoesNotFit,
            WarningUnknownModel
        }

        /// <summary>
        /// Returns the English or German text, depending on ISENG; an id without a case falls
        /// through to null.
        /// </summary>
        private string GetResourceString(StrIds strId)
        {
            switch (strId)
            {
                case StrIds.Kaleidocycle: return (ISENG ? "kaleidocycle" : "Kaleidozyklus");
                case StrIds.TopViews: return (ISENG ? "Top views" : "Aufsichten");
                case StrIds.ThreeDView: return (ISENG ? "3D view" : "3D Ansicht");
                case StrIds.RotatableView: return (ISENG ? "Rotatable view" : "Drehbare Ansicht");
                case StrIds.TopView: return (ISENG ? "Top view" : "Aufsicht");
                case StrIds.FrontView: return (ISENG ? "Front view" : "Frontansicht");
                case StrIds.RightView: return (ISENG ? "Right side view" : "Rechte Seitenansicht");
                case StrIds.BottomView: return (ISENG ? "Bottom view" : "Untersicht");
                case StrIds.ModeChoice: return (ISENG ? "Mode, Template, and Examples" : "Modus, Vorlage und Beispiele");
                case StrIds.ModeChoiceDesign: return (ISENG ? "Design mode (define type and size of the model)" : "Entwurfsmodus (definiere Typ und Grösse des Modells)");
                case StrIds.ModeChoiceOutput: return (ISENG ? "Output mode (create the net of the model)" : "Ausgabemodus (erzeuge das Netz des Modells)");
                case StrIds.ModeChoiceVisualization: return (ISENG ? "Visualization mode (show the effect of cycling)" : "Visualisierungsmodus (zeige das zyklierte Modell)");
                case StrIds.DesignChoiceBasedOnTopViews: return (ISENG ? "Design based on top views" : "Entwurf basiert auf Aufsichten");
                case StrIds.DesignChoiceBasedOnMirroring: return (ISENG ? "Design based on mirroring a triangle" : "Entwurf basiert auf Spiegelung eines Dreick");
                case StrIds.DesignChoiceBasedOnRotating: return (ISENG ? "Design based on rotating a triangle" : "Entwurf basiert auf Drehung eines Dreick");
                case StrIds.TemplateChoiceEmpty: return (ISENG ? "Keep layer data in template" : "Behalte Ebeneninhalt in der Vorlage");
                case StrIds.TemplateChoiceLettersAndNumbers: return (ISENG ? "'Letters & numbers' example" : "'Buchstaben und Zahlen' Beispiel");
                case StrIds.TemplateChoiceFourSmileys: return (ISENG ? "'Four smileys' example" : "'Vier Smileys' Beispiel");
                case StrIds.TemplateChoiceFourSeasons: return (ISENG ? "'Four seasons' example" : "'Vier Jahreszeiten' Beispiel");
                case StrIds.TemplateChoiceMetalPlate1: return (ISENG ? "'Metal plate 1' example" : "'Metallplatte-1' Beispiel");
                case StrIds.TemplateChoiceMetalPlate2: return (ISENG ? "'Metal plate 2' example" : "'Metallplatte-2' Beispiel");
                case StrIds.TemplateChoiceFabric1: return (ISENG ? "'Fabric 1' example" : "'Stoff-1' Beispiel");
                case StrIds.TemplateChoiceFabric2: return (ISENG ? "'Fabric 2' example" : "'Stoff-2' Beispiel");
                case StrIds.TemplateChoicePaper1: return (ISENG ? "'Paper 1' example" : "'Papier-1' Beispiel");
                case StrIds.TemplateChoicePaper2: return (ISENG ? "'Paper 2' example" : "'Papier-2' Beispiel");
                case StrIds.TemplateChoiceGlassBead: return (ISENG ? "'Glass bead' example" : "'Glasperlen' Beispiel");
                case StrIds.TemplateChoiceGoldBead: return (ISENG ? "'Gold bead' example" : "'Goldperlen' Beispiel");
                case StrIds.TemplateChoiceEscher54: return (ISENG ? "'Escher pattern 54' mirroring example" : "'Escher Muster 54' Beispiel (Spiegelung)");
                case StrIds.TemplateChoiceEscher56: return (ISENG ? "'Escher pattern 56' rotating example" : "'Escher Muster 56' Beispiel (Drehung)");
                case StrIds.ModelChoice: return (ISENG ? "Model" : "Modell");
                case StrIds.ModelChoiceHexagonal: return (ISENG ? "Hexagonal kaleidocycle" : "Sechseckiger Kaleidozyklus");
                case StrIds.ModelChoiceOctagonal: return (ISENG ? "Octagonal kaleidocycle" : "Achteckiger Kaleidozyklus");
                case StrIds.ModelChoiceDecagonal: return (ISENG ? "Decagonal kaleidocycle" : "Zehneckiger Kaleidozyklus");
                case StrIds.ModelChoiceDodecagonal: return (ISENG ? "Dodecagonal kaleidocycle" : "Zwölfeckiger Kaleidozyklus");
                case StrIds.ModelChoiceTetradecagonal: return (ISENG ? "Tetradecagonal kaleidocycle" : "Vierzehneckiger Kaleidozyklus");
                case StrIds.ModelChoiceHexadecagonal: return (ISENG ? "Hexadecagonal kaleidocycle" : "Sechzehneckiger Kaleidozyklus");
                case StrIds.ModelChoiceOctadecagonal: return (ISENG ? "Octadecagonal kaleidocycle" : "Achtzehneckiger Kaleidozyklus");
                case StrIds.ModelChoiceIcosagonal: return (ISENG ? "Icosagonal kaleidocycle" : "Zwanzigeckiger Kaleidozyklus");
                case StrIds.ModelChoiceN: return (ISENG ? "-sided kaleidocycle" : "-eckiger Kaleidozyklus");
                case StrIds.DesignOuterRadius: return (ISENG ? "Outer radius of the model" : "Äusserer Radius des Modells");
                case StrIds.DesignPaperBorder: return (ISENG ? "Non-printing paper border" : "Nicht bedruckbarer Papierrand");
                case StrIds.UnitChoice: return (ISENG ? "Unit and DPI" : "Masseinheit und DPI");
                case StrIds.UnitChoicePixel: return (ISENG ? "Use 'pixel' as unit for distances" : "Nimm 'pixel' als Masseinheit");
                case StrIds.UnitChoiceInch: return (ISENG ? "Use 'inch' as unit for distances (DPI required)" : "Nimm 'inch' als Masseinheit (DPI-Angabe notwendig)");
                case StrIds.UnitChoiceCm: return (ISENG ? "Use 'cm' as unit for distances (DPI required)" : "Nimm 'cm' als Masseinheit (DPI-Angabe notwendig)");
                case StrIds.UnitChoiceSetDpiValue: return (ISENG ? "  Set DPI value of the image (see 'Menu->Image->Resize')" : "  Setze den DPI Wert des Bildes (von 'Menu->Bild->Grösse ändern')");
                case StrIds.ModelCycleState: return (ISENG ? "Model cycle state (expressed as angle value)" : "Zyklusstatus (definiert über Winkelangabe)");
                case StrIds.ModelOrientation: return (ISENG ? "Model orientation and rotation" : "Orientierung und Drehung des Modells");
                case StrIds.AboutTitle: return (ISENG ? "Information about effect" : "Informationen zum Effekt");
                case StrIds.AboutGotoButton: return (ISENG ? "Go to 'Paper Kaleidocycles' on the web" : "Gehe zu 'Paper Kaleidocycles' im Web");
                case StrIds.AboutInstalledVersion: return (ISENG ? "Installed version is Paper Kaleidocycles v1.3" : "Installierte Version ist Paper Kaleidocycles v1.3");
                case StrIds.DesignModeBasedOnTopViews: return (ISENG ? "This design of a kaleidocycle is based on the four possible top views.\n\nPlace your images in the shapes of the top views (they may overlap the shapes).\n\n" : "Dieser Entwurf eines Kaleidozyklus basiert auf den vier möglichen Aufsichten.\n\nPlatziere deine Bilder in den Umrissen der Aufsichten (sie dürfen überstehen).\n\n");
                case StrIds.DesignModeBasedOnMirroring: return (ISENG ? "This design of a kaleidocycle is based on mirroring of a triangle.\n\nPlace your image in the triangle (it may overlap the shape).\n\n" : "Dieser Entwurf eines Kaleidozyklus basiert auf der Spiegelung eines Dreiecks.\n\nPlatziere dein Bild im Umriss des Dreiecks (es darf überstehen).\n\n");
                case StrIds.DesignModeBasedOnRotating: return (ISENG ? "This design of a kaleidocycle is based on rotating of a triangle.\n\nPlace your image in the triangle (it may overlap the shape).\n\n" : "Dieser Entwurf eines Kaleidozyklus basiert auf der Drehung eines Dreiecks.\n\nPlatziere dein Bild im Umriss des Dreiecks (es darf überstehen).\n\n");
                case StrIds.DesignModeElementList: return (ISENG ? "This kaleidocycle consists of {0} pyramids, {1} faces, {2} edges, and {3} vertices.\n" : "Dieser Kaleidozyklus besteht aus {0} Pyramiden, {1} Flächen, {2} Kanten und {3} Ecken.\n");
                case StrIds.OutputModeCreatedWith: return (ISENG ? "Created with the digital image editor 'Paint.NET' and the plugin 'Paper Kaleidocycles'" : "Erzeugt mit der Digitalbildbearbeitung 'Paint.NET' und dem Plugin 'Paper Kaleidocycles'");
                case StrIds.OutputModeInstructionTitle: return (ISENG ? "Instructions:" : "Anleitung:");
                case StrIds.OutputModeInstructionText: return (ISENG ? "1) Prepare folding of the model: Take a ruler and a blunt tool which does not cut the paper. Follow all the vertical and diagonal lines with the tool.\n2) Cut out the model: Cut just at the outer shape.\n3) Fold the model: Fold at all vertical lines first backward then forward. Fold at all diagonal lines just backward.\n4) Glue the model: In landscape mode of the paper you will see on the top some gray triangles. Glue the triangles on the oposite side of the paper on top of these taps. Start with the tap in the middle.You will get a kind of tube builded from pyramids. Form a ring out of the tube in a way that top view 'A' is visible. Glue the two triangles on one side of the tube on top of the remaining two gray taps of the tube.\n5) After drying: Start to twist the kaleidocycle :-)" : "1) Bereite das Falten des Modells vor: Nimm ein Lineal und ein stumpfes Werkzeug, welches das Papier nicht zerschneidet. Folge allen vertikalen und diagonalen Geraden mit dem Werkzeug.\n2) Schneide das Modell aus: Folge dazu dem Umriss des Modells.\n3) Falte das Modell: Falte an allen vertikalen Geraden zunächst nach hinten und dann nach vorn. Falte an allen diagonalen Geraden nur nach hinten.\n4) Klebe das Modell: In der horizontaler Ansicht des Papiers sind oben einige graue Dreiecke sichtbar. Klebe die Dreiecke auf der gegenüberliegenden Seite auf diese grauen Dreiecke. Beginne in der Mitte. Man erhält eine Art Röhre gebildet aus Pyramiden. Forme einen Ring aus der Röhre, so dass Aufsicht 'A' sichtbar ist. Klebe die zwei einzelnen Dreicke auf der einen Seite der Röhre auf die grauen Dreiecke der anderen Seite.\n5) Nach dem Trocknen: Beginne den Kaleidozyklus umzustülpen :-)");
                case StrIds.OutputModeProvidedBy: return (ISENG ? "Plugin provided by RenleVex AG, Switzerland, Alex Sample" : "Plugin bereitgestellt von RenleVex AG, Schweiz, Alex Sample");
                case StrIds.WarningDoesNotFit: return (ISENG ? "Model does not fit to paper!\nChange size parameters." : "Das Modell passt nicht auf das Papier.\nÄndere die Grösseneinstellungen.");
                case StrIds.WarningUnknownModel: return (ISENG ? "Model type not implemented!" : "Modell nicht implementiert!");
            }
            return (null);
        }

        #endregion

        #region Property handling

        /// <summary>
        /// Declares the dialog properties with defaults and ranges, plus rules that lock controls
        /// depending on the mode. Design settings are editable only in Design mode, while the cycle
        /// state, orientation and rotation are editable only in Visualization mode.
        /// </summary>
        protected override PropertyCollection OnCreatePropertyCollection()
        {
            Debug("Paper Kaleidocycles: OnCreatePropertyCollection()");

            Random rand = new Random();
            rand.Next(1, 100001);

            List<Property> props = new List<Property>();
            props.Add(StaticListChoiceProperty.CreateForEnum(PropertyNames.ModeChoice, defaultModeChoice, false));
            props.Add(StaticListChoiceProperty.CreateForEnum(PropertyNames.DesignChoice, defaultDesignChoice, false));
            props.Add(StaticListChoiceProperty.CreateForEnum(PropertyNames.TemplateChoice, defaultTemplateChoice, false));
            props.Add(StaticListChoiceProperty.CreateForEnum(PropertyNames.ModelChoice, defaultModelChoice, false));
            // Radius range 1 to 10000 in the chosen unit; the fit check in RenderRI reports sizes
            // that do not fit the image.
            props.Add(new DoubleProperty(PropertyNames.ModelRadiusU, defaultModelRadiusU, 1, 10000));
            props.Add(new DoubleProperty(PropertyNames.CycleDeg, defaultCycleDeg, -180, +180));
            // Pan position from -2 to 2 per axis; setup turns its length into a tilt of 90° per
            // unit, capped at 180°.
            props.Add(new DoubleVectorProperty(PropertyNames.RollXY, Pair.Create(0.0, 0.0), Pair.Create(-2.0, -2.0), Pair.Create(2.0, 2.0)));
            props.Add(new DoubleProperty(PropertyNames.RotateZDeg, 0, -180, +180));
            props.Add(new DoubleProperty(PropertyNames.PaperBorder, defaultPaperBorder, 0, 1000));
            props.Add(StaticListChoiceProperty.CreateForEnum(PropertyNames.UnitChoice, UnitChoiceList.Cm, false));
            // DPI range; only the inch and cm units use it, through propFactor and Cm2Pixel.
            props.Add(new Int32Property(PropertyNames.UnitDPI, defaultUnitDPI, 1, 9600));
            // Counter driven by the IncrementButton control; OnSetRenderInfo treats any change of
            // its value as a click.
            props.Add(new Int32Property(PropertyNames.InfoButton, 0, 0, 255));

            List<PropertyCollectionRule> rules = new List<PropertyCollectionRule>();
            // With the inverse flag set to true, the target becomes read-only whenever ModeChoice
            // differs from the given value, so it is editable only in that mode.
            rules.Add(new ReadOnlyBoundToValueRule<object, StaticListChoiceProperty>(PropertyNames.TemplateChoice, PropertyNames.ModeChoice, ModeChoiceList.Design, true));
            rules.Add(new ReadOnlyBoundToValueRule<object, StaticListChoiceProperty>(PropertyNames.DesignChoice, PropertyNames.ModeChoice, ModeChoiceList.Design, true));
            rules.Add(new ReadOnlyBoundToValueRule<object, StaticListChoiceProperty>(PropertyNames.ModelChoice, PropertyNames.ModeChoice, ModeChoiceList.Design, true));
            rules.Add(new ReadOnlyBoundToValueRule<object, StaticListChoiceProperty>(PropertyNames.ModelRadiusU, PropertyNames.ModeChoice, ModeChoiceList.Design, true));
            rules.Add(new ReadOnlyBoundToValueRule<object, StaticListChoiceProperty>(PropertyNames.CycleDeg, PropertyNames.ModeChoice, ModeChoiceList.Visualization, true));
            rules.Add(new ReadOnlyBoundToValueRule<object, StaticListChoiceProperty>(PropertyNames.PaperBorder, PropertyNames.ModeChoice, ModeChoiceList.Design, true));
            rules.Add(new ReadOnlyBoundToValueRule<object, StaticListChoiceProperty>(PropertyNames.UnitChoice, PropertyNames.ModeChoice, ModeChoiceList.Design, true));
            // UnitDPI becomes read-only as soon as any pair matches: Output mode, Visualization
            // mode, or pixel units.
            rules.Add(new ReadOnlyBoundToNameValuesRule(PropertyNames.UnitDPI, false, new Pair<object, object>[3] { Pair.Create((object)PropertyNames.ModeChoice, (object)ModeChoiceList.Output), Pair.Create((object)PropertyNames.ModeChoice, (object)ModeChoiceList.Visualization), Pair.Create((object)PropertyNames.UnitChoice, (object)UnitChoiceList.Pixel) }));
            rules.Add(new ReadOnlyBoundToValueRule<object, StaticListChoiceProperty>(PropertyNames.RollXY, PropertyNames.ModeChoice, ModeChoiceList.Visualization, true));
            rules.Add(new ReadOnlyBoundToValueRule<object, StaticListChoiceProperty>(PropertyNames.RotateZDeg, PropertyNames.ModeChoice, ModeChoiceList.Visualization, true));
            return new PropertyCollection(props, rules);
        }

        #endregion


        #region User interface handling

        private ControlInfo myConfigUI;

        /// <summary>
        /// Called by Paint.NET to build the Dialog about the plugin effect.
        /// Called after OnCreatePropertyCollection.
        /// </summary>
        protected override ControlInfo OnCreateConfigUI(PropertyCollection props)
        {
            // Builds the default controls and then replaces names and value labels with localized
            // texts.
            Debug("Paper Kaleidocycles: OnCreateConfigUI()");

            // Get all parameter controls
            ControlInfo ci = CreateDefaultConfigUI(props);
            myConfigUI = ci;

            #region User interface customization

            ci.SetPropertyControlValue(PropertyNames.ModeChoice, ControlInfoPropertyNames.DisplayName, GetResourceString(StrIds.ModeChoice));
            PropertyControlInfo prop = ci.FindControlForPropertyName(PropertyNames.ModeChoice);
            prop.SetValueDisplayName(ModeChoiceList.Design, GetResourceString(StrIds.ModeChoiceDesign));
            prop.SetValueDisplayName(ModeChoiceList.Output, GetResourceString(StrIds.ModeChoiceOutput));
            prop.SetValueDisplayName(ModeChoiceList.Visualization, GetResourceString(StrIds.ModeChoiceVisualization));

            // An empty display name leaves this control without a caption of its own, so it sits
            // under the label of the control above.
            ci.SetPropertyControlValue(PropertyNames.DesignChoice, ControlInfoPropertyNames.DisplayName, "");
            prop = ci.FindControlForPropertyName(PropertyNames.DesignChoice);
            prop.SetValueDisplayName(DesignChoiceList.BasedOnTopViews, GetResourceString(StrIds.DesignChoiceBasedOnTopViews));
            prop.SetValueDisplayName(DesignChoiceList.BasedOnMirroring, GetResourceString(StrIds.DesignChoiceBasedOnMirroring));
            prop.SetValueDisplayName(DesignChoiceList.BasedOnRotating, GetResourceString(StrIds.DesignChoiceBasedOnRotating));

            ci.SetPropertyControlValue(PropertyNames.TemplateChoice, ControlInfoPropertyNames.DisplayName, "");
            prop = ci.FindControlForPropertyName(PropertyNames.TemplateChoice);
            prop.SetValueDisplayName(TemplateChoiceList.Empty, GetResourceString(StrIds.TemplateChoiceEmpty));
            prop.SetValueDisplayName(TemplateChoiceList.LettersAndNumbers, GetResourceString(StrIds.TemplateChoiceLettersAndNumbers));
            prop.SetValueDisplayName(TemplateChoiceList.FourSmileys, GetResourceString(StrIds.TemplateChoiceFourSmileys));
            prop.SetValueDisplayName(TemplateChoiceList.FourSeasons, GetResourceString(StrIds.TemplateChoiceFourSeasons));
            prop.SetValueDisplayName(TemplateChoiceList.MetalPlate1, GetResourceString(StrIds.TemplateChoiceMetalPlate1));
            prop.SetValueDisplayName(TemplateChoiceList.MetalPlate2, GetResourceString(StrIds.TemplateChoiceMetalPlate2));
            prop.SetValueDisplayName(TemplateChoiceList.Fabric1, GetResourceString(StrIds.TemplateChoiceFabric1));
            prop.SetValueDisplayName(TemplateChoiceList.Fabric2, GetResourceString(StrIds.TemplateChoiceFabric2));
            prop.SetValueDisplayName(TemplateChoiceList.Paper1, GetResourceString(StrIds.TemplateChoicePaper1));
            prop.SetValueDisplayName(TemplateChoiceList.Paper2, GetResourceString(StrIds.TemplateChoicePaper2));
            prop.SetValueDisplayName(TemplateChoiceList.GlassBead, GetResourceString(StrIds.TemplateChoiceGlassBead));
            prop.SetValueDisplayName(TemplateChoiceList.GoldBead, GetResourceString(StrIds.TemplateChoiceGoldBead));
            prop.SetValueDisplayName(TemplateChoiceList.Escher54, GetResourceString(StrIds.TemplateChoiceEscher54));
            prop.SetValueDisplayName(TemplateChoiceList.Escher56, GetResourceString(StrIds.TemplateChoiceEscher56));

            ci.SetPropertyControlValue(PropertyNames.ModelChoice, ControlInfoPropertyNames.DisplayName, GetResourceString(StrIds.ModelChoice));
            prop = ci.FindControlForPropertyName(PropertyNames.ModelChoice);
            prop.SetValueDisplayName(ModelChoiceList.Hexagonal, GetResourceString(StrIds.ModelChoiceHexagonal));
            prop.SetValueDisplayName(ModelChoiceList.Octagonal, GetResourceString(StrIds.ModelChoiceOctagonal));
            prop.SetValueDisplayName(ModelChoiceList.Decagonal, GetResourceString(StrIds.ModelChoiceDecagonal));
            prop.SetValueDisplayName(ModelChoiceList.Dodecagonal, GetResourceString(StrIds.ModelChoiceDodecagonal));
            prop.SetValueDisplayName(ModelChoiceList.Tetradecagonal, GetResourceString(StrIds.ModelChoiceTetradecagonal));
            prop.SetValueDisplayName(ModelChoiceList.Hexadecagonal, GetResourceString(StrIds.ModelChoiceHexadecagonal));
            prop.SetValueDisplayName(ModelChoiceList.Octadecagonal, GetResourceString(StrIds.ModelChoiceOctadecagonal));
            prop.SetValueDisplayName(ModelChoiceList.Icosagonal, GetResourceString(StrIds.ModelChoiceIcosagonal));

            ci.SetPropertyControlValue(PropertyNames.ModelRadiusU, ControlInfoPropertyNames.DisplayName, GetResourceString(StrIds.DesignOuterRadius));
            // Up/down buttons allow precise radius steps besides typing.
            ci.SetPropertyControlValue(PropertyNames.ModelRadiusU, ControlInfoPropertyNames.ShowUpDownControls, true);

            ci.SetPropertyControlValue(PropertyNames.PaperBorder, ControlInfoPropertyNames.DisplayName, GetResourceString(StrIds.DesignPaperBorder));

            ci.SetPropertyControlValue(PropertyNames.UnitChoice, ControlInfoPropertyNames.DisplayName, GetResourceString(StrIds.UnitChoice));
            prop = ci.FindControlForPropertyName(PropertyNames.UnitChoice);
            prop.SetValueDisplayName(UnitChoiceList.Pixel, GetResourceString(StrIds.UnitChoicePixel));
            prop.SetValueDisplayName(UnitChoiceList.Inch, GetResourceString(StrIds.UnitChoiceInch));
            prop.SetValueDisplayName(UnitChoiceList.Cm, GetResourceString(StrIds.UnitChoiceCm));

            ci.SetPropertyControlValue(PropertyNames.UnitDPI, ControlInfoPropertyNames.DisplayName, "");
            ci.SetPropertyControlValue(PropertyNames.UnitDPI, ControlInfoPropertyNames.ShowUpDownControls, true);
            ci.SetPropertyControlValue(PropertyNames.UnitDPI, ControlInfoPropertyNames.Description, GetResourceString(StrIds.UnitChoiceSetDpiValue));

            // Slider from -180° to 180° for the cycle state.
            ci.SetPropertyControlType(PropertyNames.CycleDeg, PropertyControlType.Slider);
            ci.SetPropertyControlValue(PropertyNames.CycleDeg, ControlInfoPropertyNames.DisplayName, GetResourceString(StrIds.ModelCycleState));

            ci.SetPropertyControlType(PropertyNames.RollXY, PropertyControlType.PanAndSlider);
            ci.SetPropertyControlValue(PropertyNames.RollXY, ControlInfoPropertyNames.DisplayName, GetResourceString(StrIds.ModelOrientation));
            // A blank 100×100 image serves as the underlay of the pan control.
            Bitmap bitmap = new Bitmap(100, 100);
            ci.SetPropertyControlValue(PropertyNames.RollXY, ControlInfoPropertyNames.StaticImageUnderlay, ImageResource.FromImage(bitmap));

            ci.SetPropertyControlType(PropertyNames.RotateZDeg, PropertyControlType.Slider);
            ci.SetPropertyControlValue(PropertyNames.RotateZDeg, ControlInfoPropertyNames.DisplayName, "");

            // Shown as a button; each click raises the integer, which is how OnSetRenderInfo
            // notices it.
            ci.SetPropertyControlType(PropertyNames.InfoButton, PropertyControlType.IncrementButton);
            ci.SetPropertyControlValue(PropertyNames.InfoButton, ControlInfoPropertyNames.DisplayName, GetResourceString(StrIds.AboutTitle));
            ci.SetPropertyControlValue(PropertyNames.InfoButton, ControlInfoPropertyNames.ButtonText, GetResourceString(StrIds.AboutGotoButton));
            ci.SetPropertyControlValue(PropertyNames.InfoButton, ControlInfoPropertyNames.Description, GetResourceString(StrIds.AboutInstalledVersion));

            #endregion

            if (initialCall)
            {
                initialCall = false;
            }

            // The next OnSetRenderInfo takes over the current button value without reacting, so
            // creating the dialog does not trigger the link.
            ignoreButtons = true;

            return ci;
        }

        protected override void OnCustomizeConfigUIWindowProperties(PropertyCollection props)
        {
            Debug("Paper Kaleidocycles: OnCustomizeConfigUIWindowProperties()");
            // Lets the user resize the dialog window.
            props[ControlInfoPropertyNames.WindowIsSizable].Value = (true);
            base.OnCustomizeConfigUIWindowProperties(props);
        }

        #endregion

        #region Rendering setup - handles the values from the UI and does setup

        /// <summary>
        /// Gap between the four top views and around them, 0.5 cm in pixels, set by
        /// SetRenderInfoAction.
        /// </summary>
        private double designModeObjectDistance = 0;
        /// <summary>
        /// Square frame holding the design shapes; its side is four radii plus three gaps.
        /// </summary>
        private Rectangle designModeWorkRect = new Rectangle();
        /// <summary>
        /// Area right of the work frame for explanations; in Design mode setup reduces its height
        /// to leave room for the example model below it.
        /// </summary>
        private Rectangle designModeTextRect = new Rectangle();
        /// <summary>
        /// Centers of top views A..D in a 2×2 grid, in the order top-left, top-right, bottom-left,
        /// bottom-right; the same index is used as faceId throughout.
        /// </summary>
        private PointF[] designModeCenters = new PointF[4];
        /// <summary>
        /// The design triangle: [1] is the downward apex at the work-frame center, and [0] and [2]
        /// are the upper right and upper left corners.
        /// </summary>
        private PointF[] designModeTriangle = new PointF[3];

        private Bitmap designModeBitmap = null;
        /// <summary>
        /// Bitmap for the mirrored sectors of top views. It is the same as designModeBitmap except
        /// for Escher56, which uses the pre-flipped copy.
        /// </summary>
        private Bitmap designModeBitmapMirrored = null;

        Rectangle outputModeHeaderRect = new Rectangle();
        Rectangle outputModeFooterRect = new Rectangle();

        Bitmap designEscher56BitmapMirrored = null;

        /// <summary>
        /// Small preview model for Design and Output modes; the perspective, front, right and
        /// bottom models fill the four Visualization cells.
        /// </summary>
        private Model3D model3dExample;
        private Model3D model3dPerspective;
        private Model3D model3dFront;
        private Model3D model3dRight;
        private Model3D model3dBottom;

        #region Utility

        /// <summary>
        /// Moves every vertex of a closed polygon, in place, perpendicular to both adjacent edges
        /// by the given distance: each edge is shifted along (dy, -dx) and the shifted edges are
        /// intersected. Whether this grows or shrinks the polygon depends on its winding.
        /// </summary>
        private void PolygonOutset(PointF[] points, float distance)
        {
            int count = points.Length;

            // The original first vertex is saved because points[0] is overwritten in the first
            // pass but is still needed as the successor of the last vertex.
            float firstX = points[0].X;
            float firstY = points[0].Y;

            if (count < 3)
                return;

            float Bx, By, Cx, Cy;

            Cx = points[count - 1].X;
            Cy = points[count - 1].Y;
            float Ax = points[0].X;
            float Ay = points[0].Y;

            // Rolling variables: B is the previous vertex, C the current one and A the next, so
            // every corner is computed from unmodified neighbours.
            int n = 0;
            for (; n < count - 1; n++)
            {
                Bx = Cx;
                By = Cy;
                Cx = Ax;
                Cy = Ay;
                Ax = points[n + 1].X;
                Ay = points[n + 1].Y;
                insetCorner(Bx, By, Cx, Cy, Ax, Ay, ref points[n], distance);
            }
            // The last vertex closes the polygon against the saved first vertex.
            insetCorner(Cx, Cy, Ax, Ay, firstX, firstY, ref points[n], distance);
        }

        /// <summary>
        /// Shifts edge A–B and edge B–C by insetDist along their normals and writes their
        /// intersection to CD. Zero-length edges leave CD unchanged. Example: A (0,0), B (10,0), C
        /// (10,10) and distance 1 move the first edge to y = -1 and the second to x = 11, so CD
        /// becomes (11, -1).
        /// </summary>
        private void insetCorner(float Ax, float Ay, float Bx, float By, float Cx, float Cy, ref PointF CD, float insetDist)
        {
            float tBx = Bx;
            float tBy = By;
            float D1x = Bx;
            float D1y = By;
            float xdif = Bx - Ax;
            float ydif = By - Ay;
            float dist1 = (float)System.Math.Sqrt((double)((xdif * xdif) + (ydif * ydif)));
            float x3dif = Cx - Bx;
            float y3dif = Cy - By;
            float dist2 = (float)System.Math.Sqrt((double)((x3dif * x3dif) + (y3dif * y3dif)));
            if (dist1 == 0 || dist2 == 0)
                return;
            float deltax = (ydif / dist1) * insetDist;
            Ax = Ax + deltax;
            tBx = tBx + deltax;
            float deltay = (-xdif / dist1) * insetDist;
            Ay = Ay + deltay;
            tBy = tBy + deltay;
            deltax = (y3dif / dist2) * insetDist;
            Cx = Cx + deltax;
            D1x = D1x + deltax;
            deltay = (-x3dif / dist2) * insetDist;
            Cy = Cy + deltay;
            D1y = D1y + deltay;
            // When both shifted copies of B coincide the edges are collinear, and that shared
            // point is the answer.
            if ((tBx == D1x) && (tBy == D1y))
            {
                CD.X = tBx;
                CD.Y = tBy;
                return;
            }
            // deltax and deltay are reused as output variables; if the lines do not intersect, CD
            // keeps its previous value.
            if (lineIntersection(Ax, Ay, tBx, tBy, D1x, D1y, Cx, Cy, ref deltax, ref deltay))
            {
                CD.X = deltax;
                CD.Y = deltay;
            }
        }

        /// <summary>
        /// Intersects the infinite line A–B with line C–D. Everything is shifted so A is the origin
        /// and rotated so AB lies on the X axis; the crossing of CD with y = 0 is found there and
        /// rotated back. Returns false for a zero-length segment or when CD is parallel to AB.
        /// </summary>
        bool lineIntersection(float Ax, double Ay, float Bx, double By, float Cx, double Cy, float Dx, double Dy, ref float X, ref float Y)
        {
            double tr;
            if ((Ax == Bx && Ay == By) || (Cx == Dx && Cy == Dy))
                return false;
            Bx -= Ax; By -= Ay;
            Cx -= Ax; Cy -= Ay;
            Dx -= Ax; Dy -= Ay;

            double dist = Math.Sqrt(Bx * Bx + By * By);

            double theCos = Bx / dist;
            double theSin = By / dist;
            tr = Cx * theCos + Cy * theSin; Cy = Cy * theCos - Cx * theSin; Cx = (float)tr;
            tr = Dx * theCos + Dy * theSin; Dy = Dy * theCos - Dx * theSin; Dx = (float)tr;
            // After the rotation, equal Y values mean CD runs parallel to AB and never crosses it.
            if (Cy == Dy)
                return false;
            // k is the X coordinate where CD crosses y = 0. Example: C (2,1) and D (4,-1) give 4 +
            // (2 - 4) × (-1) / (-2) = 3.
            double k = Dx + (Cx - Dx) * Dy / (Dy - Cy);
            X = (float)(Ax + k * theCos);
            Y = (float)(Ay + k * theSin);
            return true;
        }

        #endregion

        private bool defaultDarkExample = false;
        private bool defaultPrintModeAddLogo = false;

        /// <summary>
        /// Builds the small preview model with a fixed view (-25° about Z, then a 63° tilt from
        /// roll (0, 0.7)) and edge length 1, transforms it and sorts its faces. Callers then scale
        /// and move it in pixel space, because its vertices are already transformed.
        /// </summary>
        private void CreateExampleModel()
        {
            double rotateZ = -25;
            double rollX = 0;
            double rollY = 0.7;
            double cycleDeg = 0;

            model3dExample = new Model3D();
            model3dExample.viewName = "";
            model3dExample.viewCenterX = 0;
            model3dExample.viewCenterY = 0;
            model3dExample.viewW = 0;
            model3dExample.m3d = new Matrix3D();
            model3dExample.m3d.RotateZ(Deg2Rad(rotateZ));
            propRollY = -propRollY;
            double rotAngle = Rad2Deg(Math.Atan2(rollY, rollX));
            Debug("Distance x=" + rollX + " y=" + rollY + " angle=" + rotAngle);
            // The tilt axis lies in the XY plane, perpendicular to the roll direction; roll (0,
            // 0.7) has angle 90°, so the axis points along negative X.
            Point3D rotUVec = new Point3D(Math.Cos(Deg2Rad(rotAngle + 90)), Math.Sin(Deg2Rad(rotAngle + 90)), 0);
            double dd = Math.Sqrt(rollX * rollX + rollY * rollY);
            // The tilt is 90° per unit of roll length, capped at 180°; 0.7 gives 63°.
            rotAngle = 90 * dd;
            if (rotAngle > 180)
                rotAngle = 180;
            model3dExample.m3d.RotateAtUnitVector(rotUVec, Deg2Rad(rotAngle));
            // Flipping Y turns the math orientation, with Y up, into image orientation, with Y
            // down.
            model3dExample.m3d.Scale(1, -1, 1);
            // Edge length 1 here; the caller scales the result in pixel space afterwards.
            CreateFacesOfAKaleidocycle(model3dExample, (int)propModelChoice, 1, cycleDeg);
            model3dExample.m3d.TransformPoints(model3dExample.vertices);
            model3dExample.SortFaces(model3dExample.faces, model3dExample.vertices, out model3dExample.sortedFaces, out model3dExample.normals, out model3dExample.ds);
        }

        /// <summary>
        /// Does all per-settings setup. It converts sizes to pixels, lays out the work and text
        /// areas, positions the design shapes, picks the template bitmaps and builds the models
        /// needed by the current mode. Returns IsCancelRequested: true means setup stopped, and the
        /// caller then skips the base call.
        /// </summary>
        private bool SetRenderInfoAction(RenderArgs dstArgs, RenderArgs srcArgs)
        {
            propUseExampleAsSrc = propModeChoice != ModeChoiceList.Design && propTemplateChoice != TemplateChoiceList.Empty;

            switch (propUnitChoice)
            {
                default:
                case UnitChoiceList.Pixel: propFactor = 1; break;
                case UnitChoiceList.Inch: propFactor = propUnitDPI; break;
                // Example: 96 DPI gives 37.8 pixels per cm.
                case UnitChoiceList.Cm: propFactor = propUnitDPI / 2.54f; break;
            }
            // From here on, every length is in pixels.
            propModelRadiusU = propModelRadiusUBase * propFactor;
            propPaperBorder = propPaperBorderBase * propFactor;

            int n = (int)propModelChoice;
            double outerRadius = propModelRadiusU;
            double paperBorder = propPaperBorder;

            // The ah used for top views, computed as radius / 2 × tan(360°/n). Example: n = 6 and
            // a radius of 151.2 px give about 130.9 px.
            double diagonalU = outerRadius / 2 * Math.Tan(Deg2Rad(360d / n));

            // Temporary Graphics on the destination surface, used only for text measurement during
            // layout.
            Graphics g = new RenderArgs(dstArgs.Surface).Graphics;

            string messageN = N2String(n);
            Font fontN = new Font("Arial", Cm2Point(g, defaultPaperBorder));
            RectangleF boundsN = StringGetBounds(g, fontN, messageN);
            // Same header layout as OutputModeDrawHeader: y is the title baseline plus a 0.4 cm
            // gap, and the work area starts there.
            float topN = (float)(propPaperBorder - boundsN.Top);
            float yN = topN + GetBaselineOffset(g, fontN);
            float y = yN + (float)Cm2Pixel(defaultHeaderAndFooterDistance);
            designModeObjectDistance = Cm2Pixel(0.5);
            // The work area is square: four radii and three gaps of 0.5 cm, enough for the 2×2 top
            // views. At 96 DPI with a radius of 151.2 px that is about 661 px.
            designModeWorkRect = new Rectangle((int)paperBorder, (int)y, (int)(outerRadius * 4 + designModeObjectDistance * 3), (int)(outerRadius * 4 + designModeObjectDistance * 3));
            // The text area takes the width left to the right of the work area, minus a border on
            // each side.
            designModeTextRect = new Rectangle((int)(designModeWorkRect.Right + propPaperBorder), designModeWorkRect.Top, (int)(dstArgs.Bounds.Width - designModeWorkRect.Right - 2 * propPaperBorder), designModeWorkRect.Height);

            switch (propDesignChoice)
            {
                case DesignChoiceList.BasedOnMirroring:
                case DesignChoiceList.BasedOnRotating:
                    // Equilateral triangle with side equal to the outer radius: height √0.75 × r,
                    // apex [1] at the work-area center and the top edge above it.
                    double hDst = Math.Sqrt(0.75) * outerRadius;
                    double xCenterDst = designModeWorkRect.Left + designModeWorkRect.Width / 2;
                    double yCenterDst = designModeWorkRect.Top + designModeWorkRect.Height / 2;
                    designModeTriangle[0].X = (float)(xCenterDst + outerRadius / 2); designModeTriangle[0].Y = (float)(yCenterDst - hDst);
                    designModeTriangle[1].X = (float)(xCenterDst);                   designModeTriangle[1].Y = (float)(yCenterDst);
                    designModeTriangle[2].X = (float)(xCenterDst - outerRadius / 2); designModeTriangle[2].Y = (float)(yCenterDst - hDst);
                    break;

                case DesignChoiceList.BasedOnTopViews:
                    // Centers sit one radius plus one gap inside the work area and 2r plus one gap
                    // apart.
                    designModeCenters[0].X = (float)(paperBorder + designModeObjectDistance + outerRadius);
                    designModeCenters[0].Y = (float)(y + designModeObjectDistance + outerRadius);
                    designModeCenters[1].X = designModeCenters[0].X + (float)(outerRadius + designModeObjectDistance + outerRadius);
                    designModeCenters[1].Y = designModeCenters[0].Y;
                    designModeCenters[2].X = designModeCenters[0].X;
                    designModeCenters[2].Y = designModeCenters[0].Y + (float)(outerRadius + designModeObjectDistance + outerRadius);
                    designModeCenters[3].X = designModeCenters[1].X;
                    designModeCenters[3].Y = designModeCenters[2].Y;
                    break;
            }

            // Bitmaps are needed when the design itself is shown, or when a template will be drawn
            // into exampleSrc.
            if (propModeChoice == ModeChoiceList.Design || propUseExampleAsSrc)
            {
                switch (propTemplateChoice)
                {
                    default:
                        designModeBitmap = GetDesignBitmap(propTemplateChoice);
                        designModeBitmapMirrored = designModeBitmap;
                        break;
                    case TemplateChoiceList.Escher56:
                        designModeBitmap = GetDesignBitmap(propTemplateChoice);
                        designModeBitmapMirrored = designEscher56BitmapMirrored;
                        break;
                }
            }

            RectangleF sizeN;
            float sizeScaleN;
            Matrix3D mN;
            switch (propModeChoice)
            {
                case ModeChoiceList.Design:
                    // Create the three-dimensional model
                    CreateExampleModel();

                    sizeN = model3dExample.BoundsXY();
                    // The model has to fit the text area's width and a third of its height.
                    sizeScaleN = Math.Min(designModeTextRect.Width, designModeTextRect.Height / 3); // match into 1 third of width -> 3 separated ngons
                    mN = new Matrix3D();
                    // Scales by width only; the height follows from the model's aspect ratio.
                    mN.Scale(sizeScaleN / sizeN.Width);
                    mN.TransformPoints(model3dExample.vertices);
                    sizeN = model3dExample.BoundsXY();
                    mN.Reset();
                    // Aligns the model's lower right corner with the lower right corner of the
                    // text area.
                    mN.Translate(designModeTextRect.Right - sizeN.Right, designModeTextRect.Bottom - sizeN.Bottom, 0);
                    mN.TransformPoints(model3dExample.vertices);

                    // Shrinks the text area so the explanations stay above the model.
                    designModeTextRect.Height -= (int)(sizeN.Height + propPaperBorder);

                    if (IsCancelRequested)
                        return (false);
                    break;

                case ModeChoiceList.Output:
                    outputModeHeaderRect.X = (int)(propPaperBorder);
                    outputModeHeaderRect.Y = (int)(propPaperBorder);
                    outputModeHeaderRect.Width = (int)(dstArgs.Bounds.Width - 2 * propPaperBorder);
                    fontN = new Font("Arial", Cm2Point(g, defaultPaperBorder));
                    boundsN = StringGetBounds(g, fontN, messageN);
                    // The header is as tall as the title's baseline offset, so the title drawn
                    // bottom-left at its bottom edge sits on the baseline.
                    outputModeHeaderRect.Height = (int)GetBaselineOffset(g, fontN);

                    double distN2 = Cm2Pixel(0.2);

                    outputModeFooterRect = outputModeHeaderRect;
                    // Provisional footer position below the net, which is 2.5 radii tall; it is
                    // replaced below by bottom alignment.
                    outputModeFooterRect.Y += (int)(2.5 * outerRadius + Cm2Pixel(defaultHeaderAndFooterDistance));
                    // Footer square side: the space below the net, but no more than the width
                    // allows for 2.5 squares (top views plus instructions) and one more for the 3D
                    // view. Example: 1123 px width, 30 px border and 7.6 px gaps give (1123 -
                    // 75.5) / 3.5 ≈ 299.
                    double distUS = dstArgs.Bounds.Height - outputModeFooterRect.Y - propPaperBorder;
                    double tw = 2 * propPaperBorder + distN2 + (defaultAdd3DView ? distN2 : 0);
                    double distRU = dstArgs.Bounds.Width - tw;
                    if (distUS > distRU / (2.5 + (defaultAdd3DView ? 1 : 0)))
                        distUS = distRU / (2.5 + (defaultAdd3DView ? 1 : 0));
                    outputModeFooterRect.Y = (int)(dstArgs.Bounds.Height - distUS - propPaperBorder);
                    outputModeFooterRect.Height = (int)distUS;

                    CreateExampleModel();
                    sizeN = model3dExample.BoundsXY();
                    // Fits the model into the footer square minus 0.2 cm margins, keeping its
                    // aspect ratio.
                    sizeScaleN = Math.Min((float)((outputModeFooterRect.Height - 2 * distN2)) / sizeN.Width, (float)((outputModeFooterRect.Height - 2 * distN2)) / sizeN.Height);
                    mN = new Matrix3D();
                    mN.Scale(sizeScaleN);
                    mN.TransformPoints(model3dExample.vertices);
                    sizeN = model3dExample.BoundsXY();
                    mN.Reset();
                    // Centers the model inside the square at the right end of the footer.
                    mN.Translate(outputModeFooterRect.Right - sizeN.Right - (distUS - sizeN.Width) / 2, outputModeFooterRect.Bottom - sizeN.Bottom - (distUS - sizeN.Height) / 2, 0);
                    mN.TransformPoints(model3dExample.vertices);

                    // Maps each visible face to its part of the design, so the 3D preview shows
                    // the texture.
                    model3dExample.CalcMatricesForFaces(n, outerRadius, diagonalU, propDesignChoice, designModeCenters, designModeTriangle);

                    break;

                case ModeChoiceList.Visualization:
                    Rectangle src3dDrawAreaN = dstArgs.Surface.Bounds;
                    // Each of the four views gets a square cell half the image height wide:
                    // perspective at top left, right view at top right, front at bottom left and
                    // bottom view at bottom right.
                    int incrementN = src3dDrawAreaN.Height / 2;

                    // Cycle state as a fraction of a full turn in [0, 1); for example, -90° shows
                    // t = 0.75.
                    double tRadN = ((propCycleDeg >= 0) ? propCycleDeg : (360 + propCycleDeg)) / 360;

                    model3dPerspective = new Model3D();
                    model3dPerspective.viewName = GetResourceString(StrIds.RotatableView) + "\n(t=" + (tRadN).ToString("0.###") + ")";
                    model3dPerspective.viewCenterX = incrementN / 2;
                    model3dPerspective.viewCenterY = incrementN / 2;
                    model3dPerspective.viewW = incrementN - (int)Cm2Pixel(0.1);
                    model3dPerspective.m3d = new Matrix3D();
                    model3dPerspective.m3d.RotateZ(Deg2Rad(propRotateZ));
                    // Negated in place; OnSetRenderInfo reloads the value before every setup, so
                    // the negation is not applied twice.
                    propRollY = -propRollY;
                    double rotAngle1 = Rad2Deg(Math.Atan2(propRollY, propRollX));
                    Debug("Distance x=" + propRollX + " y=" + propRollY + " angle=" + rotAngle1);
                    // The axis is perpendicular to the pan direction. Example: pan (1, 0) gives
                    // angle 0, axis (0, 1, 0) and a 90° tilt.
                    Point3D rotUVec1 = new Point3D(Math.Cos(Deg2Rad(rotAngle1 + 90)), Math.Sin(Deg2Rad(rotAngle1 + 90)), 0);
                    double dd = Math.Sqrt(propRollX * propRollX + propRollY * propRollY);
                    rotAngle1 = 90 * dd;
                    if (rotAngle1 > 180)
                        rotAngle1 = 180;
                    model3dPerspective.m3d.RotateAtUnitVector(rotUVec1, Deg2Rad(rotAngle1));
                    model3dPerspective.m3d.Scale(1, -1, 1);
                    // The translation comes last, so the model's origin lands on the cell center.
                    model3dPerspective.m3d.Translate(model3dPerspective.viewCenterX, model3dPerspective.viewCenterY, 0);
                    // Unlike the example model, these views are built at full pixel size, with the
                    // same radius as the net.
                    CreateFacesOfAKaleidocycle(model3dPerspective, n, propModelRadiusU, propCycleDeg);
                    model3dPerspective.m3d.TransformPoints(model3dPerspective.vertices);
                    model3dPerspective.SortFaces(model3dPerspective.faces, model3dPerspective.vertices, out model3dPerspective.sortedFaces, out model3dPerspective.normals, out model3dPerspective.ds);
                    model3dPerspective.CalcMatricesForFaces(n, outerRadius, diagonalU, propDesignChoice, designModeCenters, designModeTriangle);
                    model3dPerspective.showBackground = model3dPerspective.showName = model3dPerspective.showAxes = true;

                    // Cancellation is checked between the four views, so a settings change can
                    // stop the remaining work early.
                    if (IsCancelRequested)
                        return (false);

                    model3dFront = new Model3D();
                    model3dFront.viewName = GetResourceString(StrIds.FrontView);
                    model3dFront.viewCenterX = incrementN / 2;
                    model3dFront.viewCenterY = incrementN + incrementN / 2;
                    model3dFront.viewW = incrementN - (int)Cm2Pixel(0.1);
                    model3dFront.m3d = new Matrix3D();
                    // The front view turns -90° about X; the right view below turns about Y, and
                    // the bottom view 180° about Y.
                    model3dFront.m3d.RotateXYZ(Deg2Rad(-90), 0, 0);
                    model3dFront.m3d.Scale(1, -1, 1);
                    model3dFront.m3d.Translate(model3dFront.viewCenterX, model3dFront.viewCenterY, 0);
                    CreateFacesOfAKaleidocycle(model3dFront, n, propModelRadiusU, propCycleDeg);
                    model3dFront.m3d.TransformPoints(model3dFront.vertices);
                    model3dFront.SortFaces(model3dFront.faces, model3dFront.vertices, out model3dFront.sortedFaces, out model3dFront.normals, out model3dFront.ds);
                    model3dFront.CalcMatricesForFaces(n, outerRadius, diagonalU, propDesignChoice, designModeCenters, designModeTriangle);
                    model3dFront.showBackground = model3dFront.showName = model3dFront.showAxes = true;

                    if (IsCancelRequested)
                        return (false);

                    model3dRight = new Model3D();
                    model3dRight.viewName = GetResourceString(StrIds.RightView);
                    model3dRight.viewCenterX = incrementN + incrementN / 2;
                    model3dRight.viewCenterY = incrementN / 2;
                    model3dRight.viewW = incrementN - (int)Cm2Pixel(0.1);
                    model3dRight.m3d = new Matrix3D();
                    model3dRight.m3d.RotateXYZ(0, Deg2Rad(-90), 0);
                    model3dRight.m3d.Scale(1, -1, 1);
                    model3dRight.m3d.Translate(model3dRight.viewCenterX, model3dRight.viewCenterY, 0);
                    CreateFacesOfAKaleidocycle(model3dRight, n, propModelRadiusU, propCycleDeg);
                    model3dRight.m3d.TransformPoints(model3dRight.vertices);
                    model3dRight.SortFaces(model3dRight.faces, model3dRight.vertices, out model3dRight.sortedFaces, out model3dRight.normals, out model3dRight.ds);
                    model3dRight.CalcMatricesForFaces(n, outerRadius, diagonalU, propDesignChoice, designModeCenters, designModeTriangle);
                    model3dRight.showBackground = model3dRight.showName = model3dRight.showAxes = true;

                    if (IsCancelRequested)
                        return (false);

                    model3dBottom = new Model3D();
                    model3dBottom.viewName = GetResourceString(StrIds.BottomView);
                    model3dBottom.viewCenterX = incrementN + incrementN / 2;
                    model3dBottom.viewCenterY = incrementN + incrementN / 2;
                    model3dBottom.viewW = incrementN - (int)Cm2Pixel(0.1);
                    model3dBottom.m3d = new Matrix3D();
                    model3dBottom.m3d.RotateXYZ(0, Deg2Rad(180), 0);
                    model3dBottom.m3d.Scale(1, -1, 1);
                    model3dBottom.m3d.Translate(model3dBottom.viewCenterX, model3dBottom.viewCenterY, 0);
                    CreateFacesOfAKaleidocycle(model3dBottom, n, propModelRadiusU, propCycleDeg);
                    model3dBottom.m3d.TransformPoints(model3dBottom.vertices);
                    model3dBottom.SortFaces(model3dBottom.faces, model3dBottom.vertices, out model3dBottom.sortedFaces, out model3dBottom.normals, out model3dBottom.ds);
                    model3dBottom.CalcMatricesForFaces(n, outerRadius, diagonalU, propDesignChoice, designModeCenters, designModeTriangle);
                    model3dBottom.showBackground = model3dBottom.showName = model3dBottom.showAxes = true;

                    if (IsCancelRequested)
                        return (false);
                    break;
            }

            g.Dispose();
            return (IsCancelRequested);
        }

        /// <summary>
        /// Called when the settings change. It copies every property into its field, opens the link
        /// on an info-button click, runs SetRenderInfoAction and, when needed, renders the built-in
        /// template into exampleSrc, the surface rendering then reads instead of the layer.
        /// </summary>
        protected override void OnSetRenderInfo(
			PropertyBasedEffectConfigToken newToken, 
			RenderArgs dstArgs, 
			RenderArgs srcArgs)
        {
            Debug("Paper Kaleidocycles: OnSetRenderInfo() {");

            propModeChoice = (ModeChoiceList)((Property<object>)newToken.GetProperty<StaticListChoiceProperty>(PropertyNames.ModeChoice)).Value;
            propDesignChoice = (DesignChoiceList)((Property<object>)newToken.GetProperty<StaticListChoiceProperty>(PropertyNames.DesignChoice)).Value;
            propTemplateChoice = (TemplateChoiceList)((Property<object>)newToken.GetProperty<StaticListChoiceProperty>(PropertyNames.TemplateChoice)).Value;
            propModelChoice = (ModelChoiceList)((Property<object>)newToken.GetProperty<StaticListChoiceProperty>(PropertyNames.ModelChoice)).Value;
            propModelRadiusUBase = ((Property<double>)newToken.GetProperty<DoubleProperty>(PropertyNames.ModelRadiusU)).Value;
            propCycleDeg = ((Property<double>)newToken.GetProperty<DoubleProperty>(PropertyNames.CycleDeg)).Value;
            propRollXY = ((Property<Pair<double, double>>)newToken.GetProperty<DoubleVectorProperty>(PropertyNames.RollXY)).Value;
            // The ±0.02 dead zone puts a centered pan control exactly at zero tilt.
            propRollX = (Math.Abs(propRollXY.First) <= 0.02) ? 0 : propRollXY.First;  // needed because of wrong return in PanControl etc.
            propRollY = (Math.Abs(propRollXY.Second) <= 0.02) ? 0 : propRollXY.Second;
            propRotateZ = ((Property<double>)newToken.GetProperty<DoubleProperty>(PropertyNames.RotateZDeg)).Value;
            propPaperBorderBase = ((Property<double>)newToken.GetProperty<DoubleProperty>(PropertyNames.PaperBorder)).Value;
            propUnitChoice = (UnitChoiceList)((Property<object>)newToken.GetProperty<StaticListChoiceProperty>(PropertyNames.UnitChoice)).Value;
            propUnitDPI = ((Property<int>)newToken.GetProperty<Int32Property>(PropertyNames.UnitDPI)).Value;
            // The byte cast keeps the value, because the property is limited to 0..255.
            byte anInfoButton = (byte)((Property<int>)newToken.GetProperty<Int32Property>(PropertyNames.InfoButton)).Value;
            // Any later change of the counter counts as a click; a Win32Exception from starting
            // the link is caught and ignored.
            if (!ignoreButtons && propInfoButton != anInfoButton)
                try
                {
                    Debug("Execute '" + PLUGIN_HOME_LINK + "'");
                    Process.Start(PLUGIN_HOME_LINK);
                }
                catch (Win32Exception)
                { }
            propInfoButton = anInfoButton;
            ignoreButtons = false;
            #region Special pre-Render preparations

            bool ret = SetRenderInfoAction(dstArgs, srcArgs);
            // The example source is rebuilt on every settings change at the size of the source
            // layer, and the previous surface is disposed first.
            if (propUseExampleAsSrc)
            {
                if (exampleSrc != null)
                {
                    exampleSrc.Dispose();
                }
                exampleSrc = new Surface(srcArgs.Width, srcArgs.Height);
                Graphics g = new RenderArgs(exampleSrc).Graphics;
                // The same ah as diagonalU in SetRenderInfoAction.
                double tanRad = propModelRadiusU / 2 * Math.Tan(Deg2Rad(360d / (int)(propModelChoice)));
                // Draws the chosen template at the same positions the design would occupy, so the
                // warps that read the design positions find it in exampleSrc.
                ExampleDrawView(g, (int)propModelChoice, propModelRadiusU, tanRad, propDesignChoice, propTemplateChoice, dstArgs.Surface.Bounds);
                g.Dispose();
            }
            #endregion

            Debug("Paper Kaleidocycles: OnSetRenderInfo() } " + (ret ? "canceled" : ""));
            // The base call is made only when setup was not canceled.
            if (!ret)
                base.OnSetRenderInfo(newToken, dstArgs, srcArgs);
		}

		#endregion



		#region Rendering drawing utilities

		/// <summary>
		/// Pixel-by-pixel copy of rect from src to dst; both surfaces must cover rect.
		/// </summary>
		private void CopyBackground(Surface dst, Surface src, Rectangle rect)
		{
			for (int y = rect.Top; y < rect.Bottom; y++)
			{
				for (int x = rect.Left; x < rect.Right; x++)
				{
					dst[x,y] = src[x,y];
				}
			}
		}

		/// <summary>
		/// Writes fillColor to every pixel of rect directly, without blending.
		/// </summary>
		private void FillBackground(Surface dst, Rectangle rect, ColorBgra fillColor)
		{
			for (int y = rect.Top; y < rect.Bottom; y++)
			{
				for (int x = rect.Left; x < rect.Right; x++)
				{
					dst[x,y] = fillColor;
				}
			}
		}

		/// <summary>
		/// Normalizes fully transparent pixels to ColorBgra.Transparent, clearing any color
		/// channels that antialiased drawing left in them.
		/// </summary>
		private void RepairBackground(Surface dst, Rectangle rect)
		{
			for (int y = rect.Top; y < rect.Bottom; y++)
			{
				for (int x = rect.Left; x < rect.Right; x++)
				{
					if (dst[x,y].A == 0)
						dst[x,y] = ColorBgra.Transparent;
				}
			}
		}

        /// <summary>
        /// Fills and then outlines the triangle; a null brush or pen skips that part.
        /// </summary>
        private void DrawTriangle(System.Drawing.Graphics g, System.Drawing.Pen pen, double x1, double y1, double x2, double y2, double x3, double y3, Brush brush)
        {
            System.Drawing.PointF[] points = new System.Drawing.PointF[] { new System.Drawing.PointF((float)x1, (float)y1), new System.Drawing.PointF((float)x2, (float)y2), new System.Drawing.PointF((float)x3, (float)y3) };
            if (brush != null)
                g.FillPolygon(brush, points);
            if (pen != null)
                g.DrawPolygon(pen, points);
        }
        
        private void DrawTriangle(System.Drawing.Graphics g, System.Drawing.Pen pen, double x1, double y1, double x2, double y2, double x3, double y3)
        {
            DrawTriangle(g, pen, x1, y1, x2, y2, x3, y3, null);
        }
        
        /// <summary>
        /// Draws n triangles side by side, each ah wide, starting at sx and alternating orientation
        /// through the low bit of mode. An even mode points the triangle left, with its vertical
        /// side at sx + ah; an odd mode points it right. mode &amp; ~1 picks the shape: 2 draws
        /// only the lower half, 4 only the upper half, and any other value the full triangle of
        /// height a.
        /// </summary>
        private void DrawTriangleStrip(System.Drawing.Graphics g, System.Drawing.Pen pen, double sx, double sy, double a, double ah, int n, int mode, Brush brush)
        {
            while (n > 0)
            {
                if ((mode & 1) == 0)
                {
                    switch (mode)
                    {
                        case 2: DrawTriangle(g, pen, sx, sy + a / 2, sx + ah, sy + a / 2, sx + ah, sy + a, brush); break;
                        default:
                        case 3: DrawTriangle(g, pen, sx, sy + a / 2, sx + ah, sy, sx + ah, sy + a, brush); break;
                        case 4: DrawTriangle(g, pen, sx, sy + a / 2, sx + ah, sy, sx + ah, sy + a / 2, brush); break;
                    }
                }
                else
                {
                    switch (mode & ~1)
                    {
                        case 2: DrawTriangle(g, pen, sx, sy + a / 2, sx, sy + a, sx + ah, sy + a / 2, brush); break;
                        default:
                        case 3: DrawTriangle(g, pen, sx, sy, sx, sy + a, sx + ah, sy + a / 2, brush); break;
                        case 4: DrawTriangle(g, pen, sx, sy, sx, sy + a / 2, sx + ah, sy + a / 2, brush); break;
                    }
                }
                // Flips the orientation and moves one column right for the next triangle.
                mode ^= 1;
                sx += ah;
                n--;
            }
        }

        private void DrawTriangleStrip(System.Drawing.Graphics g, System.Drawing.Pen pen, double sx, double sy, double a, double ah, int n, int mode)
        {
            DrawTriangleStrip(g, pen, sx, sy, a, ah, n, mode, null);
        }

        /// <summary>
        /// Draws a zigzag of n segments between heights sy and sy + a/2, each ah wide; the low bit
        /// of mode picks whether the first segment descends or rises.
        /// </summary>
        private void DrawLineStrip(System.Drawing.Graphics g, System.Drawing.Pen pen, double sx, double sy, double a, double ah, int n, int mode)
        {
            while (n > 0)
            {
                if ((mode & 1) == 0)
                {
                    g.DrawLine(pen, (float)sx, (float)sy, (float)(sx + ah), (float)(sy + a / 2));
                }
                else
                {
                    g.DrawLine(pen, (float)sx, (float)(sy + a / 2), (float)(sx + ah), (float)sy);
                }
                mode ^= 1;
                sx += ah;
                n--;
            }
        }

        /// <summary>
        /// Draws short marks from (sx, sy) in the flagged directions. The slanted marks follow the
        /// triangle edges, moving ah horizontally per a/2 vertically, so they extend the net's
        /// diagonal lines.
        /// </summary>
        private void DrawMarker(System.Drawing.Graphics g, System.Drawing.Pen pen, double sx, double sy, double a, double ah, int directions, double length)
        {
            if ((directions & 0x02) != 0)   // above
                g.DrawLine(pen, (float)sx, (float)sy, (float)sx, (float)(sy - length));
            if ((directions & 0x01) != 0)
                g.DrawLine(pen, (float)sx, (float)sy, (float)(sx - length * ah / (a / 2)), (float)(sy - length));
            if ((directions & 0x04) != 0)
                g.DrawLine(pen, (float)sx, (float)sy, (float)(sx + length * ah / (a / 2)), (float)(sy - length));
            if ((directions & BottomCenter) != 0)
                g.DrawLine(pen, (float)sx, (float)sy, (float)sx, (float)(sy + length));
            if ((directions & BottomLeft) != 0)
                g.DrawLine(pen, (float)sx, (float)sy, (float)(sx - length * ah / (a / 2)), (float)(sy + length));
            if ((directions & BottomRight) != 0)
                g.DrawLine(pen, (float)sx, (float)sy, (float)(sx + length * ah / (a / 2)), (float)(sy + length));
        }

        /// <summary>
        /// Places a marker every 2 × ah; n counts triangle columns and drops by 2 per marker, so n
        /// = 6 draws three markers and n = 4 draws two.
        /// </summary>
        private void DrawMarkerStrip(System.Drawing.Graphics g, System.Drawing.Pen pen, double sx, double sy, double a, double ah, int n, int directions, double length)
        {
            while (n > 0)
            {
                DrawMarker(g, pen, (float)sx, (float)sy, a, ah, directions, length);
                sx += 2 * ah; n -= 2;
            }
        }

        /// <summary>
        /// Fills one rhombus of the net with two adjacent sectors of a top view; the rhombus has
        /// top, right, bottom and left corners around a vertical diagonal of length a. The top,
        /// right and bottom corners are mapped to the view center, a point ahSrc off the middle of
        /// the sector radius, and the outer corner at distance a. The left corner then lands on the
        /// mirror point across that radius, so one affine map covers both triangles.
        /// </summary>
        private void WarpBiTriangle(Graphics g, Pen pen, double a, Surface dst, double centerDstX, double centerDstY, double ahDst, Surface src, PointF centerSrc, double ahSrc, Rectangle clipRect, double angleDstToSrc)
        {
            PointF[] dstPoints = new PointF[4];
            dstPoints[0].X = (float)centerDstX;
            dstPoints[0].Y = (float)centerDstY;

            dstPoints[1].X = (float)(centerDstX + ahDst);
            dstPoints[1].Y = (float)(centerDstY + a / 2);

            dstPoints[2].X = (float)centerDstX;
            dstPoints[2].Y = (float)(centerDstY + a);

            dstPoints[3].X = (float)(centerDstX - ahDst);
            dstPoints[3].Y = (float)(centerDstY + a / 2);

            GraphicsPath path = new GraphicsPath();
            path.AddPolygon(dstPoints);

            // Direction of the sector radius in the source: 90° minus angleDstToSrc. Example: 180°
            // gives -90°, straight up on screen.
            double angleSrcToDst = -(angleDstToSrc - 90);
            PointF[] srcPoints = new PointF[3];
            srcPoints[0] = centerSrc;
            PointFromCenterDegF(ref srcPoints[2], centerSrc, angleSrcToDst, a);
            PointFromCenterDegF(ref srcPoints[1], (centerSrc.X + srcPoints[2].X) / 2, (centerSrc.Y + srcPoints[2].Y) / 2, (float)(angleSrcToDst - 90), (float)ahSrc);
            // Only the first three of the four dstPoints enter the mapping; the fourth is covered
            // by the same affine map.
            Matrix matrix = GetMappingMatrix(dstPoints, srcPoints);
            if (matrix == null)
                return;
            GetBilinearPolygonSamples(g, src, dst, dstPoints, clipRect, matrix);
        }

        /// <summary>
        /// Fills one row of the net from a top view with n/2 rhombi, placed at x = left + ah × (i +
        /// 1) for even i, each taking the next two sectors around the view. An odd faceId starts
        /// one sector later, matching the turned outline of views B and D. Rows lying entirely
        /// above or below the clip are skipped.
        /// </summary>
        private void WarpNgonToStrip(Graphics g, Pen pen, int n, double a, Surface dst, double stripLeftDst, double stripTopDst, double ahDst, Surface src, PointF centerSrc, double ahSrc, int faceId, Rectangle clipRect)
        {
            if ((stripTopDst + a) <= clipRect.Top)
                return;
            if (stripTopDst >= clipRect.Bottom)
                return;

            double tRad = 360d / n;
            double bRad = 90 + ((faceId % 2 == 0) ? 0 : tRad);
            for (int i = 0; i < n; i += 2)
            {
                // For i = 0 and an even faceId the angle is 180°; each rhombus then advances two
                // sectors, 2 × 360/n.
                double angleDstToSrc = 90 + bRad + tRad * i;
                WarpBiTriangle(g, pen, a, dst, stripLeftDst + ahDst * (((i + 1))), stripTopDst, ahDst, src, centerSrc, ahSrc, clipRect, angleDstToSrc);
            }
        }

        /// <summary>
        /// Fills a row of n alternating triangles from the same design triangle: even columns point
        /// left, with the vertical side at the right, and odd columns point right. mirror swaps
        /// corners 0 and 2 of the even triangles, so neighbours show the design reflected instead
        /// of rotated.
        /// </summary>
        private void WarpTriangleToStrip(Graphics g, Pen pen, int n, double a, Surface dst, double stripLeftDst, double stripTopDst, double ahDst, Surface src, PointF[] triangleSrc, int faceId, Rectangle clipRect, bool mirror)
        {
            if ((stripTopDst + a) <= clipRect.Top)
                return;
            if (stripTopDst >= clipRect.Bottom)
                return;

            PointF[] dstPoints = new PointF[3];
            for (int i = 0; i < n; i++)
            {
                if (i % 2 == 0)
                {
                    dstPoints[mirror ? 2 : 0].X = (float)(stripLeftDst + ahDst * (i));
                    dstPoints[mirror ? 2 : 0].Y = (float)(stripTopDst + a / 2);
                    dstPoints[1].X = (float)(stripLeftDst + ahDst * (i) + ahDst);
                    dstPoints[1].Y = (float)(stripTopDst);
                    dstPoints[mirror ? 0 : 2].X = (float)(stripLeftDst + ahDst * (i) + ahDst);
                    dstPoints[mirror ? 0 : 2].Y = (float)(stripTopDst + a);
                }
                else
                {
                    dstPoints[0].X = (float)(stripLeftDst + ahDst * (i));
                    dstPoints[0].Y = (float)(stripTopDst + a);
                    dstPoints[1].X = (float)(stripLeftDst + ahDst * (i));
                    dstPoints[1].Y = (float)(stripTopDst);
                    dstPoints[2].X = (float)(stripLeftDst + ahDst * (i) + ahDst);
                    dstPoints[2].Y = (float)(stripTopDst + a / 2);
                }
                Matrix matrix = GetMappingMatrix(dstPoints, triangleSrc);
                if (matrix != null)
                {
                    GetBilinearPolygonSamples(g, src, dst, dstPoints, clipRect, matrix);
                }
            }
        }


        /// <summary>
        /// Redraws a large source top view into a smaller destination view using a uniform scale k
        /// = aSrc / aDst and a translation that sends centerDst to centerSrc, then adds the view's
        /// lines. Views lying entirely outside the clip vertically are skipped.
        /// </summary>
        private void WarpNgonToNgon(Graphics g, int n, Surface dst, PointF centerDst, float aDst, Surface src, PointF centerSrc, float aSrc, int faceId, Rectangle clipRect)
        {
            if ((centerDst.Y + aDst) <= clipRect.Top)
                return;
            if (centerDst.Y - aDst >= clipRect.Bottom)
                return;

			double angleDeg = 360d / n;
			double startDeg = 90 + ((faceId % 2 == 0) ? 0 : angleDeg);
			PointF[] ngonSrc = PolygonStar(n, centerDst.X, centerDst.Y, aDst, -1, startDeg);
			// Example: aSrc 151 and aDst 50 give k = 3.02; a destination point 10 px right of
			// centerDst samples 30.2 px right of centerSrc.
			float k = aSrc / aDst;
			Matrix mSrc = new Matrix();
			float centerSrcK_X = centerDst.X * k;
			float centerSrcK_Y = centerDst.Y * k;
			mSrc.Scale(k, k, MatrixOrder.Append);
			mSrc.Translate(centerSrc.X - centerSrcK_X, centerSrc.Y - centerSrcK_Y, MatrixOrder.Append);
			GetBilinearPolygonSamples(g, src, dst, ngonSrc, clipRect, mSrc);
            // The lines are drawn over the copied image, using the destination outline.
            DrawNgonHeightLines(g, centerDst, ngonSrc, false);
        }

        /// <summary>
        /// Rebuilds a small top view from the design triangle. It places n triangles around
        /// centerDst that reach alternately the long radius aDst and the short radius aDstCos, as
        /// PolygonStar does, and maps each one to triangleSrc; mirror reverses the corner order of
        /// the odd sectors.
        /// </summary>
        private void WarpTriangleToNgon(Graphics g, int n, Surface dst, PointF centerDst, float aDst, Surface src, PointF[] triangleSrc, int faceId, Rectangle clipRect, bool mirror)
        {
            if ((centerDst.Y + aDst) <= clipRect.Top)
                return;
            if (centerDst.Y - aDst >= clipRect.Bottom)
                return;

            double angleDeg = 360d / n;
            double startDeg = 90 + ((faceId % 2 == 0) ? 0 : angleDeg);

            // Short radius of the star: equal to aDst for n = 6, a regular hexagon, and about 0.71
            // × aDst for n = 8.
            double aDstCos = aDst / 2 / Math.Cos(Deg2Rad(angleDeg));
            PointF[] ngonDst = PolygonStar(n, centerDst.X, centerDst.Y, aDst, -1, startDeg);

            PointF[] pointsDst = new PointF[3];
            for (int i = 0; i < n; i++)
            {
                // The angles are negated so the sectors run counter-clockwise on screen.
                double deg0 = -(startDeg + angleDeg * i);
                double deg1 = -(startDeg + angleDeg * (i + 1));
                pointsDst[1] = centerDst;
                if (i % 2 == 0)
                {
                    PointFromCenterDeg(ref pointsDst[0], centerDst.X, centerDst.Y, deg0, aDst);
                    PointFromCenterDeg(ref pointsDst[2], centerDst.X, centerDst.Y, deg1, aDstCos);
                }
                else
                {
                    if (!mirror)
                    {
                        PointFromCenterDeg(ref pointsDst[0], centerDst.X, centerDst.Y, deg0, aDstCos);
                        PointFromCenterDeg(ref pointsDst[2], centerDst.X, centerDst.Y, deg1, aDst);
                    }
                    else
                    {
                        PointFromCenterDeg(ref pointsDst[0], centerDst.X, centerDst.Y, deg1, aDst);
                        PointFromCenterDeg(ref pointsDst[2], centerDst.X, centerDst.Y, deg0, aDstCos);
                    }
                }
                Matrix matrix = GetMappingMatrix(pointsDst, triangleSrc);
                if (matrix != null)
                {
                    GetBilinearPolygonSamples(g, src, dst, pointsDst, clipRect, matrix);
                }
            }
            DrawNgonHeightLines(g, centerDst, ngonDst, false);
        }

        /// <summary>
        /// Regular n-gon with a side centered on flatSideAngle; the vertices start half a step
        /// before that angle. Example: n = 4 and 0° put vertices at -45°, 45°, 135° and 225°.
        /// </summary>
        private PointF[] PointsNgonSimple(int n, double xCenter, double yCenter, double radiusU, double flatSideAngle)
        {
			PointF[] points = new PointF[n];
			double angleDeg = 360d / n;
			double startDeg = flatSideAngle - angleDeg / 2;
			for (int i = 0; i < n; i++)
			    PointFromCenterDeg(ref points[i], xCenter, yCenter, startDeg + angleDeg * i, radiusU);
			return(points);
        }

        /// <summary>
        /// Returns n points around the center at alternating radii, even indices at radius1 and odd
        /// ones at radius2, starting at angleStart and running counter-clockwise on screen. radius2
        /// = -1 selects radius1 / 2 / cos(360°/n), the short radius of a kaleidocycle top view:
        /// equal to radius1 for n = 6 and 0.71 × radius1 for n = 8.
        /// </summary>
        private PointF[] PolygonStar(int n, double xCenter, double yCenter, double radius1, double radius2, double angleStart)
        {
            PointF[] star = new PointF[n];
            double angleDeg = 360d / n;
            if (radius2 == -1)
                radius2 = radius1 / 2 / Math.Cos(Deg2Rad(angleDeg));
            for (int i = 0; i < n; i++)
            {
                PointFromCenterDeg(ref star[i], xCenter, yCenter, -angleStart - angleDeg * i, (i % 2 == 0) ? radius1 : radius2);
            }
            return (star);
        }
        
        /// <summary>
        /// Top-view outline from PolygonStar with the automatic short radius, filled and then
        /// outlined; a null brush or pen skips that part.
        /// </summary>
        private void DrawNgon(System.Drawing.Graphics g, System.Drawing.Pen pen, int n, double xCenter, double yCenter, double radiusU, double startAngle, Brush brush)
        {
            PointF[] ngon = PolygonStar(n, xCenter, yCenter, radiusU, -1, startAngle);
            if (brush != null)
                g.FillPolygon(brush, ngon);
            if (pen != null)
                g.DrawPolygon(pen, ngon);
        }

        private void DrawNgon(System.Drawing.Graphics g, System.Drawing.Pen pen, int n, double xCenter, double yCenter, double radiusU, double flatSideAngle)
        {
            DrawNgon(g, pen, n, xCenter, yCenter, radiusU, flatSideAngle, null);
        }


        /// <summary>
        /// Spokes from the center to every vertex.
        /// </summary>
        private void DrawNgonCenterLines(System.Drawing.Graphics g, System.Drawing.Pen pen, System.Drawing.PointF centerPoint, System.Drawing.PointF[] ngon)
        {
            int n = ngon.Length;
            for (int i = 0; i < n; i++)
                g.DrawLine(pen, centerPoint, ngon[i]);
        }

        /// <summary>
        /// Lines from the center to the midpoint of each edge; (i + 1) % n wraps the last edge back
        /// to the first vertex.
        /// </summary>
        private void DrawNgonMiddleLines(System.Drawing.Graphics g, System.Drawing.Pen pen, System.Drawing.PointF centerPoint, System.Drawing.PointF[] ngon)
        {
            int n = ngon.Length;
            for (int i = 0; i < n; i++)
            {
                float dx = ngon[(i + 1) % n].X - ngon[i].X;
                float dy = ngon[(i + 1) % n].Y - ngon[i].Y;
                g.DrawLine(pen, centerPoint, new PointF(ngon[i].X + dx / 2, ngon[i].Y + dy / 2));
            }
        }

        /// <summary>
        /// Dots on every step-th vertex, always black whatever pen is passed.
        /// </summary>
        private void DrawNgonVertices(Graphics g, Pen pen, PointF[] ngon, float diameter, int step)
        {
            int n = ngon.Length;
            for (int i = 0; i < n; i += step)
                g.FillEllipse(Brushes.Black, ngon[i].X - diameter / 2, ngon[i].Y - diameter / 2, diameter, diameter);
        }
        private void DrawNgonEdgeCenters(Graphics g, Pen pen, PointF[] ngon, float diameter)
        {
            int n = ngon.Length;
            for (int i = 0; i < n; i++)
            {
                float dx = ngon[(i + 1) % n].X - ngon[i].X;
                float dy = ngon[(i + 1) % n].Y - ngon[i].Y;
                g.FillEllipse(Brushes.Black, ngon[i].X + dx / 2 - diameter / 2, ngon[i].Y + dy / 2 - diameter / 2, diameter, diameter);
            }
        }
        private void DrawNgonCenterLines(System.Drawing.Graphics g, System.Drawing.Pen pen, int n, double xCenter, double yCenter, double radiusU, double flatSideAngle)
        {
            PointF[] ngon = PolygonStar(n, xCenter, yCenter, radiusU, -1, flatSideAngle);
            PointF centerPoint = new PointF((float)xCenter, (float)yCenter);
            DrawNgonCenterLines(g, pen, centerPoint, ngon);
        }

        /// <summary>
        /// Fills two tapered bands: one along firstPoint–secondPoint, with half-widths firstW and
        /// secondW at its ends, and one from firstPoint to the center, ending at half-width
        /// centerW.
        /// </summary>
        private void DrawOneHeightLine(Graphics g, PointF centerPoint, PointF firstPoint, PointF secondPoint, float centerW, float firstW, float secondW)
        {
            PointF[] heightLine = new PointF[4];

            float angleDeg;
            angleDeg = VectorAngleDegF(firstPoint, secondPoint);
            PointFromCenterDegF(ref heightLine[0], firstPoint, angleDeg - 90, firstW);
            PointFromCenterDegF(ref heightLine[1], firstPoint, angleDeg + 90, firstW);
            PointFromCenterDegF(ref heightLine[2], secondPoint, angleDeg + 90, secondW);
            PointFromCenterDegF(ref heightLine[3], secondPoint, angleDeg - 90, secondW);
            g.FillPolygon(Brushes.DarkGray, heightLine);

            angleDeg = VectorAngleDegF(firstPoint, centerPoint);
            PointFromCenterDegF(ref heightLine[0], firstPoint, angleDeg - 90, firstW);
            PointFromCenterDegF(ref heightLine[1], firstPoint, angleDeg + 90, firstW);
            PointFromCenterDegF(ref heightLine[2], centerPoint, angleDeg + 90, centerW);
            PointFromCenterDegF(ref heightLine[3], centerPoint, angleDeg - 90, centerW);
            g.FillPolygon(Brushes.DarkGray, heightLine);
        }
        /// <summary>
        /// Draws the dark gray lines of a top view, along each outline edge and from each vertex to
        /// the center. The end widths alternate from vertex to vertex between a thin and a wide
        /// value, so consecutive outline edges taper in opposite directions; with hasMiddleLines
        /// each edge is split at its midpoint.
        /// </summary>
        private void DrawNgonHeightLines(Graphics g, PointF centerPoint, PointF[] ngon, bool hasMiddleLines)
        {
            int n = ngon.Length;
            // Half-widths: Cm2Pixel raises each width to at least one pixel before halving. At 96
            // DPI they are 1.51 px and 0.5 px.
            float heightMiddle = (float)Cm2Pixel(0.08) / 2;
            float heightCenter = (float)Cm2Pixel(0.02) / 2;
            float heightTemp;
            float heightA = heightCenter;
            float heightB = heightMiddle;	
            for (int i = 0; i < n; i++)
            {
                if (hasMiddleLines)
                {
                    PointF middlePoint = new PointF((ngon[i].X + ngon[(i + 1) % n].X) / 2, (ngon[i].Y + ngon[(i + 1) % n].Y) / 2);
                    DrawOneHeightLine(g, centerPoint, ngon[i], middlePoint, heightCenter, heightB, heightA);
                    heightTemp = heightA; heightA = heightB; heightB = heightTemp;
                    DrawOneHeightLine(g, centerPoint, middlePoint, ngon[(i + 1) % n], heightCenter, heightB, heightA);
                }
                else
                {
                    DrawOneHeightLine(g, centerPoint, ngon[i], ngon[(i + 1) % n], heightCenter, heightA, heightB);
                }
                heightTemp = heightA; heightA = heightB; heightB = heightTemp;
            }
        }

        /// <summary>
        /// Copies src pixels unchanged into the polygon. The Graphics clip is narrowed to the
        /// polygon, the whole source is drawn at the origin with SourceCopy so alpha replaces
        /// rather than blends, and the previous clip is restored.
        /// </summary>
        private void FillTopViewWithSource(Graphics g, Surface src, PointF[] polygon, Rectangle clipRect)
        {
            Region originalClip = g.Clip;
            GraphicsPath path = new GraphicsPath();
            path.AddPolygon(polygon);
            Region region = new Region(path);
            g.IntersectClip(region);
            if (!g.IsClipEmpty)
            {
                CompositingMode originalCompositingMode = g.CompositingMode;
                g.CompositingMode = CompositingMode.SourceCopy;
                // Drawing the whole surface at (0, 0) keeps every pixel inside the polygon where
                // it was in the layer.
                g.DrawImage(src.CreateAliasedBitmap(), 0, 0);
                g.CompositingMode = originalCompositingMode;
            }
            g.Clip = originalClip;
        }

        /// <summary>
        /// Fills a polygon with one quadrant of the image stretched over a 2a square around center:
        /// viewId 0 takes the top-left quadrant, 1 the top-right, 2 the bottom-left and 3 the
        /// bottom-right. The quadrant size comes from designModeBitmap but the pixels come from
        /// image, so both must have the same size.
        /// </summary>
        private void FillTopViewWithImage(Graphics g, Bitmap image, int viewId, PointF[] polygon, PointF center, double a, Rectangle clipRect)
        {
            Region originalClip = g.Clip;
            GraphicsPath path = new GraphicsPath();
            path.AddPolygon(polygon);
            Region region = new Region(path);
            g.IntersectClip(region);
            if (!g.IsClipEmpty)
            {
                float w;
                float h;
                // Paint.NET may call OnRender on several threads, and a GDI+ bitmap cannot be used
                // by two of them at once, so each access to a shared bitmap is locked.
                lock (designModeBitmap)
                {
                    w = designModeBitmap.Width;
                    h = designModeBitmap.Height;
                }
                Rectangle src = new Rectangle((int)(viewId % 2 == 0 ? 0 : w / 2), (int)(viewId < 2 ? 0 : h / 2), (int)(w / 2), (int)(h / 2));
                Rectangle dst = new Rectangle((int)(center.X - a), (int)(center.Y - a), (int)(2 * a), (int)(2 * a));
                CompositingMode originalCompositingMode = g.CompositingMode;
                g.CompositingMode = CompositingMode.SourceCopy;
                lock (image)
                {
                    g.DrawImage(image, dst, src, GraphicsUnit.Pixel);
                }
                g.CompositingMode = originalCompositingMode;
            }
            g.Clip = originalClip;

        }

        /// <summary>
        /// Draws the triangle design area for the chosen template: the layer itself for Empty, a
        /// red triangle with six turned A/B letters, or a template bitmap clipped to the triangle.
        /// A missing bitmap shows a '?' placeholder.
        /// </summary>
        private void DesignModeDrawTriangleView(Graphics g, PointF[] triangle, double a, Surface src, TemplateChoiceList templateChoice, Rectangle clipRect)
        {
            // For side a: the height is √0.75 × a, the circumradius a/√3 and the inradius a/(2√3);
            // with a = 151.2 px that gives 130.9, 87.3 and 43.6. aInnerCenter is the centroid, one
            // circumradius above the lower apex triangle[1].
            double aInnerY = Math.Sqrt(0.75) * a;
            double aInnerXHalf = Math.Sqrt(3.0f) / 3 * a;
            double aInner = Math.Sqrt(3.0f) / 6 * a;
            PointF aInnerCenter = new PointF(triangle[1].X, (float)(triangle[1].Y - aInnerXHalf));
            switch (templateChoice)
            {
                case TemplateChoiceList.Empty:
                    FillTopViewWithSource(g, src, triangle, clipRect);
                    break;

                case TemplateChoiceList.LettersAndNumbers:
                    g.FillPolygon(new SolidBrush(Color.Red), triangle);
                    SolidBrush brush = new SolidBrush(Color.White);
                    double r = aInner;
                    float fontSizeInPoints = GraphicsPixel2Point(g, (float)r);
                    int n = 6;
                    double angleDeg = 360d / n;
                    // Six letter positions around the centroid at the inradius, starting at 120°
                    // and 60° apart and alternating A and B; each letter is turned by its position
                    // angle plus or minus 30°.
                    double angleDeg2 = 90 + angleDeg / 2;
                    PointF p = new PointF();
                    Font f = new Font("Arial", fontSizeInPoints / 3);
                    for (int i = 0; i < n; i++)
                    {
                        PointFromCenterDegF(ref p, aInnerCenter, angleDeg2 + i * angleDeg, r);
                        g.TranslateTransform(p.X, p.Y); // p is the former Graphics object coordinates before the rotation transform
                        g.RotateTransform((float)(angleDeg2 + i * angleDeg - 90 + ((i % 2 == 0) ? angleDeg / 2 : -angleDeg / 2)));
                        string message = "" + (char)('A' + i % 2);
                        SizeF size = g.MeasureString(message, f);
                        g.DrawString(message, f, brush, -size.Width / 2, -size.Height / 2);
                        g.ResetTransform();
                    }
                    break;

                default:
                    if (designModeBitmap == null)
                    {
                        g.FillPolygon(new SolidBrush(Color.White), triangle);
                        DrawOptimalCenteredString(g, "?", new Font("Arial", GraphicsPixel2Point(g, (float)aInner)), Brushes.Black, aInnerCenter);
                        break;
                    }
                    float wDst;
                    float hDst;
                    Color backColor;
                    lock (designModeBitmap)
                    {
                        wDst = designModeBitmap.Width;
                        hDst = designModeBitmap.Height;
                        // The top-left pixel's color fills the triangle's bounding box behind the
                        // four-image templates.
                        backColor = designModeBitmap.GetPixel(0, 0);
                    }
                    Region originalClip = g.Clip;
                    GraphicsPath path = new GraphicsPath();
                    path.AddPolygon(triangle);
                    Region region = new Region(path);
                    g.IntersectClip(region);
                    if (!g.IsClipEmpty)
                    {
                        Rectangle rDst;
                        Rectangle rSrc;
                        switch (templateChoice)
                        {
                            case TemplateChoiceList.FourSmileys:
                            case TemplateChoiceList.FourSeasons:
                                // Four-image templates draw only their top-left quadrant, inset by
                                // a/8 from the triangle's left corner.
                                rDst = new Rectangle((int)triangle[2].X, (int)triangle[2].Y - 0, (int)a, (int)aInnerY - 0);
                                rSrc = new Rectangle(0, 0, (int)(wDst / 2), (int)(hDst / 2));
                                g.FillRectangle(new SolidBrush(backColor), rDst);
                                double b = a / 8;
                                rDst = new Rectangle((int)(triangle[2].X + b), (int)(triangle[2].Y - b * 0.7), (int)(a - b * 2), (int)(a - b * 2));
                                break;
                            default:
                                // Other bitmaps cover the triangle's bounding box; the negative
                                // height makes DrawImage draw the image upside down, with its top
                                // row at the level of the lower apex.
                                rDst = new Rectangle((int)(triangle[2].X), (int)(triangle[2].Y + aInnerY - 0), (int)a, (int)-aInnerY);
                                rSrc = new Rectangle(0, 0, (int)wDst, (int)hDst);
                                break;
                        }
                        CompositingMode originalCompositingMode = g.CompositingMode;
                        g.CompositingMode = CompositingMode.SourceCopy;
                        lock (designModeBitmap)
                        {
                            g.DrawImage(designModeBitmap, rDst, rSrc, GraphicsUnit.Pixel);
                        }
                        g.CompositingMode = originalCompositingMode;
                    }
                    g.Clip = originalClip;
                    break;
            }
        }

        /// <summary>
        /// Draws one top-view design area: the letter label at the corner of its square, then the
        /// layer, a quadrant of a four-image template, a colored n-gon with letters, or a template
        /// bitmap repeated around the center.
        /// </summary>
        private void DesignModeDrawTopView(Graphics g, int n, PointF center, double a, double ah, int faceId, Surface src, TemplateChoiceList templateChoice, Rectangle clipRect)
        {
            // Views whose square, including the gap around it, misses the ROI are skipped.
            Rectangle objectRect = new Rectangle((int)(center.X - a - designModeObjectDistance), (int)(center.Y - a - designModeObjectDistance), (int)(designModeObjectDistance + a + a + designModeObjectDistance), (int)(designModeObjectDistance + a + a + designModeObjectDistance));
            if (!objectRect.IntersectsWith(clipRect))
                return;

            int nh = n / 2;
            double th = -360d / nh;

            PointF[] ngonSrc;
            double angleDeg = 360d / n;
            // Views B and D (odd faceId) are turned by one sector, so their long corners fall
            // where A and C have short ones.
            double startDeg = ((faceId % 2 == 0) ? 90 : 90 + angleDeg);

            string name = "" + (char)('A' + faceId);
            double tRad = Deg2Rad(360d / n);
            // Radius c of the label ring is a/2 / cos(360°/n), limited to a × cos(180°/n); for n =
            // 6 that is min(a, 0.866a) = 0.866a.
            double cCos = a * Math.Cos(tRad / 2);
            double c = a / 2 / Math.Cos(tRad);
            if (c > cCos)
                c = cCos;
            float r = GraphicsPixel2Point(g, (float)c);
            // The letter sits at the outer corner of the view's square; casting faceId works
            // because OptimalPosition's TopLeft, TopRight, BottomLeft and BottomRight are 0..3 in
            // the same order as the grid.
            DrawOptimalPositionedString(g, new Font("Arial", GraphicsPixel2Point(g, (float)a) / 6), Brushes.White,
                (OptimalPosition)(faceId),
                (float)(center.X + (faceId % 2 == 0 ? -a : a)),
                (float)(center.Y + (faceId < 2 ? -a : a)),
                ((char)('A' + faceId)).ToString());
            switch (templateChoice)
            {
                case TemplateChoiceList.Empty:
                    ngonSrc = PolygonStar(n, center.X, center.Y, a, -1, startDeg);
                    FillTopViewWithSource(g, src, ngonSrc, clipRect);
                    break;

                case TemplateChoiceList.FourSmileys:
                case TemplateChoiceList.FourSeasons:
                    ngonSrc = PolygonStar(n, center.X, center.Y, a, -1, startDeg);
                    FillTopViewWithImage(g, designModeBitmap, faceId, ngonSrc, center, a, clipRect);
                    break;

                case TemplateChoiceList.LettersAndNumbers:
                    Color backgroundColor = Color.Black;
                    Color foregroundColor = Color.LightGray;
                    switch (faceId)
                    {
                        case 0: backgroundColor = Color.White; foregroundColor = Color.FromArgb(0xFF, 0x00, 0x00); break;
                        case 1: backgroundColor = Color.White; foregroundColor = Color.FromArgb(0xFF, 0xD8, 0x00); break;
                        case 2: backgroundColor = Color.White; foregroundColor = Color.FromArgb(0x4C, 0xFF, 0x00); break;
                        case 3: backgroundColor = Color.White; foregroundColor = Color.FromArgb(0x00, 0x94, 0xFF); break;
                    }
                    // With defaultDarkExample false, the view is filled with its color and
                    // lettered in white.
                    SolidBrush backgroundBrush = new SolidBrush(defaultDarkExample ? backgroundColor : foregroundColor);
                    SolidBrush foregroundBrush = new SolidBrush(defaultDarkExample ? Color.White : backgroundColor);
                    DrawNgon(g, null, n, center.X, center.Y, a, startDeg, backgroundBrush);
                    Font fontM = new Font("Arial", r * 1.5f);
                    DrawOptimalCenteredString(g, name, fontM, foregroundBrush, center);
                    double dm = -startDeg;
                    Font fontMA = new Font("Arial", r / 6.0f);
                    // nh labels such as A1, A2 and A3 around the view at radius c, each turned by
                    // its own angle minus 90°.
                    for (int i = 0; i < nh; i++)
                    {
                        PointF pm = new PointF();
                        PointFromCenterDegF(ref pm, center, dm + i * th, c);
                        g.TranslateTransform(pm.X, pm.Y);
                        g.RotateTransform((float)(dm + i * th - 90));
                        string message = name + (i + 1);
                        SizeF size = g.MeasureString(message, fontMA);
                        g.DrawString(message, fontMA, foregroundBrush, -size.Width / 2, -size.Height / 2);
                        g.ResetTransform();
                    }
                    break;

                default:
                    if (designModeBitmap == null)
                    {
                        DrawNgon(g, null, n, center.X, center.Y, a, startDeg, new SolidBrush(Color.White));
                        DrawOptimalCenteredString(g, "?", new Font("Arial", GraphicsPixel2Point(g,(float)cCos)), Brushes.Black, center);
                        break;
                    }
                    float wDst;
                    float hDst;
                    lock (designModeBitmap)
                    {
                        wDst = designModeBitmap.Width;
                        hDst = designModeBitmap.Height;
                    }
                    // The bitmap's width is stretched to the long radius a and its height to ah,
                    // each plus 2 pixels, so neighbouring sectors overlap slightly.
                    float distWScale = (float)((a + 2) / wDst);
                    float distHScale = (float)((ah + 2) / hDst);
                    // Each step fills two sectors: first designModeBitmap on one side of a long
                    // radius, then designModeBitmapMirrored, flipped by the negative Y scale, on
                    // the other side, so the pattern is reflected across every long radius.
                    for (int i = 0; i < nh; i++)
                    {
                        Region originalClip = g.Clip;
                        PointF[] pointsDst = new PointF[3];
                        PointFromCenterDegF(ref pointsDst[0], center, -(startDeg + i * 2 * (360d / n)), a);
                        pointsDst[1] = center;
                        PointFromCenterDegF(ref pointsDst[2], center, -(startDeg + (i * 2 + 1) * (360d / n)), a / 2 / Math.Cos(tRad));
                        GraphicsPath path = new GraphicsPath();
                        path.AddPolygon(pointsDst);
                        Region region = new Region(path);
                        g.IntersectClip(region);
                        if (!g.IsClipEmpty)
                        {
                            // Prepended transforms act on image coordinates in reverse order:
                            // scale first, then rotate onto the long radius, then move to the
                            // center.
                            g.TranslateTransform(center.X, center.Y, MatrixOrder.Prepend);
                            g.RotateTransform(-(float)(startDeg + i * 2 * (360d / n)), MatrixOrder.Prepend);
                            g.ScaleTransform(distWScale, distHScale, MatrixOrder.Prepend);
                            lock (designModeBitmap)
                            {
                                // Drawing at y = -hDst + 1 puts the image's bottom row on the
                                // radius, inside the clipped sector.
                                g.DrawImage(designModeBitmap, 0, -hDst + 1, wDst, hDst);
                            }
                            g.ResetTransform();
                        }
                        g.Clip = originalClip;
                        PointFromCenterDegF(ref pointsDst[0], center, -(startDeg + (i * 2 - 1) * (360d / n)), a / 2 / Math.Cos(tRad));
                        pointsDst[1] = center;
                        PointFromCenterDegF(ref pointsDst[2], center, -(startDeg + i * 2 * (360d / n)), a);
                        path = new GraphicsPath();
                        path.AddPolygon(pointsDst);
                        region = new Region(path);
                        g.IntersectClip(region);
                        if (!g.IsClipEmpty)
                        {
                            g.TranslateTransform(center.X, center.Y, MatrixOrder.Prepend);
                            g.RotateTransform(-(float)(startDeg + i * 2 * (360d / n)), MatrixOrder.Prepend);
                            g.ScaleTransform(distWScale, -distHScale, MatrixOrder.Prepend);
                            lock (designModeBitmapMirrored)
                            {
                                g.DrawImage(designModeBitmapMirrored, 0, -hDst + 1, wDst, hDst);
                            }
                            g.ResetTransform();
                        }
                        g.Clip = originalClip;
                    }
                    break;

            }
        }

        /// <summary>
        /// Draws views A..D; each faceId matches its index in designModeCenters.
        /// </summary>
        private void DesignModeDrawTopViews(Graphics g, int n, double a, double ahSrc, Surface src, TemplateChoiceList templateChoice, Rectangle clipRect)
        {
            DesignModeDrawTopView(g, n, designModeCenters[0], a, ahSrc, 0, src, templateChoice, clipRect);
            DesignModeDrawTopView(g, n, designModeCenters[1], a, ahSrc, 1, src, templateChoice, clipRect);
            DesignModeDrawTopView(g, n, designModeCenters[2], a, ahSrc, 2, src, templateChoice, clipRect);
            DesignModeDrawTopView(g, n, designModeCenters[3], a, ahSrc, 3, src, templateChoice, clipRect);
        }

        /// <summary>
        /// Draws a built-in template into exampleSrc through the same routines as Design mode and
        /// passes null as the source. OnSetRenderInfo calls it only when propUseExampleAsSrc is
        /// true, so the template is never Empty and the null source is never read.
        /// </summary>
        private void ExampleDrawView(Graphics g, int n, double a, double ahSrc, DesignChoiceList designChoice, TemplateChoiceList templateChoice, Rectangle clipRect)
        {
            switch (designChoice)
            {
                default:
                    break;

                case DesignChoiceList.BasedOnTopViews:
                    DesignModeDrawTopViews(g, n, a, ahSrc, null, templateChoice, clipRect);
                    break;

                case DesignChoiceList.BasedOnRotating:
                case DesignChoiceList.BasedOnMirroring:
                    DesignModeDrawTriangleView(g, designModeTriangle, a, null, templateChoice, clipRect);
                    break;
            }
        }

        /// <summary>
        /// Draws s centered on a point using its MeasureString layout box, with pixel height h
        /// converted to points.
        /// </summary>
        private void DrawCenteredText(System.Drawing.Graphics g, double xCenter, double yCenter, double h, string s)
        {
            float fontSizeInPoints = GraphicsPixel2Point(g, (float)h);
            SolidBrush brush = new SolidBrush(Color.Black);
            Font f = new Font("Arial", fontSizeInPoints);
            SizeF layout = g.MeasureString(s, f);
            PointF point = new System.Drawing.PointF((float)(xCenter - layout.Width / 2), (float)(yCenter - layout.Height / 2));
            g.DrawString(s, f, brush, point);
        }

        /// <summary>
        /// Bit-coded anchor: 1 means right, 4 horizontal center, 2 bottom, 8 vertical center, 16
        /// bottom at the baseline and 32 vertical center between top and baseline; no bit means
        /// left or top.
        /// </summary>
        private enum OptimalPosition
        {
            TopLeft = 0, TopRight = 1, TopCenter = 4,
            BottomLeft = 2, BottomRight = 3, BottomCenter = 6,
            CenterLeft = 8, CenterRight = 9, CenterCenter = 12, Center = CenterCenter,
            BaseBottomLeft = 16, BaseBottomRight = 17, BaseBottomCenter = 20,
            BaseCenterLeft = 32, BaseCenterRight = 33, BaseCenterCenter = 36, BaseCenter = BaseCenterCenter
        }

        /// <summary>
        /// Draws str so that the chosen point of its ink bounds, not of its layout box, lands on
        /// (posX, posY); a null or empty string draws nothing.
        /// </summary>
        private void DrawOptimalPositionedString(System.Drawing.Graphics g, System.Drawing.Font font, Brush brush, OptimalPosition position, float posX, float posY, string str)
        {
            if (StringExtensions.IsNullOrEmpty(str))
                return;

            RectangleF bounds = StringGetBounds(g, font, str);
            // The unqualified BottomLeft here is the class constant 0x10, so every position below
            // 16 uses the ink bottom, and only the Base values use the font baseline.
            float baseY = ((int)position < BottomLeft) ? bounds.Bottom : GetBaselineOffset(g, font);
            float bx = (bounds.Left + bounds.Right) / 2;
            float by = (bounds.Top + baseY) / 2;
            switch (position)
            {
                default:
                case OptimalPosition.TopLeft: posX -= bounds.Left; posY -= bounds.Top; break;
                case OptimalPosition.TopRight: posX -= bounds.Right; posY -= bounds.Top; break;
                case OptimalPosition.BottomLeft: posX -= bounds.Left; posY -= baseY; break;
                case OptimalPosition.BottomRight: posX -= bounds.Right; posY -= baseY; break;
                case OptimalPosition.TopCenter: posX -= bx; posY -= bounds.Top; break;
                case OptimalPosition.BottomCenter: posX -= bx; posY -= baseY; break;
                case OptimalPosition.CenterLeft: posX -= bounds.Left; posY -= by; break;
                case OptimalPosition.CenterRight: posX -= bounds.Right; posY -= by; break;
                case OptimalPosition.CenterCenter: posX -= bx; posY -= by; break;
                case OptimalPosition.BaseBottomLeft: posX -= bounds.Left; posY -= baseY; break;
                case OptimalPosition.BaseBottomRight: posX -= bounds.Right; posY -= baseY; break;
                case OptimalPosition.BaseBottomCenter: posX -= bx; posY -= baseY; break;
                case OptimalPosition.BaseCenterLeft: posX -= bounds.Left; posY -= by; break;
                case OptimalPosition.BaseCenterRight: posX -= bounds.Right; posY -= by; break;
                case OptimalPosition.BaseCenterCenter: posX -= bx; posY -= by; break;
            }
            // GenericTypographic matches the format used for the path bounds, so the subtracted
            // offsets fit the drawn glyphs.
            g.DrawString(str, font, brush, posX, posY, StringFormat.GenericTypographic);
        }

        private void DrawOptimalCenteredString(Graphics g, string str, Font font, Brush brush, float centerX, float centerY)
        {
            DrawOptimalPositionedString(g, font, brush, OptimalPosition.CenterCenter, centerX, centerY, str);
        }
        private void DrawOptimalCenteredString(Graphics g, string str, Font font, Brush brush, PointF centerPoint)
        {
            DrawOptimalPositionedString(g, font, brush, OptimalPosition.CenterCenter, centerPoint.X, centerPoint.Y, str);
        }

        /// <summary>
        /// Draws text at its layout top-left and returns the baseline offset, so the caller can
        /// place the next line relative to the baseline.
        /// </summary>
        private float DrawTopLeftText(Graphics g, Brush brush, double x, double y, double pixelH, string text)
        {
            float fontSizeInPoints = GraphicsPixel2Point(g, (float)pixelH);
            Font f = new Font("Arial", fontSizeInPoints);
            g.DrawString(text, f, brush, (float)x, (float)y);
            return (GetBaselineOffset(g, f));
        }

        private float DrawTopLeftText(Graphics g, double x, double y, double h, string text, out SizeF size)
        {
            float fontSizeInPoints = GraphicsPixel2Point(g, (float)h);
            Font f = new Font("Arial", fontSizeInPoints);
            g.DrawString(text, f, Brushes.Black, (float)x, (float)y);
            size = g.MeasureString(text, f);
            return (GetBaselineOffset(g, f));
        }

        /// <summary>
        /// Distance from the top of the text line to the baseline, in whole pixels: the font size
        /// times ascent over em height, converted with the Graphics DPI and rounded. Example: a 12
        /// pt font whose ascent is 0.9 em gives 10.8 pt, 14.4 px at 96 DPI, returned as 14.
        /// </summary>
        float GetBaselineOffset(Graphics g, Font f)
        {
            float baseline = f.SizeInPoints / f.FontFamily.GetEmHeight(f.Style) * f.FontFamily.GetCellAscent(f.Style);
            float baselinePixels = GraphicsPoint2Pixel(g, baseline);
            return ((int)(baselinePixels + 0.5f));
        }

        /// <summary>
        /// Draws text so that its baseline, not its top, lies at baselineY.
        /// </summary>
        private void DrawBaselineText(Graphics g, double baselineX, double baselineY, double pixelH, string text)
        {
            float fontSizeInPoints = GraphicsPixel2Point(g, (float)pixelH);
            Font f = new Font("Arial", fontSizeInPoints);
            g.DrawString(text, f, Brushes.Black, (float)baselineX, (float)(baselineY - GetBaselineOffset(g, f)));
        }

        /// <summary>
        /// Like DrawBaselineText, but shrinks the font in proportion when the text is wider than
        /// the space. Example: a text 600 px wide with 400 px available is drawn at two thirds of
        /// the size.
        /// </summary>
        private void DrawBaselineTextX(Graphics g, double baselineX, double baselineMaxX, double baselineY, double pixelH, string text)
        {
            float fontSizeInPoints = GraphicsPixel2Point(g, (float)pixelH);
            Font f = new Font("Arial", fontSizeInPoints);
            SizeF textSize = g.MeasureString(text, f);
            if (textSize.Width > (baselineMaxX - baselineX))
                f = new Font("Arial", fontSizeInPoints * (float)(baselineMaxX - baselineX) / textSize.Width);
            g.DrawString(text, f, Brushes.Black, (float)baselineX, (float)(baselineY - GetBaselineOffset(g, f)));
        }

        /// <summary>
        /// Draws the model name at the left of the header, an optional star logo at the right, and
        /// the "created with" line between them. Returns how far the net must move down: the
        /// baseline height below the border plus a 0.4 cm gap.
        /// </summary>
        private float OutputModeDrawHeader(Graphics g, int n, Surface dst, Rectangle clipRect)
        {
            string message = N2String(n);
            Font font = new Font("Arial", Cm2Point(g, defaultPaperBorder));
            RectangleF bounds = StringGetBounds(g, font, message);
            float top = (float)(propPaperBorder - bounds.Top);
            DrawOptimalPositionedString(g, font, Brushes.Black, OptimalPosition.BottomLeft, outputModeHeaderRect.Left, outputModeHeaderRect.Bottom, message);
            float buttemMessage = top + GetBaselineOffset(g, font);
            float maxX = (float)(dst.Bounds.Width - propPaperBorder);
            if (defaultPrintModeAddLogo)
            {
                // Logo
                float logoSize = (float)(buttemMessage - propPaperBorder);
                maxX -= logoSize;
                PointF[] logo = PolygonStar(n, maxX + logoSize / 2, propPaperBorder + logoSize / 2, logoSize / 2, -1, 0);
                g.DrawPolygon(new Pen(Brushes.Black, (float)Cm2Pixel(0.05)), logo);
                PointF logoCenter = new PointF(maxX + logoSize / 2, (float)propPaperBorder + logoSize / 2);
                DrawNgonCenterLines(g, new Pen(Brushes.Black, (float)Cm2Pixel(0.05)), logoCenter, logo);
            }
            float minX = (float)(propPaperBorder + bounds.Left + bounds.Width + Cm2Pixel(defaultHeaderAndFooterDistance));
            maxX = (float)(maxX - Cm2Pixel(defaultHeaderAndFooterDistance));
            string s2Message = GetResourceString(StrIds.OutputModeCreatedWith);
            DrawBaselineTextX(g, minX, maxX, buttemMessage, Cm2Pixel(0.5), s2Message);
            return (buttemMessage - (float)propPaperBorder + (float)Cm2Pixel(defaultHeaderAndFooterDistance));
        }

        /// <summary>
        /// Draws the cut-out net: gray glue taps, four rows of triangles textured from the design
        /// (views D and C in the upper strip and B and A in the lower one, or the design triangle),
        /// fold markers, and the outline as a closed polygon offset by half the pen width.
        /// </summary>
        private void OutputModeDrawNet(Graphics g, int n, double a, Surface src, PointF[] centersSrc, double ahSrc, Surface dst, double dstX, double dstY, double ahDst, Rectangle clipRect, Pen framePen, Brush tapBrush)
        {
            Pen pen = new Pen(Color.DarkGray, (float)Cm2Pixel(0.02));
            pen.DashStyle = DashStyle.Dot;
            // Row of half-triangle taps half a triangle height above dstY.
            DrawTriangleStrip(g, null, dstX, dstY - a / 2, a, ahDst, n, 0x02, tapBrush);
            DrawTriangleStrip(g, null, dstX, dstY, a, ahDst, 1, 0x01, tapBrush);
            switch (propDesignChoice)
            {
                case DesignChoiceList.BasedOnTopViews:
                    WarpNgonToStrip(g, framePen, n, a, dst, dstX + ahDst, dstY, ahDst, src, centersSrc[3], ahSrc, 3, clipRect);
                    WarpNgonToStrip(g, framePen, n, a, dst, dstX, dstY + a / 2, ahDst, src, centersSrc[2], ahSrc, 2, clipRect);
                    break;
                case DesignChoiceList.BasedOnRotating:
                case DesignChoiceList.BasedOnMirroring:
                    WarpTriangleToStrip(g, framePen, n, a, dst, dstX + ahDst, dstY, ahDst, src, designModeTriangle, 3, clipRect, propDesignChoice == DesignChoiceList.BasedOnMirroring);
                    WarpTriangleToStrip(g, framePen, n, a, dst, dstX, dstY + a / 2, ahDst, src, designModeTriangle, 2, clipRect, propDesignChoice == DesignChoiceList.BasedOnMirroring);
                    break;
            }
            DrawTriangleStrip(g, null, dstX, dstY + a, a, ahDst, 1, 0x01, tapBrush);
            switch (propDesignChoice)
            {
                case DesignChoiceList.BasedOnTopViews:
                    WarpNgonToStrip(g, framePen, n, a, dst, dstX + ahDst, dstY + a, ahDst, src, centersSrc[1], ahSrc, 1, clipRect);
                    WarpNgonToStrip(g, framePen, n, a, dst, dstX, dstY + a + a / 2, ahDst, src, centersSrc[0], ahSrc, 0, clipRect);
                    break;
                case DesignChoiceList.BasedOnRotating:
                case DesignChoiceList.BasedOnMirroring:
                    WarpTriangleToStrip(g, framePen, n, a, dst, dstX + ahDst, dstY + a, ahDst, src, designModeTriangle, 1, clipRect, propDesignChoice == DesignChoiceList.BasedOnMirroring);
                    WarpTriangleToStrip(g, framePen, n, a, dst, dstX, dstY + a + a / 2, ahDst, src, designModeTriangle, 0, clipRect, propDesignChoice == DesignChoiceList.BasedOnMirroring);
                    break;
            }

            // Fold markers extend 0.3 cm past the net, and some reach half a triangle further; the
            // direction bits are those defined by the TopLeft..BottomRight constants.
            double markerLength = Cm2Pixel(0.3);
            DrawMarkerStrip(g, pen, dstX + 2 * ahDst, dstY, a, ahDst, n - 2, 0x01 | 0x02 | 0x04, markerLength);
            DrawMarker(g, pen, dstX + n * ahDst, dstY, a, ahDst, 0x02 | 0x04, markerLength);
            DrawMarker(g, pen, dstX + 1 * ahDst, dstY + 0.5 * a, a, ahDst, 0x01, 0.5 * a + markerLength);
            DrawMarkerStrip(g, pen, dstX + 1 * ahDst, dstY + 0.5 * a, a, ahDst, n, 0x02, 0.5 * a + markerLength);
            DrawMarker(g, pen, dstX + (n + 1) * ahDst, dstY + 0.5 * a, a, ahDst, 0x04, markerLength);
            DrawMarker(g, pen, dstX + 0 * ahDst, dstY + 1 * a, a, ahDst, 0x01 | 0x10, markerLength);
            DrawMarker(g, pen, dstX + (n + 1) * ahDst, dstY + 1.5 * a, a, ahDst, 0x40, markerLength);
            DrawMarker(g, pen, dstX + 0 * ahDst, dstY + 2 * a, a, ahDst, 0x10, markerLength);
            DrawMarkerStrip(g, pen, dstX + 2 * ahDst, dstY + 2 * a, a, ahDst, n, 0x20, 0.5 * a + markerLength);
            DrawMarker(g, pen, dstX + n * ahDst, dstY + 2 * a, a, ahDst, 0x40, 0.5 * a + markerLength);
            DrawMarker(g, pen, dstX + 1 * ahDst, dstY + 2.5 * a, a, ahDst, 0x10 | 0x20, markerLength);
            DrawMarkerStrip(g, pen, dstX + 3 * ahDst, dstY + 2.5 * a, a, ahDst, n - 4, 0x10 | 0x20 | 0x40, markerLength);
            DrawMarker(g, pen, dstX + (n - 1) * ahDst, dstY + 2.5 * a, a, ahDst, 0x40 | 0x20, markerLength);

            // sides
            PointF[] side = new PointF[6 + n];
            side[0].X = (float)(dstX);
            side[0].Y = (float)(dstY);
            side[1].X = (float)(dstX + n * ahDst);
            side[1].Y = (float)(dstY);
            side[2].X = (float)(dstX + (n + 1) * ahDst);
            side[2].Y = (float)(dstY + 0.5 * a);
            side[3].X = (float)(dstX + n * ahDst);
            side[3].Y = (float)(dstY + 1 * a);
            side[4].X = (float)(dstX + (n + 1) * ahDst);
            side[4].Y = (float)(dstY + 1.5 * a);
            side[5].X = (float)(dstX + n * ahDst);
            side[5].Y = (float)(dstY + 2 * a);
            for (int i = 0; i < n; i++)
            {
                side[6 + i].X = (float)(dstX + (n - i - 1) * ahDst);
                side[6 + i].Y = (float)(dstY + 2.5 * a);
                // i advances twice per pass, so each pass adds one low and one high bottom point.
                i++;
                side[6 + i].X = (float)(dstX + (n - i - 1) * ahDst);
                side[6 + i].Y = (float)(dstY + 2 * a);
            }

            double dist = 0.02;
            Pen sidePen = new Pen(Color.Black, (float)Cm2Pixel(dist));
            PolygonOutset(side, (float)Cm2Pixel(dist / 2));
            g.DrawPolygon(sidePen, side);
        }

        /// <summary>
        /// Lays out the footer as up to three boxes of height distUS: the four small top views, the
        /// instructions, and the 3D view at the right end when defaultAdd3DView is set.
        /// </summary>
        private void OutputModeDrawFooter(Graphics g, int n, double aSrc, Surface src, PointF[] centersSrc, Surface dst, double y, Rectangle clipRect)
        {
            double distN = Cm2Pixel(defaultHeaderAndFooterDistance);
            double distN2 = Cm2Pixel(0.2);
            y += distN;
            // Same footer size rule as SetRenderInfoAction, so the boxes drawn here line up with
            // the 3D model placed there.
            double distUS = dst.Bounds.Height - y - propPaperBorder;
            double tw = 2 * propPaperBorder + distN2 + (defaultAdd3DView ? distN2 : 0);
            double distRU = dst.Bounds.Width - tw;
            if (distUS > distRU / (2.5 + (defaultAdd3DView ? 1 : 0)))
                distUS = distRU / (2.5 + (defaultAdd3DView ? 1 : 0));
            y = dst.Bounds.Height - distUS - propPaperBorder;
            g.DrawRectangle(Pens.Black, (float)propPaperBorder, (float)y, (float)distUS, (float)distUS);
            // Four small top views fill the square as a 2×2 grid with 0.2 cm gaps; dhh is the
            // radius of each.
            double dh = (distUS - (distN2 * 3)) / 2;
            PointF[] centersDst = new PointF[4];
            double dhh = dh / 2;
            centersDst[0].X = (float)(propPaperBorder + dhh + distN2);
            centersDst[0].Y = (float)(y + dhh + distN2);
            centersDst[1].X = (float)(centersDst[0].X + 2 * dhh + distN2);
            centersDst[1].Y = centersDst[0].Y;
            centersDst[2].X = centersDst[0].X;
            centersDst[2].Y = (float)(centersDst[0].Y + 2 * dhh + distN2);
            centersDst[3].X = centersDst[1].X;
            centersDst[3].Y = centersDst[2].Y;
            for (int i = 0; i < 4; i++)
            {
                switch (propDesignChoice)
                {
                    case DesignChoiceList.BasedOnTopViews:
                        WarpNgonToNgon(g, n, dst, centersDst[i], (float)dhh, src, centersSrc[i], (float)aSrc, i, clipRect);
                        break;
                    case DesignChoiceList.BasedOnRotating:
                    case DesignChoiceList.BasedOnMirroring:
                        WarpTriangleToNgon(g, n, dst, centersDst[i], (float)dhh, src, designModeTriangle, i, clipRect, propDesignChoice == DesignChoiceList.BasedOnMirroring);
                        break;
                }
                double newDistN2 = dhh - distN2;
                // The letters A..D go to the outer corner of each small view.
                DrawOptimalCenteredString(g, "" + (char)('A' + i), new Font("Arial", GraphicsPixel2Point(g, 2 * (float)distN2)), Brushes.Black, (float)(centersDst[i].X + ((i % 2 == 0) ? -newDistN2 : newDistN2)), (float)(centersDst[i].Y + ((i < 2) ? -newDistN2 : newDistN2)));
            }
            DrawOptimalCenteredString(g, GetResourceString(StrIds.TopViews), new Font("Arial", GraphicsPixel2Point(g, 2 * (float)distN2)), Brushes.Black, (centersDst[0].X + centersDst[1].X) / 2, (centersDst[0].Y + centersDst[2].Y) / 2);

            float left = (float)(propPaperBorder + distUS + distN2);
            float top = (float)y;
            float w = (float)(dst.Bounds.Width - left - (defaultAdd3DView ? left : propPaperBorder));
            g.DrawRectangle(Pens.Black, left, top, w, (float)distUS);
            float t = DrawTopLeftText(g, Brushes.Black, left + Cm2Pixel(0.2), top + Cm2Pixel(0.2), Cm2Pixel(0.5), GetResourceString(StrIds.OutputModeInstructionTitle));
            RectangleF RectangleF = new RectangleF(left + (float)Cm2Pixel(0.2), top + t + (float)Cm2Pixel(0.2) * 2, w - (float)Cm2Pixel(0.2) * 2, (float)distUS - t - (float)Cm2Pixel(0.2) * 3);
            // The instruction font height is a twentieth of the text box height, so the text
            // scales with the footer.
            g.DrawString(GetResourceString(StrIds.OutputModeInstructionText), new Font("Arial", GraphicsPixel2Point(g, (float)(RectangleF.Height / 20))), Brushes.Black, RectangleF);
            DrawOptimalPositionedString(g, new Font("Arial", GraphicsPixel2Point(g, (float)Cm2Pixel(0.2))), Brushes.Black, OptimalPosition.BaseBottomRight, RectangleF.Right, RectangleF.Bottom, GetResourceString(StrIds.OutputModeProvidedBy));
            if (defaultAdd3DView)
            {
                g.DrawRectangle(Pens.Black, (float)(dst.Bounds.Width - propPaperBorder - distUS), (float)y, (float)distUS, (float)distUS);
                DrawOptimalPositionedString(g, new Font("Arial", GraphicsPixel2Point(g, 2 * (float)distN2)), Brushes.Black, OptimalPosition.TopLeft, (float)(outputModeFooterRect.Right - distUS + distN2), (float)(outputModeFooterRect.Top + distN2), GetResourceString(StrIds.ThreeDView));
                // The example model was already scaled and moved into this box during setup.
                DrawModel(g, n, model3dExample.m3d, model3dExample, dst, src, clipRect);
            }
        }


        /// <summary>
        /// Paints the background outside excludePath: a solid fill if a brush is given, otherwise
        /// four gray triangles fanning out from a point above the image at 180°, 120°, 80°, 40° and
        /// 0°, reaching twice the image height. The original clip is restored afterwards.
        /// </summary>
        private void DrawDesignModeBackground(Graphics g, Surface dst, GraphicsPath excludePath, Brush solidBrush)
        {
            Region originalClip = null;
            if (excludePath != null)
            {
                originalClip = g.Clip;
                Region excludeRegion = new Region(excludePath);
                g.ExcludeClip(excludeRegion);
            }
            if (solidBrush != null)
            {
                g.FillRectangle(solidBrush, dst.Bounds);
            }
            else
            {
                Color c0 = Color.FromArgb(64, 64, 64);
                Color c1 = Color.FromArgb(96, 96, 96);
                Color c2 = Color.FromArgb(128, 128, 128);
                PointF[] points = new PointF[3];
                points[0].X = dst.Bounds.Width / 3; points[0].Y = -dst.Bounds.Height / 4;
                PointFromCenterDegF(ref points[2], points[0], 180, dst.Bounds.Height * 2);
                points[1] = points[2];
                PointFromCenterDegF(ref points[2], points[0], 120, dst.Bounds.Height * 2);
                GraphicsPath path = new GraphicsPath();
                path.AddPolygon(points);
                g.FillPath(new SolidBrush(c2), path);
                points[1] = points[2];
                PointFromCenterDegF(ref points[2], points[0], 80, dst.Bounds.Height * 2);
                path = new GraphicsPath();
                path.AddPolygon(points);
                g.FillPath(new SolidBrush(c0), path);
                points[1] = points[2];
                PointFromCenterDegF(ref points[2], points[0], 40, dst.Bounds.Height * 2);
                path = new GraphicsPath();
                path.AddPolygon(points);
                g.FillPath(new SolidBrush(c1), path);
                points[1] = points[2];
                PointFromCenterDegF(ref points[2], points[0], 0, dst.Bounds.Height * 2);
                path = new GraphicsPath();
                path.AddPolygon(points);
                g.FillPath(new SolidBrush(c2), path);
            }
            if (excludePath != null)
                g.Clip = originalClip;
        }

        /// <summary>
        /// Fills the ROI yellow and writes the message inside the selection bounds, at a font size
        /// of 10 scaled by the image DPI over the Graphics DPI.
        /// </summary>
        private void DrawWarning(Graphics g, Surface dst, Rectangle rect, string message)
        {
            FillBackground(dst, rect, ColorBgra.Yellow);
            Font font = new Font("Arial", 10 * propUnitDPI / g.DpiY);
            SolidBrush brush = new SolidBrush(Color.Black);
            Rectangle rectangle = EnvironmentParameters.GetSelection(dst.Bounds).GetBoundsInt();
            g.DrawString(message, font, brush, rectangle);
        }

        /// <summary>
        /// Renders each ROI of this call through RenderRI and logs the time of a full pass.
        /// </summary>
        protected override void OnRender(Rectangle[] rois, int startIndex, int length)
        {
            if (length == 0)
            {
                return;
            }
            if (rois[startIndex].Top == DstArgs.Surface.Bounds.Top)
            {
                Debug("Paper Kaleidocycles: OnRender {");
                sw.Reset(); sw.Start();
            }
            for (int i = startIndex; i < startIndex + length; i++)
            {
                // Template modes other than Design read exampleSrc, the drawn template, instead of
                // the layer.
                RenderRI(DstArgs.Surface, propUseExampleAsSrc ? exampleSrc : SrcArgs.Surface, rois[i]);
            }
            if (rois[startIndex + length - 1].Bottom == DstArgs.Surface.Bounds.Bottom)
            {
                sw.Stop();
                Debug("Paper Kaleidocycles: OnRender } " + sw.ElapsedMilliseconds + "ms");
            }
        }

        Surface exampleSrc;

        /// <summary>
        /// Draws one ROI for the current mode. After a size check, Design mode draws the
        /// background, design shapes, texts and preview model; Output mode draws header, net and
        /// footer on a transparent base; Visualization mode draws the four model views. An unknown
        /// model or a size that does not fit produces a warning instead.
        /// </summary>
        private void RenderRI(Surface dst, Surface src, Rectangle renderRect)
        {
            #region Common drawing definitions
            SolidBrush backBrush = new SolidBrush(Color.Black);
            Pen framePen = new Pen(backBrush, 1.0f);
            #endregion

            // Clipping to the ROI keeps GDI+ drawing inside this call's rectangle; the direct
            // pixel writes check the clip rectangle themselves.
            Graphics g = new RenderArgs(dst).Graphics;
            g.Clip = new Region(renderRect);
            g.SmoothingMode = SmoothingMode.AntiAlias;
            g.TextRenderingHint = System.Drawing.Text.TextRenderingHint.AntiAliasGridFit;

            int n;
            double radiusU = propModelRadiusU;
            double diagonalU, radiusI;
            double xBaseU = propPaperBorder;
            double yBaseU = propPaperBorder;

            Brush grayBrush = new SolidBrush(Color.LightGray);
            Pen whitePen = new Pen(defaultDesignForeColor);
            Brush whiteBrush2 = new SolidBrush(defaultDesignForeColor);
            switch (propModelChoice)
            {
                case ModelChoiceList.Hexagonal:
                case ModelChoiceList.Octagonal:
                case ModelChoiceList.Decagonal:
                case ModelChoiceList.Dodecagonal:
                case ModelChoiceList.Tetradecagonal:
                case ModelChoiceList.Hexadecagonal:
                case ModelChoiceList.Octadecagonal:
                case ModelChoiceList.Icosagonal:
                    n = (int)propModelChoice;
                    diagonalU = radiusU / 2 * Math.Tan(Deg2Rad(360d / n));
                    radiusI = Math.Sqrt(diagonalU * diagonalU + radiusU * radiusU / 4);
                    // The net needs (n + 1) columns of width radiusI and 2.5 radii of height, plus
                    // borders. Example: n = 6, radius 151.2 px and border 30.2 px need about 1119
                    // × 438 px.
                    if ((propPaperBorder + (n + 1) * radiusI + propPaperBorder > dst.Width) ||
                        (propPaperBorder + 2.5 * radiusU + propPaperBorder > dst.Height)
                    )
                    {
                        DrawWarning(g, dst, renderRect, GetResourceString(StrIds.WarningDoesNotFit));
                        return;
                    }

                    string messageN = N2String(n);
                    Font fontN = new Font("Arial", Cm2Point(g, defaultPaperBorder));
                    RectangleF boundsN = StringGetBounds(g, fontN, messageN);
                    // Subtracting the ink offsets puts the title's ink exactly at the paper
                    // border.
                    float leftN = (float)(propPaperBorder - boundsN.Left);
                    float topN = (float)(propPaperBorder - boundsN.Top);
                    switch (propModeChoice)
                    {
                        default:
                            return;

                        case ModeChoiceList.Design:
                            string messageM = "";
                            switch (propDesignChoice)
                            {
                                case DesignChoiceList.BasedOnMirroring:
                                    GraphicsPath path3 = new GraphicsPath();
                                    path3.AddPolygon(designModeTriangle);
                                    DrawDesignModeBackground(g, dst, path3, null);
                                    path3.Dispose();
                                    g.DrawString(messageN, fontN, whiteBrush2, leftN, topN, StringFormat.GenericTypographic);
                                    g.DrawRectangle(whitePen, designModeWorkRect);
                                    DesignModeDrawTriangleView(g, designModeTriangle, radiusU, src, propTemplateChoice, renderRect);
                                    messageM = GetResourceString(StrIds.DesignModeBasedOnMirroring);
                                    break;

                                case DesignChoiceList.BasedOnRotating:
                                    GraphicsPath path2 = new GraphicsPath();
                                    path2.AddPolygon(designModeTriangle);
                                    DrawDesignModeBackground(g, dst, path2, null);
                                    path2.Dispose();
                                    g.DrawString(messageN, fontN, whiteBrush2, leftN, topN, StringFormat.GenericTypographic);
                                    g.DrawRectangle(whitePen, designModeWorkRect);
                                    DesignModeDrawTriangleView(g, designModeTriangle, radiusU, src, propTemplateChoice, renderRect);
                                    messageM = GetResourceString(StrIds.DesignModeBasedOnRotating);
                                    break;

                                case DesignChoiceList.BasedOnTopViews:
                                    GraphicsPath path = new GraphicsPath();
                                    // Outlines of all four top views, with B and D turned by one
                                    // sector, to exclude from the background.
                                    path.AddPolygon(PolygonStar(n, designModeCenters[0].X, designModeCenters[0].Y, radiusU, -1, 90));
                                    path.AddPolygon(PolygonStar(n, designModeCenters[1].X, designModeCenters[1].Y, radiusU, -1, 90 + 360d / n));
                                    path.AddPolygon(PolygonStar(n, designModeCenters[2].X, designModeCenters[2].Y, radiusU, -1, 90));
                                    path.AddPolygon(PolygonStar(n, designModeCenters[3].X, designModeCenters[3].Y, radiusU, -1, 90 + 360d / n));
                                    DrawDesignModeBackground(g, dst, path, null);
                                    path.Dispose();
                                    g.DrawString(messageN, fontN, whiteBrush2, leftN, topN, StringFormat.GenericTypographic);
                                    g.DrawRectangle(whitePen, designModeWorkRect);
                                    DesignModeDrawTopViews(g, n, radiusU, diagonalU, src, propTemplateChoice, renderRect);
                                    DrawOptimalCenteredString(g, GetResourceString(StrIds.TopViews), new Font("Arial", GraphicsPixel2Point(g, (float)radiusU / 4)), whiteBrush2, (designModeCenters[0].X + designModeCenters[1].X) / 2, (designModeCenters[0].Y + designModeCenters[2].Y) / 2);
                                    messageM = GetResourceString(StrIds.DesignModeBasedOnTopViews);
                                    break;
                            }
                            Font fontM = new Font("Arial", Cm2Point(g, defaultHeaderAndFooterDistance));
                            g.DrawString(messageM, fontM, whiteBrush2, designModeTextRect);
                            int n1 = n;
                            // Element counts for n tetrahedra: 4n faces, 5n edges (six per
                            // tetrahedron, with one hinge shared with a neighbour) and 2n
                            // vertices; n = 6 gives 24, 30 and 12.
                            int n2 = n * 4;
                            int n3 = n * 5;
                            int n4 = n * 2;
                            messageM = string.Format(GetResourceString(StrIds.DesignModeElementList), n1, n2, n3, n4);
                            // Moves the element list to the bottom of the text area, measured with
                            // wrapping at the area's width.
                            Rectangle rect = designModeTextRect; rect.Y += rect.Height - (int)(g.MeasureString(messageM, fontM, designModeTextRect.Width).Height);
                            g.DrawString(messageM, fontM, whiteBrush2, rect);
                            DrawModel(g, n, model3dExample.m3d, model3dExample, dst, src, renderRect);
                            return;

                        case ModeChoiceList.Output:
                            // Output starts from a transparent ROI, so only the net, header and
                            // footer remain.
                            FillBackground(dst, renderRect, ColorBgra.Transparent);
                            if (defaultAddHeaderAndFooter)
                                yBaseU += OutputModeDrawHeader(g, n, dst, renderRect);
                            OutputModeDrawNet(g, n, radiusU, src, designModeCenters, diagonalU, dst, xBaseU, yBaseU, radiusI, renderRect, framePen, grayBrush);
                            if (defaultAddHeaderAndFooter)
                                OutputModeDrawFooter(g, n, radiusU, src, designModeCenters, dst, yBaseU + 2.5 * radiusU, renderRect);
                            // Cleans up transparent pixels left by antialiased drawing.
                            RepairBackground(dst, renderRect);
                            return;

                        case ModeChoiceList.Visualization:
                            DrawDesignModeBackground(g, dst, null, null);
                            DrawModel(g, n, model3dPerspective.m3d, model3dPerspective, dst, src, renderRect);
                            DrawModel(g, n, model3dFront.m3d, model3dFront, dst, src, renderRect);
                            DrawModel(g, n, model3dRight.m3d, model3dRight, dst, src, renderRect);
                            DrawModel(g, n, model3dBottom.m3d, model3dBottom, dst, src, renderRect);
                            return;
                    }

                // Model values outside the handled list only show a warning.
                default:
                    DrawWarning(g, dst, renderRect, GetResourceString(StrIds.WarningUnknownModel));
                    return;
            }
        }

        #endregion

        #endregion

        #endregion
    }
}
