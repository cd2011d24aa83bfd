// Стенд-ин прибора Спектр-3 (USB VID 1003, PID 6) для машин без прибора, написанный по протоколу
// CommandFactory (src/CommandFactory.cs). Прибор есть, только если переменная окружения
// SPECTR3_DEVICE_HITS называет существующую папку. Каждый файл в ней - один удар, ждущий в приборе:
// 2048 строк, в строке одно число (канал 1) или два (каналы 1 и 2), десятичная точка '.'.
// Команды (первый записанный байт):
//   0 - статус: 1 байт, 1 если удар ждёт, иначе 0;
//   1 - данные: 12288 байт самого старого удара (по времени записи, затем по имени): отсчёт i
//       канала 1 в байтах 6i..6i+2, канала 2 в 6i+3..6i+5, каждый - 24 бита big-endian от
//       -отсчёт*256 (программа берёт старшие 16 бит и меняет знак); файл удара затем удаляется;
//   2 - настройка каналов: 1 байт, 3.
// Ответ копится в очереди и выдаётся чтениями по частям.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using LibUsbDotNet.Main;

namespace LibUsbDotNet
{
    internal class Spectr3Device
    {
        public const string ENV_HITS = "SPECTR3_DEVICE_HITS";
        private const int VID = 1003;
        private const int PID = 6;
        private const int SIGNAL_LENGTH = 2048;
        private const int DATA_LENGTH_DOUBLE = SIGNAL_LENGTH * 6;

        private readonly string m_strHitsDir;
        private readonly Queue<byte> m_queAnswer = new Queue<byte>();
        private bool m_bOpen = true;

        private Spectr3Device(string strHitsDir)
        {
            m_strHitsDir = strHitsDir;
        }

        public static Spectr3Device open(int iVid, int iPid)
        {
            string strDir = Environment.GetEnvironmentVariable(ENV_HITS);
            if (iVid != VID || iPid != PID || string.IsNullOrEmpty(strDir) || !Directory.Exists(strDir))
            {
                return null;
            }
            return new Spectr3Device(strDir);
        }

        public void close()
        {
            lock (this)
            {
                m_bOpen = false;
                m_queAnswer.Clear();
            }
        }

        public void flush()
        {
            lock (this)
            {
                m_queAnswer.Clear();
            }
        }

        public ErrorCode write(byte[] buffer, int offset, int count, out int transferLength)
        {
            transferLength = 0;
            if (buffer == null || offset < 0 || count < 1 || offset + count > buffer.Length)
            {
                return ErrorCode.InvalidParam;
            }
            lock (this)
            {
                if (!m_bOpen)
                {
                    return ErrorCode.DeviceNotOpen;
                }
                switch (buffer[offset])
                {
                    case 0:
                        m_queAnswer.Enqueue((byte)(findOldestHit() != null ? 1 : 0));
                        break;
                    case 1:
                        string strHit = findOldestHit();
                        if (strHit != null)
                        {
                            foreach (byte b in packHit(strHit))
                            {
                                m_queAnswer.Enqueue(b);
                            }
                            try { File.Delete(strHit); } catch (IOException) { }
                        }
                        break;
                    case 2:
                        m_queAnswer.Enqueue(3);
                        break;
                }
                transferLength = count;
                return ErrorCode.None;
            }
        }

        public ErrorCode read(byte[] buffer, int offset, int count, out int transferLength)
        {
            transferLength = 0;
            if (buffer == null || offset < 0 || count < 0 || offset + count > buffer.Length)
            {
                return ErrorCode.InvalidParam;
            }
            lock (this)
            {
                if (!m_bOpen)
                {
                    return ErrorCode.DeviceNotOpen;
                }
                if (m_queAnswer.Count == 0)
                {
                    return ErrorCode.IoTimedOut;
                }
                while (transferLength < count && m_queAnswer.Count > 0)
                {
                    buffer[offset + transferLength++] = m_queAnswer.Dequeue();
                }
                return ErrorCode.None;
            }
        }

        private string findOldestHit()
        {
            if (!Directory.Exists(m_strHitsDir))
            {
                return null;
            }
            FileInfo fiOldest = new DirectoryInfo(m_strHitsDir).GetFiles()
                .OrderBy(fi => fi.LastWriteTimeUtc).ThenBy(fi => fi.Name, StringComparer.Ordinal)
                .FirstOrDefault();
            return fiOldest == null ? null : fiOldest.FullName;
        }

        /// <summary>Читает файл удара; если он ещё дописывается (меньше 2048 строк), ждёт до 2 с.</summary>
        private static byte[] packHit(string strFile)
        {
            List<string> lstLines = null;
            for (int iTry = 0; iTry < 20; iTry++)
            {
                lstLines = File.ReadAllLines(strFile).Where(s => s.Trim().Length > 0).ToList();
                if (lstLines.Count >= SIGNAL_LENGTH)
                {
                    break;
                }
                Thread.Sleep(100);
            }

            byte[] arData = new byte[DATA_LENGTH_DOUBLE];
            for (int i = 0; i < SIGNAL_LENGTH && i < lstLines.Count; i++)
            {
                string[] arValues = lstLines[i].Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
                putSample(arData, i * 6, arValues[0]);
                if (arValues.Length > 1)
                {
                    putSample(arData, i * 6 + 3, arValues[1]);
                }
            }
            return arData;
        }

        /// <summary>24 бита big-endian от -отсчёт*256; отсчёт округлён и ограничен так, чтобы
        /// программа (старшие 16 бит как Int16, знак меняется) получила его обратно.</summary>
        private static void putSample(byte[] arData, int iPos, string strValue)
        {
            double dValue;
            if (!double.TryParse(strValue, NumberStyles.Float, CultureInfo.InvariantCulture, out dValue) || double.IsNaN(dValue))
            {
                dValue = 0;
            }
            int iSample = (int)Math.Round(Math.Max(-32767.0, Math.Min(32768.0, dValue)), MidpointRounding.AwayFromZero);
            int iRaw = -iSample * 256;
            arData[iPos] = (byte)(iRaw >> 16);
            arData[iPos + 1] = (byte)(iRaw >> 8);
            arData[iPos + 2] = (byte)iRaw;
        }
    }
}
