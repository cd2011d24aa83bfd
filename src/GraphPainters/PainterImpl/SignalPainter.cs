/*
 * Draws a measurement's amplified channel signals against distance on a ZedGraph pane, and builds
 * stand-alone signal and spectrum panes for printed reports. repaint pulls data and settings from
 * the ModeWorkHandler and runs channel 1 (and channel 2 in hammer or sensor mode) through
 * Utils.calculateAmplifierSignal. It then maps sample indices to metres from a detected start and
 * installs its point-value and context-menu handlers on the panes handler. It also caches the
 * handler, velocity, sample rate, TdEnd and track bar value in inherited fields. The report
 * methods read those fields, so they rely on repaint having run with channel 1 data present.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using ZedGraph;
using System.Drawing;

namespace Spectr3NotebookTape.GraphPainters.PainterImpl
{
    public class SignalPainter : AbstractPainter
    {
        /// <summary>
        /// Stored in each curve's Tag to mark it as the channel 1 or the channel 2 signal.
        /// </summary>
        protected const int AMPLIFIER_SIGNAL1_TAG = 1;
        protected const int AMPLIFIER_SIGNAL2_TAG = 2;

        /// <summary>
        /// Sample index treated as distance zero. repaint computes it from channel 1 and reuses it
        /// for channel 2, so both curves share one x origin.
        /// </summary>
        protected int m_iStartIdx;

        public SignalPainter()
        {
            m_strTitle = "Сигнал";
        }

        public override void repaint(ModeWorkHandler dataHelper, GraphPanesHandler gph)
        {
            m_dataHelper = dataHelper;
            m_graphPanesHandler = gph;

            // канал 1 - сигнал

            IEnumerator enumerator = dataHelper.getChannel1Data();
            // With no channel 1 data the pane is left empty with titles only, and the cached
            // fields keep their previous values.
            if (enumerator != null)
            {
                m_iVelocity = dataHelper.getVelocity();
                m_dSampleRate = dataHelper.getSampleRate();
                m_iTdEnd = dataHelper.getNumTdEnd();
                m_iTrackBar = dataHelper.getTrackBarValue();

                // A fresh enumerator is requested for the conversion instead of reusing the one
                // tested above.
                double[] signal = Utils.enumeratorToDoubleArray(dataHelper.getChannel1Data());
                if (signal != null)
                {
                    double[] signalAmplify = Utils.calculateAmplifierSignal(signal, dataHelper.isExpKoef(),
                        dataHelper.isFiltrLowpass(), dataHelper.isFiltrHipass(),
                        dataHelper.isIntegrator(), m_dSampleRate, m_iVelocity, m_iTrackBar, m_iTdEnd);

                    GraphPane graphPane = gph.getGraphPane();
                    setGraphFontSize(graphPane, 10);

                    // Drops graphic objects from a previous draw; curves and Y axes are cleared
                    // further down.
                    graphPane.GraphObjList.Clear();

                    graphPane.YAxis.Scale.MinAuto = true;
                    graphPane.YAxis.Scale.MaxAuto = true;

                    PointPairList sizeList = new PointPairList();
                    int nPoints = signalAmplify.Length;

                    // 8-aug-06 now displays the start of the signal at 0. paging through list  finds start
                    m_iStartIdx=findStartIdx(signalAmplify,dataHelper.isIntegrator());
                    for (int i = 0; i < nPoints; i++)
                    {
                        // x = velocity * sample period * (i - start) / 2. With velocity 4000,
                        // sample rate 100000 and start 50, sample 150 lands at 4000*0.00001*100/2
                        // = 2 m and sample 0 at -1 m.
                        sizeList.Add((m_iVelocity*(1/m_dSampleRate)*(i - m_iStartIdx))/2, signalAmplify[i]);
                    }

                    // The same formula with i = 0, so the left edge is exactly the first sample.
                    // The right edge is 1.5 times TdEnd, whatever the number of samples.
                    graphPane.XAxis.Scale.Min = 0.0 - (m_iVelocity*(1.0 / m_dSampleRate) * m_iStartIdx)/2;
                    graphPane.XAxis.Scale.Max = m_iTdEnd * 1.5;

                    graphPane.XAxis.Title.Text = "Длина, м";
                    graphPane.CurveList.Clear();

                    graphPane.Title.Text = m_strTitle;

                    // Each channel gets its own Y axis, added after the list is cleared. The axis
                    // title colour matches its curve so the two can be told apart.
                    graphPane.YAxisList.Clear();
                    int nYAxisIndex = graphPane.AddYAxis("Канал 1");
                    LineItem myCurve = graphPane.AddCurve("", sizeList, Color.Red,
                        SymbolType.None);
                    myCurve.YAxisIndex = nYAxisIndex;
                    graphPane.YAxisList[nYAxisIndex].Title.FontSpec.FontColor = Color.Red;
                    myCurve.Tag = AMPLIFIER_SIGNAL1_TAG; // признак сигнала

                    // канал 2 - сигнал
                    IEnumerator enumerator2 = dataHelper.getChannel2Data();
                    if (enumerator2 != null)
                    {
                        double[] signal2 = Utils.enumeratorToDoubleArray(dataHelper.getChannel2Data());
                        if (signal2 != null)
                        {
                            // 29-07-06 if hummer ok to plot
                            if (dataHelper.isHummer() || dataHelper.isSensor())
                            {
                                PointPairList sizeList2 = new PointPairList();

                                double[] signal2calcul = signal2;
                                if (dataHelper.isSensor())
                                {
                                    signal2calcul = Utils.calculateAmplifierSignal(signal2, dataHelper.isExpKoef(),
                                        dataHelper.isFiltrLowpass(), dataHelper.isFiltrHipass(),
                                        dataHelper.isIntegrator(), m_dSampleRate, m_iVelocity, m_iTrackBar, m_iTdEnd);
                                }

                                // Channel 2 may differ in length but uses channel 1's start index,
                                // not one of its own.
                                nPoints = signal2calcul.Length;
                                for (int i = 0; i < nPoints; i++)
                                {
                                    sizeList2.Add((m_iVelocity*(1/m_dSampleRate)*(i - m_iStartIdx))/2, signal2calcul[i]);
                                }

                                int nYAxisIndex2 = graphPane.AddYAxis("Канал 2");
                                LineItem myCurve2 = graphPane.AddCurve("", sizeList2, Color.Blue,
                                    SymbolType.None);
                                myCurve2.YAxisIndex = nYAxisIndex2;
                                graphPane.YAxisList[nYAxisIndex2].Title.FontSpec.FontColor = Color.Blue;
                                myCurve2.Tag = AMPLIFIER_SIGNAL2_TAG; // признак сигнала
                            }
                        }
                    }

                    graphPane.XAxis.MajorGrid.IsVisible = true;
                    graphPane.XAxis.MinorGrid.IsVisible = true;
                    graphPane.YAxis.MajorTic.IsOpposite = false;
                    graphPane.YAxis.MinorTic.IsOpposite = false;
                    graphPane.YAxis.MajorGrid.IsZeroLine = true;
                    graphPane.XAxis.MajorGrid.IsZeroLine = true;
                    graphPane.YAxis.Scale.Align = AlignP.Inside;

                    graphPane.YAxis.MajorGrid.IsVisible = true;

                    graphPane.Chart.Fill = new Fill(Color.White, SystemColors.Control, 45);

                    // Existing handlers are removed before new ones are added, so repeated
                    // repaints keep a single handler of each kind.
                    gph.removeAllPointValueHandler();
                    gph.addPointValueHandler(new ZedGraphControl.PointValueHandler(pointValueHandler));

                    gph.removeAllContextMenuBuilder();
                    gph.addContextMenuBuilder(new
                        ZedGraphControl.ContextMenuBuilderEventHandler(contextMenuBuilder));

                    // Scroll bars with auto range let the user pan beyond the fixed X range set
                    // above.
                    gph.setGraphPane(graphPane);
                    gph.setShowHScrollBar(true);
                    gph.setShowVScrollBar(true);
                    gph.setAutoScrollRange(true);
                    gph.setShowPointValues(true);

                    gph.repaint();
                }
            }
            else
            {
                GraphPane gp = gph.getGraphPane();
                gp.CurveList.Clear();

                gp.Title.Text = "Сигнал";
                gp.XAxis.Title.Text = "Длина, м";
                gp.YAxis.Title.Text = "мм/с";
                gp.YAxis.Title.FontSpec.FontColor = gp.XAxis.Title.FontSpec.FontColor;
                gph.setGraphPane(gp);
                gph.repaint();
            }
        }

        /// <summary>
        /// Text shown for a hovered point, built by the inherited formPointValueText with a length
        /// label.
        /// </summary>
        protected override String pointValueHandler(ZedGraphControl control, GraphPane pane, CurveItem curve, int iPt)
        {
            return formPointValueText("Длина, м: ", curve, iPt);
        }

        /// <summary>
        /// Edits ZedGraph's default menu by position, so the indices depend on its default item
        /// order. Three removals at index 0 drop the first three items, and RemoveAt(4) then drops
        /// the fifth of those left. An item wired to the inherited repaintItem_Click is appended,
        /// and the first five items are relabelled. The new item is index 4 only when four default
        /// items remain.
        /// </summary>
        protected override void contextMenuBuilder(ZedGraphControl control, 
            System.Windows.Forms.ContextMenuStrip menuStrip, Point mousePt, 
            ZedGraphControl.ContextMenuObjectState objState)
        {
            // видимо только пункты "Печать..", "Перерисовать график в автомасштабе"

            // удаляем ненужные
            //
            // убираем "Масштабировать"
            menuStrip.Items.RemoveAt(0);
            // убираем "Параметры масштабирования"
            menuStrip.Items.RemoveAt(0);
            // убираем "Установить как по умолчанию"
            menuStrip.Items.RemoveAt(0);
            // убираем "Экспорт Metafile"
            menuStrip.Items.RemoveAt(4);

            // Добавляем новый пункт
            System.Windows.Forms.ToolStripMenuItem repaintItem
                = new System.Windows.Forms.ToolStripMenuItem();
            repaintItem.Click += new EventHandler(repaintItem_Click);
            menuStrip.Items.Add(repaintItem);

            //
            // перименовываем оставшиеся под наши нужды
            menuStrip.Items[0].Text = "Печать...";
            menuStrip.Items[1].Text = "Показывать значения точек";
            menuStrip.Items[2].Text = "Отменить изменение масштаба";
            menuStrip.Items[3].Text = "Отменить все изменения масштаба";
            menuStrip.Items[4].Text = "Перерисовать график в автомасштабе";

            // Forces every remaining item visible, overriding any that the control hid for the
            // current state.
            foreach (System.Windows.Forms.ToolStripMenuItem item in menuStrip.Items)
            {
                item.Visible = true;
            }
        }

        #region Реализация абстрактного интерфейса печати

        /// <summary>
        /// Builds an off-screen ZedGraphControl sized to the print area and returns only its pane.
        /// It reads the handler and parameters cached by the last repaint. It forces the integrator
        /// flag to true, whatever the UI setting, both for processing and for findStartIdx.
        /// </summary>
        public override ZedGraph.PaneBase formSignalReportGraph(float fWidth, float fHeight)
        {
            ZedGraph.ZedGraphControl zgReport = new ZedGraph.ZedGraphControl();
            // Zeroing the scroll limits keeps the printed pane fixed to the scales set below.
            zgReport.ScrollGrace = 0;
            zgReport.ScrollMaxX = 0;
            zgReport.ScrollMaxY = 0;
            zgReport.ScrollMaxY2 = 0;
            zgReport.ScrollMinX = 0;
            zgReport.ScrollMinY = 0;
            zgReport.ScrollMinY2 = 0;
            zgReport.Size = new Size((int)fWidth, (int)fHeight);
            zgReport.TabIndex = 0;

            GraphPane gpReport = zgReport.GraphPane;
            gpReport.XAxis.Title.Text = "L,м";
            gpReport.YAxis.Title.IsVisible = false;
            gpReport.Title.IsVisible = false;

            gpReport.XAxis.IsVisible = true;
            gpReport.XAxis.MajorGrid.IsVisible = true;
            gpReport.YAxis.IsVisible = false;
            gpReport.YAxis.MajorGrid.IsZeroLine = true;
            gpReport.XAxis.MajorGrid.IsZeroLine = true;

            gpReport.Border = new Border(false, Color.White, 1);

            // теперь данные для графика
            double[] signal = Utils.calculateAmplifierSignal(Utils.enumeratorToDoubleArray(m_dataHelper.getChannel1Data()),
                m_dataHelper.isExpKoef(), m_dataHelper.isFiltrLowpass(), m_dataHelper.isFiltrHipass(),
                true, m_dSampleRate, m_iVelocity, m_iTrackBar, m_iTdEnd);

            int nPoints = signal.Length;
            int nStartIdx = findStartIdx(signal, true);

            PointPairList list = new PointPairList();
            for (int i = 0; i < nPoints; i++)
            {
                list.Add((m_iVelocity * (1 / m_dSampleRate) * (i - nStartIdx)) / 2, signal[i]);
            }

            gpReport.AddCurve("", list, Color.Red,
                SymbolType.None);
            // Same x mapping as repaint, so the printed and on-screen axes line up for the same
            // data.
            gpReport.XAxis.Scale.Min = 0.0 - (m_iVelocity*(1.0 / m_dSampleRate)* nStartIdx)/2;
            gpReport.XAxis.Scale.Max = m_iTdEnd * 1.5;

            // The Y range is fitted tightly to the data's minimum and maximum, while the Y axis
            // itself stays hidden.
            gpReport.YAxis.Scale.Min = MathUtils.findMin(signal);
            gpReport.YAxis.Scale.Max = MathUtils.findMax(signal);

            // drawAxis is inherited; it receives the start index, the point count and the pane's
            // left and top scale values.
            drawAxis(nStartIdx, nPoints, gpReport, gpReport.XAxis.Scale.Min, gpReport.YAxis.Scale.Max);

            // AxisChange recomputes the scales before the pane is handed to the caller.
            zgReport.AxisChange();
            zgReport.Invalidate();

            return gpReport;
        }

        /// <summary>
        /// Bar chart of channel 1's spectrum from the inherited calculateAmplifierSpectr, limited
        /// on the x axis to GRAPH_FINAL_SPECTR_FREQ_MAX. The integrator setting is not passed.
        /// </summary>
        public override ZedGraph.PaneBase formSpectrReportGraph(float fWidth, float fHeight)
        {
            ZedGraph.ZedGraphControl zgReport = new ZedGraph.ZedGraphControl();
            zgReport.ScrollGrace = 0;
            zgReport.ScrollMaxX = 0;
            zgReport.ScrollMaxY = 0;
            zgReport.ScrollMaxY2 = 0;
            zgReport.ScrollMinX = 0;
            zgReport.ScrollMinY = 0;
            zgReport.ScrollMinY2 = 0;
            zgReport.Size = new Size((int)fWidth, (int)fHeight);
            zgReport.TabIndex = 0;

            GraphPane gpReport = zgReport.GraphPane;
            gpReport.XAxis.Title.Text = "f,Гц";
            gpReport.YAxis.Title.IsVisible = false;
            gpReport.Title.IsVisible = false;

            gpReport.XAxis.IsVisible = true;
            gpReport.XAxis.MajorGrid.IsVisible = true;
            gpReport.YAxis.IsVisible = false;

            gpReport.XAxis.Scale.Min = 0.0;
            gpReport.XAxis.Scale.Max = GRAPH_FINAL_SPECTR_FREQ_MAX;

            gpReport.Border = new Border(false, Color.White, 1);

            double[] spectr = calculateAmplifierSpectr(Utils.enumeratorToDoubleArray(m_dataHelper.getChannel1Data()),
                m_dataHelper.isExpKoef(), m_dataHelper.isFiltrLowpass(), m_dataHelper.isFiltrHipass());

            // Both arrays span the full spectrum, but only the first nStopPoint entries are
            // filled. The rest stay 0 and plot as zero-height bars at x 0.
            double[] resampledX = new double[spectr.Length];
            double[] resampledY = new double[spectr.Length];

            // найти точку максимальной частоты
            int nStopPoint;

            // freqToCount's result for the maximum frequency, plus one, so that bin is included,
            // clamped to the spectrum length.
            nStopPoint = MathUtils.freqToCount(GRAPH_FINAL_SPECTR_FREQ_MAX, SIGNAL_LENGTH, m_dSampleRate) + 1;
            if (nStopPoint > spectr.Length) nStopPoint = spectr.Length;

            for (int i = 0; i < nStopPoint; i++)
            {
                // Bin spacing is sample rate / SIGNAL_LENGTH. With a sample rate of 8000 and a
                // SIGNAL_LENGTH of 4000, bin 10 sits at 20 Hz.
                resampledX[i] = m_dSampleRate / SIGNAL_LENGTH * i;
                resampledY[i] = spectr[i];
            }

            // Clear the default data
            gpReport.CurveList.Clear();
            // Y axes are cleared and one hidden axis is added, so the bar heights scale to their
            // own maximum.
            gpReport.YAxisList.Clear();

            // Create the BarItem and add it to the chart
            BarItem bar = gpReport.AddBar("", resampledX, resampledY, Color.Red);
            bar.Bar.Fill = new Fill(Color.Red);
            bar.Bar.Border.IsVisible = false;

            int nYAxisIndex = gpReport.AddYAxis("");
            bar.YAxisIndex = nYAxisIndex;
            // The top of the Y scale is the largest plotted value, so the highest bar reaches the
            // top of the pane.
            gpReport.YAxisList[nYAxisIndex].Scale.Max = MathUtils.findMax(resampledY);
            gpReport.YAxisList[nYAxisIndex].IsVisible = false;

            // Bar width follows the spacing of the x values.
            gpReport.BarSettings.ClusterScaleWidthAuto = true;
            zgReport.AxisChange();
            zgReport.Invalidate();

           return gpReport;
        }
        #endregion
    }
}
