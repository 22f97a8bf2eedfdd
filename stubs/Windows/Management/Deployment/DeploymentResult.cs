// Stand-in for Windows.Management.Deployment.DeploymentResult (WinRT, Windows SDK): the outcome of a deployment.
namespace Windows.Management.Deployment
{
    public sealed class DeploymentResult
    {
        internal DeploymentResult(string errorText)
        {
            ErrorText = errorText ?? "";
        }

        /// <summary>Why the deployment failed; empty when it succeeded.</summary>
        public string ErrorText { get; }
    }
}
