using System;

/// <summary>
/// Computes a radix-2 spectrum magnitude with an optional window.
/// </summary>
public class FFT
{
  public const int WINDOWTYPE_BOXCAR = 0;
  public const int WINDOWTYPE_BLACKMAN = 1;
  public const int WINDOWTYPE_HANN = 2;

  /// <summary>

  /// Returns the array for the cosine table, which is fixed for reasonable fourier transforms.

  /// </summary>

  /// <param name="n"></param>

  /// <returns></returns>

  private static double[] buildCosTable(int n)
  {
    double[] cos = new double[n];

    for (int i = 0; i < n; i++)
    {
      // Entry i is cos(2*pi*i/n). fft indexes these tables modulo the signal length, so they must
      // be built for that same n.
      cos[i] = Math.Cos(i * 2 * Math.PI / n);
    }

    return cos;
  }



  /// <summary>

  /// Returns the sin table, which is fixed for reasonable fourier transforms.

  /// </summary>

  /// <param name="n"></param>

  /// <returns></returns>

  private static double[] buildSinTable(int n)
  {
    double[] sin = new double[n];

    for (int i = 0; i < n; i++)
    {
      sin[i] = Math.Sin(i * 2 * Math.PI / n);
    }

    return sin;
  }



  /// <summary>

  /// Returns a test signal array, which is just the sum of sin and cosine waves

  /// on regular harmonic frequencies, sampled n times.

  /// </summary>

  /// <param name="cos"></param>

  /// <param name="sin"></param>

  /// <param name="n"></param>

  /// <returns></returns>

  private static double[] buildSignal(double[] cos, double[] sin, int n)
  {
    double[] signal = new double[n];

    for (int i = 0; i < n; i++)
    {
      // Here cos and sin hold harmonic amplitudes, not tables. Half of cos[0] is the constant
      // term.
      double sample = cos[0] / 2;

      for (int h = 1; h < cos.Length; h++)
      {
        // Equals 2*pi*i*h/n, computed in degrees and then converted to radians.
        double theta = (i * h * 360f / n) / 180d * Math.PI;

        sample += (cos[h] * (float)Math.Cos(theta));
        sample += (sin[h] * (float)Math.Sin(theta));
      }
      signal[i] = sample;
    }

    return signal;
  }



  private static double[] buildBoxcarWindow(int n)
  {
    double[] boxcar = new double[n];

    for (int i = 0; i < n; i++)
    {
      boxcar[i] = 1.0d;
    }

    // After normalizing, every sample is 1/n, e.g. 1/2048 for n = 2048.
    normalizeWindow(boxcar);

    return boxcar;
  }



  private static double[] buildHannWindow(int n)
  {
    double[] hann = new double[n];

    for (int i = 0; i < n; i++)
    {
      // Divides by n, not n - 1, so hann[0] is 0 and the window is symmetric about n/2.
      hann[i] = 0.5 - 0.5 * Math.Cos(i * 2 * Math.PI / n);
    }

    normalizeWindow(hann);

    return hann;
  }



  private static double[] buildBlackmanWindow(int n)
  {
    double[] blackman = new double[n];

    for (int i = 0; i < n; i++)
    {
      blackman[i] = 0.42 - 0.5 * Math.Cos(i * 2 * Math.PI / n)
          + 0.08 * Math.Cos(i * 4 * Math.PI / n);
    }

    normalizeWindow(blackman);

    return blackman;
  }



  private static double[] buildWindow(int windowType, int n)
  {
    switch (windowType)
    {
      case WINDOWTYPE_BLACKMAN:
        return buildBlackmanWindow(n);
      case WINDOWTYPE_HANN:
        return buildHannWindow(n);
      // Unknown window types fall back to boxcar.
      default:
        return buildBoxcarWindow(n); // default window
    }
  }



  /// <summary>
  /// Scales the window to sum to 1, so a sine of amplitude A centred on a bin gives magnitude A
  /// after the doubling in fft. A one-sample Hann window sums to 0 and gives NaN.
  /// </summary>
  private static void normalizeWindow(double[] window)
  {
    double sum = 0;

    for (int nSample = 0; nSample < window.Length; nSample++)
    {
      sum += window[nSample];
    }

    for (int nSample = 0; nSample < window.Length; nSample++)
    {
      window[nSample] /= sum;
    }
  }



  // n and the array lengths must be the same and a power of 2, preferably > 8 for correct results

  public static double[] fft(double[] signal, double[] window, double[] cos, double[] sin)
  {
    // window, cos and sin need at least n entries. n must be a power of two for the butterflies
    // and the reordering below.
    int n = signal.Length;

    double[] leftDataReal = new double[n];
    double[] leftDataImag = new double[n];

    for (int i = 0; i < n; i++)
    {
      leftDataReal[i] = window[i] * signal[i];
      leftDataImag[i] = 0;
    }

    // Perform butterflies

    int bfsize = n;

    int bflastindex = 1;

    // Decimation in frequency: each pass halves the butterfly span and doubles the twiddle stride.
    // For example, n = 8 gives spans 8, 4, 2 with strides 1, 2, 4.
    while (bfsize >= 2)
    {
      int bw = bfsize / 2;
      for (int nBF = 0; nBF < bw; nBF++)
      {
        int idx = (nBF * bflastindex) % n;
        double wave_cos = cos[idx];
        // The negated sine gives the forward-transform twiddle factor.
        double wave_sin = -sin[idx];

        for (int nResultIndex = nBF; nResultIndex < signal.Length; nResultIndex += bfsize)
        {
          int nSecondIndex = nResultIndex + bw;

          double p = leftDataReal[nResultIndex] + leftDataReal[nSecondIndex];
          double q = leftDataImag[nResultIndex] + leftDataImag[nSecondIndex];

          double r = leftDataReal[nResultIndex] - leftDataReal[nSecondIndex];
          double s = leftDataImag[nResultIndex] - leftDataImag[nSecondIndex];

          leftDataReal[nSecondIndex] = r * wave_cos - s * wave_sin;
          leftDataImag[nSecondIndex] = s * wave_cos + r * wave_sin;

          leftDataReal[nResultIndex] = p;
          leftDataImag[nResultIndex] = q;
        }
      }
      bfsize >>= 1;
      bflastindex <<= 1;
    }

    // perform tangling, i.e. unscamble values

    int j = 0;
    // The butterflies leave the bins in bit-reversed order. Swapping only when i > j moves each
    // pair once; for n = 8 it swaps 1 with 4 and 3 with 6.
    for (int i = 0; i < n - 1; i++)
    {
      if (i > j)
      {
        double buf = leftDataReal[j];
        leftDataReal[j] = leftDataReal[i];
        leftDataReal[i] = buf;


        buf = leftDataImag[j];
        leftDataImag[j] = leftDataImag[i];
        leftDataImag[i] = buf;

      }

      int m = n / 2;

      while (j >= m)
      {
        j -= m;
        m >>= 1;
      }
      j += m;
    }

    for (int i = 0; i < n; i++)
    {
      // Doubling turns the two-sided magnitude into a one-sided amplitude; bin 0 is doubled as
      // well.
      leftDataReal[i] = (2 * Math.Sqrt(leftDataReal[i] * leftDataReal[i] + leftDataImag[i] * leftDataImag[i]));
    }

    return leftDataReal;
  }

  /**
	 * signal – сигнал, спектр которого рассчитывается.
	 * windowType – тип окна, применяемого для расчета спектра.
	 * iNumber – размер преобразования (результирующий спектр вдвое короче). 
	 */
  public static double[] fft(double[] signal, int windowType, int iNumber)
  {
    // signal.Length must equal iNumber, because the tables and window are built for iNumber while
    // fft iterates over the signal.
    int n = iNumber;

    double[] cos = buildCosTable(n);
    double[] sin = buildSinTable(n);
    double[] window = buildWindow(windowType, n);
    double[] infft = fft(signal, window, cos, sin);
    
    // Only bins 0 to n/2 - 1 are kept; for real input the upper half mirrors them.
    double[] outfft = new double[n / 2];
    for (int i = 0; i < n / 2; i++)
    {
      outfft[i] = infft[i];
    }

    return outfft;
  }
}
