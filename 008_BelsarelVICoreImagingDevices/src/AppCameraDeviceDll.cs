/*
 * Registers camera driver folders found through the PATH variable as DLL search paths, using
 * Lib\CameraDriver beside debug build folders and any Belsarel.VI\Lib entry as it stands.
 */
using System;
using System.IO;
using System.Linq;

namespace Belsarel.VI.Core.Imaging.Devices
{
    public class AppCameraDeviceDll
    {
        public static void SetCameraDeviceDLLDir()
        {
            string[] debugPaths = Environment.GetEnvironmentVariable("PATH").Split(';');
            foreach(string basePath in debugPaths)
            {
                if(basePath.Contains("bin\\Debug"))
                {
                    // For "C:\Src\App\bin\Debug" this gives "C:\Src\App\bin", so
                    // "C:\Src\App\bin\Lib\CameraDriver" is added.
                    var solutionPath = Path.GetDirectoryName(basePath);
                    if(Directory.Exists(solutionPath))
                    {
                        DeviceEnvironment.AddDllSearchPath(Path.Combine(solutionPath, @"Lib\CameraDriver"));
                    }
                }
                else if(basePath.Contains(@"Belsarel.VI\Lib"))
                {
                    DeviceEnvironment.AddDllSearchPath(basePath);
                }
            }
        }
    }
}
