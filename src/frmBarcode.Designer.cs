namespace VallaRo
{
    partial class frmBarcode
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
            this.printDocument1 = new System.Drawing.Printing.PrintDocument();
            this.printDialog1 = new System.Windows.Forms.PrintDialog();
            this.btnYazdir = new System.Windows.Forms.Button();
            this.pictureBoxBuyukEtiket = new System.Windows.Forms.PictureBox();
            this.pictureOnizleme = new System.Windows.Forms.PictureBox();
            this.pictureBoxKareKod = new System.Windows.Forms.PictureBox();
            this.btnCikis = new System.Windows.Forms.Button();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxBuyukEtiket)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureOnizleme)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxKareKod)).BeginInit();
            this.SuspendLayout();
            // 
            // printDocument1
            // 
            this.printDocument1.PrintPage += new System.Drawing.Printing.PrintPageEventHandler(this.printDocument1_PrintPage);
            // 
            // printDialog1
            // 
            this.printDialog1.UseEXDialog = true;
            // 
            // btnYazdir
            // 
            this.btnYazdir.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.btnYazdir.Location = new System.Drawing.Point(780, 4);
            this.btnYazdir.Name = "btnYazdir";
            this.btnYazdir.Size = new System.Drawing.Size(84, 30);
            this.btnYazdir.TabIndex = 54;
            this.btnYazdir.Text = "Yazdir";
            this.btnYazdir.UseVisualStyleBackColor = true;
            this.btnYazdir.Click += new System.EventHandler(this.btnYazdir_Click);
            // 
            // pictureBoxBuyukEtiket
            // 
            this.pictureBoxBuyukEtiket.Location = new System.Drawing.Point(4, 4);
            this.pictureBoxBuyukEtiket.Name = "pictureBoxBuyukEtiket";
            this.pictureBoxBuyukEtiket.Size = new System.Drawing.Size(750, 325);
            this.pictureBoxBuyukEtiket.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.pictureBoxBuyukEtiket.TabIndex = 53;
            this.pictureBoxBuyukEtiket.TabStop = false;
            // 
            // pictureOnizleme
            // 
            this.pictureOnizleme.Location = new System.Drawing.Point(4, 4);
            this.pictureOnizleme.Name = "pictureOnizleme";
            this.pictureOnizleme.Size = new System.Drawing.Size(750, 325);
            this.pictureOnizleme.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.pictureOnizleme.TabIndex = 52;
            this.pictureOnizleme.TabStop = false;
            this.pictureOnizleme.Visible = false;
            // 
            // pictureBoxKareKod
            // 
            this.pictureBoxKareKod.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.pictureBoxKareKod.Location = new System.Drawing.Point(334, -258);
            this.pictureBoxKareKod.Name = "pictureBoxKareKod";
            this.pictureBoxKareKod.Size = new System.Drawing.Size(54, 48);
            this.pictureBoxKareKod.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.pictureBoxKareKod.TabIndex = 26;
            this.pictureBoxKareKod.TabStop = false;
            // 
            // btnCikis
            // 
            this.btnCikis.Location = new System.Drawing.Point(780, 299);
            this.btnCikis.Name = "btnCikis";
            this.btnCikis.Size = new System.Drawing.Size(84, 30);
            this.btnCikis.TabIndex = 61;
            this.btnCikis.Text = "Kapat";
            this.btnCikis.UseVisualStyleBackColor = true;
            this.btnCikis.Click += new System.EventHandler(this.btnCikis_Click);
            // 
            // frmBarcode
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(865, 332);
            this.ControlBox = false;
            this.Controls.Add(this.btnCikis);
            this.Controls.Add(this.btnYazdir);
            this.Controls.Add(this.pictureBoxBuyukEtiket);
            this.Controls.Add(this.pictureOnizleme);
            this.Controls.Add(this.pictureBoxKareKod);
            this.Name = "frmBarcode";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Etiket Önizleme";
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.frmBarcode_FormClosed);
            this.Load += new System.EventHandler(this.frmBarcode_Load);
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxBuyukEtiket)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureOnizleme)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxKareKod)).EndInit();
            this.ResumeLayout(false);
        }

        private System.Windows.Forms.PictureBox pictureBoxKareKod;
        private System.Windows.Forms.PictureBox pictureBoxBuyukEtiket;
        private System.Windows.Forms.PictureBox pictureOnizleme;
        private System.Windows.Forms.Button btnYazdir;
        private System.Drawing.Printing.PrintDocument printDocument1;
        private System.Windows.Forms.PrintDialog printDialog1;
        private System.Windows.Forms.Button btnCikis;
    }
}
