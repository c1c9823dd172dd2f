using UniLua;

//
// Lua用のFlagsクラス
//
namespace Haunted
{
	public class FlagsForLua
	{
		Flags flags_;

		public FlagsForLua(Flags flags)
		{
			flags_ = flags;
		}

		// flags:Set(index [, value]) : valueを省略するとtrue
		public static int Set(ILuaState lua)
		{
			// Called as flags:Set, so argument 1 must be the wrapper table.
			if (!lua.IsTable(1)) {
				return lua.L_Error("Set is function not static.");
			}
			lua.GetField(1, "this");
			FlagsForLua self = lua.ToObject(-1) as FlagsForLua;
			lua.Pop(1);

			// Fewer than three stack values means no value was passed, so the flag is set to true.
			// An index outside the flags throws.
			self.flags_[lua.ToInteger(2)] = lua.GetTop() < 3 || lua.ToBoolean(3);

			lua.SetTop(0);
			return 0;
		}

		public bool Get(int index)
		{
			return flags_[index];
		}

		public void Reset(int index)
		{
			flags_[index] = false;
		}
	}
}
