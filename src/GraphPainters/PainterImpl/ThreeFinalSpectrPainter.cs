/*
 * Draws the final spectra of three averaged signals as three stacked bar charts in a ZedGraph
 * master pane. It defers to the inherited painter when the data helper reports that not all graphs
 * are wanted. On the three-pane path, repaint builds one MathemAnalyzer per averaged signal and
 * runs its length calculation. It then enumerates each final spectrum and turns it into a bar
 * pane. Finally it lays the panes out in one column, rewires the handler's point-value and
 * context-menu callbacks, and repaints.
 */
using System.Drawing;
using ZedGraph;

namespace Spectr3NotebookTape.GraphPainters.PainterImpl
{
    internal class ThreeFinalSpectrPainter : FinalSpectrPainter
    {
        private const int THREE_FINAL_SPECTR1_TAG = 18;

        private const int THREE_FINAL_SPECTR2_TAG = 19;

        private const int THREE_FINAL_SPECTR3_TAG = 20;

        public ThreeFinalSpectrPainter()
        {
            m_strTitle = "Спектр усредненного по трем ударам сигнала";
        }

        public override void repaint(ModeWorkHandler dataHelper, GraphPanesHandler gph)
        {
            m_dataHelper = dataHelper;
            m_graphPanesHandler = gph;
            if (dataHelper.isAllGraph())
            {
                // Velocity, sample rate and end index are cached into inherited fields only on
                // this path; the fallback hands the helper to the base painter instead.
                m_iVelocity = dataHelper.getVelocity();
                m_dSampleRate = dataHelper.getSampleRate();
                m_iTdEnd = dataHelper.getNumTdEnd();
                MasterPane pane = gph.getMasterPane();
                // The existing panes are cleared so that each repaint replaces the previous layout
                // instead of appending to it.
                pane.PaneList.Clear();
                // One page fill and one gradient chart fill are created once and shared by all
                // three panes.
                Fill fill = new Fill(SystemColors.Control);
                Fill chartFill = new Fill(Color.White, SystemColors.Control, 45f);
                // All three analyzers get the same sample rate and velocity; only the averaged
                // signal differs.
                MathemAnalyzer[]
                    mathemAnalyzers =
                        new MathemAnalyzer[]
                            {
                                new MathemAnalyzer(Utils.enumeratorToDoubleArray(dataHelper.getAverageSignal1()),
                                                  m_dSampleRate, m_iVelocity),
                                new MathemAnalyzer(Utils.enumeratorToDoubleArray(dataHelper.getAverageSignal2()),
                                                  m_dSampleRate, m_iVelocity),
                                new MathemAnalyzer(Utils.enumeratorToDoubleArray(dataHelper.getAverageSignal3()),
                                                  m_dSampleRate, m_iVelocity)
                            };
                // calculateLength runs on every analyzer before its final spectrum is enumerated
                // below; the deviation and pseudo-correlation it returns are discarded here.
                foreach (MathemAnalyzer mathemAnalyzer in mathemAnalyzers)
                {
                    double dDeviation, dPseudoCorr;
                    mathemAnalyzer.calculateLength(out dDeviation, out dPseudoCorr);
                }
                double[][]
                    arrFinalSpectrs =
                        new double[][]
                            {
                                Utils.enumeratorToDoubleArray(mathemAnalyzers[0].enumerateFinalSpectr()),
                                Utils.enumeratorToDoubleArray(mathemAnalyzers[1].enumerateFinalSpectr()),
                                Utils.enumeratorToDoubleArray(mathemAnalyzers[2].enumerateFinalSpectr())
                            };
                // iCount numbers the panes from 1 for the per-pane Y-axis title, such as "Сигнал
                // 2" for the second spectrum.
                int iCount = 1;
                foreach (double[] arSignal in arrFinalSpectrs)
                {
                    double[] x = new double[arSignal.Length];
                    double[] y = new double[arSignal.Length];
                    // Only the first 132 bins are filled, so each spectrum must hold at least that
                    // many values; any later x and y entries keep their default zero.
                    for (int i = 0; i < 132; i++)
                    {
                        // Bin i sits at i times the step sample rate over SIGNAL_LENGTH; for
                        // example, with a rate of 1000 Hz and a length of 500, bin 3 lands at 6
                        // Hz.
                        x[i] = m_dSampleRate / SIGNAL_LENGTH * i;
                        y[i] = arSignal[i];
                    }
                    GraphPane spectrPane = new GraphPane();
                    ZedGraph.BarItem barItem;
                    setGraphFontSize(spectrPane, 10);
                    spectrPane.Title.Text = "Спектр";
                    spectrPane.XAxis.Title.Text = "Частота, Гц";
                    spectrPane.YAxis.Title.Text = "Спектр";
                    // The default Y-axis list is emptied and replaced by a single titled axis, and
                    // the bar series is bound to it through the returned index.
                    spectrPane.YAxisList.Clear();
                    barItem = spectrPane.AddBar("", x, y, Color.Red);
                    barItem.Bar.Fill = new Fill(Color.Red);
                    barItem.Bar.Border.Color = Color.Red;
                    int iYIndex = spectrPane.AddYAxis("Сигнал " + iCount);
                    spectrPane.YAxis.Title.FontSpec.Size = 20;
                    barItem.YAxisIndex = iYIndex;
                    spectrPane.YAxisList[iYIndex].Title.FontSpec.FontColor = Color.Red;
                    spectrPane.BarSettings.ClusterScaleWidthAuto = true;
                    spectrPane.XAxis.MajorGrid.IsVisible = true;
                    spectrPane.XAxis.MinorGrid.IsVisible = true;
                    spectrPane.XAxis.Scale.Min = 0;
                    // The X range is fixed from zero to the inherited frequency limit, while the Y
                    // range is left to autoscale.
                    spectrPane.XAxis.Scale.Max = GRAPH_FINAL_SPECTR_FREQ_MAX;
                    spectrPane.YAxis.MajorTic.IsOpposite = false;
                    spectrPane.YAxis.MinorTic.IsOpposite = false;
                    spectrPane.YAxis.MajorGrid.IsZeroLine = true;
                    spectrPane.XAxis.MajorGrid.IsZeroLine = true;
                    spectrPane.YAxis.Scale.Align = AlignP.Inside;
                    spectrPane.YAxis.Scale.MinAuto = true;
                    spectrPane.YAxis.Scale.MaxAuto = true;
                    spectrPane.YAxis.MajorGrid.IsVisible = true;
                    spectrPane.Chart.Fill = chartFill;
                    spectrPane.Fill = fill;
                    pane.Add(spectrPane);
                    iCount++;
                }
                Graphics graph = dataHelper.getGraphics();
                // Layout uses the helper's Graphics object to size the panes into a single column.
                pane.SetLayout(graph, PaneLayout.SingleColumn);
                // Old callbacks are removed first so that repeated repaints do not stack duplicate
                // handlers.
                gph.removeAllPointValueHandler();
                gph.addPointValueHandler(pointValueHandler);
                gph.removeAllContextMenuBuilder();
                gph.addContextMenuBuilder(contextMenuBuilder);
                gph.setMasterPane(pane);
                gph.setSynchronizeXAxes(true);
                gph.setSynchronizeYAxes(true);
                gph.setShowHScrollBar(false);
                gph.setShowVScrollBar(false);
                gph.setAutoScrollRange(false);
                gph.setShowPointValues(true);
                gph.repaint();
            }
            else
            {
                // When not all graphs are requested, the inherited drawing runs unchanged.
                base.repaint(dataHelper, gph);
            }
        }

        /// <summary>
        /// Report graphs come straight from the base painter.
        /// </summary>
        public override PaneBase formSignalReportGraph(float fWidth, float fHeight)
        {
            return base.formSignalReportGraph(fWidth, fHeight);
        }

        /// <summary>
        /// This painter always reports automatic length.
        /// </summary>
        public override bool isAutoLength()
        {
            return true;
        }
    }
}
