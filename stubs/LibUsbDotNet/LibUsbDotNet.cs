// Стенд-ин библиотеки LibUsbDotNet: только те члены, которые вызывают USBSerialHandler,
// USBSerialReader и USBSerialWriter. Настоящего USB здесь нет: за UsbDevice стоит
// стенд-ин прибора Спектр-3 (Spectr3Device.cs).
using System;
using LibUsbDotNet.Main;

namespace LibUsbDotNet.Main
{
    /// <summary>Код завершения передачи; CommandFactory считает ошибкой всё, кроме None.</summary>
    public enum ErrorCode
    {
        None = 0,
        InvalidParam = -2,
        DeviceNotOpen = -4,
        IoTimedOut = -7,
    }

    public enum ReadEndpointID : byte
    {
        Ep02 = 0x82,
    }

    public enum WriteEndpointID : byte
    {
        Ep01 = 0x01,
    }

    public class UsbDeviceFinder
    {
        public UsbDeviceFinder(int vid, int pid)
        {
            Vid = vid;
            Pid = pid;
        }

        public int Vid { get; private set; }

        public int Pid { get; private set; }
    }
}

namespace LibUsbDotNet
{
    public class UsbDevice
    {
        private readonly Spectr3Device m_device;

        private UsbDevice(Spectr3Device device)
        {
            m_device = device;
        }

        /// <summary>Открывает прибор; null, если его нет (как у настоящей библиотеки).</summary>
        public static UsbDevice OpenUsbDevice(UsbDeviceFinder finder)
        {
            Spectr3Device device = finder == null ? null : Spectr3Device.open(finder.Vid, finder.Pid);
            return device == null ? null : new UsbDevice(device);
        }

        public UsbEndpointReader OpenEndpointReader(ReadEndpointID readEndpointID)
        {
            // The endpoint ID is ignored here: every reader, like every writer, talks to the same
            // Spectr3Device, unlike LibUsbDotNet, which opens the endpoint that is named.
            return new UsbEndpointReader(m_device);
        }

        public UsbEndpointWriter OpenEndpointWriter(WriteEndpointID writeEndpointID)
        {
            return new UsbEndpointWriter(m_device);
        }

        public bool Close()
        {
            m_device.close();
            return true;
        }
    }

    public class UsbEndpointReader
    {
        private readonly Spectr3Device m_device;

        internal UsbEndpointReader(Spectr3Device device)
        {
            m_device = device;
        }

        public ErrorCode Read(byte[] buffer, int timeout, out int transferLength)
        {
            return Read(buffer, 0, buffer == null ? 0 : buffer.Length, timeout, out transferLength);
        }

        public ErrorCode Read(byte[] buffer, int offset, int count, int timeout, out int transferLength)
        {
            // The timeout is ignored: with no answer queued this returns IoTimedOut at once, where
            // LibUsbDotNet waits up to timeout milliseconds.
            return m_device.read(buffer, offset, count, out transferLength);
        }

        /// <summary>Сброс конечной точки: несчитанный ответ теряется.</summary>
        public bool Reset()
        {
            m_device.flush();
            return true;
        }

        public bool ReadFlush()
        {
            m_device.flush();
            return true;
        }
    }

    public class UsbEndpointWriter
    {
        private readonly Spectr3Device m_device;

        internal UsbEndpointWriter(Spectr3Device device)
        {
            m_device = device;
        }

        public ErrorCode Write(byte[] buffer, int timeout, out int transferLength)
        {
            return Write(buffer, 0, buffer == null ? 0 : buffer.Length, timeout, out transferLength);
        }

        public ErrorCode Write(byte[] buffer, int offset, int count, int timeout, out int transferLength)
        {
            return m_device.write(buffer, offset, count, out transferLength);
        }

        public bool Reset()
        {
            // Does nothing in this stub, while LibUsbDotNet resets the endpoint.
            return true;
        }
    }
}
