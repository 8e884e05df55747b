using CommunityToolkit.Mvvm.ComponentModel;
using Logbook.MAUI.Core.FileSystem;
using Logbook.MAUI.Core.Logging;
using Logbook.MAUI.Core.Navigation;

namespace Logbook.MAUI.Features.Common.Pages;

/// <summary>
/// Page view model that shows an HTML file shipped in the app package.
/// </summary>
public partial class BaseWebPageViewModel : BasePageViewModel
{
    private readonly IFileSystemService _fileSystemService;
    private readonly ILoggingService _loggingService;

    [ObservableProperty]
    private string _htmlContent;

    public BaseWebPageViewModel(INavigationService navigationService,
        IFileSystemService fileSystemService,
        ILoggingService loggingService)
        : base(navigationService)
    {
        _fileSystemService = fileSystemService;
        _loggingService = loggingService;
    }

    /// <summary>
    /// Reads the package file into HtmlContent; a file that cannot be read is logged and the
    /// content left as it was.
    /// </summary>
    protected async Task LoadHtmlContent(string fileName)
    {
        try
        {
            using var stream = await _fileSystemService.OpenAppPackageFileAsync(fileName);
            using var reader = new StreamReader(stream);
            HtmlContent = await reader.ReadToEndAsync();
        }
        catch (Exception ex)
        {
            _loggingService.LogException(ex, new Dictionary<string, string> { { "fileName", fileName } });
        }
    }
}
