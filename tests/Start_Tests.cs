using System.Windows.Forms;
using DRALANO.Stub;
using Xunit;

namespace DRALANO.Tests
{
    public class Start_Tests
    {
        [Fact]
        public void Start_Connects_And_Shows_Device_Options()
        {
            Device_Stub device = new Device_Stub();
            new Device_Stub_List(device).Install();
            Main_Window w = new Main_Window();
            Assert.Contains("设备已连接!", w.Info);
            Assert.Contains("编程器固件版本:2.0.7", w.Info);
            Assert.True(w.Get<CheckBox>("checkBox1").Checked);
            Assert.False(w.Get<CheckBox>("checkBox2").Checked);
            Assert.True(w.Get<CheckBox>("checkBox3").Checked);
            Assert.True(w.Get<RadioButton>("radioButton2").Checked);
        }
    }
}
