/*
 * Parameters for the Sobel step of score-map processing: derivative orders in x and y and the
 * kernel size. Each setter raises the rule-base update event after storing its value. One
 * constructor starts from defaults and the other copies an existing SobelScoreMapProcessing.
 */
using System.Runtime.Serialization;

using Belsarel.VI.Core.Prediction.Image.RuleBase.ScoreMapProcessing;

namespace Belsarel.VI.App.Common.RuleBase.ScoreMapProcessing {

    [DataContract]
    [Serializable]
    public class SobelScoreMapProcessingParameter : ScoreMapProcessingParameter {

        private int _XOrder;
        private int _YOrder;
        private int _KernelSize;

        [DataMember(Name = "xOrder")]
        public int XOrder {
            get => this._XOrder;
            set {
                this._XOrder = value;
                // Raised on every assignment, even when the value is unchanged; no range check is
                // made here.
                this.UpdateRuleBaseParameterEventArgs?.Invoke(this, new UpdateRuleBaseParameterEventArgs(this.RuleBaseType, this));
            }
        }

        [DataMember(Name = "yOrder")]
        public int YOrder {
            get => this._YOrder;
            set {
                this._YOrder = value;
                this.UpdateRuleBaseParameterEventArgs?.Invoke(this, new UpdateRuleBaseParameterEventArgs(this.RuleBaseType, this));
            }
        }

        [DataMember(Name = "kernelSize")]
        public int KernelSize {
            get => this._KernelSize;
            set {
                this._KernelSize = value;
                this.UpdateRuleBaseParameterEventArgs?.Invoke(this, new UpdateRuleBaseParameterEventArgs(this.RuleBaseType, this));
            }
        }

        public SobelScoreMapProcessingParameter(int number) : base(ScoreMapProcessingMethod.Sobel, number) {
            // Defaults are XOrder 1, YOrder 1 and KernelSize 3.
            this._XOrder = 1;
            this._YOrder = 1;
            this._KernelSize = 3;
        }

        public SobelScoreMapProcessingParameter(int number, SobelScoreMapProcessing sobelScoreMapProcessing) : base(ScoreMapProcessingMethod.Sobel, number) {
            // A null source throws ArgumentNullException.
            if (sobelScoreMapProcessing == null) {
                throw new ArgumentNullException(nameof(sobelScoreMapProcessing));
            }
            // Fields are written directly, so copying from the source raises no update event.
            this._XOrder = sobelScoreMapProcessing.XOrder;
            this._YOrder = sobelScoreMapProcessing.YOrder;
            this._KernelSize = sobelScoreMapProcessing.KernelSize;
        }
    }
}
