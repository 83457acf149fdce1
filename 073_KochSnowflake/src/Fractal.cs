namespace Koch_Snowflake {
    using System;
    using System.Drawing;

    /// <summary>
    /// Node of a doubly linked list of segments running from A to B. Fractal keeps Previous and
    /// Next consistent.
    /// </summary>
    public class Line {
        protected Line _Previous;
        protected Line _Next;
        protected PointF _a;
        protected PointF _b;

        public PointF A {
            get { return _a; }
            set { _a = value; }
        }
        public PointF B {
            get { return _b; }
            set { _b = value; }
        }

        public float Ydiff { get { return _b.Y - _a.Y; } }
        public float Xdiff { get { return _b.X - _a.X; } }
        /// <summary>
        /// For a segment from (0,0) to (3,4), Length is 5 and LengthDiv3 is about 1.667.
        /// </summary>
        public double LengthDiv3 { get { return Math.Sqrt(Math.Pow(this.Xdiff, 2) + Math.Pow(this.Ydiff, 2)) / 3.0; } }
        public double Length { get { return Math.Sqrt(Math.Pow(this.Xdiff, 2) + Math.Pow(this.Ydiff, 2)); } }

        // Access members.
        public Line Previous {
            get { return _Previous; }
            set { _Previous = value; }
        }
        public Line Next {
            get { return _Next; }
            set { _Next = value; }
        }

        /// <summary>
        /// Maps a point p to p*scale + offset. It overwrites the stored points, so each call
        /// compounds on the last.
        /// </summary>
        public void Compensate(double xoffset, double yoffset, double scale) {
            _a.X = (float)((_a.X * scale) + xoffset);
            _a.Y = (float)((_a.Y * scale) + yoffset);

            _b.X = (float)((_b.X * scale) + xoffset);
            _b.Y = (float)((_b.Y * scale) + yoffset);
        }

        public void Restore(double xoffset, double yoffset, double scale) {
            _a.X = (float)((_a.X - xoffset) / scale);
            _a.Y = (float)((_a.Y - yoffset) / scale);

            _b.X = (float)((_b.X - xoffset) / scale);
            _b.Y = (float)((_b.Y - yoffset) / scale);
        }

        public Line(Line previous, Line next, PointF a, PointF b) {
            this._Previous = previous;
            this._Next = next;

            this._a = a;
            this._b = b;
        }
    } // end of Line class

    public class Fractal {
        protected Line current_line;
        protected Line head;
        protected Line tail;
        private int num_lines;

        /// <summary>
        /// Leaves num_lines at 0 and head null. Insert and Append dereference current_line or tail,
        /// so they throw until a segment exists.
        /// </summary>
        public Fractal() {
            this.head = this.tail = null;
            current_line = null;
        }

        public Fractal(float x1, float y1, float x2, float y2) {
            PointF a = new PointF(x1, y1);
            PointF b = new PointF(x2, y2);

            // Next and Previous are null.
            current_line = new Line(null, null, a, b);
            current_line.Next = null;
            current_line.Previous = null;
            head = tail = current_line;
            num_lines = 1;
        }

        public Fractal(PointF _a, PointF _b) {
            // Next and Previous are null.
            current_line = new Line(null, null, _a, _b);
            current_line.Next = null;
            current_line.Previous = null;
            head = tail = current_line;
            num_lines = 1;
        }

        //Insert a new node after current_line

        public void Insert(float x1, float y1, float x2, float y2) {
            PointF a = new PointF(x1, y1);
            PointF b = new PointF(x2, y2);

            // At the end of the list the new node also becomes the tail. In both cases the new
            // node becomes current_line.
            if (current_line.Next == null) {
                current_line = tail = current_line.Next = new Line(current_line, null, a, b);
            }
            else {
                current_line = current_line.Next = current_line.Next.Previous = new Line(current_line, current_line.Next, a, b);
            }
            num_lines++;
        }

        // Insert a new node after current_line
        public void Insert(PointF _a, PointF _b) {
            if (current_line.Next == null) {
                current_line = tail = current_line.Next = new Line(current_line, null, _a, _b);
            }
            else {
                current_line = current_line.Next = current_line.Next.Previous = new Line(current_line, current_line.Next, _a, _b);
            }
            num_lines++;
        }

        // Append a new node at end of the list
        public void Append(PointF _a, PointF _b) {
            // Moves current_line to the new tail, unlike the float overload below. Calling this
            // overload inside inComplexity would break ReplaceLine.
            current_line = tail;
            current_line = tail = current_line.Next = new Line(current_line, null, _a, _b);
            num_lines++;
        }

        // Append a new node at end of the list.
        public void Append(float x1, float y1, float x2, float y2) {
            PointF a = new PointF(x1, y1);
            PointF b = new PointF(x2, y2);
            // current_line is left untouched here, which inComplexity relies on.
            tail = tail.Next = new Line(tail, null, a, b);
            num_lines++;
        }

        // Replace current_line with new line.
        public void ReplaceLine(float x1, float y1, float x2, float y2) {
            PointF a = new PointF(x1, y1);
            PointF b = new PointF(x2, y2);
            // Only the end points change. Links and num_lines stay as they are.
            this.current_line.A = a;
            this.current_line.B = b;
        }

        // Replace current_line with new line.
        public void ReplaceLine(PointF _a, PointF _b) {
            this.current_line.A = _a;
            this.current_line.B = _b;
        }

        // To have a nice interface.
        public void Begin() {
            current_line = head;
        }

        public void End() {
            current_line = tail;
        }

        // Forward a step, false if end of list.
        public bool Forward() {
            // At the tail this returns false and current_line stays on the tail.
            if (current_line.Next != null) {
                current_line = current_line.Next;
                return true;
            }
            return false;
        }

        // Backward a step, false if in head of list.
        public bool Backward() {
            if (current_line.Previous != null) {
                current_line = current_line.Previous;
                return true;
            }
            return false;
        }

        /// <summary>
        /// Increment the complexity of a segment on the list by
        /// Appending the conjunction points of the edges of an equilateral
        /// triangle drawn on the center (MID_POINT) third of the current segment.
        /// </summary>
        /// <param name="draw_angle"> 0 for outward drawn
        /// triangle or standard Koch Curve, Math.PI for inward curves</param>
        public void inComplexity(double draw_angle) {
            //
            //                          *pt3 C
            //                         / \
            //            *pt A       /   \   pt4 F     *pt B
            //  _________/_ _ _ _ _ _/_ _ _\_ _ _ _ _ _\_________
            //         pt1 D       pt2 E 
            int current_num_lines = num_lines;

            // Only the head is tested. Starting from one segment, every segment in a pass has the
            // same length. Below one pixel the call does nothing.
            if (head.Length >= 1.0) // Make sure Length is not already minimal size of 1 pixel
            {

                Begin();			// Start at head of list

                // Appends always go after the original segments, so Forward from original i
                // reaches original i+1. The list order is not the drawing order along the curve.
                for (int i = 0; i < current_num_lines; i++) {
                    double length_div3 = current_line.LengthDiv3;	// Third of this line's length
                    double angle;			// angle used to calculate the C coords.

                    PointF pt3;
                    PointF pt1 = current_line.A;
                    PointF pt2 = new PointF((float)(pt1.X + current_line.Xdiff / 3.0),
                        (float)(pt1.Y + current_line.Ydiff / 3.0));	// 1/3 of line

                    pt1.X = current_line.A.X;
                    pt1.Y = current_line.A.Y;
                    PointF pt4 = new PointF((float)(pt1.X + current_line.Xdiff * (2.0 / 3.0)),
                        (float)(pt1.Y + current_line.Ydiff * (2.0 / 3.0)));	// 2/3 of line

                    // pt3 lies LengthDiv3 from pt2, turned 60 degrees from the segment direction:
                    // to the left of it on screen (y down) for draw_angle 0, to the right for
                    // Math.PI. For (0,0)-(3,0) this gives pt2 (1,0), pt4 (2,0) and, with
                    // draw_angle 0, pt3 at (1.5,-0.866).
                    angle = Math.Atan2(current_line.Ydiff, current_line.Xdiff) - Math.Cos(draw_angle) * Math.PI / 3.0;

                    pt3 = new PointF((float)(pt2.X + length_div3 * Math.Cos(angle)),
                        (float)(pt2.Y + length_div3 * Math.Sin(angle)));

                    // Replace current line with new lines.
                    // Replace with segment at Current->A 
                    Append(current_line.A.X, current_line.A.Y, pt2.X, pt2.Y);
                    Append(pt2.X, pt2.Y, pt3.X, pt3.Y);
                    Append(pt3.X, pt3.Y, pt4.X, pt4.Y);
                    // The original node is reused as the last piece, so its B is read before A is
                    // overwritten.
                    ReplaceLine(pt4.X, pt4.Y, current_line.B.X, current_line.B.Y);
                    Forward();
                }
            }
        }

        /// <summary>
        /// Draw all the points on a fractal using the dst graphics device.
        /// </summary>
        /// <param name="dst">Graphics device to draw onto.</param>
        /// <param name="xoffset">Horizontal offset of figure from 0.</param>
        /// <param name="yoffset">Vertical offset of figure from 0.</param>
        /// <param name="scale">Size of figure.</param>
        public void drawFractal(Graphics dst, Pen myPen, double xoffset, double yoffset, double scale) {
            // If head is null this sets current_line to null, so the null check must guard the
            // loop.
            this.Begin();
            if (head != null) {
                do {
                    // Transforms the stored coordinates in place for drawing, then restores them,
                    // so every draw gives the same figure.
                    current_line.Compensate(xoffset, yoffset, scale);
                    dst.DrawLine(myPen, (float)current_line.A.X, (float)current_line.A.Y, (float)current_line.B.X, (float)current_line.B.Y);
                    current_line.Restore(xoffset, yoffset, scale);
                }
                while (this.Forward() == true);
            }
        }
    } // End of fractal class - contains linked-list of Line objects.    
} // end of namespace Koch_Snowflake
