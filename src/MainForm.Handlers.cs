/*
 * Event handlers for the main form. A BackgroundWorker polls the USB device every 250 ms and reads
 * raw bytes into m_arDirtyData. It hands each result to the UI thread through synchronous Invoke
 * calls. On the UI thread, fireReceiveData decodes the bytes into m_ardSignal/m_ardSignal2, then
 * either saves the hit as a WAV file or feeds it to an averaging form, and opens the result. The
 * other handlers keep the recent-files menu, folder list, hit numbers and display mode in step,
 * and tell observers about mode changes through ModeWorkArg codes. MathemAnalyzer runs gain,
 * filter and integration/spectrum passes over the shared signal arrays. Before reopening the port
 * or closing the form, the worker must be cancelled and waited for while messages keep being
 * pumped.
 */
using System;
using System.Drawing;
using System.Collections;
using System.Threading;
using System.IO;
using System.Windows.Forms;
using ZedGraph;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.ComponentModel;

namespace Spectr3NotebookTape
{
	/// <summary>
	/// Главная форма.
	/// </summary>
	public partial class MainForm: Form, IObservable
	{
        /// <summary>
        /// Rebuilds the recent-files dropdown from m_vEarlierFilesOpened each time it is called.
        /// The "clear history" entry is added only when there is at least one file.
        /// </summary>
        private void createFilesMenu()
        {
            ArrayList vsmItems = new ArrayList();
            ToolStripItem item;
            string strFile;
            // Walks from the highest index down to 0, so the entry stored at the highest index is
            // shown at the top.
            for (int i = m_vEarlierFilesOpened.getCount() - 1; i >= 0; i--)
            {
                item = new ToolStripMenuItem();
                strFile = m_vEarlierFilesOpened.getAt(i);
                // The full path is kept as the item text, because fileItemClick reads it back from
                // Text to open the file.
                item.Text = strFile;
                item.Click += new EventHandler(fileItemClick);
                vsmItems.Add(item);
            }

            // The `as` cast works because every element added above is a ToolStripMenuItem.
            ToolStripMenuItem[] arrItems = vsmItems.ToArray(typeof(ToolStripMenuItem)) as ToolStripMenuItem[];
            // Clearing before AddRange keeps repeated rebuilds from stacking duplicate entries.
            m_miLastFiles.DropDownItems.Clear();
            m_miLastFiles.DropDownItems.AddRange(arrItems);
            // With an empty history the dropdown stays completely empty, with no separator and no
            // clear item.
            if (arrItems.Length > 0)
            {
                m_miLastFiles.DropDownItems.Add(new ToolStripSeparator());
                ToolStripMenuItem miClean = new ToolStripMenuItem("Очистить историю файлов");
                miClean.Click += new EventHandler(clearFileHistory_Click);
                m_miLastFiles.DropDownItems.Add(miClean);
            }
        }

        private void clearFileHistory_Click(object sender, EventArgs e)
        {
            // Empties the history and then rebuilds, which leaves the dropdown empty.
            m_vEarlierFilesOpened.clear();
            createFilesMenu();
        }

        private void fileItemClick(object sender, EventArgs e)
        {
            // The sender is always one of the items made in createFilesMenu, whose Text is a file
            // path.
            string strFile = (sender as ToolStripMenuItem).Text;
            openFile(strFile);
        }

        /// <summary>
        /// Обработка показа спектра.
        /// </summary>
        private void m_chbSpectr_CheckedChanged(object sender, System.EventArgs e)
        {
            // Sends the current hand/auto mode event again rather than a spectrum-specific one, so
            // observers redraw in the mode already selected.
            if (m_rbtHand.Checked)
            {
                notifyObservers(ModeWorkArg.MODE_HAND_EVENT);
            }
            else
            {
                notifyObservers(ModeWorkArg.MODE_AUTO_EVENT);
            }
        }

        /// <summary>
        /// Пытаемся соединиться с ДСП.
        /// </summary>
        private void m_miConnect_Click(object sender, System.EventArgs e)
        {
            bool bConnect = true;

            // Stops any running poll loop first, because its finally block closes the USB handler,
            // and the port must be closed before it is opened again.
            m_bgCommandService.CancelAsync();
            // This waits with DoEvents instead of blocking. The worker's Invoke calls only return
            // once the UI thread runs them, and BackgroundWorker clears IsBusy through a message
            // posted back to this thread, so a blocking wait would never end.
            while (m_bgCommandService.IsBusy)
            {
                Application.DoEvents();
            }

            try
            {
                m_usbHandler.open();
            }
            catch (Exception)
            {
                // Any failure to open is reduced to a flag. The exception text is dropped and only
                // a generic message box is shown.
                bConnect = false;
            }

            if (bConnect)
            {
                // The poll loop is started only after a successful open, so DoWork can assume the
                // handler is open.
                m_bgCommandService.RunWorkerAsync();
            }
            else
                MessageBox.Show("Ошибка открытия USB порта!", "Ошибка", MessageBoxButtons.OK, MessageBoxIcon.Error);
        }

        private void printErrorMessage(string strErrorMsg)
        {
            // Used from the worker thread through Invoke, so the message box always appears on the
            // UI thread.
            MessageBox.Show(strErrorMsg, "Ошибка", MessageBoxButtons.OK, MessageBoxIcon.Error);
        }

        #region Работа с ДСП

        /// <summary>
        /// Работа с ДСП.
        /// </summary>
        private void m_bgCommandService_DoWork(object sender, System.ComponentModel.DoWorkEventArgs e)
        {
            // Poll loop on the worker thread. Each pass asks for the status, reads data when it is
            // ready, marshals the result to the UI, and sleeps. It ends on CancelAsync or on an
            // exception, and always closes the handler on the way out.
            BackgroundWorker worker = sender as BackgroundWorker;

            bool bQuit = false;
            E_Status result;

            try
            {
                while (!worker.CancellationPending && !bQuit)
                {
                    // The channel mode is taken before the read and passed into the lambda, so the
                    // data is decoded with the mode in effect at this poll.
                    bool bTwoChannel = m_rbtHummer.Checked | m_rbtSensor.Checked;
                    result = m_usbHandler.runCommand(E_Command.EC_READ_STATUS, null);

                    switch (result)
                    {
                        case E_Status.ES_DATA_READY:
                            // The device data lands in the shared m_arDirtyData buffer. Invoke is
                            // synchronous, so the UI thread decodes the buffer before the next
                            // pass can overwrite it.
                            result = m_usbHandler.runCommand(E_Command.EC_READ_DATA, m_arDirtyData);

                            if (result == E_Status.ES_DATA_READED)
                            {
                                // Data is handled first and the status label updated second. A
                                // failing save or display inside fireReceiveData comes back here
                                // as an exception and ends the loop.
                                this.Invoke(new voidMethod(() => { fireReceiveData(bTwoChannel); }));
                                this.Invoke(new voidMethod(() => { fireConnectOn(); }));
                            }
                            else if (result == E_Status.ES_ERROR)
                            {
                                // A failed read only shows the driver's error text; polling
                                // continues on the next pass.
                                this.Invoke(new voidMethod(() => { fireConnectError(m_usbHandler.getLastCommandError()); }));
                            }
                            else
                            {
                                this.Invoke(new voidMethod(() => { fireConnectOn(); }));
                            }
                            break;
                        case E_Status.ES_ERROR:
                            this.Invoke(new voidMethod(() => { fireConnectError(m_usbHandler.getLastCommandError()); }));
                            break;
                        default:
                            this.Invoke(new voidMethod(() => { fireConnectOn(); }));
                            break;
                    }
                    // The 250 ms period also bounds how quickly a cancel request is noticed: up to
                    // one command plus one sleep.
                    Thread.Sleep(250);
                }
                DebugLogger.log("Выходим из цикла!");
                // Reached only on a normal exit through cancellation; the exception paths leave
                // the error text in the label instead.
                this.Invoke(new voidMethod(() => { fireConnectOff(); }));
            }
            catch (SerialDriverException err)
            {
                // A driver error shows its message in the connection label and ends the loop.
                DebugLogger.log(err.StackTrace);
                this.Invoke(new voidMethod(() => { fireConnectError(err.Message); }));
                if (err.isInitDriverException())
                {
                    // For driver-initialisation errors the thread waits 500 ms before the finally
                    // block closes the handler.
                    Thread.Sleep(500);
                }
            }
            catch (Exception err)
            {
                // Any other exception is shown in a message box. Invoke blocks the worker until
                // the user dismisses it.
                DebugLogger.log(err.StackTrace);
                this.Invoke(new voidMethod(() => { printErrorMessage(err.Message); }));
            }
            finally
            {
                // Errors while closing are only logged, so the worker never ends with an exception
                // from cleanup.
                try
                {
                    m_usbHandler.close();
                }
                catch (Exception err)
                {
                    DebugLogger.log(err.StackTrace);
                }
            }

            DebugLogger.log("Выходим из потока!");
        }

        #endregion

        /// <summary>
        /// Выполняется в основном потоке.
        /// </summary>
        private void fireReceiveData(bool bTwoChannel)
        {
            // Runs on the UI thread through Invoke. It decodes the freshly read bytes first,
            // because both branches below work on m_ardSignal.
            fillSignalArrays(bTwoChannel);
            string strSavedFileName;
            
            // Averaging mode. Hits accumulate in AverageInfoForm until it reports completion; only
            // then is one averaged file written.
            if (m_chbAverage.Checked)
            {
                //счетчик накопления, если начало, то запускаем, если не закончен - добавляем удара, если конец то усреднение.
                if (m_fmAverageInfo == null || m_fmAverageInfo.IsDisposed || !m_fmAverageInfo.Visible)
                {
                    // A new session starts when the form is missing, disposed or hidden. The hit
                    // count comes from lengthToCount of the end length, velocity and frequency.
                    // The main form is disabled so settings cannot change mid-session.
                    m_fmAverageInfo = new AverageInfoForm(this, MathUtils.lengthToCount(Convert.ToDouble(m_numTdEnd.Value), m_iVelocity, m_dFreq), m_bDebug);
                    Enabled = false;
                }
                else
                {
                    // A session is already running, so this hit only advances its counter.
                    m_fmAverageInfo.increaseHitNums();
                }
                // Only the first channel is passed to the averaging form.
                m_fmAverageInfo.fillHitData(m_ardSignal);
                m_fmAverageInfo.Show();

                // On completion the form is hidden rather than closed, so the check above sees
                // !Visible on the next hit and starts a fresh session.
                if (m_fmAverageInfo.isComplete())
                {
                    m_fmAverageInfo.Visible = false;
                    Enabled = true;
                    Focus();
                    setParamsEnabled(true);

                    // calculateAverage must run before the three getters below, which return its
                    // results.
                    m_fmAverageInfo.calculateAverage();
                    string wavFile = formCurrentSignalName();
                    createFileDirIfNotExist(wavFile);
                    m_ardAverageSignal1 = m_fmAverageInfo.getFirstSignal();
                    m_ardAverageSignal2 = m_fmAverageInfo.getSecondSignal();
                    m_ardAverageSignal3 = m_fmAverageInfo.getThirdSignal();
                    saveWavFile(wavFile, m_ardAverageSignal1, m_ardAverageSignal2, m_ardAverageSignal3,
                            SIGNAL_LENGTH, 1, m_dFreq, out strSavedFileName);
                    // Average mode is set and observers told before the file is opened, so the
                    // open is handled as an averaged file.
                    m_bAverageMode = true;
                    notifyObservers(new ModeWorkArg(ModeWorkEvent.OPEN_AVERAGE_FILE, null));
                    updateStatusLabel(wavFile);
                    updateHitNum();
                    
                    // The decoded hit is replaced by the averaged signal and the second channel
                    // dropped, so one averaged trace is current.
                    m_ardSignal = m_fmAverageInfo.getAverageSignal();
                    m_ardSignal2 = null;

                    fireOpenFile(wavFile);
				}
                else
                {
                    // Session not finished yet: the correlation labels are cleared before the next
                    // hit arrives.
                    m_fmAverageInfo.cleanCorrLabels();
                }
            }
            else
            {
                // Normal mode. The file name uses the current hit number, and updateHitNum runs
                // only after save and open, so the next hit gets the next number.
                string strCurrentFileName = formCurrentSignalName();
                createFileDirIfNotExist(strCurrentFileName);
                saveWavFile(strCurrentFileName, out strSavedFileName);
                updateStatusLabel(strCurrentFileName);
                fireOpenFile(strCurrentFileName);
                updateHitNum();
            }
        }

        private void updateStatusLabel(string strValue)
        {
            m_slbOpenFile.Text = strValue;
        }

        /// <summary>
        /// Увеличиваем номер удара.
        /// </summary>
        private void updateHitNum()
        {
            // Each label's Tag must already hold a boxed int, as correctObjectMetadata sets it;
            // any other Tag makes the cast throw. Tag and Text are advanced together.
            for (int i = 0; i < m_arlbHitNums.Length; i++)
            {
                m_arlbHitNums[i].Tag = (int)m_arlbHitNums[i].Tag + 1;
                m_arlbHitNums[i].Text = m_arlbHitNums[i].Tag.ToString();
            }
        }

        /// <summary>
        /// используешся при изменении объкта, 
        /// </summary>
        private void correctObjectMetadata()
        {
            // Builds the object/pile folder path. m_strDataAppPath is joined without a separator,
            // so it must already end with one.
            string dirName = m_strDataAppPath + m_artbObjectNames[0].Text.Trim() + Path.DirectorySeparatorChar + m_arnumPileNums[0].Value.ToString().Trim();
            DirectoryInfo dir = new DirectoryInfo(dirName);
            int iHitNum;
            if (!dir.Exists)
            {
                // A folder that does not exist yet means no hits are recorded, so numbering starts
                // at 1.
                iHitNum = 1;
            }
            else
            {
                iHitNum = findNextHitNum(dir);
            }
            for (int i = 0; i < m_arlbHitNums.Length; i++)
            {
                m_arlbHitNums[i].Text = iHitNum.ToString();
                // Text and Tag are set together because updateHitNum increments from Tag, not from
                // Text.
                m_arlbHitNums[i].Tag = iHitNum;
            }
        }

        /// <summary>
        /// Ищем самый большой номер удара.
        /// </summary>
        /// <returns>Следующий номер удара или 1, если в папке нет файлов.</returns>
        private int findNextHitNum(DirectoryInfo dir)
        {
            // Returns one more than the largest number found before the first '_' in any .wav file
            // name. For example, files 3_… and 12_… give 13, and a folder with no .wav files gives
            // 1.
            FileInfo[] files = dir.GetFiles();
            if (files != null)
            {
                int iMaxIndex = 0;
                string strFileName;
                int iPos;
                int iHitNumTemp;
                foreach (FileInfo file in files)
                {
                    // Exact, case-sensitive comparison with FILE_EXT_WAV; files with any other
                    // extension are ignored.
                    if (FILE_EXT_WAV == file.Extension)
                    {
                        strFileName = file.Name;
                        iPos = strFileName.IndexOf('_');
                        try
                        {
                            // A name without '_' gives IndexOf -1, so Substring throws. That case
                            // and a non-numeric prefix both count as 0, which never raises the
                            // maximum.
                            iHitNumTemp = int.Parse(strFileName.Substring(0, iPos));
                        }
                        catch (Exception)
                        {
                            iHitNumTemp = 0;
                        }
                        if (iHitNumTemp > iMaxIndex)
                        {
                            iMaxIndex = iHitNumTemp;
                        }
                    }
                }
                iMaxIndex++;
                return iMaxIndex;
            }
            return 1;
        }

        /// <summary>
        /// Создаем папку, если ее нет.
        /// </summary>
        private void createFileDirIfNotExist(string strFileName)
        {
            // CreateDirectory also creates any missing parent folders, so object and pile folders
            // appear together on the first save.
            string strDirName = StringUtils.getDirPath(strFileName);
            if (!Directory.Exists(strDirName))
            {
                Directory.CreateDirectory(strDirName);
            }
        }

        /// <summary>
        /// Заполняем массивы сигналов.
        /// </summary>
        private void fillSignalArrays(bool bTwoChannel)
        {
            // Splits m_arDirtyData into two byte streams, packs them with compressToShort, and
            // rebuilds 16-bit samples. arCompress is fixed at 4096 bytes, so SIGNAL_LENGTH must be
            // no more than 2048.
            m_ardSignal = new double[SIGNAL_LENGTH];
            byte[] arCompress = new byte[4096];
            byte[] dirtySignalArr = new byte[DATA_LENGTH];
            byte[] dirtySignalArr2 = new byte[DATA_LENGTH];

            if (bTwoChannel)
            {
                m_ardSignal2 = new double[SIGNAL_LENGTH];
                // In two-channel mode both separated streams are decoded, each into its own array.
                MathUtils.separateChannels(m_arDirtyData, dirtySignalArr, dirtySignalArr2, DATA_LENGTH);
                MathUtils.compressToShort(dirtySignalArr, arCompress, SIGNAL_LENGTH);

                //Данные приходят инвертированные
                for (int i = 0; i < SIGNAL_LENGTH; i++)
                {
                    // Each sample is big-endian: the high byte is at 2i and the low byte at 2i+1.
                    // The Int16 cast makes it signed, and the sign is flipped because the device
                    // sends inverted data. For example, 0xFF,0x9C gives 0xFF9C = -100, stored as
                    // 100.0.
                    m_ardSignal[i] = -(double)(Int16)((arCompress[i * 2] << 8) | arCompress[i * 2 + 1]);
                }

                MathUtils.compressToShort(dirtySignalArr2, arCompress, SIGNAL_LENGTH);
                for (int i = 0; i < SIGNAL_LENGTH; i++)
                {
                    m_ardSignal2[i] = -(double)(Int16)((arCompress[i * 2] << 8) | arCompress[i * 2 + 1]);
                }
                // Records the layout of the decoded signal for the rest of the form.
                m_iNumOfChannels = 2;
                m_iSignalSize = SIGNAL_LENGTH;
                return;
            }

            // Single-channel mode still separates channels but decodes only the first stream; the
            // second signal is cleared.
            m_ardSignal2 = null;
            MathUtils.separateChannels(m_arDirtyData, dirtySignalArr, dirtySignalArr2, DATA_LENGTH);
            MathUtils.compressToShort(dirtySignalArr, arCompress, SIGNAL_LENGTH);

			//Данные приходят инвертированные
			for (int i=0; i<SIGNAL_LENGTH; i++)
			{
				m_ardSignal[i] = -(double)(Int16)((arCompress[i*2]<<8)|arCompress[i*2+1]);
			}

            m_iNumOfChannels = 1;
            m_iSignalSize = SIGNAL_LENGTH;
        }

        /// <summary>
        /// Формируем имя wav файла.
        /// </summary>
        private string formCurrentSignalName()
        {
            // Path layout is data folder + object + pile + hit number + "_" + prefix + timestamp +
            // extension. findNextHitNum depends on the hit number coming before the first '_', and
            // signalFileNameToDT depends on the timestamp following the prefix.
            return m_strDataAppPath +
                m_tbObjectName1.Text.Trim() + Path.DirectorySeparatorChar +
                m_numPileNum1.Text.Trim() + Path.DirectorySeparatorChar +
                m_lbHitNum1.Text + "_" + SIGNAL_FILE_NAME_PREFIX + StringUtils.formatTDtoString(DateTime.Now) + FILE_EXT_WAV;
        }

        /// <summary>
        /// Из имени файла вычисляем дату.
        /// </summary>
        private DateTime signalFileNameToDT(string strFileName)
        {
            // If the prefix is absent, the default DateTime (DateTime.MinValue) is returned.
            DateTime result = new DateTime();

            int iPos = strFileName.IndexOf(SIGNAL_FILE_NAME_PREFIX);
            if (iPos != -1)
            {
                // The text after the prefix is read at fixed offsets: year at 0–3, then month,
                // day, hour, minute and second as two digits each, with one separator character
                // between fields. A shorter or non-numeric stamp throws from Substring or
                // int.Parse, and nothing here catches it.
                string strDateTime = strFileName.Substring(iPos + SIGNAL_FILE_NAME_PREFIX.Length);

                DebugLogger.log(strDateTime);

                int iYear = int.Parse(strDateTime.Substring(0, 4));
                int iMonth = int.Parse(strDateTime.Substring(5, 2));
                int iDay = int.Parse(strDateTime.Substring(8, 2));
                int iHour = int.Parse(strDateTime.Substring(11, 2));
                int iMinute = int.Parse(strDateTime.Substring(14, 2));
                int iSecond = int.Parse(strDateTime.Substring(17, 2));

                result = new DateTime(iYear, iMonth, iDay, iHour, iMinute, iSecond);
            }

            return result;
        }

        private void fireConnectOff()
        {
            m_slbConnect.Text = "Нет связи с прибором";
        }

        private void fireConnectError(string strError)
        {
            // Reuses the connection label, so the driver's error text replaces the
            // connected/disconnected state.
            m_slbConnect.Text = strError;
        }

        private void fireConnectOn()
        {
            m_slbConnect.Text = "Прибор подключен";
        }

        /// <summary>
        /// Сохраняем свойства главной формы и загрузчика ДСП.
        /// </summary>
        private void MainForm_FormClosing(object sender, System.Windows.Forms.FormClosingEventArgs e)
        {
            // Stops the poll loop with the same pumping wait as reconnecting, so the worker is not
            // left calling Invoke on a closing form and has closed the USB handler first.
            m_bgCommandService.CancelAsync();
			while (m_bgCommandService.IsBusy)
			{
				Application.DoEvents();
			}
            
            // Settings are saved on every close; closing is never cancelled here.
            m_xmlSettingsStorer.saveSettings(m_vEarlierFilesOpened.getEnumerator(), m_strLastFolder, m_bDebug);
		}

        /// <summary>
        /// Отключаемся от ДСП.
        /// </summary>
        private void m_miDisconnect_Click(object sender, System.EventArgs e)
        {
			// Only requests cancellation. The loop stops after its current pass and sleep, closes
			// the handler in finally, and sets the "no connection" label.
			m_bgCommandService.CancelAsync();
		}
		
		/// <summary>
		/// Выбор режима работы: работа с файлами или работа в "ручном" режиме...
		/// </summary>
		private void m_rbtHand_CheckedChanged(object sender, System.EventArgs e)
		{
		    // Radio-button CheckedChanged fires both when this button becomes checked and when it
		    // becomes unchecked, so this handles entering and leaving hand mode.
		    if (m_rbtHand.Checked)
		    {
		        // In hand mode the processing checkboxes are enabled only while a file is open.
		        setParamsEnabled(m_bFileOpened);
				//если не спектр
				if (!m_rbtSpectr.Checked)
				{
					//если ф.у до нужно перерисовать ф.у
					if (m_rbtFlank.Checked)
					{
						repaintFlankAmplifierSignal();
					}
				}
			}
		    else
		    {
		        if (m_strFileName != null)
		        {
		            // Leaving hand mode reopens the current file, if there is one, so it is shown
		            // again from the file.
		            fireOpenFile(m_strFileName);
		        }
		    }
			if (m_rbtHand.Checked)
			{
				changeModeWork(ModeWorkArg.MODE_HAND_EVENT, null);
			}
			else
			{
				changeModeWork(ModeWorkArg.MODE_AUTO_EVENT, null);
			}			
		}

        /// <summary>
        /// Меняем режим работы
        /// </summary>
        /// <param name="iMode">
        /// 1 - ручной
        /// 2 - файл
        ///  3 - включить коеф усиления
        ///  4 - выключить коеф усиления
        /// 10 - включить высокие частоты
        /// 11 - выключить высокие частоты
        /// 12 - развернуть спектр
        /// 13 - свернуть спектр
        /// </param>
        /// <param name="oValue"></param>
        void changeModeWork(int iMode, object oValue)
        {
            // Every mode change goes through here as a ModeWorkArg built from the code and an
            // optional value.
            notifyObservers(new ModeWorkArg(iMode, oValue));
        }

        /// <summary>
        /// Запоминаем масштаб графика.
        /// </summary>
        void storeGraphScale()
        {
            // GraphPane is the control's first pane, so only its axis limits are stored.
            GraphPane pane = m_zedSignal1.GraphPane;
            m_dXAxisScaleMin = pane.XAxis.Scale.Min;
            m_dXAxisScaleMax = pane.XAxis.Scale.Max;
            m_dYAxisScaleMin = pane.YAxis.Scale.Min;
            m_dYAxisScaleMax = pane.YAxis.Scale.Max;
        }

        /// <summary>
        /// Показываем высокие частоты.
        /// </summary>
        private void m_chbFiltrHipass_CheckedChanged(object sender, System.EventArgs e)
        {
            if (m_chbFiltrHipass.Checked)
            {
                // Sends the event matching the checkbox state; the filter itself is applied in the
                // calculate methods from the same checkbox.
                changeModeWork(ModeWorkArg.MODE_HIPASS_PRESSED, null);
            }
            else
            {
                changeModeWork(ModeWorkArg.MODE_HIPASS_UNPRESSED, null);
            }
        }

        /// <summary>
        /// Показываем усиленный коеффициент.
        /// </summary>
        private void m_chbExpKoef_CheckedChanged(object sender, System.EventArgs e)
        {
            // Gain controls follow the checkbox. In signal view, the flank display is recomputed,
            // and otherwise the current zoom is stored before observers redraw.
            setMaEnabled(m_chbExpKoef.Checked);
            if (!m_rbtSpectr.Checked)
            {
                if (m_rbtFlank.Checked)
                {
                    repaintFlankAmplifierSignal();
                }
                else
                {
                    storeGraphScale();
                }
            }

            if (m_chbExpKoef.Checked)
            {
                changeModeWork(ModeWorkArg.MODE_EXP_COEF_PRESSED, null);
            }
            else
            {
                changeModeWork(ModeWorkArg.MODE_EXP_COEF_UNPRESSED, null);
            }
        }

        private void setMaEnabled(bool bEnabled)
        {
            // The minus/plus buttons, track bar and its label are enabled and disabled together.
            m_btMaMinus.Enabled = bEnabled;
            m_btMaPlus.Enabled = bEnabled;
            m_trackBar.Enabled = bEnabled;
            m_lbMa.Enabled = bEnabled;
        }

        private void signalZoomEvent(ZedGraphControl sender, ZoomState oldState, ZoomState newState)
        {
            // Stores the axis limits after each zoom.
            storeGraphScale();
        }

        /// <summary>
        /// Устанавливаем заголовок графика и осей.
        /// </summary>
        private void setGraphFontSize(GraphPane pane, int iSize)
        {
            // Only the pane title and the X and Y axis titles are resized.
            pane.Title.FontSpec.Size = iSize;
            pane.XAxis.Title.FontSpec.Size = iSize;
            pane.YAxis.Title.FontSpec.Size = iSize;
        }

        /// <summary>
        /// Вычисляем индекс начала сигнала. В зависимости от того, высокие частоты отображаются или нет.
        /// </summary>
        /// <param name="ardSignal">Сигнал.</param>
        private int findStartIdx(double[] ardSignal)
        {
            // Returns 0 unless the integrator is on. Otherwise it returns the index of the first
            // positive lobe whose peak reaches MINIMUM_THRESHOLD. Reading starts at index 10, so
            // the signal needs more than 10 samples, and the first pass is bounded by
            // SIGNAL_LENGTH.
            int iResult = 0;

            if (m_chbIntegrator.Checked)
            {
                double dOld = 0;
                double dNew;
                int iStart = 10;
                // Skips to the first positive sample. The post-increment leaves iStart one past
                // it, so that sample is not rescanned. If none is found, iStart is clamped to the
                // last index.
                do
                {
                    dNew = ardSignal[iStart++];
                    if (iStart >= SIGNAL_LENGTH)
                    {
                        iStart = SIGNAL_LENGTH - 1;
                        break;
                    }
                }
                while (dNew <= 0);
                
                int iStop = 0;
                int i;
                // Each pass scans one positive lobe up to the next negative sample. dOld is never
                // reset, so a later lobe moves iResult only if it beats earlier peaks. For
                // example, with a threshold of 1, lobes peaking at 0.5 and then 2.0 give the index
                // of 2.0.
                do
                {
                    i = iStart;
                    for (; i < ardSignal.Length; i++)
                    {
                        dNew = ardSignal[i];
                        if (dNew > dOld)
                        {
                            dOld = dNew;
                            iResult = i;
                        }
                        if (dNew < 0)
                        {
                            iStop = i - 1;	//Иногда подходит для "заусенцев"...
                            // The next pass resumes just after the negative sample that ended this
                            // lobe.
                            iStart = i + 1;
                            if (iStop < 0)
                            {
                                iStop = 0;
                                iStart = ardSignal.Length;
                            }
                            break;
                        }
                    }
                }
                while (i < ardSignal.Length && ardSignal[iResult] < MINIMUM_THRESHOLD);
			}

			return iResult;
		}

        /// <summary>
        /// Находим спектр усилителя частоты.
        /// </summary>
        /// <returns>Спектр, заполненный выбранными данными.</returns>
        private double[] calculateAmplifierSpectr()
        {
            // Uses the currently loaded first-channel signal.
            return calculateAmplifierSpectr(m_ardSignal);
        }

        private double[] calculateAmplifierSpectr(double[] ardSignal)
        {
            m_mathAnalyzer = null;
            // A new analyzer is built on each call and replaces the shared m_mathAnalyzer, so
            // later calls see only this pipeline's state.
            m_mathAnalyzer = new MathemAnalyzer(ardSignal, m_dFreq, m_iVelocity);
            double dMa = 0;
            if (m_chbExpKoef.Checked)
            {
                // Track bar units are thousandths; for example, 25 gives a factor of 0.025. With
                // the checkbox off the factor is 0.
                dMa = m_trackBar.Value * 0.001;
            }
            // The gain is applied over the sample range from length 0 to the end length, converted
            // with the current velocity and frequency.
            m_mathAnalyzer.multiplyExpMa(MathUtils.lengthToCount(0, m_iVelocity, m_dFreq),
                MathUtils.lengthToCount(Convert.ToDouble(m_numTdEnd.Value), m_iVelocity, m_dFreq), dMa);

            if (m_chbFiltrLowpass.Checked)
            {
                m_mathAnalyzer.applyLowpassFilter(true);
            }
            if (m_chbFiltrHipass.Checked)
            {
                m_mathAnalyzer.applyHipassFilter(true);
            }
            // Gain, then low-pass, then high-pass, then spectrum; the integrator setting is not
            // used on this path.
            m_mathAnalyzer.calculateCurrentSpectr();

            IEnumerator iter = m_mathAnalyzer.enumerateSpectrum();
            ArrayList vsmValues = new ArrayList();

            iter.Reset();
            while (iter.MoveNext())
            {
                vsmValues.Add(iter.Current);
            }
            // ToArray with typeof(double) needs every enumerated item to be a boxed double, or it
            // throws InvalidCastException.
            double[] arrResult = vsmValues.ToArray(typeof(double)) as double[];

            return arrResult;
        }

        /// <summary>
        /// Находим сигнал усилителя частоты.
        /// </summary>
        /// <returns>Сигнал, заполненный выбранными данными.</returns>
        private double[] calculateAmplifierSignal()
        {
            return calculateAmplifierSignal(m_ardSignal);
        }

        private double[] calculateAmplifierSignal(double[] ardSignal)
        {
            m_mathAnalyzer = null;
            // Same gain and filter steps as the spectrum path, producing a time signal instead.
            m_mathAnalyzer = new MathemAnalyzer(ardSignal, m_dFreq, m_iVelocity);
			
			double dMa = 0;
			if (m_chbExpKoef.Checked)
			{
				dMa = m_trackBar.Value*0.001;
			}
            m_mathAnalyzer.multiplyExpMa(MathUtils.lengthToCount(0, m_iVelocity, m_dFreq), MathUtils.lengthToCount(Convert.ToDouble(m_numTdEnd.Value), m_iVelocity, m_dFreq), dMa);
            if (m_chbFiltrLowpass.Checked)
            {
                m_mathAnalyzer.applyLowpassFilter(true);
            }
            if (m_chbFiltrHipass.Checked)
            {
				m_mathAnalyzer.applyHipassFilter(true);
            }
            IEnumerator iter = null;
            // With the integrator on, the integrated result is read; otherwise the filtered signal
            // is read.
            if (m_chbIntegrator.Checked)
            {
                m_mathAnalyzer.integrate();
                iter = m_mathAnalyzer.enumerateCalculated();
            }
            else
            {
                iter = m_mathAnalyzer.enumerateFiltered();
            }
            ArrayList vsmValues = new ArrayList();

            iter.Reset();
            while (iter.MoveNext())
            {
                vsmValues.Add(iter.Current);
            }
            double[] arrResult = vsmValues.ToArray(typeof(double)) as double[];
			return arrResult;
        }

        /// <summary>
        /// Если выбран файл, то устанвливаем контролы в соответсвующее состояние.
        /// </summary>
        /// <param name="bFileOpened">Открыт ли файл.</param>
        private void setParamsEnabled(bool bFileOpened)
        {
            // The integrator, both filters and the gain checkbox are enabled and disabled
            // together.
            m_chbIntegrator.Enabled = bFileOpened;
            m_chbFiltrLowpass.Enabled = bFileOpened;
            m_chbFiltrHipass.Enabled = bFileOpened;
            m_chbExpKoef.Enabled = bFileOpened;
        }

        /// <summary>
        /// Кнопка -
        /// </summary>
        private void m_btMaMinus_Click(object sender, System.EventArgs e)
        {
            // TrackBar.Value throws outside Minimum..Maximum, hence the guard. Changing Value
            // raises ValueChanged, which redraws and notifies.
            if (m_trackBar.Value > m_trackBar.Minimum)
            {
                m_trackBar.Value--;
            }
        }

        /// <summary>
        /// Кнопка +
        /// </summary>
        private void m_btMaPlus_Click(object sender, System.EventArgs e)
        {
            if (m_trackBar.Value < m_trackBar.Maximum)
            {
                // Same guard at the upper end.
                m_trackBar.Value++;
            }
        }

        /// <summary>
        /// Выбор коеффициента усиления.
        /// </summary>
        private void m_trackBar_ValueChanged(object sender, System.EventArgs e)
        {
            // Updates the label, recomputes the flank display in signal view, then notifies
            // observers of the new gain.
            m_lbMa.Text = m_trackBar.Value.ToString();
            if (!m_rbtSpectr.Checked)
            {
                if (m_rbtFlank.Checked)
                {
                    //если ф.у то надо просчитать его заново
                    repaintFlankAmplifierSignal();
                }
            }
            changeModeWork(ModeWorkArg.MODE_MA_CHANGED, null);
        }

        /// <summary>
        /// Закрытие приложения.
        /// </summary>
        private void m_miExit_Click(object sender, System.EventArgs e)
        {
			string strMessage = "Приложение будет закрыто. Вы уверены?";
			string strCaption = "Закрытие программы";
			MessageBoxButtons buttons = MessageBoxButtons.YesNo;
			
			// The default button is No. Close raises FormClosing, which stops the worker and saves
			// settings.
			if (MessageBox.Show(strMessage, strCaption, buttons, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button2) == DialogResult.Yes)
			{
				Close();
			}
		}

        /// <summary>
        /// Изменение конечной длины участка.
        /// </summary>
        private void m_numTdEnd_ValueChanged(object sender, System.EventArgs e)
        {
            // Sends the current high-pass event again so observers recompute with the new end
            // length.
            m_chbFiltrHipass_CheckedChanged(sender, e);
        }

        /// <summary>
        /// Выбор папки с файлами.
        /// </summary>
        private void m_miOpenFolder_Click(object sender, System.EventArgs e)
        {
            // The dialog starts in the last folder only if it still exists.
            if (Directory.Exists(m_strLastFolder))
            {
                m_folderBrowserDialog.SelectedPath = m_strLastFolder;
            }

            if (m_folderBrowserDialog.ShowDialog() == DialogResult.OK)
            {
                m_strLastFolder = m_folderBrowserDialog.SelectedPath;
                fillFolderList(m_strLastFolder);
                m_miCloseFolder.Enabled = true;
            }
        }

        /// <summary>
        /// Заполняем список всеми загруженными файлами.
        /// </summary>
        /// <param name="strFolderName">Имя папки с файлами.</param>
        private void fillFolderList(string strFolderName)
        {
            // Reads every .wav and .txt file to check that it is valid, and lists only the files
            // that read successfully.
            m_vFolderFiles.Clear();
            m_lbFolder.Items.Clear();
            // Hit-label text is saved now and restored at the end, because opening files during
            // the scan can change it.
            string oldNum = m_lbHitNum1.Text;
            DirectoryInfo dir = new DirectoryInfo(strFolderName);
            FileInfo[] files = dir.GetFiles();
            m_ardSignal = new double[SIGNAL_LENGTH];
            FileInfo file;
            string strDate;
            for (int i = 0; i <files.Length; i++)
            {
                file = files[i];
                if (file.Extension == FILE_EXT_WAV)
                {
                    // Each read overwrites the shared signal, size, channel, frequency and average
                    // fields, so after the loop they describe the last file read, not the one
                    // shown.
                    if (readWavFile(file.FullName, out m_ardSignal, out m_ardSignal2,
                            out m_iSignalSize, out m_iNumOfChannels, out m_dFreq, out strDate,
                            out m_ardAverageSignal1, out m_ardAverageSignal2, out m_ardAverageSignal3))
                    {
                        m_vFolderFiles.Add(file);
                    }
                }
                else if (file.Extension == FILE_EXT_TXT)
                {
                    if (readTxtFile(file.FullName, m_ardSignal, SIGNAL_LENGTH, out strDate))
                    {
                        m_vFolderFiles.Add(file);
                    }
                }
            }
            // The scan buffer is dropped; state is rebuilt by opening the first listed file below.
            m_ardSignal = null;

            int iCount = m_vFolderFiles.Count;
            for (int i = 0; i < iCount; i++)
            {
                m_lbFolder.Items.Add(((FileInfo)m_vFolderFiles[i]).Name);
            }
            if (iCount > 0)
            {
                m_lbFolder.Visible = true;
                m_lbFolder.SelectedIndex = 0;
                // Opens the first valid file directly.
                m_lbFolder_SelectedIndexChanged(null, null);
            }

            for (int i = 0; i < m_arlbHitNums.Length; i++)
            {
                // Only the label text is restored; the Tag values that updateHitNum counts from
                // are left unchanged.
                m_arlbHitNums[i].Text = oldNum;
            }
        }

        /// <summary>
        /// Закрыть файл.
        /// </summary>
        private void m_miCloseFile_Click(object sender, System.EventArgs e)
        {
            // Clears the file state first, then redraws empty axes for the current view.
            fireCloseFile();
            paintEmptyGraph();
        }

        /// <summary>
        /// Закрыть все файлы в папке.
        /// </summary>
        private void m_miCloseFolder_Click(object sender, System.EventArgs e)
        {
            // Only hides the list; m_vFolderFiles keeps its entries.
            m_lbFolder.Visible = false;
            m_miCloseFolder.Enabled = false;
        }

        /// <summary>
        /// При выборе файла из списка - отображаем его.
        /// </summary>
        private void m_lbFolder_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            // SelectedIndex must point into m_vFolderFiles; -1 or a stale index would throw.
            openFile(((FileInfo)m_vFolderFiles[m_lbFolder.SelectedIndex]).FullName);
        }

        /// <summary>
        /// Закрывает текущий файл и делает неактивным контролы
        /// </summary>
        private void fireCloseFile()
        {
            // Drops all signals and analyzers and disables the file-dependent menus. Clearing
            // m_strFileName also stops m_rbtHand_CheckedChanged from reopening a file.
            m_ardSignal = null;
            m_ardSignal2 = null;
            m_mathAnalyzer = null;
            for (int i = 0; i < m_arThreeMathAnalyzer.Length; i++)
            {
                m_arThreeMathAnalyzer[i] = null;
            }
            m_strFileName = null;
            m_slbOpenFile.Text = "";
            m_bFileOpened = false;
            m_miCloseFile.Enabled = false;
            m_miDeleteFile.Enabled = false;
            m_bAverageMode = false;
            m_miReport.Enabled = false;
            m_chbAllGraph.Enabled = false;
        }
        
        /// <summary>
        /// Включен режим "Hummer"
        /// </summary>
        private void m_rbtHummer_CheckedChanged(object sender, EventArgs e)
        {
            // Acts only when this button becomes checked, because CheckedChanged also fires on
            // uncheck.
            if(m_rbtHummer.Checked)
                changeModeWork(ModeWorkArg.MODE_HUMMER_EVENT, null);
        }
        
        /// <summary>
        /// Удаляет текущий файл
        /// </summary>
		private void m_miDeleteFile_Click(object sender, System.EventArgs e)
		{
			string strMessage = "Файл " + m_strFileName + " будет удален. Вы уверены?";
			string strCaption = "Удаление файла";
			MessageBoxButtons buttons = MessageBoxButtons.YesNo;
			
			// The default button is No.
			if (MessageBox.Show(strMessage, strCaption, buttons, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button2) == DialogResult.Yes)
			{
				try
				{
                    // If Delete throws, fireDeleteFile is skipped, so the history and the list
                    // stay unchanged.
                    File.Delete(m_strFileName);
                    fireDeleteFile();
				}
				catch (Exception ex)
				{
					MessageBox.Show(ex.Message, "Ошибка", MessageBoxButtons.OK, MessageBoxIcon.Error);
				}
			}
		}

        /// <summary>
        /// Соотвественно удаляет файл и его логические меню
        /// </summary>
        private void fireDeleteFile()
        {
            // The history entry is removed and the menu rebuilt whether or not the folder list is
            // shown.
            m_vEarlierFilesOpened.remove(m_strFileName);
            createFilesMenu();
            if (m_lbFolder.Visible)
            {
                // The handler is detached so that removing, refilling and reselecting do not open
                // files through the event; the file is opened once, explicitly, below.
                m_lbFolder.SelectedIndexChanged -= new EventHandler(m_lbFolder_SelectedIndexChanged);
                int iSelectedIdx = m_lbFolder.SelectedIndex;
                // The deleted file is taken to be the selected entry in the folder list.
                m_vFolderFiles.RemoveAt(iSelectedIdx);
                if (m_vFolderFiles.Count == 0)
                {
                    m_lbFolder.Visible = false;
                    fireCloseFile();
                    paintEmptyGraph();
                }
                else
                {
                    // The list is rebuilt from disk, so the deleted file is gone. The selection
                    // moves up one row; for example, deleting row 3 selects row 2, and deleting
                    // row 0 selects the new row 0.
                    fillFolderList(m_strLastFolder);
                    if (iSelectedIdx > 0)
                    {
                        iSelectedIdx--;
                    }
                    m_lbFolder.SelectedIndex = iSelectedIdx;
                    m_lbFolder_SelectedIndexChanged(null, null);
                }
                // Reattaching with a new delegate matches the one removed above, because delegates
                // to the same method on the same object compare equal.
                m_lbFolder.SelectedIndexChanged += new EventHandler(m_lbFolder_SelectedIndexChanged);
            }
            else
            {
                fireCloseFile();
                paintEmptyGraph();
            }
        }

        /// <summary>
        /// рисует пустую таблицу
        /// </summary>
        private void paintEmptyGraph()
        {
            // Resets every pane to an empty graph titled for the current spectrum/signal view and
            // removes any second Y axis.
            MasterPane masterPane = m_zedSignal1.MasterPane;
            foreach (GraphPane pane in masterPane.PaneList)
            {
                pane.CurveList.Clear();
                if (pane.YAxisList.Count == 2)
                {
                    pane.YAxisList.RemoveAt(1);
                }
                if (m_rbtSpectr.Checked)
                {
                    pane.Title.Text = "Спектр";
                    pane.XAxis.Title.Text = "Частота, Гц";
                    pane.YAxis.Title.Text = "Спектр";
                    // The Y title takes the X title's colour, which undoes any colour it was
                    // given.
                    pane.YAxis.Title.FontSpec.FontColor = pane.XAxis.Title.FontSpec.FontColor;
                }
                else
                {
                    pane.Title.Text = "Сигнал";
                    pane.XAxis.Title.Text = "Длина, м";
                    pane.YAxis.Title.Text = "мм/с";
                    pane.YAxis.Title.FontSpec.FontColor = pane.XAxis.Title.FontSpec.FontColor;
                }
            }
            // AxisChange recomputes the scales for the empty curves; Invalidate repaints.
            m_zedSignal1.AxisChange();
            m_zedSignal1.Invalidate();

            // Removing a handler that is not attached does nothing, so both removals are harmless
            // whichever menu was active.
            m_zedSignal1.ContextMenuBuilder -= new ZedGraphControl.ContextMenuBuilderEventHandler(signalContextMenuBuilder);
            m_zedSignal1.ContextMenuBuilder -= new ZedGraphControl.ContextMenuBuilderEventHandler(spectrContextMenuBuilder);
            m_zedSignal1.ContextMenuBuilder += new ZedGraphControl.ContextMenuBuilderEventHandler(dummyContextMenuBuilder);
        }

        private void m_rbtNoUse_CheckedChanged(object sender, EventArgs e)
        {
            // Acts only when the button becomes checked.
            if (m_rbtNoUse.Checked)
                notifyObservers(new ModeWorkArg(ModeWorkArg.MODE_NO_SENSOR_EVENT, null));
        }

        private void m_rbtSpectr_CheckedChanged(object sender, EventArgs e)
        {
            // Fires on both check and uncheck, so the spectrum and signal events alternate with
            // the button state.
            if (m_rbtSpectr.Checked)
                changeModeWork(ModeWorkArg.MODE_SPECTR_EVENT, null);
            else
                changeModeWork(ModeWorkArg.MODE_SIGNAL_EVENT, null);
        }

        /// <summary>
        /// перересовка графика при нажатии на вкладку "Файловый анализ"
        /// </summary>
        private void m_tabContrl_Click(object sender, EventArgs e)
        {
            // Forces the tab page and graph to recompute and repaint when the tab is clicked.
            m_tpFile.Refresh();
            m_zedSignal1.AxisChange();
            m_zedSignal1.Invalidate();
        }

        ///<summary>
        ///показ полного экрана
        ///</summary>
        private void m_chbFullScreen_CheckedChanged(object sender, EventArgs e)
        {
            // Full screen hides the status strip and the border; in both states the window ends up
            // maximized.
            if (m_chbFullScreen.Checked)
            {
                m_statusStrip.Visible = false;
                FormBorderStyle = FormBorderStyle.None;
            }
            else
            {
                m_statusStrip.Visible = true;
                FormBorderStyle = FormBorderStyle.Sizable;
            }
            WindowState = FormWindowState.Maximized;
        }

        ///<summary>
        ///изменяет скорость
        ///</summary>
        private void m_numVelocity_ValueChanged(object sender, EventArgs e)
        {
            int iSelected;
            // Each velocity control's Tag holds its index in m_arnumVelocities, and the changed
            // control's value becomes the shared velocity.
            iSelected = (int)((NumericUpDown)sender).Tag;
            m_iVelocity = (int)m_arnumVelocities[iSelected].Value;
            for (int i = 0; i < m_arnumVelocities.Length; i++)
            {
                // The handler is detached while copying the value into every control, so setting
                // Value does not call this method again.
                m_arnumVelocities[i].ValueChanged -= new EventHandler(m_numVelocity_ValueChanged);
                m_arnumVelocities[i].Value = m_iVelocity;
                m_arnumVelocities[i].ValueChanged += new EventHandler(m_numVelocity_ValueChanged);
            }
            if (m_bFileOpened)
            {
                // Reopens the current file so it is recomputed with the new velocity.
                fireOpenFile(m_strFileName);
            }
        }
	}
}
