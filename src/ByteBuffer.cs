using System;
using System.IO;
using System.Text;

/// <summary>
/// Binary packet buffer. Numbers are little-endian; strings (UTF-8) and byte arrays carry an int
/// length prefix. A buffer made from bytes is read with the Pop calls, an empty one is written with
/// the Push calls.
/// </summary>
public class ByteBuffer
{
	private MemoryStream m_pStream;
	private BinaryWriter m_pWriter;
	private BinaryReader m_pReader;

	public ByteBuffer()
	{
		m_pStream = new MemoryStream();
		m_pWriter = new BinaryWriter(m_pStream);
	}

	public ByteBuffer(byte[] data)
	{
		m_pStream = new MemoryStream(data);
		m_pReader = new BinaryReader(m_pStream);
	}

	public void PushBool(bool value)
	{
		m_pWriter.Write(value);
	}

	public void PushByte(byte value)
	{
		m_pWriter.Write(value);
	}

	public void PushUInt16(UInt16 value)
	{
		m_pWriter.Write(value);
	}

	public void PushInt(int value)
	{
		m_pWriter.Write(value);
	}

	public void PushUInt(uint value)
	{
		m_pWriter.Write(value);
	}

	public void PushLong(long value)
	{
		m_pWriter.Write(value);
	}

	public void PushString(string value)
	{
		PushByteArray(Encoding.UTF8.GetBytes(value));
	}

	public void PushByteArray(byte[] value)
	{
		m_pWriter.Write(value.Length);
		m_pWriter.Write(value);
	}

	/// <summary>
	/// All bytes written so far; the buffer keeps them.
	/// </summary>
	public byte[] ToByteArray()
	{
		m_pWriter.Flush();
		return m_pStream.ToArray();
	}

	public bool PopBool()
	{
		return m_pReader.ReadBoolean();
	}

	public byte PopByte()
	{
		return m_pReader.ReadByte();
	}

	public UInt16 PopUInt16()
	{
		return m_pReader.ReadUInt16();
	}

	public int PopInt()
	{
		return m_pReader.ReadInt32();
	}

	public uint PopUInt()
	{
		return m_pReader.ReadUInt32();
	}

	public long PopLong64()
	{
		return m_pReader.ReadInt64();
	}

	public string PopString()
	{
		return Encoding.UTF8.GetString(PopByteString());
	}

	public byte[] PopByteString()
	{
		return m_pReader.ReadBytes(m_pReader.ReadInt32());
	}

	/// <summary>
	/// The unread rest, without a length prefix.
	/// </summary>
	public byte[] PopAllByteString()
	{
		return m_pReader.ReadBytes((int)(m_pStream.Length - m_pStream.Position));
	}
}
