/*
 * Draws the channel-1 amplitude spectrum as red bars against frequency in the on-screen pane. It
 * also builds two off-screen report panes: the processed signal against distance, and the spectrum
 * limited to GRAPH_FINAL_SPECTR_FREQ_MAX. repaint stores the helper, the pane handler, velocity,
 * sample rate, end length and track-bar value in fields. Both report methods read those fields
 * instead of asking the helper again, so their results are current only after a repaint that found
 * channel data. Spectrum values come from calculateAmplifierSpectr with the helper's
 * exponential-coefficient and filter flags, and bin i is placed at i times sample rate over
 * SIGNAL_LENGTH.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using ZedGraph;
using System.Collections.Generic;
using System.Collections;
using Spectr3NotebookTape;

namespace Spectr3NotebookTape.GraphPainters.PainterImpl
{
  public class SpectrPainter : AbstractPainter
  {
    public SpectrPainter()
      : base()
    {
      // repaint reuses this title on the data branch, while the empty-data branch writes the same
      // text directly.
      m_strTitle = "Спектр";
    }
    
    /// <summary>
    /// ModeWorkHandler.solve calls this after choosing this painter. With no channel-1 enumerator
    /// it only clears curves and resets titles, so the cached velocity, rate and lengths from any
    /// earlier repaint stay as they were.
    /// </summary>
    public override void repaint(ModeWorkHandler dataHelper, GraphPanesHandler gph)
    {
      // Both fields are stored before the null check, so later report calls use this helper even
      // when the empty branch ran.
      m_dataHelper = dataHelper;
      m_graphPanesHandler = gph;

      IEnumerator enumChannel1Data = dataHelper.getChannel1Data();

      if (enumChannel1Data != null)
      {
        // These values are cached for formSignalReportGraph and formSpectrReportGraph, which take
        // no helper argument.
        m_iVelocity = dataHelper.getVelocity();
        m_dSampleRate = dataHelper.getSampleRate();
        m_iTdEnd = dataHelper.getNumTdEnd();
        m_iTrackBar = dataHelper.getTrackBarValue();

        // enumeratorToDoubleArray resets the enumerator before reading, so every sample is read
        // even if the enumerator was consumed before.
        double[] arData = Utils.enumeratorToDoubleArray(dataHelper.getChannel1Data());

        if (arData != null)
        {
          double[] arSpectr = calculateAmplifierSpectr(arData, dataHelper.isExpKoef(), dataHelper.isFiltrLowpass(), dataHelper.isFiltrHipass());

          double[] ardIndex = new double[arSpectr.Length];
          double[] ardSpectr = new double[arSpectr.Length];

          for (int i = 0; i < arSpectr.Length; i++)
          {
            // Bins are spaced by sample rate over SIGNAL_LENGTH. With the helper's 46875 Hz and a
            // SIGNAL_LENGTH of 2048, bin 4 lies at 46875 / 2048 * 4 ≈ 91.6 Hz.
            ardIndex[i] = m_dSampleRate / SIGNAL_LENGTH * i;
            ardSpectr[i] = arSpectr[i];
          }

          GraphPane pane = gph.getGraphPane();
          setGraphFontSize(pane, 10);
          pane.CurveList.Clear();
          pane.Title.Text = m_strTitle;
          pane.XAxis.Title.Text = "Частота, Гц";
          pane.YAxis.Title.Text = "Спектр";
          // The list is cleared and exactly one axis is added below, so repeated repaints do not
          // pile up extra Y axes.
          pane.YAxisList.Clear();

          BarItem bar = pane.AddBar("", ardIndex, ardSpectr, Color.Red);
          bar.Bar.Fill = new Fill(Color.Red);
          bar.Bar.Border.Color = Color.Red;

          // AddYAxis returns the new axis index. Binding the bar to that index makes the red title
          // colour apply to the axis the bars are scaled on.
          int iYAxisIndex = pane.AddYAxis("Канал 1");
          bar.YAxisIndex = iYAxisIndex;
          pane.YAxisList[iYAxisIndex].Title.FontSpec.FontColor = Color.Red;
          pane.BarSettings.ClusterScaleWidthAuto = true;
          pane.XAxis.MajorGrid.IsVisible = true;
          pane.XAxis.MinorGrid.IsVisible = true;
          pane.XAxis.Scale.Min = 0;
          // Only frequencies up to GRAPH_FINAL_SPECTR_FREQ_MAX are in view at first, though bins
          // above it are still added to the bar item.
          pane.XAxis.Scale.Max = GRAPH_FINAL_SPECTR_FREQ_MAX;
          
          pane.YAxis.MajorTic.IsOpposite = false;
          pane.YAxis.MinorTic.IsOpposite = false;
          
          pane.YAxis.MajorGrid.IsZeroLine = true;
          
          pane.XAxis.MajorGrid.IsZeroLine = true;

          pane.YAxis.Scale.Align = AlignP.Inside;
          pane.YAxis.Scale.MinAuto = true;
          pane.YAxis.Scale.MaxAuto = true;
          pane.YAxis.MajorGrid.IsVisible = true;
          pane.Chart.Fill = new Fill(Color.White, System.Drawing.SystemColors.Control, 45.0f);
          // Handlers are cleared before adding because gph is the same object that solve hands to
          // every painter it picks.
          gph.removeAllPointValueHandler();
          gph.addPointValueHandler(pointValueHandler);
          gph.removeAllContextMenuBuilder();
          gph.addContextMenuBuilder(contextMenuBuilder);
          
          gph.setGraphPane(pane);
          gph.setShowHScrollBar(true);
          gph.setShowVScrollBar(true);
          gph.setAutoScrollRange(false);
          gph.setShowPointValues(true);
          gph.repaint();
        }
      }
      else
      {
        // Without data, only curves and titles change and the pane keeps its other settings from
        // the last repaint. The Y title takes the X title's colour, replacing the red set on the
        // data branch.
        GraphPane pane = gph.getGraphPane();
        pane.CurveList.Clear();
        pane.Title.Text = "Спектр";
        pane.XAxis.Title.Text = "Частота, Гц";
        pane.YAxis.Title.Text = "Спектр";
        pane.YAxis.Title.FontSpec.FontColor = pane.XAxis.Title.FontSpec.FontColor;

        gph.setGraphPane(pane);
        gph.repaint();
      }
    }

    /// <summary>
    /// Gives the tooltip text for a hovered bar, built by formPointValueText from the point at iPt
    /// with a frequency label.
    /// </summary>
    protected override String pointValueHandler(ZedGraphControl control, GraphPane pane, CurveItem curve, int iPt)
    {
      return formPointValueText("Частота, Гц: ", curve, iPt);
    }

    /// <summary>
    /// Rewrites ZedGraph's default context menu. Each RemoveAt shifts the later items down, so the
    /// three RemoveAt(0) calls drop the first three entries and RemoveAt(4) then drops what was
    /// originally the eighth.
    /// </summary>
    protected override void contextMenuBuilder(ZedGraphControl control, ContextMenuStrip menuStrip, Point mousePt, ZedGraphControl.ContextMenuObjectState objState)
    {
      menuStrip.Items.RemoveAt(0);
      menuStrip.Items.RemoveAt(0);
      menuStrip.Items.RemoveAt(0);
      menuStrip.Items.RemoveAt(4);

      ToolStripMenuItem repaintitem = new ToolStripMenuItem();
      repaintitem.Click += new System.EventHandler(repaintItem_Click);

      // The labels below assume four items remain after the removals, which puts this appended
      // item at index 4. It has no text until that label is set.
      menuStrip.Items.Add(repaintitem);

      menuStrip.Items[0].Text = "Печать...";
      menuStrip.Items[1].Text = "Показывать значения точек";
      menuStrip.Items[2].Text = "Отменить изменение масштаба";
      menuStrip.Items[3].Text = "Отменить все изменения масштаба";
      menuStrip.Items[4].Text = "Перерисовать график в автомасштабе";
      // foreach casts each item to ToolStripMenuItem, so every remaining entry must be one or an
      // InvalidCastException is thrown.
      foreach (ToolStripMenuItem item in menuStrip.Items)
      {
        item.Visible = true;
      }
    }

    /// <summary>
    /// Builds a ZedGraphControl that is not added to any form here, only to host a pane of the
    /// requested report size. AxisChange and Invalidate lay the pane out before it is returned.
    /// </summary>
    public override PaneBase formSignalReportGraph(float fWidth, float fHeight)
    {
      ZedGraphControl zedGraphControl = new ZedGraphControl();
      zedGraphControl.ScrollGrace = 0;
      zedGraphControl.ScrollMaxX = 0;
      zedGraphControl.ScrollMaxY = 0;
      zedGraphControl.ScrollMaxY2 = 0;
      zedGraphControl.ScrollMinX = 0;
      zedGraphControl.ScrollMinY = 0;
      zedGraphControl.ScrollMinY2 = 0;
      zedGraphControl.Size = new System.Drawing.Size((int)fWidth, (int)fHeight);
      zedGraphControl.TabIndex = 0;

      GraphPane pane = zedGraphControl.GraphPane;
      pane.XAxis.Title.IsVisible = false;
      pane.YAxis.Title.IsVisible = false;
      pane.Title.IsVisible = false;
      pane.XAxis.IsVisible = true;
      pane.XAxis.MajorGrid.IsVisible = true;
      pane.YAxis.IsVisible = false;
      pane.YAxis.MajorGrid.IsZeroLine = true;
      pane.XAxis.MajorGrid.IsZeroLine = true;
      
      pane.Border = new Border(false, System.Drawing.Color.White, 1);

      double[] arMaximizedSignal = null;
      int iSignalLength = 0;
      int iFrontPosition = 0;
      
      // The integrator flag is passed as true regardless of the helper's isIntegrator. Velocity,
      // sample rate, track bar and end length come from the fields cached by repaint.
      arMaximizedSignal = Utils.calculateAmplifierSignal(Utils.enumeratorToDoubleArray(m_dataHelper.getChannel1Data()), m_dataHelper.isExpKoef(), m_dataHelper.isFiltrLowpass(), m_dataHelper.isFiltrHipass(), true, m_dSampleRate, m_iVelocity, m_iTrackBar, m_iTdEnd);
      
      iSignalLength = arMaximizedSignal.Length;
      iFrontPosition = findStartIdx(arMaximizedSignal, true);
      
      PointPairList list = new PointPairList();

      for (int i = 0; i < iSignalLength; i++)
      {
        // X is distance from the front index, computed as velocity times elapsed time, halved.
        // With velocity 4000, 46875 Hz and i 100 samples past the front, 4000 * (100 / 46875) / 2
        // ≈ 4.27.
        list.Add(m_iVelocity * ((1f / m_dSampleRate) * (i - iFrontPosition)) / 2, arMaximizedSignal[i]);
      }
      
      pane.AddCurve("", list, Color.Red, SymbolType.None);

      // This equals the X value at i = 0, so the curve starts at the left edge and samples before
      // the front get negative X. The right edge is one and a half times m_iTdEnd.
      pane.XAxis.Scale.Min = 0 - m_iVelocity * ((1f / m_dSampleRate) * iFrontPosition) / 2;
      pane.XAxis.Scale.Max = m_iTdEnd * 1.5;
      pane.YAxis.Scale.Min = MathUtils.findMin(arMaximizedSignal);
      pane.YAxis.Scale.Max = MathUtils.findMax(arMaximizedSignal);

      drawAxis(iFrontPosition, iSignalLength, pane, pane.XAxis.Scale.Min, pane.YAxis.Scale.Max);
      
      zedGraphControl.AxisChange();
      zedGraphControl.Invalidate();
      return pane;
    }
    
    public override PaneBase formSpectrReportGraph(float fWidth, float fHeight)
    {
      ZedGraphControl zedGraphControl = new ZedGraphControl();
      zedGraphControl.ScrollGrace = 0;
      zedGraphControl.ScrollMaxX = 0;
      zedGraphControl.ScrollMaxY = 0;
      zedGraphControl.ScrollMaxY2 = 0;
      zedGraphControl.ScrollMinX = 0;
      zedGraphControl.ScrollMinY = 0;
      zedGraphControl.ScrollMinY2 = 0;
      zedGraphControl.Size = new System.Drawing.Size((int)fWidth, (int)fHeight);
      zedGraphControl.TabIndex = 0;

      GraphPane pane = zedGraphControl.GraphPane;
      pane.XAxis.Title.IsVisible = false;
      pane.YAxis.Title.IsVisible = false;
      pane.Title.IsVisible = false;
      pane.XAxis.IsVisible = true;
      pane.XAxis.MajorGrid.IsVisible = true;
      pane.YAxis.IsVisible = false;
      pane.XAxis.Scale.Min = 0;
      pane.XAxis.Scale.Max = GRAPH_FINAL_SPECTR_FREQ_MAX;
      
      pane.Border = new Border(false, System.Drawing.Color.White, 1);
      
      // The spectrum is recomputed from the helper's current flags, while the sample rate comes
      // from the value cached by repaint.
      double[] arSpectr = calculateAmplifierSpectr(Utils.enumeratorToDoubleArray(m_dataHelper.getChannel1Data()), m_dataHelper.isExpKoef(), m_dataHelper.isFiltrLowpass(), m_dataHelper.isFiltrHipass());
      double[] ardIndex = new double[arSpectr.Length];
      double[] ardSpectr = new double[arSpectr.Length];
      // freqToCount plus one limits how many bins are copied, capped at the spectrum length. The
      // arrays keep their full length, so entries past that count stay zero.
      int iMaxFreqCount = MathUtils.freqToCount(GRAPH_FINAL_SPECTR_FREQ_MAX, SIGNAL_LENGTH, m_dSampleRate) + 1;
      if (iMaxFreqCount > arSpectr.Length)
      {
        iMaxFreqCount = arSpectr.Length;
      }
      
      for (int i = 0; i < iMaxFreqCount; i++)
      {
        ardIndex[i] = m_dSampleRate / SIGNAL_LENGTH * i;
        ardSpectr[i] = arSpectr[i];
      }
      
      pane.CurveList.Clear();
      pane.YAxisList.Clear();
      BarItem bar = pane.AddBar("", ardIndex, ardSpectr, Color.Red);
      bar.Bar.Fill = new Fill(Color.Red);
      bar.Bar.Border.IsVisible = false;
      
      int iYAxisIndex = pane.AddYAxis("");
      bar.YAxisIndex = iYAxisIndex;
      // The maximum is taken over the copied bins, with the rest left at zero, so the scale fits
      // the largest shown bar rather than peaks above GRAPH_FINAL_SPECTR_FREQ_MAX.
      pane.YAxisList[iYAxisIndex].Scale.Max = MathUtils.findMax(ardSpectr);
      pane.YAxisList[iYAxisIndex].IsVisible = false;
      pane.BarSettings.ClusterScaleWidthAuto = true;
      
      zedGraphControl.AxisChange();
      zedGraphControl.Invalidate();
      return pane;
    }
  }
}
