// Shared body of the stand-ins for the GenICam camera bridge DLLs of Basler (006) and ToshibaTeli (015),
// which export the same flat C ABI: a device manager that lists the cameras, devices opened by index
// with a feature settings file, grabbed frames, and Logger_SetLogger. Included by each bridge's .cpp
// after it defines CAMERA_VENDOR and LOG_INFORMATION / LOG_ERROR (the level numbers of its C# bridge).
//
// Two cameras are listed. A settings file holds "<Feature><tab, space or =><Value>" lines ('#' starts a
// comment, as in GenICam feature stream files); Width, Height, PixelFormat (Mono8 is gray, anything else
// 3-channel BGR), ExposureTime (us) and Gain (dB) are read. Every pixel of a frame holds the brightness
// ExposureTime / 100 * 10^(Gain / 20) (clamped to 0..255) and the first pixel the frame counter's low byte.
#include <cmath>
#include <cstdint>
#include <cstdlib>
#include <cstring>
#include <fstream>
#include <sstream>
#include <string>
#include <vector>

typedef void (*LogCallback)(int level, const char* message);
static LogCallback s_logger = nullptr;
static void Log(int level, const std::string& message) { if (s_logger) s_logger(level, message.c_str()); }

struct DeviceManager { std::vector<std::string> names; };
struct Device { std::string name; int width = 640, height = 480; bool color = false; double exposure = 10000, gain = 0; uint32_t frames = 0; };
struct GrabbedImage { uint32_t width, height; bool color; std::vector<uint8_t> buffer; };

extern "C" void Logger_SetLogger(LogCallback callback) { s_logger = callback; }

extern "C" DeviceManager* DeviceManager_Create() { return new DeviceManager(); }
extern "C" void DeviceManager_Release(DeviceManager* manager) { delete manager; }

extern "C" void DeviceManager_Initialize(DeviceManager* manager)
{
    manager->names.clear();
    for (int i = 1; i <= 2; ++i) manager->names.push_back(std::string(CAMERA_VENDOR) + " StandIn Camera " + std::to_string(i));
    Log(LOG_INFORMATION, std::to_string(manager->names.size()) + " cameras found");
}

extern "C" int DeviceManager_GetDeviceNum(DeviceManager* manager) { return (int)manager->names.size(); }
extern "C" int DeviceManager_GetDeviceNameBufferLength(DeviceManager* manager, int index) { return (int)manager->names[index].size() + 1; }
extern "C" void DeviceManager_GetDeviceName(DeviceManager* manager, int index, char* name)
{
    std::memcpy(name, manager->names[index].c_str(), manager->names[index].size() + 1);
}

extern "C" Device* DeviceManager_CreateDevice(DeviceManager* manager, int index, int timeout, const char* settingsFile)
{
    if (index < 0 || index >= (int)manager->names.size()) return nullptr;
    auto device = new Device();
    device->name = manager->names[index];
    if (settingsFile != nullptr)
    {
        std::ifstream file(settingsFile);
        if (!file)
        {
            Log(LOG_ERROR, std::string("cannot read settings file ") + settingsFile);
            delete device;
            return nullptr;
        }
        std::string line, key, value;
        while (std::getline(file, line))
        {
            for (auto& c : line) if (c == '=' || c == '\t') c = ' ';
            std::istringstream fields(line);
            if (!(fields >> key >> value) || key[0] == '#') continue;
            if (key == "Width") device->width = std::atoi(value.c_str());
            else if (key == "Height") device->height = std::atoi(value.c_str());
            else if (key == "PixelFormat") device->color = value != "Mono8";
            else if (key == "ExposureTime") device->exposure = std::atof(value.c_str());
            else if (key == "Gain") device->gain = std::atof(value.c_str());
        }
    }
    Log(LOG_INFORMATION, device->name + " opened: " + std::to_string(device->width) + "x" + std::to_string(device->height)
        + (device->color ? " color" : " mono") + ", exposure " + std::to_string(device->exposure) + " us, gain " + std::to_string(device->gain) + " dB");
    return device;
}

extern "C" void DeviceManager_ReleaseDevice(Device* device) { delete device; }

extern "C" GrabbedImage* Device_Grab(Device* device)
{
    double level = std::fmin(255, std::fmax(0, device->exposure / 100 * std::pow(10, device->gain / 20)));
    auto image = new GrabbedImage{ (uint32_t)device->width, (uint32_t)device->height, device->color, {} };
    image->buffer.assign((size_t)device->width * device->height * (device->color ? 3 : 1), (uint8_t)std::lround(level));
    if (!image->buffer.empty()) image->buffer[0] = (uint8_t)++device->frames;
    return image;
}

extern "C" void Device_ReleaseGrabbedImage(GrabbedImage* image) { delete image; }
extern "C" bool GrabbedImage_GetIsColor(GrabbedImage* image) { return image->color; }
extern "C" uint32_t GrabbedImage_GetHeight(GrabbedImage* image) { return image->height; }
extern "C" uint32_t GrabbedImage_GetWidth(GrabbedImage* image) { return image->width; }
extern "C" uint8_t* GrabbedImage_GetBuffer(GrabbedImage* image) { return image->buffer.data(); }
