using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;

namespace Belsarel.VI.App.Common
{
    /// <summary>
    /// Progress read from the CSV file the Python trainer writes; Statuses stays null until Load
    /// fills it.
    /// </summary>
    public class TrainingProgress
    {
        public TrainingProgressStatus LastTrainingProgressStatus
        {
            get
            {
                // Null when nothing has been read or the file holds only a header.
                if (Statuses is not null && Statuses.Any())
                {
                    return Statuses[Statuses.Count - 1];
                }
                return null;
            }
        }

        private IReadOnlyList<TrainingProgressStatus> _Statuses;

        public IReadOnlyList<TrainingProgressStatus> Statuses
        {
            get => _Statuses;
            private set => _Statuses = value;
        }

        /// <summary>
        /// Returns null when the file does not exist or its header has exactly three columns;
        /// otherwise returns the parsed rows after the header.
        /// </summary>
        public static TrainingProgress Load(string trainingProgressFilePath)
        {
            // If you try to open a file when it is closed on the python side, you will get an error, so write a retry process.
            int readCount = 0;
            int retryMaxCount = 10;

            TrainingProgress trainingProgress = null;
            if (!File.Exists(trainingProgressFilePath))
            {
                return trainingProgress;
            }

            trainingProgress = new TrainingProgress();
            do
            {
                try
                {

                    // FileShare.ReadWrite lets the file be read while the trainer still has it
                    // open for writing.
                    using (FileStream stream = new(trainingProgressFilePath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                    using (StreamReader reader = new(stream, new UTF8Encoding(false)))
                    {
                        var lineData = new List<string>();
                        while (reader.Peek() >= 0)
                        {
                            lineData.Add(reader.ReadLine());
                        }

                        reader.Close();
                        List<TrainingProgressStatus> statuses = new();

                        if (lineData.Any())
                        {
                            var headerSplit = lineData[0]?.Split(',');
                            // A three-column header is rejected as an unsupported layout, and the
                            // result becomes null.
                            if (headerSplit.Length == 3)
                            {
                                trainingProgress = null;
                                break;
                            }
                            else
                            {
                                // Row 0 is the header, so parsing starts at row 1; a malformed row
                                // throws out of Load, since only IOException is caught.
                                for (int i = 1; i < lineData.Count; i++)
                                {
                                    statuses.Add(TrainingProgressStatus.CreateTrainingProgressStatus(lineData[i]));
                                }
                            }
                        }

                        trainingProgress.Statuses = statuses;
                        break;
                    }
                }
                catch (IOException e) // There may be cases where you encounter a FileLoadException when adjusting the read timing of the file written on the python
                {
                    Core.Logging.LogManager.Logger.Error("Exception occurred when loading training progress.", e, showUI: false);
                    // Waits half a second before retrying; at most 11 attempts are made, after
                    // which a result with null Statuses is returned.
                    Thread.Sleep(500);
                }
                readCount++;
            }
            while (readCount <= retryMaxCount);

            return trainingProgress;
        }
    }
}
