//公共message
public class NetByte : NetType {
	/// <summary>
	/// Each wrapper exposes its value as a public field and records its kind in the inherited
	/// objectType.
	/// </summary>
	public byte _value;

	/// <summary>
	/// This assignment ties the wrapper to its ObjectType member; a new wrapper must do the same,
	/// since NetType leaves the field at the enum's default.
	/// </summary>
	public NetByte(byte value)
	{
		_value = value;
		objectType = ObjectType.ObjectByte;
	}

    /// <summary>
    /// Only NetByte, NetInt32 and NetShort override ToString; the other wrappers print their type
    /// name.
    /// </summary>
    public override string ToString()
    {
        return _value.ToString();
    }
}

public class NetInt32 : NetType {
	public int _value;
	
	public NetInt32(int value)
	{
		_value = value;
		objectType = ObjectType.ObjectInt;
	}

    public override string ToString()
    {
        return _value.ToString();
    }
}

public class NetFloat : NetType {
	public float _value;
	
	public NetFloat(float value)
	{
		_value = value;
		objectType = ObjectType.ObjectFloat;
	}
}

public class NetShort : NetType {
	public short _value;
	
	public NetShort(short value)
	{
		_value = value;
		objectType = ObjectType.ObjectShort;
	}

    public override string ToString()
    {
        return _value.ToString();
    }
}

public class NetString : NetType {
	public string _value;
	
	public NetString(string value)
	{
		_value = value;
		objectType = ObjectType.ObjectString;
	}
}

public class NetBool : NetType {
	public bool _value;
	
	public NetBool(bool value)
	{
		_value = value;
		objectType = ObjectType.ObjectBool;
	}
}

public class NetDouble : NetType {
	public double _value;
	
	public NetDouble(double value)
	{
		_value = value;
		objectType = ObjectType.ObjectDouble;
	}
}

public class NetLong : NetType {
	public long _value;
	
	public NetLong(long value)
	{
		_value = value;
		objectType = ObjectType.ObjectLong;
	}
}

public class NetType {
    public NetType(){}
	public ObjectType objectType;
}

/// <summary>
/// Base receiver for frame bodies; NetConnect passes its PortHandler to NetConnectThreadManager
/// together with each body.
/// </summary>
public class PortHandler
{
    public PortHandler()
    {
    }
    /// <summary>
    /// Empty by default, so a plain PortHandler ignores every frame; subclasses override it to
    /// decode the data.
    /// </summary>
    public virtual void receive(NetConnect connect, ByteBuffer data)
    {

    }
}
