/*
 * Declares the dialog's controls and the state shared by its handlers, and builds a layout of
 * three group boxes plus an OK button. It wires the Load, Activated and FormClosing events, the
 * copy buttons and the type radio buttons to handlers in the dialog's main file.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace AddressPlus
{
	partial class dlgDetails
	{
		/// <summary>
		/// Set by the constructor before InitializeComponent and read throughout loading.
		/// </summary>
		private frmMain frmParent;
		private CPremise prem;
		/// <summary>
		/// Written on the UI thread by ShowPositionData, then read by the worker's DoWork and by
		/// OnCopyLongLat.
		/// </summary>
		private double dLong;
		private double dLat;
		/// <summary>
		/// Written on the worker thread, then read on the UI thread by OnIdle and OnCopyWhat3Words.
		/// </summary>
		private string sWhat3Words;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components;
		private btnCustom btnOK;
		private System.Windows.Forms.Label lblCounty;
		private System.Windows.Forms.Label lblDistrict;
		private System.Windows.Forms.Label lblWard;
		private System.Windows.Forms.GroupBox grpAdmin;
		private System.Windows.Forms.Label lblNHS;
		private System.Windows.Forms.GroupBox grpPosition;
		private System.Windows.Forms.Label lblGridRef;
		private System.Windows.Forms.Label lblLongitude;
		private System.Windows.Forms.GroupBox grpPremise;
		public System.Windows.Forms.TextBox txtUDPRN;
		private System.Windows.Forms.TextBox txtDPS;
		private System.Windows.Forms.Label lblUDPRN;
		private System.Windows.Forms.Label lblDPS;
		private System.Windows.Forms.TextBox txtCounty;
		private System.Windows.Forms.TextBox txtDistrict;
		private System.Windows.Forms.TextBox txtWardName;
		private System.Windows.Forms.TextBox txtNHSName;
		private System.Windows.Forms.TextBox txtLongLat;
		private System.Windows.Forms.TextBox txtGridRef;
		private btnCustom btnCopyLongLat;
		private btnCustom btnCopyGridRef;
		private btnCustom btnCopyBarcode;
		private System.Windows.Forms.PictureBox picUK;
		private System.Windows.Forms.TextBox txtCountry;
		private System.Windows.Forms.Label lblCountry;
		private System.Windows.Forms.PictureBox picMailMark;
		private System.Windows.Forms.Label lblMailMark;
		private System.Windows.Forms.RadioButton rdoLarge;
		private System.Windows.Forms.RadioButton rdoCommercial;
		private System.Windows.Forms.RadioButton rdoResidential;
		private System.Windows.Forms.Label lblPremType;
		public System.Windows.Forms.TextBox txtUPRN;
		private System.Windows.Forms.Label lblUPRN;
		private btnCustom btnCopyWhat3Words;
		private System.Windows.Forms.TextBox txtWhat3Words;
		private System.Windows.Forms.Label lblWhat3Words;
		private System.ComponentModel.BackgroundWorker bkworkW3W;

		/// <summary>
		/// Only the components container is released here; the base call handles the form itself.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
				components.Dispose();
			base.Dispose(disposing);
		}

		/// <summary>
		/// Layout is suspended while controls are created and placed, then resumed once at the end,
		/// so positions are worked out in a single pass.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(dlgDetails));
			this.lblCounty = new System.Windows.Forms.Label();
			this.lblDistrict = new System.Windows.Forms.Label();
			this.lblWard = new System.Windows.Forms.Label();
			this.grpAdmin = new System.Windows.Forms.GroupBox();
			this.txtCountry = new System.Windows.Forms.TextBox();
			this.lblCountry = new System.Windows.Forms.Label();
			this.txtNHSName = new System.Windows.Forms.TextBox();
			this.txtWardName = new System.Windows.Forms.TextBox();
			this.txtDistrict = new System.Windows.Forms.TextBox();
			this.txtCounty = new System.Windows.Forms.TextBox();
			this.lblNHS = new System.Windows.Forms.Label();
			this.grpPosition = new System.Windows.Forms.GroupBox();
			this.btnCopyWhat3Words = new btnCustom();
			this.txtWhat3Words = new System.Windows.Forms.TextBox();
			this.lblWhat3Words = new System.Windows.Forms.Label();
			this.picUK = new System.Windows.Forms.PictureBox();
			this.btnCopyLongLat = new btnCustom();
			this.btnCopyGridRef = new btnCustom();
			this.txtLongLat = new System.Windows.Forms.TextBox();
			this.txtGridRef = new System.Windows.Forms.TextBox();
			this.lblLongitude = new System.Windows.Forms.Label();
			this.lblGridRef = new System.Windows.Forms.Label();
			this.grpPremise = new System.Windows.Forms.GroupBox();
			this.txtUPRN = new System.Windows.Forms.TextBox();
			this.lblUPRN = new System.Windows.Forms.Label();
			this.txtUDPRN = new System.Windows.Forms.TextBox();
			this.lblUDPRN = new System.Windows.Forms.Label();
			this.rdoLarge = new System.Windows.Forms.RadioButton();
			this.rdoCommercial = new System.Windows.Forms.RadioButton();
			this.rdoResidential = new System.Windows.Forms.RadioButton();
			this.picMailMark = new System.Windows.Forms.PictureBox();
			this.lblMailMark = new System.Windows.Forms.Label();
			this.btnCopyBarcode = new btnCustom();
			this.lblDPS = new System.Windows.Forms.Label();
			this.txtDPS = new System.Windows.Forms.TextBox();
			this.lblPremType = new System.Windows.Forms.Label();
			this.btnOK = new btnCustom();
			this.bkworkW3W = new System.ComponentModel.BackgroundWorker();
			this.grpAdmin.SuspendLayout();
			this.grpPosition.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.picUK)).BeginInit();
			this.grpPremise.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.picMailMark)).BeginInit();
			this.SuspendLayout();
			// 
			// lblCounty
			// 
			this.lblCounty.AutoSize = true;
			this.lblCounty.Location = new System.Drawing.Point(11, 28);
			this.lblCounty.Name = "lblCounty";
			this.lblCounty.Size = new System.Drawing.Size(77, 13);
			this.lblCounty.TabIndex = 0;
			this.lblCounty.Text = "County council";
			// 
			// lblDistrict
			// 
			this.lblDistrict.AutoSize = true;
			this.lblDistrict.Location = new System.Drawing.Point(259, 28);
			this.lblDistrict.Name = "lblDistrict";
			this.lblDistrict.Size = new System.Drawing.Size(76, 13);
			this.lblDistrict.TabIndex = 2;
			this.lblDistrict.Text = "District council";
			// 
			// lblWard
			// 
			this.lblWard.AutoSize = true;
			this.lblWard.Location = new System.Drawing.Point(11, 54);
			this.lblWard.Name = "lblWard";
			this.lblWard.Size = new System.Drawing.Size(77, 13);
			this.lblWard.TabIndex = 4;
			this.lblWard.Text = "Electoral Ward";
			// 
			// grpAdmin
			// 
			this.grpAdmin.Controls.Add(this.txtCountry);
			this.grpAdmin.Controls.Add(this.lblCountry);
			this.grpAdmin.Controls.Add(this.txtNHSName);
			this.grpAdmin.Controls.Add(this.txtWardName);
			this.grpAdmin.Controls.Add(this.txtDistrict);
			this.grpAdmin.Controls.Add(this.txtCounty);
			this.grpAdmin.Controls.Add(this.lblNHS);
			this.grpAdmin.Controls.Add(this.lblWard);
			this.grpAdmin.Controls.Add(this.lblDistrict);
			this.grpAdmin.Controls.Add(this.lblCounty);
			this.grpAdmin.Location = new System.Drawing.Point(14, 9);
			this.grpAdmin.Name = "grpAdmin";
			this.grpAdmin.Size = new System.Drawing.Size(467, 106);
			this.grpAdmin.TabIndex = 6;
			this.grpAdmin.TabStop = false;
			this.grpAdmin.Text = "Administration";
			// 
			// txtCountry
			// 
			this.txtCountry.Location = new System.Drawing.Point(340, 76);
			this.txtCountry.Name = "txtCountry";
			this.txtCountry.ReadOnly = true;
			this.txtCountry.Size = new System.Drawing.Size(119, 20);
			this.txtCountry.TabIndex = 15;
			this.txtCountry.TabStop = false;
			// 
			// lblCountry
			// 
			this.lblCountry.AutoSize = true;
			this.lblCountry.Location = new System.Drawing.Point(259, 80);
			this.lblCountry.Name = "lblCountry";
			this.lblCountry.Size = new System.Drawing.Size(43, 13);
			this.lblCountry.TabIndex = 14;
			this.lblCountry.Text = "Country";
			// 
			// txtNHSName
			// 
			this.txtNHSName.Location = new System.Drawing.Point(110, 76);
			this.txtNHSName.Name = "txtNHSName";
			this.txtNHSName.ReadOnly = true;
			this.txtNHSName.Size = new System.Drawing.Size(119, 20);
			this.txtNHSName.TabIndex = 13;
			this.txtNHSName.TabStop = false;
			// 
			// txtWardName
			// 
			this.txtWardName.Location = new System.Drawing.Point(110, 50);
			this.txtWardName.Name = "txtWardName";
			this.txtWardName.ReadOnly = true;
			this.txtWardName.Size = new System.Drawing.Size(119, 20);
			this.txtWardName.TabIndex = 12;
			this.txtWardName.TabStop = false;
			// 
			// txtDistrict
			// 
			this.txtDistrict.Location = new System.Drawing.Point(340, 24);
			this.txtDistrict.Name = "txtDistrict";
			this.txtDistrict.ReadOnly = true;
			this.txtDistrict.Size = new System.Drawing.Size(119, 20);
			this.txtDistrict.TabIndex = 11;
			this.txtDistrict.TabStop = false;
			// 
			// txtCounty
			// 
			this.txtCounty.Location = new System.Drawing.Point(110, 24);
			this.txtCounty.Name = "txtCounty";
			this.txtCounty.ReadOnly = true;
			this.txtCounty.Size = new System.Drawing.Size(119, 20);
			this.txtCounty.TabIndex = 10;
			this.txtCounty.TabStop = false;
			// 
			// lblNHS
			// 
			this.lblNHS.AutoSize = true;
			this.lblNHS.Location = new System.Drawing.Point(11, 80);
			this.lblNHS.Name = "lblNHS";
			this.lblNHS.Size = new System.Drawing.Size(74, 13);
			this.lblNHS.TabIndex = 8;
			this.lblNHS.Text = "NHS Authority";
			// 
			// grpPosition
			// 
			this.grpPosition.Controls.Add(this.btnCopyWhat3Words);
			this.grpPosition.Controls.Add(this.txtWhat3Words);
			this.grpPosition.Controls.Add(this.lblWhat3Words);
			this.grpPosition.Controls.Add(this.picUK);
			this.grpPosition.Controls.Add(this.btnCopyLongLat);
			this.grpPosition.Controls.Add(this.btnCopyGridRef);
			this.grpPosition.Controls.Add(this.txtLongLat);
			this.grpPosition.Controls.Add(this.txtGridRef);
			this.grpPosition.Controls.Add(this.lblLongitude);
			this.grpPosition.Controls.Add(this.lblGridRef);
			this.grpPosition.Location = new System.Drawing.Point(17, 121);
			this.grpPosition.Name = "grpPosition";
			this.grpPosition.Size = new System.Drawing.Size(464, 148);
			this.grpPosition.TabIndex = 10;
			this.grpPosition.TabStop = false;
			this.grpPosition.Text = "Position";
			// 
			// btnCopyWhat3Words
			// 
			this.btnCopyWhat3Words.Location = new System.Drawing.Point(271, 105);
			this.btnCopyWhat3Words.Name = "btnCopyWhat3Words";
			this.btnCopyWhat3Words.Size = new System.Drawing.Size(75, 23);
			this.btnCopyWhat3Words.TabIndex = 22;
			this.btnCopyWhat3Words.Text = "Copy";
			this.btnCopyWhat3Words.UseVisualStyleBackColor = true;
			this.btnCopyWhat3Words.Click += new System.EventHandler(this.OnCopyWhat3Words);
			// 
			// txtWhat3Words
			// 
			this.txtWhat3Words.Location = new System.Drawing.Point(107, 106);
			this.txtWhat3Words.Name = "txtWhat3Words";
			this.txtWhat3Words.ReadOnly = true;
			this.txtWhat3Words.Size = new System.Drawing.Size(140, 20);
			this.txtWhat3Words.TabIndex = 21;
			this.txtWhat3Words.TabStop = false;
			// 
			// lblWhat3Words
			// 
			this.lblWhat3Words.AutoSize = true;
			this.lblWhat3Words.Location = new System.Drawing.Point(8, 110);
			this.lblWhat3Words.Name = "lblWhat3Words";
			this.lblWhat3Words.Size = new System.Drawing.Size(70, 13);
			this.lblWhat3Words.TabIndex = 20;
			this.lblWhat3Words.Text = "What3Words";
			// 
			// picUK
			// 
			this.picUK.Image = ((System.Drawing.Image)(resources.GetObject("picUK.Image")));
			this.picUK.Location = new System.Drawing.Point(358, 15);
			this.picUK.Name = "picUK";
			this.picUK.Size = new System.Drawing.Size(97, 126);
			this.picUK.TabIndex = 19;
			this.picUK.TabStop = false;
			// 
			// btnCopyLongLat
			// 
			this.btnCopyLongLat.Location = new System.Drawing.Point(271, 66);
			this.btnCopyLongLat.Name = "btnCopyLongLat";
			this.btnCopyLongLat.Size = new System.Drawing.Size(75, 23);
			this.btnCopyLongLat.TabIndex = 18;
			this.btnCopyLongLat.Text = "Copy";
			this.btnCopyLongLat.UseVisualStyleBackColor = true;
			this.btnCopyLongLat.Click += new System.EventHandler(this.OnCopyLongLat);
			// 
			// btnCopyGridRef
			// 
			this.btnCopyGridRef.Location = new System.Drawing.Point(271, 27);
			this.btnCopyGridRef.Name = "btnCopyGridRef";
			this.btnCopyGridRef.Size = new System.Drawing.Size(75, 23);
			this.btnCopyGridRef.TabIndex = 17;
			this.btnCopyGridRef.Text = "Copy";
			this.btnCopyGridRef.UseVisualStyleBackColor = true;
			this.btnCopyGridRef.Click += new System.EventHandler(this.OnCopyGridRef);
			// 
			// txtLongLat
			// 
			this.txtLongLat.Location = new System.Drawing.Point(107, 67);
			this.txtLongLat.Name = "txtLongLat";
			this.txtLongLat.ReadOnly = true;
			this.txtLongLat.Size = new System.Drawing.Size(140, 20);
			this.txtLongLat.TabIndex = 16;
			this.txtLongLat.TabStop = false;
			// 
			// txtGridRef
			// 
			this.txtGridRef.Location = new System.Drawing.Point(107, 28);
			this.txtGridRef.Name = "txtGridRef";
			this.txtGridRef.ReadOnly = true;
			this.txtGridRef.Size = new System.Drawing.Size(140, 20);
			this.txtGridRef.TabIndex = 15;
			this.txtGridRef.TabStop = false;
			// 
			// lblLongitude
			// 
			this.lblLongitude.AutoSize = true;
			this.lblLongitude.Location = new System.Drawing.Point(8, 71);
			this.lblLongitude.Name = "lblLongitude";
			this.lblLongitude.Size = new System.Drawing.Size(97, 13);
			this.lblLongitude.TabIndex = 10;
			this.lblLongitude.Text = "Longitude/Latitude";
			// 
			// lblGridRef
			// 
			this.lblGridRef.AutoSize = true;
			this.lblGridRef.Location = new System.Drawing.Point(8, 32);
			this.lblGridRef.Name = "lblGridRef";
			this.lblGridRef.Size = new System.Drawing.Size(74, 13);
			this.lblGridRef.TabIndex = 0;
			this.lblGridRef.Text = "Grid reference";
			// 
			// grpPremise
			// 
			this.grpPremise.Controls.Add(this.txtUPRN);
			this.grpPremise.Controls.Add(this.lblUPRN);
			this.grpPremise.Controls.Add(this.txtUDPRN);
			this.grpPremise.Controls.Add(this.lblUDPRN);
			this.grpPremise.Controls.Add(this.rdoLarge);
			this.grpPremise.Controls.Add(this.rdoCommercial);
			this.grpPremise.Controls.Add(this.rdoResidential);
			this.grpPremise.Controls.Add(this.picMailMark);
			this.grpPremise.Controls.Add(this.lblMailMark);
			this.grpPremise.Controls.Add(this.btnCopyBarcode);
			this.grpPremise.Controls.Add(this.lblDPS);
			this.grpPremise.Controls.Add(this.txtDPS);
			this.grpPremise.Controls.Add(this.lblPremType);
			this.grpPremise.Location = new System.Drawing.Point(17, 275);
			this.grpPremise.Name = "grpPremise";
			this.grpPremise.Size = new System.Drawing.Size(464, 149);
			this.grpPremise.TabIndex = 11;
			this.grpPremise.TabStop = false;
			this.grpPremise.Text = "Premise";
			// 
			// txtUPRN
			// 
			this.txtUPRN.Location = new System.Drawing.Point(366, 52);
			this.txtUPRN.MaxLength = 6;
			this.txtUPRN.Name = "txtUPRN";
			this.txtUPRN.ReadOnly = true;
			this.txtUPRN.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
			this.txtUPRN.Size = new System.Drawing.Size(90, 20);
			this.txtUPRN.TabIndex = 35;
			this.txtUPRN.TabStop = false;
			// 
			// lblUPRN
			// 
			this.lblUPRN.AutoSize = true;
			this.lblUPRN.Location = new System.Drawing.Point(322, 56);
			this.lblUPRN.Name = "lblUPRN";
			this.lblUPRN.Size = new System.Drawing.Size(38, 13);
			this.lblUPRN.TabIndex = 34;
			this.lblUPRN.Text = "UPRN";
			// 
			// txtUDPRN
			// 
			this.txtUDPRN.Location = new System.Drawing.Point(104, 52);
			this.txtUDPRN.MaxLength = 6;
			this.txtUDPRN.Name = "txtUDPRN";
			this.txtUDPRN.ReadOnly = true;
			this.txtUDPRN.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
			this.txtUDPRN.Size = new System.Drawing.Size(67, 20);
			this.txtUDPRN.TabIndex = 22;
			this.txtUDPRN.TabStop = false;
			// 
			// lblUDPRN
			// 
			this.lblUDPRN.AutoSize = true;
			this.lblUDPRN.Location = new System.Drawing.Point(11, 56);
			this.lblUDPRN.Name = "lblUDPRN";
			this.lblUDPRN.Size = new System.Drawing.Size(46, 13);
			this.lblUDPRN.TabIndex = 19;
			this.lblUDPRN.Text = "UDPRN";
			// 
			// rdoLarge
			// 
			this.rdoLarge.AutoSize = true;
			this.rdoLarge.Location = new System.Drawing.Point(323, 25);
			this.rdoLarge.Name = "rdoLarge";
			this.rdoLarge.Size = new System.Drawing.Size(52, 17);
			this.rdoLarge.TabIndex = 32;
			this.rdoLarge.TabStop = true;
			this.rdoLarge.Text = "Large";
			this.rdoLarge.UseVisualStyleBackColor = true;
			this.rdoLarge.CheckedChanged += new System.EventHandler(this.DisableChange);
			// 
			// rdoCommercial
			// 
			this.rdoCommercial.AutoSize = true;
			this.rdoCommercial.Location = new System.Drawing.Point(206, 25);
			this.rdoCommercial.Name = "rdoCommercial";
			this.rdoCommercial.Size = new System.Drawing.Size(95, 17);
			this.rdoCommercial.TabIndex = 31;
			this.rdoCommercial.TabStop = true;
			this.rdoCommercial.Text = "Non-residential";
			this.rdoCommercial.UseVisualStyleBackColor = true;
			this.rdoCommercial.CheckedChanged += new System.EventHandler(this.DisableChange);
			// 
			// rdoResidential
			// 
			this.rdoResidential.AutoSize = true;
			this.rdoResidential.Location = new System.Drawing.Point(107, 25);
			this.rdoResidential.Name = "rdoResidential";
			this.rdoResidential.Size = new System.Drawing.Size(77, 17);
			this.rdoResidential.TabIndex = 30;
			this.rdoResidential.TabStop = true;
			this.rdoResidential.Text = "Residential";
			this.rdoResidential.UseVisualStyleBackColor = true;
			this.rdoResidential.CheckedChanged += new System.EventHandler(this.DisableChange);
			// 
			// picMailMark
			// 
			this.picMailMark.Location = new System.Drawing.Point(104, 85);
			this.picMailMark.Name = "picMailMark";
			this.picMailMark.Size = new System.Drawing.Size(140, 50);
			this.picMailMark.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
			this.picMailMark.TabIndex = 28;
			this.picMailMark.TabStop = false;
			// 
			// lblMailMark
			// 
			this.lblMailMark.AutoSize = true;
			this.lblMailMark.Location = new System.Drawing.Point(11, 89);
			this.lblMailMark.Name = "lblMailMark";
			this.lblMailMark.Size = new System.Drawing.Size(50, 13);
			this.lblMailMark.TabIndex = 29;
			this.lblMailMark.Text = "MailMark";
			// 
			// btnCopyBarcode
			// 
			this.btnCopyBarcode.Location = new System.Drawing.Point(274, 97);
			this.btnCopyBarcode.Name = "btnCopyBarcode";
			this.btnCopyBarcode.Size = new System.Drawing.Size(75, 23);
			this.btnCopyBarcode.TabIndex = 26;
			this.btnCopyBarcode.Text = "Copy";
			this.btnCopyBarcode.UseVisualStyleBackColor = true;
			this.btnCopyBarcode.Click += new System.EventHandler(this.OnCopyBarcode);
			// 
			// lblDPS
			// 
			this.lblDPS.AutoSize = true;
			this.lblDPS.Location = new System.Drawing.Point(203, 56);
			this.lblDPS.Name = "lblDPS";
			this.lblDPS.Size = new System.Drawing.Size(29, 13);
			this.lblDPS.TabIndex = 18;
			this.lblDPS.Text = "DPS";
			// 
			// txtDPS
			// 
			this.txtDPS.Location = new System.Drawing.Point(239, 52);
			this.txtDPS.MaxLength = 6;
			this.txtDPS.Name = "txtDPS";
			this.txtDPS.ReadOnly = true;
			this.txtDPS.Size = new System.Drawing.Size(27, 20);
			this.txtDPS.TabIndex = 21;
			this.txtDPS.TabStop = false;
			// 
			// lblPremType
			// 
			this.lblPremType.AutoSize = true;
			this.lblPremType.Location = new System.Drawing.Point(11, 29);
			this.lblPremType.Name = "lblPremType";
			this.lblPremType.Size = new System.Drawing.Size(31, 13);
			this.lblPremType.TabIndex = 33;
			this.lblPremType.Text = "Type";
			// 
			// btnOK
			// 
			this.btnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.btnOK.Location = new System.Drawing.Point(228, 434);
			this.btnOK.Name = "btnOK";
			this.btnOK.Size = new System.Drawing.Size(71, 33);
			this.btnOK.TabIndex = 13;
			this.btnOK.Text = "OK";
			this.btnOK.UseVisualStyleBackColor = true;
			// 
			// dlgDetails
			// 
			this.AcceptButton = this.btnOK;
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(525, 481);
			this.Controls.Add(this.btnOK);
			this.Controls.Add(this.grpPremise);
			this.Controls.Add(this.grpPosition);
			this.Controls.Add(this.grpAdmin);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "dlgDetails";
			this.Text = "Details";
			this.Activated += new System.EventHandler(this.OnActivate);
			this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.OnClosing);
			this.Load += new System.EventHandler(this.OnLoad);
			this.grpAdmin.ResumeLayout(false);
			this.grpAdmin.PerformLayout();
			this.grpPosition.ResumeLayout(false);
			this.grpPosition.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.picUK)).EndInit();
			this.grpPremise.ResumeLayout(false);
			this.grpPremise.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.picMailMark)).EndInit();
			this.ResumeLayout(false);
		}
	}
}
