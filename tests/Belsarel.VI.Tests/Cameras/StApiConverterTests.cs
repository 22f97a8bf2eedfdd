/*
 * Round-trips pixel formats and pixel components through Module1's conversions to the native types
 * and back. It checks that each enum member's name survives. The comparison uses ToString on both
 * sides, so it holds whether the reverse method returns the same enum type or another one with
 * matching member names.
 */
using Beltevio.StApiDotNET;

namespace Belsarel.VI.Tests.Cameras;

public class StApiConverterTests
{
    /// <summary>
    /// The cases sample different format families: plain mono, Bayer, packed, alpha, planar, YCbCr
    /// and YUV, GVSP, floating-point data and polarized formats.
    /// </summary>
    [Theory]
    [InlineData(eStPixelFormatNamingConvention.Mono8)]
    [InlineData(eStPixelFormatNamingConvention.BayerRG12p)]
    [InlineData(eStPixelFormatNamingConvention.BGRa8)]
    [InlineData(eStPixelFormatNamingConvention.RGB10_Planar)]
    [InlineData(eStPixelFormatNamingConvention.YCbCr709_422_8_CbYCrY)]
    [InlineData(eStPixelFormatNamingConvention.YUV422_8_UYVY)]
    [InlineData(eStPixelFormatNamingConvention.GVSP_Mono12Packed)]
    [InlineData(eStPixelFormatNamingConvention.Data32f)]
    [InlineData(eStPixelFormatNamingConvention.Pol1Mono10p)]
    [InlineData(eStPixelFormatNamingConvention.Pol1BayerRGXY8)]
    public void PixelFormatConvertedBothWaysKeepsItsName(eStPixelFormatNamingConvention format)
    {
        var native = Module1.Convert(format);

        Assert.Equal(format.ToString(), Module1.StPixelFormatNamingConventionToEStPixelFormatNamingConvention(native).ToString());
    }

    [Theory]
    [InlineData(eStPixelComponent.Mono8)]
    [InlineData(eStPixelComponent.Gr10_POL_090)]
    [InlineData(eStPixelComponent.Cb8)]
    [InlineData(eStPixelComponent.Data64f)]
    public void PixelComponentConvertedBothWaysKeepsItsName(eStPixelComponent component)
    {
        // Convert is the overload that takes a component; ConvertPixelComponent maps the native
        // value back for the name check.
        Assert.Equal(component.ToString(), Module1.ConvertPixelComponent(Module1.Convert(component)).ToString());
    }
}
