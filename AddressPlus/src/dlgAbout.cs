/*
 * Shows a fixed about dialog placed relative to its owning main window. On load it copies the
 * parent's TopMost setting and picks the title from the parent's bPremData flag; when that flag is
 * set, it also hides two small picture boxes drawn over the background image. Clicking the form
 * closes it.
 */
using System;
using System.Linq;
using System.ComponentModel;
using System.Windows.Forms;

namespace AddressPlus
{
	public class dlgAbout : Form
	{
		/// <summary>
		/// Owning main window, read for TopMost, bPremData and position, so it must be non-null
		/// before Load or Activated fire.
		/// </summary>
		private frmMain frmParent;

		private System.ComponentModel.IContainer components;

		private System.Windows.Forms.PictureBox imgAboutMask1;

		private System.Windows.Forms.PictureBox imgAboutMask2;

		public dlgAbout( frmMain frm )
		{
			this.frmParent = frm;
			this.InitializeComponent();
		}

		private void OnLoad( object sender, EventArgs e )
		{
			this.TopMost = frmParent.TopMost;
			bool bPremiumData = frmParent.bPremData;

			this.Text = bPremiumData ? "About Address+" : "About Address";

			if( bPremiumData )
			{
				this.imgAboutMask1.Visible = false;
				this.imgAboutMask2.Visible = false;
			}
		}

		private void OnActivate( object sender, EventArgs e )
		{
			// Anchors at the parent's horizontal centre and a quarter of its height above its top
			// edge; e.g. parent at (100,400) sized 800x600 gives (500,250). Runs on every
			// activation, so the dialog is moved back each time it regains focus.
			System.Drawing.Point pt = new System.Drawing.Point( this.frmParent.Location.X + (this.frmParent.Width / 2),
				this.frmParent.Location.Y - (this.frmParent.Height / 4) );

			System.Drawing.Rectangle r = Screen.PrimaryScreen.Bounds; // get the desktop size

			// keep the window within the desktop area no matter what
			pt.X = Math.Min( pt.X, r.Width - this.Width );
			// Only the right edge and the top are limited; a point left of zero or below the
			// screen bottom is kept.
			pt.Y = Math.Max( pt.Y, 0 );
			this.Location = pt;
		}

		private void OnClick( object sender, EventArgs e )
		{
			this.Close();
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
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager( typeof( dlgAbout ) );
			this.imgAboutMask1 = new System.Windows.Forms.PictureBox();
			this.imgAboutMask2 = new System.Windows.Forms.PictureBox();
			((System.ComponentModel.ISupportInitialize)(this.imgAboutMask1)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.imgAboutMask2)).BeginInit();
			this.SuspendLayout();
			// 
			// imgAboutMask1
			// 
			this.imgAboutMask1.BackColor = System.Drawing.SystemColors.Control;
			this.imgAboutMask1.Image = ((System.Drawing.Image)(resources.GetObject( "imgAboutMask1.Image" )));
			this.imgAboutMask1.Location = new System.Drawing.Point( 274, 83 );
			this.imgAboutMask1.Name = "imgAboutMask1";
			this.imgAboutMask1.Size = new System.Drawing.Size( 40, 40 );
			this.imgAboutMask1.TabIndex = 1;
			this.imgAboutMask1.TabStop = false;
			// 
			// imgAboutMask2
			// 
			this.imgAboutMask2.BackColor = System.Drawing.SystemColors.Control;
			this.imgAboutMask2.Image = ((System.Drawing.Image)(resources.GetObject( "imgAboutMask2.Image" )));
			this.imgAboutMask2.Location = new System.Drawing.Point( 285, 115 );
			this.imgAboutMask2.Name = "imgAboutMask2";
			this.imgAboutMask2.Size = new System.Drawing.Size( 40, 40 );
			this.imgAboutMask2.TabIndex = 2;
			this.imgAboutMask2.TabStop = false;
			// 
			// dlgAbout
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF( 6F, 13F );
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.BackgroundImage = ((System.Drawing.Image)(resources.GetObject( "$this.BackgroundImage" )));
			this.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
			this.ClientSize = new System.Drawing.Size( 525, 322 );
			this.Controls.Add( this.imgAboutMask2 );
			this.Controls.Add( this.imgAboutMask1 );
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "dlgAbout";
			this.Text = "About Address";
			this.Click += new System.EventHandler( this.OnClick );
			this.Activated += new System.EventHandler( this.OnActivate );
			this.Load += new System.EventHandler( this.OnLoad );
			((System.ComponentModel.ISupportInitialize)(this.imgAboutMask1)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.imgAboutMask2)).EndInit();
			this.ResumeLayout( false );
		}
	}
}
