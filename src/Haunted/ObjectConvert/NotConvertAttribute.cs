using System;

namespace ObjectConvert
{
	//
	// バイト変換しないフィールド
	//
	[AttributeUsage(AttributeTargets.Field)]
	public class NotConvertAttribute : Attribute
	{
	}
}
