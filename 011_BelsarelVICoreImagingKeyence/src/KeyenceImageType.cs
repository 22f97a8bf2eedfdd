/*
 * Maps string ids of image types to display names in the current culture and to parameter strings,
 * and builds the list of image types offered for a capture mode. The ids are the member names of
 * the nested enums, taken with nameof, and they are the shared key of three dictionaries and one
 * ordered list. The constructor turns an id into a display name according to the current culture.
 * GetKeyenceImageTypes passes the enum member names of one mode, followed by every filter type,
 * through that constructor. GetImageTypeIndex works in the other direction, from a display name
 * back to an id and then to that id's position in the ordered list. Adding or renaming an enum
 * member means updating all four collections; otherwise the constructor throws for that id, or the
 * index lookup returns -1.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Runtime.Serialization;

namespace Belsarel.VI.Core.Imaging.Keyence
{
    /// <summary>
    /// Id and Name are the only serialized members, written as "id" and "name"; the static tables
    /// are never serialized. DataContractSerializer does not run constructors when it reads an
    /// instance, so a deserialized Name is whatever was stored and is not recomputed for the
    /// reader's culture.
    /// </summary>
    [DataContract]
    public class KeyenceImageType : IImageType
    {
        /// <summary>
        /// Id is an enum member name such as "MlspBlueImage", and it is the key into every table
        /// below. It has a public setter, so changing Id after construction leaves Name describing
        /// the old id.
        /// </summary>
        [DataMember(Name = "id")]
        public string Id { get; set; }

        /// <summary>
        /// Name holds the culture-specific label picked in the constructor. It is the string
        /// GetImageTypeIndex expects back when mapping a label to an index.
        /// </summary>
        [DataMember(Name = "name")]
        public string Name { get; set; }

        /// <summary>
        /// The id must be a key of the table for the current culture. An unknown id throws
        /// KeyNotFoundException from the dictionary indexer, and a null id throws
        /// ArgumentNullException. Example: id "SprfX1Image" under a non-Japanese culture gives Name
        /// "SprfViewX1".
        /// </summary>
        public KeyenceImageType(string id)
        {
            Id = id;

            // The check compares the whole culture name, so only "ja-JP" gets Japanese labels. A
            // neutral "ja" culture, like every other culture, falls back to the English table.
            if (CultureInfo.CurrentCulture.Name == "ja-JP")
                Name = ImageTypeNameJapanese[id];
            else
                Name = ImageTypeNameEnglish[id];
        }

        /// <summary>
        /// Image types for the CAP3D capture mode. GetKeyenceImageTypes lists them in the order
        /// declared here, before the filtered types.
        /// </summary>
        public enum Cap3DImageType
        {
            Areascan3DImage,
            Areascan2DImage
        };

        /// <summary>
        /// Maps each id to a parameter string, but nothing in this class reads it. Every id of
        /// every enum has an entry, and StdNormalImage gets its own value, unlike in the label
        /// tables. All eight filtered ids share the single value "FilteredImageValue", so this
        /// mapping cannot be inverted to tell the filter slots apart.
        /// </summary>
        public static readonly Dictionary<string, string> ImageTypeParam = new Dictionary<string, string> {
            { nameof(StdImageType.StdNormalImage), "StdNormalImageValue" },
            { nameof(LtrxNmlImageType.LtrxNormalImage), "LtrxNormalImageValue" },
            { nameof(LtrxNmlImageType.LtrxUpperImage), "LtrxUpperImageValue" },
            { nameof(LtrxNmlImageType.LtrxUpperRightImage), "LtrxUpperRightImageValue" },
            { nameof(LtrxNmlImageType.LtrxRightImage), "LtrxRightImageValue" },
            { nameof(LtrxNmlImageType.LtrxLowerRightImage), "LtrxLowerRightImageValue" },
            { nameof(LtrxNmlImageType.LtrxLowerImage), "LtrxLowerImageValue" },
            { nameof(LtrxNmlImageType.LtrxLowerLeftImage), "LtrxLowerLeftImageValue" },
            { nameof(LtrxNmlImageType.LtrxLeftImage), "LtrxLeftImageValue" },
            { nameof(LtrxNmlImageType.LtrxUpperLeftImage), "LtrxUpperLeftImageValue" },
            { nameof(LtrxNmlImageType.LtrxShapeImage1), "LtrxShapeImage1Value" },
            { nameof(LtrxNmlImageType.LtrxShapeImage2), "LtrxShapeImage2Value" },
            { nameof(LtrxNmlImageType.LtrxShapeImage3), "LtrxShapeImage3Value" },
            { nameof(LtrxNmlImageType.LtrxTextureImage), "LtrxTextureImageValue" },
            { nameof(LtrxNmlImageType.LtrxGradientXImage), "LtrxGradientXImageValue" },
            { nameof(LtrxNmlImageType.LtrxGradientYImage), "LtrxGradientYImageValue" },
            { nameof(MlspImageType.MlspUVImage), "MlspUVImageValue" },
            { nameof(MlspImageType.MlspBlueImage), "MlspBlueImageValue" },
            { nameof(MlspImageType.MlspGreenImage), "MlspGreenImageValue" },
            { nameof(MlspImageType.MlspAmberImage), "MlspAmberImageValue" },
            { nameof(MlspImageType.MlspRedImage), "MlspRedImageValue" },
            { nameof(MlspImageType.MlspFarRedImage), "MlspFarRedImageValue" },
            { nameof(MlspImageType.MlspIRImage), "MlspIRImageValue" },
            { nameof(MlspImageType.MlspWhiteImage), "MlspWhiteImageValue" },
            { nameof(MlspImageType.MlspAverageGrayscaleImage), "MlspAverageGrayscaleImageValue" },
            { nameof(MlspImageType.MlspColorImage), "MlspColorImageValue" },
            { nameof(MlspImageType.MlspColorDifferenceImage), "MlspColorDifferenceImageValue" },
            { nameof(SprfImageType.SprfX1Image), "SprfX1ImageValue" },
            { nameof(SprfImageType.SprfX2Image), "SprfX2ImageValue" },
            { nameof(SprfImageType.SprfX3Image), "SprfX3ImageValue" },
            { nameof(SprfImageType.SprfX4Image), "SprfX4ImageValue" },
            { nameof(SprfImageType.SprfY1Image), "SprfY1ImageValue" },
            { nameof(SprfImageType.SprfY2Image), "SprfY2ImageValue" },
            { nameof(SprfImageType.SprfY3Image), "SprfY3ImageValue" },
            { nameof(SprfImageType.SprfY4Image), "SprfY4ImageValue" },
            { nameof(SprfImageType.SprfSpecularReflectionImage), "SprfSpecularReflectionImageValue" },
            { nameof(SprfImageType.SprfDiffuseReflectionImage), "SprfDiffuseReflectionImageValue" },
            { nameof(SprfImageType.SprfShapeImage1), "SprfShapeImage1Value" },
            { nameof(SprfImageType.SprfShapeImage2), "SprfShapeImage2Value" },
            { nameof(SprfImageType.SprfPhaseXImage), "SprfPhaseXImageValue" },
            { nameof(SprfImageType.SprfPhaseYImage), "SprfPhaseYImageValue" },
            { nameof(SprfImageType.SprfGlossRatioImage), "SprfGlossRatioImageValue" },
            { nameof(SprfImageType.SprfNormalImage), "SprfNormalImageValue" },
            { nameof(Cap3DImageType.Areascan3DImage), "Areascan3DImageValue" },
            { nameof(Cap3DImageType.Areascan2DImage), "Areascan2DImageValue" },
            { nameof(FilteredImageType.FilteredImage1), "FilteredImageValue" },
            { nameof(FilteredImageType.FilteredImage2), "FilteredImageValue" },
            { nameof(FilteredImageType.FilteredImage3), "FilteredImageValue" },
            { nameof(FilteredImageType.FilteredImage4), "FilteredImageValue" },
            { nameof(FilteredImageType.FilteredImage5), "FilteredImageValue" },
            { nameof(FilteredImageType.FilteredImage6), "FilteredImageValue" },
            { nameof(FilteredImageType.FilteredImage7), "FilteredImageValue" },
            { nameof(FilteredImageType.FilteredImage8), "FilteredImageValue" }
        };

        /// <summary>
        /// Japanese labels keyed by id, used only when the culture name is "ja-JP". Apart from the
        /// StdNormalImage and LtrxNormalImage pair, every label here is distinct, so a reverse
        /// lookup on any other label finds exactly one id.
        /// </summary>
        public static readonly Dictionary<string, string> ImageTypeNameJapanese = new Dictionary<string, string> {
            { nameof(StdImageType.StdNormalImage), "微小段差超深度合成画像" },
            { nameof(LtrxNmlImageType.LtrxNormalImage), "微小段差超深度合成画像" },
            { nameof(LtrxNmlImageType.LtrxUpperImage), "微小段差超深度合成画像(上から照明)" },
            { nameof(LtrxNmlImageType.LtrxUpperRightImage), "微小段差超深度合成画像(右上から照明)" },
            { nameof(LtrxNmlImageType.LtrxRightImage), "微小段差超深度合成画像(右から照明)" },
            { nameof(LtrxNmlImageType.LtrxLowerRightImage), "微小段差超深度合成画像(右下から照明)" },
            { nameof(LtrxNmlImageType.LtrxLowerImage), "微小段差超深度合成画像(下から照明)" },
            { nameof(LtrxNmlImageType.LtrxLowerLeftImage), "微小段差超深度合成画像(左下から照明)" },
            { nameof(LtrxNmlImageType.LtrxLeftImage), "微小段差超深度合成画像(左から照明)" },
            { nameof(LtrxNmlImageType.LtrxUpperLeftImage), "微小段差超深度合成画像(左上から照明)" },
            { nameof(LtrxNmlImageType.LtrxShapeImage1), "微小段差超深度合成画像(X方向)" },
            { nameof(LtrxNmlImageType.LtrxShapeImage2), "微小段差超深度合成画像(Y方向)" },
            { nameof(LtrxNmlImageType.LtrxShapeImage3), "微小段差超深度合成画像(XY方向)" },
            { nameof(LtrxNmlImageType.LtrxTextureImage), "微小段差超深度合成画像(カラー)" },
            { nameof(LtrxNmlImageType.LtrxGradientXImage), "微小段差超深度合成画像(X方向傾斜)" },
            { nameof(LtrxNmlImageType.LtrxGradientYImage), "微小段差超深度合成画像(Y方向傾斜)" },
            { nameof(MlspImageType.MlspUVImage), "多波長画像(UV)" },
            { nameof(MlspImageType.MlspBlueImage), "多波長画像(青)" },
            { nameof(MlspImageType.MlspGreenImage), "多波長画像(緑)" },
            { nameof(MlspImageType.MlspAmberImage), "多波長画像(黄)" },
            { nameof(MlspImageType.MlspRedImage), "多波長画像(赤)" },
            { nameof(MlspImageType.MlspFarRedImage), "多波長画像(遠赤)" },
            { nameof(MlspImageType.MlspIRImage), "多波長画像(近赤外)" },
            { nameof(MlspImageType.MlspWhiteImage), "多波長画像(白色)" },
            { nameof(MlspImageType.MlspAverageGrayscaleImage), "多波長画像(グレー平均)" },
            { nameof(MlspImageType.MlspColorImage), "多波長画像(フルカラー)" },
            { nameof(MlspImageType.MlspColorDifferenceImage), "多波長画像(モノカラー)" },
            { nameof(SprfImageType.SprfX1Image), "検査画像X1" },
            { nameof(SprfImageType.SprfX2Image), "検査画像X2" },
            { nameof(SprfImageType.SprfX3Image), "検査画像X3" },
            { nameof(SprfImageType.SprfX4Image), "検査画像X4" },
            { nameof(SprfImageType.SprfY1Image), "検査画像Y1" },
            { nameof(SprfImageType.SprfY2Image), "検査画像Y2" },
            { nameof(SprfImageType.SprfY3Image), "検査画像Y3" },
            { nameof(SprfImageType.SprfY4Image), "検査画像Y4" },
            { nameof(SprfImageType.SprfSpecularReflectionImage), "検査画像正反射光画像" },
            { nameof(SprfImageType.SprfDiffuseReflectionImage), "検査画像拡散光画像" },
            { nameof(SprfImageType.SprfShapeImage1), "検査画像形状画像(X方向)" },
            { nameof(SprfImageType.SprfShapeImage2), "検査画像形状画像(Y方向)" },
            { nameof(SprfImageType.SprfPhaseXImage), "検査画像位相画像(X方向)" },
            { nameof(SprfImageType.SprfPhaseYImage), "検査画像位相画像(Y方向)" },
            { nameof(SprfImageType.SprfGlossRatioImage), "検査画像光沢度合成画像" },
            { nameof(SprfImageType.SprfNormalImage), "検査画像法線画像" },
            { nameof(Cap3DImageType.Areascan3DImage), "凹凸画像(通常解像度)" },
            { nameof(Cap3DImageType.Areascan2DImage), "輝度画像(通常解像度)" },
            { nameof(FilteredImageType.FilteredImage1), "画像フィルタ1" },
            { nameof(FilteredImageType.FilteredImage2), "画像フィルタ2" },
            { nameof(FilteredImageType.FilteredImage3), "画像フィルタ3" },
            { nameof(FilteredImageType.FilteredImage4), "画像フィルタ4" },
            { nameof(FilteredImageType.FilteredImage5), "画像フィルタ5" },
            { nameof(FilteredImageType.FilteredImage6), "画像フィルタ6" },
            { nameof(FilteredImageType.FilteredImage7), "画像フィルタ7" },
            { nameof(FilteredImageType.FilteredImage8), "画像フィルタ8" }
        };

        /// <summary>
        /// English labels keyed by id, used for every culture other than "ja-JP". These are short
        /// codes rather than phrases. Apart from the StdNormalImage and LtrxNormalImage pair, each
        /// label belongs to one id only.
        /// </summary>
        public static readonly Dictionary<string, string> ImageTypeNameEnglish = new Dictionary<string, string> {
            { nameof(StdImageType.StdNormalImage), "LtrxNml" },
            { nameof(LtrxNmlImageType.LtrxNormalImage), "LtrxNml" },
            { nameof(LtrxNmlImageType.LtrxUpperImage), "LtrxUpper" },
            { nameof(LtrxNmlImageType.LtrxUpperRightImage), "LtrxUpperR" },
            { nameof(LtrxNmlImageType.LtrxRightImage), "LtrxR" },
            { nameof(LtrxNmlImageType.LtrxLowerRightImage), "LtrxLowerR" },
            { nameof(LtrxNmlImageType.LtrxLowerImage), "LtrxLower" },
            { nameof(LtrxNmlImageType.LtrxLowerLeftImage), "LtrxLowerL" },
            { nameof(LtrxNmlImageType.LtrxLeftImage), "LtrxL" },
            { nameof(LtrxNmlImageType.LtrxUpperLeftImage), "LtrxUpperL" },
            { nameof(LtrxNmlImageType.LtrxShapeImage1), "LtrxShapeX" },
            { nameof(LtrxNmlImageType.LtrxShapeImage2), "LtrxShapeY" },
            { nameof(LtrxNmlImageType.LtrxShapeImage3), "LtrxShapeXY" },
            { nameof(LtrxNmlImageType.LtrxTextureImage), "LtrxTexture" },
            { nameof(LtrxNmlImageType.LtrxGradientXImage), "LtrxShapeGradX" },
            { nameof(LtrxNmlImageType.LtrxGradientYImage), "LtrxShapeGradY" },
            { nameof(MlspImageType.MlspUVImage), "MlspUV" },
            { nameof(MlspImageType.MlspBlueImage), "MlspBlue" },
            { nameof(MlspImageType.MlspGreenImage), "MlspGreen" },
            { nameof(MlspImageType.MlspAmberImage), "MlspAmber" },
            { nameof(MlspImageType.MlspRedImage), "MlspRed" },
            { nameof(MlspImageType.MlspFarRedImage), "MlspFarRed" },
            { nameof(MlspImageType.MlspIRImage), "MlspIR" },
            { nameof(MlspImageType.MlspWhiteImage), "MlspWhite" },
            { nameof(MlspImageType.MlspAverageGrayscaleImage), "MlspGrayAve" },
            { nameof(MlspImageType.MlspColorImage), "MlspColor" },
            { nameof(MlspImageType.MlspColorDifferenceImage), "MlspColDif" },
            { nameof(SprfImageType.SprfX1Image), "SprfViewX1" },
            { nameof(SprfImageType.SprfX2Image), "SprfViewX2" },
            { nameof(SprfImageType.SprfX3Image), "SprfViewX3" },
            { nameof(SprfImageType.SprfX4Image), "SprfViewX4" },
            { nameof(SprfImageType.SprfY1Image), "SprfViewY1" },
            { nameof(SprfImageType.SprfY2Image), "SprfViewY2" },
            { nameof(SprfImageType.SprfY3Image), "SprfViewY3" },
            { nameof(SprfImageType.SprfY4Image), "SprfViewY4" },
            { nameof(SprfImageType.SprfSpecularReflectionImage), "SprfViewSpecular" },
            { nameof(SprfImageType.SprfDiffuseReflectionImage), "SprfViewDiffuse" },
            { nameof(SprfImageType.SprfShapeImage1), "SprfCalShapeX" },
            { nameof(SprfImageType.SprfShapeImage2), "SprfCalShapeY" },
            { nameof(SprfImageType.SprfPhaseXImage), "SprfCalPhaseX" },
            { nameof(SprfImageType.SprfPhaseYImage), "SprfCalPhaseY" },
            { nameof(SprfImageType.SprfGlossRatioImage), "SprfCalGloss" },
            { nameof(SprfImageType.SprfNormalImage), "SprfCalNormal" },
            { nameof(Cap3DImageType.Areascan3DImage), "Std3DImage" },
            { nameof(Cap3DImageType.Areascan2DImage), "Std2DImage" },
            { nameof(FilteredImageType.FilteredImage1), "Filtered1" },
            { nameof(FilteredImageType.FilteredImage2), "Filtered2" },
            { nameof(FilteredImageType.FilteredImage3), "Filtered3" },
            { nameof(FilteredImageType.FilteredImage4), "Filtered4" },
            { nameof(FilteredImageType.FilteredImage5), "Filtered5" },
            { nameof(FilteredImageType.FilteredImage6), "Filtered6" },
            { nameof(FilteredImageType.FilteredImage7), "Filtered7" },
            { nameof(FilteredImageType.FilteredImage8), "Filtered8" }
        };

        /// <summary>
        /// Fixes the index of each id for GetImageTypeIndex. Position 0 is StdNormalImage, 1 to 15
        /// are the Ltrx ids, 16 to 26 the Mlsp ids, 27 to 42 the Sprf ids, 43 and 44 the Areascan
        /// ids, and 45 to 52 the filtered ids, 53 entries in all. Inserting an id anywhere but the
        /// end shifts the index of every id after it.
        /// </summary>
        public static readonly List<string> BaseImageTypeNameList = new List<string>
        {
            nameof(StdImageType.StdNormalImage),
            nameof(LtrxNmlImageType.LtrxNormalImage), nameof(LtrxNmlImageType.LtrxUpperImage), nameof(LtrxNmlImageType.LtrxUpperRightImage),
            nameof(LtrxNmlImageType.LtrxRightImage), nameof(LtrxNmlImageType.LtrxLowerRightImage), nameof(LtrxNmlImageType.LtrxLowerImage),
            nameof(LtrxNmlImageType.LtrxLowerLeftImage), nameof(LtrxNmlImageType.LtrxLeftImage), nameof(LtrxNmlImageType.LtrxUpperLeftImage),
            nameof(LtrxNmlImageType.LtrxShapeImage1), nameof(LtrxNmlImageType.LtrxShapeImage2), nameof(LtrxNmlImageType.LtrxShapeImage3),
            nameof(LtrxNmlImageType.LtrxTextureImage), nameof(LtrxNmlImageType.LtrxGradientXImage), nameof(LtrxNmlImageType.LtrxGradientYImage),
            nameof(MlspImageType.MlspUVImage), nameof(MlspImageType.MlspBlueImage), nameof(MlspImageType.MlspGreenImage),
            nameof(MlspImageType.MlspAmberImage), nameof(MlspImageType.MlspRedImage), nameof(MlspImageType.MlspFarRedImage),
            nameof(MlspImageType.MlspIRImage), nameof(MlspImageType.MlspWhiteImage), nameof(MlspImageType.MlspAverageGrayscaleImage),
            nameof(MlspImageType.MlspColorImage), nameof(MlspImageType.MlspColorDifferenceImage),
            nameof(SprfImageType.SprfX1Image), nameof(SprfImageType.SprfX2Image), nameof(SprfImageType.SprfX3Image), nameof(SprfImageType.SprfX4Image),
            nameof(SprfImageType.SprfY1Image), nameof(SprfImageType.SprfY2Image), nameof(SprfImageType.SprfY3Image), nameof(SprfImageType.SprfY4Image),
            nameof(SprfImageType.SprfSpecularReflectionImage), nameof(SprfImageType.SprfDiffuseReflectionImage),
            nameof(SprfImageType.SprfShapeImage1), nameof(SprfImageType.SprfShapeImage2), nameof(SprfImageType.SprfPhaseXImage), nameof(SprfImageType.SprfPhaseYImage),
            nameof(SprfImageType.SprfGlossRatioImage), nameof(SprfImageType.SprfNormalImage),
            nameof(Cap3DImageType.Areascan3DImage), nameof(Cap3DImageType.Areascan2DImage),
            nameof(FilteredImageType.FilteredImage1), nameof(FilteredImageType.FilteredImage2), nameof(FilteredImageType.FilteredImage3),
            nameof(FilteredImageType.FilteredImage4), nameof(FilteredImageType.FilteredImage5), nameof(FilteredImageType.FilteredImage6),
            nameof(FilteredImageType.FilteredImage7), nameof(FilteredImageType.FilteredImage8)
        };

        /// <summary>
        /// A single type for the STD mode. Its id differs from LtrxNormalImage, but it shares that
        /// id's label in both label tables.
        /// </summary>
        public enum StdImageType
        {
            StdNormalImage
        }

        /// <summary>
        /// Fifteen types for the LTRX_Normal mode. Their declaration order is the order
        /// GetKeyenceImageTypes lists them in, because the members take the default values from 0
        /// upward and Enum.GetValues returns values in ascending order.
        /// </summary>
        public enum LtrxNmlImageType
        {
            LtrxNormalImage,
            LtrxUpperImage,
            LtrxUpperRightImage,
            LtrxRightImage,
            LtrxLowerRightImage,
            LtrxLowerImage,
            LtrxLowerLeftImage,
            LtrxLeftImage,
            LtrxUpperLeftImage,
            LtrxShapeImage1,
            LtrxShapeImage2,
            LtrxShapeImage3,
            LtrxTextureImage,
            LtrxGradientXImage,
            LtrxGradientYImage
        }

        /// <summary>
        /// Eleven types for the MLSP mode, listed by GetKeyenceImageTypes in declaration order,
        /// values 0 to 10.
        /// </summary>
        public enum MlspImageType
        {
            MlspUVImage,
            MlspBlueImage,
            MlspGreenImage,
            MlspAmberImage,
            MlspRedImage,
            MlspFarRedImage,
            MlspIRImage,
            MlspWhiteImage,
            MlspAverageGrayscaleImage,
            MlspColorImage,
            MlspColorDifferenceImage
        }

        /// <summary>
        /// Sixteen types for the SPRF mode. Splitting them across rows has no effect on their
        /// values, which run from 0 to 15 in the order written.
        /// </summary>
        public enum SprfImageType
        {
            SprfX1Image, SprfX2Image, SprfX3Image, SprfX4Image, 
            SprfY1Image, SprfY2Image, SprfY3Image, SprfY4Image,
            SprfSpecularReflectionImage, SprfDiffuseReflectionImage,
            SprfShapeImage1, SprfShapeImage2, SprfPhaseXImage, SprfPhaseYImage,
            SprfGlossRatioImage, SprfNormalImage
        }

        /// <summary>
        /// Eight filtered types that GetKeyenceImageTypes appends after the mode's own types, so
        /// every list it returns ends with them.
        /// </summary>
        public enum FilteredImageType
        {
            FilteredImage1, FilteredImage2, FilteredImage3, FilteredImage4,
            FilteredImage5, FilteredImage6, FilteredImage7, FilteredImage8
        }

        /// <summary>
        /// Reverse-maps a display label from the current culture's table to its id, then finds that
        /// id's position in BaseImageTypeNameList. Example under a non-Japanese culture: "MlspBlue"
        /// gives id "MlspBlueImage", which sits at index 17. The label must come from the same
        /// culture's table. An English label such as "MlspBlue" finds nothing while the culture is
        /// "ja-JP", and the result is -1.
        /// </summary>
        public static int GetImageTypeIndex(string imageTypeName)
        {
            // When no label matches, FirstOrDefault returns a default KeyValuePair whose Key is
            // null. imageType therefore stays null instead of the call throwing.
            string imageType;
            // StdNormalImage and LtrxNormalImage share a display name, so the reverse search may
            // resolve to either id of that pair. Whichever pair the dictionary yields first wins,
            // and so the index returned for "LtrxNml" can be 0 rather than 1.
            if (CultureInfo.CurrentCulture.Name == "ja-JP")
                imageType = ImageTypeNameJapanese.Where(kv => kv.Value == imageTypeName).FirstOrDefault().Key;
            else
                imageType = ImageTypeNameEnglish.Where(kv => kv.Value == imageTypeName).FirstOrDefault().Key;

            // The lambda compares strings with ==, which is ordinal and case-sensitive. A null
            // imageType matches no entry, so an unknown label yields -1, which callers must treat
            // as not found.
            return BaseImageTypeNameList.FindIndex(s => s == imageType);
        }


        /// <summary>
        /// Builds a list of image types for one capture mode: the mode's own enum members in
        /// declaration order, then the eight filtered types. For "CAP3D" that is Areascan3DImage,
        /// Areascan2DImage and FilteredImage1 to FilteredImage8, ten items; for "LTRX_Normal" it is
        /// 15 plus 8, 23 items. Each item's Name is resolved under the culture that is current at
        /// the time of the call.
        /// </summary>
        public static IEnumerable<IImageType> GetKeyenceImageTypes(string captureMode)
        {
            var imageTypeList = new List<IImageType>();

            // The mode string is compared with == to the ToString text of the KeyenceCaptureMode
            // member, an ordinal, case-sensitive comparison. A mode with other casing, with extra
            // spaces, or null matches no branch and reaches the exception.
            if (captureMode == KeyenceCaptureMode.CAP3D.ToString())
            {
                // Enum.GetValues yields the values in ascending order. Enum.GetName turns each one
                // back into its member name, which is the id the constructor looks up.
                foreach (var v in Enum.GetValues(typeof(Cap3DImageType)))
                {
                    var name = Enum.GetName(typeof(Cap3DImageType), v);
                    imageTypeList.Add(new KeyenceImageType(name));
                }
            }
            else if (captureMode == KeyenceCaptureMode.LTRX_Normal.ToString())
            {
                // Works like the CAP3D branch; the branches differ only in which enum they walk.
                foreach (var v in Enum.GetValues(typeof(LtrxNmlImageType)))
                {
                    var name = Enum.GetName(typeof(LtrxNmlImageType), v);
                    imageTypeList.Add(new KeyenceImageType(name));
                }
            }
            else if (captureMode == KeyenceCaptureMode.MLSP.ToString())
            {
                foreach (var v in Enum.GetValues(typeof(MlspImageType)))
                {
                    var name = Enum.GetName(typeof(MlspImageType), v);
                    imageTypeList.Add(new KeyenceImageType(name));
                }
            }
            else if (captureMode == KeyenceCaptureMode.SPRF.ToString())
            {
                foreach (var v in Enum.GetValues(typeof(SprfImageType)))
                {
                    var name = Enum.GetName(typeof(SprfImageType), v);
                    imageTypeList.Add(new KeyenceImageType(name));
                }
            }
            else if (captureMode == KeyenceCaptureMode.STD.ToString())
            {
                foreach (var v in Enum.GetValues(typeof(StdImageType)))
                {
                    var name = Enum.GetName(typeof(StdImageType), v);
                    imageTypeList.Add(new KeyenceImageType(name));
                }
            }
            else
                throw new ApplicationException("Illegal Keyence Capture Mode.");

            // Reached only after one mode branch has matched, since an unknown mode has already
            // thrown. The filtered types therefore always come last in the list.
            foreach (var v in Enum.GetValues(typeof(FilteredImageType)))
            {
                var name = Enum.GetName(typeof(FilteredImageType), v);
                imageTypeList.Add(new KeyenceImageType(name));
            }

            // The declared return type is IEnumerable, but the object is a new List built on each
            // call, so two callers never hold the same list.
            return imageTypeList;
        }
    }
}
