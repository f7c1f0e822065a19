// Stand-in for PCLStorage: files and folders over System.IO. LocalStorage is a folder of this program's
// own under the user's local application data.
using System;
using System.IO;
using System.Reflection;
using System.Threading.Tasks;

namespace PCLStorage
{
    public enum ExistenceCheckResult { NotFound, FileExists, FolderExists }

    public enum NameCollisionOption { ReplaceExisting }

    public enum CreationCollisionOption { GenerateUniqueName }

    public enum FileAccess { ReadAndWrite }

    public interface IFile
    {
        string Name { get; }
        string Path { get; }
        Task<Stream> OpenAsync(FileAccess fileAccess);
        Task MoveAsync(string newPath, NameCollisionOption collisionOption);
    }

    public interface IFolder
    {
        string Path { get; }
        Task<ExistenceCheckResult> CheckExistsAsync(string name);
        Task<IFile> CreateFileAsync(string desiredName, CreationCollisionOption option);
    }

    public class FileSystem
    {
        public static FileSystem Current { get; } = new FileSystem();

        public IFolder LocalStorage => new FileSystemFolder(Path.Combine(
            Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create),
            Assembly.GetEntryAssembly()?.GetName().Name ?? "App"));

        public Task<IFile> GetFileFromPathAsync(string path)
        {
            return Task.FromResult<IFile>(File.Exists(path) ? new FileSystemFile(path) : null);
        }
    }

    class FileSystemFile : IFile
    {
        public FileSystemFile(string path)
        {
            Path = path;
        }

        public string Name => System.IO.Path.GetFileName(Path);
        public string Path { get; private set; }

        public Task<Stream> OpenAsync(FileAccess fileAccess)
        {
            return Task.FromResult<Stream>(File.Open(Path, FileMode.Open, System.IO.FileAccess.ReadWrite));
        }

        public Task MoveAsync(string newPath, NameCollisionOption collisionOption)
        {
            File.Delete(newPath);
            File.Move(Path, newPath);
            Path = newPath;
            return Task.CompletedTask;
        }
    }

    class FileSystemFolder : IFolder
    {
        public FileSystemFolder(string path)
        {
            Directory.CreateDirectory(path);
            Path = path;
        }

        public string Path { get; }

        public Task<ExistenceCheckResult> CheckExistsAsync(string name)
        {
            var path = System.IO.Path.Combine(Path, name);
            return Task.FromResult(File.Exists(path) ? ExistenceCheckResult.FileExists
                : Directory.Exists(path) ? ExistenceCheckResult.FolderExists : ExistenceCheckResult.NotFound);
        }

        public Task<IFile> CreateFileAsync(string desiredName, CreationCollisionOption option)
        {
            var path = System.IO.Path.Combine(Path, desiredName);
            for (var i = 2; File.Exists(path); i++)
            {
                path = System.IO.Path.Combine(Path, $"{System.IO.Path.GetFileNameWithoutExtension(desiredName)} ({i}){System.IO.Path.GetExtension(desiredName)}");
            }
            File.Create(path).Dispose();
            return Task.FromResult<IFile>(new FileSystemFile(path));
        }
    }
}
