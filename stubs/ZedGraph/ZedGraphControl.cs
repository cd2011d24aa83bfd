// Stand-in for the ZedGraph charting library, written for this project (Спектр-3): the control.
// It draws its MasterPane over itself, zooms into a rectangle dragged with the left button,
// steps back (un-zoom, undo all), pans with its scroll bars, builds the right-click menu and
// hands it to ContextMenuBuilder, and shows the PointValueEvent text for the nearest point.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Drawing.Printing;
using System.Windows.Forms;

namespace ZedGraph
{
    /// <summary>Пределы осей панелей до масштабирования (для отмены).</summary>
    public class ZoomState
    {
        private readonly List<Scale> m_vScales = new List<Scale>();
        private readonly List<double[]> m_vValues = new List<double[]>();
        internal readonly List<GraphPane> m_vPanes;

        internal ZoomState(List<GraphPane> panes)
        {
            m_vPanes = panes;
            foreach (GraphPane pane in panes)
            {
                add(pane.XAxis.Scale);
                foreach (YAxis axis in pane.YAxisList) add(axis.Scale);
            }
        }

        private void add(Scale s)
        {
            m_vScales.Add(s);
            m_vValues.Add(new double[] { s.Min, s.Max, s.MinAuto ? 1 : 0, s.MaxAuto ? 1 : 0 });
        }

        internal void restore()
        {
            for (int i = 0; i < m_vScales.Count; i++)
            {
                double[] v = m_vValues[i];
                m_vScales[i].setRange(v[0], v[1]);
                m_vScales[i].MinAuto = v[2] != 0;
                m_vScales[i].MaxAuto = v[3] != 0;
            }
            foreach (GraphPane pane in m_vPanes) pane.axisChange();
        }

        internal bool range(Scale s, out double lo, out double hi)
        {
            int i = m_vScales.IndexOf(s);
            lo = i < 0 ? 0 : Math.Min(m_vValues[i][0], m_vValues[i][1]);
            hi = i < 0 ? 0 : Math.Max(m_vValues[i][0], m_vValues[i][1]);
            return i >= 0;
        }
    }

    public class ZedGraphControl : UserControl
    {
        public delegate string PointValueHandler(ZedGraphControl sender, GraphPane pane, CurveItem curve, int iPt);
        public delegate void ContextMenuBuilderEventHandler(ZedGraphControl sender, ContextMenuStrip menuStrip,
            Point mousePt, ContextMenuObjectState objState);
        public delegate void ZoomEventHandler(ZedGraphControl sender, ZoomState oldState, ZoomState newState);

        public enum ContextMenuObjectState { InactiveSelection, ActiveSelection, Background }

        public event PointValueHandler PointValueEvent;
        public event ContextMenuBuilderEventHandler ContextMenuBuilder;
        public event ZoomEventHandler ZoomEvent;

        public bool IsAutoScrollRange { get; set; }
        public bool IsSynchronizeXAxes { get; set; }
        public bool IsSynchronizeYAxes { get; set; }
        public double ScrollGrace { get; set; }
        public double ScrollMinX { get; set; }
        public double ScrollMaxX { get; set; }
        public double ScrollMinY { get; set; }
        public double ScrollMaxY { get; set; }
        /// <summary>
        /// ScrollMinY2 and ScrollMaxY2 are stored but never read in this stub, unlike ZedGraph,
        /// where they set the scroll range of the Y2 axes.
        /// </summary>
        public double ScrollMinY2 { get; set; }
        public double ScrollMaxY2 { get; set; }

        private const int SCROLL_MAX = 10000;
        private const float NEAREST_TOL = 7;
        private static ZedGraphControl s_prepared;  // чья раскладка сейчас в общих панелях

        private MasterPane m_master;
        private readonly HScrollBar m_hScroll = new HScrollBar();
        private readonly VScrollBar m_vScroll = new VScrollBar();
        private readonly ToolTip m_toolTip = new ToolTip();
        private readonly PrintDocument m_printDoc = new PrintDocument();
        private ContextMenuStrip m_menu;
        private bool m_bShowH, m_bShowV, m_bShowPointValues;
        private GraphPane m_dragPane, m_menuPane;
        private Point m_ptDragStart, m_ptDragEnd;
        private CurveItem m_tipCurve;
        private int m_iTipPt = -1;

        public ZedGraphControl()
        {
            SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.UserPaint
                | ControlStyles.OptimizedDoubleBuffer | ControlStyles.ResizeRedraw, true);
            m_master = new MasterPane();
            m_master.Add(new GraphPane("Title", "X Axis", "Y Axis"));
            m_hScroll.Maximum = m_vScroll.Maximum = SCROLL_MAX;
            m_hScroll.Scroll += onScroll;
            m_vScroll.Scroll += onScroll;
            Controls.Add(m_hScroll);
            Controls.Add(m_vScroll);
            m_printDoc.PrintPage += printPage;
            layoutBars();
        }

        /// <summary>Первая панель MasterPane; присваивание делает её единственной.</summary>
        public GraphPane GraphPane
        {
            get { return m_master.PaneList.Count > 0 ? m_master.PaneList[0] : null; }
            set
            {
                m_master.PaneList.Clear();
                if (value != null) m_master.Add(value);
                Invalidate();
            }
        }

        public MasterPane MasterPane
        {
            get { return m_master; }
            set
            {
                m_master = value;
                layoutBars();
            }
        }

        public bool IsShowPointValues
        {
            get { return m_bShowPointValues; }
            set
            {
                m_bShowPointValues = value;
                if (!value) hideTip();
            }
        }

        public bool IsShowHScrollBar { get { return m_bShowH; } set { m_bShowH = value; layoutBars(); } }
        public bool IsShowVScrollBar { get { return m_bShowV; } set { m_bShowV = value; layoutBars(); } }

        /// <summary>Пересчитывает автоматические пределы осей всех панелей по данным.</summary>
        public void AxisChange()
        {
            foreach (GraphPane pane in m_master.PaneList) pane.axisChange();
        }

        private Rectangle paneArea()
        {
            Size size = ClientSize;
            return new Rectangle(0, 0, Math.Max(1, size.Width - (m_bShowV ? m_vScroll.Width : 0)),
                Math.Max(1, size.Height - (m_bShowH ? m_hScroll.Height : 0)));
        }

        private void layoutBars()
        {
            if (m_master == null) return;  // вызов из конструктора базового класса
            Rectangle r = paneArea();
            m_hScroll.SetBounds(0, r.Bottom, r.Width, m_hScroll.Height);
            m_vScroll.SetBounds(r.Right, 0, m_vScroll.Width, r.Height);
            m_hScroll.Visible = m_bShowH;
            m_vScroll.Visible = m_bShowV;
            m_master.Rect = r;
            m_master.doLayout();
            Invalidate();
        }

        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e);
            layoutBars();
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            m_master.Rect = paneArea();
            m_master.draw(e.Graphics);
            s_prepared = this;
            if (m_dragPane != null)
                using (Pen pen = new Pen(Color.Black) { DashStyle = DashStyle.Dash })
                    e.Graphics.DrawRectangle(pen, dragRect());
            updateScrollBars();
        }

        /// <summary>Раскладка панелей под размер этого элемента (панели могут быть общими).</summary>
        private void prepareForMouse()
        {
            if (s_prepared == this) return;
            using (Graphics g = CreateGraphics())
            {
                m_master.Rect = paneArea();
                m_master.doLayout();
                foreach (GraphPane pane in m_master.PaneList) pane.layout(g);
            }
            s_prepared = this;
        }

        private GraphPane paneAt(Point pt, bool bChart)
        {
            foreach (GraphPane pane in m_master.PaneList)
                if ((bChart ? pane.Chart.Rect : pane.Rect).Contains(pt)) return pane;
            return null;
        }

        private List<GraphPane> zoomPanes(GraphPane pane)
        {
            if (IsSynchronizeXAxes || IsSynchronizeYAxes) return new List<GraphPane>(m_master.PaneList);
            return new List<GraphPane> { pane };
        }

        #region Масштабирование

        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            if (e.Button != MouseButtons.Left) return;
            hideTip();
            prepareForMouse();
            m_dragPane = paneAt(e.Location, true);
            m_ptDragStart = m_ptDragEnd = e.Location;
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            if (m_dragPane != null)
            {
                m_ptDragEnd = e.Location;
                Invalidate();
            }
            else if (m_bShowPointValues) showPointValue(e.Location);
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);
            if (e.Button == MouseButtons.Left && m_dragPane != null)
            {
                GraphPane pane = m_dragPane;
                Rectangle r = dragRect();
                m_dragPane = null;
                Invalidate();
                if (r.Width >= 4 && r.Height >= 4) zoom(pane, r);
            }
            else if (e.Button == MouseButtons.Right) showContextMenu(e.Location);
        }

        protected override void OnMouseLeave(EventArgs e)
        {
            base.OnMouseLeave(e);
            hideTip();
        }

        private Rectangle dragRect()
        {
            Rectangle r = Rectangle.FromLTRB(Math.Min(m_ptDragStart.X, m_ptDragEnd.X), Math.Min(m_ptDragStart.Y, m_ptDragEnd.Y),
                Math.Max(m_ptDragStart.X, m_ptDragEnd.X), Math.Max(m_ptDragStart.Y, m_ptDragEnd.Y));
            return Rectangle.Intersect(r, Rectangle.Round(m_dragPane.Chart.Rect));
        }

        private void zoom(GraphPane pane, Rectangle r)
        {
            List<GraphPane> panes = zoomPanes(pane);
            ZoomState oldState = new ZoomState(panes);
            foreach (GraphPane p in panes) p.m_vZoomStack.Add(oldState);
            Scale xs = pane.XAxis.Scale;
            double x0 = xs.fromPx(r.Left), x1 = xs.fromPx(r.Right);
            double[] ardY0 = new double[pane.YAxisList.Count], ardY1 = new double[pane.YAxisList.Count];
            for (int i = 0; i < ardY0.Length; i++)
            {
                ardY0[i] = pane.YAxisList[i].Scale.fromPx(r.Bottom);
                ardY1[i] = pane.YAxisList[i].Scale.fromPx(r.Top);
            }
            foreach (GraphPane p in panes)
            {
                if (p == pane || IsSynchronizeXAxes)
                {
                    p.XAxis.Scale.Min = x0;
                    p.XAxis.Scale.Max = x1;
                }
                if (p != pane && !IsSynchronizeYAxes) continue;
                for (int i = 0; i < Math.Min(ardY0.Length, p.YAxisList.Count); i++)
                {
                    p.YAxisList[i].Scale.Min = ardY0[i];
                    p.YAxisList[i].Scale.Max = ardY1[i];
                }
            }
            if (ZoomEvent != null) ZoomEvent(this, oldState, new ZoomState(panes));
            Invalidate();
        }

        /// <summary>Шаг назад (или к самому первому состоянию) для панели меню.</summary>
        private void unzoom(bool bAll)
        {
            GraphPane pane = m_menuPane;
            ZoomState state = null;
            while (pane != null && pane.m_vZoomStack.Count > 0)
            {
                state = pane.m_vZoomStack[pane.m_vZoomStack.Count - 1];
                foreach (GraphPane p in state.m_vPanes) p.m_vZoomStack.Remove(state);
                if (!bAll) break;
            }
            if (state == null) return;
            ZoomState current = new ZoomState(state.m_vPanes);
            state.restore();
            if (ZoomEvent != null) ZoomEvent(this, current, state);
            Invalidate();
        }

        private void setDefaultScale()
        {
            if (m_menuPane == null) return;
            List<GraphPane> panes = zoomPanes(m_menuPane);
            ZoomState state = new ZoomState(panes);
            foreach (GraphPane p in panes)
            {
                p.m_vZoomStack.Add(state);
                p.XAxis.Scale.MinAuto = p.XAxis.Scale.MaxAuto = true;
                foreach (YAxis axis in p.YAxisList) axis.Scale.MinAuto = axis.Scale.MaxAuto = true;
                p.axisChange();
            }
            Invalidate();
        }

        #endregion

        #region Полосы прокрутки

        /// <summary>Область прокрутки: видимая часть, исходный (до масштабирования) вид и данные или ScrollMin/Max.</summary>
        private void scrollRange(GraphPane pane, Scale s, int iAxis, out double lo, out double hi)
        {
            lo = Math.Min(s.Min, s.Max);
            hi = Math.Max(s.Min, s.Max);
            double a, b;
            bool bBars;
            if (pane.m_vZoomStack.Count > 0 && pane.m_vZoomStack[0].range(s, out a, out b)) include(ref lo, ref hi, a, b);
            if (IsAutoScrollRange)
            {
                if (pane.dataRange(iAxis, out a, out b, out bBars))
                    include(ref lo, ref hi, a - ScrollGrace * (b - a), b + ScrollGrace * (b - a));
            }
            else if (iAxis < 0 ? ScrollMaxX > ScrollMinX : ScrollMaxY > ScrollMinY)
                include(ref lo, ref hi, iAxis < 0 ? ScrollMinX : ScrollMinY, iAxis < 0 ? ScrollMaxX : ScrollMaxY);
        }

        private static void include(ref double lo, ref double hi, double a, double b)
        {
            lo = Math.Min(lo, a);
            hi = Math.Max(hi, b);
        }

        private void updateScrollBars()
        {
            GraphPane pane = GraphPane;
            if (pane == null) return;
            if (m_bShowH) setBar(m_hScroll, pane, pane.XAxis.Scale, -1);
            if (m_bShowV && pane.YAxisList.Count > 0) setBar(m_vScroll, pane, pane.YAxisList[0].Scale, 0);
        }

        private void setBar(ScrollBar bar, GraphPane pane, Scale s, int iAxis)
        {
            double lo, hi;
            scrollRange(pane, s, iAxis, out lo, out hi);
            double w = Math.Abs(s.Max - s.Min);
            int iLarge = hi > lo ? (int)Math.Max(1, Math.Min(SCROLL_MAX, SCROLL_MAX * w / (hi - lo))) : SCROLL_MAX;
            double f = hi - lo - w > 0 ? (Math.Min(s.Min, s.Max) - lo) / (hi - lo - w) : 0;
            if (bar == m_vScroll) f = 1 - f;
            bar.LargeChange = iLarge;
            bar.SmallChange = Math.Max(1, iLarge / 10);
            bar.Value = (int)Math.Round(Math.Max(0, Math.Min(1, f)) * (SCROLL_MAX - iLarge));
        }

        private void onScroll(object sender, ScrollEventArgs e)
        {
            GraphPane first = GraphPane;
            if (first == null) return;
            ScrollBar bar = (ScrollBar)sender;
            bool bV = bar == m_vScroll;
            double f = Math.Min(1, e.NewValue / (double)Math.Max(1, bar.Maximum - bar.LargeChange));
            if (bV) f = 1 - f;
            foreach (GraphPane pane in (bV ? IsSynchronizeYAxes : IsSynchronizeXAxes) ? m_master.PaneList : new List<GraphPane> { first })
            {
                if (!bV) pan(pane, pane.XAxis.Scale, -1, f);
                else for (int i = 0; i < pane.YAxisList.Count; i++) pan(pane, pane.YAxisList[i].Scale, i, f);
            }
            Invalidate();
        }

        private void pan(GraphPane pane, Scale s, int iAxis, double f)
        {
            double lo, hi;
            scrollRange(pane, s, iAxis, out lo, out hi);
            double w = Math.Abs(s.Max - s.Min), dMin = lo + f * Math.Max(0, hi - lo - w);
            s.Min = dMin;
            s.Max = dMin + w;
        }

        #endregion

        #region Значения точек

        private void showPointValue(Point pt)
        {
            prepareForMouse();
            GraphPane pane = paneAt(pt, true);
            CurveItem curve = null;
            int iPt = -1;
            if (pane != null) findNearest(pane, pt, out curve, out iPt);
            if (curve == null)
            {
                hideTip();
                return;
            }
            if (curve == m_tipCurve && iPt == m_iTipPt) return;
            m_tipCurve = curve;
            m_iTipPt = iPt;
            PointPair p = curve.Points[iPt];
            string str = PointValueEvent != null ? PointValueEvent(this, pane, curve, iPt)
                : "( " + p.X.ToString("G4") + ", " + p.Y.ToString("G4") + " )";
            if (string.IsNullOrEmpty(str)) m_toolTip.Hide(this);
            else m_toolTip.Show(str, this, pt.X + 12, pt.Y + 18);
        }

        private void hideTip()
        {
            if (m_tipCurve == null) return;
            m_toolTip.Hide(this);
            m_tipCurve = null;
            m_iTipPt = -1;
        }

        /// <summary>Ближайшая (не дальше NEAREST_TOL пикселей) точка; для столбца - попадание в него.</summary>
        private static void findNearest(GraphPane pane, Point pt, out CurveItem best, out int iBest)
        {
            best = null;
            iBest = -1;
            double dBest = NEAREST_TOL * NEAREST_TOL;
            if (pane.YAxisList.Count == 0) return;
            Scale xs = pane.XAxis.Scale;
            foreach (CurveItem curve in pane.CurveList)
            {
                Scale ys = pane.YAxisList[pane.axisOf(curve)].Scale;
                bool bBar = curve is BarItem;
                float fHalf = bBar ? BarItem.width(pane, xs) / 2 : 0, y0 = bBar ? BarItem.basePx(ys) : 0;
                for (int i = 0; i < curve.Points.Count; i++)
                {
                    PointPair p = curve.Points[i];
                    if (CurveItem.isBad(p.X) || CurveItem.isBad(p.Y)) continue;
                    float dx = xs.toPx(p.X) - pt.X, py = ys.toPx(p.Y), dy = py - pt.Y;
                    if (bBar)
                    {
                        dx = Math.Max(0, Math.Abs(dx) - fHalf);
                        if (pt.Y >= Math.Min(y0, py) && pt.Y <= Math.Max(y0, py)) dy = 0;
                    }
                    double d = dx * dx + dy * dy;
                    if (d < dBest)
                    {
                        dBest = d;
                        best = curve;
                        iBest = i;
                    }
                }
            }
        }

        #endregion

        #region Контекстное меню

        private ToolStripMenuItem addItem(string strName, string strText, EventHandler click)
        {
            ToolStripMenuItem item = new ToolStripMenuItem(strText, null, click) { Name = strName, Tag = strName };
            m_menu.Items.Add(item);
            return item;
        }

        /// <summary>Восемь пунктов в порядке ZedGraph, затем ContextMenuBuilder, затем показ.</summary>
        private void showContextMenu(Point pt)
        {
            hideTip();
            prepareForMouse();
            m_menuPane = paneAt(pt, false) ?? GraphPane;
            bool bZoomed = m_menuPane != null && m_menuPane.m_vZoomStack.Count > 0;
            if (m_menu != null) m_menu.Dispose();
            m_menu = new ContextMenuStrip();
            addItem("copy", "Copy", delegate { using (Bitmap bmp = m_master.GetImage()) Clipboard.SetImage(bmp); });
            addItem("save_as", "Save Image As...", delegate { saveImageAs(); });
            addItem("page_setup", "Page Setup...", delegate
            {
                using (PageSetupDialog dlg = new PageSetupDialog { Document = m_printDoc }) dlg.ShowDialog(this);
            });
            addItem("print", "Print...", delegate { print(); });
            addItem("show_val", "Show Point Values", delegate { IsShowPointValues = !IsShowPointValues; })
                .Checked = m_bShowPointValues;
            addItem("unzoom", "Un-Zoom", delegate { unzoom(false); }).Enabled = bZoomed;
            addItem("undo_all", "Undo All Zoom/Pan", delegate { unzoom(true); }).Enabled = bZoomed;
            addItem("set_default", "Set Scale to Default", delegate { setDefaultScale(); });
            if (ContextMenuBuilder != null)
                ContextMenuBuilder(this, m_menu, pt, ContextMenuObjectState.Background);
            foreach (ToolStripItem item in m_menu.Items)
            {
                if (item.Available)
                {
                    m_menu.Show(this, pt);
                    break;
                }
            }
        }

        private void print()
        {
            using (PrintDialog dlg = new PrintDialog { Document = m_printDoc, UseEXDialog = true })
            {
                if (dlg.ShowDialog(this) != DialogResult.OK) return;
                try { m_printDoc.Print(); }
                catch (Exception ex) { MessageBox.Show(this, ex.Message, "Печать", MessageBoxButtons.OK, MessageBoxIcon.Error); }
            }
        }

        private void saveImageAs()
        {
            using (SaveFileDialog dlg = new SaveFileDialog())
            {
                dlg.Filter = "PNG (*.png)|*.png|JPEG (*.jpg)|*.jpg|BMP (*.bmp)|*.bmp";
                dlg.DefaultExt = "png";
                if (dlg.ShowDialog(this) != DialogResult.OK) return;
                ImageFormat format = dlg.FilterIndex == 2 ? ImageFormat.Jpeg : dlg.FilterIndex == 3 ? ImageFormat.Bmp : ImageFormat.Png;
                using (Bitmap bmp = m_master.GetImage()) bmp.Save(dlg.FileName, format);
            }
        }

        /// <summary>Печать: мастер-панель, вписанная в поля страницы.</summary>
        private void printPage(object sender, PrintPageEventArgs e)
        {
            RectangleF r = m_master.Rect;
            Rectangle b = e.MarginBounds;
            float k = Math.Min(b.Width / r.Width, b.Height / r.Height);
            e.Graphics.TranslateTransform(b.X, b.Y);
            e.Graphics.ScaleTransform(k, k);
            e.Graphics.TranslateTransform(-r.X, -r.Y);
            m_master.draw(e.Graphics);
            e.HasMorePages = false;
        }

        #endregion

        protected override void Dispose(bool bDisposing)
        {
            if (bDisposing)
            {
                if (m_menu != null) m_menu.Dispose();
                m_toolTip.Dispose();
                m_printDoc.Dispose();
            }
            base.Dispose(bDisposing);
        }
    }
}
