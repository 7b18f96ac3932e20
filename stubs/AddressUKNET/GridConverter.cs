/*
 * Builds a ProjNet coordinate system from the WKT for grid 2, or for any other number the British
 * one, and transforms one easting and northing to WGS84.
 */
using ProjNet.CoordinateSystems;
using ProjNet.CoordinateSystems.Transformations;

namespace AddressUKNET
{
    /// <summary>British National Grid (1) and Irish Grid (2) to WGS84, handed on to ProjNET.</summary>
    internal static class GridConverter
    {
        private const string sBritishGrid = "PROJCS[\"OSGB 1936 / British National Grid\",GEOGCS[\"OSGB 1936\",DATUM[\"OSGB_1936\",SPHEROID[\"Airy 1830\",6377563.396,299.3249646],TOWGS84[446.448,-125.157,542.06,0.15,0.247,0.842,-20.489]],PRIMEM[\"Greenwich\",0],UNIT[\"degree\",0.0174532925199433]],PROJECTION[\"Transverse_Mercator\"],PARAMETER[\"latitude_of_origin\",49],PARAMETER[\"central_meridian\",-2],PARAMETER[\"scale_factor\",0.9996012717],PARAMETER[\"false_easting\",400000],PARAMETER[\"false_northing\",-100000],UNIT[\"metre\",1]]";
        private const string sIrishGrid = "PROJCS[\"TM75 / Irish Grid\",GEOGCS[\"TM75\",DATUM[\"Geodetic_Datum_of_1965\",SPHEROID[\"Airy Modified 1849\",6377340.189,299.3249646],TOWGS84[482.5,-130.6,564.6,-1.042,-0.214,-0.631,8.15]],PRIMEM[\"Greenwich\",0],UNIT[\"degree\",0.0174532925199433]],PROJECTION[\"Transverse_Mercator\"],PARAMETER[\"latitude_of_origin\",53.5],PARAMETER[\"central_meridian\",-8],PARAMETER[\"scale_factor\",1.000035],PARAMETER[\"false_easting\",200000],PARAMETER[\"false_northing\",250000],UNIT[\"metre\",1]]";

        public static double[] ToWgs84(int nGrid, double dEasting, double dNorthing)
        {
            CoordinateSystem grid = new CoordinateSystemFactory().CreateFromWkt(nGrid == 2 ? sIrishGrid : sBritishGrid) as CoordinateSystem;
            ICoordinateTransformation transform = new CoordinateTransformationFactory().CreateFromCoordinateSystems(grid, GeographicCoordinateSystem.WGS84);
            return transform.MathTransform.Transform(new double[] { dEasting, dNorthing });
        }
    }
}
