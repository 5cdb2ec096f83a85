// Example of the caller's part of the stock lookup: a form with a stock-code text box opens
// frmRehberStok with itself and the box (the button, or F2 in the box), and the picked code comes
// back in the box. It uses the program's own settings (src/App.config).
namespace VallaRo.Ornekler
{
    using System;
    using System.Drawing;
    using System.Windows.Forms;

    public class frmStokSecimOrnegi : Form
    {
        private TextBox txtStokKodu = new TextBox();
        private Button btnStokSec = new Button();

        public frmStokSecimOrnegi()
        {
            this.txtStokKodu.Location = new Point(12, 12);
            this.txtStokKodu.Size = new Size(200, 20);
            this.txtStokKodu.KeyDown += new KeyEventHandler(this.txtStokKodu_KeyDown);
            this.btnStokSec.Location = new Point(220, 10);
            this.btnStokSec.Size = new Size(100, 24);
            this.btnStokSec.Text = "Stok Seç (F2)";
            this.btnStokSec.Click += new EventHandler(this.btnStokSec_Click);
            base.ClientSize = new Size(332, 44);
            base.Controls.Add(this.txtStokKodu);
            base.Controls.Add(this.btnStokSec);
            this.Text = "Stok Seçimi Örneği";
        }

        private void btnStokSec_Click(object sender, EventArgs e)
        {
            new frmRehberStok(this, this.txtStokKodu).ShowDialog();
        }

        private void txtStokKodu_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.F2)
            {
                this.btnStokSec_Click(sender, e);
            }
        }

        [STAThread]
        private static void Main()
        {
            Application.Run(new frmStokSecimOrnegi());
        }
    }
}
