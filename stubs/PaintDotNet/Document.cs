// Stand-in for the host's Document and layers: real BGRA layers, flattened with normal alpha blending.
using System;
using System.Collections.Generic;
using System.Drawing;

namespace PaintDotNet
{
    public enum MeasurementUnit { Pixel = 1, Inch = 2, Centimeter = 3 }

    public sealed class Document : IDisposable
    {
        public const double DefaultDpi = 96;

        public Document(int width, int height)
        {
            Width = width;
            Height = height;
            Layers = new LayerList(this);
        }

        public Document(Size size) : this(size.Width, size.Height) { }

        public int Width { get; }
        public int Height { get; }
        public Size Size => new Size(Width, Height);
        public Rectangle Bounds => new Rectangle(0, 0, Width, Height);
        public LayerList Layers { get; }
        public Metadata Metadata { get; } = new Metadata();
        public MeasurementUnit DpuUnit { get; set; } = MeasurementUnit.Inch;
        public double DpuX { get; set; } = DefaultDpi;
        public double DpuY { get; set; } = DefaultDpi;

        /// <summary>A one-layer document holding the image's pixels.</summary>
        public static Document FromImage(Image image)
        {
            if (image == null) throw new ArgumentNullException(nameof(image));
            Document doc = new Document(image.Width, image.Height);
            BitmapLayer layer = new BitmapLayer(image.Width, image.Height) { Name = "Background" };
            layer.Surface.CopyFromGdipImage(image, false);
            doc.Layers.Add(layer);
            return doc;
        }

        /// <summary>Draws the visible layers, bottom first, onto dst (which is cleared first).</summary>
        public void Flatten(Surface dst)
        {
            dst.Clear(ColorBgra.TransparentBlack);
            foreach (Layer l in Layers)
                if (l.Visible && l is BitmapLayer bl) bl.RenderOnto(dst);
        }

        /// <summary>Draws the flattened image into the surface of args.</summary>
        public void Render(RenderArgs args) => Flatten(args.Surface);

        /// <summary>Draws the visible layers onto the surface of args, clearing it first if clearBackground.</summary>
        public void Render(RenderArgs args, bool clearBackground)
        {
            if (clearBackground) { Flatten(args.Surface); return; }
            foreach (Layer l in Layers)
                if (l.Visible && l is BitmapLayer bl) bl.RenderOnto(args.Surface);
        }

        /// <summary>A new document of the same size whose one layer holds the flattened image.</summary>
        public Document Flatten()
        {
            Document doc = new Document(Width, Height) { DpuUnit = DpuUnit, DpuX = DpuX, DpuY = DpuY };
            BitmapLayer layer = new BitmapLayer(Width, Height) { Name = "Background" };
            Flatten(layer.Surface);
            doc.Layers.Add(layer);
            return doc;
        }

        /// <summary>A renderer of the flattened image.</summary>
        public Rendering.IRenderer<ColorBgra> CreateRenderer() => new FlattenedRenderer(this);

        private sealed class FlattenedRenderer : Rendering.IRenderer<ColorBgra>
        {
            private readonly Document document;

            public FlattenedRenderer(Document document) { this.document = document; }

            public void Render(Surface dst, Rendering.PointInt32 renderOffset)
            {
                using (Surface image = new Surface(document.Width, document.Height))
                {
                    document.Flatten(image);
                    dst.CopySurface(image, Point.Empty, new Rectangle(renderOffset.X, renderOffset.Y, dst.Width, dst.Height));
                }
            }
        }

        public void Dispose() { foreach (Layer l in Layers) l.Dispose(); }
    }

    public sealed class LayerList : List<Layer>
    {
        internal LayerList(Document owner) { Owner = owner; }
        public Document Owner { get; }
        public Layer GetAt(int index) => this[index];
    }

    public abstract class Layer : IDisposable
    {
        private byte opacity = 255;

        public string Name { get; set; } = string.Empty;
        public bool Visible { get; set; } = true;
        public byte Opacity { get => opacity; set => opacity = value; }
        public abstract int Width { get; }
        public abstract int Height { get; }
        public virtual void Dispose() { }

        /// <summary>A new layer named "Background", filled with opaque white.</summary>
        public static BitmapLayer CreateBackgroundLayer(int width, int height)
        {
            BitmapLayer layer = new BitmapLayer(width, height) { Name = "Background" };
            layer.Surface.Clear(ColorBgra.White);
            return layer;
        }
    }

    public sealed class BitmapLayer : Layer
    {
        public BitmapLayer(int width, int height) : this(new Surface(width, height)) { }
        public BitmapLayer(Surface surface) { Surface = surface; }

        public Surface Surface { get; }
        public override int Width => Surface.Width;
        public override int Height => Surface.Height;

        /// <summary>The blend mode the layer is drawn with (normal unless set).</summary>
        public UserBlendOp BlendOp { get; private set; } = new UserBlendOps.NormalBlendOp();
        public void SetBlendOp(UserBlendOp blendOp) => BlendOp = blendOp ?? new UserBlendOps.NormalBlendOp();

        /// <summary>Blends this layer (with its opacity and blend mode) over dst.</summary>
        public unsafe void RenderOnto(Surface dst)
        {
            int w = Math.Min(Surface.Width, dst.Width), h = Math.Min(Surface.Height, dst.Height);
            if (!(BlendOp is UserBlendOps.NormalBlendOp))
            {
                BinaryPixelOp op = LayerBlendModeUtil.CreateCompositionOp((LayerBlendMode)Array.IndexOf(UserBlendOps.GetBlendOps(), BlendOp.GetType()), Opacity);
                for (int y = 0; y < h; y++)
                    for (int x = 0; x < w; x++) *dst.GetPointAddressUnchecked(x, y) = op.Apply(dst.GetPointUnchecked(x, y), Surface.GetPointUnchecked(x, y));
                return;
            }
            for (int y = 0; y < h; y++)
                for (int x = 0; x < w; x++)
                {
                    ColorBgra s = Surface.GetPointUnchecked(x, y), d = dst.GetPointUnchecked(x, y);
                    int sa = s.A * Opacity / 255;
                    int oa = sa + d.A * (255 - sa) / 255;
                    if (oa == 0) { *dst.GetPointAddressUnchecked(x, y) = ColorBgra.TransparentBlack; continue; }
                    int Mix(byte sc, byte dc) => (sc * sa + dc * d.A * (255 - sa) / 255 + oa / 2) / oa;
                    *dst.GetPointAddressUnchecked(x, y) = ColorBgra.FromBgraClamped(Mix(s.B, d.B), Mix(s.G, d.G), Mix(s.R, d.R), oa);
                }
        }

        public override void Dispose() => Surface.Dispose();
    }
}
