/*
 * CharacterData exposes the global game data's character array as a UIScrollList.IStore, so a
 * scroll list can read, add, remove and search characters by name; Clear and Sort do nothing.
 * CharacterStatus is the list row that displays one Character passed to Notify, animating its
 * health gauge with iTween.
 */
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

		/// <summary>
		/// Elements returns the whole array, while Count comes from character_count rather than the
		/// array length.
		/// </summary>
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

		/// <summary>
		/// Add, Remove and Search cast the value to string, so they expect a character name and
		/// throw on any other type.
		/// </summary>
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

// キャラクター一覧の一項目: 名前, アイコン, 体力ゲージ, 黒化度ゲージ.
public class CharacterStatus : UIListItemBase {
	[SerializeField]
	private Transform selectionLine;
	[SerializeField]
	private tk2dTextMesh characterName;
	[SerializeField]
	private tk2dSprite icon;
	[SerializeField]
	private tk2dUIProgressBar hpGauge;
	[SerializeField]
	private tk2dUIProgressBar blackGauge;
	[SerializeField]
	private float hpIncreaseTime = 1.0f;

	/// <summary>
	/// Cached from the last Notify so UpdateBlack can compute the gauge ratio.
	/// </summary>
	private int maxBlack;
	/// <summary>
	/// Holds the health ratio currently on screen, which IncreaseHPSmoothly uses as its starting
	/// point.
	/// </summary>
	private float hpRate;

	public override void SetSelected(bool selected) {
		this.selected = selected;
		selectionLine.gameObject.SetActive(selected);
	}

	public override bool GetSelected() {
		return selected;
	}

	public override void SetMarked(bool marked) {
		this.marked = marked;
	}

	public override bool GetMarked() {
		return marked;
	}

	public override void Notify(object reference) {
		Character character = (Character)reference;
		characterName.text = character.name;
		characterName.Commit();
		// maxBlack must be stored before UpdateBlack, which divides by it.
		maxBlack = character.max_black;
		UpdateBlack(this, character.menu_icon, character.black);
		SetHPRate(Rate(character.hp, character.max_hp));
	}

	// アイコンと黒化度ゲージを更新する
	public static void UpdateBlack(CharacterStatus status, string menuIcon, int black) {
		status.icon.SetSprite(menuIcon);
		status.blackGauge.Value = Rate(black, status.maxBlack);
	}

	// 体力ゲージを今の表示から新しい体力まで滑らかに動かす (iTween.Stop で止まる)
	public static void IncreaseHPSmoothly(CharacterStatus status, int hp, int maxHp) {
		// Each tween frame calls SetHPRate, so hpRate follows the displayed value and a new call
		// continues from wherever the gauge stopped.
		iTween.ValueTo(status.gameObject, iTween.Hash("from", status.hpRate, "to", Rate(hp, maxHp), "time", status.hpIncreaseTime,
			"onupdate", (System.Action<float>)status.SetHPRate));
	}

	private void SetHPRate(float rate) {
		hpRate = rate;
		hpGauge.Value = rate;
	}

	/// <summary>
	/// Returns 0 when max is zero or negative and does not clamp, e.g. 150 over 100 gives 1.5.
	/// </summary>
	private static float Rate(int value, int max) {
		return max > 0 ? (float)value / max : 0.0f;
	}
}
