/*
 * Id and Name both start as "Default", so a new instance describes the only image kind of a
 * single-type device.
 */
namespace Belsarel.VI.Core.Imaging
{
    /// <summary>
    /// 一種類の画像しか撮らないデバイスの画像の種類
    /// </summary>
    [DataContract]
    public class ImageType : IImageType
    {
        [DataMember(Name = "id")]
        public string Id { get; set; } = "Default";

        [DataMember(Name = "name")]
        public string Name { get; set; } = "Default";
    }
}
