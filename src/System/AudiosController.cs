/*
 * Caches AudioClips by string key in a dictionary created on first use. LoadAudioClip and the
 * indexer setter both add only when the key is new, so the first registration for a key wins and
 * later ones are silently ignored. The getter returns null for an unknown key. LoadAudioClip
 * returns the instance so loads can be chained.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Scene.OptionMenu
{
	/// <summary>
	/// オーディオデータのリソースを使用するときに補助する。
	/// </summary>
	public class AudiosController
	{
		#region Field
		/// <summary>
		/// 保管用データ。
		/// </summary>
		private Dictionary<string, AudioClip> _audioData;
		#endregion

		#region Constructor
		/// <summary>
		/// 新規登録のみ可能
		/// </summary>
		public AudiosController(){}
		#endregion

		#region Method
		/// <summary>
		/// リソースフォルダからオーディオデータをロードする。<br/>
		/// 登録キーが競合したら無視するので、演算を止めなくなる。
		/// </summary>
		/// <param name="audio_path">Resouces以降の相対パス</param>
		/// <param name="key">登録キー</param>
		/// <returns>メソッドチェーン用で自身を返す</returns>
		public AudiosController LoadAudioClip(string audio_path, string key)
		{
			if (!AudioData.ContainsKey(key))
			{
				// If the path does not load, null is stored under the key, and later loads for
				// that key are then ignored as well.
				AudioData.Add(key, Resources.Load<AudioClip>(audio_path));
			}
			return this;
		}
		#endregion

		#region Indexer
		public AudioClip this[string key]
		{
			get
			{
				return AudioData.ContainsKey(key) ? AudioData[key] : null;
			}
			set
			{
				if (!AudioData.ContainsKey(key))
				{
					// Like LoadAudioClip, assigning to an existing key does not replace its clip.
					AudioData.Add(key, value);
				}
			}
		}
		#endregion
		#region Accessor
		/// <summary>
		/// Creates the dictionary on first access, so every member can use it without a null check.
		/// </summary>
		private Dictionary<string, AudioClip> AudioData
		{
			get 
			{
				if (_audioData == null)
				{
					_audioData = new Dictionary<string, AudioClip>();
				}
				return _audioData;
			}
		}
		#endregion
	}
}
