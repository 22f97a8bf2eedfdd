// Stand-in for Belsarel.VI.Core.Imaging.Basler.Native, 006's bridge to the Basler pylon camera SDK:
// the exports its DllImports declare (manager, device, grabbed image, Logger_SetLogger), from ../camera_bridge.hpp.
// Log levels as in 006's LoggerBridge: Verbose 0, Debug 1, Information 2, Error 3.
#define CAMERA_VENDOR "Basler"
#define LOG_INFORMATION 2
#define LOG_ERROR 3
#include "../camera_bridge.hpp"
