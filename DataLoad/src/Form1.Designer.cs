namespace DataLoad
{
    partial class Form1
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.Windows.Forms.TreeNode treeNode1 = new System.Windows.Forms.TreeNode("服务器一");
            System.Windows.Forms.TreeNode treeNode2 = new System.Windows.Forms.TreeNode("服务器二");
            System.Windows.Forms.TreeNode treeNode3 = new System.Windows.Forms.TreeNode("服务器三");
            System.Windows.Forms.TreeNode treeNode4 = new System.Windows.Forms.TreeNode("服务器四");
            System.Windows.Forms.TreeNode treeNode5 = new System.Windows.Forms.TreeNode("服务器五");
            System.Windows.Forms.TreeNode treeNode6 = new System.Windows.Forms.TreeNode("北京", new System.Windows.Forms.TreeNode[] {
            treeNode1,
            treeNode2,
            treeNode3,
            treeNode4,
            treeNode5});
            System.Windows.Forms.TreeNode treeNode7 = new System.Windows.Forms.TreeNode("服务器一");
            System.Windows.Forms.TreeNode treeNode8 = new System.Windows.Forms.TreeNode("服务器二");
            System.Windows.Forms.TreeNode treeNode9 = new System.Windows.Forms.TreeNode("服务器三");
            System.Windows.Forms.TreeNode treeNode10 = new System.Windows.Forms.TreeNode("服务器四");
            System.Windows.Forms.TreeNode treeNode11 = new System.Windows.Forms.TreeNode("服务器五");
            System.Windows.Forms.TreeNode treeNode12 = new System.Windows.Forms.TreeNode("上海", new System.Windows.Forms.TreeNode[] {
            treeNode7,
            treeNode8,
            treeNode9,
            treeNode10,
            treeNode11});
            System.Windows.Forms.TreeNode treeNode13 = new System.Windows.Forms.TreeNode("服务器一");
            System.Windows.Forms.TreeNode treeNode14 = new System.Windows.Forms.TreeNode("服务器二");
            System.Windows.Forms.TreeNode treeNode15 = new System.Windows.Forms.TreeNode("服务器三");
            System.Windows.Forms.TreeNode treeNode16 = new System.Windows.Forms.TreeNode("服务器四");
            System.Windows.Forms.TreeNode treeNode17 = new System.Windows.Forms.TreeNode("服务器五");
            System.Windows.Forms.TreeNode treeNode18 = new System.Windows.Forms.TreeNode("广东", new System.Windows.Forms.TreeNode[] {
            treeNode13,
            treeNode14,
            treeNode15,
            treeNode16,
            treeNode17});
            System.Windows.Forms.TreeNode treeNode19 = new System.Windows.Forms.TreeNode("所有", new System.Windows.Forms.TreeNode[] {
            treeNode6,
            treeNode12,
            treeNode18});
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Form1));
            this.label1 = new System.Windows.Forms.Label();
            this.chk1DayData = new System.Windows.Forms.CheckBox();
            this.chkDealData = new System.Windows.Forms.CheckBox();
            this.chkFinanceData = new System.Windows.Forms.CheckBox();
            this.chkBounsData = new System.Windows.Forms.CheckBox();
            this.chk1MinData = new System.Windows.Forms.CheckBox();
            this.chk5MinData = new System.Windows.Forms.CheckBox();
            this.btnStop = new System.Windows.Forms.Button();
            this.btnClearLocalData = new System.Windows.Forms.Button();
            this.btnDownLoad = new System.Windows.Forms.Button();
            this.label3 = new System.Windows.Forms.Label();
            this.timer1 = new System.Windows.Forms.Timer(this.components);
            this.progressBar1 = new System.Windows.Forms.ProgressBar();
            this.lblDownloadInfo = new System.Windows.Forms.Label();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.chkBond = new System.Windows.Forms.CheckBox();
            this.chkStock = new System.Windows.Forms.CheckBox();
            this.chkFund = new System.Windows.Forms.CheckBox();
            this.chkAllStock = new System.Windows.Forms.CheckBox();
            this.tvServerList = new System.Windows.Forms.TreeView();
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this.btnClose = new System.Windows.Forms.Button();
            this.groupBox1.SuspendLayout();
            this.groupBox2.SuspendLayout();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(12, 18);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(77, 12);
            this.label1.TabIndex = 0;
            this.label1.Text = "选择数据源：";
            // 
            // chk1DayData
            // 
            this.chk1DayData.AutoSize = true;
            this.chk1DayData.Checked = true;
            this.chk1DayData.CheckState = System.Windows.Forms.CheckState.Checked;
            this.chk1DayData.Location = new System.Drawing.Point(18, 48);
            this.chk1DayData.Name = "chk1DayData";
            this.chk1DayData.Size = new System.Drawing.Size(72, 16);
            this.chk1DayData.TabIndex = 2;
            this.chk1DayData.Text = "日线数据";
            this.chk1DayData.UseVisualStyleBackColor = true;
            // 
            // chkDealData
            // 
            this.chkDealData.AutoSize = true;
            this.chkDealData.Location = new System.Drawing.Point(220, 30);
            this.chkDealData.Name = "chkDealData";
            this.chkDealData.Size = new System.Drawing.Size(72, 16);
            this.chkDealData.TabIndex = 3;
            this.chkDealData.Text = "分笔数据";
            this.chkDealData.UseVisualStyleBackColor = true;
            this.chkDealData.Visible = false;
            // 
            // chkFinanceData
            // 
            this.chkFinanceData.AutoSize = true;
            this.chkFinanceData.Location = new System.Drawing.Point(179, 48);
            this.chkFinanceData.Name = "chkFinanceData";
            this.chkFinanceData.Size = new System.Drawing.Size(72, 16);
            this.chkFinanceData.TabIndex = 4;
            this.chkFinanceData.Text = "财务数据";
            this.chkFinanceData.UseVisualStyleBackColor = true;
            // 
            // chkBounsData
            // 
            this.chkBounsData.AutoSize = true;
            this.chkBounsData.Location = new System.Drawing.Point(118, 20);
            this.chkBounsData.Name = "chkBounsData";
            this.chkBounsData.Size = new System.Drawing.Size(72, 16);
            this.chkBounsData.TabIndex = 5;
            this.chkBounsData.Text = "除权数据";
            this.chkBounsData.UseVisualStyleBackColor = true;
            this.chkBounsData.Visible = false;
            // 
            // chk1MinData
            // 
            this.chk1MinData.AutoSize = true;
            this.chk1MinData.Location = new System.Drawing.Point(220, 65);
            this.chk1MinData.Name = "chk1MinData";
            this.chk1MinData.Size = new System.Drawing.Size(78, 16);
            this.chk1MinData.TabIndex = 6;
            this.chk1MinData.Text = "1分钟数据";
            this.chk1MinData.UseVisualStyleBackColor = true;
            this.chk1MinData.Visible = false;
            // 
            // chk5MinData
            // 
            this.chk5MinData.AutoSize = true;
            this.chk5MinData.Location = new System.Drawing.Point(220, 99);
            this.chk5MinData.Name = "chk5MinData";
            this.chk5MinData.Size = new System.Drawing.Size(78, 16);
            this.chk5MinData.TabIndex = 7;
            this.chk5MinData.Text = "5分钟数据";
            this.chk5MinData.UseVisualStyleBackColor = true;
            this.chk5MinData.Visible = false;
            // 
            // btnStop
            // 
            this.btnStop.Enabled = false;
            this.btnStop.Location = new System.Drawing.Point(330, 327);
            this.btnStop.Name = "btnStop";
            this.btnStop.Size = new System.Drawing.Size(75, 23);
            this.btnStop.TabIndex = 10;
            this.btnStop.Text = "取消";
            this.btnStop.UseVisualStyleBackColor = true;
            this.btnStop.Click += new System.EventHandler(this.btnStop_Click);
            // 
            // btnClearLocalData
            // 
            this.btnClearLocalData.Location = new System.Drawing.Point(411, 327);
            this.btnClearLocalData.Name = "btnClearLocalData";
            this.btnClearLocalData.Size = new System.Drawing.Size(88, 23);
            this.btnClearLocalData.TabIndex = 11;
            this.btnClearLocalData.Text = "清除本地数据";
            this.btnClearLocalData.UseVisualStyleBackColor = true;
            this.btnClearLocalData.Click += new System.EventHandler(this.btnClearLocalData_Click);
            // 
            // btnDownLoad
            // 
            this.btnDownLoad.Location = new System.Drawing.Point(249, 327);
            this.btnDownLoad.Name = "btnDownLoad";
            this.btnDownLoad.Size = new System.Drawing.Size(75, 23);
            this.btnDownLoad.TabIndex = 12;
            this.btnDownLoad.Text = "下载";
            this.btnDownLoad.UseVisualStyleBackColor = true;
            this.btnDownLoad.Click += new System.EventHandler(this.btnDownLoad_Click);
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(248, 255);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(65, 12);
            this.label3.TabIndex = 13;
            this.label3.Text = "下载进度：";
            // 
            // progressBar1
            // 
            this.progressBar1.Location = new System.Drawing.Point(249, 278);
            this.progressBar1.Name = "progressBar1";
            this.progressBar1.Size = new System.Drawing.Size(370, 23);
            this.progressBar1.Style = System.Windows.Forms.ProgressBarStyle.Continuous;
            this.progressBar1.TabIndex = 20;
            // 
            // lblDownloadInfo
            // 
            this.lblDownloadInfo.AllowDrop = true;
            this.lblDownloadInfo.Location = new System.Drawing.Point(322, 254);
            this.lblDownloadInfo.Name = "lblDownloadInfo";
            this.lblDownloadInfo.Size = new System.Drawing.Size(297, 21);
            this.lblDownloadInfo.TabIndex = 21;
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.chkBond);
            this.groupBox1.Controls.Add(this.chkStock);
            this.groupBox1.Controls.Add(this.chkFund);
            this.groupBox1.Controls.Add(this.chkAllStock);
            this.groupBox1.Location = new System.Drawing.Point(249, 18);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(372, 58);
            this.groupBox1.TabIndex = 22;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "选择品种";
            // 
            // chkBond
            // 
            this.chkBond.AutoSize = true;
            this.chkBond.Enabled = false;
            this.chkBond.Location = new System.Drawing.Point(272, 29);
            this.chkBond.Name = "chkBond";
            this.chkBond.Size = new System.Drawing.Size(72, 16);
            this.chkBond.TabIndex = 22;
            this.chkBond.Text = "沪深债券";
            this.chkBond.UseVisualStyleBackColor = true;
            // 
            // chkStock
            // 
            this.chkStock.AutoSize = true;
            this.chkStock.Enabled = false;
            this.chkStock.Location = new System.Drawing.Point(180, 29);
            this.chkStock.Name = "chkStock";
            this.chkStock.Size = new System.Drawing.Size(72, 16);
            this.chkStock.TabIndex = 21;
            this.chkStock.Text = "沪深股票";
            this.chkStock.UseVisualStyleBackColor = true;
            // 
            // chkFund
            // 
            this.chkFund.AutoSize = true;
            this.chkFund.Enabled = false;
            this.chkFund.Location = new System.Drawing.Point(91, 30);
            this.chkFund.Name = "chkFund";
            this.chkFund.Size = new System.Drawing.Size(84, 16);
            this.chkFund.TabIndex = 20;
            this.chkFund.Text = "仅沪深基金";
            this.chkFund.UseVisualStyleBackColor = true;
            // 
            // chkAllStock
            // 
            this.chkAllStock.AutoSize = true;
            this.chkAllStock.Checked = true;
            this.chkAllStock.CheckState = System.Windows.Forms.CheckState.Checked;
            this.chkAllStock.Location = new System.Drawing.Point(19, 30);
            this.chkAllStock.Name = "chkAllStock";
            this.chkAllStock.Size = new System.Drawing.Size(48, 16);
            this.chkAllStock.TabIndex = 19;
            this.chkAllStock.Text = "全部";
            this.chkAllStock.UseVisualStyleBackColor = true;
            this.chkAllStock.CheckedChanged += new System.EventHandler(this.chkAllStock_CheckedChanged);
            // 
            // tvServerList
            // 
            this.tvServerList.HideSelection = false;
            this.tvServerList.Indent = 20;
            this.tvServerList.Location = new System.Drawing.Point(14, 35);
            this.tvServerList.Name = "tvServerList";
            treeNode1.Name = "节点6";
            treeNode1.Text = "服务器一";
            treeNode2.Name = "节点7";
            treeNode2.Text = "服务器二";
            treeNode3.Name = "节点8";
            treeNode3.Text = "服务器三";
            treeNode4.Name = "节点9";
            treeNode4.Text = "服务器四";
            treeNode5.Name = "节点10";
            treeNode5.Text = "服务器五";
            treeNode6.Name = "节点1";
            treeNode6.Text = "北京";
            treeNode7.Name = "节点11";
            treeNode7.Text = "服务器一";
            treeNode8.Name = "节点12";
            treeNode8.Text = "服务器二";
            treeNode9.Name = "节点13";
            treeNode9.Text = "服务器三";
            treeNode10.Name = "节点14";
            treeNode10.Text = "服务器四";
            treeNode11.Name = "节点15";
            treeNode11.Text = "服务器五";
            treeNode12.Name = "节点4";
            treeNode12.Text = "上海";
            treeNode13.Name = "节点16";
            treeNode13.Text = "服务器一";
            treeNode14.Name = "节点17";
            treeNode14.Text = "服务器二";
            treeNode15.Name = "节点18";
            treeNode15.Text = "服务器三";
            treeNode16.Name = "节点19";
            treeNode16.Text = "服务器四";
            treeNode17.Name = "节点20";
            treeNode17.Text = "服务器五";
            treeNode18.Name = "节点5";
            treeNode18.Text = "广东";
            treeNode19.Name = "节点0";
            treeNode19.Text = "所有";
            this.tvServerList.Nodes.AddRange(new System.Windows.Forms.TreeNode[] {
            treeNode19});
            this.tvServerList.Size = new System.Drawing.Size(201, 324);
            this.tvServerList.TabIndex = 23;
            // 
            // groupBox2
            // 
            this.groupBox2.Controls.Add(this.chk5MinData);
            this.groupBox2.Controls.Add(this.chk1DayData);
            this.groupBox2.Controls.Add(this.chkDealData);
            this.groupBox2.Controls.Add(this.chkFinanceData);
            this.groupBox2.Controls.Add(this.chkBounsData);
            this.groupBox2.Controls.Add(this.chk1MinData);
            this.groupBox2.Location = new System.Drawing.Point(250, 96);
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.Size = new System.Drawing.Size(372, 105);
            this.groupBox2.TabIndex = 24;
            this.groupBox2.TabStop = false;
            this.groupBox2.Text = "选择数据";
            // 
            // btnClose
            // 
            this.btnClose.Location = new System.Drawing.Point(546, 327);
            this.btnClose.Name = "btnClose";
            this.btnClose.Size = new System.Drawing.Size(75, 23);
            this.btnClose.TabIndex = 25;
            this.btnClose.Text = "关闭";
            this.btnClose.UseVisualStyleBackColor = true;
            this.btnClose.Click += new System.EventHandler(this.btnClose_Click);
            // 
            // Form1
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(645, 382);
            this.Controls.Add(this.btnClose);
            this.Controls.Add(this.groupBox2);
            this.Controls.Add(this.tvServerList);
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(this.lblDownloadInfo);
            this.Controls.Add(this.progressBar1);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.btnDownLoad);
            this.Controls.Add(this.btnClearLocalData);
            this.Controls.Add(this.btnStop);
            this.Controls.Add(this.label1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.Fixed3D;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.Name = "Form1";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "数据下载";
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.Form1_FormClosed);
            this.Load += new System.EventHandler(this.Form1_Load);
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.groupBox2.ResumeLayout(false);
            this.groupBox2.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.CheckBox chk1DayData;
        private System.Windows.Forms.CheckBox chkDealData;
        private System.Windows.Forms.CheckBox chkFinanceData;
        private System.Windows.Forms.CheckBox chkBounsData;
        private System.Windows.Forms.CheckBox chk1MinData;
        private System.Windows.Forms.CheckBox chk5MinData;
        private System.Windows.Forms.Button btnStop;
        private System.Windows.Forms.Button btnClearLocalData;
        private System.Windows.Forms.Button btnDownLoad;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Timer timer1;
        private System.Windows.Forms.ProgressBar progressBar1;
        private System.Windows.Forms.Label lblDownloadInfo;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.TreeView tvServerList;
        private System.Windows.Forms.GroupBox groupBox2;
        private System.Windows.Forms.Button btnClose;
        private System.Windows.Forms.CheckBox chkBond;
        private System.Windows.Forms.CheckBox chkStock;
        private System.Windows.Forms.CheckBox chkFund;
        private System.Windows.Forms.CheckBox chkAllStock;
    }
}
