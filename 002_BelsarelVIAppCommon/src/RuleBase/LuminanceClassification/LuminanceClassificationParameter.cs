/*
 * Abstract base for luminance-classification rule parameters. It fixes the rule type to
 * LuminanceClassification, records the classification method, and holds the class name that a
 * matching region is given. It follows class renames and removals through UpdateClass, and lets
 * subclasses forward edits from their histogram ranges as this parameter's rule-base update event.
 */
using System.Runtime.Serialization;

using Belsarel.VI.Core.Prediction.Image.RuleBase;
using Belsarel.VI.Core.Prediction.Image.RuleBase.LuminanceClassification;

namespace Belsarel.VI.App.Common.RuleBase.LuminanceClassification {

    [DataContract]
    [Serializable]
    public abstract class LuminanceClassificationParameter : RuleBaseParameter {

        private LuminanceClassificationMethod _LuminanceClassificationMethod;
        /// <summary>
        /// Null means no class is assigned, for example after the class was removed.
        /// </summary>
        private string? _ClassName;

        [DataMember(Name = "luminanceClassificationMethod")]
        public LuminanceClassificationMethod LuminanceClassificationMethod {
            get => this._LuminanceClassificationMethod;
            private set => this._LuminanceClassificationMethod = value;
        }

        [DataMember(Name = "className")]
        public string? ClassName {
            get => this._ClassName;
            set {
                this._ClassName = value;
                // The event is raised on every assignment, including the ones made by UpdateClass.
                this.UpdateRuleBaseParameterEventArgs?.Invoke(this, new UpdateRuleBaseParameterEventArgs(this.RuleBaseType, this));
            }
        }

        protected LuminanceClassificationParameter(LuminanceClassificationMethod luminanceClassificationMethod, int number) : base(RuleBaseType.LuminanceClassification, number) {
            this._LuminanceClassificationMethod = luminanceClassificationMethod;
        }

        /// <summary>
        /// A rename replaces the name only when the old name equals the current one. A RemoveClass
        /// update clears it to null only on an exact match. Other event arguments are ignored.
        /// </summary>
        public void UpdateClass(object sender, EventArgs args) {
            if(args is RenameClassEventArgs renameClassEventArgs) {
                if(renameClassEventArgs.OrgClassName == this.ClassName) {
                    this.ClassName = renameClassEventArgs.ClassData.ClassName;
                }
            }
            else if(args is UpdateClassEventArgs updateClassEventArgs && updateClassEventArgs.UpdateType == UpdateTaskEventArgs.UpdateTypes.RemoveClass) {
                if(updateClassEventArgs.ClassData.ClassName == this._ClassName) {
                    this.ClassName = null;
                }
            }
        }

        /// <summary>
        /// Shared handler for every owned range: the sender is dropped and the whole parameter is
        /// reported as updated.
        /// </summary>
        protected void UpdateHistogramRangeParameter(object? sender, EventArgs args) {
            this.UpdateRuleBaseParameterEventArgs?.Invoke(this, new UpdateRuleBaseParameterEventArgs(this.RuleBaseType, this));
        }

        /// <summary>
        /// Moves the forwarding subscription from a range to the one that replaces it.
        /// </summary>
        protected void ForwardHistogramRangeParameter(HistogramRangeParameter replaced, HistogramRangeParameter replacement) {
            // Either side may be null, for example when a setter is given null, so each step is
            // guarded on its own.
            if(replaced != null) {
                replaced.Updated -= this.UpdateHistogramRangeParameter;
            }
            if(replacement != null) {
                replacement.Updated += this.UpdateHistogramRangeParameter;
            }
        }
    }
}
