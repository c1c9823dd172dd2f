/*
 * Animates a radar panel with three parts: expanding, fading wave sprites spawned by AddWave; a
 * looping background sprite animation; and a button icon whose alpha swings back and forth. Waves
 * live in wave_list_. Each is destroyed together with its GameObject when its time reaches time_,
 * or when ClearWave runs. AddWave takes the wave colour from the first threshold_ entry that the
 * distance does not exceed, pairing color_ and threshold_ by index.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Scene.Map {
public class MapEnemyRadar : MonoBehaviour {
	private class WaveData {
		public	tk2dSprite	sprite_;
		public	float		time_;
	}
	private LinkedList<WaveData>	wave_list_ = new LinkedList<WaveData>();

	private int						back_ground_animation_index_;
	private float					back_ground_animation_timer_;

	private float					button_icon_animation_timer_;
	private bool					button_icon_animation_timer_direction_;


	[SerializeField]	private tk2dSpriteCollectionData	sprite_collection_data_;

	[SerializeField]	private Color[]				color_ = new Color[0];
	/// <summary>
	/// The first entry that is greater than or equal to the distance wins, so the entries should
	/// ascend for every range to be reachable.
	/// </summary>
	[SerializeField]	private float[]				threshold_ = new float[0];

	[SerializeField]	private float				start_scale_;
	[SerializeField]	private float				end_scale_ = 1.0f;
	[SerializeField]	private float				time_ = 1.0f;

	[SerializeField]	private tk2dSprite			back_ground_animation_;
	[SerializeField]	private string[]			back_ground_animation_sprite_names_ = new string[0];
	[SerializeField]	private float				back_ground_animation_second_per_frame_ = 1.0f;

	[SerializeField]	private tk2dSprite			button_icon_;
	[SerializeField]	private float				button_icon_animation_time_ = 1.0f;

	void Update () {
		//	波の更新
		LinkedListNode<WaveData> node = wave_list_.First;
		// The next node is saved first, so removing an expired wave doesn't break the loop.
		while( node != null ) {
			LinkedListNode<WaveData> target = node;
			node = node.Next;

			WaveData wave = target.Value;
			wave.time_ += Time.deltaTime;
			if( wave.time_ < time_ ) {
				// rate goes from 0 to 1 over time_. With start 0, end 1 and time_ 1, at 0.25 s the
				// scale is 0.25 and the alpha 0.75.
				float rate = wave.time_/time_;
				wave.sprite_.scale = Vector3.one * ( start_scale_+( end_scale_-start_scale_ )*rate );
				Color color = wave.sprite_.color;
				color.a = 1.0f - rate;
				wave.sprite_.color = color;
			} else {
				Object.Destroy( wave.sprite_.gameObject );
				wave_list_.Remove( target );
			}
		}

		//	背景アニメーションの更新
		back_ground_animation_timer_ += Time.deltaTime;
		if( back_ground_animation_timer_ >= back_ground_animation_second_per_frame_ ) {
			// The timer is reset to 0 rather than reduced by the period, so any overshoot is
			// dropped.
			back_ground_animation_timer_ = 0.0f;
			back_ground_animation_index_++;
			if( back_ground_animation_index_ >= back_ground_animation_sprite_names_.Length ) {
				back_ground_animation_index_ = 0;
			}
			back_ground_animation_.spriteId = back_ground_animation_.GetSpriteIdByName( back_ground_animation_sprite_names_[back_ground_animation_index_] );
		}

		//	ボタンアイコンのアニメーション
		if( button_icon_animation_timer_direction_ ) {
			button_icon_animation_timer_ += Time.deltaTime;
			if( button_icon_animation_timer_ >= button_icon_animation_time_ ) {
				button_icon_animation_timer_ = button_icon_animation_time_;
				button_icon_animation_timer_direction_ = false;
			}
		} else {
			button_icon_animation_timer_ -= Time.deltaTime;
			if( button_icon_animation_timer_ < 0.0f ) {
				button_icon_animation_timer_ = 0.0f;
				button_icon_animation_timer_direction_ = true;
			}
		}
		button_icon_.color = new Color( 1, 1, 1, button_icon_animation_timer_/button_icon_animation_time_ );
	}

	/// <summary>
	/// Each activation restarts the icon at alpha 0.
	/// </summary>
	void OnEnable() {
		button_icon_animation_timer_ = 0.0f;
		button_icon_animation_timer_direction_ = false;
		button_icon_.color = new Color( 1, 1, 1, button_icon_animation_timer_/button_icon_animation_time_ );
	}

	//	新しい波を追加する
	public void AddWave( float distance ) {
		// Waves are not spawned while the panel is inactive, since Update could not animate or
		// remove them.
		if( !gameObject.activeInHierarchy ) {
			return;
		}

		// Stays -1 when the distance is beyond every threshold, and then no wave is made. With
		// thresholds {5, 10}, a distance of 7 picks index 1.
		int color_index = -1;
		for( int i = 0; i < threshold_.Length; i++ ) {
			if( distance <= threshold_[i] ) {
				color_index = i;
				break;
			}
		}

		if( color_index >= 0 && color_index < color_.Length ) {
			//	GameObjectの生成
			GameObject game_object = new GameObject();
			game_object.name = "Wave";
			game_object.layer = LayerMask.NameToLayer( "UI" );
			game_object.transform.parent = transform;

			//	TK2Dスプライトの追加
			tk2dSprite sprite = tk2dSprite.AddComponent( game_object, sprite_collection_data_, 0 );

			//	情報の初期化
			game_object.transform.localPosition = new Vector3( 0, 0, -0.1f );
			sprite.scale = Vector3.one*start_scale_;
			Color color = color_[color_index];
			// Alpha always starts at 1 whatever the configured colour; Update then fades it out.
			color.a = 1.0f;
			sprite.color = color;

			//	リストの追加
			WaveData wave = new WaveData();
			wave.sprite_ = sprite;
			wave.time_ = 0.0f;
			wave_list_.AddLast( wave );
		}
	}

	//	波を削除する
	public void ClearWave() {
		// Destroys each wave's GameObject and empties the list.
		while( wave_list_.First != null ) {
			Object.Destroy( wave_list_.First.Value.sprite_.gameObject );
			wave_list_.RemoveFirst();
		}
	}
}

}
