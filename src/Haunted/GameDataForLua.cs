//
// Lua用のGameDataクラス
//
namespace Haunted
{
	/// <summary>
	/// Add and remove results are not returned, so Lua cannot tell whether a call changed anything.
	/// </summary>
	public class GameDataForLua
	{
		GameData game_data_;

		public GameDataForLua(GameData game_data)
		{
			game_data_ = game_data;
		}

		public string GetChapterName()
		{
			return game_data_.chapter_name;
		}

		public void AddCharacter(string id)
		{
			game_data_.AddCharacter(id);
		}

		public void RemoveCharacter(string id)
		{
			game_data_.RemoveCharacter(id);
		}

		// index は 0 から(パーティー外なら nil)
		public CharacterForLua GetCharacter(int index)
		{
			if (index < 0 || index >= game_data_.character_count) {
				return null;
			}
			return new CharacterForLua(game_data_.characters[index]);
		}

		public CharacterForLua GetCurrentCharacter()
		{
			// An index of -1 fails the range check in GetCharacter, so Lua gets nil.
			return GetCharacter(game_data_.current_character_index);
		}

		public int GetCharacterCount()
		{
			return game_data_.character_count;
		}

		public void AddItem(string id)
		{
			game_data_.AddItem(id);
		}

		public void RemoveItem(string id)
		{
			game_data_.RemoveItem(id);
		}

		public int SearchItem(string id)
		{
			return game_data_.SearchItem(id);
		}

		public void AddMessageLog(string name, string message, string voice_id)
		{
			game_data_.AddMessageLog(name, message, voice_id);
		}

		public void ClearMessageLog()
		{
			game_data_.ClearMessageLog();
		}

		public bool GetFlashlightEnable()
		{
			return game_data_.flashlight_enable;
		}

		public void SetFlashlightEnable(bool enable)
		{
			game_data_.flashlight_enable = enable;
		}

		public float GetMaxFlashlightBattery()
		{
			return game_data_.max_flashlight_battery;
		}

		public float GetFlashlightBattery()
		{
			return game_data_.flashlight_battery;
		}

		public void SetFlashlightBattery(float battery)
		{
			game_data_.flashlight_battery = battery;
		}

		public void AddFlashlightBattery(float battery)
		{
			// Goes through the clamping setter, so adding past the max stops at the max and the
			// battery never drops below 0.
			game_data_.flashlight_battery += battery;
		}

		public FlagsForLua GetAdventureFlags()
		{
			// Each call makes a new wrapper over the same Flags, so its writes reach the save data
			// directly.
			return new FlagsForLua(game_data_.adventure_flags);
		}
	}
}
