/*
 * Serializable settings shared by all devices. Name and FriendlyName are virtual so that
 * subclasses can redefine them. A null Exposure, Gain or Iris keeps the device's own value.
 */
namespace Belsarel.VI.Core.Imaging
{
    /// <summary>
    /// 撮像デバイスの設定の基底。カメラの設定値は未設定（null）ならデバイスの値のまま使う
    /// </summary>
    [DataContract]
    public class ImagingDeviceConfig : IImagingDeviceConfig
    {
        /// <summary>
        /// タイムアウトを指定しないときの既定値（ミリ秒）
        /// </summary>
        public const int DefaultTimeout = 5000;

        /// <summary>
        /// Chains to the timeout constructor, so every config created in code starts with
        /// DefaultTimeout.
        /// </summary>
        public ImagingDeviceConfig() : this(DefaultTimeout)
        {
        }

        public ImagingDeviceConfig(int timeout)
        {
            Timeout = timeout;
        }

        [DataMember(Name = "name")]
        public virtual string Name { get; set; }

        [DataMember(Name = "friendlyName")]
        public virtual string FriendlyName { get; set; }

        /// <summary>
        /// The data contract serializers do not run constructors, so a stored config that has no
        /// timeout member reads back as 0, not 5000.
        /// </summary>
        [DataMember(Name = "timeout")]
        public int Timeout { get; set; }

        /// <summary>
        /// 露出（Sony ではシャッタースピード）
        /// </summary>
        [DataMember(Name = "exposure")]
        public int? Exposure { get; set; }

        /// <summary>
        /// ゲイン（Sony では ISO）
        /// </summary>
        [DataMember(Name = "gain")]
        public int? Gain { get; set; }

        /// <summary>
        /// 絞り
        /// </summary>
        [DataMember(Name = "iris")]
        public int? Iris { get; set; }

        /// <summary>
        /// Unlike the nullable camera values, this is a plain bool and is false unless it is set.
        /// </summary>
        [DataMember(Name = "useAutoFocus")]
        public bool UseAutoFocus { get; set; }

        /// <summary>
        /// The auto-focus timings are nullable like the camera values, so null means the value is
        /// not set.
        /// </summary>
        [DataMember(Name = "autoFocusMinimumTime")]
        public int? AutoFocusMinimumTime { get; set; }

        [DataMember(Name = "autoFocusWaitTime")]
        public int? AutoFocusWaitTime { get; set; }
    }
}
