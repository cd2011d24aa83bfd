/*
 * Reads from one USB endpoint through LibUsbDotNet and returns the library error code as an int,
 * where ErrorCode.None means success. A failed read resets the endpoint before the code is
 * returned. close flushes pending data and drops the reader, so later reads throw
 * NullReferenceException.
 */
using LibUsbDotNet;
using LibUsbDotNet.Main;

internal class USBSerialReader : ISerialReader
{

	private UsbEndpointReader m_reader;
	private UsbDevice m_device;

	public USBSerialReader(UsbDevice device, ReadEndpointID id) {
		m_device = device;
		m_reader = device.OpenEndpointReader(id);
	}

	public int read(byte[] buffer, int timeout, out int transferLength) {
        ErrorCode trans = m_reader.Read(buffer, timeout, out transferLength);
        if (trans != ErrorCode.None) {
            m_reader.Reset();
        }
        return (int)trans;
    }

    public int read(byte[] buffer, int offset, int count, int timeout, out int transferLength)
    {
        ErrorCode trans = m_reader.Read(buffer, offset, count, timeout, out transferLength);
        if (trans != ErrorCode.None) {
            m_reader.Reset();
        }
        return (int)trans;
    }

    public void close() {
        m_reader.ReadFlush();
        m_reader = null;
    }
}
