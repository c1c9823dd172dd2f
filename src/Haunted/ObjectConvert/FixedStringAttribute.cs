using System;

namespace ObjectConvert
{
	//
	// 固定長(文字数)でバイト変換する文字列
	//
	[AttributeUsage(AttributeTargets.Field)]
	public class FixedStringAttribute : Attribute
	{
		int length_;

		/// <summary>
		/// Length counts chars; each takes two bytes in the bytes.
		/// </summary>
		public FixedStringAttribute(int length)
		{
			length_ = length;
		}

		public int length
		{
			get { return length_; }
		}
	}
}
