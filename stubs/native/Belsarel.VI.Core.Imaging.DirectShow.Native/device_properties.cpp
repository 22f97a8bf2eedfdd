// Stand-in for Belsarel.VI.Core.Imaging.DirectShow.Native, 009's bridge to the DirectShow camera controls
// (IAMCameraControl exposure/iris, IAMVideoProcAmp gain) of the system's video-capture devices: the exports
// that DeviceProperties and DeviceProperty declare. Two USB cameras are listed; the second has no iris.
// A value is kept within the control's range and a write to a control the camera lacks is refused (logged).
// Log levels as in DeviceProperties: Debug 0, Info 1, Warning 2, Error 3.
#include <algorithm>
#include <cstdint>
#include <cstdlib>
#include <cstring>
#include <string>
#include <vector>

typedef void (*LogCallback)(int level, const char* message);
static LogCallback s_logger = nullptr;
static void Log(int level, const std::string& message) { if (s_logger) s_logger(level, message.c_str()); }

struct Control { bool supported, autoSupported, isAuto; int value, min, max; };
struct DeviceProperty { std::string name, path; Control exposure, iris, gain; };
struct DeviceProperties { std::vector<DeviceProperty> items; };

// A BSTR as .NET on Unix allocates and frees it: malloc'ed, the string 8 bytes in, its byte length just before.
static char16_t* AllocBstr(const std::string& text)
{
    auto block = (uint8_t*)std::malloc(8 + 2 * text.size() + 2);
    *(uint32_t*)(block + 4) = (uint32_t)(2 * text.size());
    auto chars = (char16_t*)(block + 8);
    for (size_t i = 0; i < text.size(); ++i) chars[i] = (unsigned char)text[i];
    chars[text.size()] = 0;
    return chars;
}

static void Set(DeviceProperty* device, Control& control, const char* what, int value, int isAuto)
{
    if (!control.supported || (isAuto && !control.autoSupported))
    {
        Log(2, device->name + ": " + what + (isAuto ? " auto" : "") + " control is not supported");
        return;
    }
    control.value = std::clamp(value, control.min, control.max);
    control.isAuto = isAuto != 0;
}

extern "C" void Logger_SetLogger(LogCallback callback) { s_logger = callback; }

extern "C" DeviceProperties* DeviceProperties_Load()
{
    auto list = new DeviceProperties();
    for (int i = 1; i <= 2; ++i)
    {
        std::string vid = "vid_1234&pid_000" + std::to_string(i);
        list->items.push_back({ "USB Camera " + std::to_string(i), "\\\\?\\usb#" + vid + "#" + std::to_string(i) + "#{65e8773d-8f56-11d0-a3b9-00a0c9223196}\\global",
            { true, true, false, -6, -13, -1 }, { i == 1, i == 1, false, 0, 0, 100 }, { true, false, false, 0, 0, 255 } });
    }
    Log(1, std::to_string(list->items.size()) + " video capture devices found");
    return list;
}

extern "C" void DeviceProperties_Release(DeviceProperties* list) { delete list; }
extern "C" int DeviceProperties_GetAvailableDeviceNum(DeviceProperties* list) { return (int)list->items.size(); }
extern "C" DeviceProperty* DeviceProperties_Get(DeviceProperties* list, int index) { return &list->items[index]; }

extern "C" char16_t* DeviceProperty_GetDeviceName(DeviceProperty* device) { return AllocBstr(device->name); }
extern "C" char16_t* DeviceProperty_GetDevicePath(DeviceProperty* device) { return AllocBstr(device->path); }

extern "C" bool DeviceProperty_IsSupportedExposureControl(DeviceProperty* device) { return device->exposure.supported; }
extern "C" bool DeviceProperty_IsSupportedExposureAutoControl(DeviceProperty* device) { return device->exposure.autoSupported; }
extern "C" bool DeviceProperty_IsAutoExposureControl(DeviceProperty* device) { return device->exposure.isAuto; }
extern "C" int DeviceProperty_GetExposure(DeviceProperty* device) { return device->exposure.value; }
extern "C" void DeviceProperty_SetExposure(DeviceProperty* device, int value, int isAuto) { Set(device, device->exposure, "exposure", value, isAuto); }

extern "C" bool DeviceProperty_IsSupportedIrisControl(DeviceProperty* device) { return device->iris.supported; }
extern "C" bool DeviceProperty_IsSupportedIrisAutoControl(DeviceProperty* device) { return device->iris.autoSupported; }
extern "C" bool DeviceProperty_IsAutoIrisControl(DeviceProperty* device) { return device->iris.isAuto; }
extern "C" int DeviceProperty_GetIris(DeviceProperty* device) { return device->iris.value; }
extern "C" void DeviceProperty_SetIris(DeviceProperty* device, int value, int isAuto) { Set(device, device->iris, "iris", value, isAuto); }

extern "C" bool DeviceProperty_IsSupportedGainControl(DeviceProperty* device) { return device->gain.supported; }
extern "C" bool DeviceProperty_IsSupportedGainAutoControl(DeviceProperty* device) { return device->gain.autoSupported; }
extern "C" bool DeviceProperty_IsAutoGainControl(DeviceProperty* device) { return device->gain.isAuto; }
extern "C" int DeviceProperty_GetGain(DeviceProperty* device) { return device->gain.value; }
extern "C" void DeviceProperty_SetGain(DeviceProperty* device, int value, int isAuto) { Set(device, device->gain, "gain", value, isAuto); }
