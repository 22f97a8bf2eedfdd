/*
 * Checks training files: the Python trainer parameter JSON written from task settings, and a
 * training history that is saved, reloaded and read for loss rows or stage progress. Each test
 * writes into its own temporary folder, which Dispose deletes.
 */
using Belsarel.VI.App.Common;

namespace Belsarel.VI.Tests.AppCommon;

public class TrainingTests : IDisposable
{
    private readonly string _Dir = Directory.CreateTempSubdirectory("vi002-train").FullName;

    public void Dispose() => Directory.Delete(_Dir, true);

    [Fact]
    public void PythonTrainerFileCarriesTaskSettingsInSnakeCase()
    {
        var task = new TaskData { Name = "glass", TaskType = TaskType.AnomalyDetection };
        task.TrainingParameters.TrainingDeviceName = "GPU_1";
        task.TrainingParameters.Contrast = 20;
        task.TrainingParameters.IsPretrain = false;
        var path = Path.Combine(_Dir, "run", "parameters.json");

        new TrainingParametersPython(task, "stop", "weight.pkl", "current.pkl", "loss.csv", "train.txt", "crop.txt", "val.txt",
            "target/pre.pt", true, false, "textures").SaveJson(path);

        var json = File.ReadAllText(path);
        // Keys are snake case; the task type gets a Model suffix and the device name is written in
        // lower case.
        Assert.Contains("\"task\":\"AnomalyDetectionModel\"", json);
        Assert.Contains("\"device_id\":\"gpu_1\"", json);
        // A contrast setting of 20 is written as 0.2.
        Assert.Contains("\"aug_contrast\":0.2", json);
        Assert.Contains("\"aug_scale\":0", json);
        Assert.Contains("\"pretrain_load\":false", json);
        // The pretrain file keeps its name under pretrain_parameter; \/ is an escaped slash in the
        // JSON text.
        Assert.Contains("\"pretrain_load_weightspath\":\"pretrain_parameter\\/pre.pt\"", json);
        // The device index reads 1, the number at the end of GPU_1.
        Assert.Equal(1, task.TrainingParameters.TrainingDeviceIndex);
    }

    [Fact]
    public void HistoryIsSavedLoadedAndReadsLossLogOrFastflowProgress()
    {
        var task = new TaskData { Name = "seg", TaskType = TaskType.Segmentation };
        var history = TrainingHistory.Create(Path.Combine(_Dir, "run1"), task.Name);
        // These class counts lead to the SegmentationNoDetectDataError status asserted after
        // loading.
        history.TrainingInformation = new TrainingInformation(task, new Dictionary<string, int> { ["0"] = 3, ["1"] = 1 }, ["a.png"], 64, 48);
        history.IsTrainFinished = true;
        history.Save();
        // The last row is still being written by the trainer.
        File.WriteAllLines(history.TrainingLogFilePath, ["epoch,loss,val_loss,step,max_step", "1,0.5,0.75,2,4", "2,0.25,bad,3,4", "3,0.125,0.5,4,4", "4"]);

        var loaded = TrainingHistory.Load(Path.Combine(_Dir, "run1", "run1" + TrainingHistory.TrainingHistoryFileExtension));

        Assert.True(loaded.IsTrainFinished);
        Assert.Equal(TrainingDatasetStatus.SegmentationNoDetectDataError, loaded.Status);
        // Row 2 has an unreadable validation loss and the last row has one field, so only epochs 1
        // and 3 remain; a segmentation run gives no stage progress.
        Assert.Equal([(1, 0.5, 0.75, 2), (3, 0.125, 0.5, 4)], loaded.GetTrainingLog().Select(a => (a.Epoch, a.Loss, a.ValidationLoss, a.StepNum)));
        Assert.Null(loaded.GetTrainingProgress());

        // A Fastflow anomaly-detection run writes stage progress into the same file.
        var anomaly = new TaskData { Name = "ff", TaskType = TaskType.AnomalyDetection };
        anomaly.AnomalyDetectionModelType = AnomalyDetectionModelType.Fastflow;
        // Switching the training information to a Fastflow task makes the same log file read as
        // stage rows.
        loaded.TrainingInformation = new TrainingInformation(anomaly, new Dictionary<string, int> { ["0"] = 30 }, ["a.png"], 64, 48);
        File.WriteAllLines(loaded.TrainingLogFilePath, ["stage,index,max,value,max_value", "Embedding,1,2,10,10", "CalculateRange,2,2,5,5"]);

        var progress = loaded.GetTrainingProgress().LastTrainingProgressStatus;

        // The last row, CalculateRange at 2 of 2 with value 5 of 5, is reported and counts as
        // completed.
        Assert.Equal((TrainingProgressType.CalculateRange, true), (progress.ProgressStage, progress.IsCompleted));
    }
}
