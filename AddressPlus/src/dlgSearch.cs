using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Windows.Forms;

namespace AddressPlus
{
	/// <summary>
	/// Summary description for dlgSearch.
	/// </summary>
	//--------------------------------------------------------------------------------------------
	// dlgSearch
	//--------------------------------------------------------------------------------------------
	public class dlgSearch : Form
	{
		frmMain frmParent;
        /// <summary>
        /// Filled by OnOK with every result entry for the chosen postcode.
        /// </summary>
        public ArrayList aPremSelected;
        ArrayList aPlaces;
        string[] Districts;
		string txtcmbTown;					// Text for the town combo
		public string txtOnDropDown;		// Text being typed in during drop down state
		public bool bTownSelected;			// Set true when a town has been selected
		bool bParamChange;					// Set true when any search parameter changes
		/// <summary>
		/// Entries of one postcode are kept adjacent; DisplayResults and OnSelectResult rely on
		/// that.
		/// </summary>
		ArrayList aResults;					// Array of search results, should be identical to results list
        string sPremList;					// Current premises list
		bool bKeepSearching;				// Set false to stop a search

		int nHoverResult;					// Region within results list which is under current mouse
		DateTime timHoverResult;
		bool bShowTipResult;				// Set true when we've shown a tip for this region

		int nHoverPremise;					// Region within premises list which is under current mouse
		DateTime timHoverPremise;
		bool bShowTipPremise;				// Set true when we've shown a tip for this region

		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.Label lblPremise;
		private System.Windows.Forms.TextBox edtPremise;
		private System.Windows.Forms.Label lblPlace;
		private System.Windows.Forms.Label lblStreet;
		private System.Windows.Forms.TextBox edtStreet;
		public System.Windows.Forms.ComboBox cmbTown;
		public System.Windows.Forms.ListBox lstResults;
		private System.Windows.Forms.TextBox edtOrganisation;
		private System.Windows.Forms.Label lblPostcode;
		private System.Windows.Forms.TextBox edtOutcode;
		private System.Windows.Forms.TextBox edtSectorCode;
		private System.Windows.Forms.Label lblOrg;
		private System.Windows.Forms.VScrollBar scrlPrem;
		private System.Windows.Forms.Label lblPremList;
		private System.Windows.Forms.ToolTip tipListPrem;
		public System.Windows.Forms.ToolTip tipListResults;
		private System.Windows.Forms.CheckBox chkOrgStart;
		private System.Windows.Forms.CheckBox chkStreetStart;
		private btnCustom btnOK;
		private btnCustom btnCancel;
		private System.Windows.Forms.Label lblPremtype;
		private System.Windows.Forms.RadioButton rdoResid;
		private System.Windows.Forms.RadioButton rdoComm;
		private System.Windows.Forms.RadioButton rdoAll;
		private System.Windows.Forms.StatusStrip statusStrip1;
		private System.Windows.Forms.ToolStripStatusLabel lblStatus;
		private System.Windows.Forms.ToolStripProgressBar progressSearch;

		//----------------------------------------------------------------------------------------
		// CStrNoCase - helper class for comparing strings without case sensitivity
		//----------------------------------------------------------------------------------------
		public class CStrNoCase : IComparable
		{
			public string sValue;

			public CStrNoCase(string sValue)
			{
				this.sValue = sValue;
			}

			/// <summary>
			/// Apostrophes compare as spaces, e.g. "ST JOHN'S" orders as "ST JOHN S". aPlaces is
			/// searched with BinarySearch, so this ordering must match the order of lines in
			/// Places.csv or lookups miss entries.
			/// </summary>
			int IComparable.CompareTo(System.Object obj)
			{
				CStrNoCase in2 = (CStrNoCase)obj;
				string s1 = sValue;
				string s2 = in2.sValue;

				// The following is required to make ordering of CAMBRIDGE, X ALTERNATINA i.e. that which is in the Postcode
                // file - if this is not correct then binary search gets confused due to mis-ordering:
				if(s1.IndexOf('\'') >= 0)
					s1 = s1.Replace('\'', ' ');
				if(s2.IndexOf('\'') >= 0)
					s2 = s2.Replace('\'', ' ');

				return String.Compare(s1, s2, true);
			}
		};

		//----------------------------------------------------------------------------------------
		// dlgSearch - constructor
		//----------------------------------------------------------------------------------------
		public dlgSearch(frmMain frm)
		{
			this.frmParent = frm;
			InitializeComponent();
		}

		//----------------------------------------------------------------------------------------
		// OnLoad - handler for dialog load event
		//----------------------------------------------------------------------------------------
		private void OnLoad(object sender, System.EventArgs e)
		{
			// NB all this list and containership stuff is so that the behaviour of the dlgSearch form 
			// is identical to that of the Address form (frmMain)
			TopMost = frmParent.TopMost;

            btnOK.SetImages(AddressPlus.Properties.Resources.btnOK, AddressPlus.Properties.Resources.btnOK); 
            btnCancel.SetImages(AddressPlus.Properties.Resources.btnCancel, AddressPlus.Properties.Resources.btnCancel);

			cmbTown.Items.Clear();
			txtcmbTown = "";
			bTownSelected = false;		// Tells if the user has selected an item from the list

			scrlPrem.Visible = false;
			progressSearch.Visible = false;

			rdoAll.Checked = true;		// check the 'All' radio button
			rdoResid.Checked = false;
			rdoComm.Checked = false;

			if(!frmParent.bPremData)
			{
				// If premise data is not available then we need to rearrange the controls on the form
				lblPremtype.Visible = false;
				rdoAll.Visible = false;
				rdoResid.Visible = false;
				rdoComm.Visible = false;
			
				lblPremise.Visible = false;
				edtPremise.Visible = false;
				lblOrg.Visible = false;
				edtOrganisation.Visible = false;
				chkOrgStart.Visible = false;

				lblPremList.Visible = false;

				// Each remaining control moves into a hidden control's slot. cmbTown must move
				// before btnOK, whose X is taken from it, and nButtonDist is read before either
				// button moves.
				lblStreet.Location = lblPremtype.Location;
				edtStreet.Location = rdoAll.Location;
				chkStreetStart.Location = new Point(chkStreetStart.Location.X, rdoAll.Location.Y);

				lblPlace.Location = lblPremise.Location;
				cmbTown.Location = edtPremise.Location;
				lblPostcode.Location = lblOrg.Location;
				edtOutcode.Location = edtOrganisation.Location;
				edtSectorCode.Location = new Point(edtSectorCode.Location.X, edtOrganisation.Location.Y);

				int nButtonDist= btnCancel.Location.X - btnOK.Location.X;
				btnOK.Location = new Point(cmbTown.Location.X, lstResults.Location.Y + lstResults.Height - btnOK.Height);
				btnCancel.Location = new Point(btnOK.Location.X + nButtonDist, btnOK.Location.Y);

				// The width ends just past the premises list's left edge, so that area falls
				// outside the form; the height follows the OK button's new bottom.
				this.Width = lblPremList.Location.X + 30;
				this.Height = 29 + btnOK.Location.Y + btnOK.Height + statusStrip1.Height + 30;
			}

			// Load places data
            byte[] bytes = new byte[1];
            frmParent.GetEmbeddedData("AddressPlus.Places.csv", ref bytes);        
            string[] aPlace = System.Text.Encoding.ASCII.GetString(bytes, 0, bytes.Length).Split('\n');

			aPlaces = new ArrayList();
			
			// The text after the final '\n' is skipped, which assumes the file ends with a
			// newline. aPlaces must already be in CStrNoCase order; nothing sorts it here.
			for(int i=0; i < aPlace.Length-1; i++)		// -1 to avoid last line
			{
				string sPlace = aPlace[i];
				// The last character is dropped unconditionally, so every kept line must end in
				// "\r" (CR LF line endings).
				sPlace = sPlace.Substring(0, sPlace.Length-1);		// strip trailing '\r 'Hex 13'
				aPlaces.Add(new CStrNoCase(sPlace));				// Add to array in case-insensitive form so that
																	// binary search can be performed
			}

			Districts = LoadDistrictCodes();
			// Must stay after the radio-button assignments above: setting rdoAll.Checked fires
			// OnPremTypeChange, which sets bParamChange, and a true flag would make the first OK
			// run a search instead of returning a selection.
			bParamChange = false;		// No changes yet
		}

		//----------------------------------------------------------------------------------------
		// OnActivate - handler for dialog activate event - move dialog to be on top of the parent
		//----------------------------------------------------------------------------------------
		private void OnActivate(object sender, System.EventArgs e)
		{
			// Left edge at the parent's horizontal centre, top a quarter of the parent's height
			// above it; e.g. parent at (100, 200) sized 800 x 400 gives (500, 100). Only the right
			// edge and top are clamped, against the primary screen.
			Point pntDlgPos;
			Rectangle rcDesktop;

			pntDlgPos = new Point(frmParent.Location.X + frmParent.Width/2,
								  frmParent.Location.Y - frmParent.Height / 4);

			// constrain to desktop
			rcDesktop = Screen.PrimaryScreen.Bounds;
			pntDlgPos.X = Math.Min(pntDlgPos.X, rcDesktop.Width - Width ); // no need to subtract 1 
			pntDlgPos.Y = Math.Max(pntDlgPos.Y, 0);

			Location = pntDlgPos;
		}

		//----------------------------------------------------------------------------------------
		// OnOK - handler for OK button (may behave differently depending on whether Options are changed
		//        in mid-search)
		//----------------------------------------------------------------------------------------
		private void OnOK(object sender, System.EventArgs e)
		{
			int nIdx;
            string sPostcode;
			int j;

			// btnOK carries no DialogResult: this handler sets it on every path, OK or Cancel to
			// close and None to keep the dialog open (where a button's DialogResult closes a modal
			// dialog before its Click handler runs, a search closed it). With no parameter change
			// since the last search, OK returns the selected postcode's premises; otherwise it runs
			// a new search.
			if(!bParamChange)
			{
				// Now we see if the user has selected one of the search results, then return the array of 
				// premises selected, or zero
				if(lstResults.Items.Count > 0)
				{
					// Get postcode from formatted selected string
					string sSelected = lstResults.GetItemText(lstResults.SelectedItem);
					// Items are "postcode\tAddress", as built by DisplayResults, so the postcode
					// is the text before the tab. DisplayResults selects row 0, so a non-empty
					// list has a selection after a search.
					nIdx = sSelected.IndexOf('\t');
					sPostcode = sSelected.Substring(0, nIdx);

					// Every aResults entry for that postcode is returned, not just one.
					aPremSelected = new ArrayList();

					// Find all premises in collection matching this postcode
					for(j=0; j < aResults.Count; j++)
					{
						CPremise prem = (CPremise)aResults[j];

						if(prem.sPostcode == sPostcode)
							aPremSelected.Add(prem);
					}
				}
				else
				{	
					// An empty list on an unchanged search ends the dialog as Cancel.
					DialogResult = DialogResult.Cancel;
					return;
				}

				DialogResult = DialogResult.OK;
				return;
			}

			// Perform the search
			aResults = new ArrayList();
			// Previous results and the premise panel are cleared before validation, so a rejected
			// search leaves the list empty.
			aResults.Clear();
			lstResults.Items.Clear();
			lblPremList.Text = "";
			sPremList = "";

			string sPremise, sOrganisation, sStreet, sLocality, sTown, sCounty, sDistrict, sSector;
			bool bOrgStart, bStreetStart;

			// 1. Check search parameters
			if(!LoadSearchParams(out sPremise, out sOrganisation, out bOrgStart, out sStreet, out bStreetStart, 
								 out sLocality, out sTown, out sCounty, out sDistrict, out sSector))
			{
				DialogResult = DialogResult.None;		// Invalid entries, stay in dialog
				return;
			}

			// Rebuild the required outcode list here - to avoid modifyting it in the body of the loop
			string sOutcodes = "";
			int nCodes = 0;
            // Return 2 means an error was met; 1 means nothing narrowed the place, with nCodes 0,
            // and the search continues.
            if(BuildOutcodeList(sTown, sCounty, sLocality, sDistrict, out sOutcodes, out nCodes) == 2)
			{
				DialogResult = DialogResult.None;		// Invalid entries, stay in dialog
				return;
			}

			// This next code is a fudge for the demo version of the DLL:
			string sCompleteOutcode = "";
			int nCompleteOutcode = 0;

			// Demo restriction: the outcode list is rebuilt from only CB1, CB2 and CB3, in that
			// fixed order, and every other outcode is dropped. Blocks are 4 characters, so "CB1 "
			// does not match "CB10". E.g. "CB1 CB4 CB2 " becomes "CB1 CB2 " with nCodes 2; a list
			// with none of them leaves nCodes 0.
			if(sOutcodes.IndexOf("CB1 ") >= 0)
			{
				sCompleteOutcode = "CB1 ";
				nCompleteOutcode ++;
			}

			if(sOutcodes.IndexOf("CB2 ") >= 0)
			{
				sCompleteOutcode = sCompleteOutcode + "CB2 ";
				nCompleteOutcode ++;
			}

			if(sOutcodes.IndexOf("CB3 ") >= 0)
			{
				sCompleteOutcode = sCompleteOutcode + "CB3 ";
				nCompleteOutcode ++;
			}

			sOutcodes = sCompleteOutcode;
			nCodes = nCompleteOutcode;

			// Without outcodes the scan covers every area code, so the user is asked first unless
			// a street-start or organisation-start index can narrow it.
			if(nCodes == 0)
			{
				if(sStreet == "" || !bStreetStart)
                {
                    if (sOrganisation == "" || !bOrgStart)
                    {
                        DialogResult change = MessageBox.Show("Searching on property only is very slow - continue?", "Address",
                                                                MessageBoxButtons.YesNo,
                                                                MessageBoxIcon.Question);

                        if (change != DialogResult.Yes)
                        {
                            DialogResult = DialogResult.None;
                            return;
                        }
                    }
				}
			}

			// bKeepSearching must be true before the first DoEvents: OnCancel reads it to decide
			// between stopping the search and closing the dialog.
			bKeepSearching = true;
			Cursor.Current = Cursors.WaitCursor;
			lblStatus.Text = "Indexing...";
			Application.DoEvents();

			// Index-assisted search possibilities
			// - locality
			// - postcode elements
			// - organisation name start
			// - street name start
			bool bIndexed = true;
			string sCandidates = "";

            // Organisation takes priority over street when both are start-matched. The index call
            // overwrites nCodes with the number of candidate postcodes, each an 8-character block
            // in sCandidates; zero candidates switch off bIndexed, so no scan runs and "No results
            // found" follows.
            if (sOrganisation != "" && bOrgStart)
            {
                frmParent.objAdr.GetOrganisationCodes(sOrganisation, sOutcodes, ref sCandidates, ref nCodes);

                if (nCodes == 0)
                    bIndexed = false;
            }
            else if (sStreet != "" && bStreetStart)
            {
                frmParent.objAdr.GetStreetCodes(sStreet, sOutcodes, ref sCandidates, ref nCodes);

                if (nCodes == 0)
                    bIndexed = false;
            }

            lblStatus.Text = "Scanning...";
			Application.DoEvents();

			if(bIndexed)
			{
                // sCandidates stays empty when neither index applies, which sends the search to
                // ScanSearch over the outcode list instead.
                if (sCandidates != "")
                {
                    progressSearch.Visible = true;
                    progressSearch.Value = 0;
                    for (int i = 0; i < nCodes; i++)
                    {
                        // Candidate i occupies characters i*8 to i*8+7, padded with spaces; e.g. i
                        // = 2 reads 16 to 23.
                        string sCandidate = sCandidates.Substring(i * 8, 8).TrimEnd();

                        // Only an exact seek (0) is examined; other candidates are skipped, and so
                        // is the cancel check for them.
                        if (frmParent.objAdr.SeekPostcode(sCandidate) == 0)
                        {
                            int nDup = 0;

                            // One postcode can span several consecutive road records; nDup is the
                            // record's position within that run. The loop keeps the first record
                            // that matches, or stops at the end of the data or when the next
                            // record no longer begins with the candidate.
                            while (true)
                            {
                                ArrayList aList = new ArrayList();

                                if (CheckPostcode(
                                    sCandidate, nDup,
                                    sPremise,
                                    sOrganisation, bOrgStart,
                                    sStreet, bStreetStart,
                                    sLocality,
                                    sTown,
                                    sCounty,
                                    sDistrict,
                                    sSector,
                                        aList))
                                {
                                    aResults.AddRange(aList);
                                    break;
                                }

                                if (!frmParent.objAdr.SkipPAFRecord())
                                    break;
                                string sRoadData = "";
                                frmParent.objAdr.GetRoadData(ref sRoadData);

                                if (sCandidate != sRoadData.Substring(0, sCandidate.Length))
                                    break;

                                nDup++;
                            }

                            // Rounded percentage of candidates finished before this one; e.g. i =
                            // 3 of 8 gives 38. It stays below 100 because i < nCodes.
                            int nProgress = (int)(((double)i / nCodes) * 100 + 0.5);
                            progressSearch.Value = nProgress;
                            MonitorCancel();

                            if (!bKeepSearching)
                                // User has pressed cancel button
								break;

                            Application.DoEvents();
                        }
                    }

                    progressSearch.Visible = false;
                }
                else
                {
                    ScanSearch(sOutcodes, nCodes,
                                sPremise,
                                sOrganisation, bOrgStart,
                                sStreet, bStreetStart,
                                sLocality,
                                sTown,
                                sCounty,
                                sDistrict,
                                sSector,
                                aResults);
                }

				// Show results in list
				DisplayResults(aResults);
			}

			Cursor.Current = Cursors.Default;
			lblStatus.Text = "Ready";
			bKeepSearching = false;

			if(aResults.Count == 0)
				MessageBox.Show("No results found", "Address", MessageBoxButtons.OK, MessageBoxIcon.Information);

			// Results now correspond to the current fields, so the next OK with nothing changed
			// returns the selection.
			bParamChange = false;
			DialogResult = DialogResult.None;		// Stay in dialog
		}	// OnOK

		//----------------------------------------------------------------------------------------
		// LoadSearchParams
		//----------------------------------------------------------------------------------------
        private bool LoadSearchParams(out string sPremise, out string sOrganisation, out bool bOrgStart,
                                        out string sStreet, out bool bStreetStart,
                                        out string sLocality, out string sTown, out string sCounty, out string sDistrict, out string sSector)
		{
			// Out parameters must be assigned on every return path; the early returns below rely
			// on these defaults.
			sPremise = ""; sOrganisation = ""; bOrgStart = true;
			sStreet = ""; bStreetStart = true;
			sLocality = ""; sTown = ""; sCounty = ""; sDistrict = ""; sSector = "";

			sPremise = edtPremise.Text;
			sOrganisation = edtOrganisation.Text;
			bOrgStart = chkOrgStart.Checked;
			sStreet = edtStreet.Text;
			bStreetStart = chkStreetStart.Checked;

			// Use place name drop down list to decide Locality, Town and County:
			LoadPlaceData(out sLocality, out sTown, out sCounty);
			// LoadPlaceData's result is ignored: an empty or unknown place simply leaves locality,
			// town and county empty.
			if(!LoadPCDElements(out sDistrict, out sSector))
				return false;

			// Validate
			if( (sOrganisation != "") && rdoResid.Checked)
			{
				MessageBox.Show("Organisation name not valid in Residential-only searches",
								 "Address", MessageBoxButtons.OK, MessageBoxIcon.Stop);
				return false;
			}

			// No message is shown here, so an empty form makes OK do nothing.
			if(sPremise == "" && sOrganisation == "" && sStreet == "" && 
			   sDistrict == "" && sTown == "" && sCounty == "")
			{
				return false;		// None of the search fields have been filled in, so no result
			}

			// FOR DEMO VERSION ONLY
			// This restricts input to Post Town names and Area Codes in the CB sector plus the sort
			if(sTown != "CAMBRIDGE" && sDistrict != "CB1" && sDistrict != "CB2"	&& sDistrict != "CB3")
			{
				// Reached unless the town is exactly "CAMBRIDGE" (LoadPlaceData only takes
				// all-caps town names) or the outward code is exactly CB1, CB2 or CB3; edtOutcode
				// forces upper case.
				MessageBox.Show("Post Town name must be CAMBRIDGE in this demonstration version",
								 "Address", MessageBoxButtons.OK, MessageBoxIcon.Stop);
				return false;
			}

			return true;
		}

		//----------------------------------------------------------------------------------------
		// DisplayResults
		//----------------------------------------------------------------------------------------
		private void DisplayResults(ArrayList aResults)
		{
			// Remove duplicates from the aResults array, and format them correctly i.e. this code
			// ensures that only 1 line is reported per postcode and that this line displays a valid record

			if(aResults.Count == 0)
				return;

			
			lstResults.UseCustomTabOffsets = true;
			int[] nOffsets = new int[1];
			nOffsets[0] = 22;
			lstResults.CustomTabOffsets.AddRange(nOffsets);
			


			// Relies on aResults holding each postcode's entries next to each other; only the
			// previous row's postcode is compared.
			string sPrevPostcode = "";

			for(int i=0; i < aResults.Count; i++)
			{
				CPremise result = (CPremise)aResults[i];
                string sPostcode = result.sPostcode;

				if(sPostcode == sPrevPostcode)
					continue;

				// Process a copy of result to avoid changing contents of aResult members:
				CPremise prem2 = result.Clone();

				prem2.nPremRecPos = -1;		// to avoid premise name being added

                // Strip off trailing locality information:
                string sAddress = "";
				prem2.LoadAddress(out sAddress);

				// Assumes LoadAddress output holds at least one ';'; everything from the last ';'
				// on is dropped.
				int nLastDelim = sAddress.LastIndexOf(';');
				sAddress = sPostcode + '\t' + sAddress.Substring(0, nLastDelim);

				lstResults.Items.Add(sAddress);
				sPrevPostcode = sPostcode;
			}

			// Selecting the first row fires OnSelectResult, which fills the premises panel, and
			// gives OnOK a selection.
			lstResults.SelectedIndex = 0;
		}	// DisplayResults

		//----------------------------------------------------------------------------------------
		// LoadPlaceData
		//----------------------------------------------------------------------------------------
		private bool LoadPlaceData(out string sLocality, out string sPostTown, out string sCounty)
		{
			sLocality = ""; sPostTown = ""; sCounty = "";

			string sPlace = cmbTown.Text;
			if(sPlace == null)
				return false;
			if(sPlace == "")
				return false;

			// Binary search for place name in list - sorted alphabetically
			int nIdx = aPlaces.BinarySearch(new CStrNoCase(sPlace));
			if(nIdx < 0)
			{
				// Not found the exact string, but maybe this is part of a Town in the list (User may have typed simple 'Cambridge'
				// to find 'Cambridge,Cambridgeshire,(Cambridge)'
				string[] aPlaceMatch = LoadMatchingPlaces(sPlace, 10);
				if(aPlaceMatch==null || aPlaceMatch.Length==0)
				{
					cmbTown.Text = "";
					return false;
				}
				sPlace = aPlaceMatch[0];	// Select first matching string!
			}
			else
				sPlace = ((CStrNoCase)aPlaces[nIdx]).sValue;

			// Replace place with matched string
			cmbTown.Text = sPlace;

			// sPlace = '<Locality,>town[,County]'
			string[] components = sPlace.Split(',');

			// cmbTown.Text now holds the matched string; setting it ran OnTownTextChange, which
			// reloads the drop-down and sets bParamChange. Formats by component count: "TOWN" or
			// "County"; "TOWN,County" or "Locality,TOWN"; "Locality,TOWN,County". A post town is
			// recognised only by being entirely upper case.
			switch(components.Length)
			{
				case 1:
					string sNamedTown = components[0];
					// If ALL-CAPS, it's a Townname else a county name
					if(sNamedTown.ToUpper() == sNamedTown)
						sPostTown = sNamedTown; 
					else
                        sCounty = sNamedTown;
                    break;

				case 2:
					string sName = components[0];
					// If ALL_CAPS, then 'sName' is a town, elsewhere it's a locality
					if(sName.ToUpper() == sName)	
					{
						sPostTown = sName;
						sCounty = components[1];
					}
					else
					{
						sLocality = sName;
						sPostTown = components[1];
					}

					break;

				case 3:
					sLocality = components[0];
					sPostTown = components[1];
					sCounty = components[2];
					break;

				// Four or more components return false with all outputs empty.
				default:
					return false;
			}

			// Correct county data if not supplied by a user (using default for this town/loc)
			if(sCounty == "")
				sCounty = GetDefaultCounty(cmbTown.Text);

			return true;
		}	// LoadPlaceData

		//----------------------------------------------------------------------------------------
		// LoadPCDElements
		//----------------------------------------------------------------------------------------
		private bool LoadPCDElements(out string sDistrict, out string sSector)
		{
			// edtOutcode forces upper case and takes up to 4 characters; the sector box takes one.
			sDistrict = edtOutcode.Text;
			sSector = edtSectorCode.Text;

			if(sDistrict == "" && sSector == "")
				return true;

			if((sDistrict == "") && (sSector != ""))
			{
				MessageBox.Show("Sector may not be supplied without an Outward code",
								 "Address", MessageBoxButtons.OK, MessageBoxIcon.Stop);
				return false;
			}

			bool bOutcodeIsArea;
			// Area letters are one or two, decided by the second character: "CB1" gives 2, "B12"
			// gives 1, "C" gives 1.
			int nAreaCodeLen = 	sDistrict.Length == 1 ? 1 :
								Char.IsLetter(sDistrict[1]) ?  2 : 1;

			// True only when the entry is nothing but area letters, e.g. "CB"; a sector needs a
			// full outward code such as "CB1".
			bOutcodeIsArea = nAreaCodeLen == sDistrict.Length;

			if(bOutcodeIsArea)
			{
				if(sSector != "")
				{
					MessageBox.Show("Sector may not be supplied without the full Outward code",
									 "Address", MessageBoxButtons.OK, MessageBoxIcon.Stop);
					return false;
				}
			}

			// Check validity
			string sPostcode = sDistrict;
			// With a sector, a probe postcode is built, e.g. "CB1" and "2" give "CB1 2AA";
			// otherwise the outward code alone is sought. Results 0 and 1 are accepted; 2 or more
			// are reported as invalid.
			if(!bOutcodeIsArea && (sSector != ""))
				sPostcode = sPostcode + ' ' + sSector + "AA";

			int nRet = frmParent.objAdr.SeekPostcode(sPostcode);
			if(nRet >= 2)
			{
				MessageBox.Show("Postcode elements not valid",
								 "Address", MessageBoxButtons.OK, MessageBoxIcon.Stop);
				return false;
			}

			return true;
		}	// LoadPCDElements

		//----------------------------------------------------------------------------------------
		// BuildOutcodeList
		// - create a string for the given Town/Locality/County/Outcode, containing as many 4-byte
		//   blocks as there are outcodes. NB Area codes are padded out to 4 bytes with spaces for
		//   use in SEO file lookup.
		//----------------------------------------------------------------------------------------
        private int BuildOutcodeList(
            string sPostTown, string sCounty, string sLocality, string sDistrict,
			out string sOutcodes, out int nCodes)
            
		{
			// Returns 0 with nCodes > 0 on success, 1 when nothing constrains the outcodes, and 2
			// on failure. sOutcodes holds nCodes blocks of 4 characters.
			sOutcodes = "";
			nCodes = 0;

			if(sPostTown == "" && sCounty == "" && sLocality == "" && sDistrict == "")
				return 1;

			if(sPostTown != "" || sCounty != "" || sLocality != "")
			{
				// Get town/locality/county outcodes if applicable
				if(sPostTown != "")
				{
					// Town and county are passed joined by ';', e.g. "CAMBRIDGE;County".
					string sTownAll = sPostTown;
					if(sCounty != "")
						sTownAll = sTownAll + ';' + sCounty;

					if(frmParent.objAdr.GetTownCodes(sTownAll, ref sOutcodes, ref nCodes) != 0)
                    {
						return 2;
                    }
				}

				if(sLocality != "")
				{
					// Find outcodes which match Location record and previous list from Town's outcodes
					string sTownOutcodes = sOutcodes;

					// The locality list replaces the town's list; the town's outcodes are passed
					// in to narrow it.
					sOutcodes = ""; nCodes = 0;

					if(frmParent.objAdr.GetLocalityCodes(sLocality, sTownOutcodes, ref sOutcodes, ref nCodes) != 0)
                    {
						return 2;
                    }
				}

				// The county list is used only when it is the sole place constraint.
				if(sCounty != "" && sPostTown == "" && sLocality == "")
				{
					sOutcodes = ""; nCodes = 0;
					
					if(frmParent.objAdr.GetCountyCodes(sCounty, ref sOutcodes, ref nCodes) != 0)
                    {
						return 2;
                    }
				}

			}

			if(sDistrict != "")
			{
                // Need to form right type of outcode - denote whether Area, 
				// District, or Sectoral-Unit by padding out the string with spaces
				string sOutCode;
				// A full outward code is padded to a 4-character block, e.g. "CB1" to "CB1 "; bare
				// area letters stay short so IndexOf below finds any block that begins with them,
				// e.g. "CB" inside "CB1 ".
				int nAreaCodeLen = 	sDistrict.Length == 1 ? 1 :
									Char.IsLetter(sDistrict[1]) ?  2 : 1;

				// It's safest to switch between a 1 or 2 byte code here
				if(nAreaCodeLen < sDistrict.Length)
				{
					sOutCode = sDistrict.PadRight(4, ' '); sDistrict = sOutCode;
				}
				else
					sOutCode = sDistrict;

				if(sOutcodes != "")
				{
					// Check to see if district is in Town locality list
					if(sOutcodes.IndexOf(sOutCode) < 0)
					{
						MessageBox.Show("Place name not compatible with given postcode element", 
										 "Address", MessageBoxButtons.OK, MessageBoxIcon.Stop);
						return 2;
					}
				}
				else
				{
					// Just the district was input, so
					sOutcodes = sDistrict.PadRight(4, ' ');
					// Bare area letters given alone are padded too, e.g. "CB" becomes "CB  ".
					nCodes = 1;
				}
			}

			// A place whose lookups succeed but yield no codes, with no district, also ends here
			// with 1.
			if(nCodes <= 0)
				return 1;

			return 0;
		}	// BuildOutcodeList

		//----------------------------------------------------------------------------------------
		// SortOutcodes
		//----------------------------------------------------------------------------------------
		private string SortOutcodes(string sOutcodes, int nCodes)
{
			// Requires sOutcodes to hold at least nCodes 4-character blocks.
			string sSorted = sOutcodes;

			if(nCodes <= 1)
				return sSorted;

			// Split into an array of 4-byte strings for sorting
			string[] sArray = new string[nCodes];

			for(int i=0; i < nCodes; i++)
				sArray[i] = sOutcodes.Substring(i*4, 4);

			// Sort pairwise per ordering in PCD
			for(int i=0; i < nCodes-1; i++)
			{
				// Exchange sort in the PAF's CompareCode order, with O(n²) calls; e.g. "CB3 " and
				// "CB1 " swap when CompareCode ranks CB1 first.
				for(int j=i+1; j < nCodes; j++)
				{
					int n = frmParent.objAdr.CompareCode(sArray[i], sArray[j]);				
					if(n > 0)
					{
						string sTemp = sArray[i];
						sArray[i] = sArray[j];
						sArray[j] = sTemp;
					}
				}
			}

			// Recombine to a single string:
			sSorted = "";
			for(int i=0; i < nCodes; i++)
				sSorted += sArray[i];

			return sSorted;
		}	// SortOutcodes

		//----------------------------------------------------------------------------------------
		// ScanSearch - perform search over the whole (required) relevant part of the PAF
		//----------------------------------------------------------------------------------------
        private void ScanSearch(
            string sOutcodes, int nCodes,
			string sPremName, 
			string sOrg, bool bOrgStart, 
			string sStreet, bool bStreetStart, 
			string sLocality,
            string sTown, 
			string sCounty, string sDistrict, string sSector, 
			ArrayList aResults)
		{
			// aResults is the caller's list (OnOK passes its field), so its contents are replaced.
			aResults.Clear();

			// Scan through the sorted outcode list until we've reached the end (no. So they Stop!)
			if(nCodes == 0)
			{
				// Include all outcodes (possible long search) because Town, Locality and District Outcode are all unspecified
				sOutcodes = "";
				// With no outcodes, every area code AreaCode reports is scanned, each padded to 4
				// characters; the loop stops at the first index AreaCode rejects.
				string sArea = "";

				while(frmParent.AreaCode(nCodes, out sArea))
				{
					sOutcodes += sArea.PadRight(4, ' ');
					nCodes ++;
				}
			}
			else
			{
				sOutcodes = SortOutcodes(sOutcodes, nCodes);
			}

			progressSearch.Visible = true;
			progressSearch.Value = 0;

			// Look now at all areas possible and examine each district and postcode in the list		
			for(int i=0; i < nCodes; i++)
			{
				// The bug here was because Areas were always padded to 4 bytes - now fixed
				string sOutCode = sOutcodes.Substring(i*4, 4).TrimEnd();
				// Trimmed blocks are "CB1" for an outward code or "CB" for area letters.

				bool bAreaCode = false;
				if(sOutCode.Length == 1)
					bAreaCode = true;
				else if(sOutCode.Length == 2)
					bAreaCode = Char.IsLetter(sOutCode[1]);

				// Go to first member of this area code
				int nDup = 0;
                
				// Positions at the first road record of the outcode; the result is not checked,
				// and the loop below stops on the first record outside it.
				frmParent.objAdr.SeekPostcode(sOutCode);

				// Loop through the area code and select those entries which match locality, county, sector
				do
				{
					string sRoad = "";
					frmParent.objAdr.GetRoadData(ref sRoad);

					// Parse the road data for the area code - RoadName records are ordered by postcode
					int nComma = sRoad.IndexOf(',');
					// Road data starts with the postcode, up to the first comma.
					string sRoadPostcode = sRoad.Substring(0, nComma);				

					// The loop ends at the first record whose area letters, or whose outward code
					// (postcode minus its last 4 characters, e.g. "CB1 2AA" gives "CB1"), differ
					// from the block. This relies on records being ordered by postcode.
					int nRoadPostcodeLen = Char.IsLetter(sRoadPostcode[1]) ? 2 : 1;
					if(bAreaCode)
					{
						if(sOutCode != sRoadPostcode.Substring(0, nRoadPostcodeLen))
							break;
					}
					else
					{
						// Compare the outward code part of the postcode only
						if(sOutCode != sRoadPostcode.Substring(0, sRoadPostcode.Length - 4))
							break;
					}

					// Get the rest of the data for this road record
					ArrayList aCheck = new ArrayList();
					if(CheckPostcode(
						sRoadPostcode, nDup, 
						sPremName,
						sOrg, bOrgStart,
						sStreet, bStreetStart,
						sLocality,
						sTown, sCounty,
						sDistrict, sSector, aCheck))
					{
						aResults.AddRange(aCheck);
					}

					// Skip to next record or exit 
					if(!frmParent.objAdr.SkipPAFRecord())
						break;

					// Check to see if in same postcode
					frmParent.objAdr.GetRoadData(ref sRoad);
					// nDup counts records within one postcode and restarts at 0 on a new one; the
					// prefix comparison needs the next road data to be at least as long as the
					// previous postcode.
					if(sRoadPostcode != sRoad.Substring(0, sRoadPostcode.Length))
					{
						nDup = 0;	// This is a new postcode entirely
					}
					else
						nDup ++;

					if(nCodes == 1)
						DistrictRank(sRoadPostcode);
	
					// Progress is per outcode, not per record: block 0 of 3 shows 33, the last
					// block 100.
					progressSearch.Value = (i+1) * 100 / nCodes;

					// DoEvents lets a Cancel click reach OnCancel; MonitorCancel also catches a
					// held left button over Cancel. Either clears bKeepSearching, which ends this
					// loop and then the outer one.
					Application.DoEvents();
					MonitorCancel();

				} while(bKeepSearching);		// loop as in while loop - end it if a search cancel message is found

				if(!bKeepSearching)
					break;
			
			}	// next outcode
			
			// reset for next search
			progressSearch.Visible = false;

		}	// ScanSearch


		//----------------------------------------------------------------------------------------
		// MonitorCancel - for setting the keepsearching flag
		//----------------------------------------------------------------------------------------
		private void MonitorCancel()
		{
            // If cancel button is hovered-on, set keepsearching to false
            Rectangle rcButton = new Rectangle(btnCancel.Location, btnCancel.Size);
		    // btnCancel sits directly on the form, so its Location and the converted cursor share
		    // the form's client coordinates.
		    Point pntCursor = this.PointToClient(Cursor.Position);
		    if(rcButton.Contains(pntCursor))
		    {
			    Cursor.Current = Cursors.Arrow;

			    // This takes care of the mouse down remaining over the cancel button
			    if(MouseButtons == MouseButtons.Left)
			    {
				    // Polling the button state stops the search while the button is still down,
				    // without waiting for its Click.
				    bKeepSearching= false;
				    return;
			    }
		    }
		    else
			    Cursor.Current = Cursors.WaitCursor;
		}	// MonitorCancel

		//----------------------------------------------------------------------------------------
		// CheckPostcode - check postcode for values of the data we are matching
		//----------------------------------------------------------------------------------------
        private bool CheckPostcode(
            string sPostcode, int nDup, 
			string sPremName,
			string sOrg, bool bOrgStart,
			string sStreet, bool bStreetStart,
			string sLocality,
			string sTown, string sCounty, 		// 'County' here is strictly Post County
			string sDistrict, string sSector,
			ArrayList aResults)
		{
			// Returns true when the postcode passes the postcode, street and place filters, even
			// if no premise matched; aResults then stays empty.
			aResults.Clear();

			// 1. Check for match from sDistricts/sSector
			string sRoad = "";
			string sTemp = "";

			if(sDistrict != "")
			{
				if(!CheckPostcodeElements(sPostcode, sDistrict, sSector))
					return false;
			}

			// Ignore 'BFPO' postcodes as they do not contain roads/premises data
			if(sPostcode.Substring(0, 2) == "BF")
			{
				// If the user is searching for a BFPO Postcode, then don't allow them to
				// search for other than district name (since the answer to these other searches
				// is basically hard-coded):
				if(sDistrict == "")
					return false;

				// Postcodes starting "BF" match only when a postcode element is given and every
				// other field is empty.
				if(sPremName != "" || sOrg != "" || sStreet != "" || sLocality != "" || sTown != "" || sCounty != "")
					return false;
			}
			
			// 2. Check for street match
			frmParent.objAdr.GetRoadData(ref sRoad);
			// Road fields used: [1] large organisation name, [3] and [4] street names, [5] and [6]
			// localities. A locality must equal one of the two exactly, case included.
			string[] aRoadData = sRoad.Split(',');
			string sLargeOrgName = aRoadData[1];

			if(sStreet != "")
			{
				sStreet = sStreet.ToUpper();
				int nStreetLength = sStreet.Length;
				bool bFound = false;

				// Matches on street or thoroughfare are OK
				if(nStreetLength <= aRoadData[3].Length)
				{
					string sRoadname1 = aRoadData[3].ToUpper();
					// A prefix match is always accepted; with bStreetStart false the text may also
					// occur anywhere, e.g. "HILL" then matches "CHURCHILL ROAD". A search longer
					// than a name never matches that name.
					if(sStreet == sRoadname1.Substring(0, nStreetLength))
						bFound = true;

					if(!bStreetStart && sRoadname1.IndexOf(sStreet) >= 0)
						bFound = true;
				}

				if(!bFound && nStreetLength <= aRoadData[4].Length)
				{
					string sRoadname2 = aRoadData[4].ToUpper();
					if(sStreet == sRoadname2.Substring(0, nStreetLength))
						bFound = true;

					if(!bStreetStart && sRoadname2.IndexOf(sStreet) >= 0)
						bFound = true;
				}

				if(!bFound)
					return false;
			}

			// 3.Check for locality match
			if(sLocality != "" && sLocality != aRoadData[5] && sLocality != aRoadData[6])
				return false;

			// 4.Check for town match - uses collection of attributes of one town with the same Postcode District Code
			if(sTown != "")
			{
				// Area data is fetched once and reused for the county test; field 0 is the town,
				// compared case-insensitively.
				frmParent.objAdr.GetAreaData(ref sTemp);
				string[] aPlaceData = sTemp.Split(',');

				if(sTown.ToUpper() != aPlaceData[0].ToUpper())
					return false;
			}

			// 5. Check for county match
			if(sCounty != "")
			{
				if(sTemp == "")
					frmParent.objAdr.GetAreaData(ref sTemp);

				// A bracketed county is unwrapped, e.g. "(Shire)" to "Shire", then compared
				// case-sensitively.
				string sRecordCounty = sTemp.Split(',')[1];

				// Correct for bracketed 'outside post county'
				if(sRecordCounty[0] == '(')
					sRecordCounty = sRecordCounty.Substring(1, sRecordCounty.Length-2);

				if(sCounty != sRecordCounty)
					return false;
			}

			ArrayList aPremDataR = new ArrayList();
			ArrayList aPremDataNR = new ArrayList();

			// Without premise data, or for a "BF" postcode, one entry with category ' ' and
			// position -1 stands for the whole postcode.
			if(frmParent.bPremData && sPostcode.Substring(0, 2) != "BF")
			{
				CheckPremises(sPostcode, nDup, 
								sLargeOrgName,
								sPremName, sOrg, bOrgStart, 
								aPremDataR, aPremDataNR);
			}
			else
			{
				// Just add the unformatted postcode information: 
				aResults.Add(new CPremise(sPostcode, nDup, ' ', -1));
			}

			// return all valid premises if search by Org or Premise Number performed
			aResults.AddRange(aPremDataR);
			aResults.AddRange(aPremDataNR);

			return true;
		}	// CheckPostcode

		//----------------------------------------------------------------------------------------
		// CheckPremises - loads premise data and checks against match parameters, and loads results
		//				   into collections
		//----------------------------------------------------------------------------------------
        private bool CheckPremises(
                string sPostcode, int nDup,
				string sLargeOrgName,
				string sPremName, 
				string sOrg, bool bOrgStart, 
				ArrayList aPremDataR, ArrayList aPremDataNR)
		{
			// Residential data is loaded only for All or Residential and only when no organisation
			// is given; commercial data only for All or Commercial. An unloaded list stays empty
			// and yields no matches.
			string sPremRes = ""; 
			string sPremNonRes = ""; 

			// Residential premises
			if(rdoAll.Checked || rdoResid.Checked)
			{
				// Load these if no orgnisation specified and not looking for a large organisation match
				if(sOrg == "")
					frmParent.objAdr.GetPremiseData(true, ref sPremRes);
			}

			// Non-residential premises
			if(rdoAll.Checked || rdoComm.Checked)	
				frmParent.objAdr.GetPremiseData(false, ref sPremNonRes);

			// A match on the road record's large organisation name is a single 'L' entry at
			// position 0; otherwise non-residential premises are listed by position.
			ArrayList aLargeOrgVals = new ArrayList();

			// 'Large' (Org) organisation search. Can be combined with Premise Number
			if(sOrg != "")
				LoadOrganisationMatches(sPostcode, sOrg, bOrgStart, sPremNonRes, sLargeOrgName, aLargeOrgVals);

			// 'Premise Number' search - may match 'Large' (Organisation), in which case it returns the union
			if(sPremName != "")
			{
				// Look at both sets of data (residential and non-residential)
				// the following two functions add to the contents of the 'results' collections
				LoadPremiseMatches(sPostcode, sPremName, sPremRes, aPremDataR);
				LoadPremiseMatches(sPostcode, sPremName, sPremNonRes, aPremDataNR);

				// If a 'Large' (Organisation) search is also being performed, this step adds to 'results'
				// only those members of aLargeOrgVals not already added:
				if(sOrg != "")
				{
					// With both premise and organisation given, only non-residential premise
					// matches whose position also appears among organisation matches are kept;
					// residential matches stay empty because no residential data was loaded.
					// Clearing aLargeOrgVals afterwards keeps the append at the end from adding
					// them again.
					for(int i=aPremDataNR.Count-1; i>=0; i--)
					{
						CPremise prem1 = (CPremise)aPremDataNR[i];
						bool bFound = false;

						for(int j=0; j < aLargeOrgVals.Count; j++)
						{
							CPremise prem2 = (CPremise)aLargeOrgVals[j];

							if(prem1.nPremRecPos == prem2.nPremRecPos)
							{
								bFound = true; 
								break;
							}
						}

						if(!bFound)
							aPremDataNR.RemoveAt(i);
					}

					aLargeOrgVals.Clear();

				}	// Org search
			}
			else if(sOrg == "")
			{
				// There are no matching criteria other than place name search, so add all premises
				// in the current postcode to the results array - this is quite involved because
				// it requires creating a new object within the results array for each premise:

				// Residential premises:
				if(sPremRes != "")
				{
					// With place or postcode criteria only, every premise is listed; LoadPremise
					// returns false past the last record.
					int nPremRec = 0;
					string sPremData = "";

                    while (frmParent.objAdr.LoadPremise(sPremRes, nPremRec, ref sPremData))
                    {
                        aPremDataR.Add(new CPremise(sPostcode, nDup, 'R', nPremRec));
                        nPremRec++;
					}
				}

				// Non-residential premises:
				if(sPremNonRes != "")
				{
					int nPremRec = 0;
					string sPremData = "";

					while(frmParent.objAdr.LoadPremise(sPremNonRes, nPremRec, ref sPremData))
					{
						aPremDataNR.Add(new CPremise(sPostcode, nDup, 'N', nPremRec));
						nPremRec++;
					}
				}

			}	// Place name search
			
			// Organisation-only matches are appended to the non-residential list.
			aPremDataNR.AddRange(aLargeOrgVals);
			return true;
		}	// CheckPremises

		//----------------------------------------------------------------------------------------
		// CheckPostcodeElements
		//----------------------------------------------------------------------------------------
		private bool CheckPostcodeElements(string sPostcode, string sOutcode, string sSector)
		{
			if(sSector != "")
			{
				// The sector is the third character from the end, e.g. "CB1 2AA" gives "2".
				if(sPostcode.Substring(sPostcode.Length-3, 1) != sSector)
					return false;
			}

			bool bOutcodeIsArea = false;

			if(sOutcode.Length == 1)
				bOutcodeIsArea = true;
			else if(sOutcode.Length == 2)
				bOutcodeIsArea = Char.IsLetter(sOutcode[1]);

			int nAreaCodeLen = 	Char.IsLetter(sPostcode[1]) ?  2 : 1;

			if(bOutcodeIsArea)
			{
				// The length check stops area "C" from matching postcodes in "CB".
				if(sOutcode.Length != nAreaCodeLen)
					return false;

				if(sPostcode.Substring(0, nAreaCodeLen) != sOutcode)
					return false;
			}
			else
			{
				// The outward code is the postcode minus its last 4 characters (space and inward
				// part).
				if(sPostcode.Substring(0, sPostcode.Length - 4) != sOutcode)
					return false;
			}

			return true;
		}	// CheckPostcodElements

        // ----------------------------------------------------------------------------
        // LoadPremiseMatches - premise name search
        // ----------------------------------------------------------------------------
		private bool LoadPremiseMatches(string sPostcode, string sPremName, string sPremRec, ArrayList aResults)
		{
			// Much of this code is duplicated in LoadOrganisationMatch, but presenting
			// the code comparisons in one place seemed wiser than over two functions
			if(sPremName == "")
				return false;

			int nLen = sPremName.Length;
			// A dash after the first character marks a range, e.g. "3-5".
			bool bDashFormat = (sPremName.IndexOf('-') > 0);

			if(sPremRec == "")
				return false;

			string[] aPremFields = sPremRec.Split(',');
			// Premise records are comma-separated: the first character of field 1 is the category
			// stored with each match, field 4 holds main numbers and field 5 organisation numbers,
			// each list ';'-separated.
			char cPremCategory = aPremFields[1][0];

			bool bIsNumeric = true;		// Check if the premise name is a numeric string
			for(int i=0; i < nLen; i++)
			{
				if(!Char.IsNumber(sPremName[i]))
				{
					bIsNumeric = false; 
					break;
				}
			}

			// Create the data for the search - also fodder for the Org search
			string sFlatNo = "";
			string sRangeEnd = "";
			string	sBldgName = "";

			// Numeric input is not parsed, so its flat number and building name stay empty and it
			// matches by prefix or against a record's parsed numbers.
			if(!bIsNumeric)
			{
				// Parse data for 'word' style comparisons
				if(!ParsePremiseName(sPremName, out sFlatNo, out sRangeEnd, out sBldgName))
					return false;

				// Check to see if the Building Name is present - if name is not found we can save work by exiting
				if(sBldgName != "" && sPremRec.ToUpper().IndexOf(sBldgName) < 0)
					return false;
			}

			aResults.Clear();
            string[] sMainNum = aPremFields[4].Split(';');
            
			// MAIN number matches - must match starting position
			for(int i=0; i < sMainNum.Length; i++)
			{
				string sRecName = sMainNum[i];
				bool bSearchMatch = false;

				// Case-insensitive prefix test of the input's length: "1" matches "1", "12" and
				// "1A"; a record shorter than the input never matches.
				if(String.Compare(sPremName, 0, sRecName, 0, nLen, true) == 0)
					bSearchMatch = true;

				if(!bSearchMatch)
				{
					// A stored range matches either end exactly: "12-14" matches "12" or "14" but
					// not "13".
					int nDash = sRecName.IndexOf('-');
					if(nDash > 0)
					{
						string sRecRangeStart = sRecName.Substring(0, nDash);
						string sRecRangeEnd = sRecName.Substring(nDash+1);

						if(sPremName == sRecRangeStart || sPremName == sRecRangeEnd)
							bSearchMatch = true;
					}
				}

				if(bSearchMatch)
					aResults.Add(new CPremise(sPostcode, 0, cPremCategory, i));
			}

			// ORGANISATION number match - must occur in string
			string[] sOrgNum = aPremFields[5].Split(';');
			for(int idx2=0; idx2 < sOrgNum.Length; idx2++)
			{
				string sRec2 = sOrgNum[idx2];
				int nLen2 = sRec2.Length;

				bool bSearchMatch = false;

				// Match on raw string first
				if(nLen2 >= nLen)
				{
					if(String.Compare(sPremName, 0, sRec2, 0, nLen, true) == 0)
						bSearchMatch = true;
				}

				// Then try to parse it
				string sFlatNo2, sRangeEnd2, sBldgName2;	// flatnum, rangeend, bldgname

				if(ParsePremiseName(sRec2, out sFlatNo2, out sRangeEnd2, out sBldgName2))
				{
					if(sBldgName != "")
					{
						// Match building name
						if(sFlatNo == "")
						{
							if(sBldgName == sBldgName2)
								bSearchMatch = true;
						}
						else
						{
							if(sBldgName == sBldgName2 && (sFlatNo == sFlatNo2 || sFlatNo == sRangeEnd2))
								bSearchMatch = true;
						}
					}
					else
					{
						// Match residence numbers
						if(sPremName == sFlatNo2 || sPremName == sRangeEnd2)
							bSearchMatch = true;
							
						if(sFlatNo != "")
						{
							// && binds before ||: without a dash the flat numbers must agree; with
							// a dash both flat number and range end must agree, e.g. "3-5" matches
							// a record parsed as 3 and 5.
							if(!bDashFormat && sFlatNo == sFlatNo2 || bDashFormat && sFlatNo == sFlatNo2 && sRangeEnd == sRangeEnd2)
								bSearchMatch = true;
						}
					}

					if(bSearchMatch)
					{
						// we have to make sure we're not adding a residential and non-residential premise entry 
						// with the same record number, because the premise data is identical
						bool bFound = false;
						for(int j=0; j < aResults.Count; j++)
						{
							if(((CPremise)aResults[j]).nPremRecPos == idx2)
							{
								bFound = true;
								break;
							}
						}

						if(!bFound)
							aResults.Add(new CPremise(sPostcode, 0, cPremCategory, idx2));
					}
				}
			}

			if(aResults.Count > 0)
				return true;
			else
				return false;

		}	// LoadPremiseMatches

		//----------------------------------------------------------------------------------------
		// LoadOrganisationMatches - search on large organisation name and personal name
		//----------------------------------------------------------------------------------------
        private bool LoadOrganisationMatches(
				string sPostcode, string sOrg, bool bChkStart,
				string sPremRec, string sLargeOrg, ArrayList aResults)
		{
			bool bFound = true;
			sOrg = sOrg.ToUpper();
			int nLen = sOrg.Length;

			aResults.Clear();

			// Check for Large organisation
			if(sLargeOrg != "")
			{
				// A large organisation name on the road record takes precedence; the premise name
				// list is then not examined. Both sides are compared in upper case.
				if(sLargeOrg.Length < nLen)
					bFound = false;
				else
				{
					sLargeOrg = sLargeOrg.ToUpper();
					if(bChkStart)
					{
						if(sOrg != sLargeOrg.Substring(0, nLen))
							bFound = false;
					}
					else
					{
						if(sLargeOrg.IndexOf(sOrg) < 0)
							bFound = false;
					}
				}
				
				if(bFound)
				{
					aResults.Add(new CPremise(sPostcode, 0, 'L', 0));
				}
			}
			else if(sPremRec != "")
			{
				// Field 2 of the non-residential record holds ';'-separated premise names.
				string[] aPremFields = sPremRec.Split(',');
				string[] aPremList = aPremFields[2].Split(';');
				bool bSearchMatch = false;

				//Check for Non-residential premise name
				for(int i=0; i < aPremList.Length; i++)
				{
					string sRec = aPremList[i];
					sRec = sRec.ToUpper();
					int nLen2 = sRec.Length;

					if(nLen2 >= nLen)
					{
						if(bChkStart)
							bSearchMatch = (sOrg == sRec.Substring(0, nLen));
						else
							bSearchMatch = sRec.IndexOf(sOrg) >= 0;

						if(bSearchMatch)
							aResults.Add(new CPremise(sPostcode, 0, 'N', i));
					}
				}
			}
			else
				bFound = false;

			return aResults.Count > 0;
		}	// LoadOrganisationMatches

		//----------------------------------------------------------------------------------------
		// ParsePremiseName
		//----------------------------------------------------------------------------------------
		private bool ParsePremiseName(
                        string sInput,
						out string sFlatNo, out string sRangeEnd, out string sBldgName)
		{
			sFlatNo = "";
			sRangeEnd = "";
			sBldgName = "";

			ArrayList aToken = new ArrayList();
			aToken.Clear();

			int nTokens = LoadTokens(sInput, aToken);

			if(nTokens < 1)
				return false;

			int nToken = 0;
			string sTok = ((string)aToken[0]).ToUpper();		// Don't care about case for this
			// "FLAT 3 ROSE COURT" gives flat "3" and building "ROSE COURT"; "12-14 HIGH HOUSE"
			// gives flat "12", range end "14", building "HIGH HOUSE". A keyword needs a following
			// token, so "FLAT" alone fails.
			bool bRangeKeyword =	sTok=="FLAT" || sTok=="APARTMENT" || sTok=="UNIT";		// "UNIT n" == "FLAT n"

			if(bRangeKeyword && nTokens < 2)
				return false;

			// Allow numeric and text format numbers for the first number:
			if(bRangeKeyword)	
			{
				// After a keyword the next token is the flat number whatever it holds, e.g. "FLAT
				// A" gives "A"; without a keyword only a token starting with a digit is.
				nToken++;
				sFlatNo = (string)aToken[nToken];
				nToken++;

				if(nToken < nTokens)
				{
					string sNum = (string)aToken[nToken];
					if(Char.IsDigit(sNum[0]))
					{
						sRangeEnd = sNum;
						nToken ++;
					}
				}

				// Merge multiple words
				for(int j=nToken; j < nTokens; j++)
				{
					sBldgName += ((string)aToken[j]);
					if(j < nTokens-1)
						sBldgName += ' ';
				}
			}
			else
			{
				string sNum = (string)aToken[nToken];
				if(Char.IsDigit(sNum[0]))
				{
					sFlatNo = sNum;
					nToken++;
				}

				if(nToken < nTokens)
				{
					sNum = (string)aToken[nToken];
					if(Char.IsDigit(sNum[0]))
					{
						sRangeEnd = sNum;
						nToken ++;
					}
				}

				// Merge multiple words
				for(int j=nToken; j < nTokens; j++)
				{
					sBldgName += ((string)aToken[j]);
					if(j < nTokens-1)
						sBldgName += ' ';
				}
			}
			
			// Flat number and building name are upper-cased for comparison; the range end is left
			// as typed.
			sFlatNo = sFlatNo.ToUpper();
			sBldgName = sBldgName.ToUpper();

			return true;
		}	// ParsePremiseName

		//----------------------------------------------------------------------------------------
		// LoadTokens - load tokens
		//----------------------------------------------------------------------------------------
		private int LoadTokens(string sInput, ArrayList aTokens)
		{
			aTokens.Clear();

			int nCount = 0;
			int nLen = sInput.Length;
			string sTok = "";

			// Any character that is not a letter or digit separates tokens, and runs of them give
			// no empty tokens: "ST. JOHN'S" gives "ST", "JOHN", "S". Empty input gives 0.
			for(int i=0; i < nLen; i++)
			{
				char c = sInput[i];

				if(Char.IsLetterOrDigit(c))
				{
					sTok = sTok + c;

					// The last character closes the final token, since no separator follows it.
					if(i == nLen-1)
					{
						aTokens.Add(sTok);
						nCount++;
						break;
					}

					continue;
				}

				if(sTok != "")
				{
					aTokens.Add(sTok);
					nCount++;
					sTok = "";
				}
			}

			return nCount;
		}	// LoadTokens

		//----------------------------------------------------------------------------------------
		// OnPremTypeChange - handler for 'Premises type' radio buttons
		//----------------------------------------------------------------------------------------
		private void OnPremTypeChange(object sender, System.EventArgs e)
		{
			// CheckedChanged fires for the button losing the check as well as the one gaining it,
			// so this runs twice per change.
			bParamChange = true;

			// If 'Residential' is chosen, either by user or on program re-run (unchanged settings)
			// then alter the setting of the organisation search combo
			if(rdoResid.Checked)
			{
				edtOrganisation.Text = "";
				edtOrganisation.Enabled = false;
				chkOrgStart.Checked = true;
				chkOrgStart.Enabled = false;
			}
			else if(rdoComm.Checked)
			{
				edtOrganisation.Enabled = true;
				chkOrgStart.Checked = true;
				chkOrgStart.Enabled = true;
			}
		}

		//----------------------------------------------------------------------------------------
		// Premise, Organisation, Street address, Postcode text change - set param change flag when any of these
		//----------------------------------------------------------------------------------------
		private void OnPremiseTextChanged(object sender, EventArgs e)
		{
			bParamChange = true;
		}

		private void OnOrgTextChange(object sender, System.EventArgs e)
		{
			bParamChange = true;
		}

		private void OnStreetTextChange(object sender, System.EventArgs e)
		{
			bParamChange = true;
		}

		//-----------------------------------------------------------------------------------------
		// OnPCDTextChanged - text change event
		//-----------------------------------------------------------------------------------------
		private void OnPCDTextChanged(object sender, System.EventArgs e)
		{
			// Move on to the Sector field once a full outward code has been entered
			string sOutcode = edtOutcode.Text;

			// Focus moves to the sector once the outward code is complete: 4 characters, or 2
			// after the area letters, e.g. "B12" or "CB12". This handler also serves the sector
			// box.
			if(sOutcode.Length == 4)
				edtSectorCode.Focus();

			if(sOutcode.Length > 1)
			{
				int nAreaCodeLen = Char.IsLetter(sOutcode[1]) ? 2 : 1;

				if(sOutcode.Length - nAreaCodeLen == 2)
					edtSectorCode.Focus();
			}

			bParamChange = true;
		}

		//-----------------------------------------------------------------------------------------
		// OnOrgStartChange - Organisation start check box - set param change flag when value of checkbox is changed
		//-----------------------------------------------------------------------------------------
		private void OnOrgStartChange(object sender, System.EventArgs e)
		{
			bParamChange = true;
		}

		//-----------------------------------------------------------------------------------------
		// OnStreetStartChange - Street start check box - set param change flag when value of checkbox is changed
		//-----------------------------------------------------------------------------------------
		private void OnStreetStartChange(object sender, System.EventArgs e)
		{
			bParamChange = true;
		}

		//-----------------------------------------------------------------------------------------
		// OnTownIndexChanged - handler for event when a value is selected in the drop-down list
		//-----------------------------------------------------------------------------------------
		private void OnTownIndexChanged(object sender, System.EventArgs e)
		{
			// SelectionChangeCommitted fires only for choices made by the user.
			int nIdx = cmbTown.SelectedIndex;
			if(nIdx == -1)
				return;

			// Bad things can happen here because this event gets fired twice
			// - if the selection changes (which limits this case and the one below)
			if(cmbTown.Items.Count <= nIdx)
				return;		// Counter measure for the bug

			// This will cause the items in the list to be reset
			string sPlace = (string)cmbTown.Items[nIdx];

			// txtcmbTown is set before cmbTown.Text so that OnTownTextChange sees the same text,
			// returns early and leaves the list and bTownSelected alone.
			bTownSelected = true;
			txtcmbTown = sPlace ;
			cmbTown.Text = sPlace ;
			bParamChange = true;
		}

		//-----------------------------------------------------------------------------------------
		// OnDropDown - handler for drop down list being visible - the method of displaying the drop
		//				down combo was inspired by QuickComplete control (see www.codeproject.com)
		//-----------------------------------------------------------------------------------------
		private void OnDropDown(object sender, System.EventArgs e)
		{
			// The typed text is remembered so OnCloseDropDown can restore it if nothing is chosen.
			// An empty box lists places starting with "A".
			txtOnDropDown = cmbTown.Text;

			// Load all place strings
			if(cmbTown.Text == "")
				LoadTownCombo("A");
		}

		//-----------------------------------------------------------------------------------------
		// OnCloseDropDown - handler to end the drop-down state
		//-----------------------------------------------------------------------------------------
		private void OnCloseDropDown(object sender, System.EventArgs e)
		{
			// bTownSelected is true only after a choice in OnTownIndexChanged; otherwise the typed
			// text is put back with the caret at its end.
			if(!bTownSelected && cmbTown.Items.Count > 0)
			{
				cmbTown.Text = txtOnDropDown;
				cmbTown.Select(cmbTown.Text.Length, 0);
			}
		}

		//-----------------------------------------------------------------------------------------
		// OnTownKeyPress - handler for key press while drop-down in visible state
		//-----------------------------------------------------------------------------------------
		private void OnTownKeyPress(object sender, KeyPressEventArgs e)
		{
			if(cmbTown.DroppedDown)
			{
				// While dropped down, highlighting can replace the box text, so typed characters
				// are tracked separately; char 8 is backspace.
				char c = e.KeyChar;

				if(c != 8)	// backspace
					txtOnDropDown += c;
				else
				{	if(txtOnDropDown != "")
						txtOnDropDown = txtOnDropDown.Substring(0, txtOnDropDown.Length-1);
				}
			}
		}

		//-----------------------------------------------------------------------------------------
		// OnTownTextChange - handler for change to text
		//-----------------------------------------------------------------------------------------
		private void OnTownTextChange(object sender, System.EventArgs e)
		{
			string sTown = cmbTown.Text;

			// Programmatic changes that match txtcmbTown return here without reloading the list or
			// changing flags.
			if(sTown == txtcmbTown)
				return;

			txtcmbTown = sTown;
				
			// Reset the flag since, the user is typing-in a name
			bTownSelected = false;
			LoadTownCombo(sTown);
			bParamChange = true;
		}	// OnTownTextChange

		//-----------------------------------------------------------------------------------------
		// LoadTownCombo - load the drop down combo box with matches for the current input str
		//-----------------------------------------------------------------------------------------
		private void LoadTownCombo(string sInput)
		{
			// Combo is being reloaded - reset tags
			string[] aFind = LoadMatchingPlaces(sInput, 1000);
			// Up to 1000 matches; the list is rebuilt on every text change.
			cmbTown.Items.Clear();

			if(aFind!=null && aFind.Length!=0)
			{
				for(int i=0; i < aFind.Length; i++)
					cmbTown.Items.Add(aFind[i]);

				// nMaxItems=6; Height of each item is the 'ItemHeight' property
				cmbTown.DropDownHeight = cmbTown.ItemHeight * Math.Min(aFind.Length, 6) + 2; // +2 for the border
				// Height and item count both cap visible rows at six; e.g. 10 matches with
				// ItemHeight 13 give 6*13+2 = 80 pixels.
				cmbTown.MaxDropDownItems = Math.Min(aFind.Length, 6);

				// This keeps the stream of keyed characters: 
				if(cmbTown.DroppedDown)
					txtOnDropDown = sInput;

				// Select the text the user has typed-in, because we're about to change the contents of thAe
				// combo (if the last key hit was a character)
				cmbTown.Select(sInput.Length, 0);
			}
			else
				cmbTown.Items.Add("");
		}	// LoadTownCombo

		//-----------------------------------------------------------------------------------------
		// LoadMatchingPlaces - find matching place names - reads from member object of this class
		// Return value - list of matching strings
		//-----------------------------------------------------------------------------------------
		private string[] LoadMatchingPlaces(string sInput, int nMaxResult)
		{
			sInput = sInput.ToUpper();
			string[] aFind = null;

			int nLen = sInput.Length;
			bool bMatch = false;
			int nIdx = aPlaces.BinarySearch(new CStrNoCase(sInput));

			if (nIdx >= 0)
			{
				// An exact hit may sit inside a run of entries sharing the prefix; walking back
				// finds the first of them so none are missed.
				bMatch = true;

				// Back track until we've found a non-matching entry
				for(; nIdx > 0; nIdx--)
				{
					string s1 = ((CStrNoCase)(aPlaces[nIdx-1])).sValue;

					if(s1.Length < nLen || String.Compare(s1.Substring(0, nLen), sInput, true) != 0)
						break;
				}
			}
			else
			{
				// An insertion point at the end of the list means every entry sorts before the
				// input, so nothing can start with it.
				if(-nIdx == aPlaces.Count+1)
					bMatch = false;
				else
				{
					bMatch = true;
					// For a miss BinarySearch returns the complement of the insertion point, so
					// -nIdx is one past it; e.g. -5 means insertion point 4 and a start at 5. The
					// check below steps back onto the insertion point when that entry starts with
					// the input.
					nIdx = -nIdx;		// Need this negation otherwise binary search below doesn't work
					
					//Adjust the starting point to include Town entries like 'X,Cambridge..'
					//which would otherwise not be selected
					if(nIdx > 0)
					{
						CStrNoCase str2 = (CStrNoCase)aPlaces[nIdx-1];
						if(str2.sValue.Length >= nLen && String.Compare(str2.sValue.Substring(0, nLen), sInput, true) == 0)
							nIdx--;
					}
				}
			}

			if(bMatch)
			{
				// List of matching CStr no case objects
				int nLast = Math.Min(nIdx+1000, aPlaces.Count);
				int nTypes = 0;
				ArrayList aMatchingStr = new ArrayList();

				for(int j=nIdx; j < nLast; j++)		// really up to maxitems
				{
					string sPlace = ((CStrNoCase)aPlaces[j]).sValue;

					if(sPlace.Length < nLen || String.Compare(sPlace.Substring(0, nLen), sInput, true) != 0)
						break;


					// Check to see if the first part of the string is in uppercase - if so, then it is a Town or Locality Name
					// and not a County, this code ensures that all uppercase substrings appear at the top of the drop-down list, 
					// since they are the most likely to be selected:
					int nFirstComma = sPlace.IndexOf(',');
					string sFirstCompon = (nFirstComma>0) ? sPlace.Substring(0, nFirstComma) : sPlace;

					// Insert them if it is an uppercase (Town or Locality) entry at the beginning of the array, so
					// that Towns and Localities appear at the top of the combo list
					if(sFirstCompon == sFirstCompon.ToUpper())	// is town/loc
					{
						// Entries with an all-caps first component (towns and localities) are
						// inserted in order at the front and others appended, so each group keeps
						// its sorted order.
						aMatchingStr.Insert(nTypes, sPlace);
						nTypes ++;
					}
					else
						aMatchingStr.Add(sPlace);		// we're still building up the array and the counties should appear at the end

					if(aMatchingStr.Count >= nMaxResult)
						break;

				}	// next starting point

				// get sorted array back
				aFind = new string[aMatchingStr.Count];
				for(int k=0; k < aMatchingStr.Count; k++)
				{
					string s2 = (string)aMatchingStr[k];
					// A trailing ",(County)" part is dropped, e.g. "TOWN,(Shire)" gives "TOWN"; an
					// entry ending in ')' must contain ",(".
					if(s2.Substring(s2.Length-1, 1) == ")")
					{
						int nOpen = s2.LastIndexOf(",(");
						s2 = s2.Substring(0, nOpen);
					}

					aFind[k] = s2;
				}
			}

			return aFind;
		}	// LoadMatchingPlaces

        //-----------------------------------------------------------------------------------------
        // GetDefaultCounty - Load default county for a place/town/locality
        // 
        // sPlace - A formatted place string
        //-----------------------------------------------------------------------------------------
		private string GetDefaultCounty(string sPlace)
		{
			if(sPlace == "")
				return "";

			// Place in the form 'STRING_1 = [<locality,] town[,county]' or 'STRING_2 = <county>'
			//					 where town is uppercase if it is a post town name, and county is
			//					 bracketed if it is outside post county

			// The idx returned will be a negative number if not present
			int nIdx = aPlaces.BinarySearch(new CStrNoCase(sPlace + ",("));
			if(-nIdx-1 == aPlaces.Count)
				return "";

			// Searching for place + ",(" lands on the entry "place,(County)" when present; for a
			// miss -nIdx-1 is the insertion point, whose entry is then checked, case-sensitively,
			// to begin with the place.
			CStrNoCase strPlace = (nIdx>=0) ? (CStrNoCase)aPlaces[nIdx] : (CStrNoCase)aPlaces[-nIdx-1];
			string sFind = strPlace.sValue;

			// 'sFind' the matching string is too short to contain 'sPlace'
			if(sPlace.Length > sFind.Length)
				return "";		

			// If string not found at all return
			if(sPlace != sFind.Substring(0, sPlace.Length))
				return "";

			// Return the county part of the matching string
			int nOpen = sFind.LastIndexOf(",(");	// 2 chars before county name
			// Text between ",(" and the final ')', e.g. "TOWN,(Shire)" gives "Shire".
			return sFind.Substring(nOpen+2, sFind.Length-nOpen-3); //-3 to remove closing bracket
		}
        //-----------------------------------------------------------------------------------------
        // OnSelectResult - selection changed handler for results listbox
        //-----------------------------------------------------------------------------------------
		private void OnSelectResult(object sender, EventArgs e)
		{
			int nSel = lstResults.SelectedIndex;
			if(nSel < 0)
				return;

			// Perform a new search for selected string in order to display the premises for the selected postcode
			string sPostcode = (string)lstResults.Items[nSel];

			int nSplitPos = sPostcode.IndexOf('\t');
			string sPost = sPostcode.Substring(0, nSplitPos);

			string sPremRes = "", sPremNonRes = "";

			// Premise data is loaded only when the postcode seeks exactly; otherwise both lists
			// stay empty.
			if(frmParent.objAdr.SeekPostcode(sPost) == 0)	
			{
				frmParent.objAdr.GetPremiseData(true, ref sPremRes);
				frmParent.objAdr.GetPremiseData(false, ref sPremNonRes);
			}

			// Search the results collection for all entries with the same postcode
			int nStart = -1;
			int i;

			// Entries for one postcode are adjacent in aResults, so the scan starts at the first
			// and stops at the first other postcode.
			for(i=0; i < aResults.Count; i++)
			{
				if(((CPremise)aResults[i]).sPostcode == sPost)
				{
					nStart = i;
					break;
				}
			}

			if(nStart < 0)
				return;		// This should produce an error normally !

			// Use the collection to read back the premise data referenced by aResults array
			int nDupes = 0;
			sPremList = "";

			for(i=nStart; i < aResults.Count; i++)
			{
				CPremise prem1 = (CPremise)aResults[i];

				// Scan up to end of list or until no match occurs
				if(prem1.sPostcode != sPost)
					break;

				// Only 'R' entries read the residential list; 'N', 'L' and ' ' entries read the
				// non-residential one.
				string sRec1 = prem1.cCategory == 'R' ? sPremRes : sPremNonRes;
				string sData1 = "";
				frmParent.objAdr.LoadPremise(sRec1, prem1.nPremRecPos, ref sData1);

				if(sPremList != "")
					sPremList += "\r\n";

				sPremList += sData1;
				nDupes ++;
			}

			// Set scrollbar properly
			scrlPrem.Visible = nDupes > lblPremList.Height / lblPremList.Font.Height;
			// The scrollbar shows when lines exceed what fits, e.g. a 173-pixel label with a
			// 13-pixel font fits 13; each scroll step is one line, applied in OnDrawPremList.
			scrlPrem.Maximum = nDupes - 1;
			scrlPrem.Value = 0;

			// Display data in premise list:
			lblPremList.Text = sPremList;
		}	// OnSelectResult

        //-----------------------------------------------------------------------------------------
        // OnDoubleClickResult - handler fires when user double-clicks a postcode in the results list
        //-----------------------------------------------------------------------------------------
		private void OnDoubleClickResult(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			int nSel = lstResults.SelectedIndex;
			if(nSel < 0)
				return;

			string sPostcode = (string)lstResults.Items[nSel];

			int nSplitPos = sPostcode.IndexOf('\t');
			if(nSplitPos < 0)
				return;					// This should never happen because of the way strings are inserted into this list
			
			string sPost = sPostcode.Substring(0, nSplitPos);
		}	// OnDoubleClickResult

		//-----------------------------------------------------------------------------------------
		// Results listbox tooltip tracking function
		//-----------------------------------------------------------------------------------------
		public void ShowToolTipResult()
		{
			// Determine result listbox row under mouse pointer
			Point pntMouse = Cursor.Position;
			Point pntClient = lstResults.PointToClient(pntMouse);		
			int nIdx = lstResults.IndexFromPoint(pntClient);

			// The tip for a row shows once, after the pointer has stayed on it over 300 ms.
			if(nIdx >= 0)
			{
				// Is pointer over same region as before?
				if(nIdx == nHoverResult)
				{
					// Determine how long pointer has been over this control
					TimeSpan span = DateTime.Now - timHoverResult;

					// If tool-tip not already displayed, and we've waited at least 300 msecs, show tooltip
					if(!bShowTipResult && span.TotalMilliseconds > 300)
					{
						string sTip = (string)lstResults.Items[nHoverResult];
						tipListResults.SetToolTip(lstResults, sTip);

						// Set flag so as not to display multiple tooltips while in this region
						bShowTipResult = true;
					}
				}
				else
				{
					// Pointer is not within this control
					// so reset initial hover time and region
					nHoverResult = nIdx;
					timHoverResult = DateTime.Now;
					bShowTipResult= false;
				}
			}
			else
			{
				// Reset region
				nHoverResult = -1;
			}
		}	// ShowToolTipResult

		//-----------------------------------------------------------------------------------------
		// Premises listbox tooltip tracking function
		//-----------------------------------------------------------------------------------------
		public void ShowToolTipPremises()
		{
			Point pntMouse = Cursor.Position;
			Point pntClient = lblPremList.PointToClient(pntMouse);

			// The hovered line is Y / font height + 0.3, truncated; e.g. Y = 20 with font 13 gives
			// 1. After scrolling lblPremList.Text starts at the first visible line, so the index
			// counts visible lines.
			if((pntClient.X > 0)
			&& (pntClient.X < lblPremList.Width)
			&& (pntClient.Y > 0)
			&& (pntClient.Y < lblPremList.Height))
			{
				// Estimate the line which is under the mouse (allowing for dividing lines)
				int nIdx = (int)((float)pntClient.Y/lblPremList.Font.Height + 0.3);

				// Is mouse over same line as before?
				if(nIdx == nHoverPremise)
				{
					// Determine how long mouse has been over this control.
					TimeSpan span = DateTime.Now - timHoverPremise;

					// If tool-tip not already displayed, and we've waited at least 300ms, show tooltip
					if(!bShowTipPremise && span.TotalMilliseconds > 300)
					{
						// Display a tooltip
						string[] sLine = lblPremList.Text.Split(new string[]{"\r\n"}, StringSplitOptions.None);
						// Sometimes, potential index out of bounds - must have something to
						// do with scrolling. Added check - seems to fix the issue.
						if (nHoverPremise < sLine.Length)
						{
						    string sTip = sLine[nHoverPremise];
						    tipListResults.SetToolTip(lblPremList, sTip);

						    // Set flag so as not to display multiple tooltips while in this region
						    bShowTipPremise = true;
                        }
					}
				}
				else
				{
					// Mouse is not within this control, so reset initial hover time and region
					nHoverPremise = nIdx;
					timHoverPremise = DateTime.Now;
					bShowTipPremise = false;
				}
			}
			else
			{
				// Reset region
				nHoverPremise = -1;
			}
		}	// ShowToolTipPremises

		//-----------------------------------------------------------------------------------------
		// OnScrollPremises - scroll event causes the tooltip display to lose track of the current line
		//-----------------------------------------------------------------------------------------
		private void OnScrollPremises(object sender, System.Windows.Forms.ScrollEventArgs e)
		{
			// Scrolling changes which line is under the pointer; -1 forces a fresh hover, and
			// Invalidate repaints with the new offset.
			nHoverPremise = -1;
			lblPremList.Invalidate();
		}	// OnScrollPremises

		//-----------------------------------------------------------------------------------------
		// MultIndexOf - search a string n times forwards
		//-----------------------------------------------------------------------------------------
		public static int MultIndexOf(string sInput, char cSearch, int nCount)
		{
			// Returns the index of the nCount-th occurrence, or -1 if there are fewer or nCount is
			// 0; e.g. "a\rb\rc", '\r', 2 gives 3.
			int nLast = -1;		// Initial search start position
			int nThis = -1;

			for(int i=0; i < nCount; i++)
			{
				nThis = sInput.IndexOf(cSearch, nLast+1);
				if(nThis == -1)
					break;

				nLast = nThis;
			}

			return nThis;
		}	// MultIndexOf

		//-----------------------------------------------------------------------------------------
		// OnDrawPremList - label paints from the premise string
		//-----------------------------------------------------------------------------------------
		private void OnDrawPremList(object sender, System.Windows.Forms.PaintEventArgs e)
		{
			e.Graphics.FillRectangle(Brushes.LightYellow, lblPremList.ClientRectangle);
			
			// trim off lines if scrolled
			int nScrollVal = scrlPrem.Value;

			if(nScrollVal == 0)
				lblPremList.Text = sPremList;
			else
			{
				// Skips nScrollVal lines: the +2 passes the "\r\n" separator after the last
				// skipped line.
				int nSearch = MultIndexOf(sPremList, '\r', nScrollVal);
				if(nSearch >= 0)
					lblPremList.Text = sPremList.Substring(nSearch+2);
			}
			
			e.Graphics.DrawString(lblPremList.Text, lblPremList.Font, Brushes.Black, 0, 0);
			
		}	// OnDrawPremList

		//-----------------------------------------------------------------------------------------
		// LoadDistrictCodes - load district codes
		//-----------------------------------------------------------------------------------------
		private string[] LoadDistrictCodes()
		{
			// Load files from Locality (not in this application)
			StreamReader sr = new StreamReader(Application.StartupPath+"\\Locality.txt");
			string sTotal = sr.ReadToEnd();

			// Each line but the last is cut to its first 4 characters and trimmed, e.g. "CB1 ..."
			// gives "CB1"; those lines must be at least 4 long, and the text after the final '\n'
			// is kept as is.
			string[] sRecords = sTotal.Split('\n');

			// For the sake of efficiency we have to strip out just the outcodes and sectors in this record:
			for(int i=0; i < sRecords.Length-1; i++)
				sRecords[i] = sRecords[i].Substring(0, 4).TrimEnd();

			sr.Close();

			return sRecords;
		}

		//-----------------------------------------------------------------------------------------
		// DistrictRank - return %ile rank of the given district among the others
		//-----------------------------------------------------------------------------------------
		private int DistrictRank(string sPostcode)
		{
			// Percentage of Districts entries in the same area that precede the postcode's outward
			// code; e.g. 3 of 10 before it gives 30. Entries must be grouped by area in ascending
			// String.Compare order, since the loop stops at the first greater area. An outward
			// code not present gives 100.
			int nPercent = -1;

			// Shorter than 6 characters returns -1.
			if(sPostcode.Length < 6)
				return nPercent;

			// Get number portion of postcode
			int nLetters = Char.IsLetter(sPostcode[1]) ? 2 : 1;
			string sOutcode = sPostcode.Substring(0, sPostcode.Length-4);
			string sArea = sPostcode.Substring(0, nLetters);

			int nCountEqual = 0;
			int nTotal = 0;
			bool bFound = false;

			for(int i=0; i < Districts.Length; i++)
			{
				string sRec = Districts[i];
				if(sRec == "")
					continue;

				int nLettersRec = Char.IsLetter(sRec[1]) ? 2 : 1;
				string sAreaRec = sRec.Substring(0, nLettersRec);

				// Find records which have smaller sort values
				int nCompare = String.Compare(sAreaRec, sArea);
				if(nCompare >= 0)
				{
					if(nCompare > 0)
						break;

					// If the task is to count the records before this one, there is a special case
					// for the first record:
					if(!bFound)
						bFound = (sOutcode == sRec);

					if(!bFound)
						nCountEqual ++;

					// Count all the same values before and after this record
					nTotal ++;
				}
			}

			nPercent = (int)(((double)nCountEqual / nTotal) * 100 + 0.5);
			return nPercent;
		}

		//-----------------------------------------------------------------------------------------
		// OnCancel - button handler - when a search is running, this serves to cancel it rather 
		//			  than to end the dialog
		//-----------------------------------------------------------------------------------------
		private void OnCancel(object sender, System.EventArgs e)
		{
			// While searching, Cancel only stops the search and the dialog stays open.
			if(bKeepSearching)
				bKeepSearching = false;
			else
			{
				this.DialogResult = DialogResult.Cancel;
                Close();
			}
		}

        #region Windows Form Designer generated code
        /// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            this.components = new System.ComponentModel.Container();
            this.lblPremise = new System.Windows.Forms.Label();
            this.edtPremise = new System.Windows.Forms.TextBox();
            this.lblPlace = new System.Windows.Forms.Label();
            this.lblStreet = new System.Windows.Forms.Label();
            this.edtStreet = new System.Windows.Forms.TextBox();
            this.cmbTown = new System.Windows.Forms.ComboBox();
            this.lstResults = new System.Windows.Forms.ListBox();
            this.edtOrganisation = new System.Windows.Forms.TextBox();
            this.lblPostcode = new System.Windows.Forms.Label();
            this.edtOutcode = new System.Windows.Forms.TextBox();
            this.edtSectorCode = new System.Windows.Forms.TextBox();
            this.lblOrg = new System.Windows.Forms.Label();
            this.scrlPrem = new System.Windows.Forms.VScrollBar();
            this.lblPremList = new System.Windows.Forms.Label();
            this.tipListPrem = new System.Windows.Forms.ToolTip(this.components);
            this.tipListResults = new System.Windows.Forms.ToolTip(this.components);
            this.chkOrgStart = new System.Windows.Forms.CheckBox();
            this.chkStreetStart = new System.Windows.Forms.CheckBox();
            this.btnCancel = new AddressPlus.btnCustom();
            this.btnOK = new AddressPlus.btnCustom();
            this.lblPremtype = new System.Windows.Forms.Label();
            this.rdoResid = new System.Windows.Forms.RadioButton();
            this.rdoComm = new System.Windows.Forms.RadioButton();
            this.rdoAll = new System.Windows.Forms.RadioButton();
            this.statusStrip1 = new System.Windows.Forms.StatusStrip();
            this.lblStatus = new System.Windows.Forms.ToolStripStatusLabel();
            this.progressSearch = new System.Windows.Forms.ToolStripProgressBar();
            this.statusStrip1.SuspendLayout();
            this.SuspendLayout();
            // 
            // lblPremise
            // 
            this.lblPremise.AutoSize = true;
            this.lblPremise.Location = new System.Drawing.Point(22, 64);
            this.lblPremise.Name = "lblPremise";
            this.lblPremise.Size = new System.Drawing.Size(44, 13);
            this.lblPremise.TabIndex = 0;
            this.lblPremise.Text = "Premise";
            // 
            // edtPremise
            // 
            this.edtPremise.Location = new System.Drawing.Point(101, 60);
            this.edtPremise.Name = "edtPremise";
            this.edtPremise.Size = new System.Drawing.Size(142, 20);
            this.edtPremise.TabIndex = 1;
            this.edtPremise.TextChanged += new System.EventHandler(this.OnPremiseTextChanged);
            // 
            // lblPlace
            // 
            this.lblPlace.AutoSize = true;
            this.lblPlace.Location = new System.Drawing.Point(23, 181);
            this.lblPlace.Name = "lblPlace";
            this.lblPlace.Size = new System.Drawing.Size(34, 13);
            this.lblPlace.TabIndex = 2;
            this.lblPlace.Text = "Place";
            // 
            // lblStreet
            // 
            this.lblStreet.AutoSize = true;
            this.lblStreet.Location = new System.Drawing.Point(23, 142);
            this.lblStreet.Name = "lblStreet";
            this.lblStreet.Size = new System.Drawing.Size(35, 13);
            this.lblStreet.TabIndex = 6;
            this.lblStreet.Text = "Street";
            // 
            // edtStreet
            // 
            this.edtStreet.Location = new System.Drawing.Point(101, 137);
            this.edtStreet.Name = "edtStreet";
            this.edtStreet.Size = new System.Drawing.Size(142, 20);
            this.edtStreet.TabIndex = 7;
            this.edtStreet.TextChanged += new System.EventHandler(this.OnStreetTextChange);
            // 
            // cmbTown
            // 
            this.cmbTown.AllowDrop = true;
            this.cmbTown.DropDownHeight = 105;
            this.cmbTown.FormattingEnabled = true;
            this.cmbTown.IntegralHeight = false;
            this.cmbTown.Location = new System.Drawing.Point(101, 177);
            this.cmbTown.MaxLength = 100;
            this.cmbTown.Name = "cmbTown";
            this.cmbTown.Size = new System.Drawing.Size(197, 21);
            this.cmbTown.TabIndex = 12;
            this.cmbTown.DropDown += new System.EventHandler(this.OnDropDown);
            this.cmbTown.SelectionChangeCommitted += new System.EventHandler(this.OnTownIndexChanged);
            this.cmbTown.DropDownClosed += new System.EventHandler(this.OnCloseDropDown);
            this.cmbTown.TextChanged += new System.EventHandler(this.OnTownTextChange);
            this.cmbTown.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.OnTownKeyPress);
            // 
            // lstResults
            // 
            this.lstResults.FormattingEnabled = true;
            this.lstResults.Location = new System.Drawing.Point(313, 25);
            this.lstResults.Name = "lstResults";
            this.lstResults.Size = new System.Drawing.Size(205, 173);
            this.lstResults.TabIndex = 13;
            this.lstResults.SelectedIndexChanged += new System.EventHandler(this.OnSelectResult);
            this.lstResults.MouseDoubleClick += new System.Windows.Forms.MouseEventHandler(this.OnDoubleClickResult);
            // 
            // edtOrganisation
            // 
            this.edtOrganisation.Location = new System.Drawing.Point(101, 97);
            this.edtOrganisation.Name = "edtOrganisation";
            this.edtOrganisation.Size = new System.Drawing.Size(142, 20);
            this.edtOrganisation.TabIndex = 15;
            this.edtOrganisation.TextChanged += new System.EventHandler(this.OnOrgTextChange);
            // 
            // lblPostcode
            // 
            this.lblPostcode.AutoSize = true;
            this.lblPostcode.Location = new System.Drawing.Point(23, 220);
            this.lblPostcode.Name = "lblPostcode";
            this.lblPostcode.Size = new System.Drawing.Size(52, 13);
            this.lblPostcode.TabIndex = 16;
            this.lblPostcode.Text = "Postcode";
            // 
            // edtOutcode
            // 
            this.edtOutcode.CharacterCasing = System.Windows.Forms.CharacterCasing.Upper;
            this.edtOutcode.Location = new System.Drawing.Point(101, 219);
            this.edtOutcode.MaxLength = 4;
            this.edtOutcode.Name = "edtOutcode";
            this.edtOutcode.Size = new System.Drawing.Size(40, 20);
            this.edtOutcode.TabIndex = 17;
            this.edtOutcode.TextChanged += new System.EventHandler(this.OnPCDTextChanged);
            // 
            // edtSectorCode
            // 
            this.edtSectorCode.CharacterCasing = System.Windows.Forms.CharacterCasing.Upper;
            this.edtSectorCode.Location = new System.Drawing.Point(149, 219);
            this.edtSectorCode.MaxLength = 1;
            this.edtSectorCode.Name = "edtSectorCode";
            this.edtSectorCode.Size = new System.Drawing.Size(20, 20);
            this.edtSectorCode.TabIndex = 18;
            this.edtSectorCode.TextChanged += new System.EventHandler(this.OnPCDTextChanged);
            // 
            // lblOrg
            // 
            this.lblOrg.AutoSize = true;
            this.lblOrg.Location = new System.Drawing.Point(23, 103);
            this.lblOrg.Name = "lblOrg";
            this.lblOrg.Size = new System.Drawing.Size(66, 13);
            this.lblOrg.TabIndex = 22;
            this.lblOrg.Text = "Organisation";
            // 
            // scrlPrem
            // 
            this.scrlPrem.Location = new System.Drawing.Point(732, 29);
            this.scrlPrem.Name = "scrlPrem";
            this.scrlPrem.Size = new System.Drawing.Size(20, 172);
            this.scrlPrem.TabIndex = 23;
            this.scrlPrem.Scroll += new System.Windows.Forms.ScrollEventHandler(this.OnScrollPremises);
            // 
            // lblPremList
            // 
            this.lblPremList.BackColor = System.Drawing.Color.LemonChiffon;
            this.lblPremList.Location = new System.Drawing.Point(528, 25);
            this.lblPremList.Name = "lblPremList";
            this.lblPremList.Size = new System.Drawing.Size(204, 173);
            this.lblPremList.TabIndex = 25;
            this.lblPremList.Paint += new System.Windows.Forms.PaintEventHandler(this.OnDrawPremList);
            // 
            // chkOrgStart
            // 
            this.chkOrgStart.AutoSize = true;
            this.chkOrgStart.Checked = true;
            this.chkOrgStart.CheckState = System.Windows.Forms.CheckState.Checked;
            this.chkOrgStart.Location = new System.Drawing.Point(253, 99);
            this.chkOrgStart.Name = "chkOrgStart";
            this.chkOrgStart.Size = new System.Drawing.Size(48, 17);
            this.chkOrgStart.TabIndex = 26;
            this.chkOrgStart.Text = "Start";
            this.chkOrgStart.UseVisualStyleBackColor = true;
            this.chkOrgStart.CheckedChanged += new System.EventHandler(this.OnOrgStartChange);
            // 
            // chkStreetStart
            // 
            this.chkStreetStart.AutoSize = true;
            this.chkStreetStart.Checked = true;
            this.chkStreetStart.CheckState = System.Windows.Forms.CheckState.Checked;
            this.chkStreetStart.Location = new System.Drawing.Point(254, 141);
            this.chkStreetStart.Name = "chkStreetStart";
            this.chkStreetStart.Size = new System.Drawing.Size(48, 17);
            this.chkStreetStart.TabIndex = 27;
            this.chkStreetStart.Text = "Start";
            this.chkStreetStart.UseVisualStyleBackColor = true;
            this.chkStreetStart.CheckedChanged += new System.EventHandler(this.OnStreetStartChange);
            // 
            // btnCancel
            // 
            this.btnCancel.Location = new System.Drawing.Point(387, 208);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(71, 33);
            this.btnCancel.TabIndex = 29;
            this.btnCancel.Text = "Cancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            this.btnCancel.Click += new System.EventHandler(this.OnCancel);
            // 
            // btnOK
            // 
            this.btnOK.Location = new System.Drawing.Point(313, 208);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(71, 33);
            this.btnOK.TabIndex = 28;
            this.btnOK.Text = "OK";
            this.btnOK.UseVisualStyleBackColor = true;
            this.btnOK.Click += new System.EventHandler(this.OnOK);
            // 
            // lblPremtype
            // 
            this.lblPremtype.AutoSize = true;
            this.lblPremtype.Location = new System.Drawing.Point(23, 25);
            this.lblPremtype.Name = "lblPremtype";
            this.lblPremtype.Size = new System.Drawing.Size(71, 13);
            this.lblPremtype.TabIndex = 34;
            this.lblPremtype.Text = "Premise Type";
            // 
            // rdoResid
            // 
            this.rdoResid.AutoSize = true;
            this.rdoResid.Location = new System.Drawing.Point(144, 25);
            this.rdoResid.Name = "rdoResid";
            this.rdoResid.Size = new System.Drawing.Size(77, 17);
            this.rdoResid.TabIndex = 30;
            this.rdoResid.TabStop = true;
            this.rdoResid.Text = "Residential";
            this.rdoResid.UseVisualStyleBackColor = true;
            this.rdoResid.CheckedChanged += new System.EventHandler(this.OnPremTypeChange);
            // 
            // rdoComm
            // 
            this.rdoComm.AutoSize = true;
            this.rdoComm.Location = new System.Drawing.Point(228, 25);
            this.rdoComm.Name = "rdoComm";
            this.rdoComm.Size = new System.Drawing.Size(79, 17);
            this.rdoComm.TabIndex = 31;
            this.rdoComm.TabStop = true;
            this.rdoComm.Text = "Commercial";
            this.rdoComm.UseVisualStyleBackColor = true;
            this.rdoComm.CheckedChanged += new System.EventHandler(this.OnPremTypeChange);
            // 
            // rdoAll
            // 
            this.rdoAll.AutoSize = true;
            this.rdoAll.Location = new System.Drawing.Point(101, 25);
            this.rdoAll.Name = "rdoAll";
            this.rdoAll.Size = new System.Drawing.Size(36, 17);
            this.rdoAll.TabIndex = 33;
            this.rdoAll.TabStop = true;
            this.rdoAll.Text = "All";
            this.rdoAll.UseVisualStyleBackColor = true;
            this.rdoAll.CheckedChanged += new System.EventHandler(this.OnPremTypeChange);
            // 
            // statusStrip1
            // 
            this.statusStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.lblStatus,
            this.progressSearch});
            this.statusStrip1.Location = new System.Drawing.Point(0, 280);
            this.statusStrip1.Name = "statusStrip1";
            this.statusStrip1.Size = new System.Drawing.Size(780, 22);
            this.statusStrip1.SizingGrip = false;
            this.statusStrip1.TabIndex = 35;
            this.statusStrip1.Text = "sstripSearch";
            // 
            // lblStatus
            // 
            this.lblStatus.AutoSize = false;
            this.lblStatus.Name = "lblStatus";
            this.lblStatus.Size = new System.Drawing.Size(100, 17);
            this.lblStatus.Text = "Ready";
            this.lblStatus.TextAlign = System.Drawing.ContentAlignment.TopLeft;
            // 
            // progressSearch
            // 
            this.progressSearch.Name = "progressSearch";
            this.progressSearch.Size = new System.Drawing.Size(142, 16);
            // 
            // dlgSearch
            // 
            this.AcceptButton = this.btnOK;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(780, 302);
            this.Controls.Add(this.statusStrip1);
            this.Controls.Add(this.rdoAll);
            this.Controls.Add(this.lblPremtype);
            this.Controls.Add(this.rdoComm);
            this.Controls.Add(this.rdoResid);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.chkStreetStart);
            this.Controls.Add(this.chkOrgStart);
            this.Controls.Add(this.lblPremList);
            this.Controls.Add(this.lblOrg);
            this.Controls.Add(this.edtSectorCode);
            this.Controls.Add(this.edtOutcode);
            this.Controls.Add(this.lblPostcode);
            this.Controls.Add(this.edtOrganisation);
            this.Controls.Add(this.lstResults);
            this.Controls.Add(this.cmbTown);
            this.Controls.Add(this.edtStreet);
            this.Controls.Add(this.lblStreet);
            this.Controls.Add(this.lblPlace);
            this.Controls.Add(this.edtPremise);
            this.Controls.Add(this.lblPremise);
            this.Controls.Add(this.scrlPrem);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "dlgSearch";
            this.Text = "Search";
            this.Activated += new System.EventHandler(this.OnActivate);
            this.Load += new System.EventHandler(this.OnLoad);
            this.statusStrip1.ResumeLayout(false);
            this.statusStrip1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

		}
		#endregion
	}
}
