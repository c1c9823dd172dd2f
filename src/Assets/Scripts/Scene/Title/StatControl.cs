/*
 * Runs the press-start screen. It starts the title BGM, waits for any level fade to end, begins
 * the start-button blink, and a moment later accepts Start or Circle to move to page 1 of the
 * title. If the screen is left idle for duration seconds, it loads the logo level instead.
 */
using System.Collections;
using UnityEngine;

namespace Scene.Title
{
    public class StatControl : MonoBehaviour
    {
        private float get_time;

        /// <summary>
        /// Idle timeout in seconds, compared against get_time.
        /// </summary>
        private int duration = 30;

        private AudioSystem audio_system;

        private Scene.OptionMenu.AudiosController audio_finder = new Scene.OptionMenu.AudiosController();

        private bool available_to_press;

        private BlinkStartButton blink_start_button;

        private void Awake()
        {
            Initialize();
        }

        private IEnumerator Start()
        {
            audio_system.PlayBgm(audio_finder["bgm"]);

            while (Common.Instance().is_level_load_fading)
            {
                yield return null;
            }
			
			blink_start_button.StartFading();

            // Brief pause after the blink begins before input is accepted.
            yield return new WaitForSeconds(0.05f);

            available_to_press = true;
        }

        private void OnEnable()
        {

            DeviceInputController.OnButtonDown += AccessChapter;
        }

        private void OnDisable()
        {
            DeviceInputController.OnButtonDown -= AccessChapter;
        }

        private void Initialize()
        {
            available_to_press = false;

            audio_system = AudioSystem.Instance();

            audio_finder.LoadAudioClip("Audio/BGM/CORP-BD-BGM011-TITLE", "bgm");
			
			blink_start_button = transform.FindChild("buttonstart").GetComponent<BlinkStartButton>();
        }

        private void AccessChapter(VitaButtonInput.ButtonFlag buttonFlag)
        {
            if (!available_to_press || (buttonFlag != VitaButtonInput.ButtonFlag.kStart && buttonFlag != VitaButtonInput.ButtonFlag.kCircle))
            {
                return;
            }

            // Disabling the component stops Update's idle timer and unsubscribes this handler, so
            // a press is handled only once.
            available_to_press = false;

            this.enabled = false;

            audio_system.PlaySystem(AudioSystem.SystemClip.kPressStart);

            blink_start_button.StopFading();

            // The main menu will open with its first entry highlighted, and later title loads will
            // start on page 1 with background 1.
            TitleScreenControl.selected_menu_index = 0;

            PageSwitcher.StartFirstPage(1, 1);

            GetComponent<Page>().page_switcher.SwitchToPage(1, 1);
        }

        private void Update()
        {
            // Grows only while the component is enabled. Once it passes 30 seconds, the logo scene
            // loads and the component disables itself so this fires once.
            get_time += Time.deltaTime;
            if (get_time > duration)
            {
                Common.Instance().LoadLevel("logo");
                audio_system.StopBgm();
                this.enabled = false;
            }
        }
    }
}
