// Stand-in for Beltevio.StApiDotNET's IStFilterInfo (camera SDK wrapper), which 020's CStFilterInfo implements.
namespace Beltevio.StApiDotNET
{
    public interface IStFilterInfo
    {
    }
}
