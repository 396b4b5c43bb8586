/*
 * xUnit tests on the shared window that cover chip selection, option check boxes, password change,
 * counter values, firmware upgrade and data reading. Each test types into the form's text boxes on
 * the UI thread, then calls a handler or clicks a control. It compares the message boxes shown,
 * the reports the device logged by command byte, and the device's stored password, option word and
 * counts. The constructor restores the device's starting password and reselects SAMSUNG-S3F9444
 * before each test.
 */
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using DRALANO.Stub;
using Xunit;

namespace DRALANO.Tests
{
    /* 芯片型号、编程选项、密码、计数、升级固件与读取数据 */
    public class Option_Tests
    {
        private Main_Window w = Main_Window.Shared;

        public Option_Tests()
        {
            // Password_Update changes the device's password, so it is reset here for every test.
            w.device.pass_word = Encoding.ASCII.GetBytes(Device_Stub.start_pass_word);
            w.device.last_cmd.Clear();
            w.Select_Chip("SAMSUNG-S3F9444");
            // The log is cleared again so the chip-selection reports do not show up in the test's
            // own log.
            w.device.last_cmd.Clear();
        }

        private void Type(string box, string text)
        {
            // Setting Text runs TextChanged handlers, so it is done on the UI thread.
            w.On_Ui(() => w.Get<TextBox>(box).Text = text);
        }

        [Fact]
        public void Chip_Selection_Sends_Chip_Info_And_Saves_It()
        {
            w.Select_Chip("SONIX-SN8P2722");
            // 0x9A is the chip-info report. Bytes 2-5, the big-endian option word at 6-9, and
            // bytes 10-11 are checked.
            byte[] info = w.device.last_cmd[0x9A];
            Assert.Equal(new byte[] { 1, 3, 0x0F, 0xFF }, info.Skip(2).Take(4));     /* SONIX, 类型3, ROM 2K字 */
            Assert.Equal(w.Get<uint>("setup_option"), Device_Stub.Get_Uint(info, 6));
            Assert.Equal(1u, Device_Stub.Get_Uint(info, 6) & 0x03);                      /* 检测芯片开, 芯片查空关 */
            Assert.Equal(new byte[] { 50, 125 }, info.Skip(10).Take(2));
            Assert.Equal("SONIX-SN8P2722", IniFile.Read_Ini("DRALANO", "芯片型号", Path.Combine(Application.StartupPath, "dralano.ini")));
            Assert.Equal("检测芯片", w.Get<CheckBox>("checkBox1").Text);

            w.device.last_cmd.Clear();
            w.Select_Chip("SONIX-SN8P2511");
            // Picking a chip the firmware does not support shows a message, sends nothing, and
            // keeps the previous chip and chip_name.
            Assert.Equal(new[] { "当前固件不支持该芯片" }, w.messages);
            Assert.Empty(w.device.last_cmd);
            Assert.Equal("SONIX-SN8P2722", w.Get<ComboBox>("comboBox_Chip_Type").Text);
            Assert.Equal("SN8P2722", w.Get<string>("chip_name"));
        }

        [Fact]
        public void Option_Click_Needs_The_Right_Password()
        {
            uint before = w.Get<uint>("setup_option");
            Type("textBox_Pass_Word", "");
            w.Click("checkBox4");
            Assert.Equal(new[] { "密码不能为空!" }, w.messages);
            // An empty or wrong password leaves checkBox4 matching bit 0x08 of the option word.
            Assert.Equal((before & 0x08) != 0, w.Get<CheckBox>("checkBox4").Checked);

            Type("textBox_Pass_Word", "wrong");
            w.Click("checkBox4");
            Assert.Equal(new[] { "密码错误!" }, w.messages);
            Assert.Equal((before & 0x08) != 0, w.Get<CheckBox>("checkBox4").Checked);

            Type("textBox_Pass_Word", Device_Stub.start_pass_word);
            w.Click("checkBox4");
            w.Click("radioButton5");
            Assert.Empty(w.messages);
            // Toggling checkBox4 flips bit 0x08, and radioButton5 replaces the top byte with 0x04;
            // for example, 0x01000005 becomes 0x0400000D.
            uint expected = (before & 0x00FFFFFF ^ 0x08) | 0x04000000;
            // The device copy comes from bytes 10-13 of the 0x99 report.
            Assert.Equal(expected, w.device.setup_option);
            Assert.Equal(expected, w.Get<uint>("setup_option"));
            Assert.Equal((expected & 0x08) != 0, w.Get<CheckBox>("checkBox4").Checked);
        }

        [Fact]
        public void Password_Update()
        {
            Type("textBox_Pass_Word", Device_Stub.start_pass_word);
            Type("textBox_New_Pass_Word", "");
            w.Call("button_Renw_Pass_Word_Click", null, null);
            Assert.Equal(new[] { "新密码不能为空!" }, w.messages);

            Type("textBox_Pass_Word", "wrong");
            Type("textBox_New_Pass_Word", "abc");
            w.Call("button_Renw_Pass_Word_Click", null, null);
            // The confirmation box is answered Yes by default, and the wrong old password then
            // makes the update fail.
            Assert.Equal(new[] { "您确定要更新密码?", "更新密码失败" }, w.messages);

            Type("textBox_Pass_Word", Device_Stub.start_pass_word);
            w.Call("button_Renw_Pass_Word_Click", null, null);
            Assert.Equal("更新密码成功,请记好您新的密码", w.messages.Last());
            // The new password "abc" is stored right-aligned in 8 bytes with leading spaces.
            Assert.Equal("     abc", Encoding.ASCII.GetString(w.device.pass_word));

            // The old password is still in the box and no longer matches the device.
            w.Click("checkBox4");
            Assert.Equal(new[] { "密码错误!" }, w.messages);
            Type("textBox_Pass_Word", "abc");
            w.Click("checkBox4");
            Assert.Empty(w.messages);
        }

        [Fact]
        public void Counter_Update_Checks_Values_And_Password()
        {
            Type("textBox_Pass_Word", Device_Stub.start_pass_word);
            // Each row holds a count, a maximum and the expected message. 10000 is out of range
            // for either value and equal values are refused, while 12 with a maximum of 0 is
            // accepted further down.
            string[][] bad =
            {
                new[] { "10000", "0", "计数值超出范围!" },
                new[] { "1", "10000", "最大值超出范围!" },
                new[] { "20", "20", "无效的设置,计数值应小于最大值!" },
                new[] { "1x", "20", "计数值或最大值输入有误!" },
            };
            foreach (string[] b in bad)
            {
                Type("textBox_Cnt_Val", b[0]);
                Type("textBox_Max_Val", b[1]);
                w.Call("button_Renw_Cnt_Click", null, null);
                Assert.Equal(new[] { b[2] }, w.messages);
            }
            // None of the rejected inputs reaches the device.
            Assert.Empty(w.device.last_cmd);

            Type("textBox_Cnt_Val", "12");
            Type("textBox_Max_Val", "0");
            w.Call("button_Renw_Cnt_Click", null, null);
            Assert.Equal(new[] { "更新计数成功" }, w.messages);
            Assert.Equal(new uint[] { 12, 0 }, new[] { w.device.cnt_val, w.device.max_val });

            Type("textBox_Max_Val", "9999");
            w.Call("button_Renw_Cnt_Click", null, null);
            // 9999 is accepted as a maximum.
            Assert.Equal(9999u, w.device.max_val);

            Type("textBox_Pass_Word", "wrong");
            Type("textBox_Cnt_Val", "5");
            w.Call("button_Renw_Cnt_Click", null, null);
            Assert.Equal(new[] { "密码错误" }, w.messages);
            // A wrong password leaves the device count at 12.
            Assert.Equal(12u, w.device.cnt_val);
        }

        [Fact]
        public void Firmware_Upgrade_Stops_Without_The_Upgrade_Password()
        {
            Type("textBox_Pass_Word", "");
            w.Call("button_updata_Click", null, null);
            Assert.Equal(new[] { "请在密码框内填写升级密码" }, w.messages);
            Type("textBox_Pass_Word", Device_Stub.start_pass_word);
            // The ordinary starting password is refused as an upgrade password, and no command is
            // sent.
            w.Call("button_updata_Click", null, null);
            Assert.Equal(new[] { "升级密码错误" }, w.messages);
            Assert.Empty(w.device.last_cmd);
        }

        [Fact]
        public void Read_Data_Is_Not_Supported()
        {
            w.Click("button_ReadData");
            Assert.Equal(new[] { "当前固件不支持读取数据功能" }, w.messages);
        }
    }
}
