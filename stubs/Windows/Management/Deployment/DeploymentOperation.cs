// Stand-in for the WinRT deployment operation object that PackageManager.AddPackageAsync returns
// (an IAsyncOperationWithProgress<DeploymentResult, DeploymentProgress>): runs the deployment on the thread pool.
using Windows.Foundation;

namespace Windows.Management.Deployment
{
    internal sealed class DeploymentOperation : IAsyncOperationWithProgress<DeploymentResult, DeploymentProgress>
    {
        private readonly object _lock = new();
        private AsyncOperationWithProgressCompletedHandler<DeploymentResult, DeploymentProgress> _completed;
        private DeploymentResult _result;
        private AsyncStatus _status = AsyncStatus.Started;

        internal DeploymentOperation(Func<DeploymentResult> deploy)
        {
            Task.Run(() =>
            {
                var result = deploy();
                AsyncOperationWithProgressCompletedHandler<DeploymentResult, DeploymentProgress> handler;
                lock (_lock)
                {
                    _result = result;
                    _status = result.ErrorText.Length == 0 ? AsyncStatus.Completed : AsyncStatus.Error;
                    handler = _completed;
                }
                handler?.Invoke(this, _status);
            });
        }

        public AsyncOperationWithProgressCompletedHandler<DeploymentResult, DeploymentProgress> Completed
        {
            get => _completed;
            // Here the handler can be replaced any number of times, whereas a WinRT operation
            // throws when Completed is set a second time.
            set
            {
                bool ended;
                lock (_lock)
                {
                    _completed = value;
                    ended = _status != AsyncStatus.Started;
                }
                if (ended)
                {
                    value?.Invoke(this, _status);
                }
            }
        }

        public AsyncStatus Status
        {
            get
            {
                lock (_lock)
                {
                    return _status;
                }
            }
        }

        /// <summary>
        /// Returns null while the operation still runs, whereas WinRT throws when GetResults is
        /// called before the operation completes.
        /// </summary>
        public DeploymentResult GetResults()
        {
            lock (_lock)
            {
                return _result;
            }
        }
    }
}
