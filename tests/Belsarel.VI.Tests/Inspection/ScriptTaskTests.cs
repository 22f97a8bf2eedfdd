/*
 * These tests check that a script task, compiled from a .csx file when the runtime is initialized,
 * runs inside Predict after a rule-based shape-extraction task. The script reads that task's
 * output through the VerdictParameter globals, records a value in Result and returns the verdict.
 * Runtime writes the script into a temporary folder and builds and initializes a runtime around
 * it. The test then predicts on drawn images and expects a true return to give "NG" and a false
 * one "OK". A script that does not compile is expected to fail at initialization.
 */
using Belsarel.VI.Core.Data;
using Belsarel.VI.Core.Data.OpenCv;
using Belsarel.VI.Core.Prediction.Image;
using Belsarel.VI.Core.Prediction.Image.Inspection;
using Belsarel.VI.Core.Prediction.Image.Output;
using Belsarel.VI.Core.Prediction.Image.RuleBase.ShapeExtraction;
using Microsoft.CodeAnalysis.Scripting;
using OpenCvSharp;

namespace Belsarel.VI.Tests.Inspection;

/// <summary>
/// The script globals a host hands to <see cref="PredictRuntime"/>: the task outputs and the output the script fills.
/// </summary>
public class VerdictParameter : IScriptParameter
{
    /// <summary>
    /// The parameterless constructor leaves both Outputs and Result null.
    /// </summary>
    public VerdictParameter() { }

    /// <summary>
    /// The tuple deconstruction fills both get-only properties, which the script then reads as its
    /// globals.
    /// </summary>
    public VerdictParameter(TaskOutputList outputs, ScriptParameterOutput result, string filePath) => (Outputs, Result) = (outputs, result);

    public TaskOutputList Outputs { get; }

    public ScriptParameterOutput Result { get; }
}

public class ScriptTaskTests
{
    /// <summary>
    /// Each call overwrites verdict.csx in dir, so the compile-error case below can reuse the same
    /// folder.
    /// </summary>
    private static PredictRuntime Runtime(string dir, string script)
    {
        File.WriteAllText(Path.Combine(dir, "verdict.csx"), script);
        var dataList = new ShapeExtractionDataList(InputContourType.Image, 0.5, false);
        // A disc of radius 20 has an area of about 1257 px (π·20²), inside the 100..100000 area
        // range, so each drawn disc should count as one blob.
        dataList.Add(new ShapeExtractionData(ShapeExtractionMethod.Area, new AreaShapeExtraction(100, 100000, false, false), 0));
        var runtime = new PredictRuntime
        {
            Tasks = [new RuleBaseTask(dataList, null, null, null, "shapes", null, null, null)],
            ScriptTask = new ScriptTask { Name = "verdict", UseScript = true, ScriptPath = "verdict.csx" },
            Version = PredictRuntime.MinimumVersion,
        };
        // The runtime file path sits in dir beside verdict.csx, matching the relative ScriptPath,
        // and VerdictParameter is named as the globals type the script compiles against.
        runtime.Initialize(Path.Combine(dir, PredictRuntime.FileName), scriptParameterType: typeof(VerdictParameter));
        return runtime;
    }

    [Fact]
    public void ScriptReadsTheTaskOutputsAndGivesTheVerdictInsidePredict()
    {
        // The labels are set before any prediction, so the verdicts are "OK" and "NG".
        ScriptTaskInspector.Initialize("OK", "NG");
        var dir = Directory.CreateTempSubdirectory().FullName;
        try
        {
            using var runtime = Runtime(dir, """
                var shapes = (Belsarel.VI.Core.Prediction.Image.Output.ShapeExtractionTaskOutput)Outputs.GetTaskOutput("shapes");
                var count = shapes.Regions.Sum(r => r.Blobs.Count);
                Result.ScriptIOOutput.Add(count);
                return count > 1;
                """);
            // With 2 discs the script counts 2, and 2 > 1 returns true, which gives NG; with 0
            // discs it counts 0 and returns false, which gives OK.
            foreach (var (discs, verdict) in new[] { (2, "NG"), (0, "OK") })
            {
                using var mat = new Mat(120, 200, MatType.CV_8UC1, Scalar.All(0));
                // The centres fall at x 40 and 100 with radius 20, leaving a 20 px gap, so the two
                // discs stay separate blobs.
                for (var i = 0; i < discs; i++) Cv2.Circle(mat, new Point(40 + i * 60, 60), 20, Scalar.All(255), -1);
                using var image = new OpenCvImage(mat.ImEncode(".png"));

                // The script task's output is expected to be the last in the list, after the shape
                // task's.
                var output = Assert.IsType<ScriptTaskOutput>(runtime.Predict(image).TaskOutputs.Last());

                Assert.Equal(("verdict", verdict), (output.Name, output.InspectionOutput.TotalResult));
                var condition = Assert.IsType<ScriptInspectionItemConditionOutput>(Assert.Single(Assert.Single(output.InspectionOutput.ItemOutputs).ConditionOutputs));
                // ScriptIOOutput holds exactly what the script added, the blob count.
                Assert.Equal([discs], condition.ScriptIOOutput);
            }

            // A script that does not compile fails the runtime's initialization with the compiler's errors.
            var error = Assert.Throws<CompilationErrorException>(() => Runtime(dir, "return undefinedName;"));
            // The compiler message names the unknown identifier.
            Assert.Contains("undefinedName", error.Message);
        }
        finally
        {
            Directory.Delete(dir, true);
        }
    }
}
