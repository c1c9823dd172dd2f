/*
 * A bonus-menu screen that lets the player browse background-music tracks, build a custom play
 * order and play it back. The full song list is built from a Lua data table, with locked tracks
 * marked unknown. The player moves songs into a second "program" list and can reorder or remove
 * them. Update sends each frame's input to one of three modes: the two lists, an image-slideshow
 * overlay shown during playback, or a confirmation window that clears the program. The mode flags
 * and the BonusAudioManager singleton carry state between these modes.
 */
using UnityEngine;
using System;
using System.IO;
using System.Linq;

namespace Scene.BonusMenu
{
	public class BGMList : BonusMenuBase
	{
		#region Unity Editor

		public GameObject bonusMenu;
		public GameObject messageWindows;

		public GameObject imageOfAudioPlayback;
		public GameObject imageOfAudioPlaybackButton;
		public Transform scroll;
		public Transform songParent;
		public Transform programScroll;
		public Transform programSongParent;
		public Transform songItemPrefab;
		public Transform mainMenuInImageAudio;

		public tk2dSprite kCircle;
		public tk2dSprite kSelect;
		public tk2dSprite kStart;
		public tk2dSprite playBackForm;
		public tk2dSprite onOff;
		public tk2dSprite kCircleInImageAudio;
		public tk2dSprite kSelectInImageAudio;
		public tk2dSprite kCrossInMessageWindows;
		public tk2dSprite kCircleInMessageWindows;
		/// <summary>
		/// Not set in the editor: GenerateImageFromResource fills it the first time the overlay
		/// opens, so it stays null until then.
		/// </summary>
		tk2dSprite imageAudio;
		public tk2dSprite kLeftInImageAudio;
		public tk2dSprite kRightInImageAudio;

		public tk2dTextMesh songTitle;
		public tk2dTextMesh imageSongTitle;
		public tk2dTextMesh messageText;
		public tk2dTextMesh yesText;
		public tk2dTextMesh noText;

		public tk2dSpriteAnimator cdIcon;
		
		#endregion
		
		#region Variables

		/// <summary>
		/// Index into Album.FileNameImages of the slideshow image now shown. LoadImage wraps it
		/// back to 0.
		/// </summary>
		int imageIndex;

		/// <summary>
		/// True while a song just appended to the program list is being placed. Up and Down then
		/// move that item instead of the cursor.
		/// </summary>
		bool isMoving;
		/// <summary>
		/// Set when Right hands focus to the program list. It lets Square pick up an item already
		/// in the program.
		/// </summary>
		bool isMovingItemThatHasInProgram;
		/// <summary>
		/// True while a program item is picked up for reordering. Leaving the screen, switching
		/// lists and starting playback are all blocked then.
		/// </summary>
		bool isSelectingItemThatHasInProgram;
		bool isFading;
		/// <summary>
		/// True when playback was started from the song list. It stops the song list from being
		/// re-added to the audio manager on each play, and tells the clear-program confirmation
		/// whether to drop the audio.
		/// </summary>
		bool isPlayingInSongList;
		/// <summary>
		/// Set during overlay slide transitions so that Update ignores overlay input until the
		/// animation callback clears it.
		/// </summary>
		bool imageAudioIsSliding;

		#endregion
		
		#region Properties

		AudioListManager _songListManager;
		/// <summary>
		/// Lazily built on first access. It loads the Lua table, sorts it by ID and marks each row
		/// unknown when SystemData.bgm_flags[ID] is false. For example, a row with ID 3 and
		/// bgm_flags[3] false shows UnknownText as its title. Each ID must therefore be a valid
		/// index into bgm_flags.
		/// </summary>
		AudioListManager SongListManager
		{
			get
			{
				if (_songListManager == null)
				{
					_songListManager = new AudioListManager(songParent, scroll, songItemPrefab);

					var data = DeserializeLuaData<BGMListData>("Database.BGMList", false)
						.OrderBy(d => d.ID)
						.ToArray();

					for (int i = 0; i < data.Length; i++)
						data[i].IsUnknown = !SystemData.bgm_flags[data[i].ID];
									
					_songListManager.Create(data);
				}
				return _songListManager;
			}
		}

		AudioListManager _programListManager;
		/// <summary>
		/// Also lazy, and the setter accepts null. After the program empties, setting null makes
		/// the next read build a fresh, empty manager on the same parent objects.
		/// </summary>
		AudioListManager ProgramListManager
		{
			get
			{
				if (_programListManager == null)
				{
					_programListManager = new AudioListManager(programSongParent, programScroll, songItemPrefab);
				}
				return _programListManager;
			}
			set
			{
				_programListManager = value;
			}
		}

		#endregion
		
		#region Method

		/// <summary>
		/// Selection stays disabled until the slide-in finishes, so input during the animation
		/// cannot move the cursor. The title is shown only if the first selected track is not
		/// unknown.
		/// </summary>
		void Start()
		{
			BonusAudioManager.Instance.StopBGM();
			ExtensionManager.SetText(songTitle, string.Empty);
			List_Start();
			MessageWindows_Start();
			SongListManager.DisableSelection();
			
			MoveUI.SlideIn(() =>
			{
				SongListManager.ResumeSelection();
				
				if (!SongListManager.GetIsUnknownSelectedAudio)
				{
					ExtensionManager.SetText(songTitle, SongListManager.GetSelectedAudioTitle);
				}
				else
				{
					ExtensionManager.SetText(songTitle, string.Empty);
				}
			});
		}
		
		/// <summary>
		/// The three branches are exclusive. The list mode runs only when neither overlay is
		/// active, overlay input is skipped while it slides, and the message window gets input
		/// otherwise.
		/// </summary>
		void Update()
		{
			if (imageOfAudioPlayback.activeSelf == false && messageWindows.activeSelf == false)
			{
				if (BonusExtension.CROSS_DOWN(VitaButtonInput))
				{
					// Cross on the same frame also reaches List_Update. When an item is being
					// placed, this exit is skipped and List_Update's Cross removes the item
					// instead.
					if (isMoving == false && isSelectingItemThatHasInProgram == false)
					{
						if (BonusAudioManager.Instance.IsPlayingBGM)
						{
							BonusAudioManager.Instance.StopBGM();
						}

						if (SongListManager.IsSelecting)
						{
							SongListManager.DisableSelection();
						}
						else
						{
							ProgramListManager.DisableSelection();
						}

						// The overlay's sprite collection would otherwise outlive this screen.
						if (imageAudio != null)
						{
							Destroy(imageAudio.Collection.gameObject);
						}

						// The bonus menu is created only after the slide-out, and then this object
						// destroys itself.
						MoveUI.SlideOut(() =>
						{
							Instantiate(bonusMenu);

							Destroy(gameObject);
						});
					}
				}
				
				List_Update();
				PlaySong_Update();
				// Called every frame so that a finished track is followed up the frame after it
				// ends.
				SongController(kCircle);
			}
			else if (imageOfAudioPlayback.activeSelf && imageAudioIsSliding == false)
			{
				ImageWithAudio_Update();
				SongController(kCircleInMessageWindows);

				// In the overlay, auto-advance depends on the CD animation state. When a track
				// ends it advances in all-play mode, picks at random in random mode and calls Play
				// otherwise. The overlay title is then refreshed.
				if (cdIcon.IsPlaying("CDPlaying"))
				{
					if (!BonusAudioManager.Instance.IsPlayingBGM)
					{
						if (playBackForm.spriteId == playBackForm.GetSpriteIdByName("bgm_allplay"))
						{
							BonusAudioManager.Instance.NextPlay();
							ExtensionManager.SetText(songTitle, BonusAudioManager.Instance.GetPlayingAudioTitle);
						}
						else if (playBackForm.spriteId == playBackForm.GetSpriteIdByName("bgm_randomplay"))
						{
							BonusAudioManager.Instance.PlayRandom();
							ExtensionManager.SetText(songTitle, BonusAudioManager.Instance.GetPlayingAudioTitle);
						}
						else
						{
							BonusAudioManager.Instance.Play();
						}

						ExtensionManager.SetText(imageSongTitle, BonusAudioManager.Instance.GetPlayingAudioTitle);
					}
				}
			}
			else if (messageWindows.activeSelf)
			{
				MessageWindows_Update();
			}
		}

		/// <summary>
		/// Copies the main title, shows the first album image fully opaque and starts the slideshow
		/// loop only when there are two or more images. With no images nothing is drawn.
		/// </summary>
		void ImageAudio_Start()
		{
			ExtensionManager.SetText(imageSongTitle, songTitle.text);

			if (Album.FileNameImages != null && Album.FileNameImages.Count > 0)
			{
				imageIndex = 0;
				imageAudio = GenerateImageFromResource(imageAudio, Album.FileNameImages[0], mainMenuInImageAudio, Vector3.zero);
				ExtensionManager.TK2DColorAlpha(imageAudio, 1f);
				
				if (Album.FileNameImages.Count > 1)
				{
					LoadImage();
				}
			}
		}

		void ImageWithAudio_Update()
		{
			// iTween.Stop ends the slideshow tween chain. The main circle icon is reset so that
			// the list screen shows "play" when it returns.
			if (BonusExtension.CROSS_DOWN(VitaButtonInput))
			{
				imageAudioIsSliding = true;
				iTween.Stop(gameObject);
				cdIcon.Stop();
				kCircle.SetSprite("common_icon_play");
				BonusAudioManager.Instance.StopBGM();

				if (imageOfAudioPlaybackButton.activeSelf)
				{
					// Auto-advance inside the overlay only updated imageSongTitle, so its text is
					// copied back to the main title.
					ExtensionManager.SetText(songTitle, imageSongTitle.text);

					// With the button bar visible the overlay slides out before the main UI slides
					// in. With it hidden (after Select) the overlay is switched off at once.
					imageOfAudioPlayback.GetComponent<MoveUI>().SlideOut(() =>
					{
						imageOfAudioPlayback.SetActive(false);
						ExtensionManager.TK2DColorAlpha(imageAudio, 1f);
						MoveUI.SlideIn(() =>
						{
							GuideButton.SetActiveGroup("Main");
						});
						imageAudioIsSliding = false;
					});
				}
				else
				{
					imageOfAudioPlayback.SetActive(false);
					ExtensionManager.TK2DColorAlpha(imageAudio, 1f);
					MoveUI.SlideIn(() =>
					{
						GuideButton.SetActiveGroup("Main");
					});
					imageAudioIsSliding = false;
				}
			}
			else if (BonusExtension.CIRCLE_DOWN(VitaButtonInput))
			{
				// The icon shown decides the action. The callback also updates the main kCircle so
				// both play buttons agree when the overlay closes.
				if (kCircleInImageAudio.spriteId == kCircleInImageAudio.GetSpriteIdByName("common_icon_stop"))
				{
					GuideButton.StartShine(kCircleInImageAudio,
					                    "common_icon_stop_on",
					                    "common_icon_play",
					                    () =>
					                    {
						BonusAudioManager.Instance.StopBGM();
						cdIcon.Stop();
						kCircle.SetSprite("common_icon_play");
					});
				}
				else
				{
					GuideButton.StartShine(kCircleInImageAudio,
					                    "common_icon_play_on",
					                    "common_icon_stop",
					                    () =>
					                    {
						BonusAudioManager.Instance.Play();
						cdIcon.Play();
						kCircle.SetSprite("common_icon_stop");
					});
				}
			}
			else if (BonusExtension.LEFTSHOULDER_DOWN(VitaButtonInput))
			{
				// Track skipping works only while the stop icon is shown, that is, while playing.
				if (kCircleInImageAudio.spriteId == kCircleInImageAudio.GetSpriteIdByName("common_icon_stop"))
				{
					GuideButton.StartShine(kLeftInImageAudio,
					                    "common_icon_backplay_on",
					                    "common_icon_backplay",
					                    () =>
					                    {
						BonusAudioManager.Instance.PreviousPlay();
						ExtensionManager.SetText(imageSongTitle, BonusAudioManager.Instance.GetPlayingAudioTitle);
					});
				}
			}
			else if (BonusExtension.RIGHTSHOULDER_DOWN(VitaButtonInput))
			{
				if (kCircleInImageAudio.spriteId == kCircleInImageAudio.GetSpriteIdByName("common_icon_stop"))
				{
					GuideButton.StartShine(kRightInImageAudio,
					                    "common_icon_nextplay_on",
					                    "common_icon_nextplay",
					                    () =>
					                    {
						BonusAudioManager.Instance.NextPlay();
						ExtensionManager.SetText(imageSongTitle, BonusAudioManager.Instance.GetPlayingAudioTitle);
					});
				}
			}
			else if (BonusExtension.SELECT_DOWN(VitaButtonInput))
			{
				// Hiding waits for the guide animation's completed action, which removes itself so
				// it fires once. Showing again happens at once and syncs the main title to the
				// playing track.
				if (imageOfAudioPlaybackButton.activeSelf)
				{
					GuideButton.SetCompletedAction(kSelectInImageAudio.GetInstanceID(), () =>
					{
						imageOfAudioPlaybackButton.SetActive(false);
						imageSongTitle.transform.parent.SetActive(false);
						GuideButton.RemoveCompletedAction(kSelectInImageAudio.GetInstanceID());
					});
				}
				else
				{
					imageOfAudioPlaybackButton.SetActive(true);
					imageSongTitle.transform.parent.SetActive(true);
					
					ExtensionManager.SetText(songTitle, BonusAudioManager.Instance.GetPlayingAudioTitle);
				}
			}
		}
		/// <summary>
		/// One slideshow cycle: after a 4 s delay the colour fades from 1 to 0 over 0.5 s, the next
		/// image is swapped in black, it fades back from 0 to 1 over 0.5 s, and the method calls
		/// itself. That makes about 5 s per image. Only RGB changes and alpha stays 1. The loop
		/// runs until iTween.Stop on this object.
		/// </summary>
		void LoadImage()
		{
			iTween.ValueTo(gameObject, iTween.Hash("from", 1, "to", 0, "time", 0.5f, "delay", 4, "onupdate", (Action<float>)((rgb) =>
			{
				imageAudio.color = new Color(rgb, rgb, rgb, 1);
			}), "oncomplete", (Action)(() =>
			{
				// Wraps after the last image. With 3 images and index 2, 2+1 == 3, so -2 is added
				// and the index becomes 0. Otherwise the index grows by 1.
				imageIndex += imageIndex + 1 == Album.FileNameImages.Count ? -imageIndex : 1;
				imageAudio = GenerateImageFromResource(imageAudio, Album.FileNameImages[imageIndex], mainMenuInImageAudio, Vector3.zero);
				imageAudio.color = new Color(0, 0, 0, 1);

				iTween.ValueTo(gameObject, iTween.Hash("from", 0, "to", 1, "time", 0.5f, "onupdate", (Action<float>)((rgb) =>
				{
					imageAudio.color = new Color(rgb, rgb, rgb, 1);
				}), "oncomplete", (Action)(() =>
				{
					LoadImage();
				})));
			})));

			// Runs each time a cycle is scheduled, after the previous image has been replaced, so
			// its unused assets can be freed.
			Resources.UnloadUnusedAssets();
		}

		void List_Start()
		{
			SongListManager.SetFirstSelection();
		}
		
		/// <summary>
		/// One action per frame because of the else-if chain. Which list the input acts on depends
		/// on which manager IsSelecting and on the move flags.
		/// </summary>
		void List_Update()
		{
			if (BonusExtension.DOWN_MOVEMENTCURSOR(VitaButtonInput))
			{
				if (SongListManager.IsSelecting)
				{
					SongListManager.NextSelection();
				}
				else if (isMoving || isSelectingItemThatHasInProgram)
				{
					ProgramListManager.MoveNextSelectedItem();
				}
				else
				{
					ProgramListManager.NextSelection();
				}
			}
			else if (BonusExtension.UP_MOVEMENTCURSOR(VitaButtonInput))
			{
				if (SongListManager.IsSelecting)
				{
					SongListManager.PreviousSelection();
				}
				else if (isMoving || isSelectingItemThatHasInProgram)
				{
					ProgramListManager.MovePreviousSelectedItem();
				}
				else
				{
					ProgramListManager.PreviousSelection();
				}
			}
			else if (BonusExtension.SQUARE_DOWN(VitaButtonInput))
			{
				// The pick-up toggle runs first. The place-or-add step below is then checked in
				// the same press.
				if (isSelectingItemThatHasInProgram)
				{
					isSelectingItemThatHasInProgram = false;
					ProgramListManager.ChangeAlphaSelectedItemToNormal();
				}
				else if (ProgramListManager.IsSelecting && isMovingItemThatHasInProgram)
				{
					isSelectingItemThatHasInProgram = true;
					ProgramListManager.ChangeAlphaSelectedItemToTransparent();
				}

				// Dropping a newly added item returns the program cursor to the first row and
				// gives control back to the song list with its faded item restored.
				if (isMoving && ProgramListManager.IsSelecting)
				{
					isMoving = false;
					ProgramListManager.ChangeAlphaSelectedItemToNormal();
					ProgramListManager.SetFirstSelection();
					ProgramListManager.DisableSelection();
					SongListManager.ResumeSelection();
					SongListManager.ChangeAlphaSelectedItemToNormal();
				}
				else if (SongListManager.IsSelecting && SongListManager.GetIsUnknownSelectedAudio == false && // unknown ではないこと
				         ProgramListManager.GetAvailableFileNames.FindIndex(
				         f => f == SongListManager.GetSelectedAudioFileName) == -1) // programSongParent.itemList には GetSelectedAudio がない時
				{
					// The song item is faded to show it has been taken. Control passes to the
					// program list at index 0, colored as moving, until Square drops it or Cross
					// cancels.
					isMoving = true;
					SongListManager.ChangeAlphaSelectedItemToTransparent();
					ProgramListManager.AppendChild(SongListManager.GetSelectedItemList, SongListManager.GetSelectedAudio);
					ProgramListManager.SetSelectIndex(0);
					SongListManager.DisableSelection();
					
					ProgramListManager.SetColorMove();
				}
			}

			else if (BonusExtension.CROSS_DOWN(VitaButtonInput))
			{
				#region For FullVersion
				// Cancels placing: the new item is removed. If the program is now empty, the
				// manager is nulled, so ChangeAllToNormalAlpha below runs on a freshly built empty
				// manager.
				if (ProgramListManager.IsSelecting && isMoving)
				{
					ProgramListManager.RemoveSelectedItem();

					if (ProgramListManager.GetItemListCount != 0)
					{
						ProgramListManager.ScrollBarManager.ResetScrollBar();
						ProgramListManager.SetFirstSelection();
						ProgramListManager.DisableSelection();
					}
					else
					{
						ProgramListManager = null;
					}

					SongListManager.ResumeSelection();
					SongListManager.ChangeAlphaSelectedItemToNormal();
					ProgramListManager.ChangeAllToNormalAlpha();

					isMoving = false;
				}
				#endregion
			}
			else if (BonusExtension.RIGHTSHOULDER_MOVEMENTCURSOR(VitaButtonInput))
			{
				// Shoulder skips act only while a track is playing.
				if (BonusAudioManager.Instance.IsPlayingBGM)
				{
					BonusAudioManager.Instance.NextPlay();
					ExtensionManager.SetText(songTitle, BonusAudioManager.Instance.GetPlayingAudioTitle);
				}
			}
			else if (BonusExtension.LEFTSHOULDER_MOVEMENTCURSOR(VitaButtonInput))
			{
				if (BonusAudioManager.Instance.IsPlayingBGM)
				{
					BonusAudioManager.Instance.PreviousPlay();
					ExtensionManager.SetText(songTitle, BonusAudioManager.Instance.GetPlayingAudioTitle);
				}
			}

			else if (BonusExtension.START_DOWN(VitaButtonInput))
			{
				// The confirmation opens after the Start guide animation, and only when the
				// program has items.
				GuideButton.SetCompletedAction(kStart.GetInstanceID(), () =>
				{
					if (ProgramListManager.GetItemListCount > 0)
					{
						GuideButton.SetActiveGroup("MessageWindows");
						messageWindows.SetActive(true);
					}
				});
			}
			
			else if (BonusExtension.RIGHT_DOWN(VitaButtonInput))
			{
				// Focus moves to the program list only when it has items and nothing is being
				// placed or held.
				if (SongListManager.IsSelecting && isMoving == false && ProgramListManager.GetItemListCount != 0 && isSelectingItemThatHasInProgram == false)
				{
					SongListManager.DisableSelection();
					ProgramListManager.ResumeSelection();
					isMovingItemThatHasInProgram = true;
				}
			}

			else if (BonusExtension.LEFT_DOWN(VitaButtonInput))
			{
				// Returning focus to the song list also clears both program-edit flags.
				if (ProgramListManager.IsSelecting && isMoving == false && isSelectingItemThatHasInProgram == false)
				{
					ProgramListManager.DisableSelection();
					SongListManager.ResumeSelection();
					isMovingItemThatHasInProgram = isSelectingItemThatHasInProgram = false;
				}
			}
		}

		void MessageWindows_Start()
		{
			// Message and button labels come from string tables. The message is row 1 of the
			// voice_list table.
			ExtensionManager.SetTextFromTable(messageText, "Database.StringTable.voice_list", 1);
			ExtensionManager.SetTextFromTable(yesText, "Database.StringTable", "yes");
			ExtensionManager.SetTextFromTable(noText, "Database.StringTable", "no");
		}
		
		void MessageWindows_Update()
		{
			if (BonusExtension.CROSS_DOWN(VitaButtonInput))
			{
				GuideButton.SetCompletedAction(kCrossInMessageWindows.GetInstanceID(),() => 
				{
					GuideButton.SetActiveGroup("Main");
					messageWindows.SetActive(false);
				});
			}
			else if (BonusExtension.CIRCLE_DOWN(VitaButtonInput))
			{
				// Clears the program and all edit flags and returns control to the song list. If
				// playback came from the program, its audio is cleared too and the icon is reset
				// to play.
				GuideButton.SetCompletedAction(kCircleInMessageWindows.GetInstanceID(), () =>
				{
					ProgramListManager.RemoveAllItems();
					SongListManager.ResumeSelection();
					SongListManager.ChangeAlphaSelectedItemToNormal();
					isMoving = isMovingItemThatHasInProgram = isSelectingItemThatHasInProgram = false;

					GuideButton.SetActiveGroup("Main");
					messageWindows.SetActive(false);
					
					if (isPlayingInSongList == false)
					{
						BonusAudioManager.Instance.ClearAudio();
						cdIcon.Stop();
						GuideButton.IncreaseSelectedSpriteNameIndex(kCircle);
						kCircle.SetSprite("common_icon_play");
					}
				});
			}
		}

		void PlaySong_Update()
		{
			// Circle toggles on the icon. Stop just stops. Play runs after the guide animation and
			// restores the play icon without playing when the song is unknown or an item is being
			// placed or held.
			if (BonusExtension.CIRCLE_DOWN(VitaButtonInput))
			{
				if (kCircle.spriteId == kCircle.GetSpriteIdByName("common_icon_stop"))
				{
					GuideButton.StartShine(kCircle,
					                    "common_icon_stop_on",
					                    "common_icon_play",
					                    () =>
					                    {
						BonusAudioManager.Instance.StopBGM();
						cdIcon.Stop();
					});
				}
				else
				{
					GuideButton.StartShine(kCircle,
					                    "common_icon_play_on",
					                    "common_icon_stop",
					                    () =>
					                    {
						if ((SongListManager.IsSelecting && SongListManager.GetIsUnknownSelectedAudio) || // unknown の場合
							isMoving || isSelectingItemThatHasInProgram)
						{
							kCircle.SetSprite("common_icon_play");
							return;
						}

						cdIcon.Play();

						if (SongListManager.IsSelecting)
						{
							ExtensionManager.SetText(songTitle, SongListManager.GetSelectedAudioTitle);
							
							// The whole available song list is added only when switching from
							// program playback. Later plays from the song list just pick a title
							// in the audio already loaded.
							if (isPlayingInSongList == false)
							{
								BonusAudioManager.Instance.AddNewAudio(SongListManager.GetAvailableAudio);
							}

							BonusAudioManager.Instance.PlayByTitle(SongListManager.GetSelectedAudioTitle);
							
							isPlayingInSongList = true;
						}
						else
						{
							ExtensionManager.SetText(songTitle, ProgramListManager.GetSelectedContentText);
							// Program playback reloads the program's audio on every play, so edits
							// made since the last play are included.
							BonusAudioManager.Instance.AddNewAudio(ProgramListManager.GetAvailableAudio);
							BonusAudioManager.Instance.PlayByTitle(ProgramListManager.GetSelectedAudioTitle);
							
							isPlayingInSongList = false;
						}

						// The overlay opens only when the image toggle is on, the CD animation
						// started and the album has images. The main UI slides out, and the
						// overlay slides in with the guide group switched to ImageAudio. The onOff
						// panel's x is snapped to 1196.252 when its integer part is not 1196.
						if (onOff.spriteId == onOff.GetSpriteIdByName("bgm_on") && cdIcon.IsPlaying("CDPlaying") && Album.FileNameImages.Count > 0)
						{
							imageAudioIsSliding = true;

							MoveUI.SlideOut(() =>
							{
								imageOfAudioPlayback.SetActive(true);
								ImageAudio_Start();
								imageOfAudioPlayback.GetComponent<MoveUI>().SlideIn(() =>
								{
									enabled = true;
									GuideButton.SetActiveGroup("ImageAudio");
									imageAudioIsSliding = false;
									if ((int)onOff.transform.parent.localPosition.x != 1196)
									{
										ExtensionManager.LocalPositionX(onOff.transform.parent, 1196.252f);
									}
								});
							}, false);
						}
					});
				}
			}
			
			else if (BonusExtension.TRIANGLE_DOWN(VitaButtonInput))
			{
				// Cycles 1play → allplay → randomplay → 1play. Any other sprite falls to 1play.
				if (playBackForm.spriteId == playBackForm.GetSpriteIdByName("bgm_1play"))
				{
					playBackForm.SetSprite("bgm_allplay");
				}
				else if (playBackForm.spriteId == playBackForm.GetSpriteIdByName("bgm_allplay"))
				{
					playBackForm.SetSprite("bgm_randomplay");
				}
				else
				{
					playBackForm.SetSprite("bgm_1play");
				}
			}
			
			else if (BonusExtension.SELECT_DOWN(VitaButtonInput))
			{
				// The toggle flips at once. After the guide animation, turning it on while playing
				// opens the overlay, using the same steps as after pressing play.
				onOff.SetSprite(onOff.spriteId == onOff.GetSpriteIdByName("bgm_off") ? "bgm_on" : "bgm_off");
				GuideButton.SetCompletedAction(kSelect.GetInstanceID(), () =>
				{
					if (onOff.spriteId == onOff.GetSpriteIdByName("bgm_on") && cdIcon.IsPlaying("CDPlaying") && Album.FileNameImages.Count > 0)
					{
						imageAudioIsSliding = true;

						MoveUI.SlideOut(() =>
						{
							imageOfAudioPlayback.SetActive(true);
							ImageAudio_Start();
							imageOfAudioPlayback.GetComponent<MoveUI>().SlideIn(() =>
							{
								enabled = true;
								GuideButton.SetActiveGroup("ImageAudio");
								imageAudioIsSliding = false;
								if ((int)onOff.transform.parent.localPosition.x != 1196)
								{
									ExtensionManager.LocalPositionX(onOff.transform.parent, 1196.252f);
								}
							});
						}, false);
					}
					GuideButton.RemoveCompletedAction(kSelect.GetInstanceID());
				});
			}
		}

		/// <summary>
		/// Runs every frame. When the given button shows stop but no BGM is playing, the track has
		/// ended. It then plays the next track in all-play mode, a random track in random mode, and
		/// otherwise calls Play. The title is updated only for the first two.
		/// </summary>
		void SongController(tk2dSprite btn)
		{
			if (btn.spriteId == btn.GetSpriteIdByName("common_icon_stop"))
			{
				if (!BonusAudioManager.Instance.IsPlayingBGM)
				{
					if (playBackForm.spriteId == playBackForm.GetSpriteIdByName("bgm_allplay"))
					{
						BonusAudioManager.Instance.NextPlay();
						ExtensionManager.SetText(songTitle, BonusAudioManager.Instance.GetPlayingAudioTitle);
					}
					else if (playBackForm.spriteId == playBackForm.GetSpriteIdByName("bgm_randomplay"))
					{
						BonusAudioManager.Instance.PlayRandom();
						ExtensionManager.SetText(songTitle, BonusAudioManager.Instance.GetPlayingAudioTitle);
					}
					else
					{
						BonusAudioManager.Instance.Play();
					}
				}
			}
		}
		#endregion

		#region class BGMListData
		/// <summary>
		/// One row of the BGM Lua table, mapped by the LuaDataKey keys. Unknown rows hide their
		/// real title behind UnknownText.
		/// </summary>
		class BGMListData : IAudio
		{
			string _title;
			bool _isUnknown;

			[LuaDataKey(key = "id")]
			public int ID { get; set; }

			[LuaDataKey(key = "song_title")]
			public string Title
			{
				get
				{
					if (IsUnknown)
						return UnknownText;
					return _title;
				}

				set
				{
					_title = value;
				}
			}

			[LuaDataKey(key = "file_name")]
			public string FileName { get; set; }

			public bool IsUnknown
			{
				get
				{
					// A blank file name makes the row unknown whatever its flag, so it cannot be
					// played or added to the program.
					if (FileName.Trim() == string.Empty)
						return true;
					return _isUnknown;
				}

				set
				{
					_isUnknown = value;
				}
			}
		}
		#endregion
	}
}
