// Stand-in for the welnoRen mail engine: a byte stream handed out by the engine.
namespace welnoRenSrv
{
    public interface IMilStream
    {
        int Size { get; set; }
        int Position { get; set; }
        object Read(int count);
        void Write(byte[] data);
    }
}
