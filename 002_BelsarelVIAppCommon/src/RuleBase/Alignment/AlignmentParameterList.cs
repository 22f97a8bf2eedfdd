/*
 * Converts between the editable, serializable alignment settings and the data list of processing
 * objects that alignment runs with. CreateRuleBaseDataList walks the stored parameters in order,
 * picks the method from each parameter's runtime type and builds an AlignmentData holding a
 * processing object configured from that parameter plus template paths taken from the task data.
 * DataToParameter goes the other way, rebuilding one parameter per processing object. CheckUseMask
 * looks only at the last parameter. Every property setter of the alignment parameter classes here
 * stores the value and then raises UpdateRuleBaseParameterEventArgs, while their constructors
 * write the fields directly and raise nothing.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Belsarel.VI.Core.Data;
using Belsarel.VI.Core.Prediction.Image.RuleBase;
using Belsarel.VI.Core.Prediction.Image.RuleBase.Alignment;

namespace Belsarel.VI.App.Common.RuleBase.Alignment
{
    /// <summary>
    /// 位置合わせパラメータリスト
    /// </summary>
    [Serializable]
    [System.Runtime.Serialization.DataContract]
    [System.Runtime.Serialization.KnownType(typeof(InputAlignmentParameter))]
    [System.Runtime.Serialization.KnownType(typeof(AKAZEAlignmentParameter))]
    [System.Runtime.Serialization.KnownType(typeof(ORBAlignmentParameter))]
    [System.Runtime.Serialization.KnownType(typeof(SIFTAlignmentParameter))]
    [System.Runtime.Serialization.KnownType(typeof(LineFittingAlignmentParameter))]
    public class AlignmentParameterList : RuleBaseParameterList
    {
        /// <summary>
        /// 入力種類（分類」は使用不可）
        /// </summary>
        [System.Runtime.Serialization.DataMember(Name = "alignmentInputType")]
        public AlignmentInputType AlignmentInputType { get; set; }

        #region コンストラクタ

        /// <summary>
        /// 初期化
        /// </summary>
        /// <param name="alignmentParameters">位置合わせパラメータリスト</param>
        /// <param name="alignmentInputType">入力種類（分類」は使用不可）</param>
        public AlignmentParameterList(IReadOnlyList<AlignmentParameter> alignmentParameters, AlignmentInputType alignmentInputType)
            : base(RuleBaseType.Alignment, alignmentParameters)
        {
            // The input type is kept on the list itself, and it is this value that
            // CreateRuleBaseDataList hands to the AlignmentDataList. The AlignmentInputType stored
            // on an InputAlignmentParameter inside the list is not read there.
            AlignmentInputType = alignmentInputType;
        }

        #endregion

        #region インスタンスメソッド

        /// <summary>
        /// ルールベースデータリストを作成する
        /// </summary>
        /// <param name="taskData">タスクデータ(nullの場合は例設定を使用不可)</param>
        /// <returns></returns>
        public override IRuleBaseDataList CreateRuleBaseDataList(TaskData taskData)
        {
            // 初期化
            AlignmentDataList alignmentDataList = new AlignmentDataList(AlignmentInputType);

            // 処理
            foreach (IRuleBaseParameter ruleBaseParameter in RuleBaseParameters)
            {
                // Each branch below builds one AlignmentData and adds it, so the output keeps the
                // order of RuleBaseParameters. A parameter whose type matches none of the branches
                // is skipped and leaves no entry. For example, parameters [Input, ORB numbered 1,
                // SIFT numbered 2] give three entries in that order, the first with no processing
                // object.
                AlignmentData alignmentData;
                if (ruleBaseParameter is InputAlignmentParameter inputAlignmentParameter)
                {
                    // A null processing object marks the input entry; DataToParameter relies on
                    // this to rebuild an InputAlignmentParameter. Only the parameter's Number is
                    // carried over here.
                    alignmentData = new AlignmentData(AlignmentMethod.Input, null, inputAlignmentParameter.Number);
                    alignmentDataList.Add(alignmentData);
                }
                else if (ruleBaseParameter is AKAZEAlignmentParameter akazeAlignmentParameter)
                {
                    // The template image path and the template mask path come from the task data,
                    // not from the parameter. With a null taskData the ?. operator passes null for
                    // both. The mask path is passed even when UseTemplateMaskImage is false, and
                    // the flag travels beside it. The remaining arguments are positional and
                    // follow the processing constructor's order, so adding a setting means
                    // inserting it at the matching position.
                    alignmentData = new AlignmentData(AlignmentMethod.AKAZE, new AKAZEAlignmentProcessing(taskData?.AlignmentTemplateImageFilePath,
                                                                                                          akazeAlignmentParameter.UseTemplateMaskImage,
                                                                                                          taskData?.AlignmentTemplateMaskImageFilePath,
                                                                                                          akazeAlignmentParameter.MaxMatchPointCount,
                                                                                                          akazeAlignmentParameter.IsScaling,
                                                                                                          akazeAlignmentParameter.ResizeSize,
                                                                                                          akazeAlignmentParameter.DescriptorType,
                                                                                                          akazeAlignmentParameter.DescriptorSize,
                                                                                                          akazeAlignmentParameter.DescriptorChannels,
                                                                                                          akazeAlignmentParameter.Threshold,
                                                                                                          akazeAlignmentParameter.NOctaves,
                                                                                                          akazeAlignmentParameter.NOctaveLayers,
                                                                                                          akazeAlignmentParameter.Diffusivity), akazeAlignmentParameter.Number);
                    alignmentDataList.Add(alignmentData);
                }
                else if (ruleBaseParameter is ORBAlignmentParameter orbAlignmentParameter)
                {
                    // Same layout as the AKAZE branch: the two task-data paths around the mask
                    // flag, then the shared match-count, scaling and resize settings, then the
                    // ORB-only values from NFeatures to FastThreshold.
                    alignmentData = new AlignmentData(AlignmentMethod.ORB, new ORBAlignmentProcessing(taskData?.AlignmentTemplateImageFilePath,
                                                                                                       orbAlignmentParameter.UseTemplateMaskImage,
                                                                                                       taskData?.AlignmentTemplateMaskImageFilePath,
                                                                                                       orbAlignmentParameter.MaxMatchPointCount,
                                                                                                       orbAlignmentParameter.IsScaling,
                                                                                                       orbAlignmentParameter.ResizeSize,
                                                                                                       orbAlignmentParameter.NFeatures,
                                                                                                       orbAlignmentParameter.ScaleFactor,
                                                                                                       orbAlignmentParameter.NLevels,
                                                                                                       orbAlignmentParameter.EdgeThreshold,
                                                                                                       orbAlignmentParameter.FirstLevel,
                                                                                                       orbAlignmentParameter.WtaK,
                                                                                                       orbAlignmentParameter.ScoreType,
                                                                                                       orbAlignmentParameter.PatchSize,
                                                                                                       orbAlignmentParameter.FastThreshold), orbAlignmentParameter.Number);
                    alignmentDataList.Add(alignmentData);
                }
                else if (ruleBaseParameter is SIFTAlignmentParameter siftAlignmentParameter)
                {
                    // SIFT takes the shared settings followed by its five own values. ResizeSize
                    // is a nullable int and is passed through as null when unset.
                    alignmentData = new AlignmentData(AlignmentMethod.SIFT, new SIFTAlignmentProcessing(taskData?.AlignmentTemplateImageFilePath,
                                                                                                        siftAlignmentParameter.UseTemplateMaskImage,
                                                                                                        taskData?.AlignmentTemplateMaskImageFilePath,
                                                                                                        siftAlignmentParameter.MaxMatchPointCount,
                                                                                                        siftAlignmentParameter.IsScaling,
                                                                                                        siftAlignmentParameter.ResizeSize,
                                                                                                        siftAlignmentParameter.NFeatures,
                                                                                                        siftAlignmentParameter.NOctaveLayers,
                                                                                                        siftAlignmentParameter.ContrastThreshold,
                                                                                                        siftAlignmentParameter.EdgeThreshold,
                                                                                                        siftAlignmentParameter.Sigma), siftAlignmentParameter.Number);
                    alignmentDataList.Add(alignmentData);
                }
                else if (ruleBaseParameter is LineFittingAlignmentParameter lineFittingAlignmentParameter)
                {
                    // Line fitting takes no match-count or resize settings. Only the two task-data
                    // paths, the mask flag, Threshold and IsInverse are passed.
                    alignmentData = new AlignmentData(AlignmentMethod.LineFitting, new LineFittingAlignmentProcessing(taskData?.AlignmentTemplateImageFilePath,
                                                                                                                       lineFittingAlignmentParameter.UseTemplateMaskImage,
                                                                                                                       taskData?.AlignmentTemplateMaskImageFilePath,
                                                                                                                       lineFittingAlignmentParameter.Threshold,
                                                                                                                       lineFittingAlignmentParameter.IsInverse), lineFittingAlignmentParameter.Number);
                    alignmentDataList.Add(alignmentData);
                }
            }

            // When RuleBaseParameters is empty, the result is an empty list that still carries
            // AlignmentInputType.
            return alignmentDataList;
        }
        #endregion

        #region クラスメソッド

        /// <summary>
        /// 位置合わせパラメータリストを作成する
        /// </summary>
        /// <param name="alignmentDataList">位置合わせデータリスト</param>
        /// <returns></returns>
        public static AlignmentParameterList DataToParameter(AlignmentDataList alignmentDataList)
        {
            // エラーチェック
            if (alignmentDataList == null)
            {
                // A null list throws before anything is built.
                throw new ArgumentNullException(nameof(alignmentDataList));
            }

            // 初期化
            List<AlignmentParameter> alignmentParameterList = new List<AlignmentParameter>();

            // 処理
            foreach (IRuleBaseData ruleBaseData in alignmentDataList.RuleBaseDatas)
            {
                // A null entry, or an entry of another rule-base data type, fails this pattern and
                // is skipped, so the rebuilt list can be shorter than RuleBaseDatas.
                if (ruleBaseData is not AlignmentData alignmentData)
                {
                    continue;
                }

                IAlignmentProcessing alignmentProcessing = alignmentData.AlignmentProcessing;
                // A null processing object is read as the input step, mirroring
                // CreateRuleBaseDataList, and this check runs before any type test.
                if (alignmentProcessing == null)
                {
                    // The rebuilt InputAlignmentParameter takes the list's input type and gets
                    // number 0 from its constructor, whatever alignmentData.Number held.
                    alignmentParameterList.Add(new InputAlignmentParameter(alignmentDataList.AlignmentInputType));
                    continue;
                }

                // Each type check below hands the processing object to the matching parameter
                // constructor, which copies its settings field by field. The template file paths
                // are not copied because these parameter classes have no members for them. They
                // are supplied again from the task data on the next CreateRuleBaseDataList call.
                if (alignmentProcessing is AKAZEAlignmentProcessing akazeAlignmentProcessing)
                {
                    alignmentParameterList.Add(new AKAZEAlignmentParameter(alignmentData.Number, akazeAlignmentProcessing));
                    continue;
                }

                if (alignmentProcessing is ORBAlignmentProcessing orbAlignmentProcessing)
                {
                    alignmentParameterList.Add(new ORBAlignmentParameter(alignmentData.Number, orbAlignmentProcessing));
                    continue;
                }

                if (alignmentProcessing is SIFTAlignmentProcessing siftAlignmentProcessing)
                {
                    alignmentParameterList.Add(new SIFTAlignmentParameter(alignmentData.Number, siftAlignmentProcessing));
                    continue;
                }

                // This is the last recognised type. A processing object of any other type falls
                // through the loop body and produces no parameter.
                if (alignmentProcessing is LineFittingAlignmentProcessing lineFittingAlignmentProcessing)
                {
                    alignmentParameterList.Add(new LineFittingAlignmentParameter(alignmentData.Number, lineFittingAlignmentProcessing));
                    continue;
                }
            }

            // For a data list holding an input entry and an ORB entry numbered 2, the result holds
            // an InputAlignmentParameter numbered 0 and an ORBAlignmentParameter numbered 2 with
            // the copied ORB settings, under the same input type.
            return new AlignmentParameterList(alignmentParameterList, alignmentDataList.AlignmentInputType);
        }

        /// <summary>
        /// マスク使用判定認識
        /// </summary>
        /// <returns>trueなら、マスク使用あり。falseなら、マスク使用なし</returns>
        public bool CheckUseMask()
        {
            // Only the last parameter decides the result. An empty list gives null from
            // LastOrDefault, which fails the pattern and returns false; a last entry that is not
            // an AlignmentParameter also returns false.
            if (RuleBaseParameters.ToList().LastOrDefault() is not AlignmentParameter alignmentParameter)
            {
                return false;
            }

            // The four feature-matching and line-fitting types report their own mask flag.
            // InputAlignmentParameter matches no case and reaches the false below, since it has no
            // mask setting.
            switch (alignmentParameter)
            {
                case AKAZEAlignmentParameter akazeAlignmentParameter:
                    return akazeAlignmentParameter.UseTemplateMaskImage;

                case ORBAlignmentParameter orbAlignmentParameter:
                    return orbAlignmentParameter.UseTemplateMaskImage;

                case SIFTAlignmentParameter siftAlignmentParameter:
                    return siftAlignmentParameter.UseTemplateMaskImage;

                case LineFittingAlignmentParameter lineFittingAlignmentParameter:
                    // Line fitting does no feature matching but still has its own mask flag, so it
                    // counts here.
                    return lineFittingAlignmentParameter.UseTemplateMaskImage;
            }

            // 入力
            return false;
        }

        #endregion
    }

    /// <summary>
    /// 入力パラメータ
    /// </summary>
    [Serializable]
    [System.Runtime.Serialization.DataContract]
    public class InputAlignmentParameter : AlignmentParameter
    {
        #region フィールド

        /// <summary>
        /// 入力種類（分類」は使用不可）
        /// </summary>
        private AlignmentInputType _AlignmentInputType;

        /// <summary>
        /// 入力種類（分類」は使用不可）
        /// </summary>
        [System.Runtime.Serialization.DataMember(Name = "alignmentInputType")]
        public AlignmentInputType AlignmentInputType
        {
            get { return _AlignmentInputType; }
            set 
            { 
                _AlignmentInputType = value;
                // The notification is raised after the field is written, so a handler reading the
                // property sees the new value. It fires on every assignment, even when the value
                // is unchanged, and the ?. skips it when nothing is subscribed.
                UpdateRuleBaseParameterEventArgs?.Invoke(this, new UpdateRuleBaseParameterEventArgs(RuleBaseType, this));
            }
        }
        #endregion

        #region コンストラクタ

        /// <summary>
        /// 初期化
        /// </summary>
        public InputAlignmentParameter()
            : base(AlignmentMethod.Input, 0)
        {
            // フィールドの初期化
            _AlignmentInputType = AlignmentInputType.Image;
        }

        /// <summary>
        /// 初期化
        /// </summary>
        /// <param name="alignmentInputType">入力種類（分類」は使用不可）</param>
        public InputAlignmentParameter(AlignmentInputType alignmentInputType)
            : base(AlignmentMethod.Input, 0)
        {
            // Constructors write the field directly, so building the object raises no
            // notification. This overload is the one DataToParameter uses to carry the list's
            // input type.
            _AlignmentInputType = alignmentInputType;
        }

        #endregion
    }

    /// <summary>
    /// LineFittingパラメータ
    /// </summary>
    [Serializable]
    [System.Runtime.Serialization.DataContract]
    public class LineFittingAlignmentParameter : AlignmentParameter
    {
        #region フィールド

        /// <summary>
        /// マスク画像を使用するかのフラグ
        /// </summary>
        private bool _UseTemplateMaskImage;

        /// <summary>
        /// 中央値取得で取る閾値
        /// </summary>
        private double _Threshold;

        /// <summary>
        /// 取得の反転（例：50%より大きい点だけ使用する→反転ONで50%より小さい点だけ使用するに変わる）
        /// </summary>
        private bool _IsInverse;

        /// <summary>
        /// マスク画像を使用するかのフラグ
        /// </summary>
        [System.Runtime.Serialization.DataMember(Name = "useTemplateMaskImage")]
        public bool UseTemplateMaskImage
        {
            get { return _UseTemplateMaskImage; }
            set
            {
                _UseTemplateMaskImage = value;
                // As in every setter of these classes, the event carries RuleBaseType from the
                // base class and this instance, so a listener can tell which rule kind and which
                // object changed.
                UpdateRuleBaseParameterEventArgs?.Invoke(this, new UpdateRuleBaseParameterEventArgs(RuleBaseType, this));
            }
        }

        /// <summary>
        /// 中央値取得で取る閾値
        /// </summary>
        [System.Runtime.Serialization.DataMember(Name = "threshold")]
        public double Threshold
        {
            get { return _Threshold; }
            set
            {
                _Threshold = value;
                // Threshold is stored without a range check. The 0.5 set by the numeric
                // constructor is only the starting value.
                UpdateRuleBaseParameterEventArgs?.Invoke(this, new UpdateRuleBaseParameterEventArgs(RuleBaseType, this));
            }
        }

        /// <summary>
        /// 取得の反転（例：50%より大きい点だけ使用する→反転ONで50%より小さい点だけ使用するに変わる）
        /// </summary>
        [System.Runtime.Serialization.DataMember(Name = "isInverse")]
        public bool IsInverse
        {
            get { return _IsInverse; }
            set
            {
                _IsInverse = value;
                // Data-contract deserialization restores each member through its setter, so these
                // notifications can also run while an object is being read. If nothing is
                // subscribed, the ?. turns them into no-ops.
                UpdateRuleBaseParameterEventArgs?.Invoke(this, new UpdateRuleBaseParameterEventArgs(RuleBaseType, this));
            }
        }

        #endregion

        #region コンストラクタ

        /// <summary>
        /// 初期化
        /// </summary>
        /// <param name="number">優先度</param>
        public LineFittingAlignmentParameter(int number)
            : base(AlignmentMethod.LineFitting, number)
        {
            // フィールドの初期化
            _UseTemplateMaskImage = false;
            // These are the defaults for a newly added step: no mask, threshold 0.5, no inversion.
            // A data-contract serializer does not run this constructor, so a member missing from
            // stored data comes back as the type default. For example, Threshold would be 0 rather
            // than 0.5.
            _Threshold = 0.5;
            _IsInverse = false;
        }

        /// <summary>
        /// 初期化
        /// </summary>
        /// <param name="number">優先度</param>
        /// <param name="lineFittingAlignmentProcessing">LineFittingの位置合わせオブジェクト</param>
        public LineFittingAlignmentParameter(int number, LineFittingAlignmentProcessing lineFittingAlignmentProcessing)
            : base(AlignmentMethod.LineFitting, number)
        {
            // エラーチェック
            if (lineFittingAlignmentProcessing == null)
            {
                // A null processing object throws here. DataToParameter never passes null, because
                // it calls this only after a successful type test.
                throw new ArgumentNullException(nameof(lineFittingAlignmentProcessing));
            }

            // フィールドの初期化
            _UseTemplateMaskImage = lineFittingAlignmentProcessing.UseTemplateMaskImage;
            // Values are copied, so later edits to this parameter do not change the processing
            // object it was built from.
            _Threshold = lineFittingAlignmentProcessing.Threshold;
            _IsInverse = lineFittingAlignmentProcessing.IsInverse;
        }
        #endregion
    }

    /// <summary>
    /// ORBパラメータ
    /// </summary>
    [Serializable]
    [System.Runtime.Serialization.DataContract]
    public class ORBAlignmentParameter : AlignmentParameter
    {
        #region フィールド

        /// <summary>
        /// マスク画像を使用するかのフラグ
        /// </summary>
        private bool _UseTemplateMaskImage;

        /// <summary>
        /// 最大マッチング点数
        /// </summary>
        private int _MaxMatchPointCount;

        /// <summary>
        /// 画像縮小（学習・評価ともに有効）
        /// </summary>
        private bool _IsScaling;

        /// <summary>
        /// 縮小サイズ
        /// </summary>
        private int? _ResizeSize;

        /// <summary>
        /// 1ピラミットフレーム（レイヤー）の最大特徴点数
        /// </summary>
        private int _NFeatures;

        /// <summary>
        /// 各ピラミッド層での画像サイズの縮小率
        /// </summary>
        private float _ScaleFactor;

        /// <summary>
        /// ピラミッドのレイヤー数
        /// </summary>
        private int _NLevels;

        /// <summary>
        /// 特徴点抽出を行わない画像端からの領域（ピクセル）
        /// </summary>
        private int _EdgeThreshold;

        /// <summary>
        /// 抽出対象レイヤー
        /// </summary>
        private int _FirstLevel;

        /// <summary>
        /// 特徴点の抽出数
        /// </summary>
        private int _WtaK;

        /// <summary>
        /// 抽出方法
        /// </summary>
        private ORBScoreType _ScoreType;

        /// <summary>
        /// パッチ（特徴量記述子計算に使用する近傍領域）サイズ（ピクセル）
        /// </summary>
        private int _PatchSize;

        /// <summary>
        /// FAST閾値
        /// </summary>
        private int _FastThreshold;

        /// <summary>
        /// マスク画像を使用するかのフラグ
        /// </summary>
        [System.Runtime.Serialization.DataMember(Name = "useTemplateMaskImage")]
        public bool UseTemplateMaskImage
        {
            get { return _UseTemplateMaskImage; }
            set 
            { 
                _UseTemplateMaskImage = value;
                // Every ORB setter follows the same pattern. Adding a setting therefore needs a
                // private field, a DataMember property with its own name, a default in the numeric
                // constructor, a copy in the processing constructor and an argument in
                // CreateRuleBaseDataList.
                UpdateRuleBaseParameterEventArgs?.Invoke(this, new UpdateRuleBaseParameterEventArgs(RuleBaseType, this));
            }
        }

        /// <summary>
        /// 最大マッチング点数
        /// </summary>
        [System.Runtime.Serialization.DataMember(Name = "maxMatchPointCount")]
        public int MaxMatchPointCount
        {
            get { return _MaxMatchPointCount; }
            set
            {
                _MaxMatchPointCount = value;
                // MaxMatchPointCount is passed to the processing object unchanged, including the
                // int.MinValue default from the numeric constructor.
                UpdateRuleBaseParameterEventArgs?.Invoke(this, new UpdateRuleBaseParameterEventArgs(RuleBaseType, this));
            }
        }

        /// <summary>
        /// 画像縮小（学習・評価ともに有効）
        /// </summary>
        [System.Runtime.Serialization.DataMember(Name = "isScaling")]
        public bool IsScaling
        {
            get { return _IsScaling; }
            set 
            { 
                _IsScaling = value;
                UpdateRuleBaseParameterEventArgs?.Invoke(this, new UpdateRuleBaseParameterEventArgs(RuleBaseType, this));
            }
        }

        /// <summary>
        /// 縮小サイズ
        /// </summary>
        [System.Runtime.Serialization.DataMember(Name = "resizeSize")]
        public int? ResizeSize
        {
            get { return _ResizeSize; }
            set 
            { 
                _ResizeSize = value;
                // IsScaling and ResizeSize are independent settings. ResizeSize may stay null
                // while IsScaling is true, and both are handed to the processing object as they
                // are.
                UpdateRuleBaseParameterEventArgs?.Invoke(this, new UpdateRuleBaseParameterEventArgs(RuleBaseType, this));
            }
        }

        /// <summary>
        /// 1ピラミットフレーム（レイヤー）の最大特徴点数
        /// </summary>
        [System.Runtime.Serialization.DataMember(Name = "nFeatures")]
        public int NFeatures
        {
            get { return _NFeatures; }
            set
            {
                _NFeatures = value;
                UpdateRuleBaseParameterEventArgs?.Invoke(this, new UpdateRuleBaseParameterEventArgs(RuleBaseType, this));
            }
        }

        /// <summary>
        /// 各ピラミッド層での画像サイズの縮小率
        /// </summary>
        [System.Runtime.Serialization.DataMember(Name = "scaleFactor")]
        public float ScaleFactor
        {
            get { return _ScaleFactor; }
            set
            {
                _ScaleFactor = value;
                // No setter in these classes checks ranges, so a zero or negative value is stored
                // and passed on as given.
                UpdateRuleBaseParameterEventArgs?.Invoke(this, new UpdateRuleBaseParameterEventArgs(RuleBaseType, this));
            }
        }

        /// <summary>
        /// ピラミッドのレイヤー数
        /// </summary>
        [System.Runtime.Serialization.DataMember(Name = "nLevels")]
        public int NLevels
        {
            get { return _NLevels; }
            set
            {
                _NLevels = value;
                UpdateRuleBaseParameterEventArgs?.Invoke(this, new UpdateRuleBaseParameterEventArgs(RuleBaseType, this));
            }
        }

        /// <summary>
        /// 特徴点抽出を行わない画像端からの領域（ピクセル）
        /// </summary>
        [System.Runtime.Serialization.DataMember(Name = "edgeThreshold")]
        public int EdgeThreshold
        {
            get { return _EdgeThreshold; }
            set
            {
                _EdgeThreshold = value;
                UpdateRuleBaseParameterEventArgs?.Invoke(this, new UpdateRuleBaseParameterEventArgs(RuleBaseType, this));
            }
        }
        /// <summary>
        /// 抽出対象レイヤー
        /// </summary>
        [System.Runtime.Serialization.DataMember(Name = "firstLevel")]
        public int FirstLevel
        {
            get { return _FirstLevel; }
            set
            {
                _FirstLevel = value;
                // FirstLevel and NLevels are stored separately; nothing here keeps FirstLevel
                // below NLevels.
                UpdateRuleBaseParameterEventArgs?.Invoke(this, new UpdateRuleBaseParameterEventArgs(RuleBaseType, this));
            }
        }

        /// <summary>
        /// 特徴点の抽出数
        /// </summary>
        [System.Runtime.Serialization.DataMember(Name = "wtaK")]
        public int WtaK
        {
            get { return _WtaK; }
            set
            {
                _WtaK = value;
                UpdateRuleBaseParameterEventArgs?.Invoke(this, new UpdateRuleBaseParameterEventArgs(RuleBaseType, this));
            }
        }

        /// <summary>
        /// 抽出方法
        /// </summary>
        [System.Runtime.Serialization.DataMember(Name = "scoreType")]
        public ORBScoreType ScoreType
        {
            get { return _ScoreType; }
            set
            {
                _ScoreType = value;
                // ScoreType is an enum value; the numeric constructor starts it at Harris.
                UpdateRuleBaseParameterEventArgs?.Invoke(this, new UpdateRuleBaseParameterEventArgs(RuleBaseType, this));
            }
        }

        /// <summary>
        /// パッチ（特徴量記述子計算に使用する近傍領域）サイズ（ピクセル）
        /// </summary>
        [System.Runtime.Serialization.DataMember(Name = "patchSize")]
        public int PatchSize
        {
            get { return _PatchSize; }
            set
            {
                _PatchSize = value;
                // PatchSize and EdgeThreshold both default to 31, but they are independent members
                // and can be set apart.
                UpdateRuleBaseParameterEventArgs?.Invoke(this, new UpdateRuleBaseParameterEventArgs(RuleBaseType, this));
            }
        }

        /// <summary>
        /// FAST閾値
        /// </summary>
        [System.Runtime.Serialization.DataMember(Name = "fastThreshold")]
        public int FastThreshold
        {
            get { return _FastThreshold; }
            set
            {
                _FastThreshold = value;
                // FastThreshold is the last ORB-specific value and is the final argument before
                // Number in the ORB branch of CreateRuleBaseDataList.
                UpdateRuleBaseParameterEventArgs?.Invoke(this, new UpdateRuleBaseParameterEventArgs(RuleBaseType, this));
            }
        }
        #endregion

        #region コンストラクタ

        /// <summary>
        /// 初期化
        /// </summary>
        /// <param name="number">優先度</param>
        public ORBAlignmentParameter(int number)
            : base(AlignmentMethod.ORB, number)
        {
            // フィールドの初期化
            _UseTemplateMaskImage = false;
            // These are the defaults for a new ORB step; MaxMatchPointCount starts at int.MinValue
            // and ResizeSize at null, and both are passed on unchanged. Data-contract
            // deserialization skips this constructor, so members absent from stored data are left
            // at 0, false or null instead of these values. For example, NFeatures would be 0
            // instead of 500.
            _MaxMatchPointCount = int.MinValue;
            _IsScaling = false;
            _ResizeSize = null;
            _NFeatures = 500;
            _ScaleFactor = 1.2f;
            _NLevels = 8;
            _EdgeThreshold = 31;
            _FirstLevel = 0;
            _WtaK = 2;
            _ScoreType = ORBScoreType.Harris;
            _PatchSize = 31;
            _FastThreshold = 20;

            // 処理
            // ※なにもしない
        }

        /// <summary>
        /// 初期化
        /// </summary>
        /// <param name="number">優先度</param>
        /// <param name="orbAlignmentProcessing">ORBの位置合わせオブジェクト</param>
        public ORBAlignmentParameter(int number, ORBAlignmentProcessing orbAlignmentProcessing)
            : base(AlignmentMethod.ORB, number)
        {
            // エラーチェック
            if (orbAlignmentProcessing == null)
            {
                // A null processing object is rejected. DataToParameter calls this only after a
                // successful type test, so it never passes null.
                throw new ArgumentNullException(nameof(orbAlignmentProcessing));
            }

            // フィールドの初期化
            _UseTemplateMaskImage = orbAlignmentProcessing.UseTemplateMaskImage;
            // Each field is copied from the processing object, so DataToParameter reproduces the
            // settings that CreateRuleBaseDataList passed in. The fields are written directly, so
            // no notification fires during the copy.
            _MaxMatchPointCount = orbAlignmentProcessing.MaxMatchPointCount;
            _IsScaling = orbAlignmentProcessing.IsScaling;
            // ResizeSize is copied as a nullable value, so a null on the processing object stays
            // null here.
            _ResizeSize = orbAlignmentProcessing.ResizeSize;
            _NFeatures = orbAlignmentProcessing.NFeatures;
            _ScaleFactor = orbAlignmentProcessing.ScaleFactor;
            _NLevels = orbAlignmentProcessing.NLevels;
            _EdgeThreshold = orbAlignmentProcessing.EdgeThreshold;
            _FirstLevel = orbAlignmentProcessing.FirstLevel;
            _WtaK = orbAlignmentProcessing.WtaK;
            _ScoreType = orbAlignmentProcessing.ScoreType;
            _PatchSize = orbAlignmentProcessing.PatchSize;
            _FastThreshold = orbAlignmentProcessing.FastThreshold;
        }

        #endregion
    }

    /// <summary>
    /// SIFTパラメータ
    /// </summary>
    [Serializable]
    [System.Runtime.Serialization.DataContract]
    public class SIFTAlignmentParameter : AlignmentParameter
    {
        #region フィールド

        /// <summary>
        /// マスク画像を使用するかのフラグ
        /// </summary>
        private bool _UseTemplateMaskImage;

        /// <summary>
        /// 最大マッチング点数
        /// </summary>
        private int _MaxMatchPointCount;

        /// <summary>
        /// 画像縮小（学習・評価ともに有効）
        /// </summary>
        private bool _IsScaling;

        /// <summary>
        /// 縮小サイズ
        /// </summary>
        private int? _ResizeSize;

        /// <summary>
        /// 検出する特徴点の数
        /// </summary>
        private int _NFeatures;

        /// <summary>
        /// ピラミッドの各オクターブにおけるスケールスペースの数
        /// </summary>
        private int _NOctaveLayers;

        /// <summary>
        /// コントラスト閾値（低コントラストで特徴点を除外）
        /// </summary>
        private double _ContrastThreshold;

        /// <summary>
        /// 特徴点の近傍における位置に関する制限（エッジ状の不安点を除外することに使う）
        /// </summary>
        private double _EdgeThreshold;

        /// <summary>
        /// デフォルトのLevel 0
        /// </summary>
        private double _Sigma;

        /// <summary>
        /// マスク画像を使用するかのフラグ
        /// </summary>
        [System.Runtime.Serialization.DataMember(Name = "useTemplateMaskImage")]
        public bool UseTemplateMaskImage
        {
            get { return _UseTemplateMaskImage; }
            set
            {
                _UseTemplateMaskImage = value;
                // This setter uses the same store-then-notify pattern as the ORB setters. The
                // shared settings use the same DataMember names as ORB, and the list's KnownType
                // attributes let a data-contract serializer write and read each subclass through
                // the base-typed collection.
                UpdateRuleBaseParameterEventArgs?.Invoke(this, new UpdateRuleBaseParameterEventArgs(RuleBaseType, this));
            }
        }

        /// <summary>
        /// 最大マッチング点数
        /// </summary>
        [System.Runtime.Serialization.DataMember(Name = "maxMatchPointCount")]
        public int MaxMatchPointCount
        {
            get { return _MaxMatchPointCount; }
            set
            {
                _MaxMatchPointCount = value;
                // MaxMatchPointCount is the same shared setting as in ORB and AKAZE. It is the
                // fourth constructor argument of each of those processing objects.
                UpdateRuleBaseParameterEventArgs?.Invoke(this, new UpdateRuleBaseParameterEventArgs(RuleBaseType, this));
            }
        }

        /// <summary>
        /// 画像縮小（学習・評価ともに有効）
        /// </summary>
        [System.Runtime.Serialization.DataMember(Name = "isScaling")]
        public bool IsScaling
        {
            get { return _IsScaling; }
            set 
            { 
                _IsScaling = value;
                UpdateRuleBaseParameterEventArgs?.Invoke(this, new UpdateRuleBaseParameterEventArgs(RuleBaseType, this));
            }
        }

        /// <summary>
        /// 縮小サイズ
        /// </summary>
        [System.Runtime.Serialization.DataMember(Name = "resizeSize")]
        public int? ResizeSize
        {
            get { return _ResizeSize; }
            set 
            { 
                _ResizeSize = value;
                UpdateRuleBaseParameterEventArgs?.Invoke(this, new UpdateRuleBaseParameterEventArgs(RuleBaseType, this));
            }
        }
        /// <summary>
        /// 検出する特徴点の数
        /// </summary>
        [System.Runtime.Serialization.DataMember(Name = "nFeatures")]
        public int NFeatures
        {
            get { return _NFeatures; }
            set
            {
                _NFeatures = value;
                // The numeric constructor sets NFeatures to 0, unlike ORB's 500. The value is
                // stored and passed on without interpretation here.
                UpdateRuleBaseParameterEventArgs?.Invoke(this, new UpdateRuleBaseParameterEventArgs(RuleBaseType, this));
            }
        }

        /// <summary>
        /// ピラミッドの各オクターブにおけるスケールスペースの数
        /// </summary>
        [System.Runtime.Serialization.DataMember(Name = "nOctaveLayers")]
        public int NOctaveLayers
        {
            get { return _NOctaveLayers; }
            set
            {
                _NOctaveLayers = value;
                // NOctaveLayers here belongs to SIFT only. The AKAZE branch passes its own
                // NOctaveLayers from AKAZEAlignmentParameter.
                UpdateRuleBaseParameterEventArgs?.Invoke(this, new UpdateRuleBaseParameterEventArgs(RuleBaseType, this));
            }
        }

        /// <summary>
        /// コントラスト閾値（低コントラストで特徴点を除外）
        /// </summary>
        [System.Runtime.Serialization.DataMember(Name = "contrastThreshold")]
        public double ContrastThreshold
        {
            get { return _ContrastThreshold; }
            set
            {
                _ContrastThreshold = value;
                UpdateRuleBaseParameterEventArgs?.Invoke(this, new UpdateRuleBaseParameterEventArgs(RuleBaseType, this));
            }
        }

        /// <summary>
        /// 特徴点の近傍における位置に関する制限（エッジ状の不安点を除外することに使う）
        /// </summary>
        [System.Runtime.Serialization.DataMember(Name = "edgeThreshold")]
        public double EdgeThreshold
        {
            get { return _EdgeThreshold; }
            set
            {
                _EdgeThreshold = value;
                // EdgeThreshold here is a double, while ORB's member of the same name is an int.
                // The two classes share the serialized name edgeThreshold but not its type.
                UpdateRuleBaseParameterEventArgs?.Invoke(this, new UpdateRuleBaseParameterEventArgs(RuleBaseType, this));
            }
        }

        /// <summary>
        /// デフォルトのLevel 0
        /// </summary>
        [System.Runtime.Serialization.DataMember(Name = "sigma")]
        public double Sigma
        {
            get { return _Sigma; }
            set
            {
                _Sigma = value;
                // Sigma is the last SIFT-specific value and is passed just before Number when the
                // SIFT processing object is built.
                UpdateRuleBaseParameterEventArgs?.Invoke(this, new UpdateRuleBaseParameterEventArgs(RuleBaseType, this));
            }
        }
        #endregion

        #region コンストラクタ

        /// <summary>
        /// 初期化
        /// </summary>
        /// <param name="number">優先度</param>
        public SIFTAlignmentParameter(int number)
            : base(AlignmentMethod.SIFT, number)
        {
            // フィールドの初期化
            _UseTemplateMaskImage = false;
            // These are the defaults for a new SIFT step: no mask, no scaling, 0 features, 3
            // octave layers, contrast 0.04, edge 10 and sigma 1.6. MaxMatchPointCount starts at
            // int.MinValue, as in ORB.
            _MaxMatchPointCount = int.MinValue;
            _IsScaling = false;
            _ResizeSize = null;
            _NFeatures = 0;
            _NOctaveLayers = 3;
            _ContrastThreshold = 0.04;
            _EdgeThreshold = 10;
            _Sigma = 1.6;

            // 処理
            // ※なにもしない
        }

        /// <summary>
        /// 初期化
        /// </summary>
        /// <param name="number">優先度</param>
        /// <param name="siftAlignmentProcessing">SIFTの位置合わせオブジェクト</param>
        public SIFTAlignmentParameter(int number, SIFTAlignmentProcessing siftAlignmentProcessing)
            : base(AlignmentMethod.SIFT, number)
        {
            // エラーチェック
            if (siftAlignmentProcessing == null)
            {
                // Null is rejected. The caller in this file reaches here only after a type test
                // that excludes null.
                throw new ArgumentNullException(nameof(siftAlignmentProcessing));
            }

            // フィールドの初期化
            _UseTemplateMaskImage = siftAlignmentProcessing.UseTemplateMaskImage;
            // Every SIFT setting is copied from the processing object. A data list read back
            // through DataToParameter and rebuilt with CreateRuleBaseDataList therefore passes the
            // same setting values again.
            _MaxMatchPointCount = siftAlignmentProcessing.MaxMatchPointCount;
            _IsScaling = siftAlignmentProcessing.IsScaling;
            _ResizeSize = siftAlignmentProcessing.ResizeSize;
            _NFeatures = siftAlignmentProcessing.NFeatures;
            _NOctaveLayers = siftAlignmentProcessing.NOctaveLayers;
            _ContrastThreshold = siftAlignmentProcessing.ContrastThreshold;
            _EdgeThreshold = siftAlignmentProcessing.EdgeThreshold;
            _Sigma = siftAlignmentProcessing.Sigma;
        }
        #endregion
    }
}
