/*
 * Holds the settings for picking shapes by area: a minimum and maximum area, an out-of-range flag
 * and a hole-exclusion flag. Each setter stores its value and then invokes the inherited update
 * callback with the rule-base type and this whole object. A listener therefore sees the full
 * parameter set after every single change. Both constructors write the backing fields directly, so
 * building an object never triggers the callback.
 */
using Belsarel.VI.Core.Prediction.Image.RuleBase.ShapeExtraction;
using System.Runtime.Serialization;

namespace Belsarel.VI.App.Common.RuleBase.ShapeExtraction
{
    /// <summary>
    /// 面積による形状抽出クラス
    /// </summary>
    [DataContract]
    [Serializable]
    public class AreaShapeExtractionParameter : ShapeExtractionParameter
    {
        private int _MinArea;
        private int _MaxArea;
        private bool _IsOutRange;
        private bool _IsExcludeHole;

        /// <summary>
        /// 最小面積
        /// </summary>
        [DataMember(Name = "minArea")]
        public int MinArea
        {
            get => _MinArea;
            set
            {
                _MinArea = value;
                // The callback is null-checked, so setting a value before any listener is attached
                // only stores it. The event args carry the object itself, not the changed value,
                // so a handler reads the current properties.
                UpdateRuleBaseParameterEventArgs?.Invoke(this, new UpdateRuleBaseParameterEventArgs(this.RuleBaseType, this));
            }
        }

        /// <summary>
        /// 最大面積
        /// </summary>
        [DataMember(Name = "maxArea")]
        public int MaxArea
        {
            get => _MaxArea;
            set
            {
                _MaxArea = value;
                UpdateRuleBaseParameterEventArgs?.Invoke(this, new UpdateRuleBaseParameterEventArgs(this.RuleBaseType, this));
            }
        }

        /// <summary>
        /// 除外フラグ
        /// </summary>
        [DataMember(Name = "isOutRange")]
        public bool IsOutRange 
        { 
            get => _IsOutRange;
            set
            {
                _IsOutRange = value;
                UpdateRuleBaseParameterEventArgs?.Invoke(this, new UpdateRuleBaseParameterEventArgs(this.RuleBaseType, this));
            }
        }

        /// <summary>
        /// 穴を除外するか
        /// </summary>
        [DataMember(Name = "isExcludeHole")]
        public bool IsExcludeHole 
        {
            get => _IsExcludeHole;
            set
            {
                _IsExcludeHole = value;
                UpdateRuleBaseParameterEventArgs?.Invoke(this, new UpdateRuleBaseParameterEventArgs(this.RuleBaseType, this));
            }
        }

        /// <summary>
        /// 面積による形状抽出クラスのコンストラクタ
        /// </summary>
        /// <param name="number">番号</param>
        public AreaShapeExtractionParameter(int number)
            : base(ShapeExtractionMethod.Area, number)
        {
            // These are fixed defaults rather than values copied from a core condition: minimum 0,
            // maximum int.MinValue and both flags off. They are field writes, so no callback
            // fires.
            this._MinArea = 0;
            this._MaxArea = int.MinValue;
            this._IsOutRange = false;
            this._IsExcludeHole = false;
        }

        /// <summary>
        /// 面積による形状抽出クラスのコンストラクタ
        /// </summary>
        /// <param name="number">番号</param>
        /// <param name="areaShapeExtraction">面積による形状抽出条件</param>
        public AreaShapeExtractionParameter(int number, AreaShapeExtraction areaShapeExtraction)
            : base(ShapeExtractionMethod.Area, number)
        {
            // Null is rejected before any field is read. Otherwise all four values are copied
            // one-to-one from the core condition, so later changes to that condition are not
            // reflected here.
            if(areaShapeExtraction == null)
                throw new ArgumentNullException(nameof(areaShapeExtraction));

            this._MinArea = areaShapeExtraction.MinArea;
            this._MaxArea = areaShapeExtraction.MaxArea;
            this._IsOutRange = areaShapeExtraction.IsOutRange;
            this._IsExcludeHole = areaShapeExtraction.IsExcludeHole;
        }
    }
}
