namespace Belsarel.VI.App.Common.Utility
{
    /// <summary>
    /// Exifのデータ形式を定義します。
    /// </summary>
    public enum ExifDataType
    {
        /// <summary>8ビット符号なし整数の配列</summary>
        BYTE = 1,
        /// <summary>7ビットのASCIIコードによって構成され、値の終端を null 文字('\0')で表す文字列</summary>
        ASCII = 2,
        /// <summary>16ビット符号なし整数の配列</summary>
        SHORT = 3,
        /// <summary>32ビット符号なし整数の配列</summary>
        LONG = 4,
        /// <summary>符号なし分数の配列。ここで、各分数は2個の LONG から構成される。最初の LONG が分子、2番目の LONG が分母になる。</summary>
        RATIONAL = 5,
        /// <summary>任意の値かデータ型かもしれないし、あるいは構造体として取られるかもしれないデータの配列。</summary>
        UNDEFINED = 7,
        /// <summary>32ビット符号付き整数（２補数）の配列</summary>
        SLONG = 9,
        /// <summary>符号付き分数の配列。ここで、各分数は2個の SLONG から構成される。最初の SLONG が分子、2番目の SLONG が分母になる。</summary>
        SRATIONAL = 10
    }
}
