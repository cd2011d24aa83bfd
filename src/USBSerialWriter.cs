/*
 * Writes to one USB endpoint through LibUsbDotNet and returns the library error code as an int,
 * where ErrorCode.None means success. A failed write resets the endpoint before the code is
 * returned. close only drops the writer without flushing, so later writes throw
 * NullReferenceException.
 */
using LibUsbDotNet;
using LibUsbDotNet.Main;

internal class USBSerialWriter : ISerialWriter
{
	private UsbEndpointWriter m_writer;
	private UsbDevice m_device;

	public USBSerialWriter(UsbDevice device, WriteEndpointID id) {
		m_device = device;
		m_writer = device.OpenEndpointWriter(id);
	}

	public int write(byte[] buffer, int timeout, out int transferLength) {
        ErrorCode trans = m_writer.Write(buffer, timeout, out transferLength);
        if (trans != ErrorCode.None) { 
            m_writer.Reset();
        }
        return (int)trans;
    }

    public int write(byte[] buffer, int offset, int count, int timeout, out int transferLength)
    {
        ErrorCode trans = m_writer.Write(buffer, offset, count, timeout, out transferLength);
        if (trans != ErrorCode.None) {
            m_writer.Reset();
        }
        return (int)trans;
    }

	public void close() {
		m_writer = null;
	}
}
