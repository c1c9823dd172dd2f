// Replacement for UniLua's public API (ILuaState, ILuaAPI, NameFuncPair, ...); the work is done by KeraLua (Lua 5.4).
namespace UniLua
{
	public delegate int CSharpFunctionDelegate(ILuaState state);

	public struct NameFuncPair
	{
		public string Name;
		public CSharpFunctionDelegate Func;
		public NameFuncPair(string name, CSharpFunctionDelegate func) { Name = name; Func = func; }
	}

	public enum LuaType
	{
		LUA_TNONE = -1, LUA_TNIL, LUA_TBOOLEAN, LUA_TLIGHTUSERDATA, LUA_TNUMBER, LUA_TSTRING,
		LUA_TTABLE, LUA_TFUNCTION, LUA_TUSERDATA, LUA_TTHREAD,
	}

	public enum ThreadStatus { LUA_OK, LUA_YIELD, LUA_ERRRUN, LUA_ERRSYNTAX, LUA_ERRMEM, LUA_ERRERR }

	public interface ILuaAPI
	{
		int GetTop();
		void SetTop(int index);
		void Pop(int n);
		void Remove(int index);
		void Insert(int index);
		void PushValue(int index);
		void PushNil();
		void PushBoolean(bool b);
		void PushInteger(int n);
		void PushNumber(double n);
		void PushString(string s);
		void PushLightUserData(object o);
		void PushCSharpFunction(CSharpFunctionDelegate f);
		void PushGlobalTable();
		LuaType Type(int index);
		bool IsNil(int index);
		bool IsTable(int index);
		bool IsFunction(int index);
		bool ToBoolean(int index);
		int ToInteger(int index);
		double ToNumber(int index);
		string ToString(int index);
		object ToObject(int index);
		ILuaState ToThread(int index);
		void NewTable();
		void GetGlobal(string name);
		void SetGlobal(string name);
		void GetField(int index, string key);
		void SetField(int index, string key);
		void GetTable(int index);
		void RawGetI(int index, int n);
		void RawSetI(int index, int n);
		bool Next(int index);
		void Len(int index);
		void SetMetaTable(int index);
		void Call(int nargs, int nresults);
		ThreadStatus PCall(int nargs, int nresults, int errfunc);
	}

	public interface ILuaState : ILuaAPI
	{
		void L_OpenLibs();
		ThreadStatus L_LoadString(string code);
		ThreadStatus L_LoadBuffer(string code, string chunkName);
		void L_NewLib(NameFuncPair[] funcs);
		int L_Error(string fmt, params object[] args);
		void L_Where(int level);
		void L_Traceback(ILuaState other, string message, int level);
	}

	public static class LuaAPI
	{
		public static ILuaState NewState() { return KeraLuaState.Create(); }
	}
}
