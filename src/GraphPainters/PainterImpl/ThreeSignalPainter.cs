using ZedGraph;
using System.Drawing;
using System.Windows.Forms;

namespace Spectr3NotebookTape.GraphPainters.PainterImpl
{
    /// <summary>
    /// Отображает усредненный по трем ударам сигнал
    /// </summary>
    class ThreeSignalPainter : SignalPainter
    {
        public ThreeSignalPainter ()
        {
            m_strTitle = "Усредненный по трем ударам cигнал";
        }

        /// <summary>
        /// When isAllGraph() is true, builds one pane per averaged signal and stacks them;
        /// otherwise it hands over to the base painter.
        /// </summary>
        public override void repaint(ModeWorkHandler dataHelper, GraphPanesHandler gph)
        {
            // Stored before the branch, so both the three-pane path and the base path see the
            // current data source and handler.
            m_dataHelper = dataHelper;
            m_graphPanesHandler = gph;

            if (dataHelper.isAllGraph())
            {
                m_iVelocity = dataHelper.getVelocity();
                m_dSampleRate = dataHelper.getSampleRate();
                m_iTdEnd = dataHelper.getNumTdEnd();
                m_iTrackBar = dataHelper.getTrackBarValue();

                MasterPane pn = gph.getMasterPane();
                // Clearing first makes the three panes added below replace whatever the master
                // pane held, instead of being appended to it.
                pn.PaneList.Clear();

                Fill fl = new Fill(SystemColors.Control);
                Fill GraphColor = new Fill(System.Drawing.Color.White, System.Drawing.SystemColors.Control, 45f);

                double[] average1 = Utils.enumeratorToDoubleArray(dataHelper.getAverageSignal1());
                double[] average2 = Utils.enumeratorToDoubleArray(dataHelper.getAverageSignal2());
                double[] average3 = Utils.enumeratorToDoubleArray(dataHelper.getAverageSignal3());

                double[][] arEnumSignals = new double[][] { average1, average2, average3 };

                double[] arSignal;
                int iSignalIdx = 1;
                foreach (double[] average in arEnumSignals)
                {
                    //Вычисляем реальный сигнал на выходе усилителя
                    arSignal = Utils.calculateAmplifierSignal(average, dataHelper.isExpKoef(), dataHelper.isFiltrLowpass(),
                        dataHelper.isFiltrHipass(), dataHelper.isIntegrator(), m_dSampleRate,
                       m_iVelocity, m_iTrackBar, m_iTdEnd);

                    GraphPane gpn = new GraphPane();
                    gpn.Fill = fl;
                    gpn.Chart.Fill = GraphColor;
                    gpn.GraphObjList.Clear();
                    gpn.YAxis.Scale.MinAuto = true;
                    gpn.YAxis.Scale.MaxAuto = true;
                    PointPairList plist = new ZedGraph.PointPairList();
                    plist.Clear();
                    int iSignalSize = arSignal.Length; //инициализация размера кривой

                    // The start index is found per signal, so each pane has its own zero point.
                    // After the loop the field holds the value of the third signal.
                    m_iStartIdx = findStartIdx(arSignal, dataHelper.isIntegrator());

                    for (int iPointIdx = 0; iPointIdx < iSignalSize; iPointIdx++)
                    {
                        // Converts a sample index to metres, with the start index at 0 and earlier
                        // samples negative. For example, velocity 4000, sample rate 1 000 000 and
                        // 250 samples past start give 4000 * 1e-6 * 250 / 2 = 0.5.
                        plist.Add(m_iVelocity * (1 / m_dSampleRate) * (iPointIdx - m_iStartIdx) / 2.0d, arSignal[iPointIdx]);
                    }

                    // This is the x of sample 0, so the samples before the start index stay
                    // visible.
                    gpn.XAxis.Scale.Min = 0 - m_iVelocity * (1 / m_dSampleRate) * m_iStartIdx / 2.0d;
                    // The right edge depends only on m_iTdEnd, not on the signal length. For
                    // example, 20 gives 30, and any later points fall outside the view.
                    gpn.XAxis.Scale.Max = m_iTdEnd * 1.5d;

                    gpn.XAxis.Title.Text = "Длина, м";

                    gpn.CurveList.Clear();

                    gpn.Title.Text = "Сигнал";

                    // The default Y axis is removed, so the index returned by AddYAxis is the only
                    // valid one. The curve and the red title must use it.
                    gpn.YAxisList.Clear();
                    int iYCurveNum = gpn.AddYAxis("Сигнал " + iSignalIdx);

                    LineItem curve = gpn.AddCurve("", plist, Color.Red, SymbolType.None);
                    curve.YAxisIndex = iYCurveNum;
                    gpn.YAxisList[iYCurveNum].Title.FontSpec.FontColor = Color.Red;

                    gpn.XAxis.MajorGrid.IsVisible = true;
                    gpn.XAxis.MinorGrid.IsVisible = true;
                    gpn.YAxis.MajorTic.IsOpposite = false;
                    gpn.YAxis.MinorTic.IsOpposite = false;
                    gpn.YAxis.MajorGrid.IsZeroLine = true;
                    gpn.XAxis.MajorGrid.IsZeroLine = true;
                    gpn.YAxis.Scale.Align = ZedGraph.AlignP.Inside;
                    gpn.YAxis.MajorGrid.IsVisible = true;
                    gpn.Chart.Fill = new ZedGraph.Fill(System.Drawing.Color.White,
                        System.Drawing.SystemColors.Control, 45F);

                    pn.Add(gpn);
                    iSignalIdx++;
                }

                // SetLayout needs a Graphics to measure the panes before they are stacked in one
                // column.
                Graphics g = dataHelper.getGraphics();

                pn.SetLayout(g, PaneLayout.SingleColumn);

                // Handlers are removed through every registered painter before subscribing.
                // Otherwise each repaint would add another subscription and fire duplicates.
                gph.removeAllPointValueHandler();
                gph.addPointValueHandler(new ZedGraph.ZedGraphControl.PointValueHandler(pointValueHandler));
                gph.removeAllContextMenuBuilder();
                gph.addContextMenuBuilder(new ZedGraph.ZedGraphControl.ContextMenuBuilderEventHandler(contextMenuBuilder));

                // The finished master pane is shared by every control; it is attached only after
                // all three panes are added.
                gph.setMasterPane(pn);

                
                // With both axes synchronized, zooming or panning one pane applies to all three.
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
                base.repaint(dataHelper, gph);
                return;
            }
        }


        /// <summary>
        /// Adds nothing; the report graph is the base painter's.
        /// </summary>
        public override PaneBase formSignalReportGraph(float fWidth, float fHeight)
        {
            return base.formSignalReportGraph(fWidth, fHeight);
        }
    }
}
