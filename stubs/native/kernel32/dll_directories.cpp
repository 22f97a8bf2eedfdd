// Stand-in for kernel32.dll (Windows): the DLL search-path functions 004's DllDirectoryInitializer declares.
//   SetDefaultDllDirectories: keeps the LOAD_LIBRARY_SEARCH_* flags; other bits or none fail with EINVAL.
//   AddDllDirectory: adds an existing directory to the list and returns its cookie; a path that is not an
//   existing directory fails with ENOENT and returns NULL. (.NET reads errno as the last error on Linux.)
#include <cerrno>
#include <cstdint>
#include <list>
#include <mutex>
#include <string>
#include <sys/stat.h>

namespace
{
    const uint32_t LOAD_LIBRARY_SEARCH_MASK = 0x1E00; // APPLICATION_DIR | USER_DIRS | SYSTEM32 | DEFAULT_DIRS
    std::mutex g_dirLock;
    uint32_t g_defaultDirectories = 0x1000; // LOAD_LIBRARY_SEARCH_DEFAULT_DIRS
    std::list<std::string> g_userDirectories;
}

// BOOL SetDefaultDllDirectories(DWORD DirectoryFlags)
extern "C" int32_t SetDefaultDllDirectories(uint32_t directoryFlags)
{
    if (directoryFlags == 0 || (directoryFlags & ~LOAD_LIBRARY_SEARCH_MASK) != 0)
    {
        errno = EINVAL;
        return 0;
    }
    std::lock_guard<std::mutex> lock(g_dirLock);
    g_defaultDirectories = directoryFlags;
    return 1;
}

// DLL_DIRECTORY_COOKIE AddDllDirectory(PCWSTR NewDirectory)
extern "C" void* AddDllDirectory(const char16_t* newDirectory)
{
    std::string path;
    for (const char16_t* c = newDirectory; c && *c; ++c)
    {
        if (*c < 0x80) path += (char)*c;
        else if (*c < 0x800) { path += (char)(0xC0 | *c >> 6); path += (char)(0x80 | (*c & 0x3F)); }
        else { path += (char)(0xE0 | *c >> 12); path += (char)(0x80 | (*c >> 6 & 0x3F)); path += (char)(0x80 | (*c & 0x3F)); }
    }
    struct stat info;
    if (path.empty() || path[0] != '/' || stat(path.c_str(), &info) != 0 || !S_ISDIR(info.st_mode))
    {
        errno = path.empty() || path[0] != '/' ? EINVAL : ENOENT;
        return nullptr;
    }
    std::lock_guard<std::mutex> lock(g_dirLock);
    g_userDirectories.push_back(path);
    return &g_userDirectories.back();
}
