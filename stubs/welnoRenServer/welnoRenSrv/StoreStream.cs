// Stand-in for the welnoRen mail engine: the stream it returns for a message store export, held in
// memory.
using System.IO;

namespace welnoRenSrv
{
    internal sealed class StoreStream : IMilStream
    {
        private readonly MemoryStream _stream;

        internal StoreStream(byte[] data)
        {
            _stream = new MemoryStream();
            _stream.Write(data, 0, data.Length);
            _stream.Position = 0;
        }

        public int Size
        {
            get { return (int) _stream.Length; }
            set { _stream.SetLength(value); }
        }

        public int Position
        {
            get { return (int) _stream.Position; }
            set { _stream.Position = value; }
        }

        public object Read(int count)
        {
            byte[] buffer = new byte[count];
            int read = _stream.Read(buffer, 0, count);
            System.Array.Resize(ref buffer, read);
            return buffer;
        }

        public void Write(byte[] data)
        {
            _stream.Write(data, 0, data.Length);
        }
    }
}
