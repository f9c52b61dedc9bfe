/*
 * Round-trips one packet holding every field type through Serialize and UnSerialize, and checks
 * that an empty buffer is refused.
 */
using Xunit;

public class SerializeTests
{
    [Fact]
    public void PacketReadsBackFieldForField()
    {
        var w = new Serialize();
        w.setBool(true);
        w.setUChar(200);
        w.setUShort(65000);
        w.setInt(-123456);
        w.setUInt(4000000000u);
        w.setLong(-9000000000L);
        w.setString("房间号不存在,请重新输入");
        w.setBytes(new byte[] { 1, 2, 3 });
        // The two trailing bytes are written as separate chars but read back together by
        // getAllByte, which returns whatever remains.
        w.setUChar(7);
        w.setUChar(8);

        var r = new UnSerialize();
        // unpackage must succeed before any getter is used, and reads must follow the write order
        // exactly.
        Assert.True(r.unpackage(w.package()));
        Assert.True(r.getBool());
        Assert.Equal(200, r.getUChar());
        Assert.Equal(65000, r.getUShort());
        Assert.Equal(-123456, r.getInt());
        Assert.Equal(4000000000u, r.getUInt());
        Assert.Equal(-9000000000L, r.getLong64());
        Assert.Equal("房间号不存在,请重新输入", r.getString());
        Assert.Equal(new byte[] { 1, 2, 3 }, r.getByteString());
        Assert.Equal(new byte[] { 7, 8 }, r.getAllByte());
    }

    [Fact]
    public void EmptyPacketIsRefused()
    {
        // A zero-length buffer makes unpackage return false.
        Assert.False(new UnSerialize().unpackage(new byte[0]));
    }
}
