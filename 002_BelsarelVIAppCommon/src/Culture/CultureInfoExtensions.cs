/*
 * Matches "ja-JP" exactly, so a null culture or the neutral "ja" gives false.
 */
namespace Belsarel.VI.App.Common.Culture;

using System.Globalization;

public static class CultureInfoExtensions
{
#region Public methods


	public static bool IsJapanese(this CultureInfo cultureInfo)
	{
        return cultureInfo?.Name == "ja-JP";
	}


#endregion
}
