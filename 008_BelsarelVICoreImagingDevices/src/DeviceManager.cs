/*
 * Builds and owns the list of imaging devices the app can capture from. Initialize queries the
 * Windows video capture manager, three Nikon models, several vendor managers, folder and plugin
 * configs, and BelsarelCustom.dll files found on PATH. Each source after the Windows one has its
 * own try, so a failing source is logged or ignored and the rest still load. The vendor managers
 * are kept in fields so that a later Initialize or Dispose can dispose them. The Add and Remove
 * methods edit the list that Initialize built, so they need Initialize to have run first.
 */
using Belsarel.VI.App.Common;
using Belsarel.VI.Core.Imaging.Basler;
using Belsarel.VI.Core.Imaging.FileSystem;
using Belsarel.VI.Core.Imaging.Keyence;
using Belsarel.VI.Core.Imaging.Nikon;
using Belsarel.VI.Core.Imaging.Omron;
using Belsarel.VI.Core.Imaging.Plugin;
using Belsarel.VI.Core.Imaging.Sony;
using Belsarel.VI.Core.Imaging.ToshibaTeli;
using Belsarel.VI.Core.Imaging.VideoCapture.Windows;
using Belsarel.VI.Core.Logging;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace Belsarel.VI.Core.Imaging.Devices
{
	public class DeviceManager : IDisposable
	{
		private List<IImagingDevice> _devices;
		/// <summary>
		/// Static, so the DLL directory setup runs once per process, not once per instance.
		/// </summary>
		public static bool FirstTime = true;
		private WindowsDeviceManager _windowsDevice;
		private OmronImagingDeviceManager _uniQuickDevice;
		private KeyenceImagingDeviceManager _keyenceDevice;
		private BaslerImagingDeviceManager _baslerDevice;
		private ToshibaTeliImagingDeviceManager _toshibaTeliDevice;
		private SonyImagingDeviceManager _sonyDevice;
		private bool _disposed;
		/// <summary>
		/// Null until Initialize runs; otherwise ToList hands callers a copy, so they cannot alter
		/// the internal list.
		/// </summary>
		public IReadOnlyList<IImagingDevice> Devices => _devices?.ToList();

		/// <summary>
		/// Can be called again to rebuild the list. The new list is assembled in a local and only
		/// swapped in at the end, so readers never see a half-built list.
		/// </summary>
		public void Initialize(IEnumerable<IImagingDeviceConfig> imagingDeviceConfigs = null)
		{
			if (FirstTime)
			{
				AppCameraDeviceDll.SetCameraDeviceDLLDir();
				FirstTime = false;
			}
			List<IImagingDevice> devices = new List<IImagingDevice>();
			// The Windows source has no try around it, so an exception here leaves Initialize with
			// _devices unchanged.
			_windowsDevice?.Dispose();
			_windowsDevice = new WindowsDeviceManager();
			_windowsDevice.Initialize();
			foreach (VideoCapture.IDevice device in _windowsDevice.Devices)
			{
				devices.Add(device);
			}
			try
			{
				// If a constructor throws, that model is skipped and only a warning is logged.
				NikonImagingDevice nikonImagingDevice = new NikonImagingDevice(new NikonImagingDeviceConfig(ModelType.D500));
				if (nikonImagingDevice != null)
				{
					devices.Add(nikonImagingDevice);
				}
			}
			catch (Exception ex)
			{
				LogManager.Logger.Warning("Failed to initialize Nikon KM1", ex);
			}
			try
			{
				NikonImagingDevice nikonImagingDevice = new NikonImagingDevice(new NikonImagingDeviceConfig(ModelType.D5600));
				if (nikonImagingDevice != null)
				{
					devices.Add(nikonImagingDevice);
				}
			}
			catch (Exception ex)
			{
				LogManager.Logger.Warning("Failed to initialize Nikon KM2", ex);
			}
			try
			{
				NikonImagingDevice nikonImagingDevice = new NikonImagingDevice(new NikonImagingDeviceConfig(ModelType.D6));
				if (nikonImagingDevice != null)
				{
					devices.Add(nikonImagingDevice);
				}
			}
			catch (Exception ex)
			{
				LogManager.Logger.Warning("Failed to initialize Nikon KM3", ex);
			}
			try
			{
				devices.AddRange(InitializeUniQuickDevice());
			}
			catch (Exception ex)
			{
				LogManager.Logger.Warning("Failed to initialize Omron UniQuick device", ex);
			}
			try
			{
				// Each vendor manager from an earlier Initialize is disposed before a new one
				// replaces it.
				_keyenceDevice?.Dispose();
				_keyenceDevice = new KeyenceImagingDeviceManager();
				_keyenceDevice.Initialize();
				foreach (IImagingDevice keyenceDevice in _keyenceDevice.Devices)
				{
					devices.Add(keyenceDevice);
				}
			}
			catch (Exception ex)
			{
				LogManager.Logger.Warning("Failed to initialize Keyence device", ex);
			}
			try
			{
				_baslerDevice?.Dispose();
				_baslerDevice = new BaslerImagingDeviceManager();
				_baslerDevice.Initialize();
				foreach (BaslerImagingDevice baslerDevice in _baslerDevice.Devices)
				{
					devices.Add(baslerDevice);
				}
			}
			catch (Exception ex)
			{
				LogManager.Logger.Warning("Failed to initialize Basler devices", ex);
			}
			try
			{
				_toshibaTeliDevice?.Dispose();
				_toshibaTeliDevice = new ToshibaTeliImagingDeviceManager();
				_toshibaTeliDevice.Initialize();
				foreach (ToshibaTeliImagingDevice toshibaTeliDevice in _toshibaTeliDevice.Devices)
				{
					devices.Add(toshibaTeliDevice);
				}
			}
			catch (Exception ex)
			{
				LogManager.Logger.Warning("Failed to initialize Toshiba TELI devices", ex);
			}
			try
			{
				_sonyDevice?.Dispose();
				_sonyDevice = new SonyImagingDeviceManager();
				_sonyDevice.Initialize();
				foreach (SonyImagingDevice availableDevice in _sonyDevice.AvailableDevices)
				{
					devices.Add(availableDevice);
				}
			}
			catch (Exception ex)
			{
				LogManager.Logger.Warning("Failed to initialize Sony devices", ex);
			}
			try
			{
				// Reverse adds the folder devices in the opposite order to the supplied configs,
				// so configs [A, B] give devices B, A.
				IEnumerable<FolderImagingDeviceConfig> folderConfigs = imagingDeviceConfigs?.Where((IImagingDeviceConfig c) => c is FolderImagingDeviceConfig)?.Cast<FolderImagingDeviceConfig>()?.Reverse();
				if (folderConfigs != null && folderConfigs.Any())
				{
					foreach (FolderImagingDeviceConfig folderConfig in folderConfigs)
					{
						devices.Add(new FolderImagingDevice(folderConfig));
					}
				}
				// With null input or no folder configs, one folder device with a default config is
				// added, so the list always holds at least one folder device when this block
				// succeeds.
				if (folderConfigs == null || !folderConfigs.Any())
				{
					devices.Add(new FolderImagingDevice(new FolderImagingDeviceConfig()));
				}
			}
			catch (Exception ex)
			{
				LogManager.Logger.Warning("Failed to initialize Folder ImagingDevice.", ex);
			}
			try
			{
				// Unlike folders, no default plugin device is added when there are no plugin
				// configs.
				IEnumerable<PluginImagingDeviceConfig> pluginConfigs = imagingDeviceConfigs?.Where((IImagingDeviceConfig c) => c is PluginImagingDeviceConfig)?.Cast<PluginImagingDeviceConfig>()?.Reverse();
				if (pluginConfigs != null && pluginConfigs.Any())
				{
					foreach (PluginImagingDeviceConfig pluginConfig in pluginConfigs)
					{
						devices.Add(new PluginImagingDevice(pluginConfig, AppData.GetRealAppDataDirectoryPath(AppData.AppDataDirectoryPath)));
					}
				}
			}
			catch (Exception ex)
			{
				LogManager.Logger.Warning("Failed to initialize Plugin ImagingDevice.", ex);
			}
			try
			{
				// LoadedDevices is lazy, so its file loading and reflection run inside this try.
				foreach (IImagingDevice loadedDevice in LoadedDevices())
				{
					devices.Add(loadedDevice);
				}
			}
			catch
			{
			}
			if (_devices != null)
			{
				// Except compares with default equality, so only devices missing from the new list
				// are stopped and disposed. A device object that appears in both lists is kept
				// alive.
				foreach (IImagingDevice oldDevice in _devices.Except(devices))
				{
					if (oldDevice != null && oldDevice.IsStartedCapturing)
					{
						oldDevice.StopCapturing();
					}
					oldDevice?.Dispose();
				}
			}
			_devices = devices;
		}

		/// <summary>
		/// Lazy iterator: nothing runs until the caller enumerates. It searches the user PATH then
		/// the machine PATH for BelsarelCustom.dll, creates the exported type named
		/// CustomImagingDevice with its parameterless constructor, and calls its
		/// CreateImagingDevice with the directory.
		/// </summary>
		private static IEnumerable<IImagingDevice> LoadedDevices()
		{
			// Records DLL paths already used, so a directory listed in both the user and machine
			// PATH loads its DLL once.
			List<string> loadedPaths = new List<string>();
			string[] environmentVariables = new string[2]
			{
				Environment.GetEnvironmentVariable("path", EnvironmentVariableTarget.User),
				Environment.GetEnvironmentVariable("path", EnvironmentVariableTarget.Machine)
			};
			foreach (string pathVariable in environmentVariables)
			{
				if (string.IsNullOrEmpty(pathVariable))
				{
					continue;
				}
				// Example: user PATH "C:\A;C:\B" and machine PATH "C:\A" check
				// C:\A\BelsarelCustom.dll, then C:\B\BelsarelCustom.dll, then skip C:\A the second
				// time if it produced a device.
				foreach (string directory in pathVariable.Split(';'))
				{
					if (string.IsNullOrEmpty(directory) || !Directory.Exists(directory))
					{
						continue;
					}
					string dllPath = Path.Combine(directory, "BelsarelCustom.dll");
					if (loadedPaths.Contains(dllPath) || !File.Exists(dllPath))
					{
						continue;
					}
					// If no exported type has that name, FirstOrDefault gives null and
					// Activator.CreateInstance throws. That ends the whole enumeration, and the
					// caller's catch swallows the exception.
					object customImagingDevice = Activator.CreateInstance(Assembly.LoadFile(dllPath).GetExportedTypes()
						.Where((Type t) => t.Name == "CustomImagingDevice")
						.FirstOrDefault());
					// The method is found by name and invoked with the directory as its only
					// argument; a result that is not an IImagingDevice is skipped and its path is
					// not recorded.
					if (customImagingDevice?.GetType()?.GetMethod("CreateImagingDevice")?.Invoke(customImagingDevice, new object[1]
					{
						directory
					}) is IImagingDevice result)
					{
						yield return result;
						// These lines run only when the caller asks for the next item, after it
						// has received this device.
						LogManager.Logger.Debug("Loaded.");
						loadedPaths.Add(dllPath);
					}
				}
			}
		}

		/// <summary>
		/// Requires Initialize first, because _devices is null until then. The device is not
		/// started or checked for duplicates.
		/// </summary>
		public void AddFolderImagingDevice(FolderImagingDevice folderImagingDevice)
		{
			if (folderImagingDevice == null)
			{
				throw new ArgumentNullException("自作デバイスに追加できるのは、フォルダから画像を読み込むデバイスのみです。");
			}
			_devices.Add(folderImagingDevice);
		}

		public void AddPluginImagingDevice(PluginImagingDevice pluginImagingDevice)
		{
			if (pluginImagingDevice == null)
			{
				throw new ArgumentNullException("自作デバイスに追加できるのは、プラグインから画像を読み込むデバイスのみです。");
			}
			_devices.Add(pluginImagingDevice);
		}

		/// <summary>
		/// Only folder and plugin devices are removed; any other device is silently ignored. A
		/// removed device is not stopped or disposed here, so that stays with the caller.
		/// </summary>
		public void RemoveImagingDevice(IImagingDevice imagingDevice)
		{
			if (imagingDevice == null)
			{
				throw new ArgumentNullException("削除対象のデバイスがNullです。");
			}
			if (imagingDevice is FolderImagingDevice || imagingDevice is PluginImagingDevice)
			{
				_devices.Remove(imagingDevice);
			}
		}

		/// <summary>
		/// Returns a filled list rather than yielding lazily, so a failure surfaces inside
		/// Initialize's try around this call.
		/// </summary>
		private IEnumerable<IImagingDevice> InitializeUniQuickDevice()
		{
			List<IImagingDevice> list = new List<IImagingDevice>();
			_uniQuickDevice?.Dispose();
			_uniQuickDevice = new OmronImagingDeviceManager();
			_uniQuickDevice.Initialize();
			foreach (IImagingDevice device in _uniQuickDevice.Devices)
			{
				list.Add(device);
			}
			return list;
		}

		/// <summary>
		/// _windowsDevice exists only after Initialize and becomes null after Dispose.
		/// </summary>
		public void WindowsDeviceUseSingleDevice(bool isUseSingleDevice)
		{
			_windowsDevice.UseSigleDevice = isUseSingleDevice;
		}

		/// <summary>
		/// Safe to call twice. Each device is stopped if capturing and disposed first, then the
		/// vendor managers.
		/// </summary>
		protected virtual void Dispose(bool disposing)
		{
			if (_disposed)
			{
				return;
			}
			// Devices are stopped and disposed before their vendor managers. The fields are
			// nulled, so a later Initialize's ?.Dispose calls skip them.
			if (disposing)
			{
				if (_devices != null)
				{
					foreach (IImagingDevice device in _devices)
					{
						if (device != null && device.IsStartedCapturing)
						{
							device.StopCapturing();
						}
						device?.Dispose();
					}
					_devices?.Clear();
				}
				_windowsDevice?.Dispose();
				_windowsDevice = null;
				_uniQuickDevice?.Dispose();
				_uniQuickDevice = null;
				_keyenceDevice?.Dispose();
				_keyenceDevice = null;
				_baslerDevice?.Dispose();
				_baslerDevice = null;
				_toshibaTeliDevice?.Dispose();
				_toshibaTeliDevice = null;
				_sonyDevice?.Dispose();
				_sonyDevice = null;
			}
			_disposed = true;
		}

		public void Dispose()
		{
			Dispose(disposing: true);
			// Dispose(true) has already released everything, so finalization is suppressed.
			GC.SuppressFinalize(this);
		}
	}
}
