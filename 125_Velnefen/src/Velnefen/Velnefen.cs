/*
 * Provides geometry helpers for rotating points and rectangles, and a utility that renumbers tab
 * order by on-screen position. RotX, RotY and RotZ apply a plane rotation by an angle in radians
 * to a coordinate pair, either in place or returned as a PointF. The rectangle helpers build on
 * Center and RotZ and take degrees. SortTabIndex walks a control tree, orders each container's
 * children top to bottom and then left to right, and numbers them with one running counter.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Drawing.Drawing2D;

namespace Velnefen
{
    internal class MyMath
    {
        /// <summary>
        /// Each Rot method applies the 2D rotation a' = a·cos − b·sin, b' = a·sin + b·cos to its
        /// two named axes, with the angle in radians.
        /// </summary>
        public static void RotX(double angle, ref double y, ref double z)
        {
            double rtY = y * System.Math.Cos(angle) - z * System.Math.Sin(angle);
            double rtZ = y * System.Math.Sin(angle) + z * System.Math.Cos(angle);
            y = rtY;
            z = rtZ;
        }

        public static PointF RotX(double angle, double y, double z)
        {
            double rtY = y * System.Math.Cos(angle) - z * System.Math.Sin(angle);
            double rtZ = y * System.Math.Sin(angle) + z * System.Math.Cos(angle);
            return new PointF((float)rtY, (float)rtZ);
        }

        public static void RotY(double angle, ref double x, ref double z)
        {
            double rtX = x * System.Math.Cos(angle) - z * System.Math.Sin(angle);
            double rtZ = x * System.Math.Sin(angle) + z * System.Math.Cos(angle);
            x = rtX;
            z = rtZ;
        }

        public static PointF RotY(double angle, double x, double z)
        {
            double rtX = x * System.Math.Cos(angle) - z * System.Math.Sin(angle);
            double rtZ = x * System.Math.Sin(angle) + z * System.Math.Cos(angle);
            return new PointF((float)rtX, (float)rtZ);
        }

        public static void RotZ(double angle, ref double x, ref double y)
        {
            double rtX = x * System.Math.Cos(angle) - y * System.Math.Sin(angle);
            double rtY = x * System.Math.Sin(angle) + y * System.Math.Cos(angle);
            x = rtX;
            y = rtY;
        }

        public static PointF RotZ(double angle, double x, double y)
        {
            double rtX = x * System.Math.Cos(angle) - y * System.Math.Sin(angle);
            double rtY = x * System.Math.Sin(angle) + y * System.Math.Cos(angle);
            return new PointF((float)rtX, (float)rtY);
        }

        public static PointF Center(Rectangle rect)
        {
            return new PointF(rect.X + rect.Width / 2.0f, rect.Y + rect.Height / 2.0f);
        }

        public static PointF Center(RectangleF rect)
        {
            return new PointF(rect.X + rect.Width / 2.0f, rect.Y + rect.Height / 2.0f);
        }

        public static void RotatePoints(RectangleF rect, ref PointF[] p, double angle)
        {
            RotatePoints(Center(rect), ref p, angle);
        }

        // p[]の全ての点をmを中心にangle[deg]回転(回転方向は上から見て時計回り)
        public static void RotatePoints(PointF m, ref PointF[] p, double angle)
        {
            for (int i = 0; i < p.Length; i++)
            {
                float dx = p[i].X - m.X;
                float dy = p[i].Y - m.Y;
                // Converts degrees to radians and rotates the offset from m. With y growing
                // downward, m = (0,0), p = (1,0) and 90 degrees gives (0,1), a clockwise turn on
                // screen.
                PointF p0 = MyMath.RotZ(angle * System.Math.PI / 180, dx, dy);
                p[i].X = m.X + p0.X;
                p[i].Y = m.Y + p0.Y;
            }
        }

        // rect[]をmを中心にangle[deg]回転したときの左上の点を計算する(回転方向は上から見て時計回り)
        public static PointF GetUpperLeftCorner(RectangleF rect, float angle)
        {
            PointF m = Center(rect);
            // Adds the rotation to the polar angle of the top-left corner around the center. For a
            // 10×10 rect at the origin, the corner starts at −135 degrees with r ≈ 7.07, and 90
            // degrees moves it to (10,0).
            double a = (angle * System.Math.PI / 180) + System.Math.Atan2(rect.Y - m.Y, rect.X - m.X);
            double r = System.Math.Sqrt((rect.X - m.X) * (rect.X - m.X) + (rect.Y - m.Y) * (rect.Y - m.Y));
            return new PointF(m.X + (float)(r * System.Math.Cos(a)), m.Y + (float)(r * System.Math.Sin(a)));
        }

        // Matrixオブジェクトを回転して回転後の矩形を取得する
        public static RectangleF Bounds(RectangleF rect, float angle)
        {
            GraphicsPath path = new GraphicsPath();
            path.AddRectangle(rect);
            Matrix matrix = new Matrix();
            matrix.RotateAt(angle, MyMath.Center(rect));
            // GetBounds with the matrix returns the axis-aligned box around the rotated rectangle.
            // Matrix.RotateAt takes degrees, so a 10×20 rect turned 90 degrees gives a 20×10 box
            // on the same center.
            RectangleF bounds = path.GetBounds(matrix);
            matrix.Dispose();
            matrix = null;
            path.Dispose();
            return bounds;
        }
    }

    public class SortTabIndex
    {
        // TabIndex順にコントロールを並び替え
        private int tabIndex;

        public void Sort(Control container)
        {
            SetTabIndex(container);
        }

        private void SetTabIndex(Control container)
        {
            try
            {
                int i;
                int st = container.Controls.Count;

                int n = 0;
                if (st > 0)
                {
                    for (i = 0; i < st; i++)
                    {
                        Control elem = container.Controls[i];

                        // Labels are taken out of tab navigation. Other controls are counted when
                        // they can take focus or contain children.
                        if (elem is Label)
                        {
                            elem.TabStop = false;
                        }
                        else if (elem.TabStop || elem.Controls.Count > 0)
                        {
                            n += 1;
                        }
                    }

                    if (n > 0)
                    {
                        int[] key = new int[n];
                        Point[] pos = new Point[n];
                        int p = 0;
                        for (i = 0; i < st; i++)
                        {
                            Control elem = container.Controls[i];
                            if (!(elem is Label))
                            {
                                if (elem.TabStop || elem.Controls.Count > 0)
                                {
                                    key[p] = i;
                                    pos[p] = container.Controls[i].Location;
                                    p++;
                                }
                            }
                        }

                        for (i = 0; i < key.Length; i++)
                        {
                            for (int j = 1; j < key.Length; j++)
                            {
                                // A bubble sort by Y, then by X on equal Y, swaps indexes and
                                // locations together so key stays aligned with pos. Locations are
                                // relative to the container, so only siblings are compared.
                                if ((pos[j].Y < pos[j - 1].Y) ||
                                     ((pos[j].Y == pos[j - 1].Y) && (pos[j].X < pos[j - 1].X)))
                                {
                                    int m = key[j - 1];
                                    key[j - 1] = key[j];
                                    key[j] = m;
                                    Point wk = pos[j - 1];
                                    pos[j - 1] = pos[j];
                                    pos[j] = wk;
                                }
                            }
                        }

                        for (i = 0; i < key.Length; i++)
                        {
                            Control elem = container.Controls[key[i]];
                            // Containers that are not tab stops get no number but are still
                            // recursed into. A container's children are numbered right after it
                            // and before its later siblings, depth first.
                            if (elem.TabStop)
                            {
                                elem.TabIndex = tabIndex;
                                tabIndex += 1;
                            }

                            if (elem.Controls.Count > 0)
                            {
                                SetTabIndex(elem);
                            }
                        }
                    }
                }
            }
            catch (Exception er)
            {
                // An exception stops numbering at the level where it occurs and is reported
                // through MyMessageBox.ErrorBoxDev. A calling level then carries on with its
                // remaining controls.
                MyMessageBox.ErrorBoxDev(er);
            }
        }
    }
}
