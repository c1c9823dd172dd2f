using System;
using UniLua;

namespace ForUniLua{
	// A Lua table held from C#: kept in the state's reference table until Dispose.
	public sealed class Table : IDisposable{
		// Takes the table on the top of the stack.
		private Table( ILuaState lua)
		{
			lua_ = lua;
			lua.GetGlobal( RefsName);
			lua.Len( -1);
			ref_ = lua.ToInteger( -1) + 1;    // past a border of the array part: a free slot.
			lua.Pop( 1);
			lua.Insert( -2);
			lua.RawSetI( -2, ref_);
			lua.Pop( 1);
		}
		
		// The table that holds every Table's reference.
		public static void InitializeLuaState( ILuaState lua)
		{
			lua.NewTable();
			lua.SetGlobal( RefsName);
		}
		
		// "Database.StringTable" -> Database.StringTable, null if it is no table.
		public static Table GetTableFromGlobal( ILuaState lua, string path)
		{
			lua.PushGlobalTable();
			foreach( string key in path.Split( '.'))
			{
				if( ! lua.IsTable( -1)) break;
				lua.GetField( -1, key); lua.Remove( -2);
			}
			return TakeTable( lua);
		}
		
		public void Dispose()
		{
			lua_.GetGlobal( RefsName);
			lua_.PushNil();
			lua_.RawSetI( -2, ref_);
			lua_.Pop( 1);
		}
		
		public int GetLength()
		{
			Push();
			lua_.Len( -1);
			int length = lua_.ToInteger( -1);
			lua_.Pop( 2);
			return length;
		}
		
		public string GetString( int index)   { PushField( index); string value = lua_.ToString( -1);  lua_.Pop( 1); return value;}
		public string GetString( string key)  { PushField( key);   string value = lua_.ToString( -1);  lua_.Pop( 1); return value;}
		public int    GetInteger( string key) { PushField( key);   int    value = lua_.ToInteger( -1); lua_.Pop( 1); return value;}
		public bool   GetBoolean( string key) { PushField( key);   bool   value = lua_.ToBoolean( -1); lua_.Pop( 1); return value;}
		public bool   IsNil( string key)      { PushField( key);   bool   value = lua_.IsNil( -1);     lua_.Pop( 1); return value;}
		
		// null if the element is no table.
		public Table GetTable( int index)
		{
			PushField( index);
			return TakeTable( lua_);
		}
		
		private static Table TakeTable( ILuaState lua)
		{
			if( ! lua.IsTable( -1))
			{
				lua.Pop( 1);
				return null;
			}
			return new Table( lua);
		}
		
		private void Push()
		{
			lua_.GetGlobal( RefsName);
			lua_.RawGetI( -1, ref_);
			lua_.Remove( -2);
		}
		
		// Pushes this[key].
		private void PushField( object key)
		{
			Push();
			if( key is int) lua_.PushInteger( (int)key);
			else            lua_.PushString( (string)key);
			lua_.GetTable( -2);
			lua_.Remove( -2);
		}
		
		private const string RefsName = "__ForUniLuaTables";
		private readonly ILuaState lua_;
		private readonly int ref_;
	}
}

// ----------------------------------------------------------------
// EOF
