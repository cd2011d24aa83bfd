namespace Spectr3NotebookTape
{
  partial class MainForm
  {
    /// <summary>
    /// Требуется переменная конструктора.
    /// </summary>
    private System.ComponentModel.IContainer components = null;

    /// <summary>
    /// Освободить все используемые ресурсы.
    /// </summary>
    /// <param name="disposing">истинно, если управляемый ресурс должен быть удален; иначе ложно.</param>
    protected override void Dispose(bool disposing)
    {
      if (disposing && (components != null))
      {
        components.Dispose();
      }
      base.Dispose(disposing);
    }

    #region Код, автоматически созданный конструктором форм Windows Forms

    /// <summary>
    /// Обязательный метод для поддержки конструктора - не изменяйте
    /// содержимое данного метода при помощи редактора кода.
    /// </summary>
    private void InitializeComponent()
    {
      this.m_miOpen = new System.Windows.Forms.ToolStripMenuItem();
      this.m_miOpenFolder = new System.Windows.Forms.ToolStripMenuItem();
      this.m_miCloseFolder = new System.Windows.Forms.ToolStripMenuItem();
      this.m_miCloseFile = new System.Windows.Forms.ToolStripMenuItem();
      this.m_miDeleteFile = new System.Windows.Forms.ToolStripMenuItem();
      this.m_miLastFiles = new System.Windows.Forms.ToolStripMenuItem();
      this.m_miReport = new System.Windows.Forms.ToolStripMenuItem();
      this.m_miSeparator = new System.Windows.Forms.ToolStripSeparator();
      this.m_miExit = new System.Windows.Forms.ToolStripMenuItem();
      this.m_miFile = new System.Windows.Forms.ToolStripMenuItem();
      this.m_miConnect = new System.Windows.Forms.ToolStripMenuItem();
      this.m_miDisconnect = new System.Windows.Forms.ToolStripMenuItem();
      this.m_miDevice = new System.Windows.Forms.ToolStripMenuItem();
      this.m_miAbout = new System.Windows.Forms.ToolStripMenuItem();
      this.m_miHelp = new System.Windows.Forms.ToolStripMenuItem();
      this.m_menuStrip = new System.Windows.Forms.MenuStrip();
      this.m_lbFolder = new System.Windows.Forms.ListBox();
      this.m_chbInvertSignal = new System.Windows.Forms.CheckBox();
      this.m_plInvert = new System.Windows.Forms.Panel();
      this.m_rbtNoUse = new System.Windows.Forms.RadioButton();
      this.m_rbtSensor = new System.Windows.Forms.RadioButton();
      this.m_rbtHummer = new System.Windows.Forms.RadioButton();
      this.m_rbtFlank = new System.Windows.Forms.RadioButton();
      this.m_gbSensor = new System.Windows.Forms.GroupBox();
      this.m_chbAverage = new System.Windows.Forms.CheckBox();
      this.m_rbtHand = new System.Windows.Forms.RadioButton();
      this.m_rbtAuto = new System.Windows.Forms.RadioButton();
      this.m_gbMode = new System.Windows.Forms.GroupBox();
      this.m_rbtSignal = new System.Windows.Forms.RadioButton();
      this.m_rbtSpectr = new System.Windows.Forms.RadioButton();
      this.m_gbView = new System.Windows.Forms.GroupBox();
      this.m_chbAllGraph = new System.Windows.Forms.CheckBox();
      this.m_chbIntegrator = new System.Windows.Forms.CheckBox();
      this.m_chbFiltrLowpass = new System.Windows.Forms.CheckBox();
      this.m_chbFiltrHipass = new System.Windows.Forms.CheckBox();
      this.m_chbExpKoef = new System.Windows.Forms.CheckBox();
      this.m_trackBar = new System.Windows.Forms.TrackBar();
      this.m_btMaMinus = new System.Windows.Forms.Button();
      this.m_lbMa = new System.Windows.Forms.Label();
      this.m_btMaPlus = new System.Windows.Forms.Button();
      this.label1 = new System.Windows.Forms.Label();
      this.m_numTdEnd = new System.Windows.Forms.NumericUpDown();
      this.m_chbFullScreen = new System.Windows.Forms.CheckBox();
      this.m_zedSignal1 = new ZedGraph.ZedGraphControl();
      this.label2 = new System.Windows.Forms.Label();
      this.m_tbObjectName1 = new System.Windows.Forms.TextBox();
      this.label3 = new System.Windows.Forms.Label();
      this.m_numPileNum1 = new System.Windows.Forms.NumericUpDown();
      this.label4 = new System.Windows.Forms.Label();
      this.m_lbHitNum1 = new System.Windows.Forms.Label();
      this.label5 = new System.Windows.Forms.Label();
      this.m_numVelocity1 = new System.Windows.Forms.NumericUpDown();
      this.m_flpObject1 = new System.Windows.Forms.FlowLayoutPanel();
      this.m_plSide1 = new System.Windows.Forms.Panel();
      this.m_tpFile = new System.Windows.Forms.TabPage();
      this.m_zedSignal2 = new ZedGraph.ZedGraphControl();
      this.label6 = new System.Windows.Forms.Label();
      this.m_tbObjectName2 = new System.Windows.Forms.TextBox();
      this.label7 = new System.Windows.Forms.Label();
      this.m_numPileNum2 = new System.Windows.Forms.NumericUpDown();
      this.label8 = new System.Windows.Forms.Label();
      this.m_lbHitNum2 = new System.Windows.Forms.Label();
      this.label9 = new System.Windows.Forms.Label();
      this.m_numVelocity2 = new System.Windows.Forms.NumericUpDown();
      this.m_flpObject2 = new System.Windows.Forms.FlowLayoutPanel();
      this.m_plSide2 = new System.Windows.Forms.Panel();
      this.m_tpDevice = new System.Windows.Forms.TabPage();
      this.m_zedSignal3 = new ZedGraph.ZedGraphControl();
      this.label10 = new System.Windows.Forms.Label();
      this.m_tbObjectName3 = new System.Windows.Forms.TextBox();
      this.label11 = new System.Windows.Forms.Label();
      this.m_numPileNum3 = new System.Windows.Forms.NumericUpDown();
      this.label12 = new System.Windows.Forms.Label();
      this.m_lbHitNum3 = new System.Windows.Forms.Label();
      this.label13 = new System.Windows.Forms.Label();
      this.m_numVelocity3 = new System.Windows.Forms.NumericUpDown();
      this.m_flpObject3 = new System.Windows.Forms.FlowLayoutPanel();
      this.m_plSide3 = new System.Windows.Forms.Panel();
      this.m_tpMode = new System.Windows.Forms.TabPage();
      this.m_zedSignal4 = new ZedGraph.ZedGraphControl();
      this.label14 = new System.Windows.Forms.Label();
      this.m_tbObjectName4 = new System.Windows.Forms.TextBox();
      this.label15 = new System.Windows.Forms.Label();
      this.m_numPileNum4 = new System.Windows.Forms.NumericUpDown();
      this.label16 = new System.Windows.Forms.Label();
      this.m_lbHitNum4 = new System.Windows.Forms.Label();
      this.label17 = new System.Windows.Forms.Label();
      this.m_numVelocity4 = new System.Windows.Forms.NumericUpDown();
      this.m_flpObject4 = new System.Windows.Forms.FlowLayoutPanel();
      this.m_plSide4 = new System.Windows.Forms.Panel();
      this.m_tpWork = new System.Windows.Forms.TabPage();
      this.m_zedSignal5 = new ZedGraph.ZedGraphControl();
      this.label18 = new System.Windows.Forms.Label();
      this.m_tbObjectName5 = new System.Windows.Forms.TextBox();
      this.label19 = new System.Windows.Forms.Label();
      this.m_numPileNum5 = new System.Windows.Forms.NumericUpDown();
      this.label20 = new System.Windows.Forms.Label();
      this.m_lbHitNum5 = new System.Windows.Forms.Label();
      this.label21 = new System.Windows.Forms.Label();
      this.m_numVelocity5 = new System.Windows.Forms.NumericUpDown();
      this.m_flpObject5 = new System.Windows.Forms.FlowLayoutPanel();
      this.m_plSide5 = new System.Windows.Forms.Panel();
      this.m_tpHelp = new System.Windows.Forms.TabPage();
      this.m_tabContrl = new System.Windows.Forms.TabControl();
      this.m_slbOpenFile = new System.Windows.Forms.ToolStripStatusLabel();
      this.m_slbConnect = new System.Windows.Forms.ToolStripStatusLabel();
      this.m_statusStrip = new System.Windows.Forms.StatusStrip();
      this.m_openFileDialog = new System.Windows.Forms.OpenFileDialog();
      this.m_folderBrowserDialog = new System.Windows.Forms.FolderBrowserDialog();
      this.m_bgCommandService = new System.ComponentModel.BackgroundWorker();
      ((System.ComponentModel.ISupportInitialize)(this.m_trackBar)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.m_numTdEnd)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.m_numPileNum1)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.m_numVelocity1)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.m_numPileNum2)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.m_numVelocity2)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.m_numPileNum3)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.m_numVelocity3)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.m_numPileNum4)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.m_numVelocity4)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.m_numPileNum5)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.m_numVelocity5)).BeginInit();
      this.SuspendLayout();
      // 
      // m_miOpen
      // 
      this.m_miOpen.Name = "m_miOpen";
      this.m_miOpen.Text = "Открыть...";
      this.m_miOpen.Click += new System.EventHandler(this.m_miOpen_Click);
      // 
      // m_miOpenFolder
      // 
      this.m_miOpenFolder.Name = "m_miOpenFolder";
      this.m_miOpenFolder.Text = "Открыть папку...";
      this.m_miOpenFolder.Click += new System.EventHandler(this.m_miOpenFolder_Click);
      // 
      // m_miCloseFolder
      // 
      this.m_miCloseFolder.Enabled = false;
      this.m_miCloseFolder.Name = "m_miCloseFolder";
      this.m_miCloseFolder.Text = "Закрыть папку";
      this.m_miCloseFolder.Click += new System.EventHandler(this.m_miCloseFolder_Click);
      // 
      // m_miCloseFile
      // 
      this.m_miCloseFile.Enabled = false;
      this.m_miCloseFile.Name = "m_miCloseFile";
      this.m_miCloseFile.Text = "Закрыть файл";
      this.m_miCloseFile.Click += new System.EventHandler(this.m_miCloseFile_Click);
      // 
      // m_miDeleteFile
      // 
      this.m_miDeleteFile.Enabled = false;
      this.m_miDeleteFile.Name = "m_miDeleteFile";
      this.m_miDeleteFile.Text = "Удалить файл";
      this.m_miDeleteFile.Click += new System.EventHandler(this.m_miDeleteFile_Click);
      // 
      // m_miLastFiles
      // 
      this.m_miLastFiles.Name = "m_miLastFiles";
      this.m_miLastFiles.Text = "Последние файлы";
      // 
      // m_miReport
      // 
      this.m_miReport.Enabled = false;
      this.m_miReport.Name = "m_miReport";
      this.m_miReport.Text = "Отчёт";
      this.m_miReport.Click += new System.EventHandler(this.m_miReport_Click);
      // 
      // m_miSeparator
      // 
      this.m_miSeparator.Name = "m_miSeparator";
      // 
      // m_miExit
      // 
      this.m_miExit.Name = "m_miExit";
      this.m_miExit.Text = "Выход";
      this.m_miExit.Click += new System.EventHandler(this.m_miExit_Click);
      // 
      // m_miFile
      // 
      this.m_miFile.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
      this.m_miOpen,
      this.m_miOpenFolder,
      this.m_miCloseFolder,
      this.m_miCloseFile,
      this.m_miDeleteFile,
      this.m_miLastFiles,
      this.m_miReport,
      this.m_miSeparator,
      this.m_miExit});
      this.m_miFile.Name = "m_miFile";
      this.m_miFile.Text = "Файл";
      // 
      // m_miConnect
      // 
      this.m_miConnect.Name = "m_miConnect";
      this.m_miConnect.Text = "Подключить";
      this.m_miConnect.Click += new System.EventHandler(this.m_miConnect_Click);
      // 
      // m_miDisconnect
      // 
      this.m_miDisconnect.Name = "m_miDisconnect";
      this.m_miDisconnect.Text = "Отключить";
      this.m_miDisconnect.Click += new System.EventHandler(this.m_miDisconnect_Click);
      // 
      // m_miDevice
      // 
      this.m_miDevice.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
      this.m_miConnect,
      this.m_miDisconnect});
      this.m_miDevice.Name = "m_miDevice";
      this.m_miDevice.Text = "Прибор";
      // 
      // m_miAbout
      // 
      this.m_miAbout.Name = "m_miAbout";
      this.m_miAbout.Text = "О программе";
      this.m_miAbout.Click += new System.EventHandler(this.m_miAbout_Click);
      // 
      // m_miHelp
      // 
      this.m_miHelp.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
      this.m_miAbout});
      this.m_miHelp.Name = "m_miHelp";
      this.m_miHelp.Text = "Справка";
      // 
      // m_menuStrip
      // 
      this.m_menuStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
      this.m_miFile,
      this.m_miDevice,
      this.m_miHelp});
      this.m_menuStrip.Location = new System.Drawing.Point(0, 0);
      this.m_menuStrip.Name = "m_menuStrip";
      this.m_menuStrip.Size = new System.Drawing.Size(1000, 24);
      this.m_menuStrip.TabIndex = 0;
      // 
      // m_lbFolder
      // 
      this.m_lbFolder.Dock = System.Windows.Forms.DockStyle.Fill;
      this.m_lbFolder.IntegralHeight = false;
      this.m_lbFolder.Name = "m_lbFolder";
      this.m_lbFolder.Visible = false;
      this.m_lbFolder.SelectedIndexChanged += new System.EventHandler(this.m_lbFolder_SelectedIndexChanged);
      // 
      // m_chbInvertSignal
      // 
      this.m_chbInvertSignal.Location = new System.Drawing.Point(6, 6);
      this.m_chbInvertSignal.Name = "m_chbInvertSignal";
      this.m_chbInvertSignal.Size = new System.Drawing.Size(190, 24);
      this.m_chbInvertSignal.Text = "Инвертировать сигнал";
      this.m_chbInvertSignal.UseVisualStyleBackColor = true;
      // 
      // m_plInvert
      // 
      this.m_plInvert.Controls.Add(this.m_chbInvertSignal);
      this.m_plInvert.Dock = System.Windows.Forms.DockStyle.Bottom;
      this.m_plInvert.Name = "m_plInvert";
      this.m_plInvert.Size = new System.Drawing.Size(200, 36);
      // 
      // m_rbtNoUse
      // 
      this.m_rbtNoUse.Checked = true;
      this.m_rbtNoUse.TabStop = true;
      this.m_rbtNoUse.Location = new System.Drawing.Point(10, 20);
      this.m_rbtNoUse.Name = "m_rbtNoUse";
      this.m_rbtNoUse.Size = new System.Drawing.Size(170, 24);
      this.m_rbtNoUse.Text = "Не используется";
      this.m_rbtNoUse.UseVisualStyleBackColor = true;
      this.m_rbtNoUse.CheckedChanged += new System.EventHandler(this.m_rbtNoUse_CheckedChanged);
      // 
      // m_rbtSensor
      // 
      this.m_rbtSensor.Location = new System.Drawing.Point(10, 44);
      this.m_rbtSensor.Name = "m_rbtSensor";
      this.m_rbtSensor.Size = new System.Drawing.Size(170, 24);
      this.m_rbtSensor.Text = "Датчик";
      this.m_rbtSensor.UseVisualStyleBackColor = true;
      this.m_rbtSensor.CheckedChanged += new System.EventHandler(this.m_rbtSensor_CheckedChanged);
      // 
      // m_rbtHummer
      // 
      this.m_rbtHummer.Location = new System.Drawing.Point(10, 68);
      this.m_rbtHummer.Name = "m_rbtHummer";
      this.m_rbtHummer.Size = new System.Drawing.Size(170, 24);
      this.m_rbtHummer.Text = "Молоток";
      this.m_rbtHummer.UseVisualStyleBackColor = true;
      this.m_rbtHummer.CheckedChanged += new System.EventHandler(this.m_rbtHummer_CheckedChanged);
      // 
      // m_rbtFlank
      // 
      this.m_rbtFlank.Location = new System.Drawing.Point(10, 92);
      this.m_rbtFlank.Name = "m_rbtFlank";
      this.m_rbtFlank.Size = new System.Drawing.Size(170, 24);
      this.m_rbtFlank.Text = "Фланговый";
      this.m_rbtFlank.UseVisualStyleBackColor = true;
      this.m_rbtFlank.CheckedChanged += new System.EventHandler(this.m_rbtFlank_CheckedChanged);
      // 
      // m_gbSensor
      // 
      this.m_gbSensor.Controls.Add(this.m_rbtNoUse);
      this.m_gbSensor.Controls.Add(this.m_rbtSensor);
      this.m_gbSensor.Controls.Add(this.m_rbtHummer);
      this.m_gbSensor.Controls.Add(this.m_rbtFlank);
      this.m_gbSensor.Location = new System.Drawing.Point(5, 5);
      this.m_gbSensor.Name = "m_gbSensor";
      this.m_gbSensor.Size = new System.Drawing.Size(190, 124);
      this.m_gbSensor.TabStop = false;
      this.m_gbSensor.Text = "Второй канал";
      // 
      // m_chbAverage
      // 
      this.m_chbAverage.Location = new System.Drawing.Point(8, 136);
      this.m_chbAverage.Name = "m_chbAverage";
      this.m_chbAverage.Size = new System.Drawing.Size(190, 24);
      this.m_chbAverage.Text = "Усреднение по трем ударам";
      this.m_chbAverage.UseVisualStyleBackColor = true;
      this.m_chbAverage.CheckedChanged += new System.EventHandler(this.m_chbAverage_CheckedChanged);
      // 
      // m_rbtHand
      // 
      this.m_rbtHand.Checked = true;
      this.m_rbtHand.TabStop = true;
      this.m_rbtHand.Location = new System.Drawing.Point(10, 20);
      this.m_rbtHand.Name = "m_rbtHand";
      this.m_rbtHand.Size = new System.Drawing.Size(170, 24);
      this.m_rbtHand.Text = "Ручной строб";
      this.m_rbtHand.UseVisualStyleBackColor = true;
      this.m_rbtHand.CheckedChanged += new System.EventHandler(this.m_rbtHand_CheckedChanged);
      // 
      // m_rbtAuto
      // 
      this.m_rbtAuto.Location = new System.Drawing.Point(10, 44);
      this.m_rbtAuto.Name = "m_rbtAuto";
      this.m_rbtAuto.Size = new System.Drawing.Size(170, 24);
      this.m_rbtAuto.Text = "Автоопределение длины";
      this.m_rbtAuto.UseVisualStyleBackColor = true;
      this.m_rbtAuto.CheckedChanged += new System.EventHandler(this.m_rbtAuto_CheckedChanged);
      // 
      // m_gbMode
      // 
      this.m_gbMode.Controls.Add(this.m_rbtHand);
      this.m_gbMode.Controls.Add(this.m_rbtAuto);
      this.m_gbMode.Location = new System.Drawing.Point(5, 5);
      this.m_gbMode.Name = "m_gbMode";
      this.m_gbMode.Size = new System.Drawing.Size(190, 76);
      this.m_gbMode.TabStop = false;
      this.m_gbMode.Text = "Режим";
      // 
      // m_rbtSignal
      // 
      this.m_rbtSignal.Checked = true;
      this.m_rbtSignal.TabStop = true;
      this.m_rbtSignal.Location = new System.Drawing.Point(10, 20);
      this.m_rbtSignal.Name = "m_rbtSignal";
      this.m_rbtSignal.Size = new System.Drawing.Size(170, 24);
      this.m_rbtSignal.Text = "Сигнал";
      this.m_rbtSignal.UseVisualStyleBackColor = true;
      // 
      // m_rbtSpectr
      // 
      this.m_rbtSpectr.Location = new System.Drawing.Point(10, 44);
      this.m_rbtSpectr.Name = "m_rbtSpectr";
      this.m_rbtSpectr.Size = new System.Drawing.Size(170, 24);
      this.m_rbtSpectr.Text = "Спектр";
      this.m_rbtSpectr.UseVisualStyleBackColor = true;
      this.m_rbtSpectr.CheckedChanged += new System.EventHandler(this.m_rbtSpectr_CheckedChanged);
      // 
      // m_gbView
      // 
      this.m_gbView.Controls.Add(this.m_rbtSignal);
      this.m_gbView.Controls.Add(this.m_rbtSpectr);
      this.m_gbView.Location = new System.Drawing.Point(5, 86);
      this.m_gbView.Name = "m_gbView";
      this.m_gbView.Size = new System.Drawing.Size(190, 76);
      this.m_gbView.TabStop = false;
      this.m_gbView.Text = "Вид графика";
      // 
      // m_chbAllGraph
      // 
      this.m_chbAllGraph.Enabled = false;
      this.m_chbAllGraph.Location = new System.Drawing.Point(8, 168);
      this.m_chbAllGraph.Name = "m_chbAllGraph";
      this.m_chbAllGraph.Size = new System.Drawing.Size(190, 24);
      this.m_chbAllGraph.Text = "Все графики";
      this.m_chbAllGraph.UseVisualStyleBackColor = true;
      this.m_chbAllGraph.CheckedChanged += new System.EventHandler(this.m_chbAllGraph_CheckedChanged);
      // 
      // m_chbIntegrator
      // 
      this.m_chbIntegrator.Enabled = false;
      this.m_chbIntegrator.Location = new System.Drawing.Point(8, 6);
      this.m_chbIntegrator.Name = "m_chbIntegrator";
      this.m_chbIntegrator.Size = new System.Drawing.Size(190, 24);
      this.m_chbIntegrator.Text = "Интегратор";
      this.m_chbIntegrator.UseVisualStyleBackColor = true;
      this.m_chbIntegrator.CheckedChanged += new System.EventHandler(this.m_chbIntegrator_CheckedChanged);
      // 
      // m_chbFiltrLowpass
      // 
      this.m_chbFiltrLowpass.Enabled = false;
      this.m_chbFiltrLowpass.Location = new System.Drawing.Point(8, 30);
      this.m_chbFiltrLowpass.Name = "m_chbFiltrLowpass";
      this.m_chbFiltrLowpass.Size = new System.Drawing.Size(190, 24);
      this.m_chbFiltrLowpass.Text = "Фильтр нижних частот";
      this.m_chbFiltrLowpass.UseVisualStyleBackColor = true;
      this.m_chbFiltrLowpass.CheckedChanged += new System.EventHandler(this.m_chbFiltrLowpass_CheckedChanged);
      // 
      // m_chbFiltrHipass
      // 
      this.m_chbFiltrHipass.Enabled = false;
      this.m_chbFiltrHipass.Location = new System.Drawing.Point(8, 54);
      this.m_chbFiltrHipass.Name = "m_chbFiltrHipass";
      this.m_chbFiltrHipass.Size = new System.Drawing.Size(190, 24);
      this.m_chbFiltrHipass.Text = "Фильтр верхних частот";
      this.m_chbFiltrHipass.UseVisualStyleBackColor = true;
      this.m_chbFiltrHipass.CheckedChanged += new System.EventHandler(this.m_chbFiltrHipass_CheckedChanged);
      // 
      // m_chbExpKoef
      // 
      this.m_chbExpKoef.Enabled = false;
      this.m_chbExpKoef.Location = new System.Drawing.Point(8, 78);
      this.m_chbExpKoef.Name = "m_chbExpKoef";
      this.m_chbExpKoef.Size = new System.Drawing.Size(190, 24);
      this.m_chbExpKoef.Text = "Экспоненциальное усиление";
      this.m_chbExpKoef.UseVisualStyleBackColor = true;
      this.m_chbExpKoef.CheckedChanged += new System.EventHandler(this.m_chbExpKoef_CheckedChanged);
      // 
      // m_trackBar
      // 
      this.m_trackBar.Enabled = false;
      this.m_trackBar.Location = new System.Drawing.Point(8, 104);
      this.m_trackBar.Maximum = 50;
      this.m_trackBar.Name = "m_trackBar";
      this.m_trackBar.Size = new System.Drawing.Size(186, 45);
      this.m_trackBar.TickFrequency = 5;
      this.m_trackBar.ValueChanged += new System.EventHandler(this.m_trackBar_ValueChanged);
      // 
      // m_btMaMinus
      // 
      this.m_btMaMinus.Enabled = false;
      this.m_btMaMinus.Location = new System.Drawing.Point(8, 150);
      this.m_btMaMinus.Name = "m_btMaMinus";
      this.m_btMaMinus.Size = new System.Drawing.Size(30, 24);
      this.m_btMaMinus.Text = "-";
      this.m_btMaMinus.UseVisualStyleBackColor = true;
      this.m_btMaMinus.Click += new System.EventHandler(this.m_btMaMinus_Click);
      // 
      // m_lbMa
      // 
      this.m_lbMa.Enabled = false;
      this.m_lbMa.Location = new System.Drawing.Point(44, 150);
      this.m_lbMa.Name = "m_lbMa";
      this.m_lbMa.Size = new System.Drawing.Size(40, 24);
      this.m_lbMa.Text = "0";
      this.m_lbMa.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
      // 
      // m_btMaPlus
      // 
      this.m_btMaPlus.Enabled = false;
      this.m_btMaPlus.Location = new System.Drawing.Point(90, 150);
      this.m_btMaPlus.Name = "m_btMaPlus";
      this.m_btMaPlus.Size = new System.Drawing.Size(30, 24);
      this.m_btMaPlus.Text = "+";
      this.m_btMaPlus.UseVisualStyleBackColor = true;
      this.m_btMaPlus.Click += new System.EventHandler(this.m_btMaPlus_Click);
      // 
      // label1
      // 
      this.label1.AutoSize = true;
      this.label1.Location = new System.Drawing.Point(8, 186);
      this.label1.Margin = new System.Windows.Forms.Padding(3, 6, 3, 0);
      this.label1.Name = "label1";
      this.label1.Text = "Конец участка, м:";
      // 
      // m_numTdEnd
      // 
      this.m_numTdEnd.Maximum = new decimal(new int[] { 40, 0, 0, 0});
      this.m_numTdEnd.Minimum = new decimal(new int[] { 1, 0, 0, 0});
      this.m_numTdEnd.Name = "m_numTdEnd";
      this.m_numTdEnd.Size = new System.Drawing.Size(60, 20);
      this.m_numTdEnd.Value = new decimal(new int[] { 10, 0, 0, 0});
      this.m_numTdEnd.ValueChanged += new System.EventHandler(this.m_numTdEnd_ValueChanged);
      this.m_numTdEnd.Location = new System.Drawing.Point(120, 184);
      // 
      // m_chbFullScreen
      // 
      this.m_chbFullScreen.Location = new System.Drawing.Point(8, 6);
      this.m_chbFullScreen.Name = "m_chbFullScreen";
      this.m_chbFullScreen.Size = new System.Drawing.Size(190, 24);
      this.m_chbFullScreen.Text = "Полный экран";
      this.m_chbFullScreen.UseVisualStyleBackColor = true;
      this.m_chbFullScreen.CheckedChanged += new System.EventHandler(this.m_chbFullScreen_CheckedChanged);
      // 
      // m_zedSignal1
      // 
      this.m_zedSignal1.Dock = System.Windows.Forms.DockStyle.Fill;
      this.m_zedSignal1.Name = "m_zedSignal1";
      this.m_zedSignal1.ScrollGrace = 0D;
      this.m_zedSignal1.ScrollMaxX = 0D;
      this.m_zedSignal1.ScrollMaxY = 0D;
      this.m_zedSignal1.ScrollMaxY2 = 0D;
      this.m_zedSignal1.ScrollMinX = 0D;
      this.m_zedSignal1.ScrollMinY = 0D;
      this.m_zedSignal1.ScrollMinY2 = 0D;
      // 
      // label2
      // 
      this.label2.AutoSize = true;
      this.label2.Margin = new System.Windows.Forms.Padding(3, 6, 3, 0);
      this.label2.Name = "label2";
      this.label2.Text = "Объект:";
      // 
      // m_tbObjectName1
      // 
      this.m_tbObjectName1.Name = "m_tbObjectName1";
      this.m_tbObjectName1.Size = new System.Drawing.Size(200, 20);
      this.m_tbObjectName1.Text = "Объект";
      this.m_tbObjectName1.TextChanged += new System.EventHandler(this.m_tbObjectName1_TextChanged);
      // 
      // label3
      // 
      this.label3.AutoSize = true;
      this.label3.Margin = new System.Windows.Forms.Padding(3, 6, 3, 0);
      this.label3.Name = "label3";
      this.label3.Text = "Свая №";
      // 
      // m_numPileNum1
      // 
      this.m_numPileNum1.Maximum = new decimal(new int[] { 100000, 0, 0, 0});
      this.m_numPileNum1.Minimum = new decimal(new int[] { 1, 0, 0, 0});
      this.m_numPileNum1.Name = "m_numPileNum1";
      this.m_numPileNum1.Size = new System.Drawing.Size(70, 20);
      this.m_numPileNum1.Value = new decimal(new int[] { 1, 0, 0, 0});
      this.m_numPileNum1.ValueChanged += new System.EventHandler(this.m_numPileNum_ValueChanged);
      // 
      // label4
      // 
      this.label4.AutoSize = true;
      this.label4.Margin = new System.Windows.Forms.Padding(3, 6, 3, 0);
      this.label4.Name = "label4";
      this.label4.Text = "Удар №";
      // 
      // m_lbHitNum1
      // 
      this.m_lbHitNum1.AutoSize = true;
      this.m_lbHitNum1.Margin = new System.Windows.Forms.Padding(3, 6, 3, 0);
      this.m_lbHitNum1.Name = "m_lbHitNum1";
      this.m_lbHitNum1.Text = "1";
      // 
      // label5
      // 
      this.label5.AutoSize = true;
      this.label5.Margin = new System.Windows.Forms.Padding(3, 6, 3, 0);
      this.label5.Name = "label5";
      this.label5.Text = "Скорость, м/с:";
      // 
      // m_numVelocity1
      // 
      this.m_numVelocity1.Increment = new decimal(new int[] { 10, 0, 0, 0});
      this.m_numVelocity1.Maximum = new decimal(new int[] { 6000, 0, 0, 0});
      this.m_numVelocity1.Minimum = new decimal(new int[] { 1000, 0, 0, 0});
      this.m_numVelocity1.Name = "m_numVelocity1";
      this.m_numVelocity1.Size = new System.Drawing.Size(70, 20);
      this.m_numVelocity1.Value = new decimal(new int[] { 4000, 0, 0, 0});
      this.m_numVelocity1.ValueChanged += new System.EventHandler(this.m_numVelocity_ValueChanged);
      // 
      // m_flpObject1
      // 
      this.m_flpObject1.Controls.Add(this.label2);
      this.m_flpObject1.Controls.Add(this.m_tbObjectName1);
      this.m_flpObject1.Controls.Add(this.label3);
      this.m_flpObject1.Controls.Add(this.m_numPileNum1);
      this.m_flpObject1.Controls.Add(this.label4);
      this.m_flpObject1.Controls.Add(this.m_lbHitNum1);
      this.m_flpObject1.Controls.Add(this.label5);
      this.m_flpObject1.Controls.Add(this.m_numVelocity1);
      this.m_flpObject1.Dock = System.Windows.Forms.DockStyle.Top;
      this.m_flpObject1.Name = "m_flpObject1";
      this.m_flpObject1.Size = new System.Drawing.Size(992, 30);
      // 
      // m_plSide1
      // 
      this.m_plSide1.Controls.Add(this.m_lbFolder);
      this.m_plSide1.Controls.Add(this.m_plInvert);
      this.m_plSide1.Dock = System.Windows.Forms.DockStyle.Left;
      this.m_plSide1.Name = "m_plSide1";
      this.m_plSide1.Size = new System.Drawing.Size(200, 600);
      // 
      // m_tpFile
      // 
      this.m_tpFile.Controls.Add(this.m_zedSignal1);
      this.m_tpFile.Controls.Add(this.m_plSide1);
      this.m_tpFile.Controls.Add(this.m_flpObject1);
      this.m_tpFile.Location = new System.Drawing.Point(4, 22);
      this.m_tpFile.Name = "m_tpFile";
      this.m_tpFile.Size = new System.Drawing.Size(992, 630);
      this.m_tpFile.TabIndex = 0;
      this.m_tpFile.Text = "Файловый анализ";
      // 
      // m_zedSignal2
      // 
      this.m_zedSignal2.Dock = System.Windows.Forms.DockStyle.Fill;
      this.m_zedSignal2.Name = "m_zedSignal2";
      this.m_zedSignal2.ScrollGrace = 0D;
      this.m_zedSignal2.ScrollMaxX = 0D;
      this.m_zedSignal2.ScrollMaxY = 0D;
      this.m_zedSignal2.ScrollMaxY2 = 0D;
      this.m_zedSignal2.ScrollMinX = 0D;
      this.m_zedSignal2.ScrollMinY = 0D;
      this.m_zedSignal2.ScrollMinY2 = 0D;
      // 
      // label6
      // 
      this.label6.AutoSize = true;
      this.label6.Margin = new System.Windows.Forms.Padding(3, 6, 3, 0);
      this.label6.Name = "label6";
      this.label6.Text = "Объект:";
      // 
      // m_tbObjectName2
      // 
      this.m_tbObjectName2.Name = "m_tbObjectName2";
      this.m_tbObjectName2.Size = new System.Drawing.Size(200, 20);
      this.m_tbObjectName2.Text = "Объект";
      this.m_tbObjectName2.TextChanged += new System.EventHandler(this.m_tbObjectName1_TextChanged);
      // 
      // label7
      // 
      this.label7.AutoSize = true;
      this.label7.Margin = new System.Windows.Forms.Padding(3, 6, 3, 0);
      this.label7.Name = "label7";
      this.label7.Text = "Свая №";
      // 
      // m_numPileNum2
      // 
      this.m_numPileNum2.Maximum = new decimal(new int[] { 100000, 0, 0, 0});
      this.m_numPileNum2.Minimum = new decimal(new int[] { 1, 0, 0, 0});
      this.m_numPileNum2.Name = "m_numPileNum2";
      this.m_numPileNum2.Size = new System.Drawing.Size(70, 20);
      this.m_numPileNum2.Value = new decimal(new int[] { 1, 0, 0, 0});
      this.m_numPileNum2.ValueChanged += new System.EventHandler(this.m_numPileNum_ValueChanged);
      // 
      // label8
      // 
      this.label8.AutoSize = true;
      this.label8.Margin = new System.Windows.Forms.Padding(3, 6, 3, 0);
      this.label8.Name = "label8";
      this.label8.Text = "Удар №";
      // 
      // m_lbHitNum2
      // 
      this.m_lbHitNum2.AutoSize = true;
      this.m_lbHitNum2.Margin = new System.Windows.Forms.Padding(3, 6, 3, 0);
      this.m_lbHitNum2.Name = "m_lbHitNum2";
      this.m_lbHitNum2.Text = "1";
      // 
      // label9
      // 
      this.label9.AutoSize = true;
      this.label9.Margin = new System.Windows.Forms.Padding(3, 6, 3, 0);
      this.label9.Name = "label9";
      this.label9.Text = "Скорость, м/с:";
      // 
      // m_numVelocity2
      // 
      this.m_numVelocity2.Increment = new decimal(new int[] { 10, 0, 0, 0});
      this.m_numVelocity2.Maximum = new decimal(new int[] { 6000, 0, 0, 0});
      this.m_numVelocity2.Minimum = new decimal(new int[] { 1000, 0, 0, 0});
      this.m_numVelocity2.Name = "m_numVelocity2";
      this.m_numVelocity2.Size = new System.Drawing.Size(70, 20);
      this.m_numVelocity2.Value = new decimal(new int[] { 4000, 0, 0, 0});
      this.m_numVelocity2.ValueChanged += new System.EventHandler(this.m_numVelocity_ValueChanged);
      // 
      // m_flpObject2
      // 
      this.m_flpObject2.Controls.Add(this.label6);
      this.m_flpObject2.Controls.Add(this.m_tbObjectName2);
      this.m_flpObject2.Controls.Add(this.label7);
      this.m_flpObject2.Controls.Add(this.m_numPileNum2);
      this.m_flpObject2.Controls.Add(this.label8);
      this.m_flpObject2.Controls.Add(this.m_lbHitNum2);
      this.m_flpObject2.Controls.Add(this.label9);
      this.m_flpObject2.Controls.Add(this.m_numVelocity2);
      this.m_flpObject2.Dock = System.Windows.Forms.DockStyle.Top;
      this.m_flpObject2.Name = "m_flpObject2";
      this.m_flpObject2.Size = new System.Drawing.Size(992, 30);
      // 
      // m_plSide2
      // 
      this.m_plSide2.Controls.Add(this.m_gbSensor);
      this.m_plSide2.Controls.Add(this.m_chbAverage);
      this.m_plSide2.Dock = System.Windows.Forms.DockStyle.Left;
      this.m_plSide2.Name = "m_plSide2";
      this.m_plSide2.Size = new System.Drawing.Size(200, 600);
      // 
      // m_tpDevice
      // 
      this.m_tpDevice.Controls.Add(this.m_zedSignal2);
      this.m_tpDevice.Controls.Add(this.m_plSide2);
      this.m_tpDevice.Controls.Add(this.m_flpObject2);
      this.m_tpDevice.Location = new System.Drawing.Point(4, 22);
      this.m_tpDevice.Name = "m_tpDevice";
      this.m_tpDevice.Size = new System.Drawing.Size(992, 630);
      this.m_tpDevice.TabIndex = 1;
      this.m_tpDevice.Text = "Прибор";
      // 
      // m_zedSignal3
      // 
      this.m_zedSignal3.Dock = System.Windows.Forms.DockStyle.Fill;
      this.m_zedSignal3.Name = "m_zedSignal3";
      this.m_zedSignal3.ScrollGrace = 0D;
      this.m_zedSignal3.ScrollMaxX = 0D;
      this.m_zedSignal3.ScrollMaxY = 0D;
      this.m_zedSignal3.ScrollMaxY2 = 0D;
      this.m_zedSignal3.ScrollMinX = 0D;
      this.m_zedSignal3.ScrollMinY = 0D;
      this.m_zedSignal3.ScrollMinY2 = 0D;
      // 
      // label10
      // 
      this.label10.AutoSize = true;
      this.label10.Margin = new System.Windows.Forms.Padding(3, 6, 3, 0);
      this.label10.Name = "label10";
      this.label10.Text = "Объект:";
      // 
      // m_tbObjectName3
      // 
      this.m_tbObjectName3.Name = "m_tbObjectName3";
      this.m_tbObjectName3.Size = new System.Drawing.Size(200, 20);
      this.m_tbObjectName3.Text = "Объект";
      this.m_tbObjectName3.TextChanged += new System.EventHandler(this.m_tbObjectName1_TextChanged);
      // 
      // label11
      // 
      this.label11.AutoSize = true;
      this.label11.Margin = new System.Windows.Forms.Padding(3, 6, 3, 0);
      this.label11.Name = "label11";
      this.label11.Text = "Свая №";
      // 
      // m_numPileNum3
      // 
      this.m_numPileNum3.Maximum = new decimal(new int[] { 100000, 0, 0, 0});
      this.m_numPileNum3.Minimum = new decimal(new int[] { 1, 0, 0, 0});
      this.m_numPileNum3.Name = "m_numPileNum3";
      this.m_numPileNum3.Size = new System.Drawing.Size(70, 20);
      this.m_numPileNum3.Value = new decimal(new int[] { 1, 0, 0, 0});
      this.m_numPileNum3.ValueChanged += new System.EventHandler(this.m_numPileNum_ValueChanged);
      // 
      // label12
      // 
      this.label12.AutoSize = true;
      this.label12.Margin = new System.Windows.Forms.Padding(3, 6, 3, 0);
      this.label12.Name = "label12";
      this.label12.Text = "Удар №";
      // 
      // m_lbHitNum3
      // 
      this.m_lbHitNum3.AutoSize = true;
      this.m_lbHitNum3.Margin = new System.Windows.Forms.Padding(3, 6, 3, 0);
      this.m_lbHitNum3.Name = "m_lbHitNum3";
      this.m_lbHitNum3.Text = "1";
      // 
      // label13
      // 
      this.label13.AutoSize = true;
      this.label13.Margin = new System.Windows.Forms.Padding(3, 6, 3, 0);
      this.label13.Name = "label13";
      this.label13.Text = "Скорость, м/с:";
      // 
      // m_numVelocity3
      // 
      this.m_numVelocity3.Increment = new decimal(new int[] { 10, 0, 0, 0});
      this.m_numVelocity3.Maximum = new decimal(new int[] { 6000, 0, 0, 0});
      this.m_numVelocity3.Minimum = new decimal(new int[] { 1000, 0, 0, 0});
      this.m_numVelocity3.Name = "m_numVelocity3";
      this.m_numVelocity3.Size = new System.Drawing.Size(70, 20);
      this.m_numVelocity3.Value = new decimal(new int[] { 4000, 0, 0, 0});
      this.m_numVelocity3.ValueChanged += new System.EventHandler(this.m_numVelocity_ValueChanged);
      // 
      // m_flpObject3
      // 
      this.m_flpObject3.Controls.Add(this.label10);
      this.m_flpObject3.Controls.Add(this.m_tbObjectName3);
      this.m_flpObject3.Controls.Add(this.label11);
      this.m_flpObject3.Controls.Add(this.m_numPileNum3);
      this.m_flpObject3.Controls.Add(this.label12);
      this.m_flpObject3.Controls.Add(this.m_lbHitNum3);
      this.m_flpObject3.Controls.Add(this.label13);
      this.m_flpObject3.Controls.Add(this.m_numVelocity3);
      this.m_flpObject3.Dock = System.Windows.Forms.DockStyle.Top;
      this.m_flpObject3.Name = "m_flpObject3";
      this.m_flpObject3.Size = new System.Drawing.Size(992, 30);
      // 
      // m_plSide3
      // 
      this.m_plSide3.Controls.Add(this.m_gbMode);
      this.m_plSide3.Controls.Add(this.m_gbView);
      this.m_plSide3.Controls.Add(this.m_chbAllGraph);
      this.m_plSide3.Dock = System.Windows.Forms.DockStyle.Left;
      this.m_plSide3.Name = "m_plSide3";
      this.m_plSide3.Size = new System.Drawing.Size(200, 600);
      // 
      // m_tpMode
      // 
      this.m_tpMode.Controls.Add(this.m_zedSignal3);
      this.m_tpMode.Controls.Add(this.m_plSide3);
      this.m_tpMode.Controls.Add(this.m_flpObject3);
      this.m_tpMode.Location = new System.Drawing.Point(4, 22);
      this.m_tpMode.Name = "m_tpMode";
      this.m_tpMode.Size = new System.Drawing.Size(992, 630);
      this.m_tpMode.TabIndex = 2;
      this.m_tpMode.Text = "Режим";
      // 
      // m_zedSignal4
      // 
      this.m_zedSignal4.Dock = System.Windows.Forms.DockStyle.Fill;
      this.m_zedSignal4.Name = "m_zedSignal4";
      this.m_zedSignal4.ScrollGrace = 0D;
      this.m_zedSignal4.ScrollMaxX = 0D;
      this.m_zedSignal4.ScrollMaxY = 0D;
      this.m_zedSignal4.ScrollMaxY2 = 0D;
      this.m_zedSignal4.ScrollMinX = 0D;
      this.m_zedSignal4.ScrollMinY = 0D;
      this.m_zedSignal4.ScrollMinY2 = 0D;
      // 
      // label14
      // 
      this.label14.AutoSize = true;
      this.label14.Margin = new System.Windows.Forms.Padding(3, 6, 3, 0);
      this.label14.Name = "label14";
      this.label14.Text = "Объект:";
      // 
      // m_tbObjectName4
      // 
      this.m_tbObjectName4.Name = "m_tbObjectName4";
      this.m_tbObjectName4.Size = new System.Drawing.Size(200, 20);
      this.m_tbObjectName4.Text = "Объект";
      this.m_tbObjectName4.TextChanged += new System.EventHandler(this.m_tbObjectName1_TextChanged);
      // 
      // label15
      // 
      this.label15.AutoSize = true;
      this.label15.Margin = new System.Windows.Forms.Padding(3, 6, 3, 0);
      this.label15.Name = "label15";
      this.label15.Text = "Свая №";
      // 
      // m_numPileNum4
      // 
      this.m_numPileNum4.Maximum = new decimal(new int[] { 100000, 0, 0, 0});
      this.m_numPileNum4.Minimum = new decimal(new int[] { 1, 0, 0, 0});
      this.m_numPileNum4.Name = "m_numPileNum4";
      this.m_numPileNum4.Size = new System.Drawing.Size(70, 20);
      this.m_numPileNum4.Value = new decimal(new int[] { 1, 0, 0, 0});
      this.m_numPileNum4.ValueChanged += new System.EventHandler(this.m_numPileNum_ValueChanged);
      // 
      // label16
      // 
      this.label16.AutoSize = true;
      this.label16.Margin = new System.Windows.Forms.Padding(3, 6, 3, 0);
      this.label16.Name = "label16";
      this.label16.Text = "Удар №";
      // 
      // m_lbHitNum4
      // 
      this.m_lbHitNum4.AutoSize = true;
      this.m_lbHitNum4.Margin = new System.Windows.Forms.Padding(3, 6, 3, 0);
      this.m_lbHitNum4.Name = "m_lbHitNum4";
      this.m_lbHitNum4.Text = "1";
      // 
      // label17
      // 
      this.label17.AutoSize = true;
      this.label17.Margin = new System.Windows.Forms.Padding(3, 6, 3, 0);
      this.label17.Name = "label17";
      this.label17.Text = "Скорость, м/с:";
      // 
      // m_numVelocity4
      // 
      this.m_numVelocity4.Increment = new decimal(new int[] { 10, 0, 0, 0});
      this.m_numVelocity4.Maximum = new decimal(new int[] { 6000, 0, 0, 0});
      this.m_numVelocity4.Minimum = new decimal(new int[] { 1000, 0, 0, 0});
      this.m_numVelocity4.Name = "m_numVelocity4";
      this.m_numVelocity4.Size = new System.Drawing.Size(70, 20);
      this.m_numVelocity4.Value = new decimal(new int[] { 4000, 0, 0, 0});
      this.m_numVelocity4.ValueChanged += new System.EventHandler(this.m_numVelocity_ValueChanged);
      // 
      // m_flpObject4
      // 
      this.m_flpObject4.Controls.Add(this.label14);
      this.m_flpObject4.Controls.Add(this.m_tbObjectName4);
      this.m_flpObject4.Controls.Add(this.label15);
      this.m_flpObject4.Controls.Add(this.m_numPileNum4);
      this.m_flpObject4.Controls.Add(this.label16);
      this.m_flpObject4.Controls.Add(this.m_lbHitNum4);
      this.m_flpObject4.Controls.Add(this.label17);
      this.m_flpObject4.Controls.Add(this.m_numVelocity4);
      this.m_flpObject4.Dock = System.Windows.Forms.DockStyle.Top;
      this.m_flpObject4.Name = "m_flpObject4";
      this.m_flpObject4.Size = new System.Drawing.Size(992, 30);
      // 
      // m_plSide4
      // 
      this.m_plSide4.Controls.Add(this.m_chbIntegrator);
      this.m_plSide4.Controls.Add(this.m_chbFiltrLowpass);
      this.m_plSide4.Controls.Add(this.m_chbFiltrHipass);
      this.m_plSide4.Controls.Add(this.m_chbExpKoef);
      this.m_plSide4.Controls.Add(this.m_trackBar);
      this.m_plSide4.Controls.Add(this.m_btMaMinus);
      this.m_plSide4.Controls.Add(this.m_lbMa);
      this.m_plSide4.Controls.Add(this.m_btMaPlus);
      this.m_plSide4.Controls.Add(this.label1);
      this.m_plSide4.Controls.Add(this.m_numTdEnd);
      this.m_plSide4.Dock = System.Windows.Forms.DockStyle.Left;
      this.m_plSide4.Name = "m_plSide4";
      this.m_plSide4.Size = new System.Drawing.Size(200, 600);
      // 
      // m_tpWork
      // 
      this.m_tpWork.Controls.Add(this.m_zedSignal4);
      this.m_tpWork.Controls.Add(this.m_plSide4);
      this.m_tpWork.Controls.Add(this.m_flpObject4);
      this.m_tpWork.Location = new System.Drawing.Point(4, 22);
      this.m_tpWork.Name = "m_tpWork";
      this.m_tpWork.Size = new System.Drawing.Size(992, 630);
      this.m_tpWork.TabIndex = 3;
      this.m_tpWork.Text = "Обработка";
      // 
      // m_zedSignal5
      // 
      this.m_zedSignal5.Dock = System.Windows.Forms.DockStyle.Fill;
      this.m_zedSignal5.Name = "m_zedSignal5";
      this.m_zedSignal5.ScrollGrace = 0D;
      this.m_zedSignal5.ScrollMaxX = 0D;
      this.m_zedSignal5.ScrollMaxY = 0D;
      this.m_zedSignal5.ScrollMaxY2 = 0D;
      this.m_zedSignal5.ScrollMinX = 0D;
      this.m_zedSignal5.ScrollMinY = 0D;
      this.m_zedSignal5.ScrollMinY2 = 0D;
      // 
      // label18
      // 
      this.label18.AutoSize = true;
      this.label18.Margin = new System.Windows.Forms.Padding(3, 6, 3, 0);
      this.label18.Name = "label18";
      this.label18.Text = "Объект:";
      // 
      // m_tbObjectName5
      // 
      this.m_tbObjectName5.Name = "m_tbObjectName5";
      this.m_tbObjectName5.Size = new System.Drawing.Size(200, 20);
      this.m_tbObjectName5.Text = "Объект";
      this.m_tbObjectName5.TextChanged += new System.EventHandler(this.m_tbObjectName1_TextChanged);
      // 
      // label19
      // 
      this.label19.AutoSize = true;
      this.label19.Margin = new System.Windows.Forms.Padding(3, 6, 3, 0);
      this.label19.Name = "label19";
      this.label19.Text = "Свая №";
      // 
      // m_numPileNum5
      // 
      this.m_numPileNum5.Maximum = new decimal(new int[] { 100000, 0, 0, 0});
      this.m_numPileNum5.Minimum = new decimal(new int[] { 1, 0, 0, 0});
      this.m_numPileNum5.Name = "m_numPileNum5";
      this.m_numPileNum5.Size = new System.Drawing.Size(70, 20);
      this.m_numPileNum5.Value = new decimal(new int[] { 1, 0, 0, 0});
      this.m_numPileNum5.ValueChanged += new System.EventHandler(this.m_numPileNum_ValueChanged);
      // 
      // label20
      // 
      this.label20.AutoSize = true;
      this.label20.Margin = new System.Windows.Forms.Padding(3, 6, 3, 0);
      this.label20.Name = "label20";
      this.label20.Text = "Удар №";
      // 
      // m_lbHitNum5
      // 
      this.m_lbHitNum5.AutoSize = true;
      this.m_lbHitNum5.Margin = new System.Windows.Forms.Padding(3, 6, 3, 0);
      this.m_lbHitNum5.Name = "m_lbHitNum5";
      this.m_lbHitNum5.Text = "1";
      // 
      // label21
      // 
      this.label21.AutoSize = true;
      this.label21.Margin = new System.Windows.Forms.Padding(3, 6, 3, 0);
      this.label21.Name = "label21";
      this.label21.Text = "Скорость, м/с:";
      // 
      // m_numVelocity5
      // 
      this.m_numVelocity5.Increment = new decimal(new int[] { 10, 0, 0, 0});
      this.m_numVelocity5.Maximum = new decimal(new int[] { 6000, 0, 0, 0});
      this.m_numVelocity5.Minimum = new decimal(new int[] { 1000, 0, 0, 0});
      this.m_numVelocity5.Name = "m_numVelocity5";
      this.m_numVelocity5.Size = new System.Drawing.Size(70, 20);
      this.m_numVelocity5.Value = new decimal(new int[] { 4000, 0, 0, 0});
      this.m_numVelocity5.ValueChanged += new System.EventHandler(this.m_numVelocity_ValueChanged);
      // 
      // m_flpObject5
      // 
      this.m_flpObject5.Controls.Add(this.label18);
      this.m_flpObject5.Controls.Add(this.m_tbObjectName5);
      this.m_flpObject5.Controls.Add(this.label19);
      this.m_flpObject5.Controls.Add(this.m_numPileNum5);
      this.m_flpObject5.Controls.Add(this.label20);
      this.m_flpObject5.Controls.Add(this.m_lbHitNum5);
      this.m_flpObject5.Controls.Add(this.label21);
      this.m_flpObject5.Controls.Add(this.m_numVelocity5);
      this.m_flpObject5.Dock = System.Windows.Forms.DockStyle.Top;
      this.m_flpObject5.Name = "m_flpObject5";
      this.m_flpObject5.Size = new System.Drawing.Size(992, 30);
      // 
      // m_plSide5
      // 
      this.m_plSide5.Controls.Add(this.m_chbFullScreen);
      this.m_plSide5.Dock = System.Windows.Forms.DockStyle.Left;
      this.m_plSide5.Name = "m_plSide5";
      this.m_plSide5.Size = new System.Drawing.Size(200, 600);
      // 
      // m_tpHelp
      // 
      this.m_tpHelp.Controls.Add(this.m_zedSignal5);
      this.m_tpHelp.Controls.Add(this.m_plSide5);
      this.m_tpHelp.Controls.Add(this.m_flpObject5);
      this.m_tpHelp.Location = new System.Drawing.Point(4, 22);
      this.m_tpHelp.Name = "m_tpHelp";
      this.m_tpHelp.Size = new System.Drawing.Size(992, 630);
      this.m_tpHelp.TabIndex = 4;
      this.m_tpHelp.Text = "Справка";
      // 
      // m_tabContrl
      // 
      this.m_tabContrl.Controls.Add(this.m_tpFile);
      this.m_tabContrl.Controls.Add(this.m_tpDevice);
      this.m_tabContrl.Controls.Add(this.m_tpMode);
      this.m_tabContrl.Controls.Add(this.m_tpWork);
      this.m_tabContrl.Controls.Add(this.m_tpHelp);
      this.m_tabContrl.Dock = System.Windows.Forms.DockStyle.Fill;
      this.m_tabContrl.Location = new System.Drawing.Point(0, 24);
      this.m_tabContrl.Name = "m_tabContrl";
      this.m_tabContrl.SelectedIndex = 0;
      this.m_tabContrl.Size = new System.Drawing.Size(1000, 654);
      this.m_tabContrl.TabIndex = 1;
      this.m_tabContrl.Click += new System.EventHandler(this.m_tabContrl_Click);
      // 
      // m_slbOpenFile
      // 
      this.m_slbOpenFile.Name = "m_slbOpenFile";
      this.m_slbOpenFile.Spring = true;
      this.m_slbOpenFile.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
      // 
      // m_slbConnect
      // 
      this.m_slbConnect.Name = "m_slbConnect";
      this.m_slbConnect.Text = "Нет связи с прибором";
      // 
      // m_statusStrip
      // 
      this.m_statusStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
      this.m_slbOpenFile,
      this.m_slbConnect});
      this.m_statusStrip.Name = "m_statusStrip";
      this.m_statusStrip.Size = new System.Drawing.Size(1000, 22);
      this.m_statusStrip.TabIndex = 2;
      // 
      // m_openFileDialog
      // 
      this.m_openFileDialog.Filter = "Файлы сигналов (*.wav;*.txt)|*.wav;*.txt|Все файлы (*.*)|*.*";
      // 
      // m_bgCommandService
      // 
      this.m_bgCommandService.WorkerSupportsCancellation = true;
      this.m_bgCommandService.DoWork += new System.ComponentModel.DoWorkEventHandler(this.m_bgCommandService_DoWork);
      // 
      // MainForm
      // 
      this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.ClientSize = new System.Drawing.Size(1000, 700);
      this.Controls.Add(this.m_tabContrl);
      this.Controls.Add(this.m_statusStrip);
      this.Controls.Add(this.m_menuStrip);
      this.MainMenuStrip = this.m_menuStrip;
      this.Name = "MainForm";
      this.Text = "Спектр-3";
      this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.MainForm_FormClosing);
      ((System.ComponentModel.ISupportInitialize)(this.m_trackBar)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.m_numTdEnd)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.m_numPileNum1)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.m_numVelocity1)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.m_numPileNum2)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.m_numVelocity2)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.m_numPileNum3)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.m_numVelocity3)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.m_numPileNum4)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.m_numVelocity4)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.m_numPileNum5)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.m_numVelocity5)).EndInit();
      this.ResumeLayout(false);
      this.PerformLayout();

    }

    #endregion

    private System.Windows.Forms.ToolStripMenuItem m_miOpen;
    private System.Windows.Forms.ToolStripMenuItem m_miOpenFolder;
    private System.Windows.Forms.ToolStripMenuItem m_miCloseFolder;
    private System.Windows.Forms.ToolStripMenuItem m_miCloseFile;
    private System.Windows.Forms.ToolStripMenuItem m_miDeleteFile;
    private System.Windows.Forms.ToolStripMenuItem m_miLastFiles;
    private System.Windows.Forms.ToolStripMenuItem m_miReport;
    private System.Windows.Forms.ToolStripSeparator m_miSeparator;
    private System.Windows.Forms.ToolStripMenuItem m_miExit;
    private System.Windows.Forms.ToolStripMenuItem m_miFile;
    private System.Windows.Forms.ToolStripMenuItem m_miConnect;
    private System.Windows.Forms.ToolStripMenuItem m_miDisconnect;
    private System.Windows.Forms.ToolStripMenuItem m_miDevice;
    private System.Windows.Forms.ToolStripMenuItem m_miAbout;
    private System.Windows.Forms.ToolStripMenuItem m_miHelp;
    private System.Windows.Forms.MenuStrip m_menuStrip;
    private System.Windows.Forms.ListBox m_lbFolder;
    private System.Windows.Forms.CheckBox m_chbInvertSignal;
    private System.Windows.Forms.Panel m_plInvert;
    private System.Windows.Forms.RadioButton m_rbtNoUse;
    private System.Windows.Forms.RadioButton m_rbtHummer;
    private System.Windows.Forms.GroupBox m_gbSensor;
    private System.Windows.Forms.CheckBox m_chbAverage;
    private System.Windows.Forms.RadioButton m_rbtAuto;
    private System.Windows.Forms.GroupBox m_gbMode;
    private System.Windows.Forms.RadioButton m_rbtSignal;
    private System.Windows.Forms.RadioButton m_rbtSpectr;
    private System.Windows.Forms.GroupBox m_gbView;
    private System.Windows.Forms.TrackBar m_trackBar;
    private System.Windows.Forms.Button m_btMaMinus;
    private System.Windows.Forms.Label m_lbMa;
    private System.Windows.Forms.Button m_btMaPlus;
    private System.Windows.Forms.Label label1;
    private System.Windows.Forms.CheckBox m_chbFullScreen;
    private System.Windows.Forms.Label label2;
    private System.Windows.Forms.TextBox m_tbObjectName1;
    private System.Windows.Forms.Label label3;
    private System.Windows.Forms.NumericUpDown m_numPileNum1;
    private System.Windows.Forms.Label label4;
    private System.Windows.Forms.Label m_lbHitNum1;
    private System.Windows.Forms.Label label5;
    private System.Windows.Forms.NumericUpDown m_numVelocity1;
    private System.Windows.Forms.FlowLayoutPanel m_flpObject1;
    private System.Windows.Forms.Panel m_plSide1;
    private System.Windows.Forms.TabPage m_tpFile;
    private ZedGraph.ZedGraphControl m_zedSignal2;
    private System.Windows.Forms.Label label6;
    private System.Windows.Forms.TextBox m_tbObjectName2;
    private System.Windows.Forms.Label label7;
    private System.Windows.Forms.NumericUpDown m_numPileNum2;
    private System.Windows.Forms.Label label8;
    private System.Windows.Forms.Label m_lbHitNum2;
    private System.Windows.Forms.Label label9;
    private System.Windows.Forms.NumericUpDown m_numVelocity2;
    private System.Windows.Forms.FlowLayoutPanel m_flpObject2;
    private System.Windows.Forms.Panel m_plSide2;
    private System.Windows.Forms.TabPage m_tpDevice;
    private ZedGraph.ZedGraphControl m_zedSignal3;
    private System.Windows.Forms.Label label10;
    private System.Windows.Forms.TextBox m_tbObjectName3;
    private System.Windows.Forms.Label label11;
    private System.Windows.Forms.NumericUpDown m_numPileNum3;
    private System.Windows.Forms.Label label12;
    private System.Windows.Forms.Label m_lbHitNum3;
    private System.Windows.Forms.Label label13;
    private System.Windows.Forms.NumericUpDown m_numVelocity3;
    private System.Windows.Forms.FlowLayoutPanel m_flpObject3;
    private System.Windows.Forms.Panel m_plSide3;
    private System.Windows.Forms.TabPage m_tpMode;
    private ZedGraph.ZedGraphControl m_zedSignal4;
    private System.Windows.Forms.Label label14;
    private System.Windows.Forms.TextBox m_tbObjectName4;
    private System.Windows.Forms.Label label15;
    private System.Windows.Forms.NumericUpDown m_numPileNum4;
    private System.Windows.Forms.Label label16;
    private System.Windows.Forms.Label m_lbHitNum4;
    private System.Windows.Forms.Label label17;
    private System.Windows.Forms.NumericUpDown m_numVelocity4;
    private System.Windows.Forms.FlowLayoutPanel m_flpObject4;
    private System.Windows.Forms.Panel m_plSide4;
    private System.Windows.Forms.TabPage m_tpWork;
    private ZedGraph.ZedGraphControl m_zedSignal5;
    private System.Windows.Forms.Label label18;
    private System.Windows.Forms.TextBox m_tbObjectName5;
    private System.Windows.Forms.Label label19;
    private System.Windows.Forms.NumericUpDown m_numPileNum5;
    private System.Windows.Forms.Label label20;
    private System.Windows.Forms.Label m_lbHitNum5;
    private System.Windows.Forms.Label label21;
    private System.Windows.Forms.NumericUpDown m_numVelocity5;
    private System.Windows.Forms.FlowLayoutPanel m_flpObject5;
    private System.Windows.Forms.Panel m_plSide5;
    private System.Windows.Forms.TabPage m_tpHelp;
    private System.Windows.Forms.TabControl m_tabContrl;
    private System.Windows.Forms.ToolStripStatusLabel m_slbOpenFile;
    private System.Windows.Forms.ToolStripStatusLabel m_slbConnect;
    private System.Windows.Forms.StatusStrip m_statusStrip;
    private System.Windows.Forms.OpenFileDialog m_openFileDialog;
    private System.Windows.Forms.FolderBrowserDialog m_folderBrowserDialog;
    private System.ComponentModel.BackgroundWorker m_bgCommandService;
  }
}
