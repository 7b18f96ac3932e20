// Small working replacement of the UK address engine, which can't be had here. It reads the
// invented sample data in AddressData, plain text files of its own, one record a line:
//   PAF.txt       road records, postcode,organisation,building,street,street2,locality,locality2
//   Premise.txt   premise records, postcode,category,organisations,poboxes,numbers,buildings,dps,udprns;
//                 they belong to the first road record of their postcode
//   Area.txt      outward code,TOWN,County
//   Postzon.txt   postcode,easting,northing,quality,nhs,country,county,district,ward
//   Ward.txt      9-character code,name,country digit
//   NHS.txt       code,name
//   AddressBase.txt  postcode,UPRN,UDPRN
//   Date.txt      year,quarter
// The licence members always refuse. Only the members the programs call are here.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace AddressUKNET
{
    public class Address
    {
        public string sDataPath = "";

        private List<string> lstRoads = new List<string>();
        private Dictionary<string, string> dictPremR = new Dictionary<string, string>();
        private Dictionary<string, string> dictPremN = new Dictionary<string, string>();
        private Dictionary<string, string> dictArea = new Dictionary<string, string>();
        private Dictionary<string, string> dictPostzon = new Dictionary<string, string>();
        private Dictionary<string, string[]> dictWard = new Dictionary<string, string[]>();
        private Dictionary<string, string> dictNHS = new Dictionary<string, string>();
        private List<string> lstAddressBase = new List<string>();
        private int nYear, nQuarter;
        private int nPos;

        public int InitAddress(string sDir)
        {
            try
            {
                Func<string, string[]> read = name => File.ReadAllLines(Path.Combine(sDir, name)).Where(l => l != "").ToArray();
                lstRoads = read("PAF.txt").OrderBy(r => r.Substring(0, r.IndexOf(',')), Comparer<string>.Create(ComparePostcode)).ToList();
                foreach (string s in read("Premise.txt"))
                    (s.Split(',')[1] == "R" ? dictPremR : dictPremN)[s.Substring(0, s.IndexOf(','))] = s;
                foreach (string s in read("Area.txt"))
                    dictArea[s.Substring(0, s.IndexOf(','))] = s.Substring(s.IndexOf(',') + 1);
                foreach (string s in read("Postzon.txt"))
                    dictPostzon[s.Split(',')[0]] = s;
                foreach (string s in read("Ward.txt"))
                    dictWard[s.Split(',')[0]] = s.Split(',');
                foreach (string s in read("NHS.txt"))
                    dictNHS[s.Substring(0, s.IndexOf(','))] = s.Substring(s.IndexOf(',') + 1);
                lstAddressBase = read("AddressBase.txt").ToList();
                string[] aDate = read("Date.txt")[0].Split(',');
                nYear = int.Parse(aDate[0]);
                nQuarter = int.Parse(aDate[1]);
            }
            catch (IOException)
            {
                return 1;
            }
            sDataPath = sDir;
            nPos = 0;
            return 0;
        }

        // "CB1 2AB" gives "CB1"; an outward code or area letters alone are given back as they are.
        private static string Outward(string sPostcode)
        {
            int nSpace = sPostcode.IndexOf(' ');
            return nSpace < 0 ? sPostcode : sPostcode.Substring(0, nSpace);
        }

        private static string Inward(string sPostcode)
        {
            int nSpace = sPostcode.IndexOf(' ');
            return nSpace < 0 ? "" : sPostcode.Substring(nSpace + 1);
        }

        private static int ComparePostcode(string a, string b)
        {
            int n = CompareOutward(Outward(a), Outward(b));
            return n != 0 ? n : string.CompareOrdinal(Inward(a), Inward(b));
        }

        private static int CompareOutward(string a, string b)
        {
            a = a.Trim();
            b = b.Trim();
            int nLettersA = a.TakeWhile(char.IsLetter).Count(), nLettersB = b.TakeWhile(char.IsLetter).Count();
            int n = string.CompareOrdinal(a.Substring(0, nLettersA), b.Substring(0, nLettersB));
            if (n != 0) return n;
            string sDigitsA = new string(a.Skip(nLettersA).TakeWhile(char.IsDigit).ToArray());
            string sDigitsB = new string(b.Skip(nLettersB).TakeWhile(char.IsDigit).ToArray());
            n = (sDigitsA == "" ? -1 : int.Parse(sDigitsA)).CompareTo(sDigitsB == "" ? -1 : int.Parse(sDigitsB));
            if (n != 0) return n;
            return string.CompareOrdinal(a.Substring(nLettersA + sDigitsA.Length), b.Substring(nLettersB + sDigitsB.Length));
        }

        public int CompareCode(string a, string b)
        {
            return Math.Sign(CompareOutward(a, b));
        }

        private static string RoadPostcode(string sRoad)
        {
            return sRoad.Substring(0, sRoad.IndexOf(','));
        }

        private string Current
        {
            get { return nPos < lstRoads.Count ? lstRoads[nPos] : null; }
        }

        public int SeekPostcode(string s)
        {
            s = s.ToUpper().Trim();
            nPos = 0;
            while (nPos < lstRoads.Count && ComparePostcode(RoadPostcode(lstRoads[nPos]), s) < 0)
                nPos++;
            if (Current == null)
                return 2;
            string sPostcode = RoadPostcode(Current);
            if (sPostcode == s)
                return 0;
            if (Outward(sPostcode) == Outward(s))
                return 1;
            if (s.All(char.IsLetter) && s == new string(sPostcode.TakeWhile(char.IsLetter).ToArray()))
                return 1;
            return 2;
        }

        public bool SkipPAFRecord()
        {
            if (nPos < lstRoads.Count)
                nPos++;
            return nPos < lstRoads.Count;
        }

        public int GetRoadData(ref string sRoad)
        {
            if (Current == null)
                return 1;
            sRoad = Current;
            return 0;
        }

        public int GetAreaData(ref string sArea)
        {
            string sFound;
            if (Current == null || !dictArea.TryGetValue(Outward(RoadPostcode(Current)), out sFound))
                return 1;
            sArea = sFound;
            return 0;
        }

        public void GetPremiseData(bool bResidential, ref string sData)
        {
            sData = "";
            if (Current == null)
                return;
            string sPostcode = RoadPostcode(Current);
            // Premise data belongs to the postcode's first road record.
            if (nPos > 0 && RoadPostcode(lstRoads[nPos - 1]) == sPostcode)
                return;
            (bResidential ? dictPremR : dictPremN).TryGetValue(sPostcode, out sData);
            sData = sData ?? "";
        }

        /// <summary>Premise n's organisation, PO Box, building and number, the non-empty ones joined by ';'.</summary>
        public bool LoadPremise(string sData, int n, ref string sName)
        {
            if (sData == "" || n < 0)
                return false;
            string[] aFields = sData.Split(',');
            string[][] aLists = { aFields[2].Split(';'), aFields[3].Split(';'), aFields[5].Split(';'), aFields[4].Split(';') };
            if (n >= aLists[0].Length)
                return false;
            sName = string.Join(";", aLists.Select(a => a[n]).Where(s => s != ""));
            return true;
        }

        public void GetPostzonData(ref string sPostzon)
        {
            sPostzon = "";
            if (Current != null)
                dictPostzon.TryGetValue(RoadPostcode(Current), out sPostzon);
            sPostzon = sPostzon ?? "";
        }

        /// <summary>Names for a key of county, district and ward codes, 9 characters each.</summary>
        public void WardData(string sKey, ref string sCounty, ref string sDistrict, ref string sWard, ref char cCountry)
        {
            string[] aNames = { "", "", "" };
            cCountry = ' ';
            for (int i = 0; i < 3 && i * 9 + 9 <= sKey.Length; i++)
            {
                string[] aWard;
                if (dictWard.TryGetValue(sKey.Substring(i * 9, 9), out aWard))
                {
                    aNames[i] = aWard[1];
                    cCountry = aWard[2][0];
                }
            }
            sCounty = aNames[0];
            sDistrict = aNames[1];
            sWard = aNames[2];
        }

        public void NHSName(string sCode, ref string sName)
        {
            sName = "";
            dictNHS.TryGetValue(sCode, out sName);
            sName = sName ?? "";
        }

        public void GeoRefConvert(int nGrid, int nEasting, int nNorthing, int nDecimals, ref double dLong, ref double dLat)
        {
            double[] aLongLat = GridConverter.ToWgs84(nGrid, nEasting, nNorthing);
            dLong = Math.Round(aLongLat[0], nDecimals);
            dLat = Math.Round(aLongLat[1], nDecimals);
        }

        public void GetAddressBaseData(ref string sData)
        {
            string sPostcode = Current == null ? "" : RoadPostcode(Current) + ",";
            sData = string.Join("\n", lstAddressBase.Where(l => l.StartsWith(sPostcode)));
        }

        public bool GetGridReference(string sPostcode, ref int nEasting, ref int nNorthing, ref string sIsland)
        {
            string sPostzon;
            sIsland = "";
            if (!dictPostzon.TryGetValue(sPostcode.ToUpper().Trim(), out sPostzon) || sPostzon.Split(',').Length < 3)
                return false;
            nEasting = int.Parse(sPostzon.Split(',')[1]);
            nNorthing = int.Parse(sPostzon.Split(',')[2]);
            return true;
        }

        public void GetDateStamp(ref int nYear, ref int nQuarter)
        {
            nYear = this.nYear;
            nQuarter = this.nQuarter;
        }

        // Licence stand-in: there is no licence here, so every answer is a refusal.
        public void LicenceDate(ref int nYear, ref int nMonth, ref int nDay)
        {
            nYear = 0;
            nMonth = 0;
            nDay = 0;
        }

        public void LicenceData(string sDir, out string sLicenceKey, out string sHardwareKey)
        {
            sLicenceKey = "";
            sHardwareKey = "";
        }

        public string GetHardwareKey()
        {
            return "";
        }

        private static string Unbracket(string sCounty)
        {
            return sCounty.StartsWith("(") ? sCounty.Substring(1, sCounty.Length - 2) : sCounty;
        }

        // Joins the distinct codes, each padded to a block of nWidth characters.
        private int Blocks(IEnumerable<string> aCodes, int nWidth, ref string sCodes, ref int n)
        {
            List<string> lst = aCodes.Distinct().ToList();
            sCodes = string.Concat(lst.Select(s => s.PadRight(nWidth)));
            n = lst.Count;
            return sDataPath == "" ? 1 : 0;
        }

        private static bool InBlocks(string sOutcodes, string sOutward)
        {
            return sOutcodes == "" || Enumerable.Range(0, sOutcodes.Length / 4).Any(i => sOutcodes.Substring(i * 4, 4).TrimEnd() == sOutward);
        }

        private IEnumerable<string> AreaCodes(Func<string[], bool> match)
        {
            return dictArea.Where(a => match(a.Value.Split(','))).Select(a => a.Key).OrderBy(s => s, Comparer<string>.Create(CompareOutward));
        }

        public int GetTownCodes(string sTown, ref string sOutcodes, ref int n)
        {
            string[] aTown = sTown.Split(';');
            return Blocks(AreaCodes(a => a[0] == aTown[0] && (aTown.Length < 2 || Unbracket(a[1]) == aTown[1])), 4, ref sOutcodes, ref n);
        }

        public int GetCountyCodes(string sCounty, ref string sOutcodes, ref int n)
        {
            return Blocks(AreaCodes(a => Unbracket(a[1]) == sCounty), 4, ref sOutcodes, ref n);
        }

        public int GetLocalityCodes(string sLocality, string sWithin, ref string sOutcodes, ref int n)
        {
            return Blocks(lstRoads.Select(r => r.Split(','))
                .Where(a => (a[5] == sLocality || a[6] == sLocality) && InBlocks(sWithin, Outward(a[0])))
                .Select(a => Outward(a[0])), 4, ref sOutcodes, ref n);
        }

        private static bool StartsWith(string sField, string sStart)
        {
            return sField.StartsWith(sStart, StringComparison.OrdinalIgnoreCase);
        }

        public int GetStreetCodes(string sStreet, string sOutcodes, ref string sCandidates, ref int n)
        {
            return Blocks(lstRoads.Select(r => r.Split(','))
                .Where(a => (StartsWith(a[3], sStreet) || StartsWith(a[4], sStreet)) && InBlocks(sOutcodes, Outward(a[0])))
                .Select(a => a[0]), 8, ref sCandidates, ref n);
        }

        public int GetOrganisationCodes(string sOrg, string sOutcodes, ref string sCandidates, ref int n)
        {
            Func<string, bool> premiseOrg = pc => dictPremN.ContainsKey(pc) && dictPremN[pc].Split(',')[2].Split(';').Any(o => StartsWith(o, sOrg));
            return Blocks(lstRoads.Select(r => r.Split(','))
                .Where(a => (StartsWith(a[1], sOrg) || premiseOrg(a[0])) && InBlocks(sOutcodes, Outward(a[0])))
                .Select(a => a[0]), 8, ref sCandidates, ref n);
        }
    }
}
