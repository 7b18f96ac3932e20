/*
 * Shows licence details for the main window. On load it reads LicenceData.xml beside the executing
 * assembly, then fills the key label with "Demonstration", the expiry label with the install date
 * setting plus three months, and the PAF label with a quarter and year from the parent's objAdr
 * when it has a data path. Reset asks for confirmation, deletes sLicenceFile (retrying after
 * starting an elevated copy of the program) and sets bReset. If the delete succeeded and today is
 * not past a date built from objAdr.LicenceDate values, it mails the parent's contact.
 * DeleteLicenceFile does the deletion without any dialog.
 */
using System;
using System.Linq;
using System.ComponentModel;
using System.Windows.Forms;
using System.Diagnostics;
using System.IO;
using System.Reflection;

namespace AddressPlus {
	public class dlgLicence : Form
	{
		/// <summary>
		/// Set by the constructor; OnLoad, OnActivate and OnReset all dereference it.
		/// </summary>
		public frmMain frmParent = null;
		/// <summary>
		/// Becomes true only when a delete of the licence file returns without throwing; public, so
		/// the owner can read it after the dialog closes.
		/// </summary>
		public bool bReset;

		/// <summary>
		/// Path used by OnReset for the prompt text, the delete and the folder passed to
		/// objAdr.LicenceData.
		/// </summary>
		private string sLicenceFile;

		private System.ComponentModel.IContainer components;

		private btnCustom btnOK;
		private Label lblKey;
		private btnCustom btnReset;
		private Label lblKeyData;
		private Label lblExpiry;
		private Label lblExpiryData;
		private Label lblPAFData;
		private Label lblPAF;

		public dlgLicence(frmMain frm)
		{
			InitializeComponent();
			this.frmParent = frm;
			btnOK.SetImages( Properties.Resources.btnOK, Properties.Resources.btnOK);
			btnReset.SetImages(Properties.Resources.btnReset,  Properties.Resources.btnReset);
			bReset = false;
			this.StartPosition = FormStartPosition.CenterParent;
		}

		private void OnLoad( object sender, EventArgs e )
		{
			this.TopMost = frmParent.TopMost;

			// Display licence data, (if any)
			string sLicenceFolder = Path.GetDirectoryName( Assembly.GetExecutingAssembly().Location );
			// Trailing backslash lets file names be appended directly.
			if( !sLicenceFolder.EndsWith( "\\" ) )
				sLicenceFolder += "\\";
			string sLicenceKey;
			GetLicenceData( sLicenceFolder, out sLicenceKey );

			// The label shows this text whatever GetLicenceData found, and Reset is disabled.
			sLicenceKey = "Demonstration";
			btnReset.Enabled = false;

			string sLicenceExpiry = "";
				// Drops the time part of the stored install date; AddMonths clamps the day to the
				// end of the target month when that day does not exist.
				DateTime dtInstall = new DateTime(Properties.Settings.Default.InstallDate.Year, Properties.Settings.Default.InstallDate.Month, Properties.Settings.Default.InstallDate.Day);
				DateTime dtExpire = dtInstall.AddMonths(3);
				sLicenceExpiry = dtExpire.ToString("dd/MM/yyyy");

			string sPafDate = "";
			// With an empty data path the label is left blank.
			if( frmParent.objAdr.sDataPath != "" )
			{
				int nQuarter = 0, nYear = 0;
				frmParent.objAdr.GetDateStamp( ref nYear, ref nQuarter );
				sPafDate = "Quarter " + nQuarter.ToString() + ", " + nYear.ToString();
			}

			this.lblKeyData.Text = sLicenceKey;
			this.lblExpiryData.Text = sLicenceExpiry;
			this.lblPAFData.Text = sPafDate;
		}
		private void OnActivate( object sender, EventArgs e )
		{
			// Unlike the about dialog, this anchors a quarter of the parent's height below its
			// top; e.g. parent at (100,400) sized 800x600 gives (500,550). It replaces the
			// CenterParent position on every activation.
			System.Drawing.Point pt = new System.Drawing.Point( this.frmParent.Location.X + (this.frmParent.Width / 2),
				this.frmParent.Location.Y + (this.frmParent.Height / 4) );

			System.Drawing.Rectangle r = Screen.PrimaryScreen.Bounds; // get the desktop size

			// keep the window within the desktop area no matter what
			pt.X = Math.Min( pt.X, r.Width - this.Width );
			pt.Y = Math.Max( pt.Y, 0 );
			this.Location = pt;
		}

		/*
		Success : return 0
		Failed : return a non-zero error code
		*/
		int GetLicenceData( string sLicenceFolder, out string sLicenceKey )
		{
			// Codes: 0 success, 1 folder missing, 2 open or read failed, 3 key not eight
			// characters, 4 no complete LicenceKey element.
			int nDataRead = 0;
			sLicenceKey = "";

			if( !Directory.Exists( sLicenceFolder ) )
				nDataRead = 1;

			if( nDataRead == 0 )
			{
				string sLicenceData = "";
				try
				{
					if( !sLicenceFolder.EndsWith( "\\" ) )
						sLicenceFolder += "\\";

					StreamReader rdr = File.OpenText( sLicenceFolder + "LicenceData.xml" );
					sLicenceData = rdr.ReadToEnd();
					rdr.Close();
				}
				catch
				{
					nDataRead = 2;
				}

				if( nDataRead == 0 )
				{
					int nStart = -1, nEnd = -1;
					nStart = sLicenceData.IndexOf( "<LicenceKey>" );
					if( nStart >= 0 )
						nEnd = sLicenceData.IndexOf( "</LicenceKey>", nStart + 1 );

					if( nEnd > 0 )
					{
						// 12 is the length of "<LicenceKey>"; e.g.
						// "<LicenceKey>ABCD1234</LicenceKey>" gives nStart 0 and nEnd 20, so
						// Substring(12, 8) is ABCD1234, shown as ABCD-1234.
						sLicenceKey = sLicenceData.Substring( nStart + 12, nEnd - nStart - 12 );

						if( sLicenceKey.Length != 8 ) // something wrong there
							nDataRead = 3;
						else // delimit key
							sLicenceKey = sLicenceKey.Substring( 0, 4 ) + "-" + sLicenceKey.Substring( 4 );
					}
					else
						nDataRead = 4;
				}
			}

			return nDataRead;
		}


		private void OnReset( object sender, EventArgs e )
		{
			// Cancel returns before anything is read or deleted.
			DialogResult res = MessageBox.Show( "Are you sure you want to delete " + sLicenceFile + "?", "Licence Reset",
				MessageBoxButtons.OKCancel, MessageBoxIcon.Question );

			if( res == DialogResult.Cancel )
				return;

			int nFundingYear = 0, nOuterCode = 0, nInnerCode = 0;
			// Gathered before the delete; these values are used only if the reset succeeds.
			frmParent.objAdr.LicenceDate( ref nFundingYear, ref nOuterCode, ref nInnerCode );

			string sStoreDir = Path.GetDirectoryName( sLicenceFile ) + "\\";
			string sLicenceKey = "", sHardwareKey = "";
			frmParent.objAdr.LicenceData( sStoreDir, out sLicenceKey, out sHardwareKey );
			string sMainHardKey = frmParent.objAdr.GetHardwareKey();


			try
			{
				File.Delete( sLicenceFile );
				bReset = true;
			}
			catch
			{
                try
                {
                    // Starts an elevated instance of this executable, then immediately retries the
                    // delete in this process; a second failure shows the error box.
                    RunElevated(System.Windows.Forms.Application.ExecutablePath);
                    File.Delete(sLicenceFile);
                    bReset = true;
                }
                catch
                {
				    MessageBox.Show( "Could not delete file: " + sLicenceFile + "\r\nCheck you have Administrator permissions", "Address",
					    MessageBoxButtons.OK, MessageBoxIcon.Error );
				}
			}
			// notify the supplier by e-mail
			if(bReset)
			{
				// DateTime takes year, month, day, so nInnerCode+1 is the year, nOuterCode the
				// month and nFundingYear the day; out-of-range values throw.
				DateTime dtIntrim = new DateTime( nInnerCode+1, nOuterCode, nFundingYear ); //"dd/mm/yyyy"
				if( DateTime.Now <= dtIntrim )
				{
					// Needs at least 8 characters in the licence key and 12 in the hardware key,
					// or Substring throws.
					sLicenceKey = sLicenceKey.Substring( 0, 4 ) + "-" + sLicenceKey.Substring( 4, 4 );
					sMainHardKey = sMainHardKey.Substring( 0, 4 ) + "-" + sMainHardKey.Substring( 4, 4 ) + "-" + sMainHardKey.Substring( 8, 4 );
					frmParent.eMailWelraVex( "Reset on licence: " + sLicenceKey, "The computer with the hardware key: " + sMainHardKey +
						" licensed under Licence key: " + sLicenceKey + " has been reset. \r\nRemove from database." );
				}
			}

		}

		/// <summary>
		/// File.Delete does not throw for a missing file, so an absent file also returns true; any
		/// other exception returns false.
		/// </summary>
		public static bool DeleteLicenceFile()
		{
			string sLicenceFolder = Path.GetDirectoryName( Assembly.GetExecutingAssembly().Location );
			if( !sLicenceFolder.EndsWith( "\\" ) )
				sLicenceFolder += "\\";
			string sLicenceFile = sLicenceFolder + "LicenceData.xml";

			bool bReset = false;
			try
			{
				File.Delete( sLicenceFile );
				bReset = true;
			}
			catch
			{
			}
			return bReset;
		}

		private static bool RunElevated( string fileName )
		{
			ProcessStartInfo processInfo = new ProcessStartInfo();
			// The runas verb makes the shell ask for elevation; a refused prompt raises
			// Win32Exception and the method returns false.
			processInfo.Verb = "runas";
			processInfo.FileName = fileName;
			try
			{
				Process.Start( processInfo );
				return true;
			}
			catch( System.ComponentModel.Win32Exception )
			{
				//Do nothing. Probably the user canceled the UAC window
			}

			return false;
		}
		protected override void Dispose( bool disposing )
		{
			if( disposing && (this.components != null) )
			{
				this.components.Dispose();
			}
			base.Dispose( disposing );
		}

		private void InitializeComponent()
		{
			this.btnOK = new btnCustom();
			this.lblKey = new System.Windows.Forms.Label();
			this.btnReset = new btnCustom();
			this.lblKeyData = new System.Windows.Forms.Label();
			this.lblExpiry = new System.Windows.Forms.Label();
			this.lblExpiryData = new System.Windows.Forms.Label();
			this.lblPAFData = new System.Windows.Forms.Label();
			this.lblPAF = new System.Windows.Forms.Label();
			this.SuspendLayout();
			// 
			// btnOK
			// 
			this.btnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.btnOK.Location = new System.Drawing.Point( 40, 112 );
			this.btnOK.Name = "btnOK";
			this.btnOK.Size = new System.Drawing.Size( 71, 33 );
			this.btnOK.TabIndex = 0;
			this.btnOK.Text = "OK";
			this.btnOK.UseVisualStyleBackColor = true;
			// 
			// lblKey
			// 
			this.lblKey.AutoSize = true;
			this.lblKey.Location = new System.Drawing.Point( 42, 26 );
			this.lblKey.Name = "lblKey";
			this.lblKey.Size = new System.Drawing.Size( 69, 13 );
			this.lblKey.TabIndex = 1;
			this.lblKey.Text = "Licence Key:";
			// 
			// btnReset
			// 
			this.btnReset.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.btnReset.Location = new System.Drawing.Point( 120, 112 );
			this.btnReset.Name = "btnReset";
			this.btnReset.Size = new System.Drawing.Size( 71, 33 );
			this.btnReset.TabIndex = 2;
			this.btnReset.Text = "Reset";
			this.btnReset.UseVisualStyleBackColor = true;
			this.btnReset.Click += new System.EventHandler( this.OnReset );
			// 
			// lblKeyData
			// 
			this.lblKeyData.AutoSize = true;
			this.lblKeyData.Location = new System.Drawing.Point( 117, 26 );
			this.lblKeyData.Name = "lblKeyData";
			this.lblKeyData.Size = new System.Drawing.Size( 66, 13 );
			this.lblKeyData.TabIndex = 3;
			this.lblKeyData.Text = "XXXX-XXXX";
			// 
			// lblExpiry
			// 
			this.lblExpiry.AutoSize = true;
			this.lblExpiry.Location = new System.Drawing.Point( 42, 52 );
			this.lblExpiry.Name = "lblExpiry";
			this.lblExpiry.Size = new System.Drawing.Size( 64, 13 );
			this.lblExpiry.TabIndex = 4;
			this.lblExpiry.Text = "Expiry Date:";
			// 
			// lblExpiryData
			// 
			this.lblExpiryData.AutoSize = true;
			this.lblExpiryData.Location = new System.Drawing.Point( 117, 52 );
			this.lblExpiryData.Name = "lblExpiryData";
			this.lblExpiryData.Size = new System.Drawing.Size( 65, 13 );
			this.lblExpiryData.TabIndex = 5;
			this.lblExpiryData.Text = "00/00/0000";
			// 
			// lblPAFData
			// 
			this.lblPAFData.AutoSize = true;
			this.lblPAFData.Location = new System.Drawing.Point( 117, 77 );
			this.lblPAFData.Name = "lblPAFData";
			this.lblPAFData.Size = new System.Drawing.Size( 82, 13 );
			this.lblPAFData.TabIndex = 7;
			this.lblPAFData.Text = "Quarter X, 0000";
			// 
			// lblPAF
			// 
			this.lblPAF.AutoSize = true;
			this.lblPAF.Location = new System.Drawing.Point( 42, 77 );
			this.lblPAF.Name = "lblPAF";
			this.lblPAF.Size = new System.Drawing.Size( 56, 13 );
			this.lblPAF.TabIndex = 6;
			this.lblPAF.Text = "PAF Date:";
			// 
			// dlgLicence
			// 
			this.AcceptButton = this.btnOK;
			this.AutoScaleDimensions = new System.Drawing.SizeF( 6F, 13F );
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size( 238, 175 );
			this.Controls.Add( this.lblPAFData );
			this.Controls.Add( this.lblPAF );
			this.Controls.Add( this.lblExpiryData );
			this.Controls.Add( this.lblExpiry );
			this.Controls.Add( this.lblKeyData );
			this.Controls.Add( this.btnReset );
			this.Controls.Add( this.lblKey );
			this.Controls.Add( this.btnOK );
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "dlgLicence";
			this.Text = "Licensing";
			this.Activated += new System.EventHandler( this.OnActivate );
			this.Load += new System.EventHandler( this.OnLoad );
			this.ResumeLayout( false );
			this.PerformLayout();
		}
	}
}
