using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using DRALANO.Stub;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace DRALANO.Tests
{
    /* 测试辅助: 在自己的界面线程中像Program.Main一样运行Form_Main, 并代替用户应答对话框 */
    public class Main_Window
    {
        public Form_Main form;
        public List<string> messages = new List<string>();      /* 消息框显示过的文字 */
        public Queue<object> answers = new Queue<object>();     /* 依次应答: 消息框的DialogResult, 文件对话框的文件路径 */
        public ManualResetEvent loaded = new ManualResetEvent(false);
        private ManualResetEvent shown = new ManualResetEvent(false);

        public Main_Window()
        {
            Thread thread = new Thread(() =>
            {
                System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer();
                timer.Interval = 100;
                timer.Tick += (s, e) => Answer_Dialogs();
                timer.Start();
                form = new Form_Main();
                form.Load += (s, e) => loaded.Set();
                Application.Run(form);
            });
            thread.SetApartmentState(ApartmentState.STA);
            thread.IsBackground = true;
            thread.Start();
            WaitHandle.WaitAny(new WaitHandle[] { loaded, shown }, 120000);
        }
        /* 应答当前打开的对话框 */
        private void Answer_Dialogs()
        {
            foreach (Form dialog in Application.OpenForms.Cast<Form>().ToList())
            {
                if (dialog.GetType().Name == "MessageBoxForm")
                {
                    FieldInfo text = dialog.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance);
                    messages.Add((string)text.GetValue(dialog));
                    shown.Set();
                    dialog.DialogResult = answers.Count > 0 ? (DialogResult)answers.Dequeue() : DialogResult.Yes;
                }
                else if (dialog.GetType() == typeof(Form) && dialog.AcceptButton != null)
                {
                    ComboBox file_name = dialog.Controls.OfType<ComboBox>().First(c => c.DropDownStyle == ComboBoxStyle.DropDown);
                    file_name.Text = (string)answers.Dequeue();
                    ((Button)dialog.AcceptButton).PerformClick();
                }
            }
        }
        /* 在界面线程中调用Form_Main的私有方法 */
        public object Call(string method, params object[] args)
        {
            MethodInfo info = typeof(Form_Main).GetMethod(method, BindingFlags.NonPublic | BindingFlags.Instance);
            return form.Invoke(new Func<object>(() => info.Invoke(form, args)));
        }

        public T Get<T>(string field)
        {
            return (T)typeof(Form_Main).GetField(field, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(form);
        }

        public void Set(string field, object value)
        {
            typeof(Form_Main).GetField(field, BindingFlags.NonPublic | BindingFlags.Instance).SetValue(form, value);
        }

        public string Info
        {
            get { return Get<RichTextBox>("richTextBox_Info").Text; }
        }
    }
}
