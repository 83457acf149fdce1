// Stand-in for the host's SiphonStream: the stream the host hands to a file type, passing every call on to the file's stream.
using System.IO;

namespace PaintDotNet.IO
{
    public sealed class SiphonStream : Stream
    {
        private readonly Stream stream;

        public SiphonStream(Stream underlyingStream) { stream = underlyingStream; }

        public override bool CanRead => stream.CanRead;
        public override bool CanSeek => stream.CanSeek;
        public override bool CanWrite => stream.CanWrite;
        public override long Length => stream.Length;
        public override long Position { get => stream.Position; set => stream.Position = value; }
        public override void Flush() => stream.Flush();
        public override int Read(byte[] buffer, int offset, int count) => stream.Read(buffer, offset, count);
        public override long Seek(long offset, SeekOrigin origin) => stream.Seek(offset, origin);
        public override void SetLength(long value) => stream.SetLength(value);
        public override void Write(byte[] buffer, int offset, int count) => stream.Write(buffer, offset, count);
    }
}
