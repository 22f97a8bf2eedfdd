/*
 * Groups nine string properties for one aggregate segmentation result record, with the counts and
 * the train flag also held as text rather than numbers or bools, so a caller can put any string in
 * each field.
 */
namespace Belsarel.VI.App.Common
{
    public class AggregateSegmentationResultHeader
    {
        public string FileName
        {
            get;
            set;
        }

        /// <summary>
        /// Typed as string, unlike the bool IsTrain of AnnotationData, so it carries whatever text
        /// the caller assigns.
        /// </summary>
        public string IsTrain
        {
            get;
            set;
        }

        public string AnnotationDetectedStatus
        {
            get;
            set;
        }

        public string AnnotationRegionCount
        {
            get;
            set;
        }

        public string JudgmentHeader
        {
            get;
            set;
        }

        public string CorrectRegionCount
        {
            get;
            set;
        }

        public string OverDetectedRegionCount
        {
            get;
            set;
        }

        public string NotDetectedRegionCount
        {
            get;
            set;
        }

        public string ImageComment
        {
            get;
            set;
        }
    }
}
