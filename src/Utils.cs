/*
 * Converts non-generic enumerators to double arrays and runs a signal through MathemAnalyzer's
 * exponential, filter and integrator steps, chosen by flags.
 */
using Spectr3NotebookTape.Properties;
using System.Collections;

public class Utils
{
  /// <summary>
  /// Resets before reading, so a used enumerator is read from the start. An empty one gives an
  /// empty array, and any element that is not a double makes ToArray throw InvalidCastException.
  /// </summary>
  public static double[] enumeratorToDoubleArray(IEnumerator enumData)
  {
    ArrayList alSignal = new ArrayList();
    enumData.Reset();
    while (enumData.MoveNext())
    {
      alSignal.Add(enumData.Current);
    }
    double[] ardSignal = alSignal.ToArray(typeof(double)) as double[];
    return ardSignal;
  }

  /**
  * ardSignal – обрабатываемый сигнал.
  * bExpKoef – признак умножения сигнала на экспоненциальный коэффициент.
  * bFiltrLowpass – признак применения цифрового фильтра нижних частот.
  * bFiltrHipass – признак применения цифрового фильтра верхних частот.
  * bIntegrator – признак применения интегратора слаботочных сигналов.
  */
  public static double[] calculateAmplifierSignal(double[] ardSignal, bool bExpKoef, bool bFiltrLowpass, bool bFiltrHipass, bool bIntegrator, double dSampleRate, int iVelocity, int iTrackBar, int iTdEnd)
  {
    MathemAnalyzer analyzer = new MathemAnalyzer(ardSignal, dSampleRate, iVelocity);

    double dMa = 0;

    // dMa stays 0 without bExpKoef, but multiplyExpMa still runs. A track-bar value of 250 gives
    // 0.25.
    if (bExpKoef)
      dMa = iTrackBar * 0.001;

    analyzer.multiplyExpMa(MathUtils.lengthToCount(0, iVelocity, dSampleRate), MathUtils.lengthToCount(iTdEnd, iVelocity, dSampleRate), dMa);

    // Lowpass runs before hipass. With the integrator on, data is read from enumerateCalculated;
    // otherwise it comes from enumerateFiltered.
    if (bFiltrLowpass)
      analyzer.applyLowpassFilter(true);

    if (bFiltrHipass)
      analyzer.applyHipassFilter(true);

    IEnumerator enumData;

    if (bIntegrator)
    {
      analyzer.integrate();
      enumData = analyzer.enumerateCalculated();
    }
    else
    {
      enumData = analyzer.enumerateFiltered();
    }
    ArrayList alCalculated = new ArrayList();
    enumData.Reset();
    while (enumData.MoveNext())
    {
      alCalculated.Add(enumData.Current);
    }

    double[] ardCalculated = alCalculated.ToArray(typeof(double)) as double[];
    return ardCalculated;
  }
}
