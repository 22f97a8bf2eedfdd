using System.IO;

#pragma warning disable 1591

namespace Belsarel.VI.App.Common.Utility
{
	/// <summary>
	/// 画像データ読み込みクラスのインターフェイスです。
	/// </summary>
	public interface IImageReader
	{
		/// <summary>
		/// 画像情報を取得します。
		/// </summary>
		/// <param name="reader">バイナリ読み込みクラス</param>
		/// <returns>取得した画像情報</returns>
		ImageInformation GetInformation(BinaryReader reader);

		/// <summary>
		/// 読み込み可能であるかどうか判断します。
		/// </summary>
		/// <param name="reader">バイナリ読み込みクラス</param>
		/// <returns>読み込み可能であれば true</returns>
		bool Validation(BinaryReader reader);
	}
}

#pragma warning restore 1591
