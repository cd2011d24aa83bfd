/*
 * Estimates a length in metres from one recorded pulse signal, using the spectrum of the filtered
 * signal and then correlating a pulse portrait along it. calculateLength(out, out) filters a
 * private copy of the input, finds spectral peaks and troughs, and branches on their mean height
 * ratio: below 5 it first tunes an exponential gain window on the integrated signal, otherwise it
 * works on the filtered signal directly. In both branches a coarse length from peak spacing picks
 * where to look for the strongest correlation, and that index gives the final length and stored
 * indices. The buffers m_ardFiltered, m_ardCalcArray and m_ardSpectrum are shared and overwritten
 * by the filter, integrate and FFT steps. Getters and enumerators therefore return whatever the
 * last step left.
 */
using System;
using System.Collections;
using System.Windows.Forms;
using System.IO;

public class MathemAnalyzer
{
    /// <summary>
    /// Filled by the private calculateLength with the sync start index and the chosen correlation
    /// extremum, then read by findFinalLengthParams to place the final indices.
    /// </summary>
    public class CorrelationResult
    {
        /// <summary>
        /// Начальный индекс в массиве синхроимпульсов
        /// </summary>
        public int m_iStartIdx;

        /// <summary>
        /// Конечный индекс в массиве синхроимпульсов.
        /// </summary>
        public int m_iStopIdx;

        public CorrelationResult()
        {
        }
    }

    /// <summary>
    /// Необходимое значение коэффициента корреляции для распознавания выстрела
    /// </summary>
    private const double CORRELATION_TRESHOLD = 0.85;

    /// <summary>
    /// Максимальная длина ствола в метрах
    /// </summary>
    public const int L_MAX = 40;

    public const int PRE_RECORD = 0;

    /// <summary>
    /// Наибольший коэффициент экспоненциального усиления (как у ползунка Ma)
    /// </summary>
    private const double MA_MAX = 0.05;

    /// <summary>
    /// индекс в спектре, после которого начинается высокочастотная область
    /// </summary>
    private const int MAX_SPECTR_IDX = 140;

    /// <summary>
    /// Пороговая амплитуда синхроимпульса
    /// </summary>
    private const double SIGNAL_TRESHOLD = 50;

    /// <summary>
    /// Пороговое значение для интеграла сигнала
    /// </summary>
    private const double INTEGR_SIGNAL_TRESHOLD = 0.01;

    /// <summary>
    /// Путь к файлу фильтра нижних частот, входящего в состав программы
    /// </summary>
    private static readonly string INNER_FILTR_LOWPASS_NAME = Application.StartupPath +
                                                       Path.DirectorySeparatorChar + "inner_filter_lowpass.fcf";

    /// <summary>
    /// Путь к файлу фильтра верхних частот, входящего в состав программы
    /// </summary>
    private static readonly string INNER_FILTR_HIPASS_NAME = Application.StartupPath +
                                                    Path.DirectorySeparatorChar + "inner_filter_hipass.fcf";

    /// <summary>
    /// Pairs a spectrum bin index with the spectrum value at that bin; findMaximums, findMinimums
    /// and the filtering steps pass these around and compare by both fields.
    /// </summary>
    public class SpectralComponent
    {
        public int m_iIdx;
        public double m_dValue;

        public SpectralComponent(int iIdx, double dValue)
        {
            m_iIdx = iIdx;
            m_dValue = dValue;
        }
    }


    /// <summary>
    /// Встроенный ФНЧ
    /// </summary>
    private static readonly Filter m_innerFilterLowpass;

    /// <summary>
    /// Встроенный ФВЧ
    /// </summary>
    private static readonly Filter m_innerFilterHipass;

    /// <summary>
    /// Обработанный массив - идет в спектральный и корреляционный разбор
    /// </summary>
    private double[] m_ardSourceArray;

    /// <summary>
    /// Разбираемый массив
    /// </summary>
    private double[] m_ardFiltered;


    /// <summary>
    /// Результат расчётов
    /// </summary>
    private double[] m_ardCalcArray;

    /// <summary>
    /// Дискретизация в Гц
    /// В файле записана не дискретизация, а текущая длина
    /// потому что работа идет с файлами записанными 
    /// в данную версию
    /// </summary>
    private double m_dFreq;

    /// <summary>
    /// Фильтр нижних частот
    /// </summary>
    private Filter m_filterLowpass;

    /// <summary>
    /// Фильтр верхних частот
    /// </summary>
    private Filter m_filterHipass;


    /// <summary>
    /// Все доходящие до нас максимумы
    /// </summary>
    private int[] m_ariGoodMaximums;

    /// <summary>
    /// Все максимумы
    /// </summary>
    private int[] m_ariAllMaximums;

    /// <summary>
    /// Holds the most recent FFT of m_ardFiltered; findMaximums, findMinimums and
    /// calculateCurrentSpectr overwrite it, and findFinalMaximums reads it, so it must come from
    /// the same filtered signal as the peaks being checked.
    /// </summary>
    private double[] m_ardSpectrum;

    /// <summary>
    /// Velocity used in every sample-to-length conversion, as length = velocity × samples / (2 ×
    /// frequency).
    /// </summary>
    private int m_iVelocity;

    /// <summary>
    /// Gain window chosen by the dMaxMin &lt; 5 branch of calculateLength; elsewhere they stay 0,
    /// which makes calculateFinalSecondChannel apply a multiplier of 1 to every sample.
    /// </summary>
    private int m_iFinalTd;
    private int m_iFinalTdEnd;
    private double m_dFinalMa;

    /// <summary>
    /// Set from findFinalLengthParams at the end of calculateLength and returned by the getters
    /// below.
    /// </summary>
    private int m_iStartFinalIdx;
    private int m_iStopFinalIdx;
    private int m_iFinalHitLength;
    private double m_dCorrFinal;

    /// <summary>
    /// Признак проведения вычисления результатов длины
    /// </summary>
    private bool m_bFinalLengthCalculated;

    /// <summary>
    /// Loads the two built-in filters once from files beside the executable; the
    /// two-argument-filter constructor below is chained to them when no filters are given.
    /// </summary>
    static MathemAnalyzer()
    {
        m_innerFilterLowpass = new Filter(INNER_FILTR_LOWPASS_NAME);
        m_innerFilterHipass = new Filter(INNER_FILTR_HIPASS_NAME);
    }

    public MathemAnalyzer(double[] ardArray, double dFreq, int speed):this(ardArray, dFreq, 
        m_innerFilterLowpass, m_innerFilterHipass, speed)
    {
    }

    /// <summary>
    /// The input is copied so later changes by the caller do not reach the analysis; the two work
    /// buffers get the same length, which the filter and integration calls assume.
    /// </summary>
    public MathemAnalyzer(double[] ardArray, double dFreq, Filter lowpass, Filter hipass, int speed)
    {
        int iLength = ardArray.Length;
        m_ardSourceArray = new double[iLength];
        Array.Copy(ardArray, m_ardSourceArray, ardArray.Length);
        m_ardFiltered = new double[iLength];
        m_ardCalcArray = new double[iLength];
        m_dFreq = dFreq;

	    m_filterLowpass = lowpass;
	    m_filterHipass = hipass;

        m_iVelocity = speed;
    }

    /// <summary>
    /// Вычисление длины ствола
    /// </summary>
    /// <param name="ardCorrelation">Корреляционный массив "сигнал-портрет"</param>
    /// <param name="iIdxStart">Начало синхроимпульсов</param>
    /// <param name="dLength">Предварительная длина, вычисленная из спектра</param>
    /// <param name="iDuration">Длительность синхроимпульса</param>
    private double calculateLength(double[] ardCorrelation, int iIdxStart, double dLength, int iDuration, CorrelationResult result, out int iMaxIdx)
    {
        // The portrait was cut from the same signal it is correlated with, so the correlation
        // reaches 1 at the portrait's own offset; the first exact 1 from iIdxStart on marks the
        // sync start, otherwise iIdxStart is kept.
        int iSyncStartIdx = iIdxStart;
        for (int i = iIdxStart; i < ardCorrelation.Length; i++)
        {
            if (ardCorrelation[i] == 1)
            {
                iSyncStartIdx = i;
                break;
            }
        }

        // Coarse length turned into a sample distance; the echo is searched near sync start plus
        // this distance.
        int iLength = calculateIntegerLength(dLength);
        int iOpIdx = iSyncStartIdx + iLength;
	    
        // Searches a window of half a pulse duration centred on the expected echo; e.g. sync 100,
        // 200 samples, duration 40 gives indices 290 to 309. An index off the array throws
        // IndexOutOfRangeException, which both callers catch and turn into length 0.
        double dMax = ardCorrelation[iOpIdx - iDuration/4];
	    double dMin = dMax;
	    int iMaxIndex = iOpIdx - iDuration/4;
	    int iMinIndex = iOpIdx - iDuration/4;

	    for (int i= iOpIdx - iDuration/4; i < iOpIdx + iDuration/4; i++)
	    {
			if (ardCorrelation[i] > dMax)
			{
				dMax = ardCorrelation[i];
				iMaxIndex = i;
			}
			if (ardCorrelation[i] < dMin)
			{
				dMin = ardCorrelation[i];
				iMinIndex = i;
			}
	    }

        // A negative extremum wins when its magnitude is larger, so an inverted echo is still
        // taken as the match.
        if (ardCorrelation[iMinIndex] < 0 && Math.Abs(ardCorrelation[iMinIndex]) > Math.Abs(ardCorrelation[iMaxIndex]))
	    {
	        iMaxIndex = iMinIndex;
	    }

        result.m_iStartIdx = iSyncStartIdx;
        result.m_iStopIdx = iMaxIndex;
        // Example: velocity 1000, 10000 Hz, extremum 200 samples after sync gives 1000 × 0.0001 ×
        // 200 / 2 = 10 m.
        double dResult = m_iVelocity * (1 / m_dFreq) * (iMaxIndex - iSyncStartIdx) / 2.0;
	    iMaxIdx = iMaxIndex;
        return dResult;
    }

    public bool isFinalLengthCalculated()
    {
        return m_bFinalLengthCalculated;
    }

    /// <summary>
    /// Inverse of the length formula, truncated: 10 m at 10000 Hz and velocity 1000 gives 10 × 2 ×
    /// 10000 / 1000 = 200 samples.
    /// </summary>
    private int calculateIntegerLength(double dLength)
    {
        return (int) (dLength*2.0*m_dFreq/m_iVelocity);
    }

    /// <summary>
    /// Writes the integral of m_ardFiltered into m_ardCalcArray with step 1/frequency, replacing
    /// whatever that buffer held before.
    /// </summary>
    public void integrate()
    {
        MathUtils.integrateSignal(m_ardFiltered, m_ardCalcArray, 1.0 / m_dFreq);
    } //integrate

    /// <summary>
    /// Lowpass, then highpass into m_ardFiltered; with false the lowpass reads the untouched copy,
    /// with true it reworks the current filtered data, such as after multiplyExpMa.
    /// </summary>
    public void applyFilters(bool bFromFiltered)
    {
        if (bFromFiltered)
        {
            m_filterLowpass.apply(m_ardFiltered, m_ardFiltered);
        }
        else
        {
            m_filterLowpass.apply(m_ardFiltered, m_ardSourceArray);
        }

        m_filterHipass.apply(m_ardFiltered, m_ardFiltered);
    }

    /// <summary>
    /// Element-by-element exact comparison over arCompared's length, so arCompared must not be
    /// longer than m_ardFiltered.
    /// </summary>
    private bool isComparedFilteredSignal(double[] arCompared)
    {
        for (int i = 0; i < arCompared.Length; i++)
        {
            if (arCompared[i] != m_ardFiltered[i])
            {
                return false;
            }
        }

        return true;
    }

    /// <summary>
    /// Same source choice as applyFilters but only one filter; the next method does the same for
    /// the highpass.
    /// </summary>
    public void applyLowpassFilter(bool bFromFiltered)
    {
        if (bFromFiltered)
        {
            m_filterLowpass.apply(m_ardFiltered, m_ardFiltered);
        }
        else
        {
            m_filterLowpass.apply(m_ardFiltered, m_ardSourceArray);
        }
    }

    public void applyHipassFilter(bool bFromFiltered)
    {
        if (bFromFiltered)
        {
            m_filterHipass.apply(m_ardFiltered, m_ardFiltered);
        }
        else
        {
            m_filterHipass.apply(m_ardFiltered, m_ardSourceArray);
        }
    }

    /// <summary>
    /// These overloads always start from the unfiltered copy, discarding any earlier filtering or
    /// gain.
    /// </summary>
    private void applyLowpassFilter()
    {
        m_filterLowpass.apply(m_ardFiltered, m_ardSourceArray);
    }

    private void applyHipassFilter()
    {
        m_filterHipass.apply(m_ardFiltered, m_ardSourceArray);
    }

    /// <summary>
    /// Walks down from iStartIdx while samples do not rise, stops at the first rise, moves on to
    /// the first non-negative sample, then climbs to its peak; iStartIdx must be at least 1 because
    /// the sample before it is read.
    /// </summary>
    private int findNextMax(double[] ardData, int iStartIdx, double dThreshold)
    {
        int iMinimumIdx = 0;
        double dPrevSample = ardData[iStartIdx - 1];
        for (int i = iStartIdx; i < ardData.Length; i++)
        {
            if (ardData[i] <= dPrevSample)
            {
                dPrevSample = ardData[i];
            }
            else
            {
                iMinimumIdx = i;
                break;
            }
        }

        for (int i = iMinimumIdx; i < ardData.Length; i++)
        {
            if (ardData[i] >= 0)
            {
                iMinimumIdx = i;
                break;
            }
        }

        iMinimumIdx = findFirstMax(ardData, iMinimumIdx);

        return iMinimumIdx;
    }

    /// <summary>
    /// Returns 0 both when no sample equals 1 and when the match is at 0.
    /// </summary>
    private int findOneMax(double[] ardData)
    {
        int iStartIdx = 0;

        for (int i = 0; i < ardData.Length; i++)
        {
            if (ardData[i] == 1)
            {
                return i;
            }
        }

        return iStartIdx;
    }

    /// <summary>
    /// Climbs while samples strictly rise and returns the last rising index; if they rise all the
    /// way to the end, the start index is returned.
    /// </summary>
    private int findFirstMax(double[] ardData, int iStartIdx)
    {
        double dPrevSample = ardData[iStartIdx];
        int iMaxIdx = iStartIdx;

        for (int i = iStartIdx + 1; i < ardData.Length; i++)
        {
            if (ardData[i] > dPrevSample)
            {
                dPrevSample = ardData[i];
            }
            else
            {
                return i - 1;
            }
        }

        return iMaxIdx;
    }



    //Умножение сигнала на экспоненциальное окно
    public void multiplyExpMa(int iTd, int iTdEnd, double dMa)
    {
        // Samples up to iTd are unchanged, gain rises as e^(dMa·(i−iTd)) up to iTdEnd and then
        // stays flat; e.g. iTd 0, iTdEnd 100, dMa 0.01 gives about 1.65 at i = 50 and 2.72 from
        // 100 on. The result goes into m_ardFiltered, so filters must run after it.
        double dMultiplier;
        for (int i = 0; i < m_ardSourceArray.Length; i++)
        {
            if (i <= iTd)
            {
                dMultiplier = 1;
            }
            else if (i <= iTdEnd)
            {
                dMultiplier = Math.Exp(dMa * (i - iTd));
            }
            else
            {
                dMultiplier = Math.Exp(dMa * (iTdEnd - iTd));
            }

            m_ardFiltered[i] = dMultiplier * m_ardSourceArray[i];
        }
    }

    /// <summary>
    /// Linear version of the same window: with iStartIdx 0, iStopIdx 100 and dMa 0.01 the gain
    /// reaches 1 + 0.01 × 100 = 2 and stays there.
    /// </summary>
    private static void multiplyLineMa(double[] ardSourse, double[] arfDest, int iStartIdx, int iStopIdx, double dMa)
    {
        double dMultiplier;
        for (int i = 0; i < ardSourse.Length; i++)
        {
            if (i <= iStartIdx)
            {
                dMultiplier = 1;
            }
            else if (i <= iStopIdx)
            {
                dMultiplier = 1 + dMa * (i - iStartIdx);
            }
            else
            {
                dMultiplier = 1 + dMa * (iStopIdx - iStartIdx);
            }

            arfDest[i] = dMultiplier * ardSourse[i];
        }
    }

    /// <summary>
    /// Создать портрет. Следует помнить, что вырезается именно портрет, с
    /// которым идет свертка, и при свертке, можно не беспокоится о
    /// ограничении длины свертки
    /// </summary>
    /// <param name="ardSource">Портретируемый сигнал</param>
    /// <param name="ardPortrait">Возвращаемый портрет</param>
    /// <param name="iStartIdx">Стартовый индекс, его можно указать, если
    /// момент начала синхроимпульса известен</param>
    /// <param name="iIdxOffset">Смещение</param>
    /// <param name="dPorog">Пороговая амплитуда синхроимпульса</param>
    private static void makePortraitIntegr(double[] ardSource, out double[] ardPortrait,
                                      int iStartIdx, out int iIdxOffset, double dPorog)
    {
        // Starts at the first non-negative sample, ends before the first non-positive one, then
        // trims both ends inward to samples at or above dPorog; if the start sample is already
        // non-positive, the stop becomes start − 1 and the portrait is empty.
        int iPortraitStartIdx=0;
        int iPortraitStopIdx=0;

        //Проход первый - поиск первого неотрицательного участка сигнала
        for (int i = iStartIdx; i < ardSource.Length; i++)
        {
            if (ardSource[i] >= 0)
            {
                iPortraitStartIdx = i;
                break;
            }
        }

        //Проход второй - достаточно сигнала ниже нуля.
        for (int i = iPortraitStartIdx; i < ardSource.Length; i++)
        {
            if (ardSource[i] <= 0)
            {
                iPortraitStopIdx = i-1;
                break;
            }
        }

        //Смещение к порогу
        for (int i = iPortraitStopIdx; i > iPortraitStartIdx; i--)
        {
            if (ardSource[i] >= dPorog)
            {
                iPortraitStopIdx = i;
                break;
            }
        }

        //Смещение к порогу
        for (int i = iPortraitStartIdx; i < iPortraitStopIdx; i++)
        {
            if (ardSource[i] >= dPorog)
            {
                iPortraitStartIdx = i;
                break;
            }
        }

        // Inclusive range, so start 10 and stop 14 gives a portrait of 5 samples whose first
        // sample is reported as the offset.
        int iPortraitLength = iPortraitStopIdx - iPortraitStartIdx + 1;
        
        ardPortrait = new double[iPortraitLength];
        iIdxOffset = iPortraitStartIdx;

        Array.Copy(ardSource, iPortraitStartIdx, ardPortrait, 0, iPortraitLength);
    }

    private static void makePortraitSignal(double[] ardSource, out double[] ardPortrait,
                                           int iStartIdx, out int iIdxOffset)
    {
        // Starts at the first sample from iStartIdx reaching SIGNAL_TRESHOLD (50), then runs
        // through the positive lobe and the following negative lobe up to the sample before the
        // signal turns non-negative again; with no sample over 50 the start stays 0.
        int iPortraitStartIdx = 0;
        int iPortraitStopIdx = 0;

        //Проход первый - поиск первого участка сигнала больше порога 
        for (int i = iStartIdx; i < ardSource.Length; i++)
        {
            if (ardSource[i] >= SIGNAL_TRESHOLD)
            {
                iPortraitStartIdx = i;
                break;
            }
        }

        //Проход второй - достаточно сигнала ниже нуля.
        for (int i = iPortraitStartIdx; i < ardSource.Length; i++)
        {
            if (ardSource[i] <= 0)
            {
                iPortraitStopIdx = i;
                break;
            }
        }

        //Проход третий - поиск перехода через ноль
        for (int i = iPortraitStopIdx; i < ardSource.Length; i++)
        {
            if (ardSource[i] >= 0)
            {
                iPortraitStopIdx = i-1;
                break;
            }
        }

        // For example, start 100 and a return to non-negative at 160 gives stop 159 and 60
        // samples.
        int iPortraitLength = iPortraitStopIdx - iPortraitStartIdx + 1;

        ardPortrait = new double[iPortraitLength];
        iIdxOffset = iPortraitStartIdx;

        Array.Copy(ardSource, iPortraitStartIdx, ardPortrait, 0, iPortraitLength);
    }

    /// <summary>
    /// Вычисление корреляции
    /// </summary>
    /// <param name="ardSource">Обрабатываемый сигнал длины 2048</param>
    /// <param name="ardPortrait">Портрет синхроимпульса</param>
    /// <param name="iStartIdx">Стартовый индекс</param>
    private static double correlation(double[] ardSource, double[] ardPortrait, int iStartIdx)
    {
        // Normalised cross-correlation of the portrait with the window at iStartIdx: Σ s·p / √(Σ
        // s² · Σ p²), between −1 and 1 and 1 when the window equals the portrait up to a positive
        // scale. The window must fit inside ardSource, and an all-zero window gives a zero
        // denominator.
        double dNumerator = 0;
        double dDenominator = 0;
        double dMultipplier = 0;

        for (int i = iStartIdx; i < iStartIdx + ardPortrait.Length; i++)
        {
		    dNumerator += ardSource[i]*(ardPortrait[i-iStartIdx] + dMultipplier);
        }

	    dDenominator = 0;
        double dDenum1 = 0;
        double dDenum2 = 0;
        for (int i = iStartIdx; i < iStartIdx + ardPortrait.Length; i++)
        {
		    dDenum1 += Math.Pow(ardSource[i], 2);
		    dDenum2 += Math.Pow((ardPortrait[i-iStartIdx] + dMultipplier), 2);
        }
	    
        dDenominator = Math.Sqrt(dDenum1*dDenum2);

        double dResult = (dNumerator/dDenominator);

        return dResult;
    }

    /// <summary>
    /// Ratio of window energy to portrait energy at that offset, so e.g. a window that is the
    /// portrait doubled gives 4; it ignores shape, unlike correlation.
    /// </summary>
    private static double pseudoCorrelation(double[] ardSource, double[] ardPortrait, int iStartIdx)
    {
        double dMultipplier = 0;

        //выражение
        double dDenum1 = 0;
        double dDenum2 = 0;
        for (int i = iStartIdx; i < iStartIdx + ardPortrait.Length; i++)
        {
            dDenum1 += Math.Pow(ardSource[i], 2);
            dDenum2 += Math.Pow((ardPortrait[i - iStartIdx] + dMultipplier), 2);
        }

        double dResult = (dDenum1 / dDenum2);

        return dResult;
    }

    /// <summary>
    /// Computes a new spectrum of m_ardFiltered and keeps strict local peaks among bins 1 to 140,
    /// in rising bin order; bin 141 is read as a neighbour, so the spectrum needs at least 142
    /// entries.
    /// </summary>
    private SpectralComponent[] findMaximums()
    {
        m_ardSpectrum = FFT.fft(m_ardFiltered, 0, m_ardFiltered.Length);
        ArrayList list = new ArrayList();

        for (int i = 1; i <= MAX_SPECTR_IDX; i++)
        {
            if (m_ardSpectrum[i] > m_ardSpectrum[i+1] && m_ardSpectrum[i] > m_ardSpectrum[i-1])
            {
                list.Add(new SpectralComponent(i, m_ardSpectrum[i]));
            }
        }

        SpectralComponent[] arComponents = list.ToArray(typeof(SpectralComponent)) as SpectralComponent[];
        return arComponents;
    }

    /// <summary>
    /// Same scan for strict local troughs; it recomputes the same spectrum rather than reusing the
    /// one from findMaximums.
    /// </summary>
    private SpectralComponent[] findMinimums()
    {
        m_ardSpectrum = FFT.fft(m_ardFiltered, 0, m_ardFiltered.Length);
        ArrayList list = new ArrayList();

        for (int i = 1; i <= MAX_SPECTR_IDX; i++)
        {
            if (m_ardSpectrum[i] < m_ardSpectrum[i + 1] && m_ardSpectrum[i] < m_ardSpectrum[i - 1])
            {
                list.Add(new SpectralComponent(i, m_ardSpectrum[i]));
            }
        }

        SpectralComponent[] arComponents = list.ToArray(typeof(SpectralComponent)) as SpectralComponent[];
        return arComponents;
    }

    /// <summary>
    /// Расчет результата в частотах
    /// </summary>
    /// <param name="arSpectr">Найденные максимумы</param>
    /// <param name="dSKZ">Рассчитанное СКЗ </param>
    private double calcDifference(SpectralComponent[] arSpectr, out double dSKZ)
    {
        // Empty input returns 0.1 with dSKZ 0 and leaves the stored maximum lists as they were.
        dSKZ = 0;

        if (arSpectr.Length == 0)
        {
            return 0.1;
        }

        int iStartIdx = arSpectr[0].m_iIdx;
        int[] arDifferences = new int[arSpectr.Length - 1];
        for (int i = 1; i < arSpectr.Length; i++)
        {
            arDifferences[i - 1] = arSpectr[i].m_iIdx - iStartIdx;
            iStartIdx = arSpectr[i].m_iIdx;
        }

        // Gaps between neighbouring peak bins, their mean and their standard deviation (dSKZ);
        // e.g. peaks at 10, 30, 50, 75 give gaps 20, 20, 25, mean 21.67 and deviation 2.36.
        double dAverage = MathUtils.calculateAverage(arDifferences);

        double dSummator = 0;
        for (int i = 0; i < arDifferences.Length; i++)
        {
            dSummator += Math.Pow((arDifferences[i] - dAverage), 2);
        }

        dSummator /= arDifferences.Length;
        dSummator = Math.Sqrt(dSummator);
        dSKZ = dSummator;

        ArrayList listAverage = new ArrayList();
        ArrayList listGoodMaximums = new ArrayList();
        ArrayList listAllMaximums = new ArrayList();

        // Only gaps closer to the mean than one deviation count in the returned mean; in the
        // example the 25 is dropped and 20 is returned. The good list stores the right-hand peak
        // of each kept gap.
        for (int i = 0; i < arDifferences.Length; i++)
        {
            if (Math.Abs(arDifferences[i] - dAverage) < dSummator)
            {
                listGoodMaximums.Add(arSpectr[i + 1].m_iIdx);
                listAverage.Add(arDifferences[i]);
            }

            // Stores the left peak of each gap, so the last peak is not in m_ariAllMaximums.
            listAllMaximums.Add(arSpectr[i].m_iIdx);
        }

        int[] arGoodDifferences = listAverage.ToArray(typeof(int)) as int[];
        m_ariGoodMaximums = listGoodMaximums.ToArray(typeof(int)) as int[];
        m_ariAllMaximums = listAllMaximums.ToArray(typeof(int)) as int[];

        dAverage = MathUtils.calculateAverage(arGoodDifferences);

        return dAverage;
    }

    /// <summary>
    /// Integrates first, then from iTd skips non-positive values and counts the following positive
    /// run; both walks stop at the last index, so the count is at most length − 1 − start.
    /// </summary>
    private int calcDuration(int iTd)
    {
        integrate();

        int iCounter = iTd;
        while (m_ardCalcArray[iCounter] <= 0)
        {
            iCounter++;
            if (iCounter >= m_ardCalcArray.Length)
            {
                iCounter = m_ardCalcArray.Length - 1;
                break;
            }
        }

        int iStartIdx = iCounter;
        while (m_ardCalcArray[iCounter] > 0)
        {
            iCounter++;
            if (iCounter >= m_ardCalcArray.Length)
            {
                iCounter = m_ardCalcArray.Length - 1;
                break;
            }
        }

        int iStopIdx = iCounter;

        return iStopIdx - iStartIdx;
    }

    /// <summary>
    /// Расчет результата в отсчетах
    /// </summary>
    /// <param name="arSpectr">Максимумы</param>
    /// <param name="dFaverage">Средняя частота</param>
    /// <returns>Фильтрованный массив максимумов</returns>
    private SpectralComponent[] findFinalMaximums(SpectralComponent[] arSpectr, double dFaverage)
    {
        // A peak survives only if no spectrum value within half the mean spacing on either side is
        // higher; with dFaverage 20 a peak at bin 50 is checked against bins 40 to 59. Reads
        // m_ardSpectrum, so it must follow the findMaximums that produced arSpectr.
        ArrayList list = new ArrayList();
        for (int i = 0; i < arSpectr.Length; i++)
        {
            bool bZoneFree = true;
            int iMaxIndex = arSpectr[i].m_iIdx;

            for (int j = iMaxIndex - (int)(dFaverage/2); j < iMaxIndex + (int)(dFaverage/2); j++)
            {
                if (j >= 0 && m_ardSpectrum[j] > arSpectr[i].m_dValue)
                {
                    bZoneFree = false;
                    break;
                }
            }

            if (bZoneFree)
            {
                list.Add(arSpectr[i]);
            }
        }

        SpectralComponent[] arFiltered = list.ToArray(typeof(SpectralComponent)) as SpectralComponent[];
        return arFiltered;
    }

    /// <summary>
    /// Преобразование частот в длину
    /// </summary>
    /// <param name="iVelocity">Скорость пули</param>
    /// <param name="dFaverage">Натянутая между максимумами спектра средняя линия</param>
    /// <returns>Длина в метрах</returns>
    private double freqToLength(int iVelocity, double dFaverage)
    {
        // Example: velocity 1000, spacing 20 bins, 10000 Hz gives 1000 / (2 × 20 × 10000 / 2048) ≈
        // 5.12 m.
        double dResult = iVelocity/(2*(dFaverage*m_dFreq/2048.0));
        return dResult;
    }

    /// <summary>
    /// Mean peak value over mean trough value; calculateLength treats a ratio under 5 as the case
    /// needing the gain window.
    /// </summary>
    private static double calculateMaxMin(SpectralComponent[] arMaximums, SpectralComponent[] arMinimums)
    {
        double[] arMaximumValues = new double[arMaximums.Length];
        for (int i = 0; i < arMaximumValues.Length; i++)
        {
            arMaximumValues[i] = arMaximums[i].m_dValue;
        }

        double[] arMinimumValues = new double[arMinimums.Length];
        for (int i = 0; i < arMinimumValues.Length; i++)
        {
            arMinimumValues[i] = arMinimums[i].m_dValue;
        }

        double dAverageMax = MathUtils.calculateAverage(arMaximumValues);
        double dAverageMin = MathUtils.calculateAverage(arMinimumValues);

        double dResult = dAverageMax/dAverageMin;
        return dResult;
    }

    /// <summary>
    /// Фильтрация микромаксимумов.
    /// </summary>
    private SpectralComponent[] filteredMicroMaximums(SpectralComponent[] arMaximums, SpectralComponent[] arMinimums, double dMaxMin)
    {
        // Threshold grows with the overall ratio, e.g. a ratio of 8 gives 0.8 + 0.9 = 1.7. A left
        // peak is kept when the trough paired with it lies between it and the next peak and the
        // peak is more than threshold times that trough; the last peak is never kept.
        double dThreshold = (dMaxMin/10.0 + 0.9);
        ArrayList list = new ArrayList();
        
        for (int i = 0; i < arMaximums.Length - 1; i++)
        {
            SpectralComponent maxL = arMaximums[i];
            SpectralComponent maxR = arMaximums[i + 1];

            if (i > arMinimums.Length-1)
            {
                break;
            }

            SpectralComponent minC;
            // One more trough than peaks means a trough comes before the first peak, so pairing
            // shifts by one to reach the trough after each peak.
            if (arMinimums.Length == arMaximums.Length + 1)
            {
                minC = arMinimums[i + 1];
            }
            else
            {
                minC = arMinimums[i];
            }

            if (maxL.m_iIdx < minC.m_iIdx && maxR.m_iIdx > minC.m_iIdx && maxL.m_dValue / minC.m_dValue > dThreshold)
            {
                list.Add(maxL);
            }
        }

        SpectralComponent[] filtered = list.ToArray(typeof(SpectralComponent)) as SpectralComponent[];
        return filtered;
    }

    /// <summary>
    /// Фильтрация микромаксимумов.
    /// </summary>
    private SpectralComponent[] filteredMicroMinimums(SpectralComponent[] arMaximums, SpectralComponent[] arMinimums, double dMaxMin)
    {
        // Same test as filteredMicroMaximums but always pairs peak i with trough i, without the
        // shift for a leading trough.
        double dThreshold = (dMaxMin / 10.0 + 0.9);
        ArrayList list = new ArrayList();

        for (int i = 0; i < arMaximums.Length - 1; i++)
        {
            SpectralComponent maxL = arMaximums[i];
            SpectralComponent maxR = arMaximums[i + 1];

            if (i > arMinimums.Length - 1)
            {
                break;
            }

            SpectralComponent minC = arMinimums[i];
            
            if (maxL.m_iIdx < minC.m_iIdx && maxR.m_iIdx > minC.m_iIdx && maxL.m_dValue / minC.m_dValue > dThreshold)
            {
                list.Add(maxL);
            }
        }

        SpectralComponent[] filtered = list.ToArray(typeof(SpectralComponent)) as SpectralComponent[];
        return filtered;
    }

    /// <summary>
    /// Final gain scaled by 1000 and truncated, e.g. 0.005 becomes about 5; truncation can drop a
    /// unit when the product falls just below a whole number.
    /// </summary>
    public int getFinalMa()
    {
        return (int)(m_dFinalMa * 1000);
    }

    /// <summary>
    /// Resets the stored gain window, classifies by the peak-to-trough ratio, computes the length
    /// by one of the two branches, and always ends by storing final indices and setting
    /// m_bFinalLengthCalculated, even when the length came out 0.
    /// </summary>
    public double calculateLength(out double dDeviation, out double dPseudoCorr)
    {
        dDeviation = 0;
        dPseudoCorr = 0;
        
        CorrelationResult result = new CorrelationResult();
        double dLength = 0;

        applyFilters(false);
        SpectralComponent[] arMaximums = findMaximums();
        SpectralComponent[] arMinimums = findMinimums();

        double dMaxMin = calculateMaxMin(arMaximums, arMinimums);
        m_iFinalTd = m_iFinalTdEnd = 0;
        m_dFinalMa = 0;

        //класс А
        if (dMaxMin < 5)
        {
            // Gain starts at 0.002 over a window as long as the round trip for L_MAX: at 10000 Hz
            // and velocity 1000 that is 10000 × 40 × 2 / 1000 = 800 samples.
            double dInitialMA = 0.002;
            int iInitialTd = 0;

            int iInitialTdEnd = (int) (m_dFreq*L_MAX*2/m_iVelocity);
            multiplyExpMa(iInitialTd, iInitialTdEnd, dInitialMA);

            applyFilters(true);

            arMaximums = findMaximums();
            arMinimums = findMinimums();

            double dAverageSpectrum = calcDifference(arMaximums, out dDeviation);
            int iFinalDuration = calcDuration(iInitialTd);

            // The window end is reset from the mean peak spacing and the pulse duration; e.g.
            // spacing 20 and duration 40 give 2457.6 / 20 + 40 = 162.88, truncated to 162.
            double dTdEnd = (2457.6/dAverageSpectrum) + iInitialTd + iFinalDuration;

            iInitialTdEnd = (int) dTdEnd;
            multiplyExpMa(iInitialTd, iInitialTdEnd, dInitialMA);
            applyFilters(true);

            arMaximums = findMaximums();
            arMinimums = findMinimums();
            // Drops a trough lying before the first peak; both arrays must be non-empty here or
            // indexing throws outside any try.
            arMinimums = checkFirstMinimum(arMinimums, arMaximums[0]);

            dMaxMin = calculateMaxMin(arMaximums, arMinimums);

            double dTmp = dMaxMin;

            double dPrevMaxMin = dTmp;

            // Raises the gain by 0.001 per pass while the peak-to-trough ratio does not fall and
            // the gain is under MA_MAX; each pass rebuilds m_ardFiltered from the source copy, so
            // gains do not stack.
            do
            {
                dInitialMA += 0.001;

                iInitialTd = 0;

                multiplyExpMa(iInitialTd, iInitialTdEnd, dInitialMA);

                applyFilters(true);

                arMaximums = findMaximums();
                arMinimums = findMinimums();

                calcDifference(arMaximums, out dDeviation);

                dTmp = dPrevMaxMin;
                dPrevMaxMin = calculateMaxMin(arMaximums, arMinimums);

            } while (!(dPrevMaxMin < dTmp) && dInitialMA < MA_MAX);

            // Steps back to the last gain before the ratio fell; e.g. a fall seen at 0.006 stores
            // 0.005. When the loop stops on MA_MAX, this also removes the last step.
            dInitialMA -= 0.001;
            m_iFinalTd = iInitialTd;
            m_iFinalTdEnd = iInitialTdEnd;
            m_dFinalMa = dInitialMA;

            multiplyExpMa(iInitialTd, iInitialTdEnd, dInitialMA);
            applyFilters(true);

            arMaximums = findMaximums();

            //Рассчет СКЗ
            arMaximums = findFinalMaximums(arMaximums, dAverageSpectrum);

            // Peak spacing from the de-crowded peaks of the final gained signal gives the coarse
            // length that guides the correlation search.
            dAverageSpectrum = calcDifference(arMaximums, out dDeviation);

            dLength = freqToLength(m_iVelocity, dAverageSpectrum);

            double[] ardCorrelation;
            double[] ardPortrait;
            int iOffset2, iOffset1, iMaxIdx;
            
            // Raw-signal portrait, used only for the pseudo-correlation value reported through
            // dPseudoCorr.
            makePortraitSignal(m_ardFiltered, out ardPortrait, iInitialTd, out iOffset2);

            try
            {
                // The integrated portrait can fail to build, such as when no value returns to
                // zero; any exception here ends the method with length 0, skipping the final index
                // update.
                makePortraitIntegrSignal(m_ardFiltered, out ardCorrelation, iInitialTd, out iOffset1);
            }
            catch (Exception e)
            {
                dLength = 0;
                return dLength;
            }

            // The scores are kept in fixed 2048-entry arrays, filled for every offset where the
            // portrait still fits in the signal.
            double[] ardTestCorr0 = new double[2048];
            for (int i = 0; i < m_ardSourceArray.Length - ardPortrait.Length; i++)
            {
                ardTestCorr0[i] = pseudoCorrelation(m_ardFiltered, ardPortrait, i);
            }

            double[] ardTestCorr1 = new double[2048];
            for (int i = 0; i < m_ardSourceArray.Length - ardCorrelation.Length; i++)
            {
                ardTestCorr1[i] = correlation(m_ardCalcArray, ardCorrelation, i);
            }

            double[] ardTestCorr2 = new double[2048];
            for (int i = 0; i < m_ardSourceArray.Length - ardCorrelation.Length; i++)
            {
                ardTestCorr2[i] = pseudoCorrelation(m_ardCalcArray, ardCorrelation, i);
            }


            try
            {
                // Length comes from correlating the integrated portrait along the integrated
                // signal; the correlation at the chosen index becomes m_dCorrFinal, used by
                // isLengthResolved.
                dLength = calculateLength(ardTestCorr1, iOffset1, dLength, iFinalDuration, result, out iMaxIdx);
                m_dCorrFinal = ardTestCorr1[iMaxIdx];
                // Moves the chosen index from integrated-portrait coordinates to raw-portrait
                // coordinates before reading the pseudo-correlation.
                dPseudoCorr = ardTestCorr0[iOffset2 + iMaxIdx - iOffset1];
            }
            catch (IndexOutOfRangeException e)
            {
                dLength = 0;
            }
        }
        else
        {
            //класс Б и В
            arMaximums = filteredMicroMaximums(arMaximums, arMinimums, dMaxMin);

            // Initialization.
            int td = 0;
            int td2;

            // No gain window here: peak spacing and pulse duration come straight from the filtered
            // signal after removing small peaks.
            double dAverageSpectrum = calcDifference(arMaximums, out dDeviation);
            int iFinalDuration = calcDuration(td);

            dLength = freqToLength(m_iVelocity, dAverageSpectrum);
            
            applyFilters(false);
            

            // Cut the portrait.
            double[] ardPortrait;
            int iOffset3;
            // Searches for the portrait from index 0, and correlation, not integration, drives
            // this branch.
            makePortraitSignal(m_ardFiltered, out ardPortrait, td, out iOffset3);         

            double[] ardTestCorr = new double[2048];

            for (int i = 0; i < m_ardSourceArray.Length - ardPortrait.Length; i++)
            {
                ardTestCorr[i] = correlation(m_ardFiltered, ardPortrait, i);
            }

            double[] ardTestCorr2 = new double[2048];
            for (int i = 0; i < m_ardSourceArray.Length - ardPortrait.Length; i++)
            {
                ardTestCorr2[i] = pseudoCorrelation(m_ardFiltered, ardPortrait, i);
            }


            try
            {
                dLength = calculateLength(ardTestCorr, iOffset3, dLength, iFinalDuration, result, out td2);
                m_dCorrFinal = ardTestCorr[td2];
                // The offsets cancel, so the pseudo-correlation is read at the chosen extremum
                // index itself.
                dPseudoCorr = ardTestCorr2[iOffset3 + td2 - iOffset3];
            }
            catch (IndexOutOfRangeException e)
            {
                dLength = 0;
            }
        }

        // Runs after both branches; on an index error it yields zeros, so the getters then return
        // 0.
        int[] ariFinalParams = findFinalLengthParams(result);

        m_iStartFinalIdx = ariFinalParams[0];
        m_iStopFinalIdx = ariFinalParams[1];
        m_iFinalHitLength = ariFinalParams[2];
        m_bFinalLengthCalculated = true;

        return dLength;
    }

    /// <summary>
    /// Интегрирование сигнала и получение портрета (у сигнала вырезается
    /// начало по порогу)
    /// </summary>
    private void makePortraitIntegrSignal(double[] ardSource, out double[] ardPortrait,
                                           int iStartIdx, out int iIdxOffset)
    {
        // Integrates first, then cuts from the first value above 0.01 up to, but not including,
        // the first non-positive value. If none follows, the stop stays 0, the length is negative,
        // and creating the array throws.
        integrate();
        int iPortraitStartIdx = 0;
        int iPortraitStopIdx = 0;

        //Проход первый - поиск первого участка сигнала больше порога 
        for (int i = iStartIdx; i < m_ardCalcArray.Length; i++)
        {
            if (m_ardCalcArray[i] > INTEGR_SIGNAL_TRESHOLD)
            {
                iPortraitStartIdx = i;
                break;
            }
        }

        //Проход второй - найти участок сигнала ниже нуля
        for (int i = iPortraitStartIdx; i < m_ardCalcArray.Length; i++)
        {
            if (m_ardCalcArray[i] <= 0)
            {
                iPortraitStopIdx = i;
                break;
            }
        }

        int iPortraitLength = iPortraitStopIdx - iPortraitStartIdx;


        ardPortrait = new double[iPortraitLength];
        iIdxOffset = iPortraitStartIdx;

        Array.Copy(m_ardCalcArray, iPortraitStartIdx, ardPortrait, 0, iPortraitLength);
    }

    /// <summary>
    /// Проверка начала списка минимумов
    /// </summary>
    private static SpectralComponent[] checkFirstMinimum(SpectralComponent[] arMinimums, SpectralComponent firstMaximum)
    {
        // Keeps troughs aligned so each one follows a peak, which calculateMaxMin and the pairing
        // logic rely on.
        if (arMinimums[0].m_iIdx < firstMaximum.m_iIdx)
        {
            SpectralComponent[] arMinimumsN = new SpectralComponent[arMinimums.Length - 1];
            Array.Copy(arMinimums, 1, arMinimumsN, 0, arMinimumsN.Length);

            return arMinimumsN;
        }
        else
        {
            return arMinimums;
        }
    }

    /// <summary>
    /// Returns the internal array itself, so later analysis steps change what the caller holds.
    /// </summary>
    public double[] getFinalSpectr()
    {
        return m_ardSpectrum;
    }

    public IEnumerator enumerateFinalSpectr()
    {
        return m_ardSpectrum.GetEnumerator();
    }

    /// <summary>
    /// Recomputes the integral of the current filtered signal before enumerating it, unlike
    /// enumerateCalculated.
    /// </summary>
    public IEnumerator enumerateFinalSignal()
    {
        integrate();
        return m_ardCalcArray.GetEnumerator();
    }

    /// <summary>
    /// Вычисление длины выстрела на результирующем интегрированном сигнале
    /// </summary>
    private int calculateHitLength()
    {
        // Finds the first positive run of the integrated signal, then trims both ends inward to
        // values of at least 0.1; e.g. values 0.05, 0.2, 0.3, 0.08 give 2 samples. With no
        // positive value, start and stop stay 0 and the result is 1.
        int iStartIdx = 0;
        int iStopIdx = 0;

        for (int i = 0; i < m_ardCalcArray.Length; i++)
        {
            if (m_ardCalcArray[i] > 0)
            {
                iStartIdx = i;
                break;
            }
        }

        for (int i = iStartIdx; i < m_ardCalcArray.Length; i++)
        {
            if (m_ardCalcArray[i] <= 0)
            {
                iStopIdx =  i-1;
                break;
            }
        }
        double dThreshold = 0.1;

        for (int i = iStopIdx; i > iStartIdx; i--)
        {
            if (m_ardCalcArray[i] >= dThreshold)
            {
                iStopIdx = i;
                break;
            }
        }


        for (int i = iStartIdx; i < iStopIdx; i++)
        {
            if (m_ardCalcArray[i] >= dThreshold)
            {
                iStartIdx = i;
                break;
            }
        }

        int iFinal = iStopIdx - iStartIdx+1;
        return iFinal;
    }

    /// <summary>
    /// Same conversion as the private calculateLength: velocity × samples / (2 × frequency).
    /// </summary>
    public double countToLength(int iCount)
    {
        double dResult = m_iVelocity * (1 / m_dFreq) * iCount / 2.0;
        return dResult;
    }

    /// <summary>
    /// Integrates, estimates the pulse centre as sync start plus half the hit length, moves it past
    /// negative values and onto a peak, then sets the stop at the correlation extremum plus 0.8 of
    /// the start-to-centre distance, passed to MathUtils.findFirstMin or findFirstMax by its sign.
    /// </summary>
    public int[] findFinalLengthParams(CorrelationResult result)
    {
        try
        {
            integrate();

            int iLength = calculateHitLength();

            int iAproxCenter = result.m_iStartIdx + iLength/2;

            // Clamped so the first read stays in range; if the forward walk runs off the end, it
            // restarts from sync start plus the full hit length.
            if (iAproxCenter >= m_ardCalcArray.Length)
            {
                iAproxCenter = m_ardCalcArray.Length - 1;
            }

            if (m_ardCalcArray[iAproxCenter] < 0)
            {
                while (m_ardCalcArray[iAproxCenter] < 0)
                {
                    iAproxCenter++;
                    if (iAproxCenter >= m_ardCalcArray.Length)
                    {
                        iAproxCenter = result.m_iStartIdx + iLength;
                        break;
                    }
                }
            }

            iAproxCenter = MathUtils.findFirstMax(m_ardCalcArray, iAproxCenter);
            iLength = iAproxCenter - result.m_iStartIdx;
            // Example: extremum 300 and centre 20 samples after sync give a stop search starting
            // at 300 + 16 = 316.
            int iStopFinalIdx = result.m_iStopIdx + (int) (iLength*0.8);

            if (m_ardCalcArray[iStopFinalIdx] < 0)
            {
                iStopFinalIdx = MathUtils.findFirstMin(m_ardCalcArray, iStopFinalIdx);
            }
            else
            {
                iStopFinalIdx = MathUtils.findFirstMax(m_ardCalcArray, iStopFinalIdx);
            }

            double dLength = countToLength(iStopFinalIdx - iAproxCenter);

            return new int[]{iAproxCenter, iStopFinalIdx, iLength};
        }
        catch (IndexOutOfRangeException ex)
        {
            // Any out-of-range index in this chain returns start, stop and hit length all 0.
            int[] ari = new int[3];
            return ari;
        }
    }

    public IEnumerator enumerateCalculated()
    {
        return m_ardCalcArray.GetEnumerator();
    }

    public IEnumerator enumerateFiltered()
    {
        return m_ardFiltered.GetEnumerator();
    }

    /// <summary>
    /// Refreshes m_ardSpectrum from the current filtered signal without any peak search.
    /// </summary>
    public void calculateCurrentSpectr()
    {
        m_ardSpectrum = FFT.fft(m_ardFiltered, 0, m_ardFiltered.Length);
    }

    public IEnumerator enumerateSpectrum()
    {
        return m_ardSpectrum.GetEnumerator();
    }

    /// <summary>
    /// Applies the stored final gain window to another channel, filters it in place, integrates it
    /// and returns a copy of the result. The integration overwrites the shared m_ardCalcArray, so
    /// this must run after calculateLength has read that buffer. arSignal must not be longer than
    /// that buffer.
    /// </summary>
    public double[] calculateFinalSecondChannel(double[] arSignal)
    {
	    double[] ardSignal = new double[arSignal.Length];

        double dMultiplier;
        for (int i = 0; i < arSignal.Length; i++)
        {
            if (i <= m_iFinalTd)
            {
                dMultiplier = 1;
            }
            else if (i <= m_iFinalTdEnd)
            {
                dMultiplier = Math.Exp(m_dFinalMa*(i - m_iFinalTd));
            }
            else
            {
               dMultiplier = Math.Exp(m_dFinalMa*(m_iFinalTdEnd - m_iFinalTd));
            }

            ardSignal[i] = dMultiplier * arSignal[i];
        }

        m_filterLowpass.apply(ardSignal, ardSignal);
        m_filterHipass.apply(ardSignal, ardSignal);

        MathUtils.integrateSignal(ardSignal, m_ardCalcArray, 1.0 / m_dFreq);

        Array.Copy(m_ardCalcArray, ardSignal, ardSignal.Length);
        
	    return ardSignal;
    }

    /// <summary>
    /// Length between the stored final start and stop indices, using the same conversion as
    /// countToLength.
    /// </summary>
    public double getDoubleLength()
    {
        return countToLength(m_iStopFinalIdx - m_iStartFinalIdx);
    }

    public int getStartFinalIdx()
    {
        return m_iStartFinalIdx;
    }

    public int getStopFinalIdx()
    {
        return m_iStopFinalIdx;
    }

    public int getFinalHitLength()
    {
        return m_iFinalHitLength;
    }

    public double getCorrFinal()
    {
        return m_dCorrFinal;
    }

    /// <summary>
    /// Была распознан выстрел или нет
    /// </summary>
    public bool isLengthResolved()
    {
        // The shot counts as found only when the magnitude of the final correlation exceeds 0.85,
        // so a strongly negative match also passes.
        return  (Math.Abs(m_dCorrFinal) > CORRELATION_TRESHOLD );
    }
}
