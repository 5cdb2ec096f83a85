/*
 * Loads one label record, chosen by the static ID, from ZZZ_MBTETIKETLERIMIZ into static fields on
 * Islemler, draws those fields onto a bitmap label, shows it, saves it to barkod.jpg and prints it
 * on demand. On load the record is read, then barkodOnIzleme has barkodEtiketiOlustur draw the
 * label and copies the result into pictureBoxBuyukEtiket, whose image is what the print handler
 * draws. ID must be set before the form loads, and the label data lives in Islemler statics, not
 * on the form. Closing the form resets those statics through temizle.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Drawing.Printing;
using System.Data.SqlClient;
using MessagingToolkit.QRCode.Codec;


namespace VallaRo
{
    public partial class frmBarcode : Form
    {
        public frmBarcode()
        {
            InitializeComponent();
        }

        /// <summary>
        /// This instance is used only for the kolonOku lookup; every record value is stored in
        /// static Islemler fields.
        /// </summary>
        Islemler islemler = new Islemler();
        /// <summary>
        /// Set to the barcode on load, and each print click appends ";" plus the barcode again:
        /// with barcode "123", it is "123" after load and "123;123" after one click.
        /// </summary>
        public string QRCODEDATA = "";

        /// <summary>
        /// Pixel size of the label bitmap, which is also applied to both picture boxes; it replaces
        /// the 750x325 size they are given in the designer.
        /// </summary>
        public int etiketEn = 850, etiketBoy = 450,
            QRCodeDuzey = 2;
        /// <summary>
        /// Callers set this before showing the form. An empty string skips the query, so the label
        /// is drawn from whatever the Islemler statics already hold.
        /// </summary>
        public static string ID = "0";
        /// <summary>
        /// Printing happens only when this is true and frmGiris.yazdirmaAcikmi also allows it.
        /// </summary>
        public static bool etiketyazdirilsinmi = true;

        public void frmBarcode_Load(object sender, EventArgs e)
        {
            if (ID != "")
            {
                SqlConnection myConnect = new SqlConnection(frmGiris.connString);
                myConnect.Open();
                string sql = "SELECT * FROM ZZZ_MBTETIKETLERIMIZ WHERE ID=@ID";
                SqlCommand myCommand = new SqlCommand(sql, myConnect);
                myCommand.Parameters.AddWithValue("@ID", ID);
                SqlDataReader reader = myCommand.ExecuteReader();
                try
                {
                    // If no row matches, no Islemler field is changed, and the label shows the
                    // current values, which are blank after temizle.
                    if (reader.Read())
                    {
                        #region MyRegion

                        // Int32.Parse and float.Parse use the current culture and throw on blank
                        // or non-numeric text; the exception leaves Load without reaching the
                        // drawing code.
                        Islemler.ID = Int32.Parse(ID);
                        Islemler.EVRAKSERI = reader["EVRAKSERI"].ToString();
                        Islemler.EVRAKSIRA = Int32.Parse(reader["EVRAKSIRA"].ToString());
                        Islemler.ISEMRINO = reader["ISEMRINO"].ToString();
                        Islemler.STOKKODU = reader["STOKKODU"].ToString();
                        Islemler.STOKADI = reader["STOKADI"].ToString();
                        // The unit name comes from STOKLAR by stock code, and single quotes are
                        // doubled because that condition is built as text.
                        Islemler.BIRIM1KODU = islemler.kolonOku("sto_birim1_ad", "STOKLAR", " WHERE sto_kod='" + reader["STOKKODU"].ToString().Replace("'", "''") + "'");
                        Islemler.STOKYABANCIISMI = reader["STOKYABANCIISMI"].ToString();
                        Islemler.STOKKISAISMI = reader["STOKKISAISMI"].ToString();
                        Islemler.PARTIKODU = reader["PARTIKODU"].ToString();
                        Islemler.LOTNO = Int32.Parse(reader["LOTNO"].ToString());
                        Islemler.MIKTAR = float.Parse(reader["MIKTAR"].ToString());
                        Islemler.MUSTERIKODU = reader["MUSTERIKODU"].ToString();
                        Islemler.UNVAN = reader["UNVAN"].ToString();
                        Islemler.AMBALAJSEKLI = reader["AMBALAJSEKLI"].ToString();
                        Islemler.BARKOD = reader["BARKOD"].ToString();
                        Islemler.MARKAKODU = reader["MARKAKODU"].ToString();
                        Islemler.KUTUMIKTARI = reader["KUTUMIKTARI"].ToString();
                        Islemler.OZELKOD3 = reader["OZELKOD3"].ToString();
                        Islemler.OZELKOD4 = reader["OZELKOD4"].ToString();
                        Islemler.OZELKOD5 = reader["OZELKOD5"].ToString();
                        Islemler.OZELKOD6 = reader["OZELKOD6"].ToString();
                        Islemler.OZELKOD7 = reader["OZELKOD7"].ToString();
                        Islemler.OZELKOD8 = reader["OZELKOD8"].ToString();
                        Islemler.OZELKOD9 = reader["OZELKOD9"].ToString();
                        Islemler.OZELKOD10 = reader["OZELKOD10"].ToString();

                        #endregion
                    }
                }
                finally
                {
                    // The reader and connection are closed also when a parse above throws.
                    reader.Close();
                    myConnect.Close();
                }
            }

            pictureBoxBuyukEtiket.Width = etiketEn;
            pictureBoxBuyukEtiket.Height = etiketBoy;

            // The later print click appends to this value.
            QRCODEDATA = Islemler.BARKOD;
            barkodOnIzleme();
        }

        /// <summary>
        /// Draws the label into pictureOnizleme, copies it into a new bitmap for
        /// pictureBoxBuyukEtiket, and writes that copy to barkod.jpg in the working directory. Any
        /// exception is swallowed, so a failure partway leaves the form as far as it got.
        /// </summary>
        private void barkodOnIzleme()
        {
            try
            {
                pictureOnizleme.Visible = true;
                pictureOnizleme.Location = new Point(0, 0);
                pictureOnizleme.Size = new Size(etiketEn, etiketBoy);
                pictureOnizleme.Visible = true;
                System.Drawing.Image eskiOnizleme = pictureOnizleme.Image;
                pictureOnizleme.Image = barkodEtiketiOlustur("Arial", 9, Color.White, Color.Black, etiketEn, etiketBoy);
                pictureBoxBuyukEtiket.Visible = true;
                pictureBoxBuyukEtiket.Location = new Point(0, 0);
                pictureBoxBuyukEtiket.Size = new Size(etiketEn, etiketBoy);
                pictureOnizleme.Visible = true;
                pictureBoxKareKod.Visible = false;

                // The copy is a separate bitmap of the same size, so the printed image does not
                // share memory with the preview image that the next call disposes.
                Bitmap b = new Bitmap(pictureOnizleme.Image);
                Bitmap newsize = new Bitmap(etiketEn, etiketBoy);
                Graphics d = Graphics.FromImage(newsize);
                d.DrawImageUnscaled(b, 0, 0);
                d.Dispose();
                b.Dispose();
                System.Drawing.Image eskiEtiket = pictureBoxBuyukEtiket.Image;
                pictureBoxBuyukEtiket.Image = newsize;
                // The images that the new ones replace are freed now, not left to the finalizer.
                if (eskiOnizleme != null)
                    eskiOnizleme.Dispose();
                if (eskiEtiket != null)
                    eskiEtiket.Dispose();

                // The old file is removed before the new image is written under the same name.
                if (System.IO.File.Exists("barkod.jpg"))
                    System.IO.File.Delete("barkod.jpg");
                newsize.Save("barkod.jpg");
            }
            catch
            {
            }
        }


        /// <summary>
        /// Encodes giris as a QR code in byte mode with error correction level L at version
        /// kkDuzey, and returns the image built by the encoder.
        /// </summary>
        private System.Drawing.Image KareKodOlustur(string giris, int kkDuzey)
        {
            MessagingToolkit.QRCode.Codec.QRCodeEncoder encoder = new MessagingToolkit.QRCode.Codec.QRCodeEncoder();
            encoder.QRCodeEncodeMode = QRCodeEncoder.ENCODE_MODE.BYTE;
            encoder.QRCodeErrorCorrect = QRCodeEncoder.ERROR_CORRECTION.L;
            encoder.QRCodeVersion = kkDuzey;

            return encoder.Encode(giris);
        }

        /// <summary>
        /// Draws the Islemler fields at fixed pixel positions that are laid out for an 850x450
        /// label, so a smaller width or height clips the text on the right or bottom. Only fontname
        /// and fontsize affect the body font; the party code uses the Code39Five font at 30 points.
        /// </summary>
        public Bitmap barkodEtiketiOlustur(string fontname, int fontsize, Color bgcolor, Color fcolor, int width, int height)
        {
            Bitmap bmp = new Bitmap(width, height);
            using (Graphics graph = Graphics.FromImage(bmp))
            {
                Font ft = new Font(fontname, fontsize, FontStyle.Bold);
                Font ft2 = new Font(fontname, 14, FontStyle.Bold);
                Font ft3 = new Font("Code39Five", 30, FontStyle.Regular);

                // The black fill followed by an inset fill leaves a 3-pixel border: for 850x450
                // the inner area starts at (3,3) and measures 844x444.
                graph.FillRectangle(new SolidBrush(Color.Black), 0, 0, bmp.Width, bmp.Height);
                graph.FillRectangle(new SolidBrush(bgcolor), 3, 3, bmp.Width - 6, bmp.Height - 6);

                graph.DrawString(Islemler.STOKYABANCIISMI, ft, new SolidBrush(fcolor), 5, 20);
                graph.DrawString(Islemler.MARKAKODU, ft, new SolidBrush(fcolor), 450, 20);
                graph.DrawString("X", ft, new SolidBrush(fcolor), 715, 30);

                graph.DrawString("ÖRNEK FİRMA", ft, new SolidBrush(fcolor), 450, 50);
                graph.DrawString(Islemler.STOKADI, ft, new SolidBrush(fcolor), 450, 70);
                graph.DrawString(Islemler.BARKOD, ft, new SolidBrush(fcolor), 450, 100);
                graph.DrawString("AQPP", ft, new SolidBrush(fcolor), 450, 255);

                graph.DrawString(Islemler.PARTIKODU, ft3, new SolidBrush(fcolor), 450, 275);

                graph.DrawString(Islemler.STOKKISAISMI, ft, new SolidBrush(fcolor), 5, 90);
                graph.DrawString(Islemler.KUTUMIKTARI + " " + Islemler.BIRIM1KODU, ft, new SolidBrush(fcolor), 300, 300);
                graph.DrawString(Islemler.STOKKODU, ft, new SolidBrush(fcolor), 450, 140);

                graph.Flush();
                ft.Dispose();
                ft2.Dispose();
                ft3.Dispose();
                graph.Dispose();
            }
            return bmp;
        }

        /// <summary>
        /// Draws the large label at the page's top-left corner; HasMorePages is never set, so each
        /// job is one page.
        /// </summary>
        private void printDocument1_PrintPage(object sender, PrintPageEventArgs e)
        {
            e.Graphics.DrawImage(pictureBoxBuyukEtiket.Image, 0, 0);
        }

        /// <summary>
        /// Rebuilds the label from the current Islemler values before printing, so the printout
        /// matches the preview.
        /// </summary>
        public void btnYazdir_Click(object sender, EventArgs e)
        {
            // The button is disabled while printing so a second click cannot start a duplicate
            // job. Print is synchronous, so the button comes back afterwards, also when it fails.
            btnYazdir.Enabled = false;
            QRCODEDATA = QRCODEDATA + ";" + Islemler.BARKOD;

            pictureBoxBuyukEtiket.Width = etiketEn;
            pictureBoxBuyukEtiket.Height = etiketBoy;

            barkodOnIzleme();
            try
            {
                // The setting is compared with the enum member's name as text.
                if (frmGiris.yazdirmaAcikmi == Islemler.CEVAPLAR.EVET.ToString() && etiketyazdirilsinmi == true)
                {
                    // A new PrintDocument is made for each click, so the settings on
                    // printDocument1 and printDialog1 play no part here.
                    using (PrintDocument pd = new PrintDocument())
                    {
                        pd.DefaultPageSettings.Landscape = true;
                        // The page orientation is landscape, and the page handler is the same one
                        // wired to printDocument1.
                        pd.PrintPage += new PrintPageEventHandler(printDocument1_PrintPage);
                        pd.Print();
                    }
                }
            }
            finally
            {
                btnYazdir.Enabled = true;
            }
        }

        public void frmBarcode_FormClosed(object sender, FormClosedEventArgs e)
        {
            // Every static label field is cleared here, so any other code that reads Islemler
            // afterwards sees empty values.
            temizle();
        }

        /// <summary>
        /// Resets the static label fields so the next form does not show this label's data.
        /// </summary>
        public void temizle()
        {
            Islemler.ID = 0;
            Islemler.EVRAKSERI = "";
            Islemler.EVRAKSIRA = 0;
            Islemler.ISEMRINO = "";
            Islemler.STOKKODU = "";
            Islemler.STOKADI = "";
            Islemler.BIRIM1KODU = "";
            Islemler.STOKYABANCIISMI = "";
            Islemler.STOKKISAISMI = "";
            Islemler.PARTIKODU = "";
            Islemler.LOTNO = 0;
            Islemler.MIKTAR = 0;
            Islemler.MUSTERIKODU = "";
            Islemler.UNVAN = "";
            Islemler.AMBALAJSEKLI = "";
            Islemler.BARKOD = "";
            Islemler.MARKAKODU = "";
            Islemler.KUTUMIKTARI = "";
            Islemler.OZELKOD3 = "";
            Islemler.OZELKOD4 = "";
            Islemler.OZELKOD5 = "";
            Islemler.OZELKOD6 = "";
            Islemler.OZELKOD7 = "";
            Islemler.OZELKOD8 = "";
            Islemler.OZELKOD9 = "";
            Islemler.OZELKOD10 = "";
        }

        private void btnCikis_Click(object sender, EventArgs e)
        {
            // Closing raises FormClosed, which runs temizle.
            Close();
        }
    }
}
