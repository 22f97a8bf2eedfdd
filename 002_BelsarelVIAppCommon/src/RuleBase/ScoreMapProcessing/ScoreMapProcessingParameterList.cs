/*
 * Holds an ordered list of score-map processing step parameters and converts between that
 * serializable form and the runtime data form in both directions. CreateRuleBaseDataList walks the
 * parameters in order. For each recognised parameter type it builds the matching processing object
 * from the parameter's settings and wraps it, with a method tag and the step's Number, in a
 * ScoreMapProcessingData. DataToParameter walks a data list and rebuilds one parameter per
 * processing object. The KnownType attributes name the parameter subclasses that a data contract
 * serializer must accept when this list is read back.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

using Belsarel.VI.Core.Prediction.Image.RuleBase;
using Belsarel.VI.Core.Prediction.Image.RuleBase.ScoreMapProcessing;
using Belsarel.VI.Core.Serialization;

namespace Belsarel.VI.App.Common.RuleBase.ScoreMapProcessing
{
	/// <summary>
	/// スコアマップ処理のパラメータリストです。
	/// </summary>
	[Serializable]
	[DataContract]
	[KnownType(typeof(ScoreMapProcessingParameter))]
	[KnownType(typeof(InputScoreMapProcessingParameter))]
	[KnownType(typeof(GaussianScoreMapProcessingParameter))]
	[KnownType(typeof(MedianScoreMapProcessingParameter))]
	[KnownType(typeof(MeanScoreMapProcessingParameter))]
	[KnownType(typeof(BilateralScoreMapProcessingParameter))]
	[KnownType(typeof(SobelScoreMapProcessingParameter))]
	[KnownType(typeof(LaplacianScoreMapProcessingParameter))]
	[KnownType(typeof(PrewittScoreMapProcessingParameter))]
	[KnownType(typeof(DilateScoreMapProcessingParameter))]
	[KnownType(typeof(ErodeScoreMapProcessingParameter))]
	[KnownType(typeof(OpeningScoreMapProcessingParameter))]
	[KnownType(typeof(ClosingScoreMapProcessingParameter))]
	[KnownType(typeof(BinarizationScoreMapProcessingParameter))]
	[KnownType(typeof(BinarizationAdaptiveScoreMapProcessingParameter))]
	[KnownType(typeof(WaterShedScoreMapProcessingParameter))]
	[KnownType(typeof(BlobScoreMapProcessingParameter))]
	[KnownType(typeof(FillScoreMapProcessingParameter))]
	[KnownType(typeof(ResizeScoreMapProcessingParameter))]
	public class ScoreMapProcessingParameterList : RuleBaseParameterList
	{
		#region Constructors

		/// <summary>
		/// 新しいインスタンスを生成します。
		/// </summary>
		/// <param name="scoreMapProcessingParameters">スコアマップ処理パラメータのリスト</param>
		public ScoreMapProcessingParameterList(IReadOnlyList<ScoreMapProcessingParameter> scoreMapProcessingParameters)
			: base(RuleBaseType.ScoreMapProcessing, scoreMapProcessingParameters)
		{
		}

		#endregion

		#region Methods

		/// <summary>
		/// Builds a fresh data list on each call by pattern matching each parameter's runtime type;
		/// the taskData argument is not read here. Entries are added in the parameter order, so
		/// parameters Input, Gaussian, Binarization yield three data entries in that same order,
		/// each carrying its own Number. A parameter whose type matches no case adds nothing, so
		/// the result can be shorter than RuleBaseParameters.
		/// </summary>
		public override IRuleBaseDataList CreateRuleBaseDataList(TaskData taskData)
		{
			var result = new ScoreMapProcessingDataList();

			foreach (var parameter in RuleBaseParameters)
			{
				// Each case binds parameterImpl only within its own section, which is why the same
				// name can be reused in every case.
				switch (parameter)
				{
					// The input step gets a null processing object, and DataToParameter relies on
					// that null to recognise the input step when converting back.
					case InputScoreMapProcessingParameter parameterImpl:
						// データを作成します。
						var dataInput = new ScoreMapProcessingData(ScoreMapProcessingMethod.Input, null, parameterImpl.Number);
						result.Add(dataInput);
						break;
					case GaussianScoreMapProcessingParameter parameterImpl:
						// 処理を作成します。
						var processingGaussian = new GaussianScoreMapProcessing(parameterImpl.KernelSize, parameterImpl.Sigma);

						// データを作成します。
						var dataGaussian = new ScoreMapProcessingData(ScoreMapProcessingMethod.Gaussian, processingGaussian, parameterImpl.Number);
						result.Add(dataGaussian);
						break;
					case MedianScoreMapProcessingParameter parameterImpl:
						// 処理を作成します。
						var processingMedian = new MedianScoreMapProcessing(parameterImpl.KernelSize);

						// データを作成します。
						var dataMedian = new ScoreMapProcessingData(ScoreMapProcessingMethod.Median, processingMedian, parameterImpl.Number);
						result.Add(dataMedian);
						break;
					case MeanScoreMapProcessingParameter parameterImpl:
						// 処理を作成します。
						var processingMean = new MeanScoreMapProcessing(parameterImpl.KernelSize);

						// データを作成します。
						var dataMean = new ScoreMapProcessingData(ScoreMapProcessingMethod.Mean, processingMean, parameterImpl.Number);
						result.Add(dataMean);
						break;
					case BilateralScoreMapProcessingParameter parameterImpl:
						// 処理を作成します。
						var processingBilateral = new BilateralScoreMapProcessing(parameterImpl.D, parameterImpl.SigmaSpace, parameterImpl.SigmaColor);

						// データを作成します。
						var dataBilateral = new ScoreMapProcessingData(ScoreMapProcessingMethod.Bilateral, processingBilateral, parameterImpl.Number);
						result.Add(dataBilateral);
						break;
					case SobelScoreMapProcessingParameter parameterImpl:
						// 処理を作成します。
						var processingSobel = new SobelScoreMapProcessing(parameterImpl.XOrder, parameterImpl.YOrder, parameterImpl.KernelSize);

						// データを作成します。
						var dataSobel = new ScoreMapProcessingData(ScoreMapProcessingMethod.Sobel, processingSobel, parameterImpl.Number);
						result.Add(dataSobel);
						break;
					case LaplacianScoreMapProcessingParameter parameterImpl:
						// 処理を作成します。
						var processingLaplacian = new LaplacianScoreMapProcessing(parameterImpl.KernelSize);

						// データを作成します。
						var dataLaplacian = new ScoreMapProcessingData(ScoreMapProcessingMethod.Laplacian, processingLaplacian, parameterImpl.Number);
						result.Add(dataLaplacian);
						break;
					// Prewitt takes no settings, so only the method tag and Number carry
					// information for this step.
					case PrewittScoreMapProcessingParameter parameterImpl:
						// 処理を作成します。
						var processingPrewitt = new PrewittScoreMapProcessing();

						// データを作成します。
						var dataPrewitt = new ScoreMapProcessingData(ScoreMapProcessingMethod.Prewitt, processingPrewitt, parameterImpl.Number);
						result.Add(dataPrewitt);
						break;
					// When IsSeparateKernels is true, KernelSizeX and KernelSizeY are passed and
					// KernelSize is not read. Otherwise the single KernelSize is passed and the X
					// and Y values are not read. Erode, Opening and Closing below make the same
					// choice.
					case DilateScoreMapProcessingParameter parameterImpl:
						// 処理を作成します。
						var processingDilate = parameterImpl.IsSeparateKernels ?
							new DilateScoreMapProcessing(parameterImpl.KernelSizeX, parameterImpl.KernelSizeY, parameterImpl.KernelShape) :
							new DilateScoreMapProcessing(parameterImpl.KernelSize, parameterImpl.KernelShape);

						// データを作成します。
						var dataDilate = new ScoreMapProcessingData(ScoreMapProcessingMethod.Dilate, processingDilate, parameterImpl.Number);
						result.Add(dataDilate);
						break;
					case ErodeScoreMapProcessingParameter parameterImpl:
						// 処理を作成します。
						var processingErode = parameterImpl.IsSeparateKernels ?
							new ErodeScoreMapProcessing(parameterImpl.KernelSizeX, parameterImpl.KernelSizeY, parameterImpl.KernelShape) :
							new ErodeScoreMapProcessing(parameterImpl.KernelSize, parameterImpl.KernelShape);

						// データを作成します。
						var dataErode = new ScoreMapProcessingData(ScoreMapProcessingMethod.Erode, processingErode, parameterImpl.Number);
						result.Add(dataErode);
						break;
					case OpeningScoreMapProcessingParameter parameterImpl:
						// 処理を作成します。
						var processingOpening = parameterImpl.IsSeparateKernels ?
							new OpeningScoreMapProcessing(parameterImpl.KernelSizeX, parameterImpl.KernelSizeY, parameterImpl.KernelShape) :
							new OpeningScoreMapProcessing(parameterImpl.KernelSize, parameterImpl.KernelShape);

						// データを作成します。
						var dataOpening = new ScoreMapProcessingData(ScoreMapProcessingMethod.Opening, processingOpening, parameterImpl.Number);
						result.Add(dataOpening);
						break;
					case ClosingScoreMapProcessingParameter parameterImpl:
						// 処理を作成します。
						var processingClosing = parameterImpl.IsSeparateKernels ?
							new ClosingScoreMapProcessing(parameterImpl.KernelSizeX, parameterImpl.KernelSizeY, parameterImpl.KernelShape) :
							new ClosingScoreMapProcessing(parameterImpl.KernelSize, parameterImpl.KernelShape);

						// データを作成します。
						var dataClosing = new ScoreMapProcessingData(ScoreMapProcessingMethod.Closing, processingClosing, parameterImpl.Number);
						result.Add(dataClosing);
						break;
					// Threshold, Inverse and IsAutoThreshold are all passed as they stand. This
					// method does not choose between the fixed threshold and the automatic one.
					case BinarizationScoreMapProcessingParameter parameterImpl:
						// 処理を作成します。
						var processingBinarization = new BinarizationScoreMapProcessing(parameterImpl.Threshold, parameterImpl.Inverse, parameterImpl.IsAutoThreshold);

						// データを作成します。
						var dataBinarization = new ScoreMapProcessingData(ScoreMapProcessingMethod.Binarization, processingBinarization, parameterImpl.Number);
						result.Add(dataBinarization);
						break;
					// BlockSize and C are passed unchanged together with the threshold type and
					// the inverse flag.
					case BinarizationAdaptiveScoreMapProcessingParameter parameterImpl:
						// 処理を作成します。
						var processingBinarizationAdaptive = new BinarizationAdaptiveScoreMapProcessing(parameterImpl.AdaptiveThresholdType, parameterImpl.Inverse, parameterImpl.BlockSize, parameterImpl.C);

						// データを作成します。
						var dataBinarizationAdaptive = new ScoreMapProcessingData(ScoreMapProcessingMethod.BinarizationAdaptive, processingBinarizationAdaptive, parameterImpl.Number);
						result.Add(dataBinarizationAdaptive);
						break;
					case WaterShedScoreMapProcessingParameter parameterImpl:
						// 処理を作成します。
						var processingWaterShed = new WaterShedScoreMapProcessing(parameterImpl.UpperThreshold, parameterImpl.LowerThreshold);

						// データを作成します。
						var dataWaterShed = new ScoreMapProcessingData(ScoreMapProcessingMethod.WaterShed, processingWaterShed, parameterImpl.Number);
						result.Add(dataWaterShed);
						break;
					// All nine size and area bounds are passed whatever IsSeparatelySize holds.
					// This method does not choose between the combined values and the per-axis
					// values.
					case BlobScoreMapProcessingParameter parameterImpl:
						// 処理を作成します。
						var processingBlob = new BlobScoreMapProcessing(
							parameterImpl.IsSeparatelySize,
							parameterImpl.MinSize,
							parameterImpl.MaxSize,
							parameterImpl.MinSizeX,
							parameterImpl.MaxSizeX,
							parameterImpl.MinSizeY,
							parameterImpl.MaxSizeY,
							parameterImpl.MinArea,
							parameterImpl.MaxArea);

						// データを作成します。
						var dataBlob = new ScoreMapProcessingData(ScoreMapProcessingMethod.Blob, processingBlob, parameterImpl.Number);
						result.Add(dataBlob);
						break;
					case FillScoreMapProcessingParameter parameterImpl:
						// 処理を作成します。
						var processingFill = new FillScoreMapProcessing(parameterImpl.MinArea, parameterImpl.MaxArea);

						// データを作成します。
						var dataFill = new ScoreMapProcessingData(ScoreMapProcessingMethod.Fill, processingFill, parameterImpl.Number);
						result.Add(dataFill);
						break;
					case ResizeScoreMapProcessingParameter parameterImpl:
						// 処理を作成します。
						var processingResize = new ResizeScoreMapProcessing(parameterImpl.ResizeSize, parameterImpl.ResizeMode);

						// データを作成します。
						var dataResize = new ScoreMapProcessingData(ScoreMapProcessingMethod.Resize, processingResize, parameterImpl.Number);
						result.Add(dataResize);
						break;
				}
			}

			// An empty parameter list yields an empty data list, not null.
			return result;
		}

		#endregion

		#region Functions

		/// <summary>
		/// 指定されたデータリストをパラメータリストに変換します。
		/// </summary>
		/// <param name="scoreMapProcessingDataList">変換するデータリスト</param>
		/// <returns>変換されたパラメータリスト</returns>
		public static ScoreMapProcessingParameterList DataToParameter(ScoreMapProcessingDataList scoreMapProcessingDataList)
		{
			// Rejects a null argument before RuleBaseDatas is read.
			if (scoreMapProcessingDataList == null)
			{
				throw new ArgumentNullException(nameof(scoreMapProcessingDataList));
			}

			var parameters = new List<ScoreMapProcessingParameter>();
			// Entries are visited in order, so the rebuilt parameter list keeps the step sequence
			// of the data list.
			foreach (var data in scoreMapProcessingDataList.RuleBaseDatas)
			{
				switch (data)
				{
					// Entries that are not ScoreMapProcessingData match no case and are skipped
					// without error.
					case ScoreMapProcessingData dataImpl:
						switch (dataImpl.ScoreMapProcessing)
						{
							// Type patterns never match null, so this case is the only one that
							// catches the input step, which CreateRuleBaseDataList stores with a
							// null processing object. The input parameter is created with its
							// parameterless constructor, so dataImpl.Number is not passed to it.
							case null:
								parameters.Add(new InputScoreMapProcessingParameter());
								break;
							// Each case from here on gives the parameter constructor the step's
							// Number and its processing object. This is the reverse of the
							// matching case in CreateRuleBaseDataList.
							case GaussianScoreMapProcessing processingGaussian:
								parameters.Add(new GaussianScoreMapProcessingParameter(dataImpl.Number, processingGaussian));
								break;
							case MedianScoreMapProcessing processingMedian:
								parameters.Add(new MedianScoreMapProcessingParameter(dataImpl.Number, processingMedian));
								break;
							case MeanScoreMapProcessing processingMean:
								parameters.Add(new MeanScoreMapProcessingParameter(dataImpl.Number, processingMean));
								break;
							case BilateralScoreMapProcessing processingBilateral:
								parameters.Add(new BilateralScoreMapProcessingParameter(dataImpl.Number, processingBilateral));
								break;
							case SobelScoreMapProcessing processingSobel:
								parameters.Add(new SobelScoreMapProcessingParameter(dataImpl.Number, processingSobel));
								break;
							case LaplacianScoreMapProcessing processingLaplacian:
								parameters.Add(new LaplacianScoreMapProcessingParameter(dataImpl.Number, processingLaplacian));
								break;
							// Prewitt's parameter is built from Number alone, which matches the
							// settings-free PrewittScoreMapProcessing created in
							// CreateRuleBaseDataList.
							case PrewittScoreMapProcessing processingPrewitt:
								parameters.Add(new PrewittScoreMapProcessingParameter(dataImpl.Number));
								break;
							// The morphology cases hand over the whole processing object. Whether
							// it was made with one kernel size or with separate X and Y sizes is
							// not checked here.
							case DilateScoreMapProcessing processingDilate:
								parameters.Add(new DilateScoreMapProcessingParameter(dataImpl.Number, processingDilate));
								break;
							case ErodeScoreMapProcessing processingErode:
								parameters.Add(new ErodeScoreMapProcessingParameter(dataImpl.Number, processingErode));
								break;
							case OpeningScoreMapProcessing processingOpening:
								parameters.Add(new OpeningScoreMapProcessingParameter(dataImpl.Number, processingOpening));
								break;
							case ClosingScoreMapProcessing processingClosing:
								parameters.Add(new ClosingScoreMapProcessingParameter(dataImpl.Number, processingClosing));
								break;
							case BinarizationScoreMapProcessing processingBinarization:
								parameters.Add(new BinarizationScoreMapProcessingParameter(dataImpl.Number, processingBinarization));
								break;
							case BinarizationAdaptiveScoreMapProcessing processingBinarizationAdaptive:
								parameters.Add(new BinarizationAdaptiveScoreMapProcessingParameter(dataImpl.Number, processingBinarizationAdaptive));
								break;
							case WaterShedScoreMapProcessing processingWaterShed:
								parameters.Add(new WaterShedScoreMapProcessingParameter(dataImpl.Number, processingWaterShed));
								break;
							case BlobScoreMapProcessing processingBlob:
								parameters.Add(new BlobScoreMapProcessingParameter(dataImpl.Number, processingBlob));
								break;
							case FillScoreMapProcessing processingFill:
								parameters.Add(new FillScoreMapProcessingParameter(dataImpl.Number, processingFill));
								break;
							// A processing object of a type not listed in this switch adds no
							// parameter, so the rebuilt list can be shorter than the data list.
							case ResizeScoreMapProcessing processingResize:
								parameters.Add(new ResizeScoreMapProcessingParameter(dataImpl.Number, processingResize));
								break;
						}
						break;
				}
			}

			// The rebuilt parameters are wrapped in a new list of the same class, ready for
			// CreateRuleBaseDataList or serialization. A data list with no matching entries gives
			// an empty parameter list rather than null.
			return new ScoreMapProcessingParameterList(parameters);
		}

		#endregion
	}
}
