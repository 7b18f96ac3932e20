// Plain stand-in for the Mailmark barcode renderer, which can't be had here: it draws four-state
// bars computed from the fields, not a valid Mailmark barcode.
using System.Drawing;

namespace AddressUKNET
{
    public class MailMark
    {
        public string SupplyChain = "";
        public string ItemID = "";
        public string Postcode = "";
        public string DPS = "";
        public string CustContent = "";

        /// <summary>nBars bars, 2 pixels wide with 2 between, nHeight pixels high.</summary>
        public Image GetBarcode(int nHeight, int nBars)
        {
            string sData = SupplyChain + ItemID + Postcode + DPS + CustContent;
            Bitmap bmp = new Bitmap(nBars * 4, nHeight);
            using (Graphics g = Graphics.FromImage(bmp))
            {
                g.Clear(Color.White);
                int nThird = nHeight / 3;
                for (int i = 0; i < nBars; i++)
                {
                    // The four states: full, ascender, descender, tracker.
                    int nState = sData.Length == 0 ? 3 : (sData[i % sData.Length] + i) % 4;
                    int nTop = (nState == 0 || nState == 1) ? 0 : nThird;
                    int nBottom = (nState == 0 || nState == 2) ? nHeight : 2 * nThird;
                    g.FillRectangle(Brushes.Black, i * 4, nTop, 2, nBottom - nTop);
                }
            }
            return bmp;
        }
    }
}
