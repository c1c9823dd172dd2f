/*
 * A scene component that plays entries from a list of IAudio as background music or voice through
 * AudioSystem. Each clip is loaded from Resources at Path plus the entry's file name. Path is set
 * to the BGM folder in Awake, and the ChangePath methods switch it. PlayedIndex remembers the
 * current entry and wraps at both ends, so next and previous cycle through the list. The
 * list-based play methods all end in Play(int) or PlayVoice(int), which do nothing for a negative
 * index or an empty list. PlayThisVoice plays a file by name without touching the list, and the
 * SY_ methods play the cancel, decide and cursor system sounds.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Scene.BonusMenu
{
	public class BonusAudioManager : MonoBehaviour
	{
		private const string DEFAULT_BGM_NAME = "CORP-BD-BGM011-TITLE";
		private static BonusAudioManager _bonusAudioManager;
		/// <summary>
		/// Looked up on first use from the scene object named "Bonus Sound" and cached after that.
		/// It stays null while no such object exists, so callers must check it.
		/// </summary>
		public static BonusAudioManager Instance {
			get {
				if (_bonusAudioManager == null)
				{
					GameObject obj = GameObject.Find("Bonus Sound");
					if (obj != null)
					{
						_bonusAudioManager = obj.GetComponent<BonusAudioManager>();
					}
				}
				return _bonusAudioManager;
            }
        }

		void Awake() { Path = "Audio/BGM"; }
		public string Path { get; set; }
		private AudioSystem _audioSystem;
		private AudioSystem AudioSystemInstance {
			get {
				if (_audioSystem == null)
				{
					_audioSystem = AudioSystem.Instance();
				}
				return _audioSystem;
			}
		}
		private List<IAudio> _iAudio;
		private List<IAudio> AudioData {
			get {
				if(_iAudio == null)
				{
                    _iAudio = new List<IAudio>();
				}
				return _iAudio;
			}
			set {
				_iAudio = value;
			}
		}
		public bool IsPlayingBGM { get { return AudioSystemInstance.IsPlayingBgm(); } }
		public bool IsPlayingVoice { get { return AudioSystemInstance.IsPlayingVoice(); } }
		public int GetAudioCount { get { return AudioData.Count; } }
		private int _playedIndex = 0;
		private int PlayedIndex {
			get {
				return _playedIndex;
			}
			set {
				// Only Count and -1 wrap; e.g. with 5 entries, stepping forward from 4 stores 5,
				// which becomes 0, and stepping back from 0 stores -1, which becomes 4. Any other
				// value is stored as given.
				_playedIndex = value == GetAudioCount ? 0 : value == -1 ? GetAudioCount - 1 : value;
			}
		}
		public string GetPlayingAudioTitle	{
			get {
				return AudioData[PlayedIndex].Title;
			}
		}

		/// <summary>
		/// Replaces the whole list. PlayedIndex is not reset, so Play(int) clamps it if the new
		/// list is shorter.
		/// </summary>
		public void AddNewAudio(IAudio[] audio)
		{
			AudioData.Clear();
			AudioData.AddRange(audio);
		}
		
		public void PlayDefaultBGM()
		{
			AudioSystemInstance.PlayBgm(UnityEngine.Resources.Load<AudioClip>(Path + "/" + DEFAULT_BGM_NAME), true);
		}

		public void Play()
		{
			Play(PlayedIndex);
		}

		public void PlayVoice()
		{
		    PlayVoice(PlayedIndex);
		}

		public void Play(IAudio audio)
		{
			// IndexOf and FindIndex give -1 when there is no match, and Play(int) ignores -1.
			Play(AudioData.IndexOf(audio));
		}

		public void PlayByTitle(string title)
		{
			Play(AudioData.FindIndex(data => data.Title == title));
		}

		public void PlayByFileName(string fileName)
		{
			Play(AudioData.FindIndex(data => data.FileName == fileName));
		}

		public void NextPlay()
		{
			PlayedIndex++;
			Play(PlayedIndex);
		}

		public int NextPlayVoice()
		{
			PlayedIndex++;
			return PlayVoice(PlayedIndex);
		}

		public void PreviousPlay()
		{
			PlayedIndex--;
			Play(PlayedIndex);
		}

		public void PreviousPlayVoice()
		{
			PlayedIndex--;
			PlayVoice(PlayedIndex);
		}

		public void PlayRandom()
		{
			// With more than two entries, it redraws until the pick is neither the current entry
			// nor the one after it; e.g. with PlayedIndex 2 of 5, 2 and 3 are skipped. With two
			// entries it plays the other one, and with one or none it falls back to 0.
			int index = 0;
			if(GetAudioCount > 2)
			{
				do {
					index = Random.Range(0, GetAudioCount);
				} while(index == PlayedIndex || index == PlayedIndex+1);
			}
			else if(GetAudioCount == 2)
			{
				if(PlayedIndex == 0)
					index = 1;
				else
					index = 0;
			}
			Play(index);
		}

		public int PlayVoiceRandom()
		{
			// Makes the same choice as PlayRandom but plays on the voice channel and returns the
			// index that was played.
			int index = 0;
			if(GetAudioCount > 2)
			{
				do {
					index = Random.Range(0, GetAudioCount);
				} while(index == PlayedIndex || index == PlayedIndex+1);
			}
			else if(GetAudioCount == 2)
			{
				if(PlayedIndex == 0)
					index = 1;
				else
					index = 0;
				
			}
			return PlayVoice(index);
		}

		public void Play(int index)
		{
			if (index < 0 || GetAudioCount == 0) return;
			// Clips that are no longer referenced are unloaded before the next one is loaded.
			UnityEngine.Resources.UnloadUnusedAssets();
			// Clamping keeps the index in range; e.g. 9 with 5 entries plays entry 4.
			PlayedIndex = Mathf.Clamp(index, 0, GetAudioCount - 1);
		    AudioSystemInstance.PlayBgm(UnityEngine.Resources.Load<AudioClip>(Path + "/" + AudioData[PlayedIndex].FileName),false);
		}

		public int PlayVoice(int index)
		{
			// When nothing is played, the current index is returned unchanged.
			if (index < 0 || GetAudioCount == 0) return PlayedIndex;
            UnityEngine.Resources.UnloadUnusedAssets();
			PlayedIndex = Mathf.Clamp(index, 0, GetAudioCount - 1);
			AudioSystemInstance.PlayVoice(UnityEngine.Resources.Load<AudioClip>(Path + "/" + AudioData[PlayedIndex].FileName));
			return PlayedIndex;
		}

		public void StopBGM()
		{
			AudioSystemInstance.StopBgm();
		}

		public void ClearAudio()
		{
			AudioData.Clear();
			StopBGM();
		}

		//cast message
		public void PlayVoice(string soundFile)
		{
			PlayVoice(AudioData.FindIndex(a => a.FileName == soundFile));
		}
        
		public void PlayThisVoice(string soundFile)
		{
			// Loads straight from Path without using the list or PlayedIndex.
			AudioSystemInstance.PlayVoice(UnityEngine.Resources.Load<AudioClip>(Path + "/" + soundFile));
			UnityEngine.Resources.UnloadUnusedAssets();
		}

		public void StopVoice()
		{
			AudioSystemInstance.StopVoice();
		}

		public float VoiceTime
		{
			get
			{
				return AudioSystemInstance.getVoicePlayTime();
			}
		}

		public void SY_X()
		{
			AudioSystemInstance.PlaySystem(AudioSystem.SystemClip.kCancel);
		}

		public void SY_Others()
		{
			AudioSystemInstance.PlaySystem(AudioSystem.SystemClip.kDecide);
		}

		public void SY_LR()
		{
			AudioSystemInstance.PlaySystem(AudioSystem.SystemClip.kCursor);
        }

        /// <summary>
        /// These set the path on Instance, not on this object.
        /// </summary>
        public void ChangePathForBGM()
        {
            Instance.Path = "Audio/BGM";
        }

        public void ChangePathForCastMessage()
        {
            Instance.Path = "Audio/Voice/CastMessage";
        }

        public void ChangePathForVoice()
        {
            Instance.Path = "Audio/Voice";
        }
    }
}
