/*
 * Runs a bonus screen for browsing binaural voice clips by character, building a reorderable
 * program list and playing either list in single, sequential or random mode. Voice records are
 * loaded lazily from a Lua table into VoiceData, grouped by character with an extra "All" group,
 * and each record's unknown flag comes from SystemData. Update dispatches input to character
 * switching, list handling, playback and the confirmation window, gated by the isMoving and
 * isMovingItemThatHasInProgram/isSelectingItemThatHasInProgram flags. These flags decide which of
 * the two AudioListManagers has focus and whether up/down moves the selection or the item itself.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using UniLua;
using UnityEngine;

namespace Scene.BonusMenu
{
    public class BinauralVoice : BonusMenuBase
    {
        public GameObject bonusMenu = null;
        public GameObject messageWindows = null;

        public Transform voices = null;
        public Transform voiceScroll = null;
        public Transform voiceItem = null;

        public Transform voicesInProgram = null;
        public Transform voiceScrollInProgram = null;

        public tk2dSprite kStart = null;
        public tk2dSprite kCircleInMessageWindows = null;
        public tk2dSprite kCrossInMessageWindows = null;
        public tk2dSprite kCircle = null;
        public tk2dSprite playbackForm = null;

        public tk2dTextMesh characterName = null;
        public tk2dTextMesh messageText = null;
        public tk2dTextMesh yesText = null;
        public tk2dTextMesh noText = null;
        public tk2dTextMesh subTitle = null;

        /// <summary>
        /// Index into VoiceData.Keys of the group shown in the left list; always written through
        /// SelectedCharacterNameIndex so it wraps.
        /// </summary>
        int _selectedCharacterNameIndex = 0;
        /// <summary>
        /// True while a voice just appended to the program list is being placed: up/down move that
        /// item until square confirms it or cross removes it.
        /// </summary>
        bool isMoving = false;
        /// <summary>
        /// True while the program list, not the voice list, has focus after pressing right.
        /// </summary>
        bool isMovingItemThatHasInProgram = false;
        /// <summary>
        /// True while an existing program item is picked up for reordering, set and cleared by
        /// square.
        /// </summary>
        bool isSelectingItemThatHasInProgram = false;
        /// <summary>
        /// Records which list the last play started from, so confirming the clear dialog only stops
        /// audio that came from the program list.
        /// </summary>
        bool isPlayingInVoiceList = false;
        /// <summary>
        /// Array last passed to BonusAudioManager.AddNewAudio; SongController indexes it with the
        /// player's returned index to show the next clip's subtitle.
        /// </summary>
        IAudio[] playingVoices = null;

        AudioListManager _voiceListManager = null;
        AudioListManager _programVoiceListManager = null;

        Dictionary<string, List<BinauralVoiceData>> _voiceData = null;

        /// <summary>
        /// One voice record filled from Lua by key. Until the voice is unlocked, the title,
        /// character name and subtitle getters return UnknownText while keeping the stored values.
        /// </summary>
        class BinauralVoiceData : IAudio
        {
            string _title = null;
            string _characterName = null;
            string _message = null;

            [LuaDataKey(key = "id")]
            public int ID { get; set; }
            [LuaDataKey(key = "voice_title")]
            public string Title
            {
                get
                {
                    if (IsUnknown) return UnknownText;
                    return _title;
                }
                set
                {
                    _title = value;
                }
            }
            [LuaDataKey(key = "file_name")]
            public string FileName { get; set; }
            [LuaDataKey(key = "chara_name")]
            public string CharacterName
            {
                get
                {
                    if (IsUnknown) return UnknownText;
                    return _characterName;
                }
                set
                {
                    _characterName = value;
                }
            }
            [LuaDataKey(key = "subtitle")]
            public string Message
            {
                get
                {
                    if (IsUnknown) return UnknownText;
                    return _message;
                }
                set
                {
                    _message = value;
                }
            }
            public bool IsUnknown { get; set; }
        }

        int SelectedCharacterNameIndex
        {
            set
            {
                // Only the two values one step out of range wrap: with 3 keys, 2 + 1 = 3 stores 0
                // and 0 - 1 = -1 stores 2. Other values are stored unchanged, so callers step by
                // one.
                _selectedCharacterNameIndex = value == VoiceData.Keys.Count ? 0 : (value == -1 ? VoiceData.Keys.Count - 1 : value);
            }
            get
            {
                return _selectedCharacterNameIndex;
            }
        }
        /// <summary>
        /// Created on first use from the left-hand list's inspector transforms.
        /// </summary>
        AudioListManager VoiceListManager
        {
            get
            {
                if (_voiceListManager == null)
                {
                    _voiceListManager = new AudioListManager(voices, voiceScroll, voiceItem);
                }
                return _voiceListManager;
            }
        }
        /// <summary>
        /// The setter allows null; the next get then builds a fresh, empty manager on the program
        /// transforms.
        /// </summary>
        AudioListManager ProgramVoiceListManager
        {
            get
            {
                if (_programVoiceListManager == null)
                {
                    _programVoiceListManager = new AudioListManager(voicesInProgram, voiceScrollInProgram, voiceItem);
                }
                return _programVoiceListManager;
            }
            set
            {
                _programVoiceListManager = value;
            }
        }
        /// <summary>
        /// Loads once, groups records by chara_name, then adds an "All" group; the key "All" must
        /// not already exist or Add throws.
        /// </summary>
        Dictionary<string, List<BinauralVoiceData>> VoiceData
        {
            get
            {
                if (_voiceData == null)
                {
                    _voiceData = DeserializeLuaDataToDictionary<BinauralVoiceData>("Database.BinauralVoice", "chara_name");

                    // Visits every record once in ID order. Record ID n is known only when n is
                    // inside the flag array and flag n is set; e.g. with 10 flags, ID 12 is always
                    // unknown.
                    _voiceData.Keys.Select(k => k).SelectMany(k => _voiceData[k]).OrderBy(v => v.ID).ToList().ForEach(d =>
                        {
                            if (d.ID < SystemData.binaural_voice_flags.count)
                                d.IsUnknown = !SystemData.binaural_voice_flags[d.ID];
                            else
                                d.IsUnknown = true;

                            // File names are trimmed so they can be matched against the program
                            // list's names and passed to the player.
                            d.FileName = d.FileName.Trim();
                        });

                    // "All" reuses the same record objects, already flagged, sorted by ID across
                    // every character.
                    _voiceData.Add("All", _voiceData.Keys.Select(k => k).SelectMany(k => _voiceData[k]).OrderBy(v => v.ID).ToList());
                }
                return _voiceData;
            }
        }

        /// <summary>
        /// The voice list stays disabled until the slide-in finishes, so input during the animation
        /// cannot move it.
        /// </summary>
        void Start()
        {
            BonusAudioManager.Instance.StopBGM();
            BonusAudioManager.Instance.ChangePathForVoice();

            CharacterSelection_Start();
            MessageWindows_Start();
            // Disabled here; the SlideIn callback re-enables it when the animation ends.
            VoiceListManager.DisableSelection();

            MoveUI.SlideIn(() =>
            {
                VoiceListManager.ResumeSelection();
            });
        }

        void Update()
        {
            // While the confirmation window is open, only that window's input and the end-of-clip
            // check run.
            if (messageWindows.activeSelf == false)
            {
                if (!isMoving && !isMovingItemThatHasInProgram)
                {
                    CharacterSelection_Update();
                }
                // Cross leaves the screen only when nothing is being placed or reordered;
                // List_Update's cross branch acts only when isMoving is set, so one press never
                // does both.
                if (VitaButtonInput.CROSS_DOWN() && !isMoving && !isSelectingItemThatHasInProgram)
                {
                    if (BonusAudioManager.Instance.IsPlayingVoice)
                    {
                        BonusAudioManager.Instance.StopVoice();
                    }
                    // Switches the audio path back for BGM before the bonus menu is rebuilt.
                    BonusAudioManager.Instance.ChangePathForBGM();

                    if (VoiceListManager.IsSelecting)
                        VoiceListManager.DisableSelection();
                    else
                        ProgramVoiceListManager.DisableSelection();

                    MoveUI.SlideOut(() =>
                    {
                        Instantiate(bonusMenu);
                        Destroy(gameObject);
                    });
                }
                List_Update();
                PlaySong_Update();
            }

            MessageWindows_Update();
            SongController(kCircle);
        }

        /// <summary>
        /// Stepping -1 from the initial index 0 wraps to the last key, so the screen opens on that
        /// group and fills the list.
        /// </summary>
        void CharacterSelection_Start()
        {
            ChangeCharacterName(-1);
        }

        void CharacterSelection_Update()
        {
            if (VitaButtonInput.LEFTSHOULDER_MOVEMENTCURSOR())
            {
                ChangeCharacterName(-1);
            }
            else if (VitaButtonInput.RIGHTSHOULDER_MOVEMENTCURSOR())
            {
                ChangeCharacterName(1);
            }
        }

        /// <summary>
        /// Steps the group with wraparound, shows its name and rebuilds the left list from that
        /// group with its first item selected.
        /// </summary>
        void ChangeCharacterName(int inc)
        {
            SelectedCharacterNameIndex += inc;
            var currentName = VoiceData.Keys.ToArray()[SelectedCharacterNameIndex];
            // The first unlocked voice supplies the label, so a character with no unlocked voices
            // shows UnknownText.
            var knownVoice = VoiceData[currentName].FirstOrDefault(v => v.CharacterName != UnknownText);

            if (currentName != "All")
                ExtensionManager.SetText(characterName, knownVoice == null ? UnknownText : knownVoice.CharacterName);
            else
                ExtensionManager.SetText(characterName, "All");
            VoiceListManager.RemoveAllItems();
            VoiceListManager.Create(VoiceData[currentName].ToArray());
            VoiceListManager.SetFirstSelection();
        }

        /// <summary>
        /// Each branch checks which list has focus through IsSelecting, so the same button acts on
        /// whichever list is active.
        /// </summary>
        void List_Update()
        {
            if (VitaButtonInput.DOWN_MOVEMENTCURSOR())
            {
                if (VoiceListManager.IsSelecting)
                {
                    VoiceListManager.NextSelection();
                }
                else
                {
                    // During placement or reordering, up/down move the held item itself rather
                    // than the highlight.
                    if (isMoving || isSelectingItemThatHasInProgram)
                        ProgramVoiceListManager.MoveNextSelectedItem();
                    else
                        ProgramVoiceListManager.NextSelection();
                }
            }
            else if (VitaButtonInput.UP_MOVEMENTCURSOR())
            {
                if (VoiceListManager.IsSelecting)
                {
                    VoiceListManager.PreviousSelection();
                }
                else
                {
                    if (isMoving || isSelectingItemThatHasInProgram)
                        ProgramVoiceListManager.MovePreviousSelectedItem();
                    else
                        ProgramVoiceListManager.PreviousSelection();
                }
            }
            else if (VitaButtonInput.SQUARE_DOWN())
            {
                // First half of square: toggles pick-up/drop of an existing program item, but only
                // while the program list has focus.
                if (isSelectingItemThatHasInProgram)
                {
                    isSelectingItemThatHasInProgram = false;
                    ProgramVoiceListManager.ChangeAlphaSelectedItemToNormal();
                }
                else if (ProgramVoiceListManager.IsSelecting && isMovingItemThatHasInProgram)
                {
                    isSelectingItemThatHasInProgram = true;
                    ProgramVoiceListManager.ChangeAlphaSelectedItemToTransparent();
                }

                // Second half of square: confirms a pending placement, or starts one from the left
                // list.
                if (isMoving && ProgramVoiceListManager.IsSelecting)
                {
                    isMoving = false;
                    ProgramVoiceListManager.ChangeAlphaSelectedItemToNormal();
                    ProgramVoiceListManager.SetFirstSelection();
                    ProgramVoiceListManager.DisableSelection();

                    VoiceListManager.ResumeSelection();
                    VoiceListManager.ChangeAlphaSelectedItemToNormal();
                }
                else if (VoiceListManager.IsSelecting && !VoiceListManager.GetIsUnknownSelectedAudio &&
                    ProgramVoiceListManager.GetAvailableFileNames.FindIndex(f => f == VoiceListManager.GetSelectedAudioFileName) == -1)
                {
                    isMoving = true;
                    VoiceListManager.ChangeAlphaSelectedItemToTransparent();
                    // The program list takes focus at index 0 in move colouring while the source
                    // row in the left list is dimmed.
                    ProgramVoiceListManager.AppendChild(VoiceListManager.GetSelectedItemList, VoiceListManager.GetSelectedAudio);
                    ProgramVoiceListManager.SetSelectIndex(0);
                    VoiceListManager.DisableSelection();
                    ProgramVoiceListManager.SetColorMove();
                }
            }
            else if (VitaButtonInput.CROSS_DOWN())
            {
                // Cross during placement cancels it by removing the held item and returning focus
                // to the left list.
                if (ProgramVoiceListManager.IsSelecting && isMoving)
                {
                    ProgramVoiceListManager.RemoveSelectedItem();
                    if (ProgramVoiceListManager.GetItemListCount != 0)
                    {
                        ProgramVoiceListManager.ScrollBarManager.ResetScrollBar();
                        ProgramVoiceListManager.SetFirstSelection();
                        ProgramVoiceListManager.DisableSelection();
                    }
                    else
                    {
                        ProgramVoiceListManager = null;
                    }

                    VoiceListManager.ResumeSelection();
                    VoiceListManager.ChangeAlphaSelectedItemToNormal();
                    ProgramVoiceListManager.ChangeAllToNormalAlpha();
                    isMoving = false;
                }
            }
            else if (VitaButtonInput.RIGHT_DOWN())
            {
                // Focus moves to the program list only when it has items and nothing is being
                // placed or reordered.
                if (VoiceListManager.IsSelecting && !isMoving && ProgramVoiceListManager.GetItemListCount != 0 && !isSelectingItemThatHasInProgram)
                {
                    VoiceListManager.DisableSelection();
                    ProgramVoiceListManager.ResumeSelection();
                    isMovingItemThatHasInProgram = true;
                }
            }
            else if (VitaButtonInput.LEFT_DOWN())
            {
                if (ProgramVoiceListManager.IsSelecting && !isMoving && !isSelectingItemThatHasInProgram)
                {
                    ProgramVoiceListManager.DisableSelection();
                    VoiceListManager.ResumeSelection();
                    isMovingItemThatHasInProgram = isSelectingItemThatHasInProgram = false;
                }
            }
            else if (VitaButtonInput.START_DOWN())
            {
                // The window opens in the button's completion callback and only if the program
                // list is not empty.
                GuideButton.SetCompletedAction(kStart.GetInstanceID(), () =>
                {
                    if (ProgramVoiceListManager.GetItemListCount > 0)
                    {
                        GuideButton.SetActiveGroup("MessageWindows");
                        messageWindows.SetActive(true);
                    }
                });
            }
        }

        void MessageWindows_Start()
        {
            ExtensionManager.SetTextFromTable(messageText, "Database.StringTable.voice_list", 1);
            ExtensionManager.SetTextFromTable(yesText, "Database.StringTable", "yes");
            ExtensionManager.SetTextFromTable(noText, "Database.StringTable", "no");
        }

        /// <summary>
        /// Circle confirms and empties the program list, resetting every focus flag to the left
        /// list; cross just closes the window.
        /// </summary>
        void MessageWindows_Update()
        {
            if (VitaButtonInput.CIRCLE_DOWN() && messageWindows.activeSelf)
            {
                GuideButton.SetCompletedAction(kCircleInMessageWindows.GetInstanceID(), () =>
                {
                    messageWindows.SetActive(false);
                    ProgramVoiceListManager.RemoveAllItems();
                    VoiceListManager.ResumeSelection();
                    VoiceListManager.ChangeAlphaSelectedItemToNormal();
                    isMoving = false;
                    isMovingItemThatHasInProgram = isSelectingItemThatHasInProgram = false;

                    // Playback from the left list keeps going; playback from the program list is
                    // cleared and the play icon and subtitle reset.
                    if (!isPlayingInVoiceList)
                    {
                        BonusAudioManager.Instance.ClearAudio();
                        GuideButton.IncreaseSelectedSpriteNameIndex(kCircle);
                        kCircle.SetSprite("common_icon_play");
                        ExtensionManager.SetText(subTitle, string.Empty);
                    }
                    GuideButton.SetActiveGroup("Main");
                });
            }
            else if (VitaButtonInput.CROSS_DOWN() && messageWindows.activeSelf)
            {
                GuideButton.SetCompletedAction(kCrossInMessageWindows.GetInstanceID(), () =>
                {
                    messageWindows.SetActive(false);
                    GuideButton.SetActiveGroup("Main");
                });
            }
        }

        /// <summary>
        /// Triangle cycles the mode sprite 1play → allplay → randomplay → 1play; any other sprite
        /// goes to 1play.
        /// </summary>
        void PlaySong_Update()
        {
            if (VitaButtonInput.TRIANGLE_DOWN())
            {
                if (playbackForm.spriteId == playbackForm.GetSpriteIdByName("bgm_1play"))
                {
                    playbackForm.SetSprite("bgm_allplay");
                }
                else if (playbackForm.spriteId == playbackForm.GetSpriteIdByName("bgm_allplay"))
                {
                    playbackForm.SetSprite("bgm_randomplay");
                }
                else
                {
                    playbackForm.SetSprite("bgm_1play");
                }
            }
            else if (VitaButtonInput.CIRCLE_DOWN())
            {
                // The circle sprite holds the play state: a stop icon means a clip is meant to be
                // playing.
                if (kCircle.spriteId == kCircle.GetSpriteIdByName("common_icon_stop"))
                {
                    GuideButton.StartShine(kCircle, "common_icon_stop_on", "common_icon_play", () =>
                    {
                        ExtensionManager.SetText(subTitle, string.Empty);
                        BonusAudioManager.Instance.StopVoice();
                    });
                }
                else
                {
                    GuideButton.StartShine(kCircle, "common_icon_play_on", "common_icon_stop", () =>
                    {
                        // Nothing plays while an item is held or an unknown voice is selected; the
                        // icon is set back to play.
                        if (isMoving || isSelectingItemThatHasInProgram || (VoiceListManager.IsSelecting && VoiceListManager.GetIsUnknownSelectedAudio))
                        {
                            kCircle.SetSprite("common_icon_play");
                        }
                        else if (VoiceListManager.IsSelecting && !VoiceListManager.GetIsUnknownSelectedAudio)
                        {
                            // The focused list's available audio becomes the playlist and is kept
                            // in playingVoices for SongController's subtitle lookups.
                            BonusAudioManager.Instance.AddNewAudio(playingVoices = VoiceListManager.GetAvailableAudio);
                            BonusAudioManager.Instance.PlayVoice(VoiceListManager.GetSelectedAudioFileName);
                            ExtensionManager.SetText(subTitle, ((BinauralVoiceData)VoiceListManager.GetSelectedAudio).Message);
                            isPlayingInVoiceList = true;
                        }
                        else
                        {
                            BonusAudioManager.Instance.AddNewAudio(playingVoices = ProgramVoiceListManager.GetAvailableAudio);
                            BonusAudioManager.Instance.PlayVoice(ProgramVoiceListManager.GetSelectedAudioFileName);
                            ExtensionManager.SetText(subTitle, ((BinauralVoiceData)ProgramVoiceListManager.GetSelectedAudio).Message);
                            isPlayingInVoiceList = false;
                        }
                    });
                }
            }
        }

        /// <summary>
        /// Runs every frame. When the icon still shows stop but no voice is playing, the clip has
        /// ended: allplay advances, randomplay picks another, and 1play resets the icon to play.
        /// </summary>
        void SongController(tk2dSprite btn)
        {
            int index = -1;
            if (btn.spriteId == btn.GetSpriteIdByName("common_icon_stop") && !BonusAudioManager.Instance.IsPlayingVoice)
            {
                if (playbackForm.spriteId == playbackForm.GetSpriteIdByName("bgm_allplay"))
                {
                    index = BonusAudioManager.Instance.NextPlayVoice();
                    ExtensionManager.SetText(subTitle, ((BinauralVoiceData)playingVoices[index]).Message);
                }
                else if (playbackForm.spriteId == playbackForm.GetSpriteIdByName("bgm_randomplay"))
                {
                    index = BonusAudioManager.Instance.PlayVoiceRandom();
                    ExtensionManager.SetText(subTitle, ((BinauralVoiceData)playingVoices[index]).Message);
                }
                else
                {
                    btn.SetSprite("common_icon_play");
                }
            }
        }
    }
}
