namespace VallaRo
{
    using System;
    using System.Data.SqlClient;
    using System.Drawing;
    using System.Windows.Forms;

    public class frmEtiketBasimEvragi : Form
    {
        /// <summary>
        /// The document to list; callers set both before constructing the form.
        /// </summary>
        public static string gelenEvrakSeri = "";
        public static string gelenEvrakSira = "";
        private System.Windows.Forms.ListView lvListe;
        private System.Windows.Forms.Button btnYazdir;
        private System.Windows.Forms.Button btnKapat;

        public frmEtiketBasimEvragi()
        {
            this.InitializeComponent();
        }

        private void frmEtiketBasimEvragi_Load(object sender, EventArgs e)
        {
            // The static series and number are read here at load, so they must hold the document
            // before the form is first shown.
            this.Text = "Etiket Basım Evrakı: " + gelenEvrakSeri + " - " + gelenEvrakSira;
            SqlConnection connection = new SqlConnection(frmGiris.connString);
            try
            {
                connection.Open();
                // Rows come in ID order, which is the order btnYazdir_Click prints them.
                string cmdText = "SELECT ID,STOKKODU,STOKADI,PARTIKODU,BARKOD FROM ZZZ_MBTETIKETLERIMIZ WHERE EVRAKSERI=@evrakSeri AND EVRAKSIRA=@evrakSira ORDER BY ID";
                SqlCommand command = new SqlCommand(cmdText, connection);
                command.Parameters.AddWithValue("@evrakSeri", gelenEvrakSeri);
                command.Parameters.AddWithValue("@evrakSira", gelenEvrakSira);
                SqlDataReader reader = command.ExecuteReader();
                while (reader.Read())
                {
                    ListViewItem item = new ListViewItem(reader["ID"].ToString());
                    item.SubItems.Add(reader["STOKKODU"].ToString());
                    item.SubItems.Add(reader["STOKADI"].ToString());
                    item.SubItems.Add(reader["PARTIKODU"].ToString());
                    item.SubItems.Add(reader["BARKOD"].ToString());
                    this.lvListe.Items.Add(item);
                }
                reader.Close();
                connection.Close();
            }
            catch
            {
                // An error leaves whatever rows were read so far in the list and shows no message.
                connection.Close();
            }
        }

        /// <summary>
        /// Opens the selected label in frmBarcode.
        /// </summary>
        private void lvListe_DoubleClick(object sender, EventArgs e)
        {
            if (this.lvListe.SelectedItems.Count > 0)
            {
                // frmBarcode takes its label from this static ID, so it is set before the form is
                // made.
                frmBarcode.ID = this.lvListe.SelectedItems[0].Text;
                frmBarcode barkod = new frmBarcode();
                barkod.ShowDialog();
            }
        }

        private void lvListe_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Return)
            {
                // Enter opens the selected label, the same as a double click.
                this.lvListe_DoubleClick(sender, e);
            }
        }

        /// <summary>
        /// Prints every label of the list through frmBarcode, without showing it.
        /// </summary>
        private void btnYazdir_Click(object sender, EventArgs e)
        {
            // The form is never shown, so its events are called by hand. Load must come first
            // because it draws the label that btnYazdir_Click prints.
            foreach (ListViewItem item in this.lvListe.Items)
            {
                frmBarcode.ID = item.Text;
                frmBarcode barkod = new frmBarcode();
                barkod.frmBarcode_Load(sender, e);
                barkod.btnYazdir_Click(sender, e);
                // The closing event is raised by hand because a form that is never shown never
                // closes.
                barkod.frmBarcode_FormClosed(sender, null);
                barkod.Dispose();
            }
        }

        private void btnKapat_Click(object sender, EventArgs e)
        {
            base.Close();
        }

        private void InitializeComponent()
        {
            this.lvListe = new System.Windows.Forms.ListView();
            this.btnYazdir = new System.Windows.Forms.Button();
            this.btnKapat = new System.Windows.Forms.Button();
            base.SuspendLayout();
            this.lvListe.Columns.Add("ID", 50);
            this.lvListe.Columns.Add("Stok Kodu", 100);
            this.lvListe.Columns.Add("Stok Adı", 200);
            this.lvListe.Columns.Add("Parti Kodu", 120);
            this.lvListe.Columns.Add("Barkod", 220);
            this.lvListe.FullRowSelect = true;
            this.lvListe.GridLines = true;
            this.lvListe.Location = new Point(12, 12);
            this.lvListe.Name = "lvListe";
            this.lvListe.Size = new Size(700, 350);
            this.lvListe.TabIndex = 0;
            this.lvListe.View = View.Details;
            this.lvListe.DoubleClick += new EventHandler(this.lvListe_DoubleClick);
            this.lvListe.KeyDown += new KeyEventHandler(this.lvListe_KeyDown);
            this.btnYazdir.Location = new Point(530, 370);
            this.btnYazdir.Name = "btnYazdir";
            this.btnYazdir.Size = new Size(84, 30);
            this.btnYazdir.TabIndex = 1;
            this.btnYazdir.Text = "Yazdır";
            this.btnYazdir.Click += new EventHandler(this.btnYazdir_Click);
            this.btnKapat.Location = new Point(628, 370);
            this.btnKapat.Name = "btnKapat";
            this.btnKapat.Size = new Size(84, 30);
            this.btnKapat.TabIndex = 2;
            this.btnKapat.Text = "Kapat";
            this.btnKapat.Click += new EventHandler(this.btnKapat_Click);
            base.ClientSize = new Size(724, 410);
            base.Controls.Add(this.lvListe);
            base.Controls.Add(this.btnYazdir);
            base.Controls.Add(this.btnKapat);
            base.Name = "frmEtiketBasimEvragi";
            base.StartPosition = FormStartPosition.CenterScreen;
            base.Load += new EventHandler(this.frmEtiketBasimEvragi_Load);
            base.ResumeLayout(false);
        }
    }
}
