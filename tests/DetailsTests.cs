/*
 * Opens the Details dialog from frmMain after a lookup and checks what it shows. This covers area
 * names, grid reference, delivery codes, longitude and latitude, what3words, the Mailmark barcode
 * and the map pin. It also covers how unitary authorities, postcodes without premises, the islands
 * and Belfast change the layout. Details queues an OK for any premise dialog and runs the lookup.
 * It then queues the reading handler before clicking btnDetails. A weak reference to the last
 * dialog read lets one test check that the closed dialog can be collected.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using AddressPlus;
using Xunit;

public class DetailsTests
{
    /// <summary>
    /// Weak, so that keeping it does not itself hold the dialog alive for the collection check.
    /// </summary>
    static WeakReference dialog;	// the last dialog that Details read

    // Looks the postcode up in the main window, opens Details... and reads the named controls once
    // the what3words worker has filled its box.
    static string[] Details(frmMain frm, string sPostcode, params string[] aControls)
    {
        string[] aText = null;
        // Declared before it is assigned, so the lambda can hand itself to Ui.OnDialog again.
        Action<dlgDetails> answer = null;
        answer = dlg =>
        {
            // An empty box means the worker has not finished yet, so the handler queues itself
            // again and returns without reading or closing.
            if (Ui.Get<TextBox>(dlg, "txtWhat3Words").Text == "")
            {
                Ui.OnDialog(answer);
                return;
            }
            // A hidden control gives null instead of its text, which is how tests see a hidden
            // group or row.
            aText = aControls.Select(s => Ui.Get<Control>(dlg, s).Visible ? Ui.Get<Control>(dlg, s).Text : null).ToArray();
            dialog = new WeakReference(dlg);
            dlg.Close();
        };
        Ui.OnDialog<dlgSelectPremise>(dlg => Ui.Click(dlg, "btnOK"));
        Ui.Lookup(frm, sPostcode);
        Ui.OnDialog(answer);
        Ui.Click(frm, "btnDetails");
        // Stays null if the handler never got to read the controls.
        return aText;
    }

    [Fact]
    public void APremiseShowsItsAreasPositionAndCodes()
    {
        Ui.Run(frm =>
        {
            string[] aText = Details(frm, "CB1 1AA", "txtCounty", "txtDistrict", "txtWardName", "txtNHSName", "txtCountry",
                "txtGridRef", "txtUDPRN", "txtDPS", "txtUPRN", "txtLongLat", "txtWhat3Words");
            Assert.Equal(new[] { "Cambridgeshire", "Cambridge", "Market Hill", "Fenland Health Area", "England",
                "545310,258420", "50000001", "1A", "100090000001" }, aText.Take(9));
            // Only degrees and minutes are fixed here, and the seconds are not checked.
            Assert.StartsWith("0° 7' ", aText[9]);
            Assert.Contains("\"E,52° 12' ", aText[9]);
            // Three words joined by dots.
            Assert.Equal(3, aText[10].Split('.').Length);
        });
        // A closed dialog leaves no idle handler behind to keep it
        GC.Collect();
        // Finalizers run between the two collections, so anything they release can go in the
        // second.
        GC.WaitForPendingFinalizers();
        GC.Collect();
        // Ui.Run has returned, so no variable of the test still holds the dialog.
        Assert.False(dialog.IsAlive);
    }

    [Fact]
    public void TheBarcodeAndTheMapPinAreDrawnAndCopied()
    {
        Ui.Run(frm =>
        {
            Ui.Lookup(frm, "CB1 1AA");
            Ui.OnDialog<dlgDetails>(dlg =>
            {
                Assert.NotNull(Ui.Get<PictureBox>(dlg, "picMailMark").Image);
                Bitmap map = (Bitmap)Ui.Get<PictureBox>(dlg, "picUK").Image;
                // One pixel must carry the dark grey 64,64,64 of the drawn pin, and (20, 20) must
                // stay white.
                Assert.Equal(Color.FromArgb(64, 64, 64).ToArgb(), map.GetPixel(82, 90).ToArgb());
                Assert.Equal(Color.White.ToArgb(), map.GetPixel(20, 20).ToArgb());
                Ui.Click(dlg, "btnCopyGridRef");
                // The copy button puts the grid reference text, easting then northing, on the
                // clipboard.
                Assert.Equal("545310,258420", Clipboard.GetText());
                dlg.Close();
            });
            Ui.Click(frm, "btnDetails");
        });
    }

    [Fact]
    public void APostcodeWithoutPremisesHidesThePremiseGroup()
    {
        // The premise group is hidden and gives null, while the ward name still shows.
        Ui.Run(frm => Assert.Equal(new[] { null, "Fenbrook" }, Details(frm, "CB2 3BD", "grpPremise", "txtWardName")));
    }

    [Fact]
    public void AUnitaryAuthorityMovesTheDistrictIntoTheCountyRow()
    {
        Ui.Run(frm =>
            Assert.Equal(new[] { null, "Unitary authority", "Peterborough", "Nene Bank" }, Details(frm, "PE1 1FA", "txtCounty", "lblDistrict", "txtDistrict", "txtWardName")));
    }

    [Theory]
    [InlineData("JE2 3AA", "390929,-76585", "Channel Islands", "\"W,49° 12' ")]
    [InlineData("IM1 1AA", "234174,483497", "Isle of Man", "\"W,54° 13' ")]
    [InlineData("BT1 1AA", "333920,374210 (Ireland)", "N.Ireland", "\"W,54° 35' ")]
    public void IslandsTakeTheirCentreAndBelfastTheIrishGrid(string sPostcode, string sGridRef, string sCountry, string sLatitude)
    {
        Ui.Run(frm =>
        {
            string[] aText = Details(frm, sPostcode, "txtGridRef", "txtCountry", "txtLongLat");
            Assert.Equal(new[] { sGridRef, sCountry }, aText.Take(2));
            // West longitudes end in "W before the latitude.
            Assert.Contains(sLatitude, aText[2]);
        });
    }
}
