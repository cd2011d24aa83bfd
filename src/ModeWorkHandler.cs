/*
 * Holds the display and processing flags chosen in the main form, picks a graph painter from them,
 * and acts as the data source that painters read from. One instance is created eagerly and reached
 * through getInstance. setInitParams must run before any event reaches update, because solve and
 * the data getters dereference the form and the pane handler. update maps each ModeWorkArg id onto
 * a flag change, and most changes end in solve, which picks a painter from the hand, spectrum,
 * average and flank flags and repaints with it. Report and length queries are forwarded to
 * whichever painter solve chose last.
 */
using System;
using System.Collections;
using System.Drawing;
using ZedGraph;
using Spectr3NotebookTape.GraphPainters;

namespace Spectr3NotebookTape
{
  public class ModeWorkHandler : IObserver
  {
    /// <summary>
    /// m_bHummer, m_bSensor and m_bFlank are set only together, by modeSensorEvent, so at most one
    /// of them is true.
    /// </summary>
    private bool m_bHummer;      // Признак режима работы датчика "Молот" (true) или "Стержневой сенсор" (false)

    /// <summary>
    /// Starts true, so solve picks a manual-mode painter until an auto event arrives.
    /// </summary>
    private bool m_bHand = true; // Признак режима работы "Авто/ручной" - ручной (true) или автоапределение (false)

    private bool m_bSensor;      // Признак режима работы датчика

    private bool m_bIntegrator;  // Признак применения интегратора слаботочных сигналов

    private bool m_bExpKoef;     // Признак умножения спектра сигнала на экспоненциальный коэффициент

    private bool m_bFiltrLowpass; // Признак применения цифрового фильтра нижних частот

    private bool m_bFiltrHipass; // Признак применения цифрового фильтра верхних частот

    /// <summary>
    /// Starts false, so the first solve draws a signal rather than a spectrum.
    /// </summary>
    private bool m_bSpectr;      // Признак для отображения на сигнального графика (false) или спектрального графика (true)

    /// <summary>
    /// solve reads this only in manual signal mode, where true leaves no painter chosen.
    /// </summary>
    private bool m_bFlank;       // Признак для отображения фронтального графика

    private bool m_bAllGraph;       // Признак для отображения обоих каналов вместе

    /// <summary>
    /// Changing this flag alone does not repaint; it takes effect at the next solve.
    /// </summary>
    private bool m_bAverageMode;      // Признак включения режима просмотра усредненных данных

    private MainForm m_parent;

    private GraphPanesHandler m_graphPanesHandler;

    /// <summary>
    /// Holds the painter picked by the latest solve, or null. The report and length methods forward
    /// to it.
    /// </summary>
    private IGraphPainter m_currentPainter;

    /// <summary>
    /// The instance is created on first use of the class, and the private constructor stops other
    /// classes from making another.
    /// </summary>
    private static ModeWorkHandler m_instance = new ModeWorkHandler();

    public static ModeWorkHandler getInstance()
    {
      return m_instance;
    }

    private ModeWorkHandler()
    {
    }

    /// <summary>
    /// Must be called before events reach update, since solve passes m_graphPanesHandler to
    /// painters and calls m_parent, and the getters below dereference m_parent.
    /// </summary>
    public void setInitParams(MainForm parent, GraphPanesHandler gph)
    {
      m_parent = parent;
      m_graphPanesHandler = gph;
    }

    public int getVelocity()
    {
      return m_parent.getVelocity();
    }

    public int getTrackBarValue()
    {
      return m_parent.getTrackBarValue();
    }

    public bool isExpKoef()
    {
      return m_bExpKoef;
    }

    public bool isFiltrLowpass()
    {
      return m_bFiltrLowpass;
    }

    public bool isFiltrHipass()
    {
      return m_bFiltrHipass;
    }

    public bool isIntegrator()
    {
      return m_bIntegrator;
    }

    public bool isSensor()
    {
      return m_bSensor;
    }

    public bool isHummer()
    {
      return m_bHummer;
    }
    
    public bool isAverageMode()
    {
      return m_bAverageMode;
    }
    
    public bool isAllGraph()
    {
      return m_bAllGraph;
    }

    public void update(IObservable o, Object arg)
    {
      // arg must be a ModeWorkArg: any other type throws InvalidCastException and null fails at
      // getId. The IObservable source is not used.
      ModeWorkArg margs = (ModeWorkArg)arg;

      int id = margs.getId();
      switch (id)
      {
        case ModeWorkArg.MODE_HAND_EVENT:
          modeHandEvent();
          
          break;
        case ModeWorkArg.MODE_AUTO_EVENT:
          modeAutoEvent();
          
          break;
        case ModeWorkArg.MODE_EXP_COEF_PRESSED:
          modeExpKoefEvent(true);
          
          break;
        case ModeWorkArg.MODE_EXP_COEF_UNPRESSED:
          modeExpKoefEvent(false);
          
          break;
        // No flag changes here; the current choice of painter is recomputed and repainted.
        case ModeWorkArg.MODE_MA_CHANGED:
          solve();

          break;
        case ModeWorkArg.MODE_NO_SENSOR_EVENT:
          modeSensorEvent(false, false, false);

          break;
        case ModeWorkArg.MODE_SENSOR_EVENT:
          modeSensorEvent(true, false, false);

          break;
        case ModeWorkArg.MODE_HUMMER_EVENT:
          modeSensorEvent(false, true, false);

          break;
        case ModeWorkArg.MODE_FLANK_EVENT:
          // The flank view forces manual mode, because that is the only mode in which solve reads
          // m_bFlank.
          m_bHand = true;
          modeSensorEvent(false, false, true);
          
          break;
        case ModeWorkArg.INTEGRATOR_PRESSED:
          modeIntegratorEvent(true);
          
          break;
        case ModeWorkArg.INTEGRATOR_UNPRESSED:
          modeIntegratorEvent(false);
          
          break;
        case ModeWorkArg.MODE_LOWPASS_PRESSED:
          modeLowpassEvent(true);
          
          break;
        case ModeWorkArg.MODE_LOWPASS_UNPRESSED:
          modeLowpassEvent(false);
          
          break;
        case ModeWorkArg.MODE_HIPASS_PRESSED:
          modeHipassEvent(true);
          
          break;
        case ModeWorkArg.MODE_HIPASS_UNPRESSED:
          modeHipassEvent(false);
          
          break;
        case ModeWorkArg.MODE_SPECTR_EVENT:
          modeSpectrEvent();
          
          break;
        case ModeWorkArg.MODE_SIGNAL_EVENT:
          modeSignalEvent();

          break;
        // Channel-selection ids are accepted but change nothing here, as do ids not listed.
        case ModeWorkArg.MODE_SPECTR_SIGNAL1_EVENT:
        case ModeWorkArg.MODE_SPECTR_SIGNAL2_EVENT:
        case ModeWorkArg.MODE_SPECTR_SIGNAL3_EVENT:
        case ModeWorkArg.MODE_SIGNAL_SIGNAL1_EVENT:
        case ModeWorkArg.MODE_SIGNAL_SIGNAL2_EVENT:
        case ModeWorkArg.MODE_SIGNAL_SIGNAL3_EVENT:
          break;
        case ModeWorkArg.MODE_AVERAGE_CHECKED:
          modeAverageEvent(true);
          break;
        case ModeWorkArg.MODE_AVERAGE_UNCHECKED:
          modeAverageEvent(false);
          break;
        case ModeWorkArg.MODE_ALL_GRAPH_CHECKED:
          modeAllGraphEvent(true);
          break;
        case ModeWorkArg.MODE_ALL_GRAPH_UNCHECKED:
          modeAllGraphEvent(false);
          break;
      }
    }
    
    /// <summary>
    /// Each call sets all three flags, clearing the two not named, and then repaints.
    /// </summary>
    private void modeSensorEvent(bool bSensor, bool bHummer, bool bFlank)
    {
      m_bSensor = bSensor;
      m_bHummer = bHummer;
      m_bFlank = bFlank;

      solve();
    }

    private void modeAllGraphEvent(bool bChecked)
    {
      m_bAllGraph = bChecked;
      
      solve();
    }
    
    /// <summary>
    /// Unlike the other handlers, this one does not call solve.
    /// </summary>
    private void modeAverageEvent(bool bChecked)
    {
      m_bAverageMode = bChecked;
    }
    
    private void modeHipassEvent(bool bChecked)
    {
      m_bFiltrHipass = bChecked;
      
      solve();
    }

    private void modeLowpassEvent(bool bChecked)
    {
      m_bFiltrLowpass = bChecked;
      
      solve();
    }

    private void modeIntegratorEvent(bool bChecked)
    {
      m_bIntegrator = bChecked;
      
      solve();
    }

    private void modeExpKoefEvent(bool bChecked)
    {
      m_bExpKoef = bChecked;

      solve();
    }

    private void modeAutoEvent()
    {
      m_bHand = false;
      
      solve();
    }

    private void modeSignalEvent()
    {
      m_bSpectr = false;
      
      solve();
    }

    private void modeSpectrEvent()
    {
      m_bSpectr = true;
      
      solve();
    }

    private void modeHandEvent()
    {
      m_bHand = true;
      
      solve();
    }

    /// <summary>
    /// In manual mode, a spectrum picks THREE_SPECTR or SPECTR, and a signal without flank picks
    /// THREE_SIGNAL or SIGNAL. A signal with flank picks nothing. In auto mode, a spectrum picks
    /// THREE_FINAL_SPECTR or FINAL_SPECTR, and a signal picks THREE_FINAL_SIGNAL or FINAL_SIGNAL.
    /// The THREE_ form is used whenever m_bAverageMode is set, so auto mode with spectrum on and
    /// average off gives FINAL_SPECTR_PAINTER_ID.
    /// </summary>
    private void solve()
    {
      // Reset first, so the flank case leaves it null and the report and length queries then
      // return their defaults.
      m_currentPainter = null;
      
      if (m_bHand == true)
      {
        if (m_bSpectr == true)
        {
          if (m_bAverageMode)
          {
            m_currentPainter = GraphPainterFactory.getPainter(GraphPainterFactory.THREE_SPECTR_PAINTER_ID);
          }
          else
          {
            m_currentPainter = GraphPainterFactory.getPainter(GraphPainterFactory.SPECTR_PAINTER_ID);
          }
        }
        else
        {
          if (m_bFlank == false)
          {
            if (m_bAverageMode)
            {
              m_currentPainter = GraphPainterFactory.getPainter(GraphPainterFactory.THREE_SIGNAL_PAINTER_ID);
            }
            else
            {
              m_currentPainter = GraphPainterFactory.getPainter(GraphPainterFactory.SIGNAL_PAINTER_ID);
            }
          }
        }
      }
      else
      {
        if (m_bSpectr == true)
        {
          if (m_bAverageMode)
          {
            m_currentPainter = GraphPainterFactory.getPainter(GraphPainterFactory.THREE_FINAL_SPECTR_PAINTER_ID);
          }
          else
          {
            m_currentPainter = GraphPainterFactory.getPainter(GraphPainterFactory.FINAL_SPECTR_PAINTER_ID);
          }
        }
        else
        {
          if (m_bAverageMode)
          {
            m_currentPainter = GraphPainterFactory.getPainter(GraphPainterFactory.THREE_FINAL_SIGNAL_PAINTER_ID);
          }
          else
          {
            m_currentPainter = GraphPainterFactory.getPainter(GraphPainterFactory.FINAL_SIGNAL_PAINTER_ID);
          }
        }
      }
      // With no painter chosen, nothing is repainted and removeFlankGraphHandlers is not called.
      if (m_currentPainter != null)
      {
        m_parent.removeFlankGraphHandlers();
        m_currentPainter.repaint(this, m_graphPanesHandler);
      }
    }
    
    public IEnumerator getChannel1Data()
    {
      return m_parent.getChannel1Data();
    }

    public IEnumerator getChannel2Data()
    {
      return m_parent.getChannel2Data();
    }
    
    /// <summary>
    /// Fixed at 46875 Hz rather than read from the form. SpectrPainter uses it for bin frequencies
    /// and distances.
    /// </summary>
    public double getSampleRate()
    {
      return 46875;
    }

    public int getNumTdEnd()
    {
      return m_parent.getNumTdEnd();
    }

    public IEnumerator getAverageSignal1()
    {
      return m_parent.getAverageSignal1();
    }

    public IEnumerator getAverageSignal2()
    {
      return m_parent.getAverageSignal2();
    }

    public IEnumerator getAverageSignal3()
    {
      return m_parent.getAverageSignal3();
    }

    /// <summary>
    /// Control.CreateGraphics returns a new Graphics on each call, which the caller must dispose.
    /// </summary>
    public Graphics getGraphics()
    {
      return m_parent.CreateGraphics();
    }

    /// <summary>
    /// Returns null when no painter is chosen, including before the first solve and after a flank
    /// event, so callers must check for null.
    /// </summary>
    public PaneBase formSignalReportGraph(float fWidth, float fHeight)
    {
      if (m_currentPainter != null)
      {
        return m_currentPainter.formSignalReportGraph(fWidth, fHeight);
      }
      return null;
    }

    public PaneBase formSpectrReportGraph(float fWidth, float fHeight)
    {
      if (m_currentPainter != null)
      {
        return m_currentPainter.formSpectrReportGraph(fWidth, fHeight);
      }
      return null;
    }

    /// <summary>
    /// This and the next three methods forward to the current painter and fall back to false or 0
    /// when there is none.
    /// </summary>
    public bool isLengthResolved()
    {
      return (m_currentPainter == null ? false : m_currentPainter.isLengthResolved());
    }

    public double getResolvedLength()
    {
      return (m_currentPainter == null ? 0 : m_currentPainter.getResolvedLength());
    }

    public int getMa()
    {
      return (m_currentPainter == null ? 0 : m_currentPainter.getMa());
    }

    public bool isAutoLength()
    {
      return (m_currentPainter == null ? false : m_currentPainter.isAutoLength());
    }
  }
}
