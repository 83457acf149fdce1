/*
 * Extension helpers for the markup code: ordered insertion into lists that are already sorted
 * (integers without duplicates, and pieces by position along one axis), the column and row counts
 * of a two-dimensional array, and prefix or range sums over size lists that turn grid indices into
 * pixel offsets.
 */
using System.Collections.Generic;
using System;
using System.Drawing;

namespace CutterPlugin
{
    public static class Extensions
    {
        /// <summary>
        /// Keeps the list ascending with no repeats, and the list must already be sorted. The two
        /// end checks handle appends and prepends without searching. The binary search then finds
        /// the first element not smaller than i. Example: for {0, 20, 100} and i = 50, m = 1 gives
        /// 20 &lt; 50 so l = 2; list[2] = 100 differs, so 50 is inserted at index 2.
        /// </summary>
        public static void AddSortedUnique(this List<int> list, int i)
        {
            if (list.Count == 0)
            {
                list.Add(i);
                return;
            }

            if (list[list.Count - 1] < i)
            {
                list.Add(i);
                return;
            }

            if (i < list[0])
            {
                list.Insert(0, i);
                return;
            }

            int l = 0;
            int r = list.Count - 1;

            while (l < r)
            {
                int m = (l + r) / 2;
                if (list[m] < i)
                    l = m + 1;
                else
                    r = m;
            }

            // The value is already present, so a duplicate is not added.
            if (list[l] == i)
                return;

            list.Insert(l, i);
        }

        /// <summary>
        /// Inserts into a list already ordered by Left, meaning X and then Width. A piece equal to
        /// existing ones in both goes before them, because the search stops at the first element
        /// that is not Left of it.
        /// </summary>
        public static void AddSortedH(this List<Piece> list, Piece piece)
        {
            if (list.Count == 0)
            {
                list.Add(piece);
                return;
            }

            if (Left(list[list.Count - 1].ImageBounds, piece.ImageBounds))
            {
                list.Add(piece);
                return;
            }

            if (Left(piece.ImageBounds, list[0].ImageBounds))
            {
                list.Insert(0, piece);
                return;
            }

            int l = 0;
            int r = list.Count - 1;

            while (l < r)
            {
                int m = (l + r) / 2;
                if (Left(list[m].ImageBounds, piece.ImageBounds))
                    l = m + 1;
                else
                    r = m;
            }

            list.Insert(l, piece);
        }

        /// <summary>
        /// Strict ordering by left edge, with the narrower rectangle first when X is equal; equal X
        /// and Width gives false both ways.
        /// </summary>
        private static bool Left(Rectangle r1, Rectangle r2)
        {
            if (r1.X < r2.X)
                return true;

            if (r1.X == r2.X && r1.Width < r2.Width)
                return true;

            return false;
        }

        /// <summary>
        /// Same insertion as AddSortedH, but ordered by Up, meaning Y and then Height.
        /// </summary>
        public static void AddSortedV(this List<Piece> list, Piece piece)
        {
            if (list.Count == 0)
            {
                list.Add(piece);
                return;
            }

            if (Up(list[list.Count - 1].ImageBounds, piece.ImageBounds))
            {
                list.Add(piece);
                return;
            }

            if (Up(piece.ImageBounds, list[0].ImageBounds))
            {
                list.Insert(0, piece);
                return;
            }

            int l = 0;
            int r = list.Count - 1;

            while (l < r)
            {
                int m = (l + r) / 2;
                if (Up(list[m].ImageBounds, piece.ImageBounds))
                    l = m + 1;
                else
                    r = m;
            }

            list.Insert(l, piece);
        }

        private static bool Up(Rectangle r1, Rectangle r2)
        {
            if (r1.Y < r2.Y)
                return true;

            if (r1.Y == r2.Y && r1.Height < r2.Height)
                return true;

            return false;
        }


        /// <summary>
        /// Size of dimension 0, assuming a zero lower bound. Markup indexes its cell table as
        /// [column, row], so this is the column count and Height is the row count.
        /// </summary>
        public static int Width(this System.Array ar)
        {
            return ar.GetUpperBound(0) + 1;
        }

        public static int Height(this System.Array ar)
        {
            return ar.GetUpperBound(1) + 1;
        }

        /// <summary>
        /// Sums the first n items. With column widths {20, 30, 50}, Sum(2) = 50 is the pixel X
        /// where column 2 starts. An n larger than the length throws.
        /// </summary>
        public static int Sum(this int[] list, int n)
        {
            int r = 0;
            for (int i = 0; i < n; i++)
            {
                r += list[i];
            }
            return r;
        }

        public static int Sum(this List<int> list, int n)
        {
            int r = 0;
            for (int i = 0; i < n; i++)
            {
                r += list[i];
            }
            return r;
        }

        /// <summary>
        /// Sums n items starting at index start. With widths {20, 30, 50}, Sum(2, 1) = 80 is the
        /// pixel width of a piece spanning columns 1 and 2.
        /// </summary>
        public static int Sum(this List<int> list, int n, int start)
        {
            int r = 0;
            for (int i = start; i < n + start; i++)
            {
                r += list[i];
            }
            return r;
        }
    }
}
