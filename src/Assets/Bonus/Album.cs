/*
 * Runs the album bonus screen: entries are read from a Lua database, and each is marked locked
 * when its ID's album flag is unset. The entries are laid out by a ThumbnailManager as paged
 * thumbnails, and the screen switches between browsing the grid and viewing one full image with
 * fades. Most properties are built lazily, with AlbumData feeding ThumbnailManagerObj and that
 * feeding DisplayImageData. Static fields carry state across scene loads: FileNameImages keeps the
 * check marks after leaving, and isPlayVideo with lastAlbumObj lets the hidden screen come back
 * after a movie scene.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Serialization;
using UnityEngine;
using Scene.BonusMenu;

namespace Scene.BonusMenu
{
	public class Album : BonusMenuBase
	{
		public GameObject bonusMenu;
		public GameObject albumMenuWhenDisplayImage;
		public GameObject buttonParentInDisplayImage;
		public GameObject lButton;
		public GameObject rButton;
		public Transform thumbnailPrefab;
		public Transform tape;
		public Transform star;
		public Transform mainMenuInDisplayImage;

		public tk2dSprite kLeftShoulder;
		public tk2dSprite kRightShoulder;
		public tk2dSprite kSquare;
		public tk2dSprite kTriangle;
		public tk2dSprite kSelectInDisplayImage;

		public static tk2dSprite[] selectedImages;

		public tk2dTextMesh numberOfThumbnailPage;

		/// <summary>
		/// Sprite shown in display mode. LoadImage and DisplayImage_Start replace it, and its
		/// collection object is destroyed when the screen is left with cross.
		/// </summary>
		tk2dSprite imageEvent;

		/// <summary>
		/// True from the start of a fade-out until the matching fade-in completes. While it is set,
		/// display-mode input is ignored.
		/// </summary>
		bool isFading;

		/// <summary>
		/// Static so they outlive the scene change to the movie player. The next Album.Start reads
		/// them to revive the hidden screen.
		/// </summary>
		static bool isPlayVideo;
		static GameObject lastAlbumObj;

		private AlbumDataImage[] _albumDataImage;
		/// <summary>
		/// Built on first read. IsUnknown is set from SystemData.album_flags indexed by each
		/// entry's ID, so every ID must be a valid index into that array.
		/// </summary>
		private AlbumDataImage[] AlbumData
		{
			get
			{
				if (this._albumDataImage == null)
				{
					_albumDataImage = DeserializeLuaData<AlbumDataImage>("Database.AlbumList", true);

					for (int i = 0; i < this._albumDataImage.Length; ++i)
					{
						_albumDataImage[i].IsUnknown = !SystemData.album_flags[_albumDataImage[i].ID];
					}
				}
				return this._albumDataImage;
			}
		}


		private ThumbnailManager<AlbumDataImage> _thumbnailManager;
		/// <summary>
		/// On first read this creates the grid under the "Main - Menu" child and gives each
		/// thumbnail the Thumbnail sprite of its first available data. It adds stars only when that
		/// data is neither a movie nor locked, with one star per unlocked AlbumDataImage component.
		/// The stars are placed along the local first axis from 12 in steps of -25, so three stars
		/// sit at 12, -13 and -38.
		/// </summary>
		private ThumbnailManager<AlbumDataImage> ThumbnailManagerObj
		{
			get
			{
				if (_thumbnailManager == null)
				{
					this._thumbnailManager = new ThumbnailManager<AlbumDataImage>(transform.Find("Main - Menu"), thumbnailPrefab, tape);
					this._thumbnailManager.Create(AlbumData, 900, true, 2, 3, true);

					for (int i = 0; i < this._thumbnailManager.GetAllImages.Length; ++i)
					{
						this._thumbnailManager.GetAllImages[i].SetSprite(this._thumbnailManager.GetFirstAvailableDataFrom<string>(this._thumbnailManager.GetAllImages[i].transform, d => d.Thumbnail));

						if (!this._thumbnailManager.GetFirstAvailableDataFrom<bool>(this._thumbnailManager.GetAllImages[i].transform, a => a.IsMovie || a.IsUnknown))
						{
							Int32 numberOfAchievedImage = this._thumbnailManager.GetAllImages[i].GetComponents<AlbumDataImage>().Where(a => !a.IsUnknown).Count();
							float y = 12;

							for (int j = 0; j < numberOfAchievedImage; ++j)
							{
								var starObj = Instantiate(star) as Transform;
								starObj.parent = this._thumbnailManager.GetAllImages[i].transform.FindChild("Stars");
								starObj.LocalPosition(y, 0, 0);
								y -= 25;
							}
						}
					}
				}
				return this._thumbnailManager;
			}
		}

		private static List<string> _fileNameImages;
		/// <summary>
		/// Holds the file names of checked images. Leaving with cross saves them, and Start sets
		/// the matching Check markers again.
		/// </summary>
		public static List<string> FileNameImages
		{
			get
			{
				if (_fileNameImages == null)
				{
					_fileNameImages = new List<string>();
				}
				return _fileNameImages;
			}
		}

		private AlbumDataImage[] _displayImageData;
		/// <summary>
		/// Holds one entry per distinct Group among the available data, with groups ordered by the
		/// ID of their entries. Each slot holds the first available entry of that group in the
		/// manager's own order. Shoulder keys in display mode step through this array.
		/// </summary>
		private AlbumDataImage[] DisplayImageData
		{
			get
			{
				if (_displayImageData == null)
				{
					var groups =
						this.ThumbnailManagerObj.GetAvailableImageData.OrderBy(d => d.ID).Select(d => d.Group).Distinct().ToArray();

					_displayImageData = new AlbumDataImage[groups.Length];
					for (int i = 0; i < _displayImageData.Length; ++i)
					{
						_displayImageData[i] =
							this.ThumbnailManagerObj.GetAvailableImageData.First(d => d.Group == groups[i]);
					}
				}
				return _displayImageData;
			}
		}

		private int _selectedDisplayImageDataIndex = 0;
		/// <summary>
		/// The setter wraps only the two values one step past either end. With 4 entries, 4 becomes
		/// 0 and -1 becomes 3, and any other value is stored unchanged. Callers must therefore move
		/// by ±1 only.
		/// </summary>
		private int SelectedDisplayImageDataIndex
		{
			set
			{
				_selectedDisplayImageDataIndex = value == this.DisplayImageData.Length
					? 0
					: value == -1
						? this.DisplayImageData.Length - 1
						: value;
			}
			get
			{
				return _selectedDisplayImageDataIndex;
			}
		}

		void Start()
		{
			// Runs when returning from a movie. The saved screen is shown again, the music resumes
			// and this fresh instance removes itself.
			if (isPlayVideo)
			{
				lastAlbumObj.SetActive(true);
				isPlayVideo = false;
				lastAlbumObj = null;

				BonusAudioManager.Instance.PlayDefaultBGM();
				GameObject.Destroy(gameObject);
			}
			else
			{
				// Restores saved check marks. Each stored name must match an image, since First
				// throws when nothing matches.
				for (int i = 0; i < FileNameImages.Count; ++i)
				{
					ThumbnailManagerObj.GetAllImages.SelectMany(img => img.GetComponents<AlbumDataImage>())
						.First(img => img.FileName == FileNameImages[i]).transform.FindChild("Check").SetRenderer(true);
				}

				if (!BonusAudioManager.Instance.IsPlayingBGM)
				{
					BonusAudioManager.Instance.PlayDefaultBGM();
				}

				// The tape and the unselected thumbnails stay hidden while the menu slides in.
				// They return in the completion callback, which also starts the arrow animation.
				this.tape.renderer.enabled = false;
				this.ThumbnailManagerObj.SetActiveUnselectedThumbnail(false);
				ExtensionManager.SetText(numberOfThumbnailPage, (ThumbnailManagerObj.SelectedThumbnailIndex + 1) + "/" + ThumbnailManagerObj.GetAllThumbnailCount);
				this.MoveUI.SlideIn(() =>
				{
					this.tape.renderer.enabled = true;
					this.ThumbnailManagerObj.SetActiveUnselectedThumbnail(true);
					this.SlideThumbnail_Start();
				});
			}
		}

		void Update()
		{
			if (Common.Instance().is_level_load_fading == false && GuideButton.enabled == false)
				GuideButton.enabled = true; //초기 페이드인되는 중에 클릭이나 동작 방지
			if (GuideButton.enabled == false)
				return;

			// lButton is deactivated while a page slides, so this check also drops all input until
			// the slide finishes.
			if (lButton.activeSelf)
			{
				if (!albumMenuWhenDisplayImage.activeSelf)
				{
					Tape_Update();
					SlideThumbnail_Update();

					if (this.VitaButtonInput.CIRCLE_DOWN())
					{
						if (!ThumbnailManagerObj.IsSelectedUnknown)
						{
							// For a movie, this object is kept alive across the level load,
							// disabled and recorded in the statics. The selected file name with
							// ".mp4" is then handed to the player.
							if (ThumbnailManagerObj.IsSelectedMovie)
							{
								GuideButton.enabled = false;
								isPlayVideo = true;
								lastAlbumObj = this.gameObject;
								DontDestroyOnLoad(this.gameObject);
								this.gameObject.SetActive(false);

								BonusAudioManager.Instance.StopBGM();
								PlayMovieMain.Setup(ThumbnailManagerObj.GetSelectedFileName + ".mp4", "Album", true, false);
								Common.Instance().LoadLevel("PlayMovie");
							}
							else
							{
								this.GuideButton.SetActiveGroup("AlbumImage");
								albumMenuWhenDisplayImage.SetActive(true);
								DisplayImage_Start();
								albumMenuWhenDisplayImage.GetComponent<MoveUI>().SlideIn();
							}
						}
					}
					else if (this.VitaButtonInput.CROSS_DOWN())
					{
						// Saves the checked still images before the screen is torn down, so that a
						// later Start can restore them.
						FileNameImages.Clear();
						FileNameImages.AddRange(
							this.ThumbnailManagerObj.GetAllImages.SelectMany(img => img.GetComponents<AlbumDataImage>())
								.Where(
									img => !img.IsUnknown && !img.IsMovie && img.transform.FindChild("Check").renderer.enabled)
								.Select(i => i.FileName).ToArray());

						iTween.Stop(lButton);
						iTween.Stop(rButton);
						this.tape.renderer.enabled = false;
						this.ThumbnailManagerObj.SetActiveUnselectedThumbnail(false);
						if (this.imageEvent != null && this.imageEvent.Collection != null)
							Destroy(this.imageEvent.Collection.gameObject);
						
						// The bonus menu is spawned and this object destroyed only after the
						// slide-out finishes.
						this.MoveUI.SlideOut(new Action(() =>
						{
							Instantiate(bonusMenu);
							Destroy(this.gameObject);
						}));
					}
				}
				else
				{
					DisplayImage_Update();
				}
			}
		}

		void DisplayImage_Start()
		{
			tape.SetActive(false);
			// Picks the group entry whose FileName equals that of the selected thumbnail's first
			// available data.
			this.SelectedDisplayImageDataIndex = this.DisplayImageData.FindIndex(a => a.FileName == ThumbnailManagerObj.GetFirstAvailableDataFrom(ThumbnailManagerObj.GetSelectedImage, d => d.FileName));
			this.imageEvent = this.GenerateImageFromResource(imageEvent, this.DisplayImageData[SelectedDisplayImageDataIndex].FileName, this.mainMenuInDisplayImage, Vector3.back / 2);
		}

		void DisplayImage_Update()
		{
			if (this.VitaButtonInput.CROSS_DOWN(!this.isFading))
			{
				if (!isFading)
					this.CrossDown();
			}
			else if (this.VitaButtonInput.RIGHTSHOULDER_DOWN(!this.isFading))
			{
				if (!isFading)
				{
					NextPreviousImage(1);
					// Keeps the hidden grid cursor in step with the image. It moves right, wraps
					// to the next row at column 0 and flips the page without animation at row 0.
					// It repeats until the cell is neither a movie nor locked, which needs at
					// least one viewable entry to end.
					do
					{
						this.ThumbnailManagerObj.MoveCursorToRight();
						if (ThumbnailManagerObj.SelectedColumnIndex == 0)
						{
							this.ThumbnailManagerObj.MoveCursorDown();
							if (ThumbnailManagerObj.SelectedRowIndex == 0)
							{
								this.ThumbnailManagerObj.MoveThumbnailToLeftWithoutSliding();
								ExtensionManager.SetText(numberOfThumbnailPage, (ThumbnailManagerObj.SelectedThumbnailIndex + 1) + "/" + ThumbnailManagerObj.GetAllThumbnailCount);
							}
						}
					} while (ThumbnailManagerObj.IsSelectedMovie || ThumbnailManagerObj.IsSelectedUnknown);
				}
			}
			else if (this.VitaButtonInput.LEFTSHOULDER_DOWN(!this.isFading))
			{
				if (!isFading)
				{
					NextPreviousImage(-1);
					// Counts left steps. After more than NumberOfColumn + 5 steps, landing on
					// column 0 forces an extra row up and resets the count.
					int colWhenLoopCount = 0;
					do
					{
						do
						{
							// At the first cell, the previous page is shown before stepping left,
							// so the wrap lands on that page's last cell.
							if (ThumbnailManagerObj.SelectedRowIndex == 0 && ThumbnailManagerObj.SelectedColumnIndex == 0)
							{
								this.ThumbnailManagerObj.MoveThumbnailToRightWithoutSliding();
								ExtensionManager.SetText(numberOfThumbnailPage, (ThumbnailManagerObj.SelectedThumbnailIndex + 1) + "/" + ThumbnailManagerObj.GetAllThumbnailCount);
							}
							this.ThumbnailManagerObj.MoveCursorToLeft();

							// A wrap from column 0 to the last column means the cursor crossed
							// into the row above.
							if (ThumbnailManagerObj.SelectedColumnIndex == ThumbnailManagerObj.NumberOfColumn - 1)
							{
								this.ThumbnailManagerObj.MoveCursorUp();
							}

							if (colWhenLoopCount > ThumbnailManagerObj.NumberOfColumn + 5 && ThumbnailManagerObj.SelectedColumnIndex == 0)
							{
								this.ThumbnailManagerObj.MoveCursorUp();
								colWhenLoopCount = 0;
							}
							else
								colWhenLoopCount += 1;

						} while (ThumbnailManagerObj.GetSelectedImage.renderer.enabled && (ThumbnailManagerObj.IsSelectedMovie || ThumbnailManagerObj.IsSelectedUnknown));
					} while (!ThumbnailManagerObj.GetSelectedImage.renderer.enabled); //사용할 이미지가 있어야 넘어갈 수 있으므로
				}
			}
			else if (this.VitaButtonInput.CIRCLE_DOWN(!this.isFading) && !isFading)
			{
				// Cycles to the next image of the same group, found from the name of the sprite
				// now shown. A null result leaves the image unchanged.
				var data = this.ThumbnailManagerObj.GetNextDataInGroupByFileName(this.imageEvent.GetCurrentSpriteDef().name);
				if (data != null)
					this.LoadImage(data.FileName);
			}
			else if (this.VitaButtonInput.SELECT_DOWN())
			{
				// Hiding waits for the select icon's guide animation to finish. The callback
				// removes itself so it fires once, while showing happens at once.
				if (this.buttonParentInDisplayImage.gameObject.activeSelf)
				{
					GuideButton.SetCompletedAction(this.kSelectInDisplayImage.GetInstanceID(), new Action(() =>
					{
						buttonParentInDisplayImage.SetActive(false);
						GuideButton.RemoveCompletedAction(this.kSelectInDisplayImage.GetInstanceID());
					}));
				}
				else
				{
					this.buttonParentInDisplayImage.SetActive(true);
				}
			}
		}

		private void NextPreviousImage(int inc)
		{
			// The setter wraps the index, so stepping past either end loops around the groups.
			this.SelectedDisplayImageDataIndex += inc;
			this.LoadImage(this.DisplayImageData[SelectedDisplayImageDataIndex].FileName);
		}

		private void LoadImage(string fileName)
		{
			// One 0.5 s fade to black swaps the sprite at its end, then a 0.5 s fade back to white
			// follows. Input is disabled and isFading stays set for the whole second.
			GuideButton.IsEnable = false;
			iTween.ValueTo(this.gameObject, iTween.Hash("from", 1, "to", 0, "time", 0.5f, "onstart", new Action(() => { isFading = true; }),
				"onupdate", new Action<float>(rgb => { this.imageEvent.color = new Color(rgb, rgb, rgb, 1); }), "oncomplete", new Action(() =>
				{
					(this.imageEvent = this.GenerateImageFromResource(imageEvent, fileName, this.mainMenuInDisplayImage, Vector3.back / 2)).color = new Color(0 / 255f, 0 / 255f, 0 / 255f, 1);

					iTween.ValueTo(this.gameObject, iTween.Hash("from", 0, "to", 1, "time", 0.5f, "onupdate", new Action<float>(rgb => { this.imageEvent.color = new Color(rgb, rgb, rgb, 1); }), "oncomplete", new Action(() => { isFading = false; GuideButton.IsEnable = true; })));
				})));
		}

		private void CrossDown()
		{
			Resources.UnloadUnusedAssets(); //다른 메모리들은 언로드해줌
			
			// Stopping the tweens can cut a fade short, which is why isFading is cleared by hand
			// just below.
			iTween.Stop(this.gameObject);

			isFading = false; //isFading 초기화 시켜줌

			this.albumMenuWhenDisplayImage.GetComponent<MoveUI>().SlideOut(new Action(() =>
			{
				this.tape.SetActive(true);
				this.albumMenuWhenDisplayImage.SetActive(false);
				this.GuideButton.SetActiveGroup("Main");
			}));
		}

		void SlideThumbnail_Start()
		{
			// Each arrow bobs 3 units outward and back, every 0.5 s, with linear easing.
			Vector3 pos = this.lButton.transform.position;
			iTween.MoveTo(lButton, iTween.Hash("position", new Vector3(pos.x - 3, pos.y, pos.z),
				"looptype", iTween.LoopType.pingPong, "time", 0.5f, "easetype", "linear"));
			pos = this.rButton.transform.position;
			iTween.MoveTo(rButton, iTween.Hash("position", new Vector3(pos.x + 3, pos.y, pos.z),
				"looptype", iTween.LoopType.pingPong, "time", 0.5f, "easetype", "linear"));
		}

		void SlideThumbnail_Update()
		{
			if (this.VitaButtonInput.RIGHTSHOULDER_DOWN())
			{
				GuideButton.StartShine(this.kRightShoulder, "common_icon_next_on", "common_icon_next", new Action(() => { }));
				// Korean comment: slides the thumbnails to the left. The page counter is updated
				// only in the callback, after the slide ends.
				ThumbnailManagerObj.MoveThumbnailToLeft( //왼쪽으로 썸네일 이동시켜줌
					new Action(() =>
					{
						this.tape.SetActive(true);
						this.lButton.SetActive(true);
						this.rButton.SetActive(true);
						ExtensionManager.SetText(numberOfThumbnailPage, (ThumbnailManagerObj.SelectedThumbnailIndex + 1) + "/" + ThumbnailManagerObj.GetAllThumbnailCount);
					}));
				// Hidden after the slide starts. Because lButton goes inactive, Update skips input
				// until the callback reactivates it.
				this.tape.SetActive(false);
				this.lButton.SetActive(false);
				this.rButton.SetActive(false);
			}
			else if (this.VitaButtonInput.LEFTSHOULDER_DOWN())
			{
				GuideButton.StartShine(this.kLeftShoulder, "common_icon_back_on", "common_icon_back", new Action(() => { }));
				ThumbnailManagerObj.MoveThumbnailToRight( //오른쪽으로 썸네일 이동시켜줌
					new Action(() =>
					{
						this.tape.SetActive(true);
						this.lButton.SetActive(true);
						this.rButton.SetActive(true);
						ExtensionManager.SetText(numberOfThumbnailPage, (ThumbnailManagerObj.SelectedThumbnailIndex + 1) + "/" + ThumbnailManagerObj.GetAllThumbnailCount);
					}));
				this.tape.SetActive(false);
				this.lButton.SetActive(false);
				this.rButton.SetActive(false);
			}
		}

		void Tape_Update()
		{
			if (this.VitaButtonInput.RIGHT_MOVEMENTCURSOR())
			{
				ThumbnailManagerObj.MoveCursorToRight();
			}
			else if (this.VitaButtonInput.LEFT_MOVEMENTCURSOR())
			{
				ThumbnailManagerObj.MoveCursorToLeft();
			}
			else if (this.VitaButtonInput.DOWN_MOVEMENTCURSOR())
			{
				ThumbnailManagerObj.MoveCursorDown();
			}
			else if (this.VitaButtonInput.UP_MOVEMENTCURSOR())
			{
				ThumbnailManagerObj.MoveCursorUp();
			}
			else if (this.VitaButtonInput.SQUARE_DOWN())
			{
				// Locked and movie cells can't be checked.
				if (ThumbnailManagerObj.IsSelectedUnknown == false && ThumbnailManagerObj.IsSelectedMovie == false)
				{
					var check = ThumbnailManagerObj.GetSelectedImage.FindChild("Check");
					check.renderer.enabled = !check.renderer.enabled;
				}
			}
			else if (this.VitaButtonInput.TRIANGLE_DOWN())
			{
				//전체선택, 전체해제
				if (ThumbnailManagerObj.IsSelectedUnknown == false && ThumbnailManagerObj.IsSelectedMovie == false)
				{
					// When every available entry is checked, all are unchecked, and otherwise all
					// are checked.
					var allSelected = ThumbnailManagerObj.GetAvailableImageData.All(d => d.transform.FindChild("Check").renderer.enabled);
					foreach (var check in ThumbnailManagerObj.GetAvailableImageData.Select(im => im.transform.FindChild("Check")))
						check.renderer.enabled = !allSelected;
				}
			}
		}
	}
}
