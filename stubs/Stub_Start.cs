/* 用编程器设备替身启动程序: 替换DeviceList.Local后运行Program.Main */
using System;

namespace DRALANO.Stub
{
    static class Stub_Start
    {
        [STAThread]
        static void Main()
        {
            new Device_Stub_List(new Device_Stub()).Install();
            typeof(Form_Main).Assembly.EntryPoint.Invoke(null, null);
        }
    }
}
