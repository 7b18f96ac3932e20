namespace AddressPlus {
    public class btnCustom : System.Windows.Forms.Button {
        private System.Drawing.Image imgDefault;
        private System.Drawing.Image imgGreyed;

        /// <summary>Required designer variable.</summary>
        private System.ComponentModel.IContainer components = null;

        public btnCustom() {
            InitializeComponent();
        }

        public void SetImages(System.Drawing.Image img, System.Drawing.Image img1) {
            imgDefault = img;
            imgGreyed = img1;
        }

        protected override void OnPaint( System.Windows.Forms.PaintEventArgs pe ) {
            System.Drawing.Image img = this.Enabled ? imgDefault : imgGreyed;
            if (img != null) {
                pe.Graphics.DrawImage(img, 0, 0, this.Width, this.Height);
            } else {
                base.OnPaint(pe);
            }
        }

        /// <summary> Clean up any resources being used. </summary>
        protected override void Dispose(bool disposing) {
            if (disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent() {
            this.components = new System.ComponentModel.Container();
        }
    }
}
