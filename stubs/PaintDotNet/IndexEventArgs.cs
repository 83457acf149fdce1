// Stand-in for the host's IndexEventArgs and IndexEventHandler: an event that carries an index.
using System;

namespace PaintDotNet
{
    public delegate void IndexEventHandler(object sender, IndexEventArgs ce);

    public class IndexEventArgs : EventArgs
    {
        public IndexEventArgs(int i) { Index = i; }
        public int Index { get; }
    }
}
