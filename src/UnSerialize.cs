/*
 * Reads values back from a received byte array in the order they were written. unpackage must
 * succeed before any getter is called, because until then m_pBuffer is null.
 */
using System;

public class UnSerialize {
	private ByteBuffer m_pBuffer;

	public UnSerialize() {
	}

	public bool unpackage(byte[] sData) {
		// An empty array is rejected with false. A null array throws here when Length is read.
		if (sData.Length <= 0) {
			return false;
		}
		m_pBuffer = new ByteBuffer(sData);
		return true;
	}

	public bool getBool() {
		return m_pBuffer.PopBool();
	}

	public byte getUChar() {
		return m_pBuffer.PopByte();
	}

	public UInt16 getUShort() {
		return m_pBuffer.PopUInt16();
	}

	public int getInt() {
		return m_pBuffer.PopInt();
	}

	public uint getUInt() {
		return m_pBuffer.PopUInt();
	}

	public long getLong64() {
		return m_pBuffer.PopLong64();
	}

	public string getString() {
		return m_pBuffer.PopString();
	}

	public byte[] getByteString() {
		return m_pBuffer.PopByteString();
	}

	public byte[] getAllByte() {
		return m_pBuffer.PopAllByteString();
	}
}
