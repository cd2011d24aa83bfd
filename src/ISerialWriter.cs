/*
 * Writes a whole buffer or a slice of it within a timeout, reporting the bytes transferred.
 */
using LibUsbDotNet;
using LibUsbDotNet.Main;

public interface ISerialWriter
{
    int write(byte[] buffer, int timeout, out int transferLength);

    int write(byte[] buffer, int offset, int count, int timeout, out int transferLength);

    void close();
}
