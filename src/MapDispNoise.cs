/*
 * Drives a film-noise camera effect from how close the current character's black value is to
 * max_black. Init finds or adds a NoiseEffect on the main camera and resets black_state_ to SAFE.
 * Textures and shaders are assigned only when the component is newly added. While active, each
 * Update re-evaluates the level. Only when it changes does Update hide the effect or apply that
 * level's grain and scratch settings. OnDisable deliberately leaves state untouched.
 */
using UnityEngine;

public class MapDispNoise : MonoBehaviour {

	//共通データ
	private Common common_;

	//有効か？
	private bool							activity_;

	//ノイズをかけるクラス
	private NoiseEffect						noise_;

	//Texture
	[SerializeField]
	private Texture							grain_texture_;
	[SerializeField]
	private Texture							scratch_texture_;
	
	//Shader
	[SerializeField]
	private Shader							rgb_shader_;
	[SerializeField]
	private Shader							yuv_shader_;
	
	//黒のおまじない状態
	enum BLACK_STATE{
		SAFE,
		WARNING,
		DENGER,
		NEAR_DEATH,
		DEATH
	}
	private BLACK_STATE								black_state_;

	//制御用
	enum STATE{
		//Blackチェック
		UPDATE_BLACKCHECK,
		//ノイズを増やす
		UPDATE_NOISEIN,
		//ノイズを減らす
		UPDATE_NOISEOUT
	}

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
		//Blackチェック
		UpdateBlackCheck();
	}

	void OnDisable(){
		//Initはしてあげない
	}

	public void Init(){
		//値を初期化
		Camera main_camera = Camera.main;

		// Without a main camera noise_ stays null, and SetVisible and SetNoise then do nothing.
		if(main_camera != null){
			//GameObject
			GameObject game_object = main_camera.gameObject;

			//ノイズスクリプトアタッチ
			noise_ = game_object.GetComponent<NoiseEffect>();
			// An existing NoiseEffect is reused with whatever textures and shaders it already has.
			if(noise_ == null){
				noise_ = game_object.AddComponent<NoiseEffect>();
				noise_.grainTexture		= grain_texture_;
				noise_.scratchTexture	= scratch_texture_;
				noise_.shaderRGB		= rgb_shader_;
				noise_.shaderYUV		= yuv_shader_;
			}

			//Visible無効
			SetVisible(false);
		}
		
		//Blackの状態を初期化
		black_state_ = BLACK_STATE.SAFE;
	}

	public void SetActive(bool active){
		activity_ = active;

		//有効になったら、もう一回初期化しておく
		if(active){
			Init();
		}else{
			SetVisible(false);
		}
	}

	public void SetVisible(bool visible){
		if(noise_ != null){
			//平常の際は毎回消す
			if(black_state_ == BLACK_STATE.SAFE){
				visible = false;
			}

			noise_.enabled = visible;
		}
	}

	//-----------------------------------------------------------------------------
	//主人公のパラメータを取得
	private Haunted.Character GetCharaParam(){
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
	//Blackのおまじない状態を確認
	private BLACK_STATE CheckBlackState(){
		//取り敢えずSAFEにしておく
		BLACK_STATE black_state = BLACK_STATE.SAFE;

		//主人公パラメータ
		Haunted.Character chara_param = GetCharaParam();
		if(chara_param != null){
			//Blackチェック
			int black_chk = chara_param.black;
			int max_black_chk = chara_param.max_black;

			//Black減少率
			if(black_chk == max_black_chk){
				black_state = BLACK_STATE.DEATH;
			}else if(black_chk >= max_black_chk - max_black_chk * 10/100){
				black_state = BLACK_STATE.NEAR_DEATH;
			}else if(black_chk >= max_black_chk - max_black_chk * 30/100){
				black_state = BLACK_STATE.DENGER;
			}else if(black_chk >= max_black_chk - max_black_chk *  50/100){
				black_state = BLACK_STATE.WARNING;
			}

		}//if(chara_param != null) end
		
		return black_state;
	}//CheckBlackState end

	//-----------------------------------------------------------------------------
	//ノイズを設定
	private void SetNoise(float	grain_min,
						  float	grain_max,
						  float	grain_size,
						  float	scratch_min,
						  float scratch_max)
	{
		//Visible
		SetVisible(true);

		//ノイズクラスが有効かをチェック
		if(noise_ != null){
			noise_.grainIntensityMin	= grain_min;
			noise_.grainIntensityMax	= grain_max;
			noise_.grainSize			= grain_size;

			noise_.scratchIntensityMin	= scratch_min;
			noise_.scratchIntensityMax	= scratch_max;
		}
	}

	//-----------------------------------------------------------------------------
	//Blackチェック
	private void UpdateBlackCheck(){
		//Blackのおまじない状態を確認
		BLACK_STATE black_state = CheckBlackState();

		//変わっていたら更新
		if(black_state != black_state_){
			//状態保存
			black_state_ = black_state;

			//それぞれの状態による処理
			switch(black_state_){
			//平常時
			case BLACK_STATE.SAFE:
				SetVisible(false);
				break;
			//WARNING
			case BLACK_STATE.WARNING:
				//ノイズを設定
				SetNoise(0.1f, 0.2f, 1, 0, 0);
				break;
			//DENGER
			case BLACK_STATE.DENGER:
				SetNoise(0.1f, 0.2f, 2, 0.2f, 0.25f);
				break;
			//NEAR_DEATH
			case BLACK_STATE.NEAR_DEATH:
				//ノイズを設定
				SetNoise(0.2f, 0.3f, 2, 0.5f, 1);
				break;
			//死亡
			case BLACK_STATE.DEATH:
				SetNoise(0.2f, 1f, 5, 0.5f, 1);
				break;
			}//switch(black_state_) end
		}
	}
}
