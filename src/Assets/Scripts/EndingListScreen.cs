/*
 * Builds the ending list screen and handles leaving it. Start reads the chapter open flags, takes
 * each chapter's star count from the Lua table Database.EndingList, and creates an EndingItem for
 * each open chapter in one of two lists, regular or extra. Every star sprite created is appended
 * to stars_collection, regular chapters first, and UpdateStar then colors the star at each
 * position by the ending flag at the same position. The cross button plays a cancel sound and
 * starts the slide-out transition, and when that completes the OptionMenu level is loaded.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;
namespace Scene.OptionMenu
{
    public class EndingListScreen : MonoBehaviour
    {
        #region Types
        public enum ChapterStatus
        {
            Chapter,
            ExChapter
        }
        /// <summary>
        /// Plain data for one chapter slot. The constructor does not set StarNum, which is assigned
        /// afterwards from the data table.
        /// </summary>
        public class Chapter
        {
            private bool is_open;
            private string name_;
            private int star_num_;
            
            private ChapterStatus status_;
            #region Constructor
            public Chapter(string chapter_name, ChapterStatus status_, bool is_open)
            {
                IsOpen = is_open;
                name_ = chapter_name;
                this.status_ = status_;
            }
            #endregion

            #region Accessor
            public bool IsOpen
            {
                get { return is_open; }
                set { is_open = value; }
            }
            public string ChapterName
            {
                get { return name_; }
                set { name_ = value; }
            }
            public ChapterStatus Status
            {
                get { return status_; }
            }
            public int StarNum
            {
                get { return star_num_; }
                set { star_num_ = value; }
            }
            #endregion
        }

        #endregion
        private AudioSystem audio_system_;
        private Common common_;
        
     
        #region Variable
        [SerializeField]
        private List<tk2dSprite> stars_collection = new List<tk2dSprite>();
        [SerializeField]
        private string no_fill_star_ = "endinglist_star_01";
        [SerializeField]
        private string black_star_ = "endinglist_star_02";
        [SerializeField]
        private string yellow_star_ = "endinglist_star_03";

        [SerializeField]
        private EndingListScreen.Chapter[] chapters;
        [SerializeField]
        private EndingList end_chapter_list_;
        [SerializeField]
        private EndingList end_ex_chapter_list_;
        [SerializeField]
        private GameObject chapter_prefab_;
        [SerializeField]
        private GameObject exchapter_prefab_;
        [SerializeField]
        private ScreenMenuSlider screen_menu_slider_;
        #endregion

        #region Mono
        void Start()
        {
            audio_system_ = AudioSystem.Instance();
            common_ = Common.Instance();
            InitializeChapter();
        }
        void OnEnable()
        {
            // The input event is reached through the type rather than an instance, so the handler
            // must be removed again in OnDisable, or it would keep firing after this screen is
            // gone.
            VitaDeviceInputController.OnkCrossButtonEDown += OnPressCrossButtonDown;
            screen_menu_slider_.OnScreenPageSlidingOutCompleted += HandleOnScreenPageSlidingOutCompleted;

            Transform title_trans = transform.Find("Title").transform;
            Transform content_trans = transform.Find("Content").transform;

            // Registers one group with two objects, each given three positions. The title's
            // positions differ only in y and the content's only in x, so the title moves
            // vertically and the content horizontally.
            screen_menu_slider_.AddNewGroup(
               new ScreenMenuSlider.TransitionObjectsGroup(1)
              .AddTransitonObjectGroup(new ScreenMenuSlider.TransitionObject(title_trans, new Vector3(-269.7f, 400f, -1), new Vector3(-269.7f, 222F, -1), new Vector3(-269.7f, 400, -1)))
              .AddTransitonObjectGroup(new ScreenMenuSlider.TransitionObject(content_trans, new Vector3(950f, 0f, -5), new Vector3(0f, 0f, -5), new Vector3(-950, 0, -5)))
             );
        }

        private void HandleOnScreenPageSlidingOutCompleted()
        {
            Common.Instance().LoadLevel("OptionMenu");
        }
        void OnDisable()
        {
			VitaDeviceInputController.OnkCrossButtonEDown -= OnPressCrossButtonDown;
			screen_menu_slider_.OnScreenPageSlidingOutCompleted -= HandleOnScreenPageSlidingOutCompleted;
		}

		private void OnPressCrossButtonDown()
		{
			// Presses are ignored while the slider is mid-transition or a level is already
			// loading, so repeated presses cannot start a second slide-out.
			if (screen_menu_slider_ && !screen_menu_slider_.IsTransiting && !Common.Instance().is_level_loading)
			{
				audio_system_.PlaySystem(AudioSystem.SystemClip.kCancel);
				screen_menu_slider_.StartScreenPageOutGroup();
			}
		}
        #endregion

        void InitializeChapter()
        {
            Haunted.Flags flags = common_.system_data.chapter_flags;
            // There is one Chapter per chapter flag, so the flag count fixes how many entries are
            // read from the data table.
            chapters = new Chapter[flags.count];
            using (var ending_list_data_file = HauntedLua.Instance().GetTable("Database.EndingList"))
            {
                for (int i = 0; i < chapters.Length; i++)
                {
                    //Chapter
                    if (i < 11)
                    {
                        // Indices below 11 are regular chapters named by their own index; for
                        // example, i 3 gives sprite endinglist_chapter_03 and key chapter3. From
                        // 11 on they are extra chapters numbered from i minus 10, so i 12 gives
                        // endinglist_ex_chapter_02 and key ex_chapter2.
                        string sprite_name = "endinglist_chapter_" + i.ToString("00");
                        int star_num = ending_list_data_file.GetInteger("chapter" + i);
                        chapters[i] = new Chapter(sprite_name, ChapterStatus.Chapter, flags[i] );
                        chapters[i].StarNum = star_num;
                    }
                    else
                    {
                        string sprite_name = "endinglist_ex_chapter_" + (i-10 ).ToString("00");
                        int star_num = ending_list_data_file.GetInteger("ex_chapter" + (i - 10));
                        chapters[i] = new Chapter(sprite_name, ChapterStatus.ExChapter, flags[i]);
                        chapters[i].StarNum = star_num;
                    }
                }
            }
            // Closed chapters get no entry at all, and the order within each array follows flag
            // order.
            Chapter[] chapters_can_load = chapters.Where(c => c.IsOpen == true &&  c.Status ==  ChapterStatus.Chapter ).ToArray();
            Chapter[] exchapters_can_load = chapters.Where(c => c.IsOpen == true && c.Status == ChapterStatus.ExChapter).ToArray();

            if (chapters_can_load != null)
                LoadChapterOnly(chapters_can_load, end_chapter_list_, EndingListScreen.ChapterStatus.Chapter);

            if (exchapters_can_load != null)
                LoadChapterOnly(exchapters_can_load, end_ex_chapter_list_, EndingListScreen.ChapterStatus.ExChapter);

            // UpdateStar must run after both lists are loaded, because it relies on
            // stars_collection being complete and on the items in both lists.
            UpdateStar();
        }

        /// <summary>
        /// Creates one item per chapter from the prefab that matches status_ and parents it under
        /// the list's grid. The item is added to the list, which relays it, before its label and
        /// stars are set. Its star sprites are then copied into stars_collection, so their
        /// positions there follow list order.
        /// </summary>
        private void LoadChapterOnly(EndingListScreen.Chapter[] chapters_selected, EndingList store_in_list_, EndingListScreen.ChapterStatus status_)
        {
            foreach (var tar in chapters_selected)
            {
                GameObject go = status_ == ChapterStatus.Chapter ? chapter_prefab_ : exchapter_prefab_;
                GameObject chapter_obj = (GameObject)Instantiate(go, Vector3.zero, Quaternion.identity);
                chapter_obj.transform.parent = store_in_list_.Grid.transform;
                EndingItem item_chapter = chapter_obj.GetComponent<EndingItem>();
                store_in_list_.AddListItem(item_chapter);
                item_chapter.ChapterLabel = tar.ChapterName;
                item_chapter.StarNumber = tar.StarNum;
                item_chapter.CreateStar();
                stars_collection.AddRange(item_chapter.StarList.ToArray());
                
            }
        }

        void UpdateStar()
        {
            // Ending flag ef colors stars_collection[ef], and flags beyond the number of stars are
            // skipped. A set flag gives the black star sprite, upgraded to yellow when that star
            // is the first star of any chapter item; a clear flag gives the empty star. For
            // example, if the first item has three stars, flag 0 set makes its first star yellow
            // and flag 1 set makes its second star black.
            Haunted.Flags ending_flags = common_.system_data.ending_flags; 
            for (int ef = 0; ef < ending_flags.count; ef++)
            {
                if (ef < stars_collection.Count)
                {
                    if (ending_flags[ef] == true)
                    {
                        List<EndingItem> chapters_ = end_chapter_list_.grid_.ListItems;
                        List<EndingItem> ex_chapters_ = end_ex_chapter_list_.grid_.ListItems;

                        stars_collection[ef].SetSprite(black_star_);

                        for (int c = 0; c < chapters_.Count; c++)
                        {
                            if (stars_collection[ef] == chapters_[c].StarList[0])
                            {
                                stars_collection[ef].SetSprite(yellow_star_);
                            }
                        }
                        for (int e = 0; e < ex_chapters_.Count; e++)
                        {
                            if (ex_chapters_[e].StarList.Count > 0)
                            {
                                if (stars_collection[ef] == ex_chapters_[e].StarList[0])
                                {
                                    stars_collection[ef].SetSprite(yellow_star_);
                                }
                            }
                        }
                    }
                    else
                    {
                        stars_collection[ef].SetSprite(no_fill_star_);
                    }
                }
            }
            
        }


    }
}
