/*
 * Holds the blob-extraction size and area limits for one score map processing step as a
 * serializable parameter object. It keeps a combined size range, separate X and Y size ranges, an
 * area range, and a flag choosing between the combined and separate size ranges. Values start from
 * defaults or are copied from a BlobScoreMapProcessing. Each property setter stores its value and
 * then calls the base class's UpdateRuleBaseParameterEventArgs handler with this object, so a
 * listener always sees the value just written.
 */
using System;
using System.Runtime.Serialization;
using Belsarel.VI.App.Common.Resources;
using Belsarel.VI.Core.Prediction.Image.RuleBase.ScoreMapProcessing;

namespace Belsarel.VI.App.Common.RuleBase.ScoreMapProcessing
{
    /// <summary>
    /// All nine fields are serialized under the DataMember names given below, whatever
    /// IsSeparatelySize holds. A saved instance therefore carries both the combined and the
    /// per-axis ranges.
    /// </summary>
    [Serializable]
    [DataContract]
    public class BlobScoreMapProcessingParameter : ScoreMapProcessingParameter
    {
        #region 変数定義

        /// <summary>XとY、それぞれでサイズの範囲を指定するかを表す値</summary>
        private bool _IsSeparatelySize;

        /// <summary>最小径</summary>
        private int _MinSize;

        /// <summary>最大径</summary>
        private int _MaxSize;

        /// <summary>最小サイズX</summary>
        private int _MinSizeX;

        /// <summary>最大サイズX</summary>
        private int _MaxSizeX;

        /// <summary>最小サイズY</summary>
        private int _MinSizeY;

        /// <summary>最大サイズY</summary>
        private int _MaxSizeY;

        /// <summary>最小面積</summary>
        private int _MinArea;

        /// <summary>最大面積</summary>
        private int _MaxArea;

        #endregion

        #region プロパティ定義

        /// <summary>XとY、それぞれでサイズの範囲を指定するかを表す値を取得または設定する</summary>
        [DataMember(Name = "isSeparatelySize")]
        public bool IsSeparatelySize
        {
            get { return _IsSeparatelySize; }
            set
            {
                _IsSeparatelySize = value;
                // This is only a flag. Toggling it never clears or converts MinSize/MaxSize or the
                // X/Y pairs, so switching back restores the earlier ranges unchanged.
                this.UpdateRuleBaseParameterEventArgs?.Invoke(this, new UpdateRuleBaseParameterEventArgs(this.RuleBaseType, this));
            }
        }

        /// <summary>最小径を取得または設定する</summary>
        [DataMember(Name = "minSize")]
        public int MinSize
        {
            get { return _MinSize; }
            set
            {
                _MinSize = value;
                // Each bound is stored on its own. No setter compares a minimum with its maximum,
                // so MinSize 10 with MaxSize 5 is accepted and kept.
                this.UpdateRuleBaseParameterEventArgs?.Invoke(this, new UpdateRuleBaseParameterEventArgs(this.RuleBaseType, this));
            }
        }

        /// <summary>最大径を取得または設定する</summary>
        [DataMember(Name = "maxSize")]
        public int MaxSize
        {
            get { return _MaxSize; }
            set
            {
                _MaxSize = value;
                this.UpdateRuleBaseParameterEventArgs?.Invoke(this, new UpdateRuleBaseParameterEventArgs(this.RuleBaseType, this));
            }
        }

        /// <summary>最小サイズXを取得または設定する</summary>
        [DataMember(Name = "minSizeX")]
        public int MinSizeX
        {
            get { return _MinSizeX; }
            set
            {
                _MinSizeX = value;
                this.UpdateRuleBaseParameterEventArgs?.Invoke(this, new UpdateRuleBaseParameterEventArgs(this.RuleBaseType, this));
            }
        }

        /// <summary>最大サイズXを取得または設定する</summary>
        [DataMember(Name = "maxSizeX")]
        public int MaxSizeX
        {
            get { return _MaxSizeX; }
            set
            {
                _MaxSizeX = value;
                // The X and Y bounds follow the same pattern as the combined ones: the field is
                // written, then one notification is raised for this object.
                this.UpdateRuleBaseParameterEventArgs?.Invoke(this, new UpdateRuleBaseParameterEventArgs(this.RuleBaseType, this));
            }
        }

        /// <summary>最小サイズYを取得または設定する</summary>
        [DataMember(Name = "minSizeY")]
        public int MinSizeY
        {
            get { return _MinSizeY; }
            set
            {
                _MinSizeY = value;
                this.UpdateRuleBaseParameterEventArgs?.Invoke(this, new UpdateRuleBaseParameterEventArgs(this.RuleBaseType, this));
            }
        }

        /// <summary>最大サイズYを取得または設定する</summary>
        [DataMember(Name = "maxSizeY")]
        public int MaxSizeY
        {
            get { return _MaxSizeY; }
            set
            {
                _MaxSizeY = value;
                this.UpdateRuleBaseParameterEventArgs?.Invoke(this, new UpdateRuleBaseParameterEventArgs(this.RuleBaseType, this));
            }
        }

        /// <summary>最小面積を取得または設定する</summary>
        [DataMember(Name = "minArea")]
        public int MinArea
        {
            get { return _MinArea; }
            set
            {
                _MinArea = value;
                this.UpdateRuleBaseParameterEventArgs?.Invoke(this, new UpdateRuleBaseParameterEventArgs(this.RuleBaseType, this));
            }
        }

        /// <summary>最大面積を取得または設定する</summary>
        [DataMember(Name = "maxArea")]
        public int MaxArea
        {
            get { return _MaxArea; }
            set
            {
                _MaxArea = value;
                // One property write gives one notification. Filling all nine values one by one
                // raises nine notifications, each seeing only the values set so far.
                this.UpdateRuleBaseParameterEventArgs?.Invoke(this, new UpdateRuleBaseParameterEventArgs(this.RuleBaseType, this));
            }
        }

        #endregion

        #region コンストラクタ

        /// <summary>このクラスの新しいインスタンスを初期化する</summary>
        /// <param name="number">処理の番号</param>
        public BlobScoreMapProcessingParameter(int number) : base(ScoreMapProcessingMethod.Blob, number)
        {
            // Defaults are set through the fields, so constructing raises no notifications.
            this._IsSeparatelySize = false;
            this._MinSize = 0;
            // Each maximum starts at int.MinValue while each minimum starts at 0, so a fresh
            // instance has every maximum below its minimum. That pair is stored as it is.
            this._MaxSize = int.MinValue;
            this._MinSizeX = 0;
            this._MaxSizeX = int.MinValue;
            this._MinSizeY = 0;
            this._MaxSizeY = int.MinValue;
            this._MinArea = 0;
            this._MaxArea = int.MinValue;
        }

        /// <summary>このクラスの新しいインスタンスを初期化する</summary>
        /// <param name="number">処理の番号</param>
        /// <param name="blobScoreMapProcessing">保存等を行うブロブ抽出</param>
        public BlobScoreMapProcessingParameter(int number, BlobScoreMapProcessing blobScoreMapProcessing) : base(ScoreMapProcessingMethod.Blob, number)
        {
            // A null source throws before any field is written.
            if (blobScoreMapProcessing == null)
                throw new ArgumentNullException(MessageResource.CannotProcess + ", " + MessageResource.BecauseNull + ": " + nameof(blobScoreMapProcessing));

            // All nine values, including any int.MinValue maxima, are copied unchanged and without
            // notification.
            this._IsSeparatelySize = blobScoreMapProcessing.IsSeparatelySize;
            this._MinSize = blobScoreMapProcessing.MinSize;
            this._MaxSize = blobScoreMapProcessing.MaxSize;
            this._MinSizeX = blobScoreMapProcessing.MinSizeX;
            this._MaxSizeX = blobScoreMapProcessing.MaxSizeX;
            this._MinSizeY = blobScoreMapProcessing.MinSizeY;
            this._MaxSizeY = blobScoreMapProcessing.MaxSizeY;
            this._MinArea = blobScoreMapProcessing.MinArea;
            this._MaxArea = blobScoreMapProcessing.MaxArea;
        }

        #endregion
    }
}
