namespace Logbook.MAUI.Tests;

public class StartTests
{
    [Fact]
    public void App_starts_on_the_start_up_page()
    {
        using var app = new AppHarness();

        var screen = app.Do("show");

        Assert.Contains("(Register)", screen);
        Assert.Contains("(Login)", screen);
        Assert.Contains("(Forgot your password?)", screen);
    }
}
