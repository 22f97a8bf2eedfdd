// Stand-in for Belsarel.VI.Core.Engine.Native, the inference engine behind part 004 (OpenVINO and LibTorch
// classifiers and segmenters, CUDA queries, the OpenVINO device list and the native logger).
// A "model" is a plain text file: one class name per line, and optionally a line "size <width> <height>"
// giving the model's input size (default 256x256). Every class k has a reference intensity
// c_k = k/(K-1) (c_0 = 1 when K = 1); a pixel of normalised grey value v scores 1 - |v - c_k| for it.
// A score map holds these scores per pixel, in the input's element type, at the input's size.
// The class scores of an image are the mean scores over its pixels, normalised to sum 1 when K > 1.
// No CUDA device is present here; OpenVINO offers the CPU only.
#include <cctype>
#include <cmath>
#include <cstdint>
#include <cstdio>
#include <cstring>
#include <fstream>
#include <sstream>
#include <string>
#include <vector>

typedef void (*LogCallback)(int level, const char* message); // 0 Trace, 1 Debug, 2 Information, 3 Error

namespace
{
    LogCallback g_log = nullptr;

    void Log(int level, const std::string& message)
    {
        if (g_log) g_log(level, message.c_str());
    }

    std::string ToUtf8(const char16_t* s)
    {
        std::string out;
        for (; s && *s; ++s)
        {
            uint32_t c = *s;
            if (c >= 0xD800 && c < 0xDC00 && s[1] >= 0xDC00 && s[1] < 0xE000) c = 0x10000 + ((c - 0xD800) << 10) + (*++s - 0xDC00);
            if (c < 0x80) out += (char)c;
            else if (c < 0x800) { out += (char)(0xC0 | c >> 6); out += (char)(0x80 | (c & 0x3F)); }
            else if (c < 0x10000) { out += (char)(0xE0 | c >> 12); out += (char)(0x80 | (c >> 6 & 0x3F)); out += (char)(0x80 | (c & 0x3F)); }
            else { out += (char)(0xF0 | c >> 18); out += (char)(0x80 | (c >> 12 & 0x3F)); out += (char)(0x80 | (c >> 6 & 0x3F)); out += (char)(0x80 | (c & 0x3F)); }
        }
        return out;
    }

    struct Model
    {
        std::vector<std::string> classes;
        int width = 256, height = 256;
        bool half = false;

        double Reference(size_t k) const { return classes.size() == 1 ? 1.0 : (double)k / (classes.size() - 1); }
        float Round(double score) const
        {
            // Half precision keeps 11 significant bits.
            if (!half || score == 0) return (float)score;
            int e; double m = std::frexp(score, &e);
            return (float)std::ldexp(std::round(m * 2048) / 2048, e);
        }
    };

    bool IsCpu(const std::string& device)
    {
        std::string d;
        for (char c : device) d += (char)std::tolower((unsigned char)c);
        return d.empty() || d == "cpu" || d.rfind("cpu:", 0) == 0;
    }

    Model* LoadModel(const char* kind, const std::string& path, int numClasses, const char* device, bool half)
    {
        std::string dev = device ? device : "";
        if (!IsCpu(dev))
        {
            Log(3, std::string(kind) + ": device '" + dev + "' is not available, only the CPU is present.");
            return nullptr;
        }
        std::ifstream file(path);
        if (!file)
        {
            Log(3, std::string(kind) + ": cannot open model file " + path);
            return nullptr;
        }
        auto model = new Model();
        model->half = half;
        for (std::string line; std::getline(file, line);)
        {
            while (!line.empty() && std::isspace((unsigned char)line.back())) line.pop_back();
            if (line.empty()) continue;
            std::istringstream words(line);
            std::string word;
            words >> word;
            if (word == "size" && (words >> model->width >> model->height)) continue;
            model->classes.push_back(line);
        }
        if ((int)model->classes.size() != numClasses || model->width <= 0 || model->height <= 0)
        {
            Log(3, std::string(kind) + ": model " + path + " has " + std::to_string(model->classes.size()) + " classes, " + std::to_string(numClasses) + " expected.");
            delete model;
            return nullptr;
        }
        Log(2, std::string(kind) + ": loaded " + path + " (" + std::to_string(numClasses) + " classes, " + std::to_string(model->width) + "x" + std::to_string(model->height) + ", " + (dev.empty() ? "CPU" : dev) + ")");
        return model;
    }

    // Reads element i of an image whose elements are elemSize bytes wide, normalised to [0, 1].
    double Element(const uint8_t* data, size_t i, int elemSize)
    {
        switch (elemSize)
        {
        case 1: return data[i] / 255.0;
        case 2: return ((const uint16_t*)data)[i] / 65535.0;
        case 4: return std::fmin(1.0, std::fmax(0.0, ((const float*)data)[i]));
        case 8: return std::fmin(1.0, std::fmax(0.0, ((const double*)data)[i]));
        default: return 0;
        }
    }

    // Grey value of pixel p of one image: 3-channel images are planar (one plane per channel), others interleaved.
    double Grey(const uint8_t* image, size_t p, size_t pixels, int channels, int elemSize)
    {
        double sum = 0;
        for (int ch = 0; ch < channels; ch++)
            sum += Element(image, channels == 3 ? ch * pixels + p : p * channels + ch, elemSize);
        return channels > 0 ? sum / channels : 0;
    }

    struct ClassificationOutput { int count, classes; std::vector<float> scores; };
    struct SegmentationOutput { int count, classes; std::vector<std::vector<uint8_t>> maps; };
}

extern "C" void Logger_SetLogger(LogCallback callback) { g_log = callback; }

// ---- CUDA: no CUDA device is present in this stand-in.
const int CudaErrorNoDevice = 100; // cudaErrorNoDevice

extern "C" bool CudaUtils_CheckDriverCompatibility() { return false; }

// Returns 0 when CUDA is usable, 1 when it is not; errorNo then holds the CUDA error number.
extern "C" int CudaUtils_GetCudaStatus(int* errorNo)
{
    if (errorNo) *errorNo = CudaErrorNoDevice;
    return 1;
}

extern "C" void CudaUtils_ResetPeakMemoryStats(const char* device)
{
    if (device && !IsCpu(device)) Log(3, std::string("ResetPeakMemoryStats: no CUDA device ") + device);
}

extern "C" int64_t CudaUtils_MaxMemoryAllocated(const char*) { return 0; }
extern "C" int64_t CudaUtils_MaxMemoryReserved(const char*) { return 0; }
extern "C" int CudaUtils_GetDeviceCount() { return 0; }

#pragma pack(push, 1)
struct DeviceProperty { char name[256]; uint8_t uuid[16]; int32_t major; int32_t minor; };
#pragma pack(pop)

extern "C" int32_t CudaUtils_GetDeviceProp(DeviceProperty* prop, int index)
{
    return prop && index >= 0 && index < CudaUtils_GetDeviceCount();
}

// ---- OpenVINO devices: the CPU only.
static const char* const OpenVinoDevices[] = { "CPU" };

extern "C" int OpenVinoImagePredictor_GetAvailableDeviceNum() { return (int)(sizeof(OpenVinoDevices) / sizeof(OpenVinoDevices[0])); }

extern "C" void OpenVinoImagePredictor_GetAvailableDeviceName(int index, char* name, int len)
{
    if (!name || len <= 0) return;
    std::snprintf(name, len, "%s", index >= 0 && index < OpenVinoImagePredictor_GetAvailableDeviceNum() ? OpenVinoDevices[index] : "");
}

// ---- Loading.
extern "C" void* OpenVinoImageClassifier_Load(const char* model, const char16_t* weights, int numClasses, const char* device)
{
    return LoadModel("OpenVinoImageClassifier", model ? model : ToUtf8(weights), numClasses, device, false);
}

extern "C" void* OpenVinoImageSegmenter_Load(const char* model, const char16_t* weights, int numClasses, const char* device)
{
    return LoadModel("OpenVinoImageSegmenter", model ? model : ToUtf8(weights), numClasses, device, false);
}

extern "C" void* LibTorchImageClassifier_Load(const char16_t* model, int32_t half, int numClasses, const char* device)
{
    return LoadModel("LibTorchImageClassifier", ToUtf8(model), numClasses, device, half != 0);
}

extern "C" void* LibTorchImageSegmenter_Load(const char16_t* model, int32_t half, int numClasses, const char* device)
{
    return LoadModel("LibTorchImageSegmenter", ToUtf8(model), numClasses, device, half != 0);
}

extern "C" int OpenVinoImageClassifier_GetDefaultImageWidth(void* h) { return h ? ((Model*)h)->width : 0; }
extern "C" int OpenVinoImageClassifier_GetDefaultImageHeight(void* h) { return h ? ((Model*)h)->height : 0; }
extern "C" int OpenVinoImageSegmenter_GetDefaultImageWidth(void* h) { return h ? ((Model*)h)->width : 0; }
extern "C" int OpenVinoImageSegmenter_GetDefaultImageHeight(void* h) { return h ? ((Model*)h)->height : 0; }

// ---- Classification.
extern "C" void* ImageClassifier_Predict(void* h, void* data, int width, int height, int channels, int bitDepth, int count)
{
    auto model = (Model*)h;
    if (!model || !data || width <= 0 || height <= 0 || channels <= 0 || count <= 0) return nullptr;
    int elemSize = bitDepth / 8, classes = (int)model->classes.size();
    size_t pixels = (size_t)width * height, imageBytes = pixels * channels * elemSize;
    auto output = new ClassificationOutput{ count, classes, std::vector<float>((size_t)count * classes) };
    for (int i = 0; i < count; i++)
    {
        std::vector<double> sums(classes);
        auto image = (const uint8_t*)data + i * imageBytes;
        for (size_t p = 0; p < pixels; p++)
        {
            double v = Grey(image, p, pixels, channels, elemSize);
            for (int k = 0; k < classes; k++) sums[k] += 1 - std::fabs(v - model->Reference(k));
        }
        double total = 0;
        for (double& s : sums) total += (s /= pixels);
        for (int k = 0; k < classes; k++)
            output->scores[(size_t)i * classes + k] = model->Round(classes > 1 && total > 0 ? sums[k] / total : sums[k]);
    }
    Log(1, "ImageClassifier_Predict: " + std::to_string(count) + " images of " + std::to_string(width) + "x" + std::to_string(height));
    return output;
}

extern "C" float ImageClassificationOutput_Score(void* out, int image, int cls)
{
    auto output = (ClassificationOutput*)out;
    if (!output || image < 0 || image >= output->count || cls < 0 || cls >= output->classes) return NAN;
    return output->scores[(size_t)image * output->classes + cls];
}

extern "C" void ImageClassificationOutput_Release(void* out) { delete (ClassificationOutput*)out; }
extern "C" void ImageClassifier_Release(void* h) { delete (Model*)h; }

// ---- Segmentation.
extern "C" void* ImageSegmenter_Predict(void* h, void* data, int elemSize, int rows, int cols, int channels, int batch)
{
    auto model = (Model*)h;
    if (!model || !data || rows <= 0 || cols <= 0 || channels <= 0 || batch <= 0 || (elemSize != 1 && elemSize != 2 && elemSize != 4 && elemSize != 8)) return nullptr;
    int classes = (int)model->classes.size();
    size_t pixels = (size_t)rows * cols, imageBytes = pixels * channels * elemSize;
    auto output = new SegmentationOutput{ batch, classes, {} };
    for (int i = 0; i < batch; i++)
    {
        auto image = (const uint8_t*)data + i * imageBytes;
        for (int k = 0; k < classes; k++)
        {
            std::vector<uint8_t> map(pixels * elemSize);
            for (size_t p = 0; p < pixels; p++)
            {
                double s = model->Round(1 - std::fabs(Grey(image, p, pixels, channels, elemSize) - model->Reference(k)));
                switch (elemSize)
                {
                case 1: map[p] = (uint8_t)std::lround(s * 255); break;
                case 2: ((uint16_t*)map.data())[p] = (uint16_t)std::lround(s * 65535); break;
                case 4: ((float*)map.data())[p] = (float)s; break;
                default: ((double*)map.data())[p] = s; break;
                }
            }
            output->maps.push_back(std::move(map));
        }
    }
    Log(1, "ImageSegmenter_Predict: " + std::to_string(batch) + " images of " + std::to_string(cols) + "x" + std::to_string(rows));
    return output;
}

extern "C" void* ImageSegmentationOutput_ScoreMap(void* out, int image, int cls)
{
    auto output = (SegmentationOutput*)out;
    if (!output || image < 0 || image >= output->count || cls < 0 || cls >= output->classes) return nullptr;
    return output->maps[(size_t)image * output->classes + cls].data();
}

extern "C" void ImageSegmentationOutput_Release(void* out) { delete (SegmentationOutput*)out; }
extern "C" void ImageSegmenter_Release(void* h) { delete (Model*)h; }
