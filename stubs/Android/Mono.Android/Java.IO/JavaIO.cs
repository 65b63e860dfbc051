// Stand-in for Mono.Android (Java.IO): files and readers over System.IO.
using System.IO;

namespace Java.IO
{
    public partial class IOException : Java.Lang.Exception
    {
        public IOException() { }
        public IOException(string message) : base(message) { }
    }

    public sealed partial class FileDescriptor : Java.Lang.Object
    {
        public FileDescriptor() { }
        internal FileDescriptor(string path) { FilePath = path; }
        internal string FilePath { get; }
    }

    public partial class File : Java.Lang.Object
    {
        public File(string pathname) { Path = pathname; }
        /// <summary>
        /// A null parent is treated as an empty string, so a child such as "/a" becomes the
        /// relative path "a". Java's File uses the child unchanged when the parent is null.
        /// </summary>
        public File(string parent, string child) { Path = System.IO.Path.Combine(parent ?? "", child.TrimStart('/')); }
        public File(File parent, string child) : this(parent?.Path, child) { }
        public string Path { get; }
        public string AbsolutePath => System.IO.Path.GetFullPath(Path);
        public bool Exists() => System.IO.File.Exists(Path) || Directory.Exists(Path);
        public bool Mkdirs()
        {
            if (Directory.Exists(Path)) return false;
            try { Directory.CreateDirectory(Path); return true; } catch (System.IO.IOException) { return false; }
        }
        public bool Delete()
        {
            // Only files are deleted here, so a directory always gives false. Java's File.delete
            // also removes an empty directory.
            if (!System.IO.File.Exists(Path)) return false;
            System.IO.File.Delete(Path);
            return true;
        }
        public override string ToString() => Path;
    }

    public abstract partial class OutputStream : Java.Lang.Object
    {
        protected OutputStream() { }
        public abstract void Write(byte[] buffer);
        public virtual void Write(byte[] buffer, int offset, int count) => Write(buffer[offset..(offset + count)]);
        public abstract void Close();
    }

    public partial class FileOutputStream : OutputStream
    {
        readonly FileStream stream;
        public FileOutputStream(File file) { stream = WrapIO(() => new FileStream(file.Path, FileMode.Create, FileAccess.Write)); }
        public override void Write(byte[] buffer) => WrapIO(() => { stream.Write(buffer, 0, buffer.Length); return 0; });
        public override void Close() => stream.Dispose();

        internal static T WrapIO<T>(System.Func<T> f)
        {
            try { return f(); }
            catch (System.IO.IOException e) { throw new IOException(e.Message); }
            catch (System.UnauthorizedAccessException e) { throw new IOException(e.Message); }
        }
    }

    public abstract partial class Reader : Java.Lang.Object
    {
        internal TextReader text;
        protected Reader() { }
        public virtual void Close() => text?.Dispose();
    }

    public partial class FileReader : Reader
    {
        public FileReader(string fileName)
        {
            text = FileOutputStream.WrapIO(() => (TextReader)new StreamReader(fileName));
        }
        public FileReader(FileDescriptor fd) : this(fd.FilePath) { }
    }

    public partial class BufferedReader : Reader
    {
        public BufferedReader(Reader reader) { text = reader.text; }
        public string ReadLine() => text.ReadLine();
    }
}
