/*
 * Wraps the mailer's IMilStream COM object as a System.IO.Stream, passing reads, writes, size and
 * position straight through, with positions and sizes narrowed to int.
 */
using System;
using System.IO;

using welnoRenSrv;
using System.Runtime.InteropServices;

namespace welnoRen.Model
{
	internal sealed class MilStream : Stream
	{
		#region Fields

		private IMilStream _stream;

		#endregion

		#region Constructor

		public MilStream(IMilStream stream)
		{
			_stream = stream;
		}

		#endregion

		#region Stream

		public override bool CanRead
		{
			get { return true; }
		}

		public override bool CanWrite
		{
			get { return true; }
		}

		public override bool CanSeek
		{
			get { return true; }
		}

		public override long Length
		{
			get { return _stream.Size; }
		}

		public override long Position
		{
			get
			{
				return _stream.Position;
			}
			set
			{
				_stream.Position = (int) value;
			}
		}

		public override long Seek(long offset, SeekOrigin origin)
		{
			long result = 0;

			switch (origin)
			{
				case SeekOrigin.Begin:
					result = offset;
					break;
				case SeekOrigin.Current:
					result = Position + offset;
					break;
				case SeekOrigin.End:
					// For example, Length 100 with offset 10 gives position 90.
					result = Length - offset;
					break;
			}

			Position = result;

			return result;
		}

		public override void SetLength(long value)
		{
			_stream.Size = (int) value;
		}

		public override Int32 Read(Byte[] buffer, int offset, int count)
		{
			// Requests count bytes and copies whatever array comes back at offset, returning that
			// array's length.
			Byte[] temp = (Byte[]) _stream.Read(count);
			temp.CopyTo(buffer, offset);

			return (Int32) temp.Length;
		}

		public override void Write(Byte[] buffer, int offset, int count)
		{
			// Copies the requested slice into its own array, since the COM call takes a whole
			// array.
			Byte[] temp = new Byte[count];
			System.Array.Copy(buffer, offset, temp, 0, count);
			_stream.Write( temp);
		}

		public override void Flush()
		{
		}

		/// <summary>
		/// This hides Stream.Dispose rather than overriding it, so it runs only when called through
		/// a MilStream reference.
		/// </summary>
		public new void Dispose()
		{
			if (_stream != null)
			{
				if (Marshal.IsComObject(_stream)) Marshal.ReleaseComObject(_stream);
				_stream = null;
			}
		}
		#endregion
	}
}
