namespace Belsarel.VI.Core.Imaging
{
    /// <summary>
    /// デバイスが撮像できる画像の種類
    /// </summary>
    public interface IImageType
    {
        /// <summary>
        /// 種類の識別子（保存・比較に使う）
        /// </summary>
        string Id { get; }

        /// <summary>
        /// 表示名
        /// </summary>
        string Name { get; }
    }
}
