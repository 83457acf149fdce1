/*
 * Loads camera RAW files into Paint.NET documents by running an embedded dcraw.exe and decoding
 * its standard output as a bitmap. OnLoad first tries to pass the path of the file behind the
 * input stream straight to dcraw. If anything fails, it copies the stream to a file instead. Both
 * paths end in LoadRAW(string), which starts the process built by CreateRawProcess. The executable
 * and the copied file live in the local application data folder.
 */
using System;
using System.Drawing;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
using PaintDotNet;
using PaintDotNet.Data;
using FileStream = System.IO.FileStream;

namespace RAWFile
{
	internal class RAWFileType : FileType
	{
		/// <summary>
		/// Null until the first CreateRawProcess call. It is set after that call whether or not
		/// extraction succeeded, so extraction is tried once per process.
		/// </summary>
		private static string _DcrawFile;

		internal RAWFileType() : base("RAW File", FileTypeFlags.SupportsLoading, new string[]
		{
			".arw",
			".cf2",
			".cr2",
			".crw",
			".dng",
			".erf",
			".mef",
			".mrw",
			".nef",
			".orf",
			".pef",
			".raf",
			".raw",
			".sr2",
			".x3f"
		})
		{
		}

		private static Process CreateRawProcess(string parameter)
		{
			Stream manifestResourceStream = Assembly.GetExecutingAssembly().GetManifestResourceStream("RAWFile.dcraw.exe");
			string folderPath = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);
			string text = folderPath + "\\dcraw.exe";
			if (_DcrawFile == null)
			{
				try
				{
					using (BinaryWriter binaryWriter = new BinaryWriter(File.Create(text)))
					{
						int count = (int)manifestResourceStream.Length;
						byte[] value = new byte[count];
						manifestResourceStream.Read(value, 0, count);
						binaryWriter.Write(value, 0, count);
					}
				}
				catch
				{
				}
			}
			_DcrawFile = text;
			Process process = new Process();
			process.StartInfo.FileName = text;
			// -c sends the decoded image to standard output, which LoadRAW reads. The path is
			// quoted so spaces survive.
			process.StartInfo.Arguments = "-w -q 3 -c -T \"" + parameter + "\"";
			return process;
		}

		private static Bitmap LoadRAW(string file)
		{
			Process process = CreateRawProcess(file);
			process.StartInfo.UseShellExecute = false;
			process.StartInfo.CreateNoWindow = true;
			process.StartInfo.RedirectStandardOutput = true;
			process.StartInfo.RedirectStandardError = true;
			process.Start();
			// Stderr is drained in the background so the child cannot stall on a full error pipe
			// while stdout is being read.
			process.BeginErrorReadLine();
			Bitmap image = new Bitmap(process.StandardOutput.BaseStream);
			process.WaitForExit();
			_ = process.ExitCode;
			return image;
		}

		private static Bitmap LoadRAW(Stream input)
		{
			string folderPath = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);
			string text = folderPath + "\\PaintNET.raw";
			using (BinaryWriter binaryWriter = new BinaryWriter(File.Create(text)))
			{
				int count = (int)input.Length;
				byte[] value = new byte[count];
				int read = 0;
				// Stops early if Read returns 0. For example, with Length 10, reading 6 and then 0
				// writes only 6 bytes.
				while (read < count)
				{
					int n = input.Read(value, read, count - read);
					if (n <= 0)
					{
						break;
					}
					read += n;
				}
				binaryWriter.Write(value, 0, read);
			}
			return LoadRAW(text);
		}

		protected override Document OnLoad(Stream input)
		{
			try
			{
				// Reads a non-public "stream" field to reach the underlying FileStream's path. A
				// missing field or a non-FileStream throws and falls to the copy path.
				FieldInfo field = input.GetType().GetField("stream", BindingFlags.Instance | BindingFlags.NonPublic);
				FileStream fileStream = field.GetValue(input) as FileStream;
				using (Image image = LoadRAW(fileStream.Name))
				{
					return Document.FromImage(image);
				}
			}
			catch
			{
				Image image2 = LoadRAW(input);
				try
				{
					return Document.FromImage(image2);
				}
				finally
				{
					if (image2 != null)
					{
						((IDisposable)image2).Dispose();
					}
				}
			}
		}
	}
}
