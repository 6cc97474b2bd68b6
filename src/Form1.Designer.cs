namespace InfDataSaver
{
    partial class Form1
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Form1));
            this.btnListLocalFiles = new System.Windows.Forms.Button();
            this.btnCompare = new System.Windows.Forms.Button();
            this.btnFindMedia = new System.Windows.Forms.Button();
            this.textBox1 = new System.Windows.Forms.TextBox();
            this.mediaLbl = new System.Windows.Forms.Label();
            this.btnHelp = new System.Windows.Forms.Button();
            this.btnCopy = new System.Windows.Forms.Button();
            this.btnListUFD = new System.Windows.Forms.Button();
            this.btnRestore = new System.Windows.Forms.Button();
            this.checkBoxUser = new System.Windows.Forms.CheckBox();
            this.btnPrint = new System.Windows.Forms.Button();
            this.btnHome = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // btnListLocalFiles
            // 
            this.btnListLocalFiles.Location = new System.Drawing.Point(56, 11);
            this.btnListLocalFiles.Name = "btnListLocalFiles";
            this.btnListLocalFiles.Size = new System.Drawing.Size(85, 23);
            this.btnListLocalFiles.TabIndex = 0;
            this.btnListLocalFiles.Text = "List Local Files";
            this.btnListLocalFiles.UseVisualStyleBackColor = true;
            this.btnListLocalFiles.Click += new System.EventHandler(this.btnListLocalFiles_Click);
            // 
            // btnCompare
            // 
            this.btnCompare.Location = new System.Drawing.Point(229, 11);
            this.btnCompare.Name = "btnCompare";
            this.btnCompare.Size = new System.Drawing.Size(60, 23);
            this.btnCompare.TabIndex = 1;
            this.btnCompare.Text = "Compare";
            this.btnCompare.UseVisualStyleBackColor = true;
            this.btnCompare.Click += new System.EventHandler(this.btnCompare_Click);
            // 
            // btnFindMedia
            // 
            this.btnFindMedia.Location = new System.Drawing.Point(461, 11);
            this.btnFindMedia.Name = "btnFindMedia";
            this.btnFindMedia.Size = new System.Drawing.Size(70, 23);
            this.btnFindMedia.TabIndex = 2;
            this.btnFindMedia.Text = "Find Media";
            this.btnFindMedia.UseVisualStyleBackColor = true;
            this.btnFindMedia.Click += new System.EventHandler(this.btnFindMedia_Click);
            // 
            // textBox1
            // 
            this.textBox1.Font = new System.Drawing.Font("Lucida Console", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.textBox1.Location = new System.Drawing.Point(13, 42);
            this.textBox1.Multiline = true;
            this.textBox1.Name = "textBox1";
            this.textBox1.ReadOnly = true;
            this.textBox1.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this.textBox1.Size = new System.Drawing.Size(834, 508);
            this.textBox1.TabIndex = 3;
            // 
            // mediaLbl
            // 
            this.mediaLbl.AutoSize = true;
            this.mediaLbl.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.mediaLbl.Location = new System.Drawing.Point(712, 18);
            this.mediaLbl.Name = "mediaLbl";
            this.mediaLbl.Size = new System.Drawing.Size(78, 13);
            this.mediaLbl.TabIndex = 4;
            this.mediaLbl.Text = "Media: <none>";
            // 
            // btnHelp
            // 
            this.btnHelp.Location = new System.Drawing.Point(577, 11);
            this.btnHelp.Name = "btnHelp";
            this.btnHelp.Size = new System.Drawing.Size(50, 23);
            this.btnHelp.TabIndex = 5;
            this.btnHelp.Text = "Help";
            this.btnHelp.UseVisualStyleBackColor = true;
            this.btnHelp.Click += new System.EventHandler(this.btnHelp_Click);
            // 
            // btnCopy
            // 
            this.btnCopy.Location = new System.Drawing.Point(293, 11);
            this.btnCopy.Name = "btnCopy";
            this.btnCopy.Size = new System.Drawing.Size(80, 23);
            this.btnCopy.TabIndex = 6;
            this.btnCopy.Text = "Copy to UFD";
            this.btnCopy.UseVisualStyleBackColor = true;
            this.btnCopy.Click += new System.EventHandler(this.btnCopy_Click);
            // 
            // btnListUFD
            // 
            this.btnListUFD.Location = new System.Drawing.Point(145, 11);
            this.btnListUFD.Name = "btnListUFD";
            this.btnListUFD.Size = new System.Drawing.Size(81, 23);
            this.btnListUFD.TabIndex = 7;
            this.btnListUFD.Text = "List UFD Files";
            this.btnListUFD.UseVisualStyleBackColor = true;
            this.btnListUFD.Click += new System.EventHandler(this.btnListUFD_Click);
            // 
            // btnRestore
            // 
            this.btnRestore.Location = new System.Drawing.Point(377, 11);
            this.btnRestore.Name = "btnRestore";
            this.btnRestore.Size = new System.Drawing.Size(80, 23);
            this.btnRestore.TabIndex = 8;
            this.btnRestore.Text = "Restore to Inf";
            this.btnRestore.UseVisualStyleBackColor = true;
            this.btnRestore.Click += new System.EventHandler(this.btnRestore_Click);
            // 
            // checkBoxUser
            // 
            this.checkBoxUser.AutoSize = true;
            this.checkBoxUser.Enabled = false;
            this.checkBoxUser.Location = new System.Drawing.Point(633, 17);
            this.checkBoxUser.Name = "checkBoxUser";
            this.checkBoxUser.Size = new System.Drawing.Size(74, 17);
            this.checkBoxUser.TabIndex = 9;
            this.checkBoxUser.Text = "More Files";
            this.checkBoxUser.UseVisualStyleBackColor = true;
            this.checkBoxUser.Visible = false;
            this.checkBoxUser.CheckedChanged += new System.EventHandler(this.checkBoxUser_CheckedChanged);
            // 
            // btnPrint
            // 
            this.btnPrint.Location = new System.Drawing.Point(535, 11);
            this.btnPrint.Name = "btnPrint";
            this.btnPrint.Size = new System.Drawing.Size(40, 23);
            this.btnPrint.TabIndex = 10;
            this.btnPrint.Text = "Print";
            this.btnPrint.UseVisualStyleBackColor = true;
            this.btnPrint.Click += new System.EventHandler(this.btnPrint_Click);
            // 
            // btnHome
            // 
            this.btnHome.Location = new System.Drawing.Point(9, 11);
            this.btnHome.Name = "btnHome";
            this.btnHome.Size = new System.Drawing.Size(44, 23);
            this.btnHome.TabIndex = 11;
            this.btnHome.Text = "Home";
            this.btnHome.UseVisualStyleBackColor = true;
            this.btnHome.Click += new System.EventHandler(this.btnHome_Click);
            // 
            // Form1
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(859, 562);
            this.Controls.Add(this.btnHome);
            this.Controls.Add(this.btnPrint);
            this.Controls.Add(this.checkBoxUser);
            this.Controls.Add(this.btnRestore);
            this.Controls.Add(this.btnListUFD);
            this.Controls.Add(this.btnCopy);
            this.Controls.Add(this.btnHelp);
            this.Controls.Add(this.mediaLbl);
            this.Controls.Add(this.textBox1);
            this.Controls.Add(this.btnFindMedia);
            this.Controls.Add(this.btnCompare);
            this.Controls.Add(this.btnListLocalFiles);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Name = "Form1";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Infiniium Data Saver";
            this.Load += new System.EventHandler(this.Form1_Load);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Button btnListLocalFiles;
        private System.Windows.Forms.Button btnCompare;
        private System.Windows.Forms.Button btnFindMedia;
        private System.Windows.Forms.TextBox textBox1;
        private System.Windows.Forms.Label mediaLbl;
        private System.Windows.Forms.Button btnHelp;
        private System.Windows.Forms.Button btnCopy;
        private System.Windows.Forms.Button btnListUFD;
        private System.Windows.Forms.Button btnRestore;
        private System.Windows.Forms.CheckBox checkBoxUser;
        private System.Windows.Forms.Button btnPrint;
        private System.Windows.Forms.Button btnHome;
    }
}
