internal partial class Module1
{
// Vendor-specific formats whose codes are shared by both enumerations (inclusive ranges).
private static readonly uint[,] VendorPixelFormatRanges = new uint[,]
  {
  { 0x81080002u, 0x81080005u },
  { 0x8108000Eu, 0x81080011u },
  { 0x8108002Au, 0x8108002Du },
  { 0x81080036u, 0x81080039u },
  { 0x810A001Bu, 0x810A001Du },
  { 0x810A0022u, 0x810A0025u },
  { 0x810A0042u, 0x810A0045u },
  { 0x810A004Au, 0x810A004Du },
  { 0x810C001Fu, 0x810C0021u },
  { 0x810C0026u, 0x810C0029u },
  { 0x810C0046u, 0x810C0049u },
  { 0x810C004Eu, 0x810C0051u },
  { 0x81100007u, 0x8110000Du },
  { 0x81100012u, 0x81100019u },
  { 0x8110002Eu, 0x81100035u },
  { 0x8110003Au, 0x81100041u }
  };

/// <summary>
/// Translates a pixel-format value from the wrapper's eStPixelFormatNamingConvention enumeration
/// into the native StApi EStPixelFormatNamingConvention_t value. Every named format has its own
/// case, which returns the native member with the identical name, so these cases pair formats by
/// name rather than by numeric value. Any other value falls to the default branch, which reads its
/// raw code as a uint and, when that code lies inside one of the ranges in VendorPixelFormatRanges,
/// returns it unchanged cast to the native type. A value found neither among the cases nor in the
/// ranges comes back as the native type cast from -1 instead of raising an exception, so callers
/// must test for that result themselves. The method only reads the static table and keeps no other
/// state, so calls need no particular order.
/// </summary>
internal static StApi.EStPixelFormatNamingConvention_t
  Convert(Beltevio.StApiDotNET.eStPixelFormatNamingConvention pixelFormatNamingConvention)
  {
  // Every case body ends in a return, so no case falls through and the order of the labels has no
  // effect on the result. A new format can therefore be added at any position, as long as its
  // label is not already present; a duplicate label will not compile.
  switch (pixelFormatNamingConvention)
    {
    // Example: wrapper Mono8 lands on its case below and returns native Mono8. Because the return
    // names the member, the result stays right even if the two enumerations give Mono8 different
    // numbers. A wrapper format that has no case here goes to the default path instead.
    case Beltevio.StApiDotNET.eStPixelFormatNamingConvention.Mono1p:
      {
      return StApi.EStPixelFormatNamingConvention_t.Mono1p;
      }
    case Beltevio.StApiDotNET.eStPixelFormatNamingConvention.Mono2p:
      {
      return StApi.EStPixelFormatNamingConvention_t.Mono2p;
      }
    case Beltevio.StApiDotNET.eStPixelFormatNamingConvention.Mono4p:
      {
      return StApi.EStPixelFormatNamingConvention_t.Mono4p;
      }
    case Beltevio.StApiDotNET.eStPixelFormatNamingConvention.Mono8:
      {
      return StApi.EStPixelFormatNamingConvention_t.Mono8;
      }
    case Beltevio.StApiDotNET.eStPixelFormatNamingConvention.Mono10:
      {
      return StApi.EStPixelFormatNamingConvention_t.Mono10;
      }
    case Beltevio.StApiDotNET.eStPixelFormatNamingConvention.Mono10p:
      {
      return StApi.EStPixelFormatNamingConvention_t.Mono10p;
      }
    // The GVSP packed names sit beside the Mono10p and Mono12p names, and each maps to its own
    // native member. The two spellings therefore stay distinct through conversion instead of being
    // merged into one.
    case Beltevio.StApiDotNET.eStPixelFormatNamingConvention.GVSP_Mono10Packed:
      {
      return StApi.EStPixelFormatNamingConvention_t.GVSP_Mono10Packed;
      }
    case Beltevio.StApiDotNET.eStPixelFormatNamingConvention.GVSP_Mono12Packed:
      {
      return StApi.EStPixelFormatNamingConvention_t.GVSP_Mono12Packed;
      }
    case Beltevio.StApiDotNET.eStPixelFormatNamingConvention.Mono12:
      {
      return StApi.EStPixelFormatNamingConvention_t.Mono12;
      }
    case Beltevio.StApiDotNET.eStPixelFormatNamingConvention.Mono12p:
      {
      return StApi.EStPixelFormatNamingConvention_t.Mono12p;
      }
    case Beltevio.StApiDotNET.eStPixelFormatNamingConvention.Mono14:
      {
      return StApi.EStPixelFormatNamingConvention_t.Mono14;
      }
    case Beltevio.StApiDotNET.eStPixelFormatNamingConvention.Mono14p:
      {
      return StApi.EStPixelFormatNamingConvention_t.Mono14p;
      }
    case Beltevio.StApiDotNET.eStPixelFormatNamingConvention.Mono16:
      {
      return StApi.EStPixelFormatNamingConvention_t.Mono16;
      }
    // From here the Bayer cases come in groups of four, one per colour-filter order (GR, RG, GB,
    // BG) at a given bit depth. When a depth is added, all four orders need a case. Any order left
    // out goes to the default branch, where it is returned only if its code falls in a range, and
    // otherwise comes back as -1.
    case Beltevio.StApiDotNET.eStPixelFormatNamingConvention.BayerGR4p:
      {
      return StApi.EStPixelFormatNamingConvention_t.BayerGR4p;
      }
    case Beltevio.StApiDotNET.eStPixelFormatNamingConvention.BayerRG4p:
      {
      return StApi.EStPixelFormatNamingConvention_t.BayerRG4p;
      }
    case Beltevio.StApiDotNET.eStPixelFormatNamingConvention.BayerGB4p:
      {
      return StApi.EStPixelFormatNamingConvention_t.BayerGB4p;
      }
    case Beltevio.StApiDotNET.eStPixelFormatNamingConvention.BayerBG4p:
      {
      return StApi.EStPixelFormatNamingConvention_t.BayerBG4p;
      }
    case Beltevio.StApiDotNET.eStPixelFormatNamingConvention.BayerGR8:
      {
      return StApi.EStPixelFormatNamingConvention_t.BayerGR8;
      }
    case Beltevio.StApiDotNET.eStPixelFormatNamingConvention.BayerRG8:
      {
      return StApi.EStPixelFormatNamingConvention_t.BayerRG8;
      }
    case Beltevio.StApiDotNET.eStPixelFormatNamingConvention.BayerGB8:
      {
      return StApi.EStPixelFormatNamingConvention_t.BayerGB8;
      }
    case Beltevio.StApiDotNET.eStPixelFormatNamingConvention.BayerBG8:
      {
      return StApi.EStPixelFormatNamingConvention_t.BayerBG8;
      }
    // Data cases are interleaved with the Bayer groups here and again further down. Where a label
    // sits among the others changes nothing; only whether a case exists matters.
    case Beltevio.StApiDotNET.eStPixelFormatNamingConvention.Data8:
      {
      return StApi.EStPixelFormatNamingConvention_t.Data8;
      }
    case Beltevio.StApiDotNET.eStPixelFormatNamingConvention.Data8s:
      {
      return StApi.EStPixelFormatNamingConvention_t.Data8s;
      }
    case Beltevio.StApiDotNET.eStPixelFormatNamingConvention.BayerGR10:
      {
      return StApi.EStPixelFormatNamingConvention_t.BayerGR10;
      }
    case Beltevio.StApiDotNET.eStPixelFormatNamingConvention.BayerRG10:
      {
      return StApi.EStPixelFormatNamingConvention_t.BayerRG10;
      }
    case Beltevio.StApiDotNET.eStPixelFormatNamingConvention.BayerGB10:
      {
      return StApi.EStPixelFormatNamingConvention_t.BayerGB10;
      }
    case Beltevio.StApiDotNET.eStPixelFormatNamingConvention.BayerBG10:
      {
      return StApi.EStPixelFormatNamingConvention_t.BayerBG10;
      }
    case Beltevio.StApiDotNET.eStPixelFormatNamingConvention.Data16:
      {
      return StApi.EStPixelFormatNamingConvention_t.Data16;
      }
    case Beltevio.StApiDotNET.eStPixelFormatNamingConvention.Data16s:
      {
      return StApi.EStPixelFormatNamingConvention_t.Data16s;
      }
    // The p-suffixed and Packed-suffixed Bayer groups below are separate wrapper members, and they
    // map to separate native members, so a caller's choice between them is kept.
    case Beltevio.StApiDotNET.eStPixelFormatNamingConvention.BayerGR10p:
      {
      return StApi.EStPixelFormatNamingConvention_t.BayerGR10p;
      }
    case Beltevio.StApiDotNET.eStPixelFormatNamingConvention.BayerRG10p:
      {
      return StApi.EStPixelFormatNamingConvention_t.BayerRG10p;
      }
    case Beltevio.StApiDotNET.eStPixelFormatNamingConvention.BayerGB10p:
      {
      return StApi.EStPixelFormatNamingConvention_t.BayerGB10p;
      }
    case Beltevio.StApiDotNET.eStPixelFormatNamingConvention.BayerBG10p:
      {
      return StApi.EStPixelFormatNamingConvention_t.BayerBG10p;
      }
    case Beltevio.StApiDotNET.eStPixelFormatNamingConvention.BayerGR10Packed:
      {
      return StApi.EStPixelFormatNamingConvention_t.BayerGR10Packed;
      }
    case Beltevio.StApiDotNET.eStPixelFormatNamingConvention.BayerRG10Packed:
      {
      return StApi.EStPixelFormatNamingConvention_t.BayerRG10Packed;
      }
    case Beltevio.StApiDotNET.eStPixelFormatNamingConvention.BayerGB10Packed:
      {
      return StApi.EStPixelFormatNamingConvention_t.BayerGB10Packed;
      }
    case Beltevio.StApiDotNET.eStPixelFormatNamingConvention.BayerBG10Packed:
      {
      return StApi.EStPixelFormatNamingConvention_t.BayerBG10Packed;
      }
    case Beltevio.StApiDotNET.eStPixelFormatNamingConvention.BayerGR12:
      {
      return StApi.EStPixelFormatNamingConvention_t.BayerGR12;
      }
    case Beltevio.StApiDotNET.eStPixelFormatNamingConvention.BayerRG12:
      {
      return StApi.EStPixelFormatNamingConvention_t.BayerRG12;
      }
    case Beltevio.StApiDotNET.eStPixelFormatNamingConvention.BayerGB12:
      {
      return StApi.EStPixelFormatNamingConvention_t.BayerGB12;
      }
    case Beltevio.StApiDotNET.eStPixelFormatNamingConvention.BayerBG12:
      {
      return StApi.EStPixelFormatNamingConvention_t.BayerBG12;
      }
    case Beltevio.StApiDotNET.eStPixelFormatNamingConvention.BayerGR12p:
      {
      return StApi.EStPixelFormatNamingConvention_t.BayerGR12p;
      }
    case Beltevio.StApiDotNET.eStPixelFormatNamingConvention.BayerRG12p:
      {
      return StApi.EStPixelFormatNamingConvention_t.BayerRG12p;
      }
    case Beltevio.StApiDotNET.eStPixelFormatNamingConvention.BayerGB12p:
      {
      return StApi.EStPixelFormatNamingConvention_t.BayerGB12p;
      }
    case Beltevio.StApiDotNET.eStPixelFormatNamingConvention.BayerBG12p:
      {
      return StApi.EStPixelFormatNamingConvention_t.BayerBG12p;
      }
    // Data32 sits between the 12-bit and 14-bit Bayer groups. As with the other Data entries, the
    // only rule is one case per wrapper member.
    case Beltevio.StApiDotNET.eStPixelFormatNamingConvention.Data32:
      {
      return StApi.EStPixelFormatNamingConvention_t.Data32;
      }
    case Beltevio.StApiDotNET.eStPixelFormatNamingConvention.BayerGR14:
      {
      return StApi.EStPixelFormatNamingConvention_t.BayerGR14;
      }
    case Beltevio.StApiDotNET.eStPixelFormatNamingConvention.BayerRG14:
      {
      return StApi.EStPixelFormatNamingConvention_t.BayerRG14;
      }
    case Beltevio.StApiDotNET.eStPixelFormatNamingConvention.BayerGB14:
      {
      return StApi.EStPixelFormatNamingConvention_t.BayerGB14;
      }
    case Beltevio.StApiDotNET.eStPixelFormatNamingConvention.BayerBG14:
      {
      return StApi.EStPixelFormatNamingConvention_t.BayerBG14;
      }
    case Beltevio.StApiDotNET.eStPixelFormatNamingConvention.BayerGR14p:
      {
      return StApi.EStPixelFormatNamingConvention_t.BayerGR14p;
      }
    case Beltevio.StApiDotNET.eStPixelFormatNamingConvention.BayerRG14p:
      {
      return StApi.EStPixelFormatNamingConvention_t.BayerRG14p;
      }
    case Beltevio.StApiDotNET.eStPixelFormatNamingConvention.BayerGB14p:
      {
      return StApi.EStPixelFormatNamingConvention_t.BayerGB14p;
      }
    case Beltevio.StApiDotNET.eStPixelFormatNamingConvention.BayerBG14p:
      {
      return StApi.EStPixelFormatNamingConvention_t.BayerBG14p;
      }
    case Beltevio.StApiDotNET.eStPixelFormatNamingConvention.BayerGR16:
      {
      return StApi.EStPixelFormatNamingConvention_t.BayerGR16;
      }
    case Beltevio.StApiDotNET.eStPixelFormatNamingConvention.BayerRG16:
      {
      return StApi.EStPixelFormatNamingConvention_t.BayerRG16;
      }
    case Beltevio.StApiDotNET.eStPixelFormatNamingConvention.BayerGB16:
      {
      return StApi.EStPixelFormatNamingConvention_t.BayerGB16;
      }
    case Beltevio.StApiDotNET.eStPixelFormatNamingConvention.BayerBG16:
      {
      return StApi.EStPixelFormatNamingConvention_t.BayerBG16;
      }
    case Beltevio.StApiDotNET.eStPixelFormatNamingConvention.Data32s:
      {
      return StApi.EStPixelFormatNamingConvention_t.Data32s;
      }
    case Beltevio.StApiDotNET.eStPixelFormatNamingConvention.Data32f:
      {
      return StApi.EStPixelFormatNamingConvention_t.Data32f;
      }
    // Mono32 is handled well away from the first group of Mono cases. Someone scanning only that
    // group would miss it, so search by name before adding a case, since a second label for the
    // same member will not compile.
    case Beltevio.StApiDotNET.eStPixelFormatNamingConvention.Mono32:
      {
      return StApi.EStPixelFormatNamingConvention_t.Mono32;
      }
    case Beltevio.StApiDotNET.eStPixelFormatNamingConvention.BayerGR12Packed:
      {
      return StApi.EStPixelFormatNamingConvention_t.BayerGR12Packed;
      }
    case Beltevio.StApiDotNET.eStPixelFormatNamingConvention.BayerRG12Packed:
      {
      return StApi.EStPixelFormatNamingConvention_t.BayerRG12Packed;
      }
    case Beltevio.StApiDotNET.eStPixelFormatNamingConvention.BayerGB12Packed:
      {
      return StApi.EStPixelFormatNamingConvention_t.BayerGB12Packed;
      }
    case Beltevio.StApiDotNET.eStPixelFormatNamingConvention.BayerBG12Packed:
      {
      return StApi.EStPixelFormatNamingConvention_t.BayerBG12Packed;
      }
    // The YCbCr cases cover the plain, 601 and 709 variants in several component orders. Each
    // variant is its own member on both sides, so, for example, YCbCr601_422_8 and YCbCr709_422_8
    // never map to each other or to the plain YCbCr422_8.
    case Beltevio.StApiDotNET.eStPixelFormatNamingConvention.YCbCr411_8:
      {
      return StApi.EStPixelFormatNamingConvention_t.YCbCr411_8;
      }
    case Beltevio.StApiDotNET.eStPixelFormatNamingConvention.YCbCr411_8_CbYYCrYY:
      {
      return StApi.EStPixelFormatNamingConvention_t.YCbCr411_8_CbYYCrYY;
      }
    case Beltevio.StApiDotNET.eStPixelFormatNamingConvention.YCbCr422_8:
      {
      return StApi.EStPixelFormatNamingConvention_t.YCbCr422_8;
      }
    case Beltevio.StApiDotNET.eStPixelFormatNamingConvention.YCbCr422_8_CbYCrY:
      {
      return StApi.EStPixelFormatNamingConvention_t.YCbCr422_8_CbYCrY;
      }
    case Beltevio.StApiDotNET.eStPixelFormatNamingConvention.YCbCr8:
      {
      return StApi.EStPixelFormatNamingConvention_t.YCbCr8;
      }
    case Beltevio.StApiDotNET.eStPixelFormatNamingConvention.YCbCr8_CbYCr:
      {
      return StApi.EStPixelFormatNamingConvention_t.YCbCr8_CbYCr;
      }
    case Beltevio.StApiDotNET.eStPixelFormatNamingConvention.YCbCr601_8_CbYCr:
      {
      return StApi.EStPixelFormatNamingConvention_t.YCbCr601_8_CbYCr;
      }
    case Beltevio.StApiDotNET.eStPixelFormatNamingConvention.YCbCr709_8_CbYCr:
      {
      return StApi.EStPixelFormatNamingConvention_t.YCbCr709_8_CbYCr;
      }
    case Beltevio.StApiDotNET.eStPixelFormatNamingConvention.YCbCr601_411_8_CbYYCrYY:
      {
      return StApi.EStPixelFormatNamingConvention_t.YCbCr601_411_8_CbYYCrYY;
      }
    case Beltevio.StApiDotNET.eStPixelFormatNamingConvention.YCbCr601_422_8:
      {
      return StApi.EStPixelFormatNamingConvention_t.YCbCr601_422_8;
      }
    case Beltevio.StApiDotNET.eStPixelFormatNamingConvention.YCbCr601_422_8_CbYCrY:
      {
      return StApi.EStPixelFormatNamingConvention_t.YCbCr601_422_8_CbYCrY;
      }
    case Beltevio.StApiDotNET.eStPixelFormatNamingConvention.YCbCr709_411_8_CbYYCrYY:
      {
      return StApi.EStPixelFormatNamingConvention_t.YCbCr709_411_8_CbYYCrYY;
      }
    case Beltevio.StApiDotNET.eStPixelFormatNamingConvention.YCbCr709_422_8:
      {
      return StApi.EStPixelFormatNamingConvention_t.YCbCr709_422_8;
      }
    case Beltevio.StApiDotNET.eStPixelFormatNamingConvention.YCbCr709_422_8_CbYCrY:
      {
      return StApi.EStPixelFormatNamingConvention_t.YCbCr709_422_8_CbYCrY;
      }
    // RGB, BGR and alpha-bearing cases follow. Members such as RGB8 and RGB8_Planar are distinct,
    // and each returns only its same-named native counterpart.
    case Beltevio.StApiDotNET.eStPixelFormatNamingConvention.RGB8:
      {
      return StApi.EStPixelFormatNamingConvention_t.RGB8;
      }
    case Beltevio.StApiDotNET.eStPixelFormatNamingConvention.RGB8_Planar:
      {
      return StApi.EStPixelFormatNamingConvention_t.RGB8_Planar;
      }
    case Beltevio.StApiDotNET.eStPixelFormatNamingConvention.RGB10_Planar:
      {
      return StApi.EStPixelFormatNamingConvention_t.RGB10_Planar;
      }
    case Beltevio.StApiDotNET.eStPixelFormatNamingConvention.RGB12_Planar:
      {
      return StApi.EStPixelFormatNamingConvention_t.RGB12_Planar;
      }
    case Beltevio.StApiDotNET.eStPixelFormatNamingConvention.RGB16_Planar:
      {
      return StApi.EStPixelFormatNamingConvention_t.RGB16_Planar;
      }
    case Beltevio.StApiDotNET.eStPixelFormatNamingConvention.RGB16:
      {
      return StApi.EStPixelFormatNamingConvention_t.RGB16;
      }
    case Beltevio.StApiDotNET.eStPixelFormatNamingConvention.RGB10p32:
      {
      return StApi.EStPixelFormatNamingConvention_t.RGB10p32;
      }
    case Beltevio.StApiDotNET.eStPixelFormatNamingConvention.RGB10p:
      {
      return StApi.EStPixelFormatNamingConvention_t.RGB10p;
      }
    case Beltevio.StApiDotNET.eStPixelFormatNamingConvention.RGB12p:
      {
      return StApi.EStPixelFormatNamingConvention_t.RGB12p;
      }
    case Beltevio.StApiDotNET.eStPixelFormatNamingConvention.BGR8:
      {
      return StApi.EStPixelFormatNamingConvention_t.BGR8;
      }
    case Beltevio.StApiDotNET.eStPixelFormatNamingConvention.BGR10:
      {
      return StApi.EStPixelFormatNamingConvention_t.BGR10;
      }
    case Beltevio.StApiDotNET.eStPixelFormatNamingConvention.BGR12:
      {
      return StApi.EStPixelFormatNamingConvention_t.BGR12;
      }
    case Beltevio.StApiDotNET.eStPixelFormatNamingConvention.BGR14:
      {
      return StApi.EStPixelFormatNamingConvention_t.BGR14;
      }
    case Beltevio.StApiDotNET.eStPixelFormatNamingConvention.BGR16:
      {
      return StApi.EStPixelFormatNamingConvention_t.BGR16;
      }
    case Beltevio.StApiDotNET.eStPixelFormatNamingConvention.CBGR10p32:
      {
      return StApi.EStPixelFormatNamingConvention_t.CBGR10p32;
      }
    case Beltevio.StApiDotNET.eStPixelFormatNamingConvention.BGR10p:
      {
      return StApi.EStPixelFormatNamingConvention_t.BGR10p;
      }
    case Beltevio.StApiDotNET.eStPixelFormatNamingConvention.BGR12p:
      {
      return StApi.EStPixelFormatNamingConvention_t.BGR12p;
      }
    case Beltevio.StApiDotNET.eStPixelFormatNamingConvention.RGBa8:
      {
      return StApi.EStPixelFormatNamingConvention_t.RGBa8;
      }
    case Beltevio.StApiDotNET.eStPixelFormatNamingConvention.BGRa8:
      {
      return StApi.EStPixelFormatNamingConvention_t.BGRa8;
      }
    case Beltevio.StApiDotNET.eStPixelFormatNamingConvention.BGRa10:
      {
      return StApi.EStPixelFormatNamingConvention_t.BGRa10;
      }
    case Beltevio.StApiDotNET.eStPixelFormatNamingConvention.BGRa12:
      {
      return StApi.EStPixelFormatNamingConvention_t.BGRa12;
      }
    case Beltevio.StApiDotNET.eStPixelFormatNamingConvention.BGRa14:
      {
      return StApi.EStPixelFormatNamingConvention_t.BGRa14;
      }
    case Beltevio.StApiDotNET.eStPixelFormatNamingConvention.BGRa16:
      {
      return StApi.EStPixelFormatNamingConvention_t.BGRa16;
      }
    // The YUV cases are kept apart from the YCbCr cases above, so YUV422_8 and YCbCr422_8 each map
    // to their own native member.
    case Beltevio.StApiDotNET.eStPixelFormatNamingConvention.YUV411_8_UYYVYY:
      {
      return StApi.EStPixelFormatNamingConvention_t.YUV411_8_UYYVYY;
      }
    case Beltevio.StApiDotNET.eStPixelFormatNamingConvention.YUV422_8:
      {
      return StApi.EStPixelFormatNamingConvention_t.YUV422_8;
      }
    case Beltevio.StApiDotNET.eStPixelFormatNamingConvention.YUV422_8_UYVY:
      {
      return StApi.EStPixelFormatNamingConvention_t.YUV422_8_UYVY;
      }
    case Beltevio.StApiDotNET.eStPixelFormatNamingConvention.YUV8_UYV:
      {
      return StApi.EStPixelFormatNamingConvention_t.YUV8_UYV;
      }
    // The 64-bit Data members close the Data family. Like Data8 through Data32f, each s- or
    // f-suffixed variant needs a case of its own, or it falls to the range check.
    case Beltevio.StApiDotNET.eStPixelFormatNamingConvention.Data64:
      {
      return StApi.EStPixelFormatNamingConvention_t.Data64;
      }
    case Beltevio.StApiDotNET.eStPixelFormatNamingConvention.Data64s:
      {
      return StApi.EStPixelFormatNamingConvention_t.Data64s;
      }
    case Beltevio.StApiDotNET.eStPixelFormatNamingConvention.Data64f:
      {
      return StApi.EStPixelFormatNamingConvention_t.Data64f;
      }
    case Beltevio.StApiDotNET.eStPixelFormatNamingConvention.CYCbCr420_8_YY_Cb_Cr_Planar:
      {
      return StApi.EStPixelFormatNamingConvention_t.CYCbCr420_8_YY_Cb_Cr_Planar;
      }
    // The Pol1 cases are the last named ones. Any wrapper value not matched by this point goes to
    // default, whether or not it is a defined wrapper member.
    case Beltevio.StApiDotNET.eStPixelFormatNamingConvention.Pol1Mono12p:
      {
      return StApi.EStPixelFormatNamingConvention_t.Pol1Mono12p;
      }
    case Beltevio.StApiDotNET.eStPixelFormatNamingConvention.Pol1Mono10p:
      {
      return StApi.EStPixelFormatNamingConvention_t.Pol1Mono10p;
      }
    case Beltevio.StApiDotNET.eStPixelFormatNamingConvention.Pol1Mono10:
      {
      return StApi.EStPixelFormatNamingConvention_t.Pol1Mono10;
      }
    // Every value without a case above arrives here. That includes numbers that are not defined
    // members of the wrapper enumeration, because a C# enum variable can hold any value of its
    // underlying type.
    default:
      {
      // The explicit cast takes the raw numeric code so it can be compared with the uint bounds in
      // the table. The conversion is numeric, not by name, which is why this path relies on both
      // enumerations sharing these codes.
      uint code = (uint)pixelFormatNamingConvention;
      // GetLength(0) gives the row count, which is 16 for the table as written. Column 0 of each
      // row is the lower bound and column 1 the upper, so rows added to the table are scanned
      // without any change here. An empty table would skip the loop and send every input here to
      // -1.
      for (int i = 0; i < VendorPixelFormatRanges.GetLength(0); i++)
        {
        // Both comparisons are inclusive. Example: 0x81080003u lies within row 0 (0x81080002u to
        // 0x81080005u) and is returned at once. By contrast, 0x81080006u exceeds that row's upper
        // bound and is below every later row's lower bound, so it fails all rows. Overlapping rows
        // would do no harm, since any match returns the same code.
        if (code >= VendorPixelFormatRanges[i, 0] && code <= VendorPixelFormatRanges[i, 1])
          {
          // The matched code passes through unchanged by numeric cast, so the native value equals
          // the wrapper value. No name check is made here, so a correct result rests on the two
          // enumerations agreeing on every code inside the ranges.
          return (StApi.EStPixelFormatNamingConvention_t)code;
          }
        }
      // A code outside every range ends here: the constant -1 is cast to the native type and
      // returned as one sentinel shared by all unmatched inputs, rather than throwing. Callers
      // that need to tell a failed conversion apart must compare the result against this value.
      return ((StApi.EStPixelFormatNamingConvention_t)(-1));
      }
    }
  }
}
