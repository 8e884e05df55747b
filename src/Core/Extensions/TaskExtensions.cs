namespace Logbook.MAUI.Core.Extensions;

public static class TaskExtensions
{
    /// <summary>
    /// Runs the task without awaiting it. A failure is written to the debug output instead of
    /// going unobserved.
    /// </summary>
    public static async void Forget(this Task task)
    {
        try
        {
            await task;
        }
        catch (Exception ex)
        {
            System.Diagnostics.Debug.WriteLine(ex);
        }
    }
}
