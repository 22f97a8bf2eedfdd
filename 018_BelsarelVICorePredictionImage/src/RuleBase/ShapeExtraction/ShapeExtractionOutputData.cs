using Belsarel.VI.Core.Data;
using Belsarel.VI.Core.Data.OpenCv;
using Belsarel.VI.Core.Prediction.Image.RuleBase;
using Belsarel.VI.Core.Prediction.Image.RuleBase.ShapeExtraction;
using System;
using System.Drawing;
using System.Linq;

namespace Belsarel.VI.Core.Prediction.Image.RuleBase.ShapeExtraction
{
    /// <summary>
    /// 형상 추출 룰 기반의 출력 데이터 구현체입니다.
    /// </summary>
    public class ShapeExtractionOutputData : IRuleBaseOutputData
    {
        /// <summary>
        /// RuleBaseType 필드
        /// </summary>
        private RuleBaseType rulebaseType;

        /// <summary>
        /// 입력 이미지 필드
        /// </summary>
        private IImage inputImage;

        /// <summary>
        /// 윤곽 집합 리스트 필드
        /// </summary>
        private ContourList contourList;

        /// <summary>
        /// 리소스의 해제 여부를 나타내는 값
        /// </summary>
        private bool disposed;

        /// <summary>
        /// RuleBaseType 속성.
        /// 룰 기반의 형식을 반환합니다.
        /// </summary>
        public RuleBaseType RuleBaseType => rulebaseType;

        /// <summary>
        /// ContourList 속성.
        /// 윤곽 집합 리스트를 반환합니다.
        /// </summary>
        public ContourList ContourList => contourList;

        /// <summary>
        /// InputImage 속성.
        /// 입력 이미지를 반환하거나 설정합니다.
        /// </summary>
        public IImage InputImage { get => inputImage; set => inputImage = value; }

        /// <summary>
        /// 클래스의 새 인스턴스를 초기화합니다.
        /// </summary>
        /// <param name="inputImage">입력 이미지</param>
        /// <param name="contourList">윤곽 집합 리스트</param>
        public ShapeExtractionOutputData(IImage inputImage, ContourList contourList)
        {
            // Fixed for this type; no setter can change it.
            this.rulebaseType = RuleBaseType.ShapeExtract;
            this.inputImage = inputImage;
            this.contourList = contourList;
        }

        /// <summary>
        /// 현재의 인스턴스를 스코어 맵으로 변환합니다.
        /// </summary>
        /// <param name="size">스코어 맵의 크기. 입력으로 들어온 이미지보다 작은 크기 또는 같은 크기를 입력해야 합니다.</param>
        /// <returns>스코어 맵으로 표현된 이미지</returns>
        public IImage ToScoreMap(Size size)
        {
            // One channel, every pixel zero, so only drawn contour pixels become nonzero.
            IImage result = OpenCvImage.CreateZeroedImage(size, 1);
            // Disabled contours are skipped; with none enabled the map stays all zero.
            foreach (IContour contour in ContourList.Contours.Where(a => a.IsEnabled))
            {
                contour.Draw(result, Color.White);
            }
            return result;
        }

        /// <summary>
        /// 이 인스턴스의 복제본인 새 개체를 만듭니다.
        /// </summary>
        /// <returns>복제본</returns>
        public IImageProcessingOutput Clone()
        {
            // The input image is passed on as the same reference, not copied; only the contour
            // list is cloned, so the copy and the original share one image.
            return new ShapeExtractionOutputData(inputImage, contourList.Clone());
        }
        #region IDisposable Support
        /// <summary>
        /// <see cref="T:Belsarel.VI.Core.Data.IImageProcessingOutput"></see>에서 사용하는 관리되지 않는 리소스를 해제하고 선택적으로 관리되는 리소스도 해제합니다.
        /// </summary>
        /// <param name="disposing">리소스 해제 시 관리되는 리소스도 해제할지의 여부</param>
        protected virtual void Dispose(bool disposing)
        {
            if (disposed)
            {
                return;
            }

            if (disposing)
            {
                // A null contour list from the constructor is tolerated here, and the input image
                // is never disposed by this class.
                contourList?.Dispose();
                // The flag is set only when disposing is true, so a call with false releases
                // nothing and a later Dispose() still frees the contour list.
                disposed = true;
            }
        }

        /// <summary>
        /// 기본 클래스에서 사용하는 관리되지 않는 리소스를 해제하고 선택적으로 관리되는 리소스도 해제합니다.
        /// </summary>
        public void Dispose()
        {
            //Call another virtual Dispose function. Pass True because managed resource must be disposed.
            Dispose(true);
            //GC now does not need to call finalizer because resources already has been deallocated.
            GC.SuppressFinalize(this);
        }
        #endregion
    }
}
