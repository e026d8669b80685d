/*
 * Routes creation, update, reading and deletion of native touch-point records, each addressed by
 * an IntPtr handle, through a lazily created shared instance. InkPredictor allocates one handle
 * per predictor, overwrites it with set before each native ink call, and recycles it in its
 * finalizer. The class keeps no state of its own beyond the shared instance, so every method is a
 * thin pass-through to the native library.
 */
using System;
using System.Runtime.InteropServices;

namespace Prediction
{
    public class TouchPointAllocator
    {
        [DllImport(Common.targetDll, CallingConvention = CallingConvention.Winapi, CharSet = CharSet.Unicode, ExactSpelling = false)]
        static extern IntPtr TouchPointAllocatorNewPoint();

        [DllImport(Common.targetDll, CallingConvention = CallingConvention.Winapi, CharSet = CharSet.Unicode, ExactSpelling = false)]
        static extern bool TouchPointAllocatorUpdatePoint(IntPtr handle, long timestamp, float x, float y, float pressure, float areaMajor, float areaMinor);

        [DllImport(Common.targetDll, CallingConvention = CallingConvention.Winapi, CharSet = CharSet.Unicode, ExactSpelling = false)]
        static extern float TouchPointAllocatorGetPointX(IntPtr handle);

        [DllImport(Common.targetDll, CallingConvention = CallingConvention.Winapi, CharSet = CharSet.Unicode, ExactSpelling = false)]
        static extern float TouchPointAllocatorGetPointY(IntPtr handle);

        [DllImport(Common.targetDll, CallingConvention = CallingConvention.Winapi, CharSet = CharSet.Unicode, ExactSpelling = false)]
        static extern bool TouchPointAllocatorDeletePoint(IntPtr handle);

        static TouchPointAllocator gInstance;

        /// <summary>
        /// Creates the shared instance on the first call and returns that same object on every
        /// later call.
        /// </summary>
        public static TouchPointAllocator getInstance()
        {
            if (gInstance == null)
            {
                gInstance = new TouchPointAllocator();
            }

            return gInstance;
        }

        public IntPtr alloc()
        {
            return TouchPointAllocatorNewPoint();
        }
        
        /// <summary>
        /// Creates a point and fills it in one step. The update's boolean result is dropped, so the
        /// handle is returned even if the update fails.
        /// </summary>
        public IntPtr alloc(long timestamp, float x, float y, float pressure, float areaMajor, float areaMinor)
        {
            var handle = TouchPointAllocatorNewPoint();
            TouchPointAllocatorUpdatePoint(handle,timestamp,x,y,pressure,areaMajor,areaMinor);
            return handle;
        }
        
        /// <summary>
        /// Returns the native delete result. InkPredictor's finalizer calls this and ignores the
        /// result.
        /// </summary>
        public bool recycle(IntPtr handle)
        {
            return TouchPointAllocatorDeletePoint(handle);
        }
        
        /// <summary>
        /// Overwrites every field of an existing point so the handle carries the newest sample when
        /// it is passed to the native predictor.
        /// </summary>
        public bool set(IntPtr handle,long timestamp, float x, float y, float pressure, float areaMajor, float areaMinor)
        {
            return TouchPointAllocatorUpdatePoint(handle, timestamp, x, y, pressure, areaMajor, areaMinor);
        }

        /// <summary>
        /// Reads x and y back from the native point with two separate native calls.
        /// </summary>
        public PointF toPointF(IntPtr handle)
        {
            return new PointF(TouchPointAllocatorGetPointX(handle), TouchPointAllocatorGetPointY(handle));
        }
    }
}
