// Stand-in for the native StApi interface IStFilterInfo (camera SDK headers), which 020's CStFilterInfo points at.
namespace StApi
{
    internal struct IStFilterInfo
    {
    }
}
