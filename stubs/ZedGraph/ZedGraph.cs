// Stand-in for the ZedGraph charting library, written for this project (Спектр-3): ZedGraph is
// not served by the package registry here. It holds only the types and members the program
// calls, written from those calls: panes and a master pane with its layouts, an X axis and
// several Y axes, line and bar curves, a legend, automatic scales, drawing with System.Drawing.
// The control itself (zoom, scroll bars, context menu, point values) is in ZedGraphControl.cs.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace ZedGraph
{
    public enum SymbolType { None }
    public enum AlignP { Inside, Center, Outside }
    public enum LegendPos { Top, InsideTopLeft, InsideTopRight }
    public enum PaneLayout { SingleColumn, SquareRows, ExplicitCol12 }

    public class FontSpec
    {
        public float Size { get; set; }
        public Color FontColor { get; set; } = Color.Black;
        public bool IsBold { get; set; }

        internal FontSpec(float fSize, bool bBold) { Size = fSize; IsBold = bBold; }

        internal Font makeFont(float fScale)
        {
            return new Font(FontFamily.GenericSansSerif, Math.Max(6f, Size * fScale),
                IsBold ? FontStyle.Bold : FontStyle.Regular, GraphicsUnit.Point);
        }
    }

    /// <summary>Текст заголовка панели, оси или подписи кривой.</summary>
    public class GapLabel
    {
        public string Text { get; set; }
        public bool IsVisible { get; set; } = true;
        public FontSpec FontSpec { get; }

        internal GapLabel(string strText, float fSize, bool bBold) { Text = strText; FontSpec = new FontSpec(fSize, bBold); }

        internal bool isShown { get { return IsVisible && !string.IsNullOrEmpty(Text); } }
    }

    public class Fill
    {
        private readonly Color m_color, m_color2;
        private readonly float m_fAngle;
        private readonly bool m_bGradient;

        public Fill(Color color) { m_color = color; }

        public Fill(Color color1, Color color2, float fAngle)
        {
            m_color = color1;
            m_color2 = color2;
            m_fAngle = fAngle;
            m_bGradient = true;
        }

        internal void paint(Graphics g, RectangleF r)
        {
            if (r.Width <= 0 || r.Height <= 0) return;
            using (Brush b = m_bGradient ? (Brush)new LinearGradientBrush(RectangleF.Inflate(r, 1, 1), m_color, m_color2, m_fAngle)
                : new SolidBrush(m_color))
                g.FillRectangle(b, r);
        }
    }

    public class Border
    {
        public bool IsVisible { get; set; }
        public Color Color { get; set; }
        private readonly float m_fWidth;

        public Border(bool bVisible, Color color, float fWidth) { IsVisible = bVisible; Color = color; m_fWidth = fWidth; }

        internal void draw(Graphics g, RectangleF r)
        {
            if (!IsVisible) return;
            using (Pen p = new Pen(Color, m_fWidth))
                g.DrawRectangle(p, r.X, r.Y, r.Width - 1, r.Height - 1);
        }
    }

    public class Chart
    {
        public Fill Fill { get; set; } = new Fill(Color.White);
        internal RectangleF Rect;
    }

    public class Legend
    {
        public FontSpec FontSpec { get; } = new FontSpec(12, false);
        public LegendPos Position { get; set; }
        public bool IsVisible { get; set; } = true;
    }

    /// <summary>Ширина столбцов всегда по наименьшему шагу X (как ClusterScaleWidthAuto).</summary>
    public class BarSettings { public bool ClusterScaleWidthAuto { get; set; } }

    public class Scale
    {
        private double m_dMin, m_dMax = 1;
        internal float m_fP0, m_fP1;  // пиксели для Min и Max
        internal double m_dStep = 1;  // шаг крупных делений последней раскладки

        /// <summary>Заданное программой значение снимает автомасштаб этой границы.</summary>
        public double Min { get { return m_dMin; } set { m_dMin = value; MinAuto = false; } }
        public double Max { get { return m_dMax; } set { m_dMax = value; MaxAuto = false; } }
        public bool MinAuto { get; set; } = true;
        public bool MaxAuto { get; set; } = true;
        public AlignP Align { get; set; }  // метки осей Y всегда прижаты к оси
        public FontSpec FontSpec { get; } = new FontSpec(14, false);

        internal void setRange(double dMin, double dMax) { m_dMin = dMin; m_dMax = dMax; }

        internal float toPx(double v)
        {
            double d = m_dMax - m_dMin;
            double p = d == 0 ? m_fP0 : m_fP0 + (v - m_dMin) / d * (m_fP1 - m_fP0);
            return (float)Math.Max(-1e5, Math.Min(1e5, p));
        }

        internal double fromPx(float p)
        {
            return m_fP1 == m_fP0 ? m_dMin : m_dMin + (p - m_fP0) / (m_fP1 - m_fP0) * (m_dMax - m_dMin);
        }

        internal static double niceStep(double dRange, int n)
        {
            if (!(dRange > 0) || double.IsInfinity(dRange)) return 1;
            double dRaw = dRange / Math.Max(1, n);
            double dMag = Math.Pow(10, Math.Floor(Math.Log10(dRaw)));
            double f = dRaw / dMag;
            return (f < 1.5 ? 1 : f < 3 ? 2 : f < 7 ? 5 : 10) * dMag;
        }

        internal double minorStep()
        {
            double f = m_dStep / Math.Pow(10, Math.Floor(Math.Log10(m_dStep) + 1e-9));
            return m_dStep / (Math.Abs(f - 2) < 0.01 ? 4 : 5);
        }

        internal List<double> ticks(double dStep)
        {
            List<double> list = new List<double>();
            double lo = Math.Min(m_dMin, m_dMax), hi = Math.Max(m_dMin, m_dMax);
            if (!(dStep > 0) || (hi - lo) / dStep > 500) return list;
            for (double k = Math.Ceiling(lo / dStep - 1e-9); k * dStep <= hi + dStep * 1e-9; k++)
                list.Add(Math.Abs(k) < 1e-9 ? 0 : k * dStep);
            return list;
        }

        internal string label(double v)
        {
            int iDec = Math.Max(0, (int)-Math.Floor(Math.Log10(m_dStep) + 1e-9));
            return v.ToString("F" + Math.Min(iDec, 12));
        }
    }

    public class MinorGrid { public bool IsVisible { get; set; } }
    public class MajorGrid : MinorGrid { public bool IsZeroLine { get; set; } }

    public class MinorTic { public bool IsOpposite { get; set; } = true; }
    public class MajorTic : MinorTic { }

    public abstract class Axis
    {
        public GapLabel Title { get; }
        public Scale Scale { get; } = new Scale();
        public MajorGrid MajorGrid { get; } = new MajorGrid();
        public MinorGrid MinorGrid { get; } = new MinorGrid();
        public MajorTic MajorTic { get; } = new MajorTic();
        public MinorTic MinorTic { get; } = new MinorTic();
        public bool IsVisible { get; set; } = true;

        internal float m_fPos, m_fSpace, m_fLabelW;  // для осей Y: x линии оси, занятая ширина, ширина меток

        internal Axis(string strTitle) { Title = new GapLabel(strTitle, 14, true); }
    }

    public class XAxis : Axis { internal XAxis(string strTitle) : base(strTitle) { } }
    public class YAxis : Axis { internal YAxis(string strTitle) : base(strTitle) { } }

    public class PointPair
    {
        public double X, Y;
        public PointPair(double x, double y) { X = x; Y = y; }
    }

    public class PointPairList : List<PointPair>
    {
        public void Add(double x, double y) { Add(new PointPair(x, y)); }
    }

    public abstract class CurveItem
    {
        public GapLabel Label { get; }
        public PointPairList Points { get; }
        public int YAxisIndex { get; set; }
        public object Tag { get; set; }
        internal Color m_color;

        internal CurveItem(string strLabel, PointPairList points, Color color)
        {
            Label = new GapLabel(strLabel, 12, false);
            Points = points ?? new PointPairList();
            m_color = color;
        }

        internal abstract void draw(Graphics g, GraphPane pane, Scale x, Scale y);
        internal abstract void drawKey(Graphics g, RectangleF r);

        internal static bool isBad(double v) { return double.IsNaN(v) || double.IsInfinity(v); }
    }

    public class LineItem : CurveItem
    {
        internal LineItem(string strLabel, PointPairList points, Color color) : base(strLabel, points, color) { }

        internal override void draw(Graphics g, GraphPane pane, Scale x, Scale y)
        {
            List<PointF> pts = new List<PointF>(Points.Count);
            using (Pen pen = new Pen(m_color))
            {
                foreach (PointPair p in Points)
                {
                    if (isBad(p.X) || isBad(p.Y))
                    {
                        flush(g, pen, pts);
                        continue;
                    }
                    pts.Add(new PointF(x.toPx(p.X), y.toPx(p.Y)));
                }
                flush(g, pen, pts);
            }
        }

        private static void flush(Graphics g, Pen pen, List<PointF> pts)
        {
            if (pts.Count > 1) g.DrawLines(pen, pts.ToArray());
            pts.Clear();
        }

        internal override void drawKey(Graphics g, RectangleF r)
        {
            using (Pen pen = new Pen(m_color, 2))
                g.DrawLine(pen, r.Left, r.Top + r.Height / 2, r.Right, r.Top + r.Height / 2);
        }
    }

    public class Bar
    {
        public Fill Fill { get; set; }
        public Border Border { get; } = new Border(true, Color.Black, 1);
        internal Bar(Color color) { Fill = new Fill(color); }
    }

    public class BarItem : CurveItem
    {
        public Bar Bar { get; }

        internal BarItem(string strLabel, PointPairList points, Color color) : base(strLabel, points, color) { Bar = new Bar(color); }

        /// <summary>Ширина столбца - половина наименьшего шага по X (промежуток между группами = столбцу).</summary>
        internal static float width(GraphPane pane, Scale x)
        {
            return Math.Max(1f, Math.Abs(x.toPx(pane.barStep()) - x.toPx(0)) / 2f);
        }

        /// <summary>Основание столбцов: ноль, прижатый к пределам оси.</summary>
        internal static float basePx(Scale y)
        {
            return y.toPx(Math.Max(Math.Min(0, Math.Max(y.Min, y.Max)), Math.Min(y.Min, y.Max)));
        }

        internal override void draw(Graphics g, GraphPane pane, Scale x, Scale y)
        {
            float w = width(pane, x), y0 = basePx(y);
            using (Pen pen = new Pen(Bar.Border.Color))
            {
                foreach (PointPair p in Points)
                {
                    if (isBad(p.X) || isBad(p.Y)) continue;
                    float cx = x.toPx(p.X), yt = y.toPx(p.Y);
                    RectangleF r = new RectangleF(cx - w / 2, Math.Min(yt, y0), w, Math.Abs(yt - y0));
                    if (r.Right < pane.Chart.Rect.Left || r.Left > pane.Chart.Rect.Right) continue;
                    if (Bar.Fill != null) Bar.Fill.paint(g, r);
                    if (Bar.Border.IsVisible) g.DrawRectangle(pen, r.X, r.Y, r.Width, r.Height);
                }
            }
        }

        internal override void drawKey(Graphics g, RectangleF r)
        {
            if (Bar.Fill != null) Bar.Fill.paint(g, r);
        }
    }

    public abstract class PaneBase
    {
        public GapLabel Title { get; }
        public Border Border { get; set; } = new Border(true, Color.Black, 1);
        public Fill Fill { get; set; } = new Fill(Color.White);
        internal RectangleF Rect = new RectangleF(0, 0, 500, 375);

        internal PaneBase(string strTitle) { Title = new GapLabel(strTitle, 16, true); }

        /// <summary>Картинка панели размером с её прямоугольник (размер создавшего её элемента).</summary>
        public Bitmap GetImage()
        {
            Bitmap bmp = new Bitmap(Math.Max(1, (int)Rect.Width), Math.Max(1, (int)Rect.Height));
            using (Graphics g = Graphics.FromImage(bmp))
            {
                g.TextRenderingHint = System.Drawing.Text.TextRenderingHint.AntiAlias;
                g.TranslateTransform(-Rect.X, -Rect.Y);
                draw(g);
            }
            return bmp;
        }

        internal abstract void draw(Graphics g);

        /// <summary>Масштаб шрифтов по размеру панели (базовый размер 8 дюймов).</summary>
        internal float scaleFactor()
        {
            float w = Rect.Width, h = Rect.Height;
            if (w > 1.5f * h) w = 1.5f * h;
            else if (h > 1.5f * w) h = 1.5f * w;
            return Math.Max(0.1f, (w + h) / 2f / 576f);
        }
    }

    public class MasterPane : PaneBase
    {
        public List<GraphPane> PaneList { get; } = new List<GraphPane>();
        private PaneLayout m_layout = PaneLayout.SquareRows;

        public MasterPane() : base("") { Border.IsVisible = false; }

        public void Add(GraphPane pane)
        {
            PaneList.Add(pane);
            doLayout();
        }

        public void SetLayout(Graphics g, PaneLayout layout)
        {
            // The Graphics argument is ignored here, and the layout depends only on the master
            // pane's Rect, unlike ZedGraph, which computes the layout with that Graphics.
            m_layout = layout;
            doLayout();
        }

        /// <summary>Раскладывает панели по прямоугольнику мастер-панели.</summary>
        internal void doLayout()
        {
            int n = PaneList.Count;
            if (n == 0) return;
            if (n == 1)
            {
                PaneList[0].Rect = Rect;
                return;
            }
            // число панелей в каждом столбце (bColumns) или в каждой строке
            int[] arCounts;
            bool bColumns = m_layout != PaneLayout.SquareRows;
            if (m_layout == PaneLayout.SingleColumn) arCounts = new int[] { n };
            else if (m_layout == PaneLayout.ExplicitCol12) arCounts = new int[] { 1, n - 1 };
            else
            {
                int iCols = (int)Math.Ceiling(Math.Sqrt(n));
                arCounts = new int[(n + iCols - 1) / iCols];
                for (int i = 0; i < arCounts.Length; i++) arCounts[i] = Math.Min(iCols, n - i * iCols);
            }
            const float GAP = 6;
            int iPane = 0;
            for (int i = 0; i < arCounts.Length; i++)
            {
                for (int j = 0; j < arCounts[i]; j++)
                {
                    float fOuter = ((bColumns ? Rect.Width : Rect.Height) - GAP * (arCounts.Length - 1)) / arCounts.Length;
                    float fInner = ((bColumns ? Rect.Height : Rect.Width) - GAP * (arCounts[i] - 1)) / arCounts[i];
                    float a = i * (fOuter + GAP), b = j * (fInner + GAP);
                    PaneList[iPane++].Rect = bColumns
                        ? new RectangleF(Rect.X + a, Rect.Y + b, fOuter, fInner)
                        : new RectangleF(Rect.X + b, Rect.Y + a, fInner, fOuter);
                }
            }
        }

        internal override void draw(Graphics g)
        {
            doLayout();
            if (Fill != null) Fill.paint(g, Rect);
            foreach (GraphPane pane in PaneList) pane.draw(g);
            Border.draw(g, Rect);
        }
    }

    public class GraphPane : PaneBase
    {
        public XAxis XAxis { get; }
        public List<YAxis> YAxisList { get; } = new List<YAxis>();
        /// <summary>Первая ось списка YAxisList.</summary>
        public YAxis YAxis { get { return YAxisList.Count > 0 ? YAxisList[0] : null; } }
        public List<CurveItem> CurveList { get; } = new List<CurveItem>();
        /// <summary>
        /// Nothing in this stub draws the objects in this list, so anything added here stays
        /// invisible, whereas ZedGraph draws its GraphObj items together with the pane.
        /// </summary>
        public List<object> GraphObjList { get; } = new List<object>();
        public Chart Chart { get; } = new Chart();
        public Legend Legend { get; } = new Legend();
        public BarSettings BarSettings { get; } = new BarSettings();

        internal readonly List<ZoomState> m_vZoomStack = new List<ZoomState>();
        private float m_fLegendTop;

        public GraphPane() : this("", "", "") { }

        internal GraphPane(string strTitle, string strXTitle, string strYTitle) : base(strTitle)
        {
            XAxis = new XAxis(strXTitle);
            YAxisList.Add(new YAxis(strYTitle));
        }

        public LineItem AddCurve(string strLabel, PointPairList points, Color color, SymbolType symbolType)
        {
            // The symbolType argument is ignored, and lines are drawn with no markers at their
            // points, unlike ZedGraph, where the symbol type chooses the marker drawn at each
            // point.
            LineItem curve = new LineItem(strLabel, points, color);
            CurveList.Add(curve);
            return curve;
        }

        public BarItem AddBar(string strLabel, double[] ardX, double[] ardY, Color color)
        {
            PointPairList points = new PointPairList();
            for (int i = 0; i < Math.Min(ardX.Length, ardY.Length); i++) points.Add(ardX[i], ardY[i]);
            BarItem bar = new BarItem(strLabel, points, color);
            CurveList.Add(bar);
            return bar;
        }

        /// <summary>Добавляет ось Y (левее уже имеющихся) и возвращает её индекс в YAxisList.</summary>
        public int AddYAxis(string strTitle)
        {
            YAxis axis = new YAxis(strTitle);
            axis.MajorTic.IsOpposite = false;
            axis.MinorTic.IsOpposite = false;
            YAxisList.Add(axis);
            return YAxisList.Count - 1;
        }

        internal int axisOf(CurveItem curve)
        {
            return curve.YAxisIndex >= 0 && curve.YAxisIndex < YAxisList.Count ? curve.YAxisIndex : 0;
        }

        /// <summary>Размах данных по X (iAxis &lt; 0) или по Y кривых оси iAxis.</summary>
        internal bool dataRange(int iAxis, out double lo, out double hi, out bool bBars)
        {
            lo = double.MaxValue;
            hi = double.MinValue;
            bBars = false;
            foreach (CurveItem curve in CurveList)
            {
                if (iAxis >= 0 && axisOf(curve) != iAxis) continue;
                bBars |= curve is BarItem;
                foreach (PointPair p in curve.Points)
                {
                    double v = iAxis < 0 ? p.X : p.Y;
                    if (CurveItem.isBad(v)) continue;
                    if (v < lo) lo = v;
                    if (v > hi) hi = v;
                }
            }
            return lo <= hi;
        }

        /// <summary>Наименьший положительный шаг X столбцов.</summary>
        internal double barStep()
        {
            double d = double.MaxValue;
            foreach (CurveItem curve in CurveList)
            {
                if (!(curve is BarItem)) continue;
                for (int i = 1; i < curve.Points.Count; i++)
                {
                    double dx = Math.Abs(curve.Points[i].X - curve.Points[i - 1].X);
                    if (dx > 0 && dx < d) d = dx;
                }
            }
            return d == double.MaxValue ? 1 : d;
        }

        internal void axisChange()
        {
            autoScale(XAxis.Scale, -1);
            for (int i = 0; i < YAxisList.Count; i++) autoScale(YAxisList[i].Scale, i);
        }

        private void autoScale(Scale s, int iAxis)
        {
            if (!s.MinAuto && !s.MaxAuto) return;
            double lo, hi;
            bool bBars;
            if (!dataRange(iAxis, out lo, out hi, out bBars))
            {
                lo = 0;
                hi = 1;
            }
            if (bBars && iAxis >= 0)
            {
                lo = Math.Min(lo, 0);
                hi = Math.Max(hi, 0);
            }
            else if (bBars)
            {
                lo -= barStep() / 2;
                hi += barStep() / 2;
            }
            if (!s.MinAuto) lo = s.Min;
            if (!s.MaxAuto) hi = s.Max;
            if (hi <= lo)
            {
                double d = lo == 0 ? 1 : Math.Abs(lo) * 0.1;
                if (s.MinAuto) lo -= d;
                if (s.MaxAuto || hi <= lo) hi = lo + 2 * d;
            }
            if (iAxis >= 0)
            {
                double dGrace = 0.1 * (hi - lo);
                if (s.MinAuto && !(bBars && lo == 0)) lo -= dGrace;
                if (s.MaxAuto && !(bBars && hi == 0)) hi += dGrace;
            }
            double dStep = Scale.niceStep(hi - lo, 7);
            if (s.MinAuto) lo = Math.Floor(lo / dStep + 1e-9) * dStep;
            if (s.MaxAuto) hi = Math.Ceiling(hi / dStep - 1e-9) * dStep;
            s.setRange(lo, hi);
        }

        private List<CurveItem> legendItems()
        {
            List<CurveItem> list = new List<CurveItem>();
            if (Legend.IsVisible)
                foreach (CurveItem curve in CurveList)
                    if (curve.Label.isShown) list.Add(curve);
            return list;
        }

        private SizeF legendSize(Graphics g, Font f, List<CurveItem> items)
        {
            float h = f.GetHeight(g), w = h / 2;
            foreach (CurveItem curve in items) w += 2.5f * h + g.MeasureString(curve.Label.Text, f).Width + h / 2;
            return new SizeF(w, 1.4f * h);
        }

        private static float textHeight(Graphics g, FontSpec fs, float fScale)
        {
            using (Font f = fs.makeFont(fScale)) return f.GetHeight(g);
        }

        /// <summary>Раскладка: прямоугольник графика, место и шаги осей.</summary>
        internal void layout(Graphics g)
        {
            float s = scaleFactor(), fGap = Math.Max(2f, 5 * s), fTic = Math.Max(3f, 6 * s);
            float top = Rect.Top + 2 * fGap, bottom = Rect.Bottom - 2 * fGap;
            float left = Rect.Left + 2 * fGap, right = Rect.Right - 2 * fGap, fLabelW = 0, fLabelH = 0;
            Scale xs = XAxis.Scale;
            xs.m_dStep = Scale.niceStep(Math.Abs(xs.Max - xs.Min), 7);
            if (XAxis.IsVisible)
                using (Font f = xs.FontSpec.makeFont(s))
                {
                    fLabelW = Math.Max(g.MeasureString(xs.label(xs.Min), f).Width, g.MeasureString(xs.label(xs.Max), f).Width);
                    fLabelH = f.GetHeight(g);
                    right -= fLabelW / 2;  // место под последнюю метку
                }
            if (Title.isShown) top += textHeight(g, Title.FontSpec, s) + fGap;
            List<CurveItem> items = legendItems();
            m_fLegendTop = top;
            if (items.Count > 0 && Legend.Position == LegendPos.Top)
                using (Font f = Legend.FontSpec.makeFont(s)) top += legendSize(g, f, items).Height + fGap;
            if (XAxis.IsVisible)
            {
                bottom -= fTic + textHeight(g, XAxis.Scale.FontSpec, s) + fGap;
                if (XAxis.Title.isShown) bottom -= textHeight(g, XAxis.Title.FontSpec, s) + fGap;
            }
            // оси Y: первая у графика, следующие левее
            foreach (YAxis axis in YAxisList)
            {
                axis.m_fSpace = 0;
                if (!axis.IsVisible) continue;
                Scale sc = axis.Scale;
                float fFontH = textHeight(g, sc.FontSpec, s);
                sc.m_dStep = Scale.niceStep(Math.Abs(sc.Max - sc.Min), Math.Max(2, Math.Min(10, (int)((bottom - top) / (2.5f * fFontH)))));
                axis.m_fLabelW = 0;
                using (Font f = sc.FontSpec.makeFont(s))
                    foreach (double v in sc.ticks(sc.m_dStep))
                        axis.m_fLabelW = Math.Max(axis.m_fLabelW, g.MeasureString(sc.label(v), f).Width);
                axis.m_fSpace = fTic + axis.m_fLabelW + fGap;
                if (axis.Title.isShown) axis.m_fSpace += textHeight(g, axis.Title.FontSpec, s) + fGap;
                left += axis.m_fSpace;
            }
            Chart.Rect = new RectangleF(left, top, Math.Max(1, right - left), Math.Max(1, bottom - top));
            float fPos = left;
            foreach (YAxis axis in YAxisList)
            {
                axis.m_fPos = fPos;
                fPos -= axis.m_fSpace;
                axis.Scale.m_fP0 = Chart.Rect.Bottom;
                axis.Scale.m_fP1 = Chart.Rect.Top;
            }
            xs.m_fP0 = Chart.Rect.Left;
            xs.m_fP1 = Chart.Rect.Right;
            if (XAxis.IsVisible)
                xs.m_dStep = Scale.niceStep(Math.Abs(xs.Max - xs.Min),
                    Math.Max(2, Math.Min(10, (int)(Chart.Rect.Width / (fLabelW + 2 * fLabelH)))));
        }

        internal override void draw(Graphics g)
        {
            layout(g);
            float s = scaleFactor(), fGap = Math.Max(2f, 5 * s), fTic = Math.Max(3f, 6 * s);
            RectangleF c = Chart.Rect;
            if (Fill != null) Fill.paint(g, Rect);
            if (Title.isShown)
                drawText(g, Title.Text, Title.FontSpec, s, Rect.Left + Rect.Width / 2, Rect.Top + 2 * fGap, 0.5f, 0, 0);
            if (Chart.Fill != null) Chart.Fill.paint(g, c);

            GraphicsState state = g.Save();
            g.SetClip(c);
            drawGrid(g, XAxis, true);
            foreach (YAxis axis in YAxisList) drawGrid(g, axis, false);
            // первая кривая списка рисуется поверх остальных
            for (int i = CurveList.Count - 1; i >= 0; i--)
                if (YAxisList.Count > 0)
                    CurveList[i].draw(g, this, XAxis.Scale, YAxisList[axisOf(CurveList[i])].Scale);
            g.Restore(state);

            using (Pen pen = new Pen(Color.Black))
            {
                g.DrawRectangle(pen, c.X, c.Y, c.Width, c.Height);
                if (XAxis.IsVisible)
                {
                    Scale sc = XAxis.Scale;
                    foreach (double v in sc.ticks(sc.minorStep()))
                        drawTic(g, pen, true, sc.toPx(v), c.Bottom, fTic / 2, true, XAxis.MinorTic.IsOpposite ? c.Top : float.NaN);
                    foreach (double v in sc.ticks(sc.m_dStep))
                    {
                        float px = sc.toPx(v);
                        drawTic(g, pen, true, px, c.Bottom, fTic, true, XAxis.MajorTic.IsOpposite ? c.Top : float.NaN);
                        drawText(g, sc.label(v), sc.FontSpec, s, px, c.Bottom + fTic + fGap / 2, 0.5f, 0, 0);
                    }
                    if (XAxis.Title.isShown)
                        drawText(g, XAxis.Title.Text, XAxis.Title.FontSpec, s, c.Left + c.Width / 2,
                            c.Bottom + fTic + textHeight(g, sc.FontSpec, s) + fGap, 0.5f, 0, 0);
                }
                for (int k = 0; k < YAxisList.Count; k++)
                {
                    YAxis axis = YAxisList[k];
                    if (!axis.IsVisible) continue;
                    Scale sc = axis.Scale;
                    float ax = axis.m_fPos;
                    if (k > 0) g.DrawLine(pen, ax, c.Top, ax, c.Bottom);
                    foreach (double v in sc.ticks(sc.minorStep()))
                        drawTic(g, pen, false, sc.toPx(v), ax, fTic / 2, k == 0, k == 0 && axis.MinorTic.IsOpposite ? c.Right : float.NaN);
                    foreach (double v in sc.ticks(sc.m_dStep))
                    {
                        float py = sc.toPx(v);
                        drawTic(g, pen, false, py, ax, fTic, k == 0, k == 0 && axis.MajorTic.IsOpposite ? c.Right : float.NaN);
                        drawText(g, sc.label(v), sc.FontSpec, s, ax - fTic - fGap / 2, py, 1, 0.5f, 0);
                    }
                    if (axis.Title.isShown)
                        drawText(g, axis.Title.Text, axis.Title.FontSpec, s,
                            ax - fTic - fGap - axis.m_fLabelW - textHeight(g, axis.Title.FontSpec, s) / 2,
                            c.Top + c.Height / 2, 0.5f, 0.5f, -90);
                }
            }
            drawLegend(g, s, fGap);
            Border.draw(g, Rect);
        }

        /// <summary>Деление оси: наружу от линии оси, внутрь для первой оси, и на противоположной стороне.</summary>
        private static void drawTic(Graphics g, Pen pen, bool bX, float p, float fAxis, float fLen, bool bInside, float fOpposite)
        {
            float sign = bX ? 1 : -1;
            float a = fAxis + sign * fLen, b = bInside ? fAxis - sign * fLen : fAxis;
            if (bX) g.DrawLine(pen, p, a, p, b);
            else g.DrawLine(pen, a, p, b, p);
            if (float.IsNaN(fOpposite)) return;
            if (bX) g.DrawLine(pen, p, fOpposite, p, fOpposite + fLen);
            else g.DrawLine(pen, fOpposite - fLen, p, fOpposite, p);
        }

        /// <summary>Текст с привязкой: fAlignX/fAlignY - доля ширины/высоты левее/выше точки.</summary>
        private static void drawText(Graphics g, string str, FontSpec fs, float fScale, float x, float y,
            float fAlignX, float fAlignY, float fAngle)
        {
            using (Font f = fs.makeFont(fScale))
            using (Brush b = new SolidBrush(fs.FontColor))
            {
                SizeF size = g.MeasureString(str, f);
                GraphicsState state = g.Save();
                g.TranslateTransform(x, y);
                if (fAngle != 0) g.RotateTransform(fAngle);
                g.DrawString(str, f, b, -size.Width * fAlignX, -size.Height * fAlignY);
                g.Restore(state);
            }
        }

        private void drawGrid(Graphics g, Axis axis, bool bX)
        {
            if (!axis.IsVisible) return;
            Scale sc = axis.Scale;
            RectangleF c = Chart.Rect;
            if (axis.MinorGrid.IsVisible)
                using (Pen pen = new Pen(Color.Gray) { DashPattern = new float[] { 1, 6 } })
                    foreach (double v in sc.ticks(sc.minorStep())) gridLine(g, pen, bX, sc.toPx(v), c);
            if (axis.MajorGrid.IsVisible)
                using (Pen pen = new Pen(Color.Black) { DashPattern = new float[] { 1, 4 } })
                    foreach (double v in sc.ticks(sc.m_dStep)) gridLine(g, pen, bX, sc.toPx(v), c);
            if (axis.MajorGrid.IsZeroLine && Math.Min(sc.Min, sc.Max) < 0 && Math.Max(sc.Min, sc.Max) > 0)
                using (Pen pen = new Pen(Color.Black)) gridLine(g, pen, bX, sc.toPx(0), c);
        }

        private static void gridLine(Graphics g, Pen pen, bool bX, float p, RectangleF c)
        {
            if (bX) g.DrawLine(pen, p, c.Top, p, c.Bottom);
            else g.DrawLine(pen, c.Left, p, c.Right, p);
        }

        private void drawLegend(Graphics g, float s, float fGap)
        {
            List<CurveItem> items = legendItems();
            if (items.Count == 0) return;
            RectangleF c = Chart.Rect;
            using (Font f = Legend.FontSpec.makeFont(s))
            using (Brush brush = new SolidBrush(Legend.FontSpec.FontColor))
            using (Pen pen = new Pen(Color.Black))
            {
                SizeF size = legendSize(g, f, items);
                float h = f.GetHeight(g);
                float x = Legend.Position == LegendPos.Top ? c.Left + (c.Width - size.Width) / 2
                    : Legend.Position == LegendPos.InsideTopLeft ? c.Left + fGap : c.Right - size.Width - fGap;
                float y = Legend.Position == LegendPos.Top ? m_fLegendTop : c.Top + fGap;
                g.FillRectangle(Brushes.White, x, y, size.Width, size.Height);
                g.DrawRectangle(pen, x, y, size.Width, size.Height);
                x += h / 2;
                foreach (CurveItem curve in items)
                {
                    curve.drawKey(g, new RectangleF(x, y + 0.45f * h, 2 * h, 0.5f * h));
                    x += 2.5f * h;
                    g.DrawString(curve.Label.Text, f, brush, x, y + 0.2f * h);
                    x += g.MeasureString(curve.Label.Text, f).Width + h / 2;
                }
            }
        }
    }
}
