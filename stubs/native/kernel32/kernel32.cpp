// Stand-in for kernel32.dll (Windows): the functions the code imports, on Linux.
//   RegisterApplicationRestart / UnregisterApplicationRestart (017 AppRelaunchHelper): keep, check and drop the
//   restart registration of this process, answering with the HRESULTs Windows gives.
#include <cstdint>
#include <mutex>
#include <string>

namespace
{
    const uint32_t S_OK_ = 0;
    const uint32_t E_INVALIDARG_ = 0x80070057;
    const size_t RESTART_MAX_CMD_LINE = 1024;
    const int32_t RESTART_FLAGS_MASK = 0x0F; // RESTART_NO_CRASH | RESTART_NO_HANG | RESTART_NO_PATCH | RESTART_NO_REBOOT

    std::mutex g_restartLock;
    bool g_restartRegistered = false;
    std::u16string g_restartCommandLine;
    int32_t g_restartFlags = 0;
}

// HRESULT RegisterApplicationRestart(PCWSTR pwzCommandLine, DWORD dwFlags)
extern "C" uint32_t RegisterApplicationRestart(const char16_t* pwzCommandLine, int32_t dwFlags)
{
    std::u16string commandLine = pwzCommandLine ? pwzCommandLine : u"";
    if (commandLine.size() > RESTART_MAX_CMD_LINE || (dwFlags & ~RESTART_FLAGS_MASK) != 0)
    {
        return E_INVALIDARG_;
    }
    std::lock_guard<std::mutex> lock(g_restartLock);
    g_restartRegistered = true;
    g_restartCommandLine = commandLine;
    g_restartFlags = dwFlags;
    return S_OK_;
}

// HRESULT UnregisterApplicationRestart(void)
extern "C" int32_t UnregisterApplicationRestart()
{
    std::lock_guard<std::mutex> lock(g_restartLock);
    g_restartRegistered = false;
    g_restartCommandLine.clear();
    g_restartFlags = 0;
    return static_cast<int32_t>(S_OK_);
}
