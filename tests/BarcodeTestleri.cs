using System;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Text.RegularExpressions;
using System.Drawing;
using System.Windows.Forms;
using VallaRo;
using Xunit;
using static VallaRo.Tests.Yardimci;

namespace VallaRo.Tests
{
    public class BarcodeTestleri : FormTesti
    {
        /// <summary>
        /// Saves a label of C300 as the bulk run does and returns its ID.
        /// </summary>
        private static string EtiketKaydet()
        {
            string seri = YeniSeri();
            // Islemler's fields are static and shared by every test, so they are reset before
            // being filled and no earlier value is saved.
            new frmBarcode().temizle();
            Islemler.EVRAKSERI = seri;
            Islemler.EVRAKSIRA = 1;
            Islemler.STOKKODU = "C300";
            // The Turkish letters ı, ğ, ş and the dotted İ check that the name comes back from the
            // database unchanged.
            Islemler.STOKADI = "ŞİŞE KAPAĞI ığüşöç";
            Islemler.STOKYABANCIISMI = "BOTTLE CAP";
            Islemler.STOKKISAISMI = "KAPAK";
            Islemler.PARTIKODU = "01012031000009S";
            Islemler.LOTNO = 1;
            Islemler.MIKTAR = 100f;
            Islemler.KUTUMIKTARI = "50";
            // The fields are split by ';': stock code, batch code, "O", a blank, then the box
            // quantity.
            Islemler.BARKOD = "C300;01012031000009S;O; ;50";
            new Islemler().etiketKaydet();
            // The ID is looked up by series, so this series must hold only this one label.
            return Satirlar("SELECT ID FROM ZZZ_MBTETIKETLERIMIZ WHERE EVRAKSERI=@deger", seri)[0];
        }

        [Fact]
        public void Yukle_SatiriVeStoktakiBirimiGosterir()
        {
            frmBarcode.ID = EtiketKaydet();
            // The fields are cleared before the form is shown, so the values asserted below can
            // only have come from the database by ID.
            new frmBarcode().temizle();
            // The file is deleted so that the check further down proves this load wrote it.
            File.Delete("barkod.jpg");
            frmBarcode form = new frmBarcode();
            form.Show();
            // BIRIM1KODU is never set when saving, so "KOLİ" has to come from the stock record.
            Assert.Equal(new object[] { "ŞİŞE KAPAĞI ığüşöç", "01012031000009S", 1, 100f, "50", "KOLİ" },
                new object[] { Islemler.STOKADI, Islemler.PARTIKODU, Islemler.LOTNO, Islemler.MIKTAR, Islemler.KUTUMIKTARI, Islemler.BIRIM1KODU });
            Assert.Equal(new Size(850, 450), Alan<PictureBox>(form, "pictureBoxBuyukEtiket").Image.Size);
            Assert.True(File.Exists("barkod.jpg"));
            form.Close();
        }

        [Fact]
        public void BosID_VeritabaninaGitmedenAlanlardanCizer()
        {
            // With an empty ID the label is drawn from the static fields alone.
            frmBarcode.ID = "";
            Islemler.STOKKODU = "ELDEN";
            Islemler.BARKOD = "ELDEN; ;O; ;1";
            frmBarcode form = new frmBarcode();
            form.frmBarcode_Load(form, EventArgs.Empty);
            Bitmap etiket = (Bitmap)Alan<PictureBox>(form, "pictureBoxBuyukEtiket").Image;
            Assert.Equal("ELDEN", Islemler.STOKKODU);
            // A 3 px black border around a white label, with the stock code drawn at (450, 140).
            Assert.Equal(Color.Black.ToArgb(), etiket.GetPixel(1, 1).ToArgb());
            Assert.Equal(Color.White.ToArgb(), etiket.GetPixel(4, 4).ToArgb());
            bool yaziVar = false;
            for (int x = 450; x < 520; x++)
            {
                for (int y = 140; y < 155; y++)
                {
                    yaziVar |= etiket.GetPixel(x, y).ToArgb() == Color.Black.ToArgb();
                }
            }
            Assert.True(yaziVar);
        }

        [Fact]
        public void Yazdir_YalnizcaYazdirmaAcikkenBasar()
        {
            frmBarcode.ID = EtiketKaydet();
            frmBarcode form = new frmBarcode();
            form.Show();
            string[] onceki = Pdfler();
            frmGiris.yazdirmaAcikmi = "HAYIR";
            form.btnYazdir_Click(form, EventArgs.Empty);
            frmGiris.yazdirmaAcikmi = Islemler.CEVAPLAR.EVET.ToString();
            // Only this second click may print. YeniPdfler waits for one file, and Single fails if
            // the "HAYIR" click also printed.
            form.btnYazdir_Click(form, EventArgs.Empty);
            string[] yeni = YeniPdfler(onceki, 1);
            Assert.Single(yeni);
            form.Close();

            // The page is landscape, wider than high, so the 850-pixel label fits on it.
            Process pdfinfo = Process.Start(new ProcessStartInfo("pdfinfo", "\"" + yeni[0] + "\"") { RedirectStandardOutput = true, UseShellExecute = false });
            Match boyut = Regex.Match(pdfinfo.StandardOutput.ReadToEnd(), @"Page size:\s+([\d.]+) x ([\d.]+)");
            Assert.True(double.Parse(boyut.Groups[1].Value, CultureInfo.InvariantCulture) > double.Parse(boyut.Groups[2].Value, CultureInfo.InvariantCulture), boyut.Value);
        }

        [Fact]
        public void Kapat_EtiketAlanlariniTemizler()
        {
            frmBarcode.ID = EtiketKaydet();
            frmBarcode form = new frmBarcode();
            form.Show();
            Cagir(form, "btnCikis_Click", form, EventArgs.Empty);
            // Closing must reset the shared fields, so the next label inherits nothing.
            Assert.Equal(new object[] { 0, "", "", "", 0, 0f, "", "", "" },
                new object[] { Islemler.ID, Islemler.STOKKODU, Islemler.PARTIKODU, Islemler.BARKOD, Islemler.LOTNO,
                    Islemler.MIKTAR, Islemler.BIRIM1KODU, Islemler.STOKYABANCIISMI, Islemler.STOKKISAISMI });
        }
    }
}
