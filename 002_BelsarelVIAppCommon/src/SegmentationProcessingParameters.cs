/*
 * Carries the serializable settings for segmentation post-processing: a score Threshold, default
 * 0.5, and a MinAreaThreshold, default 0. SegmentationPredictionData reads both when it filters
 * score maps. TaskType has a private setter and is fixed to Segmentation by the constructor.
 */
using System.Runtime.Serialization;

namespace Belsarel.VI.App.Common
{
    [DataContract]
    public class SegmentationProcessingParameters : IProcessingParameters
    {
        #region Public properties

        [DataMember(Name = "taskType")]
        public TaskType TaskType
        {
            get { return taskType; }
            private set { taskType = value; }
        }

        [DataMember(Name = "threshold")]
        public double Threshold
        {
            get { return threshold; }
            set { threshold = value; }
        }

        [DataMember(Name = "minAreaThreshold")]
        public int MinAreaThreshold
        {
            get { return minAreaThreshold; }
            set { minAreaThreshold = value; }
        }

        #endregion

        #region Constructors

        public SegmentationProcessingParameters()
        {
            // DataContractSerializer skips constructors and field initializers, so deserialized
            // values come only from the data.
            TaskType = TaskType.Segmentation;
        }

        #endregion

        #region Private fields

        private TaskType taskType;
        private double threshold = 0.5;
        /// <summary>
        /// The default of 0 makes GetBlobs skip area filtering.
        /// </summary>
        private int minAreaThreshold;

        #endregion
    }
}
