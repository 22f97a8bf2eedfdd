/*
 * An editable, serializable copy of a HistogramRange: lower and upper borders, an out-of-range
 * flag and a rate border. Every property setter raises Updated after storing its value, which lets
 * an owning classification parameter forward the edit. ToHistogramRange turns the current values
 * back into a new HistogramRange.
 */
using System.Runtime.Serialization;

using Belsarel.VI.Core.Data;

namespace Belsarel.VI.App.Common.RuleBase.LuminanceClassification {

    [DataContract]
    [Serializable]
    public class HistogramRangeParameter {

        private double _MinBorder;
        private double _MaxBorder;
        private bool _IsOutRange;
        private double _RateBorder;

        [IgnoreDataMember]
        public EventHandler? Updated { get; set; }

        [DataMember(Name = "minBorder")]
        public double MinBorder {
            get => this._MinBorder;
            set {
                this._MinBorder = value;
                // Raised after the field is stored, so a handler reading the range sees the new
                // value; it is raised even when the value is unchanged.
                this.Updated?.Invoke(this, EventArgs.Empty);
            }
        }

        [DataMember(Name = "maxBorder")]
        public double MaxBorder {
            get => this._MaxBorder;
            set {
                this._MaxBorder = value;
                this.Updated?.Invoke(this, EventArgs.Empty);
            }
        }

        [DataMember(Name = "isOutRange")]
        public bool IsOutRange {
            get => this._IsOutRange;
            set {
                this._IsOutRange = value;
                this.Updated?.Invoke(this, EventArgs.Empty);
            }
        }

        [DataMember(Name = "rateBorder")]
        public double RateBorder {
            get => this._RateBorder;
            set {
                this._RateBorder = value;
                this.Updated?.Invoke(this, EventArgs.Empty);
            }
        }

        public HistogramRangeParameter() {
            // Defaults describe the full 0.0 to 1.0 span with IsOutRange false and RateBorder 0.0.
            this._MinBorder = 0.0;
            this._MaxBorder = 1.0;
            this._IsOutRange = false;
            this._RateBorder = 0.0;
        }

        public HistogramRangeParameter(HistogramRange histogramRange) {
            if(histogramRange == null) {
                throw new ArgumentNullException(nameof(histogramRange));
            }
            // Fields are written directly, so building from a source raises no Updated event.
            this._MinBorder = histogramRange.MinBorder;
            this._MaxBorder = histogramRange.MaxBorder;
            this._IsOutRange = histogramRange.IsOutRange;
            this._RateBorder = histogramRange.RateBorder;
        }

        public HistogramRange ToHistogramRange() {
            // Returns a new HistogramRange each call, so callers cannot change this parameter
            // through the result.
            return new HistogramRange(this._MinBorder, this._MaxBorder, this._IsOutRange, this._RateBorder);
        }
    }
}
