namespace VallaRo
{
    using System.Configuration;
    using System.Windows.Forms;

    public class frmGiris : Form
    {
        /// <summary>
        /// The database and the print switch (EVET prints), from the appSettings of App.config.
        /// </summary>
        public static string connString = ConfigurationManager.AppSettings["connString"];
        public static string yazdirmaAcikmi = ConfigurationManager.AppSettings["yazdirmaAcikmi"];
    }
}
