/*
 * Asks whether to save changed volume settings and acts on its VolumeSettingMenu. A cross press
 * reverts the volumes with SetVolumeToLastSaving. A circle press saves with
 * SaveOptionSoundSetting, runs a Lua save script, and waits in a coroutine until the adventure
 * system stops before reloading the volumes. Either path restores the menu message, sets
 * CurrentScreen back to the volume menu and slides that screen out. The accessed flag, reset in
 * OnEnable, lets only one press per enable start an action.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Adventure;
using ForUniLua;
using UnityEngine;

namespace Scene.OptionMenu {
    public class VolumeSettingConfirmDialog : MonoBehaviour {
        public VolumeSettingMenu volume_setting_menu_;
        public tk2dTextMesh message_;
        public tk2dSprite btn_circle_, btn_cross_;
		private AudioSystem audio_system_;
        private bool accessed = false;
		private AudiosController audio_controller_ = new AudiosController();
		private string key_circle_ = "kcircle";
		private string key_cross_ = "kcross";


        // Use this for initialization
        void Start() {
            using (var strings = HauntedLua.Instance().GetTable("Database.StringTable.volume_setting.message_to_save_system_data")) {
                volume_setting_menu_.OnLoadDialogMessage(strings.GetString(1));
            }
            using (var coummon_strings = HauntedLua.Instance().GetTable("Database.StringTable")) {
                // The yes/no labels live in the first child of each button sprite, so that child
                // needs a tk2dTextMesh.
                btn_cross_.transform.GetChild(0).GetComponent<tk2dTextMesh>().text = coummon_strings.GetString("no");
                btn_circle_.transform.GetChild(0).GetComponent<tk2dTextMesh>().text = coummon_strings.GetString("yes");
            }

			this.audio_system_ = AudioSystem.Instance ();
            // LoadAudioClip returns the controller, so the two loads chain, storing the clips
            // under the keys kcircle and kcross.
            this.audio_controller_.LoadAudioClip("Audio/SYSTEM/SEBR005", this.key_circle_).LoadAudioClip("Audio/SYSTEM/SEBR006", this.key_cross_);
            GuideButton.SetInstance(GetComponent<GuideButton>());
        }

		/// <summary>
		/// True while the menu slider moves or a level loads, and also once a press has been
		/// accepted or the component has been disabled.
		/// </summary>
		private bool IsInterrupting {
			get {
				return this.volume_setting_menu_.ScreenMenuSlider.IsTransiting || Common.Instance ().is_level_loading || this.accessed;
			}
		}

        void OnEnable() {
            this.accessed = false;
            VitaDeviceInputController.OnkCircleButtonEDown += this.HandleOnkCircleButtonEDown;
            VitaDeviceInputController.OnkCrossButtonEDown += this.HandleOnkCrossButtonEDown;

        }

        void OnDisable() {
            this.accessed = true;
            VitaDeviceInputController.OnkCircleButtonEDown -= this.HandleOnkCircleButtonEDown;
            VitaDeviceInputController.OnkCrossButtonEDown -= this.HandleOnkCrossButtonEDown;
        }

		private void HandleOnkCrossButtonEDown() {
			if (this.IsInterrupting) {
				return;
			}
			// The flag is claimed before the action is registered, so a second press of either
			// button is dropped even before the GuideButton action runs.
			this.accessed = true;

            GuideButton.Instance().SetCompletedAction(btn_cross_.GetInstanceID(), delegate { 
                if (this.volume_setting_menu_.CurrenScreenEn == Option.VolumeConfirmDialog) {
                    this.volume_setting_menu_.GetComponent<GuideButton>().enabled = false;
                    this.audio_system_.PlaySystem(AudioSystem.SystemClip.kCancel);
                    this.volume_setting_menu_.RestoreScreenMessage();
                    this.volume_setting_menu_.SetVolumeToLastSaving();
                    volume_setting_menu_.CurrentScreen = Option.VolumeSettingMenu;
                    this.volume_setting_menu_.SlideOutVolumeSettingScreen();
                }
            });
        }

        private void HandleOnkCircleButtonEDown() {
			if (this.IsInterrupting) {
				return;
			}
            this.accessed = true;

            GuideButton.Instance().SetCompletedAction(btn_circle_.GetInstanceID(), delegate { 
                if (this.volume_setting_menu_.CurrenScreenEn == Option.VolumeConfirmDialog) { 
                    // Both buttons are hidden during the save wait, which can span many frames.
                    this.btn_circle_.gameObject.SetActive(false);
                    this.btn_cross_.gameObject.SetActive(false);
                    this.volume_setting_menu_.GetComponent<GuideButton>().enabled = false;
                    this.audio_system_.PlaySystem(AudioSystem.SystemClip.kDecide);
                    this.volume_setting_menu_.SaveOptionSoundSetting();
                    StartCoroutine(this.WaitSystemSaveForLua(delegate {
                        this.volume_setting_menu_.LoadVolumeSettingOnly();
                        this.volume_setting_menu_.RestoreScreenMessage();
                        this.volume_setting_menu_.CurrentScreen = Option.VolumeSettingMenu;
                        this.volume_setting_menu_.SlideOutVolumeSettingScreen();
                    }));
                }
            });
        }

        private IEnumerator WaitSystemSaveForLua(Action action) {
            // The Lua loader gets this GameObject's name. If is_running is already false at the
            // first check, the action runs in this same frame with no yield.
            HauntedLua.Instance().lua.CallLuaFunction("LoadAdventureScript", new object[] {"MapObjectSavePoint", this.name, ":system"});
            Adventure.AdventureSystem adv_ = AdventureSystem.Instance();
            while (adv_.is_running) {
                yield return null;
            }
            // A null action just ends the coroutine after the wait.
            if (action != null) {
                action();
            }
        }
    }
}
