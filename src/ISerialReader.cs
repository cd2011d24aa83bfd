/*
 * Reads into a whole buffer or a slice of it within a timeout, reporting the bytes transferred.
 */
using LibUsbDotNet;
using LibUsbDotNet.Main;

public interface ISerialReader
{
    int read(byte[] buffer, int timeout, out int transferLength);

    int read(byte[] buffer, int offset, int count, int timeout, out int transferLength);

    void close();
}
