/*
 * Sony device configuration that passes DefaultTimeout to the base class, sets autofocus timing
 * and carries a serialized shutter release time.
 */
using System.Runtime.Serialization;

namespace Belsarel.VI.Core.Imaging.Sony
{
    [DataContract]
    public class SonyImagingDeviceConfig : ImagingDeviceConfig
    {
        private const int WaitingDurationOnFocusedDotNet = 30;

        private const int OperatingDurationOnFocus = 1000;

        public SonyImagingDeviceConfig()
            : base(DefaultTimeout)
        {
            // No minimum autofocus time, and a default autofocus wait of 1000.
            this.AutoFocusMinimumTime = 0;
            this.AutoFocusWaitTime = OperatingDurationOnFocus;
        }

        private string name = string.Empty;

        public override string Name
        {
            get => this.name;

            set => this.name = value;
        }

        /// <summary>
        /// Starts at 30 until set or deserialized.
        /// </summary>
        private int shutterReleaseTime = WaitingDurationOnFocusedDotNet;

        /// <summary>
        /// Written and read under the lowercase key "shutterReleaseTime".
        /// </summary>
        [DataMember(Name = "shutterReleaseTime")]
        public int ShutterReleaseTime
        {
            get => this.shutterReleaseTime;

            set => this.shutterReleaseTime = value;
        }
    }
}
