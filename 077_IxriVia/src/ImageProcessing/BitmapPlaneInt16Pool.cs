/*
 * Keeps released 16-bit planes in stacks keyed by size so that Get can reuse them instead of
 * allocating, with the dictionary locked for concurrent Get and Put. When a fresh allocation fails
 * and a float-plane pool is linked, that pool is emptied to free memory before one more attempt.
 */
using System.Collections.Generic;

namespace IxriVia.ImageProcessing
{    

    public class BitmapPlaneInt16Pool
    {
        public BitmapPlanePool BitmapPlanePool;
        private readonly Dictionary<uint, Stack<BitmapPlaneInt16>> _pool = new Dictionary<uint, Stack<BitmapPlaneInt16>>();

        public BitmapPlaneInt16 Get(int width, int height)
        {
            if (width <= ushort.MaxValue && height <= ushort.MaxValue )
            {
                // Width sits in the low 16 bits and height in the high 16: 640 by 480 gives 480 *
                // 65536 + 640 = 31457920.
                uint key = (uint)(width | (height << 16));

                lock(_pool)
                {
                    Stack<BitmapPlaneInt16> planeSet;
                    if (_pool.TryGetValue(key, out planeSet))
                    {
                        var result = planeSet.Pop();
                        if (planeSet.Count == 0)
                        {
                            // Empty stacks are removed, so a key that is present always has at
                            // least one plane to Pop.
                            _pool.Remove(key);
                        }
                        return result;
                    }
                }
            }

            if (this.BitmapPlanePool != null)
            {                                                
                try
                {
                    return new BitmapPlaneInt16(width, height);
                }
                catch (System.OutOfMemoryException)
                {                    
                }                
                // Frees the float planes and forces a collection before the final allocation,
                // which still throws if memory remains short.
                this.BitmapPlanePool.FreeAll();                
            }

            return new BitmapPlaneInt16(width, height);
        }

        public void Put(BitmapPlaneInt16 plane)
        {
            // Planes too large for the 16-bit key fields are dropped rather than pooled.
            if (plane.Width > ushort.MaxValue || plane.Height > ushort.MaxValue )
            {
                return;
            }

            uint key = (uint)(plane.Width | (plane.Height << 16));
            lock(_pool)
            {
                Stack<BitmapPlaneInt16> planes;
                if (!_pool.TryGetValue(key, out planes))
                {
                    planes = new Stack<BitmapPlaneInt16>();
                    _pool.Add(key, planes);
                }
                planes.Push(plane);
            }
        }

        public void Put(BitmapPlaneInt16[] planes)
        {
            for (int i = 0; i < planes.Length; i++)
            {
                Put(planes[i]);
            }
        }
    }
}
