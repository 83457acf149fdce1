// Stand-in for the host's MemoryBlock: a byte view of memory it does not own (here a surface row).
using System;

namespace PaintDotNet
{
    public sealed unsafe class MemoryBlock
    {
        private readonly byte* start;

        internal MemoryBlock(byte* start, long length)
        {
            this.start = start;
            Length = length;
        }

        public long Length { get; }

        public IntPtr Pointer => (IntPtr)start;

        public byte this[long index]
        {
            get { Check(index); return start[index]; }
            set { Check(index); start[index] = value; }
        }

        private void Check(long index)
        {
            if (index < 0 || index >= Length) throw new ArgumentOutOfRangeException(nameof(index));
        }
    }
}
