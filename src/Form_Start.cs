/*
 * Builds a borderless 300×120 splash window that is centered on the screen and kept out of the
 * taskbar; its only control is a bold title label.
 */
using System.Drawing;
using System.Windows.Forms;

namespace DRALANO
{
    /* 启动画面: 无边框居中窗体, 显示程序名称 */
    public class Form_Start : Form
    {
        private Label label_Title;

        public Form_Start()
        {
            this.label_Title = new Label();
            // Fill docking plus MiddleCenter alignment keeps the title centered in the whole
            // client area.
            this.label_Title.Dock = DockStyle.Fill;
            this.label_Title.Font = new Font("宋体", 26F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(134)));
            this.label_Title.Text = "SMP-1";
            this.label_Title.TextAlign = ContentAlignment.MiddleCenter;

            this.ClientSize = new Size(300, 120);
            this.Controls.Add(this.label_Title);
            this.FormBorderStyle = FormBorderStyle.None;
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterScreen;
        }
    }
}
