/*
 * Collects a series of three hit signals and shows one status line per hit, adding its correlation
 * with the first hit in debug mode. The caller stores each hit with fillHitData, then moves to the
 * next slot with increaseHitNums. Once isComplete is true, it calls calculateAverage and reads the
 * results through the getters. Closing the window before the third hit re-enables the parent form.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Spectr3NotebookTape
{
  /// <summary>
  /// Окно накопления трех ударов для усреднения
  /// </summary>
  public class AverageInfoForm : Form
  {
    /// <summary>
    /// calculateAverage and the getters address slots 0, 1 and 2 directly, so changing this count
    /// means changing them too.
    /// </summary>
    private const int HIT_COUNT = 3;

    private MainForm m_parent;
    // Число отсчетов, по которым считается корреляция с первым ударом
    private int m_iCorrLength;
    private bool m_bDebug;

    /// <summary>
    /// A slot stays null until its hit arrives. isComplete and cleanCorrLabels treat null as "not
    /// yet received".
    /// </summary>
    private double[][] m_arHits = new double[HIT_COUNT][];
    private double[] m_ardAverage;
    // Номер текущего удара серии (с нуля)
    private int m_iHitIdx;

    private Label[] m_arlbHits = new Label[HIT_COUNT];

    public AverageInfoForm(MainForm parent, int iCorrLength, bool bDebug)
    {
      m_parent = parent;
      m_iCorrLength = iCorrLength;
      m_bDebug = bDebug;

      for (int i = 0; i < HIT_COUNT; i++)
      {
        m_arlbHits[i] = new Label();
        m_arlbHits[i].Location = new Point(20, 15 + i * 30);
        m_arlbHits[i].Size = new Size(300, 24);
        Controls.Add(m_arlbHits[i]);
      }
      cleanCorrLabels();

      ClientSize = new Size(340, 110);
      FormBorderStyle = FormBorderStyle.FixedToolWindow;
      StartPosition = FormStartPosition.CenterScreen;
      Text = "Усреднение по трем ударам";
      FormClosing += new FormClosingEventHandler(AverageInfoForm_FormClosing);
    }

    // Закрытие окна до третьего удара прерывает серию
    private void AverageInfoForm_FormClosing(object sender, FormClosingEventArgs e)
    {
      // The parent is re-enabled only for an unfinished series. After the third hit, this handler
      // leaves it as it is.
      if (!isComplete())
      {
        m_parent.Enabled = true;
      }
    }

    public void increaseHitNums()
    {
      // The index stops at 2, so extra calls keep pointing at the last slot, and later fillHitData
      // calls overwrite the third hit.
      if (m_iHitIdx < HIT_COUNT - 1)
      {
        m_iHitIdx++;
      }
    }

    public void fillHitData(double[] ardSignal)
    {
      // Stores a copy, so later writes to the caller's buffer don't change the stored hit.
      m_arHits[m_iHitIdx] = (double[])ardSignal.Clone();

      string strText = "Удар " + (m_iHitIdx + 1) + ": получен";
      // Only the second and third hits are compared, always against the first, over m_iCorrLength
      // samples. The value is shown with two decimals.
      if (m_iHitIdx > 0 && m_bDebug)
      {
        strText += ", корреляция " + MathUtils.correlation(m_arHits[0], m_arHits[m_iHitIdx], m_iCorrLength).ToString("F02");
      }
      m_arlbHits[m_iHitIdx].Text = strText;
    }

    public bool isComplete()
    {
      // Only the third slot is checked, because slots fill in order 0, 1, 2.
      return m_arHits[HIT_COUNT - 1] != null;
    }

    public void calculateAverage()
    {
      m_ardAverage = MathUtils.calculateAverage(m_arHits[0], m_arHits[1], m_arHits[2]);
    }

    public double[] getFirstSignal()
    {
      return m_arHits[0];
    }

    public double[] getSecondSignal()
    {
      return m_arHits[1];
    }

    public double[] getThirdSignal()
    {
      return m_arHits[2];
    }

    public double[] getAverageSignal()
    {
      return m_ardAverage;
    }

    // Очищает строки еще не полученных ударов
    public void cleanCorrLabels()
    {
      // Labels of hits already received keep their text, including any correlation value.
      for (int i = 0; i < HIT_COUNT; i++)
      {
        if (m_arHits[i] == null)
        {
          m_arlbHits[i].Text = "Удар " + (i + 1) + ": ожидается";
        }
      }
    }
  }
}
