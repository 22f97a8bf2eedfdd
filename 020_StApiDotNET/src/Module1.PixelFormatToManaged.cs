/*
 * Converts a pixel-format value from the native StApi enumeration into the managed
 * eStPixelFormatNamingConvention enumeration using a single static switch. Each listed native
 * member returns the managed member whose name matches once the StPFNC_ prefix is dropped. Every
 * other input returns Unknown instead of throwing. The method reads no fields and keeps no state,
 * so separate calls share nothing and can happen in any order. The two enums are kept in step by
 * hand: a native member with no case here falls through to Unknown, with no warning at build time
 * or at run time.
 */
using Beltevio.StApiDotNET;

internal partial class Module1
{
	/// <summary>
	/// Takes the native value by value and returns the managed equivalent. The mapping goes member
	/// by member rather than by a numeric cast, so it stays correct whatever underlying numbers the
	/// two enums give their members. A plain cast would only agree if both enums numbered every
	/// member identically, and this method does not rely on that. Each call is one switch dispatch
	/// with no allocation. Example: StPFNC_BayerRG12p matches its case, which returns BayerRG12p,
	/// and the method leaves at once.
	/// </summary>
	internal static eStPixelFormatNamingConvention StPixelFormatNamingConventionToEStPixelFormatNamingConvention(StApi.EStPixelFormatNamingConvention_t pfnc)
	{
		// Every case returns directly, so there is no fall-through and the first matching label
		// ends the method. Case order therefore has no effect on any result. C# rejects two case
		// labels with the same constant value, so a successful compile shows that each native
		// member named below has its own underlying value. If two of these names ever shared one
		// number, the switch would stop compiling until one of the cases was removed.
		switch (pfnc)
		{
		    // The Mono cases start here. Names with and without the p suffix are separate members
		    // on both sides, so Mono10p and Mono10 each need their own case. Pointing one at the
		    // other would still compile but would silently report a different format to every
		    // caller.
		    case StApi.EStPixelFormatNamingConvention_t.StPFNC_Mono1p : return eStPixelFormatNamingConvention.Mono1p;
		    case StApi.EStPixelFormatNamingConvention_t.StPFNC_Mono2p : return eStPixelFormatNamingConvention.Mono2p;
		    case StApi.EStPixelFormatNamingConvention_t.StPFNC_Mono4p : return eStPixelFormatNamingConvention.Mono4p;
            case StApi.EStPixelFormatNamingConvention_t.StPFNC_Mono8 : return eStPixelFormatNamingConvention.Mono8;
		    case StApi.EStPixelFormatNamingConvention_t.StPFNC_Mono10p : return eStPixelFormatNamingConvention.Mono10p;
		    case StApi.EStPixelFormatNamingConvention_t.StPFNC_Mono12p : return eStPixelFormatNamingConvention.Mono12p;
		    case StApi.EStPixelFormatNamingConvention_t.StPFNC_Mono14p : return eStPixelFormatNamingConvention.Mono14p;
		    // Only Mono10, Mono12 and Mono16 of the unsuffixed Mono names sit in this run. Mono14
		    // and Mono32 are handled further down, so search the whole switch before adding a Mono
		    // case; a second label for the same member is a compile error.
		    case StApi.EStPixelFormatNamingConvention_t.StPFNC_Mono10 : return eStPixelFormatNamingConvention.Mono10;
		    case StApi.EStPixelFormatNamingConvention_t.StPFNC_Mono12 : return eStPixelFormatNamingConvention.Mono12;
		    case StApi.EStPixelFormatNamingConvention_t.StPFNC_Mono16 : return eStPixelFormatNamingConvention.Mono16;
		    // The Pol1 mono cases follow a fixed grid. For each of the depths 8, 10p, 12p, 10 and
		    // 12 there is a plain, an X, a Y and an XY member, which gives 20 cases from here to
		    // the line before the C-suffixed run. When checking for gaps, count four cases per
		    // depth and compare names rather than position.
		    case StApi.EStPixelFormatNamingConvention_t.StPFNC_Pol1Mono8 : return eStPixelFormatNamingConvention.Pol1Mono8;
		    case StApi.EStPixelFormatNamingConvention_t.StPFNC_Pol1MonoX8 : return eStPixelFormatNamingConvention.Pol1MonoX8;
		    case StApi.EStPixelFormatNamingConvention_t.StPFNC_Pol1MonoY8 : return eStPixelFormatNamingConvention.Pol1MonoY8;
		    case StApi.EStPixelFormatNamingConvention_t.StPFNC_Pol1MonoXY8 : return eStPixelFormatNamingConvention.Pol1MonoXY8;
		    case StApi.EStPixelFormatNamingConvention_t.StPFNC_Pol1Mono10p : return eStPixelFormatNamingConvention.Pol1Mono10p;
		    case StApi.EStPixelFormatNamingConvention_t.StPFNC_Pol1MonoX10p : return eStPixelFormatNamingConvention.Pol1MonoX10p;
		    case StApi.EStPixelFormatNamingConvention_t.StPFNC_Pol1MonoY10p : return eStPixelFormatNamingConvention.Pol1MonoY10p;
		    case StApi.EStPixelFormatNamingConvention_t.StPFNC_Pol1MonoXY10p : return eStPixelFormatNamingConvention.Pol1MonoXY10p;
		    case StApi.EStPixelFormatNamingConvention_t.StPFNC_Pol1Mono12p : return eStPixelFormatNamingConvention.Pol1Mono12p;
		    case StApi.EStPixelFormatNamingConvention_t.StPFNC_Pol1MonoX12p : return eStPixelFormatNamingConvention.Pol1MonoX12p;
		    case StApi.EStPixelFormatNamingConvention_t.StPFNC_Pol1MonoY12p : return eStPixelFormatNamingConvention.Pol1MonoY12p;
		    case StApi.EStPixelFormatNamingConvention_t.StPFNC_Pol1MonoXY12p : return eStPixelFormatNamingConvention.Pol1MonoXY12p;
		    case StApi.EStPixelFormatNamingConvention_t.StPFNC_Pol1Mono10 : return eStPixelFormatNamingConvention.Pol1Mono10;
		    case StApi.EStPixelFormatNamingConvention_t.StPFNC_Pol1MonoX10 : return eStPixelFormatNamingConvention.Pol1MonoX10;
		    case StApi.EStPixelFormatNamingConvention_t.StPFNC_Pol1MonoY10 : return eStPixelFormatNamingConvention.Pol1MonoY10;
		    case StApi.EStPixelFormatNamingConvention_t.StPFNC_Pol1MonoXY10 : return eStPixelFormatNamingConvention.Pol1MonoXY10;
		    case StApi.EStPixelFormatNamingConvention_t.StPFNC_Pol1Mono12 : return eStPixelFormatNamingConvention.Pol1Mono12;
		    case StApi.EStPixelFormatNamingConvention_t.StPFNC_Pol1MonoX12 : return eStPixelFormatNamingConvention.Pol1MonoX12;
		    case StApi.EStPixelFormatNamingConvention_t.StPFNC_Pol1MonoY12 : return eStPixelFormatNamingConvention.Pol1MonoY12;
		    case StApi.EStPixelFormatNamingConvention_t.StPFNC_Pol1MonoXY12 : return eStPixelFormatNamingConvention.Pol1MonoXY12;
		    // This run repeats the same grid of 20 cases with a C inserted in each name. The names
		    // differ from the run above by one letter. A copy slip such as returning Pol1MonoX8
		    // for StPFNC_Pol1MonoXC8 would compile and go unnoticed, so compare both sides of each
		    // line letter by letter.
		    case StApi.EStPixelFormatNamingConvention_t.StPFNC_Pol1MonoC8 : return eStPixelFormatNamingConvention.Pol1MonoC8;
		    case StApi.EStPixelFormatNamingConvention_t.StPFNC_Pol1MonoXC8 : return eStPixelFormatNamingConvention.Pol1MonoXC8;
		    case StApi.EStPixelFormatNamingConvention_t.StPFNC_Pol1MonoYC8 : return eStPixelFormatNamingConvention.Pol1MonoYC8;
		    case StApi.EStPixelFormatNamingConvention_t.StPFNC_Pol1MonoXYC8 : return eStPixelFormatNamingConvention.Pol1MonoXYC8;
		    case StApi.EStPixelFormatNamingConvention_t.StPFNC_Pol1MonoC10p : return eStPixelFormatNamingConvention.Pol1MonoC10p;
		    case StApi.EStPixelFormatNamingConvention_t.StPFNC_Pol1MonoXC10p : return eStPixelFormatNamingConvention.Pol1MonoXC10p;
		    case StApi.EStPixelFormatNamingConvention_t.StPFNC_Pol1MonoYC10p : return eStPixelFormatNamingConvention.Pol1MonoYC10p;
		    case StApi.EStPixelFormatNamingConvention_t.StPFNC_Pol1MonoXYC10p : return eStPixelFormatNamingConvention.Pol1MonoXYC10p;
		    case StApi.EStPixelFormatNamingConvention_t.StPFNC_Pol1MonoC12p : return eStPixelFormatNamingConvention.Pol1MonoC12p;
		    case StApi.EStPixelFormatNamingConvention_t.StPFNC_Pol1MonoXC12p : return eStPixelFormatNamingConvention.Pol1MonoXC12p;
		    case StApi.EStPixelFormatNamingConvention_t.StPFNC_Pol1MonoYC12p : return eStPixelFormatNamingConvention.Pol1MonoYC12p;
		    case StApi.EStPixelFormatNamingConvention_t.StPFNC_Pol1MonoXYC12p : return eStPixelFormatNamingConvention.Pol1MonoXYC12p;
		    case StApi.EStPixelFormatNamingConvention_t.StPFNC_Pol1MonoC10 : return eStPixelFormatNamingConvention.Pol1MonoC10;
		    case StApi.EStPixelFormatNamingConvention_t.StPFNC_Pol1MonoXC10 : return eStPixelFormatNamingConvention.Pol1MonoXC10;
		    case StApi.EStPixelFormatNamingConvention_t.StPFNC_Pol1MonoYC10 : return eStPixelFormatNamingConvention.Pol1MonoYC10;
		    case StApi.EStPixelFormatNamingConvention_t.StPFNC_Pol1MonoXYC10 : return eStPixelFormatNamingConvention.Pol1MonoXYC10;
		    case StApi.EStPixelFormatNamingConvention_t.StPFNC_Pol1MonoC12 : return eStPixelFormatNamingConvention.Pol1MonoC12;
		    case StApi.EStPixelFormatNamingConvention_t.StPFNC_Pol1MonoXC12 : return eStPixelFormatNamingConvention.Pol1MonoXC12;
		    case StApi.EStPixelFormatNamingConvention_t.StPFNC_Pol1MonoYC12 : return eStPixelFormatNamingConvention.Pol1MonoYC12;
		    case StApi.EStPixelFormatNamingConvention_t.StPFNC_Pol1MonoXYC12 : return eStPixelFormatNamingConvention.Pol1MonoXYC12;
		    // The Pol1 Bayer cases mirror the Pol1 mono grid, with four variants for each of the
		    // same five depths, giving 20 cases. Only names containing RG are listed for Pol1
		    // Bayer, so any other Pol1 Bayer native member would reach the default and come back
		    // as Unknown.
		    case StApi.EStPixelFormatNamingConvention_t.StPFNC_Pol1BayerRG8 : return eStPixelFormatNamingConvention.Pol1BayerRG8;
		    case StApi.EStPixelFormatNamingConvention_t.StPFNC_Pol1BayerRGX8 : return eStPixelFormatNamingConvention.Pol1BayerRGX8;
		    case StApi.EStPixelFormatNamingConvention_t.StPFNC_Pol1BayerRGY8 : return eStPixelFormatNamingConvention.Pol1BayerRGY8;
		    case StApi.EStPixelFormatNamingConvention_t.StPFNC_Pol1BayerRGXY8 : return eStPixelFormatNamingConvention.Pol1BayerRGXY8;
		    case StApi.EStPixelFormatNamingConvention_t.StPFNC_Pol1BayerRG10p : return eStPixelFormatNamingConvention.Pol1BayerRG10p;
		    case StApi.EStPixelFormatNamingConvention_t.StPFNC_Pol1BayerRGX10p : return eStPixelFormatNamingConvention.Pol1BayerRGX10p;
		    case StApi.EStPixelFormatNamingConvention_t.StPFNC_Pol1BayerRGY10p : return eStPixelFormatNamingConvention.Pol1BayerRGY10p;
		    case StApi.EStPixelFormatNamingConvention_t.StPFNC_Pol1BayerRGXY10p : return eStPixelFormatNamingConvention.Pol1BayerRGXY10p;
		    case StApi.EStPixelFormatNamingConvention_t.StPFNC_Pol1BayerRG12p : return eStPixelFormatNamingConvention.Pol1BayerRG12p;
		    case StApi.EStPixelFormatNamingConvention_t.StPFNC_Pol1BayerRGX12p : return eStPixelFormatNamingConvention.Pol1BayerRGX12p;
		    case StApi.EStPixelFormatNamingConvention_t.StPFNC_Pol1BayerRGY12p : return eStPixelFormatNamingConvention.Pol1BayerRGY12p;
		    case StApi.EStPixelFormatNamingConvention_t.StPFNC_Pol1BayerRGXY12p : return eStPixelFormatNamingConvention.Pol1BayerRGXY12p;
		    case StApi.EStPixelFormatNamingConvention_t.StPFNC_Pol1BayerRG10 : return eStPixelFormatNamingConvention.Pol1BayerRG10;
		    case StApi.EStPixelFormatNamingConvention_t.StPFNC_Pol1BayerRGX10 : return eStPixelFormatNamingConvention.Pol1BayerRGX10;
		    case StApi.EStPixelFormatNamingConvention_t.StPFNC_Pol1BayerRGY10 : return eStPixelFormatNamingConvention.Pol1BayerRGY10;
		    case StApi.EStPixelFormatNamingConvention_t.StPFNC_Pol1BayerRGXY10 : return eStPixelFormatNamingConvention.Pol1BayerRGXY10;
		    case StApi.EStPixelFormatNamingConvention_t.StPFNC_Pol1BayerRG12 : return eStPixelFormatNamingConvention.Pol1BayerRG12;
		    case StApi.EStPixelFormatNamingConvention_t.StPFNC_Pol1BayerRGX12 : return eStPixelFormatNamingConvention.Pol1BayerRGX12;
		    case StApi.EStPixelFormatNamingConvention_t.StPFNC_Pol1BayerRGY12 : return eStPixelFormatNamingConvention.Pol1BayerRGY12;
		    case StApi.EStPixelFormatNamingConvention_t.StPFNC_Pol1BayerRGXY12 : return eStPixelFormatNamingConvention.Pol1BayerRGXY12;
		    // These are the C-suffixed counterparts of the run above: another 20 cases in the same
		    // depth order, each with C placed just before the depth. Keeping this order identical
		    // to the non-C run makes a missing or mismatched line easy to spot side by side.
		    case StApi.EStPixelFormatNamingConvention_t.StPFNC_Pol1BayerRGC8 : return eStPixelFormatNamingConvention.Pol1BayerRGC8;
		    case StApi.EStPixelFormatNamingConvention_t.StPFNC_Pol1BayerRGXC8 : return eStPixelFormatNamingConvention.Pol1BayerRGXC8;
		    case StApi.EStPixelFormatNamingConvention_t.StPFNC_Pol1BayerRGYC8 : return eStPixelFormatNamingConvention.Pol1BayerRGYC8;
		    case StApi.EStPixelFormatNamingConvention_t.StPFNC_Pol1BayerRGXYC8 : return eStPixelFormatNamingConvention.Pol1BayerRGXYC8;
		    case StApi.EStPixelFormatNamingConvention_t.StPFNC_Pol1BayerRGC10p : return eStPixelFormatNamingConvention.Pol1BayerRGC10p;
		    case StApi.EStPixelFormatNamingConvention_t.StPFNC_Pol1BayerRGXC10p : return eStPixelFormatNamingConvention.Pol1BayerRGXC10p;
		    case StApi.EStPixelFormatNamingConvention_t.StPFNC_Pol1BayerRGYC10p : return eStPixelFormatNamingConvention.Pol1BayerRGYC10p;
		    case StApi.EStPixelFormatNamingConvention_t.StPFNC_Pol1BayerRGXYC10p : return eStPixelFormatNamingConvention.Pol1BayerRGXYC10p;
		    case StApi.EStPixelFormatNamingConvention_t.StPFNC_Pol1BayerRGC12p : return eStPixelFormatNamingConvention.Pol1BayerRGC12p;
		    case StApi.EStPixelFormatNamingConvention_t.StPFNC_Pol1BayerRGXC12p : return eStPixelFormatNamingConvention.Pol1BayerRGXC12p;
		    case StApi.EStPixelFormatNamingConvention_t.StPFNC_Pol1BayerRGYC12p : return eStPixelFormatNamingConvention.Pol1BayerRGYC12p;
		    case StApi.EStPixelFormatNamingConvention_t.StPFNC_Pol1BayerRGXYC12p : return eStPixelFormatNamingConvention.Pol1BayerRGXYC12p;
		    case StApi.EStPixelFormatNamingConvention_t.StPFNC_Pol1BayerRGC10 : return eStPixelFormatNamingConvention.Pol1BayerRGC10;
		    case StApi.EStPixelFormatNamingConvention_t.StPFNC_Pol1BayerRGXC10 : return eStPixelFormatNamingConvention.Pol1BayerRGXC10;
		    case StApi.EStPixelFormatNamingConvention_t.StPFNC_Pol1BayerRGYC10 : return eStPixelFormatNamingConvention.Pol1BayerRGYC10;
		    case StApi.EStPixelFormatNamingConvention_t.StPFNC_Pol1BayerRGXYC10 : return eStPixelFormatNamingConvention.Pol1BayerRGXYC10;
		    case StApi.EStPixelFormatNamingConvention_t.StPFNC_Pol1BayerRGC12 : return eStPixelFormatNamingConvention.Pol1BayerRGC12;
		    case StApi.EStPixelFormatNamingConvention_t.StPFNC_Pol1BayerRGXC12 : return eStPixelFormatNamingConvention.Pol1BayerRGXC12;
		    case StApi.EStPixelFormatNamingConvention_t.StPFNC_Pol1BayerRGYC12 : return eStPixelFormatNamingConvention.Pol1BayerRGYC12;
		    case StApi.EStPixelFormatNamingConvention_t.StPFNC_Pol1BayerRGXYC12 : return eStPixelFormatNamingConvention.Pol1BayerRGXYC12;
		    // The plain Bayer cases list GR, RG, GB and BG for each depth in turn: 8, 10, 12, then
		    // 10p, 12p, 14p, 14 and 16. That is four cases per depth. The 4p depth is handled much
		    // lower down and in a different order, BG, GB, GR, RG.
		    case StApi.EStPixelFormatNamingConvention_t.StPFNC_BayerGR8 : return eStPixelFormatNamingConvention.BayerGR8;
		    case StApi.EStPixelFormatNamingConvention_t.StPFNC_BayerRG8 : return eStPixelFormatNamingConvention.BayerRG8;
		    case StApi.EStPixelFormatNamingConvention_t.StPFNC_BayerGB8 : return eStPixelFormatNamingConvention.BayerGB8;
		    case StApi.EStPixelFormatNamingConvention_t.StPFNC_BayerBG8 : return eStPixelFormatNamingConvention.BayerBG8;
		    case StApi.EStPixelFormatNamingConvention_t.StPFNC_BayerGR10 : return eStPixelFormatNamingConvention.BayerGR10;
		    case StApi.EStPixelFormatNamingConvention_t.StPFNC_BayerRG10 : return eStPixelFormatNamingConvention.BayerRG10;
		    case StApi.EStPixelFormatNamingConvention_t.StPFNC_BayerGB10 : return eStPixelFormatNamingConvention.BayerGB10;
		    case StApi.EStPixelFormatNamingConvention_t.StPFNC_BayerBG10 : return eStPixelFormatNamingConvention.BayerBG10;
		    case StApi.EStPixelFormatNamingConvention_t.StPFNC_BayerGR12 : return eStPixelFormatNamingConvention.BayerGR12;
		    case StApi.EStPixelFormatNamingConvention_t.StPFNC_BayerRG12 : return eStPixelFormatNamingConvention.BayerRG12;
		    case StApi.EStPixelFormatNamingConvention_t.StPFNC_BayerGB12 : return eStPixelFormatNamingConvention.BayerGB12;
		    case StApi.EStPixelFormatNamingConvention_t.StPFNC_BayerBG12 : return eStPixelFormatNamingConvention.BayerBG12;
		    // The p-suffixed Bayer members are distinct from the unsuffixed ones above and from
		    // the GVSP_…Packed members at the end. The RG10 names alone yield three separate
		    // managed results: BayerRG10, BayerRG10p and GVSP_BayerRG10Packed. Each must keep its
		    // own case.
		    case StApi.EStPixelFormatNamingConvention_t.StPFNC_BayerGR10p : return eStPixelFormatNamingConvention.BayerGR10p;
		    case StApi.EStPixelFormatNamingConvention_t.StPFNC_BayerRG10p : return eStPixelFormatNamingConvention.BayerRG10p;
		    case StApi.EStPixelFormatNamingConvention_t.StPFNC_BayerGB10p : return eStPixelFormatNamingConvention.BayerGB10p;
		    case StApi.EStPixelFormatNamingConvention_t.StPFNC_BayerBG10p : return eStPixelFormatNamingConvention.BayerBG10p;
		    case StApi.EStPixelFormatNamingConvention_t.StPFNC_BayerGR12p : return eStPixelFormatNamingConvention.BayerGR12p;
		    case StApi.EStPixelFormatNamingConvention_t.StPFNC_BayerRG12p : return eStPixelFormatNamingConvention.BayerRG12p;
		    case StApi.EStPixelFormatNamingConvention_t.StPFNC_BayerGB12p : return eStPixelFormatNamingConvention.BayerGB12p;
		    case StApi.EStPixelFormatNamingConvention_t.StPFNC_BayerBG12p : return eStPixelFormatNamingConvention.BayerBG12p;
		    case StApi.EStPixelFormatNamingConvention_t.StPFNC_BayerGR14p : return eStPixelFormatNamingConvention.BayerGR14p;
		    case StApi.EStPixelFormatNamingConvention_t.StPFNC_BayerRG14p : return eStPixelFormatNamingConvention.BayerRG14p;
		    case StApi.EStPixelFormatNamingConvention_t.StPFNC_BayerGB14p : return eStPixelFormatNamingConvention.BayerGB14p;
		    case StApi.EStPixelFormatNamingConvention_t.StPFNC_BayerBG14p : return eStPixelFormatNamingConvention.BayerBG14p;
		    case StApi.EStPixelFormatNamingConvention_t.StPFNC_BayerGR14 : return eStPixelFormatNamingConvention.BayerGR14;
		    case StApi.EStPixelFormatNamingConvention_t.StPFNC_BayerRG14 : return eStPixelFormatNamingConvention.BayerRG14;
		    case StApi.EStPixelFormatNamingConvention_t.StPFNC_BayerGB14 : return eStPixelFormatNamingConvention.BayerGB14;
		    case StApi.EStPixelFormatNamingConvention_t.StPFNC_BayerBG14 : return eStPixelFormatNamingConvention.BayerBG14;
		    case StApi.EStPixelFormatNamingConvention_t.StPFNC_BayerGR16 : return eStPixelFormatNamingConvention.BayerGR16;
		    case StApi.EStPixelFormatNamingConvention_t.StPFNC_BayerRG16 : return eStPixelFormatNamingConvention.BayerRG16;
		    case StApi.EStPixelFormatNamingConvention_t.StPFNC_BayerGB16 : return eStPixelFormatNamingConvention.BayerGB16;
		    case StApi.EStPixelFormatNamingConvention_t.StPFNC_BayerBG16 : return eStPixelFormatNamingConvention.BayerBG16;
		    // RGB and BGR names map to different managed members and are never merged. Among the
		    // unsuffixed RGB names only RGB8 and RGB16 are listed, while BGR has 8, 10, 12, 14 and
		    // 16. Any other unsuffixed RGB native member therefore returns Unknown.
		    case StApi.EStPixelFormatNamingConvention_t.StPFNC_RGB8 : return eStPixelFormatNamingConvention.RGB8;
		    case StApi.EStPixelFormatNamingConvention_t.StPFNC_RGB16 : return eStPixelFormatNamingConvention.RGB16;
		    case StApi.EStPixelFormatNamingConvention_t.StPFNC_BGR8 : return eStPixelFormatNamingConvention.BGR8;
		    case StApi.EStPixelFormatNamingConvention_t.StPFNC_BGR10 : return eStPixelFormatNamingConvention.BGR10;
		    case StApi.EStPixelFormatNamingConvention_t.StPFNC_BGR12 : return eStPixelFormatNamingConvention.BGR12;
		    case StApi.EStPixelFormatNamingConvention_t.StPFNC_BGR14 : return eStPixelFormatNamingConvention.BGR14;
		    case StApi.EStPixelFormatNamingConvention_t.StPFNC_BGR16 : return eStPixelFormatNamingConvention.BGR16;
		    // RGB10p32 and CBGR10p32 carry a p32 ending and stay separate from RGB10p and BGR10p
		    // just below. The leading C in CBGR10p32 is kept as it stands on the managed side.
		    case StApi.EStPixelFormatNamingConvention_t.StPFNC_RGB10p32 : return eStPixelFormatNamingConvention.RGB10p32;
		    case StApi.EStPixelFormatNamingConvention_t.StPFNC_RGB10p : return eStPixelFormatNamingConvention.RGB10p;
		    case StApi.EStPixelFormatNamingConvention_t.StPFNC_RGB12p : return eStPixelFormatNamingConvention.RGB12p;
		    case StApi.EStPixelFormatNamingConvention_t.StPFNC_CBGR10p32 : return eStPixelFormatNamingConvention.CBGR10p32;
		    case StApi.EStPixelFormatNamingConvention_t.StPFNC_BGR10p : return eStPixelFormatNamingConvention.BGR10p;
		    case StApi.EStPixelFormatNamingConvention_t.StPFNC_BGR12p : return eStPixelFormatNamingConvention.BGR12p;
		    // Each YUV and YCbCr name, including the 601 and 709 variants and the byte-order
		    // suffixes such as CbYYCrYY, returns its own managed member. None of them is folded
		    // onto a generic name like YCbCr411_8, so callers can still tell them apart.
		    case StApi.EStPixelFormatNamingConvention_t.StPFNC_YUV411_8_UYYVYY : return eStPixelFormatNamingConvention.YUV411_8_UYYVYY;
		    case StApi.EStPixelFormatNamingConvention_t.StPFNC_YCbCr411_8 : return eStPixelFormatNamingConvention.YCbCr411_8;
		    case StApi.EStPixelFormatNamingConvention_t.StPFNC_YCbCr411_8_CbYYCrYY : return eStPixelFormatNamingConvention.YCbCr411_8_CbYYCrYY;
		    case StApi.EStPixelFormatNamingConvention_t.StPFNC_YCbCr601_411_8_CbYYCrYY : return eStPixelFormatNamingConvention.YCbCr601_411_8_CbYYCrYY;
		    case StApi.EStPixelFormatNamingConvention_t.StPFNC_YCbCr709_411_8_CbYYCrYY : return eStPixelFormatNamingConvention.YCbCr709_411_8_CbYYCrYY;
		    // The 422 run follows the same pattern as the 411 run: a generic name, then the 601
		    // and 709 versions, each with and without the CbYCrY suffix. There is also a separate
		    // YUV422_8_UYVY member.
		    case StApi.EStPixelFormatNamingConvention_t.StPFNC_YUV422_8 : return eStPixelFormatNamingConvention.YUV422_8;
		    case StApi.EStPixelFormatNamingConvention_t.StPFNC_YUV422_8_UYVY : return eStPixelFormatNamingConvention.YUV422_8_UYVY;
		    case StApi.EStPixelFormatNamingConvention_t.StPFNC_YCbCr422_8 : return eStPixelFormatNamingConvention.YCbCr422_8;
		    case StApi.EStPixelFormatNamingConvention_t.StPFNC_YCbCr601_422_8 : return eStPixelFormatNamingConvention.YCbCr601_422_8;
		    case StApi.EStPixelFormatNamingConvention_t.StPFNC_YCbCr709_422_8 : return eStPixelFormatNamingConvention.YCbCr709_422_8;
		    case StApi.EStPixelFormatNamingConvention_t.StPFNC_YCbCr422_8_CbYCrY : return eStPixelFormatNamingConvention.YCbCr422_8_CbYCrY;
		    case StApi.EStPixelFormatNamingConvention_t.StPFNC_YCbCr601_422_8_CbYCrY : return eStPixelFormatNamingConvention.YCbCr601_422_8_CbYCrY;
		    case StApi.EStPixelFormatNamingConvention_t.StPFNC_YCbCr709_422_8_CbYCrY : return eStPixelFormatNamingConvention.YCbCr709_422_8_CbYCrY;
		    case StApi.EStPixelFormatNamingConvention_t.StPFNC_CYCbCr420_8_YY_Cb_Cr_Planar : return eStPixelFormatNamingConvention.CYCbCr420_8_YY_Cb_Cr_Planar;
		    case StApi.EStPixelFormatNamingConvention_t.StPFNC_YUV8_UYV : return eStPixelFormatNamingConvention.YUV8_UYV;
		    // The planar RGB cases cover 8, 10, 12 and 16 only. These are separate from RGB8 and
		    // RGB16 above, which have no _Planar suffix.
		    case StApi.EStPixelFormatNamingConvention_t.StPFNC_RGB8_Planar : return eStPixelFormatNamingConvention.RGB8_Planar;
		    case StApi.EStPixelFormatNamingConvention_t.StPFNC_RGB10_Planar : return eStPixelFormatNamingConvention.RGB10_Planar;
		    case StApi.EStPixelFormatNamingConvention_t.StPFNC_RGB12_Planar : return eStPixelFormatNamingConvention.RGB12_Planar;
		    case StApi.EStPixelFormatNamingConvention_t.StPFNC_RGB16_Planar : return eStPixelFormatNamingConvention.RGB16_Planar;
		    // The YCbCr8 cases repeat the 601 and 709 pattern for the CbYCr order. YCbCr8 and
		    // YCbCr8_CbYCr are also two different members.
		    case StApi.EStPixelFormatNamingConvention_t.StPFNC_YCbCr8 : return eStPixelFormatNamingConvention.YCbCr8;
		    case StApi.EStPixelFormatNamingConvention_t.StPFNC_YCbCr8_CbYCr : return eStPixelFormatNamingConvention.YCbCr8_CbYCr;
		    case StApi.EStPixelFormatNamingConvention_t.StPFNC_YCbCr601_8_CbYCr : return eStPixelFormatNamingConvention.YCbCr601_8_CbYCr;
		    case StApi.EStPixelFormatNamingConvention_t.StPFNC_YCbCr709_8_CbYCr : return eStPixelFormatNamingConvention.YCbCr709_8_CbYCr;
		    // BGRa is listed at 8, 10, 12, 14 and 16. RGBa appears only as RGBa8, so any other
		    // RGBa native member falls to the default.
		    case StApi.EStPixelFormatNamingConvention_t.StPFNC_BGRa8 : return eStPixelFormatNamingConvention.BGRa8;
		    case StApi.EStPixelFormatNamingConvention_t.StPFNC_BGRa10 : return eStPixelFormatNamingConvention.BGRa10;
		    case StApi.EStPixelFormatNamingConvention_t.StPFNC_BGRa12 : return eStPixelFormatNamingConvention.BGRa12;
		    case StApi.EStPixelFormatNamingConvention_t.StPFNC_BGRa14 : return eStPixelFormatNamingConvention.BGRa14;
		    case StApi.EStPixelFormatNamingConvention_t.StPFNC_BGRa16 : return eStPixelFormatNamingConvention.BGRa16;
		    case StApi.EStPixelFormatNamingConvention_t.StPFNC_RGBa8 : return eStPixelFormatNamingConvention.RGBa8;
		    // The Bayer 4p cases use the order BG, GB, GR, RG, unlike the GR, RG, GB, BG order
		    // used above. That is harmless because case order does not affect the result, but
		    // coverage should be checked by name, not by position.
		    case StApi.EStPixelFormatNamingConvention_t.StPFNC_BayerBG4p : return eStPixelFormatNamingConvention.BayerBG4p;
		    case StApi.EStPixelFormatNamingConvention_t.StPFNC_BayerGB4p : return eStPixelFormatNamingConvention.BayerGB4p;
		    case StApi.EStPixelFormatNamingConvention_t.StPFNC_BayerGR4p : return eStPixelFormatNamingConvention.BayerGR4p;
		    case StApi.EStPixelFormatNamingConvention_t.StPFNC_BayerRG4p : return eStPixelFormatNamingConvention.BayerRG4p;
		    // The Data cases come in ten variants: 8, 16, 32 and 64, with s-suffixed forms for
		    // each and f-suffixed forms for 32 and 64. Every suffix maps to its own managed
		    // member, so signed, unsigned and f forms never share a result.
		    case StApi.EStPixelFormatNamingConvention_t.StPFNC_Data8 : return eStPixelFormatNamingConvention.Data8;
		    case StApi.EStPixelFormatNamingConvention_t.StPFNC_Data8s : return eStPixelFormatNamingConvention.Data8s;
		    case StApi.EStPixelFormatNamingConvention_t.StPFNC_Data16 : return eStPixelFormatNamingConvention.Data16;
		    case StApi.EStPixelFormatNamingConvention_t.StPFNC_Data16s : return eStPixelFormatNamingConvention.Data16s;
		    case StApi.EStPixelFormatNamingConvention_t.StPFNC_Data32 : return eStPixelFormatNamingConvention.Data32;
		    case StApi.EStPixelFormatNamingConvention_t.StPFNC_Data32s : return eStPixelFormatNamingConvention.Data32s;
		    case StApi.EStPixelFormatNamingConvention_t.StPFNC_Data32f : return eStPixelFormatNamingConvention.Data32f;
		    case StApi.EStPixelFormatNamingConvention_t.StPFNC_Data64 : return eStPixelFormatNamingConvention.Data64;
		    case StApi.EStPixelFormatNamingConvention_t.StPFNC_Data64s : return eStPixelFormatNamingConvention.Data64s;
		    case StApi.EStPixelFormatNamingConvention_t.StPFNC_Data64f : return eStPixelFormatNamingConvention.Data64f;
		    // Mono14 and Mono32 are handled here, apart from the Mono run at the top. Mono14 is a
		    // different member from Mono14p, which has its own case near the start.
		    case StApi.EStPixelFormatNamingConvention_t.StPFNC_Mono14 : return eStPixelFormatNamingConvention.Mono14;
		    case StApi.EStPixelFormatNamingConvention_t.StPFNC_Mono32 : return eStPixelFormatNamingConvention.Mono32;
		    // The GVSP Packed cases number ten: two Mono and eight Bayer, with GR, RG, GB and BG
		    // at 10 and at 12. The managed names keep both the GVSP_ prefix and the Packed suffix,
		    // which keeps them distinct from the 10p and 12p members listed earlier.
		    case StApi.EStPixelFormatNamingConvention_t.StPFNC_GVSP_Mono10Packed : return eStPixelFormatNamingConvention.GVSP_Mono10Packed;
		    case StApi.EStPixelFormatNamingConvention_t.StPFNC_GVSP_Mono12Packed : return eStPixelFormatNamingConvention.GVSP_Mono12Packed;
		    case StApi.EStPixelFormatNamingConvention_t.StPFNC_GVSP_BayerGR10Packed : return eStPixelFormatNamingConvention.GVSP_BayerGR10Packed;
		    case StApi.EStPixelFormatNamingConvention_t.StPFNC_GVSP_BayerRG10Packed : return eStPixelFormatNamingConvention.GVSP_BayerRG10Packed;
		    case StApi.EStPixelFormatNamingConvention_t.StPFNC_GVSP_BayerGB10Packed : return eStPixelFormatNamingConvention.GVSP_BayerGB10Packed;
		    case StApi.EStPixelFormatNamingConvention_t.StPFNC_GVSP_BayerBG10Packed : return eStPixelFormatNamingConvention.GVSP_BayerBG10Packed;
		    case StApi.EStPixelFormatNamingConvention_t.StPFNC_GVSP_BayerGR12Packed : return eStPixelFormatNamingConvention.GVSP_BayerGR12Packed;
		    case StApi.EStPixelFormatNamingConvention_t.StPFNC_GVSP_BayerRG12Packed : return eStPixelFormatNamingConvention.GVSP_BayerRG12Packed;
		    case StApi.EStPixelFormatNamingConvention_t.StPFNC_GVSP_BayerGB12Packed : return eStPixelFormatNamingConvention.GVSP_BayerGB12Packed;
		    case StApi.EStPixelFormatNamingConvention_t.StPFNC_GVSP_BayerBG12Packed : return eStPixelFormatNamingConvention.GVSP_BayerBG12Packed;
		    // Catches every native value without its own case. This covers named members not
		    // listed above, and integers cast to the native enum type that match no named member.
		    // Returning Unknown instead of throwing means the caller always gets an ordinary
		    // value, so any code that needs a concrete format must test for Unknown itself. For
		    // example, casting an integer that matches no listed member to
		    // StApi.EStPixelFormatNamingConvention_t and passing it in yields Unknown.
		    default : return eStPixelFormatNamingConvention.Unknown;
	    }
	}
}
