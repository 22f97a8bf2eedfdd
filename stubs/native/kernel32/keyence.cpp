// Stand-in for kernel32.dll (Windows): RtlMoveMemory, which 011's KeyenceImagingDevice imports to copy a frame
// (declared there with a 32-bit length).
#include <cstdint>
#include <cstring>

extern "C" void RtlMoveMemory(void* destination, const void* source, uint32_t length)
{
    std::memmove(destination, source, length);
}
