/*
 * Wraps a KglDevice and KglStream pair as an ImagingDevice. StartCapturing connects the device and
 * stream, imports a parameter file and reads the frame size; StopCapturing closes them. Capture
 * queues one buffer, starts single-frame acquisition, waits for the frame with retries bounded by
 * Config.Timeout, and copies the pixels into an OpenCvImage. MultiCapture writes a register index
 * for each image type before each Capture. With no types given, it takes one step through the list
 * that SequenceCount built at connect time, tracked by _indexCaptureRound. All device parameters
 * go through WriteKeyenceParam and ReadKeyenceParam, which skip the write or return an empty
 * string while DeviceParameters is null.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading;
using Keyence.NET;
using Belsarel.VI.Core.Data;
using Belsarel.VI.Core.Data.OpenCv;
using Belsarel.VI.Core.Logging;

namespace Belsarel.VI.Core.Imaging.Keyence
{
    public class KeyenceImagingDevice : ImagingDevice<KeyenceImagingDeviceConfig>
    {
        /// <summary>
        /// Keyence CCL 파일 확장자 종류
        /// </summary>
        private static List<string> SupportedFileTypeFilters = new List<string>() { "ccl" };

        #region Members
        private bool _parameterSetSequenceEnable;
        /// <summary>
        /// Sum of the ParameterSetTimes values read for parameter sets 1 to 16 when sequence mode
        /// is on; SequenceCount leaves it at zero otherwise.
        /// </summary>
        private int _sequenceCaptureRound;
        private bool _isMultiCapturing;
        private bool _isStarted;
        /// <summary>
        /// Position in _sequenceCaptureTypes for the next MultiCaptureSequence call; it wraps to 0
        /// after the last entry and ResetParameterSetSequence sets it back to 0.
        /// </summary>
        private int _indexCaptureRound;
        private KglDeviceInfo _deviceInfo;
        private KglDevice _device;
        private KglStream _stream;

        /// <summary>
        /// One entry per capture in a sequence round; the flag is true only for the first image
        /// type of each group and is written to MaterialOptionUse before that capture.
        /// </summary>
        private List<(IImageType imageType, bool isEnable)> _sequenceCaptureTypes = new List<(IImageType, bool)>();
        /// <summary>
        /// _width and _height are read once in Connect; _bits is set by ImageSnapReadyAnalysis on
        /// connect and again before each frame.
        /// </summary>
        private int _width;
        private int _height;
        private int _bits;
        private bool _disposed;

        #endregion
        #region Properties
        public bool ParameterSetSequenceEnable { get => _parameterSetSequenceEnable; set => _parameterSetSequenceEnable = value; }
        public int SequenceCaptureRound { get => _sequenceCaptureRound; private set => _sequenceCaptureRound = value; }
        public bool IsMultiCapturing { get => _isMultiCapturing; private set => _isMultiCapturing = value; }
        public override bool IsStartedCapturing => _isStarted;
        /// <summary>
        /// Starts from the types GetKeyenceImageTypes returns for the current CapturemodeParam and
        /// removes each whose enable parameter reads false or cannot be read. The cast requires
        /// that result to be a List&lt;IImageType&gt;. Walking the list backward keeps the index
        /// valid after Remove.
        /// </summary>
        public override IEnumerable<IImageType> MultiCaptureImageTypes
        {
            get
            {
                var keyenceImageTypes = (List<IImageType>)KeyenceImageType.GetKeyenceImageTypes(ReadKeyenceParam("CapturemodeParam").ToString());
                for (var i = keyenceImageTypes.Count - 1; i >= 0; i--)
                {
                    // Types whose parameter code is "r" share one enable parameter, so the
                    // register index is written first to choose which register is read.
                    string paramCode = KeyenceImageType.ImageTypeParam[keyenceImageTypes[i].Id];
                    if (paramCode == "r")
                    {
                        // The register number is the last character of the id, so an id ending in
                        // "3" writes 3; a non-digit throws FormatException here, outside the try,
                        // and leaves the getter.
                        var registerId = Convert.ToInt32(keyenceImageTypes[i].Id.Substring(keyenceImageTypes[i].Id.Length - 1));
                        WriteKeyenceParam("CommandGlobalRegisterIndex", registerId);
                    }
                    try
                    {
                        // When DeviceParameters is null the read returns an empty string,
                        // Convert.ToBoolean throws, and the catch drops the type, so an unreadable
                        // device gives an empty list.
                        if (!Convert.ToBoolean(ReadKeyenceParam(paramCode)))
                        {
                            keyenceImageTypes.Remove(keyenceImageTypes[i]);
                        }
                    }
                    catch
                    {
                        keyenceImageTypes.Remove(keyenceImageTypes[i]);
                    }
                }
                return keyenceImageTypes;
            }
        }

        /// <summary>
        /// Joins each entry as a "*.ext" pattern, separated by "|".
        /// </summary>
        public static string SupportedFileTypeFilter
        {
            get
            {
                var filenameFilter = "";
                foreach (var type in SupportedFileTypeFilters)
                {
                    if (!string.IsNullOrEmpty(filenameFilter))
                        filenameFilter += "|";
                    filenameFilter += "*." + type;
                }
                return filenameFilter;
            }
        }

        /// <summary>
        /// Builds Name from the first two comma-separated fields of the manufacturer info, plus the
        /// model name and serial number, and copies it into config.Name. Info without a comma
        /// throws IndexOutOfRangeException, which is logged and rethrown. The device and stream
        /// objects are created here but are not connected until StartCapturing.
        /// </summary>
        public KeyenceImagingDevice(KeyenceImagingDeviceConfig config, KglDeviceInfo deviceInfo) : base(config)
        {
            try
            {
                _deviceInfo = deviceInfo;
                var deviceName = _deviceInfo.getManufacturerInfo().Split(',');
                var name = deviceName[0] + " " + deviceName[1] + " ";
                Name = name + "(" + _deviceInfo.getModelName() + " " + _deviceInfo.getSerialNumber() + ")";
                config.Name = Name;
                _device = new KglDevice();
                _stream = new KglStream();
            }
            catch (Exception e)
            {
                LogManager.Logger.Error("Keyence Imaging Device 생성 실패", e);
                throw;
            }
        }

        /// <summary>
        /// Sets only the base configuration; _deviceInfo, _device and _stream stay null.
        /// </summary>
        [Obsolete]
        public KeyenceImagingDevice(KeyenceImagingDeviceConfig config) : base(config) { }
        #endregion
        #region Overrides
        /// <summary>
        /// Reads the Path environment variable before and after OpenDevice and passes both values
        /// to DeviceEnvironment.MergeEnvironmentPath. Failures are logged and swallowed, so the
        /// caller gets no exception and IsStartedCapturing stays false.
        /// </summary>
        public override void StartCapturing()
        {
            try
            {
                var path = Environment.GetEnvironmentVariable("Path");
                OpenDevice();
                var path2 = Environment.GetEnvironmentVariable("Path");
                DeviceEnvironment.MergeEnvironmentPath(path, path2);
                _isStarted = true;
            }
            catch (Exception e)
            {
                LogManager.Logger.Error("Failure to connect Device", e);
            }
        }
        /// <summary>
        /// Failed close or disconnect return codes are only logged, so _isStarted is cleared unless
        /// Disconnect throws.
        /// </summary>
        public override void StopCapturing()
        {
            try
            {
                Disconnect();
                _isStarted = false;
            }
            catch (Exception e)
            {
                LogManager.Logger.Error("Failure to disconnect Device", e);
            }
        }
        /// <summary>
        /// Returns null on any exception or when no frame arrives in time. After a failed wait, the
        /// loop tries QueueBuffer2, which stops acquisition, queues a fresh buffer and waits once
        /// more; a non-null buffer from it ends the loop. Acquisition is stopped after the loop
        /// whether or not a frame was obtained, because QueueBuffer starts it for every frame.
        /// </summary>
        public override IImage Capture()
        {
            try
            {
                var buffer = QueueBuffer();
                var time = DateTime.Now;
                while (true)
                {
                    // retrieveBuffer waits up to Config.Timeout milliseconds. Both the call result
                    // and the buffer's own error code must be KGL_NO_ERROR for the frame to be
                    // used.
                    KglResult error = KglResult.KGL_PENDING,
                              result = _stream.retrieveBuffer(out buffer, out error, (uint)Config.Timeout);
                    if (result == KglResult.KGL_NO_ERROR && error == KglResult.KGL_NO_ERROR)
                        break;
                    LogManager.Logger.Error("Failure to retrieve Buffer Error=" + error + " Result=" + result);
                    LogManager.Logger.Information("Retry QueueBuffer");
                    // The failed buffer is released before QueueBuffer2 requests a new one.
                    buffer?.free();
                    buffer?.Dispose();
                    buffer = QueueBuffer2();
                    if (buffer != null)
                        break;
                    // Elapsed time is measured from before the first wait. With a 1000 ms timeout
                    // where both waits run their full time, the first wait fails at about 1000 ms
                    // and QueueBuffer2 fails at about 2000 ms, so the loop ends with null. Quick
                    // failures keep retrying until 1000 ms have passed.
                    if ((DateTime.Now - time).TotalMilliseconds > Config.Timeout)
                    {
                        LogManager.Logger.Error("Over timeout " + Config.Timeout + " ms");
                        buffer?.free();
                        buffer?.Dispose();
                        buffer = null;
                        break;
                    }
                }
                if (_stream.stopAcquisition(_device) != KglResult.KGL_NO_ERROR)
                    LogManager.Logger.Error("Failure to stop Acquisition");

                if (buffer == null)
                    return null;

                // Depth is read again before each frame so the image format follows the current
                // camera setting.
                ImageSnapReadyAnalysis();
                // _bits is bytes per pixel: 1 gives a gray image, 3 a BGR and 4 a BGRA image.
                var image = new OpenCvImage(_width, _height, _bits);

                // The image rows have no padding, so the frame is copied in one block. The acquired
                // size must fit within width times height times bytes per pixel.
                var size = buffer.getAcquiredSize();
                NativeMemory.RtlMoveMemory(image.Data, buffer.getDataPointer(), size);
                // The pixels have already been copied into the image's own memory, so the frame
                // buffer is released before the image is returned.
                buffer.free();
                return image;
            }
            catch (Exception e)
            {
                LogManager.Logger.Error("Failure to snap", e);
                return null;
            }
        }
        /// <summary>
        /// Waits in 100 ms steps while another multi-capture runs, then stays marked busy until it
        /// returns, including on an exception. A null type list takes one step of the prepared
        /// sequence. Otherwise each given type is captured in order and keyed by type, so a
        /// repeated type makes Dictionary.Add throw ArgumentException.
        /// </summary>
        public override Dictionary<IImageType, IImage> MultiCapture(IEnumerable<IImageType> imageTypes)
        {
            while (IsMultiCapturing)
            {
                LogManager.Logger.Debug("Wait until multi-capture is done...");
                Thread.Sleep(100);
            }

            IsMultiCapturing = true;

            try
            {
                if (imageTypes == null)
                {
                    return MultiCaptureSequence();
                }

                var retVal = new Dictionary<IImageType, IImage>();
                // MaterialOptionUse is true for the first capture only, switched off after it, and
                // set back to true after the loop.
                WriteKeyenceParam("MaterialOptionUse", true);
                foreach (var (imageType, dataIdx) in imageTypes.Select((a, b) => (a, b)))
                {
                    WriteKeyenceParam("CommandGlobalRegisterIndex", imageType.Id);
                    IImage snapImage = Capture();
                    // A failed capture still adds an entry, with a null image.
                    retVal.Add(imageType, snapImage);

                    if (dataIdx == 0)
                        WriteKeyenceParam("MaterialOptionUse", false);
                }
                WriteKeyenceParam("MaterialOptionUse", true);
                return retVal;
            }
            finally
            {
                IsMultiCapturing = false;
            }
        }

        /// <summary>
        /// Captures the single entry at _indexCaptureRound and advances the index, wrapping after
        /// the last entry; with three entries, successive calls capture entries 0, 1, 2, 0. An
        /// empty list makes the first indexer access throw ArgumentOutOfRangeException.
        /// </summary>
        public Dictionary<IImageType, IImage> MultiCaptureSequence()
        {
            WriteKeyenceParam("MaterialOptionUse", _sequenceCaptureTypes[_indexCaptureRound].Item2);
            WriteKeyenceParam("CommandGlobalRegisterIndex", _sequenceCaptureTypes[_indexCaptureRound].Item1.Id);

            IImage snapImage = Capture();
            var rets = new Dictionary<IImageType, IImage>();
            rets.Add(_sequenceCaptureTypes[_indexCaptureRound].Item1, snapImage);
            _indexCaptureRound++;

            if (_indexCaptureRound > _sequenceCaptureTypes.Count() - 1)
            {
                _indexCaptureRound = 0;
            }

            return rets;
        }

        /// <summary>
        /// In sequence mode it sends CLEAR_SEQUENCE with number 1 to the device; in either mode the
        /// next MultiCaptureSequence starts from entry 0.
        /// </summary>
        public void ResetParameterSetSequence()
        {
            if (ParameterSetSequenceEnable)
            {
                WriteKeyenceParam("CommandGlobalCommand", "CLEAR_SEQUENCE");
                WriteKeyenceParam("CommandGlobalNumber", 1);
            }
            _indexCaptureRound = 0;
        }
        #endregion

        #region Methods

        /// <summary>
        /// Allocates a buffer of the device payload size, queues it on the stream and starts
        /// acquisition. Each failing step is only logged and the buffer is still returned, so the
        /// failure shows up later as a failed retrieveBuffer.
        /// </summary>
        KglBuffer QueueBuffer()
        {
            KglBuffer buffer = new KglBuffer();
            uint bufferSize = _device.getPayloadSize();

            if (buffer.allocate(bufferSize) != KglResult.KGL_NO_ERROR)
            {
                LogManager.Logger.Error("Failure to allocate Buffer");
            }

            if (KglResult.KGL_QUEUED != _stream.queueBuffer(buffer))
            {
                LogManager.Logger.Error("Failure to queue Buffer");
            }

            if (_stream.startAcquisition(_device) != KglResult.KGL_NO_ERROR)
            {
                LogManager.Logger.Error("Failure to start Acquisition");
            }
            return buffer;
        }

        /// <summary>
        /// Performs one retry: it stops acquisition (returning null if that fails), queues and
        /// starts again through QueueBuffer, then waits once for up to Config.Timeout. It returns
        /// the retrieved buffer, or null on any error code.
        /// </summary>
        KglBuffer QueueBuffer2()
        {

            if (_stream.stopAcquisition(_device) != KglResult.KGL_NO_ERROR)
            {
                LogManager.Logger.Error("Failure to stop Acquisition");
                return null;
            }

            var buffer = QueueBuffer();
            KglResult error = KglResult.KGL_PENDING,
                      result = _stream.retrieveBuffer(out buffer, out error, (uint)Config.Timeout);
            if (result != KglResult.KGL_NO_ERROR || error != KglResult.KGL_NO_ERROR)
            {
                LogManager.Logger.Error("Failure to retrieve Buffer Error=" + error + " Result=" + result);
                return null;
            }
            LogManager.Logger.Information("Succession to retrieve Buffer");
            return buffer;
        }

        /// <summary>
        /// Maps the current TriggermodeParam text to a MaterialOptionData value: two of the
        /// recognised modes write RISING_EDGE, two write FALLING_EDGE and one writes TYPE1. Any
        /// other text, including the empty string returned without parameters, throws and stops
        /// Connect.
        /// </summary>
        void SrcImageTransfer()
        {
            var triggerMode = ReadKeyenceParam("TriggermodeParam").ToString();
            if (triggerMode == "直接入力ON OFF(立ち上がり)")
            {
                WriteKeyenceParam("MaterialOptionData", "RISING_EDGE");
            }
            else if (triggerMode == "指定レジスタON OFF(立ち上がり)")
            {
                WriteKeyenceParam("MaterialOptionData", "RISING_EDGE");
            }
            else if (triggerMode == "直接入力ON OFF(立ち下がり)")
            {
                WriteKeyenceParam("MaterialOptionData", "FALLING_EDGE");
            }
            else if (triggerMode == "指定レジスタON OFF(立ち下がり)")
            {
                WriteKeyenceParam("MaterialOptionData", "FALLING_EDGE");
            }
            else if (triggerMode == "マテリアルコード")
            {
                WriteKeyenceParam("MaterialOptionData", "TYPE1");
            }
            else
            {
                throw new ApplicationException("Unsupported TriggerMode");
            }
        }

        /// <summary>
        /// Rebuilds _sequenceCaptureTypes and SequenceCaptureRound from scratch. In sequence mode
        /// it stops the device sequence, then for parameter sets 1 to 16 reads ParameterSetTimes
        /// and appends that many copies of the currently enabled types. Outside sequence mode the
        /// list holds one copy and the device sequence is started.
        /// </summary>
        void SequenceCount()
        {
            SequenceCaptureRound = 0;
            _sequenceCaptureTypes.Clear();

            if (ParameterSetSequenceEnable)
            {
                WriteKeyenceParam("CommandGlobalCommand", "STOP_SEQUENCE");
                WriteKeyenceParam("CommandGlobalNumber", 1);
                // For example, if set 1 has ParameterSetTimes 2, set 2 has 1, the rest 0, and
                // enabled types A and B, the list becomes A,B,A,B,A,B with the flag true on each
                // A, and SequenceCaptureRound is 3.
                for (int i = 1; i < 17; i++)
                {
                    try
                    {
                        WriteKeyenceParam("CommandGlobalParameterSet", i);
                        int isUse = Convert.ToInt32(ReadKeyenceParam("ParameterSetTimes"));
                        SequenceCaptureRound += isUse;
                        for (int j = 0; j < isUse; j++)
                        {
                            foreach (var (matColor, matIdx) in MultiCaptureImageTypes.Select((a, b) => (a, b)))
                            {
                                if (matIdx == 0)
                                {
                                    _sequenceCaptureTypes.Add((matColor, true));
                                }
                                else
                                {
                                    _sequenceCaptureTypes.Add((matColor, false));
                                }
                            }
                        }
                    }
                    catch { }
                }
            }
            else
            {
                foreach (var (matColor, matIdx) in MultiCaptureImageTypes.Select((a, b) => (a, b)))
                {
                    if (matIdx == 0)
                    {
                        _sequenceCaptureTypes.Add((matColor, true));
                    }
                    else
                    {
                        _sequenceCaptureTypes.Add((matColor, false));
                    }
                }
                WriteKeyenceParam("CommandGlobalCommand", "START_SEQUENCE");
                WriteKeyenceParam("CommandGlobalNumber", 1);
            }
        }

        /// <summary>
        /// Runs after the device and stream are open. It can point the config at a new file,
        /// imports the parameter file and deletes it, then sets single-frame acquisition and builds
        /// the capture sequence. Finally it sets the trigger edge and reads the depth and frame
        /// size.
        /// </summary>
        private void Connect(String path = null)
        {
            var config = Config as KeyenceImagingDeviceConfig;

            if (!String.IsNullOrEmpty(path) && File.Exists(path))
            {
                config.SetDeviceConfigFile(path);
            }

            string configPath = config.GetDeviceConfigFilePath();
            try
            {
                ImportParameter(configPath);
            }
            finally
            {
                if (!String.IsNullOrEmpty(configPath) && File.Exists(configPath))
                {
                    // Deleted in finally, so the file is removed even when ResetDevice or the
                    // import throws.
                    File.Delete(configPath);
                }
            }

            WriteKeyenceParam("AcquisitionMode", "SingleFrame");
            WriteKeyenceParam("MaterialOptionUse", true);
            ParameterSetSequenceEnable = config.ParameterSetSequenceEnable;
            SequenceCount();
            SrcImageTransfer();
            ImageSnapReadyAnalysis();
            _width = Convert.ToInt32(ReadKeyenceParam("MaterialImageWidth"));
            _height = Convert.ToInt32(ReadKeyenceParam("MaterialImageHeight"));

            // The exception propagates through OpenDevice to StartCapturing, which logs it and
            // leaves the device marked as not started.
            if (ReadKeyenceParam("MaterialOption").ToString() == "DARKLIKE")
            {
                throw new ApplicationException("Unsupported Image Buffer");
            }
        }

        /// <summary>
        /// Waits for the device to become idle and switches MaterialCode to Debug for the import,
        /// then back to Group. A null or missing path skips the import without error. Only a failed
        /// import throws, and then MaterialCode stays Debug.
        /// </summary>
        private void ImportParameter(string path)
        {
            ResetDevice();
            WriteKeyenceParam("MaterialCode", "Debug");
            if (path != null && File.Exists(path) && _device.importDeviceParameters(path) != KglResult.KGL_NO_ERROR)
                throw new ApplicationException("Failure to import Device parameter");
            WriteKeyenceParam("MaterialCode", "Group");
        }

        /// <summary>
        /// Maps UserSetDefault 0 to 3 to the PioCommand state treated as idle for that default;
        /// other values leave it null. Otherwise it polls every 300 ms until the state reads
        /// NO_ERROR, and throws once the device's timeout has passed.
        /// </summary>
        private void ResetDevice()
        {
            KglGenParameterArray RemoteGenicam = _device.DeviceParameters;
            string FeatureOff = null;
            switch ((long)RemoteGenicam["UserSetDefault"])
            {
                case 0:
                    FeatureOff = "FEATURE_OFF";
                    break;
                case 1:
                    FeatureOff = "USER_SET1_OFF";
                    break;
                case 2:
                    FeatureOff = "USER_SET2_OFF";
                    break;
                case 3:
                    FeatureOff = "USER_SET3_OFF";
                    break;
            }
            string state = (string)RemoteGenicam["PioCommand"];
            if ("NO_ERROR" != state && FeatureOff != state)
            {
                var time = DateTime.Now;
                do
                {
                    state = (string)RemoteGenicam["PioCommand"];
                    // Inside the loop only NO_ERROR ends the wait; the idle state for the current
                    // default counts only on the first read.
                    if ("NO_ERROR" == state) break;
                    if ((DateTime.Now - time).TotalMilliseconds > Config.Timeout)
                        throw new ApplicationException("Over timeout " + Config.Timeout + " ms");
                    Thread.Sleep(300);
                } while (true);
            }
        }

        /// <summary>
        /// Sets _bits from CamPixelBits: 8-bit depth gives 1, both 24-bit values give 3 and both
        /// 32-bit values give 4. A 16-bit depth or any other value throws, so Connect fails and
        /// Capture returns null.
        /// </summary>
        private void ImageSnapReadyAnalysis()
        {
            string cameraType = (string)ReadKeyenceParam("CamPixelBits");
            switch (cameraType)
            {
                case "IMAGE_DEPTH_8":
                    _bits = 1;
                    break;

                case "IMAGE_DEPTH_16":
                    throw new ApplicationException("not support buffer format for image(16bit)");

                case "IMAGE_DEPTH_24":
                    _bits = 3;
                    break;

                case "IMAGE_DEPTH_24_BGR":
                    _bits = 3;
                    break;

                case "IMAGE_DEPTH_32":
                    _bits = 4;
                    break;

                case "IMAGE_DEPTH_32_BGRA":
                    _bits = 4;
                    break;
                default:
                    throw new ApplicationException("Unknown buffer format.");
            }
        }

        /// <summary>
        /// Connects to the IP address from the device info and opens the stream. Return codes from
        /// these calls are only logged, and Connect runs in any case. Exceptions are logged and
        /// rethrown to StartCapturing.
        /// </summary>
        private void OpenDevice()
        {
            try
            {
                if (_device.connect(_deviceInfo.getIPAddress()) != KglResult.KGL_NO_ERROR)
                    LogManager.Logger.Error("Failure to connect Device");

                if (_stream.open(_device) != KglResult.KGL_NO_ERROR)
                    LogManager.Logger.Error("Failure to open Stream");

                Connect();
            }
            catch (Exception error)
            {
                LogManager.Logger.Error("Failure to open Device", error);
                throw;
            }
        }

        /// <summary>
        /// Closes the stream before disconnecting the device. Failed return codes are only logged,
        /// while exceptions are logged and rethrown.
        /// </summary>
        private void Disconnect()
        {
            try
            {
                if (_stream.close(_device) != KglResult.KGL_NO_ERROR)
                    LogManager.Logger.Error("Failure to close Stream");

                KglResult result = _device.disconnect();

                if (result != KglResult.KGL_NO_ERROR)
                    LogManager.Logger.Error("Failure to disconnect Device");
            }
            catch (Exception error)
            {
                LogManager.Logger.Error("Failure to close Device", error);
                throw;
            }
        }

        /// <summary>
        /// All parameter writes go through here; with no DeviceParameters the write is skipped
        /// without notice.
        /// </summary>
        private void WriteKeyenceParam(string paramKey, object param)
        {
            KglGenParameterArray parameters = _device.DeviceParameters;
            if (parameters == null)
                return;
            parameters[paramKey] = param;
        }

        /// <summary>
        /// The empty string returned without DeviceParameters makes callers' Convert.ToInt32 throw
        /// FormatException and fails every string comparison.
        /// </summary>
        private object ReadKeyenceParam(string paramKey)
        {
            KglGenParameterArray parameters = _device.DeviceParameters;
            if (parameters == null)
                return "";
            return parameters[paramKey];
        }
        #endregion


        #region Interface Implement
        #region Dispose
        /// <summary>
        /// The base class is disposed first; _disposed makes later calls skip releasing the device
        /// info, device and stream.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
            if (!_disposed)
            {
                _deviceInfo?.Dispose();
                _device?.Dispose();
                _stream?.Dispose();
                _disposed = true;
            }
        }
        #endregion
        /// <summary>
        /// Runs Dispose(false) when the object is collected without an explicit Dispose.
        /// </summary>
        ~KeyenceImagingDevice()
        {
            Dispose(false);

        }
        #endregion

        /// <summary>
        /// Declares the kernel32 RtlMoveMemory export that Capture uses to copy frame bytes into
        /// the image; length is a byte count.
        /// </summary>
        private static class NativeMemory
        {
            [DllImport("kernel32.dll", EntryPoint = "RtlMoveMemory")]
            internal static extern void RtlMoveMemory(IntPtr destination, IntPtr source, uint length);
        }
    }
}
