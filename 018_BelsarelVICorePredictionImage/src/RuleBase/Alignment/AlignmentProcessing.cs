/*
 * Base class for alignment steps whose settings are read through DataContract under the JSON names
 * given on each property. Template features, template key points and match results are excluded
 * from serialization and must be built at run time. Derived classes supply Process and
 * CreateTemplate. The base adds a helper that shrinks an input image by the configured factor, and
 * it owns the template feature descriptor, which is disposed when the descriptor is replaced, when
 * Release runs and when the object is disposed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;

using Belsarel.VI.Core.Data;

namespace Belsarel.VI.Core.Prediction.Image.RuleBase.Alignment
{
    /// <summary>
    /// アライメント処理抽象クラス
    /// </summary>
    [Serializable]
    [DataContract]
    public abstract class AlignmentProcessing : IAlignmentProcessing
    {
        #region プロパティ

        /// <summary>
        /// テンプレートのマスク画像を使用する
        /// </summary>
        [DataMember(Name = "useTemplateMaskImage")]
        public bool UseTemplateMaskImage
        {
            get => _UseTemplateMaskImage;
            set => _UseTemplateMaskImage = value;
        }
        private bool _UseTemplateMaskImage;  // ※JSON読み込み要

        /// <summary>
        /// マッチング点数最大値
        /// </summary>
        [DataMember(Name = "maxMatchPointCount")]
        public int MaxMatchPointCount
        {
            get => _MaxMatchPointCount;
            private set => _MaxMatchPointCount = value;
        }
        private int _MaxMatchPointCount;  // ※JSON読み込み要

        /// <summary>
        /// スケール調整を行うフラグ
        /// </summary>
        [DataMember(Name = "isScaling")]
        public bool IsScaling
        {
            get => _IsScaling;
            protected set => _IsScaling = value;
        }
        private bool _IsScaling;  // ※JSON読み込み要
        
        /// <summary>
        /// Optional shrink factor read from JSON under resizeSize; when it is null,
        /// CreateResizeImage returns an unscaled copy instead.
        /// </summary>
        [DataMember(Name = "resizeSize")]
        public int? ResizeSize
        {
            get => _ResizeSize;
            protected set => _ResizeSize = value;
        }
        private int? _ResizeSize;  // ※JSON読み込み要

        /// <summary>
        /// テンプレート - 特徴量
        /// </summary>
        [IgnoreDataMember]
        public IFeatureDescriptor TemplateFeatureDescriptor
        {
            get => _TemplateFeatureDescriptor;
            // The previous descriptor is disposed before the new one is stored, so assigning the
            // instance already held would leave a disposed descriptor in place; whatever is
            // assigned here becomes this object's to dispose.
            protected set { _TemplateFeatureDescriptor?.Dispose(); _TemplateFeatureDescriptor = value; }
        }
        private IFeatureDescriptor _TemplateFeatureDescriptor; // ※JSONを参照しない

        /// <summary>
        /// テンプレート - キーポイント
        /// </summary>
        [IgnoreDataMember]
        public IReadOnlyCollection<PointD> TemplateKeyPoints
        {
            get => _TemplateKeyPoints;
            protected set => _TemplateKeyPoints = value;
        }
        private IReadOnlyCollection<Core.Data.PointD> _TemplateKeyPoints; // ※JSONを参照しない

        /// <summary>
        /// アライメント結果 : マッチング点座標群
        /// </summary>
        [IgnoreDataMember]
        public IReadOnlyCollection<PointD> MatchPoints
        {
            get => _MatchPoints;
            protected set => _MatchPoints = value;
        }
        private IReadOnlyCollection<Core.Data.PointD> _MatchPoints; // ※JSONを参照しない

        #endregion

        #region コンストラクタ

        /// <summary>
        /// コンストラクタ
        /// </summary>
        protected AlignmentProcessing(bool useTemplateMaskImage, int maxMatchPointCount, bool isScaling, int? resizeSize)
        {
            _UseTemplateMaskImage = useTemplateMaskImage;
            _MaxMatchPointCount = maxMatchPointCount;
            _IsScaling = isScaling;
            _ResizeSize = resizeSize;
        }

        #endregion

        #region 公開メソッド

        /// <summary>
        /// アライメント処理
        /// </summary>
        /// <param name="image">対象画像 ※基礎設計ではnull時はImageGrabberから取得。今回は必ず画像を渡す前提</param>
        /// <param name="boundingBox">探索範囲</param>
        /// <param name="maskImage">マスク画像 ※基礎設計では maskType から取得。今回は必ずマスク画像を渡す前提</param>
        /// <returns>アライメント後検査枠位置・角度</returns>
        public abstract IBoundingBox Process(IImage image, IBoundingBox boundingBox, IImage maskImage = null);

        /// <summary>
        /// テンプレート作成
        /// </summary>
        /// <param name="templateImagePath"></param>
        /// <param name="templateMaskImagePath"></param>
        public abstract void CreateTemplate(string templateImagePath, string templateMaskImagePath);

        /// <summary>
        /// リサイズ画像を作成
        /// </summary>
        /// <param name="image"></param>
        /// <returns></returns>
        /// <exception cref="ArgumentNullException"></exception>
        protected IImage CreateResizeImage(IImage image)
        {
            if (image == null)
            {
                throw new ArgumentNullException(nameof(image));
            }

            // リサイズの設定が無い場合 : 入力画像を返す
            if (_ResizeSize.HasValue == false)
            {
                // A copy is returned rather than the input itself, so in both branches the caller
                // owns the result and must dispose it.
                return image.Clone();
            }

            // リサイズ : 縮小率や axis はメリットを見つけるまでは固定
            var resizeRatio = 1d / _ResizeSize.Value;
            // Each side is divided by ResizeSize, truncated, and held to at least 1 pixel; e.g.
            // 1000×750 with ResizeSize 4 gives 250×187, and a 3-pixel side with ResizeSize 4 gives
            // 0.75, truncated to 0, raised to 1.
            var width = Math.Max((int)(image.Width * resizeRatio), 1);
            var height = Math.Max((int)(image.Height * resizeRatio), 1);
            return image.CreateResizedImage(width, height, ResizeMode.DownSampling);
        }

        /// <summary>
        /// Disposes the template descriptor and clears the field, so a second call or a later
        /// setter call does not dispose the same descriptor again.
        /// </summary>
        protected void Release()
        {
            // IDisposable : TemplateFeatureDescriptor
            _TemplateFeatureDescriptor?.Dispose(); _TemplateFeatureDescriptor = null;
        }

        #endregion

        #region 非公開メソッド

        private bool _DisposedValue = false;
        /// <summary>
        /// The _DisposedValue flag makes repeated calls release only once, and the descriptor is
        /// released only when disposing is true.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (_DisposedValue)
            {
                return;
            }

            if (disposing)
            {
                Release();
            }

            _DisposedValue = true;
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        #endregion
    }
}
