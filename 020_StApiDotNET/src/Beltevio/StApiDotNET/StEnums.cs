/*
 * Declares the int-backed enumerations that serve as option and format codes across this
 * namespace: memory fill, noise reduction, numeric and pixel data types, color filters, preview,
 * ROI, rotation, file output, vendor, timeout, window and zoom settings. The types don't refer to
 * each other. Every member has an explicit int value, so a cast to or from int always gives
 * exactly the listed number, and renumbering a member changes what every stored or exchanged
 * integer means. Most option enums end with a Count member one past their last option, and the
 * pixel-format enum contains alias names that share values.
 */
using System;

namespace Beltevio.StApiDotNET
{
    /// <summary>
    /// The options take the values 0 to 3. Count (4) equals the number of options before it, so it
    /// can bound a loop from 0 or reject out-of-range casts. Count is itself a member, though, so
    /// it appears in Enum.GetValues and passes Enum.IsDefined.
    /// </summary>
    public enum eStMemoryInitialization : int
    {
        DoNothing = 0,
        FilledWith0 = 1,
        FilledWith1 = 2,
        Chart_1 = 3,
        Count = 4,
    }

    /// <summary>
    /// Off is 0, so an unassigned field or default(eStNoiseReductionMode) means no reduction. Count
    /// (3) is one past the last option.
    /// </summary>
    public enum eStNoiseReductionMode : int
    {
        Off = 0,
        Simple = 1,
        SubtractingLightShieldingImage = 2,
        Count = 3,
    }

    /// <summary>
    /// The values are neither consecutive nor sorted. Each unsigned integer member equals the
    /// number in its name, and each signed member is that number plus 65536 (Int16 = 16 + 65536 =
    /// 65552). Single and Double are 32 and 64 plus 196608. There is no Count member, so a range
    /// check needs Enum.IsDefined rather than a comparison.
    /// </summary>
    public enum eStNumberDataType : int
    {
        /// <summary>
        /// Unknown is 0, which is also the value of any field of this type that is never assigned.
        /// </summary>
        Unknown = 0,
        Byte = 8,
        SByte = 65544,
        UInt16 = 16,
        Int16 = 65552,
        UInt32 = 32,
        Int32 = 65568,
        Single = 196640,
        UInt64 = 64,
        Int64 = 65600,
        Double = 196672,
    }

    /// <summary>
    /// The values run consecutively from 0 to 21 with no Count member. Each Pol1 member without a
    /// trailing C has a counterpart with C exactly 8 higher: Pol1Mono 6 becomes Pol1MonoC 14, and
    /// Pol1BayerRGXY 13 becomes Pol1BayerRGXYC 21.
    /// </summary>
    public enum eStPixelColorFilter : int
    {
        Unknown = 0,
        None = 1,
        BayerRG = 2,
        BayerGR = 3,
        BayerGB = 4,
        BayerBG = 5,
        Pol1Mono = 6,
        Pol1MonoX = 7,
        Pol1MonoY = 8,
        Pol1MonoXY = 9,
        Pol1BayerRG = 10,
        Pol1BayerRGX = 11,
        Pol1BayerRGY = 12,
        Pol1BayerRGXY = 13,
        Pol1MonoC = 14,
        Pol1MonoXC = 15,
        Pol1MonoYC = 16,
        Pol1MonoXYC = 17,
        Pol1BayerRGC = 18,
        Pol1BayerRGXC = 19,
        Pol1BayerRGYC = 20,
        Pol1BayerRGXYC = 21,
    }

    /// <summary>
    /// Each polarization variant is its base member plus 1 to 4, in the order 000, 045, 090, 135
    /// (Mono8 17301504 up to Mono8_POL_135 17301508). The Data members add 1 for the s suffix and 2
    /// for f to the plain size (Data32 203423744, Data32f 203423746). New members need base values
    /// that leave those low offsets free, or they will collide with an existing variant.
    /// </summary>
    public enum eStPixelComponent : int
    {
        /// <summary>
        /// Unknown is 0, so a zero-initialized field reads as Unknown rather than as a real
        /// component.
        /// </summary>
        Unknown = 0,
        Mono1 = 16842752,
        Mono2 = 16908288,
        Mono4 = 17039360,
        Mono8 = 17301504,
        Mono8_POL_000 = 17301505,
        Mono8_POL_045 = 17301506,
        Mono8_POL_090 = 17301507,
        Mono8_POL_135 = 17301508,
        Mono10 = 17432576,
        Mono10_POL_000 = 17432577,
        Mono10_POL_045 = 17432578,
        Mono10_POL_090 = 17432579,
        Mono10_POL_135 = 17432580,
        Mono12 = 17563648,
        Mono12_POL_000 = 17563649,
        Mono12_POL_045 = 17563650,
        Mono12_POL_090 = 17563651,
        Mono12_POL_135 = 17563652,
        Mono14 = 17694720,
        Mono16 = 17825792,
        Mono32 = 18874368,
        R4 = 33816576,
        R8 = 34078720,
        R8_POL_000 = 34078721,
        R8_POL_045 = 34078722,
        R8_POL_090 = 34078723,
        R8_POL_135 = 34078724,
        R10 = 34209792,
        R10_POL_000 = 34209793,
        R10_POL_045 = 34209794,
        R10_POL_090 = 34209795,
        R10_POL_135 = 34209796,
        R12 = 34340864,
        R12_POL_000 = 34340865,
        R12_POL_045 = 34340866,
        R12_POL_090 = 34340867,
        R12_POL_135 = 34340868,
        R14 = 34471936,
        R16 = 34603008,
        G4 = 50593792,
        G8 = 50855936,
        G10 = 50987008,
        G12 = 51118080,
        G14 = 51249152,
        G16 = 51380224,
        B4 = 67371008,
        B8 = 67633152,
        B8_POL_000 = 67633153,
        B8_POL_045 = 67633154,
        B8_POL_090 = 67633155,
        B8_POL_135 = 67633156,
        B10 = 67764224,
        B10_POL_000 = 67764225,
        B10_POL_045 = 67764226,
        B10_POL_090 = 67764227,
        B10_POL_135 = 67764228,
        B12 = 67895296,
        B12_POL_000 = 67895297,
        B12_POL_045 = 67895298,
        B12_POL_090 = 67895299,
        B12_POL_135 = 67895300,
        B14 = 68026368,
        B16 = 68157440,
        Gr4 = 84148224,
        Gr8 = 84410368,
        Gr8_POL_000 = 84410369,
        Gr8_POL_045 = 84410370,
        Gr8_POL_090 = 84410371,
        Gr8_POL_135 = 84410372,
        Gr10 = 84541440,
        Gr10_POL_000 = 84541441,
        Gr10_POL_045 = 84541442,
        Gr10_POL_090 = 84541443,
        Gr10_POL_135 = 84541444,
        Gr12 = 84672512,
        Gr12_POL_000 = 84672513,
        Gr12_POL_045 = 84672514,
        Gr12_POL_090 = 84672515,
        Gr12_POL_135 = 84672516,
        Gr14 = 84803584,
        Gr16 = 84934656,
        Gb4 = 100925440,
        Gb8 = 101187584,
        Gb8_POL_000 = 101187585,
        Gb8_POL_045 = 101187586,
        Gb8_POL_090 = 101187587,
        Gb8_POL_135 = 101187588,
        Gb10 = 101318656,
        Gb10_POL_000 = 101318657,
        Gb10_POL_045 = 101318658,
        Gb10_POL_090 = 101318659,
        Gb10_POL_135 = 101318660,
        Gb12 = 101449728,
        Gb12_POL_000 = 101449729,
        Gb12_POL_045 = 101449730,
        Gb12_POL_090 = 101449731,
        Gb12_POL_135 = 101449732,
        Gb14 = 101580800,
        Gb16 = 101711872,
        Y8 = 117964800,
        Cb8 = 134742016,
        Cr8 = 151519232,
        U8 = 168296448,
        V8 = 185073664,
        Data8 = 201850880,
        Data8s = 201850881,
        Data16 = 202375168,
        Data16s = 202375169,
        Data32 = 203423744,
        Data32s = 203423745,
        Data32f = 203423746,
        Data64 = 205520896,
        Data64s = 205520897,
        Data64f = 205520898,
    }

    /// <summary>
    /// Unknown is -1 rather than 0, so default(eStPixelFormatNamingConvention) is 0, which matches
    /// no member. Test for Unknown explicitly instead of relying on zero-initialization. Same-named
    /// members of eStPixelComponent carry different numbers: casting Mono8 here (17301505) to
    /// eStPixelComponent gives Mono8_POL_000, not Mono8.
    /// </summary>
    public enum eStPixelFormatNamingConvention : int
    {
        Unknown = -1,
        Mono1p = 16842807,
        Mono2p = 16908344,
        Mono4p = 17039417,
        Mono8 = 17301505,
        Mono10 = 17825795,
        Mono10p = 17432646,
        Mono12 = 17825797,
        Mono12p = 17563719,
        Mono14 = 17825829,
        Mono14p = 17694980,
        Mono16 = 17825799,
        Mono32 = 18874641,
        BayerBG4p = 17039632,
        BayerBG8 = 17301515,
        BayerBG10 = 17825807,
        BayerBG10p = 17432658,
        BayerBG12 = 17825811,
        BayerBG12p = 17563731,
        BayerBG14 = 17826060,
        BayerBG14p = 17694984,
        BayerBG16 = 17825841,
        BayerGB4p = 17039631,
        BayerGB8 = 17301514,
        BayerGB10 = 17825806,
        BayerGB10p = 17432660,
        BayerGB12 = 17825810,
        BayerGB12p = 17563733,
        BayerGB14 = 17826059,
        BayerGB14p = 17694983,
        BayerGB16 = 17825840,
        BayerGR4p = 17039629,
        BayerGR8 = 17301512,
        BayerGR10 = 17825804,
        BayerGR10p = 17432662,
        BayerGR12 = 17825808,
        BayerGR12p = 17563735,
        BayerGR14 = 17826057,
        BayerGR14p = 17694981,
        BayerGR16 = 17825838,
        BayerRG4p = 17039630,
        BayerRG8 = 17301513,
        BayerRG10 = 17825805,
        BayerRG10p = 17432664,
        BayerRG12 = 17825809,
        BayerRG12p = 17563737,
        BayerRG14 = 17826058,
        BayerRG14p = 17694982,
        BayerRG16 = 17825839,
        RGBa8 = 35651606,
        RGB8 = 35127316,
        RGB10p32 = 35651613,
        BGRa8 = 35651607,
        BGRa10 = 37748812,
        BGRa12 = 37748814,
        BGRa14 = 37748816,
        BGRa16 = 37748817,
        BGR8 = 35127317,
        BGR10 = 36700185,
        BGR12 = 36700187,
        BGR14 = 36700234,
        BGR16 = 36700235,
        RGB8_Planar = 35127329,
        RGB10_Planar = 36700194,
        RGB12_Planar = 36700195,
        RGB16_Planar = 36700196,
        BGR10p = 35520584,
        BGR12p = 35913801,
        RGB10p = 35520604,
        RGB12p = 35913821,
        RGB16 = 36700211,
        /// <summary>
        /// CBGR10p32, every Pol1 member and CYCbCr420_8_YY_Cb_Cr_Planar are negative as int. A test
        /// such as value &gt; 0 excludes them, and sorting by value puts them before every other
        /// member.
        /// </summary>
        CBGR10p32 = -2111832063,
        YCbCr8 = 35127387,
        YCbCr411_8 = 34340954,
        YCbCr422_8 = 34603067,
        YCbCr709_422_8 = 34603073,
        YCbCr601_422_8 = 34603070,
        YCbCr411_8_CbYYCrYY = 34340924,
        YCbCr601_411_8_CbYYCrYY = 34340927,
        YCbCr709_411_8_CbYYCrYY = 34340930,
        YCbCr422_8_CbYCrY = 34603075,
        YCbCr601_422_8_CbYCrY = 34603076,
        YCbCr709_422_8_CbYCrY = 34603077,
        YCbCr8_CbYCr = 35127354,
        YCbCr601_8_CbYCr = 35127357,
        YCbCr709_8_CbYCr = 35127360,
        YUV411_8_UYYVYY = 34340894,
        YUV422_8_UYVY = 34603039,
        YUV8_UYV = 35127328,
        YUV422_8 = 34603058,
        /// <summary>
        /// The Packed members and the GVSP_ members below them share values pairwise; Mono10Packed
        /// and GVSP_Mono10Packed are both 17563652. Because they are the same value, comparing
        /// against either name succeeds for it, and a switch cannot have case labels for both
        /// names. Enum.ToString on such a value may return either name.
        /// </summary>
        Mono10Packed = 17563652,
        Mono12Packed = 17563654,
        BayerBG10Packed = 17563689,
        BayerBG12Packed = 17563693,
        BayerGB10Packed = 17563688,
        BayerGB12Packed = 17563692,
        BayerGR10Packed = 17563686,
        BayerGR12Packed = 17563690,
        BayerRG10Packed = 17563687,
        BayerRG12Packed = 17563691,
        GVSP_Mono10Packed = 17563652,
        GVSP_Mono12Packed = 17563654,
        GVSP_BayerBG10Packed = 17563689,
        GVSP_BayerBG12Packed = 17563693,
        GVSP_BayerGB10Packed = 17563688,
        GVSP_BayerGB12Packed = 17563692,
        GVSP_BayerGR10Packed = 17563686,
        GVSP_BayerGR12Packed = 17563690,
        GVSP_BayerRG10Packed = 17563687,
        GVSP_BayerRG12Packed = 17563691,
        /// <summary>
        /// Declaration order carries no meaning here; only the numbers matter. Data32f (18874652)
        /// is listed before Data32s (18874651), and Data64f likewise before Data64s.
        /// </summary>
        Data8 = 17301782,
        Data8s = 17301783,
        Data16 = 17826072,
        Data16s = 17826073,
        Data32 = 18874650,
        Data32f = 18874652,
        Data32s = 18874651,
        Data64 = 20971805,
        Data64f = 20971807,
        Data64s = 20971806,
        Pol1Mono8 = -2130182142,
        Pol1MonoX8 = -2130182141,
        Pol1MonoY8 = -2130182140,
        Pol1MonoXY8 = -2130182139,
        Pol1Mono10 = -2129657850,
        Pol1MonoX10 = -2129657849,
        Pol1MonoY10 = -2129657848,
        Pol1MonoXY10 = -2129657847,
        Pol1Mono12 = -2129657846,
        Pol1MonoX12 = -2129657845,
        Pol1MonoY12 = -2129657844,
        Pol1MonoXY12 = -2129657843,
        Pol1BayerRG8 = -2130182130,
        Pol1BayerRGX8 = -2130182129,
        Pol1BayerRGY8 = -2130182128,
        Pol1BayerRGXY8 = -2130182127,
        Pol1BayerRG10 = -2129657838,
        Pol1BayerRGX10 = -2129657837,
        Pol1BayerRGY10 = -2129657836,
        Pol1BayerRGXY10 = -2129657835,
        Pol1BayerRG12 = -2129657834,
        Pol1BayerRGX12 = -2129657833,
        Pol1BayerRGY12 = -2129657832,
        Pol1BayerRGXY12 = -2129657831,
        Pol1Mono10p = -2130051046,
        Pol1MonoX10p = -2130051045,
        Pol1MonoY10p = -2130051044,
        Pol1MonoXY10p = -2130051043,
        Pol1Mono12p = -2129919970,
        Pol1MonoX12p = -2129919969,
        Pol1MonoY12p = -2129919968,
        Pol1MonoXY12p = -2129919967,
        Pol1BayerRG10p = -2130051038,
        Pol1BayerRGX10p = -2130051037,
        Pol1BayerRGY10p = -2130051036,
        Pol1BayerRGXY10p = -2130051035,
        Pol1BayerRG12p = -2129919962,
        Pol1BayerRGX12p = -2129919961,
        Pol1BayerRGY12p = -2129919960,
        Pol1BayerRGXY12p = -2129919959,
        Pol1MonoC8 = -2130182102,
        Pol1MonoXC8 = -2130182101,
        Pol1MonoYC8 = -2130182100,
        Pol1MonoXYC8 = -2130182099,
        Pol1MonoC10 = -2129657810,
        Pol1MonoXC10 = -2129657809,
        Pol1MonoYC10 = -2129657808,
        Pol1MonoXYC10 = -2129657807,
        Pol1MonoC12 = -2129657806,
        Pol1MonoXC12 = -2129657805,
        Pol1MonoYC12 = -2129657804,
        Pol1MonoXYC12 = -2129657803,
        Pol1BayerRGC8 = -2130182090,
        Pol1BayerRGXC8 = -2130182089,
        Pol1BayerRGYC8 = -2130182088,
        Pol1BayerRGXYC8 = -2130182087,
        Pol1BayerRGC10 = -2129657798,
        Pol1BayerRGXC10 = -2129657797,
        Pol1BayerRGYC10 = -2129657796,
        Pol1BayerRGXYC10 = -2129657795,
        Pol1BayerRGC12 = -2129657794,
        Pol1BayerRGXC12 = -2129657793,
        Pol1BayerRGYC12 = -2129657792,
        Pol1BayerRGXYC12 = -2129657791,
        Pol1MonoC10p = -2130051006,
        Pol1MonoXC10p = -2130051005,
        Pol1MonoYC10p = -2130051004,
        Pol1MonoXYC10p = -2130051003,
        Pol1MonoC12p = -2129919930,
        Pol1MonoXC12p = -2129919929,
        Pol1MonoYC12p = -2129919928,
        Pol1MonoXYC12p = -2129919927,
        Pol1BayerRGC10p = -2130050998,
        Pol1BayerRGXC10p = -2130050997,
        Pol1BayerRGYC10p = -2130050996,
        Pol1BayerRGXYC10p = -2130050995,
        Pol1BayerRGC12p = -2129919922,
        Pol1BayerRGXC12p = -2129919921,
        Pol1BayerRGYC12p = -2129919920,
        Pol1BayerRGXYC12p = -2129919919,
        CYCbCr420_8_YY_Cb_Cr_Planar = -2113142446,
    }

    /// <summary>
    /// Auto is 0, so an unassigned preview mode is automatic. Count (2) is one past Manual.
    /// </summary>
    public enum eStPreviewPixelFormatMode : int
    {
        Auto = 0,
        Manual = 1,
        Count = 2,
    }

    /// <summary>
    /// WholeImage is 0, so the default region is the whole image. Count (3) is one past
    /// CenterOfImage.
    /// </summary>
    public enum eStROIMode : int
    {
        WholeImage = 0,
        Manual = 1,
        CenterOfImage = 2,
        Count = 3,
    }

    /// <summary>
    /// Off is 0, so the default applies no rotation. Count (3) is one past Counterclockwise90.
    /// </summary>
    public enum eStRotationMode : int
    {
        Off = 0,
        Clockwise90 = 1,
        Counterclockwise90 = 2,
        Count = 3,
    }

    /// <summary>
    /// StApiRaw is 0, so an unassigned format selects it. Count (6) is one past CSV and can bound a
    /// loop over the formats.
    /// </summary>
    public enum eStStillImageFileFormat : int
    {
        StApiRaw = 0,
        Bitmap = 1,
        JPEG = 2,
        TIFF = 3,
        PNG = 4,
        CSV = 5,
        Count = 6,
    }

    /// <summary>
    /// Default and the member after it both have the value 0, so they are indistinguishable at run
    /// time, and ToString on 0 may give either name. VendorCount is 5, which equals the number of
    /// distinct values (0 to 4), not the number of option names (6).
    /// </summary>
    public enum eStSystemVendor : int
    {
        Default = 0,
        Beltevio = 0,
        Euresys = 1,
        Kaya = 2,
        SiliconSoftware = 3,
        ActiveSilicon = 4,
        VendorCount = 5,
    }

    /// <summary>
    /// Return is 0, so unless ThrowException is chosen explicitly, the default behaviour is to
    /// return rather than throw. Count (2) is one past the last option.
    /// </summary>
    public enum eStTimeoutHandling : int
    {
        Return = 0,
        ThrowException = 1,
        Count = 2,
    }

    /// <summary>
    /// Nothing in this enum or in eStVideoFileFormat ties a compression to a container. Each enum
    /// ends with its own Count of 3.
    /// </summary>
    public enum eStVideoFileCompression : int
    {
        Uncompressed = 0,
        MotionJPEG = 1,
        VP8 = 2,
        Count = 3,
    }

    /// <summary>
    /// AVI1 is 0 and is therefore the default container. Count (3) is one past WebM.
    /// </summary>
    public enum eStVideoFileFormat : int
    {
        AVI1 = 0,
        AVI2 = 1,
        WebM = 2,
        Count = 3,
    }

    /// <summary>
    /// Modal is 0, so the default window mode is modal. Count (4) is one past Child.
    /// </summary>
    public enum eStWindowMode : int
    {
        Modal = 0,
        Modaless = 1,
        ModalessOnNewThread = 2,
        Child = 3,
        Count = 4,
    }

    /// <summary>
    /// The types run from 0 to 3 and Count (4) equals how many there are, so a cast of any type to
    /// int can index an array sized by Count.
    /// </summary>
    public enum eStWindowType : int
    {
        DeviceSelection = 0,
        ImageDisplay = 1,
        NodeMapDisplay = 2,
        GraphDisplay = 3,
        Count = 4,
    }

    /// <summary>
    /// Manual is 0, so the default zoom is manual rather than fit to window. Count (2) is one past
    /// the last option.
    /// </summary>
    public enum eStZoomMode : int
    {
        Manual = 0,
        FitToTheWindowSize = 1,
        Count = 2,
    }
}
