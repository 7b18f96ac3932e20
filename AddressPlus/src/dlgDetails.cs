/*
 * Shows a read-only details dialog for one premise, filled in once on Load from the parent form's
 * address object. OnLoad seeks the premise's postcode, splits the returned Postzon record on
 * commas and passes the fields to ShowAdminData, ShowPositionData and, when the premise has a
 * category, ShowPremiseData. ShowPositionData stores the converted longitude and latitude in
 * fields, starts a background worker that turns them into a What3Words string, and marks the
 * position on the map image. OnIdle moves that string into its text box once the worker has
 * finished, and OnClosing removes the idle handler that OnLoad added.
 */
using AddressUKNET;
using System;
using System.Drawing;
using System.Windows.Forms;

namespace AddressPlus
{
    public partial class dlgDetails : Form
    {
        /// <summary>
        /// The parent form and premise are stored before InitializeComponent so that every later
        /// event handler can reach them.
        /// </summary>
        public dlgDetails(frmMain frm, CPremise prem)
        {
            frmParent = frm;
            this.prem = prem;
            InitializeComponent();
        }
        /// <summary>
        /// The dialog's left edge goes to the parent's horizontal centre and its top a quarter of
        /// the parent's height above the parent's top, then both are clamped to the primary screen.
        /// For example, a parent at (100, 200) sized 800x600 gives (500, 50); with a 1024-wide
        /// screen and a 540-wide dialog, X drops to min(500, 484) = 484, and a negative Y becomes
        /// 0.
        /// </summary>
        private void OnActivate(object sender, EventArgs e)
        {
            Point ptCentre = new Point(frmParent.Location.X + frmParent.Width / 2, frmParent.Location.Y - frmParent.Height / 4);
            Rectangle r = Screen.PrimaryScreen.Bounds;
            ptCentre.X = Math.Min(ptCentre.X, r.Width - Width);
            ptCentre.Y = Math.Max(ptCentre.Y, 0);
            Location = ptCentre;
            if (btnOK != null)
                btnOK.Focus();
        }
        private void OnLoad(object sender, EventArgs e)
        {
            // With no premise nothing is filled in, and the dialog keeps its designer defaults.
            if (prem == null)
                return;
            // The dialog copies the parent's TopMost setting so that it is not hidden behind a
            // topmost parent.
            TopMost = frmParent.TopMost;
            if (btnOK != null)
                btnOK.SetImages(Properties.Resources.btnOK, Properties.Resources.btnOK);
            string sPCD = prem.sPostcode;
            this.Text = "Ancillary data for: " + sPCD;

            // Application.Idle is a static event, so this handler stays attached until OnClosing
            // removes it.
            Application.Idle += new EventHandler(OnIdle);
            
            // Set premise type
            if (prem.cCategory != ' ')
            {
                // Checking a button here raises DisableChange, which accepts it because it matches
                // the category; a category other than R, N or L leaves all three buttons
                // unchecked.
                if (prem.cCategory == 'R')
                    this.rdoResidential.Checked = true;
                else if (prem.cCategory == 'N')
                    this.rdoCommercial.Checked = true;
                else if (prem.cCategory == 'L')
                    this.rdoLarge.Checked = true;
            }
            else 
            {
                // Restrict visible controls
                grpPremise.Visible = false;
                lblPremType.Visible = false;
                rdoResidential.Visible = false;
                rdoCommercial.Visible = false;
                rdoLarge.Visible = false;
                lblDPS.Visible = false;
                txtDPS.Visible = false;
                lblUDPRN.Visible = false;
                txtUDPRN.Visible = false;
                lblMailMark.Visible = false;
                picMailMark.Visible = false;
                btnCopyBarcode.Visible = false;
                Point ptBtn = new Point(btnCopyBarcode.Location.X, this.picMailMark.Location.Y + this.picMailMark.Height - this.btnCopyBarcode.Height);
                btnCopyBarcode.Location = ptBtn;
                // The OK button moves up and the form shrinks by the premise group's height,
                // closing the gap left by the hidden group.
                btnOK.Location = new Point(btnOK.Location.X, btnOK.Location.Y - grpPremise.Height);
                Height -= grpPremise.Height;
            }

            // GetPostzonData takes no postcode argument, so this seek has to come first.
            frmParent.objAdr.SeekPostcode(sPCD);
            string sPostzon = "";
            frmParent.objAdr.GetPostzonData(ref sPostzon);
            // The record fields used by index are 1 and 2 for the grid reference, 4 for the health
            // authority and 6 to 8 for the ward codes; the length checks below decide what a short
            // record can supply.
            string[] aPost = sPostzon.Split(',');

            // Administration
            ShowAdminData(sPCD, aPost);

            // Position
            ShowPositionData(sPCD, aPost);

            // Premise details
            if (prem.cCategory != ' ')
                ShowPremiseData(sPCD, aPost);
        }
        private void ShowAdminData(string sPCD, string[] aPostzon)
        {
            // Records with fewer than nine fields carry no ward data, and the else branch only
            // names the Channel Islands or the Isle of Man from the postcode prefix.
            if (aPostzon.Length >= 9)
            {
                // Read Postzon electoral ward data
                string sWardCode = aPostzon[6];
                // Empty codes become nine spaces, which keeps the concatenated lookup keys padded
                // and is the value tested below to detect a missing ward code.
                if (sWardCode == "")
                    sWardCode = "         ";
                string sWardDist = aPostzon[7];
                if (sWardDist == "")
                    sWardDist = "         ";
                string sWardPar = aPostzon[8];
                if (sWardPar == "")
                    sWardPar = "         ";
                string sCounty = "";
                string sDistrict = "";
                string sWard = "";
                char cCountry = ' ';
                // Lookups narrow from all three codes, to the first two, to the first alone,
                // stopping as soon as a ward or district name comes back.
                frmParent.objAdr.WardData(sWardCode + sWardDist + sWardPar, ref sCounty, ref sDistrict, ref sWard, ref cCountry);
                if (sWard == "")
                {
                    // If no ward name found for any parish found, assume that there is no parish level subdivision
                    frmParent.objAdr.WardData(sWardCode + sWardDist, ref sCounty, ref sDistrict, ref sWard, ref cCountry);
                    if (sDistrict == "")
                    {
                        // Unitary authority
                        frmParent.objAdr.WardData(sWardCode, ref sCounty, ref sDistrict, ref sWard, ref cCountry);
                    }
                }
                // Country digits '1' to '4' give the four nation names; any other value leaves the
                // text box empty.
                if (cCountry == '1')
                    this.txtCountry.Text = "England";
                else if (cCountry == '2')
                    this.txtCountry.Text = "Wales";
                else if (cCountry == '3')
                    this.txtCountry.Text = "Scotland";
                else if (cCountry == '4')
                    this.txtCountry.Text = "N.Ireland";
                if (sWardCode != "         ")
                {
                    // Where a lookup returned no name, the raw code is shown in its place.
                    this.txtCounty.Text = (sCounty == "" ? sWardCode : sCounty);
                    this.txtDistrict.Text = (sDistrict == "" ? sWardDist : sDistrict);
                    this.txtWardName.Text = (sWard == "" ? sWardPar : sWard);
                }
                else
                {
                    // English unitary authority
                    this.lblCounty.Visible = false;
                    this.txtCounty.Visible = false;
                    // The district label and box take over the hidden county's position, so no gap
                    // is left.
                    this.lblDistrict.Location = this.lblCounty.Location;
                    this.lblDistrict.Text = "Unitary authority";
                    this.txtDistrict.Location = this.txtCounty.Location;
                    this.txtDistrict.Text = (sDistrict == "" ? sWardDist : sDistrict);
                    this.txtWardName.Text = (sWard == "" ? sWardPar : sWard);
                }

                // NHS Administration
                string sHealthAuth = aPostzon[4];
                string sNHSName = "";
                frmParent.objAdr.NHSName(sHealthAuth, ref sNHSName);
                this.txtNHSName.Text = sNHSName;
            }
            else
            {
                if (sPCD.Substring(0, 2) == "JE" || sPCD.Substring(0, 2) == "GY")
                    this.txtCountry.Text = "Channel Islands";
                if (sPCD.Substring(0, 2) == "IM")
                    this.txtCountry.Text = "Isle of Man";
            }
        }
        /// <summary>
        /// Fields 1 and 2 are parsed as integer grid coordinates; if either fails to parse, the
        /// empty catch leaves bGridRef false and no conversion is shown. Short records use
        /// IslandCentre instead, whose (0, 0) result means no known point.
        /// </summary>
        private void ShowPositionData(string sPCD, string[] aPostzon)
        {
            bool bGridRef = false;
            int nGridRefX = 0;
            int nGridRefY = 0;
            if (aPostzon.Length >= 3)
            {
                try
                {
                    nGridRefX = Convert.ToInt32(aPostzon[1]);
                    nGridRefY = Convert.ToInt32(aPostzon[2]);
                    bGridRef = true;
                }
                catch
                {
                }
            }
            else 
            {
                Point ptCentre = IslandCentre(sPCD);
                if (ptCentre.X != 0 || ptCentre.Y != 0)
                {
                    nGridRefX = ptCentre.X;
                    nGridRefY = ptCentre.Y;
                    bGridRef = true;
                }
            }

            // These are reset here because the worker and OnCopyLongLat read them; with no grid
            // reference they stay 0.
            dLong = 0.0;
            dLat = 0.0;
            if (bGridRef)
            {
                bool bIreland = (sPCD.Substring(0, 2) == "BT");
                // Postcodes starting with BT are converted with grid system 2 and labelled
                // "(Ireland)"; all others use system 1.
                frmParent.objAdr.GeoRefConvert(bIreland ? 2 : 1, nGridRefX, nGridRefY, 5, ref dLong, ref dLat);
                txtGridRef.Text = nGridRefX.ToString() + "," + nGridRefY.ToString();
                if (bIreland)
                    txtGridRef.Text += " (Ireland)";
                // Latitude always gets N. Longitude gets W when negative and E otherwise, because
                // FormatBearing drops the sign.
                string sLatDms = FormatBearing(dLat) + 'N';
                string sLongDms = FormatBearing(dLong);
                sLongDms += (dLong < 0.0 ? 'W' : 'E');
                txtLongLat.Text = sLongDms + ',' + sLatDms;
            }
            // The worker starts only after dLong and dLat are set, since DoWork reads them. Its
            // result is picked up by OnIdle, not by a completion handler.
            bkworkW3W.DoWork += new System.ComponentModel.DoWorkEventHandler(bkworkW3W_DoWork);
            bkworkW3W.RunWorkerAsync();
            PlaceCentrePoint(sPCD);
        }
        /// <summary>
        /// Runs on a worker thread, so it only writes the sWhat3Words field and touches no
        /// controls.
        /// </summary>
        private void bkworkW3W_DoWork(object sender, System.ComponentModel.DoWorkEventArgs e)
        {
            Mapping mapping = new Mapping();
            sWhat3Words = mapping.GetWhat3Words(dLong, dLat);
        }
        /// <summary>
        /// Runs each time the UI thread goes idle. The box is filled once the worker is no longer
        /// busy; while the box stays empty, the check repeats on every idle pass.
        /// </summary>
        private void OnIdle(object sender, EventArgs e)
        {
            if (!bkworkW3W.IsBusy && txtWhat3Words.Text == "")
                txtWhat3Words.Text = sWhat3Words;
        }
        /// <summary>
        /// Returns a fixed grid point for JE, GY and IM postcodes and (0, 0) for any other prefix,
        /// which callers treat as no point.
        /// </summary>
        public Point IslandCentre(string sPostcode)
        {
            Point pt = new Point(0, 0);
            if (sPostcode.Substring(0, 2) == "JE")
                pt = new Point(390929, -76585);
            else if (sPostcode.Substring(0, 2) == "GY")
            {
                // Dropping the last four characters leaves the outward code: "GY10 1AB" gives
                // "GY10" and "GY9 3AB" gives "GY9". All other GY codes share the final point.
                string sOut = sPostcode.Substring(0, sPostcode.Length - 4);
                if (sOut == "GY9")
                    pt = new Point(385689, -20558);
                else if (sOut == "GY10")
                    pt = new Point(374090, -52298);
                else
                    pt = new Point(357878, -49517);
            }
            else if (sPostcode.Substring(0, 2) == "IM")
                pt = new Point(234174, 483497);
            return pt;
        }
        private void ShowPremiseData(string sPCD, string[] aPostzon)
        {
            // Get received DPS
            string sDPS = this.prem.LoadDPS();
            string sUDPRN = this.prem.LoadUDPRN();
            string sUPRN = "";

            // Get UPRN
            string sAddressBaseData = "";
            frmParent.objAdr.GetAddressBaseData(ref sAddressBaseData);
            if (sAddressBaseData != "")
            {
                // Each line is comma-separated. The first line whose third field equals the UDPRN
                // supplies its second field as the UPRN; with no match, the UPRN stays empty.
                string[] aLines = sAddressBaseData.Split('\n');
                foreach (string sLine in aLines)
                {
                    string[] sToken = sLine.Split(',');
                    if (sToken[2] == sUDPRN)
                    {
                        sUPRN = sToken[1];
                        break;
                    }
                }
            }

            // Display MailMark
            MailMark mark = new MailMark();
            // Supply chain, item ID and customer content are constants, so only the postcode and
            // DPS change the barcode from premise to premise.
            mark.SupplyChain = "0000001";
            mark.ItemID = "12345678";
            mark.Postcode = sPCD;
            mark.DPS = sDPS;
            mark.CustContent = "AenC";
            Image img = mark.GetBarcode(29, 30);
            this.picMailMark.Image = img;

            // Display data
            txtUDPRN.Text = sUDPRN;
            txtDPS.Text = sDPS;
            txtUPRN.Text = sUPRN;
        }
        /// <summary>
        /// Splits the absolute value into whole degrees, minutes and seconds by truncation. For
        /// example, 51.375 gives 51 degrees, then 0.375 × 60 = 22.5 gives 22 minutes, then 0.5 × 60
        /// = 30 seconds, so the result is 51° 22' 30".
        /// </summary>
        public string FormatBearing(double dBearing)
        {
            if (dBearing < 0.0)
                dBearing = -dBearing;
            int nDegrees = (int)dBearing;
            int nMinutes = (int)((dBearing - nDegrees) * 60.0);
            int nSeconds = (int)(((dBearing - nDegrees) * 60.0 - nMinutes) * 60.0);
            char cDegree = '°';
            return nDegrees.ToString() + cDegree + " " + nMinutes.ToString() + "' " + nSeconds.ToString() + "\"";
        }
        private void OnCopyGridRef(object sender, EventArgs e)
        {
            if (!string.IsNullOrEmpty(this.txtGridRef.Text))
                Clipboard.SetText(this.txtGridRef.Text);
        }
        private void OnCopyLongLat(object sender, EventArgs e)
        {
            // Copies decimal degrees to four places, longitude first; if no grid reference was
            // found, both values are 0.
            Clipboard.SetText(dLong.ToString("F4") + "," + dLat.ToString("F4"));
        }
        private void OnCopyWhat3Words(object sender, EventArgs e)
        {
            if (!string.IsNullOrEmpty(sWhat3Words))
                Clipboard.SetText(sWhat3Words);
        }
        private void OnCopyBarcode(object sender, EventArgs e)
        {
            if (picMailMark.Image != null)
                Clipboard.SetImage(picMailMark.Image);
        }
        private void MapCalibrate(object sender, MouseEventArgs e)
        {
        }
        /// <summary>
        /// Maps the grid reference linearly between two calibration points onto pixels of picUK's
        /// image and draws a pin there. For non-BT postcodes, X runs from pixel 34 at grid X 136752
        /// to pixel 58 at 338771.
        /// </summary>
        private void PlaceCentrePoint(string sPostcode)
        {
            Point pSouthWest = new Point(136752, 21847);
            Point pNorthEast = new Point(338771, 972609);
            Point p0Mile = new Point(34, 124);
            Point p600Mile = new Point(58, 9);
            Point pNISouthWest = new Point(241700, 420300);
            Point pNINorthEast = new Point(308600, 325900);
            Point pNI0Mile = new Point(27, 55);
            Point pNI260Mile = new Point(34, 68);

            int nGridRefX = 0;
            int nGridRefY = 0;
            string sIslandID = "";
            if (!frmParent.objAdr.GetGridReference(sPostcode, ref nGridRefX, ref nGridRefY, ref sIslandID))
            {
                // Centre point of Isle of Man from Wikpedia
                if (sPostcode.Substring(0, 2) == "IM")
                {
                    nGridRefX = 234567;
                    nGridRefY = 483215;
                }
                else
                    return;
            }
            // A (0, 0) reference means no position, so nothing is drawn.
            if (nGridRefX == 0 && nGridRefY == 0)
                return;

            int nViewX = 0;
            int nViewY = 0;
            if (sPostcode.Substring(0, 2) != "BT")
            {
                double dPropX = (double)(nGridRefX - pSouthWest.X) / (pNorthEast.X - pSouthWest.X);
                int nViewDeltaX = p600Mile.X - p0Mile.X;
                nViewX = p0Mile.X + (int)(dPropX * nViewDeltaX);
                // The proportion is measured down from the northern edge because image Y grows
                // downwards: grid Y 972609 gives 0 and pixel 9, while 21847 gives 1 and pixel 9 +
                // 115 = 124.
                double dPropY = (double)(pNorthEast.Y - nGridRefY) / (pNorthEast.Y - pSouthWest.Y);
                int nViewDeltaY = p0Mile.Y - p600Mile.Y;
                nViewY = p600Mile.Y + (int)(dPropY * nViewDeltaY);
            }
            else
            {
                double dPropX = (double)(nGridRefX - pNISouthWest.X) / (pNINorthEast.X - pNISouthWest.X);
                int nViewDeltaX = pNI260Mile.X - pNI0Mile.X;
                nViewX = pNI0Mile.X + (int)(dPropX * nViewDeltaX);
                // With these calibration values, grid Y 420300 gives proportion 0 and pixel 55,
                // and 325900 gives 1 and pixel 68.
                double dPropY = (double)(nGridRefY - pNISouthWest.Y) / (pNINorthEast.Y - pNISouthWest.Y);
                int nViewDeltaY = pNI260Mile.Y - pNI0Mile.Y;
                nViewY = pNI0Mile.Y + (int)(dPropY * nViewDeltaY);
            }
            
            // Draw embedded image for position
            Graphics graph = Graphics.FromImage(picUK.Image);
            Image img = frmParent.GetEmbeddedImage("AddressPlus.MapPin.png");
            graph.DrawImage(img, new Point(nViewX - img.Width / 2, nViewY - img.Height));
            // Only the pin image and the Graphics object are disposed; picUK keeps its image.
            img.Dispose();
            graph.Dispose();
        }
        /// <summary>
        /// Keeps the type buttons for display only. An event from the button matching the category
        /// passes, but checking any other button re-checks the category's button, which unchecks
        /// the other one. Text matched by no case leaves the change alone.
        /// </summary>
        private void DisableChange(object sender, EventArgs e)
        {
            string sButton = ((RadioButton)sender).Text;
            bool bEnable = true;
            switch (sButton)
            {
                case "Residential":
                    bEnable = (this.prem.cCategory == 'R');
                    break;
                case "Non-residential":
                    bEnable = (this.prem.cCategory == 'N');
                    break;
                case "Large":
                    bEnable = (this.prem.cCategory == 'L');
                    break;
                default:
                    break;
            }
            if (!bEnable)
            {
                if (prem.cCategory == 'R')
                    this.rdoResidential.Checked = true;
                else if (prem.cCategory == 'N')
                    this.rdoCommercial.Checked = true;
                else if (prem.cCategory == 'L')
                    this.rdoLarge.Checked = true;
            }
        }
        private void OnClosing(object sender, FormClosingEventArgs e)
        {
            // Without this removal, the static Idle event would keep calling this handler after
            // the form closes. Removing a new delegate works because delegates compare equal by
            // target and method.
            Application.Idle -= new EventHandler(OnIdle);
        }
    }
}
