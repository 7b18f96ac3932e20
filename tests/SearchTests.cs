/*
 * Tests dlgSearch, the search opened from frmMain. It covers the place list, street, premise and
 * organisation searches, refused searches, and handing the chosen premise back to the main window.
 * Search fills every field, queues any refusal handler and clicks OK. It then checks that the
 * click did not start closing the dialog before passing it to the answer. The last four tests
 * reach private methods through Call. They pass argument arrays whose out or ref slots reflection
 * fills in, so results are read back from the same array.
 */
using System;
using System.Collections;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using AddressPlus;
using Xunit;

public class SearchTests
{
    // Opens Search... in the main window, fills the fields and runs the search, which keeps the
    // dialog open; the answer closes it.
    static void Search(frmMain frm, string sPlace, string sStreet, string sPremise, string sOrg, Action<dlgSearch> answer, string sOutcode = "", string sSector = "", Action<Form> refusal = null)
    {
        Ui.OnDialog<dlgSearch>(dlg =>
        {
            Ui.Get<ComboBox>(dlg, "cmbTown").Text = sPlace;
            Ui.Get<TextBox>(dlg, "edtStreet").Text = sStreet;
            Ui.Get<TextBox>(dlg, "edtPremise").Text = sPremise;
            Ui.Get<TextBox>(dlg, "edtOrganisation").Text = sOrg;
            Ui.Get<TextBox>(dlg, "edtOutcode").Text = sOutcode;
            Ui.Get<TextBox>(dlg, "edtSectorCode").Text = sSector;
            // Queued before OK is clicked, since the refusal's message box comes up during that
            // click.
            if (refusal != null)
                Ui.OnDialog<Form>(refusal);
            bool bClosing = false;
            // The handler only records that closing began. It is removed right after the click, so
            // the answer's own Close does not trip it.
            FormClosingEventHandler closing = (s, e) => bClosing = true;
            dlg.FormClosing += closing;
            Ui.Click(dlg, "btnOK");
            dlg.FormClosing -= closing;
            Assert.False(bClosing, "a search closed the dialog");
            answer(dlg);
        });
        Ui.Click(frm, "btnSearch");
    }

    static string[] Results(dlgSearch dlg)
    {
        // Each item is the postcode, a tab, then the address lines joined by ';'.
        return dlg.lstResults.Items.Cast<string>().ToArray();
    }

    static string Premises(dlgSearch dlg)
    {
        // The premises of the selected result, one per \r\n line, with an organisation shown as
        // name;number.
        return Ui.Get<Label>(dlg, "lblPremList").Text;
    }

    [Fact]
    public void TypingInPlaceListsThePlacesStartingWithIt()
    {
        Ui.Run(frm =>
        {
            object[] aItems = null;
            Ui.OnDialog<dlgSearch>(dlg =>
            {
                // Setting the text fills the drop-down with places starting with it: the town, the
                // town with its county, and the county.
                dlg.cmbTown.Text = "cam";
                aItems = dlg.cmbTown.Items.Cast<object>().ToArray();
                dlg.Close();
            });
            Ui.Click(frm, "btnSearch");
            Assert.Equal(new object[] { "CAMBRIDGE", "CAMBRIDGE,Cambridgeshire", "Cambridgeshire" }, aItems);
        });
    }

    [Fact]
    public void AStreetInCambridgeListsItsPostcodesAndTheSelectedOnesPremises()
    {
        Ui.Run(frm =>
        {
            string[] aResults = null;
            string sPremises = null;
            Search(frm, "CAMBRIDGE", "beech", "", "", dlg => { aResults = Results(dlg); sPremises = Premises(dlg); dlg.Close(); });
            Assert.Equal(new[] {
                "CB1 2AB\tBeech Street;Mill End;CAMBRIDGE;Cambridgeshire",
                "CB1 5AF\tBeech Street;Mill End;CAMBRIDGE;Cambridgeshire",
                "CB2 4BE\tBeech Terrace;CAMBRIDGE;Cambridgeshire" }, aResults);
            // The list holds the numbers and range 5-7, the named flats, Acme Ltd with its number
            // 2, the PO Box, and the practice with its number 4.
            Assert.Equal("1\r\n3\r\n5-7\r\nFlat 1 Rose Court\r\nFlat 2 Rose Court\r\nAcme Ltd;2\r\nPO Box 12\r\nBeech Dental Practice;4", sPremises);
        });
    }

    [Fact]
    public void PremiseAndOrganisationSearchesGiveTheMatchingPremises()
    {
        Ui.Run(frm =>
        {
            string[] aResults = null;
            string sPremises = null;
            Search(frm, "CAMBRIDGE", "", "Flat 1", "", dlg => { aResults = Results(dlg); sPremises = Premises(dlg); dlg.Close(); });
            Assert.Equal(new[] { "CB1 2AB\tBeech Street;Mill End;CAMBRIDGE;Cambridgeshire" }, aResults);
            Assert.Equal("Flat 1 Rose Court", sPremises);

            Search(frm, "CAMBRIDGE", "", "", "acme", dlg => { aResults = Results(dlg); sPremises = Premises(dlg); dlg.Close(); });
            // "acme" matches premises in two postcodes, and only the postcode part of each result
            // is compared.
            Assert.Equal(new[] { "CB1 2AB", "CB2 2BB" }, aResults.Select(s => s.Split('\t')[0]));
            Assert.Equal("Acme Ltd;2", sPremises);
        });
    }

    [Fact]
    public void OkOnAnUnchangedSearchReturnsTheSelectedPostcodeAndTheMainWindowShowsItsAddress()
    {
        Ui.Run(frm =>
        {
            ArrayList aSelected = null;
            Ui.OnDialog<dlgSelectPremise>(dlg => Ui.Click(dlg, "btnOK"));
            // Outcode CB1 narrows the street search. The answer's second OK on the unchanged
            // search hands back aPremSelected.
            Search(frm, "", "Acacia", "", "", dlg => { Ui.Click(dlg, "btnOK"); aSelected = dlg.aPremSelected; }, "CB1");
            // The one selected premise: CB1 1AA, category R, position 0.
            Assert.Equal(new[] { "CB1 1AA R0" }, aSelected.Cast<CPremise>().Select(p => p.sPostcode + " " + p.cCategory + p.nPremRecPos));
            Assert.Equal(new[] { "7 Acacia Road", "CAMBRIDGE", "Cambridgeshire", "CB1 1AA" }, Ui.Get<TextBox>(frm, "txtAddress").Lines);

            // A result list shows its own postcode's premises wherever the last lookup left the engine
            dlgSelectPremise dlgPrem = new dlgSelectPremise(frm, new ArrayList { new CPremise("CB2 4BE", 0, 'R', 1) });
            dlgPrem.Show();
            // The dialog lists only the given premise of CB2 4BE, shown as "4".
            Assert.Equal(new object[] { "4" }, Ui.Get<ListBox>(dlgPrem, "listBoxRes").Items.Cast<object>());
        });
    }

    [Theory]
    [InlineData("SAFFRON WALDEN", "")]	// the demonstration allows CAMBRIDGE only
    [InlineData("CAMBRIDGE", "2")]		// a sector needs an outward code
    public void ARefusedSearchLeavesTheResultsEmpty(string sPlace, string sSector)
    {
        Ui.Run(frm =>
        {
            string[] aResults = null;
            string sMessage = null;
            // The message box's type name is recorded, and closing it lets the OK click return.
            Search(frm, sPlace, "Maple", "", "", dlg => { aResults = Results(dlg); dlg.Close(); }, "", sSector,
                msg => { sMessage = msg.GetType().Name; msg.Close(); });
            Assert.Equal("MessageBoxForm", sMessage);
            // A refused search lists nothing at all.
            Assert.Empty(aResults);
        });
    }

    static object Call(dlgSearch dlg, string sMethod, params object[] args)
    {
        // Finds a private instance method by name. A renamed method gives null, and Invoke then
        // throws. Invoke also copies out and ref results back into args.
        return typeof(dlgSearch).GetMethod(sMethod, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(dlg, args);
    }

    [Fact]
    public void OutcodeListsComeFromTownLocalityCountyAndDistrict()
    {
        Ui.Run(frm =>
        {
            dlgSearch dlg = new dlgSearch(frm);
            object[] args = { "CAMBRIDGE", "Cambridgeshire", "", "", null, null };
            // The last two slots are written by the method: a string of outward codes, each padded
            // to four characters ("CB1 CB2 CB3 CB4 "), and their count. The call returns 0.
            Assert.Equal(0, Call(dlg, "BuildOutcodeList", args));
            Assert.Equal(new object[] { "CB1 CB2 CB3 CB4 ", 4 }, args.Skip(4));

            // Adding Fenbrook and CB2 narrows the list to CB2 alone.
            args = new object[] { "CAMBRIDGE", "Cambridgeshire", "Fenbrook", "CB2", null, null };
            Assert.Equal(0, Call(dlg, "BuildOutcodeList", args));
            Assert.Equal(new object[] { "CB2 ", 1 }, args.Skip(4));

            // Essex alone gives CB10, which already fills four characters.
            args = new object[] { "", "Essex", "", "", null, null };
            Assert.Equal(0, Call(dlg, "BuildOutcodeList", args));
            Assert.Equal(new object[] { "CB10", 1 }, args.Skip(4));

            // The area "CB" alone is padded with two spaces to "CB  ".
            args = new object[] { "", "", "", "CB", null, null };
            Assert.Equal(0, Call(dlg, "BuildOutcodeList", args));
            Assert.Equal(new object[] { "CB  ", 1 }, args.Skip(4));

            args = new object[] { "", "", "", "", null, null };
            // With all four inputs empty the call returns 1, and the outputs are not checked.
            Assert.Equal(1, Call(dlg, "BuildOutcodeList", args));
        });
    }

    [Fact]
    public void PostcodeElementsMatchTheAreaDistrictAndSector()
    {
        Ui.Run(frm =>
        {
            dlgSearch dlg = new dlgSearch(frm);
            // The arguments are the postcode, an outward code or area, and a sector digit.
            Assert.Equal(true, Call(dlg, "CheckPostcodeElements", "CB1 2AB", "CB1", "2"));
            Assert.Equal(false, Call(dlg, "CheckPostcodeElements", "CB1 2AB", "CB1", "3"));
            // CB1 must not match CB10, even though CB10 starts with it.
            Assert.Equal(false, Call(dlg, "CheckPostcodeElements", "CB10 1EA", "CB1", ""));
            // An area of letters alone matches any district within it.
            Assert.Equal(true, Call(dlg, "CheckPostcodeElements", "CB10 1EA", "CB", ""));
            // "C" is not the whole area, so CB1 2AB fails.
            Assert.Equal(false, Call(dlg, "CheckPostcodeElements", "CB1 2AB", "C", ""));
        });
    }

    [Fact]
    public void PremiseNamesParseIntoFlatRangeAndBuilding()
    {
        Ui.Run(frm =>
        {
            dlgSearch dlg = new dlgSearch(frm);
            // Slots 1 to 3 receive the flat or first number, the range end (empty if none) and the
            // building in capitals.
            object[] args = { "Flat 3 Rose Court", null, null, null };
            Assert.Equal(true, Call(dlg, "ParsePremiseName", args));
            Assert.Equal(new object[] { "3", "", "ROSE COURT" }, args.Skip(1));
            args = new object[] { "12-14 High House", null, null, null };
            Assert.Equal(true, Call(dlg, "ParsePremiseName", args));
            Assert.Equal(new object[] { "12", "14", "HIGH HOUSE" }, args.Skip(1));
            // "Flat" with no number after it fails.
            Assert.Equal(false, Call(dlg, "ParsePremiseName", "Flat", null, null, null));
        });
    }

    [Fact]
    public void PremiseMatchesTakeNumberPrefixesRangeEndsAndFlats()
    {
        Ui.Run(frm =>
        {
            dlgSearch dlg = new dlgSearch(frm);
            // A result record: postcode, category R, then ';' lists over five premises. One field
            // holds 1, 3 and 5-7 for positions 0 to 2, and the next holds the flat names for
            // positions 3 and 4.
            string sRes = "CB1 2AB,R,;;;;,;;;;,1;3;5-7;;,;;;Flat 1 Rose Court;Flat 2 Rose Court,1A;1B;1D;2A;2B,1;2;3;4;5";
            Func<string, string> matches = sName =>
            {
                ArrayList aResults = new ArrayList();
                Call(dlg, "LoadPremiseMatches", "CB1 2AB", sName, sRes, aResults);
                return string.Join(",", aResults.Cast<CPremise>().Select(p => p.cCategory.ToString() + p.nPremRecPos));
            };
            // 7 is the end of the range 5-7 at position 2.
            Assert.Equal("R2", matches("7"));
            // 6 lies inside 5-7, but only a range's ends match, so nothing is found.
            Assert.Equal("", matches("6"));
            // "1" matches number 1 at position 0 and the flat numbered 1 at position 3.
            Assert.Equal("R0,R3", matches("1"));
            // Case is ignored, and the full flat name matches position 4.
            Assert.Equal("R4", matches("flat 2 rose court"));
            // The same flat number in another building matches nothing.
            Assert.Equal("", matches("Flat 2 Oak Court"));
        });
    }
}
