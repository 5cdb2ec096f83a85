using System;
using System.Windows.Forms;
using VallaRo;
using Xunit;
using static VallaRo.Tests.Yardimci;

namespace VallaRo.Tests
{
    public class EtiketBasimEvragiTestleri : FormTesti
    {
        [Fact]
        public void Yazdir_EvraktakiHerEtiketIcinBirSayfaBasar()
        {
            string seri = YeniSeri();
            // Warehouse 2 holds C300 and E500.
            TopluEtiketBasimTestleri.Olustur(seri, "2", new DateTime(2031, 7, 9));
            // Both statics must be set before the form loads.
            frmEtiketBasimEvragi.gelenEvrakSeri = seri;
            frmEtiketBasimEvragi.gelenEvrakSira = "1";
            frmEtiketBasimEvragi evrak = new frmEtiketBasimEvragi();
            evrak.Show();
            Assert.Equal(2, Alan<ListView>(evrak, "lvListe").Items.Count);

            string[] onceki = Pdfler();
            Cagir(evrak, "btnYazdir_Click", evrak, EventArgs.Empty);
            // Each label prints as its own file, so two labels must give two PDFs.
            Assert.Equal(2, YeniPdfler(onceki, 2).Length);
            evrak.Close();
        }
    }
}
