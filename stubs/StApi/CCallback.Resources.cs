using System.Runtime.InteropServices;

// Stand-in for the part of Beltevio.StApiDotNET's CCallback that 020 does not ship: releasing what it holds.
namespace Beltevio.StApiDotNET
{
    internal partial class CCallback
    {
        private void DisposeManagedResources()
        {
            callbackEvent = null;
            ReleaseNativeResources();
        }

        private unsafe void ReleaseNativeResources()
        {
            NativeMemory.Free(callbackHelper);
            callbackHelper = null;
        }
    }
}
