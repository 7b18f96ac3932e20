/*
 * Checks the animated clips that frmMain shows in movDlg during the first postcode lookup, driven
 * through the Ui helpers. Postcode entry, lookup, premise choice and summary must each get their
 * own FlashPlayer, and only the summary may remain open. A second lookup shows none. The second
 * test reads the summary image's frames and compares a region of frames 33 and 34 with the
 * embedded clip4.gif, to see where the typed-character count first appears.
 */
using System.Drawing;
using System.Drawing.Imaging;
using System.Linq;
using System.Windows.Forms;
using AddressPlus;
using Xunit;

public class ClipTests
{
    [Fact]
    public void TheFirstLookupShowsTheClipsAndTheSecondNone()
    {
        Ui.Run(frm =>
        {
            FlashPlayer clipEnter = frm.movDlg;
            Ui.Get<TextBox>(frm, "txtPostcode").Text = "CB1 2AB";
            FlashPlayer clipLookup = frm.movDlg;
            FlashPlayer clipSelect = null;
            // The handler runs while the premise dialog is up, so clipSelect records movDlg at
            // that step before OK closes it.
            Ui.OnDialog<dlgSelectPremise>(dlg => { clipSelect = frm.movDlg; Ui.Click(dlg, "btnOK"); });
            Ui.Click(frm, "btnLookup");
            FlashPlayer clipSummary = frm.movDlg;

            // Where drops a null step, so a count of 4 needs every step to have shown a clip and
            // no two steps to share one FlashPlayer.
            Assert.Equal(4, new[] { clipEnter, clipLookup, clipSelect, clipSummary }.Where(c => c != null).Distinct().Count());
            // Once the lookup ends, the summary clip is the only FlashPlayer still open.
            Assert.Equal(new[] { clipSummary }, Application.OpenForms.OfType<FlashPlayer>());
            Assert.False(frm.bFirstLookup);

            FlashPlayer clipSecond = null;
            Ui.OnDialog<dlgSelectPremise>(dlg => { clipSecond = frm.movDlg; Ui.Click(dlg, "btnOK"); });
            Ui.Click(frm, "btnLookup");
            // With bFirstLookup now false, movDlg stays null while the premise is chosen.
            Assert.Null(clipSecond);
            Assert.Empty(Application.OpenForms.OfType<FlashPlayer>());
        }, true);
    }

    [Fact]
    public void TheSummaryKeepsTheFramesAndPaintsTheCountsFromFrame34()
    {
        Ui.Run(frm =>
        {
            Ui.Lookup(frm, "CB1 1AA");
            Image summary = Ui.Get<PictureBox>(frm.movDlg, "picMovie").Image;
            FrameDimension dim = new FrameDimension(summary.FrameDimensionsList[0]);
            // All 40 frames of the animation are kept in the summary image.
            Assert.Equal(40, summary.GetFrameCount(dim));
            // "CB1 1AA" is 7 characters long, so 7 is the count to be painted.
            Assert.Equal(7, frm.nCharsTyped);

            // The unpainted embedded clip is the baseline, read with the same frame dimension.
            Bitmap placeholder = frm.GetEmbeddedImage("AddressPlus.clip4.gif");
            int nPainted = 0;
            foreach (int nFrame in new[] { 33, 34 })
            {
                summary.SelectActiveFrame(dim, nFrame);
                placeholder.SelectActiveFrame(dim, nFrame);
                Bitmap frame = new Bitmap(summary), blank = new Bitmap(placeholder);
                nPainted = 0;
                // Counts pixels in the 100 by 40 box (x 190 to 289, y 60 to 99) that differ from
                // the baseline frame. Frame 33 must match exactly, and frame 34 must differ in
                // more than 20 pixels.
                for (int x = 190; x < 290; x++)
                    for (int y = 60; y < 100; y++)
                        if (frame.GetPixel(x, y).ToArgb() != blank.GetPixel(x, y).ToArgb())
                            nPainted++;
                Assert.True(nFrame == 33 ? nPainted == 0 : nPainted > 20, "frame " + nFrame + ": " + nPainted);
            }
        }, true);
    }
}
