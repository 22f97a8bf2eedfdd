// Stand-in for Native::CallbackHelper, the native half of Beltevio.StApiDotNET's callbacks that 020's CCallback holds.
namespace Native
{
    internal struct CallbackHelper
    {
    }
}
