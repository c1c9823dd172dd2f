/*
 * A bonus-menu screen that shows cast-message thumbnails in a grid, plays the selected voice clip
 * and shows its subtitle lines in time with it. The thumbnail data is read once from the Lua table
 * "Database.CastMessage", and SystemData.cast_message_flags marks each entry as known or unknown.
 * The ThumbnailManager is built lazily from that data. Each frame, Update handles cursor and page
 * moves while the cursor is active, goes back on the cross button, toggles playback on the circle
 * button, and shows whichever subtitle's time window contains the voice position. Subtitles come
 * from an XML file under StreamingAssets/CastMessage and are parsed into MessageItem records.
 */
using UnityEngine;
using System.IO;
using System.Xml;

namespace Scene.BonusMenu
{
    public class CastMessage : BonusMenuBase
    {
		#region Menu Function

		private void Cursor_Update()
		{
			if (BonusExtension.RIGHT_MOVEMENTCURSOR(VitaButtonInput) || BonusExtension.LEFT_MOVEMENTCURSOR(VitaButtonInput))
			{
				ThumbnailManagerObj.MoveCursorToLeft();
			}
			else if (BonusExtension.UP_MOVEMENTCURSOR(VitaButtonInput))
			{
				ThumbnailManagerObj.MoveCursorUp();
			}
			else if (BonusExtension.DOWN_MOVEMENTCURSOR(VitaButtonInput))
			{
				ThumbnailManagerObj.MoveCursorDown();
			}
		}

        private void LeftRight_Start()
		{
            Vector3 position1 = leftIcon.transform.position;
            // The arrow icons move 3 units outward and back in an endless ping-pong, taking 0.5 s
            // each way.
            iTween.MoveTo(leftIcon, iTween.Hash("position", new Vector3(position1.x - 3f, position1.y, position1.z), "looptype", iTween.LoopType.pingPong, "time", 0.5f, "easetype", "linear"));

            Vector3 position2 = rightIcon.transform.position;
            iTween.MoveTo(rightIcon, iTween.Hash("position", new Vector3(position2.x + 3f, position2.y, position2.z), "looptype", iTween.LoopType.pingPong, "time", 0.5f, "easetype", "linear"));
		}

		private void LeftRight_Update()
		{
			// The arrows and cursor are hidden after the page move starts. The callback shows them
			// again and sets the 1-based counter, e.g. "2/5".
			if (BonusExtension.RIGHTSHOULDER_DOWN(VitaButtonInput))
			{
				ThumbnailManagerObj.MoveThumbnailToLeft(() =>
				{
					leftIcon.SetActive(true);
					rightIcon.SetActive(true);
                    cursor.SetActive(true);
					numberOfThumbnail.SetText((ThumbnailManagerObj.SelectedThumbnailIndex + 1) + "/" + ThumbnailManagerObj.GetAllThumbnailCount);
				});
				leftIcon.SetActive(false);
				rightIcon.SetActive(false);
                cursor.SetActive(false);
			}
			else if (BonusExtension.LEFTSHOULDER_DOWN(VitaButtonInput))
			{
				ThumbnailManagerObj.MoveThumbnailToRight(() =>
				{
					leftIcon.SetActive(true);
					rightIcon.SetActive(true);
                    cursor.SetActive(true);
					numberOfThumbnail.SetText((ThumbnailManagerObj.SelectedThumbnailIndex + 1) + "/" + ThumbnailManagerObj.GetAllThumbnailCount);
				});
				leftIcon.SetActive(false);
				rightIcon.SetActive(false);
                cursor.SetActive(false);
			}
		}
		#endregion

		#region Message
		/// <summary>
		/// One subtitle line; startTime and endTime are in seconds.
		/// </summary>
		struct MessageItem
		{
			public int index;
			public float startTime;
			public float endTime;
			public string message;
		}
			
		/// <summary>
		/// Set by Play_Message and cleared by Stop_Message. Message_Update does nothing while it is
		/// false.
		/// </summary>
		bool isPlaying_ = false;

		tk2dSprite bgMesh_ = null;
		tk2dTextMesh textMesh_ = null;
		System.Collections.Generic.List<MessageItem> msgItems_ = new System.Collections.Generic.List<MessageItem>();
		/// <summary>
		/// The line now on screen, or -1 for none, so the text is only rewritten when the line
		/// changes.
		/// </summary>
		int currentIndex_ = -1;

		void InitMessage()
		{
			if (bgMesh_ == null)
			{
				// Both lookups need a "Message Window" object in the scene.
				bgMesh_ = GameObject.Find("Message Window").GetComponentInChildren<tk2dSprite>();
			}
			if (textMesh_ == null)
			{
				textMesh_ = GameObject.Find("Message Window").GetComponentInChildren<tk2dTextMesh>();
				textMesh_.text = string.Empty;
			}
		}

		void ShutdownMessage()
		{
		}

		void Play_Message(string file)
		{
			// If the file cannot be opened, LoadMessage keeps the earlier items, and those are
			// then replayed.
			LoadMessage(file);
			currentIndex_ = -1;
			isPlaying_ = true;
		}

		void Stop_Message()
		{
			isPlaying_ = false;
			ReleaseMessage();
		}

		void Message_Update()
		{
			if(isPlaying_ && BonusAudioManager.Instance.IsPlayingVoice)
			{
				float currentTime = BonusAudioManager.Instance.VoiceTime;
				int index = -1;
				// The first item whose window holds the time wins; e.g. an item from 1.5 s to 4 s
				// matches at 2 s but not at exactly 4 s. In gaps between items the text is
				// cleared.
				for(int i = 0; i < msgItems_.Count; ++i)
				{
					if(msgItems_[i].startTime <= currentTime && currentTime < msgItems_[i].endTime)
					{
						index = i;
						break;
					}
				}
				if(index >= 0)
				{
					if(currentIndex_ != index)
					{
						currentIndex_ = index;
						// Literal backslash-n sequences in the XML text become line breaks.
						// maxChars is set to the message length so the whole message is shown.
						string msg = msgItems_[currentIndex_].message.Replace("\\n", "\n");
						textMesh_.maxChars = msg.Length;
						textMesh_.text = msg;
					}
				}
				else
				{
					textMesh_.text = string.Empty;
				}
			}
		}

		System.IO.FileStream LoadFile(string file)
		{
            var sdPath = Application.streamingAssetsPath + "/CastMessage/" + file;

			// The .xml extension is added only when the name has none.
			if(Path.GetExtension(file) == string.Empty)
			{
				sdPath = sdPath + ".xml";
			}
			try
			{
				System.IO.FileStream stream = File.Open(sdPath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
				return stream;
			}
			catch(System.Exception e)
			{
				try
				{
					// The retry drops as many leading characters as "app0:" has, whatever the path
					// starts with. If both opens fail it logs and returns null.
					string head = "app0:";
					string cachePath = sdPath.Substring(head.Length);
					System.IO.FileStream stream = File.Open(cachePath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
					return stream;
				}
				catch(System.Exception e2)
				{
					Debug.Log("file not found : " + sdPath);
				}
			}
			return null;
		}

		void LoadMessage(string file)
		{
			// A null stream is allowed by using, and the check below then skips parsing.
			using(System.IO.FileStream stream = LoadFile(file))
			{
				if(stream != null)
				{
					// Old items are cleared only once a new file has opened.
					ReleaseMessage();
					ParseMessage(stream);
				}
			}
		}

		void ReleaseMessage()
		{
			msgItems_.Clear();
			if(textMesh_ != null)
			{
				textMesh_.text = string.Empty;
			}
		}

		void ParseMessage(System.IO.Stream stream)
		{
			using(XmlReader r = XmlReader.Create(stream))
			{
				XmlDocument doc = new XmlDocument();
				try
				{
					// A load error is logged and parsing goes on with whatever the document holds.
					// With no root element, nothing is added.
					doc.Load(r);
				}
				catch(System.Exception e)
				{
					Debug.Log("ParseMessage : " + e.Message);
				}
				XmlElement element = doc.DocumentElement;

				// The root must be named "comment", and each of its child nodes becomes one item.
				if(element != null && element.Name == "comment")
				{
					for(XmlNode msgData = element.FirstChild; msgData != null; msgData = msgData.NextSibling)
					{
						MessageItem item = new MessageItem();

						foreach(XmlAttribute attr in msgData.Attributes)
						{
							if(attr.Name == "index")
							{
								// A non-numeric value makes Parse throw, and nothing here catches
								// it.
								item.index = int.Parse(attr.Value);
							}
							if(attr.Name == "start")
							{
								// E.g. start="1500" gives 1.5 s.
								item.startTime = float.Parse(attr.Value) / 1000.0f; // convert msec to sec.
							}
							if(attr.Name == "end")
							{
								item.endTime = float.Parse (attr.Value) / 1000.0f; // convert msec to sec.
							}
						}
						// The text is taken only when the first child is a text node; otherwise
						// message stays null.
						if(msgData.HasChildNodes)
						{
							XmlNode t = msgData.FirstChild;
							if(t.Name == "#text")
							{
								item.message = t.Value;
							}
						}

						msgItems_.Add(item);
					}
				}
			}
		}

		#endregion

        #region Song List Update

        /// <summary>
        /// Circle works only while the arrows are shown, i.e. not during a page move. If a voice is
        /// playing, it is stopped along with its subtitles once the shine finishes. Otherwise the
        /// selected voice and its message file start, unless the entry is unknown, in which case
        /// the icon goes back to play.
        /// </summary>
        private void PlaySong_Update()
        {
            //Play Button
            if( BonusExtension.CIRCLE_DOWN(VitaButtonInput) && leftIcon.activeSelf)
            {
				if(BonusAudioManager.Instance.IsPlayingVoice)
				{
					this.GuideButton.StartShine(kCircle, "common_icon_stop_on", "common_icon_play", () =>
					{
						BonusAudioManager.Instance.StopVoice();
						Stop_Message();
					});
				}
				else
				{
					this.GuideButton.StartShine(kCircle, "common_icon_play_on", "common_icon_stop", () =>
					{
						if(ThumbnailManagerObj.IsSelectedUnknown == false)
                        {					
							BonusAudioManager.Instance.PlayThisVoice(ThumbnailManagerObj.GetSelectedSoundFile);
							Play_Message(ThumbnailManagerObj.GetSelectedMessageFile);
						}
						else
						{
							kCircle.SetSprite("common_icon_play");
						}
					});
                }
            }
            
            // When the voice ends by itself while the icon still shows stop, the icon and
            // subtitles are reset here.
            if(BonusAudioManager.Instance.IsPlayingVoice == false && kCircle.spriteId == kCircle.GetSpriteIdByName("common_icon_stop"))
            {
                kCircle.SetSprite("common_icon_play");
                Stop_Message();
            }
        }
        #endregion

		public GameObject bonusMenu;
        
        #region Variable
		public GameObject leftIcon;
		public GameObject rightIcon;
        public Transform itemParent;
		public Transform item;
		public Transform cursor;
        public tk2dSprite kCircle;
        public tk2dTextMesh numberOfThumbnail;
		bool checking = false;

		private ThumbnailManager<CastMessageDataImage> _thumbnailManager;
		private ThumbnailManager<CastMessageDataImage> ThumbnailManagerObj {
			get {
				if(_thumbnailManager == null) {
					_thumbnailManager = new ThumbnailManager<CastMessageDataImage>(itemParent, item, cursor);
					_thumbnailManager.Create(CastMessageData, 950 /*pixels*/, false, 4, 2, false);
					for(int i = 0; i < _thumbnailManager.GetAllImages.Length; ++i)
					{
						// This relies on the images being in the same order as CastMessageData.
						_thumbnailManager.GetAllImages[i].SetSprite(CastMessageData[i].ImageFile);
					}
				}
				return _thumbnailManager;
			}
		}

		private CastMessageDataImage[] _castMessageDataImage;
        private CastMessageDataImage[] CastMessageData {
			get {
				if(_castMessageDataImage == null)
				{
					_castMessageDataImage = DeserializeLuaData<CastMessageDataImage>("Database.CastMessage", true);
					for(int i = 0; i < _castMessageDataImage.Length; ++i)
					{
						// Each entry's ID is used as its index into the flags, and an unset flag
						// marks the entry as unknown.
						_castMessageDataImage[i].IsUnknown = !SystemData.cast_message_flags[_castMessageDataImage[i].ID];
					}
				}
				return _castMessageDataImage;
			}
		}
        #endregion
		#region Unity's Methods
		void Start()
		{
			// The first read of ThumbnailManagerObj builds the grid here, and the counter starts
			// on the first page.
			numberOfThumbnail.SetText("1/" + ThumbnailManagerObj.GetAllThumbnailCount);

			if(BonusAudioManager.Instance != null)
			{
				BonusAudioManager.Instance.ChangePathForCastMessage();
				BonusAudioManager.Instance.StopBGM();
			}

			InitMessage();

			// The cursor and unselected thumbnails stay hidden until the slide-in ends, and only
			// then do the arrows start moving.
			cursor.renderer.enabled = false;
			ThumbnailManagerObj.SetActiveUnselectedThumbnail(false);
			MoveUI.SlideIn(() =>
			{
				cursor.renderer.enabled = true;
				LeftRight_Start();
				ThumbnailManagerObj.SetActiveUnselectedThumbnail(true);
			});
		}

		void OnDestroy()
		{
			ShutdownMessage();
		}
        #endregion

		void Update()
        {
			// The cursor is switched off during page moves, so no cursor or page input is read
			// while a move runs.
			if (cursor.gameObject.activeSelf)
            {
				Cursor_Update();
	            LeftRight_Update();
			}

			// Going back stops the voice, restores the BGM path and stops the arrow tweens. After
			// the slide-out it creates bonusMenu and destroys this screen.
			if (BonusExtension.CROSS_DOWN(VitaButtonInput, leftIcon.activeSelf) && leftIcon.activeSelf)
			{
				BonusAudioManager.Instance.StopVoice();
				BonusAudioManager.Instance.ChangePathForBGM();
                
                //Back to Jelly Roger screen
                iTween.Stop(leftIcon);
				iTween.Stop(rightIcon);
				cursor.renderer.enabled = false;
				ThumbnailManagerObj.SetActiveUnselectedThumbnail(false);
				MoveUI.SlideOut(()=>
				{
					Instantiate(bonusMenu);
					Destroy(gameObject);
				});
            }

            //Play song when Circle Button pressed
            PlaySong_Update();
			Message_Update();
        }
    }
}
