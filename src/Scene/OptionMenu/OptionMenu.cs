/*
 * Drives the option menu screen. Awake fills the menu labels from a Lua string table, and OnEnable
 * registers controller handlers and four slide groups on the ScreenMenuSlider. A circle or cross
 * press records which button was pressed in isPressedCircle and starts a slide-out. When the slide
 * ends, HandleOnScreenPageSlidingOutCompleted reads that flag and loads either the focused
 * sub-scene or the scene named by open_option_by_.
 */
using System;
using Adventure;
using ForUniLua;
using UnityEngine;
using Vector3 = UnityEngine.Vector3;

namespace Scene.OptionMenu {
    public class OptionMenu : MonoBehaviour {
        /// <summary>
        /// Scene loaded when the menu is left with cross. Comparing it with "title" also decides
        /// whether cross stops BGM that is playing. Because it is static, it keeps the last
        /// assigned value across scene loads.
        /// </summary>
        public static string open_option_by_ = "Menu";
        private MoveSelectionMenuItem move_selection_item_;
        [SerializeField]
        private ScreenMenuSlider screen_menu_slider_;

        /// <summary>
        /// Indexed by the selection's FocusIndex on circle, so the order must match the menu items;
        /// for example, focus 1 loads "NameTagList".
        /// </summary>
        private readonly System.String[] SCENE_NAMES = new string[] {
			"VolumeSetting",
			"NameTagList",
			"EndingList",
		};

        /// <summary>
        /// Set by the button handler just before the slide-out starts and read when it completes:
        /// true means enter a sub-scene, false means leave the menu.
        /// </summary>
        private bool isPressedCircle;
		private AudioSystem audio_system_;
		private AudiosController audios_controller_;

        void Awake() {
            GuideButton.IsEnable = true;
            move_selection_item_ = GetComponent<MoveSelectionMenuItem>();
            // Lua tables are 1-based, so string i + 1 fills item i. menu_item_ must hold at least
            // as many entries as the table has strings.
            using (var option_strings = HauntedLua.Instance().GetTable("Database.StringTable.option")) {
                for (int i = 0; i < option_strings.GetLength (); i++) {
                    move_selection_item_.menu_item_[i].message_ = option_strings.GetString(i + 1);
                }
            }
        }

        void Start () {
        }
		
		void OnEnable() {
            VitaDeviceInputController.OnkCrossButtonEDown += OnPressCrossButtonDown;
            VitaDeviceInputController.OnkCircleButtonEDown += OnPressCircleButtonDown;
			this.screen_menu_slider_.OnScreenPageSlidingOutCompleted += this.HandleOnScreenPageSlidingOutCompleted;
			// slider defines ------------------------------------
			Transform menu_title = base.transform.Find("Title").transform;
			Transform item1 = GameObject.Find ("parent/Menu/btnVolume").transform;
			Transform item2 = GameObject.Find ("parent/Menu/btnNameTagList").transform;
			Transform item3 = GameObject.Find ("parent/Menu/btnEndingList").transform;
			Transform message = GameObject.Find ("parent/Message").transform;
			// Each TransitionObject takes a transform plus three positions. The four groups are
			// numbered 1 to 4, and the message and title share group 1.
			this.screen_menu_slider_.AddNewGroup (
					new ScreenMenuSlider.TransitionObjectsGroup(1)
					.AddTransitonObjectGroup(
							new ScreenMenuSlider.TransitionObject(
								message,
								new Vector3(5.5f, -400.0f, 0f),
								new Vector3(5.5f, -176.0f, 0f),
								new Vector3(5.5f, -349.0f, 0f)
							)
					)
					.AddTransitonObjectGroup(
							new ScreenMenuSlider.TransitionObject(
								menu_title,
								new Vector3(-329f, 400.0f, 0f),
								new Vector3(-329f, 222.0f, 0f),
								new Vector3(-329f, 300.0f, 0f)
							)
					)
			);
			this.screen_menu_slider_.AddNewGroup (
					new ScreenMenuSlider.TransitionObjectsGroup(2)
					.AddTransitonObjectGroup(
							new ScreenMenuSlider.TransitionObject(
								item1,
								new Vector3(900.0f, 128.5f, 0f),
								new Vector3(0.0f,128.5f, 0f),
								new Vector3(-406f, 128.5f, 0f)
							)
					)
			);
			this.screen_menu_slider_.AddNewGroup (
					new ScreenMenuSlider.TransitionObjectsGroup(3)
					.AddTransitonObjectGroup(
							new ScreenMenuSlider.TransitionObject(
								item2,
								new Vector3(900.0f, 83.09f, 0f),
								new Vector3(0.0f, 83.09f, 0f),
								new Vector3(-354.73f, 83.09f, 0f)
							)
					)
			);
			this.screen_menu_slider_.AddNewGroup (
					new ScreenMenuSlider.TransitionObjectsGroup(4)
					.AddTransitonObjectGroup(
							new ScreenMenuSlider.TransitionObject(
								item3,
								new Vector3(900.0f, 35.6f, 0f),
								new Vector3(0.0f, 35.6f, 0f),
								new Vector3(-354.73f, 35.6f, 0f)
							)
					)
			);
			// ---------------------------------------------------
			audio_system_ = AudioSystem.Instance ();
		}

		void OnDisable() {
			VitaDeviceInputController.OnkCrossButtonEDown -= OnPressCrossButtonDown;
			VitaDeviceInputController.OnkCircleButtonEDown -= OnPressCircleButtonDown;
			this.screen_menu_slider_.OnScreenPageSlidingOutCompleted -= this.HandleOnScreenPageSlidingOutCompleted;
		}

		#region private methods

		private void HandleOnScreenPageSlidingOutCompleted() {
			if (this.isPressedCircle) {
				Common.Instance ().LoadLevel (this.SCENE_NAMES [move_selection_item_.FocusIndex]);
			} else {
				// GuideButton is switched off only on the leaving path; Awake switched it on for
				// this menu.
				GuideButton.IsEnable = false;
				Common.Instance().LoadLevel (OptionMenu.open_option_by_);
			}
		}

		private void OnPressCircleButtonDown() {
			// Presses during a fade or slide are dropped here, so a second press cannot restart
			// the slide-out or overwrite isPressedCircle mid-transition.
			if (this.IsLevelFadeLoading || this.screen_menu_slider_.IsTransiting) {
				return;
			}
			this.isPressedCircle = true;
			this.audio_system_.PlaySystem(AudioSystem.SystemClip.kDecide);
			this.screen_menu_slider_.StartScreenPageOutGroup ();
		}

        private void OnPressCrossButtonDown() {
			if (this.IsLevelFadeLoading || this.screen_menu_slider_.IsTransiting) {
				return;
			}
			this.audio_system_.PlaySystem(AudioSystem.SystemClip.kCancel);
			if (this.audio_system_.IsPlayingBgm () && OptionMenu.open_option_by_ == "title") {
				this.audio_system_.StopBgm ();
			}

			this.isPressedCircle = false;
			this.screen_menu_slider_.StartScreenPageOutGroup ();
            // Resets the static selection index, so a later read of SelectedIndex sees 0 instead
            // of the entry last focused here.
            MoveSelectionMenuItem.SelectedIndex = 0;
		}

        private bool IsLevelFadeLoading {
            get {
                return Common.Instance().is_level_load_fading;
            }
        }
		#endregion
	}
}
