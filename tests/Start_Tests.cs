using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using Xunit;

namespace DRALANO.Tests
{
    /* 启动: 配置文件、芯片列表与设备连接 */
    public class Start_Tests
    {
        private static string Ini(string name)
        {
            // The ini files sit next to the executable, so the tests read and write the same files
            // the window reads when it starts.
            return Path.Combine(Application.StartupPath, name);
        }

        [Fact]
        public void Start_Loads_Chip_List_Settings_And_Device_Options()
        {
            // This is written before the window is built, so the constructor restores it as the
            // selected chip.
            IniFile.Write_Ini("DRALANO", "芯片型号", "SAMSUNG-S3F9444", Ini("dralano.ini"));
            Main_Window w = new Main_Window();

            ComboBox combo = w.Get<ComboBox>("comboBox_Chip_Type");
            // The expected items are the section headers in file order, with the brackets removed,
            // and the combo box must match them exactly and in the same order.
            string[] sections = File.ReadAllLines(Ini("chip_list.ini")).Where(l => l.StartsWith("[")).Select(l => l.Trim('[', ']')).ToArray();
            Assert.Equal(sections, combo.Items.Cast<string>().ToArray());
            Assert.Equal("SAMSUNG-S3F9444", combo.Text);
            // 4 × 1024 − 1 = 4095 for the saved chip.
            Assert.Equal(4u * 1024 - 1, w.Get<uint>("rom_size"));
            Assert.Equal((byte)50, w.Get<byte>("vdd_val"));
            Assert.Equal((byte)125, w.Get<byte>("vpp_val"));
            Assert.Equal("芯片查空", w.Get<CheckBox>("checkBox1").Text);
            Assert.Equal("硬件写保护", w.Get<CheckBox>("checkBox8").Text);
            Assert.False(w.Get<CheckBox>("checkBox9").Visible);

            /* 设备替身的初始编程选项 0x01000005 */
            Assert.Contains("设备已连接!", w.Info);
            Assert.Contains("PC应用程序版本:2.0.7", w.Info);
            Assert.Contains("编程器固件版本:2.0.7", w.Info);
            Assert.Equal(new[] { true, false, true, false }, new[] { "checkBox1", "checkBox2", "checkBox3", "checkBox4" }.Select(c => w.Get<CheckBox>(c).Checked));
            Assert.True(w.Get<RadioButton>("radioButton2").Checked);
        }

        [Fact]
        public void Start_Without_Device_Offers_Search_Again()
        {
            Main_Window w = new Main_Window(false);
            // Passing false makes the window start with no device, so the first message must
            // report that none was found.
            Assert.Contains("未找到编程器设备", w.messages[0]);
            // The window must not signal that it has loaded while it is still waiting for a
            // device.
            Assert.False(w.loaded.WaitOne(500));

            // Installing the device lets the search-again path finish, and 60 seconds is only an
            // upper bound on the wait.
            w.list.Install();   /* 接上设备后点击"是"重新搜索 */
            Assert.True(w.loaded.WaitOne(60000));
            Assert.Contains("设备已连接!", w.Info);
        }

        [Fact]
        public void File_Change_Options_Are_Saved_And_Read_At_Next_Start()
        {
            Main_Window w = Main_Window.Shared;
            // Each click toggles a box and saves it, so clicking only the checked boxes turns both
            // off whatever the shared window's state was.
            foreach (string box in new[] { "checkBox_Auto_Load", "checkBox_Change_Program" })
            {
                if (w.Get<CheckBox>(box).Checked)
                {
                    w.Click(box);
                }
            }
            Assert.Equal("关", IniFile.Read_Ini("DRALANO", "自动导入", Ini("dralano.ini")));
            Assert.Equal("关", IniFile.Read_Ini("DRALANO", "变动编程", Ini("dralano.ini")));

            w.Click("checkBox_Auto_Load");
            w.Click("checkBox_Change_Program");
            Assert.Equal("开", IniFile.Read_Ini("DRALANO", "自动导入", Ini("dralano.ini")));
            Assert.Equal("开", IniFile.Read_Ini("DRALANO", "变动编程", Ini("dralano.ini")));
            w.Click("checkBox_Auto_Load");
            w.Click("checkBox_Change_Program");
            Thread.Sleep(1000);     /* 等文件变动线程回到等待, 之后的测试会清空file_route */

            // Only auto-load is turned on, which shows that each key is read on its own at the
            // next start.
            IniFile.Write_Ini("DRALANO", "自动导入", "开", Ini("dralano.ini"));
            Main_Window next = new Main_Window();
            Assert.True(next.Get<CheckBox>("checkBox_Auto_Load").Checked);
            Assert.False(next.Get<CheckBox>("checkBox_Change_Program").Checked);
            // This sets auto-load back to off, so windows started by later tests do not load files
            // automatically.
            IniFile.Write_Ini("DRALANO", "自动导入", "关", Ini("dralano.ini"));
        }

        [Fact]
        public void Click_In_Buffer_Selects_The_Byte()
        {
            Main_Window w = Main_Window.Shared;
            RichTextBox buf = w.Get<RichTextBox>("richTextBox_buf");
            /* 0103h字节的第二个字符, 位置取自缓冲区文本本身 */
            int row = (int)w.On_Ui(() => buf.Text.IndexOf(" 0100h"));
            // Offset 10 skips the row label and each byte takes 3 characters, so row + 17 puts the
            // caret on the second digit of byte 0103h.
            w.On_Ui(() => { buf.Select(row + 10 + 2 * 3 + 1, 0); return null; });
            // Selecting text in code raises no mouse event, so the handler is called directly with
            // a left click.
            w.Call("richTextBox_buf_MouseUp", buf, new MouseEventArgs(MouseButtons.Left, 1, 0, 0, 0));
            // The caret at row + 17 snaps back to the byte's first digit at row + 16, and both hex
            // digits are selected.
            Assert.Equal(row + 10 + 2 * 3, buf.SelectionStart);
            Assert.Matches("^[0-9A-F]{2}$", (string)w.On_Ui(() => buf.SelectedText));
        }
    }
}
