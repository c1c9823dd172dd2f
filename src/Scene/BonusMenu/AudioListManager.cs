/*
 * Keeps a list of IAudio entries lined up with the rows of a ListManager list box, so the base
 * class's selected row index also indexes the matching entry. Create fills the entries and passes
 * their titles to the base list. Moves, appends and removals apply the same change to the entries
 * as to the rows.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Scene.BonusMenu
{
	public class AudioListManager : ListManager
	{
		public AudioListManager(Transform list, Transform scrollbar, Transform item)
		{
			ListBox = list;
			ScrollBar = scrollbar;
			Item = item;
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
		public int SelectedAudioDataIndex {
			get {
				return SelectedContentTextIndex;
			}
		}
		public IAudio GetSelectedAudio {
			get {
				return AudioData[SelectedAudioDataIndex];
			}
		}
		public string GetSelectedAudioTitle {
			get {
				return AudioData[SelectedAudioDataIndex].Title;
			}
		}
		public string GetSelectedAudioFileName {
			get {
				return AudioData[SelectedAudioDataIndex].FileName;
			}
		}
		public bool GetIsUnknownSelectedAudio {
			get {
				return AudioData[SelectedAudioDataIndex].IsUnknown;
			}
		}
		public string[] GetAvailableFileNames {
			get {
				// Unknown entries are dropped and the rest keep their order, so once any entry is
				// unknown, indexes into this array no longer match SelectedAudioDataIndex.
				return AudioData.Where(d => !d.IsUnknown).Select(d => d.FileName).ToArray();
			}
		}
		public IAudio[] GetAvailableAudio {
			get {
				return AudioData.Where(d => !d.IsUnknown).ToArray();
			}
		}

		public void Create(IAudio[] audioData)
		{
			AudioData = audioData.ToList();
			Create(AudioData.Select(data => data.Title).ToArray());
		}

		public override void MoveNextSelectedItem()
		{
			MoveSelection(() => {base.MoveNextSelectedItem();});
		}

		public override void MovePreviousSelectedItem()
		{
			MoveSelection(() => {base.MovePreviousSelectedItem();});
		}

		public IAudio GetAudioFromIndex(int index)
		{
			return AudioData[index];
		}

		/// <summary>
		/// Swaps the entries at the selected index before and after the base move, so the entry
		/// follows its row; e.g. moving the selection from 2 to 3 swaps entries 2 and 3.
		/// </summary>
		private void MoveSelection(System.Action nextPrevious)
		{
			int	preIndex = SelectedAudioDataIndex;
			IAudio preData = AudioData[preIndex];

			nextPrevious();

			int	curIndex = SelectedAudioDataIndex;
			IAudio curData = AudioData[curIndex];

			AudioData[preIndex] = curData;
			AudioData[curIndex] = preData;
		}
		
		public void AppendChild(Transform newChild, IAudio audioData)
		{
			AppendChild(newChild);
			// Inserts at the front, which shifts every existing entry up by one.
			AudioData.Insert(0, audioData);
		}

		public override void RemoveSelectedItem()
		{
			// This runs before the base removal, while SelectedAudioDataIndex still names the row
			// being removed.
			AudioData.RemoveAt(SelectedAudioDataIndex);
			base.RemoveSelectedItem();
		}

		public override void RemoveAllItems()
		{
			AudioData.Clear();
			base.RemoveAllItems();
		}
	}
}
