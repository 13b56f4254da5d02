/*
 * Writes numbered EPCs to Gen2 RFID tags through a ModuleTech reader. The button handler sets
 * antenna power, the read plan and background read options, then starts inventory. The reader's
 * TagsRead event feeds AddTagsToDic, which collects distinct EPCs. Once the list has reached the
 * requested count, the next report stops reading and calls WriteEPC in that same handler. WriteEPC
 * writes prefix plus suffix to each collected tag in turn. Every control update, including
 * advancing the suffix, goes through TimerHandle on the form's thread, and those updates share
 * EpcList, EPC and count with the write loop.
 */
using System;
using System.Windows.Forms;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using ModuleTech;
using ModuleTech.Gen2;
using System.Linq;

namespace ModuleReaderManager
{
    public class Form_WriteEPC :Form
    {
        //Parameters passing
        ModuleTech.Reader modulerdr = null;
        /// <summary>
        /// Reader settings from the caller: antenna count, read timing and fast-read and filter
        /// flags.
        /// </summary>
        ReaderParams rParms = null;

        /// <summary>
        /// True from StartReading until the user stops, the write pass ends or the form closes.
        /// </summary>
        public Boolean isStartReading = false;
        /// <summary>
        /// Distinct EPCs read and still awaiting a write; WriteEPC always works on index 0, and
        /// TimerHandle removes entries.
        /// </summary>
        public List<string> EpcList = new List<string>();
        /// <summary>
        /// The EPC value written to the next tag, rebuilt from prefix and suffix after each
        /// success.
        /// </summary>
        public string EPC = "";
        /// <summary>
        /// 1-based antenna id, used for both reading and the write operation.
        /// </summary>
        public int ants = 0;

        //标签计数
        private static int count = 0;

        //连续写入失败次数
        public int exCount = 0;

        /// <summary>
        /// Number of distinct tags to collect before writing starts.
        /// </summary>
        public int EpcListCount = 0;

        private IContainer components = null;

        private ComboBox ANTS;
        private Label label6;
        private Label label1;
        private TextBox tbAntPower;
        private TextBox textBox1;
        private Label label2;
        private Button button1;
        private DoubleBufferListView lvTags;
        private ColumnHeader columnHeader3;
        private DoubleBufferListView lvTags2;
        private ColumnHeader columnHeader4;
        private Label label3;
        private TextBox textBox2;
        private Label label7;
        private TextBox textBox3;
        private Label label8;
        private Label EPCtext;
        private Label label9;
        private Label label4;
        private Label getEpcCount;
        private Label setEpcCount;
        private Label label11;

        /// <summary>
        /// Type codes: 0 tag read, 1 tag written, 2 tag given up after retries, 3 write pass
        /// finished.
        /// </summary>
        private delegate void TimerHandleDelg(int type, string epc);

        public Form_WriteEPC(ModuleTech.Reader _modulerdr, ReaderParams _rParms)
        {
            InitializeComponent();
            modulerdr = _modulerdr;
            // Removed again in Dispose so the reader does not keep calling a disposed form.
            modulerdr.TagsRead += new EventHandler<ModuleTech.Reader.TagsReadEventArgs>(AddTagsToDic);
            rParms = _rParms;
        }

        //获取下一个标签序号
        public string GetNextIndex()
        {
            // Builds a zero-padding format as wide as the suffix box, e.g. "0001" gives "0000".
            string eStr = "";
            for (int i = 0; i < textBox3.Text.Length; i++)
            {
                eStr += "0";
            }
            count++;
            // With count 1 and format "0000" this returns "0002"; past 9999 the number just grows
            // wider.
            return count.ToString(eStr);
        }

        //事件函数
        private void AddTagsToDic(object sender, ModuleTech.Reader.TagsReadEventArgs tagsArgs)
        {
            
            TagReadData[] aTags = tagsArgs.Tags;
            for (int i = 0; i < aTags.Length; i++)
            {
                TagReadData tag = aTags[i];

                // Checked before adding the tag, so writing starts on the first report after the
                // list holds the target. With a target of 3, the fourth report triggers it. With a
                // target of 0, the first report triggers an empty pass that only re-enables the
                // button.
                if ((EpcList.Count() == EpcListCount))
                {
                    modulerdr.StopReading();
                    isStartReading = false;
                    // WriteEPC runs to completion inside this event handler before the handler
                    // returns.
                    WriteEPC();
                    break;
                }

                // Repeat reads of the same EPC string are ignored.
                if (!EpcList.Exists(r => (r == tag.EPCString)))
                {
                    EpcList.Add(tag.EPCString);
                    TimerHandleDelg tDelg = new TimerHandleDelg(TimerHandle);
                    // Controls are only touched through BeginInvoke or Invoke, which run the update
                    // on the form's UI thread.
                    BeginInvoke(tDelg, new object[] {0,tag.EPCString});
                }
            }          
        }

        //更新标签列表
        private void TimerHandle(int type, string epc)
        {
            switch (type)
            {
                case 0:
                    lvTags.Items.Add(epc);
                    getEpcCount.Text = EpcList.Count().ToString();
                    break;
                case 1:
                    // Removing the written tag lets WriteEPC's loop move to the next one. The
                    // suffix then advances, e.g. ABCD + 0001 becomes ABCD0002.
                    EpcList.Remove(epc);
                    lvTags2.Items.Add(EPC);
                    setEpcCount.Text = (Convert.ToInt32(setEpcCount.Text) + 1).ToString();
                    textBox3.Text = GetNextIndex();
                    EPC = textBox2.Text + textBox3.Text;
                    EPCtext.Text = textBox2.Text + textBox3.Text;
                    break;
                case 2:
                    // Shows the second colon-separated field of the passed text. It drops the head
                    // of the list without advancing the suffix, so the next tag gets the same EPC.
                    string[] parts = epc.Split(':');
                    epc = parts[1];
                    lvTags2.Items.Add(epc);
                    EpcList.RemoveAt(0);
                    break;
                case 3:
                    // Re-enables the button that was disabled when reading started.
                    this.button1.Enabled = true;
                    isStartReading = false;
                    break;
            }
        }

        //开始盘点
        private void button1_Click(object sender, EventArgs e)
        {
            // An empty prefix makes the click do nothing.
            if (textBox2.Text == "")
            {
                
            }
            else if (textBox1.Text == "")
            {
                MessageBox.Show("请输入标签数量");
            }
            else if (!this.isStartReading)
            {
                lvTags.Items.Clear();
                lvTags2.Items.Clear();

                EpcList.Clear();
                getEpcCount.Text = "0";
                setEpcCount.Text = "0";

                EPCtext.Text = textBox2.Text + textBox3.Text;

                //设置天线功率
                AntPower[] currentAntPower = new AntPower[1];
                // Combo index 0 maps to antenna 1; read and write power both come from the power
                // box.
                currentAntPower[0].AntId = Convert.ToByte(ANTS.SelectedIndex + 1);
                currentAntPower[0].ReadPower = (ushort)Convert.ToInt32(tbAntPower.Text);
                currentAntPower[0].WritePower = (ushort)Convert.ToInt32(tbAntPower.Text);
                this.modulerdr.ParamSet("AntPowerConf", currentAntPower);

                ants = ANTS.SelectedIndex + 1;
                List<int> readerAnts = new List<int>();
                readerAnts.Add(ants);
                // Gen2 inventory on the single chosen antenna.
                this.modulerdr.ParamSet("ReadPlan", new SimpleReadPlan(ModuleTech.TagProtocol.GEN2, readerAnts.ToArray(), rParms.weightgen2));

                try
                {
                    BackReadOption backReadOption = new BackReadOption();
                    backReadOption.IsFastRead = rParms.isFastRead;

                    // The duty value is changed only when fast read and rParms.is1200hdstmd are
                    // both on.
                    if (backReadOption.IsFastRead && rParms.is1200hdstmd)
                    {
                        backReadOption.FastReadDutyRation |= 0x10;
                    }
                    // TagFoucs and FastId are set only for module types not listed here, and any
                    // error while setting them is ignored.
                    if (modulerdr.HwDetails.module != ModuleTech.Reader.Module_Type.M6E_NANO && modulerdr.HwDetails.module != ModuleTech.Reader.Module_Type.MICRO
                        && modulerdr.HwDetails.module != ModuleTech.Reader.Module_Type.E710 && modulerdr.HwDetails.module != ModuleTech.Reader.Module_Type.ASW_FSK_G6
                        && modulerdr.HwDetails.module != ModuleTech.Reader.Module_Type.M5E_C && modulerdr.HwDetails.module != ModuleTech.Reader.Module_Type.M5E_I)
                    {
                        try
                        {
                            if (rParms.istagfoucs)
                                this.modulerdr.ParamSet("TagFoucs", true);
                            else
                                this.modulerdr.ParamSet("TagFoucs", false);
                            if (rParms.isfastid)
                                this.modulerdr.ParamSet("FastId", true);
                            else
                                this.modulerdr.ParamSet("FastId", false);
                        }
                        catch { }
                    }
                    backReadOption.ReadDuration = (ushort)rParms.readdur;

                    backReadOption.ReadInterval = (uint)rParms.sleepdur;
                    backReadOption.FRTMetadata = rParms.FRTMeta;
                    modulerdr.ParamSet("BackReadOption", backReadOption);
                    if (rParms.GpiTriiger != null)
                        modulerdr.ParamSet("BackReadGPITrigger", rParms.GpiTriiger);
                    else
                        modulerdr.ParamSet("BackReadGPITrigger", null);

                    // The label was filled with prefix + suffix above, so the first tag gets e.g.
                    // ABCD0001.
                    EPC = EPCtext.Text;
                    // Seeding count from the suffix makes GetNextIndex continue from it.
                    count = Convert.ToInt32(textBox3.Text);
                    EpcListCount = Convert.ToInt32(textBox1.Text);

                    // Set before StartReading so tag reports see reading as active.
                    this.isStartReading = true;

                    this.modulerdr.StartReading();
                    this.button1.Enabled = false;



                }
                catch (System.Exception ex)
                {
                    MessageBox.Show("启动读取失败:" + ex.ToString());
                }
            }
            else
            {
                this.isStartReading = false;

                this.modulerdr.StopReading();
            }
        }

        //开始写入
        public void WriteEPC()
        {
            // Writes go out on the same antenna that read the tags.
            modulerdr.ParamSet("TagopAntenna", ants);


            bool continueLoop = true;
            while (continueLoop)

            {

                // The loop ends only once TimerHandle has removed every collected EPC.
                if (EpcList.Count <= 0)
                {
                    continueLoop = false;

                }

                else

                {

                    try
                    {

                        // Targets the tag whose EPC memory, from bit 32 onward, matches the
                        // collected EPC.
                        modulerdr.WriteTag(TagFilter(EpcList[0]), new TagData(EPC));
                    }

                    catch (System.Exception ex)
                    {
                        // The first 10 failures on a tag retry it; the 11th reports through type 2
                        // and moves on.
                        if (exCount < 10)
                        {
                            exCount++;
                            continue;
                        }
                        TimerHandleDelg tDelg = new TimerHandleDelg(TimerHandle);
                        Invoke(tDelg, new object[] { 2, ex.ToString() });

                    }



                    // exCount is 10 only after giving up, so success is reported otherwise. Invoke
                    // waits, so the removal and the new EPC are in place before the next pass.
                    if (exCount < 10)
                    {
                        TimerHandleDelg tDelg = new TimerHandleDelg(TimerHandle);
                        Invoke(tDelg, new object[] { 1, EpcList[0] });

                    }
                    exCount = 0;
                }

            }
            TimerHandleDelg tDelg2 = new TimerHandleDelg(TimerHandle);
            // Queued without waiting, since this runs inside the reader's event handler.
            BeginInvoke(tDelg2, new object[] { 3, "" });
        }

        //写入标签过滤器
        public Gen2TagFilter TagFilter(string filtrationEpc)
        {
            string Result = filtrationEpc.Trim();
            // An odd digit count is padded with "0" so the hex converts to whole bytes.
            if (Result.Length % 2 != 0)
                Result = Result + "0";
            byte[] data = ModuleTech.ByteFormat.FromHex(Result);
            // Uses the unpadded length: "ABC" becomes bytes AB C0 but matches only 12 bits.
            int bitLength = (filtrationEpc.Trim().Length * 4);
            return new Gen2TagFilter(bitLength, data, Gen2.MemBank.EPC, 32, false);
        }

        //关闭窗口
        private void Form_WriteEPC_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Stops inventory if the form closes mid-read.
            if (this.isStartReading)
            {
                this.isStartReading = false;
                this.modulerdr.StopReading();
            }
        }

        //加载天线数
        private void Form_WriteEPC_Load(object sender, EventArgs e)
        {
            // Lists antennas as ant1…antN; the selected index + 1 becomes the antenna id.
            for (int i = 0; i < rParms.antcnt; i++)
            {
                ANTS.Items.Add(string.Format("ant{0}", i + 1));
            }
        }

        protected override void Dispose(bool disposing)
        {
            // Unhooking with a new delegate works because delegates compare equal by target and
            // method.
            if (disposing)
                modulerdr.TagsRead -= new EventHandler<ModuleTech.Reader.TagsReadEventArgs>(AddTagsToDic);
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.ANTS = new ComboBox();
            this.label6 = new Label();
            this.label1 = new Label();
            this.tbAntPower = new TextBox();
            this.textBox1 = new TextBox();
            this.label2 = new Label();
            this.button1 = new Button();
            this.label3 = new Label();
            this.textBox2 = new TextBox();
            this.label7 = new Label();
            this.lvTags2 = new DoubleBufferListView();
            this.columnHeader4 = new ColumnHeader();
            this.lvTags = new DoubleBufferListView();
            this.columnHeader3 = new ColumnHeader();
            this.textBox3 = new TextBox();
            this.label8 = new Label();
            this.EPCtext = new Label();
            this.label9 = new Label();
            this.label4 = new Label();
            this.getEpcCount = new Label();
            this.setEpcCount = new Label();
            this.label11 = new Label();
            this.SuspendLayout();
            // 
            // ANTS
            // 
            this.ANTS.DropDownStyle = ComboBoxStyle.DropDownList;
            this.ANTS.FormattingEnabled = true;
            this.ANTS.Location = new Point(109, 10);
            this.ANTS.Name = "ANTS";
            this.ANTS.Size = new Size(87, 20);
            this.ANTS.TabIndex = 15;
            // 
            // label6
            // 
            this.label6.AutoSize = true;
            this.label6.Font = new Font("Microsoft Sans Serif", 10.5F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(134)));
            this.label6.Location = new Point(33, 13);
            this.label6.Name = "label6";
            this.label6.Size = new Size(64, 17);
            this.label6.TabIndex = 16;
            this.label6.Text = "工作天线";
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Font = new Font("Microsoft Sans Serif", 10.5F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(134)));
            this.label1.Location = new Point(222, 10);
            this.label1.Name = "label1";
            this.label1.Size = new Size(64, 17);
            this.label1.TabIndex = 17;
            this.label1.Text = "天线功率";
            // 
            // tbAntPower
            // 
            this.tbAntPower.Font = new Font("Microsoft Sans Serif", 10.5F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(134)));
            this.tbAntPower.Location = new Point(292, 7);
            this.tbAntPower.Name = "tbAntPower";
            this.tbAntPower.Size = new Size(92, 23);
            this.tbAntPower.TabIndex = 18;
            this.tbAntPower.Text = "3300";
            // 
            // textBox1
            // 
            this.textBox1.Font = new Font("Microsoft Sans Serif", 10.5F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(134)));
            this.textBox1.Location = new Point(473, 10);
            this.textBox1.Name = "textBox1";
            this.textBox1.Size = new Size(92, 23);
            this.textBox1.TabIndex = 20;
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Font = new Font("Microsoft Sans Serif", 10.5F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(134)));
            this.label2.Location = new Point(403, 13);
            this.label2.Name = "label2";
            this.label2.Size = new Size(64, 17);
            this.label2.TabIndex = 19;
            this.label2.Text = "标签数量";
            // 
            // button1
            // 
            this.button1.Location = new Point(599, 10);
            this.button1.Name = "button1";
            this.button1.Size = new Size(115, 57);
            this.button1.TabIndex = 162;
            this.button1.Text = "盘点写入";
            this.button1.UseVisualStyleBackColor = true;
            this.button1.Click += new EventHandler(this.button1_Click);
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Font = new Font("Microsoft Sans Serif", 12.5F);
            this.label3.ForeColor = Color.Red;
            this.label3.Location = new Point(355, 242);
            this.label3.Name = "label3";
            this.label3.Size = new Size(39, 20);
            this.label3.TabIndex = 165;
            this.label3.Text = ">>>";
            // 
            // textBox2
            // 
            this.textBox2.Font = new Font("Microsoft Sans Serif", 10.5F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(134)));
            this.textBox2.Location = new Point(109, 44);
            this.textBox2.Name = "textBox2";
            this.textBox2.Size = new Size(87, 23);
            this.textBox2.TabIndex = 169;
            this.textBox2.Text = "ABCD";
            // 
            // label7
            // 
            this.label7.AutoSize = true;
            this.label7.Font = new Font("Microsoft Sans Serif", 10.5F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(134)));
            this.label7.Location = new Point(33, 50);
            this.label7.Name = "label7";
            this.label7.Size = new Size(63, 17);
            this.label7.TabIndex = 168;
            this.label7.Text = "EPC前缀";
            // 
            // lvTags2
            // 
            this.lvTags2.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Right;
            this.lvTags2.Columns.AddRange(new ColumnHeader[] { this.columnHeader4 });
            this.lvTags2.Font = new Font("Microsoft Sans Serif", 12F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(134)));
            this.lvTags2.FullRowSelect = true;
            this.lvTags2.GridLines = true;
            this.lvTags2.HideSelection = false;
            this.lvTags2.Location = new Point(406, 111);
            this.lvTags2.Name = "lvTags2";
            this.lvTags2.Size = new Size(308, 379);
            this.lvTags2.TabIndex = 164;
            this.lvTags2.UseCompatibleStateImageBehavior = false;
            this.lvTags2.View = View.Details;
            // 
            // columnHeader4
            // 
            this.columnHeader4.Text = "EPC ID";
            this.columnHeader4.Width = 298;
            // 
            // lvTags
            // 
            this.lvTags.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left;
            this.lvTags.Columns.AddRange(new ColumnHeader[] { this.columnHeader3 });
            this.lvTags.Font = new Font("Microsoft Sans Serif", 12F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(134)));
            this.lvTags.FullRowSelect = true;
            this.lvTags.GridLines = true;
            this.lvTags.HideSelection = false;
            this.lvTags.Location = new Point(36, 111);
            this.lvTags.Name = "lvTags";
            this.lvTags.Size = new Size(313, 379);
            this.lvTags.TabIndex = 163;
            this.lvTags.UseCompatibleStateImageBehavior = false;
            this.lvTags.View = View.Details;
            // 
            // columnHeader3
            // 
            this.columnHeader3.Text = "EPC ID";
            this.columnHeader3.Width = 302;
            // 
            // textBox3
            // 
            this.textBox3.Font = new Font("Microsoft Sans Serif", 10.5F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(134)));
            this.textBox3.Location = new Point(292, 47);
            this.textBox3.Name = "textBox3";
            this.textBox3.Size = new Size(92, 23);
            this.textBox3.TabIndex = 171;
            this.textBox3.Text = "0001";
            // 
            // label8
            // 
            this.label8.AutoSize = true;
            this.label8.Font = new Font("Microsoft Sans Serif", 10.5F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(134)));
            this.label8.Location = new Point(222, 50);
            this.label8.Name = "label8";
            this.label8.Size = new Size(63, 17);
            this.label8.TabIndex = 170;
            this.label8.Text = "EPC后缀";
            // 
            // EPCtext
            // 
            this.EPCtext.AutoSize = true;
            this.EPCtext.Font = new Font("Microsoft Sans Serif", 12.5F);
            this.EPCtext.ForeColor = Color.Red;
            this.EPCtext.Location = new Point(472, 45);
            this.EPCtext.Name = "EPCtext";
            this.EPCtext.Size = new Size(93, 20);
            this.EPCtext.TabIndex = 172;
            this.EPCtext.Text = "ABCD0001";
            // 
            // label9
            // 
            this.label9.AutoSize = true;
            this.label9.Font = new Font("Microsoft Sans Serif", 10.5F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(134)));
            this.label9.Location = new Point(403, 47);
            this.label9.Name = "label9";
            this.label9.Size = new Size(67, 17);
            this.label9.TabIndex = 173;
            this.label9.Text = "写入EPC:";
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Font = new Font("Microsoft Sans Serif", 12.5F);
            this.label4.ForeColor = Color.Red;
            this.label4.Location = new Point(114, 88);
            this.label4.Name = "label4";
            this.label4.Size = new Size(82, 20);
            this.label4.TabIndex = 174;
            this.label4.Text = "已读标签:";
            // 
            // getEpcCount
            // 
            this.getEpcCount.AutoSize = true;
            this.getEpcCount.Font = new Font("Microsoft Sans Serif", 12.5F);
            this.getEpcCount.ForeColor = Color.Red;
            this.getEpcCount.Location = new Point(202, 88);
            this.getEpcCount.Name = "getEpcCount";
            this.getEpcCount.Size = new Size(18, 20);
            this.getEpcCount.TabIndex = 175;
            this.getEpcCount.Text = "0";
            // 
            // setEpcCount
            // 
            this.setEpcCount.AutoSize = true;
            this.setEpcCount.Font = new Font("Microsoft Sans Serif", 12.5F);
            this.setEpcCount.ForeColor = Color.Red;
            this.setEpcCount.Location = new Point(571, 88);
            this.setEpcCount.Name = "setEpcCount";
            this.setEpcCount.Size = new Size(18, 20);
            this.setEpcCount.TabIndex = 177;
            this.setEpcCount.Text = "0";
            // 
            // label11
            // 
            this.label11.AutoSize = true;
            this.label11.Font = new Font("Microsoft Sans Serif", 12.5F);
            this.label11.ForeColor = Color.Red;
            this.label11.Location = new Point(483, 88);
            this.label11.Name = "label11";
            this.label11.Size = new Size(82, 20);
            this.label11.TabIndex = 176;
            this.label11.Text = "已写标签:";
            // 
            // Form_WriteEPC
            // 
            this.AutoScaleDimensions = new SizeF(6F, 12F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new Size(774, 502);
            this.Controls.Add(this.setEpcCount);
            this.Controls.Add(this.label11);
            this.Controls.Add(this.getEpcCount);
            this.Controls.Add(this.label4);
            this.Controls.Add(this.label9);
            this.Controls.Add(this.EPCtext);
            this.Controls.Add(this.textBox3);
            this.Controls.Add(this.label8);
            this.Controls.Add(this.textBox2);
            this.Controls.Add(this.label7);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.lvTags2);
            this.Controls.Add(this.lvTags);
            this.Controls.Add(this.button1);
            this.Controls.Add(this.textBox1);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.tbAntPower);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.ANTS);
            this.Controls.Add(this.label6);
            this.Name = "Form_WriteEPC";
            this.Text = "Form_WriteEPC";
            this.FormClosing += new FormClosingEventHandler(this.Form_WriteEPC_FormClosing);
            this.Load += new EventHandler(this.Form_WriteEPC_Load);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
