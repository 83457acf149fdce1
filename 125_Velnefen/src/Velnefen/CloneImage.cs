/*
 * Keeps its own copy of a bitmap taken at construction and returns a fresh copy of it from Apply,
 * whatever image is passed in. Clone rebuilds an instance from that copy, Dispose releases it, and
 * Open and Save carry no parameters.
 */
using System.Drawing;

namespace Velnefen
{
    public sealed class CloneImage : Filter
    {
        public override void Init()
        {
        }
        Bitmap bm;
        public override IFilter Clone()
        {
            return new CloneImage(effectType, bm);
        }
        public override void Open(string file)
        {
        }
        public override string Save()
        {
            return "";
        }

        public override void Dispose()
        {
            Util.DisposeImage(ref bm);
        }

        public CloneImage(EffectType effectType, Bitmap bitmap)
        {
            this.Init();
            this.effectType = effectType;
            if (bitmap != null)
            {
                this.bm = (Bitmap)bitmap.Clone();
            }
        }

        public override Bitmap Apply(Bitmap srcImg)
        {
            // Each call hands out a new copy, so the caller may dispose the result while this
            // instance keeps its own.
            return (Bitmap)bm.Clone();
        }


    }
}
