/*
 * Six tile layouts; none exceeds three rows or three columns.
 */
namespace Belsarel.VI.Core.Imaging.CompositeImage;

/*タイリングのタイプです（R行数C列数）。*/
public enum CompositeImageTilingType
{
    R1C1,
    R1C2,
    R1C3,
    R2C1,
    R2C2,
    R3C1
}
