/*
 * Creates label records in bulk: after the user enters a document series, which fetches the next
 * document number, and picks a depot, a button starts a worker thread that saves one label for
 * each stock with movements into that depot and a positive quantity there. For each stock the
 * worker works out a batch code, a box quantity and a semicolon-separated barcode, sets them in
 * static fields of Islemler and calls its etiketKaydet. Reads and updates of controls from the
 * worker go through arayuzde to the form's thread. When the loop ends, series and number are
 * passed to frmEtiketBasimEvragi, which is shown modally, and this form then closes.
 */
namespace VallaRo
{
    using System;
    using System.ComponentModel;
    using System.Data.SqlClient;
    using System.Drawing;
    using System.Threading;
    using System.Windows.Forms;

    public class frmTopluEtiketBasim : Form
    {
        private IContainer components = null;
        private System.Windows.Forms.Label lblMesaj;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.ComboBox cmbDepolar;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Button btnEkle;
        private System.Windows.Forms.TextBox txtEvrakSira;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.TextBox txtEvrakSeri;
        private System.Windows.Forms.Label label1;
        private Islemler islemler = new Islemler();
        private System.Windows.Forms.CheckBox chkPartiFormati;
        private System.Windows.Forms.DateTimePicker dateTimePicker1;

        public frmTopluEtiketBasim()
        {
            this.InitializeComponent();
        }

        private void btnEkle_Click(object sender, EventArgs e)
        {
            // The number box is not checked here; it is read-only and is filled when the series
            // box loses focus.
            if ((this.txtEvrakSeri.Text != "") && (this.cmbDepolar.Text != ""))
            {
                this.lblMesaj.Text = "Lütfen Bekleyiniz";
                // The button stays off while the run goes on, so a second click cannot start
                // another run beside it. etiketKaydet reaches the controls through arayuzde.
                this.btnEkle.Enabled = false;
                new Thread(new ThreadStart(this.etiketKaydet)).Start();
            }
        }

        private void etiketKaydet()
        {
            // Returns one row per stock that has movements into the chosen depot, keeping only
            // stocks whose fn_DepolardakiMiktar for that depot at the current time is above zero;
            // the depot number is the only parameter.
            string sorgu = "SELECT   ";
            sorgu = sorgu + " ISNULL(dbo.fn_DepolardakiMiktar(S.sto_kod,D.dep_no,GETDATE()),0) AS MIKTAR , " + " S.sto_kod,S.sto_isim,S.sto_kisa_ismi,S.sto_yabanci_isim,D.dep_adi,D.dep_no,S.sto_marka_kodu,sto_detay_takip   " + " FROM STOKLAR S , DEPOLAR D  ,STOK_HAREKETLERI SH  " + " WHERE S.sto_kod=SH.sth_stok_kod AND SH.sth_giris_depo_no=D.dep_no AND D.dep_no=@depNo ";
            sorgu = sorgu + " GROUP BY S.sto_kod,D.dep_no,S.sto_isim,S.sto_kisa_ismi,S.sto_yabanci_isim,D.dep_adi,S.sto_marka_kodu,S.sto_detay_takip  " + " HAVING ISNULL(dbo.fn_DepolardakiMiktar(S.sto_kod,D.dep_no,GETDATE()),0)>0";
            SqlConnection connection = new SqlConnection(frmGiris.connString);
            try
            {
                // The run takes the form's inputs once, as they are when it starts.
                string depoNo = this.arayuzde(() => this.cmbDepolar.Text);
                string evrakSeri = this.arayuzde(() => this.txtEvrakSeri.Text);
                string evrakSira = this.arayuzde(() => this.txtEvrakSira.Text);
                string tarihOnEk = string.Format("{0:ddMMyyyy}", this.arayuzde(() => this.dateTimePicker1.Value));
                connection.Open();
                SqlCommand command = new SqlCommand(sorgu, connection);
                command.Parameters.AddWithValue("@depNo", depoNo);
                SqlDataReader reader = command.ExecuteReader();
                string partiKodu = "";
                // Counts from 1 and is raised after each save, so the final message uses
                // etiketSayisi - 1: three rows end at 4 and report 3.
                int etiketSayisi = 1;
                // Lookups inside the loop open their own connections; this one stays busy with the
                // reader until the loop ends.
                while (reader.Read())
                {
                    int lotNo = 0;
                    string detayTakip = reader["sto_detay_takip"].ToString();
                    // Batch code is the ddMMyyyy date of the picker, then the next PARTILOT record
                    // number padded to six digits, then "S". Record number 42 gives the date
                    // followed by "000042S". An empty PARTILOT gives the date followed by
                    // "000000S".
                    partiKodu = tarihOnEk + this.PartiLotBulID().PadLeft(6, '0') + "S";
                    if (detayTakip == "0")
                    {
                        partiKodu = "";
                    }
                    if (partiKodu == "")
                    {
                        lotNo = 0;
                    }
                    else
                    {
                        lotNo = 1;
                    }
                    // With detail tracking "0" the label gets no batch code and lot 0. Otherwise
                    // the batch with the lowest record number for this stock that starts with the
                    // same date prefix and ends in S is reused; only when none exists is the new
                    // code kept, and a PARTILOT card is saved for it unless one already exists.
                    if (detayTakip != "0")
                    {
                        string eskiParti = this.eskiPartiLotBul(reader["sto_kod"].ToString(), tarihOnEk);
                        if (eskiParti == "")
                        {
                            if (!this.islemler.partiLotKartiVarmi(partiKodu, "1", reader["sto_kod"].ToString()))
                            {
                                this.islemler.partiLotKaydet(reader["sto_kod"].ToString(), partiKodu, 1);
                            }
                        }
                        else
                        {
                            partiKodu = eskiParti;
                        }
                        lotNo = 1;
                    }
                    else
                    {
                        partiKodu = "";
                        lotNo = 0;
                    }
                    // All of these static fields are set again for every row just before
                    // islemler.etiketKaydet, so no value from the previous row is left in them.
                    Islemler.EVRAKSERI = evrakSeri;
                    // Throws FormatException if the number box is empty or not numeric. The catch
                    // below then ends the run at the first row, before its label is saved, and
                    // shows the error.
                    Islemler.EVRAKSIRA = int.Parse(evrakSira);
                    Islemler.MUSTERIKODU = "";
                    Islemler.UNVAN = "";
                    Islemler.STOKKODU = reader["sto_kod"].ToString();
                    Islemler.STOKADI = reader["sto_isim"].ToString();
                    Islemler.STOKYABANCIISMI = this.islemler.degerBosIse(reader["sto_yabanci_isim"].ToString(), " ");
                    Islemler.STOKKISAISMI = this.islemler.degerBosIse(reader["sto_kisa_ismi"].ToString(), " ");
                    Islemler.DEPOKODU = depoNo;
                    Islemler.ISEMRINO = "";
                    string kutuMiktari = "";
                    // ambalajSekli is fixed to ORIJINAL, so the box quantity comes from
                    // sto_birim3_katsayi; a missing value becomes "0".
                    string ambalajSekli = "ORIJINAL";
                    if (ambalajSekli == "ORIJINAL")
                    {
                        kutuMiktari = this.islemler.degerBosIse(this.kolonOkuParametreli("sto_birim3_katsayi", "STOKLAR", "sto_kod", reader["sto_kod"].ToString()), "0");
                    }
                    else
                    {
                        kutuMiktari = this.islemler.degerBosIse(this.kolonOkuParametreli("sto_birim4_katsayi", "STOKLAR", "sto_kod", reader["sto_kod"].ToString()), "0");
                    }
                    float katsayi = float.Parse(kutuMiktari);
                    // A negative coefficient is turned positive, -12 becoming "12"; otherwise the
                    // text read from the table is kept as it is.
                    if (katsayi < 0f)
                    {
                        kutuMiktari = (-1f * katsayi).ToString();
                    }
                    Islemler.MARKAKODU = reader["sto_marka_kodu"].ToString();
                    Islemler.KUTUMIKTARI = kutuMiktari;
                    Islemler.OZELKOD3 = "";
                    Islemler.OZELKOD4 = "";
                    Islemler.OZELKOD5 = "";
                    Islemler.OZELKOD6 = "";
                    Islemler.OZELKOD7 = "";
                    Islemler.OZELKOD8 = "";
                    Islemler.OZELKOD9 = "";
                    Islemler.OZELKOD10 = "";
                    Islemler.PARTIKODU = partiKodu;
                    Islemler.LOTNO = lotNo;
                    Islemler.AMBALAJSEKLI = ambalajSekli;
                    // Quantity, print flag and print count are the same fixed values for every
                    // label.
                    Islemler.MIKTAR = 100f;
                    Islemler.YAPILANISLEMTIPI = Islemler.ISLEMTIPI.KAYDET;
                    Islemler.YAZDIRILDIMI = 2;
                    Islemler.YAZDIRMASAYISI = 0;
                    string ambalajKisa = ambalajSekli.Substring(0, 1);
                    string alternatifKod = this.kolonOkuParametreli("sa_alternatifkod", "STOK_ALTERNATIFLERI", "sa_kod", reader["sto_kod"].ToString());
                    alternatifKod = this.islemler.degerBosIse(alternatifKod, " ");
                    // With ORIJINAL packing the short form is "O", so the alternative code read
                    // above is replaced by a blank.
                    if (ambalajKisa == "O")
                    {
                        alternatifKod = " ";
                    }
                    // Barcode fields are stock code, batch code, packing letter, alternative code
                    // and box quantity, joined by ";", with an empty batch written as a space.
                    // Stock ABC with no batch and box quantity 12 gives "ABC; ;O; ;12".
                    string barkod = reader["sto_kod"].ToString() + ";" + this.islemler.degerBosIse(partiKodu, " ") + ";" + ambalajKisa + ";" + alternatifKod + ";" + kutuMiktari;
                    Islemler.BARKOD = barkod;
                    this.islemler.etiketKaydet();
                    this.arayuzde(() => this.lblMesaj.Text = "Hazırlanan Etiket : " + etiketSayisi.ToString() + ". BARKOD: " + barkod);
                    etiketSayisi += 1;
                }
                reader.Close();
                connection.Close();
                this.arayuzde(() => this.lblMesaj.Text = (etiketSayisi - 1).ToString() + " Etiket Kayıt edildi");
                // Series and number reach frmEtiketBasimEvragi through its static fields, set
                // before the form is created.
                frmEtiketBasimEvragi.gelenEvrakSeri = evrakSeri;
                frmEtiketBasimEvragi.gelenEvrakSira = evrakSira;
                // The document form is made and shown, and this form closed, on this form's own thread.
                frmEtiketBasimEvragi evrak = this.arayuzde(() => new frmEtiketBasimEvragi());
                // ShowDialog runs through Invoke, so the worker waits here until the document form
                // is closed, and only then closes this form.
                this.arayuzde(() => evrak.ShowDialog());
                base.Invoke(new MethodInvoker(base.Close));
            }
            catch (Exception hata)
            {
                connection.Close();
                // Shows the error and lets the button start another run, unless the form was
                // closed meanwhile.
                if (!base.IsDisposed)
                {
                    this.arayuzde(() => this.lblMesaj.Text = "Hata: " + hata.Message);
                    this.arayuzde(() => this.btnEkle.Enabled = true);
                }
            }
        }

        /// <summary>
        /// Runs a read or a change of the form's controls on the form's own thread, for the worker
        /// thread of etiketKaydet.
        /// </summary>
        private T arayuzde<T>(Func<T> islem)
        {
            // Invoke runs the delegate on the thread that owns the form and blocks until it
            // returns; the result comes back as object and is cast to T, so a lambda that assigns
            // yields the value assigned.
            return (T)base.Invoke(islem);
        }

        private void frmTopluEtiketBasim_Load(object sender, EventArgs e)
        {
            // Fills the depot list with every dep_no as text in ascending order; the drop-down
            // list style lets the user pick only these values.
            SqlConnection connection = new SqlConnection(frmGiris.connString);
            connection.Open();
            string cmdText = "SELECT * FROM DEPOLAR ORDER BY dep_no asc";
            SqlCommand command = new SqlCommand(cmdText, connection);
            SqlDataReader reader = command.ExecuteReader();
            while (reader.Read())
            {
                this.cmbDepolar.Items.Add(reader["dep_no"].ToString());
            }
            reader.Close();
            connection.Close();
            // Until a run starts, the message label shows the picker's date in the ddMMyyyy form
            // that batch codes begin with.
            this.lblMesaj.Text = string.Format("{0:ddMMyyyy}", this.dateTimePicker1.Value);
        }

        /// <summary>
        /// Reads one column of the first row whose key column equals deger; only deger is a
        /// parameter, while column and table names go into the SQL text as given. No row, or any
        /// error, returns an empty string.
        /// </summary>
        private string kolonOkuParametreli(string kolon, string tablo, string anahtarKolon, string deger)
        {
            string sonuc = "";
            SqlConnection connection = new SqlConnection(frmGiris.connString);
            try
            {
                connection.Open();
                SqlCommand command = new SqlCommand("SELECT " + kolon + " FROM " + tablo + " WHERE " + anahtarKolon + "=@deger", connection);
                command.Parameters.AddWithValue("@deger", deger);
                SqlDataReader reader = command.ExecuteReader();
                if (reader.Read())
                {
                    sonuc = reader[kolon].ToString();
                }
                reader.Close();
                connection.Close();
            }
            catch
            {
                connection.Close();
            }
            return sonuc;
        }

        /// <summary>
        /// Finds the batch code with the lowest pl_RECno for the stock that starts with the given
        /// prefix and ends in S, so later runs with the same picker date reuse the first batch of
        /// that date; returns an empty string if none is found or the query fails.
        /// </summary>
        private string eskiPartiLotBul(string stokKodu, string partiLotFormatiOnEk)
        {
            string sonuc = "";
            SqlConnection connection = new SqlConnection(frmGiris.connString);
            try
            {
                connection.Open();
                string cmdText = "SELECT pl_partikodu FROM PARTILOT WHERE pl_stokkodu=@stokKodu AND (pl_partikodu LIKE '%S' AND pl_partikodu LIKE @onEk + '%') order by pl_RECno ASC";
                SqlCommand command = new SqlCommand(cmdText, connection);
                command.Parameters.AddWithValue("@stokKodu", stokKodu);
                command.Parameters.AddWithValue("@onEk", partiLotFormatiOnEk);
                SqlDataReader reader = command.ExecuteReader();
                if (reader.Read())
                {
                    sonuc = reader["pl_partikodu"].ToString();
                }
                reader.Close();
                connection.Close();
            }
            catch
            {
                connection.Close();
            }
            return sonuc;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.lblMesaj = new System.Windows.Forms.Label();
            this.chkPartiFormati = new System.Windows.Forms.CheckBox();
            this.cmbDepolar = new System.Windows.Forms.ComboBox();
            this.label3 = new System.Windows.Forms.Label();
            this.btnEkle = new System.Windows.Forms.Button();
            this.txtEvrakSira = new System.Windows.Forms.TextBox();
            this.label2 = new System.Windows.Forms.Label();
            this.txtEvrakSeri = new System.Windows.Forms.TextBox();
            this.label1 = new System.Windows.Forms.Label();
            this.dateTimePicker1 = new System.Windows.Forms.DateTimePicker();
            this.groupBox1.SuspendLayout();
            base.SuspendLayout();
            this.groupBox1.Controls.Add(this.dateTimePicker1);
            this.groupBox1.Controls.Add(this.lblMesaj);
            this.groupBox1.Controls.Add(this.chkPartiFormati);
            this.groupBox1.Controls.Add(this.cmbDepolar);
            this.groupBox1.Controls.Add(this.label3);
            this.groupBox1.Controls.Add(this.btnEkle);
            this.groupBox1.Controls.Add(this.txtEvrakSira);
            this.groupBox1.Controls.Add(this.label2);
            this.groupBox1.Controls.Add(this.txtEvrakSeri);
            this.groupBox1.Controls.Add(this.label1);
            this.groupBox1.Location = new System.Drawing.Point(2, 2);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(695, 122);
            this.groupBox1.TabIndex = 1;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "Bilgileri Giriniz";
            this.lblMesaj.AutoSize = true;
            this.lblMesaj.Location = new System.Drawing.Point(10, 0x5d);
            this.lblMesaj.Name = "lblMesaj";
            this.lblMesaj.Size = new System.Drawing.Size(13, 13);
            this.lblMesaj.TabIndex = 0x19;
            this.lblMesaj.Text = "0";
            this.chkPartiFormati.AutoSize = true;
            this.chkPartiFormati.Checked = true;
            this.chkPartiFormati.CheckState = CheckState.Checked;
            this.chkPartiFormati.Location = new System.Drawing.Point(13, 0x40);
            this.chkPartiFormati.Name = "chkPartiFormati";
            this.chkPartiFormati.Size = new System.Drawing.Size(0x9c, 0x11);
            this.chkPartiFormati.TabIndex = 0x18;
            this.chkPartiFormati.Text = "Parti Kodu: GGAAYY0001S";
            this.chkPartiFormati.UseVisualStyleBackColor = true;
            this.cmbDepolar.DropDownStyle = ComboBoxStyle.DropDownList;
            this.cmbDepolar.FormattingEnabled = true;
            this.cmbDepolar.Location = new System.Drawing.Point(0x59, 0x25);
            this.cmbDepolar.Name = "cmbDepolar";
            this.cmbDepolar.Size = new System.Drawing.Size(100, 0x15);
            this.cmbDepolar.TabIndex = 0x16;
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(10, 40);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(0x43, 13);
            this.label3.TabIndex = 0x15;
            this.label3.Text = "Depo Kodu :";
            this.btnEkle.Location = new System.Drawing.Point(0x245, 10);
            this.btnEkle.Name = "btnEkle";
            this.btnEkle.Size = new System.Drawing.Size(100, 0x2e);
            this.btnEkle.TabIndex = 20;
            this.btnEkle.Text = "Oluştur";
            this.btnEkle.UseVisualStyleBackColor = true;
            this.btnEkle.Click += new EventHandler(this.btnEkle_Click);
            this.txtEvrakSira.BackColor = Color.White;
            this.txtEvrakSira.Location = new System.Drawing.Point(0x10d, 13);
            this.txtEvrakSira.Name = "txtEvrakSira";
            this.txtEvrakSira.ReadOnly = true;
            this.txtEvrakSira.Size = new System.Drawing.Size(100, 20);
            this.txtEvrakSira.TabIndex = 3;
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(0xc9, 15);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(0x3e, 13);
            this.label2.TabIndex = 2;
            this.label2.Text = "Evrak Sıra :";
            this.txtEvrakSeri.Location = new System.Drawing.Point(0x59, 14);
            this.txtEvrakSeri.Name = "txtEvrakSeri";
            this.txtEvrakSeri.Size = new System.Drawing.Size(100, 20);
            this.txtEvrakSeri.TabIndex = 1;
            this.txtEvrakSeri.Leave += new EventHandler(this.txtEvrakSeri_Leave);
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(10, 0x10);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(0x3e, 13);
            this.label1.TabIndex = 0;
            this.label1.Text = "Evrak Seri :";
            this.dateTimePicker1.Location = new System.Drawing.Point(0x177, 14);
            this.dateTimePicker1.Name = "dateTimePicker1";
            this.dateTimePicker1.Size = new System.Drawing.Size(200, 20);
            this.dateTimePicker1.TabIndex = 0x1a;
            base.AutoScaleDimensions = new SizeF(6f, 13f);
            base.AutoScaleMode = AutoScaleMode.Font;
            base.ClientSize = new Size(0x2d2, 0x7e);
            base.Controls.Add(this.groupBox1);
            base.Name = "frmTopluEtiketBasim";
            base.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "Toplu Etiket Basım";
            base.Load += new EventHandler(this.frmTopluEtiketBasim_Load);
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            base.ResumeLayout(false);
        }

        /// <summary>
        /// Returns the highest pl_RECno plus one, as text; an empty table yields NULL, which reads
        /// back as an empty string, and any error also gives an empty string.
        /// </summary>
        private string PartiLotBulID()
        {
            string sonuc = "";
            SqlConnection connection = new SqlConnection(frmGiris.connString);
            try
            {
                connection.Open();
                string cmdText = "SELECT (max(pl_RECno)+1) AS SONUC from PARTILOT";
                SqlCommand command = new SqlCommand(cmdText, connection);
                SqlDataReader reader = command.ExecuteReader();
                if (reader.Read())
                {
                    sonuc = reader["SONUC"].ToString();
                }
                reader.Close();
                connection.Close();
            }
            catch
            {
                connection.Close();
            }
            return sonuc;
        }

        private void txtEvrakSeri_Leave(object sender, EventArgs e)
        {
            // An empty series sends focus back, keeping the user in the box until something is
            // typed.
            if (this.txtEvrakSeri.Text == "")
            {
                this.txtEvrakSeri.Focus();
            }
            else if (this.txtEvrakSeri.Text != "")
            {
                // A filled series is upper-cased, the next number for it is fetched into the
                // read-only number box, and both go into Islemler's static fields before focus
                // moves to the depot list.
                this.txtEvrakSeri.Text = this.txtEvrakSeri.Text.ToUpper();
                this.txtEvrakSira.Text = this.islemler.evrakSiraString(this.txtEvrakSeri.Text);
                this.txtEvrakSira.ReadOnly = true;
                Islemler.EVRAKSERI = this.txtEvrakSeri.Text;
                Islemler.EVRAKSIRA = int.Parse(this.txtEvrakSira.Text);
                this.cmbDepolar.Focus();
            }
        }
    }
}
