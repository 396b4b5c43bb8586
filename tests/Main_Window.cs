/*
 * Test harness that runs Form_Main on its own STA thread with a message loop. The loop is started
 * once and kept in the static host, and tests post work to it with On_Ui and wait for the result.
 * A WinForms timer on that thread checks open forms every 100 ms. It answers message boxes and
 * file dialogs from a shared queue and records each message text. Call, Click, Get and Set reach
 * the form's private members by reflection, and Call and Click first reinstall this window's
 * device list. The assembly attribute turns off parallel test runs because all of this state is
 * shared.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using DRALANO.Stub;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace DRALANO.Tests
{
    /* 测试辅助: 在一个界面线程中像程序一样显示Form_Main, 并代替用户应答对话框 */
    public class Main_Window
    {
        private static Control host;                                /* 界面线程上的控件, 用于投递调用 */
        private static List<string> all_messages = new List<string>();
        private static Queue<object> all_answers = new Queue<object>();
        /// <summary>
        /// Set when a message box appears, so the constructor can stop waiting when the form shows
        /// a box during loading instead of finishing Load.
        /// </summary>
        private static ManualResetEvent shown = new ManualResetEvent(false);

        public Form_Main form;
        public Device_Stub device = new Device_Stub();
        public Device_Stub_List list;
        public List<string> messages = all_messages;                /* 消息框显示过的文字 */
        public Queue<object> answers = all_answers;                 /* 依次应答: 消息框的DialogResult, 文件对话框的文件路径 */
        public ManualResetEvent loaded = new ManualResetEvent(false);

        /* 启动界面线程 */
        private static void Start_Ui()
        {
            ManualResetEvent ready = new ManualResetEvent(false);
            Thread thread = new Thread(() =>
            {
                host = new Control();
                // Reading Handle creates the window on this thread, so later BeginInvoke calls on
                // host run here.
                IntPtr handle = host.Handle;
                System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer();
                timer.Interval = 100;
                timer.Tick += (s, e) => Answer_Dialogs();
                timer.Start();
                // Signalling before Application.Run is enough, because calls posted in between
                // stay queued until the loop starts.
                ready.Set();
                Application.Run();
            });
            thread.SetApartmentState(ApartmentState.STA);
            // A background thread does not keep the test process alive after the tests finish.
            thread.IsBackground = true;
            thread.Start();
            ready.WaitOne();
        }

        public Main_Window(bool with_device = true)
        {
            if (host == null)
            {
                Start_Ui();
            }
            // list always holds the device for later Call and Click. The list installed now may be
            // empty, so the form can start with no programmer attached.
            list = new Device_Stub_List(device);
            new Device_Stub_List(with_device ? new Device_Stub[] { device } : new Device_Stub[0]).Install();
            shown.Reset();
            messages.Clear();
            /* 与Program.Main中的Application.Run(new Form_Main())一样, 显示窗体时执行Form_Main_Load */
            host.BeginInvoke(new Action(() =>
            {
                form = new Form_Main();
                form.Load += (s, e) => loaded.Set();
                form.Show();
            }));
            // Waits up to 120 s for either Load or a message box, without checking which one it
            // was.
            WaitHandle.WaitAny(new WaitHandle[] { loaded, shown }, 120000);
        }
        /* 应答当前打开的对话框 */
        private static void Answer_Dialogs()
        {
            foreach (Form dialog in Application.OpenForms.Cast<Form>().ToList())
            {
                // Forms are matched by class name. For a message box, the text comes from its
                // non-public field msgbox_text.
                if (dialog.GetType().Name == "MessageBoxForm")
                {
                    FieldInfo text = dialog.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance);
                    all_messages.Add((string)text.GetValue(dialog));
                    shown.Set();
                    // A message box with no queued answer gets Yes. A queued answer must be a
                    // DialogResult, or the cast throws.
                    dialog.DialogResult = all_answers.Count > 0 ? (DialogResult)all_answers.Dequeue() : DialogResult.Yes;
                }
                else if (dialog.GetType().Name == "DialogForm")
                {
                    // The file-name box is the first editable drop-down combo box. Dequeue needs a
                    // path already queued when a file dialog opens.
                    ComboBox file_name = dialog.Controls.OfType<ComboBox>().First(c => c.DropDownStyle == ComboBoxStyle.DropDown);
                    file_name.Text = (string)all_answers.Dequeue();
                    ((Button)dialog.AcceptButton).PerformClick();
                }
            }
        }
        /* 在界面线程中调用Form_Main的私有方法, 设备为本窗口的替身 */
        public object Call(string method, params object[] args)
        {
            // Reinstalling list points DeviceList.Local at this window's device before each call.
            // Clearing messages lets each call's boxes be checked on their own.
            list.Install();
            messages.Clear();
            MethodInfo info = typeof(Form_Main).GetMethod(method, BindingFlags.NonPublic | BindingFlags.Instance);
            // Returns the invoked method's result, such as the bool from Load_File_To_Code_Buf.
            return On_Ui(() => info.Invoke(form, args));
        }
        /* 像鼠标一样点击控件: 先Click再MouseClick */
        public void Click(string control)
        {
            list.Install();
            messages.Clear();
            Control c = Get<Control>(control);
            On_Ui(() =>
            {
                // OnClick and OnMouseClick are protected, so they are raised by reflection in the
                // same order a mouse click uses, and handlers on either event run.
                typeof(Control).GetMethod("OnClick", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(c, new object[] { EventArgs.Empty });
                typeof(Control).GetMethod("OnMouseClick", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(c, new object[] { new MouseEventArgs(MouseButtons.Left, 1, 0, 0, 0) });
                return null;
            });
        }
        /* 在界面线程中执行 */
        public object On_Ui(Func<object> action)
        {
            return host.EndInvoke(host.BeginInvoke(action));
        }
        /* 在组合框中选择芯片型号 */
        public void Select_Chip(string chip)
        {
            ComboBox combo = Get<ComboBox>("comboBox_Chip_Type");
            // Setting SelectedItem in code does not raise SelectionChangeCommitted, so the handler
            // is called directly, as if the user had picked the item.
            On_Ui(() => combo.SelectedItem = chip);
            Call("comboBox_Chip_Type_SelectionChangeCommitted", combo, EventArgs.Empty);
        }

        public T Get<T>(string field)
        {
            // Reads the private field straight from the calling thread; wrap the call in On_Ui
            // when the field belongs to a control.
            return (T)typeof(Form_Main).GetField(field, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(form);
        }

        public void Set(string field, object value)
        {
            typeof(Form_Main).GetField(field, BindingFlags.NonPublic | BindingFlags.Instance).SetValue(form, value);
        }

        public string Info
        {
            get { return (string)On_Ui(() => Get<RichTextBox>("richTextBox_Info").Text); }
        }
        /* 所有设备测试共用一个已连接的窗口 */
        private static Main_Window shared;
        public static Main_Window Shared
        {
            get
            {
                if (shared == null)
                {
                    // Before the first window is created, the ini switches for auto-load and
                    // change programming are written as off, so the shared form starts with both
                    // disabled.
                    string ini = Path.Combine(Application.StartupPath, "dralano.ini");
                    IniFile.Write_Ini("DRALANO", "自动导入", "关", ini);
                    IniFile.Write_Ini("DRALANO", "变动编程", "关", ini);
                    shared = new Main_Window();
                }
                return shared;
            }
        }
        /* 写Intel HEX文件, 每行16字节 */
        public static string Write_Hex(string name, byte[] data, int start, int count)
        {
            string path = Path.Combine(Path.GetTempPath(), name);
            List<string> lines = new List<string>();
            // Records always hold 16 bytes. A count that is not a multiple of 16 is rounded up, so
            // 0x20 bytes from 0xFF0 give records at 0FF0 and 1000.
            for (int addr = start; addr < start + count; addr += 16)
            {
                // The record checksum covers the byte count and both address bytes; record type 00
                // adds nothing.
                int sum = 16 + (addr >> 8) + (addr & 0xFF);
                string line = ":10" + addr.ToString("X4") + "00";
                for (int i = 0; i < 16; i++)
                {
                    line += data[addr + i].ToString("X2");
                    sum += data[addr + i];
                }
                // Two's complement of the low byte of the sum: 0x3C5 gives (256 - 0xC5) % 256 =
                // 0x3B. The outer % 256 turns a low byte of 0 into 00 instead of 100.
                lines.Add(line + ((256 - sum % 256) % 256).ToString("X2"));
            }
            // End-of-file record.
            lines.Add(":00000001FF");
            File.WriteAllLines(path, lines);
            return path;
        }
    }
}
