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
		private double[] m_ardSignal;
		private double[] m_ardSignal2;
		private double[] m_ardAverageSignal1;
		private double[] m_ardAverageSignal2;
		private double[] m_ardAverageSignal3;
		private int m_iVelocity;
		private int m_iStartIdx;
		private MathemAnalyzer m_mathAnalyzer;
		private bool m_bAverageMode;
		private string signalPointValueHandler(ZedGraphControl sender, GraphPane pane, CurveItem curve, int iPt)
		{
			return AbstractPainter.formPointValueText("Длина, м: ", curve, iPt);
		}
		private string spectrPointValueHandler(ZedGraphControl sender, GraphPane pane, CurveItem curve, int iPt)
		{
			return AbstractPainter.formPointValueText("Частота, Гц: ", curve, iPt);
		}
		private void m_numPileNum_ValueChanged(object sender, EventArgs e)
		{
			int num = (int)((NumericUpDown)sender).Tag;
			int value = (int)this.m_arnumPileNums[num].Value;
			for (int i = 0; i < this.m_arnumPileNums.Length; i++)
			{
				this.m_arnumPileNums[i].ValueChanged -= new EventHandler(this.m_numPileNum_ValueChanged);
				this.m_arnumPileNums[i].Value = value;
				this.m_arnumPileNums[i].ValueChanged += new EventHandler(this.m_numPileNum_ValueChanged);
			}
			this.correctObjectMetadata();
		}
		private void m_tbObjectName1_TextChanged(object sender, EventArgs e)
		{
			int num = (int)((TextBox)sender).Tag;
			string text = this.m_artbObjectNames[num].Text.Trim();
			for (int i = 0; i < this.m_artbObjectNames.Length; i++)
			{
				this.m_artbObjectNames[i].TextChanged -= new EventHandler(this.m_tbObjectName1_TextChanged);
				this.m_artbObjectNames[i].Text = text;
				this.m_artbObjectNames[i].TextChanged += new EventHandler(this.m_tbObjectName1_TextChanged);
			}
			this.correctObjectMetadata();
		}
		private void m_rbtAuto_CheckedChanged(object sender, EventArgs e)
		{
			this.m_chbIntegrator.Enabled = false;
			this.m_chbFiltrLowpass.Enabled = false;
			this.m_chbFiltrHipass.Enabled = false;
			this.m_chbExpKoef.Enabled = false;
		}
		private void m_rbtFlank_CheckedChanged(object sender, EventArgs e)
		{
			if (this.m_rbtFlank.Checked)
			{
				this.notifyObservers(new ModeWorkArg(17, null));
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
				double[] array = this.calculateAmplifierSignal(this.m_ardSignal);
				GraphPane graphPane = this.m_zedSignal1.GraphPane;
				this.setGraphFontSize(graphPane, 10);
				graphPane.GraphObjList.Clear();
				
				graphPane.YAxis.Scale.MinAuto = true;
				graphPane.YAxis.Scale.MaxAuto = true;
				this.m_plSignal.Clear();
				int num = array.Length;
				int num2 = 0;
				this.m_iStartIdx = num2;
				for (int i = 0; i < num; i++)
				{
					this.m_plSignal.Add(((double)this.m_iVelocity * this.m_dDeltaT * (double)(i - num2) / 2.0), array[i]);
				}
				graphPane.XAxis.Scale.Min = 0.0 - (double)this.m_iVelocity * this.m_dDeltaT * (double)num2 / 2.0;
				graphPane.XAxis.Scale.Max = ((double)this.m_numTdEnd.Value * 1.5);
				graphPane.XAxis.Title.Text = "Длина, м";
				graphPane.CurveList.Clear();
				graphPane.YAxis.Title.Text = "Сигнал";
				graphPane.Title.Text = "Сигнал";
				
				graphPane.YAxisList.Clear();
				int num3 = graphPane.AddYAxis("Канал 1");
				LineItem lineItem = graphPane.AddCurve("", this.m_plSignal, Color.Red, SymbolType.None);
				lineItem.YAxisIndex = num3;
				graphPane.YAxisList[num3].Title.FontSpec.FontColor = Color.Red;
				lineItem.Tag = 5;
				int num4 = 1;
				if (this.m_ardSignal2 != null)
				{
					this.m_plSignal2.Clear();
					double[] ardSignal = this.m_ardSignal2;
					ardSignal = this.calculateAmplifierSignal(ardSignal);
					num = ardSignal.Length;
					for (int j = 0; j < num; j++)
					{
						this.m_plSignal2.Add(((double)this.m_iVelocity * this.m_dDeltaT * (double)(j - num2) / 2.0), ardSignal[j]);
					}
					num4 = graphPane.AddYAxis("Канал 2");
					LineItem lineItem2 = graphPane.AddCurve("", this.m_plSignal2, Color.Blue, SymbolType.None);
					lineItem2.YAxisIndex = num4;
					graphPane.YAxisList[num4].Title.FontSpec.FontColor = Color.Blue;
					graphPane.YAxisList[num4].MajorGrid.IsZeroLine = true;
					lineItem2.Tag = 6;
					double[] ardSignal2 = this.calculateFlankResultSignal(array, ardSignal);
					this.m_plSignal3.Clear();
					for (int j = 1; j < num - 1; j++)
					{
						this.m_plSignal3.Add(((double)this.m_iVelocity * this.m_dDeltaT * (double)(j - num2) / 2.0), ardSignal2[j]);
					}
					int num5 = graphPane.AddYAxis("Результирующий сигнал");
					LineItem lineItem3 = graphPane.AddCurve("", this.m_plSignal3, Color.DarkGreen, SymbolType.None);
					lineItem3.YAxisIndex = num5;
					graphPane.YAxisList[num5].Title.FontSpec.FontColor = Color.DarkGreen;
					graphPane.YAxisList[num5].MajorGrid.IsZeroLine = true;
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
				for (int k = 0; k < this.m_arZedSignals.Length; k++)
				{
					this.m_arZedSignals[k].GraphPane = graphPane;
					this.m_arZedSignals[k].IsShowHScrollBar = true;
					this.m_arZedSignals[k].IsShowVScrollBar = true;
					this.m_arZedSignals[k].IsAutoScrollRange = true;
					this.m_arZedSignals[k].IsShowPointValues = true;
					this.m_arZedSignals[k].PointValueEvent -= new ZedGraphControl.PointValueHandler(this.signalPointValueHandler);
					this.m_arZedSignals[k].PointValueEvent -= new ZedGraphControl.PointValueHandler(this.spectrPointValueHandler);
					this.m_arZedSignals[k].PointValueEvent += new ZedGraphControl.PointValueHandler(this.signalPointValueHandler);
					this.m_arZedSignals[k].ContextMenuBuilder -= new ZedGraphControl.ContextMenuBuilderEventHandler(this.signalContextMenuBuilder);
					this.m_arZedSignals[k].ContextMenuBuilder -= new ZedGraphControl.ContextMenuBuilderEventHandler(this.spectrContextMenuBuilder);
					this.m_arZedSignals[k].ContextMenuBuilder += new ZedGraphControl.ContextMenuBuilderEventHandler(this.signalContextMenuBuilder);
					this.m_arZedSignals[k].ZoomEvent -= new ZedGraphControl.ZoomEventHandler(this.signalZoomEvent);
					this.m_arZedSignals[k].ZoomEvent += new ZedGraphControl.ZoomEventHandler(this.signalZoomEvent);
					this.m_arZedSignals[k].AxisChange();
					this.m_arZedSignals[k].Invalidate();

					if (num4 < graphPane.YAxisList.Count)
					{
						graphPane.YAxisList[num4].Scale.Min = graphPane.YAxisList[num3].Scale.Min;
						graphPane.YAxisList[num4].Scale.Max = graphPane.YAxisList[num3].Scale.Max;
					}
				}
				return;
			}
			GraphPane graphPane2 = this.m_zedSignal1.GraphPane;
			graphPane2.CurveList.Clear();
			graphPane2.Title.Text = "Сигнал";
			graphPane2.XAxis.Title.Text = "Длина, м";
			graphPane2.YAxis.Title.Text = "мм/с";
			graphPane2.YAxis.Title.FontSpec.FontColor = graphPane2.XAxis.Title.FontSpec.FontColor;
			this.m_zedSignal1.AxisChange();
			this.m_zedSignal1.Invalidate();
		}
		public void removeFlankGraphHandlers()
		{
			this.m_graphPanesHandler.removePointValueHandler(new ZedGraphControl.PointValueHandler(this.signalPointValueHandler));
			this.m_graphPanesHandler.removeContextMenuBuilder(new ZedGraphControl.ContextMenuBuilderEventHandler(this.signalContextMenuBuilder));
		}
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
				this.notifyObservers(new ModeWorkArg(15, null));
			}
		}
		private void m_chbAverage_CheckedChanged(object sender, EventArgs e)
		{
			int i = this.m_bAverageMode ? 18 : 19;
			this.notifyObservers(new ModeWorkArg(i, null));
		}
		private void m_chbAllGraph_CheckedChanged(object sender, EventArgs e)
		{
			int state = ((CheckBox)sender).Checked ? 20 : 21;
			this.notifyObservers(new ModeWorkArg(state, null));
		}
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
			double[] array = null;
			int num = 0;
			int num2 = 0;
			if (this.m_chbAllGraph.Checked && this.m_bAverageMode)
			{
				MasterPane masterPane = zedGraphControl.MasterPane;
				masterPane.PaneList.Clear();
				if (this.m_rbtHand.Checked)
				{
					double[][] array2 = new double[][]
					{
						this.m_ardAverageSignal1,
						this.m_ardAverageSignal2,
						this.m_ardAverageSignal3
					};
					int num3 = 1;
					foreach (double[] ardSignal in array2)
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
						array = this.calculateAmplifierSignal(ardSignal);
						PointPairList pointPairList = new PointPairList();
						num = array.Length;
						num2 = this.findStartIdx(array);
						for (int j = 0; j < num; j++)
						{
							pointPairList.Add(((double)this.m_iVelocity * this.m_dDeltaT * (double)(j - num2) / 2.0), array[j]);
						}
						graphPane.AddCurve("", pointPairList, Color.Red, SymbolType.None);
						graphPane.XAxis.Scale.Min = 0.0 - (double)this.m_iVelocity * this.m_dDeltaT * (double)num2 / 2.0;
						graphPane.XAxis.Scale.Max = ((double)this.m_numTdEnd.Value * 1.5);
						masterPane.Add(graphPane);
						num3++;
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
							((IDisposable)graphics).Dispose();
						}
					}
				}
				else
				{
					double[][] array3 = new double[][]
					{
						Utils.enumeratorToDoubleArray(this.m_arThreeMathAnalyzer[0].enumerateFinalSignal()),
						Utils.enumeratorToDoubleArray(this.m_arThreeMathAnalyzer[1].enumerateFinalSignal()),
						Utils.enumeratorToDoubleArray(this.m_arThreeMathAnalyzer[2].enumerateFinalSignal())
					};
					int num4 = 1;
					double num5 = 0.0;
					MathemAnalyzer[] arThreeMathAnalyzer = this.m_arThreeMathAnalyzer;
					for (int k = 0; k < arThreeMathAnalyzer.Length; k++)
					{
						MathemAnalyzer mathemAnalyzer = arThreeMathAnalyzer[k];
						double doubleLength = mathemAnalyzer.getDoubleLength();
						if (doubleLength > num5)
						{
							num5 = doubleLength;
						}
					}
					double[][] array4 = array3;
					for (int i = 0; i < array4.Length; i++)
					{
						double[] array5 = array4[i];
						bool flag = Math.Abs(this.m_arThreeMathAnalyzer[num4 - 1].getCorrFinal()) > CORRELATION_TRESHOLD;
						double doubleLength2 = this.m_arThreeMathAnalyzer[num4 - 1].getDoubleLength();
						num2 = this.m_arThreeMathAnalyzer[num4 - 1].getStartFinalIdx();
						int stopFinalIdx = this.m_arThreeMathAnalyzer[num4 - 1].getStopFinalIdx();
						PointPairList pointPairList2 = new PointPairList();
						PointPairList pointPairList3 = new PointPairList();
						this.fillVertLine(array5, pointPairList2, num2, num2);
						this.fillVertLine(array5, pointPairList3, stopFinalIdx, num2);
						PointPairList pointPairList = this.m_arplThreeSignals[num4 - 1];
						pointPairList.Clear();
						num = (int)((double)stopFinalIdx * 1.5);
						if (num > array5.Length)
						{
							num = array5.Length;
						}
						for (int j = 0; j < num; j++)
						{
							pointPairList.Add(((double)this.m_iVelocity * this.m_dDeltaT * (double)(j - num2) / 2.0), array5[j]);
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
						graphPane.XAxis.Scale.Min = 0.0 - (double)this.m_iVelocity * this.m_dDeltaT * (double)num2 / 2.0;
						graphPane.XAxis.Scale.Max = (num5 * 1.5);
						graphPane.YAxisList.Clear();
						int num6 = graphPane.AddYAxis("");
						string label = flag ? ("L = " + doubleLength2.ToString("f02") + "м") : "Не удалось вычислить длину!";
						LineItem lineItem = graphPane.AddCurve(label, pointPairList, Color.Red, SymbolType.None);
						
						graphPane.Legend.FontSpec.Size = 40f;
						graphPane.Legend.Position = LegendPos.InsideTopRight;
						graphPane.Legend.FontSpec.IsBold = true;
						lineItem.YAxisIndex = num6;
						graphPane.YAxisList[num6].IsVisible = false;
						lineItem = graphPane.AddCurve("", pointPairList2, Color.Green, SymbolType.None);
						lineItem = graphPane.AddCurve("", pointPairList3, Color.Green, SymbolType.None);
						masterPane.Add(graphPane);
						num4++;
					}
					Graphics graphics2 = this.CreateGraphics();
					try
					{
						masterPane.SetLayout(graphics2, PaneLayout.SquareRows);
					}
					finally
					{
						if (graphics2 != null)
						{
							((IDisposable)graphics2).Dispose();
						}
					}
				}
				masterPane.Border = new Border(false, Color.White, 1f);
				zedGraphControl.AxisChange();
				zedGraphControl.Invalidate();
				return masterPane;
			}
			if (this.m_rbtHand.Checked)
			{
				array = this.calculateAmplifierSignal(this.m_ardSignal);
				num = array.Length;
				num2 = this.findStartIdx(array);
				PointPairList pointPairList4 = new PointPairList();
				for (int k = 0; k < num; k++)
				{
					pointPairList4.Add(((double)this.m_iVelocity * this.m_dDeltaT * (double)(k - num2) / 2.0), array[k]);
				}
				graphPane.AddCurve("", pointPairList4, Color.Red, SymbolType.None);
				graphPane.XAxis.Scale.Min = 0.0 - (double)this.m_iVelocity * this.m_dDeltaT * (double)num2 / 2.0;
				graphPane.XAxis.Scale.Max = ((double)this.m_numTdEnd.Value * 1.5);
			}
			else
			{
				MathemAnalyzer mathemAnalyzer = new MathemAnalyzer(this.m_ardSignal, this.m_dFreq, this.m_iVelocity);
				double dLength1;
				double dLength2;
				mathemAnalyzer.calculateLength(out dLength1, out dLength2);
				num2 = mathemAnalyzer.getStartFinalIdx();
				int stopFinalIdx2 = mathemAnalyzer.getStopFinalIdx();
				bool flag2 = Math.Abs(mathemAnalyzer.getCorrFinal()) > CORRELATION_TRESHOLD;
				double doubleLength3 = mathemAnalyzer.getDoubleLength();
				graphPane.XAxis.Scale.Min = 0.0 - (double)this.m_iVelocity * this.m_dDeltaT * (double)num2 / 2.0;
				graphPane.XAxis.Scale.Max = (doubleLength3 * 1.5);
				IEnumerator enumerator = mathemAnalyzer.enumerateFinalSignal();
				double[] ardSignal2 = Utils.enumeratorToDoubleArray(enumerator);
				PointPairList pointPairList5 = new PointPairList();
				this.fillVertLine(ardSignal2, pointPairList5, num2, num2);
				PointPairList pointPairList6 = new PointPairList();
				this.fillVertLine(ardSignal2, pointPairList6, stopFinalIdx2, num2);
				PointPairList pointPairList7 = new PointPairList();
				num = (int)((double)stopFinalIdx2 * 1.5);
				if (num > ardSignal2.Length)
				{
					num = ardSignal2.Length;
				}
				for (int l = 0; l < num; l++)
				{
					pointPairList7.Add(((double)this.m_iVelocity * this.m_dDeltaT * (double)(l - num2) / 2.0), ardSignal2[l]);
				}
				string text = flag2 ? ("L = " + doubleLength3.ToString("f02") + "м") : "Не удалось вычислить длину!";
				graphPane.AddCurve(text, pointPairList7, Color.Red, SymbolType.None);
				graphPane.Legend.FontSpec.Size = 10f;
				graphPane.Legend.Position = LegendPos.InsideTopRight;
				graphPane.Legend.FontSpec.IsBold = true;
				graphPane.AddCurve("", pointPairList5, Color.Green, SymbolType.None);
				graphPane.AddCurve("", pointPairList6, Color.Green, SymbolType.None);
			}
			zedGraphControl.AxisChange();
			zedGraphControl.Invalidate();
			return graphPane;
		}
	}
}
