// Stand-in for Belsarel.VI.Core.Imaging.Sony.Native, the bridge from 014 (SonyImagingDeviceManager,
// SonyImagingDevice, LoggerBootstrap) to Sony cameras tethered over USB. It exports the 96 functions
// the C# code imports. The manager lists the stand-in cameras; a connected camera captures a frame of
// a test chart computed from its settings (shutter speed, ISO, aperture, autofocus, zoom, image size,
// aspect ratio), saves it as a binary PPM file in the out folder the manager was created with, and
// hands that file's bytes back. Other settings are kept per camera and can be saved to and loaded
// from a .DAT text file.
#include <algorithm>
#include <cmath>
#include <cstdint>
#include <cstdio>
#include <cstring>
#include <fstream>
#include <iterator>
#include <map>
#include <string>
#include <sys/stat.h>
#include <vector>

#define EXPORT extern "C" __attribute__((visibility("default")))
typedef int BOOL;
typedef void (*LogCallback)(int level, const char* message);
static LogCallback s_log = nullptr;
static void Log(int level, const std::string& m) { if (s_log) s_log(level, m.c_str()); }
EXPORT void Logger_SetLogger(LogCallback callback) { s_log = callback; }

// The cameras on the stand-in's USB bus: model name and connection (0 = USB).
static const struct { const char* name; int connection; } kCameras[] = { { "ILCE-7RM4A", 0 }, { "ILX-LR1", 0 } };

struct Manager;
struct Device
{
    Manager* manager;
    std::string name;
    int connection;
    bool connected = false, afLocked = false;
    int frame = 0, focusX = 320, focusY = 213;
    std::map<std::string, int> props;
    std::vector<uint8_t> current, liveView, osd;
    int& P(const char* key) { return props[key]; }
};
struct Manager { std::string outPath; std::vector<Device*> devices; };

EXPORT Manager* DeviceManager_Create(const char* outPath) { return new Manager{ outPath ? outPath : "" }; }
EXPORT void DeviceManager_Release(Manager* m)
{
    if (!m) return;
    for (Device* d : m->devices) delete d;
    delete m;
}
EXPORT BOOL DeviceManager_Initialize(Manager* m)
{
    struct stat st;
    if (stat(m->outPath.c_str(), &st) != 0 || !S_ISDIR(st.st_mode)) { Log(3, "Out path is not a folder: " + m->outPath); return 0; }
    for (auto& c : kCameras)
    {
        Device* d = new Device{ m, c.name, c.connection };
        d->props = { { "ShutterReleaseTime", 30 }, { "Timeout", 5000 }, { "AutoFocusWaitTime", 1000 }, { "ShutterSpeed", -1 },
                     { "Aperture", 3 }, { "FocusMode", 3 }, { "ZoomScale", 10 }, { "ImageSize", 2 }, { "ZoomDistance", 32767 } };
        m->devices.push_back(d);
        Log(0, "Found camera " + d->name);
    }
    return !m->devices.empty();
}
EXPORT int DeviceManager_GetDeviceNum(Manager* m) { return (int)m->devices.size(); }
EXPORT Device* DeviceManager_GetDevice(Manager* m, int index) { return index >= 0 && index < (int)m->devices.size() ? m->devices[index] : nullptr; }
EXPORT int Device_GetDeviceNameBufferLength(Device* d) { return (int)d->name.size() + 1; }
EXPORT void Device_GetDeviceName(Device* d, char* buffer) { memcpy(buffer, d->name.c_str(), d->name.size() + 1); }

EXPORT int Device_GetWideConnectionType(Device* d) { return d->connection; }
EXPORT BOOL Device_IsSSHSupported(Device* d) { return d->connection != 0; }
EXPORT void Device_Connect(Device* d, const char* userID, const char* password)
{
    // Over USB no user is needed; a network camera needs the user and password it was given.
    d->connected = d->connection == 0 || (userID && *userID && password && *password);
    Log(d->connected ? 1 : 3, (d->connected ? "Connected " : "Connection refused: ") + d->name);
}
EXPORT void Device_Disconnect(Device* d) { if (d->connected) Log(1, "Disconnected " + d->name); d->connected = false; d->afLocked = false; }
EXPORT void Device_AFLock(Device* d) { d->afLocked = d->connected; }
EXPORT void Device_AFUnLock(Device* d) { d->afLocked = false; }

// Renders the test chart as the camera would see it with its current settings, as a binary PPM.
static std::vector<uint8_t> Render(Device* d, int width)
{
    static const double kFNumbers[] = { 1.4, 2, 2.8, 4, 5.6, 8, 11, 16, 22 };
    int aspect = d->P("AspectRatio"), w = width, h = aspect == 1 ? w * 9 / 16 : w * 2 / 3;
    double seconds = std::pow(10.0, d->P("ShutterSpeed")) / 10, iso = 100.0 * (1 << std::min(std::max(d->P("ISO"), 0), 10));
    double f = kFNumbers[std::min(std::max(d->P("Aperture"), 0), 8)];
    double gain = seconds * iso / (f * f) / 0.0625, zoom = std::max(d->P("ZoomScale"), 10) / 10.0;
    int blur = d->P("UseAutoFocus") || d->afLocked ? 0 : 3, noise = (int)std::log2(iso / 100);
    char header[32];
    int n = snprintf(header, sizeof header, "P6\n%d %d\n255\n", w, h);
    std::vector<uint8_t> out(header, header + n);
    for (int y = 0; y < h; y++)
        for (int x = 0; x < w; x++)
            for (int c = 0; c < 3; c++)
            {
                double sum = 0;
                for (int k = -blur; k <= blur; k++)
                {
                    double sx = (x + k - w / 2) / zoom / w, sy = (y - h / 2) / zoom / w;  // chart coordinates, centre 0
                    bool disc = sx * sx + sy * sy < 0.04, square = ((int)std::floor(sx * 16) + (int)std::floor(sy * 16)) & 1;
                    sum += disc ? (c == 0 ? 180 : 60) : (square ? 150 : 50) + 40 * sx * (c - 1);
                }
                int v = (int)(sum / (2 * blur + 1) * gain) + (noise ? (int)((x * 7919 + y * 104729 + d->frame * 31 + c) % (2 * noise + 1)) - noise : 0);
                out.push_back((uint8_t)std::min(std::max(v, 0), 255));
            }
    return out;
}
static int Width(Device* d) { static const int kWidths[] = { 640, 480, 320 }; return kWidths[std::min(std::max(d->P("ImageSize"), 0), 2)]; }

EXPORT BOOL Device_Capture(Device* d)
{
    if (!d->connected) { Log(3, "Capture: not connected " + d->name); return 0; }
    double exposureMs = std::pow(10.0, d->P("ShutterSpeed")) * 100;
    if (exposureMs > d->P("Timeout")) { Log(3, "Capture timed out: exposure longer than the timeout"); return 0; }
    d->frame++;
    std::vector<uint8_t> image = Render(d, Width(d));
    char name[32];
    snprintf(name, sizeof name, "/DSC%05d.PPM", d->frame);
    std::string path = d->manager->outPath + name;
    std::ofstream(path, std::ios::binary).write((const char*)image.data(), image.size());
    std::ifstream in(path, std::ios::binary);
    d->current.assign(std::istreambuf_iterator<char>(in), std::istreambuf_iterator<char>());
    Log(1, "Captured " + path);
    return !d->current.empty();
}
EXPORT int Device_GetCurrentImageSize(Device* d) { return (int)d->current.size(); }
EXPORT void Device_GetCurrentImage(Device* d, uint8_t* buffer) { memcpy(buffer, d->current.data(), d->current.size()); }

#define PROP(N) EXPORT int Device_Get##N(Device* d) { return d->P(#N); } EXPORT void Device_Set##N(Device* d, int v) { d->P(#N) = v; }
PROP(ShutterReleaseTime) PROP(UseAutoFocus) PROP(AutoFocusMinimumTime) PROP(AutoFocusWaitTime) PROP(Timeout)
PROP(ShutterSpeed) PROP(ISO) PROP(ShutterType) PROP(Aperture) PROP(ExposureProgramMode) PROP(FocusMode) PROP(FocusArea)
PROP(FollowFocusPositionSetting) PROP(StillImageQuality) PROP(ImageSize) PROP(AspectRatio) PROP(WhiteBalance) PROP(ColorSpace)
PROP(ZoomSetting) PROP(ZoomScale) PROP(ZoomDistance) PROP(MonitoringOutputDisplayHDMI) PROP(MovieFileFormat)
PROP(MovieRecordingSetting) PROP(MovieRecordingFrameRateSetting) PROP(HDMIResolutionStillPlay) PROP(MovieHDMIOutputResolution)
PROP(MovieHDMIOutputTimeCode)

EXPORT int Device_GetFocusPositionSetting(Device* d, int* x, int* y, int* width, int* height)
{
    *x = d->focusX; *y = d->focusY; *width = Width(d) / (d->P("FocusArea") == 1 ? 16 : 8); *height = *width;
    return 1;
}
EXPORT void Device_SetFocusPositionSetting(Device* d, int x, int y) { d->focusX = x; d->focusY = y; }
EXPORT int Device_GetAPSCOrFullSwitchingSetting(Device* d) { return d->P("APSCOrFull"); }
EXPORT int Device_GetAPSCOrFullSwitchingEnableStatus(Device* d) { return d->connected ? (d->P("APSCOrFull") ? 2 : 1) : 0; }
EXPORT void Device_ExecuteAPSCOrFullSwitching(Device* d) { if (d->connected) d->P("APSCOrFull") = d->P("APSCOrFull") ? 0 : 2; }
EXPORT int Device_GetZoomTypeStatus(Device* d) { return d->connected ? 0 : -1; }

// Settings file: one "name value" line per setting.
EXPORT BOOL Device_DownloadSettingFile(Device* d, const char* filePath)
{
    std::ofstream out(filePath);
    for (auto& p : d->props) out << p.first << ' ' << p.second << '\n';
    return (BOOL)out.good();
}
EXPORT BOOL Device_UploadSettingFile(Device* d, const char* filePath)
{
    std::ifstream in(filePath);
    std::string key;
    int value;
    if (!in) return 0;
    while (in >> key >> value) d->props[key] = value;
    return 1;
}

#define VIEW(N) \
    EXPORT BOOL Device_IsEnabled##N(Device* d) { return d->P(#N); } \
    EXPORT void Device_Enabled##N(Device* d) { d->P(#N) = 1; } \
    EXPORT void Device_Disabled##N(Device* d) { d->P(#N) = 0; }
VIEW(LiveView) VIEW(OSD) VIEW(FocusMap)
#define VIEW_IMAGE(N, field) \
    EXPORT BOOL Device_Get##N##Image(Device* d) { if (!d->connected || !d->P(#N)) return 0; d->field = Render(d, 160); return 1; } \
    EXPORT int Device_Get##N##ImageSize(Device* d) { return (int)d->field.size(); } \
    EXPORT void Device_Get##N##ImageData(Device* d, uint8_t* buffer) { memcpy(buffer, d->field.data(), d->field.size()); }
VIEW_IMAGE(LiveView, liveView) VIEW_IMAGE(OSD, osd)
