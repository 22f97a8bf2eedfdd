/*
 * Wraps a native camera adapter library behind the ImagingDevice contract, turning each managed
 * call into a P/Invoke on one native device handle that the caller supplies at construction. The
 * constructor and UpdateConfig push the configuration to the camera through SetConfig. The setters
 * for shutter release time, autofocus, timeout, shutter speed, ISO and aperture also write into
 * InnerConfig, so a later SetConfig sends the same values again. Capture only runs after
 * StartCapturing has reconnected with the stored user ID and password and set a flag, and it
 * serialises the native capture, size query and copy under one lock to build an OpenCvImage.
 * Settings files pass through path checks before the native save or load, and Dispose disconnects
 * once.
 */
using System;
using System.IO;
using Belsarel.VI.Core.Data;
using Belsarel.VI.Core.Data.OpenCv;
using Belsarel.VI.Core.Logging;
using System.Runtime.InteropServices;

namespace Belsarel.VI.Core.Imaging.Sony
{
    /// <summary>
    /// Binds the generic base to SonyImagingDeviceConfig, so InnerConfig is read here with the
    /// fields ShutterReleaseTime, Timeout and UseAutoFocus and the nullable AutoFocusMinimumTime,
    /// AutoFocusWaitTime, Exposure, Gain and Iris. Every device operation goes through the
    /// NativeDevice declarations with _NativeDevice as the first argument.
    /// </summary>
    public class SonyImagingDevice : ImagingDevice<SonyImagingDeviceConfig>
    {
        #region 構造体
        /// <summary>
        /// Fixed at true and never reassigned, so IsSupportedAutoFocus reports autofocus support
        /// whatever the connected camera is and whatever the UseAutoFocus setting holds.
        /// </summary>
        private readonly bool _isSupportedAutoFocus = true;
        #endregion

        #region フィールド

        /// <summary>
        /// Set to true only at the end of StartCapturing and to false by StopCapturing. Capture
        /// refuses to run while it is false, and Dispose leaves it unchanged.
        /// </summary>
        private bool _isStartedCapturing;
        /// <summary>
        /// Opaque native handle passed as the first argument of every NativeDevice call. Nothing in
        /// this class creates or releases it, so its lifetime belongs to whoever constructed this
        /// object.
        /// </summary>
        private IntPtr _NativeDevice;

        /// <summary>
        /// Held by Capture around the capture, the size query and the copy, so two concurrent
        /// Capture calls cannot interleave and read each other's image size or data.
        /// </summary>
        private object lockCapturingImage = new object();
        private object lockLiveViewImage = new object();
        private object lockOsdImage = new object();

        /// <summary>
        /// P/Invoke surface of the native adapter. Each entry takes the device handle first, and
        /// most settings are exchanged as plain int codes whose meaning is defined on the native
        /// side; the public wrappers below carry the documented values.
        /// </summary>
        private static class NativeDevice
        {
            /// <summary>
            /// The library name has no extension, so the runtime's usual native library probing
            /// adds the platform file extension and searches the application's load paths.
            /// </summary>
            private const string ADAPTER = "Belsarel.VI.Core.Imaging.Sony.Native";

            /// <summary>
            /// Winapi selects the platform default calling convention, which is stdcall on Windows.
            /// With BestFitMapping off and ThrowOnUnmappableChar on, a string argument containing a
            /// character that the ANSI code page cannot represent raises an exception instead of
            /// being silently replaced by a look-alike character.
            /// </summary>
            [DllImport(ADAPTER, CallingConvention = CallingConvention.Winapi, BestFitMapping = false, ThrowOnUnmappableChar = true)]
            internal static extern int Device_GetWideConnectionType(IntPtr device);
            /// <summary>
            /// A bool return with no MarshalAs attribute is marshalled as a 4-byte Win32 BOOL, so
            /// any non-zero value from the native side reads as true.
            /// </summary>
            [DllImport(ADAPTER, CallingConvention = CallingConvention.Winapi, BestFitMapping = false, ThrowOnUnmappableChar = true)]
            internal static extern bool Device_IsSSHSupported(IntPtr device);
            /// <summary>
            /// Both credentials default to null and are passed as null pointers when omitted.
            /// Connect forwards UserID and UserPassword exactly as stored, including null.
            /// </summary>
            [DllImport(ADAPTER, CallingConvention = CallingConvention.Winapi, BestFitMapping = false, ThrowOnUnmappableChar = true)]
            internal static extern void Device_Connect(IntPtr device, string userID = null, string userPassword = null);
            [DllImport(ADAPTER, CallingConvention = CallingConvention.Winapi, BestFitMapping = false, ThrowOnUnmappableChar = true)]
            internal static extern void Device_Disconnect(IntPtr device);
            [DllImport(ADAPTER, CallingConvention = CallingConvention.Winapi, BestFitMapping = false, ThrowOnUnmappableChar = true)]
            internal static extern bool Device_Capture(IntPtr device);
            [DllImport(ADAPTER, CallingConvention = CallingConvention.Winapi, BestFitMapping = false, ThrowOnUnmappableChar = true)]
            internal static extern int Device_GetCurrentImageSize(IntPtr device);
            /// <summary>
            /// The managed array is pinned for the call and the native side writes the image bytes
            /// into it directly. The caller must size it from Device_GetCurrentImageSize first,
            /// which Capture does under its lock.
            /// </summary>
            [DllImport(ADAPTER, CallingConvention = CallingConvention.Winapi, BestFitMapping = false, ThrowOnUnmappableChar = true)]
            internal static extern void Device_GetCurrentImage(IntPtr device, byte[] buffer);
            [DllImport(ADAPTER, CallingConvention = CallingConvention.Winapi, BestFitMapping = false, ThrowOnUnmappableChar = true)]
            internal static extern void Device_AFLock(IntPtr device);
            [DllImport(ADAPTER, CallingConvention = CallingConvention.Winapi, BestFitMapping = false, ThrowOnUnmappableChar = true)]
            internal static extern void Device_AFUnLock(IntPtr device);
            [DllImport(ADAPTER, CallingConvention = CallingConvention.Winapi, BestFitMapping = false, ThrowOnUnmappableChar = true)]
            internal static extern int Device_GetShutterReleaseTime(IntPtr device);
            [DllImport(ADAPTER, CallingConvention = CallingConvention.Winapi, BestFitMapping = false, ThrowOnUnmappableChar = true)]
            internal static extern void Device_SetShutterReleaseTime(IntPtr device, int imageQuality);
            [DllImport(ADAPTER, CallingConvention = CallingConvention.Winapi, BestFitMapping = false, ThrowOnUnmappableChar = true)]
            internal static extern bool Device_GetUseAutoFocus(IntPtr device);
            [DllImport(ADAPTER, CallingConvention = CallingConvention.Winapi, BestFitMapping = false, ThrowOnUnmappableChar = true)]
            internal static extern void Device_SetUseAutoFocus(IntPtr device, bool aspectRatio);
            [DllImport(ADAPTER, CallingConvention = CallingConvention.Winapi, BestFitMapping = false, ThrowOnUnmappableChar = true)]
            internal static extern int Device_GetAutoFocusMinimumTime(IntPtr device);
            [DllImport(ADAPTER, CallingConvention = CallingConvention.Winapi, BestFitMapping = false, ThrowOnUnmappableChar = true)]
            internal static extern void Device_SetAutoFocusMinimumTime(IntPtr device, int width);
            [DllImport(ADAPTER, CallingConvention = CallingConvention.Winapi, BestFitMapping = false, ThrowOnUnmappableChar = true)]
            internal static extern int Device_GetAutoFocusWaitTime(IntPtr device);
            [DllImport(ADAPTER, CallingConvention = CallingConvention.Winapi, BestFitMapping = false, ThrowOnUnmappableChar = true)]
            internal static extern void Device_SetAutoFocusWaitTime(IntPtr device, int height);
            [DllImport(ADAPTER, CallingConvention = CallingConvention.Winapi, BestFitMapping = false, ThrowOnUnmappableChar = true)]
            internal static extern int Device_GetTimeout(IntPtr device);
            [DllImport(ADAPTER, CallingConvention = CallingConvention.Winapi, BestFitMapping = false, ThrowOnUnmappableChar = true)]
            internal static extern void Device_SetTimeout(IntPtr device, int offsetX);
            [DllImport(ADAPTER, CallingConvention = CallingConvention.Winapi, BestFitMapping = false, ThrowOnUnmappableChar = true)]
            internal static extern int Device_GetShutterSpeed(IntPtr device);
            [DllImport(ADAPTER, CallingConvention = CallingConvention.Winapi, BestFitMapping = false, ThrowOnUnmappableChar = true)]
            internal static extern void Device_SetShutterSpeed(IntPtr device, int offsetY);
            [DllImport(ADAPTER, CallingConvention = CallingConvention.Winapi, BestFitMapping = false, ThrowOnUnmappableChar = true)]
            internal static extern int Device_GetISO(IntPtr device);
            [DllImport(ADAPTER, CallingConvention = CallingConvention.Winapi, BestFitMapping = false, ThrowOnUnmappableChar = true)]
            internal static extern void Device_SetISO(IntPtr device, int min);
            [DllImport(ADAPTER, CallingConvention = CallingConvention.Winapi, BestFitMapping = false, ThrowOnUnmappableChar = true)]
            internal static extern int Device_GetShutterType(IntPtr device);
            [DllImport(ADAPTER, CallingConvention = CallingConvention.Winapi, BestFitMapping = false, ThrowOnUnmappableChar = true)]
            internal static extern void Device_SetShutterType(IntPtr device, int step);
            [DllImport(ADAPTER, CallingConvention = CallingConvention.Winapi, BestFitMapping = false, ThrowOnUnmappableChar = true)]
            internal static extern int Device_GetAperture(IntPtr device);
            [DllImport(ADAPTER, CallingConvention = CallingConvention.Winapi, BestFitMapping = false, ThrowOnUnmappableChar = true)]
            internal static extern void Device_SetAperture(IntPtr device, int max);
            [DllImport(ADAPTER, CallingConvention = CallingConvention.Winapi, BestFitMapping = false, ThrowOnUnmappableChar = true)]
            internal static extern int Device_GetExposureProgramMode(IntPtr device);
            [DllImport(ADAPTER, CallingConvention = CallingConvention.Winapi, BestFitMapping = false, ThrowOnUnmappableChar = true)]
            internal static extern void Device_SetExposureProgramMode(IntPtr device, int step);
            [DllImport(ADAPTER, CallingConvention = CallingConvention.Winapi, BestFitMapping = false, ThrowOnUnmappableChar = true)]
            internal static extern int Device_GetFocusMode(IntPtr device);
            [DllImport(ADAPTER, CallingConvention = CallingConvention.Winapi, BestFitMapping = false, ThrowOnUnmappableChar = true)]
            internal static extern void Device_SetFocusMode(IntPtr device, int max);
            [DllImport(ADAPTER, CallingConvention = CallingConvention.Winapi, BestFitMapping = false, ThrowOnUnmappableChar = true)]
            internal static extern int Device_GetFocusArea(IntPtr device);
            [DllImport(ADAPTER, CallingConvention = CallingConvention.Winapi, BestFitMapping = false, ThrowOnUnmappableChar = true)]
            internal static extern void Device_SetFocusArea(IntPtr device, int step);
            /// <summary>
            /// The four ref arguments go by reference so the native side can write the focus area
            /// position and size back; the caller's incoming values are also visible to it.
            /// </summary>
            [DllImport(ADAPTER, CallingConvention = CallingConvention.Winapi, BestFitMapping = false, ThrowOnUnmappableChar = true)]
            internal static extern int Device_GetFocusPositionSetting(IntPtr device, ref int x, ref int y, ref int width, ref int height);
            [DllImport(ADAPTER, CallingConvention = CallingConvention.Winapi, BestFitMapping = false, ThrowOnUnmappableChar = true)]
            internal static extern void Device_SetFocusPositionSetting(IntPtr device, int x, int y);
            [DllImport(ADAPTER, CallingConvention = CallingConvention.Winapi, BestFitMapping = false, ThrowOnUnmappableChar = true)]
            internal static extern int Device_GetFollowFocusPositionSetting(IntPtr device);
            [DllImport(ADAPTER, CallingConvention = CallingConvention.Winapi, BestFitMapping = false, ThrowOnUnmappableChar = true)]
            internal static extern void Device_SetFollowFocusPositionSetting(IntPtr device, int focus);
            /// <summary>
            /// LPStr forces a null-terminated ANSI string, so the path is converted with the system
            /// code page and the ThrowOnUnmappableChar setting applies to any character outside it.
            /// </summary>
            [DllImport(ADAPTER, CallingConvention = CallingConvention.Winapi, BestFitMapping = false, ThrowOnUnmappableChar = true)]
            internal static extern bool Device_DownloadSettingFile(IntPtr device, [MarshalAs(UnmanagedType.LPStr)] string filePath);
            [DllImport(ADAPTER, CallingConvention = CallingConvention.Winapi, BestFitMapping = false, ThrowOnUnmappableChar = true)]
            internal static extern bool Device_UploadSettingFile(IntPtr device, [MarshalAs(UnmanagedType.LPStr)] string filePath);
            [DllImport(ADAPTER, CallingConvention = CallingConvention.Winapi, BestFitMapping = false, ThrowOnUnmappableChar = true)]
            internal static extern bool Device_IsEnabledLiveView(IntPtr device);
            [DllImport(ADAPTER, CallingConvention = CallingConvention.Winapi, BestFitMapping = false, ThrowOnUnmappableChar = true)]
            internal static extern void Device_EnabledLiveView(IntPtr device);
            [DllImport(ADAPTER, CallingConvention = CallingConvention.Winapi, BestFitMapping = false, ThrowOnUnmappableChar = true)]
            internal static extern void Device_DisabledLiveView(IntPtr device);
            [DllImport(ADAPTER, CallingConvention = CallingConvention.Winapi, BestFitMapping = false, ThrowOnUnmappableChar = true)]
            internal static extern bool Device_GetLiveViewImage(IntPtr device);
            [DllImport(ADAPTER, CallingConvention = CallingConvention.Winapi, BestFitMapping = false, ThrowOnUnmappableChar = true)]
            internal static extern int Device_GetLiveViewImageSize(IntPtr device);
            [DllImport(ADAPTER, CallingConvention = CallingConvention.Winapi, BestFitMapping = false, ThrowOnUnmappableChar = true)]
            internal static extern void Device_GetLiveViewImageData(IntPtr device, IntPtr buffer);
            [DllImport(ADAPTER, CallingConvention = CallingConvention.Winapi, BestFitMapping = false, ThrowOnUnmappableChar = true)]
            internal static extern bool Device_IsEnabledOSD(IntPtr device);
            [DllImport(ADAPTER, CallingConvention = CallingConvention.Winapi, BestFitMapping = false, ThrowOnUnmappableChar = true)]
            internal static extern void Device_EnabledOSD(IntPtr device);
            [DllImport(ADAPTER, CallingConvention = CallingConvention.Winapi, BestFitMapping = false, ThrowOnUnmappableChar = true)]
            internal static extern void Device_DisabledOSD(IntPtr device);
            [DllImport(ADAPTER, CallingConvention = CallingConvention.Winapi, BestFitMapping = false, ThrowOnUnmappableChar = true)]
            internal static extern bool Device_GetOSDImage(IntPtr device);
            [DllImport(ADAPTER, CallingConvention = CallingConvention.Winapi, BestFitMapping = false, ThrowOnUnmappableChar = true)]
            internal static extern int Device_GetOSDImageSize(IntPtr device);
            [DllImport(ADAPTER, CallingConvention = CallingConvention.Winapi, BestFitMapping = false, ThrowOnUnmappableChar = true)]
            internal static extern void Device_GetOSDImageData(IntPtr device, IntPtr buffer);
            [DllImport(ADAPTER, CallingConvention = CallingConvention.Winapi, BestFitMapping = false, ThrowOnUnmappableChar = true)]
            internal static extern bool Device_IsEnabledFocusMap(IntPtr device);
            [DllImport(ADAPTER, CallingConvention = CallingConvention.Winapi, BestFitMapping = false, ThrowOnUnmappableChar = true)]
            internal static extern void Device_EnabledFocusMap(IntPtr device);
            [DllImport(ADAPTER, CallingConvention = CallingConvention.Winapi, BestFitMapping = false, ThrowOnUnmappableChar = true)]
            internal static extern void Device_DisabledFocusMap(IntPtr device);
            [DllImport(ADAPTER, CallingConvention = CallingConvention.Winapi, BestFitMapping = false, ThrowOnUnmappableChar = true)]
            internal static extern int Device_GetStillImageQuality(IntPtr device);
            [DllImport(ADAPTER, CallingConvention = CallingConvention.Winapi, BestFitMapping = false, ThrowOnUnmappableChar = true)]
            internal static extern void Device_SetStillImageQuality(IntPtr device, int imageQuality);
            [DllImport(ADAPTER, CallingConvention = CallingConvention.Winapi, BestFitMapping = false, ThrowOnUnmappableChar = true)]
            internal static extern int Device_GetImageSize(IntPtr device);
            [DllImport(ADAPTER, CallingConvention = CallingConvention.Winapi, BestFitMapping = false, ThrowOnUnmappableChar = true)]
            internal static extern void Device_SetImageSize(IntPtr device, int imageSize);
            [DllImport(ADAPTER, CallingConvention = CallingConvention.Winapi, BestFitMapping = false, ThrowOnUnmappableChar = true)]
            internal static extern int Device_GetAspectRatio(IntPtr device);
            [DllImport(ADAPTER, CallingConvention = CallingConvention.Winapi, BestFitMapping = false, ThrowOnUnmappableChar = true)]
            internal static extern void Device_SetAspectRatio(IntPtr device, int aspectRatio);
            [DllImport(ADAPTER, CallingConvention = CallingConvention.Winapi, BestFitMapping = false, ThrowOnUnmappableChar = true)]
            internal static extern int Device_GetWhiteBalance(IntPtr device);
            [DllImport(ADAPTER, CallingConvention = CallingConvention.Winapi, BestFitMapping = false, ThrowOnUnmappableChar = true)]
            internal static extern void Device_SetWhiteBalance(IntPtr device, int whiteBalance);
            [DllImport(ADAPTER, CallingConvention = CallingConvention.Winapi, BestFitMapping = false, ThrowOnUnmappableChar = true)]
            internal static extern int Device_GetColorSpace(IntPtr device);
            [DllImport(ADAPTER, CallingConvention = CallingConvention.Winapi, BestFitMapping = false, ThrowOnUnmappableChar = true)]
            internal static extern void Device_SetColorSpace(IntPtr device, int colorSpace);
            [DllImport(ADAPTER, CallingConvention = CallingConvention.Winapi, BestFitMapping = false, ThrowOnUnmappableChar = true)]
            internal static extern int Device_GetAPSCOrFullSwitchingSetting(IntPtr device);
            [DllImport(ADAPTER, CallingConvention = CallingConvention.Winapi, BestFitMapping = false, ThrowOnUnmappableChar = true)]
            internal static extern int Device_GetAPSCOrFullSwitchingEnableStatus(IntPtr device);
            [DllImport(ADAPTER, CallingConvention = CallingConvention.Winapi, BestFitMapping = false, ThrowOnUnmappableChar = true)]
            internal static extern void Device_ExecuteAPSCOrFullSwitching(IntPtr device);
            [DllImport(ADAPTER, CallingConvention = CallingConvention.Winapi, BestFitMapping = false, ThrowOnUnmappableChar = true)]
            internal static extern int Device_GetZoomSetting(IntPtr device);
            [DllImport(ADAPTER, CallingConvention = CallingConvention.Winapi, BestFitMapping = false, ThrowOnUnmappableChar = true)]
            internal static extern void Device_SetZoomSetting(IntPtr device, int zoomSetting);
            [DllImport(ADAPTER, CallingConvention = CallingConvention.Winapi, BestFitMapping = false, ThrowOnUnmappableChar = true)]
            internal static extern int Device_GetZoomTypeStatus(IntPtr device);
            [DllImport(ADAPTER, CallingConvention = CallingConvention.Winapi, BestFitMapping = false, ThrowOnUnmappableChar = true)]
            internal static extern int Device_GetZoomScale(IntPtr device);
            [DllImport(ADAPTER, CallingConvention = CallingConvention.Winapi, BestFitMapping = false, ThrowOnUnmappableChar = true)]
            internal static extern void Device_SetZoomScale(IntPtr device, int zoomScale);
            [DllImport(ADAPTER, CallingConvention = CallingConvention.Winapi, BestFitMapping = false, ThrowOnUnmappableChar = true)]
            internal static extern int Device_GetZoomDistance(IntPtr device);
            [DllImport(ADAPTER, CallingConvention = CallingConvention.Winapi, BestFitMapping = false, ThrowOnUnmappableChar = true)]
            internal static extern void Device_SetZoomDistance(IntPtr device, int zoomDistance);
            [DllImport(ADAPTER, CallingConvention = CallingConvention.Winapi, BestFitMapping = false, ThrowOnUnmappableChar = true)]
            internal static extern int Device_GetMonitoringOutputDisplayHDMI(IntPtr device);
            [DllImport(ADAPTER, CallingConvention = CallingConvention.Winapi, BestFitMapping = false, ThrowOnUnmappableChar = true)]
            internal static extern void Device_SetMonitoringOutputDisplayHDMI(IntPtr device, int controlState);
            [DllImport(ADAPTER, CallingConvention = CallingConvention.Winapi, BestFitMapping = false, ThrowOnUnmappableChar = true)]
            internal static extern int Device_GetMovieFileFormat(IntPtr device);
            [DllImport(ADAPTER, CallingConvention = CallingConvention.Winapi, BestFitMapping = false, ThrowOnUnmappableChar = true)]
            internal static extern void Device_SetMovieFileFormat(IntPtr device, int format);
            [DllImport(ADAPTER, CallingConvention = CallingConvention.Winapi, BestFitMapping = false, ThrowOnUnmappableChar = true)]
            internal static extern int Device_GetMovieRecordingSetting(IntPtr device);
            [DllImport(ADAPTER, CallingConvention = CallingConvention.Winapi, BestFitMapping = false, ThrowOnUnmappableChar = true)]
            internal static extern void Device_SetMovieRecordingSetting(IntPtr device, int setting);
            [DllImport(ADAPTER, CallingConvention = CallingConvention.Winapi, BestFitMapping = false, ThrowOnUnmappableChar = true)]
            internal static extern int Device_GetMovieRecordingFrameRateSetting(IntPtr device);
            [DllImport(ADAPTER, CallingConvention = CallingConvention.Winapi, BestFitMapping = false, ThrowOnUnmappableChar = true)]
            internal static extern void Device_SetMovieRecordingFrameRateSetting(IntPtr device, int frameRate);
            [DllImport(ADAPTER, CallingConvention = CallingConvention.Winapi, BestFitMapping = false, ThrowOnUnmappableChar = true)]
            internal static extern int Device_GetHDMIResolutionStillPlay(IntPtr device);
            [DllImport(ADAPTER, CallingConvention = CallingConvention.Winapi, BestFitMapping = false, ThrowOnUnmappableChar = true)]
            internal static extern void Device_SetHDMIResolutionStillPlay(IntPtr device, int resolution);
            [DllImport(ADAPTER, CallingConvention = CallingConvention.Winapi, BestFitMapping = false, ThrowOnUnmappableChar = true)]
            internal static extern int Device_GetMovieHDMIOutputResolution(IntPtr device);
            [DllImport(ADAPTER, CallingConvention = CallingConvention.Winapi, BestFitMapping = false, ThrowOnUnmappableChar = true)]
            internal static extern void Device_SetMovieHDMIOutputResolution(IntPtr device, int resolution);
            [DllImport(ADAPTER, CallingConvention = CallingConvention.Winapi, BestFitMapping = false, ThrowOnUnmappableChar = true)]
            internal static extern int Device_GetMovieHDMIOutputTimeCode(IntPtr device);
            [DllImport(ADAPTER, CallingConvention = CallingConvention.Winapi, BestFitMapping = false, ThrowOnUnmappableChar = true)]
            internal static extern void Device_SetMovieHDMIOutputTimeCode(IntPtr device, int timeCode);
        }

        /// <summary>
        /// Extension that both settings-file methods compare against with the != string operator.
        /// That comparison is ordinal and case-sensitive, so ".dat" or ".Dat" does not match.
        /// </summary>
        private const string DAT = ".DAT";
        /// <summary>
        /// Prefix of the file name that DownloadSettingFile generates when it is given a folder
        /// instead of a .DAT path.
        /// </summary>
        private const string FILE_NAME_BODY = "SONYCAM-";

        /// <summary>
        /// Guards Dispose so the disconnect runs only on the first call.
        /// </summary>
        private bool _disposed = false;
        /// <summary>
        /// Credential stored for the next StartCapturing; changing it while connected has no effect
        /// until capturing is started again.
        /// </summary>
        private string _userID;
        private string _userPassword;
        #endregion
        #region プロパティ
        /// <summary>
        /// Overrides the base capability flag with the fixed field value rather than asking the
        /// camera.
        /// </summary>
        public override bool IsSupportedAutoFocus
        {
            get { return _isSupportedAutoFocus; }
        }

        public override bool IsStartedCapturing
        {
            // Reports only the managed flag; it is not checked against the native connection.
            get { return _isStartedCapturing; }
        }
        /// <summary>
        /// Read only by StartCapturing, which passes it to Connect. Null is allowed and reaches the
        /// native connect as a null pointer.
        /// </summary>
        public string UserID
        {
            get { return _userID; }
            set { _userID = value; }
        }
        /// <summary>
        /// Kept in memory as a string and passed unchanged to the native connect on each
        /// StartCapturing.
        /// </summary>
        public string UserPassword
        {
            get { return _userPassword; }
            set { _userPassword = value; }
        }
        #endregion

        #region コンストラクタ
        /// <summary>
        /// The base constructor runs first. The handle is then stored before SetConfig, which needs
        /// it for every native call, and an exception thrown during SetConfig propagates out of the
        /// constructor.
        /// </summary>
        public SonyImagingDevice(SonyImagingDeviceConfig config, IntPtr nativeDevice) : base(config)
        {
            _NativeDevice = nativeDevice;
            // Copied from the config here; SetConfig does not touch Name.
            Name = config.Name;

            // Runs before this class has made any Connect call, so these settings are sent on the
            // handle exactly as received from the caller.
            SetConfig();
        }
        #endregion

        #region メソッド
        /// <summary>
        /// Only the fields SetConfig handles are sent again. Optional fields that are null in the
        /// new config keep whatever value the camera already has instead of being reset.
        /// </summary>
        public override void UpdateConfig(IImagingDeviceConfig config)
        {
            base.UpdateConfig(config);
            // Runs after base.UpdateConfig, so the values it sends are read from InnerConfig after
            // the base update.
            SetConfig();
        }

        /// <summary>
        /// Returns null rather than throwing, both when capturing has not been started and when the
        /// native capture reports failure, and logs each case; callers must check for null. On
        /// success the bytes returned by the camera become an OpenCvImage.
        /// </summary>
        public override IImage Capture()
        {
            // Checks only the flag set by StartCapturing, not the native connection state.
            if (!IsStartedCapturing)
            {
                LogManager.Logger.Error(SonyStringResources.ERR_CAPTURE_UNSTARTED, null, false);
                return null;
            }

            // The capture, the size query and the copy all refer to the device's current image, so
            // they run as one unit. Without the lock a second thread could trigger a new capture
            // between this thread's size query and its copy.
            lock (this.lockCapturingImage)
            {
                // A false return is treated as a failed capture and yields null without reading a
                // size or a buffer.
                if (!NativeDevice.Device_Capture(_NativeDevice))
                {
                    LogManager.Logger.Error(SonyStringResources.ERR_SONY_CAPTURE_FAILED, null, false);
                    return null;
                }

                // Byte size of the image just captured. A negative value makes the array
                // allocation below throw OverflowException, and zero yields an empty buffer.
                var length = NativeDevice.Device_GetCurrentImageSize(_NativeDevice);
                var buffer = new byte[length];

                // Fills the whole buffer in one call. It must follow the size query with no other
                // capture in between, which the lock guarantees for callers of this class.
                NativeDevice.Device_GetCurrentImage(_NativeDevice, buffer);

                // The buffer is handed to OpenCvImage as is; decoding it is up to that class.
                return new OpenCvImage(buffer);
            }
        }

        /// <summary>
        /// Disconnects first, so a repeated StartCapturing always begins from a fresh connection.
        /// Disconnect logs and swallows its own errors, so a failed disconnect does not stop the
        /// reconnect.
        /// </summary>
        public override void StartCapturing()
        {
            Disconnect();
            // Throws if the native connect fails, after Connect has logged the error and
            // disconnected, so the flag below is set only by a call that connected without an
            // exception.
            Connect(UserID, UserPassword);
            _isStartedCapturing = true;
        }

        public override void StopCapturing()
        {
            // Runs even when capturing was never started, because Disconnect catches and logs
            // failures from the native call.
            Disconnect();
            // Disconnect catches exceptions from the native call, so this line is reached even
            // when disconnecting fails.
            _isStartedCapturing = false;
        }

        /// <summary>
        /// Sonyカメラ設定ファイル（DAT）を指定フォルダに保存する
        /// </summary>
        /// <param name="downloadFilePath">設定ファイル格納フォルダ</param>
        /// <returns>True(成功) False(失敗)</returns>
        public bool DownloadSettingFile(string downloadFilePath)
        {
            // Accepts either a full .DAT file path or a folder; a folder gets a generated file
            // name.
            string file = downloadFilePath;

            // A path whose extension is exactly ".DAT" is used as the target file. Anything else,
            // including a path ending in ".dat" because the comparison is case-sensitive, is
            // treated as a folder.
            if (Path.GetExtension(file) != DAT)
            {
                // Appends FILE_NAME_BODY, the local time formatted as yyyyMMddHHmmssfff and
                // ".DAT". That format gives 4+2+2+2+2+2+3 = 17 digits, down to milliseconds, so a
                // folder D:\cfg becomes D:\cfg\ followed by the prefix, 17 digits and .DAT.
                file = Path.Combine(file, FILE_NAME_BODY + DateTime.Now.ToString("yyyyMMddHHmmssfff") + DAT);
            }
            // Only the parent folder is checked; these managed checks do not look at whether the
            // file itself exists. For a path with no parent, such as a drive root,
            // Path.GetDirectoryName returns null and Directory.Exists(null) is false, so the
            // method throws.
            if (!Directory.Exists(Path.GetDirectoryName(file)))
            {
                // The message carries the full computed path, including any generated name, so the
                // log shows where the file would have been written.
                throw new ApplicationException(SonyStringResources.ERR_FILE_NOT_FOUND + file);
            }

            // A false return means the native download reported failure; bad paths have already
            // thrown ApplicationException above.
            return (NativeDevice.Device_DownloadSettingFile(_NativeDevice, file));
        }

        /// <summary>
        /// Sonyカメラに設定ファイル（DAT）を書き込む
        /// </summary>
        /// <param name="uploadFilePath">設定ファイル格納ファイルPATH</param>
        /// <returns>True(成功) False(失敗)</returns>
        public bool UploadSettingFile(string uploadFilePath)
        {

            // Unlike DownloadSettingFile, this method rejects a non-.DAT path instead of treating
            // it as a folder. The check is case-sensitive, so a file ending in ".dat" throws here.
            if (Path.GetExtension(uploadFilePath) != DAT)
            {
                throw new ApplicationException(SonyStringResources.ERR_EXTENTION + uploadFilePath);
            }
            // Runs only after the extension check passes. Both checks throw ApplicationException
            // with the path appended directly to the resource message.
            if (!File.Exists(uploadFilePath))
            {
                throw new ApplicationException(SonyStringResources.ERR_FILE_EXISTS + uploadFilePath);
            }

            // A native failure comes back as false; no managed exception is raised for it.
            return (NativeDevice.Device_UploadSettingFile(_NativeDevice, uploadFilePath));
        }

        /// <summary>
        /// フォーカスをロックする
        /// </summary>
        public void AFLock()
        {
            // Direct pass-through with no capture-state check, so it can be called whether or not
            // StartCapturing has run.
            NativeDevice.Device_AFLock(_NativeDevice);
        }
        /// <summary>
        /// フォーカスをアンロックする
        /// </summary>
        public void AFUnLock()
        {
            // Neither this method nor AFLock tracks the lock state in managed code, so callers
            // must pair lock and unlock themselves.
            NativeDevice.Device_AFUnLock(_NativeDevice);
        }
        /// <summary>
        /// LiveViewの有効化状態
        /// </summary>
        /// <returns>状態(True:有効化中 False：無効化中)</returns>
        public bool IsEnabledLiveView()
        {
            // Like the other Is, Enabled and Disabled wrappers below, this reads or changes camera
            // state only. Nothing here is stored in InnerConfig, so UpdateConfig neither saves nor
            // restores it.
            return NativeDevice.Device_IsEnabledLiveView(_NativeDevice);
        }
        /// <summary>
        /// LiveViewの有効化
        /// </summary>
        public void EnabledLiveView()
        {
            NativeDevice.Device_EnabledLiveView(_NativeDevice);
        }
        /// <summary>
        /// LiveViewの無効化
        /// </summary>
        public void DisabledLiveView()
        {
            NativeDevice.Device_DisabledLiveView(_NativeDevice);
        }
        /// <summary>
        /// OSD表示の有効化状態
        /// </summary>
        /// <returns>状態(True:有効化中 False：無効化中)</returns>
        public bool IsEnabledOSD()
        {
            return NativeDevice.Device_IsEnabledOSD(_NativeDevice);
        }
        /// <summary>
        /// OSD表示の有効化
        /// </summary>
        public void EnabledOSD()
        {
            NativeDevice.Device_EnabledOSD(_NativeDevice);
        }
        /// <summary>
        /// OSD表示の無効化
        /// </summary>
        public void DisabledOSD()
        {
            NativeDevice.Device_DisabledOSD(_NativeDevice);
        }
        /// <summary>
        /// フォーカスマップ表示の有効化状態
        /// </summary>
        /// <returns>状態(True:有効化中 False：無効化中)</returns>
        public bool IsEnabledFocusMap()
        {
            return NativeDevice.Device_IsEnabledFocusMap(_NativeDevice);
        }
        /// <summary>
        /// フォーカスマップ表示の有効化
        /// </summary>
        public void EnabledFocusMap()
        {
            NativeDevice.Device_EnabledFocusMap(_NativeDevice);
        }
        /// <summary>
        /// フォーカスマップ表示の無効化
        /// </summary>
        public void DisabledFocusMap()
        {
            NativeDevice.Device_DisabledFocusMap(_NativeDevice);
        }
        /// <summary>
        /// シャッタースピードフレームレートの取得
        /// </summary>
        /// <returns>フレームレート(1000 / シャッタースピード)</returns>
        public int GetShutterReleaseTime()
        {
            // Reads the camera's current value, not InnerConfig.ShutterReleaseTime, so the two can
            // differ if the camera was changed by another path such as an uploaded settings file.
            return (NativeDevice.Device_GetShutterReleaseTime(_NativeDevice));
        }
        /// <summary>
        /// シャッタースピードフレームレートの設定
        /// </summary>
        /// <param name="releaseTime">シャッタースピードフレームレート(フレームレート(1000 / シャッタースピード))</param>
        public void SetShutterReleaseTime(int releaseTime)
        {
            // Stored in InnerConfig before being sent, so the SetConfig in a later UpdateConfig
            // sends the same value again. The native call reads back the stored field, which now
            // equals releaseTime.
            InnerConfig.ShutterReleaseTime = releaseTime;
            NativeDevice.Device_SetShutterReleaseTime(_NativeDevice, InnerConfig.ShutterReleaseTime);
        }
        /// <summary>
        /// カメラのピント自動調整の有効化状態を取得する
        /// </summary>
        /// <returns>カメラのピント自動調整と有効化状態(True:有効化中 False：無効化中)</returns>
        public bool GetUseAutoFocus()
        {
            return (NativeDevice.Device_GetUseAutoFocus(_NativeDevice));
        }
        /// <summary>
        /// カメラのピント自動調整を有言に設定する
        /// </summary>
        /// <param name="useAutoFocus">カメラのピント自動調整と有効化状態(True:有効化中 False：無効化中)</param>
        public void SetUseAutoFocus(bool useAutoFocus)
        {
            // Same store-then-send pattern. The value survives a later SetConfig because SetConfig
            // always sends UseAutoFocus.
            InnerConfig.UseAutoFocus = useAutoFocus;
            NativeDevice.Device_SetUseAutoFocus(_NativeDevice, InnerConfig.UseAutoFocus);
        }
        /// <summary>
        /// ライブビュー画像座標系でのフォーカス時間の取得
        /// </summary>
        /// <returns>ライブビュー画像座標系でのフォーカス時間</returns>
        public int GetAutoFocusMinimumTime()
        {
            return (NativeDevice.Device_GetAutoFocusMinimumTime(_NativeDevice));
        }
        /// <summary>
        /// ライブビュー画像座標系でのフォーカス時間の設定
        /// </summary>
        /// <param name="minimumTime">ライブビュー画像座標系でのフォーカス時間</param>
        public void SetAutoFocusMinimumTime(int minimumTime)
        {
            // Assigning an int makes the nullable field non-null, so .Value below cannot throw,
            // and from now on SetConfig sends this value instead of skipping it.
            InnerConfig.AutoFocusMinimumTime = minimumTime;
            NativeDevice.Device_SetAutoFocusMinimumTime(_NativeDevice, InnerConfig.AutoFocusMinimumTime.Value);
        }
        /// <summary>
        /// 次露光までの時間（自動フォーカス時間+α）の取得
        /// </summary>
        /// <returns>次露光までの時間（自動フォーカス時間+α）</returns>
        public int GetAutoFocusWaitTime()
        {
            return (NativeDevice.Device_GetAutoFocusWaitTime(_NativeDevice));
        }
        /// <summary>
        /// 次露光までの時間（自動フォーカス時間+α）の設定
        /// </summary>
        /// <param name="waitTime">次露光までの時間（自動フォーカス時間+α）</param>
        public void SetAutoFocusWaitTime(int waitTime)
        {
            // Same nullable pattern as AutoFocusMinimumTime: after this call SetConfig always
            // sends the wait time again.
            InnerConfig.AutoFocusWaitTime = waitTime;
            NativeDevice.Device_SetAutoFocusWaitTime(_NativeDevice, InnerConfig.AutoFocusWaitTime.Value);
        }
        /// <summary>
        /// タイムアウトの取得（Connection:自動フォーカス有の時、60s程度必要）
        /// </summary>
        /// <returns>タイムアウト</returns>
        public int GetTimeout()
        {
            return (NativeDevice.Device_GetTimeout(_NativeDevice));
        }
        /// <summary>
        /// タイムアウトの設定（Connection:自動フォーカス有の時、60s程度必要）
        /// </summary>
        /// <param name="timeout">タイムアウト</param>
        public void SetTimeout(int timeout)
        {
            // Timeout is a non-nullable config field, so SetConfig always sends it, at
            // construction and on every UpdateConfig.
            InnerConfig.Timeout = timeout;
            NativeDevice.Device_SetTimeout(_NativeDevice, InnerConfig.Timeout);

        }
        /// <summary>
        /// シャッタースピードの取得
        /// </summary>
        /// <returns>シャッタースピード(10 * 10^シャッタースピード値)秒</returns>
        public int GetShutterSpeed()
        {
            // Reads the camera, not InnerConfig.Exposure, which stays null until a value is
            // configured or set here.
            return NativeDevice.Device_GetShutterSpeed(_NativeDevice);
        }
        /// <summary>
        /// シャッタースピードの設定（設定値が、10^入力値/10^-ｘの場合、10(10^入力値)の指数乗/10を実行する、ex:入力値が-2の場合 10^-2/10）
        /// </summary>
        /// <param name="shutterSpeed">シャッタースピード(10 * 10^シャッタースピード値)秒</param>
        public void SetShutterSpeed(int shutterSpeed)
        {
            // Shutter speed is kept in the config's Exposure field, so setting it here also
            // changes what SetConfig sends for Exposure.
            InnerConfig.Exposure = shutterSpeed;
            NativeDevice.Device_SetShutterSpeed(_NativeDevice, InnerConfig.Exposure.Value);
        }
        /// <summary>
        /// ISO感度の取得
        /// </summary>
        /// <returns>ISO感度のインデックス値</returns>
        public int GetISO()
        {
            return NativeDevice.Device_GetISO(_NativeDevice);
        }
        /// <summary>
        /// ISO感度の設定
        /// </summary>
        /// <param name="iso">ISO感度のインデックス値</param>
        public void SetISO(int iso)
        {
            // ISO is kept in the config's Gain field. After this call Gain is non-null and
            // SetConfig sends it again.
            InnerConfig.Gain = iso;
            NativeDevice.Device_SetISO(_NativeDevice, InnerConfig.Gain.Value);
        }
        /// <summary>
        /// F値の設定値を取得
        /// </summary>
        /// <returns>F値のインデックス値</returns>
        public int GetAperture()
        {
            return NativeDevice.Device_GetAperture(_NativeDevice);
        }
        /// <summary>
        /// F値の設定値を設定
        /// </summary>
        /// <param name="aperture">F値のインデックス値</param>
        public void SetAperture(int aperture)
        {
            // Aperture is kept in the config's Iris field. After this call Iris is non-null and
            // SetConfig sends it again.
            InnerConfig.Iris = aperture;
            NativeDevice.Device_SetAperture(_NativeDevice, InnerConfig.Iris.Value);
        }
        /// <summary>
        /// Sony:シャッタータイプの取得（0:プレシャッタ、1:電子シャッタ）
        /// </summary>
        /// <returns>シャッタータイプ(0:プレシャッタ、1:電子シャッタ)</returns>
        public int GetShutterType()
        {
            return NativeDevice.Device_GetShutterType(_NativeDevice);
        }
        /// <summary>
        /// Sony:シャッタータイプの設定（0:プレシャッタ、1:電子シャッタ）
        /// </summary>
        /// <param name="shutterType">シャッタータイプ(0:プレシャッタ、1:電子シャッタ)</param>
        public void SetShutterType(int shutterType)
        {
            // Unlike the setters above, this one is not stored in InnerConfig, so SetConfig never
            // sends it and UpdateConfig leaves the camera's shutter type as it is. The same holds
            // for every setter from here down.
            NativeDevice.Device_SetShutterType(_NativeDevice, shutterType);
        }
        /// <summary>
        /// 露出モードの取得
        /// </summary>
        /// <returns>露出モード(0:M 1:AVF 2: P 3:A 4:S)</returns>
        public int GetExposureProgramMode()
        {
            return NativeDevice.Device_GetExposureProgramMode(_NativeDevice);
        }
        /// <summary>
        /// 露出モードの設定
        /// </summary>
        /// <param name="mode">露出モード(0:M 1:AVF 2: P 3:A 4:S)</param>
        public void SetExposureProgramMode(int mode)
        {
            NativeDevice.Device_SetExposureProgramMode(_NativeDevice, mode);
        }
        /// <summary>
        /// フォーカスモードの取得
        /// </summary>
        /// <returns>フォーカスモード(0:AF-S 1:AF-C 2:DMF 3:MF)</returns>
        public int GetFocusMode()
        {
            return NativeDevice.Device_GetFocusMode(_NativeDevice);
        }
        /// <summary>
        /// フォーカスモードの設定
        /// </summary>
        /// <param name="mode">フォーカスモード(0:AF-S 1:AF-C 2:DMF 3:MF)</param>
        public void SetFocusMode(int mode)
        {
            NativeDevice.Device_SetFocusMode(_NativeDevice, mode);
        }
        /// <summary>
        /// 測距エリアの取得
        /// </summary>
        /// <returns>測距エリア(0:拡張FlexibleSpot(M)1:フレキシブルスポット(S)2:ワイド 3:ゾーン4:センター)</returns>
        public int GetFocusArea()
        {
            return NativeDevice.Device_GetFocusArea(_NativeDevice);
        }
        /// <summary>
        /// 測距エリアの設定
        /// </summary>
        /// <param name="area">測距エリア(0:拡張FlexibleSpot(M)1:フレキシブルスポット(S)2:ワイド 3:ゾーン4:センター)</param>
        public void SetFocusArea(int area)
        {
            NativeDevice.Device_SetFocusArea(_NativeDevice, area);
        }
        /// <summary>
        /// 測距エリアの中心座標の取得
        /// </summary>
        /// <param name="x">測距エリアの中心座標X</param>
        /// <param name="y">測距エリアの中心座標Y</param>
        public void GetFocusPositionSetting(ref int x, ref int y, ref int width, ref int height)
        {
            // The native function's int return value is discarded, and results come back only
            // through the four ref arguments. An argument the native side does not write keeps the
            // value the caller passed in.
            NativeDevice.Device_GetFocusPositionSetting(_NativeDevice, ref x, ref y, ref width, ref height);
        }
        /// <summary>
        /// 測距エリアの中心座標の設定
        /// </summary>
        /// <param name="x">測距エリアの中心座標X</param>
        /// <param name="y">測距エリアの中心座標Y</param>
        public void SetFocusPositionSetting(int x, int y)
        {
            // Takes only the centre position; this wrapper cannot set the width and height that
            // GetFocusPositionSetting reads.
            NativeDevice.Device_SetFocusPositionSetting(_NativeDevice, x, y);
        }
        /// <summary>
        /// AFフォーカスの設定取得
        /// </summary>
        /// <returns>復帰値(0:OFF 0以外:ON)</returns>
        public int GetFollowFocusPositionSetting()
        {
            return NativeDevice.Device_GetFollowFocusPositionSetting(_NativeDevice);
        }
        /// <summary>
        /// AFフォーカスの設定
        /// </summary>
        /// <param name="focus">復帰値(0:OFF 0以外:ON)</param>
        public void SetFollowFocusPositionSetting(int focus)
        {
            NativeDevice.Device_SetFollowFocusPositionSetting(_NativeDevice, focus);
        }
        /// <summary>
        /// 有線のネットワーク接続に使われる機能
        /// </summary>
        /// <returns>有線のネットワーク接続に使われる機能</returns>
        public WideConnectionType GetWideConnectionType()
        {
            // The native int is cast straight to WideConnectionType. C# allows a value with no
            // matching enum member, so the result is not guaranteed to be a named member.
            return (WideConnectionType)NativeDevice.Device_GetWideConnectionType(_NativeDevice);
        }
        /// <summary>
        /// SSH接続可能かどうか
        /// </summary>
        /// <returns>可能(true) 不可(false)</returns>
        public bool IsSSHSupported()
        {
            return NativeDevice.Device_IsSSHSupported(_NativeDevice);
        }
        /// <summary>
        /// 静止画圧縮率設定
        /// </summary>
        /// <returns>ビットマップタイプ</returns>
        public int GetStillImageQuality()
        {
            return NativeDevice.Device_GetStillImageQuality(_NativeDevice);
        }
        /// <summary>
        /// 静止画圧縮率設定
        /// </summary>
        /// <param name="quality">圧縮率設定</param>
        public void SetStillImageQuality(int quality)
        {
            NativeDevice.Device_SetStillImageQuality(_NativeDevice, quality);
        }
        /// <summary>
        /// 画像記録サイズ
        /// </summary>
        /// <returns>画像記録サイズ(IMAGESIZE列挙型)</returns>
        public int GetImageSize()
        {
            return NativeDevice.Device_GetImageSize(_NativeDevice);
        }
        /// <summary>
        /// 画像記録サイズ (5MB => 0,2MB =>1)
        /// </summary>
        /// <param name="size">画像記録サイズ(IMAGESIZE列挙型)</param>
        public void SetImageSize(int size)
        {
            NativeDevice.Device_SetImageSize(_NativeDevice, size);
        }
        /// <summary>
        /// 静止画アスペクト比
        /// </summary>
        /// <returns>静止画アスペクト比(3:2 16:9）</returns>
        public int GetAspectRatio()
        {
            return NativeDevice.Device_GetAspectRatio(_NativeDevice);
        }
        /// <summary>
        /// 静止画アスペクト比 3:2 => 0, 16:9 =>１
        /// </summary>
        /// <param name="aspectRatio">静止画アスペクト比</param>
        public void SetAspectRatio(int aspectRatio)
        {
            NativeDevice.Device_SetAspectRatio(_NativeDevice, aspectRatio);
        }
        /// <summary>
        /// ホワイトバランスの設定値を取得
        /// </summary>
        /// <returns>ホワイトバランスの設定値(0:Auto 1:晴天 2:曇天 3:蛍光灯 4:太陽光 5:蛍光灯1 6:蛍光灯2 7:蛍光灯3 8:白熱電球 9:フラッシュ)</returns>
        public int GetWhiteBalance()
        {
            return NativeDevice.Device_GetWhiteBalance(_NativeDevice);
        }
        /// <summary>
        /// ホワイトバランスの設定
        /// </summary>
        /// <param name="whiteBalance">(0:Auto 1:晴天 2:曇天 3:蛍光灯 4:太陽光 5:蛍光灯1 6:蛍光灯2 7:蛍光灯3 8:白熱電球 9:フラッシュ)</param>
        public void SetWhiteBalance(int whiteBalance)
        {
            NativeDevice.Device_SetWhiteBalance(_NativeDevice, whiteBalance);
        }
        /// <summary>
        /// 色域の取得
        /// </summary>
        /// <returns>色域(0:sRGB, 1:Adobe sRGB)</returns>
        public int GetColorSpace()
        {
            return NativeDevice.Device_GetColorSpace(_NativeDevice);
        }
        /// <summary>
        /// 色域の設定
        /// </summary>
        /// <param name="colorSpace">色域(0:sRGB, 1:Adobe sRGB)</param>
        public void SetColorSpace(int colorSpace)
        {
            NativeDevice.Device_SetColorSpace(_NativeDevice, colorSpace);
        }
        /// <summary>
        /// AP/FFS切替設定
        /// </summary>
        /// <returns>AP/FFS切替設定(0:FullFrame 1:AP-S 2:AP-C)</returns>
        public int GetAPSCOrFullSwitchingSetting()
        {
            return NativeDevice.Device_GetAPSCOrFullSwitchingSetting(_NativeDevice);
        }
        /// <summary>
        /// AP/FFS切替有効化状態
        /// </summary>
        /// <returns>状態(0:切替無効 1:切替可能2:切替済み)</returns>
        public int GetAPSCOrFullSwitchingEnableStatus()
        {
            return NativeDevice.Device_GetAPSCOrFullSwitchingEnableStatus(_NativeDevice);
        }
        /// <summary>
        /// AP/FF切替実行
        /// </summary>
        public void ExecuteAPSCOrFullSwitching()
        {
            // Triggers the switch at once. GetAPSCOrFullSwitchingEnableStatus reports a state, but
            // this wrapper does not consult it before calling.
            NativeDevice.Device_ExecuteAPSCOrFullSwitching(_NativeDevice);
        }
        /// <summary>
        /// パワーズーム設定
        /// </summary>
        /// <returns>パワーズーム設定(0:クイック 1:スロー 2:ユーザー)</returns>
        public int GetZoomSetting()
        {
            return NativeDevice.Device_GetZoomSetting(_NativeDevice);
        }
        /// <summary>
        /// パワーズーム設定
        /// </summary>
        /// <param name="zoomSetting">パワーズーム設定</param>
        public void SetZoomSetting(int zoomSetting)
        {
            NativeDevice.Device_SetZoomSetting(_NativeDevice, zoomSetting);
        }
        /// <summary>
        /// ズーム種別状態
        /// </summary>
        /// <returns>状態(-2:ズームなし,-1:取得失敗 0:光学ズーム 1:プレズーム 2:クリアイメージズーム 3:デジタルズーム)</returns>
        public int GetZoomTypeStatus()
        {
            return NativeDevice.Device_GetZoomTypeStatus(_NativeDevice);
        }
        /// <summary>
        /// ズーム倍率状態
        /// </summary>
        /// <returns>ズーム倍率状態百分率(ex 80 => 8.0倍)</returns>
        public int GetZoomScale()
        {
            return NativeDevice.Device_GetZoomScale(_NativeDevice);
        }
        /// <summary>
        /// ズーム倍率設定
        /// </summary>
        /// <param name="zoomScale">ズーム倍率百分率(ex 80 => 8.0倍)</param>
        public void SetZoomScale(int zoomScale)
        {
            NativeDevice.Device_SetZoomScale(_NativeDevice, zoomScale);
        }
        /// <summary>
        /// ズーム位置状態
        /// </summary>
        /// <returns>ズーム位置状態(0:Tele端 ～ 32767:Widt端, -1:ズーム不可)</returns>
        public int GetZoomDistance()
        {
            return NativeDevice.Device_GetZoomDistance(_NativeDevice);
        }
        /// <summary>
        /// ズーム位置設定
        /// </summary>
        /// <param name="zoomDistance">ズーム位置設定(0:Tele端 ～ 32767:Widt端)</param>
        public void SetZoomDistance(int zoomDistance)
        {
            NativeDevice.Device_SetZoomDistance(_NativeDevice, zoomDistance);
        }
        /// <summary>
        /// HDMI映像出力設定
        /// </summary>
        /// <returns>HDMI映像出力設定(0:OFF 1:ON(情報あり) 2:ON)</returns>
        public int GetMonitoringOutputDisplayHDMI()
        {
            return NativeDevice.Device_GetMonitoringOutputDisplayHDMI(_NativeDevice);
        }
        /// <summary>
        /// HDMI映像出力設定
        /// </summary>
        /// <param name="controlState">HDMI映像出力設定(0:OFF 1:ON(情報あり) 2:ON)</param>
        public void SetMonitoringOutputDisplayHDMI(int controlState)
        {
            NativeDevice.Device_SetMonitoringOutputDisplayHDMI(_NativeDevice, controlState);
        }
        /// <summary>
        /// 動画記録フォーマット取得
        /// </summary>
        /// <returns>動画記録フォーマット(0:XAVC S 4K 1:XAVC S HD 2:AVCHD)</returns>
        public int GetMovieFileFormat()
        {
            return NativeDevice.Device_GetMovieFileFormat(_NativeDevice);
        }
        /// <summary>
        /// 動画記録フォーマット設定
        /// </summary>
        /// <param name="format">動画記録フォーマット</param>
        public void SetMovieFileFormat(int format)
        {
            NativeDevice.Device_SetMovieFileFormat(_NativeDevice, format);
        }
        /// <summary>
        /// 動画記録設定取得
        /// </summary>
        /// <returns>動画記録設定</returns>
        public int GetMovieRecordingSetting()
        {
            return NativeDevice.Device_GetMovieRecordingSetting(_NativeDevice);
        }
        /// <summary>
        /// 動画記録設定設定
        /// </summary>
        /// <param name="setting">動画記録設定</param>
        public void SetMovieRecordingSetting(int setting)
        {
            NativeDevice.Device_SetMovieRecordingSetting(_NativeDevice, setting);
        }
        /// <summary>
        /// 動画記録フレームレート取得
        /// </summary>
        /// <returns>0:24p 1:25p 2:30p 3:50p 4:60p 5:120p 6:240p(スーパースローのみ)</returns>
        public int GetMovieRecordingFrameRateSetting()
        {
            return NativeDevice.Device_GetMovieRecordingFrameRateSetting(_NativeDevice);
        }
        /// <summary>
        /// 動画記録フレームレート設定
        /// </summary>
        /// <param name="frameRate">0:24p 1:25p 2:30p 3:50p 4:60p 5:120p 6:240p(スーパースローのみ)</param>
        public void SetMovieRecordingFrameRateSetting(int frameRate)
        {
            NativeDevice.Device_SetMovieRecordingFrameRateSetting(_NativeDevice, frameRate);
        }
        /// <summary>
        /// 再生時のHDMI解像度（静止画）取得
        /// </summary>
        /// <returns>0:2160P(3840Ｘ2160) 1:1080P(1920x1080) 2:1080i(1920x1080) 3:720P(1280x720) 4:480P(720x480)</returns>
        public int GetHDMIResolutionStillPlay()
        {
            return NativeDevice.Device_GetHDMIResolutionStillPlay(_NativeDevice);
        }
        /// <summary>
        /// 再生時のHDMI解像度（静止画）設定
        /// </summary>
        /// <param name="resolution">再生時のHDMI解像度</param>
        public void SetHDMIResolutionStillPlay(int resolution)
        {
            NativeDevice.Device_SetHDMIResolutionStillPlay(_NativeDevice, resolution);
        }
        /// <summary>
        /// 再生時のHDMI解像度（動画）取得
        /// </summary>
        /// <returns>0:2160P(3840Ｘ2160) 1:1080P(1920x1080) 2:1080i(1920x1080) 3:720P(1280x720) 4:480P(720x480)</returns>
        public int GetMovieHDMIOutputResolution()
        {
            return NativeDevice.Device_GetMovieHDMIOutputResolution(_NativeDevice);
        }
        /// <summary>
        /// 再生時のHDMI解像度（動画）設定
        /// </summary>
        /// <param name="resolution">再生時のHDMI解像度</param>
        public void SetMovieHDMIOutputResolution(int resolution)
        {
            NativeDevice.Device_SetMovieHDMIOutputResolution(_NativeDevice, resolution);
        }
        /// <summary>
        /// 再生時のHDMIタイムコード取得
        /// </summary>
        /// <returns>再生時のHDMI出力タイムコード(0:リレーレコードタイムライン 1:本体記録 2:本体記録付加情報)</returns>
        public int GetMovieHDMIOutputTimeCode()
        {
            return NativeDevice.Device_GetMovieHDMIOutputTimeCode(_NativeDevice);
        }
        /// <summary>
        /// 再生時のHDMIタイムコード設定
        /// </summary>
        /// <param name="timeCode">再生時のHDMI出力タイムコード</param>
        public void SetMovieHDMIOutputTimeCode(int timeCode)
        {
            NativeDevice.Device_SetMovieHDMIOutputTimeCode(_NativeDevice, timeCode);
        }

        /// <summary>
        /// カメラに接続する（失敗時は切断して例外を再送出する）
        /// </summary>
        /// <param name="userID">ユーザーID</param>
        /// <param name="userPassword">パスワード</param>
        private void Connect(string userID = null, string userPassword = null)
        {
            try
            {
                // Any exception from the native call or its marshalling, including an unmappable
                // character in the credentials, lands in the catch below.
                NativeDevice.Device_Connect(_NativeDevice, userID, userPassword);
            }
            catch (Exception ex)
            {
                // Logged with the exception before disconnecting, so the original error is
                // recorded even if the cleanup also fails; a failure in Disconnect is logged
                // separately and swallowed.
                LogManager.Logger.Error(SonyStringResources.ERR_CONNECT, ex, false);
                Disconnect();
                // A bare throw rethrows the original exception with its stack trace, so
                // StartCapturing never reaches the line that sets the capture flag.
                throw;
            }
        }
        /// <summary>
        /// Never lets an exception from the native disconnect escape; errors are logged and
        /// dropped. This lets StartCapturing, StopCapturing, Connect's error path and Dispose all
        /// call it without try blocks of their own.
        /// </summary>
        private void Disconnect()
        {
            try
            {
                NativeDevice.Device_Disconnect(_NativeDevice);
            }
            catch (Exception ex)
            {
                // Logged but not rethrown, so callers cannot tell a failed disconnect from a
                // successful one.
                LogManager.Logger.Error(SonyStringResources.ERR_DISCONNECT, ex, false);
            }
        }

        /// <summary>
        /// Sends the always-present values first: shutter release time, timeout and autofocus use.
        /// The nullable values follow only when they have a value, so a null field leaves the
        /// camera's current setting untouched instead of sending a default.
        /// </summary>
        private void SetConfig()
        {
            //常設
            NativeDevice.Device_SetShutterReleaseTime(_NativeDevice, InnerConfig.ShutterReleaseTime);
            NativeDevice.Device_SetTimeout(_NativeDevice, InnerConfig.Timeout);
            // UseAutoFocus is a plain bool, so it is sent every time, unlike the nullable timing
            // fields below.
            NativeDevice.Device_SetUseAutoFocus(_NativeDevice, InnerConfig.UseAutoFocus);

            //任意
            if (InnerConfig.AutoFocusMinimumTime.HasValue)
            {
                NativeDevice.Device_SetAutoFocusMinimumTime(_NativeDevice, InnerConfig.AutoFocusMinimumTime.Value);
            }
            // Example: with AutoFocusMinimumTime null and AutoFocusWaitTime set, only the wait
            // time is sent, and the camera keeps its previous minimum time.
            if (InnerConfig.AutoFocusWaitTime.HasValue)
            {
                NativeDevice.Device_SetAutoFocusWaitTime(_NativeDevice, InnerConfig.AutoFocusWaitTime.Value);
            }

            // Exposure, Gain and Iris carry shutter speed, ISO and aperture, and they are sent in
            // that order after the autofocus timings.
            if (InnerConfig.Exposure.HasValue)
            {
                NativeDevice.Device_SetShutterSpeed(_NativeDevice, InnerConfig.Exposure.Value);
            }
            if (InnerConfig.Gain.HasValue)
            {
                NativeDevice.Device_SetISO(_NativeDevice, InnerConfig.Gain.Value);
            }
            if (InnerConfig.Iris.HasValue)
            {
                NativeDevice.Device_SetAperture(_NativeDevice, InnerConfig.Iris.Value);
            }

        }

        /// <summary>
        /// Disconnects on the first call, whether disposing is true or false; later calls do
        /// nothing. The capture flag is left as it was.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (!_disposed)
            {
                // Only the connection is closed here; the native handle itself stays with whoever
                // supplied it.
                Disconnect();
                // Set after Disconnect, which swallows its own errors, so a failing disconnect
                // still marks the object disposed and is not tried again.
                _disposed = true;
            }
        }
        #endregion
    }
}
