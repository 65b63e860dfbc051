// Stand-in for Mono.Android (Java.IO.OutputStream): write(byte[], off, len), used by the podcast download.
namespace Java.IO
{
    public abstract partial class OutputStream
    {
        public virtual void Write(byte[] buffer, int offset, int count) => Write(buffer[offset..(offset + count)]);
    }
}
