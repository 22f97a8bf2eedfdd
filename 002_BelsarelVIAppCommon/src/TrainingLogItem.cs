/*
 * Holds one training log record: the epoch, training and validation loss, and the step number with
 * its maximum, all set by the constructor.
 */
namespace Belsarel.VI.App.Common
{
    public class TrainingLogItem
    {
        public int Epoch, StepNum, MaxStep;
        public double Loss, ValidationLoss;

        public TrainingLogItem(int epoch, double loss, double validationLoss, int stepNum, int maxStep)
        {
            Epoch = epoch;
            Loss = loss;
            ValidationLoss = validationLoss;
            StepNum = stepNum;
            MaxStep = maxStep;
        }
    }
}
