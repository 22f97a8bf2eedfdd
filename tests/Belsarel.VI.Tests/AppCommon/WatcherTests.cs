/*
 * Checks two file-system watchers in a per-test temporary folder. FileEditWatcher must stay silent
 * for a write made right after Start and raise Changed once a write's time lies later.
 * DirectoryWatcher must raise Created and Deleted for a subfolder. Semaphores carry each event
 * from the watcher's thread to the test, which waits with a timeout.
 */
using Belsarel.VI.App.Common;

namespace Belsarel.VI.Tests.AppCommon;

public class WatcherTests : IDisposable
{
    private readonly string _Dir = Directory.CreateTempSubdirectory("vi002-watch").FullName;

    public void Dispose() => Directory.Delete(_Dir, true);

    [Fact]
    public void FileEditWatcherIgnoresWritesInItsFirstSecondsThenRaisesChanged()
    {
        var path = Path.Combine(_Dir, "config.json");
        File.WriteAllText(path, "{}");
        var changed = new SemaphoreSlim(0);
        using var watcher = new FileEditWatcher(path) { Changed = (_, _) => changed.Release() };
        watcher.Start();

        File.WriteAllText(path, "{\"a\":1}");
        // One second without a release shows the early write was ignored.
        Assert.False(changed.Wait(1000));

        // A write whose time lies past the start delay counts as a finished edit.
        File.SetLastWriteTime(path, DateTime.Now.AddSeconds(30));
        // Five seconds gives the watcher room to notice the changed time before the test fails.
        Assert.True(changed.Wait(5000));
    }

    [Fact]
    public void DirectoryWatcherRaisesCreatedAndDeletedForSubfolders()
    {
        var created = new SemaphoreSlim(0);
        var deleted = new SemaphoreSlim(0);
        using var watcher = new DirectoryWatcher(_Dir) { Created = (_, _) => created.Release(), Deleted = (_, _) => deleted.Release() };
        watcher.Start();

        var sub = Directory.CreateDirectory(Path.Combine(_Dir, "task1"));
        Assert.True(created.Wait(5000));
        sub.Delete();
        Assert.True(deleted.Wait(5000));
    }
}
