/*
 * Holds a culture name, defaulting to the current culture, and turns it into a Japanese or English
 * culture.
 */
namespace Belsarel.VI.App.Common.Culture;

using System.Globalization;
using System.Runtime.Serialization;

[DataContract]
public class CultureInfoSetting
{
#region Public constants


	public const string JapaneseCultureName = "ja-JP";
	public const string EnglishCultureName = "en-US";


#endregion

#region Public properties


	[DataMember(Name = "cultureInfoName")]
	public string CultureInfoName { get; set; } = CultureInfo.CurrentCulture.Name;


#endregion

#region Public methods


	public CultureInfo CreateCultureInfo()
	{
		// Any name other than "ja-JP", for example "fr-FR" or "ja", gives en-US.
		var cultureInfo = new CultureInfo(CultureInfoName == JapaneseCultureName ? JapaneseCultureName : EnglishCultureName);
		return cultureInfo;
	}


#endregion

#region Private methods


	[OnDeserializing]
	private void OnDeserializing(StreamingContext context)
	{
		// Deserialization skips the property initializer, so the default is set here first and a
		// stored name then overwrites it.
		CultureInfoName = CultureInfo.CurrentCulture.Name;
	}


#endregion
}
