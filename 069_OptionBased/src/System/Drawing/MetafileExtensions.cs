/*
 * Adds GDI+ helpers for the EMF/WMF file type. One converts a metafile to EMF+ so it can be drawn
 * with smoothing; the other writes a bitmap into a new metafile on a stream. The conversion
 * reaches the native GDI+ handles behind Graphics and Metafile through private fields found by
 * reflection, then calls gdiplus.dll directly. Its failures are passed to Test() and end in a null
 * result instead of an exception. The save path records a metafile on the output stream against
 * the bitmap's device context, then draws the bitmap into it scaled to the bitmap's resolution.
 */
using System;
using System.Runtime.InteropServices;
using System.Drawing;
using System.Drawing.Imaging;
using ControlExtensions;

namespace System.Drawing
{
	public static class MetafileExtensions
	{
		[DllImport("gdiplus.dll")]
		private static extern GpStatus GdipConvertToEmfPlus(
			HandleRef refGraphics, HandleRef metafile, out int conversionSuccess, int emfType,
			IntPtr description, out IntPtr out_metafile
		);

		[DllImport("gdiplus.dll")]
		private static extern GpStatus GdipGetHemfFromMetafile(
			HandleRef metafile, out IntPtr hEnhMetafile
		);

		/// <summary>
		/// Reads the private nativeGraphics field of Graphics. If the loaded System.Drawing has no
		/// such field, it returns IntPtr.Zero, and the native call receives that as its handle.
		/// </summary>
		private static IntPtr GpGraphicsPtr(Graphics g) {
			var nativeGraphicsField = g.GetType().GetField("nativeGraphics", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic);
			if (nativeGraphicsField == null) {
				"GpGraphicsPtr() failed!".Test();
				return IntPtr.Zero;
			}
			return (IntPtr)nativeGraphicsField.GetValue(g);
		}

		/// <summary>
		/// Same approach as GpGraphicsPtr, reading the private nativeImage field of the Metafile.
		/// </summary>
		private static IntPtr GpMetafilePtr(Metafile m) {
			var fieldInfo = m.GetType().GetField("nativeImage", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic);
			if (fieldInfo == null) {
				"GpMetafilePtr() failed".Test();
				return IntPtr.Zero;
			}
			return (IntPtr)fieldInfo.GetValue(m);
		}

		/// <summary>
		/// Returns a new EMF+ metafile that the caller owns and must dispose. It returns null when
		/// the input is already EMF+ or any step fails. The HandleRef wrappers keep g and m alive
		/// for the length of each native call.
		/// </summary>
		public static Metafile ConvertToEmfPlus(this Graphics g, Metafile m) {
			if (!m.GetMetafileHeader().IsEmfPlus()) {
				try {
					IntPtr graphicsPtr, metafilePtr;
					int success;
					GpStatus gpstatus;
					metafilePtr = IntPtr.Zero;

					gpstatus = GdipConvertToEmfPlus(
						new HandleRef(g, GpGraphicsPtr(g)),
						new HandleRef(m, GpMetafilePtr(m)),
						out success,
						(int)EmfType.EmfPlusOnly, // or EmfPlusDualType
						IntPtr.Zero,
						out metafilePtr
					);

					if (gpstatus != GpStatus.Ok) {
						("GdipConvertToEmfPlus failed: " + gpstatus).Test();
					}
					else if (success != 0) {
						("GdipConvertToEmfPlus conversionResult: " + success).Test();
					}
					else {
						// Extracts the Windows EMF handle from the converted GDI+ metafile and
						// wraps it in a managed Metafile. Passing true makes that Metafile delete
						// the handle when it is disposed.
						gpstatus = GdipGetHemfFromMetafile(
							new HandleRef(m, metafilePtr),
							out graphicsPtr
						);
						if (gpstatus != GpStatus.Ok) {
							("GdipGetHemfFromMetafile failed: " + gpstatus).Test();
						}
						else {
							return new Metafile(graphicsPtr, true);
						}
					}
				}
				catch (Exception ex) {
					("ConvertToEmfPlus Exception: " + ex.Message).Test();
				}
			}
			return null;
		}

		const int MM_ISOTROPIC = 7;
		const int MM_ANISOTROPIC  = 8;
		
		/// <summary>
		/// Mirrors the GDI+ status codes returned by the native calls. Only Ok is tested; any other
		/// value goes into the message text.
		/// </summary>
		enum GpStatus
		{
			Ok = 0,
			GenericError = 1,
			InvalidParameter = 2,
			OutOfMemory = 3,
			ObjectBusy = 4,
			InsufficientBuffer = 5,
			NotImplemented = 6,
			Win32Error = 7,
			WrongState = 8,
			Aborted = 9,
			FileNotFound = 10,
			ValueOverflow = 11,
			AccessDenied = 12,
			UnknownImageFormat = 13,
			FontFamilyNotFound = 14,
			FontStyleNotFound = 15,
			NotTrueTypeFont = 16,
			UnsupportedGdiplusVersion = 17,
			GdiplusNotInitialized = 18,
			PropertyNotFound = 19,
			PropertyNotSupported = 20,
			ProfileNotFound = 21,
		}
		
		[DllImport("gdiplus.dll")]
		private static extern uint GdipEmfToWmfBits(IntPtr _hEmf, uint _bufferSize, byte[] _buffer, int _mappingMode, EmfToWmfBitsFlags _flags);
		
		[DllImport("gdi32.dll")]
		private static extern IntPtr SetMetaFileBitsEx(uint _bufferSize, byte[] _buffer);

		[DllImport("gdi32.dll")]
		private static extern IntPtr CopyMetaFile(IntPtr hWmf, string filename);

		[DllImport("gdi32.dll")]
		private static extern bool DeleteMetaFile(IntPtr hWmf);

		[DllImport("gdi32.dll")]
		private static extern bool DeleteEnhMetaFile(IntPtr hEmf);

		[Flags]
		private enum EmfToWmfBitsFlags
		{
			EmfToWmfBitsFlagsDefault = 0,
			EmfToWmfBitsFlagsEmbedEmf = 1,  // Write the source Emf data out to the Wmf comment records
			// Incorporate the placeable Wmf header. Ignored by the WmfToEmfBitsWmf
			EmfToWmfBitsFlagsIncludePlaceable = 2,
			EmfToWmfBitsFlagsNoXORClip = 4  // Don't use XOR clipping regions - WinCE does not support
		}
		
		/// <summary>
		/// Creates a metafile on output using the bitmap's device context as reference. It then
		/// records the bitmap into it, scaled so the drawing keeps the bitmap's resolution.
		/// </summary>
		public static void ImageToMetafileStream(Bitmap image, System.IO.Stream output) {
			("out Image w=" + image.Width + " h=" + image.Height).Test();
			("out Image dpix=" + image.HorizontalResolution + " dpiy=" + image.VerticalResolution).Test();

			Metafile metafile;
			using (var tmpgfx = Graphics.FromImage(image)) {
				("out Graphics dpix=" + tmpgfx.DpiX + " dpiy=" + tmpgfx.DpiY).Test();
				
				// Page size in millimetres: 960 px at 96 dpi is 10 inches, or 254 mm. These values
				// only feed the message below.
				float metafileWidth = (float)image.Width / tmpgfx.DpiX * 2.54f * 10;
				float metafileHeight = (float)image.Height / tmpgfx.DpiY * 2.54f * 10;
				("out pagew=" + (metafileWidth/10) + "cm pageh=" + (metafileHeight/10) + "cm").Test();
				
				tmpgfx.ScaleTransform(2,2);
				var hdc = tmpgfx.GetHdc();
				// The metafile records onto the output stream with this HDC as its reference
				// device. The HDC is released before tmpgfx is disposed, as GetHdc requires.
				metafile = new Drawing.Imaging.Metafile(output, hdc);
				tmpgfx.ReleaseHdc(hdc);
			}
			MetafileHeader mfh = metafile.GetMetafileHeader();
			("out Metafile " + mfh.Bounds).Test();
			("out Metafile dpix=" + mfh.DpiX + " dpiy=" + mfh.DpiY).Test();

			// Drawing through a Graphics on the metafile records the bitmap into it, and disposing
			// that Graphics ends the recording. For example, an image at 300 dpi with gfx at 96
			// dpi gives a scale factor of 3.125.
			using (var gfx = Graphics.FromImage(metafile)) {
				("out graphics dpix=" + gfx.DpiX + " dpiy=" + gfx.DpiY).Test();
				// Scale from image resolution to metafile resolution
				gfx.ScaleTransform(image.HorizontalResolution / gfx.DpiX, image.VerticalResolution / gfx.DpiY);
				gfx.DrawImage(image, 0, 0);
			}
			// The header is read again after recording to report the final bounds and dpi.
			mfh = metafile.GetMetafileHeader();
			("out Metafile " + mfh.Bounds).Test();
			("out Metafile dpix=" + mfh.DpiX + " dpiy=" + mfh.DpiY).Test();
		}
	}
}
