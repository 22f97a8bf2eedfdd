/*
 * Converts between two forms of an image-processing pipeline: a serializable list of per-step
 * parameter objects, and an ImageProcessingDataList of runnable steps. CreateRuleBaseDataList
 * walks the stored parameters in order and builds one ImageProcessingData per recognised type,
 * pairing an ImageProcessingMethod value with a configured processing object and the step's
 * Number. DataToParameter goes the other way, building a parameter from each processing object and
 * wrapping the result in a new list. The two switches and the KnownType attributes name the same
 * set of step types, so a new step type needs an entry in all three places to survive a round
 * trip.
 */
using System.Runtime.Serialization;
using Belsarel.VI.Core.Data;
using Belsarel.VI.Core.Prediction.Image.RuleBase;
using Belsarel.VI.Core.Prediction.Image.RuleBase.ImageProcessing;

namespace Belsarel.VI.App.Common.RuleBase.ImageProcessing;

/// <summary>
/// The KnownType attributes let the data-contract serializer write and read the concrete parameter
/// subclasses held in the base-typed parameter collection; a subclass left off this list cannot be
/// deserialized from the collection.
/// </summary>
[Serializable]
[DataContract]
[KnownType(typeof(ImageProcessingParameter))]
[KnownType(typeof(InputImageProcessingParameter))]
[KnownType(typeof(GaussianImageProcessingParameter))]
[KnownType(typeof(MedianImageProcessingParameter))]
[KnownType(typeof(MeanImageProcessingParameter))]
[KnownType(typeof(BilateralImageProcessingParameter))]
[KnownType(typeof(SharpnessImageProcessingParameter))]
[KnownType(typeof(ContrastSmoothingImageProcessingParameter))]
[KnownType(typeof(BinarizationImageProcessingParameter))]
[KnownType(typeof(BinarizationAdaptiveImageProcessingParameter))]
[KnownType(typeof(ResizeImageProcessingParameter))]
[KnownType(typeof(GrayscaleImageProcessingParameter))]
[KnownType(typeof(GammaImageProcessingParameter))]
[KnownType(typeof(SobelImageProcessingParameter))]
[KnownType(typeof(LaplacianImageProcessingParameter))]
[KnownType(typeof(PrewittImageProcessingParameter))]
[KnownType(typeof(DilateImageProcessingParameter))]
[KnownType(typeof(ErodeImageProcessingParameter))]
[KnownType(typeof(OpeningImageProcessingParameter))]
[KnownType(typeof(ClosingImageProcessingParameter))]
[KnownType(typeof(BlobImageProcessingParameter))]
[KnownType(typeof(FillImageProcessingParameter))]
[KnownType(typeof(BrightnessAndContrastImageProcessingParameter))]
[KnownType(typeof(ToneCurveImageProcessingParameter))]
public class ImageProcessingParameterList : RuleBaseParameterList
{
	/// <summary>
	/// Tags the list as RuleBaseType.ImageProcessing in the base class and hands it the parameters
	/// in pipeline order; that order is the order CreateRuleBaseDataList later emits steps in.
	/// </summary>
	public ImageProcessingParameterList(IReadOnlyList<ImageProcessingParameter> imageProcessingParameters) : base(
		RuleBaseType.ImageProcessing, imageProcessingParameters)
	{
	}

	/// <summary>
	/// Produces one data entry per recognised parameter, in the same order as RuleBaseParameters,
	/// and returns it as IRuleBaseDataList; the result is built only from the stored parameters.
	/// </summary>
	public override IRuleBaseDataList CreateRuleBaseDataList(TaskData taskData)
	{
		// A new list is filled on every call, so each call returns independent data objects rather
		// than shared ones.
		ImageProcessingDataList ruleBaseDataList = new();
		// Each case below matches on the parameter's runtime type; a parameter whose type has no
		// case adds no entry, so the output can be shorter than the input.
		foreach (IRuleBaseParameter ruleBaseParameter in RuleBaseParameters)
		{
			switch (ruleBaseParameter)
			{
				// The input step carries no processing object: null is stored in its place, and
				// DataToParameter relies on exactly that null to recognise an input step on the
				// way back.
				case InputImageProcessingParameter:
					ImageProcessingData inputData = new(ImageProcessingMethod.Input, null, ruleBaseParameter.Number);
					ruleBaseDataList.Add(inputData);
					break;
				case GaussianImageProcessingParameter gaussianParameter:
					// Each step copies its settings from the parameter into a new processing
					// object at this moment, so later edits to the parameter do not reach data
					// already created.
					ImageProcessingData gaussianData = new(ImageProcessingMethod.Gaussian, new GaussianImageProcessing(gaussianParameter.KernelSize, gaussianParameter.Sigma), gaussianParameter.Number);
					ruleBaseDataList.Add(gaussianData);
					break;
				case MedianImageProcessingParameter medianParameter:
					ImageProcessingData medianData = new(ImageProcessingMethod.Median, new MedianImageProcessing(medianParameter.KernelSize), medianParameter.Number);
					ruleBaseDataList.Add(medianData);
					break;
				case MeanImageProcessingParameter meanParameter:
					ImageProcessingData meanData = new(ImageProcessingMethod.Mean, new MeanImageProcessing(meanParameter.KernelSize), meanParameter.Number);
					ruleBaseDataList.Add(meanData);
					break;
				case BilateralImageProcessingParameter bilateralParameter:
					ImageProcessingData bilateralData = new(ImageProcessingMethod.Bilateral, new BilateralImageProcessing(bilateralParameter.D, bilateralParameter.SigmaSpace, bilateralParameter.SigmaColor), bilateralParameter.Number);
					ruleBaseDataList.Add(bilateralData);
					break;
				case SharpnessImageProcessingParameter sharpnessParameter:
					ImageProcessingData sharpnessData = new(ImageProcessingMethod.Sharpness, new SharpnessImageProcessing(sharpnessParameter.K), sharpnessParameter.Number);
					ruleBaseDataList.Add(sharpnessData);
					break;
				case ContrastSmoothingImageProcessingParameter contrastSmoothingParameter:
					// Contrast smoothing has no settings of its own; only its Number is carried
					// over from the parameter.
					ImageProcessingData contrastSmoothingData = new(ImageProcessingMethod.ContrastSmoothing, new ContrastSmoothingImageProcessing(), contrastSmoothingParameter.Number);
					ruleBaseDataList.Add(contrastSmoothingData);
					break;
				case BinarizationImageProcessingParameter binarizationParameter:
					// Threshold, Inverse and IsAutoThreshold are all passed through; how an
					// automatic threshold interacts with the fixed one is decided inside
					// BinarizationImageProcessing.
					ImageProcessingData binarizationData = new(ImageProcessingMethod.Binarization, new BinarizationImageProcessing(binarizationParameter.Threshold, binarizationParameter.Inverse, binarizationParameter.IsAutoThreshold), binarizationParameter.Number);
					ruleBaseDataList.Add(binarizationData);
					break;
				case BinarizationAdaptiveImageProcessingParameter binarizationAdaptiveParameter:
					ImageProcessingData binarizationAdaptiveData = new(ImageProcessingMethod.BinarizationAdaptive, new BinarizationAdaptiveImageProcessing(binarizationAdaptiveParameter.AdaptiveThresholdType, binarizationAdaptiveParameter.Inverse, binarizationAdaptiveParameter.BlockSize, binarizationAdaptiveParameter.C), binarizationAdaptiveParameter.Number);
					ruleBaseDataList.Add(binarizationAdaptiveData);
					break;
				case ResizeImageProcessingParameter resizeParameter:
					ImageProcessingData resizeData = new(ImageProcessingMethod.Resize, new ResizeImageProcessing(resizeParameter.ResizeSize, resizeParameter.ResizeMode), resizeParameter.Number);
					ruleBaseDataList.Add(resizeData);
					break;
				case GrayscaleImageProcessingParameter grayscaleParameter:
					ImageProcessingData grayscaleData = new(ImageProcessingMethod.Grayscale, new GrayscaleImageProcessing(grayscaleParameter.GrayscaleType), grayscaleParameter.Number);
					ruleBaseDataList.Add(grayscaleData);
					break;
				case GammaImageProcessingParameter gammaParameter:
					ImageProcessingData gammaData = new(ImageProcessingMethod.Gamma, new GammaImageProcessing(gammaParameter.Gamma), gammaParameter.Number);
					ruleBaseDataList.Add(gammaData);
					break;
				case SobelImageProcessingParameter sobelParameter:
					ImageProcessingData sobelData = new(ImageProcessingMethod.Sobel, new SobelImageProcessing(sobelParameter.XOrder, sobelParameter.YOrder, sobelParameter.KernelSize), sobelParameter.Number);
					ruleBaseDataList.Add(sobelData);
					break;
				case LaplacianImageProcessingParameter laplacianParameter:
					ImageProcessingData laplacianData = new(ImageProcessingMethod.Laplacian, new LaplacianImageProcessing(laplacianParameter.KernelSize), laplacianParameter.Number);
					ruleBaseDataList.Add(laplacianData);
					break;
				case PrewittImageProcessingParameter prewittParameter:
					ImageProcessingData prewittData = new(ImageProcessingMethod.Prewitt, new PrewittImageProcessing(), prewittParameter.Number);
					ruleBaseDataList.Add(prewittData);
					break;
				case DilateImageProcessingParameter dilateParameter:
					// IsSeparateKernels picks the constructor: when true the separate KernelSizeX
					// and KernelSizeY are used and KernelSize is ignored; when false the single
					// KernelSize is used and the X/Y sizes are ignored. For example, with
					// IsSeparateKernels true, X = 3 and Y = 5, the step gets a 3 by 5 kernel
					// whatever KernelSize holds. Erode, Opening and Closing below follow the same
					// rule.
					ImageProcessingData dilateData = new(ImageProcessingMethod.Dilate, dilateParameter.IsSeparateKernels
						? new DilateImageProcessing(dilateParameter.KernelSizeX, dilateParameter.KernelSizeY, dilateParameter.KernelShape)
						: new DilateImageProcessing(dilateParameter.KernelSize, dilateParameter.KernelShape),
						dilateParameter.Number);
					ruleBaseDataList.Add(dilateData);
					break;
				case ErodeImageProcessingParameter erodeParameter:
					ImageProcessingData erodeData = new(ImageProcessingMethod.Erode, erodeParameter.IsSeparateKernels
						? new ErodeImageProcessing(erodeParameter.KernelSizeX, erodeParameter.KernelSizeY, erodeParameter.KernelShape)
						: new ErodeImageProcessing(erodeParameter.KernelSize, erodeParameter.KernelShape),
						erodeParameter.Number);
					ruleBaseDataList.Add(erodeData);
					break;
				case OpeningImageProcessingParameter openingParameter:
					ImageProcessingData openingData = new(ImageProcessingMethod.Opening, openingParameter.IsSeparateKernels
						? new OpeningImageProcessing(openingParameter.KernelSizeX, openingParameter.KernelSizeY, openingParameter.KernelShape)
						: new OpeningImageProcessing(openingParameter.KernelSize, openingParameter.KernelShape),
						openingParameter.Number);
					ruleBaseDataList.Add(openingData);
					break;
				case ClosingImageProcessingParameter closingParameter:
					ImageProcessingData closingData = new(ImageProcessingMethod.Closing, closingParameter.IsSeparateKernels
						? new ClosingImageProcessing(closingParameter.KernelSizeX, closingParameter.KernelSizeY, closingParameter.KernelShape)
						: new ClosingImageProcessing(closingParameter.KernelSize, closingParameter.KernelShape),
						closingParameter.Number);
					ruleBaseDataList.Add(closingData);
					break;
				case BlobImageProcessingParameter blobParameter:
					// All size and area limits are passed through together; IsSeparatelySize is
					// forwarded so BlobImageProcessing itself can choose between the combined
					// MinSize/MaxSize and the per-axis X/Y limits.
					ImageProcessingData blobData = new(ImageProcessingMethod.Blob, new BlobImageProcessing(blobParameter.IsSeparatelySize, blobParameter.MinSize, blobParameter.MaxSize, blobParameter.MinSizeX, blobParameter.MaxSizeX, blobParameter.MinSizeY, blobParameter.MaxSizeY, blobParameter.MinArea, blobParameter.MaxArea), blobParameter.Number);
					ruleBaseDataList.Add(blobData);
					break;
				case FillImageProcessingParameter fillParameter:
					ImageProcessingData fillData = new(ImageProcessingMethod.Fill, new FillImageProcessing(fillParameter.MinArea, fillParameter.MaxArea), fillParameter.Number);
					ruleBaseDataList.Add(fillData);
					break;
				case BrightnessAndContrastImageProcessingParameter brightnessAndContrastParameter:
					ImageProcessingData brightnessAndContrastData = new(ImageProcessingMethod.BrightnessAndContrast, new BrightnessAndContrastImageProcessing(brightnessAndContrastParameter.Brightness, brightnessAndContrastParameter.Contrast), brightnessAndContrastParameter.Number);
					ruleBaseDataList.Add(brightnessAndContrastData);
					break;
				case ToneCurveImageProcessingParameter toneCurveParameter:
					// ToList copies the points into a new list, so adding or removing points on
					// the parameter afterwards does not change the list held by the processing
					// object.
					ImageProcessingData toneCurveData = new(ImageProcessingMethod.ToneCurve, new ToneCurveImageProcessing(toneCurveParameter.Points.ToList()), toneCurveParameter.Number);
					ruleBaseDataList.Add(toneCurveData);
					break;
			}
		}
		// An empty parameter list yields an empty data list rather than null.
		return ruleBaseDataList;
	}

	/// <summary>
	/// Rebuilds a parameter list from processing data, for example to edit or store a pipeline that
	/// exists only as data. Entries keep their order, and each step's Number is passed into its
	/// parameter's constructor.
	/// </summary>
	public static ImageProcessingParameterList DataToParameter(ImageProcessingDataList imageProcessingDataList)
	{
		// The null check is explicit because the loop below would otherwise fail with a less
		// descriptive exception when reading RuleBaseDatas.
		if (imageProcessingDataList == null)
		{
			throw new ArgumentNullException(nameof(imageProcessingDataList));
		}
		List<ImageProcessingParameter> parameters = [];
		// Entries that are not ImageProcessingData, and processing objects of types with no case
		// below, produce no parameter, so the returned list can hold fewer items than the source.
		foreach (IRuleBaseData ruleBaseData in imageProcessingDataList.RuleBaseDatas)
		{
			if (ruleBaseData is ImageProcessingData imageProcessingData)
			{
				// The switch keys on the processing object's runtime type, not on the stored
				// ImageProcessingMethod value, so the method field plays no part in choosing the
				// parameter type here.
				switch (imageProcessingData.ImageProcessing)
				{
					// A null processing object is read as the input step. The parameterless
					// constructor is used, so this entry's Number is not passed to the new
					// parameter.
					case null:
						parameters.Add(new InputImageProcessingParameter());
						break;
					case GaussianImageProcessing gaussianParameter:
						// Each remaining case hands the Number and the processing object to the
						// matching parameter constructor, which reads its settings from that
						// object. Round trip example: a Gaussian parameter with Number 1 becomes
						// data holding a GaussianImageProcessing and Number 1, which this case
						// turns back into a Gaussian parameter with Number 1.
						parameters.Add(new GaussianImageProcessingParameter(imageProcessingData.Number, gaussianParameter));
						break;
					case MedianImageProcessing medianParameter:
						parameters.Add(new MedianImageProcessingParameter(imageProcessingData.Number, medianParameter));
						break;
					case MeanImageProcessing meanParameter:
						parameters.Add(new MeanImageProcessingParameter(imageProcessingData.Number, meanParameter));
						break;
					case BilateralImageProcessing bilateralParameter:
						parameters.Add(new BilateralImageProcessingParameter(imageProcessingData.Number, bilateralParameter));
						break;
					case SharpnessImageProcessing sharpnessParameter:
						parameters.Add(new SharpnessImageProcessingParameter(imageProcessingData.Number, sharpnessParameter));
						break;
					// Contrast smoothing and Prewitt carry no settings, so only the Number is
					// passed for them.
					case ContrastSmoothingImageProcessing:
						parameters.Add(new ContrastSmoothingImageProcessingParameter(imageProcessingData.Number));
						break;
					case BinarizationImageProcessing binarizationParameter:
						parameters.Add(new BinarizationImageProcessingParameter(imageProcessingData.Number, binarizationParameter));
						break;
					case BinarizationAdaptiveImageProcessing binarizationAdaptiveParameter:
						parameters.Add(new BinarizationAdaptiveImageProcessingParameter(imageProcessingData.Number, binarizationAdaptiveParameter));
						break;
					case ResizeImageProcessing resizeParameter:
						parameters.Add(new ResizeImageProcessingParameter(imageProcessingData.Number, resizeParameter));
						break;
					case GrayscaleImageProcessing grayscaleParameter:
						parameters.Add(new GrayscaleImageProcessingParameter(imageProcessingData.Number, grayscaleParameter));
						break;
					case GammaImageProcessing gammaParameter:
						parameters.Add(new GammaImageProcessingParameter(imageProcessingData.Number, gammaParameter));
						break;
					case SobelImageProcessing sobelParameter:
						parameters.Add(new SobelImageProcessingParameter(imageProcessingData.Number, sobelParameter));
						break;
					case LaplacianImageProcessing laplacianParameter:
						parameters.Add(new LaplacianImageProcessingParameter(imageProcessingData.Number, laplacianParameter));
						break;
					case PrewittImageProcessing:
						parameters.Add(new PrewittImageProcessingParameter(imageProcessingData.Number));
						break;
					// Only the processing object is passed, so whether the rebuilt parameter uses
					// separate X/Y kernel sizes is decided by the parameter's constructor from
					// that object's state.
					case DilateImageProcessing dilateParameter:
						parameters.Add(new DilateImageProcessingParameter(imageProcessingData.Number, dilateParameter));
						break;
					case ErodeImageProcessing erodeParameter:
						parameters.Add(new ErodeImageProcessingParameter(imageProcessingData.Number, erodeParameter));
						break;
					case OpeningImageProcessing openingParameter:
						parameters.Add(new OpeningImageProcessingParameter(imageProcessingData.Number, openingParameter));
						break;
					case ClosingImageProcessing closingParameter:
						parameters.Add(new ClosingImageProcessingParameter(imageProcessingData.Number, closingParameter));
						break;
					case BlobImageProcessing blobParameter:
						parameters.Add(new BlobImageProcessingParameter(imageProcessingData.Number, blobParameter));
						break;
					case FillImageProcessing fillParameter:
						parameters.Add(new FillImageProcessingParameter(imageProcessingData.Number, fillParameter));
						break;
					case BrightnessAndContrastImageProcessing brightnessAndContrastParameter:
						parameters.Add(new BrightnessAndContrastImageProcessingParameter(imageProcessingData.Number, brightnessAndContrastParameter));
						break;
					case ToneCurveImageProcessing toneCurveParameter:
						parameters.Add(new ToneCurveImageProcessingParameter(imageProcessingData.Number, toneCurveParameter));
						break;
				}
			}
		}
		// Wrapping the parameters in a new list runs the constructor, which sets
		// RuleBaseType.ImageProcessing again for the result.
		return new ImageProcessingParameterList(parameters);
	}
}
