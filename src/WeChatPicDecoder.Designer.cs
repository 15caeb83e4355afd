namespace WeChatPicDecoder
{
    partial class WeChatPicDecoder
    {
        /// <summary>
        /// 必需的设计器变量。
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// 清理所有正在使用的资源。
        /// </summary>
        /// <param name="disposing">如果应释放托管资源，为 true；否则为 false。</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// 设计器支持所需的方法
        /// </summary>
        private void InitializeComponent()
        {
            this.folderBrowserDialog1 = new System.Windows.Forms.FolderBrowserDialog();
            this.txb_path = new System.Windows.Forms.TextBox();
            this.btn_changeFolder = new System.Windows.Forms.Button();
            this.btn_StartDecode = new System.Windows.Forms.Button();
            this.lab_dealing = new System.Windows.Forms.Label();
            this.lab_readme = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.cbx_userlist = new System.Windows.Forms.ComboBox();
            this.label2 = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // txb_path
            // 
            this.txb_path.Font = new System.Drawing.Font("微软雅黑", 6.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.txb_path.Location = new System.Drawing.Point(16, 117);
            this.txb_path.Name = "txb_path";
            this.txb_path.Size = new System.Drawing.Size(441, 19);
            this.txb_path.TabIndex = 0;
            this.txb_path.TextChanged += new System.EventHandler(this.txb_path_TextChanged);
            // 
            // btn_changeFolder
            // 
            this.btn_changeFolder.Font = new System.Drawing.Font("微软雅黑", 10.5F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.btn_changeFolder.Location = new System.Drawing.Point(246, 139);
            this.btn_changeFolder.Name = "btn_changeFolder";
            this.btn_changeFolder.Size = new System.Drawing.Size(114, 51);
            this.btn_changeFolder.TabIndex = 1;
            this.btn_changeFolder.Text = "手动选择目录";
            this.btn_changeFolder.UseVisualStyleBackColor = true;
            this.btn_changeFolder.Click += new System.EventHandler(this.btn_changeFolder_Click);
            // 
            // btn_StartDecode
            // 
            this.btn_StartDecode.Font = new System.Drawing.Font("微软雅黑", 10.5F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.btn_StartDecode.Location = new System.Drawing.Point(366, 139);
            this.btn_StartDecode.Name = "btn_StartDecode";
            this.btn_StartDecode.Size = new System.Drawing.Size(91, 81);
            this.btn_StartDecode.TabIndex = 2;
            this.btn_StartDecode.Text = "开始";
            this.btn_StartDecode.UseVisualStyleBackColor = true;
            this.btn_StartDecode.Click += new System.EventHandler(this.btn_StartDecode_Click);
            // 
            // lab_dealing
            // 
            this.lab_dealing.AutoSize = true;
            this.lab_dealing.Font = new System.Drawing.Font("微软雅黑", 10.5F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.lab_dealing.Location = new System.Drawing.Point(12, 207);
            this.lab_dealing.Name = "lab_dealing";
            this.lab_dealing.Size = new System.Drawing.Size(65, 20);
            this.lab_dealing.TabIndex = 3;
            this.lab_dealing.Text = "正在处理";
            // 
            // lab_readme
            // 
            this.lab_readme.Font = new System.Drawing.Font("微软雅黑", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.lab_readme.ForeColor = System.Drawing.Color.Red;
            this.lab_readme.Location = new System.Drawing.Point(7, 9);
            this.lab_readme.Name = "lab_readme";
            this.lab_readme.Size = new System.Drawing.Size(461, 85);
            this.lab_readme.TabIndex = 5;
            this.lab_readme.Text = "说明：\r\n提取的图片文件放在本程序运行目录下wxPIC目录\r\n运行日志在logs目录下\r\n如果快速选择目录中找不到对应的用户，需自己手动选择";
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Font = new System.Drawing.Font("微软雅黑", 10.5F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.label1.Location = new System.Drawing.Point(12, 94);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(107, 20);
            this.label1.TabIndex = 6;
            this.label1.Text = "微信图片目录：";
            // 
            // cbx_userlist
            // 
            this.cbx_userlist.Font = new System.Drawing.Font("微软雅黑", 6.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.cbx_userlist.FormattingEnabled = true;
            this.cbx_userlist.Location = new System.Drawing.Point(16, 162);
            this.cbx_userlist.Name = "cbx_userlist";
            this.cbx_userlist.Size = new System.Drawing.Size(224, 22);
            this.cbx_userlist.TabIndex = 8;
            this.cbx_userlist.SelectedIndexChanged += new System.EventHandler(this.cbx_userlist_SelectedIndexChanged);
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Font = new System.Drawing.Font("微软雅黑", 10.5F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.label2.Location = new System.Drawing.Point(12, 139);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(149, 20);
            this.label2.TabIndex = 9;
            this.label2.Text = "快速选择微信图片目录";
            // 
            // WeChatPicDecoder
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.SystemColors.GradientInactiveCaption;
            this.ClientSize = new System.Drawing.Size(480, 232);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.cbx_userlist);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.lab_readme);
            this.Controls.Add(this.lab_dealing);
            this.Controls.Add(this.btn_StartDecode);
            this.Controls.Add(this.btn_changeFolder);
            this.Controls.Add(this.txb_path);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "WeChatPicDecoder";
            this.Text = "微信电脑版图片提取工具 by Sample Author";
            this.Load += new System.EventHandler(this.WeChatPicDecoder_Load);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        private System.Windows.Forms.FolderBrowserDialog folderBrowserDialog1;
        private System.Windows.Forms.TextBox txb_path;
        private System.Windows.Forms.Button btn_changeFolder;
        private System.Windows.Forms.Button btn_StartDecode;
        private System.Windows.Forms.Label lab_dealing;
        private System.Windows.Forms.Label lab_readme;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.ComboBox cbx_userlist;
        private System.Windows.Forms.Label label2;
    }
}
