/*
 * Registers a plain callback for going to the background and an async callback for resuming.
 */
namespace Logbook.MAUI.Core.LifeCycle;

public interface IPlatformLifecycleService
{
    void RegisterBackgroundAction(Action action);

    void RegisterResumeAction(Func<Task> action);
}
