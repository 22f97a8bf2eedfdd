/*
 * Runs a Python service script as a child process and exchanges data with it through named
 * memory-mapped files. Each file holds a list of byte blocks. The constructor builds a
 * per-instance service name and resolves paths. Startup creates and fills the initial-parameter
 * and status mappings, launches the script through cmd.exe, and waits until the status mapping
 * reads "start_success". Process writes PNG-encoded images to a fresh input mapping, writes
 * "process" to the status mapping, waits for "start_success" again and reads the output mapping.
 * Dispose kills the process tree and frees the mappings.
 */
using Belsarel.VI.Core.Data;
using Belsarel.VI.Core.Diagnosis.Vram;
using Belsarel.VI.Core.Logging;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.IO.MemoryMappedFiles;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading;

namespace Belsarel.VI.Core.Engine.Python
{
    /// <summary>
    /// Python 服务
    /// </summary>
    public class PythonService : IDisposable
    {

        /// <summary>
        /// 服务名
        /// </summary>
        public string ServiceName { get; private set; }

        /// <summary>
        /// Python 路径
        /// </summary>
        public string PythonPath { get; set; }

        /// <summary>
        /// 服务插件脚本路径
        /// </summary>
        public string ServicePluginScriptPath { get; set; }

        /// <summary>
        /// 服务脚本路径
        /// </summary>
        public string ServiceScriptPath { get; set; }

        /// <summary>
        /// 工作目录
        /// </summary>
        public string WorkDirectoryPath { get; set; }

        /// <summary>
        /// 进程启动超时时间
        /// <para>单位：ms</para>
        /// </summary>
        public int ProcessTimeout { get; set; } = 1000 * 60;

        /// <summary>
        /// 最大内存映射文件大小
        /// <para>单位：Byte</para>
        /// </summary>
        public int MaxMMFileSize { get; set; } = 1024 * 1024 * 1024;

        /// <summary>
        /// 服务脚本默认路径
        /// </summary>
        public const string DefaultServiceScriptPath = @"belsarel\service\service_process.py";

        /// <summary>
        /// 启动服务 C# 委派调用的入口方法
        /// </summary>
        /// <param name="pythonPath">Python 路径</param>
        /// <param name="servicePluginScriptPath">服务插件脚本路径</param>
        /// <param name="serviceScriptPath">服务脚本路径</param>
        /// <param name="workDirectoryPath">工作目录</param>
        /// <param name="timeout">进程启动超时时间 ms</param>
        /// <param name="maxMMFileSize">最大内存映射文件大小 Byte</param>
        public PythonService(string pythonPath, string servicePluginScriptPath, string serviceScriptPath = null, string workDirectoryPath = null, int? timeout = null, int? maxMMFileSize = null)
        {
            // The name is assigned first because every mapping name is built from it. For example,
            // the first instance in host process 1234 gets "pid_1_ppid_1234", so its status
            // mapping is "pid_1_ppid_1234_Service_Initial_Status_MMFile".
            this.ServiceName = _GetServiceNameRandom;
            this.PythonPath = pythonPath ?? throw new ArgumentNullException("传入的 Python 路径为 null");
            this.ServicePluginScriptPath = servicePluginScriptPath ?? throw new ArgumentNullException("服务插件脚本路径为 null，但未指明服务插件脚本 python 文件");
            // Without an explicit service script, PythonPath is treated as the Python root
            // directory and the default script is resolved under it. For example, "D:\py" gives
            // "D:\py\belsarel\service\service_process.py".
            this.ServiceScriptPath = serviceScriptPath ?? Path.Combine(PythonPath, DefaultServiceScriptPath);
            this.WorkDirectoryPath = workDirectoryPath;
            // Null arguments fall back to the private constants, 60000 ms and 1 GiB. Values that
            // are passed are not range-checked.
            this.ProcessTimeout = timeout ?? _ProcessTimeout;
            this.MaxMMFileSize = maxMMFileSize ?? _MaxMMFileSize;
            // All three paths become absolute against the current directory at construction, so
            // later changes to the working directory do not change which files are used.
            _SetPath();
        }

        /// <summary>
        /// Fallback for a null timeout: 60 seconds. The same value bounds startup and each wait
        /// inside Process.
        /// </summary>
        private const int _ProcessTimeout = 1000 * 60;

        /// <summary>
        /// Fallback capacity, 1 GiB, for every mapping this class creates; data written to one
        /// mapping must fit within it.
        /// </summary>
        private const int _MaxMMFileSize = 1024 * 1024 * 1024;

        /// <summary>
        /// 启动指定 Python 路径中的 python 文件
        /// <para>e.g. pythonPath"D:\xxx\xxx\python.exe"，arguments="-u /abc/abc/abc.py"</para>
        /// </summary>
        /// <param name="pythonPath">指定的 Python 路径</param>
        /// <param name="arguments">参数</param>
        /// <param name="workDirectoryPath">工作目录，可省略</param>
        /// <param name="waitForExitFlag">是否一直等待进程结束</param>
        /// <returns>返回启动的 python 进程对象</returns>
        public static Process StartPythonProcess(string pythonPath, string arguments, string workDirectoryPath = null, bool waitForExitFlag = false)
        {
            if (pythonPath == null)
            {
                throw new ArgumentNullException("传入的 Python 路径为 null");
            }
            // The full path is joined with "python.exe" further down, so this argument must name
            // the directory that holds the interpreter, not the executable itself.
            pythonPath = Path.GetFullPath(pythonPath);
            if (arguments == null)
            {
                throw new ArgumentNullException("传入的参数为 null");
            }

            LogManager.Logger.Information($"准备启动 Python 进程：{pythonPath}，{arguments}");

            // 这几个操作必须要独立的进程来做，若依靠 python 主进程会出现超时现象
            var fileName = @"cmd.exe";
            var initialParameters = "";
            var cmdEnter = "\r\n";
            // On Windows, "/C" makes cmd run the assembled text and then end. On other platforms
            // no prefix is added, while the same file name and CRLF separator are kept.
            if (RuntimeInformation.IsOSPlatform(OSPlatform.Windows))
            {
                fileName = "cmd.exe";
                initialParameters = @"/C";
                cmdEnter = "\r\n";
            }
            Process process = null;
            try
            {
                process = new Process
                {
                    StartInfo = new ProcessStartInfo
                    {
                        FileName = fileName,
                        Arguments = "",
                        UseShellExecute = false,
                        RedirectStandardInput = true, //<--Redirect input
                        RedirectStandardOutput = true, //<--Redirect output
                        RedirectStandardError = true,
                        CreateNoWindow = true //<--Don't create a window
                    }
                };
                process.EnableRaisingEvents = true;
                // Stdout lines are logged at Debug level, tagged with the process id; empty lines
                // are skipped.
                process.OutputDataReceived += (s, e) =>
                {
                    if (string.IsNullOrEmpty(e.Data))
                    {
                        return;
                    }
                    LogManager.Logger.Debug($"输出进程 Id {process.Id} {e.Data}");
                };
                process.ErrorDataReceived += (s, e) =>
                {
                    if (string.IsNullOrEmpty(e.Data))
                    {
                        return;
                    }
                    // 屏蔽异常警告，包括：
                    if (e.Data.Contains("ImportWarning"))
                    {
                        return;
                    }
                    if(e.Data.Contains("DeprecationWarning"))
                    {
                        return;
                    }
                    // Any stderr line containing "Warning" is dropped here, so Python warnings
                    // never reach the error log; all other non-empty stderr lines are logged as
                    // errors.
                    if (e.Data.Contains("Warning"))
                    {
                        return;
                    }
                    if (e.Data.Contains("FutureWarning"))
                    {
                        return;
                    }
                    LogManager.Logger.Error($"error 输出进程 Id {process.Id} {e.Data}", null, false);
                };
                process.Exited += (s, e) =>
                {
                    LogManager.Logger.Debug($" 已退出进程 {process.Id}");
                };
                process.StartInfo.Arguments = initialParameters;
                if (workDirectoryPath != null)
                {
                    process.StartInfo.Arguments += @" cd /d " + workDirectoryPath + "" + cmdEnter;
                }
                // Example with workDirectoryPath "D:\w", pythonPath "D:\py" and arguments "a.py":
                // "/C cd /d D:\w", CRLF, " %comspec% /u /d /c D:\py\python.exe -u a.py", CRLF, tab
                // plus "exit", CRLF, and a final tab. "-u" keeps Python unbuffered, so output
                // reaches the handlers line by line.
                process.StartInfo.Arguments += @" %comspec% /u /d /c " + Path.Combine(pythonPath, @"python.exe") + @" -u " + arguments + "" + cmdEnter;
                if (workDirectoryPath != null)
                {
                    process.StartInfo.Arguments += @"	exit" + cmdEnter;

                }
                process.StartInfo.Arguments += @"	";
                LogManager.Logger.Debug("process.StartInfo.Arguments=" + process.StartInfo.Arguments);
                process.Start();
                // The asynchronous reads can only begin after Start; they drain the redirected
                // pipes into the handlers above.
                process.BeginOutputReadLine();
                process.BeginErrorReadLine();
                // By default the running process is returned at once, and the caller owns it,
                // including disposing it.
                if (waitForExitFlag)
                {
                    process.WaitForExit();
                }
            }
            catch (Exception ex)
            {
                LogManager.Logger.Error("打开 Python 进程失败", ex, false);
                if (process != null)
                {
                    // On failure, the process tree is killed (waiting up to 1000 ms) and disposed
                    // before rethrowing, so no handle from a failed start escapes.
                    ProcessExtensions.KillTree(process, 1000);
                    process.Dispose();
                }
                throw;
            }
            return process;
        }

        /// <summary>
        /// 上次服务名后面的标识符
        /// </summary>
        private static uint serviceNameSuffix = 0;

        /// <summary>
        /// 服务名标识符实例锁
        /// </summary>
        private static object serviceNameSuffixLock = new object();

        /// <summary>
        /// 获取一个服务名：见名知意，名字是随机生成的，每实例化一次服务类，生成的服务名都不会重复。
        /// <para>服务名的组成：C#进程Id_实例化服务类的次数_进程Id</para>
        /// </summary>
        private string _GetServiceNameRandom
        {
            get
            {
                // The static counter is shared by all instances, and the lock keeps increments
                // from different threads distinct; on reaching uint.MaxValue it wraps to 0.
                lock (serviceNameSuffixLock)
                {
                    if (serviceNameSuffix >= UInt32.MaxValue)
                    {
                        serviceNameSuffix = 0;
                    }
                    else
                    {
                        serviceNameSuffix++;
                    }
                }

                using (var process = System.Diagnostics.Process.GetCurrentProcess())
                {
                    // The host process id is part of the name, so two host processes running at
                    // once, each with counter 1, still get different names.
                    return $@"pid_{serviceNameSuffix}_ppid_{process.Id.ToString()}";
                }
            }
        }

        /// <summary>
        /// 内存映射文件：启动服务
        /// <para>文件中，放置初始化服务的细节：初始化格式，如：“init，服务名”或者“update，服务名”等</para>
        /// </summary>
        private string _ServiceInitialMMFileName
        {
            get
            {
                // Each mapping name is ServiceName plus a fixed suffix. ServiceName is the only
                // identifier the started script receives on its command line.
                return ServiceName + "_Service_Initial_MMFile";
            }
        }

        /// <summary>
        /// 内存映射文件：启动服务
        /// <para>此文件中，返回服务启动状态，"start_success"：成功启动，"1001"：初始化时异常失败</para>
        /// </summary>
        private string _ServiceInitialStatusMMFileName
        {
            get
            {
                // This mapping is written by both sides. This class writes "Waiting for
                // initialization..." and later "process", then polls until it reads
                // "start_success".
                return ServiceName + "_Service_Initial_Status_MMFile";
            }
        }

        /// <summary>
        /// 输入内存映射文件
        /// </summary>
        private string _ExchangeDataInputMMFileName
        {
            get
            {
                return ServiceName + "_Exchange_Data_Input_MMFile";
            }
        }

        /// <summary>
        /// 输出内存映射文件
        /// </summary>
        private string _ExchangeDataOutputMMFileName
        {
            get
            {
                return ServiceName + "_Exchange_Data_Output_MMFile";
            }
        }

        /// <summary>
        /// .NET 端启动的 Python 进程
        /// </summary>
        private Process _ServiceProcess = null;

        /// <summary>
        /// 初始化的内存映射文件
        /// </summary>
        private MemoryMappedFile _ServiceInitialMMFile = null;

        /// <summary>
        /// 服务状态内存映射文件
        /// </summary>
        private MemoryMappedFile _ServiceInitialStatusMMF = null;

        /// <summary>
        /// 处理锁
        /// </summary>
        private object _Process_Lock = new object();

        /// <summary>
        /// 启动服务：按照名字启动，如果有命名冲突，会抛出异常。
        /// </summary>
        /// <param name="initialParameters">初始化参数</param>
        public void Startup(string initialParameters)
        {
            // Both mappings are created and filled before the process starts, so they already
            // exist when the script runs. CreateNew throws if a mapping with that name already
            // exists.
            _SetInitialMMF(initialParameters);
            _SetOutputMMF();
            // The script arguments are: service script, plugin script, ServiceName and the host
            // process id, separated by spaces.
            _ServiceProcess = StartPythonProcess(PythonPath, $@"{ServiceScriptPath} {ServicePluginScriptPath} {ServiceName} {System.Diagnostics.Process.GetCurrentProcess().Id}", WorkDirectoryPath);
            // Blocks until the status reads "start_success". Throws ApplicationException if the
            // process exits first, or TimeoutException after ProcessTimeout.
            _WaitForServerStartup();
        }

        /// <summary>
        /// 进程安全工作转台机
        /// </summary>
        /// <param name="images">进程执行数据输入</param>
        /// <returns></returns>
        public List<byte[]> Process(IReadOnlyList<IImage> images)
        {
            if (images == null)
            {
                throw new ArgumentNullException("输入的图片列表 images == null");
            }
            lock (_Process_Lock)
            {
                // Requires Startup to have run. This first wait ensures the service is idle,
                // showing "start_success", before a new request is written.
                _WaitForServerStartup();
                // Fresh mappings are created for every call and freed when the using block ends,
                // which lets the same names be created again on the next call.
                using (var _ExchangeDataInputMMFile = MemoryMappedFile.CreateNew(_ExchangeDataInputMMFileName, MaxMMFileSize))
                using (var _ExchangeDataOutputMMFile = MemoryMappedFile.CreateNew(_ExchangeDataOutputMMFileName, MaxMMFileSize))
                {
                    // Each image is encoded as PNG and written as one block in the list layout
                    // used by _WriteMMF.
                    _WriteMMF(_ExchangeDataInputMMFile, images.Select(m => m.ToBytes("png")));
                    // Replacing "start_success" with "process" is the request signal. The next
                    // wait ends only once the status reads "start_success" again, and the output
                    // mapping is read after that.
                    _WriteMMF(_ServiceInitialStatusMMF, "process");
                    _WaitForServerStartup();
                    // Returns null, not an empty list, when the output mapping holds a count of 0.
                    return _ReadMMF(_ExchangeDataOutputMMFile);
                }
            }
        }

        /// <summary>
        /// 实例化后第一个调用设置路径
        /// </summary>
        private void _SetPath()
        {
            this.PythonPath = Path.GetFullPath(this.PythonPath);
            LogManager.Logger.Debug("Python 根目录：" + this.PythonPath);
            this.ServicePluginScriptPath = Path.GetFullPath(this.ServicePluginScriptPath);
            LogManager.Logger.Debug("服务插件名：" + this.ServicePluginScriptPath);
            this.ServiceScriptPath = Path.GetFullPath(this.ServiceScriptPath);
            LogManager.Logger.Debug("服务脚本名：" + this.ServiceScriptPath);
        }

        /// <summary>
        /// 设置内存映射文件：启动服务初始化
        /// <para>这里可以显示设置交换数据文件的路径，如：image.Image.ReadFromMemoryMappedFile(mmfile_name, offset)中的mmfile_name参数</para>
        /// </summary>
        private void _SetInitialMMF(string initialParameters)
        {
            LogManager.Logger.Debug("设置初始化的内存映射文件");
            _ServiceInitialMMFile = MemoryMappedFile.CreateNew(_ServiceInitialMMFileName, MaxMMFileSize);
            _WriteMMF(_ServiceInitialMMFile, initialParameters);
        }

        /// <summary>
        /// 设置内存映射文件：启动状态文件，初始化为：“等待初始化....”
        /// </summary>
        private void _SetOutputMMF()
        {
            LogManager.Logger.Debug("设置输出的内存映射文件");
            _ServiceInitialStatusMMF = MemoryMappedFile.CreateNew(_ServiceInitialStatusMMFileName, MaxMMFileSize);
            _WriteMMF(_ServiceInitialStatusMMF, "Waiting for initialization...");
        }

        /// <summary>
        /// 阻塞服务：一直等待 Python 服务端启动完成
        /// </summary>
        private void _WaitForServerStartup()
        {
            DateTime start = DateTime.Now;
            var endTime = DateTime.Now;
            // Polls until ProcessTimeout milliseconds of wall-clock time have passed since entry.
            while ((endTime - start).TotalMilliseconds < ProcessTimeout)
            {
                // Dereferences _ServiceProcess, so Startup must have set it before any wait.
                if (_ServiceProcess.HasExited)
                {
                    throw new ApplicationException("服务端进程异常结束");
                }

                // Read errors are swallowed so that polling continues until success, process exit
                // or timeout.
                try
                {
                    if ((_ReadMMFString(_ServiceInitialStatusMMF)) == "start_success")
                    {
                        return;
                    }
                }
                catch (Exception)
                {
                }

                // The 1 ms sleep keeps the loop from spinning at full CPU while waiting.
                Thread.Sleep(1);
                endTime = DateTime.Now;
            }
            LogManager.Logger.Error("Python服务端进程超时未能启动。可能原因：Python 运行的环境缺少必要的运行插件。", null, false);
            throw new TimeoutException();
        }

        /// <summary>
        /// 写单个 byte[] 到内存映射文件
        /// </summary>
        /// <param name="mmfile"></param>
        /// <param name="value"></param>
        private void _WriteMMF(MemoryMappedFile mmfile, string value)
        {
            // A null or empty string becomes a single zero-length block (count 1, length 0), so
            // reading it back gives "" rather than null.
            byte[] dataByte = new byte[0];

            // 写字符串不至于空；当为空值时写入长度为 0 的 byte[]
            if (!string.IsNullOrEmpty(value))
            {
                dataByte = System.Text.Encoding.UTF8.GetBytes(value);
            }
            _WriteMMF(mmfile, new List<byte[]> { dataByte});
        }

        /// <summary>
        /// 写 byte[][] 到内存映射文件
        /// </summary>
        /// <param name="mmfile"></param>
        /// <param name="values"></param>
        private void _WriteMMF(MemoryMappedFile mmfile, IEnumerable<byte[]> values)
        {
            // Layout: a 4-byte little-endian count, then for each block a 4-byte length followed
            // by its bytes. For example, the string "ab" gives count 1 at offset 0, length 2 at
            // offset 4, and the bytes at offset 8, 10 bytes in all.
            using (var accessor = mmfile.CreateViewAccessor())
            {
                var offset = 0;

                // 写入的内存映射文件的数据块的个数限制是 Int32，原因是从 python 端写入到 byte[][]
                // 的时候已经限制到了 Int32 的长度，因为 numpy 的 frombuffer 方法是使用一个高维序列
                // 的初始地址加上数据块的元素个数和单个元素的字节字节占用个数确定的序列长度
                if (values == null || !values.Any())
                {
                    // A null or empty list writes only a count of 0, which _ReadMMF turns into
                    // null.
                    int zero = 0;
                    accessor.Write(0, ref zero);
                }
                else
                {
                    //写进去
                    byte[] countValue = BitConverter.GetBytes(values.Count());
                    // Bytes are reversed on big-endian hosts so that the stored count is always
                    // little-endian.
                    if (!BitConverter.IsLittleEndian)
                    {
                        Array.Reverse(countValue); // BigEndian 频率比较低
                    }
                    accessor.WriteArray(0, countValue, 0, countValue.Length);

                    //写值
                    offset += System.Runtime.InteropServices.Marshal.SizeOf(values.Count());
                    foreach (var v in values)
                    {
                        byte[] vLength = BitConverter.GetBytes(v.Length);
                        if (!BitConverter.IsLittleEndian)
                        {
                            Array.Reverse(vLength); // BigEndian 频率比较低
                        }
                        accessor.WriteArray(offset, vLength, 0, vLength.Length);

                        // Marshal.SizeOf of an int is 4, so each length prefix advances the offset
                        // by 4 bytes.
                        offset += System.Runtime.InteropServices.Marshal.SizeOf(v.Length);

                        // Zero-length blocks get only their length prefix, and the offset does not
                        // move past any data.
                        if (v.Length != 0)
                        {
                            accessor.WriteArray(offset, v, 0, v.Length);

                            offset += v.Length;
                        }
                    }
                }
                // Flushes the view so the written bytes are pushed into the mapping before the
                // accessor is disposed.
                accessor.Flush();
            }
        }

        /// <summary>
        /// 读从内存映射文件返回的值
        /// </summary>
        /// <param name="mmfile"></param>
        /// <returns></returns>
        private List<byte[]> _ReadMMF(MemoryMappedFile mmfile)
        {
            using (var accessor = mmfile.CreateViewAccessor())
            {
                var offset = 0;
                // 读内存映射文件的数据块的个数，Int32 格式的
                int readCount = 0;
                // The block count is read from offset 0 as a 4-byte int.
                accessor.Read(0, out readCount);

                if (readCount == 0)
                {
                    // A count of 0 yields null; _ReadMMFString passes this on as null, which never
                    // equals "start_success".
                    return null;
                }

                // 读内存映射文件的数据块
                offset += System.Runtime.InteropServices.Marshal.SizeOf(readCount);
                var listResult = new List<byte[]>();
                for (int i = 0; i < readCount; i++)
                {
                    var length = 0;
                    accessor.Read(offset, out length);
                    // The offset advances past the 4-byte length prefix. A zero length adds an
                    // empty array, so the result keeps the same block positions as were written.
                    offset += System.Runtime.InteropServices.Marshal.SizeOf(length);
                    if (length == 0)
                    {
                        listResult.Add(new byte[0]);
                    }
                    else
                    {
                        var value = new byte[length];
                        accessor.ReadArray(offset, value, 0, value.Length);
                        listResult.Add(value);
                        offset += value.Length;
                    }
                }
                return listResult;
            }
        }

        /// <summary>
        /// 读服务状态文件
        /// </summary>
        /// <param name="mmfile"></param>
        /// <returns></returns>
        private string _ReadMMFString(MemoryMappedFile mmfile)
        {
            var list = _ReadMMF(mmfile);
            if (list == null)
            {
                return null;
            }
            // Only the first block is decoded as UTF-8; any further blocks are ignored.
            return System.Text.Encoding.UTF8.GetString(list[0], 0, list[0].Length);
        }

        private GpuProcessMemory _VramUsage = null;

        /// <summary>
        /// 获取 GPU 信息
        /// </summary>
        /// <returns></returns>
        public VramUsage GetVramUsage()
        {
            // The lookup is made lazily and retried on each call until it succeeds; the resulting
            // GpuProcessMemory is then cached until Dispose.
            if (_VramUsage == null && this._ServiceProcess != null)
            {
                var pid = _GetCOM_Or_venv_PID();
                if (pid != null)
                {
                    _VramUsage = new GpuProcessMemory(pid.Value);
                }
            }
            if (_VramUsage == null)
            {
                // Before Startup, or while the process id cannot be found, an empty VramUsage is
                // returned.
                return new VramUsage();
            }
            else
            {
                return _VramUsage.GetValue();
            }
        }

        /// <summary>
        /// 获取 Python 服务的进程 PId
        /// </summary>
        /// <returns>返回服务的 Pid</returns>
        private int? _GetCOM_Or_venv_PID()
        {
            try
            {
                var counter = new PerformanceCounterCategory("Process");
                //显示名称 Name Process
                foreach (var p in counter.GetInstanceNames().Where(m => m.StartsWith("python")).SelectMany(m => counter.GetCounters(m)).Where(m => m.CounterName == "ID Process").ToArray())
                {
                    // Looks for the performance-counter instance whose "ID Process" value equals
                    // the id of _ServiceProcess.
                    if (p.RawValue == _ServiceProcess.Id)
                    {
                        var name = p.InstanceName;
                        var pindex = 0;
                        //切#
                        if (name.Contains("#"))
                        {
                            // Instance names like "python#2" are split into the process name
                            // "python" and index 2, which selects GetProcessesByName("python")[2].
                            // A name without "#" uses index 0.
                            var sLong = name.Split('#');
                            name = sLong[0];
                            pindex = int.Parse(sLong[1]);
                        }
                        return System.Diagnostics.Process.GetProcessesByName(name)[pindex]?.Id;
                    }
                }
            }
            catch(Exception ex)
            {
                // Errors are logged and null is returned, so GetVramUsage returns an empty result
                // and tries again on its next call.
                LogManager.Logger.Error("获取 GPU 使用率出错", ex, false);
            }
            return null;
        }

        public void Dispose()
        {
            Dispose(true);
            // Finalization is suppressed because all cleanup has already run in Dispose(true).
            GC.SuppressFinalize(this);
        }

        private bool _IsDisposed = false;
        protected virtual void Dispose(bool disposing)
        {
            // The flag makes repeated Dispose calls no-ops.
            if (!_IsDisposed)
            {
                if (disposing)
                {
                    try
                    {
                        // Killing the tree, waiting up to 1000 ms, ends the cmd.exe wrapper
                        // together with the Python processes it started. Failures are logged, so
                        // the mappings below are still released.
                        _ServiceProcess?.KillTree(1000);
                        _ServiceProcess?.Dispose();
                    }
                    catch (Exception ex)
                    {
                        LogManager.Logger.Error("结束服务端进程", ex, false);
                    }
                    // Disposing these handles releases the named mappings; the fields are set to
                    // null so nothing refers to them afterwards.
                    _ServiceInitialMMFile?.Dispose();
                    _ServiceInitialMMFile = null;
                    _ServiceInitialStatusMMF?.Dispose();
                    _ServiceInitialStatusMMF = null;
                    _VramUsage?.Dispose();
                    _VramUsage = null;
                }
                _IsDisposed = true;
            }
        }
    }
}
