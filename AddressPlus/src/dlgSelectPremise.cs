using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;

namespace AddressPlus
{
	/// <summary>
	/// Summary description for dlgSelectPremise.
	/// </summary>
	public class dlgSelectPremise : Form
	{
		/// <summary>
		/// Record positions parallel to the list box items: item i of listBoxRes is at position
		/// lstResPrems[i]. SetResult and the search loops rely on the two staying the same length
		/// and order.
		/// </summary>
		private ArrayList lstResPrems = new ArrayList();
		private ArrayList lstCommPrems = new ArrayList();
		private ArrayList lstFiltered = new ArrayList();
		private frmMain  frmParent;
		private System.Windows.Forms.TabControl tabCtrlPremises;
		private System.Windows.Forms.TabPage tabResidential;
		private System.Windows.Forms.TabPage tabCommercial;
		private System.Windows.Forms.ListBox listBoxRes;
		private System.Windows.Forms.ListBox listBoxComm;
		private System.Windows.Forms.TextBox txtSearch;
		private btnCustom btnOK;
		private btnCustom btnCancel;
		private string sPostcode;
		private int nDupRoadPos;
		private bool bResTabActive;
		private string sResidential;
		private string sCommercial;
		private ToolTip tipListResults;
		private int nHoverResult;
		private DateTime timHoverResult;
		private bool bShowTipResult;
		public CPremise premSelected;
		public int nPremIndicator;
		private System.Windows.Forms.PictureBox pboxGlass;
		private System.ComponentModel.IContainer components;

		/// <summary>
		/// Construct dialog based on Premise object: dups same postcode and street.
		/// </summary>
		public dlgSelectPremise(frmMain frm, CPremise objPrem)
		{
			frmParent    = frm;
			sPostcode    = objPrem.sPostcode;
			nDupRoadPos  = objPrem.nDupRoadPos;

			// Set pointers to record in correct road. Need to load the street header fields to refresh locations.
			frmParent.objAdr.SeekPostcode(sPostcode);
			// The postcode can hold several roads. Skipping nDupRoadPos records after the seek
			// lands on the wanted road, and GetPremiseData below reads whichever record is
			// current, so this must come first.
			for (int i=0; i < nDupRoadPos; i++)
				frmParent.objAdr.SkipPAFRecord();

			// Retrieve the available premises in postcode
			sResidential	= "";
			frmParent.objAdr.GetPremiseData(true, ref sResidential);
			sCommercial		= "";
			frmParent.objAdr.GetPremiseData(false, ref sCommercial);

			// Count the premises and get their sPremData if there is just one.
			// If it is already determined, then don't pop this dialog; take single production path.
			string sPremData;
			// Only a count of exactly 1 is acted on. In that case premSelected is built here so
			// the caller can skip showing the dialog.
			nPremIndicator = UniquePremise(sResidential, sCommercial, out sPremData);
			if (nPremIndicator == 1)
			{
				// The category is the first character of the second comma-separated field. The
				// data must have at least two fields and a non-empty second field, or this throws.
				char cPremCat = sPremData.Split(',')[1][0];
				premSelected = new CPremise(sPostcode, nDupRoadPos, cPremCat, 0);
			}

			// The help clip is shown only on the first lookup. It is positioned relative to this
			// dialog from the start.
			if (frmParent.bFirstLookup)
			{
				frmParent.movDlg = new FlashPlayer(frmMain.MovieStage.SELECT);
				frmParent.movDlg.Show();
				frmParent.movDlg.Play(this, new Point(0,0));
			}

			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
		}

		/// <summary>
		/// Count the premises, up to 2. If there is exactly 1, extract its sPremData.
		/// We need the category indicator in it to construct the CPremise.
		/// </summary>
		private int UniquePremise(string sResidential, string sCommercial, out string sPremData)
		{
			// The result can be 0, 1, 2 or 3, not just up to 2. For example, 1 residential and 2
			// commercial premises give 1 + 2 = 3, while 2 residential skip the commercial check
			// and give 2.
			sPremData = "";
			string sText = "";
			int nNumPrems = 0;

			// Go no further than 2, because we mainly want to be sure there are not MORE than 1.
			if (frmParent.objAdr.LoadPremise(sResidential, 0, ref sText))
			{
				++nNumPrems;
				if (frmParent.objAdr.LoadPremise(sResidential, 1, ref sText))
					++nNumPrems; // it doesn't necessarily mean more than 2. That depends on whether there is Commercial..
			}
			if (nNumPrems < 2)
				if (frmParent.objAdr.LoadPremise(sCommercial, 0, ref sText))
				{
					++nNumPrems;
					if (frmParent.objAdr.LoadPremise(sCommercial, 1, ref sText))
						++nNumPrems;
				}

			if (nNumPrems == 1)
			{
				// What comes back is the whole data string of the category that is not empty, not
				// the single entry that was loaded. The constructor reads the category from it.
				sPremData = sResidential == "" ? sCommercial : sResidential;
			}

			return nNumPrems;
		}

		/// <summary>
		/// Construct this dialog for premises from restricted filter result: Keep region the same for all gif pops.
		/// Filtered is sorted alphabetically by default which is then kept in same order.
		/// </summary>
		public dlgSelectPremise(frmMain frm, ArrayList aPremises)
		{
			frmParent = frm;

			// Set pointers to record. Need to use the LoadXXXXX functions to population the dialogs..
			CPremise objPrem = (CPremise) aPremises[0];
			sPostcode = objPrem.sPostcode;
			nDupRoadPos = objPrem.nDupRoadPos;

			// Set pointers to record in correct road. Need to load the street header fields to refresh locations.
			frmParent.objAdr.SeekPostcode(sPostcode);
			for (int i=0; i < nDupRoadPos; i++)
				frmParent.objAdr.SkipPAFRecord();

			// Retrieve the available premises in postcode
			sResidential = "";
			frmParent.objAdr.GetPremiseData(true, ref sResidential);
			sCommercial  = "";
			frmParent.objAdr.GetPremiseData(false, ref sCommercial);

			// A non-empty lstFiltered is what makes OnLoad take the filtered path.
			lstFiltered.AddRange(aPremises);

			// Required for Windows Form Designer support
			InitializeComponent();            
		}

		private void OnLoad(object sender, System.EventArgs e)
		{
			// This matches the parent's topmost state so the dialog is not hidden behind a topmost
			// main form.
			TopMost = frmParent.TopMost;
			btnOK.SetImages(AddressPlus.Properties.Resources.btnOK, AddressPlus.Properties.Resources.btnOK);
			btnCancel.SetImages(AddressPlus.Properties.Resources.btnCancel, AddressPlus.Properties.Resources.btnCancel);

			// Default to Residential tab except when there are no Residential premises
			bResTabActive = true;

			// If not search/filter-derived, load from database with Postcode as search parameter
			// else load from address collection, generated by search, per filters applied.
			if (lstFiltered.Count == 0)
				LoadAllAtPostcode();
			else
				LoadFilteredPremises();

			// Default contents of control based on active tab
			if (listBoxRes.Items.Count > 0)
				listBoxRes.SelectedIndex = 0;
			// Both lists are preselected so that Enter or OK gives a result without a click.
			if (listBoxComm.Items.Count > 0)
				listBoxComm.SelectedIndex = 0;
		}

		/// <summary>
		/// Handler for activation of this form. Place it relative to the main form.
		/// Determine primaryscreen width to ensure form is left enough to display it fully.
		/// </summary>
		private void OnActivate(object sender, EventArgs e)
		{
			// Example: a parent at (100, 400) sized 600x400 gives (400, 300). X is then clamped so
			// the right edge stays within the primary screen's width, and Y is kept at 0 or below
			// the top. This runs on every activation.
			Point newLoc = new Point(frmParent.Location.X + frmParent.Width/2, frmParent.Location.Y - frmParent.Height/4);
			Rectangle primaryMonitorArea = Screen.PrimaryScreen.Bounds;

			newLoc.X = Math.Min(newLoc.X, primaryMonitorArea.Width-this.Width);
			newLoc.Y = Math.Max(newLoc.Y, 0);
			Location = newLoc;
		}


		/// <summary>
		///	Use when Dlg is invoked from a Premises select.
		/// </summary>
		private void LoadAllAtPostcode()
		{
			// Positions run 0..n-1 in load order. A tab with no premises is removed, and if the
			// Residential tab goes, the Commercial tab becomes index 0.
			int iPos = 0;
			string sPremData = "";
			while (frmParent.objAdr.LoadPremise(sResidential, iPos, ref sPremData))
			{
				listBoxRes.Items.Add(sPremData);
				lstResPrems.Add(iPos);
				++iPos;
			}
			
			iPos = 0;
			while (frmParent.objAdr.LoadPremise(sCommercial, iPos, ref sPremData))
			{
				listBoxComm.Items.Add(sPremData);
				lstCommPrems.Add(iPos);
				++iPos;
			}

			if (lstResPrems.Count == 0)
			{
				tabCtrlPremises.TabPages.Remove(tabResidential);
				bResTabActive = false;
			}
			if (lstCommPrems.Count == 0)
				tabCtrlPremises.TabPages.Remove(tabCommercial);
		}
		/// <summary>
		/// Use when Dlg is invoked from filtering
		/// </summary>
		private void LoadFilteredPremises()
		{
			for (int i=0; i < lstFiltered.Count; ++i)
			{
				CPremise objPrem = (CPremise) lstFiltered[i];
				string sPremData = "";
				// 'R' is residential; any other category goes to the commercial list.
				if (objPrem.cCategory == 'R')
				{
					frmParent.objAdr.LoadPremise(sResidential, objPrem.nPremRecPos, ref sPremData);
					listBoxRes.Items.Add(sPremData);
					lstResPrems.Add(objPrem.nPremRecPos);
				}
				else
				{
					frmParent.objAdr.LoadPremise(sCommercial, objPrem.nPremRecPos, ref sPremData);
					listBoxComm.Items.Add(sPremData);
					lstCommPrems.Add(objPrem.nPremRecPos);
				}
			}
			if (lstResPrems.Count == 0)
			{
				tabCtrlPremises.TabPages.Remove(tabResidential);
				bResTabActive = false;
			}
			if (lstCommPrems.Count == 0)
				tabCtrlPremises.TabPages.Remove(tabCommercial);
		}

		/// <summary>
		/// Track which tab is active and rerun the search on it.
		/// </summary>
		private void OnChangeTab(object sender, EventArgs e)
		{
			// Index 0 means Residential only while that tab exists. Once it has been removed,
			// index 0 is Commercial, hence the item-count check.
			int iSel = tabCtrlPremises.SelectedIndex;
		
			bResTabActive = false;
			if (listBoxRes.Items.Count > 0 && iSel == 0)
				bResTabActive = true;

			// Because people don't like using the mouse.
			txtSearch.Focus();
			// The search is rerun so the newly shown list selects the match for the text already
			// typed. The handler ignores its arguments.
			if (txtSearch.Text != "")
				OnSearchTextChange(null, null);
		}

		private void OnSelectComm(object sender, EventArgs e)
		{
		}

		private void OnSelectRes(object sender, EventArgs e)
		{
		}

		private void OnSearchTextChange(object sender, EventArgs e)
		{
			// Logic for searching for item.
			string sSearch = txtSearch.Text.ToUpper();
			int iSearchLen = sSearch.Length;
			int iFoundItem = -1;

			if (bResTabActive)
			{
				for (int i=0; i < lstResPrems.Count; ++i)
				{
					string sItem = ((string)listBoxRes.Items[i]).ToUpper();
					// The length check keeps Substring from throwing on items shorter than the
					// search text.
					if (sItem.Length >= iSearchLen && sSearch == sItem.Substring(0, iSearchLen))
					{
						iFoundItem = i;
						break;
					}
				}

				// Search for sub string contained in any string upto length iSearchLen
				if (iFoundItem < 0)
				{
					for (int i=0; i < lstResPrems.Count; ++i)
					{
						string sItem = ((string)listBoxRes.Items[i]).ToUpper();
						if (sItem.Length >= iSearchLen && sItem.IndexOf(sSearch) >= 0)
						{
							iFoundItem = i;
							break;
						}
					}
				}

				if (iFoundItem >= 0)
					listBoxRes.SelectedIndex = iFoundItem;
			}
			else
			{
				for (int i=0; i < lstCommPrems.Count; ++i)
				{
					string sItem = ((string)listBoxComm.Items[i]).ToUpper();
					if (sItem.Length >= iSearchLen && sSearch == sItem.Substring(0, iSearchLen))
					{
						iFoundItem = i;
						break;
					}
				}

				if (iFoundItem < 0)
				{
					for (int i=0; i < lstCommPrems.Count; ++i)
					{
						string sItem = ((string)listBoxComm.Items[i]).ToUpper();
						if (sItem.Length >= iSearchLen && sItem.IndexOf(sSearch) >= 0)
						{
							iFoundItem = i;
							break;
						}
					}
				}

				if (iFoundItem >= 0)
					listBoxComm.SelectedIndex = iFoundItem;
			}
		}
		private void OnDoubleClickRes(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			// Pass user back to parent dialog with Premise selected.
			if (listBoxRes.SelectedIndex >= 0)
				SetResult();
			// The result is OK even with no selection. premSelected then keeps its earlier value,
			// which is null unless the constructor set it.
			DialogResult = DialogResult.OK;
			Close();
		}

		private void OnDoubleClickComm(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			// Pass user back to parent dialog with Premise selected.
			if (listBoxComm.SelectedIndex >= 0)
				SetResult();
			DialogResult = DialogResult.OK;
			Close();
		}

		private void OnKeyPressList(object sender, KeyPressEventArgs e)
		{
			// Return key terminates the search.
			if (e.KeyChar == '\r')
			{
				SetResult();
				DialogResult = DialogResult.OK;
				Close();
			}
		}
		/// <summary>
		/// Return key terminates the search
		/// </summary>
		private void OnKeyPressSearch(object sender, KeyPressEventArgs e)
		{
			// Enter in the search box closes through the active tab's double-click handler. That
			// handler does not use its MouseEventArgs.
			if (e.KeyChar == '\r')
				if (bResTabActive)
					OnDoubleClickRes(sender, null);
				else
					OnDoubleClickComm(sender, null);
		}

		private void OnOK(object sender, EventArgs e)
		{
			SetResult();
			DialogResult = DialogResult.OK;
			Close();
		}

		/// <summary>
		/// Retrieve the CPremise for the selection made.
		/// </summary>
		private void SetResult()
		{
			// The record position comes from the parallel list of the active tab, and the category
			// is 'R' or 'N' to match.
			int iSel = bResTabActive ? listBoxRes.SelectedIndex : listBoxComm.SelectedIndex;
			if (iSel >= 0)
			{
				int iRecPos = bResTabActive ? (int) lstResPrems[iSel] : (int) lstCommPrems[iSel];
				premSelected = new CPremise(sPostcode, nDupRoadPos, 
					bResTabActive ? 'R' : 'N', iRecPos);
			}
		}

		/// <summary>
		/// Show the tooltip: Called every mouseMove, tip shows only when reaches time-out.
		/// Check if on different item, then hide tip, make curr item current.
		/// Check new item & show tip.
		/// </summary>
		public void ShowToolTipResult()
		{
			// The tip text is set once per hovered item, after the pointer has rested on it for
			// more than 300 ms. Moving to another item restarts the timer.
			ListBox listBoxShown = tabCtrlPremises.SelectedTab == tabResidential ? listBoxRes : listBoxComm;
			if (listBoxShown == null)
				return;
			
			Point pt    = System.Windows.Forms.Cursor.Position;
			Point ptLoc = listBoxShown.PointToClient(pt);
			int nCurrItem = listBoxShown.IndexFromPoint(ptLoc);

			if (nCurrItem >= 0)
			{
				if (nCurrItem == nHoverResult)
				{
					TimeSpan tsHover = System.DateTime.Now - timHoverResult;
					if (!bShowTipResult && tsHover.TotalMilliseconds > 300)
					{
						string sTip = (string) listBoxShown.Items[nHoverResult]; // get tooltip content from highlighted result item.
						tipListResults.SetToolTip(listBoxShown, sTip);
						bShowTipResult = true;
						return;
					}
				}
				else
				{
					nHoverResult   = nCurrItem;
					timHoverResult = System.DateTime.Now;
					bShowTipResult = false;
					return;
				}
			}
			else
			{
				// Leaving all items resets the hover index, so coming back to the same item waits
				// the full delay again.
				nHoverResult = -1;
			}
		}

		private void OnCancel(object sender, EventArgs e)
		{
			// Return user back to parent with no Premise selected.
			DialogResult = DialogResult.Cancel;
			Close();
		}

		private void OnMove(object sender, EventArgs e)
		{
			// This keeps the help clip placed next to the dialog while it is dragged.
			if (frmParent.movDlg != null)
				frmParent.movDlg.PlaceMovie(this);
		}

		private void OnFormClosing(object sender, FormClosingEventArgs e)
		{
			// The clip stops whether the dialog closes with OK or Cancel.
			frmParent.StopMovie();
		}
		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(dlgSelectPremise));
			this.tabCtrlPremises = new System.Windows.Forms.TabControl();
			this.tabResidential = new System.Windows.Forms.TabPage();
			this.listBoxRes = new System.Windows.Forms.ListBox();
			this.tabCommercial = new System.Windows.Forms.TabPage();
			this.listBoxComm = new System.Windows.Forms.ListBox();
			this.txtSearch = new System.Windows.Forms.TextBox();
			this.tipListResults = new System.Windows.Forms.ToolTip(this.components);
			this.pboxGlass = new System.Windows.Forms.PictureBox();
			this.btnCancel = new AddressPlus.btnCustom();
			this.btnOK = new AddressPlus.btnCustom();
			this.tabCtrlPremises.SuspendLayout();
			this.tabResidential.SuspendLayout();
			this.tabCommercial.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.pboxGlass)).BeginInit();
			this.SuspendLayout();
			// 
			// tabCtrlPremises
			// 
			this.tabCtrlPremises.Controls.Add(this.tabResidential);
			this.tabCtrlPremises.Controls.Add(this.tabCommercial);
			this.tabCtrlPremises.Location = new System.Drawing.Point(25, 53);
			this.tabCtrlPremises.Name = "tabCtrlPremises";
			this.tabCtrlPremises.SelectedIndex = 0;
			this.tabCtrlPremises.Size = new System.Drawing.Size(200, 290);
			this.tabCtrlPremises.TabIndex = 1;
			this.tabCtrlPremises.SelectedIndexChanged += new System.EventHandler(this.OnChangeTab);
			// 
			// tabResidential
			// 
			this.tabResidential.Controls.Add(this.listBoxRes);
			this.tabResidential.Location = new System.Drawing.Point(4, 22);
			this.tabResidential.Name = "tabResidential";
			this.tabResidential.Padding = new System.Windows.Forms.Padding(3);
			this.tabResidential.Size = new System.Drawing.Size(192, 264);
			this.tabResidential.TabIndex = 0;
			this.tabResidential.Text = "Residential";
			this.tabResidential.UseVisualStyleBackColor = true;
			// 
			// listBoxRes
			// 
			this.listBoxRes.FormattingEnabled = true;
			this.listBoxRes.Location = new System.Drawing.Point(17, 21);
			this.listBoxRes.Name = "listBoxRes";
			this.listBoxRes.Size = new System.Drawing.Size(160, 225);
			this.listBoxRes.TabIndex = 0;
			this.listBoxRes.SelectedIndexChanged += new System.EventHandler(this.OnSelectRes);
			this.listBoxRes.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.OnKeyPressList);
			this.listBoxRes.MouseDoubleClick += new System.Windows.Forms.MouseEventHandler(this.OnDoubleClickRes);
			// 
			// tabCommercial
			// 
			this.tabCommercial.Controls.Add(this.listBoxComm);
			this.tabCommercial.Location = new System.Drawing.Point(4, 22);
			this.tabCommercial.Name = "tabCommercial";
			this.tabCommercial.Padding = new System.Windows.Forms.Padding(3);
			this.tabCommercial.Size = new System.Drawing.Size(192, 264);
			this.tabCommercial.TabIndex = 1;
			this.tabCommercial.Text = "Commercial";
			this.tabCommercial.UseVisualStyleBackColor = true;
			// 
			// listBoxComm
			// 
			this.listBoxComm.FormattingEnabled = true;
			this.listBoxComm.Location = new System.Drawing.Point(17, 21);
			this.listBoxComm.Name = "listBoxComm";
			this.listBoxComm.Size = new System.Drawing.Size(160, 225);
			this.listBoxComm.TabIndex = 0;
			this.listBoxComm.SelectedIndexChanged += new System.EventHandler(this.OnSelectComm);
			this.listBoxComm.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.OnKeyPressList);
			this.listBoxComm.MouseDoubleClick += new System.Windows.Forms.MouseEventHandler(this.OnDoubleClickComm);
			// 
			// txtSearch
			// 
			this.txtSearch.Location = new System.Drawing.Point(25, 16);
			this.txtSearch.Name = "txtSearch";
			this.txtSearch.Size = new System.Drawing.Size(180, 20);
			this.txtSearch.TabIndex = 0;
			this.txtSearch.TextChanged += new System.EventHandler(this.OnSearchTextChange);
			this.txtSearch.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.OnKeyPressSearch);
			// 
			// pboxGlass
			// 
			this.pboxGlass.Image = ((System.Drawing.Image)(resources.GetObject("pboxGlass.Image")));
			this.pboxGlass.Location = new System.Drawing.Point(207, 16);
			this.pboxGlass.Name = "pboxGlass";
			this.pboxGlass.Size = new System.Drawing.Size(20, 20);
			this.pboxGlass.TabIndex = 4;
			this.pboxGlass.TabStop = false;
			// 
			// btnCancel
			// 
			this.btnCancel.Location = new System.Drawing.Point(108, 360);
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.Size = new System.Drawing.Size(71, 33);
			this.btnCancel.TabIndex = 3;
			this.btnCancel.Text = "Cancel";
			this.btnCancel.UseVisualStyleBackColor = true;
			this.btnCancel.Click += new System.EventHandler(this.OnCancel);
			// 
			// btnOK
			// 
			this.btnOK.Location = new System.Drawing.Point(25, 359);
			this.btnOK.Name = "btnOK";
			this.btnOK.Size = new System.Drawing.Size(71, 33);
			this.btnOK.TabIndex = 2;
			this.btnOK.Text = "OK";
			this.btnOK.UseVisualStyleBackColor = true;
			this.btnOK.Click += new System.EventHandler(this.OnOK);
			// 
			// dlgSelectPremise
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(253, 411);
			this.Controls.Add(this.btnCancel);
			this.Controls.Add(this.btnOK);
			this.Controls.Add(this.pboxGlass);
			this.Controls.Add(this.txtSearch);
			this.Controls.Add(this.tabCtrlPremises);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.Name = "dlgSelectPremise";
			this.Text = "Premises";
			this.Activated += new System.EventHandler(this.OnActivate);
			this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.OnFormClosing);
			this.Load += new System.EventHandler(this.OnLoad);
			this.Move += new System.EventHandler(this.OnMove);
			this.tabCtrlPremises.ResumeLayout(false);
			this.tabResidential.ResumeLayout(false);
			this.tabCommercial.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.pboxGlass)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();
			}
		#endregion
		}
	}
