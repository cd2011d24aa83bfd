/*
 * Draws the spectrum of channel 1 as red bars up to GRAPH_FINAL_SPECTR_FREQ_MAX. The legend shows
 * the computed length, or a failure message if no length was found. repaint copies the helper's
 * settings into inherited fields and builds a MathemAnalyzer from the channel 1 samples. It runs
 * the length calculation, then reads the final spectrum and truncates it to the displayed band.
 * Finally it rebuilds the pane, swaps in this painter's mouse handlers and redraws.
 */
using System;
using System.Collections;
using System.Drawing;
using ZedGraph;

namespace Spectr3NotebookTape.GraphPainters.PainterImpl
{
    /// <summary>
    /// Отображает спектр итогового сигнала (режим автоопределения длины)
    /// </summary>
    public class FinalSpectrPainter : FinalSignalPainter
    {
        /// <summary>
        /// Stored in the bar's Tag to mark the curve drawn by this painter.
        /// </summary>
        protected const int FINAL_SPECTR_TAG = 8;

        public FinalSpectrPainter()
            : base()
        {
            m_strTitle = "Спектр";
        }

        public override void repaint(ModeWorkHandler dataHelper, GraphPanesHandler gph)
        {
            // These fields are set before the null check below, so they change even when nothing
            // is drawn.
            m_dataHelper = dataHelper;
            m_graphPanesHandler = gph;
            m_iVelocity = dataHelper.getVelocity();
            m_dSampleRate = dataHelper.getSampleRate();
            m_iTdEnd = dataHelper.getNumTdEnd();

            IEnumerator iterCh1 = dataHelper.getChannel1Data();
            if (iterCh1 == null)
            {
                // Without channel 1 data the method returns before touching the pane, so the
                // previous graph stays on screen.
                return;
            }

            m_mathAnalyzer = new MathemAnalyzer(Utils.enumeratorToDoubleArray(iterCh1), m_dSampleRate, m_iVelocity);
            double dDeviation, dPseudoCorr;
            // The deviation and pseudo-correlation outputs are not used here. The call comes
            // before enumerateFinalSpectr and isLengthResolved are read.
            m_mathAnalyzer.calculateLength(out dDeviation, out dPseudoCorr);

            double[] arSpectr = Utils.enumeratorToDoubleArray(m_mathAnalyzer.enumerateFinalSpectr());
            // The +1 keeps the bin at the limit frequency itself. The count is then clamped so a
            // short spectrum can't be indexed past its end.
            int iMaxFreqCount = MathUtils.freqToCount(GRAPH_FINAL_SPECTR_FREQ_MAX, SIGNAL_LENGTH, m_dSampleRate) + 1;
            if (iMaxFreqCount > arSpectr.Length)
            {
                iMaxFreqCount = arSpectr.Length;
            }

            double[] arDataX = new double[iMaxFreqCount];
            double[] arDataY = new double[iMaxFreqCount];
            for (int i = 0; i < iMaxFreqCount; i++)
            {
                // Each bin is one step of sample rate divided by SIGNAL_LENGTH. For example, at
                // 10000 Hz and 1000 samples the step is 10 Hz, so bin 5 is drawn at 50 Hz.
                arDataX[i] = m_dSampleRate / SIGNAL_LENGTH * i;
                arDataY[i] = arSpectr[i];
            }

            GraphPane gp = gph.getGraphPane();
            setGraphFontSize(gp, 10);
            gp.GraphObjList.Clear();
            gp.CurveList.Clear();
            gp.Title.Text = m_strTitle;
            gp.XAxis.Title.Text = "Частота, Гц";
            // The Y axis list is emptied here and one axis is added below, so bars from an earlier
            // painter can't remain bound to a stale axis.
            gp.YAxisList.Clear();

            // The length is shown with two decimals, followed by the unit "м".
            string strCurveLabel = (m_mathAnalyzer.isLengthResolved()
                                ? "L = " + m_mathAnalyzer.getDoubleLength().ToString("f02") + "м"
                                : "Не удалось вычислить длину!");

            BarItem bar = gp.AddBar(strCurveLabel, arDataX, arDataY, Color.Red);
            bar.Bar.Fill = new Fill(Color.Red);
            bar.Bar.Border.Color = Color.Red;
            bar.Tag = FINAL_SPECTR_TAG;
            gp.Legend.FontSpec.Size = 10f;
            gp.Legend.Position = LegendPos.InsideTopRight;
            gp.Legend.FontSpec.IsBold = true;

            int iAxisCh1 = gp.AddYAxis("Канал 1");
            bar.YAxisIndex = iAxisCh1;
            gp.YAxisList[iAxisCh1].Title.FontSpec.FontColor = Color.Red;
            gp.BarSettings.ClusterScaleWidthAuto = true;

            gp.XAxis.MajorGrid.IsVisible = true;
            gp.XAxis.MinorGrid.IsVisible = true;
            // The X range is fixed to match the truncated data, not fitted automatically.
            gp.XAxis.Scale.Min = 0;
            gp.XAxis.Scale.Max = GRAPH_FINAL_SPECTR_FREQ_MAX;
            gp.YAxis.MajorTic.IsOpposite = false;
            gp.YAxis.MinorTic.IsOpposite = false;
            gp.YAxis.MajorGrid.IsZeroLine = true;
            gp.XAxis.MajorGrid.IsZeroLine = true;
            gp.YAxis.Scale.Align = AlignP.Inside;
            gp.YAxis.Scale.MinAuto = true;
            gp.YAxis.Scale.MaxAuto = true;
            gp.YAxis.MajorGrid.IsVisible = true;
            gp.Chart.Fill = new Fill(Color.White, SystemColors.Control, 45f);

            // Old handlers are removed first, so those of the previously active painter don't fire
            // alongside this one's.
            gph.removeAllPointValueHandler();
            gph.addPointValueHandler(new ZedGraphControl.PointValueHandler(this.pointValueHandler));
            gph.removeAllContextMenuBuilder();
            gph.addContextMenuBuilder(new ZedGraphControl.ContextMenuBuilderEventHandler(this.contextMenuBuilder));
            gph.setGraphPane(gp);

            gph.setShowHScrollBar(true);
            gph.setShowVScrollBar(true);
            gph.setAutoScrollRange(false);
            gph.setShowPointValues(true);

            gph.repaint();
        }

        protected override String pointValueHandler(ZedGraphControl control, GraphPane pane, CurveItem curve, int iPt)
        {
            // The tooltip text for a bar is built by the base formatter with a frequency prefix.
            return formPointValueText("Частота, Гц: ", curve, iPt);
        }
    }
}
