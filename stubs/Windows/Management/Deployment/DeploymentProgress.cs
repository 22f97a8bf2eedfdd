// Stand-in for Windows.Management.Deployment.DeploymentProgress (WinRT, Windows SDK): the progress type of a
// deployment operation; no caller reads it.
namespace Windows.Management.Deployment
{
    public struct DeploymentProgress
    {
    }
}
