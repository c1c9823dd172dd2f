// Replacement for UniLua's LuaState: an ILuaState over a KeraLua (Lua 5.4) state or coroutine thread.
using System;
using System.Collections.Generic;
using System.Text;
using KeraLua;

namespace UniLua
{
	internal sealed class KeraLuaState : ILuaState
	{
		// L_Error's (and Call's) way out of a C# function; the wrapper turns it into a Lua error.
		private sealed class LuaErrorException : Exception
		{
			public LuaErrorException(string message) : base(message) {}
		}

		private static readonly Dictionary<IntPtr, KeraLuaState> states_ = new Dictionary<IntPtr, KeraLuaState>();
		private static readonly Dictionary<CSharpFunctionDelegate, LuaFunction> wrappers_ = new Dictionary<CSharpFunctionDelegate, LuaFunction>();
		private static readonly Dictionary<object, IntPtr> handles_ = new Dictionary<object, IntPtr>(ReferenceEqualityComparer.Instance);
		private static readonly List<object> objects_ = new List<object>();

		private readonly Lua l_;

		private KeraLuaState(Lua l)
		{
			l_ = l;
			l_.Encoding = Encoding.UTF8;
			states_[l.Handle] = this;
		}

		public static ILuaState Create() { return new KeraLuaState(new Lua(false)); }

		private static KeraLuaState Of(IntPtr p)
		{
			KeraLuaState s;
			return states_.TryGetValue(p, out s) ? s : new KeraLuaState(Lua.FromIntPtr(p));
		}

		// Every C# function reaches Lua as a Lua closure around this wrapper. A longjmp (KeraLua's Error()) over managed
		// frames breaks the .NET runtime, so the wrapper returns the error mark and the message, and the closure raises it.
		private static LuaFunction Wrap(CSharpFunctionDelegate f)
		{
			LuaFunction w;
			if (wrappers_.TryGetValue(f, out w)) return w;
			w = p => {
				KeraLuaState s = Of(p);
				string error;
				try { return f(s); }
				catch (LuaErrorException e) { error = e.Message; }
				catch (Exception e) { error = s.Where(2) + e.GetType().Name + ": " + e.Message; }
				s.l_.SetTop(0);
				s.l_.PushLightUserData(ErrorMark);
				s.l_.PushString(error);
				return 2;
			};
			wrappers_[f] = w;
			return w;
		}

		private static readonly IntPtr ErrorMark = (IntPtr)(-1);
		private const string WrapKey = "UniLua.wrap";
		private const string WrapChunk = @"local mark, error = ..., error
local function check(first, ...)
	if first == mark then error((...), 0) end
	return first, ...
end
return function(f) return function(...) return check(f(...)) end end";

		private string Where(int level)
		{
			l_.Where(level);
			string where = l_.ToString(-1, false);
			l_.Pop(1);
			return where;
		}

		public int GetTop() { return l_.GetTop(); }
		public void SetTop(int index) { l_.SetTop(index); }
		public void Pop(int n) { l_.Pop(n); }
		public void Remove(int index) { l_.Remove(index); }
		public void Insert(int index) { l_.Insert(index); }
		public void PushValue(int index) { l_.PushCopy(index); }
		public void PushNil() { l_.PushNil(); }
		public void PushBoolean(bool b) { l_.PushBoolean(b); }
		public void PushInteger(int n) { l_.PushInteger(n); }
		// Whole numbers go in as integers so that Lua prints them as UniLua (Lua 5.2) did: 3, not 3.0.
		public void PushNumber(double n)
		{
			if (n == Math.Floor(n) && Math.Abs(n) < 9007199254740992.0) l_.PushInteger((long)n); else l_.PushNumber(n);
		}
		public void PushString(string s) { l_.PushString(s); }
		// The closure maker is built on first use, once L_OpenLibs has given Lua its error function.
		public void PushCSharpFunction(CSharpFunctionDelegate f)
		{
			if (l_.GetField((int)LuaRegistry.Index, WrapKey) != KeraLua.LuaType.Function)
			{
				l_.Pop(1);
				l_.LoadString(WrapChunk, "=UniLua");
				l_.PushLightUserData(ErrorMark);
				l_.Call(1, 1);
				l_.PushCopy(-1);
				l_.SetField((int)LuaRegistry.Index, WrapKey);
			}
			l_.PushCFunction(Wrap(f));
			l_.Call(1, 1);
		}
		public void PushGlobalTable() { l_.PushGlobalTable(); }

		public void PushLightUserData(object o)
		{
			IntPtr h = IntPtr.Zero;
			if (o != null && !handles_.TryGetValue(o, out h))
			{
				objects_.Add(o);
				h = handles_[o] = (IntPtr)objects_.Count;
			}
			l_.PushLightUserData(h);
		}

		public object ToObject(int index)
		{
			switch (l_.Type(index))
			{
				case KeraLua.LuaType.String: return l_.ToString(index, false);
				case KeraLua.LuaType.Number: return l_.ToNumber(index);
				case KeraLua.LuaType.Boolean: return l_.ToBoolean(index);
			}
			long h = l_.IsLightUserData(index) ? (long)l_.ToUserData(index) : 0;
			return h > 0 && h <= objects_.Count ? objects_[(int)h - 1] : null;
		}

		public LuaType Type(int index) { return (LuaType)l_.Type(index); }
		public bool IsNil(int index) { return l_.IsNil(index); }
		public bool IsTable(int index) { return l_.IsTable(index); }
		public bool IsFunction(int index) { return l_.IsFunction(index); }
		public bool ToBoolean(int index) { return l_.ToBoolean(index); }
		// UniLua truncates any number (Lua 5.4's lua_tointeger gives 0 for 2.5).
		public int ToInteger(int index) { return (int)l_.ToNumber(index); }
		public double ToNumber(int index) { return l_.ToNumber(index); }
		public string ToString(int index) { return l_.ToString(index, false); }
		public ILuaState ToThread(int index) { return l_.IsThread(index) ? Of(l_.ToThread(index).Handle) : null; }

		public void NewTable() { l_.NewTable(); }
		public void GetGlobal(string name) { l_.GetGlobal(name); }
		public void SetGlobal(string name) { l_.SetGlobal(name); }
		public void GetField(int index, string key) { l_.GetField(index, key); }
		public void SetField(int index, string key) { l_.SetField(index, key); }
		public void GetTable(int index) { l_.GetTable(index); }
		public void RawGetI(int index, int n) { l_.RawGetInteger(index, n); }
		public void RawSetI(int index, int n) { l_.RawSetInteger(index, n); }
		public bool Next(int index) { return l_.Next(index); }
		public void Len(int index) { l_.PushLength(index); }
		public void SetMetaTable(int index) { l_.SetMetaTable(index); }
		// As in UniLua, a Lua error comes back to C# as an exception (no longjmp over C# frames).
		public void Call(int nargs, int nresults)
		{
			if (l_.PCall(nargs, nresults, 0) == LuaStatus.OK) return;
			string message = l_.ToString(-1, false);
			l_.Pop(1);
			throw new LuaErrorException(message);
		}
		public ThreadStatus PCall(int nargs, int nresults, int errfunc) { return (ThreadStatus)l_.PCall(nargs, nresults, errfunc); }

		public void L_OpenLibs() { l_.OpenLibs(); }
		public ThreadStatus L_LoadString(string code) { return (ThreadStatus)l_.LoadString(code, code); }
		public ThreadStatus L_LoadBuffer(string code, string chunkName) { return (ThreadStatus)l_.LoadString(code, chunkName); }

		public void L_NewLib(NameFuncPair[] funcs)
		{
			l_.CreateTable(0, funcs.Length);
			foreach (NameFuncPair pair in funcs)
			{
				PushCSharpFunction(pair.Func);
				l_.SetField(-2, pair.Name);
			}
		}

		// Levels count one more for the Lua closure between the caller and the C# function.
		// As luaL_error: the message gets the calling Lua line in front.
		public int L_Error(string fmt, params object[] args) { throw new LuaErrorException(Where(2) + (args.Length == 0 ? fmt : string.Format(fmt, args))); }
		public void L_Where(int level) { l_.Where(level + 1); }
		public void L_Traceback(ILuaState other, string message, int level)
		{
			KeraLuaState o = (KeraLuaState)other;
			l_.Traceback(o.l_, message, o == this ? level + 1 : level);
		}
	}
}
