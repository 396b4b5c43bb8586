/*
 * Keeps one HidSharp stream to the programmer, which is located by fixed vendor and product IDs.
 * Find_Device must succeed before WriteReport or ReadReport are used. Both of those turn any
 * exception into false, including a read timeout or a stream that was never opened. Find_Device
 * closes any earlier stream first, so calling it again reconnects.
 */
using HidSharp;

namespace DRALANO
{
    /* USB HID编程器通讯, 报告为65字节, 第0字节为报告ID */
    public class Hid
    {
        public const int vendor_id = 0x0483;
        public const int product_id = 0x5750;

        private HidStream hid_stream;
        /* 打开编程器设备 */
        public bool Find_Device()
        {
            CloseDevice();
            HidDevice device = DeviceList.Local.GetHidDeviceOrNull(vendor_id, product_id);
            if (device == null || device.TryOpen(out hid_stream) == false)
            {
                return false;
            }
            // A read waits at most 3 seconds. If the device sends no reply in that time,
            // ReadReport returns false.
            hid_stream.ReadTimeout = 3000;
            return true;
        }
        /* 发送一个输出报告 */
        public bool WriteReport(byte[] buf)
        {
            try
            {
                hid_stream.Write(buf, 0, buf.Length);
                return true;
            }
            catch
            {
                return false;
            }
        }
        /* 读取一个输入报告, 超时返回false */
        public bool ReadReport(byte[] buf)
        {
            try
            {
                // A read that returns zero bytes also counts as a failure.
                return hid_stream.Read(buf, 0, buf.Length) > 0;
            }
            catch
            {
                return false;
            }
        }

        public void CloseDevice()
        {
            if (hid_stream != null)
            {
                hid_stream.Close();
                hid_stream = null;
            }
        }
    }
}
