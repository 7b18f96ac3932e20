/*
 * Lets the user pick one road from a list and reports its index back. The caller fills lstRoadData
 * and sAreaData before showing the dialog, because OnLoad reads both to build each line through
 * frmParent.FormStreetAddress. The chosen position is kept in iSelect, which is updated on every
 * selection change and on double-click, for the caller to read after an OK result.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;

namespace AddressPlus
{
	public class dlgSelectRoad : Form
	{
		private frmMain frmParent;
		private System.Windows.Forms.ListBox lstRoads;
		private btnCustom btnOK;
		private btnCustom btnCancel;
		public  ArrayList lstRoadData;
		public string sAreaData;
		public int iSelect;

		private System.ComponentModel.IContainer components;
		
		public dlgSelectRoad(frmMain frm)
		{
			frmParent = frm;
				
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
		}


		private void OnLoad(object sender, System.EventArgs e)
		{
			TopMost = frmParent.TopMost;
			btnOK.SetImages(AddressPlus.Properties.Resources.btnOK, AddressPlus.Properties.Resources.btnOK);
			btnCancel.SetImages(AddressPlus.Properties.Resources.btnCancel, AddressPlus.Properties.Resources.btnCancel);
			for (int i=0; i < lstRoadData.Count; ++i)
			{
				string sText = "";
				frmParent.FormStreetAddress(sAreaData, (string) lstRoadData[i], ref sText);
				// Remove Postcode from end of road (beyond last semicolon)
				int iSC = sText.LastIndexOf(';');
				// Keeps only the text before the last semicolon, so "High St;Town;AB1 2CD" becomes
				// "High St;Town".
				sText = sText.Substring(0, iSC);
				lstRoads.Items.Add(sText);
			}
			lstRoads.SelectedIndex = 0;
			iSelect = 0;
		}

		private void OnActivate(object sender, EventArgs e)
		{
			// Starts at the parent's horizontal centre and a quarter of its height below its top.
			// It then clamps so the right edge stays on the primary screen and the top is not
			// above 0. For example, X 1800 on a screen 1920 wide with a dialog 379 wide becomes
			// 1541.
			Point newLoc = new Point(frmParent.Location.X + frmParent.Width/2, frmParent.Location.Y + frmParent.Height/4);
			Rectangle primaryMonitorArea = Screen.PrimaryScreen.Bounds;

			newLoc.X = Math.Min(newLoc.X, primaryMonitorArea.Width-this.Width);
			newLoc.Y = Math.Max(newLoc.Y, 0);
			Location = newLoc;
		}

		private void OnSelect(object sender, System.EventArgs e)
		{
			iSelect = lstRoads.SelectedIndex;
		}

		private void OnDbleClick(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			iSelect = lstRoads.SelectedIndex;
			DialogResult = DialogResult.OK;
			Close();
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
			this.lstRoads = new System.Windows.Forms.ListBox();
			this.btnCancel = new AddressPlus.btnCustom();
			this.btnOK = new AddressPlus.btnCustom();
			this.SuspendLayout();
			// 
			// lstRoads
			// 
			this.lstRoads.FormattingEnabled = true;
			this.lstRoads.Location = new System.Drawing.Point(12, 16);
			this.lstRoads.Name = "lstRoads";
			this.lstRoads.Size = new System.Drawing.Size(239, 69);
			this.lstRoads.TabIndex = 0;
			this.lstRoads.SelectedIndexChanged += new System.EventHandler(this.OnSelect);
			this.lstRoads.MouseDoubleClick += new System.Windows.Forms.MouseEventHandler(this.OnDbleClick);
			// 
			// btnCancel
			// 
			this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.btnCancel.Location = new System.Drawing.Point(267, 56);
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.Size = new System.Drawing.Size(75, 29);
			this.btnCancel.TabIndex = 4;
			this.btnCancel.Text = "Cancel";
			this.btnCancel.UseVisualStyleBackColor = true;
			// 
			// btnOK
			// 
			this.btnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.btnOK.Location = new System.Drawing.Point(267, 16);
			this.btnOK.Name = "btnOK";
			this.btnOK.Size = new System.Drawing.Size(75, 28);
			this.btnOK.TabIndex = 3;
			this.btnOK.Text = "OK";
			this.btnOK.UseVisualStyleBackColor = true;
			// 
			// dlgSelectRoad
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(363, 106);
			this.Controls.Add(this.btnCancel);
			this.Controls.Add(this.btnOK);
			this.Controls.Add(this.lstRoads);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "dlgSelectRoad";
			this.Text = "Select Road";
			this.Activated += new System.EventHandler(this.OnActivate);
			this.Load += new System.EventHandler(this.OnLoad);
			this.ResumeLayout(false);
		}
		#endregion
	}
}
