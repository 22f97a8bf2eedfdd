// Stand-in for Windows.Storage.Streams.IBuffer (WinRT, Windows SDK): a block of bytes.
namespace Windows.Storage.Streams
{
    public interface IBuffer
    {
        uint Length { get; }
    }
}
