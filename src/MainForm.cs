using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Text;
using System.Windows.Forms;
using System.Xml;

using Spectr3NotebookTape.GraphPainters;
using Spectr3NotebookTape.Usb;

using ZedGraph;


namespace Spectr3NotebookTape
{
  public partial class MainForm : Form, IObservable
  {

    // Фильтры для внутреннего использования
    private Filter m_innerFilterLowpass = new Filter(INNER_FILTR_LOWPASS_NAME);
    /// <summary>
    /// Both filters load their files when the form instance is created, before the constructor body
    /// runs.
    /// </summary>
    private Filter m_innerFilterHipass = new Filter(INNER_FILTR_HIPASS_NAME);

    // Формы, отображаемые отдельно от главной формы
    private AboutForm m_fmAbout = new AboutForm("Спектр-3");

    // Шаг дискретизации signal-движения
    private double m_dDeltaT = 21.33333333333333e-6;

    //частота дискретизации АЦП
    private double m_dFreq = FREQ;

    private FixedStringList m_vEarlierFilesOpened = new FixedStringList(10);

    /// <summary>
    /// Filled only for average files with all graphs shown. Otherwise they are set to null, so code
    /// using them must check for null.
    /// </summary>
    private MathemAnalyzer[] m_arThreeMathAnalyzer = new MathemAnalyzer[3];

    // Исходный signal
    private PointPairList m_plSignal = new PointPairList();
    private PointPairList m_plSignal2 = new PointPairList();
    private PointPairList m_plSignal3 = new PointPairList();

    private PointPairList m_plVertFirst = new PointPairList();
    private PointPairList m_plVertSecond = new PointPairList();

    private PointPairList[] m_arplVertFirst = new PointPairList[3];
    private PointPairList[] m_arplVertSecond = new PointPairList[3];

    // Три signal-линии для режима сложения/вычитания (канал1, канал2, результат)
    private PointPairList m_plThreeSignal1 = new PointPairList();
    private PointPairList m_plThreeSignal2 = new PointPairList();
    private PointPairList m_plThreeSignal3 = new PointPairList();

    private PointPairList[] m_arplThreeSignals = new PointPairList[3];
    
    // Пути для хранения данных и рисунков
    private string m_strDataAppPath = Application.StartupPath + Path.DirectorySeparatorChar + "Data" + Path.DirectorySeparatorChar;
    /// <summary>
    /// Both paths end with a separator, so names are appended to them directly.
    /// </summary>
    private string m_strReportsAppPath = Application.StartupPath + Path.DirectorySeparatorChar + "Reports" + Path.DirectorySeparatorChar;

    private object m_lockObj = new object();

    private ArrayList m_vFolderFiles = new ArrayList();

    // Последняя директория, из которой открывался файл на компьютере
    private string m_strLastFolder = "";

    // массив графиков
    private ZedGraphControl[] m_arZedSignals = new ZedGraphControl[5];
    // сеть графиков, общая с художниками
    private GraphPanesHandler m_graphPanesHandler;
    // массив надписей, содержащих тексты объектов контроля
    private TextBox[] m_artbObjectNames = new TextBox[5];
    // массив полей ввода, содержащих номера свай
    private NumericUpDown[] m_arnumPileNums = new NumericUpDown[5];
    // массив надписей, содержащих номера ударов
    private Label[] m_arlbHitNums = new Label[5];
    // массив полей ввода, содержащих значения скоростей по объектам
    private NumericUpDown[] m_arnumVelocities = new NumericUpDown[5];

    private byte[] m_arDirtyData = new byte[16000];

    private List<IObserver> m_vObservers = new List<IObserver>();

    // Число отсчетов сигнала
    private const int SIGNAL_LENGTH = 2048;
    // Число байт одного канала от прибора (3 байта на отсчет) и число отсчетов
    // файла с тремя сигналами усреднения
    private const int DATA_LENGTH = 3 * SIGNAL_LENGTH;
    // Частота и шаг дискретизации для файлов *.txt
    private const double FREQ = 46875.0;
    /// <summary>
    /// 1 / 46875 ≈ 21.333 µs per sample, so 2048 samples span about 43.7 ms.
    /// </summary>
    private const double DELTA_T = 1.0 / FREQ;

    private const string FILE_EXT_WAV = ".wav";
    private const string FILE_EXT_TXT = ".txt";
    private const string FILE_EXT_PDF = ".pdf";

    // Длина пути файла в строке состояния
    private const int MAX_PATH_LENGTH = 80;

    private const double MINIMUM_THRESHOLD = 0.01;

    // Элементы XML-метаданных файла *.wav
    private const string ROOT_ELEMENT_NAME = "Metadata";
    private const string OBJECT_NAME_ELEMENT = "ObjectName";
    private const string PILE_NUM_ELEMENT = "PileNum";
    private const string HIT_NUM_ELEMENT = "HitNum";

    // Поля отчета, в точках
    private const float LEFT_MARGIN = 50;
    /// <summary>
    /// Points are 1/72 inch, so 50 pt ≈ 17.6 mm.
    /// </summary>
    private const float RIGHT_MARGIN = 30;

    private USBSerialHandler m_usbHandler;
    private XmlSettingsStorer m_xmlSettingsStorer;
    private bool m_bDebug;
    private bool m_bFileOpened;
    private AverageInfoForm m_fmAverageInfo;

    // Открытый файл и его сигнал
    private string m_strFileName;
    private int m_iSignalSize;
    private int m_iNumOfChannels;
    private int m_iStopIdx;

    // Запомненный масштаб графика
    private double m_dXAxisScaleMin;
    private double m_dXAxisScaleMax;
    private double m_dYAxisScaleMin;
    private double m_dYAxisScaleMax;
    #region Конструктор

    public MainForm()
    {
      InitializeComponent();

      // Инициализация того, что не было инициализировано в Designer'e
      GraphPane zgp = m_zedSignal1.GraphPane;
      zgp.Title.FontSpec.Size = 10;
      zgp.Title.Text = "Сигнал";
      zgp.XAxis.Title.FontSpec.Size = 10;
      zgp.XAxis.Title.Text = "Длина, м";
      zgp.YAxis.Title.FontSpec.Size = 10;
      zgp.YAxis.Title.Text = "мм/с";

      // All five controls share one GraphPane object, so a title, axis or fill set on one appears
      // on all of them. The fill loops below therefore set the same pane five times.
      m_zedSignal2.GraphPane = zgp;
      m_zedSignal3.GraphPane = zgp;
      m_zedSignal4.GraphPane = zgp;
      m_zedSignal5.GraphPane = zgp;

      // Заполняем массив ссылок на графики
      m_arZedSignals[0] = m_zedSignal1;
      m_arZedSignals[1] = m_zedSignal2;
      m_arZedSignals[2] = m_zedSignal3;
      m_arZedSignals[3] = m_zedSignal4;
      m_arZedSignals[4] = m_zedSignal5;

      m_arplThreeSignals[0] = m_plThreeSignal1;
      m_arplThreeSignals[1] = m_plThreeSignal2;
      m_arplThreeSignals[2] = m_plThreeSignal3;

      Fill fill = new Fill(SystemColors.Control);

      // Раскрашиваем оси mm
      for (int i = 0; i < m_arZedSignals.Length; i++)
      {
        m_arZedSignals[i].GraphPane.Fill = fill;
      }

      fill = new Fill(Color.White, SystemColors.Control, 45.0f);

      for (int i = 0; i < m_arZedSignals.Length; i++)
      {
        m_arZedSignals[i].GraphPane.Chart.Fill = fill;

        // Забиваем "заглушку" в обработчик события "создание контекстного меню",
        // чтобы контекстное меню не выводилось
        m_arZedSignals[i].ContextMenuBuilder += new ZedGraphControl.ContextMenuBuilderEventHandler(
          dummyContextMenuBuilder);

      }
      m_iVelocity = (int) m_numVelocity1.Value;

      m_usbHandler = USBSerialHandler.getInstance();

      m_xmlSettingsStorer = new XmlSettingsStorer(Path.Combine(Path.GetDirectoryName(Application.ExecutablePath), "settings.xml"));
     
      fillEarlierFilesOpened(m_xmlSettingsStorer.loadEarlierFilesOpened());
      createFilesMenu();

      // Директория файлов
      m_strLastFolder = m_xmlSettingsStorer.loadLastFolder();
      m_bDebug = m_xmlSettingsStorer.loadDebugAttribute();

      m_tpFile.BackColor = SystemColors.Control;
      m_tpDevice.BackColor = SystemColors.Control;
      m_tpHelp.BackColor = SystemColors.Control;
      m_tpMode.BackColor = SystemColors.Control;
      m_tpWork.BackColor = SystemColors.Control;

      m_artbObjectNames[0] = m_tbObjectName1;
      m_artbObjectNames[1] = m_tbObjectName2;
      m_artbObjectNames[2] = m_tbObjectName3;
      m_artbObjectNames[3] = m_tbObjectName4;
      m_artbObjectNames[4] = m_tbObjectName5;
      for (int i = 0; i < m_artbObjectNames.Length; i++)
      {
        m_artbObjectNames[i].Tag = i;
      }

      m_arnumPileNums[0] = m_numPileNum1;
      m_arnumPileNums[1] = m_numPileNum2;
      m_arnumPileNums[2] = m_numPileNum3;
      m_arnumPileNums[3] = m_numPileNum4;
      m_arnumPileNums[4] = m_numPileNum5;
      for (int i = 0; i < m_arnumPileNums.Length; i++)
      {
        m_arnumPileNums[i].Tag = i;
      }

      m_arlbHitNums[0] = m_lbHitNum1;
      m_arlbHitNums[1] = m_lbHitNum2;
      m_arlbHitNums[2] = m_lbHitNum3;
      m_arlbHitNums[3] = m_lbHitNum4;
      m_arlbHitNums[4] = m_lbHitNum5;
      for (int i = 0; i < m_arlbHitNums.Length; i++)
      {
        m_arlbHitNums[i].Tag = 1;
      }

      m_arnumVelocities[0] = m_numVelocity1;
      m_arnumVelocities[1] = m_numVelocity2;
      m_arnumVelocities[2] = m_numVelocity3;
      m_arnumVelocities[3] = m_numVelocity4;
      m_arnumVelocities[4] = m_numVelocity5;
      for (int i = 0; i < m_arnumVelocities.Length; i++)
      {
        m_arnumVelocities[i].Tag = i;
      }


      m_plInvert.Visible = m_bDebug;

      // Корректируем некорректные данные объекта контроля
      correctObjectMetadata();

      // The pane handler needs the filled m_arZedSignals array. ModeWorkHandler gets the form and
      // handler before it is added as an observer.
      m_graphPanesHandler = new GraphPanesHandler(m_arZedSignals);
      GraphPainterFactory.initialize(m_graphPanesHandler);

      ModeWorkHandler mh = ModeWorkHandler.getInstance();
      mh.setInitParams(this, m_graphPanesHandler);
      addObserver(mh);
    }
    #endregion

    // Обработчик "заглушка", создающий меню без каких-либо элементов
    private void dummyContextMenuBuilder(ZedGraphControl control, ContextMenuStrip menuStrip, Point mousePt,
      ZedGraphControl.ContextMenuObjectState objState)
    {
      // Перебираем все пунткы меню
      foreach (ToolStripMenuItem item in menuStrip.Items)
      {
        // и делаем невидимыми
        item.Visible = false;
      }

    }

    private void fillEarlierFilesOpened(IEnumerator<string> enumFileNames)
    {
      m_vEarlierFilesOpened.clear();
      enumFileNames.Reset();
      while (enumFileNames.MoveNext())
      {
        m_vEarlierFilesOpened.add(enumFileNames.Current);
      }
    }

    private void m_miAbout_Click(object sender, EventArgs e)
    {
      // A disposed form cannot be shown again, so a new one is created.
      if (m_fmAbout.IsDisposed)
      {
        m_fmAbout = new AboutForm("Спектр-3");
      }
      m_fmAbout.ShowDialog();
    }

    private void m_miOpen_Click(object sender, EventArgs e)
    {
      DialogResult dr = m_openFileDialog.ShowDialog();
      if (dr == DialogResult.OK)
      {
        string strFileName = m_openFileDialog.FileName;
        openFile(strFileName);
      }
    }

    /// <summary>
    /// The current file is closed first, even if the new file then fails to read or has another
    /// extension. The extension check ignores case.
    /// </summary>
    private void openFile(string strFileName)
    {
        fireCloseFile();
        string strError;

        if (strFileName.ToLower().EndsWith(FILE_EXT_TXT))  // Если файл с расширением *.txt
        {
          m_iNumOfChannels = 1;

          // A TXT file is always treated as 2048 samples. With fewer lines the remaining samples
          // stay 0.0.
          m_iSignalSize = SIGNAL_LENGTH;
          m_ardSignal = new double[m_iSignalSize];

          // Читаем содержимое файла
          if (readTxtFile(strFileName, m_ardSignal, m_iSignalSize, out strError))
          {
            m_bAverageMode = false;
            notifyObservers(new ModeWorkArg(ModeWorkEvent.OPEN_SIGNAL_FILE, null));

            // Для формата TXT используем значения периода дискретизации и частоты процессора замера
            m_dDeltaT = DELTA_T;
            m_dFreq = FREQ;

            fireOpenFile(strFileName);
            m_vEarlierFilesOpened.add(strFileName);
            createFilesMenu();
          }
          else
          {
            // Сообщение об ошибке чтения файла
            MessageBox.Show(strError, "Ошибка", MessageBoxButtons.OK, MessageBoxIcon.Error);
          }
        }
        else if (strFileName.ToLower().EndsWith(FILE_EXT_WAV)) // Если файл с расширением *.wav
        {
          // Читаем содержимое файла
          if (readWavFile(strFileName, out m_ardSignal, out m_ardSignal2, out m_iSignalSize,
              out m_iNumOfChannels, out m_dFreq, out strError,
              out m_ardAverageSignal1, out m_ardAverageSignal2, out m_ardAverageSignal3))
          {
            // Для формата WAV используем значения периода 
            // дискретизации и частоты, считанный из файла
            m_dDeltaT = 1.0 / m_dFreq;

            ModeWorkEvent openEvent;
            // Если в файле есть только результат "усреднения" и нет исходных данных
            if ((m_ardSignal == null) && (m_ardSignal2 == null) && 
                (m_ardAverageSignal1 != null) && (m_ardAverageSignal2 != null) && (m_ardAverageSignal3 != null))
            {
              m_bAverageMode = true;
              notifyObservers(new ModeWorkArg(ModeWorkEvent.OPEN_AVERAGE_FILE, null));
              // Формируем m_ardSignal
              m_ardSignal = MathUtils.calculateAverage(m_ardAverageSignal1, m_ardAverageSignal2, m_ardAverageSignal3);
              openEvent = ModeWorkEvent.OPEN_AVERAGE_FILE;
            }
            else
            {
              m_bAverageMode = false;
              openEvent = ModeWorkEvent.OPEN_SIGNAL_FILE;
            }
            notifyObservers(new ModeWorkArg(openEvent, null));
            fireOpenFile(strFileName);
            m_vEarlierFilesOpened.add(strFileName);
            createFilesMenu();
          }
          else
          {
            // Сообщение об ошибке чтения файла
            MessageBox.Show(strError, "Ошибка", MessageBoxButtons.OK, MessageBoxIcon.Error);
          }
        }
    }

    /// <summary>
    /// Читает текстовый файл
    /// </summary>
    /// <param name="strFileName">Имя читаемого файла</param>
    /// <param name="arData">Куда сохранять считанные данные</param>
    /// <param name="length">Ожидаемое число значений</param>
    /// <param name="strError">Если при чтении возникали ошибки, суда анесется текст об ошибке</param>
    /// <returns>True если ошибок не было</returns>
    private bool readTxtFile(string strFileName, double[] arData, int length, out string strError)
    {
      // Reads one number per line. An empty line counts as bad data.
      StreamReader sr = null;
      try
      {
        sr = new StreamReader(strFileName);
        string strLine;
        int i = 0;
        // A fixed en-US culture makes '.' the decimal separator whatever the system locale.
        CultureInfo ci = new CultureInfo("en-US");
        while ((strLine = sr.ReadLine()) != null)
        {
          if (i >= length)
          {
            strError = "Неверный размер файла!";
            return false;
          }
          // На случай "мусора" в файле
          try
          {
            if (m_chbInvertSignal.Checked) // Если инвертируем исходный сигнал
            {
              // Inversion is applied on read, so the checkbox state at open time is fixed into the
              // array.
              arData[i] = -Convert.ToSingle(strLine, ci);
            }
            else
            {
              arData[i] = Convert.ToSingle(strLine, ci);
            }
          }
          catch (Exception)
          {
            strError = "Неверный формат данных!";
            return false;
          }
          i++;
        }
      }
      catch (Exception exc)
      {
        strError = exc.Message;
        return false;
      }
      finally
      {
        if (sr != null)
        {
          try
          {
            sr.Close();
          }
          catch (Exception)
          {
          }
        }
      }
      strError = null;
      return true;
    }

    /// <summary>
    /// Читает файл специального формата, формируемого платой сбора данных
    /// (в старом варианте - устройством сбора данных "Волна-2")
    /// </summary>
    /// <param name="strFileName">Имя читаемого файла</param>
    /// <param name="arDataChannel1">Массив данных Канала 1 (первой половины 16 разрядного сэмпла)</param>
    /// <param name="arDataChannel2">Массив данных Канала 2 (второй половины 16 разрядного сэмпла)</param>
    /// <param name="length">Количество элементов в массиве arData</param>
    /// <param name="iNumOfChannels">Сколько каналов в файле (1 или 2)</param>
    /// <param name="dFreq">Частота дискретизации</param>
    /// <param name="strError">Если при работе с файлкой происходили ошибки - то коду ошибки</param>
    /// <param name="arDataSignal1">Первый сигнал "сложения/вычитания"</param>
    /// <param name="arDataSignal2">Второй сигнал "сложения/вычитания"</param>
    /// <param name="arDataSignal3">Результат "сложения/вычитания"</param>
    /// <returns>True, если работа с файлом прошла успешно</returns>
    private bool readWavFile(string strFileName, out double[] arDataChannel1, out double[] arDataChannel2, out int length,
      out int iNumOfChannels, out double dFreq, out string strError,
      out double[] arDataSignal1, out double[] arDataSignal2, out double[] arDataSignal3)
    {
      // Out parameters are set before any early return, as C# requires.
      iNumOfChannels = 0;
      length = 0;
      arDataChannel1 = null;
      arDataChannel2 = null;
      arDataSignal1 = null;
      arDataSignal2 = null;
      arDataSignal3 = null;
      dFreq = 0;
      FileStream fileStream = null;
      try
      {
        fileStream = File.OpenRead(strFileName);

        byte[] arBuffer = new byte[16];

        // Проверяем, что файл начинается с заголовка RIFF
        fileStream.Read(arBuffer, 0, 4);
        if (arBuffer[0] != 'R' || arBuffer[1] != 'I' ||
          arBuffer[2] != 'F' || arBuffer[3] != 'F')
        {
          strError = "Неверный формат данных!";
          return false;
        }

        fileStream.Read(arBuffer, 0, 4);

        // Проверяем, что заголовок содержит "WAVE"
        fileStream.Read(arBuffer, 0, 4);
        if (arBuffer[0] != 'W' || arBuffer[1] != 'A' ||
          arBuffer[2] != 'V' || arBuffer[3] != 'E')
        {
          strError = "Неверный формат данных!";
          return false;
        }

        // Проверяем, что заголовок содержит "fmt "
        fileStream.Read(arBuffer, 0, 4);
        if (arBuffer[0] != 'f' || arBuffer[1] != 'm' ||
          arBuffer[2] != 't' || arBuffer[3] != ' ')
        {
          strError = "Неверный формат данных!";
          return false;
        }

        // Читаем длину оставшейся части формата
        fileStream.Read(arBuffer, 0, 6);
        // Читаем число каналов
        fileStream.Read(arBuffer, 0, 2);
        // The six bytes before this were the fmt chunk size and format code, and neither is
        // checked. BitConverter uses machine byte order, which is little-endian on x86/x64 and
        // matches the file.
        iNumOfChannels = BitConverter.ToInt16(arBuffer, 0);

        // Читаем частоту дискретизации данных
        fileStream.Read(arBuffer, 0, 4);
        dFreq = BitConverter.ToInt32(arBuffer, 0);

        // Читаем оставшуюся часть от формата
        fileStream.Read(arBuffer, 0, 8);

        // Проверяем, что заголовок данных содержит "data"
        fileStream.Read(arBuffer, 0, 4);
        if (arBuffer[0] != 'd' || arBuffer[1] != 'a' ||
          arBuffer[2] != 't' || arBuffer[3] != 'a')
        {
          strError = "Неверный формат данных!";
          return false;
        }

        // Читаем длину оставшейся части данных
        fileStream.Read(arBuffer, 0, 4);
        // The chunk size is in bytes. Halving gives 16-bit samples across all channels, e.g. mono
        // 4096 bytes gives 2048 and stereo 8192 bytes gives 4096.
        length = BitConverter.ToInt32(arBuffer, 0);
        length = length / 2;

        bool bSignalAdditionLdpulT2 = false;
        // Проверяем - файл содержит характерное для файлов LdPulTo2 количество 
        // значений: по 1000 на канал - всего 2000 (для одноканального файла)
        // или по 1000 на канал - всего 4000 (для двухканального файла)
        if (iNumOfChannels == 1)
        {
          if (length != SIGNAL_LENGTH)
          {
            // DATA_LENGTH is 6144 = 3 * 2048, three signal blocks stored one after another.
            if (length == DATA_LENGTH) // == 1000 - как в LdPulTo2
            {
              bSignalAdditionLdpulT2 = true;
            }
            else
            {
              strError = "Неверный формат данных!";
              return false;
            }
          }
        }
        if (iNumOfChannels == 2)
        {
          // Two channels of 2048 samples each.
          if (length != 4096)
          {
            if (length == DATA_LENGTH) // == 1000 - как в LdPulTo2
            {
              bSignalAdditionLdpulT2 = true;
            }
            else
            {
              strError = "Неверный формат данных!";
              return false;
            }
          }
        }

        // Файлы спецформата LdPulTo2 очень короткие, и в них сразу идут свои 16-разрядные сэмплы
        if (bSignalAdditionLdpulT2)
        {
          arDataSignal1 = new double[SIGNAL_LENGTH];
          for (int i = 0; i < SIGNAL_LENGTH; i++)
          {
            fileStream.Read(arBuffer, 0, 2);
            if (m_chbInvertSignal.Checked) // Если инвертируем исходный сигнал
            {
              arDataSignal1[i] = -(double)BitConverter.ToInt16(arBuffer, 0);
            }
            else
            {
              arDataSignal1[i] = BitConverter.ToInt16(arBuffer, 0);
            }
          }

          arDataSignal2 = new double[SIGNAL_LENGTH];
          for (int i = 0; i < SIGNAL_LENGTH; i++)
          {
            fileStream.Read(arBuffer, 0, 2);
            if (m_chbInvertSignal.Checked) // Если инвертируем исходный сигнал
            {
              arDataSignal2[i] = -(double)BitConverter.ToInt16(arBuffer, 0);
            }
            else
            {
              arDataSignal2[i] = BitConverter.ToInt16(arBuffer, 0);
            }
          }

          arDataSignal3 = new double[SIGNAL_LENGTH];
          for (int i = 0; i < SIGNAL_LENGTH; i++)
          {
            fileStream.Read(arBuffer, 0, 2);
            if (m_chbInvertSignal.Checked) // Если инвертируем исходный сигнал
            {
              arDataSignal3[i] = -(double)BitConverter.ToInt16(arBuffer, 0);
            }
            else
            {
              arDataSignal3[i] = BitConverter.ToInt16(arBuffer, 0);
            }
          }
        }
        else // Если сигнал с одним или двумя каналами
        {
          if (iNumOfChannels == 2)
          {
            // Turns the total count into a per-channel count, which validation has fixed at 2048,
            // equal to the SIGNAL_LENGTH loop bound.
            length = length / 2;
            arDataChannel2 = new double[length];
          }
          arDataChannel1 = new double[length];
          try
          {
            // Для каждого сэмпла считываем 2 байта и 
            // обрабатываем их как 16-разрядный signed integer
            if (iNumOfChannels == 2)
            {
              // Stereo samples are interleaved: channel 1, then channel 2, for each index.
              for (int i = 0; i < SIGNAL_LENGTH; i++)
              {
                // Может быть два исключения - IOException и EndOfStreamException, 
                // последовательный доступ к файловому потоку нельзя использовать одно
                // исключение. Поэтому выдавал "неверный формат данных".
                fileStream.Read(arBuffer, 0, 2);
                if (m_chbInvertSignal.Checked) // Если инвертируем исходный сигнал
                {
                  arDataChannel1[i] = -(double)BitConverter.ToInt16(arBuffer, 0);
                }
                else
                {
                  arDataChannel1[i] = BitConverter.ToInt16(arBuffer, 0);
                }

                fileStream.Read(arBuffer, 0, 2);
                if (m_chbInvertSignal.Checked) // Если инвертируем исходный сигнал
                {
                  arDataChannel2[i] = -(double)BitConverter.ToInt16(arBuffer, 0);
                }
                else
                {
                  arDataChannel2[i] = BitConverter.ToInt16(arBuffer, 0);
                }
              }
            }
            else
            {
              for (int i = 0; i < SIGNAL_LENGTH; i++)
              {
                fileStream.Read(arBuffer, 0, 2);
                if (m_chbInvertSignal.Checked) // Если инвертируем исходный сигнал
                {
                  arDataChannel1[i] = -(double)BitConverter.ToInt16(arBuffer, 0);
                }
                else
                {
                  arDataChannel1[i] = BitConverter.ToInt16(arBuffer, 0);
                }
              }
            }
          }
          // пока используем стандартное = исключения ловятся снаружи 
          // и м.б. пустое try-catch
          catch (Exception)
          {
            strError = "Неверный формат данных!";
            return false;
          }
        }
        // Метаданные в формате LIST.INFO 
        int cnt = 0;
        try
        {
          // After the samples an optional "INFO" marker may follow. A count of 0 means end of
          // file, and the file opens without metadata.
          cnt = fileStream.Read(arBuffer, 0, 4);
        }
        catch (Exception)
        {
          strError = "Неверный формат данных!";
          return false;
        }
        if (cnt > 0)
        {
          if (arBuffer[0] == 'I' && arBuffer[1] == 'N' &&
            arBuffer[2] == 'F' && arBuffer[3] == 'O')
          {
            try
            {
              // Получаем XML-документ с метаданными объекта контроля
              XmlDocument document = new XmlDocument();
              // The XML runs to the end of the file. Metadata errors are ignored so the signal
              // still opens.
              document.Load(fileStream);
              parseMetadataDocument(document);
            }
            catch (Exception)
            {
              ;
            }
          }
        }
      }
      catch (Exception exc)
      {
        strError = exc.Message;
        return false;
      }
      finally
      {
        if (fileStream != null)
        {
          try
          {
            fileStream.Close();
          }
          catch (Exception)
          {
          }
        }
      }
      strError = null;
      return true;
    }

    private void fireOpenFile(string strFileName)
    {
      m_strFileName = strFileName;
      string shortFileName = strFileName;
      // Paths over 80 characters are shortened for the status label only. m_strFileName keeps the
      // full path.
      if (shortFileName.Length > MAX_PATH_LENGTH)
      {
        shortFileName = StringUtils.getCompactPath(shortFileName, MAX_PATH_LENGTH);
      }
      updateStatusLabel(shortFileName);

      // Если файл открывается в авторежиме
      if (m_rbtAuto.Checked)
      {
        // Определяем avgVelocity, corrStart, corrStop
        if ((m_rbtFlank.Checked == true) && (m_ardSignal2 != null))
        {
          double[] ardResultSignal = calculateFlankResultSignal(m_ardSignal, m_ardSignal2);
          m_mathAnalyzer = new MathemAnalyzer(ardResultSignal, m_dFreq, m_iVelocity);
        }
        else
        {
          double dDeviation, dPseudoCorr;
          // Three analyzers are used only for average files with all graphs shown.
          if ((m_chbAllGraph.Checked) && (m_bAverageMode))
          { // Если графиков несколько
              m_arThreeMathAnalyzer[0] = new MathemAnalyzer(m_ardAverageSignal1, m_dFreq, m_iVelocity);
              m_arThreeMathAnalyzer[1] = new MathemAnalyzer(m_ardAverageSignal2, m_dFreq, m_iVelocity);
              m_arThreeMathAnalyzer[2] = new MathemAnalyzer(m_ardAverageSignal3, m_dFreq, m_iVelocity);
              foreach (MathemAnalyzer mathAnalyzer in m_arThreeMathAnalyzer) {
                mathAnalyzer.calculateLength(out dDeviation, out dPseudoCorr);
              }
          }
          else
          {
            // Clears analyzers left from a previous file so they are not used with the new signal.
            m_arThreeMathAnalyzer[0] = null;
            m_arThreeMathAnalyzer[1] = null;
            m_arThreeMathAnalyzer[2] = null;

            m_mathAnalyzer = new MathemAnalyzer(m_ardSignal, m_dFreq, m_iVelocity);
            m_mathAnalyzer.calculateLength(out dDeviation, out dPseudoCorr);
            this.Text = "Спектр-3";
            if (m_bDebug)
            {
              // Debug title shows two numbers, e.g. "Спектр-3: 12.34 ; 0.5678".
              this.Text += ": " + m_mathAnalyzer.getCorrFinal().ToString("F02") + " ; " + dPseudoCorr.ToString("F04");
        
            }
            m_iStartIdx = m_mathAnalyzer.getStartFinalIdx();
            m_iStopIdx = m_mathAnalyzer.getStopFinalIdx();
          }
        }
        notifyObservers(new ModeWorkArg(ModeWorkEvent.START_AUTO_MODE, null));
      }
      else // иначе - в режиме "ручной строб"
      {
        // Hand mode starts with the stop marker on the last sample, index 2047.
        m_iStopIdx = SIGNAL_LENGTH - 1;
        setParamsEnabled(true);
        notifyObservers(new ModeWorkArg(ModeWorkEvent.START_HAND_MODE, null));
        if (m_rbtFlank.Checked && !m_rbtSpectr.Checked)
        {
          repaintFlankAmplifierSignal();
        }
      }

      m_bFileOpened = true;
      m_miCloseFile.Enabled = true;
      m_miDeleteFile.Enabled = true;
      m_miReport.Enabled = true;
      m_chbAllGraph.Enabled = true;
    }

    private void signalContextMenuBuilder(ZedGraphControl control, ContextMenuStrip menuStrip, Point mousePt,
                                          ZedGraphControl.ContextMenuObjectState objState)
    {
      // Maximize Signal View
      menuStrip.Items.RemoveAt(0);
      // Restore Signal View
      menuStrip.Items.RemoveAt(0);
      // Clear Trend Rate
      menuStrip.Items.RemoveAt(0);
      //autoscale selection
      menuStrip.Items.RemoveAt(4);

      ToolStripMenuItem item = new ToolStripMenuItem();
      item.Click += new EventHandler(repaintItem_Click);
      menuStrip.Items.Add(item);

      // After the removals and the added item there are five entries. The titles are set by
      // position, the last one being the repaint item.
      menuStrip.Items[0].Text = "Печать...";
      menuStrip.Items[1].Text = "Показывать значения точек";
      menuStrip.Items[2].Text = "Отменить изменение масштаба";
      menuStrip.Items[3].Text = "Отменить все изменения масштаба";
      menuStrip.Items[4].Text = "Перерисовать график в автомасштабе";

      foreach (ToolStripMenuItem toolStripMenuItem in menuStrip.Items)
      {
        toolStripMenuItem.Visible = true;
      }
    }

    private void repaintItem_Click(object sender, EventArgs e)
    {
      // Hand mode repaints the flank amplifier signal or saves the current scale before the redraw
      // event. Auto mode only sends the event.
      if (m_rbtHand.Checked)
      { // Перерисовка графиков руч
        if (m_rbtFlank.Checked)
        {
          repaintFlankAmplifierSignal();
        }
        else
        {
          storeGraphScale();
        }

        notifyObservers(new ModeWorkArg(ModeWorkEvent.START_HAND_MODE, null));
        return;
      }
      // Перерисовка графиков авто
      notifyObservers(new ModeWorkArg(ModeWorkEvent.START_AUTO_MODE, null));
    }

    private bool saveWavFile(string strFileName, out String strError)
    {
      // Saves the currently loaded channels at the current sample rate.
      return saveWavFile(strFileName, m_ardSignal, m_ardSignal2, m_iSignalSize, m_iNumOfChannels, m_dFreq, out strError);

    }

    /// <summary>
    /// Сохраняем сигнал/сигналы в файл*.wav
    /// </summary>
    /// <param name="strFileName">Имя файла для сохранения</param>
    /// <param name="arDataChannel1">Отсчеты первого сигнала</param>
    /// <param name="arDataChannel2">Отсчеты второго сигнала</param>
    /// <param name="length">Длина (кол-во отсчетов) должна быть одинаковой у
    /// обоих сигналов</param>
    /// <param name="iNumOfChannels">Количество каналов (сигналов) - 1 или 2</param>
    /// <param name="dFreq">Частота дискретизации</param>
    /// <param name="strError">Серьезные ошибки, срывающие сохранение файла</param>
    /// <returns>true - сохранение успешно</returns>
    private bool saveWavFile(string strFileName, double[] arDataChannel1, double[] arDataChannel2, int length,
      int iNumOfChannels, double dFreq, out string strError)
    {
      strError = null;
      // The header is 44 bytes, then the 16-bit samples, then "INFO" and the XML, in the order
      // readWavFile expects.
      bool one = (iNumOfChannels == 1);
      using (FileStream fileStream = File.Create(strFileName))
      {
        // Записываем заголовок "RIFF"
        fileStream.Write(Encoding.ASCII.GetBytes("RIFF"), 0, 4);

        if (one)
        {
          // 36 covers the header after this field (4 for WAVE, 24 for fmt, 8 for the data header).
          // For mono 2048 samples: 36 + 4096 = 4132.
          fileStream.Write(BitConverter.GetBytes(36 + 2 * length), 0, 4);
        }
        else
        {
          fileStream.Write(BitConverter.GetBytes(36 + 2 * length * 2), 0, 4);
        }

        // Записываем заголовок "WAVE"
        fileStream.Write(Encoding.ASCII.GetBytes("WAVE"), 0, 4);

        // Записываем заголовок "fmt "
        fileStream.Write(Encoding.ASCII.GetBytes("fmt "), 0, 4);

        // Записываем размер оставшейся части формата
        fileStream.Write(BitConverter.GetBytes(16), 0, 4);
        // PCM
        fileStream.Write(BitConverter.GetBytes((short)1), 0, 2);
        if (one)
        {// 1 channel
          fileStream.Write(BitConverter.GetBytes((short)1), 0, 2);
        }
        else
        {// 2 channels
          fileStream.Write(BitConverter.GetBytes((short)2), 0, 2);
        }
        // Sample Rate
        fileStream.Write(BitConverter.GetBytes((int)m_dFreq), 0, 4);
        // Byte Rate
        fileStream.Write(BitConverter.GetBytes(2 * iNumOfChannels * (int)m_dFreq), 0, 4);
        // Block Align
        fileStream.Write(BitConverter.GetBytes((short)(2 * iNumOfChannels)), 0, 2);
        // 16 bit
        fileStream.Write(BitConverter.GetBytes((short)16), 0, 2);

        // Записываем заголовок данных "data"
        fileStream.Write(Encoding.ASCII.GetBytes("data"), 0, 4);

        // Записываем размер оставшейся части данных
        if (one)
        {
          fileStream.Write(BitConverter.GetBytes(2 * length), 0, 4);
          byte[] ardBytes = new byte[2];
          for (int i = 0; i < length; i++)
          {
            // The cast truncates the fraction. Values must stay within -32768..32767, since
            // converting a larger double to short gives no defined result.
            short s = (short)arDataChannel1[i];
            // Low byte first, then high byte, for little-endian output on any machine.
            ardBytes[0] = (byte)s;
            ardBytes[1] = (byte)(s >> 8);
            fileStream.Write(ardBytes, 0, 2);
          }
        }
        else
        {
          fileStream.Write(BitConverter.GetBytes(2 * length * 2), 0, 4);
          byte[] ardBytes = new byte[2];
          for (int i = 0; i < length; i++)
          {
            // Interleaved per sample, matching the stereo loop in readWavFile.
            short s = (short)arDataChannel1[i];
            ardBytes[0] = (byte)s;
            ardBytes[1] = (byte)(s >> 8);
            fileStream.Write(ardBytes, 0, 2);
            s = (short)arDataChannel2[i];
            ardBytes[0] = (byte)s;
            ardBytes[1] = (byte)(s >> 8);
            fileStream.Write(ardBytes, 0, 2);
          }
        }
        // Записываем метаинформацию в формате LIST.INFO
        fileStream.Write(Encoding.ASCII.GetBytes("INFO"), 0, 4);
        XmlDocument document = createMetadataDocument();
        document.Save(fileStream);
      }
      return true;
    }
    
    /// <summary>
    /// Save one file containing 3 channels (3 waves)
    /// for further EGU procedures
    /// </summary>
    /// <param name="strFileName"></param>
    /// <param name="arSignalData1"></param>
    /// <param name="arSignalData2"></param>
    /// <param name="arSignalData3"></param>
    /// <param name="length"></param>
    /// <param name="iNumOfChannels"></param>
    /// <param name="dFreq"></param>
    /// <param name="strError"></param>
    /// <returns></returns>
    private bool saveWavFile(string strFileName, 
      double[] arSignalData1, double[] arSignalData2, double[] arSignalData3, int length,
      int iNumOfChannels, double dFreq, out string strError)
    {
      // The header says one channel, but the data holds three blocks of length samples. With
      // length 2048 the data size is 12288 bytes, which the reader halves to 6144 = DATA_LENGTH
      // and recognises as a three-signal file.
      strError = null;
      using (FileStream fileStream = File.Create(strFileName))
      {
        // Записываем заголовок "RIFF"
        fileStream.Write(Encoding.ASCII.GetBytes("RIFF"), 0, 4);

        fileStream.Write(BitConverter.GetBytes(36 + 2 * length * 3), 0, 4);

        // Записываем заголовок "WAVE"
        fileStream.Write(Encoding.ASCII.GetBytes("WAVE"), 0, 4);

        // Записываем заголовок "fmt "
        fileStream.Write(Encoding.ASCII.GetBytes("fmt "), 0, 4);

        // Записываем размер оставшейся части формата
        fileStream.Write(BitConverter.GetBytes(16), 0, 4);
        // PCM
        fileStream.Write(BitConverter.GetBytes((short)1), 0, 2);
        // 1 channel
        fileStream.Write(BitConverter.GetBytes((short)1), 0, 2);
        // Sample Rate
        fileStream.Write(BitConverter.GetBytes((int)m_dFreq), 0, 4);
        // Byte Rate
        fileStream.Write(BitConverter.GetBytes(2 * (int)m_dFreq), 0, 4);
        // Block Align
        fileStream.Write(BitConverter.GetBytes((short)2), 0, 2);
        // 16 bit
        fileStream.Write(BitConverter.GetBytes((short)16), 0, 2);

        // Записываем заголовок данных "data"
        fileStream.Write(Encoding.ASCII.GetBytes("data"), 0, 4);

        // Записываем размер оставшейся части данных
        fileStream.Write(BitConverter.GetBytes(2 * length * 3), 0, 4);
        byte[] ardBytes = new byte[2];
        for (int i = 0; i < length; i++)
        {
          short s = (short)arSignalData1[i];
          ardBytes[0] = (byte)s;
          ardBytes[1] = (byte)(s >> 8);
          fileStream.Write(ardBytes, 0, 2);
        }
        for (int i = 0; i < length; i++)
        {
          short s = (short)arSignalData2[i];
          ardBytes[0] = (byte)s;
          ardBytes[1] = (byte)(s >> 8);
          fileStream.Write(ardBytes, 0, 2);
        }
        for (int i = 0; i < length; i++)
        {
          short s = (short)arSignalData3[i];
          ardBytes[0] = (byte)s;
          ardBytes[1] = (byte)(s >> 8);
          fileStream.Write(ardBytes, 0, 2);
        }

        // Записываем метаинформацию в формате LIST.INFO
        fileStream.Write(Encoding.ASCII.GetBytes("INFO"), 0, 4);
        XmlDocument document = createMetadataDocument();
        document.Save(fileStream);
      }
      return true;
    }

    /// <summary>
    /// Создает XML-документ, съражающий метаданные ("объект контроля", "шпунтина", "удар")
    /// для последующей записи в *.wav
    /// </summary>
    /// <returns></returns>
    private XmlDocument createMetadataDocument()
    {
      // Child order is ObjectName, PileNum, HitNum. parseMetadataDocument checks the elements by
      // position, so the order must not change.
      XmlDocument document = new XmlDocument();
      XmlElement metadataRoot = document.CreateElement(ROOT_ELEMENT_NAME);
      document.AppendChild(metadataRoot);

      XmlElement objectNameElement = document.CreateElement(OBJECT_NAME_ELEMENT);
      objectNameElement.InnerText = m_tbObjectName1.Text.Trim();
      metadataRoot.AppendChild(objectNameElement);

      XmlElement pileNumElement = document.CreateElement(PILE_NUM_ELEMENT);
      pileNumElement.InnerText = m_numPileNum1.Value.ToString();
      metadataRoot.AppendChild(pileNumElement);

      XmlElement hitNumElement = document.CreateElement(HIT_NUM_ELEMENT);
      hitNumElement.InnerText = m_lbHitNum1.Text;
      metadataRoot.AppendChild(hitNumElement);

      return document;
    }

    private void parseMetadataDocument(XmlDocument document)
    {
      XmlElement element = document.DocumentElement;
      // A wrong root name or fewer than three children leaves the fields unchanged.
      if (ROOT_ELEMENT_NAME != element.Name)
      {
        return;
      }

      XmlNodeList nodes = element.ChildNodes;
      int count = nodes.Count;
      if (count < 1)
      {
        return;
      }

      // Fields are applied one by one. If a later element name does not match, the earlier values
      // are already written to all five control sets.
      if (count >= 3)
      {
        XmlNode node = nodes[0];
        if (OBJECT_NAME_ELEMENT != node.Name)
        {
          return;
        }
        for (int i = 0; i < m_artbObjectNames.Length; i ++)
        {
          m_artbObjectNames[i].Text = node.InnerText;
        }

        node = nodes[1];
        if (PILE_NUM_ELEMENT != node.Name)
        {
          return;
        }
        // A non-numeric pile number, or a value outside a control's Minimum..Maximum (which
        // throws), skips the rest of the pile update, but the hit number is still read.
        try
        {
          int value = Int32.Parse(node.InnerText);
          for (int i = 0; i < m_arnumPileNums.Length; i++)
          {
            m_arnumPileNums[i].Value = value;
          }
        }
        catch (Exception)
        {
          ;
        }

        node = nodes[2];
        if (HIT_NUM_ELEMENT != node.Name)
        {
          return;
        }
        for (int i = 0; i < m_arlbHitNums.Length; i ++)
        {
          m_arlbHitNums[i].Text = node.InnerText;
        }
      }
    }

    /// <summary>
    /// Fills the set of 2000 points (each by 5 mm) for vertical lines "C"
    /// to the left or right of "9" point (to "-" or to "+")
    /// </summary>
    /// <param name="ardSignal">The array of values</param>
    /// <param name="pointList">The list of 2000 values</param>
    /// <param name="iIdx">Index of "9" point</param>
    /// <param name="iOffset">0 or 2048 for "A" status</param>
    private void fillVertLine(double[] ardSignal, PointPairList pointList, int iIdx, int iOffset)
    {
      // X is the round-trip time halved: velocity * Δt * (iIdx - iOffset) / 2. For example 4000
      // m/s * 21.333 µs * 100 / 2 ≈ 4.27 m.
      pointList.Clear();

      // Points are spaced 0.005 apart from 0 to the amplitude, about 200 for an amplitude of 1.0.
      // A zero amplitude gives an empty list.
      if (ardSignal[iIdx] > 0)
      {
        for (double d = 0; d < ardSignal[iIdx]; d += 0.005)
        {
          pointList.Add(
            (m_iVelocity * m_dDeltaT * (iIdx - iOffset) / 2.0)
            , d);
        }
      }
      else
      {
        for (double d = 0; d > ardSignal[iIdx]; d -= 0.005)
        {
          pointList.Add(
            (m_iVelocity * m_dDeltaT * (iIdx - iOffset) / 2.0)
            , d);
        }
      }
    }
    #region Обработчик события "Создание контекстного меню"

    private void spectrContextMenuBuilder(ZedGraphControl control, ContextMenuStrip menuStrip, Point mousePt,
                                          ZedGraphControl.ContextMenuObjectState objState)
    {
      // Maximize Signal View
      menuStrip.Items.RemoveAt(0);
      // Restore Signal View
      menuStrip.Items.RemoveAt(0);
      // Clear Trend Rate
      menuStrip.Items.RemoveAt(0);
      // Show Point Coords
      menuStrip.Items.RemoveAt(0);
      //autoscale selection
      menuStrip.Items.RemoveAt(3);

      menuStrip.Items[0].Text = "Показывать значения точек";
      menuStrip.Items[1].Text = "Отменить изменение масштаба";
      menuStrip.Items[2].Text = "Отменить все изменения масштаба";

      foreach (ToolStripMenuItem item in menuStrip.Items)
      {
        item.Visible = true;
      }
    }
    #endregion
  }
}
