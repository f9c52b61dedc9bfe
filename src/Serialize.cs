/*
 * Builds a binary message by appending values to a ByteBuffer in call order; package returns the
 * bytes written so far. Field order and types are the whole format, so the reader must pop them in
 * the same sequence.
 */
using System;
// 二进制组包器
public class Serialize {
	private ByteBuffer m_pBuffer;

	public Serialize() {
		m_pBuffer = new ByteBuffer();
	}

	public void setBool(bool value) {
		m_pBuffer.PushBool(value);
	}

	public void setUChar(Byte value) {
		m_pBuffer.PushByte(value);
	}

	public void setUShort(UInt16 value) {
		m_pBuffer.PushUInt16(value);
	}

	public void setInt(int value) {
		m_pBuffer.PushInt(value);
	}

	public void setUInt(uint value) {
		m_pBuffer.PushUInt(value);
	}

	public void setLong(long value) {
		m_pBuffer.PushLong(value);
	}

	public void setString(string value) {
		m_pBuffer.PushString(value);
	}

	public void setBytes(byte[] value) { 
        m_pBuffer.PushByteArray(value);
	}

	public byte[] package() {
		return m_pBuffer.ToByteArray();
	}
}
