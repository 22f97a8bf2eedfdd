internal static partial class Module1
{
    /// <summary>
    /// Maps a native pixel component value to the managed eStPixelComponent member with the same
    /// name, one case for each value. It matches by case label, not by number, so the two enums can
    /// number their members differently. It never throws: any native value without a case falls to
    /// default and returns Unknown, and that includes an integer cast to EStPixelComponent_t that
    /// names no member.
    /// </summary>
    internal static unsafe Beltevio.StApiDotNET.eStPixelComponent ConvertPixelComponent(StApi.EStPixelComponent_t pc)
    {
        // Each case returns at once, so no case falls through and none needs a break. A new native
        // member needs both a case here and a managed member of the same name. Without either one,
        // that value returns Unknown and looks the same as any other unmatched value.
        switch (pc)
        {
            // Plain Mono cases keep their suffix and drop only the StPixelComponent_ prefix. For
            // example, StPixelComponent_Mono1 returns Mono1 and StPixelComponent_Mono4 returns
            // Mono4.
            case StApi.EStPixelComponent_t.StPixelComponent_Mono1:
                return Beltevio.StApiDotNET.eStPixelComponent.Mono1;
            case StApi.EStPixelComponent_t.StPixelComponent_Mono2:
                return Beltevio.StApiDotNET.eStPixelComponent.Mono2;
            case StApi.EStPixelComponent_t.StPixelComponent_Mono4:
                return Beltevio.StApiDotNET.eStPixelComponent.Mono4;
            case StApi.EStPixelComponent_t.StPixelComponent_Mono8:
                return Beltevio.StApiDotNET.eStPixelComponent.Mono8;
            // Each _POL_ variant keeps its 000, 045, 090 or 135 suffix. So
            // StPixelComponent_Mono8_POL_090 returns Mono8_POL_090 and not the plain Mono8 from
            // the case above, which keeps the four entries apart from each other and from Mono8.
            case StApi.EStPixelComponent_t.StPixelComponent_Mono8_POL_000:
                return Beltevio.StApiDotNET.eStPixelComponent.Mono8_POL_000;
            case StApi.EStPixelComponent_t.StPixelComponent_Mono8_POL_045:
                return Beltevio.StApiDotNET.eStPixelComponent.Mono8_POL_045;
            case StApi.EStPixelComponent_t.StPixelComponent_Mono8_POL_090:
                return Beltevio.StApiDotNET.eStPixelComponent.Mono8_POL_090;
            case StApi.EStPixelComponent_t.StPixelComponent_Mono8_POL_135:
                return Beltevio.StApiDotNET.eStPixelComponent.Mono8_POL_135;
            // Mono10 and Mono12 each use the same five-case pattern as Mono8: one plain entry,
            // then its four _POL_ entries in the order 000, 045, 090, 135.
            case StApi.EStPixelComponent_t.StPixelComponent_Mono10:
                return Beltevio.StApiDotNET.eStPixelComponent.Mono10;
            case StApi.EStPixelComponent_t.StPixelComponent_Mono10_POL_000:
                return Beltevio.StApiDotNET.eStPixelComponent.Mono10_POL_000;
            case StApi.EStPixelComponent_t.StPixelComponent_Mono10_POL_045:
                return Beltevio.StApiDotNET.eStPixelComponent.Mono10_POL_045;
            case StApi.EStPixelComponent_t.StPixelComponent_Mono10_POL_090:
                return Beltevio.StApiDotNET.eStPixelComponent.Mono10_POL_090;
            case StApi.EStPixelComponent_t.StPixelComponent_Mono10_POL_135:
                return Beltevio.StApiDotNET.eStPixelComponent.Mono10_POL_135;
            case StApi.EStPixelComponent_t.StPixelComponent_Mono12:
                return Beltevio.StApiDotNET.eStPixelComponent.Mono12;
            case StApi.EStPixelComponent_t.StPixelComponent_Mono12_POL_000:
                return Beltevio.StApiDotNET.eStPixelComponent.Mono12_POL_000;
            case StApi.EStPixelComponent_t.StPixelComponent_Mono12_POL_045:
                return Beltevio.StApiDotNET.eStPixelComponent.Mono12_POL_045;
            case StApi.EStPixelComponent_t.StPixelComponent_Mono12_POL_090:
                return Beltevio.StApiDotNET.eStPixelComponent.Mono12_POL_090;
            case StApi.EStPixelComponent_t.StPixelComponent_Mono12_POL_135:
                return Beltevio.StApiDotNET.eStPixelComponent.Mono12_POL_135;
            // From Mono14 up there are no _POL_ cases, so only the plain Mono14, Mono16 and Mono32
            // map. Mono32 is the only component with a 32 suffix outside the Data group.
            case StApi.EStPixelComponent_t.StPixelComponent_Mono14:
                return Beltevio.StApiDotNET.eStPixelComponent.Mono14;
            case StApi.EStPixelComponent_t.StPixelComponent_Mono16:
                return Beltevio.StApiDotNET.eStPixelComponent.Mono16;
            case StApi.EStPixelComponent_t.StPixelComponent_Mono32:
                return Beltevio.StApiDotNET.eStPixelComponent.Mono32;
            // The R group follows the Mono layout but starts at R4 and ends at R16. There is no
            // R1, R2 or R32 case, so those names would reach default.
            case StApi.EStPixelComponent_t.StPixelComponent_R4:
                return Beltevio.StApiDotNET.eStPixelComponent.R4;
            case StApi.EStPixelComponent_t.StPixelComponent_R8:
                return Beltevio.StApiDotNET.eStPixelComponent.R8;
            // Example: StPixelComponent_R8_POL_000 returns R8_POL_000. As with Mono, _POL_ entries
            // exist only for the 8, 10 and 12 suffixes.
            case StApi.EStPixelComponent_t.StPixelComponent_R8_POL_000:
                return Beltevio.StApiDotNET.eStPixelComponent.R8_POL_000;
            case StApi.EStPixelComponent_t.StPixelComponent_R8_POL_045:
                return Beltevio.StApiDotNET.eStPixelComponent.R8_POL_045;
            case StApi.EStPixelComponent_t.StPixelComponent_R8_POL_090:
                return Beltevio.StApiDotNET.eStPixelComponent.R8_POL_090;
            case StApi.EStPixelComponent_t.StPixelComponent_R8_POL_135:
                return Beltevio.StApiDotNET.eStPixelComponent.R8_POL_135;
            case StApi.EStPixelComponent_t.StPixelComponent_R10:
                return Beltevio.StApiDotNET.eStPixelComponent.R10;
            case StApi.EStPixelComponent_t.StPixelComponent_R10_POL_000:
                return Beltevio.StApiDotNET.eStPixelComponent.R10_POL_000;
            case StApi.EStPixelComponent_t.StPixelComponent_R10_POL_045:
                return Beltevio.StApiDotNET.eStPixelComponent.R10_POL_045;
            case StApi.EStPixelComponent_t.StPixelComponent_R10_POL_090:
                return Beltevio.StApiDotNET.eStPixelComponent.R10_POL_090;
            case StApi.EStPixelComponent_t.StPixelComponent_R10_POL_135:
                return Beltevio.StApiDotNET.eStPixelComponent.R10_POL_135;
            case StApi.EStPixelComponent_t.StPixelComponent_R12:
                return Beltevio.StApiDotNET.eStPixelComponent.R12;
            case StApi.EStPixelComponent_t.StPixelComponent_R12_POL_000:
                return Beltevio.StApiDotNET.eStPixelComponent.R12_POL_000;
            case StApi.EStPixelComponent_t.StPixelComponent_R12_POL_045:
                return Beltevio.StApiDotNET.eStPixelComponent.R12_POL_045;
            case StApi.EStPixelComponent_t.StPixelComponent_R12_POL_090:
                return Beltevio.StApiDotNET.eStPixelComponent.R12_POL_090;
            case StApi.EStPixelComponent_t.StPixelComponent_R12_POL_135:
                return Beltevio.StApiDotNET.eStPixelComponent.R12_POL_135;
            // R14 and R16 end the R group and have no _POL_ counterparts.
            case StApi.EStPixelComponent_t.StPixelComponent_R14:
                return Beltevio.StApiDotNET.eStPixelComponent.R14;
            case StApi.EStPixelComponent_t.StPixelComponent_R16:
                return Beltevio.StApiDotNET.eStPixelComponent.R16;
            // G has six cases, G4 through G16, and unlike R and B it has no _POL_ entries. Any
            // other G-named value has no case here and returns Unknown.
            case StApi.EStPixelComponent_t.StPixelComponent_G4:
                return Beltevio.StApiDotNET.eStPixelComponent.G4;
            case StApi.EStPixelComponent_t.StPixelComponent_G8:
                return Beltevio.StApiDotNET.eStPixelComponent.G8;
            case StApi.EStPixelComponent_t.StPixelComponent_G10:
                return Beltevio.StApiDotNET.eStPixelComponent.G10;
            case StApi.EStPixelComponent_t.StPixelComponent_G12:
                return Beltevio.StApiDotNET.eStPixelComponent.G12;
            case StApi.EStPixelComponent_t.StPixelComponent_G14:
                return Beltevio.StApiDotNET.eStPixelComponent.G14;
            case StApi.EStPixelComponent_t.StPixelComponent_G16:
                return Beltevio.StApiDotNET.eStPixelComponent.G16;
            // B follows the R pattern exactly: B4, then B8, B10 and B12 each with four _POL_
            // entries, then B14 and B16.
            case StApi.EStPixelComponent_t.StPixelComponent_B4:
                return Beltevio.StApiDotNET.eStPixelComponent.B4;
            case StApi.EStPixelComponent_t.StPixelComponent_B8:
                return Beltevio.StApiDotNET.eStPixelComponent.B8;
            case StApi.EStPixelComponent_t.StPixelComponent_B8_POL_000:
                return Beltevio.StApiDotNET.eStPixelComponent.B8_POL_000;
            case StApi.EStPixelComponent_t.StPixelComponent_B8_POL_045:
                return Beltevio.StApiDotNET.eStPixelComponent.B8_POL_045;
            case StApi.EStPixelComponent_t.StPixelComponent_B8_POL_090:
                return Beltevio.StApiDotNET.eStPixelComponent.B8_POL_090;
            case StApi.EStPixelComponent_t.StPixelComponent_B8_POL_135:
                return Beltevio.StApiDotNET.eStPixelComponent.B8_POL_135;
            case StApi.EStPixelComponent_t.StPixelComponent_B10:
                return Beltevio.StApiDotNET.eStPixelComponent.B10;
            case StApi.EStPixelComponent_t.StPixelComponent_B10_POL_000:
                return Beltevio.StApiDotNET.eStPixelComponent.B10_POL_000;
            case StApi.EStPixelComponent_t.StPixelComponent_B10_POL_045:
                return Beltevio.StApiDotNET.eStPixelComponent.B10_POL_045;
            case StApi.EStPixelComponent_t.StPixelComponent_B10_POL_090:
                return Beltevio.StApiDotNET.eStPixelComponent.B10_POL_090;
            case StApi.EStPixelComponent_t.StPixelComponent_B10_POL_135:
                return Beltevio.StApiDotNET.eStPixelComponent.B10_POL_135;
            case StApi.EStPixelComponent_t.StPixelComponent_B12:
                return Beltevio.StApiDotNET.eStPixelComponent.B12;
            case StApi.EStPixelComponent_t.StPixelComponent_B12_POL_000:
                return Beltevio.StApiDotNET.eStPixelComponent.B12_POL_000;
            case StApi.EStPixelComponent_t.StPixelComponent_B12_POL_045:
                return Beltevio.StApiDotNET.eStPixelComponent.B12_POL_045;
            case StApi.EStPixelComponent_t.StPixelComponent_B12_POL_090:
                return Beltevio.StApiDotNET.eStPixelComponent.B12_POL_090;
            case StApi.EStPixelComponent_t.StPixelComponent_B12_POL_135:
                return Beltevio.StApiDotNET.eStPixelComponent.B12_POL_135;
            case StApi.EStPixelComponent_t.StPixelComponent_B14:
                return Beltevio.StApiDotNET.eStPixelComponent.B14;
            case StApi.EStPixelComponent_t.StPixelComponent_B16:
                return Beltevio.StApiDotNET.eStPixelComponent.B16;
            // Gr is a separate group from both G and Gb. StPixelComponent_Gr8 returns Gr8, never
            // G8 or Gb8, so these components are never merged into G.
            case StApi.EStPixelComponent_t.StPixelComponent_Gr4:
                return Beltevio.StApiDotNET.eStPixelComponent.Gr4;
            case StApi.EStPixelComponent_t.StPixelComponent_Gr8:
                return Beltevio.StApiDotNET.eStPixelComponent.Gr8;
            case StApi.EStPixelComponent_t.StPixelComponent_Gr8_POL_000:
                return Beltevio.StApiDotNET.eStPixelComponent.Gr8_POL_000;
            case StApi.EStPixelComponent_t.StPixelComponent_Gr8_POL_045:
                return Beltevio.StApiDotNET.eStPixelComponent.Gr8_POL_045;
            case StApi.EStPixelComponent_t.StPixelComponent_Gr8_POL_090:
                return Beltevio.StApiDotNET.eStPixelComponent.Gr8_POL_090;
            case StApi.EStPixelComponent_t.StPixelComponent_Gr8_POL_135:
                return Beltevio.StApiDotNET.eStPixelComponent.Gr8_POL_135;
            case StApi.EStPixelComponent_t.StPixelComponent_Gr10:
                return Beltevio.StApiDotNET.eStPixelComponent.Gr10;
            // Example: StPixelComponent_Gr10_POL_135 returns Gr10_POL_135. Gr has the same _POL_
            // set as R and B, which G does not have.
            case StApi.EStPixelComponent_t.StPixelComponent_Gr10_POL_000:
                return Beltevio.StApiDotNET.eStPixelComponent.Gr10_POL_000;
            case StApi.EStPixelComponent_t.StPixelComponent_Gr10_POL_045:
                return Beltevio.StApiDotNET.eStPixelComponent.Gr10_POL_045;
            case StApi.EStPixelComponent_t.StPixelComponent_Gr10_POL_090:
                return Beltevio.StApiDotNET.eStPixelComponent.Gr10_POL_090;
            case StApi.EStPixelComponent_t.StPixelComponent_Gr10_POL_135:
                return Beltevio.StApiDotNET.eStPixelComponent.Gr10_POL_135;
            case StApi.EStPixelComponent_t.StPixelComponent_Gr12:
                return Beltevio.StApiDotNET.eStPixelComponent.Gr12;
            case StApi.EStPixelComponent_t.StPixelComponent_Gr12_POL_000:
                return Beltevio.StApiDotNET.eStPixelComponent.Gr12_POL_000;
            case StApi.EStPixelComponent_t.StPixelComponent_Gr12_POL_045:
                return Beltevio.StApiDotNET.eStPixelComponent.Gr12_POL_045;
            case StApi.EStPixelComponent_t.StPixelComponent_Gr12_POL_090:
                return Beltevio.StApiDotNET.eStPixelComponent.Gr12_POL_090;
            case StApi.EStPixelComponent_t.StPixelComponent_Gr12_POL_135:
                return Beltevio.StApiDotNET.eStPixelComponent.Gr12_POL_135;
            case StApi.EStPixelComponent_t.StPixelComponent_Gr14:
                return Beltevio.StApiDotNET.eStPixelComponent.Gr14;
            case StApi.EStPixelComponent_t.StPixelComponent_Gr16:
                return Beltevio.StApiDotNET.eStPixelComponent.Gr16;
            // Gb repeats the Gr layout case for case. For example, StPixelComponent_Gb12_POL_045
            // returns Gb12_POL_045.
            case StApi.EStPixelComponent_t.StPixelComponent_Gb4:
                return Beltevio.StApiDotNET.eStPixelComponent.Gb4;
            case StApi.EStPixelComponent_t.StPixelComponent_Gb8:
                return Beltevio.StApiDotNET.eStPixelComponent.Gb8;
            case StApi.EStPixelComponent_t.StPixelComponent_Gb8_POL_000:
                return Beltevio.StApiDotNET.eStPixelComponent.Gb8_POL_000;
            case StApi.EStPixelComponent_t.StPixelComponent_Gb8_POL_045:
                return Beltevio.StApiDotNET.eStPixelComponent.Gb8_POL_045;
            case StApi.EStPixelComponent_t.StPixelComponent_Gb8_POL_090:
                return Beltevio.StApiDotNET.eStPixelComponent.Gb8_POL_090;
            case StApi.EStPixelComponent_t.StPixelComponent_Gb8_POL_135:
                return Beltevio.StApiDotNET.eStPixelComponent.Gb8_POL_135;
            case StApi.EStPixelComponent_t.StPixelComponent_Gb10:
                return Beltevio.StApiDotNET.eStPixelComponent.Gb10;
            case StApi.EStPixelComponent_t.StPixelComponent_Gb10_POL_000:
                return Beltevio.StApiDotNET.eStPixelComponent.Gb10_POL_000;
            case StApi.EStPixelComponent_t.StPixelComponent_Gb10_POL_045:
                return Beltevio.StApiDotNET.eStPixelComponent.Gb10_POL_045;
            case StApi.EStPixelComponent_t.StPixelComponent_Gb10_POL_090:
                return Beltevio.StApiDotNET.eStPixelComponent.Gb10_POL_090;
            case StApi.EStPixelComponent_t.StPixelComponent_Gb10_POL_135:
                return Beltevio.StApiDotNET.eStPixelComponent.Gb10_POL_135;
            case StApi.EStPixelComponent_t.StPixelComponent_Gb12:
                return Beltevio.StApiDotNET.eStPixelComponent.Gb12;
            case StApi.EStPixelComponent_t.StPixelComponent_Gb12_POL_000:
                return Beltevio.StApiDotNET.eStPixelComponent.Gb12_POL_000;
            case StApi.EStPixelComponent_t.StPixelComponent_Gb12_POL_045:
                return Beltevio.StApiDotNET.eStPixelComponent.Gb12_POL_045;
            case StApi.EStPixelComponent_t.StPixelComponent_Gb12_POL_090:
                return Beltevio.StApiDotNET.eStPixelComponent.Gb12_POL_090;
            case StApi.EStPixelComponent_t.StPixelComponent_Gb12_POL_135:
                return Beltevio.StApiDotNET.eStPixelComponent.Gb12_POL_135;
            case StApi.EStPixelComponent_t.StPixelComponent_Gb14:
                return Beltevio.StApiDotNET.eStPixelComponent.Gb14;
            case StApi.EStPixelComponent_t.StPixelComponent_Gb16:
                return Beltevio.StApiDotNET.eStPixelComponent.Gb16;
            // Cb8, Y8, Cr8, U8 and V8 appear only with the 8 suffix. A value with one of these
            // names and any other suffix has no case and returns Unknown.
            case StApi.EStPixelComponent_t.StPixelComponent_Cb8:
                return Beltevio.StApiDotNET.eStPixelComponent.Cb8;
            case StApi.EStPixelComponent_t.StPixelComponent_Y8:
                return Beltevio.StApiDotNET.eStPixelComponent.Y8;
            case StApi.EStPixelComponent_t.StPixelComponent_Cr8:
                return Beltevio.StApiDotNET.eStPixelComponent.Cr8;
            case StApi.EStPixelComponent_t.StPixelComponent_U8:
                return Beltevio.StApiDotNET.eStPixelComponent.U8;
            case StApi.EStPixelComponent_t.StPixelComponent_V8:
                return Beltevio.StApiDotNET.eStPixelComponent.V8;
            // Data entries keep their trailing letters as part of the name. So
            // StPixelComponent_Data16s returns Data16s, which is a different member from Data16.
            case StApi.EStPixelComponent_t.StPixelComponent_Data8:
                return Beltevio.StApiDotNET.eStPixelComponent.Data8;
            case StApi.EStPixelComponent_t.StPixelComponent_Data8s:
                return Beltevio.StApiDotNET.eStPixelComponent.Data8s;
            case StApi.EStPixelComponent_t.StPixelComponent_Data16:
                return Beltevio.StApiDotNET.eStPixelComponent.Data16;
            case StApi.EStPixelComponent_t.StPixelComponent_Data16s:
                return Beltevio.StApiDotNET.eStPixelComponent.Data16s;
            case StApi.EStPixelComponent_t.StPixelComponent_Data32:
                return Beltevio.StApiDotNET.eStPixelComponent.Data32;
            case StApi.EStPixelComponent_t.StPixelComponent_Data32s:
                return Beltevio.StApiDotNET.eStPixelComponent.Data32s;
            // Data32f and Data64f are the only cases with an f suffix. There is no Data8f or
            // Data16f case.
            case StApi.EStPixelComponent_t.StPixelComponent_Data32f:
                return Beltevio.StApiDotNET.eStPixelComponent.Data32f;
            case StApi.EStPixelComponent_t.StPixelComponent_Data64:
                return Beltevio.StApiDotNET.eStPixelComponent.Data64;
            case StApi.EStPixelComponent_t.StPixelComponent_Data64s:
                return Beltevio.StApiDotNET.eStPixelComponent.Data64s;
            case StApi.EStPixelComponent_t.StPixelComponent_Data64f:
                return Beltevio.StApiDotNET.eStPixelComponent.Data64f;
            // Every value not listed above ends here. Since this returns Unknown instead of
            // throwing, code that needs a specific component should check for Unknown before it
            // uses the result.
            default:
                return Beltevio.StApiDotNET.eStPixelComponent.Unknown;
        }
    }
}
