/*
 * Exercises TaskData as it is saved, loaded, cloned and edited. It covers atomic JSON saving with
 * a backup and how a classification condition follows class removal. An older task's rule-base
 * data lists and mask processor must turn into parameter lists on Clone. ROI parameters must
 * round-trip through comparison data, and mask parameters must build processors that mask a disc
 * image. Files go into a per-test temporary folder that Dispose deletes.
 */
using Belsarel.VI.App.Common;
using Belsarel.VI.App.Common.Comparison.ROI;
using Belsarel.VI.App.Common.Mask;
using Belsarel.VI.App.Common.RuleBase.Alignment;
using Belsarel.VI.App.Common.RuleBase.BarcodeReader;
using Belsarel.VI.App.Common.RuleBase.ImageTransformation;
using Belsarel.VI.Core.Data;
using Belsarel.VI.Core.Data.OpenCv;
using Belsarel.VI.Core.Engine;
using Belsarel.VI.Core.Prediction.Image.Comparison.ROI;
using Belsarel.VI.Core.Prediction.Image.Comparison.ROI.Extraction;
using Belsarel.VI.Core.Prediction.Image.Inspection;
using Belsarel.VI.Core.Prediction.Image.Preprocessing;
using Belsarel.VI.Core.Prediction.Image.RuleBase.Alignment;
using Belsarel.VI.Core.Prediction.Image.RuleBase.BarcodeReader;
using Belsarel.VI.Core.Prediction.Image.RuleBase.ImageTransformation;
using Belsarel.VI.Core.Serialization;
using OpenCvSharp;

namespace Belsarel.VI.Tests.AppCommon;

public class TaskDataTests : IDisposable
{
    private readonly string _Dir = Directory.CreateTempSubdirectory("vi002-task").FullName;

    public void Dispose() => Directory.Delete(_Dir, true);

    [Fact]
    public void TaskIsSavedAtomicallyWithBackupAndLoadedWithItsSettings()
    {
        // AppendClass(GetNewClass()) adds the one class, which the loaded task reports as
        // Alignment_0.
        var task = new TaskData { Name = "align", TaskType = TaskType.Alignment };
        task.AppendClass(task.GetNewClass());
        // The SIFT entry sits at index 1 after the input entry, which is why the loaded list is
        // read at [1].
        task.RuleBaseParameterList = new AlignmentParameterList([new InputAlignmentParameter(),
            new SIFTAlignmentParameter(1) { ContrastThreshold = 0.08, EdgeThreshold = 12, Sigma = 2 }], AlignmentInputType.ScoreMap);
        // A grid training area keys its cells by a class (SparseMatrixIndexer).
        var cells = new SparseMatrix<bool>(2, 3);
        // Cell (1, 2) is the last cell of the 2x3 matrix. The same matrix is reused for image
        // a.png, so both lookups after loading must find it.
        cells.Add(new SparseMatrixIndexer(1, 2), true);
        task.TrainingArea = new Belsarel.VI.App.Common.Training.GridTrainingArea(true, 2, 3, cells, new Dictionary<string, SparseMatrix<bool>> { ["a.png"] = cells });
        var path = Path.Combine(_Dir, "align.json");

        // The first save has no Comment. The second save asks for a backup, and the backup is
        // expected to hold the first version, which is why it deserializes with a null Comment.
        AtomicJsonSerializer.Serialize(task, path);
        task.Comment = "second save";
        AtomicJsonSerializer.Serialize(task, path, createBuckup: true, writeThrough: true);

        // Exactly these two files may remain, so the atomic write must leave no temporary file
        // behind.
        Assert.Equal(["align.json", "align.json" + AtomicJsonSerializer.BackupFileExtension], Directory.GetFiles(_Dir).Select(Path.GetFileName).Order());
        Assert.Null(JsonSerializer.Deserialize<TaskData>(path + AtomicJsonSerializer.BackupFileExtension).Comment);
        var loaded = JsonSerializer.Deserialize<TaskData>(path);
        // TaskCategory is never set here; RuleBase is expected to follow from TaskType.Alignment
        // alone.
        Assert.Equal(("align", TaskType.Alignment, TaskCategory.RuleBase, "second save", "Alignment_0"), (loaded.Name, loaded.TaskType, loaded.TaskCategory, loaded.Comment, loaded.ClassNames.Single()));
        var sift = (SIFTAlignmentParameter)((AlignmentParameterList)loaded.RuleBaseParameterList).RuleBaseParameters[1];
        Assert.Equal((0.08, 12d, 2d), (sift.ContrastThreshold, sift.EdgeThreshold, sift.Sigma));
        var grid = Assert.IsType<Belsarel.VI.App.Common.Training.GridTrainingArea>(loaded.TrainingArea);
        // SparseMatrixIndexer keys must survive JSON as dictionary keys for these lookups to
        // succeed.
        Assert.True(grid.Matrix.Matrix[new SparseMatrixIndexer(1, 2)]);
        Assert.True(grid.ImageMatrix["a.png"].Matrix[new SparseMatrixIndexer(1, 2)]);
    }

    [Fact]
    public void ClassificationConditionAndColoursFollowTheClassList()
    {
        var task = new TaskData { Name = "sort", TaskType = TaskType.Classification };
        // A new task has no classes yet; its default condition names none.
        var condition = (ClassificationInspectionItemCondition)task.TaskInspector.Items.Single().Conditions.Single();
        // The assert on ClassName here confirms that a new task's default condition names no
        // class.
        Assert.Null(condition.ClassName);
        var ok = new ClassData("ok", System.Drawing.Color.Green);
        task.AppendClass(ok);
        // Setting the condition after the class exists ties it to ok.
        condition.ClassName = "ok";
        // GetClassColors is keyed by the ClassData instances themselves, not by their names.
        Assert.Equal([ok], task.GetClassColors().Keys);

        // Removing the class is expected to clear the condition's ClassName. Adding another class
        // does not fill it in again, as the null assert after AppendClass(ng) shows.
        task.RemoveClass(ok);
        var ng = new ClassData("ng", System.Drawing.Color.Red);
        task.AppendClass(ng);

        Assert.Null(condition.ClassName);
        Assert.Equal([ng], task.GetClassColors().Keys);
    }

    [Fact]
    public void OlderTaskWithProcessorsAndDataListsIsUpgradedOnLoad()
    {
        // These tasks are built the older way, with RuleBaseDataList and MaskProcessor set
        // directly instead of parameter lists.
        var rotation = new ImageTransformationDataList();
        rotation.Add(new ImageTransformationData(ImageTransformationMethod.Rotation, new RotationImageTransformation(90), 1));
        var qr = new BarcodeReaderDataList();
        qr.Add(new BarcodeReaderData(BarcodeReaderMethod.Qr, new QrReader(640, true), 1));
        var older = new TaskData { Name = "old", TaskType = TaskType.Segmentation, RuleBaseDataList = rotation, MaskProcessor = new MaskInheritanceProcessor { ClassName = "c", MaskColor = MaskColor.White } };
        var olderBarcode = new TaskData { Name = "old2", TaskType = TaskType.BarcodeReader, RuleBaseDataList = qr };

        // Clone is expected to upgrade the task as loading does: the old fields come back null and
        // their contents reappear as parameters.
        var loaded = older.Clone();
        var loadedBarcode = olderBarcode.Clone();

        Assert.Null(loaded.RuleBaseDataList);
        Assert.Null(loaded.MaskProcessor);
        Assert.Equal(90, ((RotationImageTransformationParameter)Assert.IsType<ImageTransformationParameterList>(loaded.RuleBaseParameterList).RuleBaseParameters.Single()).Angle);
        Assert.Equal(("c", MaskColor.White), (Assert.IsType<MaskInheritanceParameter>(loaded.MaskParameter).ClassName, loaded.MaskParameter.MaskColor));
        // The segmentation task also ends up with an AnalysisTrainingArea, though none was set.
        Assert.IsType<Belsarel.VI.App.Common.Training.AnalysisTrainingArea>(loaded.TrainingArea);
        var qrParameter = Assert.IsType<QrReaderParameter>(Assert.IsType<BarcodeReaderParameterList>(loadedBarcode.RuleBaseParameterList).RuleBaseParameters.Single());
        Assert.Equal((640, true), (qrParameter.ResizeSize, qrParameter.IsFinish));
    }

    [Fact]
    public void RoiParametersBecomeComparisonDataAndComeBack()
    {
        // Indices 1 and 2 follow the input parameter at index 0, matching the order of the
        // comparison data produced.
        var parameters = new ROIParameterList([new InputROIParameter(),
            new AreaROIParameter(1) { MinRate = 0.8, MaxRate = 1.2, BaseExtractionType = BaseExtractionType.Value },
            new BrightnessROIParameter(2) { MinOffset = -5, MaxOffset = 5, UseFixedOffsets = true, BaseExtractionType = BaseExtractionType.Direction }]);

        // An empty TaskData is enough for CreateComparisonDataList with these parameters.
        var dataList = (ROIComparisonDataList)parameters.CreateComparisonDataList(new TaskData());

        var datas = dataList.ComparisonDatas.Cast<ROIComparisonData>().ToList();
        Assert.Equal([ROIMethod.Input, ROIMethod.Area, ROIMethod.Brightness], datas.Select(a => a.ROIMethod));
        var area = Assert.IsType<AreaROIComparison>(datas[1].ROIComparison);
        Assert.Equal((0.8, 1.2), (area.MinRate, area.MaxRate));
        // BaseExtractionType.Value becomes a ValueBaseExtraction, and Direction becomes a
        // DirectionBaseExtraction below.
        Assert.IsType<ValueBaseExtraction>(area.BaseExtraction);
        var brightness = Assert.IsType<BrightnessROIComparison>(datas[2].ROIComparison);
        Assert.Equal((-5d, 5d, true), (brightness.MinOffset, brightness.MaxOffset, brightness.UseFixedOffsets));
        Assert.IsType<DirectionBaseExtraction>(brightness.BaseExtraction);
        // DataToParameter converts the data back; only the parameter types are compared here, not
        // their values.
        var back = ROIParameterList.DataToParameter(dataList);
        Assert.Equal([typeof(InputROIParameter), typeof(AreaROIParameter), typeof(BrightnessROIParameter)], back.ComparisonParameters.Select(a => a.GetType()));
    }

    [Fact]
    public void MaskParametersBuildProcessorsThatMaskTheImage()
    {
        // The asserts below expect an unmasked pixel of this image to read 20 at row 60.
        using var image = RuleBaseParameterTests.DrawDiscs(1);
        using var scoreMat = new Mat(120, 200, MatType.CV_32FC1, Scalar.All(0));
        // The score map is 1 inside a disc of radius 20 centred at x 40, y 60, and 0 everywhere
        // else.
        Cv2.Circle(scoreMat, new OpenCvSharp.Point(40, 60), 20, Scalar.All(1), -1);
        // OpenCvImage wraps scoreMat's data, so scoreMat must stay alive while the buffer is in
        // use; its using declaration keeps it alive to the end of the test.
        var scoreMap = new OpenCvImage(scoreMat.Data, 1, 120, 200, 32);
        var segmented = new MaskSegmentedParameter("defect", MaskColor.Black, false, 0.5, false, false, 0, 0, 1, false, 1, 1);
        var maskFile = Path.Combine(_Dir, "mask.png");
        // The fixed mask is white on the right half, x 100 to 199, and black on the left half.
        using (var fixedMask = new Mat(120, 200, MatType.CV_8UC1, Scalar.All(0))) { fixedMask[new Rect(100, 0, 100, 120)].SetTo(Scalar.All(255)); Cv2.ImWrite(maskFile, fixedMask); }
        var buffer = new ProcessingImageBuffer(image, false)
        {
            BoundingBox = new BoundingBox { Rect = new System.Drawing.Rectangle(0, 0, 200, 120) },
            Output = new ImageSegmenterOutput { InputImage = image.Clone(), ScoreMaps = new Dictionary<string, IImage> { ["defect"] = scoreMap } },
        };

        using var maskedBySegment = segmented.CreateMaskProcessor().Process(buffer);
        using var maskedByFile = new MaskFixedParameter(null, MaskColor.White, false, maskFile).CreateMaskProcessor().Process(buffer);

        Assert.True(maskedBySegment.IsMasked);
        Assert.IsType<MaskInheritanceProcessor>(new MaskInheritanceParameter("defect", MaskColor.Black).CreateMaskProcessor());
        using var bySegment = RuleBaseParameterTests.ToMat(maskedBySegment.Image);
        using var byFile = RuleBaseParameterTests.ToMat(maskedByFile.Image);
        // At row 60, column 40, the segmented disc is painted black (0), while column 150, outside
        // the disc, keeps 20.
        Assert.Equal(((byte)0, (byte)20), (bySegment.At<byte>(60, 40), bySegment.At<byte>(60, 150)));
        // The file mask keeps its white right half and paints the black left half with
        // MaskColor.White, so column 40 reads 255 and column 150 keeps 20.
        Assert.Equal(((byte)255, (byte)20), (byFile.At<byte>(60, 40), byFile.At<byte>(60, 150)));
    }
}
