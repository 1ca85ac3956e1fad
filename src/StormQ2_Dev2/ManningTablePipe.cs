/*
 * Pairs a Manning roughness type's name with its n value, both kept as text.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;




using System.Windows.Media.Media3D;

using StormQ2_Dev2.Utilities;

namespace StormQ2_Dev2
{
    public class ManningTablePipe
    {
        public string ManningTypeName {get; set;}

        public string Manningn { get; set; }
    }
}
