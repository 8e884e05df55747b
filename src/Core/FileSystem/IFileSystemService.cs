/*
 * Wraps file checks, copy and delete, and opening files bundled in the app package.
 */
using System.IO;
using System.Threading.Tasks;

namespace Logbook.MAUI.Core.FileSystem;

public interface IFileSystemService
{
    bool Exists(string path);
    void Copy(string sourcePath, string destPath);
    void Delete(string path);
    Task<Stream> OpenAppPackageFileAsync(string fileName);
}
