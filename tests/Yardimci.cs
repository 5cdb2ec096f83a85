using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using VallaRo;
using Xunit;

// Mono's printer list is not thread-safe, and the forms share Islemler's static fields.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace VallaRo.Tests
{
    /// <summary>
    /// The forms leave fonts, brushes and bitmaps to the finalizer. Under Mono, libgdiplus can crash
    /// when the finalizer thread frees them while a form draws, so each test starts with them freed.
    /// </summary>
    public abstract class FormTesti
    {
        protected FormTesti()
        {
            GC.Collect();
            GC.WaitForPendingFinalizers();
        }
    }

    /// <summary>
    /// Reaches the forms' private controls and handlers as the program's own events do, reads the
    /// stand-in database, and counts the PDF printer's pages.
    /// </summary>
    internal static class Yardimci
    {
        public static T Alan<T>(object form, string ad)
        {
            return (T)form.GetType().GetField(ad, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(form);
        }

        public static void Cagir(object form, string ad, params object[] parametreler)
        {
            form.GetType().GetMethod(ad, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(form, parametreler);
        }

        /// <summary>
        /// Each row's columns joined by "|".
        /// </summary>
        public static List<string> Satirlar(string sql, string deger)
        {
            List<string> satirlar = new List<string>();
            using (SqlConnection baglanti = new SqlConnection(frmGiris.connString))
            {
                baglanti.Open();
                SqlCommand komut = new SqlCommand(sql, baglanti);
                komut.Parameters.AddWithValue("@deger", deger);
                SqlDataReader okuyucu = komut.ExecuteReader();
                while (okuyucu.Read())
                {
                    object[] degerler = new object[okuyucu.FieldCount];
                    okuyucu.GetValues(degerler);
                    satirlar.Add(string.Join("|", degerler));
                }
            }
            return satirlar;
        }

        public static string YeniSeri()
        {
            return "T" + Guid.NewGuid().ToString("N").Substring(0, 8).ToUpper();
        }

        public static string[] Pdfler()
        {
            string klasor = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), "PDF");
            return Directory.Exists(klasor) ? Directory.GetFiles(klasor, "*.pdf") : new string[0];
        }

        /// <summary>
        /// Waits until the printer has made the expected number of PDFs beside those it had
        /// before, or 60 seconds, and returns the new ones.
        /// </summary>
        public static string[] YeniPdfler(string[] onceki, int beklenen)
        {
            for (int i = 0; i < 120 && Pdfler().Length < onceki.Length + beklenen; i++)
            {
                Thread.Sleep(500);
            }
            Thread.Sleep(1500);
            return Pdfler().Except(onceki).ToArray();
        }
    }
}
