/*
 * Runs Form_Main as the main window, exiting first if another copy already holds the mutex named
 * from the user's app data path.
 */
using System;
using System.Windows.Forms;
using System.Threading;

namespace DRALANO
{
    static class Program
    {
        public static bool bOnlyOneInstance = false;//限制只能运行一个程序

        /// <summary>
        /// 应用程序的主入口点。
        /// </summary>
        [STAThread]
        static void Main()
        {
            // Backslashes are replaced because Windows treats them in mutex names as namespace
            // separators.
            Mutex instance = new Mutex(true, Application.UserAppDataPath.Replace("\\", "_"), out bOnlyOneInstance);
            if (bOnlyOneInstance == false)
            {
                MessageBox.Show("   该程序已运行!   ", "提示");
                //通过在Main函数中关闭进程，可以强制退出Windows窗体程序
                System.Environment.Exit(0);
            }

            //Main()中的Application.SetCompatibleTextRenderingDefault的调用移动到Application.Run()方调用之前
            Application.SetCompatibleTextRenderingDefault(false);
            Application.Run(new Form_Main());
            // Keeps the mutex reachable until Run returns, so garbage collection can't release it
            // early.
            GC.KeepAlive(instance);
        }
    }
}
