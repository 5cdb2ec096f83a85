using System;
using System.Linq;
using System.Windows.Forms;
using VallaRo;
using Xunit;
using static VallaRo.Tests.Yardimci;

namespace VallaRo.Tests
{
    public class RehberStokTestleri : FormTesti
    {
        private static string[] Ara(frmRehberStok rehber, string kutu, string metin)
        {
            Alan<TextBox>(rehber, kutu).Text = metin;
            Cagir(rehber, kutu + "_KeyDown", rehber, new KeyEventArgs(Keys.Return));
            return Alan<ListView>(rehber, "lvListe").Items.Cast<ListViewItem>().Select(item => item.Text).ToArray();
        }

        [Fact]
        public void Ara_KoddaYildizlaAddaParcayla()
        {
            Form cagiran = new Form();
            frmRehberStok rehber = new frmRehberStok(cagiran, new TextBox());
            rehber.Show();
            // In the code box a trailing "*" matches by prefix. In the name box a part of the name
            // matches, regardless of case.
            Assert.Equal(new[] { "A100" }, Ara(rehber, "txtStokKodu", "a*"));
            Assert.Equal(new[] { "B200" }, Ara(rehber, "txtStokAdi", "somun"));
            Assert.Empty(Ara(rehber, "txtStokAdi", "bulunmayan"));
            rehber.Close();
        }

        [Fact]
        public void Secim_HazirAramadanKoduCagiraninKutusunaYazar()
        {
            TextBox kutu = new TextBox();
            // The search is read when the guide is shown. It is reset right after so that later
            // guides start empty.
            frmRehberStok.aranacakKelime = "e5*";
            frmRehberStok rehber = new frmRehberStok(new Form(), kutu);
            rehber.Show();
            frmRehberStok.aranacakKelime = "";
            Cagir(rehber, "lvListe_KeyDown", rehber, new KeyEventArgs(Keys.Return));
            Assert.Equal("E500", kutu.Text);
            // Choosing writes the code into the caller's box and closes the guide.
            Assert.True(rehber.IsDisposed);
        }
    }
}
