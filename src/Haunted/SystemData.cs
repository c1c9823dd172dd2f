/*
 * Holds the system-wide save state: four volume levels, play time, flag sets for unlocked
 * chapters, name tags, endings, album entries, BGM, binaural voices, cast messages and basic
 * knowledge, plus fixed-size BGM and binaural-voice lists. ObjectConvert.Converter turns this
 * object into bytes and fills it back from bytes, working on this instance directly. After a load,
 * ReadBytes calls DataReflection, which pushes the stored volumes into the AudioSystem singleton.
 * Setting a volume property alone does not change playback. SystemDataForLua exposes the flag sets
 * to scripts, and Vector3Class stores a vector as three mutable floats.
 */
using UnityEngine;


//
// セーブデータ
//
namespace Haunted
{
	//
	// クラス名の変更の時の注意点
	//
	// ローカルセーブをされているユーザーはロード出来なくなります。
	//
    public class SystemData
    {
        int play_time_;

        int bgm_list_count_;
        int binaural_voice_list_count_;

		/// <summary>
		/// Volumes start at the Constants defaults and keep them until a load or the properties
		/// overwrite them.
		/// </summary>
		int system_volume_ = Constants.kSystemVolumeDefault;
		int bgm_volume_		= Constants.kBgmVolumeDefault;
		int se_volume_		= Constants.kSeVolumeDefault;
		int voice_volume_	= Constants.kVoiceVolumeDefault;

		/// <summary>
		/// Each Flags is sized by its Constants kind count. Field initializers run before the
		/// constructor body, so Initialize can already index into these.
		/// </summary>
		Flags chapter_flags_ = new Flags(Constants.kChapterKind);
        Flags name_tag_flags_ = new Flags(Constants.kNameTagKind);
        Flags ending_flags_ = new Flags(Constants.kEndingKind);
        Flags album_flags_ = new Flags(Constants.kAlbumKind);
        Flags bgm_flags_ = new Flags(Constants.kBgmKind);
        Flags binaural_voice_flags_ = new Flags(Constants.kBinauralVoiceKind);
        Flags cast_message_flags_ = new Flags(Constants.kCastMessageKind);
        Flags basic_knowledge_flags_ = new Flags(Constants.kBasicKnowledgeKind);

        /// <summary>
        /// Sized by kMaxAlbumCheck, which is separate from the album kind count used by
        /// album_flags_.
        /// </summary>
        Flags album_check_ = new Flags(Constants.kMaxAlbumCheck);

        /// <summary>
        /// The lists have fixed capacity. No member of this class assigns the paired count fields,
        /// which are exposed read-only.
        /// </summary>
        int[] bgm_list_ = new int[Constants.kMaxBgmList];
        int[] binaural_voice_list_ = new int[Constants.kMaxBinauralVoiceList];

        public SystemData()
        {
            Initialize();
        }

		public int system_volume
		{
			get { return system_volume_; }
			set { system_volume_ = value; }
		}

		public int bgm_volume
		{
			get { return bgm_volume_; }
			set { bgm_volume_ = value; }
		}

		public int se_volume
		{
			get { return se_volume_; }
			set { se_volume_ = value; }
		}

		public int voice_volume
		{
			get { return voice_volume_; }
			set { voice_volume_ = value; }
		}

        public int play_time
        {
            get { return play_time_; }
            set { play_time_ = value; }
        }

        /// <summary>
        /// The flag getters return the live Flags objects, so callers change the saved state
        /// directly through them.
        /// </summary>
        public Flags chapter_flags
        {
            get { return chapter_flags_; }
        }

        public Flags name_tag_flags
        {
            get { return name_tag_flags_; }
        }

        public Flags ending_flags
        {
            get { return ending_flags_; }
        }

        public Flags album_flags
        {
            get { return album_flags_; }
        }

        public Flags bgm_flags
        {
            get { return bgm_flags_; }
        }

        public Flags binaural_voice_flags
        {
            get { return binaural_voice_flags_; }
        }

        public Flags cast_message_flags
        {
            get { return cast_message_flags_; }
        }

        public Flags basic_knowledge_flags
        {
            get { return basic_knowledge_flags_; }
        }

        public Flags album_check
        {
            get { return album_check_; }
        }

        /// <summary>
        /// Returns the array itself, not a copy, so writes go straight into the saved list.
        /// </summary>
        public int[] bgm_list
        {
            get { return bgm_list_; }
        }

        public int bgm_list_count
        {
            get { return bgm_list_count_; }
        }

        public int[] binaural_voice_list
        {
            get { return binaural_voice_list_; }
        }

        public int binaural_voice_list_count
        {
            get { return binaural_voice_list_count_; }
        }

        /// <summary>
        /// Serializes this whole object into the byte form that ReadBytes accepts.
        /// </summary>
        public byte[] ToBytes()
        {
            return ObjectConvert.Converter.ToBytes(this);
        }

        /// <summary>
        /// Fills this existing instance from the bytes rather than creating a new one, then applies
        /// the loaded volumes to audio.
        /// </summary>
        public void ReadBytes(byte[] bytes)
        {
            ObjectConvert.Converter.ToObject(this, bytes);

            DataReflection();
        }

        /// <summary>
        /// Copies the four stored volumes into AudioSystem. Call it after any volume change that
        /// should be heard, since the volume properties only update fields.
        /// </summary>
        public void DataReflection()
        {
            AudioSystem audio_system = AudioSystem.Instance();
            audio_system.system_volume = system_volume_;
            audio_system.bgm_volume = bgm_volume_;
            audio_system.se_volume = se_volume_;
            audio_system.voice_volume = voice_volume_;
        }

        /// <summary>
        /// A fresh object starts with chapter 0 and BGM 0 unlocked.
        /// </summary>
        void Initialize()
        {
            chapter_flags_[0] = true;
            bgm_flags_[0] = true;

            EnableAllFlags();
        }

        void EnableAllFlags()
        {
        }
    }

    //
    // Lua用のSystemDataクラス
    //
    public class SystemDataForLua
    {
        SystemData system_data_;

        /// <summary>
        /// Keeps a reference, not a copy, so every wrapper handed out later sees the current
        /// SystemData state.
        /// </summary>
        public SystemDataForLua(SystemData system_data)
        {
            system_data_ = system_data;
        }

        /// <summary>
        /// Each call builds a new FlagsForLua around the live Flags object, so scripts read and
        /// change the saved flags themselves.
        /// </summary>
        public FlagsForLua GetChapterFlags()
        {
            return new FlagsForLua(system_data_.chapter_flags);
        }

        public FlagsForLua GetNameTagFlags()
        {
            return new FlagsForLua(system_data_.name_tag_flags);
        }

        public FlagsForLua GetEndingFlags()
        {
            return new FlagsForLua(system_data_.ending_flags);
        }

        public FlagsForLua GetAlbumFlags()
        {
            return new FlagsForLua(system_data_.album_flags);
        }

        public FlagsForLua GetBgmFlags()
        {
            return new FlagsForLua(system_data_.bgm_flags);
        }

        public FlagsForLua GetBinauralVoiceFlags()
        {
            return new FlagsForLua(system_data_.binaural_voice_flags);
        }

        public FlagsForLua GetCastMessageFlags()
        {
            return new FlagsForLua(system_data_.cast_message_flags);
        }

        public FlagsForLua GetBasicKnowladgeFlags()
        {
            return new FlagsForLua(system_data_.basic_knowledge_flags);
        }
    }

    //
    // Vector3構造体の値を変更してもバイト変換後は変更されない問題を抱えているので、独自のVector3クラスを作って対処します
    //
    public class Vector3Class
    {
        float x_;
        float y_;
        float z_;

        public Vector3Class()
        {
        }

        public float x
        {
            get { return x_; }
            set { x_ = value; }
        }

        public float y
        {
            get { return y_; }
            set { y_ = value; }
        }

        public float z
        {
            get { return z_; }
            set { z_ = value; }
        }

        /// <summary>
        /// The getter builds a fresh Vector3 each time, so changing the returned struct is not
        /// written back. Assign through this setter or through x, y and z to update the stored
        /// floats.
        /// </summary>
        public Vector3 value
        {
            get { return new Vector3(x_, y_, z_); }
            set { x_ = value.x;  y_ = value.y;  z_ = value.z; }
        }
    }
}
