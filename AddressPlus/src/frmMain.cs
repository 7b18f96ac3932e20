/*
 * Runs the main window of a postcode lookup. The typed postcode is sought in the address engine
 * and the road records that share it are gathered; the user may then pick a road and a premise in
 * dialogs before the address is shown one part per line. Until the first lookup shows an address,
 * a help clip in movDlg is stopped and replaced at each step. The dialogs read the shared state
 * kept here, such as the engine and the character counters, and call back into the helpers for
 * street addresses, area codes, embedded resources and e-mail. A 100 ms timer lets open search and
 * premise dialogs update their hover tips.
 */
using System;
using System.Collections;
using System.Diagnostics;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using AddressUKNET;

namespace AddressPlus
{
	/// <summary>
	/// Main window: a postcode is looked up and its address shown, one line per address part. The
	/// dialogs reach the address engine and the shared state through this form.
	/// </summary>
	public class frmMain : Form
	{
		/// <summary>
		/// The stages a FlashPlayer can be opened at; OnShown uses ENTERPCD and OnPostcodeChanged
		/// uses LOOKUP.
		/// </summary>
		public enum MovieStage { ENTERPCD, LOOKUP, SELECT, SUMMARY }

		/// <summary>
		/// OnLookup seeks a postcode in it and then reads the area and road records at the position
		/// reached, so its calls must come in that order.
		/// </summary>
		public Address objAdr = new Address();
		public bool bPremData;				// The data holds premise data
		public bool bFirstLookup = true;	// Help clips play until the first lookup has given an address
		public FlashPlayer movDlg;			// The help clip being shown
		public int nCharsTyped;				// Postcode characters typed in the lookups so far
		public int nCharsTotal;				// Address characters those lookups gave
		private CPremise premLast;			// The last lookup's premise, for Details

		// The UK postcode areas, in order
		private static readonly string[] aAreaCodes = {
			"AB", "AL", "B", "BA", "BB", "BD", "BF", "BH", "BL", "BN", "BR", "BS", "BT", "CA", "CB", "CF", "CH", "CM", "CO",
			"CR", "CT", "CV", "CW", "DA", "DD", "DE", "DG", "DH", "DL", "DN", "DT", "DY", "E", "EC", "EH", "EN", "EX", "FK",
			"FY", "G", "GL", "GU", "GY", "HA", "HD", "HG", "HP", "HR", "HS", "HU", "HX", "IG", "IM", "IP", "IV", "JE", "KA",
			"KT", "KW", "KY", "L", "LA", "LD", "LE", "LL", "LN", "LS", "LU", "M", "ME", "MK", "ML", "N", "NE", "NG", "NN",
			"NP", "NR", "NW", "OL", "OX", "PA", "PE", "PH", "PL", "PO", "PR", "RG", "RH", "RM", "S", "SA", "SE", "SG", "SK",
			"SL", "SM", "SN", "SO", "SP", "SR", "SS", "ST", "SW", "SY", "TA", "TD", "TF", "TN", "TQ", "TR", "TS", "TW", "UB",
			"W", "WA", "WC", "WD", "WF", "WN", "WR", "WS", "WV", "YO", "ZE" };

		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.Label lblPostcode;
		private System.Windows.Forms.TextBox txtPostcode;
		private System.Windows.Forms.Button btnLookup;
		private System.Windows.Forms.TextBox txtAddress;
		private System.Windows.Forms.Button btnSearch;
		private System.Windows.Forms.Button btnDetails;
		private System.Windows.Forms.Button btnLicence;
		private System.Windows.Forms.Button btnAbout;
		private System.Windows.Forms.Timer timTips;

		public frmMain()
		{
			InitializeComponent();

			// The data folder sits beside the executable; when it has no Premise.txt, bPremData is
			// false and OnLookup skips premise selection.
			string sDataPath = Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), "AddressData");
			objAdr.InitAddress(sDataPath);
			bPremData = File.Exists(Path.Combine(sDataPath, "Premise.txt"));
			TopMost = AddressSettings.Default.bOnTop;

			// MinValue is the setting's default, so today's date is recorded only on the first
			// start, and it is saved at once.
			if (Properties.Settings.Default.InstallDate == DateTime.MinValue)
			{
				Properties.Settings.Default.InstallDate = DateTime.Today;
				Properties.Settings.Default.Save();
			}
		}

		private void OnShown(object sender, EventArgs e)
		{
			if (bFirstLookup)
			{
				movDlg = new FlashPlayer(MovieStage.ENTERPCD);
				movDlg.Show();
				movDlg.Play(this, txtPostcode.Location);
			}
		}

		private void OnPostcodeChanged(object sender, EventArgs e)
		{
			// Once a whole postcode is typed, the clip moves on to the Lookup button.
			if (bFirstLookup && Regex.IsMatch(txtPostcode.Text.ToUpper().Trim(), "^[A-Z]{1,2}[0-9][0-9A-Z]? ?[0-9][A-Z]{2}$"))
			{
				// Each keystroke that still leaves a whole postcode restarts the LOOKUP clip; the
				// space is optional, so 'cb12ab' matches as 'CB12AB'.
				StopMovie();
				movDlg = new FlashPlayer(MovieStage.LOOKUP);
				movDlg.Show();
				movDlg.Play(this, btnLookup.Location);
			}
		}

		private void OnLookup(object sender, EventArgs e)
		{
			StopMovie();
			string sPostcode = txtPostcode.Text.ToUpper().Trim();
			// Any non-zero result is reported as not found.
			if (objAdr.SeekPostcode(sPostcode) != 0)
			{
				MessageBox.Show("Postcode " + sPostcode + " not found", "Address", MessageBoxButtons.OK, MessageBoxIcon.Information);
				return;
			}

			string sArea = "";
			// The area record is read at the position the seek reached, before the road loop below
			// moves that position on.
			objAdr.GetAreaData(ref sArea);

			// The postcode's road records are adjacent
			ArrayList lstRoads = new ArrayList();
			string sRoad = "";
			objAdr.GetRoadData(ref sRoad);
			// The first road record is taken as it stands; the loop then steps forward and keeps
			// each next record while it starts with this postcode and a comma. Two 'AB1 2CD,'
			// records followed by one 'AB1 2CE,' record give two roads, and the comma stops a
			// longer postcode that shares the prefix from matching.
			do
				lstRoads.Add(sRoad);
			while (objAdr.SkipPAFRecord() && objAdr.GetRoadData(ref sRoad) == 0 && sRoad.StartsWith(sPostcode + ","));

			// Stays 0 for a single road; otherwise it is the index into lstRoads that the dialog
			// returns, and cancelling abandons the lookup.
			int nDupRoadPos = 0;
			if (lstRoads.Count > 1)
			{
				dlgSelectRoad dlgRoad = new dlgSelectRoad(this);
				dlgRoad.lstRoadData = lstRoads;
				dlgRoad.sAreaData = sArea;
				if (dlgRoad.ShowDialog(this) != DialogResult.OK)
					return;
				nDupRoadPos = dlgRoad.iSelect;
			}

			// This street-level premise is the one shown when there is no premise data, or when
			// the premise dialog reports no premises.
			CPremise prem = new CPremise(sPostcode, nDupRoadPos, ' ', -1);
			if (bPremData)
			{
				// No premises give the street address alone; one is taken without asking.
				dlgSelectPremise dlgPrem = new dlgSelectPremise(this, prem);
				if (dlgPrem.nPremIndicator > 1 && dlgPrem.ShowDialog(this) != DialogResult.OK)
					return;
				if (dlgPrem.nPremIndicator > 0)
				{
					// A dialog that gave no premise, even after OK, abandons the lookup rather
					// than falling back to the street address.
					if (dlgPrem.premSelected == null)
						return;
					prem = dlgPrem.premSelected;
				}
			}

			// Adds the trimmed postcode's length, e.g. 7 for 'AB1 2CD'; ShowAddress adds the
			// matching address length to nCharsTotal.
			nCharsTyped += sPostcode.Length;
			ShowAddress(prem);
		}

		private void ShowAddress(CPremise prem)
		{
			string sAddress;
			// If the address cannot be loaded, the previous address, premLast and the Details
			// button stay as they were.
			if (!prem.LoadAddress(out sAddress))
				return;

			txtAddress.Lines = sAddress.Split(';');
			premLast = prem;
			btnDetails.Enabled = true;
			// Counts the joined string including its separators: 'High Street;TOWN;AB1 2CD' adds
			// 24.
			nCharsTotal += sAddress.Length;

			// The summary clip ends the help sequence: bFirstLookup turns false, so this branch
			// runs once and OnPostcodeChanged starts no more clips.
			if (bFirstLookup)
			{
				StopMovie();
				movDlg = new FlashPlayer("AddressPlus.clip4.gif");
				movDlg.ModifySummary();
				movDlg.Show();
				movDlg.Play(this, new Point(0, 0));
				bFirstLookup = false;
			}
		}

		public void StopMovie()
		{
			if (movDlg != null)
			{
				// Dispose too: a clip disabled behind a closing modal dialog ignores Close
				movDlg.Close();
				movDlg.Dispose();
				// Cleared so that later calls do nothing until a new clip is set.
				movDlg = null;
			}
		}

		private void OnSearch(object sender, EventArgs e)
		{
			dlgSearch dlg = new dlgSearch(this);
			// Cancel, a null list or an empty list all leave the window unchanged.
			if (dlg.ShowDialog(this) != DialogResult.OK || dlg.aPremSelected == null || dlg.aPremSelected.Count == 0)
				return;

			// Entries without a premise stand for the whole postcode
			CPremise prem = (CPremise)dlg.aPremSelected[0];
			// Only the first entry is tested: if it has no premise record, the street address is
			// shown directly and any other entries are ignored.
			if (prem.nPremRecPos < 0)
			{
				ShowAddress(prem);
				return;
			}

			// Otherwise every selected entry goes to the premise dialog, and the user chooses one.
			dlgSelectPremise dlgPrem = new dlgSelectPremise(this, dlg.aPremSelected);
			if (dlgPrem.ShowDialog(this) == DialogResult.OK && dlgPrem.premSelected != null)
				ShowAddress(dlgPrem.premSelected);
		}

		private void OnDetails(object sender, EventArgs e)
		{
			// premLast is null until an address has been shown, but btnDetails starts disabled and
			// only ShowAddress enables it, so the dialog is never opened without one.
			new dlgDetails(this, premLast).ShowDialog(this);
		}

		private void OnLicence(object sender, EventArgs e)
		{
			new dlgLicence(this).ShowDialog(this);
		}

		private void OnAbout(object sender, EventArgs e)
		{
			new dlgAbout(this).ShowDialog(this);
		}

		/// <summary>
		/// Drives the hover tips of the search and premise lists, which show once the pointer has
		/// rested on an item.
		/// </summary>
		private void OnTipTimer(object sender, EventArgs e)
		{
			// Called every 100 ms by timTips; it polls every open form, and forms of other types
			// are skipped.
			foreach (Form frm in Application.OpenForms)
			{
				if (frm is dlgSearch)
				{
					((dlgSearch)frm).ShowToolTipResult();
					((dlgSearch)frm).ShowToolTipPremises();
				}
				else if (frm is dlgSelectPremise)
					((dlgSelectPremise)frm).ShowToolTipResult();
			}
		}

		/// <summary>
		/// Streets, localities, post town, county and postcode from the road and area records, the
		/// non-empty ones joined by ';'. nFormCounty: 0 the postal county only, 1 any county, 2 none.
		/// </summary>
		public void FormStreetAddress(string sArea, string sRoad, ref string sAddress)
		{
			// Road fields put the postcode first, and fields 3 to 6 are the street and locality
			// parts, taken in order; fields 1 and 2 are not used here.
			string[] aRoad = sRoad.Split(',');
			string[] aArea = sArea.Split(',');

			string sTown = aArea[0];
			if (!AddressSettings.Default.bTownCaps)
				sTown = CultureInfo.InvariantCulture.TextInfo.ToTitleCase(sTown.ToLower());

			// A bracketed county is not the postal county
			string sCounty = aArea.Length > 1 ? aArea[1] : "";
			bool bPostalCounty = !sCounty.StartsWith("(");
			if (!bPostalCounty)
				sCounty = sCounty.Substring(1, sCounty.Length - 2);
			// Any nFormCounty other than 0 or 2 keeps the county, bracketed or not.
			if (AddressSettings.Default.nFormCounty == 2 || (AddressSettings.Default.nFormCounty == 0 && !bPostalCounty))
				sCounty = "";

			// Road 'AB1 2CD,,,High Street,,Newtown,' with area 'OLDTOWN,(Shire)' and nFormCounty 1
			// gives High Street, Newtown, Oldtown, Shire and AB1 2CD once the blanks are dropped;
			// with nFormCounty 0, Shire goes too.
			string[] aParts = aRoad.Skip(3).Take(4).Concat(new string[] { sTown, sCounty, aRoad[0] }).ToArray();
			// Empty parts are dropped, so missing localities leave no blank lines when the caller
			// splits on ';'.
			sAddress = string.Join(";", aParts.Where(s => s != "").ToArray());
		}

		/// <summary>
		/// The n-th UK postcode area; false past the last.
		/// </summary>
		public bool AreaCode(int n, out string sArea)
		{
			// n counts from 0 over the 125 areas: 0 gives 'AB', 124 gives 'ZE', and 125 gives an
			// empty string and false.
			sArea = n < aAreaCodes.Length ? aAreaCodes[n] : "";
			return n < aAreaCodes.Length;
		}

		public Bitmap GetEmbeddedImage(string sName)
		{
			// A name that matches no manifest resource gives a null stream, and the Bitmap
			// constructor then throws.
			return new Bitmap(Assembly.GetExecutingAssembly().GetManifestResourceStream(sName));
		}

		public void GetEmbeddedData(string sName, ref byte[] aData)
		{
			using (Stream s = Assembly.GetExecutingAssembly().GetManifestResourceStream(sName))
			{
				// Sized from the stream's Length, which manifest resource streams provide, and
				// filled by a single Read call.
				aData = new byte[s.Length];
				s.Read(aData, 0, aData.Length);
			}
		}

		/// <summary>
		/// Opens a new e-mail message to the supplier in the user's mail program.
		/// </summary>
		public void eMailWelraVex(string sSubject, string sBody)
		{
			// The mailto link has no recipient; escaping keeps spaces, '&' and line breaks intact
			// in the subject and body, and the system's default mail handler opens it.
			Process.Start("mailto:?subject=" + Uri.EscapeDataString(sSubject) + "&body=" + Uri.EscapeDataString(sBody));
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
				components.Dispose();
			base.Dispose(disposing);
		}

		/// <summary>
		/// Designer layout: AcceptButton makes Enter run a lookup, btnDetails starts disabled, and
		/// timTips is enabled at 100 ms as soon as the form is built.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.lblPostcode = new System.Windows.Forms.Label();
			this.txtPostcode = new System.Windows.Forms.TextBox();
			this.btnLookup = new System.Windows.Forms.Button();
			this.txtAddress = new System.Windows.Forms.TextBox();
			this.btnSearch = new System.Windows.Forms.Button();
			this.btnDetails = new System.Windows.Forms.Button();
			this.btnLicence = new System.Windows.Forms.Button();
			this.btnAbout = new System.Windows.Forms.Button();
			this.timTips = new System.Windows.Forms.Timer(this.components);
			this.SuspendLayout();
			// 
			// lblPostcode
			// 
			this.lblPostcode.AutoSize = true;
			this.lblPostcode.Location = new System.Drawing.Point(12, 16);
			this.lblPostcode.Name = "lblPostcode";
			this.lblPostcode.Text = "Postcode";
			// 
			// txtPostcode
			// 
			this.txtPostcode.Location = new System.Drawing.Point(72, 12);
			this.txtPostcode.Name = "txtPostcode";
			this.txtPostcode.Size = new System.Drawing.Size(100, 20);
			this.txtPostcode.TabIndex = 0;
			this.txtPostcode.TextChanged += new System.EventHandler(this.OnPostcodeChanged);
			// 
			// btnLookup
			// 
			this.btnLookup.Location = new System.Drawing.Point(182, 10);
			this.btnLookup.Name = "btnLookup";
			this.btnLookup.Size = new System.Drawing.Size(90, 23);
			this.btnLookup.TabIndex = 1;
			this.btnLookup.Text = "Lookup";
			this.btnLookup.Click += new System.EventHandler(this.OnLookup);
			// 
			// txtAddress
			// 
			this.txtAddress.Location = new System.Drawing.Point(12, 44);
			this.txtAddress.Multiline = true;
			this.txtAddress.Name = "txtAddress";
			this.txtAddress.ReadOnly = true;
			this.txtAddress.Size = new System.Drawing.Size(260, 120);
			this.txtAddress.TabIndex = 2;
			// 
			// btnSearch
			// 
			this.btnSearch.Location = new System.Drawing.Point(12, 176);
			this.btnSearch.Name = "btnSearch";
			this.btnSearch.Size = new System.Drawing.Size(125, 23);
			this.btnSearch.TabIndex = 3;
			this.btnSearch.Text = "Search...";
			this.btnSearch.Click += new System.EventHandler(this.OnSearch);
			// 
			// btnDetails
			// 
			this.btnDetails.Enabled = false;
			this.btnDetails.Location = new System.Drawing.Point(147, 176);
			this.btnDetails.Name = "btnDetails";
			this.btnDetails.Size = new System.Drawing.Size(125, 23);
			this.btnDetails.TabIndex = 4;
			this.btnDetails.Text = "Details...";
			this.btnDetails.Click += new System.EventHandler(this.OnDetails);
			// 
			// btnLicence
			// 
			this.btnLicence.Location = new System.Drawing.Point(12, 206);
			this.btnLicence.Name = "btnLicence";
			this.btnLicence.Size = new System.Drawing.Size(125, 23);
			this.btnLicence.TabIndex = 5;
			this.btnLicence.Text = "Licence...";
			this.btnLicence.Click += new System.EventHandler(this.OnLicence);
			// 
			// btnAbout
			// 
			this.btnAbout.Location = new System.Drawing.Point(147, 206);
			this.btnAbout.Name = "btnAbout";
			this.btnAbout.Size = new System.Drawing.Size(125, 23);
			this.btnAbout.TabIndex = 6;
			this.btnAbout.Text = "About...";
			this.btnAbout.Click += new System.EventHandler(this.OnAbout);
			// 
			// timTips
			// 
			this.timTips.Enabled = true;
			this.timTips.Interval = 100;
			this.timTips.Tick += new System.EventHandler(this.OnTipTimer);
			// 
			// frmMain
			// 
			this.AcceptButton = this.btnLookup;
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(284, 241);
			this.Controls.Add(this.lblPostcode);
			this.Controls.Add(this.txtPostcode);
			this.Controls.Add(this.btnLookup);
			this.Controls.Add(this.txtAddress);
			this.Controls.Add(this.btnSearch);
			this.Controls.Add(this.btnDetails);
			this.Controls.Add(this.btnLicence);
			this.Controls.Add(this.btnAbout);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
			this.MaximizeBox = false;
			this.Name = "frmMain";
			this.Text = "Address+";
			this.Shown += new System.EventHandler(this.OnShown);
			this.ResumeLayout(false);
			this.PerformLayout();
		}
	}
}
