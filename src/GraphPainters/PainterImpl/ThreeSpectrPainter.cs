/*
 * When all graphs are shown, builds one spectrum pane for each of the three averaged signals, as
 * red bars against frequency, and hands the result to the graph panes handler; otherwise the base
 * SpectrPainter draws. Before building, it stores the data helper, the panes handler and the
 * current settings in inherited fields. Each pane runs the same steps: turn the signal into an
 * array, compute its spectrum with the handler's filter flags, map bins to hertz, then style the
 * pane. The panes are then laid out, and the handler's point-value and context-menu hooks are
 * replaced before the final repaint.
 */
using Spectr3NotebookTape;
using ZedGraph;
using System.Drawing;
using System.Windows.Forms;

namespace Spectr3NotebookTape.GraphPainters.PainterImpl
{
    class ThreeSpectrPainter : SpectrPainter
    {
        public ThreeSpectrPainter()
            : base()
        {
            // Overwrites the inherited title after the base constructor has run.
            m_strTitle = "Спектр усредненного по трем ударам сигнала";
        }

        public override void repaint(ModeWorkHandler dataHelper, GraphPanesHandler gph)
        {
            // Stored before the branch, so both paths see the current helper and handler.
            m_dataHelper = dataHelper;
            m_graphPanesHandler = gph;
            if (dataHelper.isAllGraph())
            {
                // Cached in inherited fields; the sample rate also scales the frequency axis
                // below.
                m_iVelocity = dataHelper.getVelocity();
                m_dSampleRate = dataHelper.getSampleRate();
                m_iTdEnd = dataHelper.getNumTdEnd();
                m_iTrackBar = dataHelper.getTrackBarValue();

                MasterPane panes = gph.getMasterPane();
                // Clearing first makes each repaint replace the earlier panes instead of adding to
                // them.
                panes.PaneList.Clear();

                Fill fControl = new Fill(SystemColors.Control);
                Fill fControlWhite = new Fill(Color.White, SystemColors.Control, 45.0f);
                double[] ardSignal1 = Utils.enumeratorToDoubleArray(dataHelper.getAverageSignal1());
                double[] ardSignal2 = Utils.enumeratorToDoubleArray(dataHelper.getAverageSignal2());
                double[] ardSignal3 = Utils.enumeratorToDoubleArray(dataHelper.getAverageSignal3());
                // Fixed order, so pane k shows average signal k, matching the label counter below.
                double[][] arrArdSignal = { ardSignal1, ardSignal2, ardSignal3 };
                int iSignalIdx = 1;
                foreach (double[] ardSignal in arrArdSignal) {
                    // The exponential-coefficient, lowpass and hipass flags come from the helper
                    // on every call, so toggling them changes the next repaint.
                    double[] arSpectr = calculateAmplifierSpectr(ardSignal, m_dataHelper.isExpKoef(), m_dataHelper.isFiltrLowpass(), m_dataHelper.isFiltrHipass());
                    double[] ardIndex = new double[arSpectr.Length];
                    double[] ardSpectr = new double[arSpectr.Length];
                    for (int i = 0; i < arSpectr.Length; ++i) {
                        // Bin i sits at i * sampleRate / SIGNAL_LENGTH hertz; for example a rate
                        // of 10000 and a length of 1024 put bin 3 at about 29.3 Hz.
                        ardIndex[i] = m_dSampleRate / SIGNAL_LENGTH * i;
                        ardSpectr[i] = arSpectr[i];
                    }
                    GraphPane pane = new GraphPane();
                    setGraphFontSize(pane, 10);
                    pane.Title.Text = "Спектр";
                    pane.XAxis.Title.Text = "Частота, Гц";
                    pane.YAxis.Title.Text = "Спектр";
                    // Once the list is cleared, the axis added below is at index 0, which is what
                    // pane.YAxis returns, so the later YAxis settings style that axis.
                    pane.YAxisList.Clear();

                    BarItem curve = pane.AddBar("", ardIndex, ardSpectr, Color.Red);
                    curve.Bar.Fill = new Fill(Color.Red);
                    curve.Bar.Border.Color = Color.Red;
                    int yAxisIndex = pane.AddYAxis("Сигнал " + iSignalIdx);
                    pane.YAxis.Title.FontSpec.Size = 20.0f;
                    curve.YAxisIndex = yAxisIndex;
                    pane.YAxisList[yAxisIndex].Title.FontSpec.FontColor = Color.Red;
                    // Lets ZedGraph size the bar width from the spacing of the frequency values.
                    pane.BarSettings.ClusterScaleWidthAuto = true;
                    pane.XAxis.MajorGrid.IsVisible = true;
                    pane.XAxis.MinorGrid.IsVisible = true;
                    pane.XAxis.Scale.Min = 0;
                    // Every pane uses the same fixed frequency band, while the Y range is
                    // autoscaled for each signal separately.
                    pane.XAxis.Scale.Max = GRAPH_FINAL_SPECTR_FREQ_MAX;
                    pane.YAxis.MajorTic.IsOpposite = false;
                    pane.YAxis.MinorTic.IsOpposite = false;
                    pane.YAxis.MajorGrid.IsZeroLine = true;
                    pane.XAxis.MajorGrid.IsZeroLine = true;
                    pane.YAxis.Scale.Align = AlignP.Inside;
                    pane.YAxis.Scale.MinAuto = true;
                    pane.YAxis.Scale.MaxAuto = true;
                    pane.YAxis.MajorGrid.IsVisible = true;
                    pane.Chart.Fill = fControlWhite;
                    pane.Fill = fControl;
                    panes.Add(pane);
                    ++iSignalIdx;
                }

                Graphics g = dataHelper.getGraphics();
                // Layout runs only after all three panes are added, because it arranges the whole
                // list at once using the supplied Graphics.
                panes.SetLayout(g, PaneLayout.ExplicitCol12);

                // Removing before adding keeps repeated repaints from stacking duplicate handlers.
                gph.removeAllPointValueHandler();
                gph.addPointValueHandler(pointValueHandler);
                gph.removeAllContextMenuBuilder();
                gph.addContextMenuBuilder(contextMenuBuilder);
                gph.setMasterPane(panes);
                // With synchronized axes, zooming or panning one pane applies to all three.
                gph.setSynchronizeXAxes(true);
                gph.setSynchronizeYAxes(true);
                gph.setShowHScrollBar(false);
                gph.setShowVScrollBar(false);
                gph.setAutoScrollRange(false);
                gph.setShowPointValues(true);
                gph.repaint();
            }
            else
                base.repaint(dataHelper, gph);
        }

        public override PaneBase formSignalReportGraph(float fWidth, float fHeight)
        {
            return base.formSignalReportGraph(fWidth, fHeight);
        }
    }
}
