/*
 * Wraps the native ImageProcessingAmp library: a non-zero returned pointer carries an ANSI error
 * message, and a zero pointer means success.
 */
using System;
using IxriVia.Mathematics;
using System.Runtime.InteropServices;
using IxriVia.Mathematics.LinearAlgebra;

namespace IxriVia.ImageProcessing.Operations
{
	[Serializable]
	public class AMPNotSupported : Exception
	{
		public AMPNotSupported() { }
		public AMPNotSupported(string msg) : base(msg) { }
		public static void ThrowIfFailed(IntPtr result)
		{
			if (result != IntPtr.Zero)
			{
				String str = Marshal.PtrToStringAnsi(result);
				// This exact message becomes OperationCanceledException; any other becomes
				// AMPNotSupported.
				if (str == "Operation aborted")
					throw new OperationCanceledException(str);
				throw new AMPNotSupported(str);
			}
		}
	}
	public static class AMP
	{
		[DllImport("ImageProcessingAmp", CallingConvention = CallingConvention.StdCall)]
		static extern IntPtr CheckAMPSupport();
		public static string CheckHardwareAMPSupport()
		{
			try
			{
				IntPtr ret = CheckAMPSupport();
				if (ret == IntPtr.Zero) return null;
				return Marshal.PtrToStringAnsi(ret);
			}
			catch (Exception ex)
			{
				// Load or call failures are returned as their message instead of thrown, so only
				// null means supported.
				return ex.Message;
			}
		}

		public static AMPStatus Status = AMPStatus.Unknown;

		public static readonly object Sync = new object();
	}
}
