// Stand-in for Keyence.NET's KglResult (vendor camera library result codes). The success code is spelled three
// ways in the callers (SUCCESS in the wrapper's own code, KGL_SUCCESS and KGL_NO_ERROR in 011): one value.
namespace Keyence.NET
{
    public enum KglResult
    {
        SUCCESS = 0,
        KGL_SUCCESS = SUCCESS,
        KGL_NO_ERROR = SUCCESS,
        KGL_PENDING,
        KGL_QUEUED,
        KGL_TIMEOUT,
        KGL_NOT_INITIALIZED,
        KGL_NOT_CONNECTED,
        KGL_NOT_FOUND,
        KGL_INVALID_PARAMETER,
    }
}
