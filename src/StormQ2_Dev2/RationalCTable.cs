/*
 * Holds name and coefficient string pairs in one static list shared process-wide.
 */
using System.Collections.Generic;

namespace StormQ2_Dev2
{
    public class RationalCTable
    {
        public string CTypeName { get; set; }
        public string CCoefficient { get; set; }

    }


    public class RationalCoefficients
    {
        /// <summary>
        /// Starts null, so a list must be assigned before entries are added.
        /// </summary>
        public static List<RationalCTable> listCCoefficents { get; set; }        
    }

   
}
