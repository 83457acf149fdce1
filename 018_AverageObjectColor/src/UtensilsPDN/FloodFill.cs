using System;

namespace UtensilsPDN
{
    /// <summary>
    /// The delegate both tests and marks a pixel; it must return false for pixels it already
    /// marked, or the fill never ends.
    /// </summary>
    internal class FloodFill
    {
        private SpanStack stack;
        protected int xMin;
        protected int yMin;
        protected int xMax;
        protected int yMax;

        /// <summary>
        /// A stack of scanline spans whose nodes are kept in a linked list
        /// and reused to reduce memory allocation.
        /// Internal use only.
        /// </summary>
        private class SpanStack
        {
            private int yMin, yMax;       // Stores the desired range of y values
            private int shadowCount;                // Store how many shadows have been allocated
            /// <summary>
            /// shadows is the top of the stack; Push moves toward previous and Pop toward next, so
            /// popped nodes stay in the list for reuse.
            /// </summary>
            private Shadow shadowsHead, shadows; // linked-list-type pointers

            /// <summary>
            /// Internal use shadows catagory.
            /// </summary>
            private class Shadow
            {
                // Internal metadata:
                public int y;
                public int yParent;    // Store the y of the parent that pushed these values.
                public int xLeft;
                public int xRight;

                // Internal management stuff:
                public Shadow previous;
                public Shadow next;
            };	// End Shadow class

            public SpanStack()
            {
                InitShadows();
            }

            /// <summary>
            /// Stores the desired range of y values, in case you are working
            /// with subsets of the image.
            /// </summary>
            /// <param name="yMin">Desired minimum y</param>
            /// <param name="yMax">Desired maximum y</param>
            public void SetYRange(int yMin, int yMax)
            {
                this.yMin = yMin;
                this.yMax = yMax;
            }

            /// <summary>
            /// Deallocates shadows managed by the Push function
            /// </summary>
            public void DeallocateShadows()
            {
                InitShadows();
            }

            /// <summary>
            /// Determines how many ScanSegment shadows have been allocated
            /// </summary>
            public int ShadowCount
            {
                get
                {
                    return shadowCount;
                }
            }

            /// <summary>
            /// Initializes the shadow list.
            /// Called by the constructor or when deallocating shadows.
            /// </summary>
            private void InitShadows()
            {
                // Initialize the stack with a single empty node
                shadowsHead = new Shadow();
                // The first node is a bottom sentinel: the stack is empty when shadows is this
                // node, whose next is null.
                shadows = shadowsHead;
                shadowCount = 0;
            }

            /// <summary>
            /// Allocates a new shadow in list format and inserts it at the head.
            /// </summary>
            private void AddShadow()
            {

                // Insert new shadow at the head:
                shadows = new Shadow();
                shadowsHead.previous = shadows;
                shadows.next = shadowsHead;
                shadowsHead = shadows;
                shadowCount++;
            }

            /// <summary>
            /// Same as Push(), but skips the check of the y range.
            /// Used to push a span back towards the parent scanline.
            /// </summary>
            /// <param name="y">y location</param>
            /// <param name="yParent">y value of the parent scan line</param>
            /// <param name="xLeft">Left x extent of the span</param>
            /// <param name="xRight">Right x extent of the span</param>
            public void PushParent(int y, int yParent, int xLeft, int xRight)
            {
                // A new node is allocated only when no spare node is left above the top.
                if ((shadows = shadows.previous) == null)
                    AddShadow();
                shadows.y = y;
                shadows.yParent = yParent;
                shadows.xLeft = xLeft;
                shadows.xRight = xRight;
            }

            /// <summary>
            /// Push a scanline to the top of the stack
            /// </summary>
            /// <param name="y">y location</param>
            /// <param name="yParent">y value of the parent scan line</param>
            /// <param name="xLeft">Left x extent of the span</param>
            /// <param name="xRight">Right x extent of the span</param>
            public void Push(int y, int yParent, int xLeft, int xRight)
            {
                // Rows outside the y range are dropped here; PushParent skips this test because
                // the parent row was already in range.
                if (y < yMin || y > yMax)
                    return;

                if ((shadows = shadows.previous) == null)
                    AddShadow();
                shadows.y = y;
                shadows.yParent = yParent;
                shadows.xLeft = xLeft;
                shadows.xRight = xRight;
            }

            /// <summary>
            /// Returns a scanline from the stack
            /// </summary>
            /// <param name="y">y location</param>
            /// <param name="yParent">y value of the parent scan line</param>
            /// <param name="xLeft">Left x extent of the span</param>
            /// <param name="xRight">Right x extent of the span</param>
            public void Pop(out int y, out int yParent, out int xLeft, out int xRight)
            {
                y = shadows.y;
                yParent = shadows.yParent;
                xLeft = shadows.xLeft;
                xRight = shadows.xRight;

                shadows = shadows.next;
            }

            /// <summary>
            /// Changes the right endpoint of the current scanline to newRight
            /// </summary>
            /// <param name="newRight">x coordinate</param>
            public void Extend(int newRight)
            {
                shadows.xRight = newRight;
            }

            /// <summary>
            /// Returns true if the stack is empty
            /// </summary>
            public bool Empty
            {
                get
                {
                    return (shadows.next == null);
                }
            }
        };	// End SpanStack class

        public FloodFill()
        {
            stack = new SpanStack();
        }

        public FloodFill(int xMin, int yMin, int xMax, int yMax)
        {
            stack = new SpanStack();
            SetRange(xMin, yMin, xMax, yMax);
        }

        public void SetRange(int xMin, int yMin, int xMax, int yMax)
        {
            this.xMin = xMin;
            this.yMin = yMin;
            this.xMax = xMax;
            this.yMax = yMax;
            stack.SetYRange(yMin, yMax);
        }

        public void DeallocateMemory()
        {
            stack.DeallocateShadows();
        }

        public int GetAllocationCount()
        {
            return stack.ShadowCount;
        }

        /// <summary>
        /// Delegate for the test-and-modify function that will be run on
        /// each pixel location. NOTE: The coordinates may cause your delegate
        /// to crash or cause undefined behavior if you modify memory outside
        /// of the image bounds; these situations are NOT tested and preventing
        /// such a crash is your responsibility.
        /// </summary>
        /// <param name="x">x location to test</param>
        /// <param name="y">y location to test</param>
        /// <returns>True if the pixel location meets the desired criteria
        /// that should cause Fill4 to fill this pixel and continue with its
        /// FloodFill behavior.  False if it does not meet these conditions and
        /// should stop the behavior.  You are expected to modify the sampled
        /// pixel yourself from within your own delegate.</returns>
        public delegate bool TestAndModifyPixel(int x, int y);

        /// <summary>
        /// Scanline flood fill with 4-connectivity. The delegate decides which
        /// pixels belong to the region and marks them itself.
        /// </summary>
        /// <param name="x">Starting x location</param>
        /// <param name="y">Starting y location</param>
        /// <param name="testAndModifyPixel">Function called for each pixel to seek
        /// for the set of pixels to fill.</param>
        public void Fill4(int x, int y, TestAndModifyPixel testAndModifyPixel)
        {
            // Return if the seed point is out of the desired range.
            if (x < xMin || y < yMin || x > xMax || y > yMax)
                return;

            int xLeft, xRight;                  // Span endpoints
            int yParent, yUp, yDown;            // Storage parameters
            int yNext;                          // y of the next scanline in the same direction

            // Find left endpoint of initial scanline
            xLeft = x;
            // Each accepted pixel is already marked by the delegate, so the scan both finds and
            // fills the span.
            while (xLeft >= xMin && testAndModifyPixel(xLeft, y))
                xLeft--;

            // If this seed-pixel was unmarkable, don't even bother continuing (saves time.)
            if (xLeft == x)
                return;
            else
                xLeft++;

            // Find right endpoint of initial scanline
            do
            {
                x++;
            } while (x <= xMax && testAndModifyPixel(x, y));

            xRight = x - 1;

            // Save for later
            yDown = y + 1;
            yUp = y - 1;

            // Store initial scanline's stack parameters
            stack.Push(yUp, y, xLeft, xRight);
            stack.Push(yDown, y, xLeft, xRight);

            while (!stack.Empty)
            {
                int spanLeft, spanRight;
                stack.Pop(out y, out yParent, out spanLeft, out spanRight);

                // Continues away from the parent: a span popped from row 5 with parent 4 goes on
                // to row 6.
                yNext = y + (y - yParent);

                // Explore leftwards from the left end of the popped span
                x = xRight = spanLeft;
                while (x >= xMin && testAndModifyPixel(x, y))
                    x--;

                // x moved, so the span's left end was fillable and a new span starts here.
                if (x != spanLeft)
                {
                    xLeft = x + 1;

                    // The span leaks to the left: go back towards the parent
                    if (xLeft <= spanLeft - 2)
                        stack.PushParent(yParent, y, xLeft, spanLeft - 2);

                    // Now find right edge
                    x = spanLeft + 1;
                    while (x <= xMax && testAndModifyPixel(x, y))
                        x++;
                    xRight = x - 1;

                    stack.Push(yNext, y, xLeft, xRight);
                }

                // Look for further spans along the popped span
                while (x < spanRight)
                {
                    if (testAndModifyPixel(++x, y))
                    {
                        xLeft = x++;
                        while (x <= xMax && testAndModifyPixel(x, y))
                            x++;
                        xRight = x - 1;

                        stack.Push(yNext, y, xLeft, xRight);
                    }
                }

                // The span leaks to the right: go back towards the parent
                if (xRight >= spanRight + 2)
                    stack.PushParent(yParent, y, spanRight + 2, xRight);
            }	// End while (!stack.Empty)
        }

        /// <summary>
        /// Scanline flood fill variant whose spans take in the pixels
        /// diagonal to their ends.
        /// </summary>
        /// <param name="x">Starting x location</param>
        /// <param name="y">Starting y location</param>
        /// <param name="testAndModifyPixel">Function called for each pixel to seek
        /// for the set of pixels to fill.</param>
        public void Fill8(int x, int y, TestAndModifyPixel testAndModifyPixel)
        {
            // Return if the seed point is out of the desired range.
            if (x < xMin || y < yMin || x > xMax || y > yMax)
                return;

            int xLeft, xRight;                  // Span endpoints
            int yParent, yUp, yDown;            // Storage parameters
            int yNext;                          // y of the next scanline in the same direction

            // Find left endpoint of initial scanline
            xLeft = x;
            // If this seed-pixel was unmarkable, don't even bother continuing (saves time.)
            if (!testAndModifyPixel(xLeft, y))
                return;

            // The range check comes before each further call, and the loop stops at xMin after
            // testing it.
            while (xLeft > xMin && testAndModifyPixel(--xLeft, y))
            {
            }

            // Find right endpoint of initial scanline
            do
            {
                x++;
            } while (testAndModifyPixel(x, y) && x < xMax);

            xRight = x;

            // Save for later
            yDown = y + 1;
            yUp = y - 1;

            // Store initial scanline's stack parameters
            stack.Push(yUp, y, xLeft, xRight);
            stack.Push(yDown, y, xLeft, xRight);

            while (!stack.Empty)
            {
                int spanLeft, spanRight;

                // Pop the topmost span.
                stack.Pop(out y, out yParent, out spanLeft, out spanRight);

                yNext = y + (y - yParent);

                // Explore leftwards from the left end of the popped span
                x = spanLeft;
                // Starts far left of the span so the right-leak test cannot fire when no span was
                // found on the left.
                xRight = spanLeft - 10;
                while (testAndModifyPixel(x, y) && x > xMin)
                    x--;

                if (x != spanLeft)
                {
                    xLeft = x;

                    // The span leaks to the left: go back towards the parent
                    if (xLeft <= spanLeft - 1)
                        stack.PushParent(yParent, y, xLeft, spanLeft - 1);

                    // Now find right edge
                    if (spanLeft == xMax)
                    {
                        x = xMax;
                    }
                    else
                    {
                        x = spanLeft + 1;
                        while (testAndModifyPixel(x, y) && x < xMax)
                            x++;
                    }
                    xRight = x;

                    stack.Push(yNext, y, xLeft, xRight);
                }

                // Look for further spans along the popped span
                while (x < spanRight)
                {
                    x++;
                    if (testAndModifyPixel(x, y) && x < xMax)
                    {
                        xLeft = x - 1;
                        x++;
                        while (testAndModifyPixel(x, y) && x < xMax)
                            x++;

                        int previousRight = xRight;
                        xRight = x;

                        // Extend the stored span if it nearly touches the previous one
                        if (xLeft - previousRight < 2 && yNext >= yMin && yNext <= yMax)
                            stack.Extend(xRight);
                        else
                            stack.Push(yNext, y, xLeft, xRight);
                    }
                }

                // The span leaks to the right: go back towards the parent
                if (xRight >= spanRight + 1)
                    stack.PushParent(yParent, y, spanRight + 1, xRight);
            }	// End while (!stack.Empty)
        }


    }
}
