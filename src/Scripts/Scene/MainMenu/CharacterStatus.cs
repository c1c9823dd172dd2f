using ForUniLua;
using Haunted;
using UI.List;
using UnityEngine;

namespace Scene.MainMenu {
	public class CharacterData : UIScrollList.IStore {
		public CharacterData() {
		}

		public object this[int index] {
			get {
				return Common.Instance().game_data.characters[index];
			}
			set {
				Common.Instance().game_data.characters[index] = (Character)value;
			}
		}

		public object[] Elements {
			get {
				return Common.Instance().game_data.characters;
			}
		}

		public int Count {
			get {
				return Common.Instance().game_data.character_count;
			}
		}

		public bool Add(object value) {
			return Common.Instance().game_data.AddCharacter((string)value);
		}

		public bool Remove(object value)
		{
			return Common.Instance().game_data.RemoveCharacter((string)value);
		}

		public void Clear() {
		}

		public int Search(object value) {
			return Common.Instance().game_data.SearchCharacter((string)value);
		}

		public void Sort(UIScrollList.SortOrder sort_order) {
		}
	}
}
