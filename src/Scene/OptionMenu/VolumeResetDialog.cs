/*
 * Runs the yes/no dialog that resets volume settings on top of a VolumeSettingMenu. Start pushes
 * the dialog text to the menu and makes this object's GuideButton the shared instance. Each
 * controller button then registers a completed action on that GuideButton for its own sprite. On
 * circle the action restores defaults through SetToDefaultInfo. On both buttons it restores the
 * menu message, re-enables the menu's GuideButton, switches CurrentScreen back and destroys the
 * dialog.
 */
using ForUniLua;
using UnityEngine;

namespace Scene.OptionMenu {
    public class VolumeResetDialog : MonoBehaviour {
        [SerializeField]
        private tk2dTextMesh message_;
        [SerializeField]
        private tk2dTextMesh yes_label_;
        [SerializeField]
        private tk2dTextMesh no_label_;
        [SerializeField]
        private tk2dSprite btn_circle_, btn_cross_;
        public VolumeSettingMenu volume_setting_menu_;
		private AudioSystem audio_system_;
        /// <summary>
        /// Set by the first completed action so the other button's action cannot also run, since
        /// Destroy takes effect only at the end of the frame.
        /// </summary>
        private bool clicked_;


        void Start () {
            // The menu shows this text, not this dialog's message_ field: string 1 of the Lua
            // table is handed to OnLoadDialogMessage.
            using (var volume_strings = HauntedLua.Instance().GetTable("Database.StringTable.volume_setting.volume_reset")) {
                volume_setting_menu_.OnLoadDialogMessage(volume_strings.GetString(1));
            }

            using (var string_table = HauntedLua.Instance().GetTable("Database.StringTable")) {
				this.yes_label_.text = string_table.GetString ("yes");
                this.no_label_.text = string_table.GetString ("no");
            }
			audio_system_ = AudioSystem.Instance ();
            // Makes GuideButton.Instance() return this dialog's component, which both button
            // handlers below rely on.
            GuideButton.SetInstance(GetComponent<GuideButton>());
        }

		void OnEnable() {
			VitaDeviceInputController.OnkCrossButtonEDown += this.HandleOnkCrossButtonEDown;
			VitaDeviceInputController.OnkCircleButtonEDown += this.HandleOnkCircleButtonEDown;
		}

        void OnDisable() {
            VitaDeviceInputController.OnkCrossButtonEDown -= this.HandleOnkCrossButtonEDown;
            VitaDeviceInputController.OnkCircleButtonEDown -= this.HandleOnkCircleButtonEDown;
        }

		private void HandleOnkCrossButtonEDown() {
			if (volume_setting_menu_.ScreenMenuSlider.IsTransiting || Common.Instance ().is_level_loading) {
				return;
			}
            
            GuideButton.Instance().SetCompletedAction(btn_cross_.GetInstanceID(), delegate { 
                // CurrenScreenEn is checked when the action runs, not when it is registered, so
                // the action does nothing if the screen changed in between.
                if (!this.clicked_ && this.volume_setting_menu_.CurrenScreenEn == Option.VolumeResetDialog) {
                    this.clicked_ = true;
                    this.audio_system_.PlaySystem(AudioSystem.SystemClip.kCancel);
                    this.volume_setting_menu_.RestoreScreenMessage();
                    this.volume_setting_menu_.GetComponent<GuideButton>().enabled = true;
                    this.volume_setting_menu_.CurrentScreen = Option.VolumeSettingMenu;
                    GameObject.Destroy(this.gameObject);
                }
            });
        }

        private void HandleOnkCircleButtonEDown() {
			if (volume_setting_menu_.ScreenMenuSlider.IsTransiting || Common.Instance ().is_level_loading) {
				return;
			}

            GuideButton.Instance().SetCompletedAction(btn_circle_.GetInstanceID(), delegate { 
                if (!this.clicked_ && this.volume_setting_menu_.CurrenScreenEn == Option.VolumeResetDialog) {
                    this.clicked_ = true;
                    this.audio_system_.PlaySystem(AudioSystem.SystemClip.kDecide);
                    this.volume_setting_menu_.RestoreScreenMessage();
                    this.volume_setting_menu_.SetToDefaultInfo();
                    this.volume_setting_menu_.GetComponent<GuideButton>().enabled = true;
                    volume_setting_menu_.CurrentScreen = Option.VolumeSettingMenu;
                    GameObject.Destroy(this.gameObject);
                }
            });
        }
    }

}
