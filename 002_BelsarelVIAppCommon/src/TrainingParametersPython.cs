using System;
using System.Drawing;
using System.IO;
using System.Runtime.Serialization;

namespace Belsarel.VI.App.Common
{
    /// <summary>
    /// Settings file in the key names the Python trainer reads, built from a TaskData and the run's
    /// file paths.
    /// </summary>
    [DataContract]
    [Serializable]
    public class TrainingParametersPython
    {
        #region Python side only information
        /// <summary>
        /// Learning stop file path
        /// </summary>
        [DataMember(Name = "pulse_path")]
        public string StopPulseFilePath { get; set; }

        /// <summary>
        /// Training parameter version
        /// </summary>
        [DataMember(Name = "training_parameter_version")]
        public double TrainingParameterVersion { get; set; }

        /// <summary>
        /// Type of task
        /// </summary>
        [DataMember(Name = "task")]
        public string TaskTypeName { get; set; }

        /// <summary>
        /// model
        /// </summary>
        [DataMember(Name = "model")]
        public string ModelName { get; set; }

        /// <summary>
        /// Number of image channels to use for learning
        /// </summary>
        [DataMember(Name = "image_channel")]
        public int ImageChannel { get; set; }

        /// <summary>
        /// Width of image for learning
        /// </summary>
        [DataMember(Name = "crop_image_size_w")]
        public int CropSizeWidth { get; set; }

        /// <summary>
        /// Height of image for learning
        /// </summary>
        [DataMember(Name = "crop_image_size_h")]
        public int CropSizeHeight { get; set; }

        /// <summary>
        /// Mini batch size
        /// </summary>
        [DataMember(Name = "batch_size")]
        public int BatchSize { get; set; }

        /// <summary>
        /// Learning rate
        /// </summary>
        [DataMember(Name = "lr")]
        public double LearningRate { get; set; }

        /// <summary>
        /// Number of learnings (number of epochs)
        /// </summary>
        [DataMember(Name = "epochs")]
        public int Epoch { get; set; }
        /// <summary>
        /// device ID
        /// </summary>
        [DataMember(Name = "device_id")]
        public string DeviceID { get; set; }

        /// <summary>
        /// Weights save file path
        /// </summary>
        [DataMember(Name = "output_train_weight_filepath")]
        public string WeightFileSavePath { get; set; }

        /// <summary>
        /// weights during training
        /// </summary>
        [DataMember(Name = "output_train_currentweight_filepath")]
        public string CurrentWeightFileSavePath { get; set; }

        /// <summary>
        /// Loss save file path
        /// </summary>
        [DataMember(Name = "output_loss_filepath")]
        public string LossFileSavePath { get; set; }

        /// <summary>
        /// Path to the file containing the file path to be used for training
        /// </summary>
        [DataMember(Name = "trainlist_path")]
        public string TrainDataFilePath { get; set; }

        /// <summary>
        /// Path to the file containing the file path to be used for cropped train
        /// </summary>
        [DataMember(Name = "trainzoomlist_path")]
        public string CropTrainDataFilePath { get; set; }

        /// <summary>
        /// Path to the file containing the file path to be used for training
        /// </summary>
        [DataMember(Name = "validationlist_path")]
        public string ValidationDataFilePath { get; set; }

        /// <summary>
        /// Pretrained model file path
        /// </summary>
        [DataMember(Name = "pretrain_load_weightspath")]
        public string PretrainFilePath { get; set; } = "";

        /// <summary>
        /// Whether to use pretrained model
        /// </summary>
        [DataMember(Name = "pretrain_load")]
        public bool IsPretrain { get; set; }

        /// <summary>
        /// Rotation angle range
        /// </summary>
        [DataMember(Name = "aug_rotation")]
        public double AugmentationRotation { get; set; }

        /// <summary>
        /// Adjustment range of contrast
        /// </summary>
        [DataMember(Name = "aug_contrast")]
        public double AugmentationContrast { get; set; }

        /// <summary>
        /// distortion adjustment width
        /// </summary>
        [DataMember(Name = "aug_distortion")]
        public double AugmentationDistortion { get; set; }

        /// <summary>
        /// horizontal flip
        /// </summary>
        [DataMember(Name = "aug_h_flip")]
        public bool AugmentationHorizontalFlip { get; set; }

        /// <summary>
        /// vertical flip
        /// </summary>
        [DataMember(Name = "aug_v_flip")]
        public bool AugmentationVerticalFlip { get; set; }

        /// <summary>
        /// image scale range
        /// </summary>
        [DataMember(Name = "aug_scale")]
        public double AugmentationScale { get; set; }

        /// <summary>
        /// noise adjustment width
        /// </summary>
        [DataMember(Name = "aug_noise")]
        public double AugmentationNoise { get; set; }

        /// <summary>
        /// Adjustment width of brightness
        /// </summary>
        [DataMember(Name = "aug_brightness")]
        public double AugmentationBrightness { get; set; }

        /// <summary>
        /// Segmentation model size
        /// </summary>
        [DataMember(Name = "segmentation_model_size")]
        public int SegmentationModelSize { get; set; }

        /// <summary>
        /// Whether gradient suppression is used
        /// </summary>
        [DataMember(Name = "gradient_suppression_enabled")]
        public bool GradientSuppressionEnabled { get; set; }

        /// <summary>
        /// Whether parallel processing is used for PADIM that has a easily exhausted memory capacity
        /// </summary>
        [DataMember(Name = "anomaly_parallel_enabled")]
        public bool AnomalyParallelEnabled { get; set; } = true;

        /// <summary>
        /// Texture folder path
        /// </summary>
        [DataMember(Name = "texture_folder_path")]
        public string TextureFolderPath { get; set; } = "";
        #endregion Python side only information

        /// <summary>
        /// constructor
        /// </summary>
        /// <param name="taskData">TaskData used for learning</param>
        /// <param name="stopPulseFilePath">Learning stop file path</param>
        /// <param name="weightFileSavePath">Weights save file path</param>
        /// <param name="currentWeightFileSavePath">weights during training</param>
        /// <param name="lossFileSavePath">Loss save file path</param>
        /// <param name="trainDataFilePath">Path to the file containing the file path to be used for training</param>
        /// <param name="cropTrainDataFilePath">Path to the file containing the file path to be used for cropped train</param>
        /// <param name="validationDataFilePath">Path to the file containing the file path to be used for validation</param>
        /// <param name="gradientSuppressionEnabled">Whether gradient suppression is used</param>
        /// <param name="textureFolderPath">Texture folder path</param>
        public TrainingParametersPython(TaskData taskData, string stopPulseFilePath, string weightFileSavePath,
            string currentWeightFileSavePath, string lossFileSavePath, string trainDataFilePath,
            string cropTrainDataFilePath, string validationDataFilePath, string pretrainFilePath,
            bool anomalyParallelEnabled, bool gradientSuppressionEnabled, string textureFolderPath)
        {
            if (taskData is null)
            {
                throw new ArgumentNullException(nameof(taskData));
            }

            // python 側専用の情報
            StopPulseFilePath = stopPulseFilePath;
            // Passes the settings version through so the trainer can tell which layout it is
            // reading.
            TrainingParameterVersion = taskData.TrainingParameters.Version;
            // Task types not listed leave TaskTypeName and ModelName null.
            switch (taskData.TaskType)
            {
                case TaskType.Classification:
                    TaskTypeName = "ClassificationModel";
                    ModelName = "NonLabeledModel";
                    break;

                case TaskType.Segmentation:
                    TaskTypeName = "SegmentationModel";
                    ModelName = "NonLabeledModel";
                    break;

                case TaskType.Detection:
                    TaskTypeName = "DetectionModel";
                    ModelName = "NonLabeledModel";
                    break;

                case TaskType.AnomalyDetection:
                    TaskTypeName = "AnomalyDetectionModel";
                    ModelName = "LabeledModel";
                    break;
            }
            // Image width for learning
            CropSizeWidth = taskData.TrainingParameters.DetectCropSize.Width;

            // Image height for learning
            CropSizeHeight = taskData.TrainingParameters.DetectCropSize.Height;

            // Mini batch size
            BatchSize = taskData.TrainingParameters.BatchSize;

            // Number of image channels
            ImageChannel = taskData.TrainingParameters.ImageChannel;

            // Learning rate
            LearningRate = taskData.TrainingParameters.LearningRate;

            // Number of learning (number of epochs)
            Epoch = taskData.TrainingParameters.Epoch;

            // device ID
            DeviceID = taskData.TrainingParameters.TrainingDeviceName?.ToLower(System.Globalization.CultureInfo.CurrentCulture);

            // Weights save file path
            WeightFileSavePath = weightFileSavePath;

            // weights during training
            CurrentWeightFileSavePath = currentWeightFileSavePath;

            // Loss save file path
            LossFileSavePath = lossFileSavePath;

            // Path to file containing file path used for training
            TrainDataFilePath = trainDataFilePath;

            // Path to file containing file path used for cropped train data
            CropTrainDataFilePath = cropTrainDataFilePath;

            // The path of the file for which the file paths used for validation are listed.
            ValidationDataFilePath = validationDataFilePath;

            // To perform pre-learning
            IsPretrain = taskData.TrainingParameters.IsPretrain;

            // Pretrained model file path
            PretrainFilePath = pretrainFilePath?.Replace("target", "pretrain_parameter");

            // Adjustment range of rotation angle
            AugmentationRotation = taskData.TrainingParameters.Rotation;

            // Image contrast adjustment range
            AugmentationContrast = taskData.TrainingParameters.Contrast / 100;

            // 歪みの調整幅
            AugmentationDistortion = taskData.TrainingParameters.Distortion / 100;

            // Whether to invert the image horizontally
            AugmentationHorizontalFlip = taskData.TrainingParameters.HorizontalFlip;

            // Whether to invert the image vertically
            AugmentationVerticalFlip = taskData.TrainingParameters.VerticalFlip;

            // image scale adjustment
            if (taskData.TaskType == TaskType.AnomalyDetection && taskData.AnomalyDetectionModelType == AnomalyDetectionModelType.Glass)
            {
                // In the case of GLASS, image scale should be unchangeable.
                AugmentationScale = 0.0;
            }
            else
            {
                // Adjustment range of image size
                AugmentationScale = taskData.TrainingParameters.Scale / 100;
            }

            // noise adjustment
            AugmentationNoise = taskData.TrainingParameters.Noise / 100;

            // 3. Brightness (brightness) adjustment
            AugmentationBrightness = taskData.TrainingParameters.Brightness / 100;

            // Segmentation モデルサイズ
            SegmentationModelSize = taskData.TrainingParameters.SegmentationModelSize;

            AnomalyParallelEnabled = anomalyParallelEnabled;

            GradientSuppressionEnabled = gradientSuppressionEnabled;

            TextureFolderPath = textureFolderPath;
        }
        public void SaveJson(string filePath)
        {
            // Creates the target folder first so the write can proceed; a path with no directory
            // part makes GetDirectoryName return null and this call throw.
            Directory.CreateDirectory(Path.GetDirectoryName(filePath));
            AtomicJsonSerializer.Serialize(this, filePath);
        }
    }
}
