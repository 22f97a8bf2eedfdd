/*
 * Reads and writes a camera device's name, path and its exposure, iris and gain settings by
 * forwarding every property access to a native library through an opaque handle. Each of the three
 * settings has two capability checks, an auto flag and an integer value. The native setter for a
 * setting takes the value and the auto flag together, so each managed setter first reads the
 * partner value back from the device and sends it unchanged. Nothing is cached on the managed
 * side, so every get is a fresh native call.
 */
using System;
using System.Runtime.InteropServices;

namespace Belsarel.VI.Core.Imaging.DirectShow
{
	public class DeviceProperty
	{
		/// <summary>
		/// Only code in this assembly can create an instance; the handle must stay valid for as
		/// long as the object is used, because every member passes it straight to a native call and
		/// nothing here frees it.
		/// </summary>
		internal DeviceProperty(IntPtr handle)
		{
			this.handle = handle;
		}

		/// <summary>
		/// The native side returns a BSTR, which the marshaller turns into a managed string and
		/// then frees.
		/// </summary>
		public string DeviceName
		{
			get
			{
				return NativeMethods.DeviceProperty_GetDeviceName(this.handle);
			}
		}

		public string DevicePath
		{
			get
			{
				return NativeMethods.DeviceProperty_GetDevicePath(this.handle);
			}
		}

		public bool IsSupportedExposureControl
		{
			get
			{
				return NativeMethods.DeviceProperty_IsSupportedExposureControl(this.handle);
			}
		}

		public bool IsSupportedExposureAutoControl
		{
			get
			{
				return NativeMethods.DeviceProperty_IsSupportedExposureAutoControl(this.handle);
			}
		}

		/// <summary>
		/// Setting the flag reads Exposure first and sends it along, so the numeric value is
		/// rewritten unchanged; for example, with Exposure at 5, setting ExposureAuto to true calls
		/// DeviceProperty_SetExposure(handle, 5, true).
		/// </summary>
		public bool ExposureAuto
		{
			get
			{
				return NativeMethods.DeviceProperty_IsAutoExposureControl(this.handle);
			}
			set
			{
				NativeMethods.DeviceProperty_SetExposure(this.handle, this.Exposure, value);
			}
		}

		/// <summary>
		/// The setter reads ExposureAuto first so that a new value leaves the auto mode as it was;
		/// setting 8 while auto is off sends (handle, 8, false).
		/// </summary>
		public int Exposure
		{
			get
			{
				return NativeMethods.DeviceProperty_GetExposure(this.handle);
			}
			set
			{
				NativeMethods.DeviceProperty_SetExposure(this.handle, value, this.ExposureAuto);
			}
		}

		public bool IsSupportedIrisControl
		{
			get
			{
				return NativeMethods.DeviceProperty_IsSupportedIrisControl(this.handle);
			}
		}

		public bool IsSupportedIrisAutoControl
		{
			get
			{
				return NativeMethods.DeviceProperty_IsSupportedIrisAutoControl(this.handle);
			}
		}

		/// <summary>
		/// Like ExposureAuto, the setter resends the current Iris reading together with the new
		/// flag.
		/// </summary>
		public bool IrisAuto
		{
			get
			{
				return NativeMethods.DeviceProperty_IsAutoIrisControl(this.handle);
			}
			set
			{
				NativeMethods.DeviceProperty_SetIris(this.handle, this.Iris, value);
			}
		}

		/// <summary>
		/// The setter keeps the current IrisAuto state by reading it first and passing it with the
		/// new value.
		/// </summary>
		public int Iris
		{
			get
			{
				return NativeMethods.DeviceProperty_GetIris(this.handle);
			}
			set
			{
				NativeMethods.DeviceProperty_SetIris(this.handle, value, this.IrisAuto);
			}
		}

		public bool IsSupportedGainControl
		{
			get
			{
				return NativeMethods.DeviceProperty_IsSupportedGainControl(this.handle);
			}
		}

		public bool IsSupportedGainAutoControl
		{
			get
			{
				return NativeMethods.DeviceProperty_IsSupportedGainAutoControl(this.handle);
			}
		}

		/// <summary>
		/// The setter resends the current Gain reading so that only the auto flag changes.
		/// </summary>
		public bool GainAuto
		{
			get
			{
				return NativeMethods.DeviceProperty_IsAutoGainControl(this.handle);
			}
			set
			{
				NativeMethods.DeviceProperty_SetGain(this.handle, this.Gain, value);
			}
		}

		/// <summary>
		/// The setter reads GainAuto first and passes it along, so writing a gain value does not
		/// toggle the auto mode.
		/// </summary>
		public int Gain
		{
			get
			{
				return NativeMethods.DeviceProperty_GetGain(this.handle);
			}
			set
			{
				NativeMethods.DeviceProperty_SetGain(this.handle, value, this.GainAuto);
			}
		}

		/// <summary>
		/// Set once by the constructor; a default-constructed field would hold IntPtr.Zero, but
		/// every instance receives its value from the caller.
		/// </summary>
		private IntPtr handle = IntPtr.Zero;

		/// <summary>
		/// All entry points load from the same native library. BestFitMapping = false and
		/// ThrowOnUnmappableChar = true only affect ANSI string conversion, making it throw instead
		/// of substituting characters.
		/// </summary>
		private static class NativeMethods
		{
			[DllImport("Belsarel.VI.Core.Imaging.DirectShow.Native", EntryPoint = "DeviceProperty_GetDeviceName", BestFitMapping = false, ThrowOnUnmappableChar = true)]
			[return: MarshalAs(UnmanagedType.BStr)]
			internal static extern string DeviceProperty_GetDeviceName(IntPtr handle);

			[DllImport("Belsarel.VI.Core.Imaging.DirectShow.Native", EntryPoint = "DeviceProperty_GetDevicePath", BestFitMapping = false, ThrowOnUnmappableChar = true)]
			[return: MarshalAs(UnmanagedType.BStr)]
			internal static extern string DeviceProperty_GetDevicePath(IntPtr handle);

			/// <summary>
			/// I1 reads the native result as a one-byte boolean where any nonzero byte is true;
			/// without it the default four-byte BOOL would be read.
			/// </summary>
			[DllImport("Belsarel.VI.Core.Imaging.DirectShow.Native", EntryPoint = "DeviceProperty_IsSupportedExposureControl", BestFitMapping = false, ThrowOnUnmappableChar = true)]
			[return: MarshalAs(UnmanagedType.I1)]
			internal static extern bool DeviceProperty_IsSupportedExposureControl(IntPtr handle);

			[DllImport("Belsarel.VI.Core.Imaging.DirectShow.Native", EntryPoint = "DeviceProperty_IsSupportedExposureAutoControl", BestFitMapping = false, ThrowOnUnmappableChar = true)]
			[return: MarshalAs(UnmanagedType.I1)]
			internal static extern bool DeviceProperty_IsSupportedExposureAutoControl(IntPtr handle);

			[DllImport("Belsarel.VI.Core.Imaging.DirectShow.Native", EntryPoint = "DeviceProperty_IsAutoExposureControl", BestFitMapping = false, ThrowOnUnmappableChar = true)]
			[return: MarshalAs(UnmanagedType.I1)]
			internal static extern bool DeviceProperty_IsAutoExposureControl(IntPtr handle);

			[DllImport("Belsarel.VI.Core.Imaging.DirectShow.Native", EntryPoint = "DeviceProperty_GetExposure", BestFitMapping = false, ThrowOnUnmappableChar = true)]
			internal static extern int DeviceProperty_GetExposure(IntPtr handle);

			/// <summary>
			/// The auto parameter has no MarshalAs attribute, so it uses the default four-byte BOOL
			/// marshalling, unlike the one-byte boolean returns above.
			/// </summary>
			[DllImport("Belsarel.VI.Core.Imaging.DirectShow.Native", EntryPoint = "DeviceProperty_SetExposure", BestFitMapping = false, ThrowOnUnmappableChar = true)]
			internal static extern void DeviceProperty_SetExposure(IntPtr handle, int value, bool auto);

			[DllImport("Belsarel.VI.Core.Imaging.DirectShow.Native", EntryPoint = "DeviceProperty_IsSupportedIrisControl", BestFitMapping = false, ThrowOnUnmappableChar = true)]
			[return: MarshalAs(UnmanagedType.I1)]
			internal static extern bool DeviceProperty_IsSupportedIrisControl(IntPtr handle);

			[DllImport("Belsarel.VI.Core.Imaging.DirectShow.Native", EntryPoint = "DeviceProperty_IsSupportedIrisAutoControl", BestFitMapping = false, ThrowOnUnmappableChar = true)]
			[return: MarshalAs(UnmanagedType.I1)]
			internal static extern bool DeviceProperty_IsSupportedIrisAutoControl(IntPtr handle);

			[DllImport("Belsarel.VI.Core.Imaging.DirectShow.Native", EntryPoint = "DeviceProperty_IsAutoIrisControl", BestFitMapping = false, ThrowOnUnmappableChar = true)]
			[return: MarshalAs(UnmanagedType.I1)]
			internal static extern bool DeviceProperty_IsAutoIrisControl(IntPtr handle);

			[DllImport("Belsarel.VI.Core.Imaging.DirectShow.Native", EntryPoint = "DeviceProperty_GetIris", BestFitMapping = false, ThrowOnUnmappableChar = true)]
			internal static extern int DeviceProperty_GetIris(IntPtr handle);

			[DllImport("Belsarel.VI.Core.Imaging.DirectShow.Native", EntryPoint = "DeviceProperty_SetIris", BestFitMapping = false, ThrowOnUnmappableChar = true)]
			internal static extern void DeviceProperty_SetIris(IntPtr handle, int value, bool auto);

			[DllImport("Belsarel.VI.Core.Imaging.DirectShow.Native", EntryPoint = "DeviceProperty_IsSupportedGainControl", BestFitMapping = false, ThrowOnUnmappableChar = true)]
			[return: MarshalAs(UnmanagedType.I1)]
			internal static extern bool DeviceProperty_IsSupportedGainControl(IntPtr handle);

			[DllImport("Belsarel.VI.Core.Imaging.DirectShow.Native", EntryPoint = "DeviceProperty_IsSupportedGainAutoControl", BestFitMapping = false, ThrowOnUnmappableChar = true)]
			[return: MarshalAs(UnmanagedType.I1)]
			internal static extern bool DeviceProperty_IsSupportedGainAutoControl(IntPtr handle);

			[DllImport("Belsarel.VI.Core.Imaging.DirectShow.Native", EntryPoint = "DeviceProperty_IsAutoGainControl", BestFitMapping = false, ThrowOnUnmappableChar = true)]
			[return: MarshalAs(UnmanagedType.I1)]
			internal static extern bool DeviceProperty_IsAutoGainControl(IntPtr handle);

			[DllImport("Belsarel.VI.Core.Imaging.DirectShow.Native", EntryPoint = "DeviceProperty_GetGain", BestFitMapping = false, ThrowOnUnmappableChar = true)]
			internal static extern int DeviceProperty_GetGain(IntPtr handle);

			[DllImport("Belsarel.VI.Core.Imaging.DirectShow.Native", EntryPoint = "DeviceProperty_SetGain", BestFitMapping = false, ThrowOnUnmappableChar = true)]
			internal static extern void DeviceProperty_SetGain(IntPtr handle, int value, bool auto);
		}
	}
}
