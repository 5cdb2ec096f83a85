/*
 * Looks up stock records for another form: a search on code or name fills a two-column list from
 * the STOKLAR table, and choosing a row writes its code into the text box given to the constructor
 * and closes the dialog. Return in either search box runs mikroStokBul, which picks the column to
 * match by its tip argument and leaves the first hit selected and focused. A static preset term,
 * if set before the form loads, runs a code search at once.
 */
namespace VallaRo
{
    using System;
    using System.ComponentModel;
    using System.Data.SqlClient;
    using System.Drawing;
    using System.Windows.Forms;

    public class frmRehberStok : Form
    {
        private IContainer components = null;
        /// <summary>
        /// Static, so it is shared by every instance and set by the caller before the form is
        /// shown; nothing here clears it, so it stays in effect for later openings until the caller
        /// changes it.
        /// </summary>
        public static string aranacakKelime = "";
        private System.Windows.Forms.ColumnHeader columnHeader1;
        private System.Windows.Forms.ColumnHeader columnHeader2;
        private System.Windows.Forms.Form donusFormu;
        private System.Windows.Forms.TextBox donusTextBox;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.ListView lvListe;
        private System.Windows.Forms.TextBox txtStokAdi;
        private System.Windows.Forms.TextBox txtStokKodu;

        public frmRehberStok(Form hangiForm, System.Windows.Forms.TextBox hangiTextBox)
        {
            this.donusFormu = hangiForm;
            this.donusTextBox = hangiTextBox;
            this.InitializeComponent();
        }

        /// <summary>
        /// KeyPreview lets the form see keys before the focused control. Escape closes without
        /// touching donusTextBox. Return also moves focus on, as Tab does, at once: the box's own
        /// handler runs after this, so the focus that its search gives the result list stays.
        /// </summary>
        private void frmRehberStok_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Escape)
            {
                base.Close();
            }
            if (e.KeyCode == Keys.Return)
            {
                base.SelectNextControl(base.ActiveControl, true, true, true, true);
            }
        }

        private void frmRehberStok_Load(object sender, EventArgs e)
        {
            // With a preset term, the load fills the code box and calls the code-search handler
            // directly with a made-up Return key, so the list is already filled when the form
            // first appears.
            if (aranacakKelime != "")
            {
                this.txtStokKodu.Text = aranacakKelime;
                this.txtStokKodu_KeyDown(sender, new KeyEventArgs(Keys.Return));
            }
        }

        private void InitializeComponent()
        {
            this.label1 = new System.Windows.Forms.Label();
            this.txtStokKodu = new System.Windows.Forms.TextBox();
            this.txtStokAdi = new System.Windows.Forms.TextBox();
            this.label2 = new System.Windows.Forms.Label();
            this.lvListe = new System.Windows.Forms.ListView();
            this.columnHeader1 = new System.Windows.Forms.ColumnHeader();
            this.columnHeader2 = new System.Windows.Forms.ColumnHeader();
            base.SuspendLayout();
            this.label1.AutoSize = true;
            this.label1.Font = new Font("Segoe UI", 8.25f);
            this.label1.Location = new Point(12, 9);
            this.label1.Name = "label1";
            this.label1.Size = new Size(0x3f, 13);
            this.label1.TabIndex = 0;
            this.label1.Text = "Stok Kodu:";
            this.txtStokKodu.Location = new Point(0x4e, 6);
            this.txtStokKodu.Name = "txtStokKodu";
            this.txtStokKodu.Size = new Size(0xc0, 20);
            this.txtStokKodu.TabIndex = 1;
            this.txtStokKodu.KeyDown += new KeyEventHandler(this.txtStokKodu_KeyDown);
            this.txtStokAdi.Location = new Point(0x4e, 0x20);
            this.txtStokAdi.Name = "txtStokAdi";
            this.txtStokAdi.Size = new Size(0xc0, 20);
            this.txtStokAdi.TabIndex = 3;
            this.txtStokAdi.KeyDown += new KeyEventHandler(this.txtStokAdi_KeyDown);
            this.label2.AutoSize = true;
            this.label2.Font = new Font("Segoe UI", 8.25f);
            this.label2.Location = new Point(12, 0x23);
            this.label2.Name = "label2";
            this.label2.Size = new Size(0x35, 13);
            this.label2.TabIndex = 2;
            this.label2.Text = "Stok Adı:";
            this.lvListe.Columns.AddRange(new ColumnHeader[] { this.columnHeader1, this.columnHeader2 });
            this.lvListe.Font = new Font("Segoe UI", 8.25f);
            this.lvListe.FullRowSelect = true;
            this.lvListe.GridLines = true;
            this.lvListe.Location = new Point(15, 0x3a);
            this.lvListe.Name = "lvListe";
            this.lvListe.Size = new Size(0x2f3, 0x160);
            this.lvListe.TabIndex = 4;
            this.lvListe.UseCompatibleStateImageBehavior = false;
            this.lvListe.View = View.Details;
            this.lvListe.DoubleClick += new EventHandler(this.lvListe_DoubleClick);
            this.lvListe.KeyDown += new KeyEventHandler(this.lvListe_KeyDown);
            this.lvListe.KeyPress += new KeyPressEventHandler(this.lvListe_KeyPress);
            this.columnHeader1.Text = "Stok Kodu";
            this.columnHeader1.Width = 0xb2;
            this.columnHeader2.Text = "Stok Adı";
            this.columnHeader2.Width = 0x1ff;
            base.AutoScaleDimensions = new SizeF(6f, 13f);
            base.AutoScaleMode = AutoScaleMode.Font;
            base.ClientSize = new Size(0x30e, 0x1a6);
            base.Controls.Add(this.lvListe);
            base.Controls.Add(this.txtStokAdi);
            base.Controls.Add(this.label2);
            base.Controls.Add(this.txtStokKodu);
            base.Controls.Add(this.label1);
            base.KeyPreview = true;
            base.Name = "frmRehberStok";
            base.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "Stok Seçiniz";
            base.Load += new EventHandler(this.frmRehberStok_Load);
            base.KeyDown += new KeyEventHandler(this.frmRehberStok_KeyDown);
            base.ResumeLayout(false);
            base.PerformLayout();
        }

        private void lvListe_DoubleClick(object sender, EventArgs e)
        {
            // A double-click on empty space leaves nothing selected, and the form then stays open.
            if (this.lvListe.SelectedItems.Count > 0)
            {
                try
                {
                    // SubItems[0] is the item's own text, the stock code set in mikroStokBul; the
                    // name in SubItems[1] is not passed back.
                    this.donusTextBox.Text = this.lvListe.SelectedItems[0].SubItems[0].Text;
                }
                catch
                {
                }
                base.Close();
            }
        }

        private void lvListe_KeyDown(object sender, KeyEventArgs e)
        {
            // With no row selected, SelectedItems[0] throws, the empty catch swallows it, and the
            // form closes with donusTextBox unchanged.
            if (e.KeyCode == Keys.Return)
            {
                try
                {
                    this.donusTextBox.Text = this.lvListe.SelectedItems[0].SubItems[0].Text;
                }
                catch
                {
                }
                base.Close();
            }
        }

        private void lvListe_KeyPress(object sender, KeyPressEventArgs e)
        {
        }

        /// <summary>
        /// tip "0" matches on the stock code column and any other value on the name; deger goes to
        /// LIKE through a parameter, so its text never becomes part of the SQL.
        /// </summary>
        private void mikroStokBul(string tip, string deger)
        {
            SqlConnection connection = new SqlConnection(frmGiris.connString);
            try
            {
                connection.Open();
                string cmdText = "";
                // A star turns the input into an explicit pattern: "AB*" becomes "AB%", a prefix
                // match. Without one the text is wrapped, so "AB" becomes "%AB%" and matches
                // anywhere; an empty box gives "%%", which matches every non-null value.
                if (deger.Contains("*"))
                {
                    deger = deger.Replace("*", "%");
                }
                else
                {
                    deger = "%" + deger + "%";
                }
                if (tip == "0")
                {
                    cmdText = "SELECT sto_kod,sto_isim FROM STOKLAR where sto_kod like @deger";
                }
                else
                {
                    cmdText = "SELECT sto_kod,sto_isim FROM STOKLAR where sto_isim like @deger";
                }
                SqlCommand command = new SqlCommand(cmdText, connection);
                command.Parameters.AddWithValue("@deger", deger);
                SqlDataReader reader = command.ExecuteReader();
                // The list is cleared only after the query has run, so a failing query leaves the
                // earlier results in place.
                this.lvListe.Items.Clear();
                while (reader.Read())
                {
                    ListViewItem item = new ListViewItem();
                    item.Text = reader["sto_kod"].ToString();
                    item.SubItems.Add(reader["sto_isim"].ToString());
                    this.lvListe.Items.Add(item);
                }
                reader.Close();
                connection.Close();
                try
                {
                    this.lvListe.Focus();
                    if (this.lvListe.Items.Count > 0)
                    {
                        this.lvListe.Items[0].Selected = true;
                        this.lvListe.Focus();
                    }
                    else
                    {
                        this.txtStokAdi.Focus();
                    }
                }
                catch
                {
                    MessageBox.Show("Kayıt Bulunamadı!!!");
                    this.txtStokAdi.Focus();
                }
            }
            catch (Exception hata)
            {
                connection.Close();
                MessageBox.Show(hata.Message);
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void txtStokAdi_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Return)
            {
                this.mikroStokBul("1", this.txtStokAdi.Text);
            }
        }

        private void txtStokKodu_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Return)
            {
                this.mikroStokBul("0", this.txtStokKodu.Text);
            }
        }
    }
}
