// Stand-in for Windows.Management.Deployment.DeploymentOptions (WinRT, Windows SDK): the flags the callers pass.
namespace Windows.Management.Deployment
{
    [Flags]
    public enum DeploymentOptions : uint
    {
        None = 0,
        ForceApplicationShutdown = 1,
        ForceUpdateFromAnyVersion = 262144,
    }
}
