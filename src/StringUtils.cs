/*
 * Static text helpers. They read a space-terminated token, parse numbers with en-US rules so a dot
 * is the decimal separator on any machine culture, and build an underscore-joined timestamp. They
 * also shorten a path through the Windows shlwapi PathCompactPathEx function and cut the file name
 * off a path.
 */
using System;
using System.Text;
using System.Globalization;
using System.Runtime.InteropServices;

namespace Spectr3NotebookTape
{
    public class StringUtils
    {
        private static CultureInfo EN_CULTURE = new CultureInfo("en-US");

        //Метод ищет вхождение "пробела" в строку начиная с iBegIdx, как
        //только найден первый пробел, возвращает подстроку с iBegIdx по пробел
        public static string findNumber(string strLine, int iBegIdx)
        {
            int i;
            // Scans one character at a time. A space must occur at or after iBegIdx, or Substring
            // throws ArgumentOutOfRangeException once the scan passes the end; a space at iBegIdx
            // itself gives an empty result.
            for (i = iBegIdx; strLine.Substring(i, 1) != " "; i++)
            {
            };
            string strParam = strLine.Substring(iBegIdx, i - iBegIdx);
            return strParam;
        }

        public static double stringToFloat(string strNumber)
        {
            return Convert.ToDouble(strNumber, EN_CULTURE);
        }

        public static string formatTDtoString(DateTime dt)
        {
            int iYear = dt.Year;
            int iMonth = dt.Month;
            int iDay = dt.Day;
            int iHour = dt.Hour;
            int iMinute = dt.Minute;
            int iSecond = dt.Second;

            // D2 pads to at least two digits, so month 3 becomes 03 while the year keeps all its
            // digits; parts are joined by underscores in year, month, day, hour, minute, second
            // order.
            string strFilename = iYear.ToString("D2") + "_" +
                                 iMonth.ToString("D2") + "_" +
                                 iDay.ToString("D2") + "_" +
                                 iHour.ToString("D2") + "_" +
                                 iMinute.ToString("D2") + "_" +
                                 iSecond.ToString("D2");

            return strFilename;
        }

        #region Subroutines for file path compacting

        [DllImport("shlwapi.dll", SetLastError = true, CharSet = CharSet.Auto, EntryPoint = "PathCompactPathEx")]
        static extern bool PathCompactPathEx(StringBuilder pszOut, string pszSrc, int cchMax, int dwFlags);

        public static string getCompactPath(string originalPath, int iMaxLEngth)
        {
            // 260 characters matches the Windows MAX_PATH. cchMax counts the terminating null, so
            // the result has at most iMaxLEngth − 1 characters.
            StringBuilder sb = new StringBuilder(260);
            PathCompactPathEx(sb, originalPath, iMaxLEngth, 0);
            string result = sb.ToString();
            return result;
        }
#endregion

        /// <summary>
        /// Отрезает имя файла, возвращает путь
        /// </summary>

        public static string getDirPath(string strFileName)
        {
            string dirPath = strFileName;
            // Only the platform separator is searched. A path without one comes back unchanged,
            // and the separator itself is dropped, e.g. C:\data\a.txt gives C:\data.
            int index = strFileName.LastIndexOfAny(new char[] { System.IO.Path.DirectorySeparatorChar });

            if (index != -1)
            {
                dirPath = dirPath.Substring(0, index);
            }

            return dirPath;
        }
    }
}
