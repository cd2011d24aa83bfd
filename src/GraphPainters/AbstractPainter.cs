/*
 * Base for graph painters: it turns a sampled signal into a spectrum through MathemAnalyzer, finds
 * where the useful part of an integrated trace starts, and draws a zero line scaled to length.
 * Subclasses supply repaint, the report graphs, the point tooltip and the context menu, and the
 * two remove methods detach those handlers from a GraphPanesHandler. The velocity, end length,
 * sample rate and trackbar fields are read here but never assigned. calculateAmplifierSpectr must
 * run before isLengthResolved or getResolvedLength, since only it creates m_mathAnalyzer.
 */
using ZedGraph;
using System;
using System.Windows.Forms;
using System.Drawing;
using System.Collections;

namespace Spectr3NotebookTape.GraphPainters
{
    public abstract class AbstractPainter : IGraphPainter
    {
        protected const int SIGNAL_LENGTH = 2048;
        private const int START_INTEGRATED_IDX = 10;
        private const double MINIMUM_THRESHOLD = 0.01;

        protected const double GRAPH_FINAL_SPECTR_FREQ_MAX = 3000.0;

        protected ModeWorkHandler m_dataHelper;//данные
        protected GraphPanesHandler m_graphPanesHandler;

        protected MathemAnalyzer m_mathAnalyzer;

        protected int m_iVelocity;
        protected int m_iTdEnd;
        protected double m_dSampleRate;
        /// <summary>
        /// Scaled by 0.001 into the exponential coefficient, so 250 gives 0.25; getMa also returns
        /// it.
        /// </summary>
        protected int m_iTrackBar;
        protected String m_strTitle;

        public abstract void repaint(ModeWorkHandler dataHelper, GraphPanesHandler gph);

        public abstract PaneBase formSpectrReportGraph(float fWidth, float fHeight);

        public abstract PaneBase formSignalReportGraph(float fWidth, float fHeight);

        protected abstract String pointValueHandler(ZedGraphControl control, GraphPane pane, CurveItem curve, int iPt);

        protected abstract void contextMenuBuilder(ZedGraphControl control, ContextMenuStrip menuStrip, Point mousePt, ZedGraphControl.ContextMenuObjectState objState);

        /// <summary>
        /// A fresh delegate can be used for removal because .NET delegates over the same method and
        /// instance compare equal.
        /// </summary>
        public void removePointValueEvent(GraphPanesHandler gph)
        {
            gph.removePointValueHandler(new ZedGraphControl.PointValueHandler(pointValueHandler));
        }

        public void removeContextMenuBuilder(GraphPanesHandler gph)
        {
            gph.removeContextMenuBuilder(new ZedGraphControl.ContextMenuBuilderEventHandler(contextMenuBuilder));
        }

        /// <summary>
        /// Текст подсказки для точки графика: значение по оси X и амплитуда
        /// </summary>
        public static String formPointValueText(String strXName, CurveItem curve, int iPt)
        {
            // X gets two decimals and Y three, so X 12.3 and Y 0.5 give strXName followed by
            // 12.30, then the amplitude line with 0.500.
            PointPair point = curve.Points[iPt];
            return strXName + point.X.ToString("f02") + "\nАмплитуда: " + point.Y.ToString("f03");
        }

        /// <summary>
        /// Has the EventHandler signature and repaints with the data and pane handler last stored
        /// in the fields.
        /// </summary>
        protected void repaintItem_Click(object sender, EventArgs e)
        {
            repaint(m_dataHelper, m_graphPanesHandler);
        }
        #region private method
        protected void setGraphFontSize(GraphPane pane, int iSize) {
            pane.Title.FontSpec.Size = iSize;
            pane.XAxis.Title.FontSpec.Size = iSize;
            pane.YAxis.Title.FontSpec.Size = iSize;
        }

        /// <summary>
        /// Returns 0 unless bIntegrator is set; otherwise it returns the index of the largest
        /// sample found after the first positive sample at or past index 10.
        /// </summary>
        protected int findStartIdx(double[] ardSignal, bool bIntegrator)
        {
            int iStartIdx = 0;

            if (bIntegrator)
            {
                double dMax = 0;
                // пропускаем начальный "всплеск"
                double dValue;
                // Stops one past the first positive sample, or at SIGNAL_LENGTH - 1 if none is
                // found, so that first positive sample never enters the maximum search.
                int i = START_INTEGRATED_IDX;
                do
                {
                    dValue = ardSignal[i];
                    i++;

                    if (i >= SIGNAL_LENGTH)
                    {
                        i = SIGNAL_LENGTH - 1;
                        break;
                    }
                } while (dValue <= 0);

                //ищем максимум между минимумом 
                int iEnd = 0;
                int j;
                // Each pass scans up to the next negative sample while dMax keeps the running
                // maximum, and passes repeat until that maximum reaches 0.01 or the array ends;
                // with i = 12, a[12] = 0.008, a[13] = -0.1, a[14] = 0.02 and a[15] = -0.2, pass
                // one picks 12, which is below threshold, and pass two picks 14 and stops.
                do
                {
                    for (j = i; j < ardSignal.Length; j++)
                    {
                        dValue = ardSignal[j];
                        if (dValue > dMax)
                        {
                            dMax = dValue;
                            iStartIdx = j;
                        }

                        if (dValue < 0)
                        {
                            iEnd = j - 1;
                            i = j + 1;
                            if (iEnd < 0)
                            {
                                iEnd = 0;
                                i = ardSignal.Length;
                            }
                            break;
                        }
                    }
                    // пока не упремся в конец массива и
                    // не достигнем определенного порогового значения
                } while (j < ardSignal.Length && ardSignal[iStartIdx] < MINIMUM_THRESHOLD);
            }

            return iStartIdx;
        }

        protected double[] calculateAmplifierSpectr(double[] ardSignal, bool bExpKoef, bool bFiltrLowpass, bool bFiltrHipass) {
            m_mathAnalyzer = null;
            // A new analyzer per call, so the length queries below describe the signal of the last
            // call.
            m_mathAnalyzer = new MathemAnalyzer(ardSignal, m_dSampleRate, m_iVelocity);
            
            //длину с учетом экспоненты, если она указана
            double dExp = 0;
            if (bExpKoef) {
                dExp = m_iTrackBar * 0.001;
            }
            // Weighting spans samples 0 up to the count that matches m_iTdEnd; without bExpKoef
            // the coefficient stays 0.
            m_mathAnalyzer.multiplyExpMa(
                MathUtils.lengthToCount(0, m_iVelocity, m_dSampleRate),
                MathUtils.lengthToCount(m_iTdEnd, m_iVelocity, m_dSampleRate),
                dExp);

            // When both flags are set, lowpass is applied before hipass.
            if (bFiltrLowpass) {
                m_mathAnalyzer.applyLowpassFilter(true);
            }
            if (bFiltrHipass) {
                m_mathAnalyzer.applyHipassFilter(true);
            }
            
            m_mathAnalyzer.calculateCurrentSpectr();

            //копируем в массив и выдаем
            IEnumerator enumerator = m_mathAnalyzer.enumerateSpectrum();
            ArrayList list = new ArrayList();
            enumerator.Reset();
            while (enumerator.MoveNext()) {
                list.Add(enumerator.Current);
            }


            double[] ardSpectr = (list.ToArray(typeof(double)) as double[]);
            return ardSpectr;
        }

        // резолв длины, количество считанных импульсов
        public bool isLengthResolved() {
            // Throws NullReferenceException until calculateAmplifierSpectr has run at least once.
            return m_mathAnalyzer.isLengthResolved();
        }

        public double getResolvedLength() {
            return m_mathAnalyzer.getDoubleLength();
        }

        public virtual int getMa() {
            return m_iTrackBar;
        }

        public virtual bool isAutoLength() {
            return false;
        }
        #endregion

        /// <summary>
        /// Adds a black, unnamed curve of iSignalLength points at Y = 0, with X = velocity / sample
        /// rate * (i - iStartIdx) / 2, so iStartIdx maps to 0; velocity 5000, rate 1000000 and
        /// iStartIdx 100 give X = -0.25 at i = 0.
        /// </summary>
        protected void drawAxis(int iStartIdx, int iSignalLength, GraphPane pane, double dXMin, double dXMax) {
            PointPairList dotsList = new PointPairList();

            for (int i = 0; i < iSignalLength; i++) {
                dotsList.Add(
                    (m_iVelocity * (1.0 / m_dSampleRate)) * (i - iStartIdx) / 2,
                    0);
            }

            pane.AddCurve("", dotsList, Color.Black, SymbolType.None);
        }
    }
}
