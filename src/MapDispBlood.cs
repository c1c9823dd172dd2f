/*
 * Shows a pulsing blood overlay whose strength follows the current character's HP ratio. Update
 * runs a three-state machine. The HP check chooses a target scale, alpha and duration; fade-in
 * interpolates up to those targets and fade-out returns to scale 1 and alpha 0; then the HP check
 * runs again, so any non-SAFE level keeps pulsing. Init resets the overlay, state_ and hp_state_,
 * and runs both from SetActive(true) and from OnDisable. SetVisible will not show the overlay
 * while hp_state_ is SAFE, so hp_state_ must be set before SetBlood shows it.
 */
using UnityEngine;

public class MapDispBlood : MonoBehaviour {

	//共通データ
	private Common common_;

	//有効か？
	private bool							activity_;

	//制御用
	enum STATE {
		//HP状態チェック
		UPDATE_HPCHECK,
		//スケール・アルファ値を上げる
		UPDATE_BLOODIN,
		//スケール・アルファ値を下げる
		UPDATE_BLOODOUT
	}

	//HP状態
	enum HP_STATE {
		SAFE,
		WARNING,
		DENGER,
		NEAR_DEATH
	}

	/// <summary>
	/// If this is left unassigned in the inspector, Init finds the child by name.
	/// </summary>
	[SerializeField]
	private Transform									blood_;

	private STATE										state_;
	private HP_STATE									hp_state_;

	/// <summary>
	/// Holds the target scale minus 1, the extra scale above 1. alpha_cnt_ holds the target alpha.
	/// Both are reused when the HP level stays the same.
	/// </summary>
	private float										scale_cnt_;				//スケール値カウント
	private float										alpha_cnt_;				//アルファ値カウント
	private float										time_cnt_;				//タイマーカウント
	private float										time_max_;				//エフェクト時間


//----------------------------------------------------
//	メソッド
//----------------------------------------------------
	// Use this for initialization
	void Start () {
		//初期化
		common_ = Common.Instance();

		//状態を初期化
		SetActive(true);
	}
	
	// Update is called once per frame
	void Update () {
		//無効の際は更新しない
		if(activity_ == false){
			return;
		}

		switch(state_){
		//HPチェック中
		case STATE.UPDATE_HPCHECK:
			UpdateHpCheck();
			break;
		case STATE.UPDATE_BLOODIN:
			UpdateBloodIn();
			break;
		case STATE.UPDATE_BLOODOUT:
			UpdateBloodOut();
			break;

		}//switch end
	}

	void OnDisable(){
		Init();
	}

	public void Init(){
		//値を初期化
		if(blood_ == null){
			// Resolved lazily here, since Init can run from OnDisable as well as from Start.
			blood_ = transform.FindChild("ef_edge_blood_00");
		}

		// Neutral values: full size and fully transparent.
		ChangeBloodScale(1f);
		ChangeBloodAlpha(0.0f);

		//Visible無効
		SetVisible(false);

		//状態を戻しておく
		state_    = STATE.UPDATE_HPCHECK;
		hp_state_ = HP_STATE.SAFE;
	}

	public void SetActive(bool active){
		activity_ = active;

		//有効になったら、もう一回初期化しておく
		if(active){
			Init();
		}else{
			// Only hides the overlay. state_ and the counters are kept until the next
			// SetActive(true).
			SetVisible(false);
		}
	}

	public void SetVisible(bool visible){
		if(blood_ != null){
			//HPが安全の時は毎回消す
			if(hp_state_ == HP_STATE.SAFE){
				visible = false;
			}

			blood_.gameObject.SetActive(visible);
		}
	}


	//-----------------------------------------------------------------------------
	//主人公のパラメータを取得
	private Haunted.Character GetCharaParam(){
		// Returns null until a character is loaded and the index is in range. CheckHpState treats
		// null as SAFE.
		Haunted.GameData game_data = common_.game_data;
		
		//キャラクター数とカレントキャラクターのインデックスを取得
		int charcount = game_data.character_count;
		int index = game_data.current_character_index;
		
		//ロード完了してなかったらreturn
		if(charcount <= 0){
			return null;
		}
		if(index < 0 || index >= charcount){
			return null;
		}
		
		//主人公のパラメータを返す
		return game_data.characters[index];
	}//GetCharaParam end

	//-----------------------------------------------------------------------------
	//体力状態を確認
	private HP_STATE CheckHpState(){
		//取り敢えずSAFEにしておく
		HP_STATE hp_state = HP_STATE.SAFE;

		//主人公パラメータ
		Haunted.Character chara_param = GetCharaParam();
		if(chara_param != null){
			//HPチェック
			int hp_chk = chara_param.hp;
			int max_hp_chk = chara_param.max_hp;
			
			//HP比率
			if(hp_chk <= max_hp_chk * 10/100){
				hp_state = HP_STATE.NEAR_DEATH;
			}else if(hp_chk <= max_hp_chk * 30/100){
				hp_state = HP_STATE.DENGER;
			}else if(hp_chk <= max_hp_chk * 50/100){
				hp_state = HP_STATE.WARNING;
			}

		}//if(chara_param != null) end

		return hp_state;
	}//CheckHpState end

	//-----------------------------------------------------------------------------
	//血のエフェクトを設定
	private void SetBlood(float	scale,
						  float	alpha,
						  float time)
	{
		// Stores only the extra scale so the fades compute 1 + scale_cnt_*t. A scale of 1.2 is
		// stored as 0.2.
		scale_cnt_	= scale - 1.0f;
		alpha_cnt_	= alpha;

		time_cnt_	= 0f;
		time_max_	= time;

		//スケール・アルファ値を上げる
		state_ = STATE.UPDATE_BLOODIN;
		SetVisible(true);
	}

	//-----------------------------------------------------------------------------
	//HPチェック中
	private void UpdateHpCheck(){
		//体力状態を確認
		HP_STATE hp_state = CheckHpState();

		//変わっていなかったら、同じエフェクトを繰り返す
		if(hp_state == hp_state_){
			//平常時でなければ、もう一度エフェクトをかける
			if(hp_state_ != HP_STATE.SAFE){
				// Repeats the pulse with the stored values. Adding 1f undoes the subtraction made
				// in SetBlood.
				SetBlood(1f + scale_cnt_, alpha_cnt_, time_max_);
			}
		}else{
			//状態保存
			hp_state_ = hp_state;

			//それぞれの状態による処理
			switch(hp_state_){
			case HP_STATE.WARNING:
				SetBlood(1.2f, 0.4f, 1f);
				break;
			case HP_STATE.DENGER:
				SetBlood(1.2f, 0.5f, 0.8f);
				break;
			case HP_STATE.NEAR_DEATH:
				SetBlood(1.3f, 0.6f, 0.6f);
				break;
			}
		}
	}

	//-----------------------------------------------------------------------------
	//スケール・アルファ値を上げる
	private void UpdateBloodIn(){
		//タイマーカウント
		time_cnt_ += Time.deltaTime;
		
		// Linear ramp. For DENGER (0.2 extra scale, 0.5 alpha, 0.8 s), at 0.4 s the scale is 1.1
		// and the alpha 0.25.
		if(time_cnt_ < time_max_){
			//線形補間でスケールとアルファ値を上げていく
			ChangeBloodScale(1.0f + (scale_cnt_ * time_cnt_/time_max_));
			ChangeBloodAlpha(alpha_cnt_ * time_cnt_/time_max_);

		}else{
			//数値を再設定しておく
			ChangeBloodScale(1.0f + scale_cnt_);
			ChangeBloodAlpha(alpha_cnt_);

			//状態移行
			state_ = STATE.UPDATE_BLOODOUT;
			// Reset so the fade-out lasts the same time_max_.
			time_cnt_ = 0f;
		}
	}

	//-----------------------------------------------------------------------------
	//スケール・アルファ値を下げる
	private void UpdateBloodOut(){
		//タイマーカウント
		time_cnt_ += Time.deltaTime;

		if(time_cnt_ < time_max_){
			//線形補間でスケールとアルファ値を下げていく
			ChangeBloodScale(1.0f + (scale_cnt_ - scale_cnt_ * time_cnt_/time_max_));
			ChangeBloodAlpha(alpha_cnt_ - alpha_cnt_ * time_cnt_/time_max_);
		}else{
			//数値を再設定しておく
			ChangeBloodScale(1.0f);
			ChangeBloodAlpha(0.0f);

			//見えなくしておく
			SetVisible(false);
			
			//状態移行
			state_ = STATE.UPDATE_HPCHECK;
		}
	}

	//-----------------------------------------------------------------------------
	//血のスケールを変更
	private void ChangeBloodScale(float scale){
		// Only x and y are scaled; z keeps its value.
		blood_.LocalScaleX(scale);
		blood_.LocalScaleY(scale);

	}//ChangeBloodScale

	//-----------------------------------------------------------------------------
	//血のアルファ値を変更
	private void ChangeBloodAlpha(float alpha){

		//全ての子オブジェクトのアルファ値を変更
		ScriptHelper.EnumerateTransformChildren(blood_, delegate(Transform child){
			if(child.renderer){
				Material material = child.renderer.material;
				
				if(material){
					Color col = new Color();
					
					col.r = 0.5f;
					col.g = 0.5f;
					col.b = 0.5f;
					col.a = alpha;
					
					material.SetColor("_TintColor", col);
				}
			}
		});

	}//ChangeBloodAlpha
}
