// Stand-in for Beltevio.StApiDotNET's IStCallbackParamBase (camera SDK wrapper), the argument of 020's CCallback.Raise.
namespace Beltevio.StApiDotNET
{
    public interface IStCallbackParamBase
    {
    }
}
