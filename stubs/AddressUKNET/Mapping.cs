// Plain stand-in for the online what3words service, which can't be reached here: three words
// picked from a small list by the coordinates, so that the same place always gives the same words.
using System;

namespace AddressUKNET
{
    public class Mapping
    {
        private static readonly string[] aWords = { "apple", "river", "stone", "lamp", "field", "cloud", "bridge", "otter",
            "maple", "candle", "harbour", "meadow", "pencil", "willow", "copper", "garden" };

        public string GetWhat3Words(double dLong, double dLat)
        {
            long nCell = (long)Math.Round((dLong + 180.0) * 10000.0) * 3600000L + (long)Math.Round((dLat + 90.0) * 10000.0);
            string sWords = "";
            for (int i = 0; i < 3; i++)
            {
                sWords += (i > 0 ? "." : "") + aWords[nCell % aWords.Length];
                nCell = nCell / aWords.Length + nCell * 7 % 13;
            }
            return sWords;
        }
    }
}
