/*
 * Exercises frmMain end to end through the Ui helpers. The lookup tests cover a single-premise
 * postcode filled with no dialog, choosing among premises and roads, and unknown or cancelled
 * lookups. Another test covers the licence and About boxes. The last three tests call
 * CPremise.PrefixPremise, CPremise sorting and frmMain.FormStreetAddress directly. The
 * FormStreetAddress test changes the shared AddressSettings.Default and reloads it in finally, so
 * the changes do not carry into later tests.
 */
using System;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using AddressPlus;
using Xunit;

public class MainWindowTests
{
    [Fact]
    public void AOnePremisePostcodeGivesItsFullAddressWithNoDialog()
    {
        Ui.Run(frm =>
        {
            // Surrounding spaces and lower case are accepted, and Ui.Lookup returns the address as
            // lines.
            Assert.Equal(new[] { "7 Acacia Road", "CAMBRIDGE", "Cambridgeshire", "CB1 1AA" }, Ui.Lookup(frm, " cb1 1aa "));
            // 7 is the length of "CB1 1AA", so the two surrounding spaces of the typed text are
            // not counted.
            Assert.Equal(7, frm.nCharsTyped);
        });
    }

    [Fact]
    public void SeveralPremisesAreChosenInTheSelectPremiseDialogBySearchPrefix()
    {
        Ui.Run(frm =>
        {
            Ui.OnDialog<dlgSelectPremise>(dlg =>
            {
                // "flat 2" picks Flat 2 Rose Court by prefix, regardless of case.
                Ui.Get<TextBox>(dlg, "txtSearch").Text = "flat 2";
                Ui.Click(dlg, "btnOK");
            });
            Assert.Equal(new[] { "Flat 2 Rose Court", "Beech Street", "Mill End", "CAMBRIDGE", "Cambridgeshire", "CB1 2AB" }, Ui.Lookup(frm, "CB1 2AB"));

            Ui.OnDialog<dlgSelectPremise>(dlg =>
            {
                // On the second tab "beech" picks Beech Dental Practice. The address then starts
                // with that name on its own line, followed by its number joined to the street.
                Ui.Get<TabControl>(dlg, "tabCtrlPremises").SelectedIndex = 1;
                Ui.Get<TextBox>(dlg, "txtSearch").Text = "beech";
                Ui.Click(dlg, "btnOK");
            });
            Assert.Equal("Beech Dental Practice;4 Beech Street", string.Join(";", Ui.Lookup(frm, "CB1 2AB").Take(2)));
        });
    }

    [Fact]
    public void ATwoRoadPostcodeGoesThroughTheSelectRoadDialog()
    {
        Ui.Run(frm =>
        {
            Ui.OnDialog<dlgSelectRoad>(dlg =>
            {
                // Each road is listed as its address lines joined by ';', and Cedar Close carries
                // Cedar Lane as its next line.
                Assert.Equal(new object[] { "Cedar Lane;CAMBRIDGE;Cambridgeshire", "Cedar Close;Cedar Lane;CAMBRIDGE;Cambridgeshire" }, Ui.Get<ListBox>(dlg, "lstRoads").Items.Cast<object>().ToArray());
                Ui.Get<ListBox>(dlg, "lstRoads").SelectedIndex = 1;
                Ui.Click(dlg, "btnOK");
            });
            // Index 1 chose Cedar Close, so both road names lead the address.
            Assert.Equal(new[] { "Cedar Close", "Cedar Lane", "CAMBRIDGE", "Cambridgeshire", "CB1 3AD" }, Ui.Lookup(frm, "CB1 3AD"));
        });
    }

    [Fact]
    public void AnUnknownPostcodeOrACancelledChoiceChangesNothing()
    {
        Ui.Run(frm =>
        {
            string[] aAddress = Ui.Lookup(frm, "CB1 1AA");
            string sMessage = null;
            // Catches the message box raised for the unknown postcode, and closing it lets the
            // lookup return.
            Ui.OnDialog<Form>(dlg => { sMessage = dlg.Text; dlg.Close(); });
            // The address box keeps the previous address.
            Assert.Equal(aAddress, Ui.Lookup(frm, "ZZ9 9ZZ"));
            Assert.Equal("Address", sMessage);

            Ui.OnDialog<dlgSelectPremise>(dlg => Ui.Click(dlg, "btnCancel"));
            // Cancelling the premise choice also leaves it unchanged.
            Assert.Equal(aAddress, Ui.Lookup(frm, "CB1 2AB"));
        });
    }

    [Fact]
    public void LicenceAndAboutShowTheDemonstrationLicenceAndTheDataDate()
    {
        Ui.Run(frm =>
        {
            string[] aLicence = null;
            bool bReset = true;
            Ui.OnDialog<dlgLicence>(dlg =>
            {
                aLicence = new[] { "lblKeyData", "lblExpiryData", "lblPAFData" }.Select(s => Ui.Get<Label>(dlg, s).Text).ToArray();
                bReset = Ui.Get<Button>(dlg, "btnReset").Enabled;
                dlg.Close();
            });
            Ui.Click(frm, "btnLicence");
            // The expected values are the demonstration key, an expiry three months after
            // InstallDate in dd/MM/yyyy form, and the data quarter.
            Assert.Equal(new[] { "Demonstration", AddressPlus.Properties.Settings.Default.InstallDate.AddMonths(3).ToString("dd/MM/yyyy"), "Quarter 4, 2026" }, aLicence);
            // Checks the expiry above was not worked out from an unset date.
            Assert.NotEqual(DateTime.MinValue, AddressPlus.Properties.Settings.Default.InstallDate);
            // Reset is disabled under the demonstration licence.
            Assert.False(bReset);

            string sTitle = null;
            bool bClosed = false;
            Ui.OnDialog<dlgAbout>(dlg =>
            {
                sTitle = dlg.Text;
                // a click inside the box
                typeof(Control).GetMethod("OnClick", BindingFlags.NonPublic | BindingFlags.Instance, null, new[] { typeof(EventArgs) }, null).Invoke(dlg, new object[] { EventArgs.Empty });
                bClosed = !dlg.Visible;
                dlg.Close();		// where the click did not
            });
            Ui.Click(frm, "btnAbout");
            Assert.Equal("About Address+", sTitle);
            Assert.True(bClosed);
        });
    }

    [Fact]
    public void PrefixPremiseJoinsNumbersWithASpaceAndNamesOnTheirOwnLine()
    {
        // With false the lines are joined by ';'. A leading number is joined to the first line
        // with a space: "12" + "High St;..." gives "12 High St;...".
        Assert.Equal("12 High St;Town;AB1 2CD", CPremise.PrefixPremise("12", "High St;Town;AB1 2CD", false));
        // "Flat 3A" shares the street's line, as a number does.
        Assert.Equal("Flat 3A High St;Town;AB1 2CD", CPremise.PrefixPremise("Flat 3A", "High St;Town;AB1 2CD", false));
        // A name with no number gets its own line.
        Assert.Equal("Rose Court;High St;Town;AB1 2CD", CPremise.PrefixPremise("Rose Court", "High St;Town;AB1 2CD", false));
        // "PO Box 12" ends in a number yet still gets its own line.
        Assert.Equal("PO Box 12;High St;Town;AB1 2CD", CPremise.PrefixPremise("PO Box 12", "High St;Town;AB1 2CD", false));
        // When the only line is a postcode, the number is not joined to it.
        Assert.Equal("12;AB1 2CD", CPremise.PrefixPremise("12", "AB1 2CD", false));
        // With true the separator is \r, and the number still joins the first line.
        Assert.Equal("12 High St\rTown\rAB1", CPremise.PrefixPremise("12", "High St\rTown\rAB1", true));
        // The name's line ends in \r\n, while the lines after it keep their bare \r.
        Assert.Equal("Rose Court\r\nHigh St\rTown\rAB1", CPremise.PrefixPremise("Rose Court", "High St\rTown\rAB1", true));
        // An empty premise leaves the address as it was.
        Assert.Equal("High St;Town", CPremise.PrefixPremise("", "High St;Town", false));
    }

    [Fact]
    public void PremisesOrderByPostcodeThenNonResidentialFirstThenPosition()
    {
        CPremise[] aPrem = {
            new CPremise("CB1 2AB", 0, 'R', 0), new CPremise("CB1 2AB", 0, 'N', 1), new CPremise("CB1 1AA", 0, 'R', 0),
            new CPremise("CB1 2AB", 0, 'L', 0), new CPremise("CB1 2AB", 0, 'N', 0) };
        Array.Sort(aPrem);
        // Sorted by postcode first. Within CB1 2AB, the L and N premises come before R, and the
        // two N premises follow their positions 0 and 1.
        Assert.Equal(new[] { "CB1 1AA R0", "CB1 2AB L0", "CB1 2AB N0", "CB1 2AB N1", "CB1 2AB R0" }, aPrem.Select(p => p.sPostcode + " " + p.cCategory + p.nPremRecPos));
    }

    [Fact]
    public void FormStreetAddressFollowsTheTownAndCountySettings()
    {
        Ui.Run(frm =>
        {
            // Default is shared, so the finally block's Reload undoes the nFormCounty and
            // bTownCaps changes.
            AddressSettings settings = AddressSettings.Default;
            string sAddress = "";
            try
            {
                // With the defaults the bracketed county is left out and the town stays in
                // capitals.
                frm.FormStreetAddress("PETERBOROUGH,(Cambridgeshire)", "PE1 1FA,,,Nene Parade,,Fenbrook,", ref sAddress);
                Assert.Equal("Nene Parade;Fenbrook;PETERBOROUGH;PE1 1FA", sAddress);
                settings.nFormCounty = 1;
                settings.bTownCaps = false;
                // nFormCounty 1 with bTownCaps false adds the county without its brackets, after a
                // title-case town.
                frm.FormStreetAddress("PETERBOROUGH,(Cambridgeshire)", "PE1 1FA,,,Nene Parade,,Fenbrook,", ref sAddress);
                Assert.Equal("Nene Parade;Fenbrook;Peterborough;Cambridgeshire;PE1 1FA", sAddress);
                settings.nFormCounty = 2;
                // Under nFormCounty 2, Cambridgeshire is left out for CAMBRIDGE, and the town is
                // still title case.
                frm.FormStreetAddress("CAMBRIDGE,Cambridgeshire", "CB1 1AA,,,Acacia Road,,,", ref sAddress);
                Assert.Equal("Acacia Road;Cambridge;CB1 1AA", sAddress);
            }
            finally
            {
                settings.Reload();
            }
        });
    }
}
