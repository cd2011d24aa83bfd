/*
 * Contract for a painter that redraws the panes from a mode-work handler, detaches its hooks,
 * builds signal and spectrum report panes at a given size, and reports length results.
 */
using Spectr3NotebookTape;
using ZedGraph;

public interface IGraphPainter
{
    void repaint(ModeWorkHandler dataHelper, GraphPanesHandler gph);
    void removePointValueEvent(GraphPanesHandler gph);
    void removeContextMenuBuilder(GraphPanesHandler gph);

    PaneBase formSignalReportGraph(float fWidth, float fHeight);
    PaneBase formSpectrReportGraph(float fWidth, float fHeight);

    bool isLengthResolved();
    double getResolvedLength();
    int getMa();
    bool isAutoLength();

}
