/*
 * Reports a status as training when it is Running or Standby, else false.
 */
namespace Belsarel.VI.App.Common
{
    public static class TrainingStatusExtensions
    {
        public static bool IsTraining(this TrainingStatus status)
        {
            return status == TrainingStatus.Running || status == TrainingStatus.Standby;
        }
    }
}
