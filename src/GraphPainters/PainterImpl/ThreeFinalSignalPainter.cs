/*
 * Draws the three averaged signals as three stacked panes when all-graph mode is on, and otherwise
 * falls back to the single-signal drawing of FinalSignalPainter. repaint wraps each averaged
 * signal from ModeWorkHandler in a MathemAnalyzer and runs length estimation on all three. It
 * takes the longest of the three lengths as a shared right edge of the X axis. It then builds one
 * GraphPane per signal, holding the signal curve and two vertical marker curves. The finished
 * MasterPane goes to GraphPanesHandler, which pushes it, the event handlers and the axis settings
 * to every chart control and redraws them.
 */
using ZedGraph;
using System.Drawing;
using System.Windows.Forms;

namespace Spectr3NotebookTape.GraphPainters.PainterImpl
{
    /// <summary>
    /// Отображает усредненный по трем ударам сигнал
    /// </summary>
    class ThreeFinalSignalPainter : FinalSignalPainter
    {
        /// <summary>
        /// TAG для рассчетного сигнала (сигнала 1)
        /// </summary>
        private const int THREE_FINAL_SIGNAL1_TAG = 11;

        /// <summary>
        /// TAG для рассчетного сигнала (сигнала 2)
        /// </summary>
        private const int THREE_FINAL_SIGNAL2_TAG = 12;

        /// <summary>
        /// TAG для рассчетного сигнала (сигнала 3)
        /// </summary>
        private const int THREE_FINAL_SIGNAL3_TAG = 13;

        /// <summary>
        /// TAG для маркера 1 для сигнала 1
        /// </summary>
        private const int THREE_FINAL_SIGNAL_1_MARK1_TAG = 14;

        /// <summary>
        /// TAG для маркера 2 для сигнала 1
        /// </summary>
        private const int THREE_FINAL_SIGNAL_1_MARK2_TAG = 15;

        /// <summary>
        /// TAG для маркера 1 для сигнала 2
        /// </summary>
        private const int THREE_FINAL_SIGNAL_2_MARK1_TAG = 16;

        /// <summary>
        /// TAG для маркера 2 для сигнала 2
        /// </summary>
        private const int THREE_FINAL_SIGNAL_2_MARK2_TAG = 17;

        /// <summary>
        /// TAG для маркера 1 для сигнала 3
        /// </summary>
        private const int THREE_FINAL_SIGNAL_3_MARK1_TAG = 18;

        /// <summary>
        /// TAG для маркера 2 для сигнала 3
        /// </summary>
        private const int THREE_FINAL_SIGNAL_3_MARK2_TAG = 19;

        /// <summary>
        /// МАссив из трех анализаторов
        /// </summary>
        private MathemAnalyzer[] m_arrMathAnalyzers;

        /// <summary>
        /// Only the inherited title text is set here; everything else is set up on each call to
        /// repaint.
        /// </summary>
        public ThreeFinalSignalPainter()
            : base()
        {

            m_strTitle = "Усредненный по трем ударам cигнал";
        }

        /// <summary>
        /// Both helpers are stored in inherited fields on every call, before the mode check chooses
        /// between three panes and the base drawing.
        /// </summary>
        public override void repaint(ModeWorkHandler dataHelper, GraphPanesHandler gph)
        {
            m_dataHelper = dataHelper;
            m_graphPanesHandler = gph;

            if (dataHelper.isAllGraph())
            {
                m_iVelocity = dataHelper.getVelocity();
                m_dSampleRate = dataHelper.getSampleRate();
                m_iTdEnd = dataHelper.getNumTdEnd();

                MasterPane pn = gph.getMasterPane();
                // Clears the shared MasterPane so the three new panes replace whatever an earlier
                // repaint left there.
                pn.PaneList.Clear();

                Fill fl = new Fill(SystemColors.Control);
                Fill GraphColor = new Fill(System.Drawing.Color.White, System.Drawing.SystemColors.Control, 45f);

                //Получаем массив из трех анализаторов
                m_arrMathAnalyzers = new MathemAnalyzer[] {
                    new MathemAnalyzer( Utils.enumeratorToDoubleArray( dataHelper.getAverageSignal1() ), m_dSampleRate, m_iVelocity ),
                    new MathemAnalyzer( Utils.enumeratorToDoubleArray( dataHelper.getAverageSignal2() ), m_dSampleRate, m_iVelocity ),
                    new MathemAnalyzer( Utils.enumeratorToDoubleArray( dataHelper.getAverageSignal3() ), m_dSampleRate, m_iVelocity )
                };

                //Получаем массив маркеров для разных сигналов
                int[] arKeyTagFinalSignal = new int[] { THREE_FINAL_SIGNAL1_TAG, THREE_FINAL_SIGNAL2_TAG, THREE_FINAL_SIGNAL3_TAG };
                // Row i holds the start and stop marker tags for signal i+1, matching
                // arKeyTagFinalSignal by position, so every curve of the three panes gets a
                // distinct tag from 11 to 19.
                int[][] arKeyTagMarkSignal = new int[][] {
                    new int[]   { THREE_FINAL_SIGNAL_1_MARK1_TAG, THREE_FINAL_SIGNAL_1_MARK2_TAG },
                    new int[] { THREE_FINAL_SIGNAL_2_MARK1_TAG, THREE_FINAL_SIGNAL_2_MARK2_TAG },
                    new int[] { THREE_FINAL_SIGNAL_3_MARK1_TAG, THREE_FINAL_SIGNAL_3_MARK2_TAG }
                };

                // One-based: it is the pane number in the axis title, and minus one it is the
                // index into the analyzer, signal and tag arrays.
                int iSignalIdx = 1;

                foreach (MathemAnalyzer analyzer in m_arrMathAnalyzers)
                {
                    //Аппроксимируем длину
                    double dDeviation, dPseudoCorr;
                    // Length estimation runs for all three analyzers before any length, resolved
                    // flag or index is read below; the deviation and pseudo-correlation outputs
                    // are not used here.
                    analyzer.calculateLength(out dDeviation, out dPseudoCorr);
                }

                // The largest of the three lengths becomes one common X-axis maximum, so all panes
                // share a horizontal scale; if no length is above 0.0 the maximum stays 0.
                double dMaxLength = 0.0d, dTmpLength;

                //Находим максимальный усредненный по трем ударам сигнал
                foreach (MathemAnalyzer analyzer in m_arrMathAnalyzers)
                {
                    dTmpLength = analyzer.getDoubleLength();
                    if (dTmpLength > dMaxLength)
                    {
                        dMaxLength = dTmpLength;
                    }
                }

                // arrFinalSignals[i] belongs to m_arrMathAnalyzers[i], and the loop below relies
                // on that pairing through iSignalIdx.
                double[][] arrFinalSignals =
                    new double[][] {
                        Utils.enumeratorToDoubleArray(m_arrMathAnalyzers[0].enumerateFinalSignal()),
                        Utils.enumeratorToDoubleArray(m_arrMathAnalyzers[1].enumerateFinalSignal()),
                        Utils.enumeratorToDoubleArray(m_arrMathAnalyzers[2].enumerateFinalSignal()) };

                foreach (double[] arSignal in arrFinalSignals)
                {
                    bool bLengthResolved = m_arrMathAnalyzers[iSignalIdx - 1].isLengthResolved();
                    double dLength = m_arrMathAnalyzers[iSignalIdx - 1].getDoubleLength();

                    int iTmpTdBegin = m_arrMathAnalyzers[iSignalIdx - 1].getStartFinalIdx();
                    int iTmpTdEnd = m_arrMathAnalyzers[iSignalIdx - 1].getStopFinalIdx();

                    //Формируем маркеры
                    PointPairList listMark1 = new ZedGraph.PointPairList();
                    PointPairList listMark2 = new ZedGraph.PointPairList();

                    // Green vertical lines mark the start and stop indices of the analyzer's final
                    // signal.
                    fillVertLine(arSignal, listMark1, iTmpTdBegin, iTmpTdBegin);
                    fillVertLine(arSignal, listMark2, iTmpTdEnd, iTmpTdBegin);

                    PointPairList plist = new ZedGraph.PointPairList();
                    plist.Clear();
                    // Plots up to one and a half times the stop index, capped at the array length:
                    // a stop index of 400 gives 600 points, or 500 if the signal has only 500
                    // samples.
                    int iSignalSize = (int)(iTmpTdEnd * 1.5d);
                    if (iSignalSize > arSignal.Length) iSignalSize = arSignal.Length;
                    for (int iPointIdx = 0; iPointIdx < iSignalSize; iPointIdx++)
                    {
                        // Sample index maps to metres as velocity / sampleRate * (idx - start) /
                        // 2, which puts the start index at x = 0. For example, velocity 4000,
                        // sample rate 100000 and idx - start = 50 give 4000 * 0.00001 * 50 / 2 =
                        // 1.0 m.
                        plist.Add(m_iVelocity * (1 / m_dSampleRate) * (iPointIdx - iTmpTdBegin) / 2.0d, arSignal[iPointIdx]);
                    }

                    GraphPane gpn = new GraphPane();
                    gpn.Fill = fl;
                    gpn.Chart.Fill = GraphColor;

                    gpn.GraphObjList.Clear();
                    setGraphFontSize(gpn, 10);

                    gpn.YAxis.Scale.MinAuto = true;
                    gpn.YAxis.Scale.MaxAuto = true;

                    // The minimum is the x value of index 0 under the same mapping, so the left
                    // edge falls on the first plotted sample.
                    gpn.XAxis.Scale.Min = 0 - m_iVelocity * (1 / m_dSampleRate) * iTmpTdBegin / 2.0d;
                    gpn.XAxis.Scale.Max = dMaxLength * 1.5d;
                    gpn.XAxis.Title.Text = "Длина, м";

                    gpn.XAxis.Scale.FontSpec.Size = 20;
                                                                    
                    gpn.Title.Text = "Сигнал";

                    // After the clear, AddYAxis creates the only Y axis and returns its index, and
                    // the signal curve is bound to that index; YAxis then refers to the same new
                    // axis.
                    gpn.YAxisList.Clear();

                    int iYCurveNum = gpn.AddYAxis("Сигнал " + iSignalIdx);
                    gpn.YAxis.Title.FontSpec.Size = 20;
                    gpn.YAxis.Scale.FontSpec.Size = 20;


                    // The legend shows the length with two decimals when the analyzer resolved it,
                    // so 12.3456 becomes "L = 12.35м"; otherwise it shows a failure notice.
                    string strMarksMessage = bLengthResolved ? "L = " + dLength.ToString("f02") + "м" : "Не удалось вычислить длину!";
                    LineItem curve = gpn.AddCurve(strMarksMessage, plist, Color.Red, SymbolType.None);
                    curve.Tag = arKeyTagFinalSignal[iSignalIdx - 1];
                    
                    gpn.Legend.FontSpec.Size = 20;
                    gpn.Legend.Position = LegendPos.InsideTopLeft;
                    gpn.Legend.FontSpec.IsBold = true;
                    curve.YAxisIndex = iYCurveNum;
                    gpn.YAxisList[iYCurveNum].Title.FontSpec.FontColor = Color.Red;

                    // Marker curves carry no legend text and take their per-signal tags from
                    // arKeyTagMarkSignal.
                    curve = gpn.AddCurve("", listMark1, Color.Green, SymbolType.None);
                    curve.Tag = arKeyTagMarkSignal[iSignalIdx - 1][0];
                    curve = gpn.AddCurve("", listMark2, Color.Green, SymbolType.None);
                    curve.Tag = arKeyTagMarkSignal[iSignalIdx - 1][1];

                    gpn.XAxis.MajorGrid.IsVisible = true;
                    gpn.XAxis.MinorGrid.IsVisible = true;
                    gpn.YAxis.MajorTic.IsOpposite = false;
                    gpn.YAxis.MinorTic.IsOpposite = false;
                    gpn.YAxis.MajorGrid.IsZeroLine = true;
                    gpn.XAxis.MajorGrid.IsZeroLine = true;
                    gpn.YAxis.Scale.Align = ZedGraph.AlignP.Inside;
                    gpn.YAxis.MajorGrid.IsVisible = true;

                    pn.Add(gpn);
                    iSignalIdx++;
                }

                Graphics g = dataHelper.getGraphics();

                // Stacks the three panes in one column, using the Graphics supplied by the data
                // helper.
                pn.SetLayout(g, PaneLayout.SingleColumn);

                // Every painter registered with the handler is asked to detach its handlers before
                // this painter's point-value and context-menu handlers are attached to every
                // control.
                gph.removeAllPointValueHandler();
                gph.addPointValueHandler(new ZedGraph.ZedGraphControl.PointValueHandler(pointValueHandler));
                gph.removeAllContextMenuBuilder();
                gph.addContextMenuBuilder(new ZedGraph.ZedGraphControl.ContextMenuBuilderEventHandler(contextMenuBuilder));

                // Every control gets the same MasterPane object. X and Y synchronization then
                // keeps zoom and pan of the three panes in step.
                gph.setMasterPane(pn);

                
                gph.setSynchronizeXAxes(true);
                gph.setSynchronizeYAxes(true);

                gph.setShowHScrollBar(false);
                gph.setShowVScrollBar(false);
                gph.setAutoScrollRange(false);

                gph.setShowPointValues(true);

                // Scales are recomputed and controls invalidated only after all settings are
                // applied.
                gph.repaint();
            }
            else
            {
                // Without all-graph mode, the base painter draws and no analyzers are created
                // here.
                base.repaint(dataHelper, gph);
                return;
            }
        }


        /// <summary>
        /// The report graph is left to the base class; only the on-screen view has three panes.
        /// </summary>
        public override PaneBase formSignalReportGraph(float fWidth, float fHeight)
        {
            return base.formSignalReportGraph(fWidth, fHeight);
        }

        /// <summary>
        /// Reports automatic length for this painter, whatever the data.
        /// </summary>
        public override bool isAutoLength()
        {
            return true;
        }
    }
}
