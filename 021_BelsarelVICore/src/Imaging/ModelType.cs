/*
 * Members take implicit values from 0 in declaration order, D500 = 0 through VJ = 11. Inserting or
 * reordering members changes what stored numbers mean.
 */
namespace Belsarel.VI.Core.Imaging
{
    /// <summary>
    /// カメラの機種（番号で保存される。元の並びは分からないため、ここで決めた並び）
    /// </summary>
    public enum ModelType
    {
        // Nikon
        D500,
        D5600,
        D6,
        Z6,
        Z7,
        Z62,
        Z72,
        D800,
        D810,
        D850,

        // Omron
        STC,

        // Keyence
        VJ
    }
}
