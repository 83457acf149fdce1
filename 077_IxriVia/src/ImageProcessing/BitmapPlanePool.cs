/*
 * Recycles float planes in per-size stacks so that repeated image operations reuse large arrays
 * instead of allocating new ones. Get first pops a pooled plane, then tries a new allocation, and
 * on out-of-memory asks registered cleanup candidates to free memory: first one whose plane has
 * the requested size, otherwise all of them through FreeAll, which also empties the pool and
 * forces a compacting collection. Candidates are planes held elsewhere, each registered with an
 * action expected to give its plane back through Put. Reused planes keep whatever pixels they held
 * when put back.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using IxriVia.Mathematics.LinearAlgebra;

namespace IxriVia.ImageProcessing
{

    public class BitmapPlanePool
    {
        /// <summary>
        /// Maps a size key (width in the low 16 bits, height in the high 16) to planes ready for
        /// reuse; empty stacks are removed.
        /// </summary>
        private readonly Dictionary<uint, Stack<BitmapPlane>> _pool = new Dictionary<uint, Stack<BitmapPlane>>();
        /// <summary>
        /// Created on the first PutCandidate; maps a plane held elsewhere to the action that
        /// releases it.
        /// </summary>
        private Dictionary<BitmapPlane, Action> _autoCleanupCandidates;

        private BitmapPlane TryGetFromPool(int width, int height)
        {
            if (width > ushort.MaxValue || height > ushort.MaxValue)
            {
                return null;
            }

            uint key = (uint)(width | (height << 16));

            lock(_pool)
            {
                Stack<BitmapPlane> planeSet;
                if (_pool.TryGetValue(key, out planeSet))
                {
                    var result = planeSet.Pop();
                    if (planeSet.Count == 0)
                    {
                        _pool.Remove(key);
                    }
                    return result;
                }
            }

            return null;
        }

        public BitmapPlane Get(int width, int height)
        {
            var plane = TryGetFromPool(width, height);
            if (plane != null)
            {
                return plane;
            }

            try
            {
                // An OutOfMemoryException from this allocation is caught so that the cleanup steps
                // below can run.
                return new BitmapPlane(width, height);
            }
            catch (OutOfMemoryException)
            {
            }
            
            if (_autoCleanupCandidates != null)
            {
                // cleanup
                lock (_autoCleanupCandidates)
                lock (_pool)
                {
                    // _autoCleanupCandidates is locked before _pool here, as in FreeAll; taking
                    // them in the opposite order elsewhere could deadlock.
                    Action myCleanupAction = null;
                    // Monitor locks are reentrant, so taking this lock again on the same thread
                    // does not block.
                    lock (_autoCleanupCandidates)
                    {
                        foreach (var cleanupCandidate in _autoCleanupCandidates)
                        {
                            // Only a candidate of exactly the requested size is released, so that
                            // its plane can satisfy this request once it is back in the pool.
                            if (cleanupCandidate.Key.Width == width && cleanupCandidate.Key.Height == height)
                            {
                                myCleanupAction = cleanupCandidate.Value;
                                myCleanupAction();
                                // Stops at once: the action may have removed its entry through
                                // Put, and continuing the enumeration after that change would
                                // throw.
                                break;
                            }
                        }
                    }
                    if (myCleanupAction != null)
                    {
                        plane = TryGetFromPool(width, height);
                        // The action ran but put no plane of this size back; the exception names
                        // the action's method and target type to show which candidate it was.
                        if (plane == null)
                        {
                            string errorMsg = myCleanupAction.Method.ToString();
                            if (myCleanupAction.Target != null)
                            {
                                errorMsg = myCleanupAction.Target.GetType().Name + ", " + errorMsg;
                            }
                            throw new OutOfMemoryException("BitmapPlanePool cleanup action failed to add plane to pool: " + errorMsg);
                        }
                        return plane;
                    }
                }
            }

            // With no matching candidate, everything is released and the allocation is tried
            // again, this time unguarded, so it can still throw.
            FreeAll();
            return new BitmapPlane(width, height);
        }

        public void FreeAll()
        {
            if (_autoCleanupCandidates != null)
            {
                lock (_autoCleanupCandidates)
                {
                    // Each action must remove its own entry, as Put and RemoveCandidate do, or
                    // this loop does not end.
                    while(_autoCleanupCandidates.Any())
                    {
                        _autoCleanupCandidates.First().Value();
                    }
                }
            }

            lock (_pool)
            {
                _pool.Clear();
            }

            // Image-sized float arrays live on the large object heap, which is normally not
            // compacted; asking for one compaction lets a later large allocation fit into the
            // freed space.
            System.Runtime.GCSettings.LargeObjectHeapCompactionMode =
                System.Runtime.GCLargeObjectHeapCompactionMode.CompactOnce;
            System.GC.Collect();
        }

        public BitmapPlane Get(BitmapPlane source)
        {
            return Get(source.Width, source.Height);
        }

        /// <summary>
        /// Returns pooled planes matching the source planes' sizes; the pixel contents are not
        /// copied.
        /// </summary>
        internal PlanarBitmap Get(PlanarBitmap source)
        {
            var result = new PlanarBitmap(source.PlaneCount, source.Gamma);
            for (int i = 0; i < source.PlaneCount; i++)
            {
                result.Planes[i] = Get(source[i]);
            }
            return result;
        }

        public BitmapPlane Clone(BitmapPlane source)
        {
            var result = Get(source);
            result.Assign(source);
            return result;
        }

        internal PlanarBitmap Clone(PlanarBitmap source)
        {
            var result = new PlanarBitmap(source.PlaneCount, source.Gamma);
            for (int i = 0; i < source.PlaneCount; i++)
            {
                result.Planes[i] = Clone(source[i]);
            }
            return result;
        }

        public void Put(BitmapPlane plane)
        {
            if (plane.Width > ushort.MaxValue || plane.Height > ushort.MaxValue)
            {
                return;
            }

            // Clears the label so that a reused plane does not carry an old Name.
            plane.Name = null;

            if (_autoCleanupCandidates != null)
            {
                lock (_autoCleanupCandidates)
                {
                    // A plane given back is no longer held elsewhere, so it stops being a cleanup
                    // candidate; this removal is also what ends the FreeAll loop when a cleanup
                    // action calls Put.
                    _autoCleanupCandidates.Remove(plane);
                }
            }

            uint key = (uint)(plane.Width | (plane.Height << 16));
            lock(_pool)
            {
                Stack<BitmapPlane> planes;
                if (!_pool.TryGetValue(key, out planes))
                {
                    planes = new Stack<BitmapPlane>();
                    _pool.Add(key, planes);
                }
                planes.Push(plane);
            }
        }

        public void Put(BitmapPlane[] planes)
        {
            for (int i = 0; i < planes.Length; i++)
            {
                if (planes[i] != null)
                {
                    Put(planes[i]);
                }
            }
        }

        /// <summary>
        /// Clears the caller's variable so the pooled plane is not used after it is returned.
        /// </summary>
        public void Put(ref BitmapPlane plane)
        {
            if (plane == null)
            {
                return;
            }

            Put(plane);
            plane = null;
        }

        /// <summary>
        /// Returns every plane, then clears both the Planes array and the caller's reference.
        /// </summary>
        public void Put(ref PlanarBitmap bitmap)
        {
            if (bitmap == null)
            {
                return;
            }
                
            if (bitmap.Planes != null)
            {
                foreach(var plane in bitmap.Planes)
                {
                    Put(plane);
                }
                bitmap.Planes = null;
            }

            bitmap = null;
        }

        /// <summary>
        /// Registers or replaces the cleanup action for plane; Get and FreeAll invoke it when an
        /// allocation runs out of memory.
        /// </summary>
        public void PutCandidate(BitmapPlane plane, Action cleanupAction)
        {
            if (plane == null)
            {
                throw new ArgumentNullException();
            }

            if (_autoCleanupCandidates == null)
            {
                _autoCleanupCandidates = new Dictionary<BitmapPlane, Action>();
            }

            lock(_autoCleanupCandidates)
            {
                _autoCleanupCandidates[plane] = cleanupAction;
            }
        }

        public void RemoveCandidate(BitmapPlane plane)
        {
            if (_autoCleanupCandidates == null || plane == null)
            {
                return;
            }

            lock(_autoCleanupCandidates)
            {
                _autoCleanupCandidates.Remove(plane);
            }
        }
    }
}
