/*
 * Checks a stitching code-reader task output for decoded codes matching a configured value.
 * Evaluate accepts only a StitchingCodeReaderTaskOutput. It keeps items whose text matches
 * CodeValue, using a regular expression when UseRegex is set and the EqualTo string operator
 * otherwise. When CodeFormat is set, an item's format must also equal it. The kept items become
 * Matches, and the result is true once the output's Count reaches 1.
 */
using Belsarel.VI.Core.Data;
using Belsarel.VI.Core.Prediction.Image.Output;
using System.Runtime.Serialization;
using System;
using System.Collections.Generic;
using System.Linq;
using Belsarel.VI.Core.Prediction.Image.Tasks.CodeReader;
using System.Text.RegularExpressions;

namespace Belsarel.VI.Core.Prediction.Image.Inspection
{
	/// <summary>
	/// コード判定条件 (スティッチング用)
	/// </summary>
	[DataContract]
    public class StitchingCodeReaderInspectionItemCondition : TaskInspectionItemCondition
    {
        #region Properties / Indexers
        private bool _UseRegex;
        /// <summary>
        /// 正規表現で判定するか
        /// </summary>
        [DataMember(Name = "useRegex")]
        public bool UseRegex {
            get {
                return _UseRegex;
            }
            set {
                _UseRegex = value;
            }
        }

        /// <summary>
        /// Defaults to empty. With UseRegex on, an empty pattern matches every non-null text.
        /// </summary>
        private string _CodeValue = "";

        /// <summary>
        /// コード値
        /// </summary>
        [DataMember(Name = "codeValue")]
        public string CodeValue
        {
            get
            {
                return _CodeValue;
            }
            set
            {
                _CodeValue = value;
            }
        }
        
        /// <summary>
        /// Null disables format filtering, so text alone decides a match.
        /// </summary>
        private CodeFormat? _CodeFormat;
        /// <summary>
        /// コード形式
        /// </summary>
        [DataMember(Name = "codeFormat")]
        public CodeFormat? CodeFormat {
	        get {
		        return _CodeFormat;
	        }
	        set {
		        _CodeFormat = value;
	        }
        }
        #endregion

        #region Constructors
        #endregion
        #region Methods
        /// <summary>
        /// 評価
        /// </summary>
        /// <param name="output"></param>
        /// <returns></returns>
        public override ITaskInspectionItemConditionOutput? Evaluate( ITaskOutput output )
        {
            if( output == null ) {
                throw new ArgumentNullException( nameof( output ) );
            }
            // Any other output type throws InvalidOperationException, with the parameter name as
            // its message.
            if( output is not StitchingCodeReaderTaskOutput codeReaderOutput ) {
                throw new InvalidOperationException( nameof( output ) );
            }
            // The output Id is set from this condition, as in the text conditions.
            var itemOutput = new StitchingCodeReaderInspectionItemConditionOutput() { Id = this.Id };
            var detailOutputs = new List<INamedScoredTextBoundingBox>();
            foreach( var detailOutput in codeReaderOutput.Items ) {
                // Items with null text are skipped, so they can never match, not even an empty
                // pattern.
                if( detailOutput.Text == null ) {
                    continue;
                }
                Boolean textResult = false ;
                if (UseRegex)
                {
                    // A new Regex is built for each item. An invalid pattern makes the constructor
                    // throw, and an unanchored pattern matches anywhere in the text.
                    textResult = new Regex(this.CodeValue).IsMatch(detailOutput.Text);
                }
                else
                {
                    textResult =
                        StringComparisonOperator.EqualTo.Evaluate(detailOutput.Text, CodeValue);
                }
                if (textResult)
                {
	                if (CodeFormat != null)
	                {
		                // Once a format is required, an item with no reported format is excluded
		                // even if its text matched.
		                if (detailOutput.CodeFormat == null)
		                {
			                continue;
		                }
						var codeFormatResult = detailOutput.CodeFormat == CodeFormat;
						if (!codeFormatResult)
						{
							continue;
						}
	                }
	                detailOutputs.Add(detailOutput);
                }
            }
            itemOutput.Matches = detailOutputs;
            // The result is the output's Count compared as greater than or equal to 1, so one
            // qualifying item is enough.
            itemOutput.Result = ComparisonOperator.GreaterThanOrEqual.Evaluate(itemOutput.Count, 1);
            return itemOutput;
        }
        #endregion
    }
}
