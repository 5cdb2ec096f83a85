/*
 * Drives the bulk label form the way a user would, reaching its private controls and handlers by
 * reflection, and checks the label document it opens and the rows it writes to the database.
 * Olustur fills the series, warehouse and date, then double clicks. A timer on the UI thread
 * copies and closes the document, and the test pumps messages until the form disposes itself. One
 * test swaps the static frmGiris.connString and restores it, because later tests read through it.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using VallaRo;
using Xunit;
using static VallaRo.Tests.Yardimci;

namespace VallaRo.Tests
{
    public class TopluEtiketBasimTestleri : FormTesti
    {
        /// <summary>
        /// The bulk run as a user makes it: series (left with Tab), warehouse, date, and a hurried
        /// double click on "Oluştur". Returns the rows of the label document that the run opens,
        /// then closes it.
        /// </summary>
        internal static List<string> Olustur(string seri, string depo, DateTime tarih)
        {
            // Kept on, so any control touched from a thread that does not own it throws. The
            // assertion below shows the run did not switch the check off.
            Control.CheckForIllegalCrossThreadCalls = true;
            frmTopluEtiketBasim form = new frmTopluEtiketBasim();
            form.Show();
            Alan<TextBox>(form, "txtEvrakSeri").Text = seri;
            // Setting Text without moving focus raises no Leave event, so the handler is called
            // directly, before the other fields are set.
            Cagir(form, "txtEvrakSeri_Leave", form, EventArgs.Empty);
            Alan<ComboBox>(form, "cmbDepolar").SelectedItem = depo;
            Alan<DateTimePicker>(form, "dateTimePicker1").Value = tarih;
            List<string> satirlar = null;
            bool baskaIsParcacigi = true;
            // A Windows Forms timer ticks on the UI thread, and only while messages are pumped.
            // The DoEvents loop below does that pumping.
            System.Windows.Forms.Timer zamanlayici = new System.Windows.Forms.Timer { Interval = 250 };
            zamanlayici.Tick += delegate
            {
                // OpenForms is copied with ToList because closing a document removes it from that
                // collection while the loop runs.
                foreach (frmEtiketBasimEvragi evrak in Application.OpenForms.OfType<frmEtiketBasimEvragi>().Where(f => f.Visible).ToList())
                {
                    // Only the first visible document's rows are kept; any later one is just
                    // closed.
                    if (satirlar == null)
                    {
                        // The tick runs on the UI thread, so true here would mean the document
                        // belongs to another thread.
                        baskaIsParcacigi = evrak.InvokeRequired;
                        // Skip(1) drops each item's own text and keeps the subitem columns, for
                        // example "A100|VİDA M6||A100; ;O; ;12".
                        satirlar = Alan<ListView>(evrak, "lvListe").Items.Cast<ListViewItem>()
                            .Select(item => string.Join("|", item.SubItems.Cast<ListViewItem.ListViewSubItem>().Skip(1).Select(s => s.Text))).ToList();
                    }
                    evrak.Invoke(new Action(evrak.Close));
                }
            };
            zamanlayici.Start();
            // The second click lands while the first run is still going. The row checks in the
            // tests expect one document per call, so it must not start a second run.
            Alan<Button>(form, "btnEkle").PerformClick();
            Alan<Button>(form, "btnEkle").PerformClick();
            // Waits up to 600 × 50 ms, about 30 seconds, for the run to close the main window.
            for (int i = 0; i < 600 && !form.IsDisposed; i++)
            {
                Application.DoEvents();
                Thread.Sleep(50);
            }
            zamanlayici.Dispose();
            Assert.NotNull(satirlar);
            // The document is shown, and the main window closed, on the main window's own thread,
            // with the cross-thread check left on.
            Assert.False(baskaIsParcacigi);
            Assert.True(Control.CheckForIllegalCrossThreadCalls);
            Assert.True(form.IsDisposed);
            return satirlar;
        }

        [Fact]
        public void AnaPencere_AyarlardakiVeritabanindanDepolariListeler()
        {
            frmTopluEtiketBasim form = new frmTopluEtiketBasim();
            form.Show();
            Assert.Equal(new object[] { "1", "2" }, Alan<ComboBox>(form, "cmbDepolar").Items.Cast<object>());
            form.Close();
        }

        [Fact]
        public void Olustur_DepodaStoguOlanHerStokIcinEtiketKaydederVeEvragiAcar()
        {
            string seri = YeniSeri();
            List<string> evrak = Olustur(seri.ToLower(), "1", new DateTime(2031, 5, 7));

            // The batch code starts with the date as ddMMyyyy, so 7 May 2031 gives "07052031".
            // Single fails if there is not exactly one such batch.
            string partiB = Satirlar("SELECT pl_partikodu FROM PARTILOT WHERE pl_stokkodu=@deger AND pl_partikodu LIKE '07052031%S'", "B200").Single();
            string partiC = Satirlar("SELECT pl_partikodu FROM PARTILOT WHERE pl_stokkodu=@deger AND pl_partikodu LIKE '07052031%S'", "C300").Single();
            // A100 is not batch-tracked; B200's box coefficient is -24; D400 is at zero in warehouse
            // 1 and E500 is only in warehouse 2, so neither gets a label.
            string[] beklenen =
            {
                "A100|VİDA M6||A100; ;O; ;12",
                "B200|ÇELİK SOMUN|" + partiB + "|B200;" + partiB + ";O; ;24",
                "C300|ŞİŞE KAPAĞI ığüşöç|" + partiC + "|C300;" + partiC + ";O; ;50",
            };
            Assert.Equal(beklenen, evrak);
            // The columns are EVRAKSIRA|LOTNO|KUTUMIKTARI|MIKTAR. B200's box quantity is 24 from
            // its -24 coefficient, and A100 has LOTNO 0.
            Assert.Equal(new[] { "1|0|12|100", "1|1|24|100", "1|1|50|100" },
                Satirlar("SELECT EVRAKSIRA,LOTNO,KUTUMIKTARI,MIKTAR FROM ZZZ_MBTETIKETLERIMIZ WHERE EVRAKSERI=@deger ORDER BY STOKKODU", seri));
            Assert.Empty(Satirlar("SELECT pl_partikodu FROM PARTILOT WHERE pl_stokkodu=@deger", "A100"));
        }

        [Fact]
        public void IkinciCalisma_SiradakiEvrakNumarasiniAlirVeTarihinPartisiniKullanir()
        {
            string seri = YeniSeri();
            Olustur(seri, "1", new DateTime(2031, 6, 8));
            // Same series and date twice; the second run must take sequence 2.
            Olustur(seri, "1", new DateTime(2031, 6, 8));

            // Single also proves the second run reused the date's batch instead of adding one.
            string parti = Satirlar("SELECT pl_partikodu FROM PARTILOT WHERE pl_stokkodu=@deger AND pl_partikodu LIKE '08062031%S'", "B200").Single();
            Assert.Equal(new[] { "1|" + parti, "2|" + parti },
                Satirlar("SELECT EVRAKSIRA,PARTIKODU FROM ZZZ_MBTETIKETLERIMIZ WHERE EVRAKSERI=@deger AND STOKKODU='B200' ORDER BY EVRAKSIRA", seri));
        }

        [Fact]
        public void Olustur_EksikBilgideCalismazHatayiGosterir()
        {
            frmTopluEtiketBasim form = new frmTopluEtiketBasim();
            form.Show();
            Label mesaj = Alan<Label>(form, "lblMesaj");
            string ilkMesaj = mesaj.Text;
            Alan<ComboBox>(form, "cmbDepolar").SelectedItem = "1";
            // A warehouse with no series must leave the message unchanged.
            Cagir(form, "btnEkle_Click", form, EventArgs.Empty);
            Assert.Equal(ilkMesaj, mesaj.Text);

            // -1 clears the warehouse for the opposite case: a series with no warehouse.
            Alan<ComboBox>(form, "cmbDepolar").SelectedIndex = -1;
            Alan<TextBox>(form, "txtEvrakSeri").Text = YeniSeri();
            Cagir(form, "txtEvrakSeri_Leave", form, EventArgs.Empty);
            Cagir(form, "btnEkle_Click", form, EventArgs.Empty);
            Assert.Equal(ilkMesaj, mesaj.Text);

            // With the database out of reach the run stops, shows the error and can be started again.
            // The wait ends when the button comes back, the last step of the error path.
            string baglanti = frmGiris.connString;
            // Port 1 on the local host, with a 2-second timeout, makes the connection fail
            // quickly.
            frmGiris.connString = new SqlConnectionStringBuilder(baglanti) { DataSource = "127.0.0.1,1", ConnectTimeout = 2 }.ConnectionString;
            try
            {
                Alan<ComboBox>(form, "cmbDepolar").SelectedItem = "1";
                Cagir(form, "btnEkle_Click", form, EventArgs.Empty);
                // Up to 400 × 50 ms, about 20 seconds.
                for (int i = 0; i < 400 && !Alan<Button>(form, "btnEkle").Enabled; i++)
                {
                    Application.DoEvents();
                    Thread.Sleep(50);
                }
            }
            finally
            {
                // Restored in finally, so the following tests, which share this static, reach the
                // real database.
                frmGiris.connString = baglanti;
            }
            Assert.StartsWith("Hata: ", mesaj.Text);
            Assert.True(Alan<Button>(form, "btnEkle").Enabled);
            form.Close();
        }
    }
}
