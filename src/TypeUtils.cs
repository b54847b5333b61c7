/*
 * Reports whether a runtime type is one of the eleven built-in numeric types by switching on its
 * type code.
 */
using System;

public static class TypeUtils
{
	public static bool IsNumericType(Type type)
	{
		// Enums report the code of their underlying integer type, so they count as numeric; a null
		// type gives Empty and returns false.
		switch (Type.GetTypeCode(type))
		{
			case TypeCode.SByte:
			case TypeCode.Byte:
			case TypeCode.Int16:
			case TypeCode.UInt16:
			case TypeCode.Int32:
			case TypeCode.UInt32:
			case TypeCode.Int64:
			case TypeCode.UInt64:
			case TypeCode.Single:
			case TypeCode.Double:
			case TypeCode.Decimal:
				return true;
			default:
				return false;
		}
	}
}
