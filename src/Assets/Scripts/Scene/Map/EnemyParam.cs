/*
 * Holds the per-enemy tuning values for a map enemy: aura visibility, walk and run speeds, search
 * range, how long until the player is lost, random-walk extents, attack amounts, attack-range
 * multipliers, attack duration and an attack effect name. The private fields carry the stored
 * values and their defaults. Each has a matching public property that reads or writes it directly.
 * The class does no computation of its own, so what any value means depends wholly on the code
 * that reads these properties.
 */
using UnityEngine;
using System;

namespace Scene.Map {
	/// <summary>
	/// Serializable lets Unity store an EnemyParam nested inside a serialized component, so every
	/// SerializeField below can be edited in the inspector and its saved value replaces the
	/// initializer default when the object loads.
	/// </summary>
	[Serializable]
	public class EnemyParam {
		/// <summary>
		/// The two aura flags are independent booleans, and the class never forces one off when the
		/// other is on.
		/// </summary>
		[SerializeField] private bool						visible_aura_				= false;		// オーラが可視かどうか.
		[SerializeField] private bool						visible_black_aura_			= false;		// 闇のオーラが可視かどうか.
		/// <summary>
		/// Walk and run speeds are stored separately with no check that run is faster than walk, so
		/// a caller switching gaits must pick the matching property itself.
		/// </summary>
		[SerializeField] private float						walk_speed_					= 0.5f;			// 歩きのスピード.
		[SerializeField] private float						run_speed_					= 1.0f;			// 走りのスピード.
		/// <summary>
		/// The search radius and the search distance are two separate values, 0.75 and 2.0 by
		/// default, and nothing here relates one to the other.
		/// </summary>
		[SerializeField] private float						sarch_radius_				= 0.75f;		// 索敵開始半径.
		[SerializeField] private float						sarch_distance_				= 2.0f;			// 索敵開始距離.
		/// <summary>
		/// Stored as given, with no lower bound, so zero or negative values reach callers
		/// unchanged.
		/// </summary>
		[SerializeField] private float						lost_sight_time_			= 5.0f;			// プレイヤーを見失うまでの時間.
		/// <summary>
		/// The random-move extents on X and Z are kept apart so the wander area can be rectangular
		/// rather than square, 3.0 by 3.0 by default.
		/// </summary>
		[SerializeField] private float						randam_distance_x_			= 3.0f;			// ランダム移動時のX移動距離.
		[SerializeField] private float						randam_distance_z_			= 3.0f;			// ランダム移動時のZ移動距離.
		/// <summary>
		/// Attack amounts are integers, so fractional damage cannot be stored here.
		/// </summary>
		[SerializeField] private int						atk_hp_						= 15;			// 攻撃HP.
		[SerializeField] private int						atk_black_					= 15;			// 攻撃BP.
		/// <summary>
		/// The three range values are multipliers rather than absolute sizes, so their default of
		/// 1.0 leaves whatever base value they scale unchanged.
		/// </summary>
		[SerializeField] private float						start_atk_radius_rate_		= 1.0f;			// 攻撃開始半径の倍率.
		[SerializeField] private float						valid_atk_radius_rate_		= 1.0f;			// 攻撃判定半径の倍率.
		[SerializeField] private float						valid_atk_distance_rate_	= 1.0f;			// 攻撃判定距離の倍率.
		/// <summary>
		/// Stored as a plain float with no unit conversion in this class.
		/// </summary>
		[SerializeField] private float						valid_atk_time_  			= 1.0f;			// 攻撃判定時間.
		[SerializeField] private string						atk_effect_ 				= string.Empty;	// 攻撃エフェクト名.

		////////////////////////////////////////////////////
		/// <summary>歩きの移動速度を設定または取得</summary>
		public float walk_speed {
			// Like every property in this class, the getter returns the backing field, and the
			// setter stores the value as given with no clamping or validation.
			get {
				return walk_speed_;
			}

			set {
				walk_speed_ = value;
			}
		}

		////////////////////////////////////////////////////
		/// <summary>走りの移動速度を設定または取得</summary>
		public float run_speed {
			get {
				return run_speed_;
			}

			set {
				run_speed_ = value;
			}
		}

		////////////////////////////////////////////////////
		/// <summary>索敵半径を設定または取得</summary>
		public float sarch_radius {
			get {
				return sarch_radius_;
			}

			set {
				sarch_radius_ = value;
			}
		}

		////////////////////////////////////////////////////
		/// <summary>索敵検出距離を設定または取得</summary>
		public float sarch_distance {
			get {
				return sarch_distance_;
			}

			set {
				sarch_distance_ = value;
			}
		}

		////////////////////////////////////////////////////
		/// <summary>索敵を解除する時間を設定または取得</summary>
		public float lost_sight_time {
			get {
				return lost_sight_time_;
			}

			set {
				lost_sight_time_ = value;
			}
		}

		////////////////////////////////////////////////////
		/// <summary>ランダム移動時の移動距離を設定または取得</summary>
		public float randam_distance_x {
			get {
				return randam_distance_x_;
			}

			set {
				randam_distance_x_ = value;
			}
		}

		////////////////////////////////////////////////////
		/// <summary>ランダム移動時の移動距離を設定または取得</summary>
		public float randam_distance_z {
			get {
				return randam_distance_z_;
			}

			set {
				randam_distance_z_ = value;
			}
		}

		////////////////////////////////////////////////////
		/// <summary>ヒットポイント攻撃量を設定または取得</summary>
		public int atk_hp {
			get {
				return atk_hp_;
			}

			set {
				atk_hp_ = value;
			}
		}

		////////////////////////////////////////////////////
		/// <summary>黒攻撃量を設定または取得</summary>
		public int atk_black {
			get {
				return atk_black_;
			}

			set {
				atk_black_ = value;
			}
		}

		////////////////////////////////////////////////////
		/// <summary>攻撃開始半径の倍率を設定または取得</summary>
		public float start_atk_radius_rate {
			get {
				return start_atk_radius_rate_;
			}

			set {
				start_atk_radius_rate_ = value;
			}
		}

		////////////////////////////////////////////////////
		/// <summary>攻撃判定半径の倍率を設定または取得</summary>
		public float valid_atk_radius_rate {
			get {
				return valid_atk_radius_rate_;
			}

			set {
				valid_atk_radius_rate_ = value;
			}
		}

		////////////////////////////////////////////////////
		/// <summary>攻撃判定距離の倍率を設定または取得</summary>
		public float valid_atk_distance_rate {
			get {
				return valid_atk_distance_rate_;
			}

			set {
				valid_atk_distance_rate_ = value;
			}
		}

		////////////////////////////////////////////////////
		/// <summary>攻撃の有効時間を設定または取得</summary>
		public float valid_atk_time {
			get {
				return valid_atk_time_;
			}

			set {
				valid_atk_time_ = value;
			}
		}

		////////////////////////////////////////////////////
		/// <summary>攻撃エフェクトを設定または取得</summary>
		public string atk_effect {
			get {
				return atk_effect_;
			}

			set {
				atk_effect_ = value;
			}
		}

		////////////////////////////////////////////////////
		/// <summary>オーラ可視状態を設定または取得</summary>
		public bool visible_aura {
			get {
				return visible_aura_;
			}

			set {
				visible_aura_ = value;
			}
		}

		////////////////////////////////////////////////////
		/// <summary>オーラを黒色に可視状態を設定または取得</summary>
		public bool visible_black_aura {
			get {
				return visible_black_aura_;
			}

			set {
				visible_black_aura_ = value;
			}
		}
	}
}
