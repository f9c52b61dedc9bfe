/*
 * Binary login messages for the server protocol. Each request class sets cmd in its constructor,
 * and pack writes cmd first and then the subclass fields into a ByteBuffer. A response is built
 * from the received bytes, and the base unpack reads the command id. A typed response is then made
 * from that base and keeps reading after the id, and its unpack reads the rest only when the id
 * matches its own type.
 */
using UnityEngine;
using System.Text;

class CMDReqBase
{
	protected int cmd;
	protected ByteBuffer buffer = new ByteBuffer();
	
	public virtual byte[] pack()
	{
		// Overrides call this first so the command id comes before their own fields.
		buffer.PushInt( cmd);	
		return buffer.ToByteArray();
	}
}

class CMDRespBase
{
	protected int rCmd;
	protected ByteBuffer buffer = new ByteBuffer();
	private CMDRespBase()
	{
	}
	
	public CMDRespBase( CMDRespBase rths)
	{
		rCmd = rths.rCmd;
		buffer = rths.buffer;
	}
	
	public CMDRespBase(byte[] bytes)
	{
		buffer = new ByteBuffer(bytes);
	}
	
	public int getCMDType()
	{
		return rCmd;
	}
	
	
	public virtual void unpack()
	{
		rCmd = buffer.PopInt();
	}
}

class CMDGuestLogin:CMDReqBase
{
	public CMDGuestLogin ()
	{
		cmd = (int)PackageLoginType.kTouristLogin;
	}
	
	public override byte[] pack()
	{
		// The array returned here is discarded; the message is taken again after the version is
		// appended.
		base.pack();
		
		buffer.PushInt(GlobalVariable.Version);
		return buffer.ToByteArray();
	}
}

class CMDRespGuestLogin:CMDRespBase
{
	public int iAppId;
	public int iRandomNumber;
	public string name = string.Empty;
	public string headPortrait = string.Empty;
	public int sex;
	public CMDRespGuestLogin (CMDRespBase respBase):base(respBase)
	{
	}
	
	public override void unpack ()
	{
		// A response of another type leaves every field at its default instead of misreading the
		// payload.
		if (rCmd != (int)ClientLoginType.kRTouristLogin) {
			return;
		}
		iAppId = buffer.PopInt();
		iRandomNumber = buffer.PopInt();
		// The read order must match the sender exactly: name, then sex, then head portrait, even
		// though the fields are declared in another order.
		this.name = buffer.PopString();
		this.sex = buffer.PopInt();
		this.headPortrait = buffer.PopString();
	}
}

class CMDGuestStatus:CMDReqBase
{
	public CMDGuestStatus ()
	{
		cmd = (int)PackageLoginType.kTouristStatus; 
	}
	
	public override byte[] pack ()
	{
		base.pack();
		
		buffer.PushInt(GlobalVariable.Version);
		buffer.PushInt(1);
		return buffer.ToByteArray();
	}
}

class CMDWeixinLogin:CMDReqBase
{
	public string token = string.Empty;
	public CMDWeixinLogin()
	{
		cmd = (int)PackageLoginType.kWeixinLogin;
	}
	
	
	public override byte[] pack ()
	{
		base.pack();
		// The token is sent as a raw UTF-8 byte array, while TokenLogin pushes its token with
		// PushString.
		buffer.PushByteArray(System.Text.Encoding.UTF8.GetBytes(token));
		buffer.PushInt(GlobalVariable.Version);
		buffer.PushString("android");
		
		return buffer.ToByteArray();
	}
}

class TokenLogin:CMDReqBase
{
	public int iAppid; //用户的微信AppID
	public string sToken = string.Empty; //用户的微信token
	
	public TokenLogin ()
	{
		cmd = (int)PackageLoginType.kTokenLogin;
	}
	
	public override byte[] pack ()
	{
		base.pack();
		
		buffer.PushString(sToken);
		buffer.PushInt(iAppid);
		buffer.PushInt(GlobalVariable.Version);
		return buffer.ToByteArray();
	}
}

class CMDRespWeixinLogin:CMDRespBase
{
	public int iAppId;
	public int iRandomNumber;
	public string name = string.Empty;
	public string headPortrait = string.Empty;
	public int sex;
	public CMDRespWeixinLogin (CMDRespBase respBase):base(respBase)
	{
	}
	
	public override void unpack ()
	{
		if (rCmd != (int)ClientLoginType.kRWeixinLogin)
		{
			return;
		}
		iAppId = buffer.PopInt();
		iRandomNumber = buffer.PopInt();
		this.name = buffer.PopString();
		this.sex = buffer.PopInt();
		this.headPortrait = buffer.PopString();
	}
}
