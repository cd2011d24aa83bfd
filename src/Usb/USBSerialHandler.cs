/*
 * Holds the single connection to the USB device with fixed vendor and product IDs. open finds and
 * opens it and attaches a reader on endpoint 2 and a writer on endpoint 1. runCommand passes both
 * to a command object from CommandFactory, and close releases them. getInstance shares one
 * instance, so every caller works on the same device, reader and writer, and open must come before
 * runCommand.
 */
using LibUsbDotNet.Main;
using LibUsbDotNet;

namespace Spectr3NotebookTape.Usb
{
    class USBSerialHandler
    {
        private const int VID_SPECTR = 1003;
        private const int PID_SPECTR = 6;
        
        /// <summary>
        /// Finder built once from the IDs and reused by each open.
        /// </summary>
        private static UsbDeviceFinder USB_UID = new UsbDeviceFinder(VID_SPECTR, PID_SPECTR);
        private UsbDevice m_usbDevice;
        private USBSerialWriter m_serialWriter;
        private USBSerialReader m_serialReader;        
        private ICommand m_currentCommand;

        private USBSerialHandler()
        {
        }

        /// <summary>
        /// Private constructor plus this eager static field make it the only instance of the class.
        /// </summary>
        private static USBSerialHandler m_instance = new USBSerialHandler();
        public static USBSerialHandler getInstance()
        {
            return m_instance;
        }

        private void initialize()
        {
            DebugLogger.log("init");
            // Дополнительные проверки, чтобы можно было повторно апускать open
            if (m_usbDevice != null)
            {
                if (m_serialReader != null)
                {
                    m_serialReader.close();                    
                }

                m_serialReader = null;
                if (m_serialWriter != null)
                {
                    m_serialWriter.close();
                }

                m_serialWriter = null;
                m_usbDevice.Close();
                m_usbDevice = null;
            }

            m_usbDevice = UsbDevice.OpenUsbDevice(USB_UID);
            if (m_usbDevice == null)
            {
                // When no device matches, every connection field is null at this point and the
                // exception propagates out of open.
                throw new SerialDriverException("Device with vid/pid = " + VID_SPECTR + "/" + PID_SPECTR + " was not found.",
                    true);
            }

            m_serialReader = new USBSerialReader(m_usbDevice, ReadEndpointID.Ep02);
            m_serialWriter = new USBSerialWriter(m_usbDevice, WriteEndpointID.Ep01);
        }
                
        public void open()
        {
            initialize();
        }

        public void close()
        {
            if (m_usbDevice != null)
            {                
                m_serialReader.close();
                m_serialReader = null;
                m_serialWriter.close();
                m_serialWriter = null;
                m_usbDevice.Close();
                m_usbDevice = null;
            }
        }

        public E_Status runCommand(E_Command command, byte[] arData)
        {            
            // Stored so getLastCommandError reports on the most recent command; a command object
            // is fetched from the factory on each call.
            m_currentCommand = CommandFactory.getCommand(command);

            return m_currentCommand.run(m_serialWriter, m_serialReader, arData);
        }

        public string getLastCommandError()
        {
            return m_currentCommand.getErrorMessage();
        }
    }
}
