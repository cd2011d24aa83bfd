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
    public class FeatureTests
    {
        /// <summary>
        /// Y values of a curve in point order, so whole curves can be compared with Assert.Equal.
        /// </summary>
        private static double[] ys(CurveItem curve)
        {
            return curve.Points.Select(p => p.Y).ToArray();
        }

        /// <summary>
        /// Allows a gap of up to 1 because read-back samples can lose their fraction, as the
        /// averaged-file test shows by comparing against Math.Truncate of the maxima; for example,
        /// an expected 2999.6 accepts anything from 2998.6 to 3000.6.
        /// </summary>
        private static void near(double dExpected, double dActual)
        {
            Assert.InRange(dActual, dExpected - 1, dExpected + 1);
        }

        private static double parseLength(string strLabel)
        {
            // Accepts labels such as "L = 9,87м" or "L = 10.0м"; any other text fails the test and
            // shows the label.
            Match match = Regex.Match(strLabel, @"^L = ([0-9.,]+)м$");
            Assert.True(match.Success, strLabel);
            // The comma is swapped for a dot so InvariantCulture parses the value whatever decimal
            // mark the label uses; "9,87" becomes 9.87.
            return double.Parse(match.Groups[1].Value.Replace(',', '.'), CultureInfo.InvariantCulture);
        }

        private static string saveWav(TestForm t, string strName, params double[][] signals)
        {
            string strPath = Path.Combine(t.Dir, strName);
            // With three signals the three-channel saveWavFile overload is used; otherwise the
            // second channel is null for a single signal, and signals.Length is passed in the
            // position that holds 1 in the three-signal call.
            if (signals.Length == 3)
            {
                // 2048 samples at 46875.0 Hz; the spectrum test relies on these numbers for its
                // bin width of 46875 / 2048 ≈ 22.89 Hz.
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
                // The Report item stays disabled until a file has been opened;
                // OpenTxtAndWavFromMenuAndRecentFiles checks that it becomes enabled.
                Assert.Equal(5, t.Get<TabControl>("m_tabContrl").TabPages.Count);
                Assert.Equal(3, t.Form.MainMenuStrip.Items.Count);
                Assert.Equal("Сигнал", t.Pane.Title.Text);
                // The form's main pane and m_zedSignal5's GraphPane must be the same object, so
                // t.Pane stands for what is drawn in that control.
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
                // A txt file of one signal gives one curve of 2048 points.
                Assert.Equal(2048, t.Pane.CurveList[0].Points.Count);
                near(TestForm.Pile(10, 3000).Max(), ys(t.Pane.CurveList[0]).Max());
                Assert.Equal(strTxt, t.Get<ToolStripStatusLabel>("m_slbOpenFile").Text);
                Assert.True(t.Get<ToolStripMenuItem>("m_miReport").Enabled);

                // Файл *.wav с метаданными, записанный самой программой
                t.Get<TextBox>("m_tbObjectName1").Text = "Мост";
                // Object name and pile number are set through the first and second members of the
                // synchronized arrays and saved into the wav; they are then changed through the
                // third and fourth members, so only metadata read from the file can bring "Мост"
                // and 7 back on every tab.
                t.Get<NumericUpDown>("m_numPileNum2").Value = 7;
                string strWav = saveWav(t, "hit.wav", TestForm.Pile(8, 2000), TestForm.Pile(8, 1000));
                t.Get<TextBox>("m_tbObjectName3").Text = "Другой";
                t.Get<NumericUpDown>("m_numPileNum4").Value = 1;
                t.Call("openFile", strWav);
                near(TestForm.Pile(8, 2000).Max(), ys(t.Pane.CurveList[0]).Max());
                Assert.All(t.Get<TextBox[]>("m_artbObjectNames"), tb => Assert.Equal("Мост", tb.Text));
                Assert.All(t.Get<NumericUpDown[]>("m_arnumPileNums"), num => Assert.Equal(7, num.Value));
                // Integer division by 1024 only checks that the second channel holds from 2048 to
                // 3071 values.
                Assert.Equal(2, t.Get<double[]>("m_ardSignal2").Length / 1024);

                // Меню последних файлов: новый сверху, выбор открывает файл
                ToolStripItemCollection items = t.Get<ToolStripMenuItem>("m_miLastFiles").DropDownItems;
                // After the wav is opened the list holds strWav first and strTxt second; clicking
                // strTxt moves it back to the top.
                Assert.Equal(strWav, items[0].Text);
                Assert.Equal(strTxt, items[1].Text);
                t.Call("fileItemClick", items[1], EventArgs.Empty);
                Assert.Equal(strTxt, t.Get<ToolStripStatusLabel>("m_slbOpenFile").Text);

                // Одиннадцатый файл вытесняет самый старый
                string[] arstrNew = Enumerable.Range(0, 9).Select(i => t.WriteTxt(i + ".txt", TestForm.Pile(10, 3000))).ToArray();
                foreach (string strFile in arstrNew)
                {
                    t.Call("openFile", strFile);
                }
                Assert.Equal(arstrNew.Reverse().Concat(new string[] { strTxt }), items.Cast<ToolStripItem>().Take(10).Select(i => i.Text));
            }
        }

        [Fact]
        public void HandModeOptionsRedrawTheSignal()
        {
            using (TestForm t = new TestForm())
            {
                t.Call("openFile", t.WriteTxt("pile.txt", TestForm.Pile(10, 3000)));
                double[] ardSource = ys(t.Pane.CurveList[0]);
                // Each filter must change the drawn signal when checked and give back exactly the
                // original samples when unchecked, so the options do not accumulate.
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
                // The gain slider is usable only while exponential gain is checked.
                Assert.False(trackBar.Enabled);
                t.Get<CheckBox>("m_chbExpKoef").Checked = true;
                Assert.True(trackBar.Enabled);
                trackBar.Value = 20;
                double[] ardGained = ys(t.Pane.CurveList[0]);
                Assert.True(ardGained.Max() > ardSource.Max());
                // The plus button raises the gain by one step (20 to 21) and the curve peak grows
                // again; minus must return exactly the curve drawn at 20.
                t.Call("m_btMaPlus_Click", null, EventArgs.Empty);
                Assert.Equal("21", t.Get<Label>("m_lbMa").Text);
                Assert.True(ys(t.Pane.CurveList[0]).Max() > ardGained.Max());
                t.Call("m_btMaMinus_Click", null, EventArgs.Empty);
                Assert.Equal(ardGained, ys(t.Pane.CurveList[0]));

                // Конец участка и скорость меняют ось длины
                t.Get<NumericUpDown>("m_numTdEnd").Value = 20;
                // Setting m_numTdEnd to 20 must change the X scale maximum of the length axis to
                // 30.
                Assert.Equal(30, t.Pane.XAxis.Scale.Max);
                double dLastX = t.Pane.CurveList[0].Points[2047].X;
                // Length is proportional to wave speed: with the default of 4000 changed to 3000,
                // the last point (index 2047) moves to 3/4 of its old length, so 12 m would become
                // 9 m.
                t.Get<NumericUpDown>("m_numVelocity3").Value = 3000;
                // Setting one velocity box updates all its copies on the other tabs.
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
                // The spectrum is drawn as one BarItem.
                BarItem bar = Assert.IsType<BarItem>(t.Pane.CurveList.Single());
                // Bar spacing equals the frequency resolution, 46875 / 2048 ≈ 22.89 Hz.
                Assert.Equal(46875.0 / 2048, bar.Points[1].X, 6);
                // Отражения через 2L/c = 5 мс дают гармоники через 200 Гц
                PointPair peak = bar.Points.OrderByDescending(p => p.Y).First();
                // 2L/c = 2 · 10 / 4000 = 5 ms, which gives harmonics every 200 Hz; the tallest bar
                // must sit within one bin of a multiple of 200, and IEEERemainder gives the signed
                // distance to the nearest one, for example 605 → 5.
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
                // Auto mode writes the computed length into the first curve's label, and it must
                // round to 10 m.
                Assert.Equal(10, parseLength(t.Pane.CurveList[0].Label.Text), 0);
                // Auto mode draws three curves tagged 1, 2 and 3.
                Assert.Equal(new object[] { 1, 2, 3 }, t.Pane.CurveList.Select(c => c.Tag));
                // The integrator checkbox is disabled while auto mode is on.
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
                // A wav written with three signals opens in averaging mode, and the main pane
                // shows the first signal.
                Assert.True(t.Get<bool>("m_bAverageMode"));
                near(TestForm.Pile(10, 3000).Max(), ys(t.Pane.CurveList[0]).Max());

                t.Get<CheckBox>("m_chbAllGraph").Checked = true;
                MasterPane master = t.Get<ZedGraphControl>("m_zedSignal1").MasterPane;
                Assert.Equal(3, master.PaneList.Count);
                // Each pane's peak must equal the truncated peak of its signal, so the panes come
                // in the order 3000, 2700, 3300.
                Assert.Equal(new double[] { 3000, 2700, 3300 }.Select(a => Math.Truncate(TestForm.Pile(10, a).Max())),
                    master.PaneList.Select(p => ys(p.CurveList[0]).Max()));

                t.Get<RadioButton>("m_rbtAuto").Checked = true;
                master = t.Get<ZedGraphControl>("m_zedSignal1").MasterPane;
                Assert.Equal(3, master.PaneList.Count);
                Assert.All(master.PaneList, p => Assert.Equal(10, parseLength(p.CurveList[0].Label.Text), 0));
                // The all-graphs layout in auto mode uses Y axis labels of size 20 on every pane.
                Assert.All(master.PaneList, p => Assert.Equal(20, ((GraphPane)p).YAxis.Scale.FontSpec.Size));
            }
        }

        [Fact]
        public void SensorTypeChoosesSecondChannelAndFlankGraph()
        {
            using (TestForm t = new TestForm())
            {
                double[] ardChannel2 = TestForm.Pile(6, 1000);
                t.Call("openFile", saveWav(t, "two.wav", TestForm.Pile(10, 3000), ardChannel2));
                // While the sensor type is unused, only the first channel is drawn even though the
                // file has two.
                Assert.Single(t.Pane.CurveList);

                t.Get<RadioButton>("m_rbtHummer").Checked = true;
                // With the hammer sensor the second channel is drawn on its own Y axis, and its
                // samples come back truncated.
                Assert.Equal(2, t.Pane.YAxisList.Count);
                Assert.Equal(ardChannel2.Select(Math.Truncate), ys(t.Pane.CurveList[1]));

                t.Get<RadioButton>("m_rbtSensor").Checked = true;
                Assert.Equal(2, t.Pane.CurveList.Count);

                t.Get<RadioButton>("m_rbtFlank").Checked = true;
                Assert.Equal(new object[] { 5, 6, 7 }, t.Pane.CurveList.Select(c => c.Tag));
                Assert.Equal("Результирующий сигнал", t.Pane.YAxisList[2].Title.Text);
                double[] ard1 = ys(t.Pane.CurveList[0]), ard2 = ys(t.Pane.CurveList[1]);
                // The third flank curve is computed for indices 1 to 2046 only, so it has 2046
                // points: each takes channel 1 minus whichever neighbour of channel 2 (i + 1 or i
                // − 1) gives the smaller absolute difference, and a tie goes to i − 1. Example:
                // ard1[i] = 5, ard2[i + 1] = 3, ard2[i − 1] = 6 gives |2| against |−1|, so the
                // value is −1.
                Assert.Equal(Enumerable.Range(1, 2046).Select(i => Math.Abs(ard1[i] - ard2[i + 1]) < Math.Abs(ard1[i] - ard2[i - 1])
                    ? ard1[i] - ard2[i + 1] : ard1[i] - ard2[i - 1]), ys(t.Pane.CurveList[2]));

                t.Get<RadioButton>("m_rbtNoUse").Checked = true;
                // Switching back to unused drops the extra curves.
                Assert.Single(t.Pane.CurveList);

                // Фланговый и файл без второго канала: авторежим, как у прочих типов датчика
                t.Get<RadioButton>("m_rbtFlank").Checked = true;
                // The flank type stays selected while a one-channel txt file is opened, and auto
                // mode must still find the 10 m length.
                t.Call("openFile", t.WriteTxt("pile.txt", TestForm.Pile(10, 3000)));
                t.Get<RadioButton>("m_rbtAuto").Checked = true;
                Assert.Equal(10, parseLength(t.Pane.CurveList[0].Label.Text), 0);
            }
        }

        [Fact]
        public void ReportIsWrittenUnderReportsFolder()
        {
            using (TestForm t = new TestForm())
            {
                t.Get<TextBox>("m_tbObjectName1").Text = "Мост";
                t.Get<NumericUpDown>("m_numPileNum1").Value = 4;
                // The wav name starts with hit number 3 followed by a timestamp.
                t.Call("openFile", saveWav(t, "3_Signal_2026_12_01_10_20_30.wav", TestForm.Pile(10, 3000)));
                string strCaption = TestForm.AnswerModal(() => t.Call("m_miReport_Click", null, EventArgs.Empty), DialogResult.OK);
                Assert.Equal("Создание отчёта", strCaption);
                // The report is placed under Reports, then the object name, then the pile number,
                // and is numbered 1 while keeping the timestamp part of the signal file's name.
                string strReport = Path.Combine(t.Dir, "Reports", "Мост", "4", "1_Report_2026_12_01_10_20_30.pdf");
                Assert.StartsWith("%PDF", File.ReadAllText(strReport));

                // Во фланговом режиме рисовать нечем: сообщение об ошибке вместо падения
                t.Get<RadioButton>("m_rbtFlank").Checked = true;
                strCaption = TestForm.AnswerModal(() => t.Call("m_miReport_Click", null, EventArgs.Empty), DialogResult.OK);
                // In flank mode the report fails with an error box captioned "Application Error"
                // instead of an unhandled exception.
                Assert.Equal("Application Error", strCaption);
                // Файл отчета после ошибки не остается открытым
                File.Open(strReport, FileMode.Open, FileAccess.ReadWrite, FileShare.None).Close();
            }
        }
        /// <summary>
        /// Кладет удар в стенд-ин прибора и принимает его так, как это делает цикл
        /// опроса m_bgCommandService_DoWork: статус, данные, fireReceiveData.
        /// </summary>
        private static void receiveHit(TestForm t, string strHits, double[] ardChannel1, bool bTwoChannel)
        {
            // A GUID name keeps each hit file unique in the folder; each line holds a channel-1
            // value with no decimals and a second value of 100.
            File.WriteAllLines(Path.Combine(strHits, Guid.NewGuid().ToString("N") + ".txt"),
                ardChannel1.Select(v => v.ToString("F0", CultureInfo.InvariantCulture) + " 100"));
            object usbHandler = t.Get<object>("m_usbHandler");
            // Same order as the polling loop: status DATA_READY, reading into m_arDirtyData, then
            // status NO_DATA once the hit has been taken.
            Assert.Equal(E_Status.ES_DATA_READY, TestForm.Call(usbHandler, "runCommand", E_Command.EC_READ_STATUS, null));
            Assert.Equal(E_Status.ES_DATA_READED, TestForm.Call(usbHandler, "runCommand", E_Command.EC_READ_DATA, t.Get<byte[]>("m_arDirtyData")));
            Assert.Equal(E_Status.ES_NO_DATA, TestForm.Call(usbHandler, "runCommand", E_Command.EC_READ_STATUS, null));
            // bTwoChannel tells fireReceiveData whether the second channel of the hit is used.
            t.Call("fireReceiveData", bTwoChannel);
        }

        private static void withDevice(TestForm t, Action<string> action)
        {
            string strHits = Path.Combine(t.Dir, "hits");
            Directory.CreateDirectory(strHits);
            Environment.SetEnvironmentVariable("SPECTR3_DEVICE_HITS", strHits);
            object usbHandler = t.Get<object>("m_usbHandler");
            try
            {
                TestForm.Call(usbHandler, "open");
                action(strHits);
            }
            finally
            {
                // The finally block closes the handler and clears the variable even when an
                // assertion fails, so later tests start without a device.
                TestForm.Call(usbHandler, "close");
                Environment.SetEnvironmentVariable("SPECTR3_DEVICE_HITS", null);
            }
        }

        [Fact]
        public void DeviceHitIsSavedShownAndCounted()
        {
            using (TestForm t = new TestForm())
            {
                // StartupDataPath is the Data folder beside the executable and ends with a
                // directory separator.
                Assert.Equal(Path.Combine(Application.StartupPath, "Data") + Path.DirectorySeparatorChar, t.StartupDataPath);
                t.Get<TextBox>("m_tbObjectName1").Text = "Мост";
                t.Get<NumericUpDown>("m_numPileNum1").Value = 2;
                t.Get<RadioButton>("m_rbtHummer").Checked = true;
                // Samples are rounded because receiveHit writes them with no decimals, so exact
                // equality can hold after reception.
                double[] ardHit = TestForm.Pile(10, 3000).Select(v => Math.Round(v)).ToArray();
                withDevice(t, strHits =>
                {
                    receiveHit(t, strHits, ardHit, true);
                    receiveHit(t, strHits, ardHit, true);
                });
                // Each hit is saved as its own file under Data, the object name and the pile
                // number; sorting by name puts "1_" before "2_".
                string[] files = Directory.GetFiles(Path.Combine(t.Dir, "Data", "Мост", "2")).Select(Path.GetFileName).OrderBy(f => f).ToArray();
                Assert.Equal(2, files.Length);
                Assert.StartsWith("1_Signal_", files[0]);
                Assert.StartsWith("2_Signal_", files[1]);
                // After two saved hits every hit-number label shows the next number, 3.
                Assert.All(t.Get<Label[]>("m_arlbHitNums"), lb => Assert.Equal("3", lb.Text));
                Assert.Equal(ardHit, t.Get<double[]>("m_ardSignal"));
                Assert.Equal(ardHit, ys(t.Pane.CurveList[0]));
                // The hammer channel shows the constant 100 written into the second column of each
                // hit line.
                Assert.All(ys(t.Pane.CurveList[1]), v => Assert.Equal(100, v));
                Assert.EndsWith(files[1], t.Get<ToolStripStatusLabel>("m_slbOpenFile").Text);
            }
        }

        [Fact]
        public void ConnectWithoutDeviceShowsErrorBox()
        {
            using (TestForm t = new TestForm())
            {
                string strCaption = TestForm.AnswerModal(() => t.Call("m_miConnect_Click", null, EventArgs.Empty), DialogResult.OK);
                Assert.Equal("Ошибка", strCaption);
                // A failed connection leaves the polling worker stopped.
                Assert.False(t.Get<System.ComponentModel.BackgroundWorker>("m_bgCommandService").IsBusy);
            }
        }

        [Fact]
        public void ThreeDeviceHitsAreAveragedAndSaved()
        {
            using (TestForm t = new TestForm())
            {
                t.Get<TextBox>("m_tbObjectName1").Text = "Мост";
                t.Get<CheckBox>("m_chbAverage").Checked = true;
                t.Get<CheckBox>("m_chbAllGraph").Checked = true;
                double[][] hits = new double[][] { TestForm.Pile(10, 3000), TestForm.Pile(10, 2400), TestForm.Pile(10, 2700) }
                    .Select(a => a.Select(v => Math.Round(v)).ToArray()).ToArray();
                withDevice(t, strHits =>
                {
                    // Окно закрыто после первого удара: серия прервана, главное окно доступно
                    receiveHit(t, strHits, hits[0], false);
                    // The first hit of an averaging series opens m_fmAverageInfo and disables the
                    // main form; closing that window cancels the series and enables the form
                    // again.
                    Assert.False(t.Form.Enabled);
                    AverageInfoForm first = t.Get<AverageInfoForm>("m_fmAverageInfo");
                    first.Close();
                    Assert.True(t.Form.Enabled);

                    foreach (double[] ardHit in hits)
                    {
                        // Checked before every hit: nothing is saved under Data until the third
                        // hit of a series completes it.
                        Assert.Equal(0, Directory.Exists(Path.Combine(t.Dir, "Data")) ? Directory.GetFiles(Path.Combine(t.Dir, "Data"), "*", SearchOption.AllDirectories).Length : 0);
                        receiveHit(t, strHits, ardHit, false);
                    }
                    // The cancelled series' window is not reused; a new one is created for the new
                    // series.
                    Assert.NotSame(first, t.Get<AverageInfoForm>("m_fmAverageInfo"));
                });
                Assert.True(t.Form.Enabled);
                Assert.False(t.Get<AverageInfoForm>("m_fmAverageInfo").Visible);
                // The completed series produces exactly one wav, under pile 1, and it becomes the
                // open file.
                string strWav = Directory.GetFiles(Path.Combine(t.Dir, "Data", "Мост", "1")).Single();
                Assert.Equal(strWav, t.Get<string>("m_strFileName"));
                // With one file stored, the next hit number is 2.
                Assert.Equal("2", t.Get<Label>("m_lbHitNum2").Text);

                // Файл усреднения открывается как файл трех сигналов
                t.Call("openFile", strWav);
                Assert.True(t.Get<bool>("m_bAverageMode"));
                MasterPane master = t.Get<ZedGraphControl>("m_zedSignal1").MasterPane;
                Assert.Equal(3, master.PaneList.Count);
                Assert.Equal(hits.Select(h => h.Max()), master.PaneList.Select(p => ys(p.CurveList[0]).Max()));
                // Opening the saved file shows the three hits on three panes, and m_ardSignal
                // equals their average from MathUtils.calculateAverage.
                Assert.Equal(MathUtils.calculateAverage(hits[0], hits[1], hits[2]), t.Get<double[]>("m_ardSignal"));
            }
        }

        [Fact]
        public void NextHitNumberFollowsStoredFiles()
        {
            using (TestForm t = new TestForm())
            {
                string strPile = Path.Combine(t.Dir, "Data", "Мост", "5");
                Directory.CreateDirectory(strPile);
                // Empty files suffice because only the names are counted: hit numbers 3 and 7 are
                // present, and 9_Report.pdf does not count because it is not a Signal file.
                File.WriteAllText(Path.Combine(strPile, "3_Signal_2026_01_01_00_00_00.wav"), "");
                File.WriteAllText(Path.Combine(strPile, "7_Signal_2026_01_01_00_00_00.wav"), "");
                File.WriteAllText(Path.Combine(strPile, "9_Report.pdf"), "");
                t.Get<NumericUpDown>("m_numPileNum5").Value = 5;
                t.Get<TextBox>("m_tbObjectName2").Text = "Мост";
                // Choosing pile 5 and object "Мост" through different tabs updates every tab, and
                // the next number follows the highest stored one: 7 + 1 = 8.
                Assert.All(t.Get<Label[]>("m_arlbHitNums"), lb => Assert.Equal("8", lb.Text));
                Assert.All(t.Get<TextBox[]>("m_artbObjectNames"), tb => Assert.Equal("Мост", tb.Text));
                // An explicit call to updateHitNum must move every label on to 9.
                t.Call("updateHitNum");
                Assert.All(t.Get<Label[]>("m_arlbHitNums"), lb => Assert.Equal("9", lb.Text));

                t.Get<NumericUpDown>("m_numPileNum1").Value = 6;
                // Pile 6 has no folder, so numbering starts again at 1.
                Assert.Equal("1", t.Get<Label>("m_lbHitNum3").Text);
            }
        }

        [Fact]
        public void SettingsAreSavedOnCloseAndReadAtStart()
        {
            // settings.xml sits beside the test executable; the finally block deletes it so other
            // tests start from defaults.
            string strSettings = Path.Combine(Path.GetDirectoryName(Application.ExecutablePath), "settings.xml");
            try
            {
                string strTxt;
                using (TestForm t = new TestForm())
                {
                    strTxt = t.WriteTxt("pile.txt", TestForm.Pile(10, 3000));
                    t.Call("openFile", strTxt);
                    t.Set("m_strLastFolder", t.Dir);
                    t.Set("m_bDebug", true);
                    // Closing the form writes the settings file.
                    t.Form.Close();
                    Assert.True(File.Exists(strSettings));

                    using (TestForm t2 = new TestForm())
                    {
                        // A new form reads the recent files, last folder and debug flag back from
                        // the file.
                        Assert.Equal(strTxt, t2.Get<ToolStripMenuItem>("m_miLastFiles").DropDownItems[0].Text);
                        Assert.Equal(t.Dir, t2.Get<string>("m_strLastFolder"));
                        Assert.True(t2.Get<bool>("m_bDebug"));
                        // Debug mode shows the m_plInvert panel.
                        Assert.True(t2.Get<Panel>("m_plInvert").Visible);
                        // В отладке заголовок показывает корреляцию авторежима
                        t2.Get<RadioButton>("m_rbtAuto").Checked = true;
                        t2.Call("openFile", strTxt);
                        // In debug mode an auto-mode result puts a number after "Спектр-3: " in
                        // the form title.
                        Assert.Matches(@"^Спектр-3: -?[0-9]", t2.Form.Text);
                    }
                }
            }
            finally
            {
                File.Delete(strSettings);
            }
        }

        [Fact]
        public void CloseDeleteFileAndFolderList()
        {
            using (TestForm t = new TestForm())
            {
                string strFolder = Path.Combine(t.Dir, "folder");
                Directory.CreateDirectory(strFolder);
                t.WriteTxt(Path.Combine("folder", "a.txt"), TestForm.Pile(10, 3000));
                t.WriteTxt(Path.Combine("folder", "b.txt"), TestForm.Pile(8, 3000));
                // c.txt does not parse as a signal, so it must not appear in the folder list.
                t.Write(Path.Combine("folder", "c.txt"), "не число");
                t.Set("m_strLastFolder", strFolder);
                // The folder dialog is answered OK and starts in m_strLastFolder, so strFolder is
                // opened.
                TestForm.AnswerModal(() => t.Call("m_miOpenFolder_Click", null, EventArgs.Empty), DialogResult.OK);
                Assert.Equal(strFolder, t.Get<string>("m_strLastFolder"));
                ListBox lbFolder = t.Get<ListBox>("m_lbFolder");
                Assert.True(lbFolder.Visible);
                Assert.Equal(new object[] { "a.txt", "b.txt" }, lbFolder.Items.Cast<object>().OrderBy(o => o));
                // Opening a folder opens its first listed file, and selecting another entry opens
                // that file.
                Assert.Equal(Path.Combine(strFolder, (string)lbFolder.Items[0]), t.Get<string>("m_strFileName"));
                lbFolder.SelectedIndex = lbFolder.Items.IndexOf("b.txt");
                Assert.Equal(Path.Combine(strFolder, "b.txt"), t.Get<string>("m_strFileName"));

                // Удаление с подтверждением: файл пропадает из списка
                Assert.Equal("Удаление файла", TestForm.AnswerModal(() => t.Call("m_miDeleteFile_Click", null, EventArgs.Empty), DialogResult.No));
                Assert.True(File.Exists(Path.Combine(strFolder, "b.txt")));
                TestForm.AnswerModal(() => t.Call("m_miDeleteFile_Click", null, EventArgs.Empty), DialogResult.Yes);
                Assert.False(File.Exists(Path.Combine(strFolder, "b.txt")));
                // After a confirmed deletion the file is removed from the disk and from the list.
                Assert.Equal(new object[] { "a.txt" }, lbFolder.Items.Cast<object>());

                t.Call("m_miCloseFolder_Click", null, EventArgs.Empty);
                Assert.False(lbFolder.Visible);
                t.Call("m_miCloseFile_Click", null, EventArgs.Empty);
                // Closing the file clears the name and the graph and disables Delete.
                Assert.Null(t.Get<string>("m_strFileName"));
                Assert.Empty(t.Pane.CurveList);
                Assert.False(t.Get<ToolStripMenuItem>("m_miDeleteFile").Enabled);

                // Удален последний файл папки: список скрыт, файл закрыт
                TestForm.AnswerModal(() => t.Call("m_miOpenFolder_Click", null, EventArgs.Empty), DialogResult.OK);
                Assert.Equal(Path.Combine(strFolder, "a.txt"), t.Get<string>("m_strFileName"));
                TestForm.AnswerModal(() => t.Call("m_miDeleteFile_Click", null, EventArgs.Empty), DialogResult.Yes);
                // Deleting the only remaining file hides the list and closes the file.
                Assert.False(lbFolder.Visible);
                Assert.Null(t.Get<string>("m_strFileName"));
                Assert.Empty(t.Pane.CurveList);

                // Удаление не прошло (на месте файла папка): файл остается открытым и в истории
                string strTxt = t.WriteTxt("kept.txt", TestForm.Pile(10, 3000));
                t.Call("openFile", strTxt);
                File.Delete(strTxt);
                // A directory now sits at the file's path, so the deletion fails; the second
                // answer dismisses the error box, and the file stays open and first in the
                // history.
                Directory.CreateDirectory(strTxt);
                TestForm.AnswerModal(() => t.Call("m_miDeleteFile_Click", null, EventArgs.Empty), DialogResult.Yes, DialogResult.OK);
                Assert.Equal(strTxt, t.Get<string>("m_strFileName"));
                Assert.Equal(strTxt, t.Get<ToolStripMenuItem>("m_miLastFiles").DropDownItems[0].Text);
            }
        }

        [Fact]
        public void GraphContextMenuAndPointValues()
        {
            using (TestForm t = new TestForm())
            {
                ZedGraphControl zed = t.Get<ZedGraphControl>("m_zedSignal2");
                Func<ContextMenuStrip> buildMenu = () =>
                {
                    ContextMenuStrip menuStrip = new ContextMenuStrip();
                    // Eight placeholder items stand in for ZedGraph's own menu entries, which the
                    // builder hides or replaces.
                    for (int i = 0; i < 8; i++)
                    {
                        menuStrip.Items.Add(new ToolStripMenuItem("item" + i));
                    }
                    ((ZedGraphControl.ContextMenuBuilderEventHandler)TestForm.Field(zed, "ContextMenuBuilder"))(zed, menuStrip, System.Drawing.Point.Empty, ZedGraphControl.ContextMenuObjectState.Background);
                    return menuStrip;
                };
                string[] arstrItems = { "Печать...", "Показывать значения точек", "Отменить изменение масштаба",
                    "Отменить все изменения масштаба", "Перерисовать график в автомасштабе" };
                ContextMenuStrip menu = buildMenu();
                // With no file open every item is hidden.
                Assert.All(menu.Items.Cast<ToolStripItem>(), item => Assert.False(item.Available));

                t.Call("openFile", saveWav(t, "two.wav", TestForm.Pile(10, 3000), TestForm.Pile(6, 1000)));
                menu = buildMenu();
                // With a file open the menu holds exactly these five entries in this order; index
                // 4 is the autoscale redraw.
                Assert.Equal(arstrItems, menu.Items.Cast<ToolStripItem>().Select(i => i.Text));

                ZedGraphControl.PointValueHandler pointValue = (ZedGraphControl.PointValueHandler)TestForm.Field(zed, "PointValueEvent");
                CurveItem curve = t.Pane.CurveList[0];
                // Hints show length with two decimals and amplitude with three, on two lines.
                Assert.Equal("Длина, м: " + curve.Points[500].X.ToString("f02") + "\nАмплитуда: " + curve.Points[500].Y.ToString("f03"),
                    pointValue(zed, t.Pane, curve, 500));

                // Перерисовка в автомасштабе возвращает масштаб графика
                t.Pane.XAxis.Scale.Max = 3;
                menu.Items[4].PerformClick();
                // The autoscale redraw brings the length axis from 3 back to its full 15.
                Assert.Equal(15, t.Pane.XAxis.Scale.Max);

                t.Get<RadioButton>("m_rbtSpectr").Checked = true;
                pointValue = (ZedGraphControl.PointValueHandler)TestForm.Field(zed, "PointValueEvent");
                // In spectrum mode the hint starts with frequency.
                Assert.StartsWith("Частота, Гц: ", pointValue(zed, t.Pane, t.Pane.CurveList[0], 10));

                // Во фланговом режиме меню и подсказки у MainForm, после него снова у художника: по одному
                t.Get<RadioButton>("m_rbtSignal").Checked = true;
                t.Get<RadioButton>("m_rbtFlank").Checked = true;
                menu = buildMenu();
                Assert.Equal(arstrItems, menu.Items.Cast<ToolStripItem>().Select(i => i.Text));
                // Exactly one PointValueEvent handler is attached, so switching modes does not
                // stack hints.
                Assert.Single(((Delegate)TestForm.Field(zed, "PointValueEvent")).GetInvocationList());
                t.Pane.XAxis.Scale.Max = 3;
                t.Pane.CurveList.Clear();
                menu.Items[4].PerformClick();
                // In flank mode the autoscale redraw also rebuilds the cleared curves, tagged 5, 6
                // and 7.
                Assert.Equal(15, t.Pane.XAxis.Scale.Max);
                Assert.Equal(new object[] { 5, 6, 7 }, t.Pane.CurveList.Select(c => c.Tag));

                t.Get<RadioButton>("m_rbtNoUse").Checked = true;
                menu = buildMenu();
                Assert.Equal(arstrItems, menu.Items.Cast<ToolStripItem>().Select(i => i.Text));
                // Leaving flank mode still keeps a single hint handler and the same five menu
                // entries.
                Assert.Single(((Delegate)TestForm.Field(zed, "PointValueEvent")).GetInvocationList());
            }
        }

        [Fact]
        public void FullScreenAboutAndExit()
        {
            using (TestForm t = new TestForm())
            {
                t.Get<CheckBox>("m_chbFullScreen").Checked = true;
                // Full screen hides the status strip and removes the window border; unchecking
                // restores the strip.
                Assert.False(t.Get<StatusStrip>("m_statusStrip").Visible);
                Assert.Equal(FormBorderStyle.None, t.Form.FormBorderStyle);
                t.Get<CheckBox>("m_chbFullScreen").Checked = false;
                Assert.True(t.Get<StatusStrip>("m_statusStrip").Visible);

                Assert.Equal("О программе", TestForm.AnswerModal(() => t.Call("m_miAbout_Click", null, EventArgs.Empty), DialogResult.OK));
                // Answering No to the exit question keeps the form open.
                Assert.Equal("Закрытие программы", TestForm.AnswerModal(() => t.Call("m_miExit_Click", null, EventArgs.Empty), DialogResult.No));
                Assert.False(t.Form.IsDisposed);
                string strSettings = Path.Combine(Path.GetDirectoryName(Application.ExecutablePath), "settings.xml");
                // The settings file is deleted first, so its existence after the Yes answer proves
                // that exiting through the menu saved it.
                File.Delete(strSettings);
                TestForm.AnswerModal(() => t.Call("m_miExit_Click", null, EventArgs.Empty), DialogResult.Yes);
                Assert.True(t.Form.IsDisposed);
                // Выход через меню закрывает форму как обычно: настройки сохранены
                Assert.True(File.Exists(strSettings));
                File.Delete(strSettings);
            }
        }
    }
}
