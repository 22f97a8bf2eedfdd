/*
 * Tests that MultiMediaTimer raises Elapsed at its interval until stopped, and that an interval of
 * 0 is raised to its minimum period.
 */
using Belsarel.VI.Core.Timer;

namespace Belsarel.VI.Tests.Timer;

public class MultiMediaTimerTests
{
    [Fact]
    public void TicksAtItsIntervalAndStopsAfterStop()
    {
        using var timer = new MultiMediaTimer(20);
        int ticks = 0;
        // Elapsed can fire off the test thread, so the count is updated and read atomically.
        timer.Elapsed += (_, _) => Interlocked.Increment(ref ticks);

        timer.Start();
        Thread.Sleep(300);
        timer.Stop();
        // The pause lets any tick already under way finish before the count is taken.
        Thread.Sleep(50);
        int afterStop = Volatile.Read(ref ticks);
        Thread.Sleep(200);

        // At 20 ms, 300 ms gives about 15 ticks, and the wide range absorbs scheduling jitter.
        Assert.InRange(afterStop, 5, 20);
        Assert.Equal(afterStop, Volatile.Read(ref ticks));
    }

    [Fact]
    public void IntervalBelowTheMinimumIsClamped()
    {
        using var timer = new MultiMediaTimer(0);

        Assert.Equal(timer.MinPeriod, timer.Interval);
        Assert.Equal(1u, timer.Interval);
    }
}
