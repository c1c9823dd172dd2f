/*
 * Option page that edits four volume channels, indexed 0 BGM, 1 system, 2 SE and 3 voice to match
 * the menu focus. Start loads values from Common.system_data into SoundControllers. It also keeps
 * a "bgm|system|se|voice" snapshot string. Every edit is pushed straight to AudioSystem and
 * redrawn on a progress bar and three digit sprites. Input arrives through static
 * VitaDeviceInputController events added in OnEnable and removed by DisableButton. Left/right
 * steps by 1, holding steps toward multiples of 5, and Start opens a reset dialog. Cross either
 * opens a confirm dialog or slides the page out and loads OptionMenu. allow_operation_ and
 * CurrenScreenEn gate every handler.
 */
using UnityEngine;
using Scene.OptionMenu;
using System.Linq;
using System.Text;

namespace Scene.OptionMenu
{
	public class VolumeSettingMenu : MonoBehaviour
	{
		/// <summary>
		/// Decides which handlers act; writes go through CurrentScreen so MoveSelectionMenuItem
		/// sees the same value.
		/// </summary>
		public Option CurrenScreenEn;
		[System.Serializable]
		public class SoundController
		{
			private const float max_volume_ = 100.0f;
			private float volume_;
			public float Volume { 
				get { 
					return this.volume_; 
				} 
				set {
					this.volume_ = Mathf.Clamp (value, 0.0f, max_volume_);
				}
			}
			/// <summary>
			/// percent is a fraction of the maximum: 0.05 adds 5, and the setter clamps, so 98 + 5
			/// gives 100.
			/// </summary>
			public float UpdateVolume(float percent){
				this.Volume += max_volume_ * percent;
				return this.Volume;
			}
			public tk2dUIProgressBar Bar { get; set; }
			public tk2dSprite Volume_percen_1;
			public tk2dSprite Volume_percen_2; 
			public tk2dSprite Volume_percen_3; 

		}
		/// <summary>
		/// True after the first repeat event of a hold and false again on release; while true,
		/// UpdateVolumeSetting ignores presses so a hold does not also single-step.
		/// </summary>
		private bool button_long_press_;
		/// <summary>
		/// False until the slide-in completes and again after Cross, which blocks the Start and
		/// left/right handlers.
		/// </summary>
		private bool allow_operation_;
		private GameObject volume_confirm_d_;
		private GameObject volume_reset_d_;
		private AudioSystem audios_system_;
		
		private MoveSelectionMenuItem move_selection_item_;
		public SoundController BGM_volume_ = new SoundController();
		public SoundController SE_volume_ = new SoundController();
		public SoundController Voice_volume_ = new SoundController();
		[SerializeField]
		private SoundController system_volume_ = new SoundController();
		[SerializeField]
		private tk2dUIProgressBar system_bar_;
		[SerializeField]
		private tk2dUIProgressBar BGM_bar_;
		[SerializeField]
		private tk2dUIProgressBar SE_bar_;
		[SerializeField]
		private tk2dUIProgressBar voice_bar_;
		[SerializeField]
		private GameObject volume_confirm_dialog_prefab_;
		[SerializeField]
		private GameObject volume_reset_dialog_prefab_;
		[SerializeField]
		private ScreenMenuSlider screen_menu_slider_;
		public string[] btn_start_sprite_name = new string[]{"common_icon_reset","common_icon_reset_on" };
		/// <summary>
		/// Message saved by OnLoadDialogMessage and put back by RestoreScreenMessage.
		/// </summary>
		private string prevoiuse_message_ = string.Empty;
		/// <summary>
		/// Snapshot of the loaded volumes, e.g. "80|70|60|50", read by IsChangeSoundSetting and
		/// SetVolumeToLastSaving.
		/// </summary>
		private string volumeText = string.Empty;
		private void Awake ()
		{
			this.move_selection_item_ = this.GetComponent<MoveSelectionMenuItem> ();
			this.GetComponent<GuideButton> ().enabled = false;
			this.CurrenScreenEn = Option.VolumeSettingMenu;

			this.audios_system_ = AudioSystem.Instance ();
			// The Lua table is 1-based, so entry i + 1 fills menu item i; menu_item_ must hold at
			// least as many items as the table has entries.
			using (ForUniLua.Table volumeSettingStringsTable = HauntedLua.Instance().GetTable("Database.StringTable.volume_setting.explain")) {			
				for (int i = 0; i < volumeSettingStringsTable.GetLength(); i++)
					this.move_selection_item_.menu_item_[i].message_ = volumeSettingStringsTable.GetString(i + 1);
			}
		}
		
		private void Start ()
		{
			// Bars must be attached before loading, because SetVolumeInfo writes each Bar.Value.
			this.BGM_volume_.Bar = this.BGM_bar_;
			this.system_volume_.Bar = this.system_bar_;
			this.SE_volume_.Bar = this.SE_bar_;
			this.Voice_volume_.Bar = this.voice_bar_;
			this.LoadVolumeSettingOnly();
		}
		void OnEnable ()
		{
			// The events are static, so every handler added here has a matching removal in
			// DisableButton.
			VitaDeviceInputController.OnkCrossButtonEDown += this.HandleOnkCrossButtonEDown;
			VitaDeviceInputController.OnkStartButtonEDown += this.HandleOnkStartButtonEDown;
			
			// Down does a single step, Repeat handles holds, and Up restores the repeat timing.
			VitaDeviceInputController.OnkLeftButtonEDown += this.UpdateVolumeSetting;
			VitaDeviceInputController.OnkLeftButtonERepeat += this.OnButtonLeftRightLongPress;
			VitaDeviceInputController.OnkLeftButtonEUp += this.OnButtonLeftRightEUp;
			VitaDeviceInputController.OnkRightButtonEDown += this.UpdateVolumeSetting;
			VitaDeviceInputController.OnkRightButtonERepeat += this.OnButtonLeftRightLongPress;
			VitaDeviceInputController.OnkRightButtonEUp += this.OnButtonLeftRightEUp;
			this.screen_menu_slider_.OnScreenPageSlidingInCompleted += this.HandleOnScreenPageSlidingInCompleted;
			this.screen_menu_slider_.OnScreenPageSlidingOutCompleted += this.HandleOnScreenPageSlidingOutCompleted;
			Transform title_object = this.transform.Find ("Title").transform;
			Transform start_button = this.transform.Find ("StartButton").transform;
			// GameObject.Find returns null when nothing matches, so each path must exist in the
			// scene or reading .transform throws.
			Transform volume_setting_gp = GameObject.Find("Parent/VolumeSettingMenuGroup/BGM").transform;
			Transform volume_setting_sys = GameObject.Find("Parent/VolumeSettingMenuGroup/System").transform;
			Transform volume_setting_se = GameObject.Find("Parent/VolumeSettingMenuGroup/SE").transform;
			Transform volume_setting_vice = GameObject.Find("Parent/VolumeSettingMenuGroup/Voice").transform;
			Transform messages = GameObject.Find("Parent/Message").transform;
			// Four slide groups numbered 1 to 4, each moving its objects through the three
			// positions given.
			screen_menu_slider_.AddNewGroup (new ScreenMenuSlider.TransitionObjectsGroup (1)
			                                 
				.AddTransitonObjectGroup (new ScreenMenuSlider.TransitionObject (title_object, new Vector3 (-232.3f, 400f, 0f), new Vector3 (-232.3f, 222f, 0f), new Vector3 (-232.3f, 400f, 0f)))
				.AddTransitonObjectGroup (new ScreenMenuSlider.TransitionObject (volume_setting_gp, new Vector3 (865f, 0f, 1f), new Vector3 (0f, 0f, 1f), new Vector3 (-734f, 0f, 0f)))
				.AddTransitonObjectGroup (new ScreenMenuSlider.TransitionObject (start_button, new Vector3 (388f, -400f, -31f), new Vector3 (388f, -240f, -31f), new Vector3 (388f, -400f, -31f))))
			        .AddNewGroup( new ScreenMenuSlider.TransitionObjectsGroup( 2)
			                     .AddTransitonObjectGroup( new ScreenMenuSlider.TransitionObject( volume_setting_sys, 
				                                                               new Vector3( 865f, -45f, 1f), 
				                                                               new Vector3( 0f, -45f, 1f), 
				                                                               new Vector3( -734f, -45f, 1f)))
			                     .AddTransitonObjectGroup( new ScreenMenuSlider.TransitionObject( messages, 
				                                                               new Vector3( 268f, -484f, -30f), 
				                                                               new Vector3( 268f, -304.5f, -30f), 
				                                                               new Vector3( 268f, -484f, -30f))))
			        .AddNewGroup( new ScreenMenuSlider.TransitionObjectsGroup( 3)
			                     .AddTransitonObjectGroup( new ScreenMenuSlider.TransitionObject( volume_setting_se, 
				                                                               new Vector3( 865f, -90f, 1f), 
				                                                               new Vector3( 0f, -90f, 1f), 
				                                                               new Vector3( -734f, -90f, 1f))))
			        .AddNewGroup( new ScreenMenuSlider.TransitionObjectsGroup( 4)
			                     .AddTransitonObjectGroup( new ScreenMenuSlider.TransitionObject( volume_setting_vice, 
				                                                               new Vector3( 865f, -135f, 1f), 
				                                                               new Vector3( 0f, -135f, 1f), 
				                                                               new Vector3( -734f, -135f, 1f))));
		
		}

		/// <summary>
		/// The page slid out, so control passes to the OptionMenu scene.
		/// </summary>
		private void HandleOnScreenPageSlidingOutCompleted ()
		{
			this.allow_operation_ = true;
			Common.Instance ().LoadLevel ("OptionMenu");
		}

		private void HandleOnScreenPageSlidingInCompleted ()
		{
			this.GetComponent<GuideButton>().enabled = true;
			this.allow_operation_ = true;
		}
		public void SlideOutVolumeSettingScreen ()
		{
			// Input is unsubscribed first so no press is handled while the page slides.
			this.DisableButton ();
			Destroy(volume_confirm_d_);
			this.screen_menu_slider_.StartScreenPageOutGroup ();
		}
		private void HandleOnkCrossButtonEDown()
		{
			
			if (this.CurrenScreenEn == Option.VolumeSettingMenu) {
				// Presses during a slide or a level load are dropped, so repeated presses cannot
				// stack dialogs or transitions.
				if (screen_menu_slider_.IsTransiting || Common.Instance ().is_level_loading) {
					return;
				}
				this.allow_operation_ = false;
				
				this.audios_system_.PlaySystem(AudioSystem.SystemClip.kCancel);
				// Compares system_data with the snapshot taken in LoadVolumeSettingOnly.
				if (this.IsChangeSoundSetting()) {
					this.volume_confirm_d_ = Instantiate (this.volume_confirm_dialog_prefab_, Vector3.zero, Quaternion.identity) as GameObject;
					this.volume_confirm_d_.transform.parent = this.transform.parent;
				
					// The dialog sits 90 units above the parent and 30 less in z.
					this.volume_confirm_d_.transform.position = new Vector3 (this.transform.parent.position.x, 
				                                                         this.transform.parent.position.y + 90, 
				                                                         this.transform.parent.position.z - 30);
					// Leaving VolumeSettingMenu stops all volume handlers while the dialog is
					// open.
					this.CurrentScreen = Option.VolumeConfirmDialog;
					this.GetComponent<GuideButton> ().enabled = false;
					VolumeSettingConfirmDialog confirm_message_dialog = this.volume_confirm_d_.GetComponent<VolumeSettingConfirmDialog> ();
					if (confirm_message_dialog != null) {
						confirm_message_dialog.volume_setting_menu_ = this;
					}
				} 
				else {
					this.DisableButton ();
					this.screen_menu_slider_.StartScreenPageOutGroup ();
				}
			}
		}
		private void HandleOnkStartButtonEDown ()
		{
			if (this.CurrenScreenEn == Option.VolumeSettingMenu && this.allow_operation_) {
				this.GetComponent<GuideButton> ().enabled = false;
				this.audios_system_.PlaySystem (AudioSystem.SystemClip.kDecide);
				this.volume_reset_d_ = Instantiate (this.volume_reset_dialog_prefab_, 
				                                    Vector3.zero, Quaternion.identity) as GameObject;
				this.volume_reset_d_.transform.parent = this.transform.parent;
				this.volume_reset_d_.transform.position = new Vector3 (this.transform.parent.position.x, 
				                                                       this.transform.parent.position.y + 90, 
				                                                       this.transform.parent.position.z - 30);
				this.CurrentScreen = Option.VolumeResetDialog;
				VolumeResetDialog confirm_message_dialog = this.volume_reset_d_.GetComponent<VolumeResetDialog> ();
				if (confirm_message_dialog != null) {
					confirm_message_dialog.volume_setting_menu_ = this;
				}
			}


		}
		public Option CurrentScreen {
			set {
				this.move_selection_item_.CurrentScreenEn = this.CurrenScreenEn = value;
			}
		}
		void OnDisable ()
		{
			this.DisableButton ();
			this.screen_menu_slider_.OnScreenPageSlidingInCompleted -= this.HandleOnScreenPageSlidingInCompleted;
			this.screen_menu_slider_.OnScreenPageSlidingOutCompleted -= this.HandleOnScreenPageSlidingOutCompleted;
		}

		private void DisableButton ()
		{
			VitaDeviceInputController.OnkCrossButtonEDown -= this.HandleOnkCrossButtonEDown;
			VitaDeviceInputController.OnkStartButtonEDown -= this.HandleOnkStartButtonEDown;
			
			VitaDeviceInputController.OnkLeftButtonEDown -= this.UpdateVolumeSetting;
			VitaDeviceInputController.OnkLeftButtonERepeat -= this.OnButtonLeftRightLongPress;
			VitaDeviceInputController.OnkLeftButtonEUp -= this.OnButtonLeftRightEUp;
			VitaDeviceInputController.OnkRightButtonEDown -= this.UpdateVolumeSetting;
			VitaDeviceInputController.OnkRightButtonERepeat -= this.OnButtonLeftRightLongPress;
			VitaDeviceInputController.OnkRightButtonEUp -= this.OnButtonLeftRightEUp;
			// Restores the repeat start value that UpdateVolumeSetting sets to 0.
			VitaDeviceInputController.ButtonRepeatStartCount = VitaDeviceInputController.DefaultButtonRepeatStart;
		}

		public ScreenMenuSlider ScreenMenuSlider {
			get {
				return this.screen_menu_slider_;
			}
		}

		public void RestoreScreenMessage ()
		{
			this.move_selection_item_.message_label_.text = this.prevoiuse_message_;
		}


		public void OnLoadDialogMessage (string message_)
		{
			// Keeps the current text so RestoreScreenMessage can put it back after the dialog.
			this.prevoiuse_message_ = this.move_selection_item_.message_label_.text;
			this.move_selection_item_.message_label_.text = message_;
		
		}

		private void UpdateVolumeSetting ()
		{
			if (this.CurrenScreenEn != Option.VolumeSettingMenu || !this.allow_operation_ || this.button_long_press_) {
				return;
			}
			
			
			this.audios_system_.PlaySystem (AudioSystem.SystemClip.kCursor);
			// Right held steps +1 (0.01 of 100), anything else steps −1.
			if (VitaButtonInput.Instance ().IsButtonDown (VitaButtonInput.ButtonFlag.kRight)) {
				this.UpdateVolume (this.move_selection_item_.FocusIndex, 0.01f);
			} else
				this.UpdateVolume (this.move_selection_item_.FocusIndex, -0.01f);
			// Zeroes the shared repeat start value; the Up handler and DisableButton restore the
			// default.
			VitaDeviceInputController.ButtonRepeatStartCount = 0.0f;
		}
		
		private void OnButtonLeftRightEUp ()
		{
			if (this.CurrenScreenEn == Option.VolumeSettingMenu && this.allow_operation_) {
				this.button_long_press_ = false;
				VitaDeviceInputController.ButtonRepeatSpanCount = VitaDeviceInputController.DefaultButtonRepeatSpan;
				VitaDeviceInputController.ButtonRepeatStartCount = VitaDeviceInputController.DefaultButtonRepeatStart;
			}
		}
		
		private void OnButtonLeftRightLongPress ()
		{
			if (this.CurrenScreenEn != Option.VolumeSettingMenu || !this.allow_operation_)
				return;
			// The first repeat event only switches to long-press mode and sets a 0.07 repeat span
			// without changing volume; later events snap to multiples of 5.
			bool isRight = VitaButtonInput.Instance().IsButtonRepeat(VitaButtonInput.ButtonFlag.kRight);
			if (!this.button_long_press_) {
				VitaDeviceInputController.ButtonRepeatStartCount = 0.0f;
				VitaDeviceInputController.ButtonRepeatSpanCount = 0.07f;
				this.button_long_press_ = true;
			} else {
				float volume = this.GetCurrentVolume(this.move_selection_item_.FocusIndex);
				// Worked values: 37 right gives +3, reaching 40; 37 left gives −2, reaching 35; 40
				// right gives 45. Volumes are whole numbers because UpdateVolume truncates them.
				if(volume % 5 != 0)
					{
					float adjustVolume = 0;
					if(isRight)
					{
						adjustVolume = 5 -(volume % 5);
						this.UpdateVolume(this.move_selection_item_.FocusIndex, adjustVolume * 0.01f);
					}else
					{
						adjustVolume = volume % 5;
						this.UpdateVolume(this.move_selection_item_.FocusIndex, -1* adjustVolume * 0.01f);
						
					}
				}
				else
				{
					if(isRight )
						this.UpdateVolume (this.move_selection_item_.FocusIndex, 5 * 0.01f);
					else
						this.UpdateVolume (this.move_selection_item_.FocusIndex, -5 * 0.01f);
				}
					
			}
			
		}

		/// <summary>
		/// Indexes above 2 map to voice here, while UpdateVolume ignores indexes above 3.
		/// </summary>
		public float GetCurrentVolume(int selected_idex_)
		{
			switch (selected_idex_) {
			case 0:
				return this.BGM_volume_.Volume;
			case 1:
				return this.system_volume_.Volume;
			case 2:
				return this.SE_volume_.Volume;

			default:
				return this.Voice_volume_.Volume;
			}
		}

		private void UpdateVolume (int selectedIndex, float percent)
		{
			switch (selectedIndex) {
			case 0:
				this.audios_system_.bgm_volume = (int)this.UpdateVolume (this.BGM_volume_, percent);
	
				break;
			case 1:
				this.audios_system_.system_volume = (int)this.UpdateVolume (this.system_volume_, percent);
		
				break;
			case 2:
				this.audios_system_.se_volume = (int) this.UpdateVolume (this.SE_volume_, percent);
			
				break;
			case 3:
				this.audios_system_.voice_volume = (int) this.UpdateVolume (this.Voice_volume_, percent);
			
				break;
			}
		}

		private float UpdateVolume (SoundController sc, float percent)
		{
			// Truncates after the clamped add, e.g. 50 plus 0.01 × 100 gives 51; the bar shows
			// 0.51.
			sc.Volume = (int)sc.UpdateVolume (percent);
			sc.Bar.Value = sc.Volume * 0.01f;
			this.SetTextToLabel (sc.Volume, sc.Volume_percen_1, sc.Volume_percen_2, sc.Volume_percen_3);
			return sc.Volume;
		}
		private void SetVolumeInfo (SoundController sc,float volume)
		{
			sc.Volume = (int)volume;
			sc.Bar.Value = sc.Volume * 0.01f;
			this.SetTextToLabel (sc.Volume, sc.Volume_percen_1, sc.Volume_percen_2, sc.Volume_percen_3);
			
		}
		public void SetToDefaultInfo()
		{
			// Resets the working values and AudioSystem to the defaults without writing
			// system_data.
			this.BGM_volume_.Volume = Haunted.Constants.kBgmVolumeDefault;
			this.SE_volume_.Volume = Haunted.Constants.kSeVolumeDefault;
			this.system_volume_.Volume = Haunted.Constants.kSystemVolumeDefault;
			this.Voice_volume_.Volume = Haunted.Constants.kVoiceVolumeDefault;
			this.SetVolumeInfo (this.BGM_volume_, this.BGM_volume_.Volume);
			this.audios_system_.bgm_volume = (int) this.BGM_volume_.Volume;
			this.SetVolumeInfo (this.system_volume_, this.system_volume_.Volume);
			this.audios_system_.system_volume = (int) this.system_volume_.Volume;
			this.SetVolumeInfo (this.SE_volume_, this.SE_volume_.Volume);
			this.audios_system_.se_volume = (int) this.SE_volume_.Volume;
			this.SetVolumeInfo (this.Voice_volume_, this.Voice_volume_.Volume);
			this.audios_system_.voice_volume = (int) this.Voice_volume_.Volume;
		}
		public void LoadVolumeSettingOnly()
		{
			var data = Common.Instance().system_data;
			this.BGM_volume_.Volume = data.bgm_volume;
			this.system_volume_.Volume = data.system_volume;
			this.SE_volume_.Volume = data.se_volume;
			this.Voice_volume_.Volume = data.voice_volume;
			{
				this.SetVolumeInfo (this.BGM_volume_, this.BGM_volume_.Volume);
				this.audios_system_.bgm_volume = (int)this.BGM_volume_.Volume;
				this.SetVolumeInfo (this.system_volume_, this.system_volume_.Volume);
				this.audios_system_.system_volume = (int)this.system_volume_.Volume;
				this.SetVolumeInfo (this.SE_volume_, this.SE_volume_.Volume);
				this.audios_system_.se_volume = (int)this.SE_volume_.Volume;
				this.SetVolumeInfo (this.Voice_volume_, this.Voice_volume_.Volume);
				this.audios_system_.voice_volume = (int)this.Voice_volume_.Volume;
				// The snapshot is built from the AudioSystem values set just above.
				this.volumeText = string.Format("{0}|{1}|{2}|{3}", audios_system_.bgm_volume, audios_system_.system_volume, 
				                                audios_system_.se_volume, audios_system_.voice_volume).Trim();
			}
		}

		/// <summary>
		/// The order is bgm, system, se, voice; four entries are needed, and each is truncated to
		/// int.
		/// </summary>
		public void SaveVolume (params float[] data)
		{
			var CurrentSysData = Common.Instance().system_data;
			CurrentSysData.bgm_volume = (int)data [0];
			CurrentSysData.system_volume = (int)data [1];
			CurrentSysData.se_volume = (int)data [2];
			CurrentSysData.voice_volume = (int)data [3];
			
		}

		public void SetTextToLabel (float number_, params tk2dSprite[] di)
		{
			// RoundToInt, then the "000" format pads: 7 becomes "007".
			char[] num_array = Mathf.RoundToInt (number_).ToString ("000").ToCharArray ();
			int c = 0;
			for (int i = 0; i < 3; ++i) {
				// Leading zeros are hidden and the last digit always shows; after the first
				// non-zero digit c is −1, so later zeros stay visible. 100 shows "1","0","0", 7
				// shows only "7", and 0 shows only "0".
				if (num_array [i].ToString () == c.ToString () && i != 2) {
					di [i].gameObject.SetActive (false);
				} else {
					di [i].gameObject.SetActive (true);
					di [i].SetSprite ("volume_" + num_array [i]);
					c = -1;
				}
			}
		
		}
		public void SaveOptionSoundSetting()
		{
			// Copies the working volumes into system_data in SaveVolume's order.
			this.SaveVolume (new float[] {
				this.BGM_volume_.Volume, this.system_volume_.Volume,
				this.SE_volume_.Volume, this.Voice_volume_.Volume
			});
		}
		public bool IsChangeSoundSetting()
		{
			var sysData = Common.Instance().system_data;
			int bgm = sysData.bgm_volume, system = sysData.system_volume, se = sysData.se_volume, voice = sysData.voice_volume;
			string prevoius = string.Format("{0}|{1}|{2}|{3}", bgm , system , se , voice).Trim();
			return prevoius != this.volumeText;
		}
		public void SetVolumeToLastSaving()
		{
			// Restores AudioSystem from the snapshot; the SoundControllers and bars keep their
			// current values.
			var sound = volumeText.Split('|').Select(v=>{return int.Parse(v);}).ToArray();
			
			this.audios_system_.bgm_volume = sound [0];
			this.audios_system_.system_volume = sound [1];
			this.audios_system_.se_volume = sound [2];
			this.audios_system_.voice_volume = sound [3];
		}


	}
}
