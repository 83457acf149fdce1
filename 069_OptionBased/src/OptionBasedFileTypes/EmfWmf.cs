/*
 * Registers a Paint.NET file-type plug-in that reads EMF and WMF files, plain or gzip-compressed,
 * and writes EMF. Loading opens the metafile and shows EmfWmfDialog on the main form's thread to
 * choose resolution, anti-aliasing and background. It then draws the metafile into a single bitmap
 * layer sized for that resolution; cancelling raises OperationCanceledException. Saving flattens
 * the document, stamps the bitmap with the document's resolution in dpi and hands it to
 * MetafileExtensions.ImageToMetafileStream. FileTypeFactory returns one instance per format, and
 * the two subclasses differ only in extensions and in whether saving is offered.
 */
using System;
using System.IO;
using System.IO.Compression;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;
using System.Reflection;
using System.Diagnostics.CodeAnalysis;
using PaintDotNet;
using System.Drawing.Imaging;
using System.Drawing.Text;

using OptionControls;
using ControlExtensions;
using OptionBased.Dialogs;
using FileTypes = OptionBased.FileTypes;

namespace OptionBasedFileTypes
{
	public class PluginSupportInfo : IPluginSupportInfo
	{
		public string DisplayName { 
			get { 
				return ((AssemblyProductAttribute)(GetType().Assembly.GetCustomAttributes(typeof(AssemblyProductAttribute), false)[0])).Product; 
			}
		}
		
		public Version Version { 
			get { 
				return GetType().Assembly.GetName().Version; 
			}
		}
		
		public string Author {
			get {
				return "Example Author";
			}
		}
		
		public string Copyright {
			get {
				return ((AssemblyCopyrightAttribute)(GetType().Assembly.GetCustomAttributes(typeof(AssemblyCopyrightAttribute), false)[0])).Copyright;
			}
		}
		
		public Uri WebsiteUri {
			get {
				return new Uri("http://forums.plugin-site.example/viewforum.php?title=Paint.NET Tools");
			}
		}
	}
	
	/// <summary>
	/// The host obtains the file types through this factory; the attribute ties it to
	/// PluginSupportInfo.
	/// </summary>
	[PluginSupportInfo(typeof(PluginSupportInfo))]
	public sealed class FileTypeFactory
		: IFileTypeFactory
	{
		public FileType[] GetFileTypeInstances() {
			return new FileType[] { new ImEmfFileType(), new ImWmfFileType() };
		}
	}

	/// <summary>
	/// Shared load and save logic. Each subclass chooses the type, flags and extensions passed to
	/// the base.
	/// </summary>
	internal class OpenFileType : FileTypes.OptionBasedFileType
	{
		Type ClassType;

		internal OpenFileType(Type classType, FileTypeFlags ftf, string[] extensions)
			: base(classType, ftf, extensions) 
		{ 
			ClassType = classType;
		}
		
		/// <summary>
		/// Finds the host window that owns the dialog. It first tries the process main window
		/// handle, then falls back to the open form named "MainForm". It returns null when both
		/// fail or when anything throws.
		/// </summary>
		public static Form GetMainForm() {
			try {
				Form mainForm;
				IntPtr mainWindowHandle = Process.GetCurrentProcess().MainWindowHandle;
				Control formControl = Control.FromHandle(mainWindowHandle);
				if (formControl != null) {
					mainForm = formControl as System.Windows.Forms.Form;
					return mainForm;
				}
				"Failed to get form control from main window handle".Test();
				mainForm = Application.OpenForms["MainForm"];
				if (mainForm == null) {
					"Failed to get OpenForms[\"MainForm\"]".Test();
				}
				return mainForm;
			}
			catch (Exception e) {
				e.ToString().Test();
				return null;
			}
		}

		#region OnLoad

		/// <summary>
		/// Wraps DoLoad so that any failure is passed to Test() with its message and stack trace
		/// before going back to the host.
		/// </summary>
		protected override Document OnLoad(Stream input) {
			Document doc = null;

			try {
				doc = DoLoad(input);
			}
			catch (Exception ex) {
				("EmfWmfOpen: " + ex.Message + "\n" + ex.StackTrace).Test();
				throw ex;
			}

			return doc;
		}

		/// <summary>
		/// Peeks at the first two bytes and then restores the position, so the stream must be
		/// seekable. A stream shorter than two bytes reads -1, which combines to -1 and is not
		/// taken as gzip.
		/// </summary>
		bool IsGzip(Stream input) {
			long position = input.Position;
			//gzip header: UShort Magic Number 0x1F 0x8B
			int first = input.ReadByte();
			int second = input.ReadByte();
			input.Position = position;
			return (first<<8 | second) == 0x1F8B;
		}
		Document DoLoad(Stream input) {
			// Compressed .emz and .wmz input is decompressed while reading. Passing true for
			// leaveOpen keeps the host's stream open.
			if (IsGzip(input)) {
				input = new GZipStream(input, CompressionMode.Decompress, true);
			}
			Metafile metafile = new Metafile(input);
			Metafile convertedMetafile = null;
			float finalDpiX, finalDpiY;
			
			SizeF pd = metafile.PhysicalDimension;
			("metafile.PhysicalDimension w=" + pd.Width/1000 + "cm h=" + pd.Height/1000 + "cm").Test();

			var mfh = metafile.GetMetafileHeader();
			("mfh.Type= " + mfh.Type).Test();
			("mfh.Version= " + mfh.Version).Test();
			("metafile.Width/Height= " + metafile.Width + "/" + metafile.Height).Test();
			("mfh.Bounds= " + mfh.Bounds).Test();
			("mfh.DpiX/Y= " + mfh.DpiX + "/" + mfh.DpiY).Test();
			("mfh.IsDisplay= " + mfh.IsDisplay()).Test();
			("mfh.IsWmf= " + mfh.IsWmf()).Test();
			("mfh.IsWmfPlaceable= " + mfh.IsWmfPlaceable()).Test();
			("mfh.IsEmf= " + mfh.IsEmf()).Test();
			("mfh.IsEmfPlus= " + mfh.IsEmfPlus()).Test();
			("mfh.IsEmfPlusDual= " + mfh.IsEmfPlusDual()).Test();
			("mfh.LogicalDpiX/Y= " + mfh.LogicalDpiX + "/" + mfh.LogicalDpiY).Test();

			// These defaults are the file's native size and resolution; the dialog callback
			// overwrites them.
			finalDpiX = mfh.DpiX;
			finalDpiY = mfh.DpiY;
			int finalWidth = mfh.Bounds.Width;
			int finalHeight = mfh.Bounds.Height;
			bool finalAntiAliasing = false;
			Color finalBackground = Color.Empty;

			DialogResult dr = DialogResult.None;
			Form mainForm = GetMainForm();
			// Invoke runs the dialog synchronously on the thread that owns the main form. The
			// captured locals are therefore set before Invoke returns and can be read below.
			mainForm.Invoke(new MethodInvoker(() => {
				EmfWmfDialog dialog = new EmfWmfDialog("EmfWmfDialog", Context);
				dialog.MetafileHeader = mfh;
				OptionDictionary options = new OptionDictionary();
				dr = dialog.ShowDialog(mainForm, ref options);
				finalDpiX = dialog.DpiX;
				finalDpiY = dialog.DpiY;
				// Uses the same scaling as the dialog's extent preview. For example, width 960 at
				// 96 dpi rendered at 144 dpi gives 1440.
				finalWidth = (int)Math.Round(finalWidth * finalDpiX / (float)mfh.DpiX);
				finalHeight = (int)Math.Round(finalHeight * finalDpiY / (float)mfh.DpiY);
				finalAntiAliasing = dialog.AntiAliasing;
				finalBackground = dialog.Background;
			}));
			// Any result other than OK stops the load before a layer is allocated.
			if (dr != DialogResult.OK) {
				throw new OperationCanceledException("Canceled by user");
			}
			
			BitmapLayer layer = new BitmapLayer(finalWidth, finalHeight);
			layer.Name = "Layer";
			layer.Opacity = byte.MaxValue;
			layer.SetBlendOp(new UserBlendOps.NormalBlendOp());
			Surface surface = layer.Surface;
			// The bitmap aliases the layer surface, so drawing on it fills the layer's pixels. The
			// bitmap is disposed after drawing while the layer keeps the pixels.
			Bitmap bitmap = surface.CreateAliasedBitmap();
			
			Graphics graphics = Graphics.FromImage(bitmap);
			try {
				// Clearing first sets every pixel to the chosen background; a colour with alpha 0
				// leaves the layer transparent.
				graphics.Clear(finalBackground);
				
				// With anti-aliasing on, an EMF+ copy of the metafile is made and drawn instead.
				// ConvertToEmfPlus returns null when the file is already EMF+ or the conversion
				// fails, and then the original is drawn with these smoothing settings.
				if (finalAntiAliasing) {
					graphics.TextRenderingHint = TextRenderingHint.AntiAlias;
					graphics.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
					convertedMetafile = graphics.ConvertToEmfPlus(metafile);
				}				
				
				// Scale to dpi custom
				graphics.ScaleTransform(finalDpiX / graphics.DpiX, finalDpiY / graphics.DpiY);
				if (convertedMetafile != null) {
					MetafileHeader convertedMetafileHeader = convertedMetafile.GetMetafileHeader();
					("convertedMfh.DpiX/Y= " + convertedMetafileHeader.DpiX + "/" + convertedMetafileHeader.DpiY).Test();

					"draw convertedMetafile".Test();
					graphics.DrawImage(convertedMetafile, 0, 0);
				}
				else {
					graphics.DrawImage(metafile, 0, 0);
				}
			}
			finally {
				if (graphics != null) {
					((IDisposable)graphics).Dispose();
				}
			}

			// Both metafiles are released only after the graphics object that drew them has been
			// disposed.
			if (convertedMetafile != null) {
				convertedMetafile.Dispose();
			}

			if (metafile != null) {
				metafile.Dispose();
			}
			
			bitmap.Dispose();
			
			// The document keeps the chosen resolution in inches, so a later save writes that dpi
			// back out.
			Document doc = new Document(finalWidth, finalHeight);
			doc.DpuUnit = MeasurementUnit.Inch;
			doc.DpuX = finalDpiX;
			doc.DpuY = finalDpiY;
			
			doc.Layers.Add(layer);
			return doc;
		}
		#endregion
		#region OnSave

		protected override bool IsReflexive(FileTypes.OptionBasedSaveConfigToken token) {
			return true;
		}

		/// <summary>
		/// Flattens all layers into scratchSurface, stamps the bitmap with the document resolution
		/// in dots per inch, and writes it as a metafile to output.
		/// </summary>
		protected override void OnSaveT(Document input, Stream output, FileTypes.OptionBasedSaveConfigToken token, Surface scratchSurface, ProgressEventHandler progressCallback) {
			input.Flatten(scratchSurface);
			Bitmap image = scratchSurface.CreateAliasedBitmap();
			
			float dpix, dpiy;
			switch (input.DpuUnit) {
				case MeasurementUnit.Inch:
					dpix = (float)input.DpuX;
					dpiy = (float)input.DpuY;
					break;
				case MeasurementUnit.Centimeter:
					// Centimetre-based resolution counts dots per cm, so multiplying by 2.54 gives
					// dpi. For example, 118.11 dots per cm becomes 300 dpi.
					dpix = (float)(input.DpuX * 2.54);
					dpiy = (float)(input.DpuY * 2.54);
					break;
				default:
					dpix = 96; // reasonable default
					dpiy = 96;
					break;
			}
			image.SetResolution(dpix, dpiy);
			
			try {
				// Save errors are logged and then passed on to the host.
				MetafileExtensions.ImageToMetafileStream(image, output);
			} catch (Exception ex) {
				("ImageToMetafileStream exception: " + ex.Message).Test();
				throw;
			}
		}
		#endregion
	}

	/// <summary>
	/// Offers both loading and saving for .emf and .emz.
	/// </summary>
	internal class ImEmfFileType : OpenFileType
	{
		internal ImEmfFileType()
			: base(ClassType, FileTypeFlags.SupportsLoading | FileTypeFlags.SupportsSaving, new[] {".emf", ".emz"}) { }
		private static Type ClassType = typeof(ImEmfFileType);
	}

	/// <summary>
	/// Offers loading only, for .wmf and .wmz.
	/// </summary>
	internal class ImWmfFileType : OpenFileType
	{
		internal ImWmfFileType()
			: base(ClassType, FileTypeFlags.SupportsLoading, new[] {".wmf", ".wmz"}) { }
		private static Type ClassType = typeof(ImWmfFileType);
	}
}
