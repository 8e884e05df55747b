using Microsoft.Maui.Storage;

namespace Logbook.MAUI.Core.FileSystem;

/// <summary>
/// Files on disk go through System.IO; files bundled with the app through the device file system.
/// </summary>
public class FileSystemService : IFileSystemService
{
    private readonly IFileSystem _fileSystem;

    public FileSystemService(IFileSystem fileSystem)
    {
        _fileSystem = fileSystem;
    }

    public bool Exists(string path) => File.Exists(path);

    public void Copy(string sourcePath, string destPath) => File.Copy(sourcePath, destPath, true);

    public void Delete(string path) => File.Delete(path);

    public Task<Stream> OpenAppPackageFileAsync(string fileName) => _fileSystem.OpenAppPackageFileAsync(fileName);
}
