/*
 * Builds the PDF report for the current hit and exposes the form's signal data, settings and
 * observer list to the mode-work logic. The report is laid out on an A4 page: a frame and dividing
 * lines are stroked at absolute positions, then the document flow adds an info table, signal and
 * spectrum images rendered by ModeWorkHandler, a speed-and-filter table, a blank image and a
 * signature table. The menu handler derives the file path from the object name, pile number, hit
 * number and signal time, creates its folder, and shows either success or the exception message.
 * The checkbox handlers turn their state into a ModeWorkArg and broadcast it to every registered
 * observer.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using LibUsbDotNet.Main;
using ZedGraph;
using iTextSharp.text;
using iTextSharp.text.pdf;
using System.Drawing.Printing;
using System.Drawing.Imaging;

namespace Spectr3NotebookTape
{
    public partial class MainForm : Form, IObservable
    {
        /// <summary>
        /// Resolved once, relative to the application's start folder.
        /// </summary>
        private static string INNER_FILTR_LOWPASS_NAME = Path.Combine(Application.StartupPath, "inner_filter_lowpass.fcf");
        private static string INNER_FILTR_HIPASS_NAME = Path.Combine(Application.StartupPath, "inner_filter_hipass.fcf");
        private static string SIGNAL_FILE_NAME_PREFIX = "Signal_";
        private static string REPORT_FILE_NAME_PREFIX = "Report_";
        private delegate void voidMethod();

        /// <summary>
        /// Writes the whole report to strFileName; the finally block closes the file stream whether
        /// or not building succeeds.
        /// </summary>
        private void createReportPdf(string strFileName)
        {
            //Создаем документ
            iTextSharp.text.Rectangle pageSize = PageSize.A4;
            // The top and bottom margins of 30 match the frame lines drawn at y = 30 and at page
            // height minus 30.
            Document document = new Document(pageSize, LEFT_MARGIN, RIGHT_MARGIN, 30, 30);
            
            // FileMode.Create overwrites any existing report with the same name.
            FileStream fileStream = new FileStream(strFileName, FileMode.Create);
            try
            {
                PdfWriter writer = PdfWriter.GetInstance(document, fileStream);
                document.Open();

                document.AddAuthor("ООО НПП Dalvero");
                document.AddSubject("Отчет по удару сваи.");
                document.AddCreationDate();
                document.AddCreator("Приложение Спектр 3");
                document.AddTitle("PDF отчет");

                // Direct content draws at absolute page coordinates with the origin at the bottom
                // left, so bands are measured down from Height - 30.
                PdfContentByte cb = writer.DirectContent;

                cb.MoveTo(LEFT_MARGIN, 30);
                cb.LineTo(LEFT_MARGIN, pageSize.Height - 30);
                cb.LineTo(pageSize.Width - RIGHT_MARGIN, pageSize.Height - 30);
                cb.LineTo(pageSize.Width - RIGHT_MARGIN, 30);
                cb.LineTo(LEFT_MARGIN, 30);

                // Height of the frame; on A4 (842 points high) this is 842 - 60 = 782, and every
                // band below is a share of it.
                float fRect = pageSize.Height - 30 - 30;

                //основная информация
                float fPart = 0.037f;
                // First divider: 812 - 0.037 * 782 gives about 783.1.
                cb.MoveTo(LEFT_MARGIN, pageSize.Height - 30 - fPart * fRect);
                cb.LineTo(pageSize.Width - RIGHT_MARGIN, pageSize.Height - 30 - fPart * fRect);

                //график сигнала
                float fPartSignal = 0.35f;
                // Each later divider subtracts its own share as well; the signal band is 0.35 *
                // 782, about 273.7 points, putting this line near 509.4.
                cb.MoveTo(LEFT_MARGIN, pageSize.Height - 30 - fPart * fRect - fPartSignal * fRect);
                cb.LineTo(pageSize.Width - RIGHT_MARGIN, pageSize.Height - 30 - fPart * fRect - fPartSignal * fRect);

                //график спектра
                float fPartSpectr = 0.35f;
                // The spectrum band takes another 273.7 points, so this line falls near 235.7.
                cb.MoveTo(LEFT_MARGIN, pageSize.Height - 30 - fPart * fRect - fPartSignal * fRect - fPartSpectr * fRect);
                cb.LineTo(pageSize.Width - RIGHT_MARGIN, pageSize.Height - 30 - fPart * fRect - fPartSignal * fRect - fPartSpectr * fRect);

                //информация о скорости и фильтрах
                float fPartInfoSpeedAndFiltr = 0.032f;
                // The speed-and-filter band is 0.032 * 782, about 25.0 points, so this line falls
                // near 210.7.
                cb.MoveTo(LEFT_MARGIN, pageSize.Height - 30 - fPart * fRect - fPartSignal * fRect - fPartSpectr * fRect - fPartInfoSpeedAndFiltr * fRect);
                cb.LineTo(pageSize.Width - RIGHT_MARGIN, pageSize.Height - 30 - fPart * fRect - fPartSignal * fRect - fPartSpectr * fRect - fPartInfoSpeedAndFiltr * fRect);

                //цех
                float fPartCeh = 0.06f;
                // Measured from the page bottom rather than from the frame: 0.06 * 782 puts the
                // line at about 46.9.
                cb.MoveTo(LEFT_MARGIN, fPartCeh * fRect);
                cb.LineTo(pageSize.Width - RIGHT_MARGIN, fPartCeh * fRect);

                // Two vertical separators split the speed-and-filter row into thirds, matching the
                // three-column table added later.
                float fX = LEFT_MARGIN + (pageSize.Width - LEFT_MARGIN - RIGHT_MARGIN) / 3;
                cb.MoveTo(fX, pageSize.Height - 30 - fPart * fRect - fPartSignal * fRect - fPartSpectr * fRect);
                cb.LineTo(fX, pageSize.Height - 30 - fPart * fRect - fPartSignal * fRect - fPartSpectr * fRect - fPartInfoSpeedAndFiltr * fRect);

                fX = LEFT_MARGIN + 2 * (pageSize.Width - LEFT_MARGIN - RIGHT_MARGIN) / 3;
                cb.MoveTo(fX, pageSize.Height - 30 - fPart * fRect - fPartSignal * fRect - fPartSpectr * fRect);
                cb.LineTo(fX, pageSize.Height - 30 - fPart * fRect - fPartSignal * fRect - fPartSpectr * fRect - fPartInfoSpeedAndFiltr * fRect);
                // A single Stroke renders every segment queued since the first MoveTo; without it
                // none of the lines appear.
                cb.Stroke();

                // The font is loaded from arial.ttf in the start folder with Identity-H encoding
                // and embedded, so the Cyrillic labels render.
                BaseFont bf = BaseFont.CreateFont(Application.StartupPath + Path.DirectorySeparatorChar + "arial.ttf", BaseFont.IDENTITY_H, true);
                iTextSharp.text.Font fFont = new iTextSharp.text.Font(bf);
                fFont.Size = 10;
            
                // The date and time come from the signal file name, not from the clock.
                DateTime dt = signalFileNameToDT(m_strFileName);
                // Manual zero padding: day 5 and month 3 become 05.03; the year is padded only
                // when below 10.
                string strDate = ((dt.Day < 10) ? "0" : "") + dt.Day + "." + ((dt.Month < 10) ? "0" : "") + dt.Month + "." + ((dt.Year < 10) ? "0" : "") + dt.Year;
                // The same padding applies to the time, so 9:07:05 stays as 09:07:05.
                string strTime = ((dt.Hour < 10) ? "0" : "") + dt.Hour + ":" + ((dt.Minute < 10) ? "0" : "") + dt.Minute + ":" + ((dt.Second < 10) ? "0" : "") + dt.Second;

                //Основная информация о месте и времени /////////////////////
                PdfPTable tableInfo = new PdfPTable(2);
                tableInfo.WidthPercentage = 100;
                tableInfo.HorizontalAlignment = Element.ALIGN_LEFT;
                // The name cell spans both columns; the next row puts pile and hit on the left and
                // the right-aligned date and time on the right.
                PdfPCell c = new PdfPCell(new iTextSharp.text.Phrase(" Название объекта: " + m_artbObjectNames[0].Text.Trim(), fFont));
                c.Border = 0; c.Colspan = 2;
                tableInfo.AddCell(c);
                c = new PdfPCell(new iTextSharp.text.Phrase(" № сваи: " + m_arnumPileNums[0].Text + ";  № удара:" + m_arlbHitNums[0].Text, fFont));
                c.Border = 0;
                tableInfo.AddCell(c);
                c = new PdfPCell(new iTextSharp.text.Phrase("  Дата  " + strDate + ";  Время " + strTime, fFont));
                c.HorizontalAlignment = Element.ALIGN_RIGHT; c.Border = 0;
                tableInfo.AddCell(c);
                document.Add(tableInfo);

                ////////// graph signal
                ModeWorkHandler handler = ModeWorkHandler.getInstance();

                // The chart is sized to the usable width and its band's share of the frame, then
                // rendered to a bitmap and passed to iText as PNG bytes.
                PaneBase graphSignal = handler.formSignalReportGraph(pageSize.Width - LEFT_MARGIN - RIGHT_MARGIN, fPartSignal * fRect);
                Bitmap bitmap = graphSignal.GetImage();
                byte[] data = null;
                using (var ms = new MemoryStream())
                {
                    bitmap.Save(ms, System.Drawing.Imaging.ImageFormat.Png);
                    data = ms.ToArray();
                }
                // The image is built from the byte copy, so the bitmap can be disposed before it
                // is added.
                bitmap.Dispose();
                iTextSharp.text.Image img = iTextSharp.text.Image.GetInstance(data);
                img.Alignment = iTextSharp.text.Image.ALIGN_CENTER;
                document.Add(img);
                ////////// end graph signal

                /////// graph spectr
                PaneBase graphSpectr = handler.formSpectrReportGraph(pageSize.Width - LEFT_MARGIN - RIGHT_MARGIN, fPartSpectr * fRect);
                bitmap = graphSpectr.GetImage();
                data = null;
                using (var ms = new MemoryStream())
                {
                    bitmap.Save(ms, System.Drawing.Imaging.ImageFormat.Png);
                    data = ms.ToArray();
                }
                bitmap.Dispose();
                img = iTextSharp.text.Image.GetInstance(data);
                img.Alignment = iTextSharp.text.Image.ALIGN_CENTER;
                document.Add(img);
                ///////// end graph spectr

                /////// Информация о скорости и фильтрах /////////////////////
                bool bLowPass = handler.isAutoLength() || handler.isFiltrLowpass();
                bool bHipass = handler.isAutoLength() || handler.isFiltrHipass();
                PdfPTable table = new PdfPTable(3);
                table.WidthPercentage = 100;
                table.HorizontalAlignment = Element.ALIGN_LEFT;
                // The length uses two decimals (12.345 becomes 12.35) when resolved; otherwise
                // blank spaces keep the cell width.
                c = new PdfPCell(new iTextSharp.text.Phrase(" Длина сваи: " + (handler.isLengthResolved() ? handler.getResolvedLength().ToString("f02") + "м" : "        "), fFont));
                c.Border = 0; c.Colspan = 0;
                table.AddCell(c);
                c = new PdfPCell(new iTextSharp.text.Phrase(" Скорость: " + handler.getVelocity() + "м/с", fFont));
                c.Border = 0;
                table.AddCell(c);
                c = new PdfPCell(new iTextSharp.text.Phrase(" ФНЧ: " + (bLowPass ? "вкл." : "выкл."), fFont));
                c.Border = 0;
                table.AddCell(c);
                // The empty cell takes the first column of row two, so the coefficient sits under
                // the speed and the hipass entry under the lowpass entry.
                c = new PdfPCell(new iTextSharp.text.Phrase("", fFont));
                c.Border = 0;
                table.AddCell(c);
                c = new PdfPCell(new iTextSharp.text.Phrase(" Коэф.: " + handler.getMa(), fFont));
                c.Border = 0;
                table.AddCell(c);
                c = new PdfPCell(new iTextSharp.text.Phrase(" ФВЧ: " + (bHipass ? "вкл." : "выкл."), fFont));
                c.Border = 0;
                table.AddCell(c);
                document.Add(table);

                const int PART_CEH_WIDTH = 100;
                // 100 * 1.63 truncates to 163, so a blank 100 by 163 image reserves space in the
                // flow.
                const int PART_CEH_HEIGHT = (int)(PART_CEH_WIDTH * 1.63);
                bitmap = new Bitmap(PART_CEH_WIDTH, PART_CEH_HEIGHT);
                data = null;
                using (var ms = new MemoryStream())
                {
                    bitmap.Save(ms, System.Drawing.Imaging.ImageFormat.Png);
                    data = ms.ToArray();
                }
                bitmap.Dispose();
                img = iTextSharp.text.Image.GetInstance(data);
                img.Alignment = iTextSharp.text.Image.ALIGN_CENTER;
                document.Add(img);
            
                // Two-column signature row with labels only, left for filling in by hand.
                table = new PdfPTable(2);
                table.WidthPercentage = 100;
                table.HorizontalAlignment = Element.ALIGN_LEFT;
                c = new PdfPCell(new iTextSharp.text.Phrase(" Дата:", fFont));
                c.Border = 0; c.Colspan = 0;
                table.AddCell(c);
                c = new PdfPCell(new iTextSharp.text.Phrase(" Составил:", fFont));
                c.Border = 0;
                table.AddCell(c);
                document.Add(table);
            
                // Closing the document flushes the PDF into the stream; this must happen before
                // the finally block closes the stream.
                document.Close();
            }
            finally
            {
                fileStream.Close();
            }
        }

        private void m_miReport_Click(object sender, EventArgs e)
        {
            // Directory creation runs before the try, so only failures in building the PDF reach
            // the error box.
            string strReportFileName = formCurrentReportName();
            createFileDirIfNotExist(strReportFileName);
            try
            {
                createReportPdf(strReportFileName);
                MessageBox.Show("Отчёт успешно создан в " + strReportFileName, "Создание отчёта", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, "Application Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        private string formCurrentReportName()
        {
            // The result is reports path, object name, pile number, then hit_Report_time plus the
            // extension: object A, pile 7, hit 2 give A\7\2_Report_<time>. Because the path is
            // concatenated directly, m_strReportsAppPath must end with a separator.
            return m_strReportsAppPath + m_tbObjectName1.Text.Trim() + Path.DirectorySeparatorChar +
                m_numPileNum1.Text.Trim() + Path.DirectorySeparatorChar + m_lbHitNum1.Text + "_" + REPORT_FILE_NAME_PREFIX +
                StringUtils.formatTDtoString(signalFileNameToDT(m_strFileName)) + FILE_EXT_PDF;
        }

        public IEnumerator getChannel1Data()
        {
            // Returns null rather than an empty enumerator when no signal is loaded; the same
            // holds for the getters below.
            if (m_ardSignal == null)
                return null;
            return m_ardSignal.GetEnumerator();
        }

        public IEnumerator getChannel2Data()
        {
            if (m_ardSignal2 == null)
                return null;
            return m_ardSignal2.GetEnumerator();
        }

        public IEnumerator getAverageSignal1()
        {
            if (m_ardAverageSignal1 == null)
                return null;
            return m_ardAverageSignal1.GetEnumerator();
        }

        public IEnumerator getAverageSignal2()
        {
            if (m_ardAverageSignal2 == null)
                return null;
            return m_ardAverageSignal2.GetEnumerator();
        }

        public IEnumerator getAverageSignal3()
        {
            if (m_ardAverageSignal3 == null)
                return null;
            return m_ardAverageSignal3.GetEnumerator();
        }

        // IObservable

        public void addObserver(IObserver o)
        {
            m_vObservers.Add(o);
        }

        public void notifyObservers()
        {
            // Same as notifying with a null argument.
            notifyObservers(null);
        }

        public void notifyObservers(object arg)
        {
            // Each observer receives this form as the source, together with the same argument.
            foreach (var observer in m_vObservers)
                observer.update(this, arg);
        }

        public void deleteObserver(IObserver o)
        {
            m_vObservers.Remove(o);
        }

        public int getVelocity()
        {
            return m_iVelocity;
        }

        public double getSampleRate()
        {
            // The sample rate is the stored m_dFreq.
            return m_dFreq;
        }

        public int getNumTdEnd()
        {
            // The cast to int drops any fractional part of the control's value.
            return (int)m_numTdEnd.Value;
        }

        public int getTrackBarValue()
        {
            return m_trackBar.Value;
        }

        private void m_chbIntegrator_CheckedChanged(object sender, EventArgs e)
        {
            // The checkbox state becomes a pressed or unpressed code, sent with a null payload.
            int nMode;
            if (m_chbIntegrator.Checked)
                nMode = ModeWorkArg.INTEGRATOR_PRESSED;
            else
                nMode = ModeWorkArg.INTEGRATOR_UNPRESSED;
            notifyObservers(new ModeWorkArg(nMode, null));
        }

        private void m_chbFiltrLowpass_CheckedChanged(object sender, EventArgs e)
        {
            // Same pattern for the lowpass filter checkbox.
            int nMode;
            if (m_chbFiltrLowpass.Checked)
                nMode = ModeWorkArg.MODE_LOWPASS_PRESSED;
            else
                nMode = ModeWorkArg.MODE_LOWPASS_UNPRESSED;
            notifyObservers(new ModeWorkArg(nMode, null));
        }
    }
}
