/// <summary>
/// Kind of a NetType value; NetMessageModel.bytesWriteValue writes each value by its kind.
/// </summary>
public enum ObjectType
{
	ObjectByte,
	ObjectShort,
	ObjectInt,
	ObjectLong,
	ObjectFloat,
	ObjectDouble,
	ObjectBool,
	ObjectString,
}
