using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using Xunit;
using ZedGraph;

namespace Spectr3NotebookTape.Tests
{
    /// <summary>
    /// Одна проверка на каждую работу программы, через MainForm, как ее собирает программа.
    /// </summary>
    public class JobTests
    {
        private static double[] ys(CurveItem curve)
        {
            return curve.Points.Select(p => p.Y).ToArray();
        }

        private static void near(double dExpected, double dActual)
        {
            Assert.InRange(dActual, dExpected - 1, dExpected + 1);
        }

        private static double parseLength(string strLabel)
        {
            Match match = Regex.Match(strLabel, @"^L = ([0-9.,]+)м$");
            Assert.True(match.Success, strLabel);
            return double.Parse(match.Groups[1].Value.Replace(',', '.'), CultureInfo.InvariantCulture);
        }

        private static string saveWav(TestForm t, string strName, params double[][] signals)
        {
            string strPath = Path.Combine(t.Dir, strName);
            if (signals.Length == 3)
            {
                t.Call("saveWavFile", strPath, signals[0], signals[1], signals[2], 2048, 1, 46875.0, null);
            }
            else
            {
                t.Call("saveWavFile", strPath, signals[0], signals.Length == 2 ? signals[1] : null, 2048, signals.Length, 46875.0, null);
            }
            return strPath;
        }

        [Fact]
        public void StartShowsTabsMenusGraphsAndStatus()
        {
            using (TestForm t = new TestForm())
            {
                Assert.Equal("Спектр-3", t.Form.Text);
                Assert.Equal(5, t.Get<TabControl>("m_tabContrl").TabPages.Count);
                Assert.Equal(3, t.Form.MainMenuStrip.Items.Count);
                Assert.Equal("Сигнал", t.Pane.Title.Text);
                Assert.Same(t.Pane, t.Get<ZedGraphControl>("m_zedSignal5").GraphPane);
                Assert.Equal("Нет связи с прибором", t.Get<ToolStripStatusLabel>("m_slbConnect").Text);
                Assert.False(t.Get<ToolStripMenuItem>("m_miReport").Enabled);
            }
        }

        [Fact]
        public void OpenTxtAndWavFromMenuAndRecentFiles()
        {
            using (TestForm t = new TestForm())
            {
                string strTxt = t.WriteTxt("pile.txt", TestForm.Pile(10, 3000));
                t.Call("openFile", strTxt);
                Assert.Equal(2048, t.Pane.CurveList[0].Points.Count);
                near(TestForm.Pile(10, 3000).Max(), ys(t.Pane.CurveList[0]).Max());
                Assert.Equal(strTxt, t.Get<ToolStripStatusLabel>("m_slbOpenFile").Text);
                Assert.True(t.Get<ToolStripMenuItem>("m_miReport").Enabled);

                // Файл *.wav с метаданными, записанный самой программой
                t.Get<TextBox>("m_tbObjectName1").Text = "Мост";
                t.Get<NumericUpDown>("m_numPileNum2").Value = 7;
                string strWav = saveWav(t, "hit.wav", TestForm.Pile(8, 2000), TestForm.Pile(8, 1000));
                t.Get<TextBox>("m_tbObjectName3").Text = "Другой";
                t.Get<NumericUpDown>("m_numPileNum4").Value = 1;
                t.Call("openFile", strWav);
                near(TestForm.Pile(8, 2000).Max(), ys(t.Pane.CurveList[0]).Max());
                Assert.All(t.Get<TextBox[]>("m_artbObjectNames"), tb => Assert.Equal("Мост", tb.Text));
                Assert.All(t.Get<NumericUpDown[]>("m_arnumPileNums"), num => Assert.Equal(7, num.Value));
                Assert.Equal(2, t.Get<double[]>("m_ardSignal2").Length / 1024);

                // Меню последних файлов: новый сверху, выбор открывает файл
                ToolStripItemCollection items = t.Get<ToolStripMenuItem>("m_miLastFiles").DropDownItems;
                Assert.Equal(strWav, items[0].Text);
                Assert.Equal(strTxt, items[1].Text);
                t.Call("fileItemClick", items[1], EventArgs.Empty);
                Assert.Equal(strTxt, t.Get<ToolStripStatusLabel>("m_slbOpenFile").Text);
            }
        }

        [Fact]
        public void HandModeOptionsRedrawTheSignal()
        {
            using (TestForm t = new TestForm())
            {
                t.Call("openFile", t.WriteTxt("pile.txt", TestForm.Pile(10, 3000)));
                double[] ardSource = ys(t.Pane.CurveList[0]);
                foreach (string strName in new string[] { "m_chbIntegrator", "m_chbFiltrLowpass", "m_chbFiltrHipass" })
                {
                    CheckBox checkBox = t.Get<CheckBox>(strName);
                    Assert.True(checkBox.Enabled, strName);
                    checkBox.Checked = true;
                    Assert.NotEqual(ardSource, ys(t.Pane.CurveList[0]));
                    checkBox.Checked = false;
                    Assert.Equal(ardSource, ys(t.Pane.CurveList[0]));
                }

                // Экспоненциальное усиление: ползунок и кнопки +/-
                TrackBar trackBar = t.Get<TrackBar>("m_trackBar");
                Assert.False(trackBar.Enabled);
                t.Get<CheckBox>("m_chbExpKoef").Checked = true;
                Assert.True(trackBar.Enabled);
                trackBar.Value = 20;
                double[] ardGained = ys(t.Pane.CurveList[0]);
                Assert.True(ardGained.Max() > ardSource.Max());
                t.Call("m_btMaPlus_Click", null, EventArgs.Empty);
                Assert.Equal("21", t.Get<Label>("m_lbMa").Text);
                Assert.True(ys(t.Pane.CurveList[0]).Max() > ardGained.Max());
                t.Call("m_btMaMinus_Click", null, EventArgs.Empty);
                Assert.Equal(ardGained, ys(t.Pane.CurveList[0]));

                // Конец участка и скорость меняют ось длины
                t.Get<NumericUpDown>("m_numTdEnd").Value = 20;
                Assert.Equal(30, t.Pane.XAxis.Scale.Max);
                double dLastX = t.Pane.CurveList[0].Points[2047].X;
                t.Get<NumericUpDown>("m_numVelocity3").Value = 3000;
                Assert.All(t.Get<NumericUpDown[]>("m_arnumVelocities"), num => Assert.Equal(3000, num.Value));
                Assert.Equal(dLastX * 3000 / 4000, t.Pane.CurveList[0].Points[2047].X, 6);
            }
        }

        [Fact]
        public void SpectrumShowsBarsOverFrequency()
        {
            using (TestForm t = new TestForm())
            {
                t.Call("openFile", t.WriteTxt("pile.txt", TestForm.Pile(10, 3000)));
                t.Get<RadioButton>("m_rbtSpectr").Checked = true;
                Assert.Equal("Спектр", t.Pane.Title.Text);
                BarItem bar = Assert.IsType<BarItem>(t.Pane.CurveList.Single());
                Assert.Equal(46875.0 / 2048, bar.Points[1].X, 6);
                // Отражения через 2L/c = 5 мс дают гармоники через 200 Гц
                PointPair peak = bar.Points.OrderByDescending(p => p.Y).First();
                Assert.InRange(Math.IEEERemainder(peak.X, 200), -bar.Points[1].X, bar.Points[1].X);
                t.Get<RadioButton>("m_rbtSignal").Checked = true;
                Assert.Equal("Сигнал", t.Pane.Title.Text);
            }
        }

        [Fact]
        public void AutoModeFindsPileLengthOrSaysItCannot()
        {
            using (TestForm t = new TestForm())
            {
                t.Get<RadioButton>("m_rbtAuto").Checked = true;
                t.Call("openFile", t.WriteTxt("pile.txt", TestForm.Pile(10, 3000)));
                Assert.Equal(10, parseLength(t.Pane.CurveList[0].Label.Text), 0);
                Assert.Equal(new object[] { 1, 2, 3 }, t.Pane.CurveList.Select(c => c.Tag));
                Assert.False(t.Get<CheckBox>("m_chbIntegrator").Enabled);

                t.Get<RadioButton>("m_rbtSpectr").Checked = true;
                Assert.IsType<BarItem>(t.Pane.CurveList[0]);
                Assert.Equal(10, parseLength(t.Pane.CurveList[0].Label.Text), 0);

                t.Get<RadioButton>("m_rbtSignal").Checked = true;
                // Удар без отражения от нижнего конца
                double[] ardSingle = TestForm.Pile(10, 3000).Select((v, i) => i < 200 ? v : 0).ToArray();
                t.Call("openFile", t.WriteTxt("single.txt", ardSingle));
                Assert.Equal("Не удалось вычислить длину!", t.Pane.CurveList[0].Label.Text);
            }
        }

        [Fact]
        public void AveragedFileShowsThreePanesWithAllGraphs()
        {
            using (TestForm t = new TestForm())
            {
                string strWav = saveWav(t, "avg.wav", TestForm.Pile(10, 3000), TestForm.Pile(10, 2700), TestForm.Pile(10, 3300));
                t.Call("openFile", strWav);
                Assert.True(t.Get<bool>("m_bAverageMode"));
                near(TestForm.Pile(10, 3000).Max(), ys(t.Pane.CurveList[0]).Max());

                t.Get<CheckBox>("m_chbAllGraph").Checked = true;
                MasterPane master = t.Get<ZedGraphControl>("m_zedSignal1").MasterPane;
                Assert.Equal(3, master.PaneList.Count);
                Assert.Equal(new double[] { 3000, 2700, 3300 }.Select(a => Math.Truncate(TestForm.Pile(10, a).Max())),
                    master.PaneList.Select(p => ys(p.CurveList[0]).Max()));

                t.Get<RadioButton>("m_rbtAuto").Checked = true;
                master = t.Get<ZedGraphControl>("m_zedSignal1").MasterPane;
                Assert.Equal(3, master.PaneList.Count);
                Assert.All(master.PaneList, p => Assert.Equal(10, parseLength(p.CurveList[0].Label.Text), 0));
            }
        }

        [Fact]
        public void SensorTypeChoosesSecondChannelAndFlankGraph()
        {
            using (TestForm t = new TestForm())
            {
                double[] ardChannel2 = TestForm.Pile(6, 1000);
                t.Call("openFile", saveWav(t, "two.wav", TestForm.Pile(10, 3000), ardChannel2));
                Assert.Single(t.Pane.CurveList);

                t.Get<RadioButton>("m_rbtHummer").Checked = true;
                Assert.Equal(2, t.Pane.YAxisList.Count);
                Assert.Equal(ardChannel2.Select(Math.Truncate), ys(t.Pane.CurveList[1]));

                t.Get<RadioButton>("m_rbtSensor").Checked = true;
                Assert.Equal(2, t.Pane.CurveList.Count);

                t.Get<RadioButton>("m_rbtFlank").Checked = true;
                Assert.Equal(new object[] { 5, 6, 7 }, t.Pane.CurveList.Select(c => c.Tag));
                Assert.Equal("Результирующий сигнал", t.Pane.YAxisList[2].Title.Text);

                t.Get<RadioButton>("m_rbtNoUse").Checked = true;
                Assert.Single(t.Pane.CurveList);
            }
        }

        [Fact]
        public void ReportIsWrittenUnderReportsFolder()
        {
            using (TestForm t = new TestForm())
            {
                t.Get<TextBox>("m_tbObjectName1").Text = "Мост";
                t.Get<NumericUpDown>("m_numPileNum1").Value = 4;
                t.Call("openFile", saveWav(t, "3_Signal_2026_12_01_10_20_30.wav", TestForm.Pile(10, 3000)));
                string strCaption = TestForm.AnswerModal(() => t.Call("m_miReport_Click", null, EventArgs.Empty), DialogResult.OK);
                Assert.Equal("Создание отчёта", strCaption);
                string strReport = Path.Combine(t.Dir, "Reports", "Мост", "4", "1_Report_2026_12_01_10_20_30.pdf");
                Assert.StartsWith("%PDF", File.ReadAllText(strReport));

                // Во фланговом режиме рисовать нечем: сообщение об ошибке вместо падения
                t.Get<RadioButton>("m_rbtFlank").Checked = true;
                strCaption = TestForm.AnswerModal(() => t.Call("m_miReport_Click", null, EventArgs.Empty), DialogResult.OK);
                Assert.Equal("Application Error", strCaption);
            }
        }
    }
}
