// Stand-in for Windows' setupapi.dll as imported by 014's SonyImagingDeviceManager:
// SetupDiGetClassDevs, SetupDiEnumDeviceInfo and SetupDiDestroyDeviceInfoList over the stand-in's
// USB devices (the two Sony cameras of the Sony bridge stand-in and a hub). A device set holds the
// devices of the given setup class (all classes with DIGCF_ALLCLASSES). Errors are left in errno,
// which .NET reads as the last error and the kernel32 stand-in's GetLastError returns.
#include <cerrno>
#include <cstdint>
#include <cstring>
#include <vector>

#define EXPORT extern "C" __attribute__((visibility("default")))
struct Guid { uint32_t a; uint16_t b, c; uint8_t d[8]; };
struct DeviceInfoData { uint32_t cbSize; Guid classGuid; uint32_t devInst; uintptr_t reserved; };
struct Device { Guid classGuid; uint32_t devInst; bool present; };

static const Guid kSonyCamera = { 0xe4eadbfa, 0x69c3, 0x4b91, { 0x8f, 0xb5, 0x10, 0xa7, 0xac, 0xdb, 0x5f, 0x28 } };
static const Guid kUsbHub = { 0x36fc9e60, 0xc465, 0x11cf, { 0x80, 0x56, 0x44, 0x45, 0x53, 0x54, 0x00, 0x00 } };
static const Device kDevices[] = { { kUsbHub, 1, true }, { kSonyCamera, 2, true }, { kSonyCamera, 3, true } };
static const uint32_t DIGCF_PRESENT = 2, DIGCF_ALLCLASSES = 4;
static const int ERROR_INVALID_PARAMETER = 87, ERROR_NO_MORE_ITEMS = 259, ERROR_INVALID_HANDLE = 6, ERROR_INVALID_USER_BUFFER = 1784;

EXPORT intptr_t SetupDiGetClassDevs(const Guid* classGuid, const void* enumerator, void* hwndParent, uint32_t flags)
{
    if (!classGuid && !(flags & DIGCF_ALLCLASSES)) { errno = ERROR_INVALID_PARAMETER; return -1; }
    auto* set = new std::vector<Device>();
    for (const Device& d : kDevices)
        if ((flags & DIGCF_ALLCLASSES || !memcmp(&d.classGuid, classGuid, sizeof(Guid))) && (d.present || !(flags & DIGCF_PRESENT)))
            set->push_back(d);
    return (intptr_t)set;
}
EXPORT int SetupDiEnumDeviceInfo(intptr_t deviceInfoSet, uint32_t memberIndex, DeviceInfoData* data)
{
    auto* set = (std::vector<Device>*)deviceInfoSet;
    if (!set || deviceInfoSet == -1) { errno = ERROR_INVALID_HANDLE; return 0; }
    if (!data || data->cbSize != sizeof(DeviceInfoData)) { errno = ERROR_INVALID_USER_BUFFER; return 0; }
    if (memberIndex >= set->size()) { errno = ERROR_NO_MORE_ITEMS; return 0; }
    data->classGuid = (*set)[memberIndex].classGuid;
    data->devInst = (*set)[memberIndex].devInst;
    return 1;
}
EXPORT int SetupDiDestroyDeviceInfoList(intptr_t deviceInfoSet)
{
    if (!deviceInfoSet || deviceInfoSet == -1) { errno = ERROR_INVALID_HANDLE; return 0; }
    delete (std::vector<Device>*)deviceInfoSet;
    return 1;
}
