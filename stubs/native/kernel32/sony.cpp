// Stand-in for Windows' kernel32.dll GetLastError, as imported by 014's SonyImagingDeviceManager:
// the stand-ins (setupapi) leave their Win32 error code in errno, the thread's last error here.
#include <cerrno>
#include <cstdint>

extern "C" __attribute__((visibility("default"))) uint32_t GetLastError() { return (uint32_t)errno; }
