/*
 * Saves an empty runtime beside a runtime licence file dated ten years ahead, then checks that the
 * licensed Load still throws. It tries first with an empty licence folder and then with a file
 * under the runtime licence name in it, and expects a different exception type in each case.
 */
using Belsarel.VI.Core.Licensing;
using Belsarel.VI.Core.Prediction.Image;

namespace Belsarel.VI.Tests.Prediction;

public class PredictRuntimeLoadTests
{
    [Fact]
    public void LoadIsRefusedByTheLicenceCheckEvenWithLicenceFiles()
    {
        var dir = Directory.CreateTempSubdirectory().FullName;
        try
        {
            // The runtime folder carries a file under the embedded licence name, and the licence
            // folder one under the runtime licence name: neither may let the runtime load.
            var location = Directory.CreateDirectory(Path.Combine(dir, "runtime")).FullName;
            // The content is a round-trip ("O") timestamp ten years in the future, written under
            // the licence path the runtime folder resolves to.
            File.WriteAllText(LicenseInfo.GetRuntimeLicenseFilePath(location), DateTime.Now.AddYears(10).ToString("O"));
            var runtime = new PredictRuntime { Tasks = new List<ImageProcessingTask>(), Version = PredictRuntime.MinimumVersion };
            var runtimeFile = Path.Combine(dir, "runtime" + PredictRuntime.Extension);
            runtime.Save(location, runtimeFile);

            var licenceDir = Directory.CreateDirectory(Path.Combine(dir, "licence")).FullName;
            Assert.Throws<LicenseExpiredException>(() => PredictRuntime.Load(runtimeFile, runtimeLicenseDirectory: licenceDir));

            File.WriteAllText(Path.Combine(licenceDir, ValidateStrings.Predict.Image.PredictRuntime_RuntimeLicenseFileName), "licence");
            Assert.Throws<LicensefileTimecounterDeviationException>(() => PredictRuntime.Load(runtimeFile, runtimeLicenseDirectory: licenceDir));
        }
        finally
        {
            Directory.Delete(dir, true);
        }
    }
}
