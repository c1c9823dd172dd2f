/*
 * Shows the player character's stamina as a horizontally clipped sprite. The gauge is active only
 * when a character is set and SetActive(true) has been called; either setter rechecks this. Update
 * clips the sprite to stamina over max_stamina and hides the gauge once the character is gone.
 */
using UnityEngine;

namespace Scene.Map {
public class MapStaminaGauge : MonoBehaviour {
	private MapPlayerCharacter player_character_;
	private bool active_;

	[SerializeField]	private tk2dClippedSprite clipped_sprite_;

//	プレイヤーのキャラクターを加えて、表示を切り替え.
	public MapPlayerCharacter player_character {
		set {
			player_character_ = value;
			SetSelfActive();
		}
	}

//	更新処理.
	private void Update () {
		//	プレイヤーのキャラクターがあったら
		if( player_character_ != null ) {
			float frame = 0.0f;
			if( player_character_.max_stamina > 0 ) {
				// A max_stamina of zero or less leaves the gauge empty instead of dividing by it.
				frame = player_character_.stamina/player_character_.max_stamina;
			}

			// Only the width fraction changes; the full height is always shown.
			clipped_sprite_.ClipRect = new Rect( 0, 0, frame, 1 );
		} else {
			gameObject.SetActive( false );
		}
	}

//	アクティブの状態を切り替え.
	public void SetActive( bool active ) {
		active_ = active;
		SetSelfActive();
	}

//	アクティブ設定.
	private void SetSelfActive() {
		gameObject.SetActive( player_character_ != null && active_ );
	}
}
}
