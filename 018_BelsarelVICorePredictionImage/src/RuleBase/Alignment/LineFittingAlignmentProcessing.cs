/*
 * Aligns an inspection box by comparing the tilt of the dominant straight edge in an image with a
 * tilt stored from a template image. At construction, the template file is binarised with the
 * configured threshold and inversion and optionally masked. The line fitted to its largest contour
 * gives the template slope and two key points. Process repeats the binarise, mask, largest-contour
 * and line-fit steps on the given image, records the line's endpoints in box coordinates, and
 * returns a new box whose angle is shifted by the slope difference. Process returns null until a
 * template slope exists, and the slope is not serialized.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;

using Belsarel.VI.Core.Data;
using Belsarel.VI.Core.Logging;

namespace Belsarel.VI.Core.Prediction.Image.RuleBase.Alignment
{
    /// <summary>
    /// アライメント処理クラス
    /// </summary>
    /// <remarks>線検出による角度算出機能</remarks>
    [Serializable]
    [DataContract]
    public class LineFittingAlignmentProcessing : IAlignmentProcessing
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

        /// <summary>
        /// 二値化閾値
        /// </summary>
        [DataMember(Name = "threshold")]
        public double Threshold
        {
            get => _Threshold;
            set => _Threshold = value;
        }
        private double _Threshold;  // ※JSON読み込み要

        /// <summary>
        /// 反転するかどうか
        /// </summary>
        [DataMember(Name = "isInverse")]
        public bool IsInverse
        {
            get => _IsInverse;
            set => _IsInverse = value;
        }
        private bool _IsInverse;  // ※JSON読み込み要

        /// <summary>
        /// テンプレートの傾き
        /// </summary>
        [IgnoreDataMember]
        public double? TemplateSlope
        {
            // Only CreateTemplate assigns this; while it is null, no template exists and Process
            // returns null.
            get => _TemplateSlope;
        }
        private double? _TemplateSlope; // ※JSONを参照しない

        #endregion

        #region コンストラクタ

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public LineFittingAlignmentProcessing(string templateImagePath, bool useTemplateMaskImage, string templateMaskImagePath, double threshold, bool isInverse)
        {
            // MaxMatchPointCount and IsScaling are not set here and keep their default values
            // unless they are supplied through deserialization.
            _UseTemplateMaskImage = useTemplateMaskImage;

            _Threshold = threshold;
            _IsInverse = isInverse;

            // Threshold and inversion are assigned before this call because CreateTemplate
            // binarises the template with them.
            CreateTemplate(templateImagePath, templateMaskImagePath);
        }

        #endregion

        #region 公開メソッド

        /// <summary>
        /// テンプレート作成
        /// </summary>
        /// <param name="templateImagePath"></param>
        /// <param name="templateMaskImagePath"></param>
        public void CreateTemplate(string templateImagePath, string templateMaskImagePath)
        {
            // A missing template file is not an error: the method returns, and any slope and key
            // points from an earlier call stay as they were.
            if (File.Exists(templateImagePath) == false)
            {
                return;
            }

            IList<Core.Data.IContour> contours = null;
            try
            {
                // 輪郭抽出 & 面積計算
                using var image = new Data.OpenCv.OpenCvImage(templateImagePath);
                // The template image is loaded as its own object from the file, converted and
                // thresholded in place, and disposed when the block ends.
                if (image.ChannelNum != 1)
                {
                    // グレースケール化
                    image.GrayscaledImage();
                }
                // 二値化
                image.Threshold(_Threshold, _IsInverse);
                // マスク画像
                if (UseTemplateMaskImage && File.Exists(templateMaskImagePath))
                {
                    using var maskImage = new Data.OpenCv.OpenCvImage(templateMaskImagePath);
                    // The mask is resized to the template's size so that the two match pixel for
                    // pixel. If the flag is false or the mask file is missing, masking is skipped
                    // without notice.
                    if (image.Width != maskImage.Width || image.Height != maskImage.Height)
                    {
                        // リサイズ
                        maskImage.Resize(image.Width, image.Height, ResizeMode.DownSampling);
                    }
                    maskImage.BitwiseNot();
                    image.FillMaskImage(maskImage, System.Drawing.Color.Black);
                }
                contours = image.CreateContours();

                // 面積計算
                foreach (var item in contours)
                {
                    item.CalculateArea();
                }
                // Max over the nullable areas ignores nulls and yields null when there are no
                // contours or none has an area, in which case the earlier template is left
                // unchanged.
                var maxArea = contours.Max((c) => c.Area);
                if (maxArea.HasValue == false)
                {
                    return;
                }

                // 線を傾きを算出
                var contour = contours.FirstOrDefault((c) => Equals(c.Area, maxArea));
                if (contour == null)
                {
                    return;
                }
                // When several contours share the largest area, the first in CreateContours order
                // is used. The slope and both endpoints are copied into plain values before the
                // finally block disposes every contour.
                contour.CalculateLineSlope();

                // テンプレート傾き
                _TemplateSlope = contour.LineSlope.Slope;
                // テンプレートキーポイント
                TemplateKeyPoints = new List<Core.Data.PointD>()
                {
                    new Core.Data.PointD(contour.LineSlope.Point0.X, contour.LineSlope.Point0.Y),
                    new Core.Data.PointD(contour.LineSlope.Point1.X, contour.LineSlope.Point1.Y),
                };
            }
            catch (Exception ex)
            {
                // Log
                LogManager.Logger.Error("Failed to CreateTemplate", ex);
                // Errors are logged and rethrown. The finally block disposes the contours on every
                // path, including the early returns above.
                throw;
            }
            finally
            {
                // IDisposable
                if (contours != null)
                {
                    foreach (var contour in contours)
                    {
                        contour?.Dispose();
                    }
                }
            }
        }

        /// <summary>
        /// アライメント処理
        /// </summary>
        /// <param name="image">対象画像 ※基礎設計ではnull時はImageGrabberから取得。今回は必ず画像を渡す前提</param>
        /// <param name="boundingBox">探索範囲</param>
        /// <param name="maskImage">マスク画像 ※基礎設計では maskType から取得。今回は必ずマスク画像を渡す前提</param>
        /// <returns>アライメント後検査枠位置・角度</returns>
        public IBoundingBox Process(IImage image, IBoundingBox boundingBox, IImage maskImage = null)
        {
            if (image == null)
            {
                throw new ArgumentNullException(nameof(image));
            }
            if (boundingBox == null)
            {
                throw new ArgumentNullException(nameof(boundingBox));
            }

            // テンプレートがない場合
            if (TemplateSlope.HasValue == false)
            {
                // Without a template slope there is nothing to compare against, so null is
                // returned rather than an unchanged box.
                return null;
            }

            IList<Core.Data.IContour> contours = null;
            // poolImage always receives a new image derived from the input, so the caller's image
            // is never binarised in place; this working copy is disposed in finally.
            IImage poolImage = null;
            try
            {
                // 輪郭抽出 & 面積計算
                if (image.ChannelNum != 1)
                {
                    // グレースケール化
                    poolImage = image.CreateGrayscaledImage();
                    // 二値化
                    poolImage.Threshold(_Threshold, _IsInverse);
                }
                else
                {
                    // 二値化
                    poolImage = image.CreateThresholdedImage(_Threshold, _IsInverse);
                }
                // マスク画像
                if (maskImage != null)
                {
                    // Unlike in CreateTemplate, the mask is not resized here, so it is used at
                    // whatever size the caller passes. The inverted copy is disposed right after
                    // the fill.
                    using var reversedMaskImage = maskImage.CreateBitwiseNotImage();
                    poolImage.FillMaskImage(reversedMaskImage, System.Drawing.Color.Black);
                }
                contours = poolImage.CreateContours();

                // 面積計算
                foreach (var item in contours)
                {
                    item.CalculateArea();
                }
                // As in CreateTemplate, a null maximum means there is no usable contour, and null
                // is returned. MatchPoints then keeps the values from the previous successful
                // call.
                var maxArea = contours.Max((c) => c.Area);
                if (maxArea.HasValue == false)
                {
                    return null;
                }

                // 線を傾きを算出
                var contour = contours.FirstOrDefault((c) => Equals(c.Area, maxArea));
                if (contour == null)
                {
                    return null;
                }
                // MatchPoints is replaced only on this successful path. The endpoints are relative
                // to the passed image, and adding the box's X and Y places them in the coordinate
                // frame the box itself uses.
                contour.CalculateLineSlope();

                // 傾きの回転角度を算出 ※誤判定防止のため -90 ～ 90 の範囲とする
                var actualSlope = contour.LineSlope.Slope;

                // マッチング結果 : キーポイント
                MatchPoints = new List<Core.Data.PointD>()
                {
                    // ※左上を起点として座標返却
                    new Core.Data.PointD(contour.LineSlope.Point0.X + boundingBox.X, contour.LineSlope.Point0.Y + boundingBox.Y),
                    new Core.Data.PointD(contour.LineSlope.Point1.X + boundingBox.X, contour.LineSlope.Point1.Y + boundingBox.Y),
                };

                // 返却用の検査枠
                var rotatedRect = boundingBox.Rect; // 変更はしない

                // 検査枠角度 = テンプレート角度 - 検査対象角度
                var refTemplateSlope = TemplateSlope.Value;
                // A difference below 0 or at 180 and above is shifted once by 180, since a line's
                // tilt repeats every 180; e.g. an actual slope of 40 against a template of 30
                // gives 10, which passes every check unchanged.
                var rotation = actualSlope - refTemplateSlope;
                if (rotation < 0)
                {
                    rotation += 180;
                }
                else if (rotation >= 180)
                {
                    rotation += -180;
                }
                if (rotation > 90)
                {
                    rotation += 180;
                }
                // The result is a new box with the input's Rect and the rotation added to the
                // input angle; the passed boundingBox itself is not modified.
                var retBoundingBox = new Core.Data.BoundingBox()
                {
                    Rect = rotatedRect,
                    Angle = boundingBox.Angle + rotation,
                };
                return retBoundingBox;
            }
            catch (Exception ex)
            {
                // Log
                LogManager.Logger.Error("Failed to Process", ex);
                // Errors are logged and rethrown. The finally block disposes the working image and
                // every contour on all paths, including the null returns.
                throw;
            }
            finally
            {
                // IDisposable
                if (poolImage != null)
                {
                    poolImage.Dispose();
                }
                if (contours != null)
                {
                    foreach (var contour in contours)
                    {
                        contour?.Dispose();
                    }
                }
            }
        }

        #endregion

        #region 非公開メソッド

        private bool _DisposedValue = false;
        /// <summary>
        /// The class owns no disposable resources, so Dispose only sets the flag, and repeated
        /// calls do nothing further.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (_DisposedValue)
            {
                return;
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
