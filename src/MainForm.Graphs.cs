/*
 * Draws the tape signals and report graphs with ZedGraph, and keeps the paired pile-number and
 * object-name editors in step. Radio buttons and checkboxes report mode changes to observers
 * through ModeWorkArg events. In flank mode, repaintFlankAmplifierSignal plots one or two
 * amplified channels. With two channels it also plots a result curve built by
 * calculateFlankResultSignal. formReportGraph builds an off-screen control and returns either one
 * GraphPane or a MasterPane of three panes, depending on the all-graph checkbox and
 * m_bAverageMode. Every plot turns a sample index into a distance as velocity × sample period ×
 * (index − start index) / 2.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Printing;
using System.Windows.Forms;
using System.Xml.Serialization;
using ZedGraph;
using Spectr3NotebookTape.GraphPainters;
namespace Spectr3NotebookTape
{
	public partial class MainForm : Form, IObservable
	{
		/// <summary>
		/// Compared with the absolute value of an analyzer's final correlation, with a strict
		/// greater-than: a correlation of -0.9 counts as a resolved length, while exactly 0.85 does
		/// not.
		/// </summary>
		private const double CORRELATION_TRESHOLD = 0.85;
		private RadioButton m_rbtHand;
		private NumericUpDown m_numTdEnd;
		private RadioButton m_rbtSensor;
		private CheckBox m_chbIntegrator;
		private CheckBox m_chbExpKoef;
		private CheckBox m_chbFiltrHipass;
		private CheckBox m_chbFiltrLowpass;
		private ZedGraphControl m_zedSignal1;
		private RadioButton m_rbtFlank;
		private CheckBox m_chbAllGraph;
		/// <summary>
		/// Second channel; when it is null, the flank plot draws only channel 1 and no result
		/// curve.
		/// </summary>
		private double[] m_ardSignal;
		private double[] m_ardSignal2;
		private double[] m_ardAverageSignal1;
		private double[] m_ardAverageSignal2;
		private double[] m_ardAverageSignal3;
		private int m_iVelocity;
		/// <summary>
		/// Start index of the most recent flank repaint, which always stores 0.
		/// </summary>
		private int m_iStartIdx;
		private MathemAnalyzer m_mathAnalyzer;
		private bool m_bAverageMode;
		/// <summary>
		/// Point-value tooltip for signal graphs, prefixing the hovered point's text with a
		/// length-in-metres label.
		/// </summary>
		private string signalPointValueHandler(ZedGraphControl sender, GraphPane pane, CurveItem curve, int iPt)
		{
			return AbstractPainter.formPointValueText("Длина, м: ", curve, iPt);
		}
		/// <summary>
		/// Point-value tooltip for spectrum graphs, prefixing the text with a frequency-in-hertz
		/// label.
		/// </summary>
		private string spectrPointValueHandler(ZedGraphControl sender, GraphPane pane, CurveItem curve, int iPt)
		{
			return AbstractPainter.formPointValueText("Частота, Гц: ", curve, iPt);
		}
		private void m_numPileNum_ValueChanged(object sender, EventArgs e)
		{
			// Each editor's Tag holds its index in m_arnumPileNums, so the edited value can be
			// read from the array.
			int iSelected = (int)((NumericUpDown)sender).Tag;
			int value = (int)this.m_arnumPileNums[iSelected].Value;
			for (int i = 0; i < this.m_arnumPileNums.Length; i++)
			{
				// The handler is detached while the value is assigned, so copying the value into
				// the sibling editors does not run this handler again; it is reattached straight
				// after.
				this.m_arnumPileNums[i].ValueChanged -= new EventHandler(this.m_numPileNum_ValueChanged);
				this.m_arnumPileNums[i].Value = value;
				this.m_arnumPileNums[i].ValueChanged += new EventHandler(this.m_numPileNum_ValueChanged);
			}
			this.correctObjectMetadata();
		}
		private void m_tbObjectName1_TextChanged(object sender, EventArgs e)
		{
			// The Tag holds the index into m_artbObjectNames; the text is trimmed before it is
			// copied to every name box, including the one being edited.
			int iSelected = (int)((TextBox)sender).Tag;
			string text = this.m_artbObjectNames[iSelected].Text.Trim();
			for (int i = 0; i < this.m_artbObjectNames.Length; i++)
			{
				// Same detach and reattach as for pile numbers, so assigning Text does not fire
				// TextChanged back into this method.
				this.m_artbObjectNames[i].TextChanged -= new EventHandler(this.m_tbObjectName1_TextChanged);
				this.m_artbObjectNames[i].Text = text;
				this.m_artbObjectNames[i].TextChanged += new EventHandler(this.m_tbObjectName1_TextChanged);
			}
			this.correctObjectMetadata();
		}
		private void m_rbtAuto_CheckedChanged(object sender, EventArgs e)
		{
			// Turns off all four processing options; this handler never turns them back on.
			this.m_chbIntegrator.Enabled = false;
			this.m_chbFiltrLowpass.Enabled = false;
			this.m_chbFiltrHipass.Enabled = false;
			this.m_chbExpKoef.Enabled = false;
		}
		private void m_rbtFlank_CheckedChanged(object sender, EventArgs e)
		{
			// CheckedChanged also fires when the button is unchecked, so only the newly checked
			// state notifies observers and may repaint.
			if (this.m_rbtFlank.Checked)
			{
				this.notifyObservers(new ModeWorkArg(ModeWorkArg.MODE_FLANK_EVENT, null));
				// The flank curve is drawn directly only in hand mode and when the spectrum view
				// is not selected.
				if (this.m_rbtHand.Checked && !this.m_rbtSpectr.Checked)
				{
					this.repaintFlankAmplifierSignal();
				}
			}
		}
		private void repaintFlankAmplifierSignal()
		{
			if (this.m_ardSignal != null)
			{
				// Channel 1 is amplified first; its pane is then rebuilt from scratch by clearing
				// graph objects, curves and Y axes.
				double[] ardSignal1 = this.calculateAmplifierSignal(this.m_ardSignal);
				GraphPane graphPane = this.m_zedSignal1.GraphPane;
				this.setGraphFontSize(graphPane, 10);
				graphPane.GraphObjList.Clear();
				
				graphPane.YAxis.Scale.MinAuto = true;
				graphPane.YAxis.Scale.MaxAuto = true;
				this.m_plSignal.Clear();
				int iCount = ardSignal1.Length;
				int iStartIdx = 0;
				this.m_iStartIdx = iStartIdx;
				for (int i = 0; i < iCount; i++)
				{
					// With velocity 4000, sample period 0.0001 and index 10, the point lands at
					// 4000 × 0.0001 × 10 / 2 = 2.0 on the X axis.
					this.m_plSignal.Add(this.m_iVelocity * this.m_dDeltaT * (i - iStartIdx) / 2.0, ardSignal1[i]);
				}
				graphPane.XAxis.Scale.Min = 0.0 - this.m_iVelocity * this.m_dDeltaT * iStartIdx / 2.0;
				// The X range ends at 1.5 times the end value set in m_numTdEnd.
				graphPane.XAxis.Scale.Max = (double)this.m_numTdEnd.Value * 1.5;
				graphPane.XAxis.Title.Text = "Длина, м";
				graphPane.CurveList.Clear();
				graphPane.YAxis.Title.Text = "Сигнал";
				graphPane.Title.Text = "Сигнал";
				
				// After clearing the Y axes, AddYAxis returns the index of each new axis, so the
				// first channel gets index 0.
				graphPane.YAxisList.Clear();
				int iYAxisIndex1 = graphPane.AddYAxis("Канал 1");
				LineItem lineItem = graphPane.AddCurve("", this.m_plSignal, Color.Red, SymbolType.None);
				lineItem.YAxisIndex = iYAxisIndex1;
				graphPane.YAxisList[iYAxisIndex1].Title.FontSpec.FontColor = Color.Red;
				// Curves get distinct Tag values: 5 for channel 1, 6 for channel 2 and 7 for the
				// result curve.
				lineItem.Tag = 5;
				// Starts at 1 so that, with a single channel, the scale-copy check further down
				// fails: the axis list then has only index 0.
				int iYAxisIndex2 = 1;
				if (this.m_ardSignal2 != null)
				{
					this.m_plSignal2.Clear();
					double[] ardSignal2 = this.calculateAmplifierSignal(this.m_ardSignal2);
					iCount = ardSignal2.Length;
					for (int j = 0; j < iCount; j++)
					{
						this.m_plSignal2.Add(this.m_iVelocity * this.m_dDeltaT * (j - iStartIdx) / 2.0, ardSignal2[j]);
					}
					iYAxisIndex2 = graphPane.AddYAxis("Канал 2");
					LineItem lineItem2 = graphPane.AddCurve("", this.m_plSignal2, Color.Blue, SymbolType.None);
					lineItem2.YAxisIndex = iYAxisIndex2;
					graphPane.YAxisList[iYAxisIndex2].Title.FontSpec.FontColor = Color.Blue;
					graphPane.YAxisList[iYAxisIndex2].MajorGrid.IsZeroLine = true;
					lineItem2.Tag = 6;
					double[] ardResultSignal = this.calculateFlankResultSignal(ardSignal1, ardSignal2);
					this.m_plSignal3.Clear();
					// Starts at 1 and stops before the last sample, because
					// calculateFlankResultSignal fills only interior points.
					for (int j = 1; j < iCount - 1; j++)
					{
						this.m_plSignal3.Add(this.m_iVelocity * this.m_dDeltaT * (j - iStartIdx) / 2.0, ardResultSignal[j]);
					}
					int iYAxisIndex3 = graphPane.AddYAxis("Результирующий сигнал");
					LineItem lineItem3 = graphPane.AddCurve("", this.m_plSignal3, Color.DarkGreen, SymbolType.None);
					lineItem3.YAxisIndex = iYAxisIndex3;
					graphPane.YAxisList[iYAxisIndex3].Title.FontSpec.FontColor = Color.DarkGreen;
					graphPane.YAxisList[iYAxisIndex3].MajorGrid.IsZeroLine = true;
					lineItem3.Tag = 7;
				}
				graphPane.XAxis.MajorGrid.IsVisible = true;
				graphPane.XAxis.MinorGrid.IsVisible = true;
				graphPane.YAxis.MajorTic.IsOpposite = false;
				graphPane.YAxis.MinorTic.IsOpposite = false;
				graphPane.YAxis.MajorGrid.IsZeroLine = true;
				graphPane.XAxis.MajorGrid.IsZeroLine = true;
				graphPane.YAxis.Scale.Align = AlignP.Inside;
				graphPane.YAxis.MajorGrid.IsVisible = true;
				graphPane.Chart.Fill = new Fill(Color.White, SystemColors.Control, 45f);
				this.m_graphPanesHandler.removeAllPointValueHandler();
				this.m_graphPanesHandler.removeAllContextMenuBuilder();
				// Every control in m_arZedSignals is given the same GraphPane object, so all of
				// them show this plot.
				for (int k = 0; k < this.m_arZedSignals.Length; k++)
				{
					this.m_arZedSignals[k].GraphPane = graphPane;
					this.m_arZedSignals[k].IsShowHScrollBar = true;
					this.m_arZedSignals[k].IsShowVScrollBar = true;
					this.m_arZedSignals[k].IsAutoScrollRange = true;
					this.m_arZedSignals[k].IsShowPointValues = true;
					// Both tooltip handlers are removed before the signal one is added, so
					// repeated repaints or a switch from the spectrum view leave the signal
					// handler attached.
					this.m_arZedSignals[k].PointValueEvent -= new ZedGraphControl.PointValueHandler(this.signalPointValueHandler);
					this.m_arZedSignals[k].PointValueEvent -= new ZedGraphControl.PointValueHandler(this.spectrPointValueHandler);
					this.m_arZedSignals[k].PointValueEvent += new ZedGraphControl.PointValueHandler(this.signalPointValueHandler);
					this.m_arZedSignals[k].ContextMenuBuilder -= new ZedGraphControl.ContextMenuBuilderEventHandler(this.signalContextMenuBuilder);
					this.m_arZedSignals[k].ContextMenuBuilder -= new ZedGraphControl.ContextMenuBuilderEventHandler(this.spectrContextMenuBuilder);
					this.m_arZedSignals[k].ContextMenuBuilder += new ZedGraphControl.ContextMenuBuilderEventHandler(this.signalContextMenuBuilder);
					this.m_arZedSignals[k].ZoomEvent -= new ZedGraphControl.ZoomEventHandler(this.signalZoomEvent);
					this.m_arZedSignals[k].ZoomEvent += new ZedGraphControl.ZoomEventHandler(this.signalZoomEvent);
					// AxisChange computes the auto scales before channel 1's range is read below.
					this.m_arZedSignals[k].AxisChange();
					this.m_arZedSignals[k].Invalidate();

					// With two channels, channel 2's axis takes channel 1's computed minimum and
					// maximum, so both curves share one vertical scale.
					if (iYAxisIndex2 < graphPane.YAxisList.Count)
					{
						graphPane.YAxisList[iYAxisIndex2].Scale.Min = graphPane.YAxisList[iYAxisIndex1].Scale.Min;
						graphPane.YAxisList[iYAxisIndex2].Scale.Max = graphPane.YAxisList[iYAxisIndex1].Scale.Max;
					}
				}
				return;
			}
			// With no signal loaded, the pane keeps its state except for curves and titles, and it
			// is redrawn empty.
			GraphPane emptyPane = this.m_zedSignal1.GraphPane;
			emptyPane.CurveList.Clear();
			emptyPane.Title.Text = "Сигнал";
			emptyPane.XAxis.Title.Text = "Длина, м";
			emptyPane.YAxis.Title.Text = "мм/с";
			emptyPane.YAxis.Title.FontSpec.FontColor = emptyPane.XAxis.Title.FontSpec.FontColor;
			this.m_zedSignal1.AxisChange();
			this.m_zedSignal1.Invalidate();
		}
		public void removeFlankGraphHandlers()
		{
			this.m_graphPanesHandler.removePointValueHandler(new ZedGraphControl.PointValueHandler(this.signalPointValueHandler));
			this.m_graphPanesHandler.removeContextMenuBuilder(new ZedGraphControl.ContextMenuBuilderEventHandler(this.signalContextMenuBuilder));
		}
		/// <summary>
		/// For each interior sample i, subtracts whichever of ardSignal2[i−1] and ardSignal2[i+1]
		/// is closer to ardSignal1[i]. For example, with s1[i]=5, s2[i−1]=3 and s2[i+1]=6, |5−6|=1
		/// &lt; |5−3|=2, so the result is −1. On a tie, i−1 is used. Both end points stay 0.
		/// ardSignal2 must be at least as long as ardSignal1, because index i+1 reaches the last
		/// position of ardSignal1.
		/// </summary>
		private double[] calculateFlankResultSignal(double[] ardSignal1, double[] ardSignal2)
		{
			double[] result = new double[ardSignal1.Length];
			result[0] = 0.0;
			for (int i = 1; i < ardSignal1.Length - 1; i++)
			{
				if (Math.Abs(ardSignal1[i] - ardSignal2[i + 1]) < Math.Abs(ardSignal1[i] - ardSignal2[i - 1]))
				{
					result[i] = ardSignal1[i] - ardSignal2[i + 1];
				}
				else
				{
					result[i] = ardSignal1[i] - ardSignal2[i - 1];
				}
			}
			return result;
		}
		private void m_rbtSensor_CheckedChanged(object sender, EventArgs e)
		{
			if (this.m_rbtSensor.Checked)
			{
				this.notifyObservers(new ModeWorkArg(ModeWorkArg.MODE_SENSOR_EVENT, null));
			}
		}
		private void m_chbAverage_CheckedChanged(object sender, EventArgs e)
		{
			// The reported mode follows the m_bAverageMode field, not the sender's Checked
			// property.
			int nMode = this.m_bAverageMode ? ModeWorkArg.MODE_AVERAGE_CHECKED : ModeWorkArg.MODE_AVERAGE_UNCHECKED;
			this.notifyObservers(new ModeWorkArg(nMode, null));
		}
		private void m_chbAllGraph_CheckedChanged(object sender, EventArgs e)
		{
			int nMode = ((CheckBox)sender).Checked ? ModeWorkArg.MODE_ALL_GRAPH_CHECKED : ModeWorkArg.MODE_ALL_GRAPH_UNCHECKED;
			this.notifyObservers(new ModeWorkArg(nMode, null));
		}
		/// <summary>
		/// Builds a detached 772×457 control for the report. The result is a MasterPane of three
		/// panes only when both the all-graph box is checked and average mode is on; otherwise it
		/// is a single GraphPane. Y axes are hidden and borders drawn white in every pane.
		/// </summary>
		private PaneBase formReportGraph()
		{
			ZedGraphControl zedGraphControl = new ZedGraphControl();
			zedGraphControl.ScrollGrace = 0.0;
			zedGraphControl.ScrollMaxX = 0.0;
			zedGraphControl.ScrollMaxY = 0.0;
			zedGraphControl.ScrollMaxY2 = 0.0;
			zedGraphControl.ScrollMinX = 0.0;
			zedGraphControl.ScrollMinY = 0.0;
			zedGraphControl.ScrollMinY2 = 0.0;
			zedGraphControl.Size = new Size(772, 457);
			zedGraphControl.TabIndex = 0;
			GraphPane graphPane = zedGraphControl.GraphPane;
			graphPane.XAxis.Title.Text = "";
			graphPane.YAxis.Title.Text = "";
			graphPane.Title.Text = "";
			graphPane.XAxis.IsVisible = true;
			graphPane.XAxis.MajorGrid.IsVisible = true;
			graphPane.YAxis.IsVisible = false;
			graphPane.YAxis.Scale.MinAuto = true;
			graphPane.YAxis.Scale.MaxAuto = true;
			graphPane.Border = new Border(false, Color.White, 1f);
			double[] ardAmplified = null;
			int iCount = 0;
			int iStartIdx = 0;
			if (this.m_chbAllGraph.Checked && this.m_bAverageMode)
			{
				MasterPane masterPane = zedGraphControl.MasterPane;
				// The default pane is removed, so the master pane holds only the three panes added
				// below.
				masterPane.PaneList.Clear();
				if (this.m_rbtHand.Checked)
				{
					// In hand mode, each of the three averaged signals is amplified and plotted
					// from its own start index found by findStartIdx.
					double[][] arSignals = new double[][]
					{
						this.m_ardAverageSignal1,
						this.m_ardAverageSignal2,
						this.m_ardAverageSignal3
					};
					int iSignalIdx = 1;
					foreach (double[] ardSignal in arSignals)
					{
						graphPane = new GraphPane();
						graphPane.XAxis.Title.Text = "";
						graphPane.YAxis.Title.Text = "";
						graphPane.Title.Text = "";
						graphPane.XAxis.IsVisible = true;
						graphPane.XAxis.MajorGrid.IsVisible = true;
						graphPane.YAxis.IsVisible = false;
						graphPane.YAxis.Scale.MinAuto = true;
						graphPane.YAxis.Scale.MaxAuto = true;
						graphPane.Border = new Border(false, Color.White, 1f);
						ardAmplified = this.calculateAmplifierSignal(ardSignal);
						PointPairList signalList = new PointPairList();
						iCount = ardAmplified.Length;
						iStartIdx = this.findStartIdx(ardAmplified);
						for (int j = 0; j < iCount; j++)
						{
							signalList.Add(this.m_iVelocity * this.m_dDeltaT * (j - iStartIdx) / 2.0, ardAmplified[j]);
						}
						graphPane.AddCurve("", signalList, Color.Red, SymbolType.None);
						graphPane.XAxis.Scale.Min = 0.0 - this.m_iVelocity * this.m_dDeltaT * iStartIdx / 2.0;
						graphPane.XAxis.Scale.Max = (double)this.m_numTdEnd.Value * 1.5;
						masterPane.Add(graphPane);
						iSignalIdx++;
					}
					// SetLayout needs a Graphics to measure the panes; the one taken from the form
					// is disposed in finally even if layout throws.
					Graphics graphics = this.CreateGraphics();
					try
					{
						masterPane.SetLayout(graphics, PaneLayout.SquareRows);
					}
					finally
					{
						if (graphics != null)
						{
							graphics.Dispose();
						}
					}
				}
				else
				{
					// Outside hand mode, each pane shows the final signal of the matching analyzer
					// in m_arThreeMathAnalyzer; iSignalIdx counts from 1, so it is reduced by 1
					// for array access.
					double[][] arFinalSignals = new double[][]
					{
						Utils.enumeratorToDoubleArray(this.m_arThreeMathAnalyzer[0].enumerateFinalSignal()),
						Utils.enumeratorToDoubleArray(this.m_arThreeMathAnalyzer[1].enumerateFinalSignal()),
						Utils.enumeratorToDoubleArray(this.m_arThreeMathAnalyzer[2].enumerateFinalSignal())
					};
					int iSignalIdx = 1;
					double dMaxLength = 0.0;
					// The largest length among the three analyzers sets a common X limit. With
					// lengths 4.0, 5.2 and 4.8, every pane ends at 5.2 × 1.5 = 7.8.
					foreach (MathemAnalyzer mathemAnalyzer in this.m_arThreeMathAnalyzer)
					{
						double dLength = mathemAnalyzer.getDoubleLength();
						if (dLength > dMaxLength)
						{
							dMaxLength = dLength;
						}
					}
					foreach (double[] ardFinalSignal in arFinalSignals)
					{
						bool bLengthResolved = Math.Abs(this.m_arThreeMathAnalyzer[iSignalIdx - 1].getCorrFinal()) > CORRELATION_TRESHOLD;
						double dLength = this.m_arThreeMathAnalyzer[iSignalIdx - 1].getDoubleLength();
						iStartIdx = this.m_arThreeMathAnalyzer[iSignalIdx - 1].getStartFinalIdx();
						int iStopIdx = this.m_arThreeMathAnalyzer[iSignalIdx - 1].getStopFinalIdx();
						PointPairList listMark1 = new PointPairList();
						PointPairList listMark2 = new PointPairList();
						// Green vertical marks are drawn at the start and stop indices, each
						// placed relative to the start index.
						this.fillVertLine(ardFinalSignal, listMark1, iStartIdx, iStartIdx);
						this.fillVertLine(ardFinalSignal, listMark2, iStopIdx, iStartIdx);
						// The form-level lists are reused and cleared, so after the call they hold
						// the points from this report.
						PointPairList signalList = this.m_arplThreeSignals[iSignalIdx - 1];
						signalList.Clear();
						// Plots 1.5 times the stop index, capped at the array length: a stop index
						// of 200 gives 300 points, cut to 250 if the signal has only 250 samples.
						iCount = (int)(iStopIdx * 1.5);
						if (iCount > ardFinalSignal.Length)
						{
							iCount = ardFinalSignal.Length;
						}
						for (int j = 0; j < iCount; j++)
						{
							signalList.Add(this.m_iVelocity * this.m_dDeltaT * (j - iStartIdx) / 2.0, ardFinalSignal[j]);
						}
						graphPane = new GraphPane();
						graphPane.XAxis.Title.Text = "";
						graphPane.YAxis.Title.Text = "";
						graphPane.Title.Text = "";
						graphPane.XAxis.IsVisible = true;
						graphPane.XAxis.MajorGrid.IsVisible = true;
						graphPane.YAxis.IsVisible = false;
						graphPane.YAxis.Scale.MinAuto = true;
						graphPane.YAxis.Scale.MaxAuto = true;
						graphPane.Border = new Border(false, Color.White, 1f);
						this.setGraphFontSize(graphPane, 10);
						graphPane.XAxis.Scale.Min = 0.0 - this.m_iVelocity * this.m_dDeltaT * iStartIdx / 2.0;
						graphPane.XAxis.Scale.Max = dMaxLength * 1.5;
						graphPane.YAxisList.Clear();
						int iYAxisIndex = graphPane.AddYAxis("");
						// The legend shows the length with two decimals only when the correlation
						// passes the threshold, and otherwise a failure message.
						string strLabel = bLengthResolved ? ("L = " + dLength.ToString("f02") + "м") : "Не удалось вычислить длину!";
						LineItem lineItem = graphPane.AddCurve(strLabel, signalList, Color.Red, SymbolType.None);
						
						// The multi-pane legend uses a 40-point font, compared with 10 points in
						// the single-pane report.
						graphPane.Legend.FontSpec.Size = 40f;
						graphPane.Legend.Position = LegendPos.InsideTopRight;
						graphPane.Legend.FontSpec.IsBold = true;
						lineItem.YAxisIndex = iYAxisIndex;
						graphPane.YAxisList[iYAxisIndex].IsVisible = false;
						lineItem = graphPane.AddCurve("", listMark1, Color.Green, SymbolType.None);
						lineItem = graphPane.AddCurve("", listMark2, Color.Green, SymbolType.None);
						masterPane.Add(graphPane);
						iSignalIdx++;
					}
					Graphics graphics = this.CreateGraphics();
					try
					{
						masterPane.SetLayout(graphics, PaneLayout.SquareRows);
					}
					finally
					{
						if (graphics != null)
						{
							graphics.Dispose();
						}
					}
				}
				masterPane.Border = new Border(false, Color.White, 1f);
				zedGraphControl.AxisChange();
				zedGraphControl.Invalidate();
				return masterPane;
			}
			// Single-pane hand mode: the current signal is amplified and plotted from
			// findStartIdx, with the X limit taken from m_numTdEnd.
			if (this.m_rbtHand.Checked)
			{
				ardAmplified = this.calculateAmplifierSignal(this.m_ardSignal);
				iCount = ardAmplified.Length;
				iStartIdx = this.findStartIdx(ardAmplified);
				PointPairList signalList = new PointPairList();
				for (int i = 0; i < iCount; i++)
				{
					signalList.Add(this.m_iVelocity * this.m_dDeltaT * (i - iStartIdx) / 2.0, ardAmplified[i]);
				}
				graphPane.AddCurve("", signalList, Color.Red, SymbolType.None);
				graphPane.XAxis.Scale.Min = 0.0 - this.m_iVelocity * this.m_dDeltaT * iStartIdx / 2.0;
				graphPane.XAxis.Scale.Max = (double)this.m_numTdEnd.Value * 1.5;
			}
			else
			{
				// A fresh analyzer is built from the current signal, frequency and velocity.
				// calculateLength runs before the start and stop indices, correlation and length
				// are read from it.
				MathemAnalyzer mathemAnalyzer = new MathemAnalyzer(this.m_ardSignal, this.m_dFreq, this.m_iVelocity);
				double dDeviation;
				double dPseudoCorr;
				mathemAnalyzer.calculateLength(out dDeviation, out dPseudoCorr);
				iStartIdx = mathemAnalyzer.getStartFinalIdx();
				int iStopIdx = mathemAnalyzer.getStopFinalIdx();
				bool bLengthResolved = Math.Abs(mathemAnalyzer.getCorrFinal()) > CORRELATION_TRESHOLD;
				double dLength = mathemAnalyzer.getDoubleLength();
				graphPane.XAxis.Scale.Min = 0.0 - this.m_iVelocity * this.m_dDeltaT * iStartIdx / 2.0;
				// The X limit here is this signal's own length × 1.5, unlike the shared maximum
				// used in the three-pane case.
				graphPane.XAxis.Scale.Max = dLength * 1.5;
				double[] ardFinalSignal = Utils.enumeratorToDoubleArray(mathemAnalyzer.enumerateFinalSignal());
				PointPairList listMark1 = new PointPairList();
				this.fillVertLine(ardFinalSignal, listMark1, iStartIdx, iStartIdx);
				PointPairList listMark2 = new PointPairList();
				this.fillVertLine(ardFinalSignal, listMark2, iStopIdx, iStartIdx);
				PointPairList signalList = new PointPairList();
				// Uses the same 1.5 × stop-index count, capped at the final signal's length, as
				// the three-pane branch.
				iCount = (int)(iStopIdx * 1.5);
				if (iCount > ardFinalSignal.Length)
				{
					iCount = ardFinalSignal.Length;
				}
				for (int i = 0; i < iCount; i++)
				{
					signalList.Add(this.m_iVelocity * this.m_dDeltaT * (i - iStartIdx) / 2.0, ardFinalSignal[i]);
				}
				string strLabel = bLengthResolved ? ("L = " + dLength.ToString("f02") + "м") : "Не удалось вычислить длину!";
				graphPane.AddCurve(strLabel, signalList, Color.Red, SymbolType.None);
				graphPane.Legend.FontSpec.Size = 10f;
				graphPane.Legend.Position = LegendPos.InsideTopRight;
				graphPane.Legend.FontSpec.IsBold = true;
				graphPane.AddCurve("", listMark1, Color.Green, SymbolType.None);
				graphPane.AddCurve("", listMark2, Color.Green, SymbolType.None);
			}
			// Scales are computed on the detached control before the pane is returned.
			zedGraphControl.AxisChange();
			zedGraphControl.Invalidate();
			return graphPane;
		}
	}
}
