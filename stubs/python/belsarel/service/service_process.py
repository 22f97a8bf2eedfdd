"""Stand-in for the Python inference service that Belsarel.VI.Core.Engine.Python.PythonService (005) starts as
    python.exe -u <python dir>\\belsarel\\service\\service_process.py <plugin script> <service name> <parent pid>
(Windows only: it talks to the C# side through named shared memory). Every block map holds an Int32 LE block count,
then per block an Int32 LE length and the bytes:
    <service name>_Service_Initial_MMFile         one block, the init JSON (UTF-8)
    <service name>_Service_Initial_Status_MMFile  one block, "Waiting for initialization..." -> "start_success" <-> "process"
    <service name>_Exchange_Data_Input_MMFile     one PNG block per image (made anew by C# for every call)
    <service name>_Exchange_Data_Output_MMFile    one result block per input block, written here
The plugin module gives initialize(params: dict) and process(images: list of PNG bytes) -> list of bytes.
The service ends when the parent process has ended; a plugin error ends it too (C# then reports the exit)."""
import importlib.util
import json
import mmap
import struct
import sys
import time


def _map(name, size):
    # Opens the map C# created under this name; a view of the first `size` bytes is enough.
    return mmap.mmap(-1, size, tagname=name)


def read_blocks(name):
    with _map(name, 4) as view:
        count, = struct.unpack('<i', view[:4])
    offset, spans = 4, []
    for _ in range(count):
        with _map(name, offset + 4) as view:
            size, = struct.unpack('<i', view[offset:offset + 4])
        spans.append((offset + 4, size))
        offset += 4 + size
    with _map(name, offset) as view:
        return [view[start:start + size] for start, size in spans]


def write_blocks(name, blocks):
    data = struct.pack('<i', len(blocks)) + b''.join(struct.pack('<i', len(block)) + block for block in blocks)
    with _map(name, len(data)) as view:
        view[:] = data


def read_status(name):
    try:
        blocks = read_blocks(name)
        return blocks[0].decode('utf-8', 'replace') if blocks else None
    except (OSError, ValueError, struct.error):
        return None  # read while C# rewrites the map: the next poll tries again


def parent_alive(pid):
    import ctypes
    kernel32 = ctypes.windll.kernel32
    handle = kernel32.OpenProcess(0x1000, False, pid)  # PROCESS_QUERY_LIMITED_INFORMATION
    if not handle:
        return False
    code = ctypes.c_ulong()
    ok = kernel32.GetExitCodeProcess(handle, ctypes.byref(code))
    kernel32.CloseHandle(handle)
    return bool(ok) and code.value == 259  # STILL_ACTIVE


def main(plugin_path, service_name, parent_pid):
    spec = importlib.util.spec_from_file_location('service_plugin', plugin_path)
    plugin = importlib.util.module_from_spec(spec)
    spec.loader.exec_module(plugin)
    status = service_name + '_Service_Initial_Status_MMFile'
    init = read_blocks(service_name + '_Service_Initial_MMFile')
    plugin.initialize(json.loads(init[0].decode('utf-8') if init and init[0] else '{}'))
    print('service %s started with plugin %s' % (service_name, plugin_path))
    write_blocks(status, [b'start_success'])
    checked = time.monotonic()
    while True:
        if read_status(status) == 'process':
            outputs = plugin.process(read_blocks(service_name + '_Exchange_Data_Input_MMFile'))
            write_blocks(service_name + '_Exchange_Data_Output_MMFile', outputs)
            write_blocks(status, [b'start_success'])  # only after the output map is filled
        elif time.monotonic() - checked > 1:
            if not parent_alive(parent_pid):
                return
            checked = time.monotonic()
        else:
            time.sleep(0.001)


if __name__ == '__main__':
    main(sys.argv[1], sys.argv[2], int(sys.argv[3]))
