/*
 * Animates a message-window "next" indicator by counting frames in two alternating phases. State 0
 * rotates the sprite about Z, then state 1 flips through numbered sprites up and back down, then
 * the cycle restarts. Progress is counted per frame, not per second, so the speed follows the
 * frame rate. OnEnable resets rotation, re-fetches the sprite and shows the first frame before
 * restarting the rotation phase.
 */
using UnityEngine;

public class MessageWindowNextIcon : MonoBehaviour
{
	/// <summary>
	/// 0 selects the rotation phase and 1 the sprite-flip phase; cnt_ counts frames within the
	/// current phase.
	/// </summary>
	private int state_;
	private int cnt_;
	private tk2dSprite icon_;
	
	
    void Start()
    {
		InitRotate();
		InitAnime();
        SetRotate();
    }
	
    void Update()
    {
		switch(state_) {
			case 0:
	      		RunRotate();
				break;
			case 1:
	      		RunAnime();
				break;
		}
    }
  	
  	//アクティブ
	void OnEnable()
	{
		InitRotate();
		InitAnime();
		ChangeAnime(0);
        SetRotate();
    }
 		// 回転初期化
		private void InitRotate()
		{
			Vector3 rot;
			rot.x = 0.0f;
			rot.y = 0.0f;
			rot.z = 0.0f;
			transform.rotation = Quaternion.Euler(rot);
	    }
		
		// アニメ初期化
		private void InitAnime()
		{
	 		icon_ = gameObject.GetComponent<tk2dSprite>();
	    }
		
  		// アニメ実行
		private void ChangeAnime(int cnt)
		{
			// The sprite name is the fixed prefix plus cnt + 1, so ChangeAnime(0) selects the
			// first sprite of the series.
			cnt = 1 + cnt;
			
			icon_.spriteId  = icon_.Collection.GetSpriteIdByName("adv_message_0" + cnt);
		}
		
  		// 回転セット
		private void SetRotate()
		{
			cnt_ = 1;
			state_ = 0;
	    }
		
		// 回転
	    private void RunRotate()
	    {
			cnt_++;
			
			// Turns on even counts only. cnt_ values 2 to 48 give rot_cnt 1 to 24, so there are 24
			// turns of 30°, or 720°, ending at the starting orientation. At cnt_ 50 the phase
			// switches to the sprite flip.
			if(cnt_ % 2 == 0){
	        	int rot_cnt = cnt_ / 2;

				if(rot_cnt > 24){
	        		SetAnime();
	            	return;
	        	}

				Vector3 rot;
				rot.x = 0.0f;
				rot.y = 0.0f;
				rot.z = -30.0f;
				transform.Rotate(rot);
			}
     	}
		
  		private void SetAnime()
		{
			cnt_ = 1;
			state_ = 1;
        }
		
		// アニメ(丸印ぱらぱら)
	    private void RunAnime()
	    {
			cnt_++;
			
			// cnt_ % 1 is always 0, so this block runs every frame.
			if(cnt_ % 1 == 0){
	        	// Each sprite lasts three frames. anime_cnt steps 0,1,2,3,4,5,6, which selects
	        	// sprite suffixes 1,2,3,4,3,2,1; at 7 the rotation phase restarts.
	        	int anime_cnt = cnt_ / 3;

				if(anime_cnt > 6){
	        			SetRotate();
	            	return;
	        	}

				if(anime_cnt <= 3){
					ChangeAnime(anime_cnt);
				} else {
					ChangeAnime(6-anime_cnt);
				}
			}
     	}
}
