/*
 * Loads a cascade of second-order IIR sections from a text coefficient file and runs a signal
 * through them. The constructor calls compile, which uses parse to fill the coefficient list from
 * three blocks of the file: the section count, the "SOS matrix:" rows and the "Scale Values:"
 * gains. compile then adds one zeroed state record per section, so both lists share indices. apply
 * clears every state record and feeds samples one at a time through calculateFilter, which chains
 * the sections so each one's output is the next one's input.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Spectr3NotebookTape;

public class Filter
{
    #region TYPES

    /// <summary>
    /// Coefficients of one section: numerator a0..a2, feedback b1 and b2, and a gain that parse
    /// fills from the scale-value block after all rows are read.
    /// </summary>
    public class TFilterSectionAB
    {
        public double gain;
        public double a0;
        public double a1;
        public double a2;
        public double b1;
        public double b2;

        public TFilterSectionAB()
        {
        }
    }

    /// <summary>
    /// Delay line of one section: the two previous inputs (xk1, xk2) and the two previous outputs
    /// (yk1, yk2). resetState zeroes it before each apply.
    /// </summary>
    public class TFilterSectionXY
    {
        public double xk1;
        public double xk2;
        public double yk1;
        public double yk2;

        public TFilterSectionXY()
        {
        }
    }

    #endregion TYPES


    /// <summary>
    /// Lines are matched with StartsWith, so each prefix must begin at the very start of its line.
    /// </summary>
    private static string NUM_OF_SECTION = "% Number of Sections  :";
    private static string FILTER_COEF_PREFIX = "SOS matrix:";
    private static string FILTER_SCALE_PREFIX = "Scale Values:";

    private string m_strFileName;

    private List<TFilterSectionAB> m_vCoefs = new List<TFilterSectionAB>();
    private List<TFilterSectionXY> m_vState = new List<TFilterSectionXY>();

    /// <summary>
    /// Throws InvalidDataException when a block is absent or a stored number fails to convert;
    /// errors opening the file come from StreamReader itself.
    /// </summary>
    public Filter(string strFileName)
    {
        m_strFileName = strFileName;
        if (!compile())
            throw new InvalidDataException("Неверный формат файла фильтра: " + strFileName);
    }

    public bool compile()
    {
        bool bOk;

        bOk = parse(m_strFileName, m_vCoefs);

        if (bOk)
        {
            // One state record per parsed section, so calculateFilter can index both lists with
            // the same i.
            for (int i = 0; i < m_vCoefs.Count; i++)
            {
                m_vState.Add(new TFilterSectionXY());
            }
        }

        return bOk;
    }

    /// <summary>
    /// arFiltered must be at least as long as arSignal. Because the state is cleared first, each
    /// call filters its signal independently of earlier calls.
    /// </summary>
    public void apply(double[] arFiltered, double[] arSignal)
    {
        resetState(m_vState);

        for (int i = 0; i < arSignal.Length; i++)
        {
            arFiltered[i] = calculateFilter(arSignal[i], m_vCoefs, m_vState);
        }
    }

    private void resetState(List<TFilterSectionXY> vState)
    {
        for (int i = 0; i < vState.Count; i++)
        {
            vState[i].xk1 = 0;
            vState[i].xk2 = 0;
            vState[i].yk1 = 0;
            vState[i].yk2 = 0;
        }
    }

    /// <summary>
    /// With no sections the loop does not run, and 0 is returned for every sample.
    /// </summary>
    private static double calculateFilter(double dInValue, List<TFilterSectionAB> vCoef, List<TFilterSectionXY> vState)
    {
        double dValue = 0;

        for (int i = 0; i < vCoef.Count; i++)
        {
            dValue = calculateFilterSection(dInValue, vCoef[i], vState[i]);

            dInValue = dValue;
        }

        return dValue;

    }

    /*
     *  the Distant ending zeroes (position 7-8) are at -1. 
     * this makes the calculation with b1 and b2 
     * subtractions instead of additions
     *
     *  Gain * (((A0 * In) + (A1 * Xk-1 ) + (A2 * Xk-2 ))
      - ((B1 * Yk-1) + (B2 * Yk-2))
     *
     */
    private static double calculateFilterSection(double inValue, TFilterSectionAB coef, TFilterSectionXY state)
    {
        // Worked example from zero state with gain 0.1, a0=1, a1=2, a2=1, b1=-1 and b2=0.25: input
        // 1 gives y=0.1. The next input 0 gives z2=0.1*2*1=0.2 and z4=-1*0.1=-0.1, so
        // y=0.2+0.1=0.3. The gain scales only the feed-forward terms.
        double y;

        double z1 = coef.gain * coef.a0 * inValue;
        double z2 = coef.gain * coef.a1 * state.xk1;
        double z3 = coef.gain * coef.a2 * state.xk2;
        double z4 = coef.b1 * state.yk1;
        double z5 = coef.b2 * state.yk2;

        y = z1 + z2 + z3 - z4 - z5;

        // the elements need to be shifted down in time

        state.xk2 = state.xk1;
        // The older slot is copied first; assigning xk1 before xk2 would lose the k-1 value.
        state.xk1 = inValue;
        state.yk2 = state.yk1;
        state.yk1 = y;

        return y;
    }

    private static bool parse(string strFileName, List<TFilterSectionAB> vCoefs)
    {
        bool result = false;

        using (StreamReader stream = new StreamReader(strFileName))
        {
            int nSectionsNumber = 0;
            string str;
            while((str = stream.ReadLine()) != null)
            {
                // A matching line whose remainder is not an integer is ignored, and the scan goes
                // on to later lines.
                if (str.StartsWith(NUM_OF_SECTION))
                {
                    str = str.Substring(NUM_OF_SECTION.Length, str.Length - NUM_OF_SECTION.Length).Trim();
                    try
                    {
                        nSectionsNumber = Convert.ToInt32(str);
                        result = true;
                        break;
                    }
                    catch (Exception)
                    {
                    }
                }
            }

            if (!result)
                return false;

            // The search resumes where the count was found, so the blocks must appear in this
            // order: count, SOS rows, scale values.
            result = false;
            while ((str = stream.ReadLine()) != null)
            {
                if (str.StartsWith(FILTER_COEF_PREFIX))
                {
                    result = true;
                    break;
                }
            }

            if (!result)
                return false;

            // Exactly nSectionsNumber lines follow the SOS header, one section per line. A missing
            // or unparsable row rejects the file and leaves vCoefs partly filled.
            for (int i = 0; i < nSectionsNumber; i++)
            {
                str = stream.ReadLine();
                TFilterSectionAB coef;
                if (str == null || (coef = parseCoef(str)) == null)
                    return false;
                vCoefs.Add(coef);
            }

            result = false;
            while ((str = stream.ReadLine()) != null)
            {
                if (str.StartsWith(FILTER_SCALE_PREFIX))
                {
                    result = true;
                    break;
                }
            }

            if (!result)
                return false;

            // Gains are matched to sections by order: the k-th line after "Scale Values:" goes to
            // section k, and lines past the section count are never read. With zero sections,
            // result stays true from the header search.
            for (int i = 0; i < nSectionsNumber; i++)
            {
                str = stream.ReadLine();
                result = false;
                if (str == null)
                    return false;
                try
                {
                    vCoefs[i].gain = StringUtils.stringToFloat(str);
                }
                catch (Exception)
                {
                    return false;
                }

                result = true;
            }
        }

        return result;
    }
    
    /// <summary>
    /// Reads six space-separated numbers: a0, a1, a2, a fourth that is stepped over and not stored,
    /// b1, and b2 taken from the rest of the line. Returns null when any stored value fails to
    /// convert.
    /// </summary>
    private static TFilterSectionAB parseCoef(string strLine)
    {
        TFilterSectionAB coef = new TFilterSectionAB();

        int nPos = 0;
        string str = StringUtils.findNumber(strLine, 0);
        try
        {
            coef.a0 = StringUtils.stringToFloat(str);
        }
        catch (Exception)
        {
            return null;
        }

        nPos += str.Length;
        // Steps past the spaces between tokens so that findNumber starts at the next number.
        for (; strLine.Substring(nPos, 1) == " "; nPos++) ;
        str = StringUtils.findNumber(strLine, nPos);
        try
        {
            coef.a1 = StringUtils.stringToFloat(str);
        }
        catch (Exception)
        {
            return null;
        }

        nPos += str.Length;
        for (; strLine.Substring(nPos, 1) == " "; nPos++) ;
        str = StringUtils.findNumber(strLine, nPos);
        try
        {
            coef.a2 = StringUtils.stringToFloat(str);
        }
        catch (Exception)
        {
            return null;
        }

        nPos += str.Length;
        for (; strLine.Substring(nPos, 1) == " "; nPos++) ;
        // The fourth column is only skipped: its length moves nPos on, but its value is never
        // converted.
        str = StringUtils.findNumber(strLine, nPos);
        nPos += str.Length;
        for (; strLine.Substring(nPos, 1) == " "; nPos++) ;
        str = StringUtils.findNumber(strLine, nPos);
        try
        {
            coef.b1 = StringUtils.stringToFloat(str);
        }
        catch (Exception)
        {
            return null;
        }

        nPos += str.Length;
        for (; strLine.Substring(nPos, 1) == " "; nPos++) ;
        // b2 is everything left on the line after the spaces, not a findNumber token.
        str = strLine.Substring(nPos, strLine.Length - nPos);
        try
        {
            coef.b2 = StringUtils.stringToFloat(str);
        }
        catch (Exception)
        {
            return null;
        }

        return coef;
    }
}
