using UnityEngine;

//
// セーブするゲームデータ
//
namespace Haunted
{
	//
	// クラス名やフィールドの変更の時の注意点
	//
	// ObjectConvertでフィールドの宣言順にバイト変換するので、セーブデータと合わなくなります。
	//
	public class GameData
	{
		/// <summary>
		/// Text longer than this length is cut off on save, and changing the length shifts every
		/// later field in the saved bytes.
		/// </summary>
		[ObjectConvert.FixedString(Constants.kMaxChapterNameLength)]
		string chapter_name_ = string.Empty;

		[ObjectConvert.FixedString(Constants.kMaxMapSceneNameLength)]
		string map_scene_name_ = string.Empty;

		Vector3Class player_position_ = new Vector3Class();
		float player_rotation_y_;

		/// <summary>
		/// Only the first character_count_ slots are filled; the rest stay null and are skipped by
		/// every search.
		/// </summary>
		Character[] characters_ = new Character[Constants.kMaxPartyCharacter];
		int character_count_;
		/// <summary>
		/// -1 means no controlled character, which GameDataForLua turns into nil.
		/// </summary>
		int current_character_index_ = -1;

		[ObjectConvert.FixedString(Constants.kMaxItemNameLength)]
		string[] items_ = new string[Constants.kMaxItemPossession];
		int item_count_;

		bool flashlight_enable_;
		/// <summary>
		/// Starts full; the setter keeps it between 0 and kMaxFlashlightBattery.
		/// </summary>
		float flashlight_battery_ = Constants.kMaxFlashlightBattery;

		Flags adventure_flags_ = new Flags(Constants.kMaxAdventureFlag);

		// メッセージログ(古い順、いっぱいになったら古いものから消えます)
		[ObjectConvert.FixedString(Constants.kMaxAdvnetureNameLength)]
		string[] message_log_names_ = new string[Constants.kMaxMessageLogData];

		[ObjectConvert.FixedString(Constants.kMaxAdventureMessageLength)]
		string[] message_log_messages_ = new string[Constants.kMaxMessageLogData];

		[ObjectConvert.FixedString(Constants.kMaxAdvnetureVoiceFileNameLength)]
		string[] message_log_voice_ids_ = new string[Constants.kMaxMessageLogData];

		/// <summary>
		/// The three log arrays run in parallel: entry i of each belongs to the same message.
		/// </summary>
		int message_log_count_;

		public string chapter_name
		{
			get { return chapter_name_; }
			set { chapter_name_ = value; }
		}

		public string map_scene_name
		{
			get { return map_scene_name_; }
			set { map_scene_name_ = value; }
		}

		public Vector3 player_position
		{
			get { return player_position_.value; }
			set { player_position_.value = value; }
		}

		public float player_rotation_y
		{
			get { return player_rotation_y_; }
			set { player_rotation_y_ = value; }
		}

		public Character[] characters
		{
			get { return characters_; }
		}

		public int character_count
		{
			get { return character_count_; }
		}

		public int current_character_index
		{
			get { return current_character_index_; }
			set { current_character_index_ = value; }
		}

		public string[] items
		{
			get { return items_; }
		}

		public int item_count
		{
			get { return item_count_; }
		}

		public bool flashlight_enable
		{
			get { return flashlight_enable_; }
			set { flashlight_enable_ = value; }
		}

		public float flashlight_battery
		{
			get { return flashlight_battery_; }
			set { flashlight_battery_ = Mathf.Clamp(value, 0, Constants.kMaxFlashlightBattery); }
		}

		public float max_flashlight_battery
		{
			get { return Constants.kMaxFlashlightBattery; }
		}

		public Flags adventure_flags
		{
			get { return adventure_flags_; }
		}

		public string[] message_log_names
		{
			get { return message_log_names_; }
		}

		public string[] message_log_messages
		{
			get { return message_log_messages_; }
		}

		public string[] message_log_voice_ids
		{
			get { return message_log_voice_ids_; }
		}

		public int message_log_count
		{
			get { return message_log_count_; }
		}

		// データベースからキャラクターをパーティーに加えます(既にいる、満員、データベースに無いときはfalse)
		public bool AddCharacter(string id)
		{
			// A duplicate id or a full party returns false before any Character is built.
			if (SearchCharacter(id) >= 0 || character_count_ >= characters_.Length) {
				return false;
			}
			Character character = new Character();
			if (!character.ReadDatabase(id, true)) {
				return false;
			}
			character.SetFull();
			characters_[character_count_++] = character;
			return true;
		}

		public bool RemoveCharacter(string id)
		{
			int index = SearchCharacter(id);
			if (index < 0) {
				return false;
			}
			// Shifts later entries down one slot; when removing the last entry, the copy count is
			// 0.
			System.Array.Copy(characters_, index + 1, characters_, index, character_count_ - index - 1);
			characters_[--character_count_] = null;
			// 操作キャラクターは同じキャラクター、外れたときは次(最後なら前)のキャラクター
			if (current_character_index_ > index || current_character_index_ >= character_count_) {
				// With three characters and index 2 current, removing index 2 leaves two and moves
				// the current index to 1; removing index 0 with index 2 current also gives 1, the
				// same character.
				--current_character_index_;
			}
			return true;
		}

		public int SearchCharacter(string id)
		{
			for (int i = 0; i < character_count_; ++i) {
				// Every slot below character_count_ is non-null, so id can be read without a
				// check.
				if (characters_[i].id == id) {
					return i;
				}
			}
			return -1;
		}

		/// <summary>
		/// The same id may be held more than once; RemoveItem drops the first match only.
		/// </summary>
		public bool AddItem(string id)
		{
			if (item_count_ >= items_.Length) {
				return false;
			}
			items_[item_count_++] = id;
			return true;
		}

		public bool RemoveItem(string id)
		{
			int index = SearchItem(id);
			if (index < 0) {
				return false;
			}
			System.Array.Copy(items_, index + 1, items_, index, item_count_ - index - 1);
			items_[--item_count_] = null;
			return true;
		}

		public int SearchItem(string id)
		{
			// The search is limited to the used range, so a null id never matches an empty slot
			// past item_count_.
			return System.Array.IndexOf(items_, id, 0, item_count_);
		}

		public void AddMessageLog(string name, string message, string voice_id)
		{
			// When the log is full, the oldest entry is dropped by shifting all entries down one,
			// then the new one is written at the end. With capacity N, the count goes N to N-1 and
			// back to N.
			if (message_log_count_ >= message_log_names_.Length) {
				--message_log_count_;
				System.Array.Copy(message_log_names_, 1, message_log_names_, 0, message_log_count_);
				System.Array.Copy(message_log_messages_, 1, message_log_messages_, 0, message_log_count_);
				System.Array.Copy(message_log_voice_ids_, 1, message_log_voice_ids_, 0, message_log_count_);
			}
			message_log_names_[message_log_count_] = name;
			message_log_messages_[message_log_count_] = message;
			message_log_voice_ids_[message_log_count_] = voice_id;
			++message_log_count_;
		}

		public void ClearMessageLog()
		{
			System.Array.Clear(message_log_names_, 0, message_log_count_);
			System.Array.Clear(message_log_messages_, 0, message_log_count_);
			System.Array.Clear(message_log_voice_ids_, 0, message_log_count_);
			message_log_count_ = 0;
		}

		public byte[] ToBytes()
		{
			return ObjectConvert.Converter.ToBytes(this);
		}

		// セーブされないキャラクターの値(名前、最大HPなど)はデータベースから読み直します
		public void ReadBytes(byte[] bytes)
		{
			// Loads into this instance: arrays of the same length and non-null objects are reused,
			// not replaced.
			ObjectConvert.Converter.ToObject(this, bytes);

			// Must run after loading, because it needs each loaded id.
			for (int i = 0; i < character_count_; ++i) {
				characters_[i].ReadDatabase(characters_[i].id, false);
			}
		}
	}
}
