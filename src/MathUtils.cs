/*
 * Static numeric helpers for sampled signals: running integration, extremes and averages, and the
 * search for the first peak or trough. They also repack raw interleaved bytes, convert between
 * sample counts, lengths and frequencies, and compute a normalized correlation. The methods keep
 * no state and do not call each other. Callers supply and size every output array.
 */
using System;

public class MathUtils
{
    /// <summary>
    /// Rectangle-rule integration with a one-sample lag: result[0] is 0, and result[i] is fDeltaT
    /// times the sum of samples 0..i-1. For example, [1,2,3] with step 0.5 gives [0,0.5,1.5].
    /// arResult must be at least as long as arSignal.
    /// </summary>
    public static void integrateSignal(double[] arSignal, double[] arResult, double fDeltaT)
    {
        double current, prev, val2;

        prev = 0;
        val2 = 0;

        for (int i = 0; i < arSignal.Length; i++)
        {
            current = prev + fDeltaT*val2;
            prev = current;
            val2 = arSignal[i];
            arResult[i] = current;
        }
    }

    public static double findMax(double[] arSignal)
    {
        // Seeding from element 0 means an empty array throws instead of returning a value.
        double maxValue = arSignal[0];
        for (int i = 0; i < arSignal.Length; i++)
        {
            if (arSignal[i] > maxValue)
            {
                maxValue = arSignal[i];
            }
        }
        return maxValue;
    }

    public static double findMin(double[] arSignal)
    {
        double minValue = arSignal[0];
        for (int i = 0; i < arSignal.Length; i++)
        {
            if (arSignal[i] < minValue)
            {
                minValue = arSignal[i];
            }
        }
        return minValue;
    }

    /// <summary>
    /// Keeps the first two bytes of each 3-byte sample and drops the third, so arSrc needs 3*length
    /// bytes and arDst needs 2*length bytes.
    /// </summary>
    public static void compressToShort(byte[] arSrc, byte[] arDst, int length)
    {
        for (int i = 0; i < length; i++)
        {
            arDst[i*2] = arSrc[i*3];
            arDst[i*2 + 1] = arSrc[i*3 + 1];
        }
    }

    public static double calculateAverage(double[] arArray)
    {
        double dResult = 0;
        for (int i = 0; i < arArray.Length; i++)
        {
            dResult += arArray[i];
        }
        // An empty array gives 0/0, which is NaN.
        dResult = dResult/arArray.Length;
        return dResult;
    }

    public static double calculateAverage(int[] arArray)
    {
        if (arArray.Length == 0)
        {
            // An empty array returns 0.1 instead of dividing by zero.
            return 0.1;
        }
        double dResult = 0;
        for (int i = 0; i < arArray.Length; i++)
        {
            dResult += arArray[i];
        }
        dResult = dResult/arArray.Length;
        return dResult;
    }

    /// <summary>
    /// Находит первый экстремум сигнала начиная с заданного индекса
    /// </summary>
    public static int findFirstMax(double[] ardData, int iStartIdx)
    {
        double dMax = ardData[iStartIdx];
        int iMaxIdx = iStartIdx;
        // Walks forward only while values strictly rise and stops at the first non-increase. For
        // [1,3,5,4] from index 0 it returns 2; a plateau or an immediate drop returns iStartIdx.
        for (int i = iStartIdx + 1; i < ardData.Length; i++)
        {
            if (ardData[i] > dMax)
            {
                dMax = ardData[i];
                iMaxIdx = i;
            }
            else
            {
                return i - 1;
            }
        }

        return iMaxIdx;
    }

    public static int findFirstMin(double[] ardData, int iStartIdx)
    {
        double dMin = ardData[iStartIdx];
        int iMinIdx = iStartIdx;
        for (int i = iStartIdx + 1; i < ardData.Length; i++)
        {
            if (ardData[i] < dMin)
            {
                dMin = ardData[i];
                iMinIdx = i;
            }
            else
            {
                return i - 1;
            }
        }
        return iMinIdx;
    }

    public static void separateChannels(byte[] m_arDirtyData, byte[] arbData1, byte[] arbData2, int iLength)
    {
        // Each 6-byte frame splits into its first three bytes for channel 1 and its last three for
        // channel 2. iLength/3 frames are read, so iLength 6 reads 12 source bytes.
        for (int i = 0; i < iLength/3; i++)
        {
            arbData1[i*3] = m_arDirtyData[i*6];
            arbData1[i*3 + 1] = m_arDirtyData[i*6 + 1];
            arbData1[i*3 + 2] = m_arDirtyData[i*6 + 2];
            arbData2[i*3] = m_arDirtyData[i*6 + 3];
            arbData2[i*3 + 1] = m_arDirtyData[i*6 + 4];
            arbData2[i*3 + 2] = m_arDirtyData[i*6 + 5];
        }
    }

    public static double countToLength(int iCount, int iVelocity, double dFreq)
    {
        // For example, count 100 at velocity 4000 and frequency 100000 gives 4000*0.00001*100/2 =
        // 2.
        double dLength = (iVelocity*(1.0/dFreq)*iCount)/2;
        return dLength;
    }

    public static int lengthToCount(double dLength, int iVelocity, double dFreq)
    {
        // This is the inverse of countToLength truncated toward zero: length 2 gives back 100.
        int iCount = (int) ((dLength*2.0*dFreq)/iVelocity);
        return iCount;
    }

    public static double correlation(double[] ardSignal1, double[] ardSignal2, int iLength)
    {
        double numerator = 0;
        int i;
        for (i = 0; i < iLength; i++)
        {
            numerator += ardSignal1[i]*ardSignal2[i];
        }
        double sqrtPart1 = 0;
        double sqrtPart2 = 0;
        for (i = 0; i < iLength; i++)
        {
            sqrtPart1 += Math.Pow(ardSignal1[i], 2);
            sqrtPart2 += Math.Pow(ardSignal2[i], 2);
        }
        double denominator = Math.Sqrt(sqrtPart1*sqrtPart2);

        // The result is the dot product over the first iLength samples divided by the product of
        // their norms, so it lies in [-1,1]; an all-zero signal gives NaN.
        double result = numerator/denominator;

        return result;
    }

    public static double[] calculateAverage(double[] ardSignal1, double[] ardSignal2, double[] ardSignal3)
    {
        // The output length follows the first signal, so the other two must be at least as long.
        double[] ardResult = new double[ardSignal1.Length];

        for (int i = 0; i < ardResult.Length; i++)
        {
            ardResult[i] = (ardSignal1[i] + ardSignal2[i] + ardSignal3[i])/3;
        }

        return ardResult;
    }

    public static int freqToCount(double dFreq, int iMaxCount, double dSampleRate)
    {
        // The result is truncated toward zero; for example, 1024 counts at 250 Hz and a sample
        // rate of 1000 gives 256.
        return (int) ((iMaxCount*dFreq)/dSampleRate);
    }
}
