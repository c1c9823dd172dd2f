using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace ObjectConvert
{
	//
	// オブジェクトのインスタンスフィールド(基底クラスから宣言順、NotConvert以外)とバイト列の相互変換
	//
	// クラスと配列は有無の1バイト、配列は要素数を前に書きます。
	// 文字列はFixedStringの指定文字数のUTF-16(余りは0埋め)です。
	// ToObjectは既存のインスタンスに読み込みます(同じ要素数の配列、nullでないクラスはそのまま使います)。
	//
	public static class Converter
	{
		public static byte[] ToBytes(object obj)
		{
			using (MemoryStream stream = new MemoryStream())
			using (BinaryWriter writer = new BinaryWriter(stream))
			{
				WriteFields(writer, obj.GetType(), obj);
				return stream.ToArray();
			}
		}

		public static void ToObject(object obj, byte[] bytes)
		{
			using (BinaryReader reader = new BinaryReader(new MemoryStream(bytes)))
			{
				ReadFields(reader, obj.GetType(), obj);
			}
		}

		static IEnumerable<FieldInfo> Fields(Type type)
		{
			// Base-class fields come before derived ones, and writing and reading must walk this
			// same order.
			IEnumerable<FieldInfo> base_fields = type.BaseType == null ? Enumerable.Empty<FieldInfo>() : Fields(type.BaseType);
			return base_fields.Concat(type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
				.Where(f => !f.IsDefined(typeof(NotConvertAttribute), false))
				.OrderBy(f => f.MetadataToken));
		}

		static int FixedLength(FieldInfo field)
		{
			FixedStringAttribute fixed_string = field.GetCustomAttribute<FixedStringAttribute>();
			return fixed_string == null ? 0 : fixed_string.length;
		}

		static void WriteFields(BinaryWriter writer, Type type, object obj)
		{
			foreach (FieldInfo field in Fields(type)) {
				Write(writer, field.FieldType, field.GetValue(obj), FixedLength(field));
			}
		}

		static void ReadFields(BinaryReader reader, Type type, object obj)
		{
			foreach (FieldInfo field in Fields(type)) {
				field.SetValue(obj, Read(reader, field.FieldType, field.GetValue(obj), FixedLength(field)));
			}
		}

		static void Write(BinaryWriter writer, Type type, object value, int fixed_length)
		{
			// Only these four types are written bare; any other type gets a presence byte and is
			// treated as an array or a class.
			switch (Type.GetTypeCode(type)) {
			case TypeCode.Boolean:	writer.Write((bool)value); return;
			case TypeCode.Int32:	writer.Write((int)value); return;
			case TypeCode.Single:	writer.Write((float)value); return;
			// A string field without FixedString has length 0, so it writes nothing and loads as
			// an empty string.
			case TypeCode.String:	WriteString(writer, (string)value, fixed_length); return;
			}
			writer.Write(value != null);
			if (value == null) {
				return;
			}
			if (type.IsArray) {
				Array array = (Array)value;
				writer.Write(array.Length);
				foreach (object element in array) {
					// Every element uses the array field's FixedString length.
					Write(writer, type.GetElementType(), element, fixed_length);
				}
				return;
			}
			WriteFields(writer, type, value);
		}

		static object Read(BinaryReader reader, Type type, object current, int fixed_length)
		{
			switch (Type.GetTypeCode(type)) {
			case TypeCode.Boolean:	return reader.ReadBoolean();
			case TypeCode.Int32:	return reader.ReadInt32();
			case TypeCode.Single:	return reader.ReadSingle();
			case TypeCode.String:	return ReadString(reader, fixed_length);
			}
			// A saved null replaces whatever instance the field held.
			if (!reader.ReadBoolean()) {
				return null;
			}
			if (type.IsArray) {
				int length = reader.ReadInt32();
				Array array = current as Array;
				// An existing array is reused only if its length matches; otherwise the saved
				// length wins.
				if (array == null || array.Length != length) {
					array = Array.CreateInstance(type.GetElementType(), length);
				}
				for (int i = 0; i < length; ++i) {
					array.SetValue(Read(reader, type.GetElementType(), array.GetValue(i), fixed_length), i);
				}
				return array;
			}
			// true allows a non-public parameterless constructor.
			object obj = current ?? Activator.CreateInstance(type, true);
			ReadFields(reader, type, obj);
			return obj;
		}

		static void WriteString(BinaryWriter writer, string value, int fixed_length)
		{
			for (int i = 0; i < fixed_length; ++i) {
				// Each char is one UTF-16 code unit of two bytes, so a length of 16 always takes
				// 32 bytes.
				writer.Write(value != null && i < value.Length ? (ushort)value[i] : (ushort)0);
			}
		}

		static string ReadString(BinaryReader reader, int fixed_length)
		{
			char[] chars = new char[fixed_length];
			for (int i = 0; i < fixed_length; ++i) {
				chars[i] = (char)reader.ReadUInt16();
			}
			// The first zero char ends the string, so any text after an embedded '\0' is lost on
			// load.
			int end = Array.IndexOf(chars, '\0');
			return new string(chars, 0, end < 0 ? fixed_length : end);
		}
	}
}
