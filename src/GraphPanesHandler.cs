/*
 * Applies the same setting or event subscription to every ZedGraphControl in a fixed array, so
 * several identical charts can be driven as one. The setters loop over all controls. getGraphPane
 * and getMasterPane read only the first control, so the array must hold at least one element.
 * Registered painters are kept only so that the removeAll methods can ask each of them to detach
 * its handlers.
 */
using System.Collections.Generic;
using ZedGraph;
using System.Windows.Forms;
using System.ComponentModel;

/// <summary>
/// Класс, регулирующий сеть графиков МАП (для удобства управления)
/// Все графики одинаковы, поэтому можно регулировать почти все одновременно.
/// </summary>
public class GraphPanesHandler
{
    /// <summary>
    /// Массив графиков ZedGraphControl
    /// </summary>
    private ZedGraphControl[] m_arZedSignals;

    /// <summary>
    /// Массив CURVE
    /// </summary>
    private List<IGraphPainter> m_vGraphPainters = new List<IGraphPainter>();

    private EventHandlerList m_vEventDelegates = new EventHandlerList();

    /// <summary>
    /// Конструктор по заданному массиву графиков.
    /// </summary>
    /// <param name="arZedSignals">Массив графиков</param>
    public GraphPanesHandler(ZedGraphControl[] arZedSignals)
    {
        // The caller's array is kept by reference, so later changes to its elements are seen here.
        m_arZedSignals = arZedSignals;
    }

    /// <summary>
    /// Painters added here are the ones asked to detach in removeAllPointValueHandler and
    /// removeAllContextMenuBuilder; a painter added twice is asked twice.
    /// </summary>
    public void addGraphPainter(IGraphPainter gp)
    {
        m_vGraphPainters.Add(gp);
    }

    public void removeAllPointValueHandler()
    {
        foreach (IGraphPainter gp in m_vGraphPainters)
        {
            gp.removePointValueEvent(this);
        }
    }

    /// <summary>
    /// Adding the same delegate twice subscribes it twice, and it then runs twice per event on each
    /// control.
    /// </summary>
    public void addPointValueHandler(ZedGraphControl.PointValueHandler pvh)
    {
        foreach (ZedGraphControl zedGraphControl in m_arZedSignals)
        {
            zedGraphControl.PointValueEvent += pvh;
        }
    }

    /// <summary>
    /// Removing a delegate that is not subscribed leaves the event unchanged.
    /// </summary>
    public void removePointValueHandler(ZedGraphControl.PointValueHandler pvh)
    {
        foreach (ZedGraphControl zedGraphControl in m_arZedSignals)
        {
            zedGraphControl.PointValueEvent -= pvh;
        }
    }

    public void removeAllContextMenuBuilder()
    {
        foreach (IGraphPainter gp in m_vGraphPainters)
        {
            gp.removeContextMenuBuilder(this);
        }
    }

    public void addContextMenuBuilder(ZedGraphControl.ContextMenuBuilderEventHandler cmbeh)
    {
        foreach (ZedGraphControl zedGraphControl in m_arZedSignals)
        {
            zedGraphControl.ContextMenuBuilder += cmbeh;
        }
    }

    public void removeContextMenuBuilder(ZedGraphControl.ContextMenuBuilderEventHandler cmbeh)
    {
        foreach (ZedGraphControl zedGraphControl in m_arZedSignals)
        {
            zedGraphControl.ContextMenuBuilder -= cmbeh;
        }
    }

    /// <summary>
    /// Reads only the first control; with an empty array this throws IndexOutOfRangeException.
    /// </summary>
    public GraphPane getGraphPane()
    {
        return m_arZedSignals[0].GraphPane;
    }

    public void setGraphPane (GraphPane pane)
    {
        foreach (ZedGraphControl zedGraphControl in m_arZedSignals)
        {
            zedGraphControl.GraphPane = pane;
        }
    }

    public void setShowHScrollBar(bool bValue)
    {
        foreach (ZedGraphControl zedGraphControl in m_arZedSignals)
        {
            zedGraphControl.IsShowHScrollBar = bValue;
        }
    }

    public void setShowVScrollBar(bool bValue)
    {
        foreach (ZedGraphControl zedGraphControl in m_arZedSignals)
        {
            zedGraphControl.IsShowVScrollBar = bValue;
        }
    }

    public void setAutoScrollRange(bool bValue)
    {
        foreach (ZedGraphControl zedGraphControl in m_arZedSignals)
        {
            zedGraphControl.IsAutoScrollRange = bValue;
        }
    }

    public void setShowPointValues(bool bValue)
    {
        foreach (ZedGraphControl zedGraphControl in m_arZedSignals)
        {
            zedGraphControl.IsShowPointValues = bValue;
        }
    }

    /// <summary>
    /// AxisChange recomputes scales from the current data before Invalidate queues the redraw.
    /// </summary>
    public void repaint()
    {
        foreach (ZedGraphControl zedGraphControl in m_arZedSignals)
        {
            zedGraphControl.AxisChange();
            zedGraphControl.Invalidate();
        }
    }

    public MasterPane getMasterPane()
    {
        return m_arZedSignals[0].MasterPane;
    }

    /// <summary>
    /// Every control gets the same MasterPane instance, so changes made to that pane show on all of
    /// them.
    /// </summary>
    public void setMasterPane(MasterPane pane)
    {
        foreach (ZedGraphControl zedGraphControl in m_arZedSignals)
        {
            zedGraphControl.MasterPane = pane;
        }
    }

    public void setSynchronizeXAxes(bool bValue)
    {
        foreach (ZedGraphControl zedGraphControl in m_arZedSignals)
        {
            zedGraphControl.IsSynchronizeXAxes = bValue;
        }
    }

    public void setSynchronizeYAxes(bool bValue)
    {
        foreach (ZedGraphControl zedGraphControl in m_arZedSignals)
        {
            zedGraphControl.IsSynchronizeYAxes = bValue;
        }
    }

}
