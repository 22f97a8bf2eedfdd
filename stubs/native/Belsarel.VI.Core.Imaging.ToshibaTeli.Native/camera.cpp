// Stand-in for Belsarel.VI.Core.Imaging.ToshibaTeli.Native, 015's bridge to the Toshiba Teli camera SDK:
// the exports its DllImports declare (manager, device, grabbed image, Logger_SetLogger), from ../camera_bridge.hpp.
// Log levels as in 015's LoggerBridge: Verbose 0, Debug 1, Information 2, Error 3.
#define CAMERA_VENDOR "ToshibaTeli"
#define LOG_INFORMATION 2
#define LOG_ERROR 3
#include "../camera_bridge.hpp"

extern "C" uint64_t GrabbedImage_GetBufferSize(GrabbedImage* image) { return image->buffer.size(); }
