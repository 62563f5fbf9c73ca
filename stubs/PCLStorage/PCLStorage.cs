// Stand-in for PCLStorage: file system abstraction over real files; LocalStorage is the app's Personal folder.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using IOPath = System.IO.Path;

namespace PCLStorage
{
    public enum CreationCollisionOption { GenerateUniqueName, ReplaceExisting, FailIfExists, OpenIfExists }
    public enum FileAccess { Read, ReadAndWrite }
    public enum ExistenceCheckResult { NotFound, FileExists, FolderExists }

    public interface IFileSystem
    {
        IFolder LocalStorage { get; }
        Task<IFolder> GetFolderFromPathAsync(string path, CancellationToken cancellationToken = default);
    }

    public interface IFolder
    {
        string Name { get; }
        string Path { get; }
        Task<IFile> CreateFileAsync(string desiredName, CreationCollisionOption option, CancellationToken cancellationToken = default);
        Task<IFile> GetFileAsync(string name, CancellationToken cancellationToken = default);
        Task<IList<IFile>> GetFilesAsync(CancellationToken cancellationToken = default);
        Task<IFolder> CreateFolderAsync(string desiredName, CreationCollisionOption option, CancellationToken cancellationToken = default);
        Task<IFolder> GetFolderAsync(string name, CancellationToken cancellationToken = default);
        Task<IList<IFolder>> GetFoldersAsync(CancellationToken cancellationToken = default);
        Task<ExistenceCheckResult> CheckExistsAsync(string name, CancellationToken cancellationToken = default);
        Task DeleteAsync(CancellationToken cancellationToken = default);
    }

    public interface IFile
    {
        string Name { get; }
        string Path { get; }
        Task<Stream> OpenAsync(FileAccess fileAccess, CancellationToken cancellationToken = default);
        Task DeleteAsync(CancellationToken cancellationToken = default);
    }

    public static class FileSystem
    {
        static readonly IFileSystem current = new DiskFileSystem();
        public static IFileSystem Current => current;
    }

    public static class FileExtensions
    {
        public static async Task<string> ReadAllTextAsync(this IFile file)
        {
            using (var s = await file.OpenAsync(FileAccess.Read))
            using (var r = new StreamReader(s))
                return await r.ReadToEndAsync();
        }

        public static async Task WriteAllTextAsync(this IFile file, string contents)
        {
            using (var s = await file.OpenAsync(FileAccess.ReadAndWrite))
            {
                s.SetLength(0);
                var bytes = new UTF8Encoding(false).GetBytes(contents ?? "");
                await s.WriteAsync(bytes, 0, bytes.Length);
            }
        }
    }

    class DiskFileSystem : IFileSystem
    {
        static string Personal()
        {
            var p = Environment.GetFolderPath(Environment.SpecialFolder.Personal, Environment.SpecialFolderOption.DoNotVerify);
            Directory.CreateDirectory(p);
            return p;
        }

        public IFolder LocalStorage => new DiskFolder(Personal());

        public Task<IFolder> GetFolderFromPathAsync(string path, CancellationToken cancellationToken = default) =>
            Task.FromResult<IFolder>(Directory.Exists(path) ? new DiskFolder(path) : null);
    }

    class DiskFolder : IFolder
    {
        public DiskFolder(string path) { Path = IOPath.GetFullPath(path); }
        public string Name => IOPath.GetFileName(Path.TrimEnd(IOPath.DirectorySeparatorChar));
        public string Path { get; }

        string Unique(string name, Func<string, bool> exists)
        {
            var stem = IOPath.GetFileNameWithoutExtension(name);
            var ext = IOPath.GetExtension(name);
            for (int i = 2; ; i++)
            {
                var candidate = $"{stem} ({i}){ext}";
                if (!exists(IOPath.Combine(Path, candidate))) return candidate;
            }
        }

        void EnsureExists()
        {
            if (!Directory.Exists(Path)) throw new DirectoryNotFoundException("Klasör yok: " + Path);
        }

        /// <summary>
        /// Like every async method of DiskFolder and DiskFile, this ignores cancellationToken and
        /// does its disk work synchronously before returning a finished task. PCLStorage's file
        /// system implementation instead moves off the calling thread and checks the token first.
        /// </summary>
        public Task<IFile> CreateFileAsync(string desiredName, CreationCollisionOption option, CancellationToken cancellationToken = default)
        {
            EnsureExists();
            var full = IOPath.Combine(Path, desiredName);
            if (File.Exists(full))
            {
                switch (option)
                {
                    case CreationCollisionOption.OpenIfExists: return Task.FromResult<IFile>(new DiskFile(full));
                    case CreationCollisionOption.FailIfExists: throw new IOException("Dosya zaten var: " + full);
                    case CreationCollisionOption.GenerateUniqueName: full = IOPath.Combine(Path, Unique(desiredName, File.Exists)); break;
                }
            }
            using (File.Create(full)) { }
            return Task.FromResult<IFile>(new DiskFile(full));
        }

        public Task<IFile> GetFileAsync(string name, CancellationToken cancellationToken = default)
        {
            var full = IOPath.Combine(Path, name);
            if (!File.Exists(full)) throw new FileNotFoundException("Dosya yok: " + full, full);
            return Task.FromResult<IFile>(new DiskFile(full));
        }

        public Task<IList<IFile>> GetFilesAsync(CancellationToken cancellationToken = default)
        {
            EnsureExists();
            // Files come back sorted by full path in ordinal order; PCLStorage returns them in
            // whatever order the file system lists them.
            return Task.FromResult<IList<IFile>>(Directory.GetFiles(Path).OrderBy(f => f, StringComparer.Ordinal).Select(f => (IFile)new DiskFile(f)).ToList());
        }

        public Task<IFolder> CreateFolderAsync(string desiredName, CreationCollisionOption option, CancellationToken cancellationToken = default)
        {
            EnsureExists();
            var full = IOPath.Combine(Path, desiredName);
            if (Directory.Exists(full))
            {
                switch (option)
                {
                    case CreationCollisionOption.FailIfExists: throw new IOException("Klasör zaten var: " + full);
                    case CreationCollisionOption.ReplaceExisting: Directory.Delete(full, true); break;
                    case CreationCollisionOption.GenerateUniqueName: full = IOPath.Combine(Path, Unique(desiredName, Directory.Exists)); break;
                }
            }
            Directory.CreateDirectory(full);
            return Task.FromResult<IFolder>(new DiskFolder(full));
        }

        public Task<IFolder> GetFolderAsync(string name, CancellationToken cancellationToken = default)
        {
            var full = IOPath.Combine(Path, name);
            if (!Directory.Exists(full)) throw new DirectoryNotFoundException("Klasör yok: " + full);
            return Task.FromResult<IFolder>(new DiskFolder(full));
        }

        public Task<IList<IFolder>> GetFoldersAsync(CancellationToken cancellationToken = default)
        {
            EnsureExists();
            return Task.FromResult<IList<IFolder>>(Directory.GetDirectories(Path).OrderBy(f => f, StringComparer.Ordinal).Select(f => (IFolder)new DiskFolder(f)).ToList());
        }

        public Task<ExistenceCheckResult> CheckExistsAsync(string name, CancellationToken cancellationToken = default)
        {
            var full = IOPath.Combine(Path, name);
            return Task.FromResult(File.Exists(full) ? ExistenceCheckResult.FileExists
                : Directory.Exists(full) ? ExistenceCheckResult.FolderExists : ExistenceCheckResult.NotFound);
        }

        /// <summary>
        /// Recursively deletes any folder, LocalStorage itself included, which the next
        /// LocalStorage access recreates; PCLStorage refuses to delete its root storage folders.
        /// </summary>
        public Task DeleteAsync(CancellationToken cancellationToken = default)
        {
            EnsureExists();
            Directory.Delete(Path, true);
            return Task.CompletedTask;
        }
    }

    class DiskFile : IFile
    {
        public DiskFile(string path) { Path = IOPath.GetFullPath(path); }
        public string Name => IOPath.GetFileName(Path);
        public string Path { get; }

        public Task<Stream> OpenAsync(FileAccess fileAccess, CancellationToken cancellationToken = default)
        {
            if (!File.Exists(Path)) throw new FileNotFoundException("Dosya yok: " + Path, Path);
            Stream s = fileAccess == FileAccess.Read
                ? new FileStream(Path, FileMode.Open, System.IO.FileAccess.Read, FileShare.ReadWrite)
                : new FileStream(Path, FileMode.Open, System.IO.FileAccess.ReadWrite, FileShare.Read);
            return Task.FromResult(s);
        }

        public Task DeleteAsync(CancellationToken cancellationToken = default)
        {
            if (!File.Exists(Path)) throw new FileNotFoundException("Dosya yok: " + Path, Path);
            File.Delete(Path);
            return Task.CompletedTask;
        }
    }
}
