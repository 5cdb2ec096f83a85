namespace VallaRo
{
    using System.Data.SqlClient;

    public class Islemler
    {
        public enum CEVAPLAR { EVET }
        public enum ISLEMTIPI { KAYDET }

        /// <summary>
        /// The label the forms are working on: frmTopluEtiketBasim fills it before etiketKaydet,
        /// frmBarcode reads a saved row into it and draws it.
        /// </summary>
        public static int ID, EVRAKSIRA, LOTNO, YAZDIRILDIMI, YAZDIRMASAYISI;
        public static string EVRAKSERI = "", ISEMRINO = "", STOKKODU = "", STOKADI = "", BIRIM1KODU = "",
            STOKYABANCIISMI = "", STOKKISAISMI = "", PARTIKODU = "", MUSTERIKODU = "", UNVAN = "",
            AMBALAJSEKLI = "", BARKOD = "", MARKAKODU = "", KUTUMIKTARI = "", DEPOKODU = "",
            OZELKOD3 = "", OZELKOD4 = "", OZELKOD5 = "", OZELKOD6 = "", OZELKOD7 = "", OZELKOD8 = "",
            OZELKOD9 = "", OZELKOD10 = "";
        public static float MIKTAR;
        public static ISLEMTIPI YAPILANISLEMTIPI;

        /// <summary>
        /// Runs the SQL with the values as the parameters named in parametreAdlari (comma
        /// separated) and returns the first row's first value as text; "" when there is no row or
        /// on any error.
        /// </summary>
        private string calistir(string sql, string parametreAdlari, params object[] degerler)
        {
            string sonuc = "";
            SqlConnection connection = new SqlConnection(frmGiris.connString);
            try
            {
                connection.Open();
                SqlCommand command = new SqlCommand(sql, connection);
                string[] adlar = parametreAdlari.Split(',');
                for (int i = 0; i < degerler.Length; i++)
                {
                    command.Parameters.AddWithValue(adlar[i], degerler[i]);
                }
                object deger = command.ExecuteScalar();
                if (deger != null)
                {
                    sonuc = deger.ToString();
                }
                connection.Close();
            }
            catch
            {
                connection.Close();
            }
            return sonuc;
        }

        /// <summary>
        /// The first row's value of the column; kosul is joined to the SQL as the caller wrote it
        /// (" WHERE ...").
        /// </summary>
        public string kolonOku(string kolon, string tablo, string kosul)
        {
            return this.calistir("SELECT " + kolon + " FROM " + tablo + kosul, "");
        }

        public string degerBosIse(string deger, string varsayilan)
        {
            return string.IsNullOrEmpty(deger) ? varsayilan : deger;
        }

        /// <summary>
        /// The next free document number of the series, "1" for a new series.
        /// </summary>
        public string evrakSiraString(string evrakSeri)
        {
            return this.calistir("SELECT ISNULL(MAX(EVRAKSIRA),0)+1 FROM ZZZ_MBTETIKETLERIMIZ WHERE EVRAKSERI=@evrakSeri", "@evrakSeri", evrakSeri);
        }

        public bool partiLotKartiVarmi(string partiKodu, string lotNo, string stokKodu)
        {
            return this.calistir("SELECT 1 FROM PARTILOT WHERE pl_partikodu=@partiKodu AND pl_lotno=@lotNo AND pl_stokkodu=@stokKodu", "@partiKodu,@lotNo,@stokKodu", partiKodu, lotNo, stokKodu) == "1";
        }

        public void partiLotKaydet(string stokKodu, string partiKodu, int lotNo)
        {
            this.calistir("INSERT INTO PARTILOT (pl_stokkodu,pl_partikodu,pl_lotno) VALUES (@stokKodu,@partiKodu,@lotNo)", "@stokKodu,@partiKodu,@lotNo", stokKodu, partiKodu, lotNo);
        }

        /// <summary>
        /// Saves the label held in the static fields as a new row of ZZZ_MBTETIKETLERIMIZ.
        /// </summary>
        public void etiketKaydet()
        {
            string kolonlar = "EVRAKSERI,EVRAKSIRA,ISEMRINO,STOKKODU,STOKADI,STOKYABANCIISMI,STOKKISAISMI,PARTIKODU,LOTNO,MIKTAR,MUSTERIKODU,UNVAN,AMBALAJSEKLI,BARKOD,MARKAKODU,KUTUMIKTARI,OZELKOD3,OZELKOD4,OZELKOD5,OZELKOD6,OZELKOD7,OZELKOD8,OZELKOD9,OZELKOD10,DEPOKODU,YAZDIRILDIMI,YAZDIRMASAYISI";
            string parametreler = "@" + kolonlar.Replace(",", ",@");
            this.calistir("INSERT INTO ZZZ_MBTETIKETLERIMIZ (" + kolonlar + ") VALUES (" + parametreler + ")", parametreler,
                EVRAKSERI, EVRAKSIRA, ISEMRINO, STOKKODU, STOKADI, STOKYABANCIISMI, STOKKISAISMI, PARTIKODU, LOTNO, MIKTAR, MUSTERIKODU, UNVAN, AMBALAJSEKLI, BARKOD, MARKAKODU, KUTUMIKTARI,
                OZELKOD3, OZELKOD4, OZELKOD5, OZELKOD6, OZELKOD7, OZELKOD8, OZELKOD9, OZELKOD10, DEPOKODU, YAZDIRILDIMI, YAZDIRMASAYISI);
        }
    }
}
