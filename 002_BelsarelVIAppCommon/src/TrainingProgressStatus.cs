/*
 * Parses one comma-separated progress line into a status made of a stage type, a stage index and
 * its maximum, and a progress value and its maximum. CreateTrainingProgressStatus splits the line,
 * parses fields 1 to 4 as integers and maps field 0 to a TrainingProgressType, falling back to
 * Unknown. The constructor stores the five values behind private setters, and IsCompleted derives
 * completion from them.
 */
using System;

namespace Belsarel.VI.App.Common
{
    public class TrainingProgressStatus
    {
        private TrainingProgressType _ProgressStage;

        public TrainingProgressType ProgressStage
        {
            get => _ProgressStage;
            private set => _ProgressStage = value;
        }

        private int _StageIndex;

        public int StageIndex
        {
            get => _StageIndex;
            private set => _StageIndex = value;
        }

        private int _StageMaxIndex;

        public int StageMaxIndex
        {
            get => _StageMaxIndex;
            private set => _StageMaxIndex = value;
        }

        private int _ProgressValue;

        public int ProgressValue
        {
            get => _ProgressValue;
            private set => _ProgressValue = value;
        }

        private int _ProgressMaxValue;

        public int ProgressMaxValue
        {
            get => _ProgressMaxValue;
            private set => _ProgressMaxValue = value;
        }

        /// <summary>
        /// True only on the final stage when progress has reached a positive maximum; stage 3 of 3
        /// at 40 of 40 is complete, while 0 of 0 is not, so an empty stage never counts as done.
        /// </summary>
        public bool IsCompleted
        {
            get
            {
                if (StageIndex == StageMaxIndex && ProgressMaxValue > 0 && ProgressValue == ProgressMaxValue)
                {
                    return true;
                }
                return false;
            }
        }

        public TrainingProgressStatus(TrainingProgressType trainingProgressType, int stageIndex, int stageMaxIndex, int progressValue, int progressMaxValue)
        {
            ProgressStage = trainingProgressType;
            StageIndex = stageIndex;
            StageMaxIndex = stageMaxIndex;
            ProgressValue = progressValue;
            ProgressMaxValue = progressMaxValue;
        }

        public static TrainingProgressStatus CreateTrainingProgressStatus(string progressCSVLine)
        {
            // A null line yields null here through the null-conditional, which is then reported as
            // ArgumentNullException.
            var readItem = progressCSVLine?.Split(',');
            if (readItem is null)
            {
                throw new ArgumentNullException("progressCSVLine");
            }

            // Fields 1 to 4 must parse as integers or MissingMemberException is thrown; a line
            // with fewer than five fields throws IndexOutOfRangeException on indexing instead.
            if (!int.TryParse(readItem[1], out int stageIndex))
            {
                throw new MissingMemberException();
            }

            if (!int.TryParse(readItem[2], out int stageMaxIndex))
            {
                throw new MissingMemberException();
            }

            if (!int.TryParse(readItem[3], out int progressValue))
            {
                throw new MissingMemberException();
            }

            if (!int.TryParse(readItem[4], out int progressMaxValue))
            {
                throw new MissingMemberException();
            }

            // Field 0 must match an enum member name exactly, case included; any other text leaves
            // the type Unknown rather than throwing.
            var trainingProgressType = TrainingProgressType.Unknown;
            if (readItem[0] == TrainingProgressType.PredictModel.ToString())
            {
                trainingProgressType = TrainingProgressType.PredictModel;
            }
            else if (readItem[0] == TrainingProgressType.Embedding.ToString())
            {
                trainingProgressType = TrainingProgressType.Embedding;
            }
            else if (readItem[0] == TrainingProgressType.CalculateRange.ToString())
            {
                trainingProgressType = TrainingProgressType.CalculateRange;
            }

            return new TrainingProgressStatus(trainingProgressType, stageIndex, stageMaxIndex, progressValue, progressMaxValue);
        }
    }
}
