// Stand-in for the MessagingToolkit.QRCode library, which NuGet does not serve here: only the
// encoder members that frmBarcode.KareKodOlustur calls. The QR code itself is made by the served
// package QRCoder.
using System;
using System.Drawing;
using QRCoder;

namespace MessagingToolkit.QRCode.Codec
{
    public class QRCodeEncoder
    {
        public enum ENCODE_MODE { BYTE }
        public enum ERROR_CORRECTION { L }

        public ENCODE_MODE QRCodeEncodeMode { get; set; }
        public ERROR_CORRECTION QRCodeErrorCorrect { get; set; }
        public int QRCodeVersion { get; set; }

        public Bitmap Encode(string content)
        {
            // BYTE is the only mode the program asks for; forcing UTF-8 makes QRCoder use byte mode.
            QRCodeGenerator.ECCLevel duzey = (QRCodeGenerator.ECCLevel)Enum.Parse(typeof(QRCodeGenerator.ECCLevel), QRCodeErrorCorrect.ToString());
            QRCodeData veri = new QRCodeGenerator().CreateQrCode(content, duzey, true, false, QRCodeGenerator.EciMode.Default, QRCodeVersion);
            return new global::QRCoder.QRCode(veri).GetGraphic(4);
        }
    }
}
