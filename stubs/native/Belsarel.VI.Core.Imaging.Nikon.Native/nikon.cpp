// Stand-in for Belsarel.VI.Core.Imaging.Nikon.Native.dll, the bridge from 012 (NikonImagingDevice,
// NativeLogBridge) to the per-model Nikon modules: it exports the 11 functions the C# code imports.
// A module is named by its file, "<dir>/DeviceSourceNikon<models>.dll" with the models it drives
// joined by '_' (e.g. DeviceSourceNikonZ62_72.dll), and one camera per model is attached to it
// (device ids 0, 1, ...). Like the vendor module, a module file can be loaded only once at a time.
// A capture gives a binary PPM frame of a test chart computed from the model, the device id and the
// frame number; it fails when the capture timeout is shorter than the camera's release time.
#include <cstdint>
#include <cstdio>
#include <cstring>
#include <set>
#include <string>
#include <vector>

#define EXPORT extern "C" __attribute__((visibility("default")))
typedef void (*LogCallback)(int level, const char* message);
static LogCallback s_log = nullptr;
static void Log(int level, const std::string& m) { if (s_log) s_log(level, m.c_str()); }
EXPORT void Logger_SetLogger(LogCallback callback) { s_log = callback; }

static const int kReleaseTimeMs = 100;
struct Module { std::string file; std::vector<std::string> models; bool initialized = false; };
struct Source { std::string model; uint64_t deviceId; int timeout = 0, frame = 0; };
struct Image { std::vector<uint8_t> bytes; };
static std::set<std::string> s_loaded;

EXPORT Module* NativeModule_Create(const char* moduleFileName)
{
    std::string path = moduleFileName ? moduleFileName : "", file = path.substr(path.find_last_of("/\\") + 1);
    const std::string prefix = "DeviceSourceNikon", suffix = ".dll";
    if (file.size() <= prefix.size() + suffix.size() || file.compare(0, prefix.size(), prefix) != 0
        || file.compare(file.size() - suffix.size(), suffix.size(), suffix) != 0)
    { Log(3, "Not a Nikon module: " + path); return nullptr; }
    if (!s_loaded.insert(file).second) { Log(3, "Module already loaded: " + file); return nullptr; }
    Module* m = new Module{ file };
    std::string models = file.substr(prefix.size(), file.size() - prefix.size() - suffix.size());
    for (size_t start = 0, end; start <= models.size(); start = end + 1)
    {
        end = models.find('_', start);
        if (end == std::string::npos) end = models.size();
        m->models.push_back(models.substr(start, end - start));
    }
    Log(0, "Module loaded: " + file);
    return m;
}
EXPORT void NativeModule_Initialize(Module* m) { if (m) m->initialized = true; }
EXPORT void NativeModule_Release(Module* m)
{
    if (!m) return;
    s_loaded.erase(m->file);
    Log(0, "Module released: " + m->file);
    delete m;
}
EXPORT Source* NativeModule_OpenSource(Module* m, uint64_t deviceId)
{
    if (!m || !m->initialized || deviceId >= m->models.size()) { Log(3, "No camera to open"); return nullptr; }
    return new Source{ m->models[deviceId], deviceId };
}
EXPORT void NativeSource_SetCaptureTimeout(Source* s, int ms) { if (s) s->timeout = ms; }
EXPORT void NativeSource_Release(Source* s) { delete s; }

EXPORT Image* NativeSource_CaptureImage(Source* s)
{
    if (!s) return nullptr;
    if (s->timeout < kReleaseTimeMs) { Log(3, "Capture timed out: " + s->model); return nullptr; }
    unsigned seed = 0;
    for (char c : s->model) seed = seed * 31 + (unsigned char)c;
    int w = 300, h = 200, shift = ++s->frame * 8;
    char header[32];
    int n = snprintf(header, sizeof header, "P6\n%d %d\n255\n", w, h);
    Image* image = new Image{ std::vector<uint8_t>(header, header + n) };
    for (int y = 0; y < h; y++)
        for (int x = 0; x < w; x++)
        {
            bool bar = ((x + shift) / 25) & 1;
            image->bytes.push_back((uint8_t)(bar ? 200 : 40 + x * 100 / w));
            image->bytes.push_back((uint8_t)(y * 255 / h));
            image->bytes.push_back((uint8_t)((seed + s->deviceId * 64) & 0xFF));
        }
    Log(0, "Captured frame " + std::to_string(s->frame) + " of " + s->model);
    return image;
}
EXPORT void* NativeCapturedImage_ImageBytes(Image* i) { return i && !i->bytes.empty() ? i->bytes.data() : nullptr; }
EXPORT int NativeCapturedImage_Length(Image* i) { return i ? (int)i->bytes.size() : 0; }
EXPORT void NativeCapturedImage_Release(Image* i) { delete i; }
