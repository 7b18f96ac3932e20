using System;
using System.Drawing;
using System.Windows.Forms;
using System.Drawing.Drawing2D;
using System.IO;

namespace AddressPlus
{
	/// <summary>
	/// Summary description for FlashPlayer.
	/// </summary>
	public class FlashPlayer : System.Windows.Forms.Form
	{
		System.ComponentModel.IContainer components;
		frmMain.MovieStage movStage;
		Form frmParent;
		Point ptReference;
		Bitmap animatedImage;
		Gif gifStats;
		Region rgnClip;
		Size sizeMovie;
		int nCharsTyped;
		int nCharsTotal;
		private System.Windows.Forms.PictureBox picMovie;

		// Window flag for making window always on top
		private const int WS_EX_TOPMOST = 0x0008;

		// Constructor - prepare an animated gif
		public FlashPlayer(frmMain.MovieStage movStage)
		{
			this.movStage = movStage;
			// Application.OpenForms[0] must be the frmMain, or the cast throws.
			frmMain frm = (frmMain) Application.OpenForms[0];

			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
			// Each clip's size matches its region's ellipse. A stage not listed here leaves
			// animatedImage and rgnClip null.
			switch (movStage)
			{
				case frmMain.MovieStage.ENTERPCD:
					animatedImage = frm.GetEmbeddedImage(@"AddressPlus.clip1.gif");
					sizeMovie.Width = 204;
					sizeMovie.Height = 166;
					rgnClip = MakeRegion1();
					break;
				case frmMain.MovieStage.LOOKUP:
					animatedImage = frm.GetEmbeddedImage(@"AddressPlus.clip2.gif");
					sizeMovie.Width = 289;
					sizeMovie.Height = 235;
					rgnClip = MakeRegion2();
					break;
				case frmMain.MovieStage.SELECT:
					animatedImage = frm.GetEmbeddedImage(@"AddressPlus.clip3.gif");
					sizeMovie.Width = 388;
					sizeMovie.Height = 241;
					rgnClip = MakeRegion3();
					break;
			}
		}

		public FlashPlayer(string sClipName)
		{
			InitializeComponent();
			Stream s = System.Reflection.Assembly.GetExecutingAssembly().GetManifestResourceStream(sClipName);
			// For this constructor, animatedImage is set only by ModifySummary, so that call has
			// to come before Play.
			gifStats = new Gif(s, 0, 50);
			sizeMovie.Width = 339;
			sizeMovie.Height = 275;
			rgnClip = MakeRegion4();
			movStage = frmMain.MovieStage.SUMMARY;
		}

		private void OnLoad(object sender, System.EventArgs e)
		{
		}


		/// <summary>
		/// Put the player in the desired location and show it.
		/// </summary>
		public void Play(Form frm, Point pt)
		{
			// The size is set before the region is applied, and PlaceMovie uses the stage offsets
			// from ptReference.
			Size = sizeMovie;
			picMovie.Size = sizeMovie;
			ptReference = pt;
			PlaceMovie(frm);
			Region = rgnClip;
			picMovie.Image = animatedImage;
		}

		private Region MakeRegion1()
		{
			GraphicsPath gp = new GraphicsPath();
			gp.AddEllipse(0, 0, 204, 166);
			return new Region(gp);
		}
		private Region MakeRegion2()
		{
			GraphicsPath gp = new GraphicsPath();
			gp.AddEllipse(0, 0, 289, 235);
			return new Region(gp);
		}

		/// <summary>
		/// This is especial; Need a shape which has a small tail in the opposite direction to the call-out. Has to
		/// be region, and the hackiest way of making it looks attractive is to clip a couple of regions onto each other
		/// producing the right effect. Stupid but it works perfectly. 
		/// </summary>
		private Region MakeRegion3()
		{
			GraphicsPath gp = new GraphicsPath();
			// A 388x334 ellipse is cut to the top 241 rows, so 93 px are lost and the bottom edge
			// is flat.
			gp.AddEllipse(0, 0, 388, 334);  // Only because width is 1.5 times.
			Region rgnRect = new Region(gp);
			gp = new GraphicsPath();
			Rectangle rect = new Rectangle(0, 0, 388, 241);
			gp.AddRectangle(rect);
			rgnRect.Intersect(gp);
			return rgnRect;
		}

		private Region MakeRegion4()
		{
			GraphicsPath gp = new GraphicsPath();
			gp.AddEllipse(0, 0, 339, 275);
			return new Region(gp);
		}

		/// <summary>
		/// We'll place this movie in a specific location in its corresponding parent form.
		/// Point reference is an origin. Gif output transparent reveals corners of form; ergo, put it partially offscreen to compensate.
		/// </summary>
		public void PlaceMovie(Form frm)
		{
			// The offsets are in the client coordinates of frm. For example, SELECT with (0,0)
			// puts the clip's top-left at client (-60, -275), up and to the left of the dialog.
			Point pt = new Point();
			switch (movStage)
			{
				case frmMain.MovieStage.ENTERPCD:
					pt = ptReference;
					pt.X -= 240;
					pt.Y -= 90;
					pt = frm.PointToScreen(pt);
					break;
				case frmMain.MovieStage.LOOKUP:
					pt = ptReference;
					pt.X += 120;
					pt.Y -= 90;
					pt = frm.PointToScreen(pt);
					break;
				case frmMain.MovieStage.SELECT:
					pt = ptReference;
					pt.X -= 60;
					pt.Y -= 275;
					pt = frm.PointToScreen(pt);
					break;
				case frmMain.MovieStage.SUMMARY:
					pt = ptReference;
					pt.X -= 355;
					pt.Y -= 75;
					pt = frm.PointToScreen(pt);
					break;
			}
			Location = pt;
		}

		/// <summary>
		/// Modify the summary movie for the current stats on characters typed and total. Just add text.
		/// </summary>
		public void ModifySummary()
		{
			frmMain frm = (frmMain) Application.OpenForms[0];
			nCharsTyped = frm.nCharsTyped;
			nCharsTotal = frm.nCharsTotal;

			MemoryStream me = new MemoryStream();
			// Every frame is re-encoded through ModifyFrame. gifStats is disposed afterwards, so
			// this can run only once per player. The stream stays open because Image.FromStream
			// needs it for the image's lifetime.
			gifStats.Save(me, ModifyFrame);
			me.Position = 0;
			Image img = Image.FromStream(me);

			gifStats.Dispose();

			animatedImage = (Bitmap) img;
		}

		/// <summary>
		/// We want to tailor what we upload to the form, thus
		/// paint the stats into each frame from (34) on.
		/// Only for Summary Gif
		/// </summary>
		/// <param name="bm">bitmap to paint the metric contents into.</param>
		/// <param name="nFrame">index of the frame.</param>
		private Bitmap ModifyFrame(Bitmap bm, int nFrame)
		{
			// No characters are shown until partway into the anim at frame #34.
			if (nFrame < 34) return bm;

			Graphics g = Graphics.FromImage(bm);
			Font ft = new Font(new FontFamily("Arial"), 12, FontStyle.Bold);
			SolidBrush sb = new SolidBrush(Color.Purple);
			g.DrawString(nCharsTyped.ToString(), ft, sb, 196, 62);
			g.DrawString(nCharsTotal.ToString(), ft, sb, 255, 79);
			ft.Dispose();
			sb.Dispose();
			g.Dispose();

			return bm;
		}

		/// <summary>
		/// Shows a window without activating it
		/// </summary>
		protected override bool ShowWithoutActivation 
		{
			// Not activating keeps focus, and the search box's typing, in the dialog.
			get 
			{
				return true;
			}
		}

		/// <summary>
		/// Set window attributes
		/// </summary>
		protected override CreateParams CreateParams 
		{
			get 
			{
				CreateParams topmost = base.CreateParams;
				// Topmost is set at window creation as well as through the TopMost property.
				topmost.ExStyle |= WS_EX_TOPMOST;
				return topmost;
			}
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
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FlashPlayer));
			this.picMovie = new System.Windows.Forms.PictureBox();
			((System.ComponentModel.ISupportInitialize)(this.picMovie)).BeginInit();
			this.SuspendLayout();
			// 
			// picMovie
			// 
			this.picMovie.Image = ((System.Drawing.Image)(resources.GetObject("picMovie.Image")));
			this.picMovie.Location = new System.Drawing.Point(-5, -1);
			this.picMovie.Name = "picMovie";
			this.picMovie.Size = new System.Drawing.Size(205, 162);
			this.picMovie.TabIndex = 0;
			this.picMovie.TabStop = false;
			// 
			// FlashPlayer
			// 
			this.ClientSize = new System.Drawing.Size(212, 173);
			this.Controls.Add(this.picMovie);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
			this.Name = "FlashPlayer";
			this.TopMost = true;
			this.Load += new System.EventHandler(this.OnLoad);
			((System.ComponentModel.ISupportInitialize)(this.picMovie)).EndInit();
			this.ResumeLayout(false);
		}
		#endregion
	}

}
