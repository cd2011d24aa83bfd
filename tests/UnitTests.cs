/*
 * Exercises the program's file formats and error branches. It covers parsing and applying filter
 * coefficient files, WAV and text round trips through MainForm's private readers and writers,
 * extremum search, shortening of long paths in the status bar, status codes from commands over
 * fake serial ports, painter choice by ModeWorkHandler, and the XML settings store. Tests that
 * need the form each use their own TestForm, with a fresh form and a fresh temporary folder.
 * Private methods are called through TestForm.Call, and their out parameters are read back from
 * the args array.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using Spectr3NotebookTape.GraphPainters.PainterImpl;
using Xunit;
using ZedGraph;

namespace Spectr3NotebookTape.Tests
{
    /// <summary>
    /// Правила и ветви ошибок, на которых стоят работы программы.
    /// </summary>
    public class UnitTests
    {
        /// <summary>
        /// Half the peak-to-peak over samples 1024 to 2047; a unit sine gives 1.
        /// </summary>
        private static double amplitude(double[] ardSignal)
        {
            // Размах на второй половине записи, после переходного процесса фильтра
            return (ardSignal.Skip(1024).Max() - ardSignal.Skip(1024).Min()) / 2;
        }

        [Fact]
        public void FilterFilesParseAndFilter()
        {
            string strDir = AppDomain.CurrentDomain.BaseDirectory;
            Filter lowpass = new Filter(Path.Combine(strDir, "inner_filter_lowpass.fcf"));
            Filter hipass = new Filter(Path.Combine(strDir, "inner_filter_hipass.fcf"));
            // At 46875 samples per second, a 300 Hz tone lies in the low-pass band, and the 15000
            // Hz tone below should be cut.
            double[] ardLow = Enumerable.Range(0, 2048).Select(i => Math.Sin(2 * Math.PI * 300 * i / 46875.0)).ToArray();
            double[] ardHigh = Enumerable.Range(0, 2048).Select(i => Math.Sin(2 * Math.PI * 15000 * i / 46875.0)).ToArray();
            double[] ardOut = new double[2048];

            // apply takes the output array first and the input second, writing into the output
            // array passed in.
            lowpass.apply(ardOut, ardLow);
            Assert.InRange(amplitude(ardOut), 0.95, 1.05);
            lowpass.apply(ardOut, ardHigh);
            Assert.InRange(amplitude(ardOut), 0, 0.01);

            // ФВЧ убирает постоянную составляющую и пропускает звуковые частоты
            hipass.apply(ardOut, ardLow);
            Assert.InRange(amplitude(ardOut), 0.95, 1.05);
            hipass.apply(ardOut, Enumerable.Repeat(5.0, 2048).ToArray());
            // Input fixed at 5: once the filter settles, the last sample must be near zero.
            Assert.InRange(ardOut[2047], -0.25, 0.25);

            // Испорченный файл: разбор не проходит, фильтр не создается
            string strBroken = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".fcf");
            try
            {
                // Five bad files: a non-numeric coefficient "x", a non-numeric section count, no
                // Scale Values block, a count of 2 with only one row, and a Scale Values header
                // with no value. Each must throw InvalidDataException.
                foreach (string strText in new string[] { "% Number of Sections  : 1\nSOS matrix:\n1 2 1 1 x 0.5\nScale Values:\n0.1\n",
                    "% Number of Sections  : два\n", "% Number of Sections  : 1\nSOS matrix:\n1 2 1 1 -1.5 0.6\n",
                    "% Number of Sections  : 2\nSOS matrix:\n1 2 1 1 -1.5 0.6\n", "% Number of Sections  : 1\nSOS matrix:\n1 2 1 1 -1.5 0.6\nScale Values:\n" })
                {
                    File.WriteAllText(strBroken, strText);
                    Assert.Throws<InvalidDataException>(() => new Filter(strBroken));
                }
            }
            finally
            {
                File.Delete(strBroken);
            }
        }

        [Fact]
        public void WavWriterAndReaderRoundTrip()
        {
            using (TestForm t = new TestForm())
            {
                // Samples are truncated to whole numbers so the file's integer samples can read
                // back exactly equal.
                double[] ard1 = TestForm.Pile(10, 3000).Select(v => Math.Truncate(v)).ToArray();
                t.Get<TextBox>("m_tbObjectName1").Text = "Склад";
                string strWav = Path.Combine(t.Dir, "one.wav");
                // Arguments: path, first channel, second channel (none), sample count, channel
                // count, sample rate, and a trailing null.
                t.Call("saveWavFile", strWav, ard1, null, 2048, 1, 46875.0, null);
                // The source box is cleared before reading, so a name found in m_tbObjectName4
                // must have come from the file.
                t.Get<TextBox>("m_tbObjectName1").Text = "";

                // Out slots filled by readWavFile: [1] first channel, [2] second channel, [3]
                // count, [4] channels, [5] rate, [6] error text, [7] checked null.
                object[] args = new object[] { strWav, null, null, 0, 0, 0.0, null, null, null, null };
                Assert.True((bool)t.Call("readWavFile", args));
                Assert.Equal(ard1, (double[])args[1]);
                Assert.Null(args[2]);
                Assert.Equal(2048, args[3]);
                Assert.Equal(1, args[4]);
                Assert.Equal(46875.0, args[5]);
                Assert.Null(args[7]);
                Assert.Equal("Склад", t.Get<TextBox>("m_tbObjectName4").Text);

                // Инверсия сигнала при чтении (режим отладки)
                t.Get<CheckBox>("m_chbInvertSignal").Checked = true;
                Assert.True((bool)t.Call("readWavFile", args));
                // With the box checked, each sample reads back negated.
                Assert.Equal(ard1.Select(v => -v), (double[])args[1]);

                // Заголовок двухканального файла: байт в секунду и байт на отсчет на два канала
                t.Call("saveWavFile", strWav, ard1, ard1, 2048, 2, 46875.0, null);
                byte[] header = File.ReadAllBytes(strWav);
                // In the canonical WAV header, offset 28 holds bytes per second: 46875 * 2 bytes *
                // 2 channels = 187500. Offset 32 holds bytes per sample frame: 2 * 2 = 4.
                Assert.Equal(46875 * 4, BitConverter.ToInt32(header, 28));
                Assert.Equal(4, BitConverter.ToInt16(header, 32));
            }
        }

        [Fact]
        public void WavReaderRejectsBadHeaderAndSize()
        {
            using (TestForm t = new TestForm())
            {
                string strWav = Path.Combine(t.Dir, "bad.wav");
                // A 1000-sample file is rejected with the format message, while the 2048-sample
                // files in these tests read back.
                t.Call("saveWavFile", strWav, new double[1000], null, 1000, 1, 46875.0, null);
                object[] args = new object[] { strWav, null, null, 0, 0, 0.0, null, null, null, null };
                Assert.False((bool)t.Call("readWavFile", args));
                Assert.Equal("Неверный формат данных!", args[6]);

                t.Call("saveWavFile", strWav, new double[2048], null, 2048, 1, 46875.0, null);
                byte[] bytes = File.ReadAllBytes(strWav);
                // Offsets 0, 8, 12 and 36 start the header tags RIFF, WAVE, "fmt " and "data";
                // breaking any one must fail the read.
                foreach (int iPos in new int[] { 0, 8, 12, 36 })
                {
                    byte[] broken = (byte[])bytes.Clone();
                    broken[iPos] = (byte)'X';
                    File.WriteAllBytes(strWav, broken);
                    Assert.False((bool)t.Call("readWavFile", args));
                    Assert.Equal("Неверный формат данных!", args[6]);
                }

                // Ошибка чтения файла показывается и файл не открывается
                Assert.Equal("Ошибка", TestForm.AnswerModal(() => t.Call("openFile", strWav), DialogResult.OK));
                Assert.False(t.Get<bool>("m_bFileOpened"));
            }
        }

        [Fact]
        public void TxtReaderRejectsBadNumber()
        {
            using (TestForm t = new TestForm())
            {
                string strTxt = t.Write("bad.txt", "1.5\nabc\n");
                // Arguments: path, target buffer, capacity, and an out slot for the error text.
                object[] args = new object[] { strTxt, new double[2048], 2048, null };
                Assert.False((bool)t.Call("readTxtFile", args));
                Assert.Equal("Неверный формат данных!", args[3]);

                args[0] = t.Write("good.txt", "1.5\n-2\n");
                Assert.True((bool)t.Call("readTxtFile", args));
                // Slot 2 is still zero after reading this two-line file.
                Assert.Equal(new double[] { 1.5, -2, 0 }, ((double[])args[1]).Take(3));

                // 2049 lines exceed the capacity of 2048 and give the size message instead.
                args[0] = t.Write("long.txt", string.Join("\n", Enumerable.Repeat("1", 2049)));
                Assert.False((bool)t.Call("readTxtFile", args));
                Assert.Equal("Неверный размер файла!", args[3]);

                args[0] = Path.Combine(t.Dir, "missing.txt");
                // A missing file makes the read return false.
                Assert.False((bool)t.Call("readTxtFile", args));
            }
        }

        [Fact]
        public void FirstExtremumRunsToTheEndOfARisingOrFallingSignal()
        {
            // Searching from index 0 stops at the first local peak; on a signal that keeps rising
            // or falling, the result is the last index, 2.
            Assert.Equal(1, MathUtils.findFirstMax(new double[] { 0, 2, 1 }, 0));
            Assert.Equal(2, MathUtils.findFirstMax(new double[] { 0, 1, 2 }, 0));
            Assert.Equal(2, MathUtils.findFirstMin(new double[] { 0, -1, -2 }, 0));
        }

        [Fact]
        public void LongPathIsCompactedInStatusBar()
        {
            using (TestForm t = new TestForm())
            {
                // Two long Cyrillic folder names push the full path well past what the status bar
                // shows.
                string strDir = Path.Combine(t.Dir, "очень_длинное_имя_папки_для_проверки", "ещё_одна_папка_с_длинным_именем");
                Directory.CreateDirectory(strDir);
                string strTxt = Path.Combine(strDir, "сигнал.txt");
                File.WriteAllText(strTxt, "1\n2\n");
                t.Call("openFile", strTxt);
                string strShown = t.Get<ToolStripStatusLabel>("m_slbOpenFile").Text;
                // The shown text is shortened with "...", keeps the first five characters of the
                // full path, and ends with "/" plus the file name, a forward slash whatever the
                // platform separator.
                Assert.InRange(strShown.Length, 10, 79);
                Assert.Contains("...", strShown);
                Assert.EndsWith("/сигнал.txt", strShown);
                Assert.StartsWith(strTxt.Substring(0, 5), strShown);
            }
        }

        /// <summary>
        /// Every write returns m_iResult. The short overload reports 0 bytes transferred, and the
        /// long one reports the whole count.
        /// </summary>
        private class FakeWriter : ISerialWriter
        {
            public int m_iResult;
            public int write(byte[] buffer, int timeout, out int transferLength) { transferLength = 0; return m_iResult; }
            public int write(byte[] buffer, int offset, int count, int timeout, out int transferLength) { transferLength = count; return m_iResult; }
            public void close() { }
        }

        /// <summary>
        /// Every read puts m_bAnswer in the first requested byte, reports the whole count and
        /// returns m_iResult.
        /// </summary>
        private class FakeReader : ISerialReader
        {
            public int m_iResult;
            public byte m_bAnswer;
            public int read(byte[] buffer, int timeout, out int transferLength) { return read(buffer, 0, buffer.Length, timeout, out transferLength); }
            public int read(byte[] buffer, int offset, int count, int timeout, out int transferLength)
            {
                buffer[offset] = m_bAnswer;
                transferLength = count;
                return m_iResult;
            }
            public void close() { }
        }

        [Fact]
        public void CommandFactoryAnswersOnErrors()
        {
            FakeWriter writer = new FakeWriter();
            FakeReader reader = new FakeReader();
            ICommand status = CommandFactory.getCommand(E_Command.EC_READ_STATUS);

            // With successful I/O, answer byte 0 gives ES_NO_DATA, 1 gives ES_DATA_READY, and 7
            // gives ES_ERROR with the format message.
            reader.m_bAnswer = 0;
            Assert.Equal(E_Status.ES_NO_DATA, status.run(writer, reader, null));
            reader.m_bAnswer = 1;
            Assert.Equal(E_Status.ES_DATA_READY, status.run(writer, reader, null));
            reader.m_bAnswer = 7;
            Assert.Equal(E_Status.ES_ERROR, status.run(writer, reader, null));
            Assert.Equal("Неверный формат данных.", status.getErrorMessage());

            // A negative write result becomes ES_ERROR, and its code appears in the message.
            writer.m_iResult = -5;
            Assert.Equal(E_Status.ES_ERROR, status.run(writer, reader, null));
            Assert.Equal("Ошибка при записи: -5", status.getErrorMessage());

            writer.m_iResult = 0;
            reader.m_iResult = -7;
            ICommand data = CommandFactory.getCommand(E_Command.EC_READ_DATA);
            // The data command fails with the read code in its message when the reader returns -7.
            Assert.Equal(E_Status.ES_ERROR, data.run(writer, reader, new byte[16000]));
            Assert.Equal("Ошибка при чтении: -7", data.getErrorMessage());

            reader.m_iResult = 0;
            reader.m_bAnswer = 3;
            // Channel configuration with answer byte 3 and successful I/O returns ES_CONFIG_OK.
            Assert.Equal(E_Status.ES_CONFIG_OK, CommandFactory.getCommand(E_Command.EC_CONFIG_CHANNELS).run(writer, reader, new byte[1]));
        }

        [Fact]
        public void ModeWorkHandlerChoosesPainter()
        {
            using (TestForm t = new TestForm())
            {
                // A pile signal is opened first, so the painters have data.
                t.Call("openFile", t.WriteTxt("pile.txt", TestForm.Pile(10, 3000)));
                ModeWorkHandler handler = ModeWorkHandler.getInstance();
                Func<Type> painter = () => TestForm.Field(handler, "m_currentPainter").GetType();
                // Each key holds three event ids, sent in the order third, second, first. Id 1 or
                // 2 picks a plain or Final painter, 13 or 12 picks signal or spectrum, and 19 or
                // 18 picks one or Three.
                var expected = new Dictionary<string, Type>
                {
                    { "1 13 19", typeof(SignalPainter) }, { "1 12 19", typeof(SpectrPainter) },
                    { "2 13 19", typeof(FinalSignalPainter) }, { "2 12 19", typeof(FinalSpectrPainter) },
                    { "1 13 18", typeof(SignalPainter).Assembly.GetType("Spectr3NotebookTape.GraphPainters.PainterImpl.ThreeSignalPainter") },
                    { "1 12 18", typeof(SignalPainter).Assembly.GetType("Spectr3NotebookTape.GraphPainters.PainterImpl.ThreeSpectrPainter") },
                    { "2 13 18", typeof(SignalPainter).Assembly.GetType("Spectr3NotebookTape.GraphPainters.PainterImpl.ThreeFinalSignalPainter") },
                    { "2 12 18", typeof(SignalPainter).Assembly.GetType("Spectr3NotebookTape.GraphPainters.PainterImpl.ThreeFinalSpectrPainter") }
                };
                foreach (KeyValuePair<string, Type> pair in expected)
                {
                    int[] ids = pair.Key.Split(' ').Select(int.Parse).ToArray();
                    handler.update(t.Form, new ModeWorkArg(ids[2], null));
                    handler.update(t.Form, new ModeWorkArg(ids[1], null));
                    handler.update(t.Form, new ModeWorkArg(ids[0], null));
                    Assert.Equal(pair.Value, painter());
                }

                // Фланговый режим в ручном режиме не рисует через художников
                handler.update(t.Form, new ModeWorkArg(13, null));
                // In this state, the flank event leaves no current painter and isHummer false; the
                // hummer event then sets isHummer true and a painter again.
                handler.update(t.Form, new ModeWorkArg(ModeWorkArg.MODE_FLANK_EVENT, null));
                Assert.Null(TestForm.Field(handler, "m_currentPainter"));
                Assert.False(handler.isHummer());
                handler.update(t.Form, new ModeWorkArg(ModeWorkArg.MODE_HUMMER_EVENT, null));
                Assert.True(handler.isHummer());
                Assert.NotNull(TestForm.Field(handler, "m_currentPainter"));
            }
        }

        [Fact]
        public void SettingsStorerRoundTripAndBrokenFile()
        {
            string strFile = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".xml");
            try
            {
                XmlSettingsStorer storer = new XmlSettingsStorer(strFile);
                // A settings file that does not exist yet gives an empty list of earlier files.
                Assert.False(storer.loadEarlierFilesOpened().MoveNext());
                // Arguments: the enumerator of earlier files, the last folder and the debug flag.
                storer.saveSettings(new List<string> { "/a/1.wav", "/b/2.txt" }.GetEnumerator(), "/c", true);
                List<string> files = new List<string>();
                IEnumerator<string> enumFiles = storer.loadEarlierFilesOpened();
                while (enumFiles.MoveNext())
                {
                    files.Add(enumFiles.Current);
                }
                Assert.Equal(new string[] { "/a/1.wav", "/b/2.txt" }, files);
                Assert.Equal("/c", storer.loadLastFolder());
                Assert.True(storer.loadDebugAttribute());

                // Truncated XML: each load falls back to an empty list, an empty folder and debug
                // off.
                File.WriteAllText(strFile, "<SPECTR-3 DEBUG=");
                Assert.False(storer.loadEarlierFilesOpened().MoveNext());
                Assert.Equal("", storer.loadLastFolder());
                Assert.False(storer.loadDebugAttribute());
            }
            finally
            {
                File.Delete(strFile);
            }
        }
    }
}
