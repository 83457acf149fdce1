using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace Taltario
{
    /// <summary>
    /// One text annotation of the logo: its text, font, placement and styles, drawn as a path
    /// (kerned letter by letter when asked, warped for the Transforme type), filled plain, with a
    /// hatch texture or a gradient, with 3D, glow, multi-line or multi-colour effects. Every change
    /// raises Changed unless SkipBuild is set, so the canvas redraws.
    /// </summary>
    [Serializable]
    public class gAnnotater
    {
        public enum eTextType { Normal = 0, Texte3D = 1, Multiligne = 2, Multicouleur = 3, Lueur = 4, Transforme = 5 }

        public enum EffetTexte { Aucun = 0, Texture = 1, Degrade = 2 }

        public enum eKerning { Normal = 0, Espacement = 1 }

        public enum eWarpType { Arch, Bulge, Flag, Wave, RhombusLeft, RhombusRight, TrapeziumUpper, TrapeziumLower, TrapeziumLeft, TrapeziumRight }

        [field: NonSerialized]
        public event EventHandler Changed;

        /// <summary>Line colours (multi-line rings and multi-colour bands), 11 entries.</summary>
        public List<Color> mescouls;
        /// <summary>Gradient stop colours, at least 20 entries.</summary>
        public List<Color> mescoules;
        /// <summary>Gradient stop positions from 0 to 1, 20 entries.</summary>
        public List<float> lesmulti;

        private string _Text = "";
        private Font _Font = new Font(FontFamily.GenericSansSerif, 48f);
        private Color _TextColor = Color.Black;
        private Color _TextOutlineColor = Color.Gray;
        private Color _BackColor = Color.White;
        private int _TextOpacity = 100;
        private int _Direction3D;
        private int _Size3D = 10;
        private eKerning _Kerning;
        private eWarpType _WarpType;
        private int _WarpStrength = 75;
        private eTextType _TextType;
        private EffetTexte _QuelEffet;
        private int _SensDegrades = 10;
        private int _TailleDegrades = 25;
        private int _Epaisseurligne = 16;
        private int _Nombreligne = 6;
        private int _Premlettre;
        private float _TouteLettre;
        private int _LeCompte = 9;
        private HatchStyle _lestyle = HatchStyle.Horizontal;
        private PointF _Location = new PointF(10f, 10f);

        public bool SkipBuild;

        public gAnnotater()
        {
            Color[] rainbow = { Color.Red, Color.Orange, Color.Yellow, Color.Green, Color.Blue, Color.Indigo, Color.Violet, Color.Black, Color.White, Color.Gray, Color.Brown };
            mescouls = new List<Color>(rainbow);
            mescoules = new List<Color>();
            lesmulti = new List<float>();
            for (int i = 0; i < 20; i++)
            {
                mescoules.Add(rainbow[i % 7]);
                lesmulti.Add(Math.Min(1f, i / 8f));
            }
        }

        private void Build()
        {
            if (!SkipBuild)
                Changed?.Invoke(this, EventArgs.Empty);
        }

        public string Text { get { return _Text; } set { _Text = value; Build(); } }
        public Font Font { get { return _Font; } set { _Font = value; Build(); } }
        public Color TextColor { get { return _TextColor; } set { _TextColor = value; Build(); } }
        public Color TextOutlineColor { get { return _TextOutlineColor; } set { _TextOutlineColor = value; Build(); } }
        /// <summary>The texture (hatch) colour.</summary>
        public Color BackColor { get { return _BackColor; } set { _BackColor = value; Build(); } }
        /// <summary>Percent, 0 to 100.</summary>
        public int TextOpacity { get { return _TextOpacity; } set { _TextOpacity = value; Build(); } }
        /// <summary>0 to 7: NO, NE, SE, SO, O, E, N, S.</summary>
        public int Direction3D { get { return _Direction3D; } set { _Direction3D = value; Build(); } }
        public int Size3D { get { return _Size3D; } set { _Size3D = value; Build(); } }
        public eKerning Kerning { get { return _Kerning; } set { _Kerning = value; Build(); } }
        public eWarpType WarpType { get { return _WarpType; } set { _WarpType = value; Build(); } }
        /// <summary>Percent, 0 to 100.</summary>
        public int WarpStrength { get { return _WarpStrength; } set { _WarpStrength = value; Build(); } }
        public eTextType TextType { get { return _TextType; } set { _TextType = value; Build(); } }
        public EffetTexte QuelEffet { get { return _QuelEffet; } set { _QuelEffet = value; Build(); } }
        /// <summary>Gradient angle in degrees.</summary>
        public int SensDegrades { get { return _SensDegrades; } set { _SensDegrades = value; Build(); } }
        /// <summary>Gradient length: 25 spans the text once, less repeats it.</summary>
        public int TailleDegrades { get { return _TailleDegrades; } set { _TailleDegrades = value; Build(); } }
        public int Epaisseurligne { get { return _Epaisseurligne; } set { _Epaisseurligne = value; Build(); } }
        public int Nombreligne { get { return _Nombreligne; } set { _Nombreligne = value; Build(); } }
        /// <summary>Extra space after the first letter (Espacement kerning).</summary>
        public int Premlettre { get { return _Premlettre; } set { _Premlettre = value; Build(); } }
        /// <summary>Extra space after every letter (Espacement kerning).</summary>
        public float TouteLettre { get { return _TouteLettre; } set { _TouteLettre = value; Build(); } }
        /// <summary>Number of gradient stops used.</summary>
        public int LeCompte { get { return _LeCompte; } set { _LeCompte = value; Build(); } }
        public HatchStyle lestyle { get { return _lestyle; } set { _lestyle = value; Build(); } }
        /// <summary>Top-left of the text on the image.</summary>
        public PointF Location { get { return _Location; } set { _Location = value; Build(); } }

        /// <summary>The position of gradient stop index.</summary>
        public float this[int index]
        {
            get { return lesmulti[index]; }
            set { lesmulti[index] = value; Build(); }
        }

        public Color get__mescouls(int index) { return mescouls[index]; }

        public void set__mescouls(int index, Color value) { SetAt(mescouls, index, value); }

        public Color get__mescoules(int index) { return mescoules[index]; }

        public void set__mescoules(int index, Color value) { SetAt(mescoules, index, value); }

        /// <summary>Sets the colour of one gradient stop.</summary>
        public void set_unecoule(int index, Color value) { SetAt(mescoules, index, value); }

        private void SetAt(List<Color> list, int index, Color value)
        {
            while (list.Count <= index)
                list.Add(value);
            list[index] = value;
            Build();
        }

        /// <summary>The text outline at Location, kerned and (for Transforme) warped.</summary>
        public GraphicsPath GetPath()
        {
            GraphicsPath path = new GraphicsPath();
            if (string.IsNullOrEmpty(_Text))
                return path;
            float em = _Font.SizeInPoints * 96f / 72f;
            StringFormat sf = (StringFormat)StringFormat.GenericTypographic.Clone();
            if (_Kerning == eKerning.Normal)
                path.AddString(_Text, _Font.FontFamily, (int)_Font.Style, em, PointF.Empty, sf);
            else
            {
                sf.FormatFlags |= StringFormatFlags.MeasureTrailingSpaces;
                using (Bitmap bmp = new Bitmap(1, 1))
                using (Graphics g = Graphics.FromImage(bmp))
                using (Font pf = new Font(_Font.FontFamily, em, _Font.Style, GraphicsUnit.Pixel))
                {
                    float x = 0f;
                    for (int i = 0; i < _Text.Length; i++)
                    {
                        string ch = _Text[i].ToString();
                        path.AddString(ch, _Font.FontFamily, (int)_Font.Style, em, new PointF(x, 0f), sf);
                        x += g.MeasureString(ch, pf, PointF.Empty, sf).Width + _TouteLettre + (i == 0 ? _Premlettre : 0);
                    }
                }
            }
            if (_TextType == eTextType.Transforme && path.PointCount > 0)
                path = Warp(path);
            using (Matrix m = new Matrix())
            {
                m.Translate(_Location.X, _Location.Y);
                path.Transform(m);
            }
            return path;
        }

        /// <summary>
        /// Flattens the path and cuts its lines into 2-pixel steps, so that moving the points
        /// bends straight edges too.
        /// </summary>
        private static void Subdivide(List<PointF> pts, List<byte> tps, PointF a, PointF c)
        {
            int steps = (int)(Math.Sqrt((c.X - a.X) * (c.X - a.X) + (c.Y - a.Y) * (c.Y - a.Y)) / 2.0);
            for (int k = 1; k < steps; k++)
            {
                pts.Add(new PointF(a.X + (c.X - a.X) * k / steps, a.Y + (c.Y - a.Y) * k / steps));
                tps.Add((byte)PathPointType.Line);
            }
        }

        private GraphicsPath Warp(GraphicsPath path)
        {
            RectangleF b = path.GetBounds();
            float s = _WarpStrength / 100f;
            float cx = b.X + b.Width / 2f, cy = b.Y + b.Height / 2f;
            path.Flatten();
            PointF[] src = path.PathPoints;
            byte[] srcTypes = path.PathTypes;
            List<PointF> list = new List<PointF>();
            List<byte> tps = new List<byte>();
            int start = 0;
            for (int i = 0; i < src.Length; i++)
            {
                byte t = srcTypes[i];
                if ((t & (byte)PathPointType.PathTypeMask) == (byte)PathPointType.Start)
                    start = list.Count;
                else
                    Subdivide(list, tps, src[i - 1], src[i]);
                bool close = (t & (byte)PathPointType.CloseSubpath) != 0;
                list.Add(src[i]);
                tps.Add(close ? (byte)(t & ~(byte)PathPointType.CloseSubpath) : t);
                if (close)
                {
                    Subdivide(list, tps, src[i], list[start]);
                    tps[tps.Count - 1] |= (byte)PathPointType.CloseSubpath;
                }
            }
            PointF[] pts = list.ToArray();
            for (int i = 0; i < pts.Length; i++)
            {
                float x = pts[i].X, y = pts[i].Y;
                float u = b.Width > 0 ? (x - b.X) / b.Width : 0f;
                float v = b.Height > 0 ? (y - b.Y) / b.Height : 0f;
                switch (_WarpType)
                {
                    case eWarpType.Arch: y -= s * b.Height * (float)Math.Sin(Math.PI * u); break;
                    case eWarpType.Bulge: y = cy + (y - cy) * (1f + s * (float)Math.Sin(Math.PI * u)); break;
                    case eWarpType.Flag: y += s * b.Height * 0.5f * (float)Math.Sin(2 * Math.PI * u); break;
                    case eWarpType.Wave: y += s * b.Height * 0.25f * (float)Math.Sin(4 * Math.PI * u); break;
                    case eWarpType.RhombusLeft: y += s * b.Height * (u - 0.5f); break;
                    case eWarpType.RhombusRight: y -= s * b.Height * (u - 0.5f); break;
                    case eWarpType.TrapeziumUpper: x = cx + (x - cx) * (1f - s * 0.5f * (1f - v)); break;
                    case eWarpType.TrapeziumLower: x = cx + (x - cx) * (1f - s * 0.5f * v); break;
                    case eWarpType.TrapeziumLeft: y = cy + (y - cy) * (1f - s * 0.5f * (1f - u)); break;
                    case eWarpType.TrapeziumRight: y = cy + (y - cy) * (1f - s * 0.5f * u); break;
                }
                pts[i] = new PointF(x, y);
            }
            GraphicsPath warped = new GraphicsPath(pts, tps.ToArray(), path.FillMode);
            path.Dispose();
            return warped;
        }

        private Color Fade(Color c)
        {
            return Color.FromArgb(c.A * Math.Max(0, Math.Min(100, _TextOpacity)) / 100, c);
        }

        private Brush FillBrush(RectangleF b)
        {
            if (_QuelEffet == EffetTexte.Texture)
                return new HatchBrush(_lestyle, Fade(_BackColor), Fade(_TextColor));
            if (_QuelEffet == EffetTexte.Degrade)
            {
                int n = Math.Max(2, Math.Min(_LeCompte, Math.Min(mescoules.Count, lesmulti.Count)));
                float k = Math.Max(1, _TailleDegrades) / 25f;
                RectangleF r = new RectangleF(b.X, b.Y, Math.Max(1f, b.Width * k), Math.Max(1f, b.Height * k));
                LinearGradientBrush lgb = new LinearGradientBrush(r, Color.Black, Color.White, _SensDegrades, true);
                ColorBlend blend = new ColorBlend(n);
                for (int i = 0; i < n; i++)
                {
                    blend.Colors[i] = Fade(mescoules[i]);
                    float p = Math.Max(0f, Math.Min(1f, lesmulti[i]));
                    blend.Positions[i] = i == 0 ? 0f : (i == n - 1 ? 1f : Math.Max(p, blend.Positions[i - 1]));
                }
                lgb.InterpolationColors = blend;
                return lgb;
            }
            return new SolidBrush(Fade(_TextColor));
        }

        private static readonly Point[] directions = { new Point(-1, -1), new Point(1, -1), new Point(1, 1), new Point(-1, 1), new Point(-1, 0), new Point(1, 0), new Point(0, -1), new Point(0, 1) };

        /// <summary>Draws the annotation with its effect and fill.</summary>
        public void Draw(Graphics g)
        {
            using (GraphicsPath path = GetPath())
            {
                if (path.PointCount == 0)
                    return;
                RectangleF b = path.GetBounds();
                g.SmoothingMode = SmoothingMode.AntiAlias;
                switch (_TextType)
                {
                    case eTextType.Texte3D:
                        Point d = directions[Math.Max(0, Math.Min(7, _Direction3D))];
                        using (SolidBrush sb = new SolidBrush(Fade(_TextOutlineColor)))
                            for (int i = _Size3D; i >= 1; i--)
                            {
                                GraphicsState st = g.Save();
                                g.TranslateTransform(d.X * i, d.Y * i);
                                g.FillPath(sb, path);
                                g.Restore(st);
                            }
                        break;
                    case eTextType.Lueur:
                        for (int i = _Size3D; i >= 1; i--)
                            using (Pen pen = new Pen(Color.FromArgb(Fade(_TextOutlineColor).A * 2 / (_Size3D + 2), _TextOutlineColor), i * 2f) { LineJoin = LineJoin.Round })
                                g.DrawPath(pen, path);
                        break;
                    case eTextType.Multiligne:
                        for (int i = Math.Min(_Nombreligne, mescouls.Count) - 1; i >= 0; i--)
                            using (Pen pen = new Pen(Fade(mescouls[i]), (i + 1) * _Epaisseurligne / 2f) { LineJoin = LineJoin.Round })
                                g.DrawPath(pen, path);
                        break;
                    case eTextType.Multicouleur:
                        int n = Math.Max(1, Math.Min(_Nombreligne, mescouls.Count));
                        Region clip = g.Clip;
                        for (int i = 0; i < n; i++)
                        {
                            g.SetClip(new RectangleF(b.X, b.Y + b.Height * i / n, b.Width, b.Height / n + 1f), CombineMode.Intersect);
                            using (SolidBrush sb = new SolidBrush(Fade(mescouls[i])))
                                g.FillPath(sb, path);
                            g.Clip = clip;
                        }
                        return;
                }
                using (Brush brush = FillBrush(b))
                    g.FillPath(brush, path);
            }
        }
    }
}
