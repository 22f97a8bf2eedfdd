// Stand-in for Windows.Foundation.IAsyncOperationWithProgress<TResult, TProgress> (WinRT, Windows SDK):
// only the members the callers use.
namespace Windows.Foundation
{
    public interface IAsyncOperationWithProgress<TResult, TProgress>
    {
        /// <summary>Called once the operation has ended; set after the end, it is called at once.</summary>
        AsyncOperationWithProgressCompletedHandler<TResult, TProgress> Completed { get; set; }

        AsyncStatus Status { get; }

        TResult GetResults();
    }
}
