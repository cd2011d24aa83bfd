/*
 * Draws channel 1's final processed signal against length in metres, with green vertical markers
 * at the start and stop samples found by MathemAnalyzer and, in some modes, a second-channel
 * curve. It also builds offscreen signal and spectrum panes for reports. repaint is the entry
 * point: it stores the data helper, velocity and sample rate in inherited fields, runs the length
 * calculation and configures the interactive pane and its handlers. formSignalReportGraph reads
 * those stored fields, so repaint must run first. formSpectrReportGraph replaces the shared
 * m_mathAnalyzer, which getMa reads. Every x value uses one index-to-metres mapping, shifted so
 * the start sample sits at zero.
 */
using System;
using System.Collections.Generic;
using ZedGraph;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;
using Spectr3NotebookTape.GraphPainters.PainterImpl;

namespace Spectr3NotebookTape.GraphPainters.PainterImpl
{
    /// <summary>
    /// Painter whose length comes from the analyzer; isAutoLength returns true for it.
    /// </summary>
    public class FinalSignalPainter : AbstractPainter
    {
        /// <summary>
        /// Values put into LineItem.Tag to mark the main signal curve, the start and stop marker
        /// lines and the second-channel curve; they only need to differ from each other.
        /// </summary>
        protected const int FINAL_SIGNAL_TAG = 1;
        protected const int FINAL_SIGNAL_MARK1_TAG = 2;
        protected const int FINAL_SIGNAL_MARK2_TAG = 3;
        protected const int AMPLIFIER_SIGNAL2_TAG = 4;
        /// <summary>
        /// Start and stop sample indices of the measured segment, read from the analyzer in
        /// repaint; the start index is the origin of the length axis.
        /// </summary>
        protected int m_iStartIdx;
        protected int m_iStopIdx;

        public FinalSignalPainter()
            :base()
        {
            // Title written to the pane in repaint.
            m_strTitle = "Сигнал";
        }


        /// <summary>
        /// Rebuilds the interactive pane. Curves and Y axes are cleared before new ones are added,
        /// so calling it again does not stack curves. If channel 1 has no data, it returns before
        /// touching the pane, and the previous drawing stays.
        /// </summary>
        public override void repaint(ModeWorkHandler dataHelper, GraphPanesHandler gph)
        {
            
            // Kept in fields because fillVertLine and the report builders read velocity, sample
            // rate and the data helper from them, not from parameters.
            m_dataHelper = dataHelper;
            m_graphPanesHandler = gph;
            m_iVelocity = dataHelper.getVelocity();
            m_dSampleRate = dataHelper.getSampleRate();
            m_iTdEnd = dataHelper.getNumTdEnd();

            IEnumerator iterCh1 = dataHelper.getChannel1Data();
            if (iterCh1 == null)
            {
                return;
            }

            double[] arSource = Utils.enumeratorToDoubleArray(dataHelper.getChannel1Data());
            // A fresh analyzer per repaint; calculateLength has to run before the start and stop
            // indices, the length and the final signal are read from it.
            m_mathAnalyzer = new MathemAnalyzer(arSource, m_dSampleRate, m_iVelocity);

            double dDeviation, dPseudoCorr;
            m_mathAnalyzer.calculateLength(out dDeviation, out dPseudoCorr);

            // The resolved flag only chooses the legend text; the length also sets the X axis
            // maximum further down.
            bool isLengthResolved = m_mathAnalyzer.isLengthResolved();
            double dLengthAsDouble = m_mathAnalyzer.getDoubleLength();
            m_iStartIdx = m_mathAnalyzer.getStartFinalIdx();
            m_iStopIdx = m_mathAnalyzer.getStopFinalIdx();

            double[] arFinalSignal = Utils.enumeratorToDoubleArray(m_mathAnalyzer.enumerateFinalSignal());
            PointPairList pointListStart = new PointPairList();
            // Якорные линии нужны, чтобы показать, что измерение различных
            // сигналов выполнялось со "старта" для обеспечения "с
            // фазицованности"
            fillVertLine(arFinalSignal, pointListStart, m_iStartIdx, m_iStartIdx);

            PointPairList pointListStop = new PointPairList();
            // With the start index as offset, the stop marker lands at
            // velocity·(stop−start)/(2·sample rate) metres, on the same axis as the signal curve.
            fillVertLine(arFinalSignal, pointListStop, m_iStopIdx, m_iStartIdx);
            PointPairList ppl = new PointPairList();

            // Draw up to 1.5 times the stop index, e.g. stop index 400 gives 600 samples, capped
            // at the array length so the loop never reads past the end.
            int iEnd = (int)(m_iStopIdx * 1.5);
            if (iEnd > arFinalSignal.Length)
            {
                iEnd = arFinalSignal.Length;
            }

            for (int i = 0; i < iEnd; i++)
            {
                // Index to metres: e.g. velocity 2000, sample rate 100000 and i − start = 50 give
                // 2000 × 0.00001 × 50 / 2 = 0.5 m; samples before the start index get negative x.
                ppl.Add(m_iVelocity * (1d / m_dSampleRate) * (i - m_iStartIdx) / 2d, arFinalSignal[i]);
            }
            
            GraphPane gp = gph.getGraphPane();
            setGraphFontSize(gp, 10);
            gp.YAxis.Scale.MinAuto = true;
            gp.YAxis.Scale.MaxAuto = true;
                

            // The axis begins at the x of sample 0, which is negative when the start index is
            // positive. It ends at 1.5 times the computed length, matching the 1.5 factor used on
            // the stop index.
            gp.XAxis.Scale.Min = -m_iVelocity * (1d / m_dSampleRate) * (m_iStartIdx) / 2d;
            gp.XAxis.Scale.Max = dLengthAsDouble * 1.5d;
            gp.XAxis.Title.Text = "Длина, м";
            // Clearing curves and Y axes lets the same pane be reused. AddYAxis then re-creates
            // the channel 1 axis and returns the index that binds the curve to it.
            gp.CurveList.Clear();
            gp.Title.Text = m_strTitle;
            gp.YAxisList.Clear();

            // Настраиваем оси

            int iAxisCh1 = gp.AddYAxis("Канал 1");
            gp.YAxis.Title.FontSpec.Size = 10f;

            // Two decimals in the label, e.g. a length of 12.3 shows as "L = 12.30м".
            string strCurveLabel = (isLengthResolved
                                ? "L = " + dLengthAsDouble.ToString("f02") + "м"
                                : "Не удалось вычислить длину!");

            LineItem lineItem = gp.AddCurve(strCurveLabel, ppl, Color.Red, SymbolType.None);
            lineItem.Tag = FINAL_SIGNAL_TAG;
            gp.Legend.FontSpec.Size = 10f;
            gp.Legend.Position = LegendPos.InsideTopLeft;
            gp.Legend.FontSpec.IsBold = true;
            lineItem.YAxisIndex = iAxisCh1;
            gp.YAxisList[iAxisCh1].Title.FontSpec.FontColor = Color.Red;

            // The marker curves have empty labels, so ZedGraph leaves them out of the legend.
            lineItem = gp.AddCurve("", pointListStart, Color.Green, SymbolType.None);
            lineItem.Tag = FINAL_SIGNAL_MARK1_TAG;
            lineItem = gp.AddCurve("", pointListStop, Color.Green, SymbolType.None);
            lineItem.Tag = FINAL_SIGNAL_MARK2_TAG;

            // Обработка второго канала

            IEnumerator iter = dataHelper.getChannel2Data();

            if (iter != null)
            {
                // Channel 2 is drawn only in the hummer and sensor modes; otherwise the array is
                // read and not plotted.
                double[] arSource2 = Utils.enumeratorToDoubleArray(dataHelper.getChannel2Data());

                if (arSource2 != null)
                {
                    // Для измерителей второй канал полноценный
                    if (dataHelper.isHummer() || dataHelper.isSensor())
                    {
                        PointPairList ppl2 = new PointPairList();

                        // Для датчика сигнал уменьшен для соответствия масштабов
                        if (dataHelper.isSensor())
                        {
                            arSource2 = m_mathAnalyzer.calculateFinalSecondChannel(arSource2);
                        }

                        // Unlike channel 1, the whole second-channel array is plotted, not cut at
                        // 1.5 times the stop index. It keeps the same start-index offset, so both
                        // curves share the length axis.
                        iEnd = arSource2.Length;
                        for (int i = 0; i < iEnd; i++)
                        {
                            ppl2.Add(m_iVelocity * (1d / m_dSampleRate) * (i - m_iStartIdx) / 2d, arSource2[i]);
                        }

                        // A separate Y axis gives channel 2 its own scale, with a blue title to
                        // match its curve.
                        int iAxis2 = gp.AddYAxis("Канал 2");
                        LineItem lineItem2 = gp.AddCurve("", ppl2, Color.Blue, SymbolType.None);
                        lineItem2.YAxisIndex = iAxis2;
                        gp.YAxisList[iAxis2].Title.FontSpec.FontColor = Color.Blue;
                        gp.YAxisList[iAxis2].MajorGrid.IsZeroLine = true;
                        lineItem2.Tag = AMPLIFIER_SIGNAL2_TAG;
                    }
                }
            }

            gp.XAxis.MajorGrid.IsVisible = true;
            // Линии сетки - вертикальные тоже
            gp.XAxis.MinorGrid.IsVisible = true;
            gp.YAxis.MajorTic.IsOpposite = false;
            gp.YAxis.MinorTic.IsOpposite = false;
            gp.YAxis.MajorGrid.IsZeroLine = true;
            gp.XAxis.MajorGrid.IsZeroLine = true;
            gp.YAxis.Scale.Align = AlignP.Inside;
            gp.YAxis.MajorGrid.IsVisible = true;

            // Цвет фона, вокруг и в области графиков    
            // Настраиваем внешний вид
            gp.Chart.Fill = new Fill(Color.White, SystemColors.Control, 45f);

            // Removing before adding keeps repeated repaints from attaching this painter's
            // handlers again.
            gph.removeAllPointValueHandler();
            gph.addPointValueHandler(new ZedGraphControl.PointValueHandler(this.pointValueHandler));
            gph.removeAllContextMenuBuilder();
            gph.addContextMenuBuilder(new ZedGraphControl.ContextMenuBuilderEventHandler(this.contextMenuBuilder));
            gph.setGraphPane(gp);
            
            gph.setShowHScrollBar(true);
            gph.setShowVScrollBar(true);
            gph.setAutoScrollRange(true);
            gph.setShowPointValues(true);

            gph.repaint();
        }


        /// <summary>
        /// Заполняет список точек вертикальной линией
        /// от нуля до значения сигнала в точке iIdx
        /// </summary>
        /// <param name="ardSignal">Сигнал</param>
        /// <param name="pointList">Заполняемый список точек</param>
        /// <param name="iIdx">Индекс отсчета линии</param>
        /// <param name="iOffset">Индекс отсчета, принимаемого за начало оси</param>
        protected void fillVertLine(double[] ardSignal, PointPairList pointList, int iIdx, int iOffset)
        {
            // The line is a column of points at one x, stepping 0.005 from zero toward the signal
            // value. For example, 0.02 gives 0, 0.005, 0.01, 0.015, and −0.01 gives 0 and −0.005.
            // A value of exactly zero takes the else branch and adds no points, and iIdx must be a
            // valid index into ardSignal.
            pointList.Clear();

            // Нулевой сигнал в область не даем попадать            
            if (ardSignal[iIdx] > 0)
            {
                // The point count grows with amplitude: a value of 1.0 yields 200 points.
                for (double rdPt = 0; rdPt < ardSignal[iIdx]; rdPt += 0.005)
                {                    
                    pointList.Add(m_iVelocity * (1d / m_dSampleRate) * (iIdx - iOffset) / 2d, rdPt);
                }
            }
            else
            {
                for (double rdPt = 0; rdPt > ardSignal[iIdx]; rdPt -= 0.005)
                {
                    pointList.Add(m_iVelocity * (1d / m_dSampleRate) * (iIdx - iOffset) / 2d, rdPt);
                }
            }
        }

        /// <summary>
        /// Hover text for a point, built by formPointValueText with the length prefix.
        /// </summary>
        protected override String pointValueHandler(ZedGraphControl control, GraphPane pane, CurveItem curve, int iPt)
        {
            return formPointValueText("Длина, м: ", curve, iPt);
        }

        /// <summary>
        /// Edits ZedGraph's default menu by position: it removes the first three items, then the
        /// item now at index 4, and appends a new entry wired to repaintItem_Click. Items 0 to 4
        /// are then retitled in order. Every index depends on the count and order of the default
        /// items at the moment the menu is built.
        /// </summary>
        protected override void contextMenuBuilder(ZedGraphControl control, ContextMenuStrip menuStrip, Point mousePt, ZedGraphControl.ContextMenuObjectState objState)
        {
            // Убираем элементы, которые нам не нужны
            menuStrip.Items.RemoveAt(0);
            menuStrip.Items.RemoveAt(0);
            menuStrip.Items.RemoveAt(0);
            menuStrip.Items.RemoveAt(4);

            // No text is set here; it gets its caption as item 4 below, which holds only if four
            // items precede it after the removals.
            ToolStripMenuItem itemRepaint = new ToolStripMenuItem();
            
            itemRepaint.Click += new EventHandler(repaintItem_Click);
            menuStrip.Items.Add(itemRepaint);

            menuStrip.Items[0].Text = "Печать...";
            menuStrip.Items[1].Text = "Показывать значения точек";
            menuStrip.Items[2].Text = "Отменить изменение масштаба";
            menuStrip.Items[3].Text = "Отменить все изменения масштаба";
            menuStrip.Items[4].Text = "Перерисовать график в автомасштабе";

            // Все активнее
            foreach (ToolStripMenuItem item in menuStrip.Items)
            {
                // Forces each entry visible; the foreach casts every item to ToolStripMenuItem.
                item.Visible = true;
            }
        }

        /// <summary>
        /// Формируем общий график сигнала для отчета
        /// </summary>
        public override PaneBase formSignalReportGraph(float fWidth, float fHeight)
        {
            // An offscreen control exists only to host a pane of the given size; zero scroll
            // limits keep its layout fixed. It reads m_dataHelper, m_dSampleRate and m_iVelocity,
            // so repaint must have run. A separate analyzer leaves m_mathAnalyzer and the start
            // and stop fields untouched.
            ZedGraphControl reportControl = new ZedGraphControl();
            reportControl.ScrollGrace = 0;
            reportControl.ScrollMaxX = 0;
            reportControl.ScrollMaxY = 0;
            reportControl.ScrollMaxY2 = 0;
            reportControl.ScrollMinX = 0;
            reportControl.ScrollMinY = 0;
            reportControl.ScrollMinY2 = 0;
            reportControl.Size = new Size((int)fWidth, (int)fHeight);
            reportControl.TabIndex = 0;

            GraphPane reportGraph = reportControl.GraphPane; 
            
            reportGraph.XAxis.Title.Text = "L,м";
            reportGraph.YAxis.Title.IsVisible = false;
            reportGraph.Title.IsVisible = false;

            reportGraph.XAxis.IsVisible = true;
            reportGraph.XAxis.MajorGrid.IsVisible = true;
            reportGraph.YAxis.IsVisible = false;
            reportGraph.YAxis.MajorGrid.IsVisible = false;
            reportGraph.YAxis.Scale.MinAuto = true;
            reportGraph.YAxis.Scale.MaxAuto = true;
            reportGraph.YAxis.MajorGrid.IsZeroLine = true;
            reportGraph.XAxis.MajorGrid.IsZeroLine = true;
            reportGraph.Border = new Border(false, Color.White, 1.0f);

            int iEnd = 0;
            int iStartIdx = 0;
            MathemAnalyzer reportMath = new MathemAnalyzer(Utils.enumeratorToDoubleArray(m_dataHelper.getChannel1Data()),
                                                           m_dSampleRate, m_iVelocity);

            double dDeviation, dPseudoCorr;
            reportMath.calculateLength(out dDeviation, out dPseudoCorr);

            // Определяем начало и конец искомого участка
            iStartIdx = reportMath.getStartFinalIdx();
            int iStopIdx = reportMath.getStopFinalIdx();
            bool isLengthResolved = reportMath.isLengthResolved();
            double dLengthAsDouble = reportMath.getDoubleLength();

            // Настраиваем значения осей, чтобы все было видно
            // Пики могут быть смещены
            reportGraph.XAxis.Scale.Min = -m_iVelocity * (1d / m_dSampleRate) * (iStartIdx) / 2d;
            reportGraph.XAxis.Scale.Max = dLengthAsDouble * 1.5d;
            IEnumerator iter = reportMath.enumerateFinalSignal();
            double[] arFinalSignal = Utils.enumeratorToDoubleArray(iter);
            // Y limits come from the extremes of the final signal instead of auto scaling; the
            // maximum is also handed to drawAxis together with the X minimum.
            reportGraph.YAxis.Scale.Min = MathUtils.findMin(arFinalSignal);
            reportGraph.YAxis.Scale.Max = MathUtils.findMax(arFinalSignal);

            PointPairList startList = new PointPairList();
            fillVertLine(arFinalSignal, startList, iStartIdx, iStartIdx);

            PointPairList stopList = new PointPairList();
            fillVertLine(arFinalSignal, stopList, iStopIdx, iStartIdx);

            PointPairList reportPPL = new PointPairList();
            // Same 1.5 cut-off and same index-to-metres mapping as repaint, so report and screen
            // cover the same span.
            iEnd = (int)(iStopIdx * 1.5d);
            if (iEnd > arFinalSignal.Length)
            {
                iEnd = arFinalSignal.Length;
            }

            for (int i = 0; i < iEnd; i++)
            {
                reportPPL.Add(m_iVelocity * (1d / m_dSampleRate) * (i - iStartIdx) / 2d, arFinalSignal[i]);
            }

            // Создаем графическое представление с минимальными украшательствами
            string strCurveLabel = (isLengthResolved
                                ? "L = " + dLengthAsDouble.ToString("f02") + "м"
                                : "Не удалось вычислить длину!");
            reportGraph.AddCurve(strCurveLabel, reportPPL, Color.Red, SymbolType.None);
            reportGraph.Legend.FontSpec.Size = 10f;
            reportGraph.Legend.Position = LegendPos.InsideTopLeft;
            reportGraph.Legend.FontSpec.IsBold = true;
            // The legend is hidden, so the length label text is not shown on the report pane.
            reportGraph.Legend.IsVisible = false;

            LineItem lineItem = reportGraph.AddCurve("", startList, Color.Green, SymbolType.None);
            lineItem = reportGraph.AddCurve("", stopList, Color.Green, SymbolType.None);

            drawAxis(iStartIdx, iEnd, reportGraph, reportGraph.XAxis.Scale.Min, reportGraph.YAxis.Scale.Max);

            // AxisChange recalculates scales for the curves just added before the pane is
            // returned.
            reportControl.AxisChange();
            reportControl.Invalidate();

            return reportGraph; 
        }

        /// <summary>
        /// Builds a bar chart of the final spectrum from 0 to GRAPH_FINAL_SPECTR_FREQ_MAX Hz. It
        /// stores a new analyzer in m_mathAnalyzer, so a later getMa reads this analyzer's result.
        /// </summary>
        public override PaneBase formSpectrReportGraph(float fWidth, float fHeight)
        {
            ZedGraphControl reportControl = new ZedGraphControl();
            reportControl.ScrollGrace = 0;
            reportControl.ScrollMaxX = 0;
            reportControl.ScrollMaxY = 0;
            reportControl.ScrollMaxY2 = 0;
            reportControl.ScrollMinX = 0;
            reportControl.ScrollMinY = 0;
            reportControl.ScrollMinY2 = 0;
            reportControl.Size = new Size((int)fWidth, (int)fHeight);
            reportControl.TabIndex = 0;

            GraphPane reportGraph = reportControl.GraphPane;

            reportGraph.XAxis.Title.Text = "f,Гц";
            reportGraph.YAxis.Title.IsVisible = false;
            reportGraph.Title.IsVisible = false;

            reportGraph.XAxis.IsVisible = true;
            reportGraph.XAxis.MajorGrid.IsVisible = true;
            reportGraph.YAxis.IsVisible = false;
            reportGraph.XAxis.Scale.Min = 0;
            reportGraph.XAxis.Scale.Max = GRAPH_FINAL_SPECTR_FREQ_MAX;
            reportGraph.Border = new Border(false, Color.White, 1.0f);

            double[] arSource = Utils.enumeratorToDoubleArray(m_dataHelper.getChannel1Data());
            m_mathAnalyzer = new MathemAnalyzer(arSource, m_dSampleRate, m_iVelocity);

            double dDeviation, dPseudoCorr;
            m_mathAnalyzer.calculateLength(out dDeviation, out dPseudoCorr);

            double[] arData = Utils.enumeratorToDoubleArray(m_mathAnalyzer.enumerateFinalSpectr());
            double[] arDataX = new double[arData.Length];
            double[] arDataY = new double[arData.Length];

            // Bin count up to the frequency limit, plus one so the loop also covers the bin at
            // that count; capped at the spectrum length so indexing stays in range.
            int iMaxFreqCount = MathUtils.freqToCount(GRAPH_FINAL_SPECTR_FREQ_MAX, SIGNAL_LENGTH, m_dSampleRate) + 1;
            if (iMaxFreqCount > arData.Length)
            {
                iMaxFreqCount = arData.Length;
            }

            for (int i = 0; i < iMaxFreqCount; i++)
            {
                // Bin i sits at i·sample rate/SIGNAL_LENGTH Hz, e.g. a sample rate of 1000 with
                // SIGNAL_LENGTH 100 puts bin 5 at 50 Hz.
                arDataX[i] = m_dSampleRate / SIGNAL_LENGTH * i;
                arDataY[i] = arData[i];
            }

            reportGraph.CurveList.Clear();
            reportGraph.YAxisList.Clear();

            BarItem bi = reportGraph.AddBar("", arDataX, arDataY, Color.Red);
            bi.Bar.Fill = new Fill(Color.Red);
            bi.Bar.Border.IsVisible = false;
            int iAxisCh1 = reportGraph.AddYAxis("");
            bi.YAxisIndex = iAxisCh1;
            // Scale maximum is the largest value among the copied bars; the axis itself stays
            // hidden.
            reportGraph.YAxisList[iAxisCh1].Scale.Max = (MathUtils.findMax(arDataY));
            reportGraph.YAxisList[iAxisCh1].IsVisible = false;

            reportGraph.BarSettings.ClusterScaleWidthAuto = true;

            reportControl.AxisChange();
            reportControl.Invalidate();

            return reportGraph;
        }

        public override int getMa()
        {
            // Needs m_mathAnalyzer from an earlier repaint or formSpectrReportGraph and answers
            // for whichever of them ran last.
            return m_mathAnalyzer.getFinalMa();
        }

        public override bool isAutoLength()
        {
            return true;
        }
    }
}
