// Stand-in for the host's pixel op base: the alpha arithmetic the ops share.
namespace PaintDotNet
{
    public abstract class PixelOp
    {
        /// <summary>The alpha of a pixel of alpha ra laid over one of alpha la (source over): ra + la * (255 - ra) / 255.</summary>
        public static byte ComputeAlpha(byte la, byte ra) => (byte)(ra + (la * (255 - ra) + 127) / 255);
    }
}
