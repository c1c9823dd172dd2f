/*
 * Handles the title's main menu page. On enable it restores the highlight from a static index;
 * OnButton moves it up or down, and Circle on OnButtonDown confirms. Confirming sets accessed,
 * which blocks further input while the chosen action runs: opening page 2, loading saved game data
 * behind a fade, or loading the option or bonus scene. A failed load clears accessed so the menu
 * responds again.
 */
using UnityEngine;

namespace Scene.Title
{
	public class TitleScreenControl : MonoBehaviour
	{
        [SerializeField]
        private MeshSelection menu;

        /// <summary>
        /// Static so the highlight survives disabling and scene reloads; StatControl sets it back
        /// to 0.
        /// </summary>
        public static int selected_menu_index = 0;

        private AudioSystem audio_system;
		
		private bool accessed;

        private Scene.OptionMenu.AudiosController audio_finder = new Scene.OptionMenu.AudiosController();

        /// <summary>
        /// True while a level fade or page transition runs, or after a choice has been confirmed.
        /// </summary>
        private bool IsInterrupting
        {
            get 
            {
                return Common.Instance().is_level_load_fading || GetComponent<Page>().page_switcher.IsSwitching || accessed;
            }
        }

        private void Awake()
		{
			Initialize();
		}

        private void Start()
        {
            if(!audio_system.IsPlayingBgm())
			{
            	audio_system.PlayBgm(audio_finder["bgm"]);
			}
        }

        private void OnEnable()
        {
			// Cleared on every enable so that returning to this page accepts input again.
			accessed = false;

            menu.SelectedIndex = selected_menu_index;
			
			DeviceInputController.OnButtonDown += OnVitaButtonDown;
			DeviceInputController.OnButton += OnVitaButton;
        }

        private void OnDisable()
        {
			DeviceInputController.OnButtonDown -= OnVitaButtonDown;
            DeviceInputController.OnButton -= OnVitaButton;
        }

        private void Initialize()
        {
            audio_system = AudioSystem.Instance();

            audio_finder.LoadAudioClip("Audio/BGM/CORP-BD-BGM011-TITLE", "bgm");
        }
		
		private void OnVitaButtonDown(VitaButtonInput.ButtonFlag buttonFlag)
		{
            if (IsInterrupting)
            {
                return;
            }
			
			if(buttonFlag == VitaButtonInput.ButtonFlag.kCircle)
			{
                audio_system.PlaySystem(AudioSystem.SystemClip.kDecide);

                selected_menu_index = menu.SelectedIndex;
				
				accessed = true;
				switch(selected_menu_index)
				{
				case 0:
					GetComponent<Page>().page_switcher.SwitchToPage(2);
					break;
				case 1:
					// Case 1 loads the saved game; the action runs only after a successful load,
					// and it makes the next title load start on page 0.
					StartCoroutine(WaitLoadGameData(() => 
				    { 
					    PageSwitcher.StartFirstPage(0, 0);

                        Common.Instance().ResumeGameData();
				    }));
					break;
				case 2:
					// Cases 2 and 3 leave the title scene, so the next title load is set to start
					// on page 1 with background 1.
					PageSwitcher.StartFirstPage(1, 1);
					Scene.OptionMenu.OptionMenu.open_option_by_ = "title";
					Common.Instance().LoadLevel("OptionMenu");
					break;
                case 3:
                    PageSwitcher.StartFirstPage(1, 1);
                    Common.Instance().LoadLevel("Bonus");
                    break;
				}
			}
		}

        private void OnVitaButton(VitaButtonInput.ButtonFlag buttonFlag)
        {
            if (IsInterrupting)
            {
                return;
            }

            if (
                (buttonFlag == VitaButtonInput.ButtonFlag.kUp && menu.SelectUp()) ||
                (buttonFlag == VitaButtonInput.ButtonFlag.kDown && menu.SelectDown())
            )
            {
                audio_system.PlaySystem(AudioSystem.SystemClip.kCursor);
            }
        }

        /// <summary>
        /// Starts the load, fades out, waits for the fade and then for the save system to finish,
        /// and fades back in before deciding. On success it stops the BGM and runs action. On a
        /// failed load or a null action it clears accessed so the menu accepts input again.
        /// </summary>
        private System.Collections.IEnumerator WaitLoadGameData(System.Action action)
        {
            SaveLoadController save_load_controller = SaveLoadController.Instance();

            save_load_controller.CallLoadForGameData();

            FadeQuad fade_ = gameObject.GetComponent<FadeQuad>();
            if(fade_ == null)
            {
                // FadeQuad is added on first use and reused afterwards.
                fade_ = gameObject.AddComponent<FadeQuad>();
            }

            fade_.Fadeout();

            while(fade_.IsFading())
            {
                yield return null;
            }

            while(save_load_controller.IsBusy())
            {
                yield return null;
            }

            fade_.Fadein();

            while(fade_.IsFading())
            {
                yield return null;
            }

            if(action != null && save_load_controller.IsSuccessLastDataLoad())
            {
                audio_system.StopBgm();
                action.Invoke();
            }
            else
            {
				accessed = false;
            }
        }
	}
}
