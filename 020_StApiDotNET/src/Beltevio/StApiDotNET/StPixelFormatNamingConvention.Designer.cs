using Beltevio.StApiDotNET;

namespace Beltevio.StApiDotNET
{
    using System;

    #region Public Enumerations

    #region enum eStPixelComponent
#if false // StEnums.cs holds the eStPixelComponent that is built (Module1.PixelComponentToManaged.cs needs its _POL_ members)

    /// To use this conversation type of an enum use a cast to (eStPixelComponent).
    public enum eStPixelComponent :
        uint
    {
        /// Unknown data
        Unknown = (uint)StApi.EStPixelComponent_t.Unknown,

        /// Mono 8bit
        Mono8 = (uint)StApi.EStPixelComponent_t.Mono8,

        /// Mono 16bit
        Mono16 = (uint)StApi.EStPixelComponent_t.Mono16,

        /// Mono 32bit
        Mono32 = (uint)StApi.EStPixelComponent_t.Mono32,

        /// Mono 1bit
        Mono1 = (uint)StApi.EStPixelComponent_t.Mono1,

        /// Mono 2bit
        Mono2 = (uint)StApi.EStPixelComponent_t.Mono2,

        /// Mono 4bit
        Mono4 = (uint)StApi.EStPixelComponent_t.Mono4,

        /// Mono 10bit
        Mono10 = (uint)StApi.EStPixelComponent_t.Mono10,

        /// Mono 10bit packed (32bit continious)
        Mono10Packed = (uint)StApi.EStPixelComponent_t.Mono10Packed,

        /// Mono 12bit
        Mono12 = (uint)StApi.EStPixelComponent_t.Mono12,

        /// Mono 12bit packed (32bit continious)
        Mono12Packed = (uint)StApi.EStPixelComponent_t.Mono12Packed,

        /// Mono 14bit (MSB aligned)
        Mono14 = (uint)StApi.EStPixelComponent_t.Mono14,

        /// Red component 8bit
        R8 = (uint)StApi.EStPixelComponent_t.R8,

        /// Red component 16bit
        R16 = (uint)StApi.EStPixelComponent_t.R16,

        /// Red component 32bit
        R32 = (uint)StApi.EStPixelComponent_t.R32,

        /// Red component 4bit
        R4 = (uint)StApi.EStPixelComponent_t.R4,

        /// Red component 10bit
        R10 = (uint)StApi.EStPixelComponent_t.R10,

        /// Red component 10bit packed (32bit continious)
        R10Packed = (uint)StApi.EStPixelComponent_t.R10Packed,

        /// Red component 12bit
        R12 = (uint)StApi.EStPixelComponent_t.R12,

        /// Red component 12bit packed (32bit continious)
        R12Packed = (uint)StApi.EStPixelComponent_t.R12Packed,

        /// Red component 14bit (MSB aligned)
        R14 = (uint)StApi.EStPixelComponent_t.R14,

        /// Green 8bit
        G8 = (uint)StApi.EStPixelComponent_t.G8,

        /// Green 16bit
        G16 = (uint)StApi.EStPixelComponent_t.G16,

        /// Green 32bit
        G32 = (uint)StApi.EStPixelComponent_t.G32,

        /// Green component 4bit
        G4 = (uint)StApi.EStPixelComponent_t.G4,

        /// Green component 10bit
        G10 = (uint)StApi.EStPixelComponent_t.G10,

        /// Green component 10bit packed (32bit continious)
        G10Packed = (uint)StApi.EStPixelComponent_t.G10Packed,

        /// Green component 12bit
        G12 = (uint)StApi.EStPixelComponent_t.G12,

        /// Green component 12bit packed (32bit continious)
        G12Packed = (uint)StApi.EStPixelComponent_t.G12Packed,

        /// Green component 14bit (MSB aligned)
        G14 = (uint)StApi.EStPixelComponent_t.G14,

        /// Blue component 8bit
        B8 = (uint)StApi.EStPixelComponent_t.B8,

        /// Blue component 16bit
        B16 = (uint)StApi.EStPixelComponent_t.B16,

        /// Blue component 32bit
        B32 = (uint)StApi.EStPixelComponent_t.B32,

        /// Blue component 4bit
        B4 = (uint)StApi.EStPixelComponent_t.B4,

        /// Blue component 10bit
        B10 = (uint)StApi.EStPixelComponent_t.B10,

        /// Blue component 10bit packed (32bit continious)
        B10Packed = (uint)StApi.EStPixelComponent_t.B10Packed,

        /// Blue component 12bit
        B12 = (uint)StApi.EStPixelComponent_t.B12,

        /// Blue component 12bit packed (32bit continious)
        B12Packed = (uint)StApi.EStPixelComponent_t.B12Packed,

        /// Blue component 14bit (MSB aligned)
        B14 = (uint)StApi.EStPixelComponent_t.B14,

        /// Green (Bayer) component 8bit
        Gb8 = (uint)StApi.EStPixelComponent_t.Gb8,

        /// Green (Bayer) component 16bit
        Gb16 = (uint)StApi.EStPixelComponent_t.Gb16,

        /// Green (Bayer) component 32bit
        Gb32 = (uint)StApi.EStPixelComponent_t.Gb32,

        /// Green (Bayer) component 4bit
        Gb4 = (uint)StApi.EStPixelComponent_t.Gb4,

        /// Green (Bayer) component 10bit
        Gb10 = (uint)StApi.EStPixelComponent_t.Gb10,

        /// Green (Bayer) component 10bit packed (32bit continious)
        Gb10Packed = (uint)StApi.EStPixelComponent_t.Gb10Packed,

        /// Green (Bayer) component 12bit 
        Gb12 = (uint)StApi.EStPixelComponent_t.Gb12,

        /// Green (Bayer) component 12bit packed (32bit continious)
        Gb12Packed = (uint)StApi.EStPixelComponent_t.Gb12Packed,

        /// Green (Bayer) component 14bit (MSB aligned)
        Gb14 = (uint)StApi.EStPixelComponent_t.Gb14,

        /// Green (Bayer) component 8bit
        Gr8 = (uint)StApi.EStPixelComponent_t.Gr8,

        /// Green (Bayer) component 16bit
        Gr16 = (uint)StApi.EStPixelComponent_t.Gr16,

        /// Green (Bayer) component 32bit
        Gr32 = (uint)StApi.EStPixelComponent_t.Gr32,

        /// Green (Bayer) component 4bit
        Gr4 = (uint)StApi.EStPixelComponent_t.Gr4,

        /// Green (Bayer) component 10bit
        Gr10 = (uint)StApi.EStPixelComponent_t.Gr10,

        /// Green (Bayer) component 10bit packed (32bit continious)
        Gr10Packed = (uint)StApi.EStPixelComponent_t.Gr10Packed,

        /// Green (Bayer) component 12bit 
        Gr12 = (uint)StApi.EStPixelComponent_t.Gr12,

        /// Green (Bayer) component 12bit packed (32bit continious)
        Gr12Packed = (uint)StApi.EStPixelComponent_t.Gr12Packed,

        /// Green (Bayer) component 14bit (MSB aligned)
        Gr14 = (uint)StApi.EStPixelComponent_t.Gr14,

        /// Luminance component 8bit
        Y8 = (uint)StApi.EStPixelComponent_t.Y8,

        /// Blue-difference chroma component 8bit
        Cb8 = (uint)StApi.EStPixelComponent_t.Cb8,

        /// Red-difference chroma component 8bit
        Cr8 = (uint)StApi.EStPixelComponent_t.Cr8,

        /// YUV component 8bit
        U8 = (uint)StApi.EStPixelComponent_t.U8,

        /// Y:Cb:Cr: 4:4:4 10bit 
        Y10UV444Packed = (uint)StApi.EStPixelComponent_t.Y10UV444Packed,

        /// YUV component 8bit
        V8 = (uint)StApi.EStPixelComponent_t.V8,

        /// 8 bit pixel data.
        Data8 = (uint)StApi.EStPixelComponent_t.Data8,

        /// 8 bit (signed) pixel data.
        Data8s = (uint)StApi.EStPixelComponent_t.Data8s,

        /// 16 bit pixel data.
        Data16 = (uint)StApi.EStPixelComponent_t.Data16,

        /// 16 bit (signed) pixel data.
        Data16s = (uint)StApi.EStPixelComponent_t.Data16s,

        /// 32 bit pixel data.
        Data32 = (uint)StApi.EStPixelComponent_t.Data32,

        /// 32 bit (signed) pixel data.
        Data32s = (uint)StApi.EStPixelComponent_t.Data32s,

        /// 32 bit float (signed) pixel data.
        Data32f = (uint)StApi.EStPixelComponent_t.Data32f,

        /// 64 bit pixel data.
        Data64 = (uint)StApi.EStPixelComponent_t.Data64,

        /// 64 bit (signed) pixel data.
        Data64s = (uint)StApi.EStPixelComponent_t.Data64s,

        /// 64 bit float (signed) pixel data.
        Data64f = (uint)StApi.EStPixelComponent_t.Data64f
    }
#endif

    #endregion

    #endregion
}

internal partial class Module1
{
    /// <summary>
    /// Converts the public enumeration into the internal native type.
    /// </summary>
    /// <param name="pixelComponent">The public enum value.</param>
    /// <returns>The native type.</returns>
    internal static StApi.EStPixelComponent_t Convert(
        eStPixelComponent pixelComponent
        )
    {
        switch (pixelComponent)
        {
            case eStPixelComponent.Unknown: return StApi.EStPixelComponent_t.Unknown;

            case eStPixelComponent.Mono8: return StApi.EStPixelComponent_t.Mono8;
            case eStPixelComponent.Mono16: return StApi.EStPixelComponent_t.Mono16;
            case eStPixelComponent.Mono32: return StApi.EStPixelComponent_t.Mono32;
            case eStPixelComponent.Mono1: return StApi.EStPixelComponent_t.Mono1;
            case eStPixelComponent.Mono2: return StApi.EStPixelComponent_t.Mono2;
            case eStPixelComponent.Mono4: return StApi.EStPixelComponent_t.Mono4;
            case eStPixelComponent.Mono10: return StApi.EStPixelComponent_t.Mono10;
            case eStPixelComponent.Mono12: return StApi.EStPixelComponent_t.Mono12;
            case eStPixelComponent.Mono14: return StApi.EStPixelComponent_t.Mono14;
            case eStPixelComponent.Mono8 + 1: return StApi.EStPixelComponent_t.Mono8 + 1;
            case eStPixelComponent.Mono8 + 2: return StApi.EStPixelComponent_t.Mono8 + 2;
            case eStPixelComponent.Mono8 + 3: return StApi.EStPixelComponent_t.Mono8 + 3;
            case eStPixelComponent.Mono8 + 4: return StApi.EStPixelComponent_t.Mono8 + 4;
            case eStPixelComponent.Mono10 + 1: return StApi.EStPixelComponent_t.Mono10 + 1;
            case eStPixelComponent.Mono10 + 2: return StApi.EStPixelComponent_t.Mono10 + 2;
            case eStPixelComponent.Mono10 + 3: return StApi.EStPixelComponent_t.Mono10 + 3;
            case eStPixelComponent.Mono10 + 4: return StApi.EStPixelComponent_t.Mono10 + 4;
            case eStPixelComponent.Mono12 + 1: return StApi.EStPixelComponent_t.Mono12 + 1;
            case eStPixelComponent.Mono12 + 2: return StApi.EStPixelComponent_t.Mono12 + 2;
            case eStPixelComponent.Mono12 + 3: return StApi.EStPixelComponent_t.Mono12 + 3;
            case eStPixelComponent.Mono12 + 4: return StApi.EStPixelComponent_t.Mono12 + 4;

            case eStPixelComponent.R8: return StApi.EStPixelComponent_t.R8;
            case eStPixelComponent.R16: return StApi.EStPixelComponent_t.R16;
            case eStPixelComponent.R4: return StApi.EStPixelComponent_t.R4;
            case eStPixelComponent.R10: return StApi.EStPixelComponent_t.R10;
            case eStPixelComponent.R12: return StApi.EStPixelComponent_t.R12;
            case eStPixelComponent.R14: return StApi.EStPixelComponent_t.R14;
            case eStPixelComponent.R8 + 1: return StApi.EStPixelComponent_t.R8 + 1;
            case eStPixelComponent.R8 + 2: return StApi.EStPixelComponent_t.R8 + 2;
            case eStPixelComponent.R8 + 3: return StApi.EStPixelComponent_t.R8 + 3;
            case eStPixelComponent.R8 + 4: return StApi.EStPixelComponent_t.R8 + 4;
            case eStPixelComponent.R10 + 1: return StApi.EStPixelComponent_t.R10 + 1;
            case eStPixelComponent.R10 + 2: return StApi.EStPixelComponent_t.R10 + 2;
            case eStPixelComponent.R10 + 3: return StApi.EStPixelComponent_t.R10 + 3;
            case eStPixelComponent.R10 + 4: return StApi.EStPixelComponent_t.R10 + 4;
            case eStPixelComponent.R12 + 1: return StApi.EStPixelComponent_t.R12 + 1;
            case eStPixelComponent.R12 + 2: return StApi.EStPixelComponent_t.R12 + 2;
            case eStPixelComponent.R12 + 3: return StApi.EStPixelComponent_t.R12 + 3;
            case eStPixelComponent.R12 + 4: return StApi.EStPixelComponent_t.R12 + 4;

            case eStPixelComponent.G8: return StApi.EStPixelComponent_t.G8;
            case eStPixelComponent.G16: return StApi.EStPixelComponent_t.G16;
            case eStPixelComponent.G4: return StApi.EStPixelComponent_t.G4;
            case eStPixelComponent.G10: return StApi.EStPixelComponent_t.G10;
            case eStPixelComponent.G12: return StApi.EStPixelComponent_t.G12;
            case eStPixelComponent.G14: return StApi.EStPixelComponent_t.G14;

            case eStPixelComponent.B8: return StApi.EStPixelComponent_t.B8;
            case eStPixelComponent.B16: return StApi.EStPixelComponent_t.B16;
            case eStPixelComponent.B4: return StApi.EStPixelComponent_t.B4;
            case eStPixelComponent.B10: return StApi.EStPixelComponent_t.B10;
            case eStPixelComponent.B12: return StApi.EStPixelComponent_t.B12;
            case eStPixelComponent.B14: return StApi.EStPixelComponent_t.B14;
            case eStPixelComponent.B8 + 1: return StApi.EStPixelComponent_t.B8 + 1;
            case eStPixelComponent.B8 + 2: return StApi.EStPixelComponent_t.B8 + 2;
            case eStPixelComponent.B8 + 3: return StApi.EStPixelComponent_t.B8 + 3;
            case eStPixelComponent.B8 + 4: return StApi.EStPixelComponent_t.B8 + 4;
            case eStPixelComponent.B10 + 1: return StApi.EStPixelComponent_t.B10 + 1;
            case eStPixelComponent.B10 + 2: return StApi.EStPixelComponent_t.B10 + 2;
            case eStPixelComponent.B10 + 3: return StApi.EStPixelComponent_t.B10 + 3;
            case eStPixelComponent.B10 + 4: return StApi.EStPixelComponent_t.B10 + 4;
            case eStPixelComponent.B12 + 1: return StApi.EStPixelComponent_t.B12 + 1;
            case eStPixelComponent.B12 + 2: return StApi.EStPixelComponent_t.B12 + 2;
            case eStPixelComponent.B12 + 3: return StApi.EStPixelComponent_t.B12 + 3;
            case eStPixelComponent.B12 + 4: return StApi.EStPixelComponent_t.B12 + 4;

            case eStPixelComponent.Gb8: return StApi.EStPixelComponent_t.Gb8;
            case eStPixelComponent.Gb16: return StApi.EStPixelComponent_t.Gb16;
            case eStPixelComponent.Gb4: return StApi.EStPixelComponent_t.Gb4;
            case eStPixelComponent.Gb10: return StApi.EStPixelComponent_t.Gb10;
            case eStPixelComponent.Gb12: return StApi.EStPixelComponent_t.Gb12;
            case eStPixelComponent.Gb14: return StApi.EStPixelComponent_t.Gb14;
            case eStPixelComponent.Gb8 + 1: return StApi.EStPixelComponent_t.Gb8 + 1;
            case eStPixelComponent.Gb8 + 2: return StApi.EStPixelComponent_t.Gb8 + 2;
            case eStPixelComponent.Gb8 + 3: return StApi.EStPixelComponent_t.Gb8 + 3;
            case eStPixelComponent.Gb8 + 4: return StApi.EStPixelComponent_t.Gb8 + 4;
            case eStPixelComponent.Gb10 + 1: return StApi.EStPixelComponent_t.Gb10 + 1;
            case eStPixelComponent.Gb10 + 2: return StApi.EStPixelComponent_t.Gb10 + 2;
            case eStPixelComponent.Gb10 + 3: return StApi.EStPixelComponent_t.Gb10 + 3;
            case eStPixelComponent.Gb10 + 4: return StApi.EStPixelComponent_t.Gb10 + 4;
            case eStPixelComponent.Gb12 + 1: return StApi.EStPixelComponent_t.Gb12 + 1;
            case eStPixelComponent.Gb12 + 2: return StApi.EStPixelComponent_t.Gb12 + 2;
            case eStPixelComponent.Gb12 + 3: return StApi.EStPixelComponent_t.Gb12 + 3;
            case eStPixelComponent.Gb12 + 4: return StApi.EStPixelComponent_t.Gb12 + 4;

            case eStPixelComponent.Gr8: return StApi.EStPixelComponent_t.Gr8;
            case eStPixelComponent.Gr16: return StApi.EStPixelComponent_t.Gr16;
            case eStPixelComponent.Gr4: return StApi.EStPixelComponent_t.Gr4;
            case eStPixelComponent.Gr10: return StApi.EStPixelComponent_t.Gr10;
            case eStPixelComponent.Gr12: return StApi.EStPixelComponent_t.Gr12;
            case eStPixelComponent.Gr14: return StApi.EStPixelComponent_t.Gr14;
            case eStPixelComponent.Gr8 + 1: return StApi.EStPixelComponent_t.Gr8 + 1;
            case eStPixelComponent.Gr8 + 2: return StApi.EStPixelComponent_t.Gr8 + 2;
            case eStPixelComponent.Gr8 + 3: return StApi.EStPixelComponent_t.Gr8 + 3;
            case eStPixelComponent.Gr8 + 4: return StApi.EStPixelComponent_t.Gr8 + 4;
            case eStPixelComponent.Gr10 + 1: return StApi.EStPixelComponent_t.Gr10 + 1;
            case eStPixelComponent.Gr10 + 2: return StApi.EStPixelComponent_t.Gr10 + 2;
            case eStPixelComponent.Gr10 + 3: return StApi.EStPixelComponent_t.Gr10 + 3;
            case eStPixelComponent.Gr10 + 4: return StApi.EStPixelComponent_t.Gr10 + 4;
            case eStPixelComponent.Gr12 + 1: return StApi.EStPixelComponent_t.Gr12 + 1;
            case eStPixelComponent.Gr12 + 2: return StApi.EStPixelComponent_t.Gr12 + 2;
            case eStPixelComponent.Gr12 + 3: return StApi.EStPixelComponent_t.Gr12 + 3;
            case eStPixelComponent.Gr12 + 4: return StApi.EStPixelComponent_t.Gr12 + 4;

            case eStPixelComponent.Y8: return StApi.EStPixelComponent_t.Y8;
            case eStPixelComponent.Cb8: return StApi.EStPixelComponent_t.Cb8;
            case eStPixelComponent.Cr8: return StApi.EStPixelComponent_t.Cr8;

            case eStPixelComponent.U8: return StApi.EStPixelComponent_t.U8;
            case eStPixelComponent.V8: return StApi.EStPixelComponent_t.V8;

            case eStPixelComponent.Data8: return StApi.EStPixelComponent_t.Data8;
            case eStPixelComponent.Data8s: return StApi.EStPixelComponent_t.Data8s;

            case eStPixelComponent.Data16: return StApi.EStPixelComponent_t.Data16;
            case eStPixelComponent.Data16s: return StApi.EStPixelComponent_t.Data16s;

            case eStPixelComponent.Data32: return StApi.EStPixelComponent_t.Data32;
            case eStPixelComponent.Data32s: return StApi.EStPixelComponent_t.Data32s;
            case eStPixelComponent.Data32f: return StApi.EStPixelComponent_t.Data32f;

            case eStPixelComponent.Data64: return StApi.EStPixelComponent_t.Data64;
            case eStPixelComponent.Data64s: return StApi.EStPixelComponent_t.Data64s;
            case eStPixelComponent.Data64f: return StApi.EStPixelComponent_t.Data64f;
        }

        return StApi.EStPixelComponent_t.Unknown;
    }
}
