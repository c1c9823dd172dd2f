/*
 * Drives the chapter-select page. Each time it is enabled, it shows only the unlocked chapters in
 * its MeshSelection and picks a starting highlight. Button presses are then routed to navigation,
 * cancel, or starting a chapter. The chosen index is kept in a static field, so it survives this
 * component being disabled and re-enabled. Input is ignored while a level-load fade or a
 * PageSwitcher transition is running.
 */
using UnityEngine;

namespace Scene.Title
{
    public class NormalChapter : MonoBehaviour
    {
        /// <summary>
        /// Static so the last picked index outlives this component being disabled; LoadChapter
        /// restores only index 11.
        /// </summary>
        private static int selected_chapter_index = 0;

        [SerializeField]
        private MeshSelection menu;

        /// <summary>
        /// Scene names indexed by menu position; an empty entry makes confirming that chapter do
        /// nothing beyond recording its index.
        /// </summary>
        [SerializeField]
        private string[] sceneName;

        private AudioSystem audio_system;

        private Scene.OptionMenu.AudiosController audio_finder = new Scene.OptionMenu.AudiosController();

        private void Awake()
        {
            Initialize();
        }

        private void OnEnable()
        {
            LoadChapter();

            DeviceInputController.OnButtonDown += OnVitaButtonDown;
        }

        private void OnDisable()
        {
            DeviceInputController.OnButtonDown -= OnVitaButtonDown;
        }

        private void Start()
        {
            if (!audio_system.IsPlayingBgm())
            {
				// Starts the title BGM only if nothing is playing, so music carried over from
				// another page is not restarted.
				audio_system.PlayBgm(audio_finder["bgm"]).primary_volume = audio_system.real_bgm_volume;
            }
        }

        private void Reset()
        {
            selected_chapter_index = 0;
        }

        private bool IsInterrupting
        {
            get 
            {
                return Common.Instance().is_level_load_fading || GetComponent<Page>().page_switcher.IsSwitching;
            }
        }

        private void OnVitaButtonDown(VitaButtonInput.ButtonFlag buttonFlag)
        {
            if (IsInterrupting)
            {
                return;
            }

            if (buttonFlag == VitaButtonInput.ButtonFlag.kCircle)
            {
                // Recorded before the empty-name check, so even a chapter with no scene becomes
                // the remembered index.
                selected_chapter_index = menu.SelectedIndex;
                string scene_name = sceneName[menu.SelectedIndex];
                if (string.IsNullOrEmpty(scene_name))
                {
                    return;
                }

                audio_system.PlaySystem(AudioSystem.SystemClip.kDecide);

                switch (selected_chapter_index)
                {
                // Position 11 opens page 3 instead of a scene; LoadChapter restores this selection
                // when the page is shown again.
                case 11:
                    GetComponent<Page>().page_switcher.SwitchToPage(3);
                    break;
                default:
                    // The next title load will start on page 0 with background 0. The index is
                    // cleared and the component disabled, so no further presses are handled while
                    // the chapter title shows.
                    PageSwitcher.StartFirstPage(0, 0);
                    Reset();
                    audio_system.StopBgm();
                    ChapterTitle.Show(scene_name, menu.SelectedIndex, false);
                    this.enabled = false;
                    break;
                }
            }
            else if (buttonFlag == VitaButtonInput.ButtonFlag.kCross)
            {
                audio_system.PlaySystem(AudioSystem.SystemClip.kCancel);
                Reset();
                GetComponent<Page>().page_switcher.SwitchToPage(1);
            }
            else if (
                (buttonFlag == VitaButtonInput.ButtonFlag.kUp && menu.SelectUp()) ||
                (buttonFlag == VitaButtonInput.ButtonFlag.kDown && menu.SelectDown()) ||
                (buttonFlag == VitaButtonInput.ButtonFlag.kLeft && menu.SelectLeft()) ||
                (buttonFlag == VitaButtonInput.ButtonFlag.kRight && menu.SelectRight())
            )
            {
                // Short-circuiting runs only the Select* call that matches the button, and the
                // cursor sound plays only when the highlight actually moved.
                AudioSystem.Instance().PlaySystem(AudioSystem.SystemClip.kCursor);
            }
        }

        private void Initialize()
        {
            audio_system = AudioSystem.Instance();

            audio_finder.LoadAudioClip("Audio/BGM/CORP-BD-BGM011-TITLE", "bgm");
        }

        private void LoadChapter()
        {
            Haunted.Flags chapter_flags = Common.Instance().system_data.chapter_flags;
			
			int first_valid_chapter = -1;
			// Every entry except the last mirrors its chapter flag. Counting down and keeping only
			// the first hit leaves first_valid_chapter at the highest unlocked index; for example,
			// flags set at 0, 1 and 4 give 4. With no flag set it stays -1, and nothing is
			// highlighted.
			for(int i = menu.Count - 2; 0 <= i; --i)
			{
                menu[i].Active = chapter_flags[i];
				if(first_valid_chapter == -1 && chapter_flags[i])
				{
					first_valid_chapter = i;
				}
			}
			
			// The last entry is shown only when extra chapters exist.
			menu[menu.Count - 1].Active = ExtraChapter.HasExtraChapters();
			
			if(selected_chapter_index == 11)
			{
				menu.SelectedIndex = selected_chapter_index;
			}
			else
			{
            	menu.SelectedIndex = first_valid_chapter;
			}
        }
    }
}
