// Stand-in for Beltevio.StApiDotNET's CallbackEventHandler (camera SDK wrapper), the event type of 020's CCallback.
namespace Beltevio.StApiDotNET
{
    public delegate void CallbackEventHandler(IStCallbackParamBase paramBase, object[] param);
}
