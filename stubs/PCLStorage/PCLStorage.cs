// Stand-in for the PCLStorage package (not served by NuGet): FileSystem.Current.LocalStorage, IFolder, IFile and
// CreationCollisionOption over System.IO. Local storage is the folder in env JALLATRA_DATA, else <LocalApplicationData>/JallaTra.
using System;
using System.IO;
using System.Threading.Tasks;

namespace PCLStorage
{
    /// <summary>
    /// Only two options exist here; PCLStorage also has GenerateUniqueName and FailIfExists.
    /// </summary>
    public enum CreationCollisionOption { ReplaceExisting, OpenIfExists }

    /// <summary>
    /// The real IFile and IFolder also expose members such as Name, Path and DeleteAsync, which
    /// these interfaces leave out.
    /// </summary>
    public interface IFile
    {
        Task<string> ReadAllTextAsync();
        Task WriteAllTextAsync(string contents);
    }

    public interface IFolder
    {
        Task<IFolder> CreateFolderAsync(string desiredName, CreationCollisionOption option);
        Task<IFolder> GetFolderAsync(string name);
        Task<IFile> CreateFileAsync(string desiredName, CreationCollisionOption option);
        Task<IFile> GetFileAsync(string name);
    }

    public interface IFileSystem
    {
        IFolder LocalStorage { get; }
    }

    public static class FileSystem
    {
        public static IFileSystem Current { get; } = new DiskFileSystem();
    }

    class DiskFileSystem : IFileSystem
    {
        public IFolder LocalStorage
        {
            get
            {
                string path = Environment.GetEnvironmentVariable("JALLATRA_DATA");
                if (string.IsNullOrEmpty(path))
                    path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "JallaTra");
                Directory.CreateDirectory(path);
                return new DiskFolder(path);
            }
        }
    }

    class DiskFolder : IFolder
    {
        readonly string path;

        public DiskFolder(string path) { this.path = path; }

        public Task<IFolder> CreateFolderAsync(string desiredName, CreationCollisionOption option)
        {
            string dir = Path.Combine(path, desiredName);
            if (option == CreationCollisionOption.ReplaceExisting && Directory.Exists(dir))
                Directory.Delete(dir, true);
            Directory.CreateDirectory(dir);
            return Task.FromResult<IFolder>(new DiskFolder(dir));
        }

        public Task<IFolder> GetFolderAsync(string name)
        {
            string dir = Path.Combine(path, name);
            if (!Directory.Exists(dir))
                throw new DirectoryNotFoundException("Folder not found: " + dir);
            return Task.FromResult<IFolder>(new DiskFolder(dir));
        }

        public Task<IFile> CreateFileAsync(string desiredName, CreationCollisionOption option)
        {
            string file = Path.Combine(path, desiredName);
            if (option == CreationCollisionOption.ReplaceExisting || !File.Exists(file))
                File.WriteAllText(file, "");
            return Task.FromResult<IFile>(new DiskFile(file));
        }

        public Task<IFile> GetFileAsync(string name)
        {
            string file = Path.Combine(path, name);
            if (!File.Exists(file))
                throw new FileNotFoundException("File not found: " + file);
            return Task.FromResult<IFile>(new DiskFile(file));
        }
    }

    class DiskFile : IFile
    {
        readonly string path;

        public DiskFile(string path) { this.path = path; }

        public Task<string> ReadAllTextAsync() { return File.ReadAllTextAsync(path); }

        public Task WriteAllTextAsync(string contents) { return File.WriteAllTextAsync(path, contents); }
    }
}
