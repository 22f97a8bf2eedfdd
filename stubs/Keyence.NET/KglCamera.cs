// Stand-in for a Keyence camera on the GigE network as Keyence.NET reaches it: its identity, its GenICam features
// and the frames it sends, computed from those features.
namespace Keyence.NET
{
    internal class KglCamera
    {
        /// <summary>
        /// The cameras on the simulated network.
        /// </summary>
        internal static readonly KglCamera[] All = { new KglCamera("1") };

        private KglCamera(string serialNumber)
        {
            SerialNumber = serialNumber;
        }

        internal string ManufacturerInfo => "KEYENCE,Simulated Camera,VJ";

        internal string ModelName => "VJ";

        internal string SerialNumber { get; }

        internal string IPAddress => System.Net.IPAddress.Loopback.ToString();

        /// <summary>
        /// The features as the camera starts; a parameter file imported on connecting sets the rest.
        /// </summary>
        internal KglGenParameterArray Parameters { get; } = new KglGenParameterArray(new Dictionary<string, object>
        {
            ["AcquisitionMode"] = "Continuous",
            ["UserSetDefault"] = 0L,
            ["PioCommand"] = "NO_ERROR",
            ["CamPixelBits"] = "IMAGE_DEPTH_8",
            ["MaterialImageWidth"] = 640L,
            ["MaterialImageHeight"] = 480L,
            ["MaterialOption"] = "NORMAL",
            ["TriggermodeParam"] = "マテリアルコード",
            ["CapturemodeParam"] = "STD",
            ["StdNormalImageValue"] = true,
        });

        /// <summary>
        /// Bytes of one frame: width × height × the bytes per pixel of CamPixelBits (IMAGE_DEPTH_8, _24, _32…).
        /// </summary>
        internal uint PayloadSize => (uint)((long)Parameters["MaterialImageWidth"] * (long)Parameters["MaterialImageHeight"] * BytesPerPixel);

        private int BytesPerPixel => int.Parse(((string)Parameters["CamPixelBits"]).Split('_')[2]) / 8;

        /// <summary>
        /// Writes one frame, at most <paramref name="capacity"/> bytes, and returns its size: a gradient over x and y,
        /// shifted per channel and by the image type selected in CommandGlobalRegisterIndex.
        /// </summary>
        internal unsafe uint WriteFrame(IntPtr destination, uint capacity)
        {
            long width = (long)Parameters["MaterialImageWidth"];
            int channels = BytesPerPixel;
            int shift = Parameters.GetValueOrDefault("CommandGlobalRegisterIndex")?.ToString().Sum(c => c) ?? 0;
            uint size = Math.Min(capacity, PayloadSize);
            byte* data = (byte*)destination;
            for (long i = 0; i < size; i++)
            {
                long pixel = i / channels;
                data[i] = (byte)(pixel % width + pixel / width + 64 * (i % channels) + shift);
            }
            return size;
        }
    }
}
