using System;

/**
 * Фабрика для формирования комманда на бетон.
 **/
public class CommandFactory {
	//Длина данных, считанных с Бетона
	public const int DATA_LENGTH = 6144;
	/// <summary>
	/// Twice DATA_LENGTH: 6144 * 2 = 12288 bytes per data read. This must fit in the 16000-byte
	/// receive buffer.
	/// </summary>
	public const int DATA_LENGTH_DOUBLE = 12288;
    /// <summary>
    /// These buffers are static and shared by every command, so commands must not run concurrently.
    /// Received bytes stay valid only until the next command.
    /// </summary>
    private static byte[] m_dataBufRx = new byte[16000];
	private static byte[] m_dataBufTx = new byte[16];

	//сообщение об ошибке, будет выдано вызвавшему метод
	private static string m_strErrorMessage;


    /**
	 * Статический метод для создания комманд бетону
	 */
	public static ICommand getCommand( E_Command command ) {
		// Any other command value yields null.
		if ( E_Command.EC_READ_STATUS == command ) {
			return new ReadStatusCommand();
		}
		else if ( E_Command.EC_READ_DATA == command ) {
			return new ReadDataCommand();
		}
		else if ( E_Command.EC_CONFIG_CHANNELS == command ) {
			return new ConfigChannelsCommand();
		}
		else {
			return null;
		}
	}

	/**
	 * Формирование запросов
	 */
	private static int formCommandRequest( byte[] buffer, E_Command command ) {
		// The request is the command byte followed by its bitwise complement, e.g. 1 followed by
		// 0xFE. The return value is the request length.
		buffer[0] = (byte) command;
		buffer[1] = (byte) ~command;
		return 2;
	}


	/**
	 * Транзакция: запись-чтение
	 */
	private static bool commandTransaction( byte[] writeBuffer, int count, byte[] readBuffer, int bytesRead, int offset, ISerialWriter writer, ISerialReader reader ) {
		// Also receives the count of bytes read.
		int iWrittenBytes;
		int iRetCode;

        // A nonzero code from either the write or the read ends the transaction with false and a
        // logged message. On success, bytesRead bytes land in readBuffer at offset.
        iRetCode = writer.write( writeBuffer, 0, count, 2000, out iWrittenBytes );
		if ( iRetCode != 0 ) {
			m_strErrorMessage = "Ошибка при записи: " + iRetCode;
            DebugLogger.log(m_strErrorMessage);
            return false;
		}

		//Пауза
		System.Threading.Thread.Sleep( 50 );

		iRetCode = reader.read( readBuffer, offset, bytesRead, 4000, out iWrittenBytes );
		if ( iRetCode != 0 ) {
			m_strErrorMessage = "Ошибка при чтении: " + iRetCode;
            DebugLogger.log(m_strErrorMessage);
            return false;
		}

		// Single-byte replies such as status are not logged.
		if ( iWrittenBytes > 1 ) {
            DebugLogger.log("Приняли посылку в " + iWrittenBytes + " байт");
		}

		return true;
	}

	/**
	 * Проверить является ли принятый символ признаком статуса
	 */
	private static bool isCommandStatus( byte data ) {
		return true;
	}

	//---------------------------------Внутренние реализации ICommand----------------------------

	/**
	 * Команда "читать статус со сканктрона", слово состояния бетона:
	 * 0 - нет данных (если FIFO пусто)
	 * 1 - есть данные в FIFO (если FIFO не пусто)
	 */
	private class ReadStatusCommand: ICommand {

		/// <summary>
		/// Sends the single byte 0. A reply byte of 0 means no data, 1 means data ready, and
		/// anything else is an error.
		/// </summary>
		public E_Status run( ISerialWriter writer, ISerialReader reader, byte[] arData ) {
			// Cleared first so a success does not report an earlier failure.
			CommandFactory.m_strErrorMessage = "";
			CommandFactory.m_dataBufTx[0] = 0; //команда 
            if (CommandFactory.commandTransaction(CommandFactory.m_dataBufTx, 1, CommandFactory.m_dataBufRx, 1, 0, writer, reader)) {
				if ( CommandFactory.m_dataBufRx[0] == 0 ) {
					return E_Status.ES_NO_DATA;
				}
                else if (CommandFactory.m_dataBufRx[0] == 1)
                {
					return E_Status.ES_DATA_READY;
                }
                else
                {
					CommandFactory.m_strErrorMessage = "Неверный формат данных.";
                    return E_Status.ES_ERROR;
				}
			}
			else {
				return E_Status.ES_ERROR;
			}
		}

		public string getErrorMessage() {
			return CommandFactory.m_strErrorMessage;
		}
	}

	/**
	 * Команда "считать данные".
	 */
	private class ReadDataCommand: ICommand {

		public E_Status run( ISerialWriter writer, ISerialReader reader, byte[] arData ) {
			CommandFactory.m_strErrorMessage = "";
			CommandFactory.m_dataBufTx[0] = 1; //команда 
            if (CommandFactory.commandTransaction(CommandFactory.m_dataBufTx, 1, CommandFactory.m_dataBufRx, CommandFactory.DATA_LENGTH_DOUBLE, 0, writer, reader))
            {
                // arData must hold at least 12288 bytes, otherwise Array.Copy throws.
                System.Array.Copy(CommandFactory.m_dataBufRx, 0, arData, 0, DATA_LENGTH_DOUBLE);
				return E_Status.ES_DATA_READED;
			}
			else {
				return E_Status.ES_ERROR;
			}
		}

        public string getErrorMessage()
        {
			return CommandFactory.m_strErrorMessage;
		}
	}

	/**
	 * Команда "сконфигурировать каналы"
	 * 0000 0000 - все 4 БПФ с удалением постоянной составлюящей.
	 * 0100 - обход 0-15: направить на выход сигнал с 0-го канала, обход 16-31 направить на выход сигнал с 1-го
	 * 0000 1000 - обход 0-15: направить на выход сигнал с 0-го канала, обход 16-31 удалить постоянную составлюящую
	 * 0000 1101 - сигнал с 0-го канала без обработки, обход 0-15 и 16-31 без обработки.
	 */
	private class ConfigChannelsCommand: ICommand {
		public E_Status run( ISerialWriter writer, ISerialReader reader, byte[] arData ) {
			CommandFactory.m_strErrorMessage = "";
			CommandFactory.m_dataBufTx[0] = 2; //команда
			// arData[0] carries the configuration byte, so arData needs at least one element.
			CommandFactory.m_dataBufTx[1] = arData[0]; //параметры. Косячно для EZ-USB.

			if ( CommandFactory.commandTransaction( CommandFactory.m_dataBufTx, 2, CommandFactory.m_dataBufRx, 1, 0, writer, reader ) ) {
				// The device confirms the configuration with the byte 3.
				if ( CommandFactory.m_dataBufRx[0] == 3 ) {
					return E_Status.ES_CONFIG_OK;
				}
				else {
					CommandFactory.m_strErrorMessage = "Неверный формат данных.";
					return E_Status.ES_ERROR;
				}
			}
			else {
				return E_Status.ES_ERROR;
			}
		}

		public string getErrorMessage() {
            return CommandFactory.m_strErrorMessage;
		}
	}
}
