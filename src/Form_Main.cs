/*
 * Runs the desktop side of a chip programmer reached through the Hid class: it loads a programming
 * image into a 64 KB buffer, shows it as a hex dump, and sends it and the programming options to
 * the device. Images come from Intel HEX text, from a raw binary with a 256-byte header for the
 * second brand, or from a transformed .wr1 file. Device exchanges follow one pattern: Device_Link
 * finds the device, the payload goes into Write_Buf, WriteDevice puts the command in byte 1,
 * WaitDeviceAck polls Read_Buf[1] for the reply, and MyHid.CloseDevice ends the exchange. Loaders
 * and Get_Chip_Norms fill the shared fields code_buf, over_addr, check_sum, rom_size, setup_option
 * and the voltages, and the senders read them. Chip data and user settings come from chip_list.ini
 * and dralano.ini beside the executable. Background threads watch the imported file, scroll a
 * marquee and download its text, and do_events_cnt and auto_load_flag keep an automatic import
 * from running inside a user operation.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.IO;
using System.Text;
using System.Threading;
using System.Windows.Forms;

namespace DRALANO
{
    public class Form_Main : Form
    {
        /// <summary>
        /// Command byte values sent in byte 1 of Write_Buf. The device answers in Read_Buf[1]:
        /// CMD_SUCEED means accepted and CMD_FAIL means refused. Some handlers also test for other
        /// replies. CMD_PROGRESS from CMD_UPDATA_START means the device is still in its application
        /// and must restart. CMD_PASS_WORD from a protected command means the password was
        /// rejected.
        /// </summary>
        private enum COM_COMMAND
        {
            CMD_SUCEED = 0x80,
            CMD_FAIL = 0x81,

            CMD_UPDATA_ERASE = 0x82,
            CMD_UPDATA_DATA = 0x83,
            CMD_UPDATA_START = 0x84,
            CMD_UPDATA_END = 0x85,

            CMD_DATA = 0x86,
            CMD_BUZ = 0x87,

            CMD_CHECK_CHIP  = 0x88,
            CMD_ERASE_CHIP  = 0x89,
            CMD_WRITE_CHIP  = 0x8A,
            CMD_READ_CHIP   = 0x8B,
            CMD_VERIFY_CHIP = 0x8C,

            CMD_SMART_OPTION = 0x8D,
            CMD_LOCK_CHIP    = 0x8E,
            CMD_LDC_PROTECT  = 0x8F,
            CMD_HARD_PROTECT = 0x90,

            CMD_VOLTAGE_ADJ = 0x91,
            CMD_READ_ID = 0x92,
            CMD_WRITE_ID = 0x93,
            
            CMD_PROGRESS = 0x94,
            CMD_CODE_ERASE = 0x95,
            CMD_CODE_DATA = 0x96,
            CMD_CODE_START = 0x97,
            CMD_CODE_END = 0x98,
            
            CMD_OPTION = 0x99,
            CMD_INFO = 0x9A,
            CMD_AUTO_PRO = 0x9B,
            CMD_PASS_WORD = 0x9C,
            CMD_CNT_MAX = 0x9D,
            CMD_GET_SETUP = 0x9E,
            CMD_CHIP_TYPE = 0x9F,

            CMD_SD_DATA = 0xA0,
            CMD_SD_START = 0xA1,
            CMD_SD_END = 0xA2
        }

        /// <summary>
        /// Splash window that the constructor shows; Form_Main_Load closes it once the main window
        /// is visible.
        /// </summary>
        Form_Start FrmStart = new Form_Start();

        /// <summary>
        /// Path of the firmware update HEX file, read only by Load_Updata_To_Code_Buf.
        /// </summary>
        private string updata_route = "";

        /// <summary>
        /// Path of the imported programming file. An empty string means nothing has been imported,
        /// which Send_Auto_Prog_Command, button_SaveWr1_Click and File_Change test for.
        /// </summary>
        private string file_route = "";
        /// <summary>
        /// LastWriteTime of the imported file as text. File_Change compares it with the current
        /// value to detect edits. Setting it to "" makes the next poll see a change.
        /// </summary>
        private string file_old_time = "";

        /// <summary>
        /// Text of the form "brand-name" that also names the file's section in chip_list.ini.
        /// Splitting it on '-' gives chip_brand and chip_name.
        /// </summary>
        private string Chip_Type = "";
        private string chip_brand = "";
        private string chip_name = "";

        /// <summary>
        /// Highest ROM address, which is capacity minus one. Get_Chip_Norms sets it, for example
        /// "4K" for the first brand gives 4*1024-1 = 0x0FFF.
        /// </summary>
        private uint rom_size = 0xFFF;
        /// <summary>
        /// Highest buffer address that holds loaded data. The send loops transfer addresses 0
        /// through over_addr inclusive.
        /// </summary>
        private uint over_addr = 0x00;

        /// <summary>
        /// 16-bit checksum sent in bytes 2-3. The HEX loaders store the two's complement of the
        /// byte sum, the raw loader stores the plain sum, and the .wr1 loader copies it from the
        /// file header.
        /// </summary>
        private uint check_sum = 0x00;

        /// <summary>
        /// Eight ASCII bytes from Read_Pass_Word, copied into bytes 2-9 of each password-protected
        /// command.
        /// </summary>
        private byte[] pass_word = new byte[8];

        /// <summary>
        /// Image buffer indexed by chip address, with 0xFF marking bytes that were not loaded. Each
        /// loader refills it with 0xFF before reading.
        /// </summary>
        private byte[] code_buf = new byte[65536];

        /// <summary>
        /// Byte 0 is the report ID and stays 0, byte 1 is the command, and the payload starts at
        /// byte 2. The array is reused and never cleared, so bytes a command does not set keep the
        /// values of an earlier command.
        /// </summary>
        private byte[] Write_Buf = new byte[65];       /* 发送缓冲区 */
        /// <summary>
        /// Reply report; ReadDevice zeroes byte 1 before reading so that a non-zero byte 1 is a
        /// fresh status code.
        /// </summary>
        private byte[] Read_Buf = new byte[65];        /* 接收缓冲区 */

        Hid MyHid = new Hid();

        /// <summary>
        /// Worker threads started in Form_Main_Load: the marquee scroller, the marquee text
        /// download and the file watcher.
        /// </summary>
        Thread MyThread_Ad_Move;
        Thread MyThread_Ad_Down;
        Thread MyThread_File_Change;

        /// <summary>
        /// Marquee text. Ad_DownFile may replace it, and Ad_Move reloads it each time the label
        /// wraps around.
        /// </summary>
        private string Ad_Text = "欢迎使用SMP-1编程器!";
        private string Ad_Http = "";
        /// <summary>
        /// Milliseconds between one-pixel steps of the marquee; the downloaded SPEED value
        /// overrides it.
        /// </summary>
        private int Ad_Speed = 25;

        /// <summary>
        /// Supply voltages in tenths of a volt as Get_Chip_Norms maps them, for example 33 for
        /// "3.3V" and 125 for "12.5V". They are sent as single bytes.
        /// </summary>
        private byte vpp_val;
        private byte vdd_val;

        /// <summary>
        /// Packed programming options. Bits 0-8 mirror checkBox1-checkBox9, bit 9 mirrors
        /// checkBox_Auto_Mode, and the top byte is the speed index 0-4. The initial 0x02000000 is
        /// speed 2, which checks radioButton3.
        /// </summary>
        private uint setup_option = 0x02000000;
        /// <summary>
        /// Option value that is proposed to the device and copied into setup_option only after the
        /// device accepts it.
        /// </summary>
        private uint setup_option_tmp;

        /// <summary>
        /// Compared as a string with the "a.b.c" firmware version read at startup.
        /// </summary>
        private string soft_versoin = "2.0.7";
        private string other_info = "示例电子";

        /// <summary>
        /// ROM type text from chip_list.ini. The value "OTP" disables the erase and protection
        /// options for the first brand.
        /// </summary>
        private string rom_type = "FALSH";
        /// <summary>
        /// Built from reply bytes 7-9 of CMD_GET_SETUP. It starts as null, and string concatenation
        /// treats null as empty.
        /// </summary>
        private string firmware_version;

        /// <summary>
        /// True only while button_LoadSd_Click runs. It switches Load_To_Device to the 10+".BM3"
        /// file name, skips the erase and uses the CMD_SD_* commands.
        /// </summary>
        private bool load_sd_flag = false;

        private int do_events_cnt = 0;          /* 操作中处理消息的层数 */
        private bool auto_load_flag = false;    /* 正在自动导入 */

        /// <summary>
        /// Four lock bytes taken from a .wr1 header and sent in bytes 30-33 of the start packet.
        /// </summary>
        private byte[] wr1_lock = new byte[4];

        private System.ComponentModel.IContainer components = null;

        private GroupBox groupBox1;
        private RichTextBox richTextBox_buf;
        private GroupBox groupBox2;
        private GroupBox groupBox3;
        private RichTextBox richTextBox_Info;
        private ProgressBar progressBar1;
        private CheckBox checkBox_Auto_Load;
        private TextBox textBox_Ad;
        private Label label_file_path;
        private Label label_Ad;
        private Label label3;
        private Button button_Renw_Pass_Word;
        private Label label2;
        private TextBox textBox_New_Pass_Word;
        private Label label1;
        private TextBox textBox_Pass_Word;
        private Button button_Renw_Cnt;
        private Label label4;
        private TextBox textBox_Max_Val;
        private Label label5;
        private TextBox textBox_Cnt_Val;
        private CheckBox checkBox9;
        private CheckBox checkBox8;
        private CheckBox checkBox7;
        private CheckBox checkBox6;
        private CheckBox checkBox5;
        private CheckBox checkBox4;
        private CheckBox checkBox3;
        private CheckBox checkBox2;
        private CheckBox checkBox1;
        private CheckBox checkBox_Auto_Mode;
        private Label label6;
        private GroupBox groupBox4;
        private Label label7;
        private ComboBox comboBox_Chip_Type;
        private Button button_ReadData;
        private Button button_SaveData;
        private Button button_auto_pro;
        private Button button_LoadData;
        private Button button_updata;
        private CheckBox checkBox_Change_Program;
        private GroupBox groupBox5;
        private RadioButton radioButton3;
        private RadioButton radioButton2;
        private RadioButton radioButton1;
        private Label label8;
        private RadioButton radioButton5;
        private RadioButton radioButton4;
        private Button button_LoadSd;
        private Button button_SaveWr1;

        /// <summary>
        /// Shows the splash screen before the controls are built. DoEvents lets the splash paint
        /// before the two-second sleep blocks the UI thread.
        /// </summary>
        public Form_Main()
        {
            Hide();

            FrmStart.Show();
            Application.DoEvents();
            Thread.Sleep(2000);

            InitializeComponent();

            // Turns off the WinForms check that throws when a control is used from a non-UI
            // thread. File_Change reads checkBox_Auto_Load.Checked from its worker thread, which
            // relies on this.
            Control.CheckForIllegalCrossThreadCalls = false;
        }
        /* 根据编程器类型调整编程选项显示 */
        private void Renew_Setup_Option_Text()
        {
            // Sets only the captions, visibility and enabled state of the nine option boxes for
            // the current brand; checked states come from Renew_Setup_CheckBox or
            // Chip_Type_Change_Setup. The first brand shows eight boxes, the second brand shows
            // two, and any other brand hides all nine.
            switch (chip_brand)
            {
                case "SAMSUNG":

                    checkBox1.Visible = true;
                    checkBox1.Text = "芯片查空";

                    checkBox2.Visible = true;
                    checkBox2.Text = "擦除芯片";

                    checkBox3.Visible = true;
                    checkBox3.Text = "写入数据";

                    checkBox4.Visible = true;
                    checkBox4.Text = "效验数据";

                    checkBox5.Visible = true;
                    checkBox5.Text = "SmartOption";

                    checkBox6.Visible = true;
                    checkBox6.Text = "LDC保护";

                    checkBox7.Visible = true;
                    checkBox7.Text = "芯片加密";

                    checkBox8.Visible = true;
                    checkBox8.Text = "硬件写保护";

                    checkBox9.Visible = false;

                    // An OTP part cannot be erased or reconfigured, so the erase, SmartOption, LDC
                    // and hardware protect boxes are disabled, and any other ROM type enables them
                    // again.
                    if(rom_type == "OTP")
                    {
                        checkBox2.Enabled = false;
                        checkBox5.Enabled = false;
                        checkBox6.Enabled = false;
                        checkBox8.Enabled = false;
                        checkBox8.Enabled = false;
                    }
                    else
                    {
                        checkBox2.Enabled = true;
                        checkBox5.Enabled = true;
                        checkBox6.Enabled = true;
                        checkBox8.Enabled = true;
                    }

                    break;

                case "SONIX":

                    checkBox1.Visible = true;
                    checkBox1.Text = "检测芯片";

                    checkBox2.Visible = true;
                    checkBox2.Text = "芯片查空";

                    checkBox3.Visible = false;
                    checkBox4.Visible = false;
                    checkBox5.Visible = false;
                    checkBox6.Visible = false;
                    checkBox7.Visible = false;
                    checkBox8.Visible = false;
                    checkBox9.Visible = false;
                    
                    checkBox1.Enabled = true;
                    checkBox2.Enabled = true; 

                    break;

                default:

                    checkBox1.Visible = false;
                    checkBox2.Visible = false;
                    checkBox3.Visible = false;
                    checkBox4.Visible = false;
                    checkBox5.Visible = false;
                    checkBox6.Visible = false;
                    checkBox7.Visible = false;
                    checkBox8.Visible = false;
                    checkBox9.Visible = false;

                    break;
            }
        }
        /* 加载软件配置文件 */
        private void Load_Chip_Type_Data()
        {
            string temp_path;
            string ini_route;

            comboBox_Chip_Type.Items.Clear();

            // Reads chip_list.ini line by line and adds every section header to the chip combo
            // box. The file must exist, because the StreamReader constructor throws otherwise.
            temp_path = System.Windows.Forms.Application.StartupPath + "\\chip_list.ini";
            StreamReader sr = new StreamReader(temp_path);

            while (true)
            {
                temp_path = sr.ReadLine();
                /* 读到文件末尾,退出循环 */
                if (temp_path  == null)
                {
                    break;
                }
                /* 不是空行 */
                if (temp_path.Length > 0)
                {
                    ini_route = temp_path.Substring(0, 1);
                    /* 此行是节点,加载此值到组合框 */
                    if(ini_route == "[")
                    {
                        // Drops the first and last characters, so "[A-B]" adds "A-B". This assumes
                        // the line ends right after the closing bracket.
                        comboBox_Chip_Type.Items.Add(temp_path.Substring(1, temp_path.Length - 2));
                    }
                }
            }

            sr.Close();
            
            /* 加载上次关闭时的芯片型号 */
            ini_route = System.Windows.Forms.Application.StartupPath + "\\dralano.ini";

            // Restores the chip type saved in dralano.ini and selects it in the combo box.
            Chip_Type = IniFile.Read_Ini("DRALANO", "芯片型号", ini_route);

            comboBox_Chip_Type.Text = Chip_Type;
            
            // The saved type must contain '-'. Without one, nick has a single element and nick[1]
            // throws IndexOutOfRangeException. With more than one '-', only the first two parts
            // are used.
            string[] nick = Chip_Type.Split('-');
            chip_brand = nick[0];
            chip_name = nick[1];
        }
        /* 加载配置文件设置 */
        private void Load_IniFile()
        {
            // Exits the process when dralano.ini is missing. Otherwise it restores the two
            // checkbox settings and loads chip data.
            string ini_route = System.Windows.Forms.Application.StartupPath + "\\dralano.ini";
            FileInfo f = new FileInfo(ini_route);
            if (!f.Exists)
            {
                MessageBox.Show("未找到dralano.ini", "错误");
                Application.Exit();
                System.Environment.Exit(0);     /* Application.Exit之后代码仍会执行, 直接结束进程 */
            }
            // Only the exact value "开" checks a box. Any other value, or a missing key, leaves the
            // designer default of unchecked.
            if (IniFile.Read_Ini("DRALANO", "自动导入", ini_route) == "开") checkBox_Auto_Load.Checked = true;
            if (IniFile.Read_Ini("DRALANO", "变动编程", ini_route) == "开") checkBox_Change_Program.Checked = true;

            // The order matters. Load_Chip_Type_Data sets Chip_Type and chip_brand, Get_Chip_Norms
            // reads that section to set rom_type, and Renew_Setup_Option_Text depends on rom_type.
            Load_Chip_Type_Data();
            Get_Chip_Norms();
            Renew_Setup_Option_Text();

            label_Ad.Text = Ad_Text;
        }

        private void Form_Main_Load(object sender, EventArgs e)
        {
            this.Text += " Version:" + soft_versoin + " " + other_info;

            // Fills the buffer with 0xFF before the first dump so the view starts in the erased
            // state.
            for (uint i = 0; i < 65536; i++)   /* 清空代码缓冲区 */
            {
                code_buf[i] = 0xFF;
            }

            Renew_Code_Buf_Display();

            Load_IniFile();

            // Starts the watcher, download and marquee threads. They are marked as background
            // threads so they do not keep the process alive after the form closes.
            MyThread_File_Change = new Thread(new ThreadStart(File_Change));  
            MyThread_File_Change.Start();  
            MyThread_File_Change.IsBackground = true;
            /* 启动下载广告后台线程 */
            MyThread_Ad_Down = new Thread(new ThreadStart(Ad_DownFile));
            MyThread_Ad_Down.Start(); 
            MyThread_Ad_Down.IsBackground = true;
            /* 启动广告移动后台线程 */
            MyThread_Ad_Move = new Thread(new ThreadStart(Ad_Move));
            MyThread_Ad_Move.Start();
            MyThread_Ad_Move.IsBackground = true;

            Show();
            /* 关闭启动窗体 */
            FrmStart.Close();

            // Keeps trying to reach the device. A good CMD_GET_SETUP reply loads the options and
            // breaks out. A failed search asks the user, where Yes retries through continue and No
            // exits. A device that is found but sends no reply or a bad reply is closed, reported,
            // and the loop ends through the final break without retrying.
            while (true)
            {
                if (Device_Link())
                {
                    Display_Info("设备已连接!");
                    WriteDevice(COM_COMMAND.CMD_GET_SETUP); /* 发送获取设置命令 */
                    if (WaitDeviceAck() == false || Read_Buf[1] != (byte)COM_COMMAND.CMD_SUCEED)    /* 等待应答超时或应答错误 */
                    {
                        MyHid.CloseDevice();
                        MessageBox.Show("编程器进入了升级固件模式或者固件版本与当前应用程序不兼容！","读取设备信息出错");
                    }
                    else
                    {
                        // Assembles reply bytes 2-5 big-endian into setup_option. For example,
                        // bytes 02 00 00 0D give 0x0200000D: speed 2 with checkBox1, checkBox3 and
                        // checkBox4 set.
                        setup_option = Read_Buf[2];
                        setup_option <<= 8;
                        setup_option += Read_Buf[3];
                        setup_option <<= 8;
                        setup_option += Read_Buf[4];
                        setup_option <<= 8;
                        setup_option += Read_Buf[5];

                        // Version text from bytes 7-9, so bytes 2, 0, 7 give "2.0.7". The
                        // comparison below is a plain string comparison.
                        firmware_version += Read_Buf[7].ToString() + ".";
                        firmware_version += Read_Buf[8].ToString() + ".";
                        firmware_version += Read_Buf[9].ToString();

                        Display_Info("PC应用程序版本:" + soft_versoin);
                        Display_Info("编程器固件版本:" + firmware_version);

                        // Updates the checkboxes to match the options the device reported.
                        Renew_Setup_CheckBox();

                        MyHid.CloseDevice();

                        if (soft_versoin != firmware_version)
                        {
                            MessageBox.Show("当前应用程序版本与编程器内部固件版本不一致,有可能无法正常使用", "错误");
                        }

                        break;
                    }
                    MyHid.CloseDevice();
                }
                else
                {
                    DialogResult dr = MessageBox.Show("          未找到编程器设备\r\n\r\n点击\"是\"重新搜索编程器设备,点击\"否\"退出应用程序", "警告!", MessageBoxButtons.YesNo, MessageBoxIcon.Asterisk);
                    if (dr == DialogResult.Yes)
                    {
                        continue;
                    }
                    else
                    {
                        Application.Exit();
                        break;
                    }
                }
                break;
            }
        }
        /* 从setup_option中取得各复选框状态 */
        private void Renew_Setup_CheckBox()
        {
            // Bit n of setup_option sets checkBox(n+1), and bit 9 sets the auto mode box. Setting
            // Checked in code raises no MouseClick, so this does not send anything back to the
            // device.
            checkBox1.Checked = (((setup_option >> 0) & (0x01)) == 0 ? false : true);
            checkBox2.Checked = (((setup_option >> 1) & (0x01)) == 0 ? false : true);
            checkBox3.Checked = (((setup_option >> 2) & (0x01)) == 0 ? false : true);
            checkBox4.Checked = (((setup_option >> 3) & (0x01)) == 0 ? false : true);
            checkBox5.Checked = (((setup_option >> 4) & (0x01)) == 0 ? false : true);
            checkBox6.Checked = (((setup_option >> 5) & (0x01)) == 0 ? false : true);
            checkBox7.Checked = (((setup_option >> 6) & (0x01)) == 0 ? false : true);
            checkBox8.Checked = (((setup_option >> 7) & (0x01)) == 0 ? false : true);
            checkBox9.Checked = (((setup_option >> 8) & (0x01)) == 0 ? false : true);

            checkBox_Auto_Mode.Checked = (((setup_option >> 9) & (0x01)) == 0 ? false : true);

            // The top byte selects one speed radio button. For example, 0x02000000 >> 24 = 2
            // selects radioButton3, and any value above 4 also falls back to radioButton3.
            switch (setup_option >> 24)
            {
                case 0:
                    radioButton1.Checked = true;
                    break;
                case 1:
                    radioButton2.Checked = true;
                    break;
                case 2:
                    radioButton3.Checked = true;
                    break;
                case 3:
                    radioButton4.Checked = true;
                    break;
                case 4:
                    radioButton5.Checked = true;
                    break;
                default:
                    radioButton3.Checked = true;
                    break;
            }
        }
        /* 显示信息 */
        private void Display_Info(string info)
        {
            // Appends the message with the current time, moves the caret to the end and scrolls to
            // it.
            richTextBox_Info.AppendText("-> " + info + "  time: " + DateTime.Now.ToString("HH:mm:ss") + "\r\n");
            richTextBox_Info.SelectionStart = richTextBox_Info.Text.Length;
            richTextBox_Info.Focus();
            richTextBox_Info.ScrollToCaret();  /* 滚动到控件光标处 */
            /* 自动导入期间不处理消息, 用户的操作等导入结束后再执行 */
            if (auto_load_flag == false)
            {
                // Counts nested message pumps. A File_Change delegate that runs during this
                // DoEvents sees do_events_cnt > 0 and defers the import until the operation has
                // finished.
                do_events_cnt++;
                Application.DoEvents();
                do_events_cnt--;
            }
        }
        /* 加载文件到代码缓冲区 */
        private bool Load_File_To_Code_Buf()
        {
            // Parses an Intel HEX file into code_buf and records the highest address written in
            // over_addr. A record has ':' first, the byte count at characters 1-2, the address at
            // 3-6, the type at 7-8 and data from 9.
            string line;
            string data_flags;

            uint Line_Byte_Num = 0;
            uint My_Start_Addr = 0;
            uint My_Over_Addr = 0;
            int Offset = 0;

            over_addr = 0x00;

            for (uint i = 0; i < 65536; i++)    /* 清空代码缓冲区 */
            {
                code_buf[i] = 0xFF;
            }

            StreamReader sr = null;
            try
            {
                sr = new StreamReader(file_route);

                while (true)
                {
                    line = sr.ReadLine();

                    // A null line means the end of the stream, and type "01" is the end-of-file
                    // record; both stop the loop. A line shorter than nine characters, including
                    // an empty line, makes Substring throw, and the catch returns false.
                    data_flags = (line == null) ? null : line.Substring(7, 2);
                    if (data_flags == "01" || data_flags == null)
                    {
                        break;
                    }
                    // Only types "00" and "20" are copied. Other record types are skipped, so
                    // extended-address records have no effect and all data lands in the first 64
                    // KB.
                    if (data_flags == "00" || data_flags == "20")
                    {
                        // For example, ":10010000…" has a count of 0x10 at address 0x0100, so it
                        // fills addresses 0x0100-0x010F and My_Over_Addr becomes 0x010F.
                        Line_Byte_Num = Convert.ToUInt16(line.Substring(1, 2), 16);
                        My_Start_Addr = Convert.ToUInt16(line.Substring(3, 4), 16);
                        My_Over_Addr = My_Start_Addr + Line_Byte_Num - 1;
                        Offset = 9;

                        for (uint i = My_Start_Addr; i <= My_Over_Addr; i++)
                        {
                            code_buf[i] = Convert.ToByte(line.Substring(Offset, 2), 16);
                            Offset += 2;
                        }

                        if (over_addr < My_Over_Addr)
                        {
                            over_addr = My_Over_Addr;
                        }
                    }
                }
                sr.Close();

                check_sum = 0x00;

                // Sums every byte from 0 through over_addr, including 0xFF gaps, then takes the
                // two's complement kept to 16 bits. A sum of 0x0123 becomes ~0x0123+1 =
                // 0xFFFFFEDD, and masking gives 0xFEDD.
                for (uint i = 0; i <= over_addr; i++)    /* 统计效验和 */
                {
                    check_sum += code_buf[i];
                }
                check_sum = ~check_sum;
                check_sum++;
                check_sum &= 0xFFFF;

                Display_Info("效验和:" + (Convert.ToString(check_sum, 16)).ToUpper().PadLeft(4, '0') + "h");
                Display_Info("结束地址:" + (Convert.ToString(over_addr, 16)).ToUpper().PadLeft(4, '0') + "h");

                return true;
            }
            catch
            {
                if (sr != null)
                    sr.Close();     /* 出错时也关闭文件 */
                return false;
            }
        }
        /* 加载固件升级文件到代码缓冲区 */
        private bool Load_Updata_To_Code_Buf()
        {
            string line;
            string data_flags;

            uint Line_Byte_Num = 0;
            uint My_Start_Addr = 0;
            uint My_Over_Addr = 0;
            int Offset = 0;

            over_addr = 0x00;

            for (uint i = 0; i < 65536; i++)    /* 清空代码缓冲区 */
            {
                code_buf[i] = 0xFF;
            }

            StreamReader sr = null;
            try
            {
                sr = new StreamReader(updata_route);

                while (true)
                {
                    line = sr.ReadLine();

                    data_flags = (line == null) ? null : line.Substring(7, 2);
                    if (data_flags == "01" || data_flags == null)
                    {
                        break;
                    }
                    if (data_flags == "00" || data_flags == "20")
                    {
                        Line_Byte_Num = Convert.ToUInt16(line.Substring(1, 2), 16);
                        My_Start_Addr = Convert.ToUInt16(line.Substring(3, 4), 16);
                        My_Over_Addr = My_Start_Addr + Line_Byte_Num - 1;
                        Offset = 9;

                        for (uint i = My_Start_Addr; i <= My_Over_Addr; i++)
                        {
                            code_buf[i] = Convert.ToByte(line.Substring(Offset, 2), 16);
                            Offset += 2;
                        }

                        if (over_addr < My_Over_Addr)
                        {
                            over_addr = My_Over_Addr;
                        }
                    }
                }
                sr.Close();

                check_sum = 0x00;

                for (uint i = 0; i <= over_addr; i++)    /* 统计效验和 */
                {
                    check_sum += code_buf[i];
                }
                check_sum = ~check_sum;
                check_sum++;
                check_sum &= 0xFFFF;

                return true;
            }
            catch
            {
                if (sr != null)
                    sr.Close();     /* 出错时也关闭文件 */
                return false;
            }
        }

        /* 向设备写是数据 */
        private bool WriteDevice(COM_COMMAND cmd)
        {
            // Exceptions become false. Most callers ignore this result and rely on WaitDeviceAck
            // to detect a missing reply.
            try
            {
                Write_Buf[0] = 0;
                Write_Buf[1] = (byte)cmd;

                return MyHid.WriteReport(Write_Buf);
            }
            catch
            {
                return false;
            }
        }
        /* 从设备读是数据 */
        private bool ReadDevice()
        {
            try
            {
                // Clears the status byte so that a reply left over from an earlier exchange is not
                // mistaken for a new one.
                Read_Buf[1] = 0;

                return MyHid.ReadReport(Read_Buf);
            }
            catch
            {
                return false;
            }
        }
        /* 等待应答 */
        private bool WaitDeviceAck()
        {
            // Reads once, then checks Read_Buf[1] every 3 ms for up to 1000 rounds, about three
            // seconds. It returns true as soon as the byte is non-zero, and callers then test
            // which status code it holds.
            uint timeout = 0;

            Thread.Sleep(3);
            ReadDevice();
            while (Read_Buf[1] == 0)
            {
                Thread.Sleep(3);
                timeout++;
                if (timeout >= 1000)
                {
                    Display_Info("设备应答超时");
                    return false;
                }
            }
            return true;
        }
        /* 刷新代码缓冲区显示数据 */
        private void Renew_Code_Buf_Display()
        {
            // Builds the full dump of 4096 lines × 16 bytes = 65536 bytes. Each line is a space,
            // four hex digits, 'h' and four spaces, which is 10 characters. Then come 16 hex pairs
            // with trailing spaces in columns 10-57 and 16 characters in columns 58-73.
            // richTextBox_buf_Process depends on these column positions.
            UInt32 My_Start_Addr = 0x00;

            StringBuilder sb = new StringBuilder();
            sb.Length = 0x00;

            for (uint j = 0; j < 4096; j++)
            {
                sb.Append(' ' + (Convert.ToString(My_Start_Addr, 16)).ToUpper().PadLeft(4, '0') + "h    ");

                for (uint i = 0; i < 16; i++)
                {
                    sb.Append((Convert.ToString(code_buf[My_Start_Addr], 16)).ToUpper().PadLeft(2, '0') + ' ');
                    My_Start_Addr++;
                }

                // Steps back 16 addresses so the same bytes are printed again as characters.
                My_Start_Addr -= 16;

                for (uint k = 0; k < 16; k++)
                {
                    // Bytes below 0x20 or above 0x80 appear as '.', and every other byte is
                    // printed as its character.
                    if(code_buf[My_Start_Addr] < 0x20 || code_buf[My_Start_Addr] > 0x80)
                    {
                        sb.Append('.');
                    }
                    else
                    {
                        sb.Append((char)(code_buf[My_Start_Addr]));
                    }
                    My_Start_Addr++;
                }
                sb.Append('\r');
                sb.Append('\n');
            }
            richTextBox_buf.Text = sb.ToString();

            richTextBox_buf.Focus();  /* 允许richTextBox_buf获得焦点 */
        }
        /* 状态栏变化函数 */
        private void PrintBar(int max, int value)
        {
            // Clamps value to max. When the work is done, the bar is reset and the file path label
            // shown again; during work the bar is shown and the label hidden.
            if (value > max)
            {
                value = max;
            }
            progressBar1.Maximum = max;
            progressBar1.Value = value;

            if (value >= max)
            {
                progressBar1.Value = 0; /* 为了重绘界面 */
                label_file_path.Visible = true;
            }
            else
            {
                label_file_path.Visible = false;
                progressBar1.Visible = true;
            }
        }

        /* 升级 */
        private void button_updata_Click(object sender, EventArgs e)
        {
            // The update needs the fixed password text in the password box before any file is
            // chosen.
            if (textBox_Pass_Word.Text == "")
            {
                MessageBox.Show("请在密码框内填写升级密码", "提示");
                return;
            }
            else if (textBox_Pass_Word.Text != "UPGRADE_PASSWORD")
            {
                MessageBox.Show("升级密码错误", "错误");
                return;
            }

            uint max_addr = 0;
            uint data_timeout;
            uint cnt;

            OpenFileDialog open_file_dialog = new OpenFileDialog();
            open_file_dialog.FileName = "";
            open_file_dialog.FilterIndex = 1;
            open_file_dialog.RestoreDirectory = true;
            open_file_dialog.Filter = "十六进制文件(*.hex)|*.hex";

            if (open_file_dialog.ShowDialog() == DialogResult.OK)
            {
                Display_Info("------升级固件操作------");

                updata_route = open_file_dialog.FileName;
                /* 加载文件到代码缓冲区 */
                if (Load_Updata_To_Code_Buf() == false)
                {
                    Display_Info("导入升级文件失败，文件不符合或者损坏");
                    return;
                }
            }
            else
            {
                return; 
            }

            // Pumps messages once so the closed dialog is repainted before the blocking USB
            // traffic. The counter makes any file-watcher import that runs during this pump defer
            // itself.
            do_events_cnt++;
            Application.DoEvents();
            do_events_cnt--;

            if (Device_Link() == false)  
            {
                return;
            }

            // A CMD_PROGRESS reply to the start command means the device is still in its
            // application. The code waits 3.5 s for it to restart, reconnects and sends the start
            // command again without waiting for a reply. The 300 ms delay follows.
            WriteDevice(COM_COMMAND.CMD_UPDATA_START);

            if (WaitDeviceAck() == false)
            {
                MyHid.CloseDevice();
                return;
            }
            else if (Read_Buf[1] == (byte)COM_COMMAND.CMD_PROGRESS)     /* 当前处于应用程序中 */
            {
                Display_Info("正在重启编程器...");
                Thread.Sleep(3500);

                if (Device_Link() == false)  
                {
                    return;
                }
                WriteDevice(COM_COMMAND.CMD_UPDATA_START);
            }
            /* 延时一下等hid收发准备好 */
            Thread.Sleep(300);

            /* 开始擦除固件 */
            Display_Info("正在擦除固件...");
            // Erases 22 blocks of 2048 bytes, each named by its start address (cnt << 11) + 16384.
            // That runs from 0x4000 for cnt 0 to 0xE800 for cnt 21, and the address goes high byte
            // first in bytes 2-3.
            data_timeout = 22;
            for (cnt = 0; cnt < data_timeout; cnt++)
            {
                max_addr = (cnt << 11) + 16384;

                Write_Buf[2] = (byte)(max_addr >> 8);
                Write_Buf[3] = (byte)(max_addr & 0xFF);
                WriteDevice(COM_COMMAND.CMD_UPDATA_ERASE);

                if (WaitDeviceAck() == false)
                {
                    MyHid.CloseDevice();
                    return;
                }
                else if (Read_Buf[1] != (byte)COM_COMMAND.CMD_SUCEED)
                {
                    Display_Info("擦除固件失败");
                    MyHid.CloseDevice();
                    return;
                }
                PrintBar((int)data_timeout, (int)cnt);
                Thread.Sleep(100);
            }

            Display_Info("擦除固件成功");

            /* 开始写入新固件 */
            Display_Info("正在写入新固件...");
            max_addr = 0x00;
            max_addr = 16384;
            // Writes 32-byte packets starting at 0x4000. Bytes 2-3 hold the packet's start
            // address, and the inner loop advances max_addr by 32. Progress is shown relative to
            // 0x4000, so an over_addr of 0x4FFF means 128 packets.
            for (; max_addr <= over_addr; PrintBar((Convert.ToInt32(over_addr - 16384)), (Convert.ToInt32(max_addr - 16384))))
            {
                Write_Buf[2] = (byte)(max_addr >> 8);      
                Write_Buf[3] = (byte)(max_addr & 0xFF);

                cnt = 0x00;
                
                for (cnt = 4; cnt < ( 32 + 4 ); cnt++)
                {
                    Write_Buf[cnt] = code_buf[max_addr++];
                }

                WriteDevice(COM_COMMAND.CMD_UPDATA_DATA);

                if (WaitDeviceAck() == false)
                {
                    Display_Info("写入新固件失败");
                    MyHid.CloseDevice();
                    return;
                }
                else if (Read_Buf[1] != (byte)COM_COMMAND.CMD_SUCEED)
                {
                    Display_Info("写入新固件失败");
                    MyHid.CloseDevice();
                    return;
                }
            }

            /* 更新固件完成 */
            WriteDevice(COM_COMMAND.CMD_UPDATA_END);
            Display_Info("写入新固件成功");
            MyHid.CloseDevice();
            MessageBox.Show("升级固件完成,请重新导入文件和设置编程选项", "提示");
        }
        /// <summary>
        /// Looks for the device and closes it again if the search fails. On success the device
        /// stays open, and each caller must call MyHid.CloseDevice when its exchange ends.
        /// </summary>
        private bool Device_Link()
        {
            if (MyHid.Find_Device() == false)
            {
                MyHid.CloseDevice();
                Display_Info("未找到设备"); 
                return false;
            }
            return true;
        }
        /// <summary>
        /// Turns a click in the dump into a selection of one whole byte. In the hex area, column 23
        /// becomes (23-10)/3*3+10 = 22, which selects the two digits of byte 4. A column below 10
        /// snaps to the first byte. Columns 58 and above select one character, and column 74, just
        /// past the last character, moves back one.
        /// </summary>
        private void richTextBox_buf_Process()
        {
            int sel = richTextBox_buf.SelectionStart;
            int sel1 = sel - richTextBox_buf.GetFirstCharIndexOfCurrentLine();
            sel -= sel1;
            if (sel1 < 58)
            {
                if (sel1 < 10)
                {
                    sel += 10;
                }
                else
                {
                    sel1 -= 10;
                    sel1 /= 3;
                    sel1 *= 3;
                    sel1 += 10;
                    sel += sel1;
                }
                /* 只在选区变化时赋值, 避免SelectionChanged无限递归 */
                if (richTextBox_buf.SelectionStart != sel) richTextBox_buf.SelectionStart = sel;
                if (richTextBox_buf.SelectionLength != 2) richTextBox_buf.SelectionLength = 2;
            }
            else
            {
                if (sel1 == 74)
                {
                    richTextBox_buf.SelectionStart -= 1;
                }
                if (richTextBox_buf.SelectionLength != 1) richTextBox_buf.SelectionLength = 1;
            }
        }

        /// <summary>
        /// MouseDown, MouseUp and SelectionChanged all snap the selection the same way.
        /// </summary>
        private void richTextBox_buf_MouseDown(object sender, MouseEventArgs e)
        {
            richTextBox_buf_Process();
        }

        private void richTextBox_buf_MouseUp(object sender, MouseEventArgs e)
        {
            richTextBox_buf_Process();
        }

        private void richTextBox_buf_SelectionChanged(object sender, EventArgs e)
        {
            richTextBox_buf_Process();
        }
        
        /* 芯片品牌加载固件处理 */
        private bool Sonix_Load_File_To_Code_Buf()
        {
            // The whole ROM is always sent for this format, so the end address is the ROM size
            // rather than the last data byte.
            over_addr = rom_size;    /* 产生结束地址 */

            for (uint i = 0; i < 65536; i++)    /* 清空代码缓冲区 */
            {
                code_buf[i] = 0xFF;
            }

            try
            {
                FileStream fs = new FileStream(file_route, FileMode.Open);
                BinaryReader br = new BinaryReader(fs);

                br.Read(this.code_buf, 0, (int)rom_size + 257);

                br.Close();
                fs.Close();

                for (uint i = 0; i <= rom_size; i++)
                {
                    code_buf[i] = code_buf[i + 256];
                }
                for (uint i = rom_size + 1; i <= rom_size + 256; i++)
                {
                    code_buf[i] = 0xFF;
                }

                check_sum = 0x00;

                // This checksum is the plain byte sum kept to 16 bits, not the two's complement
                // the HEX loaders use.
                for (uint i = 0; i <= over_addr; i++)    /* 统计效验和 */
                {
                    check_sum += code_buf[i];
                    check_sum &= 0xFFFF;
                }

                Display_Info("效验和:" + (Convert.ToString(check_sum, 16)).ToUpper().PadLeft(4, '0') + "h");
                Display_Info("结束地址:" + (Convert.ToString(over_addr, 16)).ToUpper().PadLeft(4, '0') + "h");

                return true;
            }
            catch
            {
                return false;
            }
        }
        /* 加载加密的wr1烧录文件 */
        private bool Wr1_Load_File_To_Code_Buf()
        {
            for (uint i = 0; i < 65536; i++)    /* 清空代码缓冲区 */
            {
                code_buf[i] = 0xFF;
            }

            try
            {
                FileStream fs = new FileStream(file_route, FileMode.Open);
                BinaryReader br = new BinaryReader(fs);
                   
                // The header goes into code_buf[1..32], one place lower than its source bytes
                // Write_Buf[2..33]. So code_buf[1..2] is the checksum, [3..4] the end address,
                // [7..8] the ROM size, [9..12] the options, [13..14] the voltages and [29..32] the
                // lock bytes.
                br.Read(this.code_buf, 1, 32);  /* 先读取参数 */
                
                // Inverts bytes 1-28 to undo the inversion the writer applied. The lock bytes at
                // 29-32 are kept as stored.
                for (uint i = 1; i < 29; i++)
                {
                    code_buf[i] = (byte)(~code_buf[i]);
                }

                check_sum = code_buf[1];
                check_sum <<= 8;
                check_sum += code_buf[2];

                over_addr = code_buf[3];
                over_addr <<= 8;
                over_addr += code_buf[4];

                rom_size = code_buf[7];
                rom_size <<= 8;
                rom_size += code_buf[8];

                setup_option = code_buf[9];
                setup_option <<= 8;
                setup_option += code_buf[10];
                setup_option <<= 8;
                setup_option += code_buf[11];
                setup_option <<= 8;
                setup_option += code_buf[12];

                // Brand and type in header bytes 5-6 are not read back; the current chip selection
                // supplies them when sending.
                vdd_val = code_buf[13];
                vpp_val = code_buf[14];

                wr1_lock[0] = code_buf[29];
                wr1_lock[1] = code_buf[30];
                wr1_lock[2] = code_buf[31];
                wr1_lock[3] = code_buf[32];

                // Code bytes are read over the header starting at index 0. They stay in their
                // stored form and are sent that way, together with the lock bytes, without a new
                // checksum.
                br.Read(this.code_buf, 0, (int)over_addr + 1); /* 再读取烧录数据 */

                br.Close();
                fs.Close();

                Display_Info("效验和:" + (Convert.ToString(check_sum, 16)).ToUpper().PadLeft(4, '0') + "h");
                Display_Info("结束地址:" + (Convert.ToString(over_addr, 16)).ToUpper().PadLeft(4, '0') + "h");

                return true;
            }
            catch
            {
                return false;
            }
        }

        /* 加载文件到代码缓冲区 */
        private bool Load_Data_To_Code_Buf()
        {
            // The ".wr1" suffix test is case-sensitive. A path shorter than four characters would
            // make Substring throw. Other files go to the loader for the current brand.
            if (file_route.Substring(file_route.Length - 4, 4) == ".wr1")   /* 加密文件 */
            {
                return Wr1_Load_File_To_Code_Buf();
            }

            switch (chip_brand)
            {
                case "SAMSUNG":
                    return Load_File_To_Code_Buf();

                case "SONIX":
                    return Sonix_Load_File_To_Code_Buf();

                default:
                    return Load_File_To_Code_Buf();
            }
        }
        /* 加载固件到设备 */
        private void Load_To_Device()
        {
            // Loads the chosen file, refreshes the dump, then sends the start packet, optionally
            // erases, and streams the image. The device is closed on every exit after Device_Link
            // succeeds.
            if (Load_Data_To_Code_Buf())  /* 加载文件到代码缓冲区 */
            {
                Renew_Code_Buf_Display();
            }
            else
            {
                Display_Info("导入文件失败，文件不符合或者损坏");
                return;
            }

            if (Device_Link())  /* 发送导入文件所需信息 */
            {
                // Start packet layout: checksum in bytes 2-3, end address in 4-5, brand in 6, type
                // in 7, ROM size in 8-9 and options in 10-13, all big-endian; then VDD in 14 and
                // VPP in 15.
                Write_Buf[2] = (byte)(check_sum >> 8);
                Write_Buf[3] = (byte)(check_sum & 0xFF);
                Write_Buf[4] = (byte)(over_addr >> 8);
                Write_Buf[5] = (byte)(over_addr & 0xFF);
                
                Write_Buf[6] = this.Get_Chip_Brand();
                Write_Buf[7] = this.Get_Chip_Type();

                Write_Buf[8] = (byte)(rom_size >> 8);
                Write_Buf[9] = (byte)(rom_size & 0xFF);
                Write_Buf[10] = (byte)(setup_option >> 24);
                Write_Buf[11] = (byte)((setup_option & 0x00FF0000) >> 16);
                Write_Buf[12] = (byte)((setup_option & 0x0000FF00) >> 8);
                Write_Buf[13] = (byte)(setup_option & 0x000000FF);
                Write_Buf[14] = vdd_val;
                Write_Buf[15] = vpp_val;

                /* 发送文件名 */
                string file_name;

                // Bytes 16-29 hold a 14-character name. For SD cards it is at most 10 characters
                // of the base name plus ".BM3", for example "MY_PROJECT" becomes "MY_PROJECT.BM3".
                // Otherwise it is the full name cut to 14 characters.
                if(load_sd_flag)
                {
                    file_name = Path.GetFileNameWithoutExtension(file_route).ToUpper();
                    if (file_name.Length > 10)
                        file_name = file_name.Substring(0, 10);
                    file_name += ".BM3";
                }
                else
                {
                    file_name = Path.GetFileName(file_route).ToUpper();
                    if (file_name.Length > 14)
                        file_name = file_name.Substring(0, 14);
                }

                byte[] char_buf = new byte[1];

                int i;

                // Short names are padded with spaces, so "MY_PROG.HEX" fills 11 bytes plus 3
                // spaces. Encoding.ASCII turns non-ASCII characters into '?', which is below 'a'
                // and is kept.
                for (i = 0; i < 14; i++)
                {
                    if(i >= file_name.Length)
                    {
                        Write_Buf[i + 16] = 0x20;
                    }
                    else
                    {
                        char_buf = Encoding.ASCII.GetBytes(file_name.Substring(i, 1));
                        // After upper-casing, any byte at or above 'a' (0x61) becomes a space, so
                        // only characters below 0x61 are sent.
                        if (char_buf[0] < 'a')
                            Write_Buf[i + 16] = char_buf[0];
                        else
                            Write_Buf[i + 16] = 0x20;
                    }
                }

                // Lock bytes are zero for ordinary files and come from the .wr1 header otherwise.
                if(file_route.Substring(file_route.Length - 4, 4) != ".wr1")
                {
                    Write_Buf[30] = 0;
                    Write_Buf[31] = 0;
                    Write_Buf[32] = 0;
                    Write_Buf[33] = 0;
                }
                else
                {
                    Write_Buf[30] = wr1_lock[0];
                    Write_Buf[31] = wr1_lock[1];
                    Write_Buf[32] = wr1_lock[2];
                    Write_Buf[33] = wr1_lock[3];
                }

                if (load_sd_flag == false)
                    WriteDevice(COM_COMMAND.CMD_CODE_START);
                else
                    WriteDevice(COM_COMMAND.CMD_SD_START);

                if (WaitDeviceAck() == false)
                {
                    MyHid.CloseDevice();
                    return;
                }
                else if (Read_Buf[1] != (byte)COM_COMMAND.CMD_SUCEED)
                {
                    Display_Info("导入编程信息错误");
                    MyHid.CloseDevice();
                    return;
                }

                /* 删除芯片中旧的代码 */
                Display_Info("正在删除旧文件...");
                // Only a normal import sends CMD_CODE_ERASE. The 30 × 10 ms progress steps run in
                // both cases.
                PrintBar(30, 0);
                if(load_sd_flag == false)
                {
                    this.WriteDevice(COM_COMMAND.CMD_CODE_ERASE);
                    if (WaitDeviceAck() == false)
                    {
                        MyHid.CloseDevice();
                        return;
                    }
                    else if (Read_Buf[1] != (byte)COM_COMMAND.CMD_SUCEED)
                    {
                        Display_Info("删除旧文件失败");
                        MyHid.CloseDevice();
                        return;
                    }
                }
                for (i = 0; i < 30; i++)
                {
                    System.Threading.Thread.Sleep(10);
                    PrintBar(30, i);
                }
                Display_Info("删除旧文件成功");

                /* 开始导入文件 */
                PrintBar(100, 0);
                Display_Info("正在导入文件...");
                uint clu_addr = 0;
                // Sends the image in 32-byte packets with the start address in bytes 2-3. The last
                // packet can run past over_addr, so an over_addr of 0x0010 sends two packets
                // covering 0x00-0x3F. An over_addr of 0x0FFF sends 128 packets.
                for (clu_addr = 0x00; clu_addr <= over_addr;)
                {
                    Write_Buf[2] = (byte)(clu_addr >> 8);
                    Write_Buf[3] = (byte)(clu_addr & 0xFF);
                    for (uint j = 4; j < (32 + 4); j++)
                    {
                        Write_Buf[j] = code_buf[clu_addr++];
                    }

                    if(load_sd_flag == false)
                        WriteDevice(COM_COMMAND.CMD_CODE_DATA);
                    else
                        WriteDevice(COM_COMMAND.CMD_SD_DATA);

                    if (WaitDeviceAck() == false)
                    {
                        MyHid.CloseDevice();
                        return;
                    }
                    else if (Read_Buf[1] != (byte)COM_COMMAND.CMD_SUCEED)
                    {
                        Display_Info("导入文件失败");
                        MyHid.CloseDevice();
                        return;
                    }
                    PrintBar(Convert.ToInt32(over_addr), Convert.ToInt32(clu_addr));
                }
                /* 结束导入 */

                if(load_sd_flag == false)
                    WriteDevice(COM_COMMAND.CMD_CODE_END);
                else
                    WriteDevice(COM_COMMAND.CMD_SD_END);
                System.Threading.Thread.Sleep(10);
                Display_Info("导入文件成功");
                MyHid.CloseDevice();
                // The size check happens only after the transfer, and it warns without stopping
                // anything.
                if (over_addr > rom_size)
                {
                    Display_Info("烧录文件超出芯片ROM容量");
                }
            }
            else
            {
                return;
            }
        }
        /* 导入文件 */
        private void button_LoadData_To_Device()
        {
            OpenFileDialog open_file_dialog = new OpenFileDialog();
            open_file_dialog.FileName = "";      //选择的文件名称
            open_file_dialog.FilterIndex = 0;
            open_file_dialog.RestoreDirectory = true;

            // The file filter depends on the brand. A .wr1 file is offered for every brand, and
            // Load_Data_To_Code_Buf sends it to its own loader.
            switch (chip_brand)
            {
                case "SAMSUNG":
                    open_file_dialog.Filter = "十六进制文件(*.hex,*.a18,*.wr1)|*.hex;*.a18;*.wr1";
                    break;

                case "SONIX":
                    open_file_dialog.Filter = "十六进制文件(*.sn8,*.wr1)|*.sn8;*.wr1";
                    break;

                default:
                    open_file_dialog.Filter = "十六进制文件(*.hex,*.wr1)|*.hex;*.wr1";
                    break;
            }

            if (open_file_dialog.ShowDialog() == DialogResult.OK)  /* 从对话框获取选择文件路径 */
            {
                file_route = open_file_dialog.FileName;
                // Shows at most the first 80 characters of the path in the label.
                if (file_route.Length > 80)
                {
                    label_file_path.Text = "文件位置: " + file_route.Substring(0, 80);
                }
                else
                {
                    label_file_path.Text = "文件位置: " + file_route;
                }
                FileInfo f = new FileInfo(file_route);
                // Records the file's time at import so File_Change does not import the same file
                // again straight away.
                file_old_time = f.LastWriteTime.ToString();  /* 记录导入文件时间 */

                if (load_sd_flag == false)
                    Display_Info("------导入文件操作------");
                else
                    Display_Info("------导入SD卡操作------");

                Load_To_Device();
            }
        }

        private void button_LoadData_Click(object sender, EventArgs e)
        {
            button_LoadData_To_Device();
        }
        private void Send_Auto_Prog_Command()
        {
            // Checks only that a file has been chosen. Whether the device holds that image is not
            // checked.
            if (file_route == "")
            {
                MessageBox.Show("代码缓冲区不能为空,请导入文件后再试", "提示");
            }
            else
            {
                Display_Info("------自动编程操作------");

                if (Device_Link() == false)
                {
                    return;
                }
                WriteDevice(COM_COMMAND.CMD_AUTO_PRO);

                if (WaitDeviceAck() == false)    /* 等待应答超时 */
                {
                    Display_Info("发送自动编程命令失败");
                }
                else if (Read_Buf[1] == (byte)COM_COMMAND.CMD_SUCEED)
                {
                    Display_Info("发送自动编程命令成功");
                }
                else
                {
                    Display_Info("发送自动编程命令失败");
                }
                MyHid.CloseDevice();
            }
        }
        /* 发送自动编程命令 */
        private void button_auto_pro_Click(object sender, EventArgs e)
        {
            Send_Auto_Prog_Command();
        }
        /* 写入数据过程 */
        private bool Write_Chip()
        {
            Display_Info("正在写入数据...");
            WriteDevice(COM_COMMAND.CMD_WRITE_CHIP);
            if (WaitDeviceAck() == false)
            {
                Display_Info("写入数据失败");
                return false;
            }
            else if (Read_Buf[1] == (byte)COM_COMMAND.CMD_SUCEED)
            {
                Display_Info("写入数据成功");
                return true;
            }
            else
            {
                Display_Info("写入数据失败");
                return false;
            }
        }
        /* 写入数据 */
        private void button_write_chip_Click(object sender, EventArgs e)
        {
            if (Device_Link() == false)
            {
                return;
            }
            Write_Chip();
            MyHid.CloseDevice();
        }
        /* 文件改变自动导入 */
        private void File_Change()
        {
            while (true)
            {
                // Idles in 300 ms steps until a file has been imported and automatic import is
                // switched on.
                while (file_route == "" || checkBox_Auto_Load.Checked == false)
                {
                    Thread.Sleep(300);      /* 避免影响cpu */
                }
                Thread.Sleep(300);          /* 延时一下,防止报告文件正在被另一个进程使用 */

                FileInfo f = new FileInfo(file_route);

                if (f.Exists)
                { 
                    // Dates are compared as strings, so any change in the displayed write time
                    // counts as a change.
                    if(f.LastWriteTime.ToString() != file_old_time)
                    {
                        Thread.Sleep(300);          /* 延时一下,防止报告文件正在被另一个进程使用 */
                        // The new time is stored before the import is queued so the same edit is
                        // not handled twice.
                        file_old_time = f.LastWriteTime.ToString();  /* 导入文件时间 */

                        /* 导入和烧写交给界面线程执行, Mono下其它线程刷新控件会卡死 */
                        EndInvoke(BeginInvoke(new MethodInvoker(() =>
                        {
                            /* 用户的操作正在进行(处理消息时调入), 留到下次再导入 */
                            if (do_events_cnt > 0)
                            {
                                // The UI is inside a user operation, so the stored time is
                                // cleared; the next poll, about 300 ms later, sees a change and
                                // tries again.
                                file_old_time = "";
                                return;
                            }
                            // Stops Display_Info from pumping messages during the import, so user
                            // clicks wait until the import and any auto-program have finished.
                            auto_load_flag = true;
                            Display_Info("------自动导入文件------");
                            Load_To_Device();
                            Thread.Sleep(300);                /* 延时一下,为了外部短时内重复烧写改变 */
                            /* 自动烧写 */
                            if (checkBox_Change_Program.Checked)
                            {
                                Send_Auto_Prog_Command();
                            }
                            auto_load_flag = false;
                        })));
                    }
                }
            }
        }
        /// <summary>
        /// Scrolls the marquee label one pixel left every Ad_Speed ms. EndInvoke makes the worker
        /// wait until the UI thread has moved the label.
        /// </summary>
        private void Ad_Move()
        {
            while (true)
            {
                Thread.Sleep(Ad_Speed);
                /* 在界面线程中移动label_Ad, Mono下其它线程刷新控件会破坏界面库的内存 */
                try
                {
                    EndInvoke(BeginInvoke(new MethodInvoker(() =>
                    {
                        /* 让label_Ad每次向左移动1像素 */
                        label_Ad.Left -= 1;
                        /* 如果label_Ad移出窗体左边框,就回设其Left值到右边,这样就形成走马灯效果 */
                        if (label_Ad.Right < 0)
                        {
                            label_Ad.Text = Ad_Text;
                            // Once the label has left the window, it restarts at the right edge
                            // with the current Ad_Text, which may be the downloaded text.
                            label_Ad.Left = this.Width;
                        }
                    })));
                }
                catch
                {
                    return;     /* 窗体已关闭 */
                }
            }
        }
        /* 广告下载 */
        private void Ad_DownFile()
        {
            /* 下载广告文件 */
            System.Net.WebClient wc = new System.Net.WebClient();
            string route = System.Windows.Forms.Application.StartupPath + "\\smp_1_ad.tmp";

            try
            {
                wc.DownloadFile("http://www.vendor.example/smp_1_ad.txt", route);
            
                Ad_Http = IniFile.Read_Ini("TITLE", "HTTP", route);
                Ad_Text = IniFile.Read_Ini("TITLE", "INFO", route);
                Ad_Speed = Convert.ToInt32(IniFile.Read_Ini("TITLE", "SPEED", route));

                File.Delete(route);
            }
            catch 
            {

            }
            wc.Dispose();
            MyThread_Ad_Down.Abort();
        }

        private void label_Ad_Click(object sender, EventArgs e)
        {
            // An empty link means a click does nothing.
            if(Ad_Http != "")
            {
                Uri ad_uri;
                /* 只打开网页链接 */
                if (Uri.TryCreate(Ad_Http, UriKind.Absolute, out ad_uri) && (ad_uri.Scheme == Uri.UriSchemeHttp || ad_uri.Scheme == Uri.UriSchemeHttps))
                {
                    System.Diagnostics.Process.Start(ad_uri.AbsoluteUri);
                }
            }
        }
        
        /// <summary>
        /// Reads the current chip's section from chip_list.ini. A missing ROM type ends the
        /// process, so a bad or missing section stops the program here.
        /// </summary>
        private void Get_Chip_Norms()
        {
            string line;

            string ini_route = System.Windows.Forms.Application.StartupPath + "\\chip_list.ini";

            rom_type = IniFile.Read_Ini(Chip_Type, "ROM类型", ini_route);
            if (rom_type == "")
            {
                MessageBox.Show("\"chip_list.ini\"错误", "错误");
                Application.Exit();
                System.Environment.Exit(0);     /* Application.Exit之后代码仍会执行, 直接结束进程 */
            }
            // Removes the unit character and scales it. The first brand and unknown brands use
            // 1024, so "4K" gives 4095 (0x0FFF). The second brand uses 2048, so "2K" also gives
            // 4095. Text that is not a number makes Convert.ToUInt32 throw.
            line = IniFile.Read_Ini(Chip_Type, "ROM容量", ini_route);
            switch (chip_brand)
            {
                case "SAMSUNG":
                    rom_size = ((((Convert.ToUInt32(line.Substring(0, line.Length - 1))) * 1024)) - 1);
                    break;

                case "SONIX":
                    rom_size = ((((Convert.ToUInt32(line.Substring(0, line.Length - 1))) * 2048)) - 1);
                    break;

                default:
                    rom_size = ((((Convert.ToUInt32(line.Substring(0, line.Length - 1))) * 1024)) - 1);
                    break;
            }

            // Voltage text that is not in the table falls back to 50, which is 5 V.
            line = IniFile.Read_Ini(Chip_Type, "VDD电压", ini_route);
            switch (line)
            {
                case "3.3V":
                    vdd_val = 33;
                    break;
                case "5V":
                    vdd_val = 50;
                    break;
                default:
                    vdd_val = 50;
                    break;
            }
            line = IniFile.Read_Ini(Chip_Type, "VPP电压", ini_route);
            switch (line)
            {
                case "3.3V":
                    vpp_val = 33;
                    break;
                case "5V":
                    vpp_val = 50;
                    break;
                case "9V":
                    vpp_val = 90;
                    break;
                case "11V":
                    vpp_val = 110;
                    break;
                case "12.5V":
                    vpp_val = 125;
                    break;
                case "13.5V":
                    vpp_val = 135;
                    break;
                default:
                    vpp_val = 50;
                    break;
            }
        }

        /// <summary>
        /// Logs the chip entry's raw ini strings, re-reading each one from chip_list.ini.
        /// </summary>
        private void Display_Chip_Info()
        {
            string ini_route = System.Windows.Forms.Application.StartupPath + "\\chip_list.ini";
            Display_Info("MCU品牌: " + chip_brand);
            Display_Info("MCU型号: " + chip_name);
            Display_Info("ROM类型: " + IniFile.Read_Ini(Chip_Type, "ROM类型", ini_route));
            Display_Info("ROM容量: " + IniFile.Read_Ini(Chip_Type, "ROM容量", ini_route));
            Display_Info("VPP电压: " + IniFile.Read_Ini(Chip_Type, "VPP电压", ini_route));
            Display_Info("VDD电压: " + IniFile.Read_Ini(Chip_Type, "VDD电压", ini_route));
            Display_Info("GND脚位: " + IniFile.Read_Ini(Chip_Type, "GND脚位", ini_route));
            Display_Info("VPP脚位: " + IniFile.Read_Ini(Chip_Type, "VPP脚位", ini_route));
            Display_Info("VDD脚位: " + IniFile.Read_Ini(Chip_Type, "VDD脚位", ini_route));

        }

        /// <summary>
        /// Applies a new chip choice. If Chip_Type_Change_Setup succeeds, the proposed options are
        /// committed and the choice is saved to dralano.ini. Otherwise the saved type is reloaded,
        /// which also resets the combo box text, so the selection reverts.
        /// </summary>
        private void comboBox_Chip_Type_SelectionChangeCommitted(object sender, EventArgs e)
        {
            string ini_route = System.Windows.Forms.Application.StartupPath + "\\dralano.ini";
            Display_Info("------选择型号操作------");
            Chip_Type = comboBox_Chip_Type.Text;

            string[] nick = Chip_Type.Split('-');
            chip_brand = nick[0];
            chip_name = nick[1];

            if (Chip_Type_Change_Setup())
            {
                setup_option = setup_option_tmp;
                Display_Chip_Info();
                IniFile.Write_Ini("DRALANO", "芯片型号", Chip_Type, ini_route);
            }
            else
            {
                /* 加载上次关闭时的芯片型号 */
                Load_Chip_Type_Data();
                Get_Chip_Norms();
                Renew_Setup_Option_Text();
                Renew_Setup_CheckBox();
            }
        }
        /// <summary>
        /// Packs the checkboxes and speed radios into the setup_option layout. For example,
        /// checkBox1, checkBox3 and radioButton2 give 0x01 + 0x04 + 0x01000000 = 0x01000005.
        /// </summary>
        private uint Get_ChexBox_Setup_Option()
        {
            uint tmp_setup_option = 0;

            tmp_setup_option += checkBox1.Checked ? 0x00000001U : (uint)0x00;
            tmp_setup_option += checkBox2.Checked ? 0x00000002U : (uint)0x00;
            tmp_setup_option += checkBox3.Checked ? 0x00000004U : (uint)0x00;
            tmp_setup_option += checkBox4.Checked ? 0x00000008U : (uint)0x00;
            tmp_setup_option += checkBox5.Checked ? 0x00000010U : (uint)0x00;
            tmp_setup_option += checkBox6.Checked ? 0x00000020U : (uint)0x00;
            tmp_setup_option += checkBox7.Checked ? 0x00000040U : (uint)0x00;
            tmp_setup_option += checkBox8.Checked ? 0x00000080U : (uint)0x00;
            tmp_setup_option += checkBox9.Checked ? 0x00000100U : (uint)0x00;

            tmp_setup_option += checkBox_Auto_Mode.Checked ? 0x00000200U : (uint)0x00;
                                                                                
            // The fastest speed is index 0, so radioButton1 adds nothing.
            tmp_setup_option += radioButton1.Checked ? 0x00000000U : (uint)0x00;
            tmp_setup_option += radioButton2.Checked ? 0x01000000U : (uint)0x00;
            tmp_setup_option += radioButton3.Checked ? 0x02000000U : (uint)0x00;
            tmp_setup_option += radioButton4.Checked ? 0x03000000U : (uint)0x00;
            tmp_setup_option += radioButton5.Checked ? 0x04000000U : (uint)0x00;

            return tmp_setup_option;
        }

        /// <summary>
        /// Saves the automatic import choice as "开" or "关", which Load_IniFile reads at startup.
        /// </summary>
        private void checkBox_Auto_Load_MouseClick(object sender, MouseEventArgs e)
        {
            string ini_route = System.Windows.Forms.Application.StartupPath + "\\dralano.ini";

            if (checkBox_Auto_Load.Checked)
            {
                IniFile.Write_Ini("DRALANO", "自动导入", "开", ini_route);
            }
            else
            {
                IniFile.Write_Ini("DRALANO", "自动导入", "关", ini_route);
            }
        }

        /// <summary>
        /// Shared MouseClick handler for the nine option boxes, the auto mode box and the five
        /// speed radios. It sends the password and the new options, and only a CMD_SUCEED reply
        /// commits them.
        /// </summary>
        private void checkBox_Change_MouseClick(object sender, MouseEventArgs e)
        {
            if(Read_Pass_Word() == false)
            {
                return;
            }
            /* 如果第一次连接不上设备会导致编程选项按键无反映 */
            if (Device_Link() == false)
            {
                // With no device, the boxes are reset from the stored setup_option so the click
                // does not appear to have taken effect.
                Renew_Setup_CheckBox();
                return;
            }
            /* 记下编程选项设置 */
            setup_option_tmp = Get_ChexBox_Setup_Option();

            // Layout: the password in bytes 2-9 and the options big-endian in bytes 10-13.
            for (uint i = 0; i < 8; i++)
            {
                Write_Buf[i + 2] = pass_word[i];      /* 发送密码 */
            }

            Write_Buf[10] = (byte)(setup_option_tmp >> 24);
            Write_Buf[11] = (byte)((setup_option_tmp & 0x00FF0000) >> 16);
            Write_Buf[12] = (byte)((setup_option_tmp & 0x0000FF00) >> 8);
            Write_Buf[13] = (byte)(setup_option_tmp & 0x000000FF);
            /* 发送编程选项设置 */
            WriteDevice(COM_COMMAND.CMD_OPTION);
            if (WaitDeviceAck() == false)    /* 等待应答 */
            {
                Display_Info("写编程选项失败");
            }
            else if (Read_Buf[1] == (byte)COM_COMMAND.CMD_PASS_WORD)   /* 密码出错 */
            {
                MessageBox.Show("密码错误!", "提示");
            }
            else if (Read_Buf[1] != (byte)COM_COMMAND.CMD_SUCEED)    /* 未写入成功 */
            {
                Display_Info("写编程选项失败");
            }
            else
            {
                setup_option = setup_option_tmp;
            }
            // Runs on every outcome, so a rejected or failed change is undone on screen and the
            // boxes match setup_option.
            Renew_Setup_CheckBox();
            MyHid.CloseDevice();
        }
        /// <summary>
        /// Accepts only the first brand and four listed names of the second brand. It then loads
        /// the chip data, applies default options and sends CMD_INFO. It returns true only on a
        /// CMD_SUCEED reply, and setup_option is left for the caller to update.
        /// </summary>
        private bool Chip_Type_Change_Setup()
        {
            switch (chip_brand)
            {
                case "SAMSUNG":
                    break;

                case "SONIX":
                    switch (chip_name)
                    {
                        case "SN8P2501B":
                            break;
                        case "SN8P2602B":
                            break;
                        case "SN8P2711":
                            break;
                        case "SN8P2722":
                            break;
                        default:
                            MessageBox.Show("当前固件不支持该芯片", "提示");
                            return false;
                    }
                    break;

                default:
                    MessageBox.Show("当前固件不支持该芯片", "提示");
                    return false;
            }

            Get_Chip_Norms();
            Renew_Setup_Option_Text();
            switch (chip_brand)
            {
                // Default options: an OTP part of the first brand gets blank check, write, verify,
                // SmartOption and lock. A flash part gets erase instead of blank check. Both get
                // LDC and hardware protect off.
                case "SAMSUNG":
                    if (rom_type == "OTP")
                    {
                        checkBox1.Checked = true;
                        checkBox2.Checked = false;
                        checkBox2.Enabled = false;
                        checkBox3.Checked = true;
                        checkBox4.Checked = true;
                        checkBox5.Checked = true;
                        checkBox5.Enabled = false;
                        checkBox6.Checked = false;
                        checkBox6.Enabled = false;
                        checkBox7.Checked = true;
                        checkBox8.Checked = false;
                        checkBox8.Enabled = false;
                    }
                    else
                    {
                        checkBox1.Checked = false;
                        checkBox2.Enabled = true;
                        checkBox2.Checked = true;
                        checkBox3.Checked = true;
                        checkBox4.Checked = true;
                        checkBox5.Enabled = true;
                        checkBox5.Checked = true;
                        checkBox6.Enabled = true;
                        checkBox6.Checked = false;
                        checkBox7.Checked = true;
                        checkBox8.Enabled = true;
                        checkBox8.Checked = false;
                    }

                    break;

                case "SONIX":
                    checkBox1.Checked = true;
                    checkBox2.Checked = false;

                    break;

                default:
                    checkBox1.Visible = false;
                    checkBox2.Visible = false;
                    checkBox3.Visible = false;
                    checkBox4.Visible = false;
                    checkBox5.Visible = false;
                    checkBox6.Visible = false;
                    checkBox7.Visible = false;
                    checkBox8.Visible = false;
                    checkBox9.Visible = false;

                    break;
            }

            // Captures the default options so the caller can commit them if the device accepts.
            setup_option_tmp = Get_ChexBox_Setup_Option();

            if (Device_Link() == false)
            {
                return false;
            }

            // CMD_INFO layout: brand in byte 2 and type in byte 3, ROM size in 4-5 and options in
            // 6-9, all big-endian; then VDD in 10 and VPP in 11.
            Write_Buf[2] = this.Get_Chip_Brand();
            Write_Buf[3] = this.Get_Chip_Type();

            Write_Buf[4] = (byte)(rom_size >> 8);
            Write_Buf[5] = (byte)(rom_size & 0xFF);

            Write_Buf[6] = (byte)(setup_option_tmp >> 24);
            Write_Buf[7] = (byte)((setup_option_tmp & 0x00FF0000) >> 16);
            Write_Buf[8] = (byte)((setup_option_tmp & 0x0000FF00) >> 8);
            Write_Buf[9] = (byte)(setup_option_tmp & 0x000000FF);

            Write_Buf[10] = vdd_val;
            Write_Buf[11] = vpp_val;

            WriteDevice(COM_COMMAND.CMD_INFO);
            if (WaitDeviceAck() == false)    /* 等待应答 */
            {
                MyHid.CloseDevice();
                return false;
            }
            else if (Read_Buf[1] != (byte)COM_COMMAND.CMD_SUCEED)    /* 未写入成功 */
            {
                Display_Info("修改编程相关信息失败");
                MyHid.CloseDevice();
                return false;
            }

            MyHid.CloseDevice();
            return true;
        }

        /// <summary>
        /// Brand code for the protocol: the first brand is 0 and the second is 1. Unknown brands
        /// also map to 0.
        /// </summary>
        private byte Get_Chip_Brand()
        {
            switch (chip_brand)
            {
                case "SAMSUNG":
                    return 0;

                case "SONIX":
                    return 1;
                
                default:
                    return 0;
            }
        }

        /// <summary>
        /// Type code within a brand. The first brand uses 1 for two listed names and 0 otherwise.
        /// The second brand numbers its four listed names 0-3. Unknown names get 0.
        /// </summary>
        private byte Get_Chip_Type()
        {
            switch (chip_brand)
            {
                case "SAMSUNG":
                    switch (chip_name)
                    {
                        case "S3F9444":
                            return 1;
                        case "S3F84P4":
                            return 1;
                        default:
                            return 0;
                    }

                case "SONIX":
                    switch (chip_name)
                    {
                        case "SN8P2501B":
                            return 0;
                        case "SN8P2602B":
                            return 1;
                        case "SN8P2711":
                            return 2;
                        case "SN8P2722":
                            return 3;
                        default:
                            return 0;
                    }

                default:
                    return 0;
            }
        }
        
        /// <summary>
        /// Fills pass_word from the password box. An empty box resets the option boxes, because
        /// this is also called from the option click handler.
        /// </summary>
        private bool Read_Pass_Word()
        {
            if (textBox_Pass_Word.Text == "")
            {
                Renew_Setup_CheckBox();
                MessageBox.Show("密码不能为空!", "警告:");
                return false;
            }

            try
            {
                string tmp_string;

                tmp_string = textBox_Pass_Word.Text;
                // Pads on the left to eight characters, so "1234" becomes four spaces followed by
                // "1234". The box's MaxLength of 8 keeps the result at exactly eight bytes.
                tmp_string = tmp_string.PadLeft(8, ' ');       /* 为八字符,左侧填补空格 */
                pass_word = Encoding.ASCII.GetBytes(tmp_string);
            }
            catch
            {
                Renew_Setup_CheckBox();
                MessageBox.Show("密码输入有误!", "警告:");
                return false;
            }

            return true;
        }

        /// <summary>
        /// Changes the device password. The current password goes in bytes 2-9 and the new one,
        /// padded the same way, in bytes 10-17, after the user confirms.
        /// </summary>
        private void button_Renw_Pass_Word_Click(object sender, EventArgs e)
        {
            byte[] new_pass_word = new byte[8];

            if (Read_Pass_Word() == false)      /* 读取原密码错误 */
            {
                return;
            }

            if (textBox_New_Pass_Word.Text == "")
            {
                MessageBox.Show("新密码不能为空!", "警告:");
                return;
            }

            try
            {
                string tmp_string;

                tmp_string = textBox_New_Pass_Word.Text;
                tmp_string = tmp_string.PadLeft(8, ' ');       /* 为八字符,左侧填补空格 */
                new_pass_word = Encoding.ASCII.GetBytes(tmp_string);
            }
            catch
            {
                MessageBox.Show("新密码不能为空!", "警告:");
                return;
            }

            DialogResult dr = MessageBox.Show("您确定要更新密码?", "提示", MessageBoxButtons.OKCancel, MessageBoxIcon.Asterisk);

            if (dr == DialogResult.Cancel)
            {
                return;
            }

            if (Device_Link() == false)
            {
                return;
            }

            for (uint i = 0; i < 8; i++)
            {
                Write_Buf[i + 2] = pass_word[i];      /* 发送密码 */
            }

            for (uint i = 0; i < 8; i++)
            {
                Write_Buf[i + 10] = new_pass_word[i];      /* 发送新密码 */
            }

            WriteDevice(COM_COMMAND.CMD_PASS_WORD);
            if (WaitDeviceAck() == false)    /* 等待应答 */
            {
                MyHid.CloseDevice();
                return;
            }
            else if (Read_Buf[1] != (byte)COM_COMMAND.CMD_SUCEED)    /* 未写入成功 */
            {
                MessageBox.Show("更新密码失败", "错误:");
                MyHid.CloseDevice();
                return;
            }

            MyHid.CloseDevice();
            MessageBox.Show("更新密码成功,请记好您新的密码", "提示");
        }

        /// <summary>
        /// Sets the device's counter and limit, each 0-9999. A limit of 0 means no limit. Otherwise
        /// the count must be below the limit, so a count of 10 with a limit of 5 is rejected.
        /// </summary>
        private void button_Renw_Cnt_Click(object sender, EventArgs e)
        {
            if (Read_Pass_Word() == false)      /* 读取原密码错误 */
            {
                return;
            }

            string tmp_string;
            uint tmp_cnt_val, tmp_max_val;

            try
            {
                tmp_string = textBox_Cnt_Val.Text;
                tmp_cnt_val = Convert.ToUInt32(tmp_string, 10);     /* 字符串转整型 */

                if (tmp_cnt_val > 9999)
                {
                    MessageBox.Show("计数值超出范围!", "提示:");
                    return;
                }

                tmp_string = textBox_Max_Val.Text;
                tmp_max_val = Convert.ToUInt32(tmp_string, 10);     /* 字符串转整型 */

                if (tmp_max_val > 9999)
                {
                    MessageBox.Show("最大值超出范围!", "提示:");
                    return;
                }
                if (tmp_max_val != 0)
                {
                    if (tmp_cnt_val >= tmp_max_val)
                    {
                        MessageBox.Show("无效的设置,计数值应小于最大值!", "提示:");
                        return;
                    }
                }
            }
            catch
            {
                MessageBox.Show("计数值或最大值输入有误!", "提示:");
                return;
            }

            if (Device_Link() == false)
            {
                return;
            }

            for (uint i = 0; i < 8; i++)
            {
                Write_Buf[i + 2] = pass_word[i];      /* 发送密码 */
            }

            // The count goes big-endian in bytes 10-13 and the limit in bytes 14-17, after the
            // password in bytes 2-9.
            Write_Buf[10] = (byte)(tmp_cnt_val >> 24);
            Write_Buf[11] = (byte)((tmp_cnt_val >> 16) & 0x00FF);
            Write_Buf[12] = (byte)((tmp_cnt_val >> 8) & 0x00FF);
            Write_Buf[13] = (byte)(tmp_cnt_val & 0x00FF);

            Write_Buf[14] = (byte)(tmp_max_val >> 24);
            Write_Buf[15] = (byte)((tmp_max_val >> 16) & 0x00FF);
            Write_Buf[16] = (byte)((tmp_max_val >> 8) & 0x00FF);
            Write_Buf[17] = (byte)(tmp_max_val & 0x00FF);

            WriteDevice(COM_COMMAND.CMD_CNT_MAX);
            if (WaitDeviceAck() == false)    /* 等待应答 */
            {
                MyHid.CloseDevice();
                return;
            }
            else if (Read_Buf[1] == (byte)COM_COMMAND.CMD_PASS_WORD)   /* 密码出错 */
            {
                MessageBox.Show("密码错误", "提示");
                MyHid.CloseDevice();
                return;
            }
            else if (Read_Buf[1] != (byte)COM_COMMAND.CMD_SUCEED)    /* 未写入成功 */
            {
                MessageBox.Show("更新计数失败", "错误:");
                MyHid.CloseDevice();
                return;
            }

            MyHid.CloseDevice();
            MessageBox.Show("更新计数成功", "提示");
        }

        private void button_ReadData_Click(object sender, EventArgs e)
        {
            MessageBox.Show("当前固件不支持读取数据功能", "提示");
        }

        /// <summary>
        /// Writes the whole ROM range 0 through rom_size as Intel HEX data records of 16 bytes
        /// each, then the end-of-file record. A rom_size of 0x0FFF gives 256 records.
        /// </summary>
        private void button_SaveData_Click(object sender, EventArgs e)
        {
            SaveFileDialog save_file_dialog = new SaveFileDialog();
            save_file_dialog.Filter = "HEX文件|*.hex";
            save_file_dialog.FilterIndex = 1;
            save_file_dialog.RestoreDirectory = true;

            if (save_file_dialog.ShowDialog() == DialogResult.OK)  // 从对话框获取选择文件路径
            {
                string str, path = save_file_dialog.FileName;

                StreamWriter sw = File.CreateText(path);

                uint count = (rom_size + 1) / 16;
                uint tmp;
                uint cnt = 0;
                for (uint i = 0; i < count; i++)
                {
                    str = ":10" + Convert.ToString(i * 16, 16).ToUpper().PadLeft(4, '0') + "00";
                    // Each record checksum is the two's complement of the count, the two address
                    // bytes, the type and the data, taken mod 256. A record at 0x0010 with sixteen
                    // 0xFF bytes sums to 16+0x10+4080 = 4112, which is 16 mod 256, so the checksum
                    // is 256-16 = 0xF0.
                    tmp = 16 + ((i * 16) >> 8) + ((i * 16) & 0xFF);
                    byte temp;
                    for (cnt = 0; cnt < 16; cnt++)
                    {
                        temp = code_buf[(i * 16) + cnt];
                        str += Convert.ToString(temp, 16).ToUpper().PadLeft(2, '0');
                        tmp += temp;
                    }
                    tmp %= 256;
                    tmp = (256 - tmp) % 256;
                    str += Convert.ToString(tmp, 16).ToUpper().PadLeft(2, '0');
                    sw.WriteLine(str);
                }
                sw.WriteLine(":00000001FF");
                sw.Close();
            }
        }

        private void checkBox_Change_Program_MouseClick(object sender, MouseEventArgs e)
        {
            string ini_route = System.Windows.Forms.Application.StartupPath + "\\dralano.ini";

            if (checkBox_Change_Program.Checked)
            {
                IniFile.Write_Ini("DRALANO", "变动编程", "开", ini_route);
            }
            else
            {
                IniFile.Write_Ini("DRALANO", "变动编程", "关", ini_route);
            }
        }

        /// <summary>
        /// Runs the normal import with load_sd_flag set for the SD card path, then clears the flag.
        /// </summary>
        private void button_LoadSd_Click(object sender, EventArgs e)
        {
            load_sd_flag = true;
            button_LoadData_To_Device();
            load_sd_flag = false;
        }

        /// <summary>
        /// Writes the loaded image as a .wr1 file that Wr1_Load_File_To_Code_Buf can read back. The
        /// 32-byte header uses the same layout as the start packet and is built in
        /// Write_Buf[2..33]; the code bytes follow.
        /// </summary>
        private void button_SaveWr1_Click(object sender, EventArgs e)
        {
            if (file_route == "")
            {
                MessageBox.Show("代码缓冲区不能为空,请导入文件后再试", "提示");
            }
            else
            {
                SaveFileDialog save_file_dialog = new SaveFileDialog();
                save_file_dialog.Filter = "wr1文件|*.wr1";
                save_file_dialog.FilterIndex = 1;
                save_file_dialog.RestoreDirectory = true;

                if (save_file_dialog.ShowDialog() == DialogResult.OK)
                {
                    Display_Info("------转加密码操作------");

                    byte[] rand_num = new byte[5];

                    rand_num[0] = Convert.ToByte(DateTime.Now.Day);
                    rand_num[1] = Convert.ToByte(DateTime.Now.Hour);
                    rand_num[2] = Convert.ToByte(DateTime.Now.Minute);
                    rand_num[3] = Convert.ToByte(DateTime.Now.Second);

                    // Mixes the time of day into a key byte. For example, hour 1, minute 2, second
                    // 3 and day 4 give a sum of 6, whose negation has a low byte of 0xFA, and 0xFA
                    // XOR 4 = 0xFE.
                    uint cnt = (UInt32)rand_num[1] + (UInt32)rand_num[2] + rand_num[3];
                    cnt = (~cnt);
                    cnt++;
                    rand_num[4] = (byte)((byte)cnt ^ rand_num[0]);

                    /* 加密开始 */
                    Write_Buf[2] = (byte)(check_sum >> 8);
                    Write_Buf[3] = (byte)(check_sum & 0xFF);
                    Write_Buf[4] = (byte)(over_addr >> 8);
                    Write_Buf[5] = (byte)(over_addr & 0xFF);

                    Write_Buf[6] = this.Get_Chip_Brand();
                    Write_Buf[7] = this.Get_Chip_Type();

                    Write_Buf[8] = (byte)(rom_size >> 8);
                    Write_Buf[9] = (byte)(rom_size & 0xFF);
                    Write_Buf[10] = (byte)(setup_option >> 24);
                    Write_Buf[11] = (byte)((setup_option & 0x00FF0000) >> 16);
                    Write_Buf[12] = (byte)((setup_option & 0x0000FF00) >> 8);
                    Write_Buf[13] = (byte)(setup_option & 0x000000FF);
                    Write_Buf[14] = vdd_val;
                    Write_Buf[15] = vpp_val;

                    /* 写入文件名 */
                    string file_name;

                    file_name = Path.GetFileName(file_route).ToUpper();
                    byte[] char_buf = new byte[1];
                    for (int i = 0; i < 14; i++)
                    {
                        if (i >= file_name.Length)
                        {
                            Write_Buf[i + 16] = 0x20;
                        }
                        else
                        {
                            char_buf = Encoding.ASCII.GetBytes(file_name.Substring(i, 1));
                            if (char_buf[0] < 'a')
                                Write_Buf[i + 16] = char_buf[0];
                            else
                                Write_Buf[i + 16] = 0x20;
                        }
                    }

                    // Inverts header bytes 2-33; the reader inverts the first 28 of them back.
                    for (uint i = 0; i < 32; i++)
                    {
                        Write_Buf[i + 2] = (byte)(~Write_Buf[i + 2]);
                    }

                    /* 开始转码 */
                    Write_Buf[30] = (byte)~rand_num[0];
                    Write_Buf[31] = (byte)~rand_num[1];
                    Write_Buf[32] = (byte)~rand_num[2];
                    Write_Buf[33] = (byte)~rand_num[3];

                    Write_Buf[30] = (byte)(Write_Buf[30] ^ 0x28);
                    Write_Buf[31] = (byte)(Write_Buf[31] ^ 0x29);
                    Write_Buf[32] = (byte)(Write_Buf[32] ^ 0x30);
                    Write_Buf[33] = (byte)(Write_Buf[33] ^ 0x31);

                    Write_Buf[30] = (byte)~Write_Buf[30];
                    Write_Buf[31] = (byte)~Write_Buf[31];
                    Write_Buf[32] = (byte)~Write_Buf[32];
                    Write_Buf[33] = (byte)~Write_Buf[33];

                    /* 代码转码 */
                    byte[] tmp_buf = new byte[65536];
                    // Invert, XOR, XOR, invert leaves each code byte equal to its original XOR the
                    // low byte of its address XOR rand_num[4]. For example, 0xFF at address 1 with
                    // key 0xFE gives 0xFF^0x01^0xFE = 0x00.
                    for (uint i = 0; i <= over_addr; i++)
                    {
                        tmp_buf[i] = (byte)~code_buf[i];
                        tmp_buf[i] = (byte)(tmp_buf[i] ^ (byte)i);
                        tmp_buf[i] = (byte)(tmp_buf[i] ^ rand_num[4]);
                        tmp_buf[i] = (byte)~tmp_buf[i];
                    }

                    string path = save_file_dialog.FileName;

                    FileStream fs = new FileStream(path, FileMode.Create);
                    BinaryWriter bw = new BinaryWriter(fs);

                    // File layout: the 32 header bytes from Write_Buf[2..33], then addresses 0
                    // through over_addr, which matches the two reads in Wr1_Load_File_To_Code_Buf.
                    bw.Write(this.Write_Buf, 2, 32);
                    
                    bw.Write(tmp_buf, 0, (int)over_addr + 1);
                    
                    bw.Close();
                    fs.Close();

                    Display_Info("转加密码成功.");
                }
            }
        }

        /// <summary>
        /// Releases the components container when the form is disposed, then lets the base Form
        /// clean up.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds and places the controls and wires their events. All option boxes and speed radios
        /// share checkBox_Change_MouseClick. The SD and .wr1 buttons start disabled, and the auto
        /// mode box starts hidden and disabled. The dump uses the monospaced Courier New font,
        /// which keeps the columns that richTextBox_buf_Process depends on in line.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Form_Main));
            this.groupBox1 = new GroupBox();
            this.richTextBox_buf = new RichTextBox();
            this.groupBox2 = new GroupBox();
            this.groupBox5 = new GroupBox();
            this.label8 = new Label();
            this.radioButton5 = new RadioButton();
            this.radioButton4 = new RadioButton();
            this.radioButton3 = new RadioButton();
            this.radioButton2 = new RadioButton();
            this.radioButton1 = new RadioButton();
            this.checkBox_Change_Program = new CheckBox();
            this.label6 = new Label();
            this.checkBox_Auto_Mode = new CheckBox();
            this.checkBox9 = new CheckBox();
            this.checkBox8 = new CheckBox();
            this.checkBox7 = new CheckBox();
            this.checkBox6 = new CheckBox();
            this.checkBox5 = new CheckBox();
            this.checkBox4 = new CheckBox();
            this.checkBox3 = new CheckBox();
            this.checkBox2 = new CheckBox();
            this.checkBox1 = new CheckBox();
            this.button_Renw_Cnt = new Button();
            this.label4 = new Label();
            this.textBox_Max_Val = new TextBox();
            this.label5 = new Label();
            this.textBox_Cnt_Val = new TextBox();
            this.label3 = new Label();
            this.button_Renw_Pass_Word = new Button();
            this.label2 = new Label();
            this.textBox_New_Pass_Word = new TextBox();
            this.label1 = new Label();
            this.textBox_Pass_Word = new TextBox();
            this.checkBox_Auto_Load = new CheckBox();
            this.groupBox3 = new GroupBox();
            this.richTextBox_Info = new RichTextBox();
            this.progressBar1 = new ProgressBar();
            this.textBox_Ad = new TextBox();
            this.label_file_path = new Label();
            this.label_Ad = new Label();
            this.groupBox4 = new GroupBox();
            this.button_SaveWr1 = new Button();
            this.button_LoadSd = new Button();
            this.label7 = new Label();
            this.comboBox_Chip_Type = new ComboBox();
            this.button_ReadData = new Button();
            this.button_SaveData = new Button();
            this.button_auto_pro = new Button();
            this.button_LoadData = new Button();
            this.button_updata = new Button();
            this.groupBox1.SuspendLayout();
            this.groupBox2.SuspendLayout();
            this.groupBox5.SuspendLayout();
            this.groupBox3.SuspendLayout();
            this.groupBox4.SuspendLayout();
            this.SuspendLayout();
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.richTextBox_buf);
            this.groupBox1.Location = new Point(7, 4);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new Size(557, 278);
            this.groupBox1.TabIndex = 5;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "缓冲区";
            // 
            // richTextBox_buf
            // 
            this.richTextBox_buf.BackColor = Color.White;
            this.richTextBox_buf.Font = new Font("Courier New", 9F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.richTextBox_buf.Location = new Point(7, 18);
            this.richTextBox_buf.Name = "richTextBox_buf";
            this.richTextBox_buf.ReadOnly = true;
            this.richTextBox_buf.Size = new Size(543, 249);
            this.richTextBox_buf.TabIndex = 5;
            this.richTextBox_buf.Text = "";
            this.richTextBox_buf.SelectionChanged += new EventHandler(this.richTextBox_buf_SelectionChanged);
            this.richTextBox_buf.MouseDown += new MouseEventHandler(this.richTextBox_buf_MouseDown);
            this.richTextBox_buf.MouseUp += new MouseEventHandler(this.richTextBox_buf_MouseUp);
            // 
            // groupBox2
            // 
            this.groupBox2.Controls.Add(this.groupBox5);
            this.groupBox2.Controls.Add(this.checkBox_Change_Program);
            this.groupBox2.Controls.Add(this.label6);
            this.groupBox2.Controls.Add(this.checkBox_Auto_Mode);
            this.groupBox2.Controls.Add(this.checkBox9);
            this.groupBox2.Controls.Add(this.checkBox8);
            this.groupBox2.Controls.Add(this.checkBox7);
            this.groupBox2.Controls.Add(this.checkBox6);
            this.groupBox2.Controls.Add(this.checkBox5);
            this.groupBox2.Controls.Add(this.checkBox4);
            this.groupBox2.Controls.Add(this.checkBox3);
            this.groupBox2.Controls.Add(this.checkBox2);
            this.groupBox2.Controls.Add(this.checkBox1);
            this.groupBox2.Controls.Add(this.button_Renw_Cnt);
            this.groupBox2.Controls.Add(this.label4);
            this.groupBox2.Controls.Add(this.textBox_Max_Val);
            this.groupBox2.Controls.Add(this.label5);
            this.groupBox2.Controls.Add(this.textBox_Cnt_Val);
            this.groupBox2.Controls.Add(this.label3);
            this.groupBox2.Controls.Add(this.button_Renw_Pass_Word);
            this.groupBox2.Controls.Add(this.label2);
            this.groupBox2.Controls.Add(this.textBox_New_Pass_Word);
            this.groupBox2.Controls.Add(this.label1);
            this.groupBox2.Controls.Add(this.textBox_Pass_Word);
            this.groupBox2.Controls.Add(this.checkBox_Auto_Load);
            this.groupBox2.Location = new Point(333, 288);
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.Size = new Size(376, 246);
            this.groupBox2.TabIndex = 7;
            this.groupBox2.TabStop = false;
            this.groupBox2.Text = "编程选项";
            // 
            // groupBox5
            // 
            this.groupBox5.Controls.Add(this.label8);
            this.groupBox5.Controls.Add(this.radioButton5);
            this.groupBox5.Controls.Add(this.radioButton4);
            this.groupBox5.Controls.Add(this.radioButton3);
            this.groupBox5.Controls.Add(this.radioButton2);
            this.groupBox5.Controls.Add(this.radioButton1);
            this.groupBox5.Location = new Point(10, 173);
            this.groupBox5.Name = "groupBox5";
            this.groupBox5.Size = new Size(339, 32);
            this.groupBox5.TabIndex = 24;
            this.groupBox5.TabStop = false;
            // 
            // label8
            // 
            this.label8.AutoSize = true;
            this.label8.Location = new Point(6, 13);
            this.label8.Name = "label8";
            this.label8.Size = new Size(59, 12);
            this.label8.TabIndex = 5;
            this.label8.Text = "烧写速度:";
            // 
            // radioButton5
            // 
            this.radioButton5.AutoSize = true;
            this.radioButton5.Location = new Point(278, 11);
            this.radioButton5.Name = "radioButton5";
            this.radioButton5.Size = new Size(47, 16);
            this.radioButton5.TabIndex = 4;
            this.radioButton5.Text = "最慢";
            this.radioButton5.UseVisualStyleBackColor = true;
            this.radioButton5.MouseClick += new MouseEventHandler(this.checkBox_Change_MouseClick);
            // 
            // radioButton4
            // 
            this.radioButton4.AutoSize = true;
            this.radioButton4.Location = new Point(225, 11);
            this.radioButton4.Name = "radioButton4";
            this.radioButton4.Size = new Size(47, 16);
            this.radioButton4.TabIndex = 3;
            this.radioButton4.Text = "慢速";
            this.radioButton4.UseVisualStyleBackColor = true;
            this.radioButton4.MouseClick += new MouseEventHandler(this.checkBox_Change_MouseClick);
            // 
            // radioButton3
            // 
            this.radioButton3.AutoSize = true;
            this.radioButton3.Checked = true;
            this.radioButton3.Location = new Point(172, 11);
            this.radioButton3.Name = "radioButton3";
            this.radioButton3.Size = new Size(47, 16);
            this.radioButton3.TabIndex = 2;
            this.radioButton3.TabStop = true;
            this.radioButton3.Text = "普通";
            this.radioButton3.UseVisualStyleBackColor = true;
            this.radioButton3.MouseClick += new MouseEventHandler(this.checkBox_Change_MouseClick);
            // 
            // radioButton2
            // 
            this.radioButton2.AutoSize = true;
            this.radioButton2.Location = new Point(119, 11);
            this.radioButton2.Name = "radioButton2";
            this.radioButton2.Size = new Size(47, 16);
            this.radioButton2.TabIndex = 1;
            this.radioButton2.Text = "快速";
            this.radioButton2.UseVisualStyleBackColor = true;
            this.radioButton2.MouseClick += new MouseEventHandler(this.checkBox_Change_MouseClick);
            // 
            // radioButton1
            // 
            this.radioButton1.AutoSize = true;
            this.radioButton1.Location = new Point(66, 11);
            this.radioButton1.Name = "radioButton1";
            this.radioButton1.Size = new Size(47, 16);
            this.radioButton1.TabIndex = 0;
            this.radioButton1.Text = "最快";
            this.radioButton1.UseVisualStyleBackColor = true;
            this.radioButton1.MouseClick += new MouseEventHandler(this.checkBox_Change_MouseClick);
            // 
            // checkBox_Change_Program
            // 
            this.checkBox_Change_Program.AutoSize = true;
            this.checkBox_Change_Program.Location = new Point(131, 158);
            this.checkBox_Change_Program.Name = "checkBox_Change_Program";
            this.checkBox_Change_Program.Size = new Size(120, 16);
            this.checkBox_Change_Program.TabIndex = 23;
            this.checkBox_Change_Program.Text = "文件变动启动烧录";
            this.checkBox_Change_Program.UseVisualStyleBackColor = true;
            this.checkBox_Change_Program.MouseClick += new MouseEventHandler(this.checkBox_Change_Program_MouseClick);
            // 
            // label6
            // 
            this.label6.AutoSize = true;
            this.label6.Location = new Point(9, 227);
            this.label6.Name = "label6";
            this.label6.Size = new Size(341, 12);
            this.label6.TabIndex = 22;
            this.label6.Text = "*密码为8位字符和数字组成,最大值为0时表示没有计数限制作用";
            // 
            // checkBox_Auto_Mode
            // 
            this.checkBox_Auto_Mode.AutoSize = true;
            this.checkBox_Auto_Mode.Enabled = false;
            this.checkBox_Auto_Mode.Location = new Point(252, 158);
            this.checkBox_Auto_Mode.Name = "checkBox_Auto_Mode";
            this.checkBox_Auto_Mode.Size = new Size(96, 16);
            this.checkBox_Auto_Mode.TabIndex = 21;
            this.checkBox_Auto_Mode.Text = "智能烧录模式";
            this.checkBox_Auto_Mode.UseVisualStyleBackColor = true;
            this.checkBox_Auto_Mode.Visible = false;
            this.checkBox_Auto_Mode.MouseClick += new MouseEventHandler(this.checkBox_Change_MouseClick);
            // 
            // checkBox9
            // 
            this.checkBox9.AutoSize = true;
            this.checkBox9.Location = new Point(252, 132);
            this.checkBox9.Name = "checkBox9";
            this.checkBox9.Size = new Size(78, 16);
            this.checkBox9.TabIndex = 20;
            this.checkBox9.Text = "checkBox9";
            this.checkBox9.UseVisualStyleBackColor = true;
            this.checkBox9.MouseClick += new MouseEventHandler(this.checkBox_Change_MouseClick);
            // 
            // checkBox8
            // 
            this.checkBox8.AutoSize = true;
            this.checkBox8.Location = new Point(131, 132);
            this.checkBox8.Name = "checkBox8";
            this.checkBox8.Size = new Size(78, 16);
            this.checkBox8.TabIndex = 19;
            this.checkBox8.Text = "checkBox8";
            this.checkBox8.UseVisualStyleBackColor = true;
            this.checkBox8.MouseClick += new MouseEventHandler(this.checkBox_Change_MouseClick);
            // 
            // checkBox7
            // 
            this.checkBox7.AutoSize = true;
            this.checkBox7.Location = new Point(10, 132);
            this.checkBox7.Name = "checkBox7";
            this.checkBox7.Size = new Size(78, 16);
            this.checkBox7.TabIndex = 18;
            this.checkBox7.Text = "checkBox7";
            this.checkBox7.UseVisualStyleBackColor = true;
            this.checkBox7.MouseClick += new MouseEventHandler(this.checkBox_Change_MouseClick);
            // 
            // checkBox6
            // 
            this.checkBox6.AutoSize = true;
            this.checkBox6.Location = new Point(252, 110);
            this.checkBox6.Name = "checkBox6";
            this.checkBox6.Size = new Size(78, 16);
            this.checkBox6.TabIndex = 17;
            this.checkBox6.Text = "checkBox6";
            this.checkBox6.UseVisualStyleBackColor = true;
            this.checkBox6.MouseClick += new MouseEventHandler(this.checkBox_Change_MouseClick);
            // 
            // checkBox5
            // 
            this.checkBox5.AutoSize = true;
            this.checkBox5.Location = new Point(131, 110);
            this.checkBox5.Name = "checkBox5";
            this.checkBox5.Size = new Size(78, 16);
            this.checkBox5.TabIndex = 16;
            this.checkBox5.Text = "checkBox5";
            this.checkBox5.UseVisualStyleBackColor = true;
            this.checkBox5.MouseClick += new MouseEventHandler(this.checkBox_Change_MouseClick);
            // 
            // checkBox4
            // 
            this.checkBox4.AutoSize = true;
            this.checkBox4.Location = new Point(10, 110);
            this.checkBox4.Name = "checkBox4";
            this.checkBox4.Size = new Size(78, 16);
            this.checkBox4.TabIndex = 15;
            this.checkBox4.Text = "checkBox4";
            this.checkBox4.UseVisualStyleBackColor = true;
            this.checkBox4.MouseClick += new MouseEventHandler(this.checkBox_Change_MouseClick);
            // 
            // checkBox3
            // 
            this.checkBox3.AutoSize = true;
            this.checkBox3.Location = new Point(252, 88);
            this.checkBox3.Name = "checkBox3";
            this.checkBox3.Size = new Size(78, 16);
            this.checkBox3.TabIndex = 14;
            this.checkBox3.Text = "checkBox3";
            this.checkBox3.UseVisualStyleBackColor = true;
            this.checkBox3.MouseClick += new MouseEventHandler(this.checkBox_Change_MouseClick);
            // 
            // checkBox2
            // 
            this.checkBox2.AutoSize = true;
            this.checkBox2.Location = new Point(131, 88);
            this.checkBox2.Name = "checkBox2";
            this.checkBox2.Size = new Size(78, 16);
            this.checkBox2.TabIndex = 13;
            this.checkBox2.Text = "checkBox2";
            this.checkBox2.UseVisualStyleBackColor = true;
            this.checkBox2.MouseClick += new MouseEventHandler(this.checkBox_Change_MouseClick);
            // 
            // checkBox1
            // 
            this.checkBox1.AutoSize = true;
            this.checkBox1.Location = new Point(10, 88);
            this.checkBox1.Name = "checkBox1";
            this.checkBox1.Size = new Size(78, 16);
            this.checkBox1.TabIndex = 12;
            this.checkBox1.Text = "checkBox1";
            this.checkBox1.UseVisualStyleBackColor = true;
            this.checkBox1.MouseClick += new MouseEventHandler(this.checkBox_Change_MouseClick);
            // 
            // button_Renw_Cnt
            // 
            this.button_Renw_Cnt.Location = new Point(274, 52);
            this.button_Renw_Cnt.Name = "button_Renw_Cnt";
            this.button_Renw_Cnt.Size = new Size(75, 22);
            this.button_Renw_Cnt.TabIndex = 11;
            this.button_Renw_Cnt.Text = "更新计数";
            this.button_Renw_Cnt.UseVisualStyleBackColor = true;
            this.button_Renw_Cnt.Click += new EventHandler(this.button_Renw_Cnt_Click);
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Location = new Point(142, 57);
            this.label4.Name = "label4";
            this.label4.Size = new Size(47, 12);
            this.label4.TabIndex = 10;
            this.label4.Text = "最大值:";
            // 
            // textBox_Max_Val
            // 
            this.textBox_Max_Val.Font = new Font("宋体", 10.5F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(134)));
            this.textBox_Max_Val.Location = new Point(191, 52);
            this.textBox_Max_Val.MaxLength = 4;
            this.textBox_Max_Val.Multiline = true;
            this.textBox_Max_Val.Name = "textBox_Max_Val";
            this.textBox_Max_Val.Size = new Size(64, 21);
            this.textBox_Max_Val.TabIndex = 9;
            this.textBox_Max_Val.Text = "0000";
            this.textBox_Max_Val.TextAlign = HorizontalAlignment.Center;
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.Location = new Point(8, 57);
            this.label5.Name = "label5";
            this.label5.Size = new Size(47, 12);
            this.label5.TabIndex = 8;
            this.label5.Text = "计数值:";
            // 
            // textBox_Cnt_Val
            // 
            this.textBox_Cnt_Val.Font = new Font("宋体", 10.5F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(134)));
            this.textBox_Cnt_Val.Location = new Point(57, 52);
            this.textBox_Cnt_Val.MaxLength = 4;
            this.textBox_Cnt_Val.Multiline = true;
            this.textBox_Cnt_Val.Name = "textBox_Cnt_Val";
            this.textBox_Cnt_Val.Size = new Size(64, 21);
            this.textBox_Cnt_Val.TabIndex = 7;
            this.textBox_Cnt_Val.Text = "0000";
            this.textBox_Cnt_Val.TextAlign = HorizontalAlignment.Center;
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new Point(9, 209);
            this.label3.Name = "label3";
            this.label3.Size = new Size(341, 12);
            this.label3.TabIndex = 6;
            this.label3.Text = "*由于在板上下载程序容易受板上外围电路影响,建议将速度降低";
            // 
            // button_Renw_Pass_Word
            // 
            this.button_Renw_Pass_Word.Location = new Point(274, 20);
            this.button_Renw_Pass_Word.Name = "button_Renw_Pass_Word";
            this.button_Renw_Pass_Word.Size = new Size(75, 22);
            this.button_Renw_Pass_Word.TabIndex = 5;
            this.button_Renw_Pass_Word.Text = "更新密码";
            this.button_Renw_Pass_Word.UseVisualStyleBackColor = true;
            this.button_Renw_Pass_Word.Click += new EventHandler(this.button_Renw_Pass_Word_Click);
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new Point(142, 25);
            this.label2.Name = "label2";
            this.label2.Size = new Size(47, 12);
            this.label2.TabIndex = 4;
            this.label2.Text = "新密码:";
            // 
            // textBox_New_Pass_Word
            // 
            this.textBox_New_Pass_Word.Font = new Font("宋体", 10.5F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(134)));
            this.textBox_New_Pass_Word.Location = new Point(191, 20);
            this.textBox_New_Pass_Word.MaxLength = 8;
            this.textBox_New_Pass_Word.Multiline = true;
            this.textBox_New_Pass_Word.Name = "textBox_New_Pass_Word";
            this.textBox_New_Pass_Word.PasswordChar = '*';
            this.textBox_New_Pass_Word.Size = new Size(64, 21);
            this.textBox_New_Pass_Word.TabIndex = 3;
            this.textBox_New_Pass_Word.TextAlign = HorizontalAlignment.Center;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new Point(8, 25);
            this.label1.Name = "label1";
            this.label1.Size = new Size(47, 12);
            this.label1.TabIndex = 2;
            this.label1.Text = "密  码:";
            // 
            // textBox_Pass_Word
            // 
            this.textBox_Pass_Word.Font = new Font("宋体", 10.5F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(134)));
            this.textBox_Pass_Word.Location = new Point(57, 20);
            this.textBox_Pass_Word.MaxLength = 8;
            this.textBox_Pass_Word.Multiline = true;
            this.textBox_Pass_Word.Name = "textBox_Pass_Word";
            this.textBox_Pass_Word.PasswordChar = '*';
            this.textBox_Pass_Word.Size = new Size(64, 21);
            this.textBox_Pass_Word.TabIndex = 1;
            this.textBox_Pass_Word.TextAlign = HorizontalAlignment.Center;
            // 
            // checkBox_Auto_Load
            // 
            this.checkBox_Auto_Load.AutoSize = true;
            this.checkBox_Auto_Load.Location = new Point(10, 158);
            this.checkBox_Auto_Load.Name = "checkBox_Auto_Load";
            this.checkBox_Auto_Load.Size = new Size(120, 16);
            this.checkBox_Auto_Load.TabIndex = 0;
            this.checkBox_Auto_Load.Text = "文件变动自动导入";
            this.checkBox_Auto_Load.UseVisualStyleBackColor = true;
            this.checkBox_Auto_Load.MouseClick += new MouseEventHandler(this.checkBox_Auto_Load_MouseClick);
            // 
            // groupBox3
            // 
            this.groupBox3.Controls.Add(this.richTextBox_Info);
            this.groupBox3.Location = new Point(7, 288);
            this.groupBox3.Name = "groupBox3";
            this.groupBox3.Size = new Size(321, 246);
            this.groupBox3.TabIndex = 8;
            this.groupBox3.TabStop = false;
            this.groupBox3.Text = "信息";
            // 
            // richTextBox_Info
            // 
            this.richTextBox_Info.BackColor = Color.White;
            this.richTextBox_Info.Location = new Point(7, 16);
            this.richTextBox_Info.Name = "richTextBox_Info";
            this.richTextBox_Info.Size = new Size(306, 224);
            this.richTextBox_Info.TabIndex = 0;
            this.richTextBox_Info.Text = "";
            // 
            // progressBar1
            // 
            this.progressBar1.Location = new Point(7, 540);
            this.progressBar1.Name = "progressBar1";
            this.progressBar1.Size = new Size(703, 20);
            this.progressBar1.Step = 1;
            this.progressBar1.Style = ProgressBarStyle.Marquee;
            this.progressBar1.TabIndex = 10;
            // 
            // textBox_Ad
            // 
            this.textBox_Ad.BackColor = Color.Black;
            this.textBox_Ad.Font = new Font("宋体", 15F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(134)));
            this.textBox_Ad.Location = new Point(-4, 568);
            this.textBox_Ad.Name = "textBox_Ad";
            this.textBox_Ad.Size = new Size(720, 30);
            this.textBox_Ad.TabIndex = 17;
            // 
            // label_file_path
            // 
            this.label_file_path.AutoSize = true;
            this.label_file_path.Location = new Point(12, 544);
            this.label_file_path.Name = "label_file_path";
            this.label_file_path.Size = new Size(59, 12);
            this.label_file_path.TabIndex = 19;
            this.label_file_path.Text = "文件位置:";
            // 
            // label_Ad
            // 
            this.label_Ad.AutoSize = true;
            this.label_Ad.BackColor = Color.Black;
            this.label_Ad.Cursor = Cursors.Hand;
            this.label_Ad.Font = new Font("宋体", 15F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(134)));
            this.label_Ad.ForeColor = Color.White;
            this.label_Ad.Location = new Point(210, 573);
            this.label_Ad.Name = "label_Ad";
            this.label_Ad.Size = new Size(232, 20);
            this.label_Ad.TabIndex = 22;
            this.label_Ad.Text = "欢迎使用SMP-1编程器！";
            this.label_Ad.Click += new EventHandler(this.label_Ad_Click);
            // 
            // groupBox4
            // 
            this.groupBox4.Controls.Add(this.button_SaveWr1);
            this.groupBox4.Controls.Add(this.button_LoadSd);
            this.groupBox4.Controls.Add(this.label7);
            this.groupBox4.Controls.Add(this.comboBox_Chip_Type);
            this.groupBox4.Controls.Add(this.button_ReadData);
            this.groupBox4.Controls.Add(this.button_SaveData);
            this.groupBox4.Controls.Add(this.button_auto_pro);
            this.groupBox4.Controls.Add(this.button_LoadData);
            this.groupBox4.Controls.Add(this.button_updata);
            this.groupBox4.Location = new Point(569, 4);
            this.groupBox4.Name = "groupBox4";
            this.groupBox4.Size = new Size(140, 278);
            this.groupBox4.TabIndex = 24;
            this.groupBox4.TabStop = false;
            this.groupBox4.Text = "操作";
            // 
            // button_SaveWr1
            // 
            this.button_SaveWr1.Enabled = false;
            this.button_SaveWr1.Font = new Font("宋体", 11.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(134)));
            this.button_SaveWr1.Image = global::DRALANO.Properties.Resources.file_lock1;
            this.button_SaveWr1.ImageAlign = ContentAlignment.MiddleLeft;
            this.button_SaveWr1.Location = new Point(6, 115);
            this.button_SaveWr1.Name = "button_SaveWr1";
            this.button_SaveWr1.Size = new Size(128, 28);
            this.button_SaveWr1.TabIndex = 32;
            this.button_SaveWr1.Text = "转加密码(&C)";
            this.button_SaveWr1.TextAlign = ContentAlignment.MiddleRight;
            this.button_SaveWr1.UseVisualStyleBackColor = true;
            this.button_SaveWr1.Click += new EventHandler(this.button_SaveWr1_Click);
            // 
            // button_LoadSd
            // 
            this.button_LoadSd.Enabled = false;
            this.button_LoadSd.Font = new Font("宋体", 11.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(134)));
            this.button_LoadSd.Image = global::DRALANO.Properties.Resources.hard_disk;
            this.button_LoadSd.ImageAlign = ContentAlignment.MiddleLeft;
            this.button_LoadSd.Location = new Point(6, 83);
            this.button_LoadSd.Name = "button_LoadSd";
            this.button_LoadSd.Size = new Size(128, 28);
            this.button_LoadSd.TabIndex = 31;
            this.button_LoadSd.Text = "导入SD卡(&D)";
            this.button_LoadSd.TextAlign = ContentAlignment.MiddleRight;
            this.button_LoadSd.UseVisualStyleBackColor = true;
            this.button_LoadSd.Click += new EventHandler(this.button_LoadSd_Click);
            // 
            // label7
            // 
            this.label7.AutoSize = true;
            this.label7.Location = new Point(44, 12);
            this.label7.Name = "label7";
            this.label7.Size = new Size(53, 12);
            this.label7.TabIndex = 25;
            this.label7.Text = "芯片型号";
            // 
            // comboBox_Chip_Type
            // 
            this.comboBox_Chip_Type.DropDownStyle = ComboBoxStyle.DropDownList;
            this.comboBox_Chip_Type.Font = new Font("新宋体", 9F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.comboBox_Chip_Type.FormattingEnabled = true;
            this.comboBox_Chip_Type.Location = new Point(6, 27);
            this.comboBox_Chip_Type.Name = "comboBox_Chip_Type";
            this.comboBox_Chip_Type.Size = new Size(128, 20);
            this.comboBox_Chip_Type.TabIndex = 30;
            this.comboBox_Chip_Type.SelectionChangeCommitted += new EventHandler(this.comboBox_Chip_Type_SelectionChangeCommitted);
            // 
            // button_ReadData
            // 
            this.button_ReadData.Font = new Font("宋体", 11.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(134)));
            this.button_ReadData.Image = global::DRALANO.Properties.Resources.up;
            this.button_ReadData.ImageAlign = ContentAlignment.MiddleLeft;
            this.button_ReadData.Location = new Point(6, 179);
            this.button_ReadData.Name = "button_ReadData";
            this.button_ReadData.Size = new Size(128, 28);
            this.button_ReadData.TabIndex = 29;
            this.button_ReadData.Text = "读取数据(&R)";
            this.button_ReadData.TextAlign = ContentAlignment.MiddleRight;
            this.button_ReadData.UseVisualStyleBackColor = true;
            this.button_ReadData.Click += new EventHandler(this.button_ReadData_Click);
            // 
            // button_SaveData
            // 
            this.button_SaveData.Font = new Font("宋体", 11.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(134)));
            this.button_SaveData.Image = global::DRALANO.Properties.Resources.save1;
            this.button_SaveData.ImageAlign = ContentAlignment.MiddleLeft;
            this.button_SaveData.Location = new Point(6, 147);
            this.button_SaveData.Name = "button_SaveData";
            this.button_SaveData.Size = new Size(128, 28);
            this.button_SaveData.TabIndex = 28;
            this.button_SaveData.Text = "另存文件(&S)";
            this.button_SaveData.TextAlign = ContentAlignment.MiddleRight;
            this.button_SaveData.UseVisualStyleBackColor = true;
            this.button_SaveData.Click += new EventHandler(this.button_SaveData_Click);
            // 
            // button_auto_pro
            // 
            this.button_auto_pro.Font = new Font("宋体", 11.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(134)));
            this.button_auto_pro.Image = global::DRALANO.Properties.Resources.exec;
            this.button_auto_pro.ImageAlign = ContentAlignment.MiddleLeft;
            this.button_auto_pro.Location = new Point(6, 211);
            this.button_auto_pro.Name = "button_auto_pro";
            this.button_auto_pro.Size = new Size(128, 28);
            this.button_auto_pro.TabIndex = 27;
            this.button_auto_pro.Text = "自动编程(&A)";
            this.button_auto_pro.TextAlign = ContentAlignment.MiddleRight;
            this.button_auto_pro.UseVisualStyleBackColor = true;
            this.button_auto_pro.Click += new EventHandler(this.button_auto_pro_Click);
            // 
            // button_LoadData
            // 
            this.button_LoadData.Font = new Font("宋体", 11.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(134)));
            this.button_LoadData.Image = global::DRALANO.Properties.Resources.open1;
            this.button_LoadData.ImageAlign = ContentAlignment.MiddleLeft;
            this.button_LoadData.Location = new Point(6, 51);
            this.button_LoadData.Name = "button_LoadData";
            this.button_LoadData.Size = new Size(128, 28);
            this.button_LoadData.TabIndex = 26;
            this.button_LoadData.Text = "导入文件(&L)";
            this.button_LoadData.TextAlign = ContentAlignment.MiddleRight;
            this.button_LoadData.UseVisualStyleBackColor = true;
            this.button_LoadData.Click += new EventHandler(this.button_LoadData_Click);
            // 
            // button_updata
            // 
            this.button_updata.Font = new Font("宋体", 11.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(134)));
            this.button_updata.Image = global::DRALANO.Properties.Resources.upload;
            this.button_updata.ImageAlign = ContentAlignment.MiddleLeft;
            this.button_updata.Location = new Point(6, 243);
            this.button_updata.Name = "button_updata";
            this.button_updata.Size = new Size(128, 28);
            this.button_updata.TabIndex = 24;
            this.button_updata.Text = "升级固件(&U)";
            this.button_updata.TextAlign = ContentAlignment.MiddleRight;
            this.button_updata.UseVisualStyleBackColor = true;
            this.button_updata.Click += new EventHandler(this.button_updata_Click);
            // 
            // Form_Main
            // 
            this.AutoScaleDimensions = new SizeF(6F, 12F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new Size(715, 597);
            this.Controls.Add(this.groupBox4);
            this.Controls.Add(this.label_Ad);
            this.Controls.Add(this.textBox_Ad);
            this.Controls.Add(this.label_file_path);
            this.Controls.Add(this.progressBar1);
            this.Controls.Add(this.groupBox3);
            this.Controls.Add(this.groupBox2);
            this.Controls.Add(this.groupBox1);
            this.FormBorderStyle = FormBorderStyle.FixedSingle;
            this.Icon = ((Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.Name = "Form_Main";
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "SMP-1";
            this.Load += new EventHandler(this.Form_Main_Load);
            this.groupBox1.ResumeLayout(false);
            this.groupBox2.ResumeLayout(false);
            this.groupBox2.PerformLayout();
            this.groupBox5.ResumeLayout(false);
            this.groupBox5.PerformLayout();
            this.groupBox3.ResumeLayout(false);
            this.groupBox4.ResumeLayout(false);
            this.groupBox4.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
