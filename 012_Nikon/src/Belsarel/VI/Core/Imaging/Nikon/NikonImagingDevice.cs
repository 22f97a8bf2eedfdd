/*
 * Drives a camera through a native library called by P/Invoke and presents it as an ImagingDevice.
 * The constructor resolves the module file for the configured model. It then reuses or creates the
 * native module handle through a static reference-counted table, opens a source for the device id
 * and sets its timeout. Capture asks the source for an image, copies the bytes into managed memory
 * and releases the native image. Dispose releases the source and drops this instance's module
 * reference, and the module itself is freed when its count reaches zero.
 */
using System;
using System.Collections.Generic;
using Belsarel.VI.Core.Data;
using Belsarel.VI.Core.Data.OpenCv;
using Belsarel.VI.Core.Logging;
using System.Runtime.InteropServices;

namespace Belsarel.VI.Core.Imaging.Nikon
{
    /// <summary>
    /// One entry of the shared module table: the native module handle and how many live devices
    /// currently hold a reference to it.
    /// </summary>
    public class NativeModuleRefCounter
    {
        public IntPtr NativeModulePtr { get; set; }
        public int RefCount { get; set; }
    }
    public class NikonImagingDevice : ImagingDevice<NikonImagingDeviceConfig>
    {
        /// <summary>
        /// Every IntPtr here is an opaque handle created by the native library; each kind (module,
        /// source, captured image) has its own Release call that must be paired with its creation.
        /// </summary>
        private static class NativeApi
        {
            //BELSAREL_NIKON_API void *NativeModule_Create(const char *pModuleFileName);
            [DllImport("Belsarel.VI.Core.Imaging.Nikon.Native.dll",
                EntryPoint = "NativeModule_Create", 
                CharSet = CharSet.Ansi, 
                BestFitMapping = false, 
                ThrowOnUnmappableChar = true)]
            internal static extern IntPtr NativeModule_Create(
                [MarshalAs(UnmanagedType.LPStr)] String nativeModuleFileName);

            //BELSAREL_NIKON_API void NativeModule_Release(void *pModulePtr);
            [DllImport("Belsarel.VI.Core.Imaging.Nikon.Native.dll",
                EntryPoint = "NativeModule_Release",
                CharSet = CharSet.Ansi,
                BestFitMapping = false,
                ThrowOnUnmappableChar = true)]
            internal static extern void NativeModule_Release(IntPtr nativeModulePtr);
            //BELSAREL_NIKON_API void NativeModule_Initialize(void *pModulePtr);
            [DllImport("Belsarel.VI.Core.Imaging.Nikon.Native.dll",
                EntryPoint = "NativeModule_Initialize",
                CharSet = CharSet.Ansi,
                BestFitMapping = false,
                ThrowOnUnmappableChar = true)]
            internal static extern void NativeModule_Initialize(IntPtr nativeModulePtr);
            //BELSAREL_NIKON_API void *NativeModule_OpenSource(void *pModulePtr, uint64_t deviceId);
            [DllImport("Belsarel.VI.Core.Imaging.Nikon.Native.dll",
                EntryPoint = "NativeModule_OpenSource",
                CharSet = CharSet.Ansi,
                BestFitMapping = false,
                ThrowOnUnmappableChar = true)]
            internal static extern IntPtr NativeModule_OpenSource(IntPtr nativeModulePtr, UInt64 deviceId);

            //BELSAREL_NIKON_API void *NativeSource_CaptureImage(void *pSourceInterfacePtr);
            [DllImport("Belsarel.VI.Core.Imaging.Nikon.Native.dll",
                EntryPoint = "NativeSource_CaptureImage",
                CharSet = CharSet.Ansi,
                BestFitMapping = false,
                ThrowOnUnmappableChar = true)]
            internal static extern IntPtr NativeSource_CaptureImage(IntPtr nativeSourcePtr);

            //BELSAREL_NIKON_API void NativeSource_SetCaptureTimeout(void *pSourceInterfacePtr, int ms);
            [DllImport("Belsarel.VI.Core.Imaging.Nikon.Native.dll",
                EntryPoint = "NativeSource_SetCaptureTimeout",
                CharSet = CharSet.Ansi,
                BestFitMapping = false,
                ThrowOnUnmappableChar = true)]
            internal static extern void NativeSource_SetCaptureTimeout(IntPtr nativeSourcePtr, int ms);

            //BELSAREL_NIKON_API void NativeSource_Release(void *pSourceInterfacePtr);
            [DllImport("Belsarel.VI.Core.Imaging.Nikon.Native.dll",
                EntryPoint = "NativeSource_Release",
                CharSet = CharSet.Ansi,
                BestFitMapping = false,
                ThrowOnUnmappableChar = true)]
            internal static extern void NativeSource_Release(IntPtr nativeSourcePtr);

            //BELSAREL_NIKON_API void* NativeCapturedImage_ImageBytes(void *pInterfacePtr);
            [DllImport("Belsarel.VI.Core.Imaging.Nikon.Native.dll",
                EntryPoint = "NativeCapturedImage_ImageBytes",
                CharSet = CharSet.Ansi,
                BestFitMapping = false,
                ThrowOnUnmappableChar = true)]
            internal static extern IntPtr NativeCapturedImage_ImageBytes(IntPtr nativeCapturedImagePtr);

            //BELSAREL_NIKON_API int NativeCapturedImage_Length(void *pInterfacePtr);
            [DllImport("Belsarel.VI.Core.Imaging.Nikon.Native.dll",
                EntryPoint = "NativeCapturedImage_Length",
                CharSet = CharSet.Ansi,
                BestFitMapping = false,
                ThrowOnUnmappableChar = true)]
            internal static extern int NativeCapturedImage_Length(IntPtr nativeCapturedImagePtr);

            //BELSAREL_NIKON_API void NativeCapturedImage_Release(void *pInterfacePtr);
            [DllImport("Belsarel.VI.Core.Imaging.Nikon.Native.dll",
                EntryPoint = "NativeCapturedImage_Release",
                CharSet = CharSet.Ansi,
                BestFitMapping = false,
                ThrowOnUnmappableChar = true)]
            internal static extern void NativeCapturedImage_Release(IntPtr nativeCapturedImagePtr);
        }

        /// <summary>
        /// Runs once before the first instance is constructed, so native log output is already
        /// routed to LogManager when the first module is created.
        /// </summary>
        static NikonImagingDevice()
        {
            NativeLogBridge.RegisterLogger();
        }

        private ModuleFileNames _moduleFileNames;
        
        /// <summary>
        /// Shared with other devices using the same module file; zero means this instance holds no
        /// reference, which tells Dispose to skip the decrement.
        /// </summary>
        private IntPtr _nativeModulePtr;
        /// <summary>
        /// Owned by this instance alone and released in Dispose.
        /// </summary>
        private IntPtr _nativeSourcePtr;

        /// <summary>
        /// Shared by all instances, so devices whose models use the same module file share its handle.
        /// </summary>
        private static Dictionary<String, NativeModuleRefCounter> _nativeModuleRefCounters = new Dictionary<String, NativeModuleRefCounter>();

        private Boolean _isStartedCapturing;
        /// <summary>
        /// Reflects only StartCapturing and StopCapturing; Capture does not consult it.
        /// </summary>
        public override Boolean IsStartedCapturing
        {
            get
            {
                return _isStartedCapturing;
            }
        }

        /// <summary>
        /// Makes a repeated Dispose call a no-op, so the shared count is not decremented twice for
        /// one device.
        /// </summary>
        private Boolean _isDisposed;

        public NikonImagingDevice(NikonImagingDeviceConfig config)
            : base(config)
        {
            _moduleFileNames = new ModuleFileNames();

            _nativeModulePtr = IntPtr.Zero;
            _nativeSourcePtr = IntPtr.Zero;


            // Any exception raised while resolving, creating or opening is logged as a warning and
            // rethrown unchanged.
            try
            {
                Name = InnerConfig.ModelType.ToString();

                // An unmapped model throws KeyNotFoundException here, before any native call or
                // table change.
                String moduleFileName = _moduleFileNames[InnerConfig.ModelType];

                // Example: a Z62 device is built, then a Z72 device; both map to the same file, so
                // the second finds the entry, reuses its handle, and RefCount goes from 1 to 2.
                if (_nativeModuleRefCounters.ContainsKey(moduleFileName))
                {
                    _nativeModulePtr = _nativeModuleRefCounters[moduleFileName].NativeModulePtr;

                    _nativeModuleRefCounters[moduleFileName].RefCount++;
                }
                else
                {
                    // A zero handle throws before the entry is added, so a failed create leaves
                    // the table unchanged.
                    _nativeModulePtr = NativeApi.NativeModule_Create(_moduleFileNames[InnerConfig.ModelType]);

                    if (_nativeModulePtr == (IntPtr)0)
                        throw new ApplicationException("Can't create native module.");

                    _nativeModuleRefCounters.Add(moduleFileName, new NativeModuleRefCounter() 
                    { NativeModulePtr = _nativeModulePtr, RefCount = 1 });

                    // Initialize runs only for the instance that created the module, so a shared
                    // handle is initialized once.
                    NativeApi.NativeModule_Initialize(_nativeModulePtr);
                }


                _nativeSourcePtr = NativeApi.NativeModule_OpenSource(_nativeModulePtr, InnerConfig.DeviceId);

                // Undo the reference taken above: decrement, release the module if this was its
                // last user, and clear the field so a later Dispose does not decrement again.
                if (_nativeSourcePtr == (IntPtr)0)
                {
                    NativeModuleRefCounter counter = _nativeModuleRefCounters[_moduleFileNames[InnerConfig.ModelType]];
                    counter.RefCount--;
                    if (counter.RefCount <= 0)
                    {
                        NativeApi.NativeModule_Release(counter.NativeModulePtr);

                        _nativeModuleRefCounters.Remove(_moduleFileNames[InnerConfig.ModelType]);
                    }

                    _nativeModulePtr = (IntPtr)0;

                    throw new ApplicationException("Can't create native source interface.");
                }
                // Timeout comes from the config and is passed as milliseconds, per the native
                // signature.
                NativeApi.NativeSource_SetCaptureTimeout(_nativeSourcePtr, InnerConfig.Timeout);
            }
            catch(Exception e)
            {
                LogManager.Logger.Warning("NikonImagingDevice: Can't create native capture interface.", e);
                throw;
            }
        }
        public override void StartCapturing()
        {
            _isStartedCapturing = true;
        }

        public override void StopCapturing()
        {
            _isStartedCapturing = false;
        }



        /// <summary>
        /// Returns null when the native image has no bytes or zero length; otherwise it returns an
        /// image built from a managed copy of the bytes.
        /// </summary>
        public override IImage Capture()
        {
            // Stays zero unless the native capture returned a handle, which lets the finally block
            // decide whether to release.
            IntPtr nativeCapturedImagePtr = IntPtr.Zero;

            try
            {
                LogManager.Logger.Information("Capture start.", disablePropogate: false);
                nativeCapturedImagePtr = NativeApi.NativeSource_CaptureImage(_nativeSourcePtr);
                LogManager.Logger.Information("Capture end.", disablePropogate: false);

                IntPtr nativeImageBytes = NativeApi.NativeCapturedImage_ImageBytes(nativeCapturedImagePtr);
                int length = NativeApi.NativeCapturedImage_Length(nativeCapturedImagePtr);
                // Zero length or a zero pointer both count as a failed capture; the finally block
                // still releases the native image.
                if(nativeImageBytes == (IntPtr)0 || length == 0)
                {
                    LogManager.Logger.Error("Can't capture image.", disablePropogate: false);
                    return null;
                }

                LogManager.Logger.Information("Copy image start.", disablePropogate: false);
                // Copied into a managed array because the native buffer belongs to the captured
                // image, which is released in the finally block.
                Byte[] imageBuffer = new Byte[length];

                Marshal.Copy(nativeImageBytes, imageBuffer, 0, length);

                LogManager.Logger.Information("Copy image end.", disablePropogate: false);
                return new OpenCvImage(imageBuffer, true);
            }
            finally
            {
                // Runs on a normal return, on the null return and when an exception is thrown.
                if(nativeCapturedImagePtr != (IntPtr) 0)
                {
                    NativeApi.NativeCapturedImage_Release(nativeCapturedImagePtr);
                }
            }

        }

        #region Dispose
        /// <summary>
        /// Calls the base first, then releases this instance's source, then drops its module
        /// reference.
        /// </summary>
        protected override void Dispose(Boolean disposing)
        {
            base.Dispose(disposing);

            if (!_isDisposed)
            {
                // The source is released while the module it was opened from is still alive.
                if(_nativeSourcePtr != (IntPtr) 0)
                {
                    NativeApi.NativeSource_Release(_nativeSourcePtr);
                    _nativeSourcePtr = IntPtr.Zero;
                }

                if (_nativeModulePtr != (IntPtr)0)
                {
                    // The key is recomputed from the config's model type, which matches the key
                    // used when the reference was taken in the constructor.
                    NativeModuleRefCounter nativeModuleRefCounter = _nativeModuleRefCounters[_moduleFileNames[InnerConfig.ModelType]];
                    nativeModuleRefCounter.RefCount--;
                    // When the last user leaves, the module is released and its entry removed, so
                    // the next device for that file creates and initializes a fresh module.
                    if (nativeModuleRefCounter.RefCount <= 0)
                    {
                        NativeApi.NativeModule_Release(nativeModuleRefCounter.NativeModulePtr);

                        _nativeModuleRefCounters.Remove(_moduleFileNames[InnerConfig.ModelType]);
                    }
                    _nativeModulePtr = IntPtr.Zero;
                }

                _isDisposed = true;
            }
        }
        /// <summary>
        /// Calls Dispose(false) to release the native handles of an instance that was never
        /// disposed explicitly.
        /// </summary>
        ~NikonImagingDevice()
        {
            Dispose(false);
        }
        #endregion
    }
}
