/*
 * 编程器设备替身(stand-in): 本机无法连接真实的USB编程器,
 * 此HidSharp设备在进程内按Form_Main的通讯协议应答, 并保存收到的信息和数据.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Threading;
using HidSharp;

namespace DRALANO.Stub
{
    public class Device_Stub : HidDevice
    {
        public const string start_pass_word = "12345678";     /* 初始密码 */
        public const uint start_setup_option = 0x01000005;    /* 初始编程选项: 检测芯片,写入数据,快速 */

        public byte[] pass_word = Encoding.ASCII.GetBytes(start_pass_word);
        public uint setup_option = start_setup_option;
        public uint cnt_val = 0;
        public uint max_val = 0;

        public byte[] code_buf = new byte[65536];       /* CMD_CODE_DATA 收到的代码 */
        public byte[] sd_buf = new byte[65536];         /* CMD_SD_DATA 收到的代码 */
        public byte[] firmware_buf = new byte[65536];   /* CMD_UPDATA_DATA 收到的固件 */
        public Dictionary<byte, byte[]> last_cmd = new Dictionary<byte, byte[]>();    /* 每条命令最后收到的报告 */

        private bool updata_start = false;

        public override string DevicePath { get { return "stub"; } }
        public override int VendorID { get { return Hid.vendor_id; } }
        public override int ProductID { get { return Hid.product_id; } }
        public override int ReleaseNumberBcd { get { return 0x0207; } }
        public override string GetFileSystemName() { return DevicePath; }
        public override string GetFriendlyName() { return "SMP-1"; }
        public override int GetMaxInputReportLength() { return 65; }
        public override int GetMaxOutputReportLength() { return 65; }
        public override int GetMaxFeatureReportLength() { return 0; }

        protected override DeviceStream OpenDeviceDirectly(OpenConfiguration openConfig)
        {
            return new Stub_Stream(this);
        }
        /* 处理一条命令, 返回应答报告, 无应答返回null */
        public byte[] Answer(byte[] buf)
        {
            byte[] ack = new byte[65];
            ack[1] = 0x80;  /* CMD_SUCEED */
            last_cmd[buf[1]] = buf;
            switch (buf[1])
            {
                case 0x9E:  /* CMD_GET_SETUP */
                    Put_Uint(ack, 2, setup_option);
                    ack[7] = 2;
                    ack[8] = 0;
                    ack[9] = 7;
                    break;
                case 0x99:  /* CMD_OPTION */
                case 0x9D:  /* CMD_CNT_MAX */
                    if (Check_Pass_Word(buf) == false)
                    {
                        ack[1] = 0x9C;  /* CMD_PASS_WORD */
                    }
                    else if (buf[1] == 0x99)
                    {
                        setup_option = Get_Uint(buf, 10);
                    }
                    else
                    {
                        cnt_val = Get_Uint(buf, 10);
                        max_val = Get_Uint(buf, 14);
                    }
                    break;
                case 0x9C:  /* CMD_PASS_WORD */
                    if (Check_Pass_Word(buf))
                    {
                        Array.Copy(buf, 10, pass_word, 0, 8);
                    }
                    else
                    {
                        ack[1] = 0x81;  /* CMD_FAIL */
                    }
                    break;
                case 0x96:  /* CMD_CODE_DATA */
                    Array.Copy(buf, 4, code_buf, (buf[2] << 8) + buf[3], 32);
                    break;
                case 0xA0:  /* CMD_SD_DATA */
                    Array.Copy(buf, 4, sd_buf, (buf[2] << 8) + buf[3], 32);
                    break;
                case 0x83:  /* CMD_UPDATA_DATA */
                    Array.Copy(buf, 4, firmware_buf, (buf[2] << 8) + buf[3], 32);
                    break;
                case 0x84:  /* CMD_UPDATA_START: 第一次应答CMD_PROGRESS后重启进入升级模式 */
                    if (updata_start)
                    {
                        return null;
                    }
                    updata_start = true;
                    ack[1] = 0x94;
                    break;
                case 0x98:  /* CMD_CODE_END */
                case 0xA2:  /* CMD_SD_END */
                case 0x85:  /* CMD_UPDATA_END */
                    return null;
            }
            return ack;
        }

        private bool Check_Pass_Word(byte[] buf)
        {
            for (int i = 0; i < 8; i++)
            {
                if (buf[i + 2] != pass_word[i])
                {
                    return false;
                }
            }
            return true;
        }

        public static uint Get_Uint(byte[] buf, int index)
        {
            return ((uint)buf[index] << 24) + ((uint)buf[index + 1] << 16) + ((uint)buf[index + 2] << 8) + buf[index + 3];
        }

        private static void Put_Uint(byte[] buf, int index, uint val)
        {
            for (int i = 0; i < 4; i++)
            {
                buf[index + i] = (byte)(val >> (24 - 8 * i));
            }
        }
    }
    /* 替身设备的报告流: 写入即应答, 应答排队等待读取 */
    public class Stub_Stream : HidStream
    {
        private Device_Stub device;
        private Queue<byte[]> acks = new Queue<byte[]>();

        public Stub_Stream(Device_Stub device) : base(device)
        {
            this.device = device;
        }

        public override int ReadTimeout { get; set; } = 3000;
        public override int WriteTimeout { get; set; } = 3000;

        /// <summary>
        /// Unlike a HidSharp stream to real hardware, nothing leaves the process. Answer runs
        /// synchronously inside Write and any reply is queued for the next Read, so a command that
        /// gets no reply leaves the queue empty and the next Read times out.
        /// </summary>
        public override void Write(byte[] buffer, int offset, int count)
        {
            byte[] buf = new byte[65];
            Array.Copy(buffer, offset, buf, 0, Math.Min(count, 65));
            byte[] ack = device.Answer(buf);
            if (ack != null)
            {
                acks.Enqueue(ack);
            }
        }

        public override int Read(byte[] buffer, int offset, int count)
        {
            if (acks.Count == 0)
            {
                Thread.Sleep(ReadTimeout);      /* 设备不应答, 读取超时 */
                throw new TimeoutException();
            }
            count = Math.Min(count, 65);
            Array.Copy(acks.Dequeue(), 0, buffer, offset, count);
            return count;
        }

        public override void GetFeature(byte[] buffer, int offset, int count)
        {
            throw new NotSupportedException();
        }

        public override void SetFeature(byte[] buffer, int offset, int count)
        {
            throw new NotSupportedException();
        }
    }
    /* 替身设备列表, Install()后代替HidSharp的DeviceList.Local */
    public class Device_Stub_List : DeviceList
    {
        private Device[] devices;

        public Device_Stub_List(params Device[] devices)
        {
            this.devices = devices;
        }

        /// <summary>
        /// Unlike HidSharp's own Local list, which enumerates attached hardware, this one always
        /// returns exactly the devices given to the constructor.
        /// </summary>
        public override IEnumerable<Device> GetAllDevices()
        {
            return devices;
        }

        public override bool AreDriversBeingInstalled { get { return false; } }

        public void Install()
        {
            typeof(DeviceList).GetProperty("Local").GetSetMethod(true).Invoke(null, new object[] { this });
        }
    }
}
