/*
 * Holds one premise reference (a postcode, how many records to skip past it, a category letter and
 * an index into that road's premise lists) and rebuilds text from it through the address object on
 * the application's first open form, which must be a frmMain. Each load seeks the postcode,
 * advances past nDupRoadPos records, and then reads area, road and premise data from the current
 * position, so the order of those calls matters. PrefixPremise joins a premise name onto a
 * formatted address. Instances sort by postcode, then category, then premise index.
 */
using System;
using System.Windows.Forms;

namespace AddressPlus {
    public class CPremise : IComparable {
        public string sPostcode;
        public int nDupRoadPos;
        public char cCategory;
        public int nPremRecPos;

        public CPremise() {
            this.sPostcode = "";
            this.nDupRoadPos = 0;
            this.cCategory = ' ';
            // -1 means no premise is selected; LoadAddress then returns only the street address,
            // and the Load methods return "".
            this.nPremRecPos = -1;
        }

        public CPremise(string sPostcode, int nDupRoadPos, char cCategory, int nPremRecPos) {
            this.sPostcode = sPostcode;
            this.nDupRoadPos = nDupRoadPos;
            this.cCategory = cCategory;
            this.nPremRecPos = nPremRecPos;
        }

        /// <summary>
        /// Compares by postcode, then places 'N' or 'L' before 'R', then orders by nPremRecPos.
        /// Other category pairs, such as 'R' with 'R', fall straight through to the index
        /// comparison.
        /// </summary>
        int IComparable.CompareTo(object obj) {
            CPremise rhs = (CPremise)obj;
            int cond = string.Compare(sPostcode, rhs.sPostcode);
            if (cond != 0) return cond;
            if (cCategory == 'R') {
                if (rhs.cCategory == 'N' || rhs.cCategory == 'L') return 1;
            }
            if (cCategory == 'N' || cCategory == 'L') {
                if (rhs.cCategory == 'R') return -1;
            }
            if (nPremRecPos > rhs.nPremRecPos) return 1;
            if (nPremRecPos < rhs.nPremRecPos) return -1;
            return 0;
        }

        public CPremise Clone() {
            return new CPremise() { sPostcode = this.sPostcode, nDupRoadPos = this.nDupRoadPos, cCategory = this.cCategory, nPremRecPos = this.nPremRecPos };

        }

        public string LoadPremiseName() {
            // The seek needs a postcode, a non-negative skip count and a premise index.
            if (sPostcode == "") return ""; //Nothing to load from
            if (nDupRoadPos < 0) return "";
            if (nPremRecPos < 0) return "";
            string sPremiseName = "";
            frmMain frmM = (frmMain)Application.OpenForms[0];

            bool bRes = (frmM.objAdr.SeekPostcode(sPostcode) == 0);
            if (bRes) {
                // Each skip moves one record past the seeked postcode, so that GetRoadData reads
                // the nDupRoadPos-th duplicate road.
                for (int i = 0; i < nDupRoadPos; i++)
                    frmM.objAdr.SkipPAFRecord();

                string sTemp = "";
                frmM.objAdr.GetRoadData(ref sTemp);
                string[] sFields = sTemp.Split(',');

                string sData = "";
                frmM.objAdr.GetPremiseData(cCategory == 'R', ref sData);
                if (sData != "") {
                    frmM.objAdr.LoadPremise(sData, nPremRecPos, ref sPremiseName);
                } else {
                    // When there are no premise lists, the name comes from road fields 1 and 2,
                    // joined by ';' only when both are non-empty. For example, "Mill House" and
                    // "Farm" give "Mill House;Farm".
                    sPremiseName = sFields[1];
                    if (sFields[2] != "") {
                        if (sPremiseName != "") {
                            sPremiseName += ";";
                        }
                        sPremiseName += sFields[2];
                    }
                }
            }
            return sPremiseName;
        }

        public bool LoadAddress(out string sAddress) {
            sAddress = "";
            frmMain frmM = (frmMain)Application.OpenForms[0];

            bool bSeek = (frmM.objAdr.SeekPostcode(sPostcode) == 0);
            if (bSeek == false) {
                return false;
            }
            string sArea = "";
            frmM.objAdr.GetAreaData(ref sArea);

            // The loop stops early if the skip fails, and the road then read is whichever record
            // was reached.
            for (int i = 0; i < nDupRoadPos; i++) {
                if (frmM.objAdr.SkipPAFRecord() == false) break;
            }

            string sRoad = "";
            frmM.objAdr.GetRoadData(ref sRoad);
            frmM.FormStreetAddress(sArea, sRoad, ref sAddress);

            if (nPremRecPos < 0) return true;

            // LoadPremiseName seeks the postcode again, so it does not depend on the position that
            // the lines above left behind.
            string sPremiseName = LoadPremiseName();

            sAddress = PrefixPremise(sPremiseName, sAddress, false);
            return true;
        }

        /// <summary>
        /// For example, if the address is "High St;Town;AB1 2CD", it has two ';' delimiters. "12"
        /// ends in a digit, so it gives "12 High St;Town;AB1 2CD". "Rose Cottage" gives "Rose
        /// Cottage;High St;Town;AB1 2CD". With bLabel, '\r' is the delimiter and "\r\n" is the
        /// separator.
        /// </summary>
        public static string PrefixPremise(string sPremise, string sAddress, bool bLabel) {
            string sRetAdr = "";
            char cLastCh;
            int nChInPrem = sPremise.Length;
            if (nChInPrem < 1) return sAddress;
            bool bTwoDelims = false;
            Char cDel = bLabel ? '\r' : ';';
            int nPos = sAddress.IndexOf(cDel);
            // A delimiter at index 0 is not counted.
            if (nPos > 0) {
                nPos = sAddress.IndexOf(cDel, nPos+1);
                if (nPos > 0) {
                    bTwoDelims = true;
                }
            }

            bool bAppend = true;
            if (bTwoDelims == true) {
                // A "PO Box" premise always stays on its own line, even when it ends in digits.
                if (sPremise.IndexOf("PO Box") >= 0) {
                } else {
                    cLastCh = sPremise[nChInPrem - 1];
                    if (char.IsDigit(cLastCh)) {
                        bAppend = false;
                    } else {
                        if (nChInPrem > 1) {
                            // This also catches numbers with a letter suffix, such as "2A".
                            cLastCh = sPremise[nChInPrem - 2];
                            if (char.IsDigit(cLastCh)) {
                                bAppend = false;
                            }
                        }
                    }
                }
            }

            sRetAdr = sPremise;
            if (bAppend == true) {
                if (bLabel) {
                    sRetAdr += "\r\n" + sAddress;
                } else {
                    sRetAdr += ";" + sAddress;
                }
            } else {
                sRetAdr += " " + sAddress;
            }
            return sRetAdr;
        }

        public string LoadUDPRN() {
            string sUDPRN = "";
            if (sPostcode == "") return ""; //Nothing to load from
            if (nPremRecPos < 0) return "";
            frmMain frmM = (frmMain)Application.OpenForms[0];
            string sData = "";
            // This does not seek, so it reads premise data from wherever the address object was
            // last positioned.
            frmM.objAdr.GetPremiseData(cCategory == 'R', ref sData);

            if (sData != "") {
                string[] sMFields = sData.Split(',');
                // Field 7 holds ';'-separated UDPRNs, one per premise, indexed by nPremRecPos.
                string[] sUDPRNs = sMFields[7].Split(';');
                sUDPRN = sUDPRNs[nPremRecPos];
            }
            return sUDPRN;
        }

        public string LoadDPS() {
            string sDPS = "";
            if (sPostcode == "") return ""; //Nothing to load from
            if (nPremRecPos < 0) return "";
            frmMain frmM = (frmMain)Application.OpenForms[0];
            string sData = "";
            frmM.objAdr.GetPremiseData(cCategory == 'R', ref sData);

            if (sData != "") {
                string[] sMFields = sData.Split(',');
                // Field 6 holds the matching ';'-separated DPS values.
                string[] sDPSs = sMFields[6].Split(';');
                sDPS = sDPSs[nPremRecPos];
            }
            return sDPS;
        }
    }
}
