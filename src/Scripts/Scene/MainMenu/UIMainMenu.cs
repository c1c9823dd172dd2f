/*
 * Runs the in-game menu: it loads texts from Lua string tables at Start, routes device button
 * events to a selection menu and a yes/no choice window, and keeps the play time label current.
 * Leaving goes through MenuTransition's page-out, whose completion loads either the map or the
 * stored next scene. IsInterrupting blocks all input during fades, page transitions, or after an
 * item has been accepted. The static fields menu_index and playClip carry the option cursor and a
 * looping BGM clip across scene loads.
 */
using Adventure;
using ForUniLua;
using Haunted;
using Scene.Map;
using Scene.OptionMenu;
using System;
using System.Collections;
using System.Linq;
using UI.List;
using UnityEngine;
using Color = UnityEngine.Color;

namespace Scene.MainMenu {
	public class UIMainMenu : MonoBehaviour {
		[SerializeField]
		private UIScrollList characterStatus;
		[SerializeField]
		private SelectionMenu selection_menu;
		[SerializeField]
		private tk2dTextMesh playTime;
		[SerializeField]
		private tk2dTextMesh menuItemMessage;

		/// <summary>
		/// Stays empty until Initialize fills it from the string table.
		/// </summary>
		private string[] returnToTitleMessages = new string[0];
		/// <summary>
		/// Update only rewrites the label when play_time differs from this value.
		/// </summary>
		private int oldPlayTime;
		private int newPlayTime;
		private UIChoiceWindows choiceWindows;
		private string[] menuMessages;
		private MenuTransition menuTransition;
		private string nextScene;
		private Common common;
		private AudioSystem audioSystem;
		private bool returnedToMap = false;
		/// <summary>
		/// Set once an item is accepted to lock input until the scene changes or a load fails.
		/// </summary>
		private bool accessed = false;
		private string play_time_format;
		private static AudioClip playClip;

		public bool IsInterrupting {
			get {
				return common.is_level_load_fading || (menuTransition && menuTransition.IsTransiting) || accessed;
			}
		}

		/// <summary>
		/// Awake runs before OnEnable, so menuTransition is already set when its handlers are wired
		/// here.
		/// </summary>
		void OnEnable() {
			DeviceInputController.OnButton += OnVitaButton;
			DeviceInputController.OnButtonDown += OnVitaButtonDown;

			if(menuTransition) {
				menuTransition.OnPageInCompleted += OnPageInCompleted;
				menuTransition.OnPageOutCompleted += OnPageOutCompleted;
			}
		}

		void OnDisable() {
			DeviceInputController.OnButton -= OnVitaButton;
			DeviceInputController.OnButtonDown -= OnVitaButtonDown;

			if(menuTransition) {
				menuTransition.OnPageInCompleted -= OnPageInCompleted;
				menuTransition.OnPageOutCompleted -= OnPageOutCompleted;
			}
		}

		void Awake() {
			common = Common.Instance();
			audioSystem = AudioSystem.Instance();
			menuTransition = GetComponent<MenuTransition>();
			menuTransition.MoveToPageInPosition();
		}

		IEnumerator Start() {
			// 前回のシーンで演出や選択状況をBGMに渡していた場合は何の音を再生するか不明なので
			// Start() で設定する
			if (playClip) {
				AudioSystem.Instance().PlayBgm(playClip);
				playClip = null;
			}

			Initialize();
			// Starts with no explanation; OnPageInCompleted restores the cursor and its text.
			DisplayMenuItemMessage(-1);
			characterStatus.Refresh();
			characterStatus.HideSelection();
			if(menuTransition) {
				menuTransition.StartPageIn();
			}
			yield return null;
		}

		private void OnVitaButton(VitaButtonInput.ButtonFlag buttonFlag) {
			if(IsInterrupting) return;

			switch(buttonFlag) {
			case VitaButtonInput.ButtonFlag.kUp:
			case VitaButtonInput.ButtonFlag.kDown:
				// The cursor only moves while the choice window is hidden.
				if(selection_menu && !choiceWindows.GetActive()) {
					PlayCursorSound();
					if(buttonFlag == VitaButtonInput.ButtonFlag.kUp) {
						selection_menu.SelectUp();
					} else {
						selection_menu.SelectDown();
					}
					DisplayMenuItemMessage(selection_menu.SelectedIndex);
				}
				break;
			default:
				break;
			}
		}

		private void OnVitaButtonDown(VitaButtonInput.ButtonFlag buttonFlag) {
			if(IsInterrupting) return;

			switch(buttonFlag) {
			case VitaButtonInput.ButtonFlag.kCircle:
				if(choiceWindows.GetActive()) {
					if (choiceWindows.IsStandBy) {
						PlayDecideSound();
						choiceWindows.SetActiveConfirmation(0);
					}
				} else {
					PlayDecideSound();
					accessed = true;
					switch(selection_menu.SelectedIndex) {
					case 0: // アイテム
						UIItemList.isFromMainMenu = true;
						SwitchToNextScene("ItemList");
						break;
					case 1: // オプション
						// Remembered so returning from the options restores the cursor through
						// OnPageInCompleted.
						menu_index = selection_menu.SelectedIndex;
						Scene.OptionMenu.OptionMenu.open_option_by_ = "Menu";
						SwitchToNextScene("OptionMenu");
						break;
					case 2: // つづきから
						// Resumes only after a successful load; otherwise WaitLoadGameData clears
						// accessed.
						StartCoroutine(WaitLoadGameData(() => {	common.ResumeGameData(); }));
						break;
					case 3: // タイトルへ戻る
						// Cleared again because the confirmation window still needs button input.
						accessed = false;
						menuItemMessage.text = returnToTitleMessages[0];
						Color color = Color.white;
						// Greys the menu sprites to 0x6F/0xFF, about 0.44, apart from the message
						// background and text, while the confirmation is shown.
						color.r = color.g = color.b = (float)0x6F / (float)0xFF;
						ChangeSpriteColor(color);
						choiceWindows.SetActive(true);
						choiceWindows.StartTransition();
						break;
					default:
						break;
					}
				}
				break;
			case VitaButtonInput.ButtonFlag.kCross:
				if(choiceWindows.GetActive()) {
					if (choiceWindows.IsStandBy) {
						PlayCancelSound();
						choiceWindows.SetActiveConfirmation(1);
					}
				} else {
					PlayCancelSound();
					// With a null scene, OnPageOutCompleted sees returnedToMap and loads the map
					// instead.
					returnedToMap = true;
					SwitchToNextScene(null);
				}
				break;
			default:
				break;
			}
		}

		private void KeepMenuBGM() {
			// Saves the clip of the first looping AudioSource so the next Start of this menu
			// replays it.
			var bgmSource = AudioSystem.Instance().GetComponents<AudioSource>().FirstOrDefault(a => a.loop);
			if (bgmSource) {
				playClip = bgmSource.clip;
			}
		}

		void OnPageInCompleted() {
			// Restores the saved index, then resets it to 0 so later visits start at the top.
			selection_menu.SelectedIndex = menu_index;
			if (menu_index != 0) {
				menu_index = 0;
			}
			DisplayMenuItemMessage(selection_menu.SelectedIndex);
		}

		void OnPageOutCompleted() {
			if(returnedToMap) {
				MapSystem.Instance().LoadMapLevel();
			} else {
				common.LoadLevel(nextScene);
			}
		}

		/// <summary>
		/// Static so the value survives the scene load into the options and back.
		/// </summary>
		static int menu_index = 0;

		private void Initialize() {
			using(var string_table = HauntedLua.Instance().GetTable("Database.StringTable")) {
				using(var string_table_msgs = HauntedLua.Instance().GetTable("Database.StringTable.adventure_menu.return_to_title_message")) {
					// Lua tables are 1-based, hence GetString(i + 1) for array slot i.
					int returnMessagesCount = string_table_msgs.GetLength();
					returnToTitleMessages = new string[returnMessagesCount];
					for(int i = 0; i < returnMessagesCount; ++i) {
						returnToTitleMessages[i] = string_table_msgs.GetString(i + 1);
					}
				}
				choiceWindows = UIChoiceWindows.CreateWindow("MainMenu/ChoiceWindows", null, string_table.GetString("yes"), string_table.GetString("no"));
				if(choiceWindows) {
					// Index 0 (yes) ends the chapter and goes to ChapterClear; index 1 (no) only
					// restores colours and hides the window.
					choiceWindows.OnConfirmationCompleted = (windows, index) => {
						// Sets default message.
						DisplayMenuItemMessage(selection_menu.SelectedIndex);
						switch(index) {
						case 0:
							AdventureSystem.Instance().EndChapter();
							ChangeSpriteColor(Color.white);
							SwitchToNextScene("ChapterClear");
							windows.gameObject.SetActive(false);
							break;
						case 1:
							ChangeSpriteColor(Color.white);
							windows.gameObject.SetActive(false);
							break;
						}
					};
					choiceWindows.SetActive(false);
				}
			}

			using(var string_table = HauntedLua.Instance().GetTable("Database.StringTable.adventure_menu.explain")) {
				int menuMessagesCount = string_table.GetLength();
				menuMessages = new string[menuMessagesCount];
				for(int i = 1; i <= menuMessagesCount; ++i) {
					menuMessages[i - 1] = string_table.GetString(i);
				}
			}

			using(var string_table = HauntedLua.Instance().GetTable("Database.StringTable")) {
				play_time_format = string_table.GetString("play_time");
			}

			characterStatus.SetDataSource(new CharacterData());
		}
		
		void Update() {
			if(playTime) {
				newPlayTime = common.system_data.play_time;
				if(oldPlayTime != newPlayTime) {
					// Splits seconds into hours, minutes and seconds, e.g. 3725 gives "001", "02",
					// "05", placed by the table's format string.
					playTime.text = string.Format(play_time_format, (newPlayTime / 3600).ToString("000"), (newPlayTime % 3600 / 60).ToString("00"), (newPlayTime % 3600 % 60).ToString("00"));
					playTime.Commit();
					oldPlayTime = newPlayTime;
				}
			}
		}
		
		private void DisplayMenuItemMessage(int index) {
			// Index -1 or any out-of-range value clears the explanation.
			menuItemMessage.text = (index < 0 || index >= menuMessages.Length) ? string.Empty : menuMessages[index];
			menuItemMessage.Commit();
		}

		/// <summary>
		/// Requests the load, fades out, waits for both the fade and the loader, fades back in,
		/// then runs action only if the load succeeded.
		/// </summary>
		private IEnumerator WaitLoadGameData(Action action) {
			SaveLoadController save_load_controller = SaveLoadController.Instance();
			save_load_controller.CallLoadForGameData();

			FadeQuad fade_ = gameObject.GetComponent<FadeQuad>();
			if (fade_ == null) {
				fade_ = gameObject.AddComponent<FadeQuad>();
			}
			fade_.Fadeout();
			while (fade_.IsFading()) { yield return null; }
			while (save_load_controller.IsBusy()) { yield return null; }
			fade_.Fadein();
			while (fade_.IsFading()) { yield return null; }
			if (action != null && save_load_controller.IsSuccessLastDataLoad()) {
				action();
			} else {
				accessed = false;
			}
		}

		private void ChangeSpriteColor(Color newColor) {
			SpriteHelper.ChangeChildrenColor(
				transform,
				newColor,
				new string[] {
					"MsgBackground",
					"MsgText"
				});
		}

		private void SwitchToNextScene(string nextScene) {
			// Clears the cursor and explanation; nextScene is kept for OnPageOutCompleted.
			selection_menu.SelectedIndex = -1;
			DisplayMenuItemMessage(-1);

			if(menuTransition) {
				this.nextScene = nextScene;
				menuTransition.StartPageOut();
			} else {
				common.LoadLevel(nextScene);
			}
		}

		private void PlayCursorSound() {
			audioSystem.PlaySystem(AudioSystem.SystemClip.kCursor);
		}

		private void PlayCancelSound() {
			audioSystem.PlaySystem(AudioSystem.SystemClip.kCancel);
		}

		private void PlayDecideSound() {
			audioSystem.PlaySystem(AudioSystem.SystemClip.kDecide);
		}
	}
}
