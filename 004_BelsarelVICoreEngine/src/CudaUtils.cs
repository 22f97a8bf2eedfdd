/*
 * Wraps a native library's CUDA helper entry points behind static methods: driver compatibility,
 * CUDA status, peak GPU memory figures for a device string, and a device list. Each public method
 * forwards to a matching import in NativeMethods. The static constructor calls
 * DllDirectoryInitializer.Initialize before the first of them runs. Device enumeration asks native
 * code for the count, has it fill one pinned buffer per index, copies that into a DeviceProperty
 * and turns it into a CudaProp with a readable name and a dash-separated UUID string.
 */
using System.Runtime.InteropServices;
using System.Text;

#pragma warning disable 1591

namespace Belsarel.VI.Core.Engine
{
    /// <summary>
    /// Holder for one device's name and formatted UUID; both stay null when the native lookup for
    /// that index fails.
    /// </summary>
    public class CudaProp
    {

        private string name;
        private string uuid;

        public string Name { get => name; set => name = value; }
        public string UUID { get => uuid; set => uuid = value; }
    }
    public static class CudaUtils
    {
        /// <summary>
        /// All imports target the same native library; string arguments go out as ANSI char
        /// pointers, and a character with no ANSI mapping throws during marshalling instead of
        /// being best-fit replaced.
        /// </summary>
        private static class NativeMethods
        {
            /// <summary>
            /// Pack = 1 with sequential layout gives a fixed 280-byte block: 256 name bytes, 16
            /// UUID bytes, then two 4-byte ints. This must match what the native GetDeviceProp
            /// writes.
            /// </summary>
            [StructLayout(LayoutKind.Sequential, Pack = 1)]
            public struct DeviceProperty
            {
                [MarshalAs(UnmanagedType.ByValArray, SizeConst = 256)]
                public byte[] NameBytes;
                [MarshalAs(UnmanagedType.ByValArray, SizeConst = 16)]
                public byte[] UuidBytes;
                /// <summary>
                /// Major and Minor are read as part of the layout but are not copied into CudaProp.
                /// </summary>
                public int Major;
                public int Minor;

                /// <summary>
                /// Splits the 16 UUID bytes into groups of 4, 2, 2, 2 and 6, writes each byte as
                /// two uppercase hex digits, and joins the groups after a GPU prefix. Bytes 00 11
                /// 22 … FF give GPU-00112233-4455-6677-8899-AABBCCDDEEFF. The name is decoded as
                /// UTF-8 up to the first zero byte, or over all 256 bytes if there is none.
                /// </summary>
                public CudaProp ToCudaProp()
                {
                    string uuid = string.Join("-", new string[] {
                        "GPU",

                        new string([.. Enumerable.Take(UuidBytes, 4).SelectMany(b => b.ToString("X2"))]),

                        new string([.. Enumerable.Take(Enumerable.Skip(UuidBytes, 4), 2).SelectMany(b => b.ToString("X2"))]),

                        new string([.. Enumerable.Take(Enumerable.Skip(UuidBytes, 6), 2).SelectMany(b => b.ToString("X2"))]),

                        new string([.. Enumerable.Take(Enumerable.Skip(UuidBytes, 8), 2).SelectMany(b => b.ToString("X2"))]),

                        new string([.. Enumerable.Skip(UuidBytes, 10).SelectMany(b => b.ToString("X2"))])
                    });


                    return new CudaProp()
                    {
                        Name = Encoding.UTF8.GetString([.. Enumerable.TakeWhile(NameBytes, b => b != 0x00)]),
                        UUID = uuid
                    };
                }
            }


            /// <summary>
            /// 获取 GPU 兼容性
            /// </summary>
            /// <returns>是否兼容</returns>
            [DllImport("Belsarel.VI.Core.Engine.Native", EntryPoint = "CudaUtils_CheckDriverCompatibility", CharSet = CharSet.Ansi, BestFitMapping = false, ThrowOnUnmappableChar = true)]
            [return: MarshalAs(UnmanagedType.I1)]
            internal static extern bool CheckDriverCompatibility2();

            /// <summary>
            /// 获取 CUDA 的状态
            /// </summary>
            /// <param name="errorNo">如果 CUDA 不可用，CUDA 错误的编号</param>
            /// <returns>CUDA 的状态</returns>
            [DllImport("Belsarel.VI.Core.Engine.Native", EntryPoint = "CudaUtils_GetCudaStatus", CharSet = CharSet.Ansi, BestFitMapping = false, ThrowOnUnmappableChar = true)]
            internal static extern int GetCudaStatus2(out int errorNo);

            /// <summary>
            /// 重置指定 GPU 的显存统计数据
            /// </summary>
            /// <param name="device">设备名称，例如 "cuda:0"</param>
            [DllImport("Belsarel.VI.Core.Engine.Native", EntryPoint = "CudaUtils_ResetPeakMemoryStats", CharSet = CharSet.Ansi, BestFitMapping = false, ThrowOnUnmappableChar = true)]
            internal static extern void ResetPeakMemoryStats2([MarshalAs(UnmanagedType.LPStr)] string device);

            /// <summary>
            /// 获取指定 GPU 的显存占用统计数据
            /// </summary>
            /// <param name="device">设备名称，例如 "cuda:0"</param>
            [DllImport("Belsarel.VI.Core.Engine.Native", EntryPoint = "CudaUtils_MaxMemoryAllocated", CharSet = CharSet.Ansi, BestFitMapping = false, ThrowOnUnmappableChar = true)]
            internal static extern long MaxMemoryAllocated2([MarshalAs(UnmanagedType.LPStr)] string device);

            /// <summary>
            /// 获取指定 GPU 的显存占用统计数据
            /// </summary>
            /// <param name="device">设备名称，例如 "cuda:0"</param>
            [DllImport("Belsarel.VI.Core.Engine.Native", EntryPoint = "CudaUtils_MaxMemoryReserved", CharSet = CharSet.Ansi, BestFitMapping = false, ThrowOnUnmappableChar =true)]
            internal static extern long MaxMemoryReserved2([MarshalAs(UnmanagedType.LPStr)] string device);

            /// <summary>
            /// 获取 CUDA 设备列表 长度
            /// </summary>
            [DllImport("Belsarel.VI.Core.Engine.Native", EntryPoint = "CudaUtils_GetDeviceCount", CharSet = CharSet.Ansi, BestFitMapping = false, ThrowOnUnmappableChar = true)]
            internal static extern int GetDeviceCount();

            /// <summary>
            /// 获取 GPU 信息
            /// </summary>
            /// <param name="cudaProps">指向数组的指针</param>
            /// <param name="index">当前 GPU 索引</param>
            /// <returns>是否获取成功</returns>
            [DllImport("Belsarel.VI.Core.Engine.Native", EntryPoint = "CudaUtils_GetDeviceProp", CharSet = CharSet.Ansi, BestFitMapping = false, ThrowOnUnmappableChar = true)]
            internal static extern bool GetDeviceProp(nint cudaProps, int index);
        }

        /// <summary>
        /// Runs once before any static member of CudaUtils is first used, so the initializer always
        /// precedes the native calls below.
        /// </summary>
        static CudaUtils()
        {
            DllDirectoryInitializer.Initialize();
        }

        /// <summary>
        /// 获取驱动兼容性
        /// </summary>
        /// <returns>驱动兼容性</returns>
        public static bool CheckDriverCompatibility()
        {
            return NativeMethods.CheckDriverCompatibility2();
        }


        /// <summary>
        /// 获取 CUDA 状态
        /// </summary>
        public static CudaStatus GetCudaStatus(out int errorNo)
        {
            errorNo = -1;
            // The native int is cast to CudaStatus without a range check, so a code the enum does
            // not name passes through as an unnamed value; errorNo ends up holding whatever the
            // native call writes.
            return (CudaStatus)NativeMethods.GetCudaStatus2(out errorNo);
        }


        /// <summary>
        /// 重置指定 GPU 的显存统计数据
        /// </summary>
        /// <param name="device">设备名称，例如 "cuda:0"</param>
        public static void ResetPeakMemoryStats(string device)
        {
            NativeMethods.ResetPeakMemoryStats2(device);
        }


        /// <summary>
        /// 获取指定 GPU 的显存占用统计数据
        /// </summary>
        /// <param name="device">设备名称，例如 "cuda:0"</param>
        /// <returns>以字节为单位的显存占用量</returns>
        public static long MaxMemoryAllocated(string device)
        {
            return NativeMethods.MaxMemoryAllocated2(device);
        }


        /// <summary>
        /// 获取指定 GPU 的显存总占用量，包括 PyTorch 为缓存了但是还没被使用的空间
        /// </summary>
        /// <param name="device">设备名称，例如 "cuda:0"</param>
        /// <returns>以字节为单位的显存占用量</returns>
        public static long MaxMemoryReserved(string device)
        {
            return NativeMethods.MaxMemoryReserved2(device);
        }


        /// <summary>
        /// 获取所有 CUDA 设备信息
        /// </summary>
        /// <returns>CUDA 设备信息列表。</returns>
        public static List<CudaProp> GetDevicePropList()
        {
            // A default handle reports IsAllocated as false, so the finally block skips Free when
            // Alloc itself throws.
            GCHandle hdl = default;
            // One pinned byte buffer the size of DeviceProperty is reused for every device;
            // pinning keeps its address fixed while native code writes into it.
            try
            {
                //创建堆分配
                hdl =
                 GCHandle.Alloc(
                     new byte[Marshal.SizeOf<NativeMethods.DeviceProperty>()],
                     GCHandleType.Pinned);

                List<CudaProp> ret = [];
                {
                    // A count of zero or less skips the loop and returns an empty list.
                    int len = NativeMethods.GetDeviceCount();
                    for (int i = 0; i < len; i++)
                    {
                        // Each index is given the same address, overwriting the previous device's
                        // bytes, so each result is copied out before the next call.
                        if (NativeMethods.GetDeviceProp(hdl.AddrOfPinnedObject(), i))
                        {
                            var prop = Marshal.PtrToStructure<NativeMethods.DeviceProperty>(hdl.AddrOfPinnedObject());
                            ret.Add(prop.ToCudaProp());
                        }
                        else
                        {
                            // A failed lookup still adds an empty entry, keeping list positions
                            // equal to device indices.
                            ret.Add(new CudaProp());
                        }
                    }
                }
                return ret;
            }
            finally
            {
                // Unpins and frees the buffer whether the loop finishes or a native call throws.
                if (hdl.IsAllocated) hdl.Free();
            }
        }
    }
}
