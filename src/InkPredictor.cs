/*
 * Wraps a native ink-prediction engine. Each InkPredictor creates one native predictor and one
 * native touch-point record, then feeds a stroke's samples into them. Before any native predictor
 * is created, Common runs the library's load hook once. A stroke is reported as onPointStart, then
 * onPointMove calls that return predicted points, then onPointEnd. Each call first writes the
 * sample into the touch-point record and then passes its handle to the native predictor, and only
 * the finalizer frees both native objects.
 */
using System;
using System.Runtime.InteropServices;

namespace Prediction
{
	/// <summary>
	/// Holds one lazily created instance whose constructor calls the native load hook, so the hook
	/// runs only on the first initial call and later calls do nothing.
	/// </summary>
	class Common
	{

		/// <summary>
		/// Library name shared by every DllImport in this namespace, including those in
		/// TouchPointAllocator.
		/// </summary>
		public const string targetDll = "inkprediction_win_pinvoke.dll";

		static Common instance;
		Common() 
		{
			PInvokeOnLoad();
		}

		[DllImport(targetDll, CallingConvention = CallingConvention.Winapi, CharSet = CharSet.Unicode, ExactSpelling = false)]
		static extern IntPtr PInvokeOnLoad();

		public static void initial() 
		{
			if (instance==null) {
				instance = new Common();
			}
		}

	}

	
    public class InkPredictor
    {
		[DllImport(Common.targetDll, CallingConvention =CallingConvention.Winapi,CharSet =CharSet.Unicode,ExactSpelling =false)]
		static extern IntPtr InkPredictorNativeCreate();

		[DllImport(Common.targetDll,CallingConvention =CallingConvention.Winapi,CharSet =CharSet.Unicode,ExactSpelling =false)]
		static extern void InkPredictorNativeDestroy(IntPtr handle);

		[DllImport(Common.targetDll,CallingConvention =CallingConvention.Winapi,CharSet =CharSet.Unicode,ExactSpelling =false)]
		static extern bool InkPredictorOnInkBegan(IntPtr handle, IntPtr point);

		[DllImport(Common.targetDll,CallingConvention =CallingConvention.Winapi,CharSet =CharSet.Unicode,ExactSpelling =false)]
		static extern uint InkPredictorOnInkMoved(IntPtr handle,IntPtr point,float[] output_buffer,uint output_buffer_len);

		
		[DllImport(Common.targetDll,CallingConvention =CallingConvention.Winapi,CharSet =CharSet.Unicode,ExactSpelling =false)]
		static extern bool InkPredictorOnInkEnded(IntPtr handle, IntPtr point);

		[DllImport(Common.targetDll,CallingConvention =CallingConvention.Winapi,CharSet =CharSet.Unicode,ExactSpelling =false)]
		static extern void InkPredictorSetPredictDuration(IntPtr handle,double duration_ms);

		
		[DllImport(Common.targetDll,CallingConvention =CallingConvention.Winapi,CharSet =CharSet.Unicode,ExactSpelling =false)]
		static extern double InkPredictorGetPredictDuration(IntPtr handle);

		/// <summary>
		/// Handle of the native predictor. Every public method throws while it is zero, for example
		/// when creation returned a null pointer.
		/// </summary>
		IntPtr instance_ = IntPtr.Zero;
		/// <summary>
		/// Single native touch point reused for every sample of this predictor, so each call
		/// overwrites the previous sample instead of allocating a new one.
		/// </summary>
		IntPtr touch_point_ = IntPtr.Zero;
		/// <summary>
		/// Holds x,y pairs back to back, so 60 floats fit 30 points.
		/// </summary>
		float[] output_buffer_ = new float[60]; //float array for save PointF{x,y}, length max is 60
		
		public InkPredictor()
		{
			Common.initial();
			instance_ = InkPredictorNativeCreate();
			touch_point_ = TouchPointAllocator.getInstance().alloc();
		}

		/// <summary>
		/// Frees both native objects only when the garbage collector finalizes this object, since
		/// there is no other release path.
		/// </summary>
		~InkPredictor()
		{
			InkPredictorNativeDestroy(instance_);
			TouchPointAllocator.getInstance().recycle(touch_point_);
		}
		
		public void onPointStart(float x, float y,long timestamp = -1,float pressure = 1.0f, float areaMajor = 0f, float areaMinor = 0f) 
		{
			if (instance_ == IntPtr.Zero)
			{
				throw new Exception("invalid context. native instance is null!");
			}
			// A negative timestamp means now. Ticks are 100 ns and TicksPerMillisecond is 10,000,
			// so 25,000,000 ticks become 2,500 ms.
			if (timestamp<0) 
			{
				timestamp = DateTimeOffset.Now.Ticks/TimeSpan.TicksPerMillisecond;
			}
			TouchPointAllocator.getInstance().set(touch_point_,timestamp,x,y,pressure,areaMajor,areaMinor);
			InkPredictorOnInkBegan(instance_,touch_point_);
		}

		public PointF[] onPointMove(float x, float y, long timestamp = -1, float pressure = 1.0f, float areaMajor = 0.0f, float areaMinor = 0f) 
		{
			if (instance_ == IntPtr.Zero)
			{
				throw new Exception("invalid context. native instance is null!");
			}
			if (timestamp < 0)
			{
				timestamp = DateTimeOffset.Now.Ticks / TimeSpan.TicksPerMillisecond;
			}

			TouchPointAllocator.getInstance().set(touch_point_, timestamp, x, y, pressure, areaMajor, areaMinor);

			// The native call fills output_buffer_ and returns a count that the loop treats as
			// points, reading two floats per point.
			uint count = InkPredictorOnInkMoved(instance_,touch_point_,output_buffer_, (uint)output_buffer_.Length);
			if (count==0)
			{
				// No prediction yields null rather than an empty array, so callers must check for
				// null.
				return null;
			}

			PointF[] ret = new PointF[count];
			for (int i = 0; i < count; i++)
			{
				
				// Point i uses floats 2i and 2i+1, so point 1 is (output_buffer_[2],
				// output_buffer_[3]).
				ret[i] = new PointF(output_buffer_[i * 2], output_buffer_[i * 2 + 1]);
			}

			return ret;
		
		}

		/// <summary>
		/// Reports the last sample of a stroke. As in onPointStart, the native boolean result is
		/// discarded.
		/// </summary>
		public void onPointEnd(float x,float y,long timestamp = -1,float pressure = 1.0f,float areaMajor = 0f,float areaMinor = 0f)
		{
			if (instance_ == IntPtr.Zero)
			{
				throw new Exception("invalid context. native instance is null!");
			}
			if (timestamp < 0)
			{
				timestamp = DateTimeOffset.Now.Ticks / TimeSpan.TicksPerMillisecond;
			}

			TouchPointAllocator.getInstance().set(touch_point_, timestamp, x, y, pressure, areaMajor, areaMinor);

			InkPredictorOnInkEnded(instance_,touch_point_);

		}

		
		/// <summary>
		/// Passes the duration in milliseconds straight to the native predictor without any range
		/// check.
		/// </summary>
		public void setPredictDuration(double durationMs) 
		{
			if (instance_ == IntPtr.Zero)
			{
				throw new Exception("invalid context. native instance is null!");
			}
			InkPredictorSetPredictDuration(instance_, durationMs);
		}
		
		public double getPredictDuration() 
		{
			if (instance_ == IntPtr.Zero)
			{
				throw new Exception("invalid context. native instance is null!");
			}
			return InkPredictorGetPredictDuration(instance_);
		}
		
	}
}
