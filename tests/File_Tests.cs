/*
 * xUnit tests that drive the shared Form_Main through Main_Window. Each test queues a file path to
 * answer the next file dialog and calls a button handler. It then checks the reports the device
 * logged by command byte, the device's code and SD buffers, the form's private fields and the info
 * box text. The constructor regenerates the same random 64 KiB, selects SAMSUNG-S3F9444 and clears
 * last_cmd. The last test turns on auto-load and change programming, and uses While_Deleting to
 * start a second operation while the first is midway.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Xunit;

namespace DRALANO.Tests
{
    /* 导入文件、另存文件、转加密码、导入SD卡、自动编程和文件变动自动导入 */
    public class File_Tests
    {
        /// <summary>
        /// All tests share one window and device, so loaded files and option values carry over from
        /// test to test. The constructor resets just the chip choice and the command log.
        /// </summary>
        private Main_Window w = Main_Window.Shared;
        private byte[] data = new byte[65536];

        public File_Tests()
        {
            // Seed 7 yields the same bytes on every run, so a failure repeats.
            new Random(7).NextBytes(data);
            w.Select_Chip("SAMSUNG-S3F9444");
            w.device.last_cmd.Clear();
        }
        /* 通过"导入文件"按钮加载文件 */
        private void Load(string path, string button = "button_LoadData_Click")
        {
            // The path must be queued before the call, because Answer_Dialogs fills the open-file
            // dialog from the answers queue.
            w.answers.Enqueue(path);
            w.Call(button, null, null);
        }

        private byte[] Buf()
        {
            // This is the form's own code buffer, read by reflection; the save tests compare this
            // copy rather than the device's.
            return w.Get<byte[]>("code_buf");
        }

        [Fact]
        public void Load_Hex_Shows_And_Sends_The_Code()
        {
            string path = Main_Window.Write_Hex("samsung.hex", data, 0, 0x120);
            Load(path);
            // This is the last 0x97 report received. Bytes 2-3 are read as a big-endian checksum,
            // bytes 4-5 as the end address, and bytes 16-29 as a 14-character file name.
            byte[] start = w.device.last_cmd[0x97];
            // For this chip the expected checksum is the 16-bit two's complement of the byte sum,
            // so a sum of 0x1234 gives 0xEDCC. A sum above 0x10000 goes negative, wraps in the
            // uint cast, and the mask still keeps 16 bits.
            uint sum = (uint)(0x10000 - data.Take(0x120).Sum(b => b)) & 0xFFFF;
            Assert.Equal(sum, (uint)(start[2] << 8 | start[3]));
            // The end address is the byte count minus one, so 0x120 bytes end at 0x11F.
            Assert.Equal(0x11F, start[4] << 8 | start[5]);
            // The name is expected in upper case and padded with spaces to 14 characters.
            Assert.Equal("SAMSUNG.HEX   ", new string(start.Skip(16).Take(14).Select(b => (char)b).ToArray()));
            Assert.Equal(data.Take(0x120), w.device.code_buf.Take(0x120));
            Assert.Contains("效验和:" + sum.ToString("X4") + "h", w.Info);
            Assert.Contains("结束地址:011Fh", w.Info);
            // The buffer view shows 16 bytes per row, so the 0010h row holds data[16..31].
            Assert.Contains(" 0010h    " + string.Join(" ", data.Skip(16).Take(16).Select(b => b.ToString("X2"))), w.Get<RichTextBox>("richTextBox_buf").Text);
            Assert.Contains("导入文件成功", w.Info);
        }

        [Fact]
        public void Load_Sn8_Skips_The_Header()
        {
            w.Select_Chip("SONIX-SN8P2501B");
            string path = Path.Combine(Path.GetTempPath(), "sonix.sn8");
            // The file is a 256-byte header followed by 0x800 code bytes, and only the code bytes
            // may reach the device.
            File.WriteAllBytes(path, data.Take(256 + 0x800).ToArray());
            Load(path);
            Assert.Equal(data.Skip(256).Take(0x800), w.device.code_buf.Take(0x800));
            byte[] start = w.device.last_cmd[0x97];
            // Unlike the Samsung case, the checksum expected for this chip is the plain 16-bit
            // sum, not its complement.
            Assert.Equal((uint)data.Skip(256).Take(0x800).Sum(b => b) & 0xFFFF, (uint)(start[2] << 8 | start[3]));
            Assert.Equal(0x7FF, start[4] << 8 | start[5]);
        }

        [Fact]
        public void Load_Damaged_Or_Oversized_File()
        {
            string path = Path.Combine(Path.GetTempPath(), "damaged.hex");
            // A truncated record and a line without ':' must make parsing fail before any report
            // is sent.
            File.WriteAllLines(path, new[] { ":10000000", "garbage" });
            Load(path);
            Assert.Contains("导入文件失败，文件不符合或者损坏", w.Info);
            Assert.Empty(w.device.last_cmd);

            // The 32 bytes from 0xFF0 run to 0x100F. The test expects the over-capacity warning as
            // the last message, yet still expects those bytes in the device buffer.
            Load(Main_Window.Write_Hex("big.hex", data, 0xFF0, 0x20));
            // This takes the last info line and strips its "  time" suffix, so the warning must
            // end that line.
            Assert.EndsWith("烧录文件超出芯片ROM容量", w.Info.TrimEnd().Split('\n').Last().Split(new[] { "  time" }, StringSplitOptions.None)[0]);
            Assert.Equal(data.Skip(0xFF0).Take(0x20), w.device.code_buf.Skip(0xFF0).Take(0x20));
        }

        [Fact]
        public void Save_Hex_Reads_Back_The_Same()
        {
            Load(Main_Window.Write_Hex("full.hex", data, 0, 0x1000));
            // These values are captured before saving and compared after the saved file is
            // reloaded.
            byte[] bytes = Buf().Take(0x1000).ToArray();
            uint sum = w.Get<uint>("check_sum");
            string path = Path.Combine(Path.GetTempPath(), "saved" + DateTime.Now.Ticks + ".hex");
            w.answers.Enqueue(path);
            w.Click("button_SaveData");

            // The saved file is reloaded by calling the private loader directly, with file_route
            // pointing at it.
            w.Set("file_route", path);
            Assert.True((bool)w.Call("Load_File_To_Code_Buf"));
            Assert.Equal(bytes, Buf().Take(0x1000));
            Assert.Equal(sum, w.Get<uint>("check_sum"));
            // 0x1000 bytes end at address 0xFFF.
            Assert.Equal(0xFFFu, w.Get<uint>("over_addr"));
        }

        [Fact]
        public void Save_Wr1_Loads_Back_With_Same_Settings()
        {
            // With no file loaded, converting must stop at the empty-buffer message.
            w.Set("file_route", "");
            w.Call("button_SaveWr1_Click", null, null);
            Assert.Equal(new[] { "代码缓冲区不能为空,请导入文件后再试" }, w.messages);

            Load(Main_Window.Write_Hex("lock.hex", data, 0, 0x200));
            string[] fields = { "check_sum", "over_addr", "rom_size", "setup_option" };
            // The option fields and the two voltage bytes are recorded here. rom_size and
            // setup_option are zeroed before the reload, so equality afterwards proves the .wr1
            // file restores them.
            object[] before = fields.Select(f => w.Get<object>(f)).Concat(new object[] { w.Get<byte>("vdd_val"), w.Get<byte>("vpp_val") }).ToArray();
            string path = Path.Combine(Path.GetTempPath(), "lock" + DateTime.Now.Ticks + ".wr1");
            w.answers.Enqueue(path);
            w.Call("button_SaveWr1_Click", null, null);
            Assert.Contains("转加密码成功.", w.Info);
            // The expected layout is a 32-byte header followed by the 0x200 code bytes.
            Assert.Equal(32 + 0x200, new FileInfo(path).Length);

            w.Set("rom_size", 0u);
            w.Set("setup_option", 0u);
            Load(path);
            object[] after = fields.Select(f => w.Get<object>(f)).Concat(new object[] { w.Get<byte>("vdd_val"), w.Get<byte>("vpp_val") }).ToArray();
            Assert.Equal(before, after);
            // Header bytes 28-31 must appear at offsets 30-33 of the 0x97 report sent when the
            // file is loaded.
            Assert.Equal(File.ReadAllBytes(path).Skip(28).Take(4), w.device.last_cmd[0x97].Skip(30).Take(4));
            Assert.Equal(File.ReadAllBytes(path).Skip(32), w.device.code_buf.Take(0x200));
        }

        [Fact]
        public void Load_Sd_Sends_A_Short_Name()
        {
            // A long name is used to check that the SD file name gets shortened.
            Load(Main_Window.Write_Hex("sdcard_program.hex", data, 0, 0x40), "button_LoadSd_Click");
            // An SD load sends 0xA1 instead of the 0x97 that a normal load sends.
            Assert.False(w.device.last_cmd.ContainsKey(0x97));
            // "SDCARD_PROGRAM" is cut to ten characters and given the BM3 extension, which fills
            // all 14 bytes.
            Assert.Equal("SDCARD_PRO.BM3", new string(w.device.last_cmd[0xA1].Skip(16).Take(14).Select(b => (char)b).ToArray()));
            Assert.Equal(data.Take(0x40), w.device.sd_buf.Take(0x40));
            Assert.Contains("------导入SD卡操作------", w.Info);
            // load_sd_flag must be false again once the SD load has finished.
            Assert.False(w.Get<bool>("load_sd_flag"));
        }

        [Fact]
        public void Auto_Program_Needs_A_Loaded_File()
        {
            // An empty file_route counts as no file loaded, so auto program must only show the
            // message and send nothing.
            w.Set("file_route", "");
            w.Click("button_auto_pro");
            Assert.Equal(new[] { "代码缓冲区不能为空,请导入文件后再试" }, w.messages);
            Assert.Empty(w.device.last_cmd);

            Load(Main_Window.Write_Hex("auto.hex", data, 0, 0x20));
            w.Click("button_auto_pro");
            // 0x9B is the auto-program command as logged by the device.
            Assert.True(w.device.last_cmd.ContainsKey(0x9B));
            Assert.Contains("发送自动编程命令成功", w.Info);
        }

        /* 执行start, 在first之后的"正在删除旧文件..."(设备已连接)时执行action, 等到programs次自动编程成功, 返回显示的信息 */
        private string While_Deleting(string first, Action action, Action start, int programs)
        {
            RichTextBox info_box = w.Get<RichTextBox>("richTextBox_Info");
            EventHandler hook = null;
            // The handler runs on every info box change. It runs action once, the first time the
            // box holds first and its last line is the delete notice, and then unhooks itself.
            hook = (s, e) =>
            {
                if (info_box.Text.Contains(first) && info_box.Text.TrimEnd().Split('\n').Last().Contains("正在删除旧文件..."))
                {
                    info_box.TextChanged -= hook;
                    action();
                }
            };
            // Clearing and hooking happen on the UI thread before start runs, so no earlier text
            // can match.
            w.On_Ui(() => { info_box.Clear(); info_box.TextChanged += hook; return null; });
            start();
            string info = w.Info;
            // Polls for up to 200 × 100 ms = 20 s. Split gives one more piece than there are
            // successes, so the loop ends once at least programs runs have succeeded; for programs
            // = 2, that is three pieces.
            for (int i = 0; i < 200 && info.Split(new[] { "发送自动编程命令成功" }, StringSplitOptions.None).Length <= programs; i++)
            {
                Thread.Sleep(100);
                info = w.Info;
            }
            return info;
        }

        [Fact]
        public void Changed_File_Is_Loaded_Again_And_Programmed()
        {
            string path = Main_Window.Write_Hex("change.hex", data, 0, 0x20);
            Load(path);
            // These clicks turn on auto-load and program-on-change; the finally block clicks them
            // again to turn them back off.
            w.Click("checkBox_Auto_Load");
            w.Click("checkBox_Change_Program");
            try
            {
                w.device.last_cmd.Clear();
                data[0] ^= 0xFF;
                Main_Window.Write_Hex("change.hex", data, 0, 0x20);
                // Moving the write time a minute ahead makes the file look changed even when the
                // rewrite keeps the same timestamp.
                File.SetLastWriteTime(path, DateTime.Now.AddMinutes(1));
                // Waits up to 20 s for the automatic program command to appear.
                for (int i = 0; i < 200 && !(bool)w.On_Ui(() => w.device.last_cmd.ContainsKey(0x9B)); i++)
                {
                    Thread.Sleep(100);
                }
                Assert.Equal(data[0], w.device.code_buf[0]);
                Assert.True(w.device.last_cmd.ContainsKey(0x9B));
                Assert.Contains(" 0000h    " + data[0].ToString("X2"), w.Get<RichTextBox>("richTextBox_buf").Text);

                /* 用户导入文件, 已连接设备时文件又变动: 自动导入等用户的操作结束后再进行 */
                string info = While_Deleting("------导入文件操作------", () =>
                {
                    // The file time changes again while the user's load is still deleting the old
                    // file. The loop then waits until file_old_time changes, which shows that the
                    // watcher saw it.
                    File.SetLastWriteTime(path, DateTime.Now.AddMinutes(2));
                    string old_time = w.Get<string>("file_old_time");
                    for (int i = 0; i < 300 && w.Get<string>("file_old_time") == old_time; i++)
                    {
                        Thread.Sleep(10);
                    }
                    Thread.Sleep(200);      /* 文件变动线程已投递自动导入 */
                }, () => Load(path), 1);
                Assert.DoesNotContain("设备应答超时", info);
                // The automatic reload must begin only after the user's load has reported success.
                Assert.True(info.IndexOf("导入文件成功") < info.IndexOf("------自动导入文件------"));

                /* 自动导入已连接设备时用户点击自动编程: 等自动导入结束后再执行 */
                MethodInfo click = typeof(Form_Main).GetMethod("button_auto_pro_Click", BindingFlags.NonPublic | BindingFlags.Instance);
                // The click is posted with BeginInvoke from inside the hook, so it queues on the
                // UI thread behind the running auto-load instead of running in the middle of it.
                info = While_Deleting("------自动导入文件------", () => w.form.BeginInvoke(new Action(() => click.Invoke(w.form, new object[] { null, null }))),
                    () => File.SetLastWriteTime(path, DateTime.Now.AddMinutes(3)), 2);
                Assert.DoesNotContain("设备应答超时", info);
                // Both the change-triggered run and the clicked run must finish, with no timeout
                // message.
                Assert.Equal(2, info.Split(new[] { "发送自动编程命令成功" }, StringSplitOptions.None).Length - 1);
            }
            finally
            {
                w.Click("checkBox_Auto_Load");
                w.Click("checkBox_Change_Program");
                Thread.Sleep(1000);     /* 等文件变动线程回到等待, 之后的测试会清空file_route */
            }
        }
    }
}
