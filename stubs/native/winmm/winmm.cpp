// Stand-in for the Windows multimedia timer API (winmm.dll) used by 019's MultiMediaTimer:
// exports timeGetDevCaps, timeSetEvent and timeKillEvent. Each periodic event runs on its own
// thread and calls the callback at its interval until it is killed.
#include <atomic>
#include <chrono>
#include <condition_variable>
#include <cstdint>
#include <map>
#include <memory>
#include <mutex>
#include <thread>

typedef void (*TimerCallback)(uint32_t id, uint32_t msg, intptr_t user, intptr_t dw1, intptr_t dw2);

struct TimeCaps { uint32_t PeriodMin; uint32_t PeriodMax; };

struct TimerEvent
{
    std::mutex mutex;
    std::condition_variable wake;
    bool killed = false;
};

static std::mutex s_mutex;
static std::map<uint32_t, std::shared_ptr<TimerEvent>> s_events;
static uint32_t s_nextId = 1;

extern "C" uint32_t timeGetDevCaps(TimeCaps* caps, int size)
{
    if (caps == nullptr || size < (int)sizeof(TimeCaps)) return 97; // TIMERR_NOCANDO
    caps->PeriodMin = 1;
    caps->PeriodMax = 1000000;
    return 0;
}

extern "C" uint32_t timeSetEvent(uint32_t delay, uint32_t resolution, TimerCallback callback, intptr_t user, uint32_t eventType)
{
    if (callback == nullptr || delay < 1 || delay > 1000000) return 0;
    auto event = std::make_shared<TimerEvent>();
    uint32_t id;
    {
        std::lock_guard<std::mutex> lock(s_mutex);
        id = s_nextId++;
        s_events[id] = event;
    }
    bool periodic = (eventType & 1u) != 0;
    std::thread([=]() {
        auto next = std::chrono::steady_clock::now();
        do
        {
            next += std::chrono::milliseconds(delay);
            std::unique_lock<std::mutex> lock(event->mutex);
            if (event->wake.wait_until(lock, next, [&] { return event->killed; })) return;
            lock.unlock();
            callback(id, 0, user, 0, 0);
        } while (periodic);
    }).detach();
    return id;
}

extern "C" uint32_t timeKillEvent(uint32_t id)
{
    std::shared_ptr<TimerEvent> event;
    {
        std::lock_guard<std::mutex> lock(s_mutex);
        auto found = s_events.find(id);
        if (found == s_events.end()) return 11; // MMSYSERR_INVALPARAM
        event = found->second;
        s_events.erase(found);
    }
    // The thread is not joined: it may be waiting inside a callback for a lock the caller holds.
    std::lock_guard<std::mutex> lock(event->mutex);
    event->killed = true;
    event->wake.notify_all();
    return 0;
}
