// Stand-in for Keyence.NET's KglDevice: the connection to one camera and its features.
namespace Keyence.NET
{
    public class KglDevice : IDisposable
    {
        internal KglCamera Camera { get; private set; }

        /// <summary>
        /// Null while not connected.
        /// </summary>
        public KglGenParameterArray DeviceParameters => Camera?.Parameters;

        public KglResult connect(string ipAddress)
        {
            Camera = KglCamera.All.FirstOrDefault(a => a.IPAddress == ipAddress);
            return Camera == null ? KglResult.KGL_NOT_FOUND : KglResult.KGL_NO_ERROR;
        }

        public KglResult disconnect()
        {
            if (Camera == null)
                return KglResult.KGL_NOT_CONNECTED;
            Camera = null;
            return KglResult.KGL_NO_ERROR;
        }

        /// <summary>
        /// Sets the camera's features from a parameter file.
        /// </summary>
        public KglResult importDeviceParameters(string path)
        {
            if (Camera == null)
                return KglResult.KGL_NOT_CONNECTED;
            try
            {
                Camera.Parameters.Import(path);
                return KglResult.KGL_NO_ERROR;
            }
            catch (Exception e) when (e is IOException or System.Xml.XmlException)
            {
                return KglResult.KGL_INVALID_PARAMETER;
            }
        }

        public uint getPayloadSize() => Camera?.PayloadSize ?? 0;

        public void Dispose() => disconnect();
    }
}
