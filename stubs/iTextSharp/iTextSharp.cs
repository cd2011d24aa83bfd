// Замена iTextSharp, написанная для этого проекта (stand-in for iTextSharp written for this project):
// только те члены, которые вызывает MainForm.createReportPdf (src/MainForm.Report.cs).
// Саму запись PDF делает PDFsharp 6 (hands the PDF writing to PDFsharp).
using System;
using System.Collections.Generic;
using System.IO;
using PdfSharp.Drawing;
using PdfSharp.Fonts;
using PdfSharp.Pdf;
using iTextSharp.text.pdf;

namespace iTextSharp.text
{
    // Элемент, который можно добавить в документ (таблица или картинка)
    public interface IElement
    {
    }

    public static class Element
    {
        public const int ALIGN_LEFT = 0;
        /// <summary>
        /// ALIGN_CENTER is internal in this stub, so code outside it reaches the value through
        /// Image.ALIGN_CENTER; in iTextSharp Element.ALIGN_CENTER is public.
        /// </summary>
        internal const int ALIGN_CENTER = 1;
        public const int ALIGN_RIGHT = 2;
    }

    public class Rectangle
    {
        private readonly float m_fWidth, m_fHeight;
        /// <summary>
        /// The constructor is internal here, so PageSize.A4 is the only page size available;
        /// iTextSharp's Rectangle(width, height) constructor is public.
        /// </summary>
        internal Rectangle(float fWidth, float fHeight) { m_fWidth = fWidth; m_fHeight = fHeight; }
        public float Width { get { return m_fWidth; } }
        public float Height { get { return m_fHeight; } }
    }

    public class PageSize
    {
        public static readonly Rectangle A4 = new Rectangle(595, 842);
    }

    public class Font
    {
        internal readonly BaseFont m_baseFont;
        public Font(BaseFont bf) { m_baseFont = bf; Size = 12; }
        public float Size { get; set; }

        internal XFont toXFont()
        {
            // Identity-H: юникод; PDFsharp встраивает в файл подмножество шрифта
            return new XFont(m_baseFont.m_strFamily, Size, XFontStyleEx.Regular,
                new XPdfFontOptions(PdfFontEncoding.Unicode, PdfFontEmbedding.TryComputeSubset));
        }
    }

    public class Phrase
    {
        internal readonly string m_str;
        internal readonly Font m_font;
        public Phrase(string str, Font font) { m_str = str ?? ""; m_font = font; }
    }

    public class Image : IElement
    {
        public const int ALIGN_CENTER = Element.ALIGN_CENTER;
        private readonly byte[] m_arData;
        private readonly int m_iPixelWidth, m_iPixelHeight;
        public int Alignment { get; set; }

        private Image(byte[] arData)
        {
            m_arData = arData;
            XImage img = XImage.FromStream(new MemoryStream(arData));
            m_iPixelWidth = img.PixelWidth;
            m_iPixelHeight = img.PixelHeight;
        }

        public static Image GetInstance(byte[] arPng) { return new Image(arPng); }

        // Размер в точках = размер в пикселях; уменьшаем, только если шире поля текста
        internal void layout(Document doc)
        {
            double dW = m_iPixelWidth, dH = m_iPixelHeight;
            if (dW > doc.textWidth) { dH *= doc.textWidth / dW; dW = doc.textWidth; }
            if (dH > doc.spaceLeft()) doc.newPage();
            if (dH > doc.spaceLeft()) { dW *= doc.spaceLeft() / dH; dH = doc.spaceLeft(); }
            double dX = doc.m_fLeft + (Alignment == Element.ALIGN_CENTER ? (doc.textWidth - dW) / 2 :
                                       Alignment == Element.ALIGN_RIGHT ? doc.textWidth - dW : 0);
            using (XImage img = XImage.FromStream(new MemoryStream(m_arData)))
                doc.m_gfx.DrawImage(img, dX, doc.m_dY, dW, dH);
            doc.m_dY += dH;
        }
    }

    public class Document
    {
        internal readonly Rectangle m_pageSize;
        internal readonly float m_fLeft, m_fRight, m_fTop, m_fBottom;
        internal PdfWriter m_writer;
        internal readonly PdfDocument m_pdf = new PdfDocument();
        internal XGraphics m_gfx;
        internal double m_dY;           // текущая позиция сверху страницы, точки
        private bool m_bPageEmpty;

        public Document(Rectangle pageSize, float fLeft, float fRight, float fTop, float fBottom)
        {
            m_pageSize = pageSize;
            m_fLeft = fLeft; m_fRight = fRight; m_fTop = fTop; m_fBottom = fBottom;
        }

        internal double textWidth { get { return m_pageSize.Width - m_fLeft - m_fRight; } }
        internal double spaceLeft() { return m_pageSize.Height - m_fBottom - m_dY; }

        public void Open()
        {
            if (m_writer == null)
                throw new InvalidOperationException("Document.Open: сначала нужен PdfWriter.GetInstance");
            if (m_gfx == null) newPage();
        }

        internal void newPage()
        {
            if (m_gfx != null && m_bPageEmpty) return;
            endPage();
            PdfPage page = m_pdf.AddPage();
            page.Width = XUnit.FromPoint(m_pageSize.Width);
            page.Height = XUnit.FromPoint(m_pageSize.Height);
            m_gfx = XGraphics.FromPdfPage(page);
            m_dY = m_fTop;
            m_bPageEmpty = true;
        }

        // Линии DirectContent рисуются поверх содержимого страницы, как в iText
        private void endPage()
        {
            if (m_gfx == null) return;
            m_writer.DirectContent.flush(m_gfx, m_pageSize.Height);
            m_gfx.Dispose();
            m_gfx = null;
        }

        public bool Add(IElement element)
        {
            if (m_gfx == null)
                throw new InvalidOperationException("Document.Add: документ не открыт");
            if (element is PdfPTable) ((PdfPTable)element).layout(this);
            else if (element is Image) ((Image)element).layout(this);
            else throw new NotSupportedException("Document.Add: " + element);
            m_bPageEmpty = false;
            return true;
        }

        public bool AddAuthor(string str) { m_pdf.Info.Author = str; return true; }
        public bool AddSubject(string str) { m_pdf.Info.Subject = str; return true; }
        public bool AddCreator(string str) { m_pdf.Info.Creator = str; return true; }
        public bool AddTitle(string str) { m_pdf.Info.Title = str; return true; }
        public bool AddCreationDate() { m_pdf.Info.CreationDate = DateTime.Now; return true; }

        public void Close()
        {
            if (m_writer == null) return;
            if (m_gfx == null) newPage();
            endPage();
            m_pdf.Save(m_writer.m_stream, true);
            m_writer = null;
        }
    }
}

namespace iTextSharp.text.pdf
{
    using iTextSharp.text;

    public class PdfWriter
    {
        internal readonly Stream m_stream;
        private readonly PdfContentByte m_cb = new PdfContentByte();
        private PdfWriter(Stream stream) { m_stream = stream; }

        public static PdfWriter GetInstance(Document document, Stream stream)
        {
            PdfWriter writer = new PdfWriter(stream);
            document.m_writer = writer;
            return writer;
        }

        public PdfContentByte DirectContent { get { return m_cb; } }
    }

    // Линии в координатах страницы iText: начало внизу слева, точки
    public class PdfContentByte
    {
        private readonly List<List<XPoint>> m_arPath = new List<List<XPoint>>();   // текущий путь
        private readonly List<XPoint[]> m_arStroked = new List<XPoint[]>();        // обведённые линии страницы

        public void MoveTo(float fX, float fY) { m_arPath.Add(new List<XPoint> { new XPoint(fX, fY) }); }

        public void LineTo(float fX, float fY)
        {
            if (m_arPath.Count == 0) MoveTo(fX, fY);
            else m_arPath[m_arPath.Count - 1].Add(new XPoint(fX, fY));
        }

        public void Stroke()
        {
            foreach (List<XPoint> arSub in m_arPath)
                if (arSub.Count > 1) m_arStroked.Add(arSub.ToArray());
            m_arPath.Clear();
        }

        internal void flush(XGraphics gfx, double dPageHeight)
        {
            XPen pen = new XPen(XColors.Black, 1) { LineJoin = XLineJoin.Miter };
            foreach (XPoint[] arPts in m_arStroked)
            {
                XPoint[] arTop = new XPoint[arPts.Length];
                for (int i = 0; i < arPts.Length; i++) arTop[i] = new XPoint(arPts[i].X, dPageHeight - arPts[i].Y);
                gfx.DrawLines(pen, arTop);
            }
            m_arStroked.Clear();
            m_arPath.Clear();
        }
    }

    public class BaseFont
    {
        public const string IDENTITY_H = "Identity-H";
        internal readonly string m_strFamily;
        private BaseFont(string strFamily) { m_strFamily = strFamily; }

        // Шрифт берётся из указанного файла TrueType через IFontResolver
        public static BaseFont CreateFont(string strPath, string strEncoding, bool bEmbedded)
        {
            // strEncoding and bEmbedded are ignored in this stub: every font is written with
            // Unicode encoding and an embedded subset, while iTextSharp honours both the encoding
            // and the embedding flag.
            return new BaseFont(FileFontResolver.register(strPath));
        }
    }

    internal class FileFontResolver : IFontResolver
    {
        private static readonly FileFontResolver s_instance = new FileFontResolver();
        private static readonly Dictionary<string, string> s_mapPathToFace = new Dictionary<string, string>();
        private static readonly Dictionary<string, byte[]> s_mapFaceToData = new Dictionary<string, byte[]>();

        internal static string register(string strPath)
        {
            lock (s_mapFaceToData)
            {
                string strFull = Path.GetFullPath(strPath);
                string strFace;
                if (!s_mapPathToFace.TryGetValue(strFull, out strFace))
                {
                    byte[] arData = File.ReadAllBytes(strFull);
                    strFace = "itsfont" + s_mapFaceToData.Count;
                    s_mapFaceToData[strFace] = arData;
                    s_mapPathToFace[strFull] = strFace;
                }
                if (GlobalFontSettings.FontResolver != s_instance)
                {
                    try { GlobalFontSettings.FontResolver = s_instance; }
                    catch (InvalidOperationException) { }   // уже задан раньше: оставляем как есть
                }
                return strFace;
            }
        }

        public FontResolverInfo ResolveTypeface(string strFamily, bool bBold, bool bItalic)
        {
            lock (s_mapFaceToData)
                return s_mapFaceToData.ContainsKey(strFamily) ? new FontResolverInfo(strFamily) : null;
        }

        public byte[] GetFont(string strFace)
        {
            byte[] arData;
            lock (s_mapFaceToData)
                return s_mapFaceToData.TryGetValue(strFace, out arData) ? arData : null;
        }
    }

    public class PdfPCell
    {
        internal readonly Phrase m_phrase;
        public PdfPCell(Phrase phrase) { m_phrase = phrase; Border = 15; Colspan = 1; HorizontalAlignment = Element.ALIGN_LEFT; }
        public int Border { get; set; }
        public int Colspan { get; set; }
        public int HorizontalAlignment { get; set; }
    }

    // Таблица: строки ячеек в равных колонках на WidthPercentage ширины поля текста
    public class PdfPTable : IElement
    {
        private const double PAD_X = 2, PAD_Y = 1, LEADING = 1.2;   // отступы текста в ячейке, межстрочный множитель
        private readonly int m_iColumns;
        private readonly List<PdfPCell> m_arCells = new List<PdfPCell>();
        public float WidthPercentage { get; set; }
        public int HorizontalAlignment { get; set; }

        public PdfPTable(int iColumns)
        {
            m_iColumns = Math.Max(1, iColumns);
            WidthPercentage = 80;
            HorizontalAlignment = Element.ALIGN_CENTER;
        }

        public void AddCell(PdfPCell cell) { m_arCells.Add(cell); }

        internal void layout(Document doc)
        {
            double dWidth = doc.textWidth * WidthPercentage / 100;
            double dLeft = doc.m_fLeft + (HorizontalAlignment == Element.ALIGN_CENTER ? (doc.textWidth - dWidth) / 2 :
                                          HorizontalAlignment == Element.ALIGN_RIGHT ? doc.textWidth - dWidth : 0);
            double dCol = dWidth / m_iColumns;
            int iCell = 0;
            while (iCell < m_arCells.Count)
            {
                // набираем строку
                List<PdfPCell> arRow = new List<PdfPCell>();
                List<int> arSpan = new List<int>();
                int iUsed = 0;
                // A last row with fewer cells than columns is still drawn here, while iTextSharp
                // leaves out an incomplete last row unless CompleteRow is called.
                while (iCell < m_arCells.Count && iUsed < m_iColumns)
                {
                    int iSpan = Math.Min(Math.Max(1, m_arCells[iCell].Colspan), m_iColumns - iUsed);
                    arRow.Add(m_arCells[iCell++]); arSpan.Add(iSpan); iUsed += iSpan;
                }
                // переносим текст по словам и находим высоту строки
                List<List<string>> arLines = new List<List<string>>();
                double dRowH = 0;
                for (int i = 0; i < arRow.Count; i++)
                {
                    XFont font = arRow[i].m_phrase.m_font.toXFont();
                    arLines.Add(wrap(doc.m_gfx, arRow[i].m_phrase.m_str, font, arSpan[i] * dCol - 2 * PAD_X));
                    dRowH = Math.Max(dRowH, arLines[i].Count * font.Size * LEADING + 2 * PAD_Y);
                }
                if (dRowH > doc.spaceLeft()) doc.newPage();
                double dX = dLeft;
                for (int i = 0; i < arRow.Count; i++)
                {
                    PdfPCell cell = arRow[i];
                    double dW = arSpan[i] * dCol;
                    XFont font = cell.m_phrase.m_font.toXFont();
                    double dY = doc.m_dY + PAD_Y;
                    foreach (string strLine in arLines[i])
                    {
                        double dTextW = doc.m_gfx.MeasureString(strLine, font).Width;
                        double dTx = cell.HorizontalAlignment == Element.ALIGN_RIGHT ? dX + dW - PAD_X - dTextW :
                                     cell.HorizontalAlignment == Element.ALIGN_CENTER ? dX + (dW - dTextW) / 2 : dX + PAD_X;
                        if (strLine.Length > 0)
                            doc.m_gfx.DrawString(strLine, font, XBrushes.Black, dTx, dY, XStringFormats.TopLeft);
                        dY += font.Size * LEADING;
                    }
                    // Any non-zero Border draws all four sides with a 0.5 pt pen; in iTextSharp
                    // Border is a bit mask of sides (15 meaning all four), so values such as 1
                    // draw only one edge.
                    if (cell.Border != 0)
                        doc.m_gfx.DrawRectangle(new XPen(XColors.Black, 0.5), dX, doc.m_dY, dW, dRowH);
                    dX += dW;
                }
                doc.m_dY += dRowH;
            }
        }

        private static List<string> wrap(XGraphics gfx, string str, XFont font, double dMax)
        {
            List<string> arLines = new List<string>();
            foreach (string strPara in str.Split('\n'))
            {
                string strLine = null;
                foreach (string strWord in strPara.Split(' '))
                {
                    string strTry = strLine == null ? strWord : strLine + " " + strWord;
                    if (strLine != null && strLine.Trim().Length > 0 && gfx.MeasureString(strTry, font).Width > dMax)
                    {
                        arLines.Add(strLine);
                        strLine = strWord;
                    }
                    else strLine = strTry;
                }
                arLines.Add(strLine);
            }
            return arLines;
        }
    }
}
