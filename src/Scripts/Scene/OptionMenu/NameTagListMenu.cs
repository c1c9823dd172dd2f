/*
 * Drives a name tag browser screen. Student records are read from Lua database tables into
 * NameTagListClass, filtered by chapter and school, and shown as a scrolling list with a detail
 * panel for the focused entry. Entries whose bit in Common's name_tag_flags is clear show the
 * unknown text and an empty panel, and the same flags give the per-chapter unlocked percentage.
 * Start loads the strings and student data, and OnEnable wires controller events and builds the
 * ScreenMenuSlider groups. Input waits for a slide to finish; after slide-in, SetForcusWhenStart
 * resets both filters and fills the list, and the cross button slides the page out and then loads
 * OptionMenu.
 */
using UnityEngine;

using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;
using Haunted;

namespace Scene.OptionMenu
{
	/// <summary>
	/// allow_operation_ gates list, shoulder and cross input and the play time refresh, and only
	/// the slide-completed handlers set it to true.
	/// </summary>
	public class NameTagListMenu : MonoBehaviour 
	{
		/// <summary>
		/// Which filter box is highlighted. None only changes the highlights and is never stored in
		/// screen_forcusing_on_.
		/// </summary>
		public enum NameTagForcusOn
		{
			ChapterFilter,
			SchoolFilter,
			None
		}
		
		public enum FilterOptions
		{
			ViewAllByChapter,
			ViewAllBySchool,
			ViewByChapterAndSchoolName
		}
		
		
		/// <summary>
		/// Holds the loaded students, the chapter and school choice lists with their current
		/// indices, and the filter widgets; the outer component calls into it for all filtering and
		/// label changes.
		/// </summary>
		[System.Serializable]
		public class NameTagListClass 
		{
			/// <summary>
			/// Localized labels read from the name_tag string table in Start; age_format is used as
			/// a string.Format pattern with the age as its only argument.
			/// </summary>
			public class NameTag
			{
				public string chapter;
				public string cause_of_death;
				public string age_format;
				
			}
			
			public NameTag name_tag_;
			/// <summary>
			/// student_list_ is sorted by chapter text, while allStudent keeps database row order;
			/// only the filter with both "all" choices returns allStudent.
			/// </summary>
			public Student[] student_list_;
			private Student[] allStudent; 
			public NameTagForcusOn screen_forcusing_on_;
			/// <summary>
			/// Start replaces these defaults before InitailizeStudentData runs, so the chapter
			/// list's leading entry uses the replaced text.
			/// </summary>
			public string all_chapter_ = "CHAPTER ALL";
			public string all_school_ = "SCHOOL ALL";
			public GameObject school_obj_;
			public bool view_all_by_chapter_;
			
			/// <summary>
			/// Chapter string currently selected; it is passed to StudentFilterStudents and
			/// PercentChapterRate.
			/// </summary>
			public string current_dis_chapter_;
			/// <summary>
			/// InitailizeStudentData puts all_chapter_ at entry 0, followed by the distinct
			/// chapters in sorted order.
			/// </summary>
			public string[] chapter_list_;
			public string[] ChapterList
			{
				get{ return chapter_list_;}
				set{ chapter_list_ = value;}
			}
			
			[SerializeField] Transform chapter_bg_off_;
			[SerializeField] Transform chapter_bg_on_;
			[SerializeField] Transform school_bg_off_;
			[SerializeField] Transform school_bg_on_;
			[SerializeField] tk2dTextMesh chapter_label_;
			
			
			
			[SerializeField] tk2dTextMesh chaper_All_text_display_;
			[SerializeField] tk2dSprite chapter_sprite_display_;

			
			
			public void InitailizeStudentData()
			{
				
				// Rows are read 1-based from the Lua array; each Student.ID is the 0-based row
				// index and is used as the bit index into name_tag_flags.
				using (ForUniLua.Table name_tag_db = HauntedLua.Instance().GetTable("Database.NameTag"))
				{
					int size_ = name_tag_db.GetLength ();

					List<Student> list_ = new List<Student> ();
					if (size_ > 0)
					{
						
						for (int i = 0; i < size_; i++) 
						{
							using(ForUniLua.Table name_tag_db_table = name_tag_db.GetTable (1 + i)) 
							{
								Student p_ = new Student ();
								string chapter_ = name_tag_db_table.GetString ("chapter");	

								// Single-digit chapter numbers get a leading zero so the text sort
								// orders them numerically: "3" becomes "Chapter 03" and sorts
								// before "Chapter 10", whereas "Chapter 3" would sort after it.
								string concern_chapter_ = (chapter_.Length) < 2 ? ("0" + chapter_) : chapter_;
								p_.ID = i;
								p_.Chapter = "Chapter " + concern_chapter_;
								p_.School = name_tag_db_table.GetString ("group");
								p_.Name = name_tag_db_table.GetString ("name");
								p_.Age = name_tag_db_table.GetString ("age");
								p_.Gender = name_tag_db_table.GetString ("sex");
								p_.CauseOfDeath = name_tag_db_table.GetString ("cause_of_death");
								p_.Affiliation = name_tag_db_table.GetString ("affiliation");
								p_.Photo = name_tag_db_table.GetString ("icon");
								// Every record loaded here is marked dead, so
								// SetStudentRelatedInfo shows the cause-of-death label for these
								// entries when they are unlocked.
								p_.IsDied = true;
								list_.Add (p_);
								p_ = null;
							}
						}
					}
					
					allStudent = list_.ToArray();
					
					student_list_ =	list_.OrderBy( s=> s.Chapter ).ToArray();
					// Reverse, append, reverse puts all_chapter_ in front: distinct [Chapter 01,
					// Chapter 02] becomes [Chapter 02, Chapter 01, all] and then [all, Chapter 01,
					// Chapter 02]. With no rows, the list holds only all_chapter_.
					ChapterList = student_list_.Select (s => s.Chapter).Distinct().Reverse().Concat (new string[]{ all_chapter_ }).Reverse().ToArray ();
					
					list_.Clear ();
					list_ = null;
			

					
				}
				
			}
			/// <summary>
			/// Shows the on/off background pair for the chosen filter and records the choice; None
			/// turns both boxes off but leaves screen_forcusing_on_ at its previous value.
			/// </summary>
			public void SetForcusOn(NameTagForcusOn screen_forcus)
			{	
				switch (screen_forcus) 
				{
				case NameTagForcusOn.ChapterFilter:
					{
						chapter_bg_off_.renderer.enabled = false;
						chapter_bg_on_.renderer.enabled = true;
						school_bg_off_.renderer.enabled = true;
						school_bg_on_.renderer.enabled = false;
						screen_forcusing_on_ = NameTagForcusOn.ChapterFilter;
					}
					break;
				case NameTagForcusOn.SchoolFilter:
					{
						chapter_bg_off_.renderer.enabled = true;
						chapter_bg_on_.renderer.enabled = false;
						school_bg_off_.renderer.enabled = false;
						school_bg_on_.renderer.enabled = true;
						screen_forcusing_on_ = NameTagForcusOn.SchoolFilter;
					}
					break;
				case NameTagForcusOn.None:
					{
						chapter_bg_off_.renderer.enabled = true;
						chapter_bg_on_.renderer.enabled = false;
						school_bg_off_.renderer.enabled = true;
						school_bg_on_.renderer.enabled = false;
					}
					break;
				default:
					break;
				}
			}
			/// <summary>
			/// Returns the students matching the chapter and school choices, where all_chapter_ or
			/// all_school_ means no restriction on that field.
			/// </summary>
			public Student[] StudentFilterStudents(string chapter_name_, string school_name_)
			{
				List<Student> tmp_student = new List<Student> ();
				// When both choices are "all", every student is returned in row order. Otherwise
				// the results come from student_list_ and so are in chapter order, with names
				// compared after trimming both sides.
				if((chapter_name_.Trim() == all_chapter_) && (school_name_.Trim() == all_school_))
				{
					tmp_student.AddRange(allStudent);
				}
				else if((chapter_name_ == all_chapter_) && (school_name_ != all_school_))
				{
					for (int i = 0; i < student_list_.Length; i++) 
					{
						if(student_list_[i].School.Trim() == school_name_.Trim())
						{
							tmp_student.Add (student_list_[i]);
						}
					}
				}
				else if((chapter_name_.Trim() != all_chapter_) && (school_name_.Trim() == all_school_))
				{
					for (int i = 0; i < student_list_.Length; i++) 
					{
						if(student_list_[i].Chapter.Trim() == chapter_name_.Trim())
						{
							tmp_student.Add (student_list_[i]);
						}
					}
				}
				else
				{
					for (int i = 0; i < student_list_.Length; i++) 
					{
						if((chapter_name_.Trim() == student_list_[i].Chapter.Trim()) && (school_name_.Trim() == student_list_[i].School.Trim()))
						{
							tmp_student.Add (student_list_[i]);
						}
					}
				}
				
				return tmp_student.ToArray ();
			}
			
			/// <summary>
			/// Percentage of the students in the given chapter, or in all chapters for
			/// all_chapter_, whose name tag flag is set; 3 unlocked of 8 gives 37.5. The chapter
			/// match here uses the exact text, without trimming.
			/// </summary>
			public float PercentChapterRate(string chapter_name_)
			{
				int total_student = 0; 
				int total_popularity = 0;
				float total_percent = 0;

				List<Student> stmp = student_list_.ToList();
				if(chapter_name_ != all_chapter_)
				{
					stmp = student_list_.Where (st => st.Chapter == chapter_name_).ToList ();
					total_student = stmp.Count;
					
				}
				else
				{
					total_student = student_list_.Count();
					stmp = student_list_.ToList ();
				}
				
				
				Flags name_tag_flag = Common.Instance().system_data.name_tag_flags;
				for(int i=0; i<stmp.Count; i++)
				{
					if(name_tag_flag[stmp[i].ID])
					{
						total_popularity ++;
					}
				}
					
				// With no matching students this is 0f / 0f, which gives NaN rather than an
				// exception.
				total_percent  = (float)(total_popularity * 100) / (float)total_student;
			
				return total_percent;
			}
			
			
			/// <summary>
			/// Index into ChapterList; SetForcusWhenStart sets it to -1 so that the first +1 step
			/// lands on 0.
			/// </summary>
			int current_chapter_index_;
			
			public int CurrentChapterIndex
			{
				get{
					return current_chapter_index_;
				}
				
				set{
					current_chapter_index_ = value;
				}
			}
			
			public string ChangeChapterNameText
			{
				set{
					if(chapter_label_!=null)
					{
						chapter_label_.text = value;
					}
				}
			}
			
			/// <summary>
			/// Adds the delta returned by the caller's delegate to CurrentChapterIndex and shows
			/// that ChapterList entry. The delegate does the wrapping, so it must keep the index
			/// within 0..Length-1 or the array access throws. The label keeps its text when the
			/// entry is empty.
			/// </summary>
			public void StudenChapterFilterName(System.Func<int> current_index_)
			{
				int current_index = current_index_.Invoke();
				CurrentChapterIndex += current_index;
				
				current_dis_chapter_ = ChapterList[CurrentChapterIndex];
				if(current_dis_chapter_!=string.Empty)
				{
					ChangeChapterNameText = current_dis_chapter_;
				}
			}
	
			
			/// <summary>
			/// Index into school_name_filter_List_; like the chapter index, it starts at -1.
			/// </summary>
			int current_school_index;
			public int CurrentSchoolNameIndex
			{
				get{
					return current_school_index;
				}
				
				set{
					current_school_index = value;
				}
			}
			
			
			public string CurrentSchoolName()
			{
				return school_name_filter_List_[CurrentSchoolNameIndex];
			}
			/// <summary>
			/// Writes to the text mesh on the third child of school_obj_, so that child order in
			/// the scene must stay fixed.
			/// </summary>
			public string ChangeSchoolName
			{
				set{
					tk2dTextMesh school_name_tmesh = school_obj_.transform.GetChild(2).GetComponent<tk2dTextMesh>();
					if(school_name_tmesh!=null)
					{
						school_name_tmesh.text = value;
					}
				}
			}
			/// <summary>
			/// School names loaded on first use by SchoolNameFiter and matched against
			/// Student.School when filtering.
			/// </summary>
			public List<string> school_name_filter_List_;
			/// <summary>
			/// The delegate is invoked before the list is loaded, so on the first call it sees the
			/// list as it was. If the list is empty, it is filled from the first subtable of
			/// Database.NameTagSortList, read 1-based; then the delta is added to
			/// CurrentSchoolNameIndex and that name is shown.
			/// </summary>
			public void SchoolNameFiter(System.Func<int> current_index_)
			{
				int index = current_index_.Invoke();
				if( school_name_filter_List_.Count == 0)
				{
					school_name_filter_List_ = new List<string>();
					using(ForUniLua.Table namelist_sort_db = HauntedLua.Instance().GetTable("Database.NameTagSortList"))
					{
						ForUniLua.Table school_sort_list_ =  namelist_sort_db.GetTable(1);
						for(int i=0;i<school_sort_list_.GetLength(); i++)
						{
							school_name_filter_List_.Add(school_sort_list_.GetString(i+1));
						}
						school_sort_list_.Dispose();
						school_sort_list_ = null;
					}
					
				}
				CurrentSchoolNameIndex += index;
				ChangeSchoolName = school_name_filter_List_[CurrentSchoolNameIndex];
			}
			
			/// <summary>
			/// ID is the database row index, so it must stay aligned with the bit positions in
			/// name_tag_flags.
			/// </summary>
			[System.Serializable]
			public class Student : Person
			{
				private string chapter_;
				private string school_;
				private string affiliation; 
				
				private int id_;

				public string Chapter
				{
					get{ return chapter_;}
					set{ chapter_ = value;}
				}

				public string School
				{
					get{ return school_;}
					set{ school_ = value;}
				}
				
				public string Affiliation
				{
					get{ return affiliation;}
					set{ affiliation = value;}
				}
				
				
				public int ID
				{
					get{ return id_;}
					set{ id_ = value;}
				}
			}
		}
		
		[System.Serializable]
		public class Person
		{
			private string name_;
			private string age_;
			private string gender_;
			private string photo_;
			private string cause_of_death_;
			private bool  is_died_;
			
			public string Name
			{
				get{ return name_;}
				set{ name_ = value;}
			}
			
			public string Age
			{
				get{return age_;}
				set{age_ = value;}
			}
			
			public string Gender
			{
				get{ return gender_;}
				set{ gender_ = value;}
			}
			
			public string CauseOfDeath
			{
				get{ return cause_of_death_;}
				set{ cause_of_death_ = value;}
			}
			
			public string Photo
			{
				get{ return photo_;}
				set{photo_ = value;}
			}
			
			public bool IsDied{
				get{
					return is_died_;
				}
				set{
					is_died_ = value;
				}
			}
		}
		

						
		/**********************************************/		
		string[] LR_button_sprite_ = 
		{
			"nametaglist_icon_filter",
			"nametaglist_icon_filter_on"
		};
		
		public NameTagListClass name_tag_data_; 
		
		[SerializeField] tk2dTextMesh player_time_label_;
		[SerializeField] ScreenMenuSlider screen_menu_slider_;

		[SerializeField] tk2dSprite L_button_;
		[SerializeField] tk2dSprite R_button_;
		[SerializeField] tk2dSprite LR_button_;
		
		[SerializeField] tk2dTextMesh student_name_;
		[SerializeField] tk2dTextMesh student_gender_;
		[SerializeField] tk2dTextMesh student_group_;
		[SerializeField] tk2dTextMesh student_affiliation_;
		[SerializeField] tk2dTextMesh student_age_;
		[SerializeField] tk2dTextMesh cause_of_death_label_;
		[SerializeField] tk2dTextMesh cause_of_death_;
		
		[SerializeField] tk2dTextMesh name_tag_recoverate_;
		[SerializeField] tk2dTextMesh name_tag_percent_rate_;
		
		[SerializeField] tk2dSprite photo_;
		
		/// <summary>
		/// selected_index_ is only ever set to 0, here and in LoadItemIntoNameList, so the arrow
		/// guards reduce to the list holding at least two names.
		/// </summary>
		int selected_index_ = 0;
		protected int cursor_index_ = 0;
		
		public MyList name_tag_list_;
	
		/// <summary>
		/// Number of filter boxes the left/right cursor cycles through: 0 is the chapter filter and
		/// 1 is the school filter.
		/// </summary>
		[SerializeField] int max_screen_cursor_column_ = 2; 
		
		
		AudioSystem audio_system_;
		
		bool allow_operation_ = false;
		string unknown_text_;
		
		void Awake()
		{
			// The guide button bar stays disabled until the slide-in completes.
			GetComponent<GuideButton>().enabled = false;
			
			if(OptionMenu.open_option_by_ == "title")
			{
				player_time_label_.transform.parent.gameObject.SetActive(false);
			}
			
		}
		
		/// <summary>
		/// Reads the name tag labels, the unknown text and the play time format, then loads the
		/// student data. all_school_ must equal the "All Schools" literal that LoadItemIntoNameList
		/// checks.
		/// </summary>
		void Start () 
		{
			
			using (ForUniLua.Table name_tag_db = HauntedLua.Instance().GetTable("Database.StringTable.name_tag")) {
				name_tag_data_.name_tag_ = new NameTagListClass.NameTag();
				name_tag_data_.name_tag_.cause_of_death = name_tag_db.GetString ("cause_of_death");
				name_tag_data_.name_tag_.chapter = name_tag_db.GetString ("chapter");
				name_tag_data_.name_tag_.age_format = name_tag_db.GetString ("age_format");
			}
			cause_of_death_label_.text = name_tag_data_.name_tag_.cause_of_death;
			cause_of_death_label_.Commit ();
			name_tag_data_.all_chapter_ = "Chapter All";
			name_tag_data_.all_school_ = "All Schools";

			using (ForUniLua.Table string_table = HauntedLua.Instance().GetTable("Database.StringTable")) 
			{
				unknown_text_ = string_table.GetString("unknown");
			}
			name_tag_data_.InitailizeStudentData();
			
			audio_system_ = AudioSystem.Instance();

			using(ForUniLua.Table str_table = HauntedLua.Instance().GetTable("Database.StringTable")) {
				playTimeFormat = str_table.GetString("play_time");
			}
			
        }
		
		
		/// <summary>
		/// Resets both filters to their first entries and fills the list. Both indices become -1 so
		/// each delegate returns +1. max_schoolname_filtered is read before the first
		/// SchoolNameFiter call loads the list: an empty list gives -1, and because -1 &lt;= -2 is
		/// false the delegate returns -(-1) = 1; with N names, -1 &lt;= N-2 also gives 1.
		/// </summary>
		public void SetForcusWhenStart()
		{
			name_tag_data_.CurrentSchoolNameIndex = -1;
			name_tag_data_.CurrentChapterIndex = -1;
			
			name_tag_data_.SetForcusOn(NameTagForcusOn.ChapterFilter); 
			
			int max_schoolname_filtered = name_tag_data_.school_name_filter_List_.Count - 1 ;
			name_tag_data_.SchoolNameFiter( ()=>{ 
				return (name_tag_data_.CurrentSchoolNameIndex <= max_schoolname_filtered - 1 ? 1 : - max_schoolname_filtered);
			});
			
			// This holds right after SetForcusOn(ChapterFilter), so the chapter resets to
			// ChapterList[0] and the list is filled.
			if(name_tag_data_.screen_forcusing_on_ == NameTagForcusOn.ChapterFilter )
			{
				name_tag_data_.StudenChapterFilterName( ()=>{ 
					return (name_tag_data_.CurrentChapterIndex <= 0 ? 1 : -1);
				});
				
				StudentFilterStudentName();
			}

		}
		
		/// <summary>
		/// Subscribes to controller and slider events, mirrored in OnDisable, and registers the
		/// objects the slider moves. Left and right repeat share one handler, so both only cycle
		/// the filter focus. Each TransitionObject gets a transform and three positions.
		/// </summary>
		void OnEnable()
		{
			
			VitaDeviceInputController.OnkCircleButtonEDown += OnPressCircleButtonDown;
			VitaDeviceInputController.OnkCrossButtonEDown += OnPressCrossButtonDown;
			VitaDeviceInputController.OnkDownButtonEDown += OnPressArrowDownMoveNextListItem;
			VitaDeviceInputController.OnkDownButtonERepeat += OnPressArrowDownMoveNextListItem;
			VitaDeviceInputController.OnkUpButtonEDown += OnPressArrowDownMovePreviousListItem;
			VitaDeviceInputController.OnkUpButtonERepeat += OnPressArrowDownMovePreviousListItem;
			VitaDeviceInputController.OnkLeftButtonERepeat += RepeatMoveNextScreenCursorSlection;
	
			VitaDeviceInputController.OnkRightButtonERepeat += RepeatMoveNextScreenCursorSlection;
			VitaDeviceInputController.OnkLeftShoulderButtonEDown += OnPresskLeftShoulderButtonDown;
			VitaDeviceInputController.OnkRightShoulderButtonEDown += OnPresskRightShoulderButtonDown;
			
			
			
			screen_menu_slider_.OnScreenPageSlidingIn += HandleOnScreenPageSlidingIn;
			screen_menu_slider_.OnScreenPageSlidingOut += HandleOnScreenPageSlidingOut;
			
			screen_menu_slider_.OnScreenPageSlidingInCompleted += HandleOnScreenPageSlidingInCompleted;
			screen_menu_slider_.OnScreenPageSlidingOutCompleted += HandleOnScreenPageSlidingOutCompleted;
		

			// If Find returns null for any of these, the .transform access throws; only PlayTime
			// is checked first.
			var title_txt = transform.Find("Title").transform;
			var control_inst_txt = transform.Find("ControlInstruction").transform;
			var frame_filter = GameObject.Find("Parent/FrameFilter").transform;
			var nametag_list = GameObject.Find("Parent/NameTagList").transform;
			Transform player_time = null;
			// GameObject.Find returns only active objects, and Awake, which runs before this, may
			// have deactivated the play time label's parent; group 3 is added only if
			// Parent/PlayTime is found.
			if(GameObject.Find("Parent/PlayTime") != null)
			{
				player_time = GameObject.Find("Parent/PlayTime").transform;
			}
			var student_info = GameObject.Find("Parent/StudentInfo").transform;
			
			
			#region screen_menu_slider_.AddNewGroup()
			
			screen_menu_slider_.AddNewGroup(
				new ScreenMenuSlider.TransitionObjectsGroup(1)
				.AddTransitonObjectGroup(
					new ScreenMenuSlider.TransitionObject(
						title_txt,
						new Vector3(-265, 400, -1),
						new Vector3(-265, 222, -1),
						new Vector3(-265, 400, -1)
					)
				).AddTransitonObjectGroup(
					new ScreenMenuSlider.TransitionObject(
						frame_filter,
						new Vector3(927, 0, 0),
						new Vector3(0, 0, 0),
						new Vector3(-927, 0, 0)
					)
				).AddTransitonObjectGroup(
					new ScreenMenuSlider.TransitionObject(
						control_inst_txt,
						new Vector3(0, -75, 0),
						new Vector3(0, 0, 0),
						new Vector3(5.5f, -75, 0)
					)
				)
			).AddNewGroup(
				new ScreenMenuSlider.TransitionObjectsGroup(2)
				.AddTransitonObjectGroup(
					new ScreenMenuSlider.TransitionObject(
						nametag_list,
						new Vector3(940, -104, 0),
						new Vector3(0, -104, 0),
						new Vector3(-412, -104, 0)
					)
				)
			).AddNewGroup(
				new ScreenMenuSlider.TransitionObjectsGroup(4)
				.AddTransitonObjectGroup(
					new ScreenMenuSlider.TransitionObject(
						student_info,
						new Vector3(1070, -149.34f, -2),
						new Vector3(468.4f, -149.34f, -2),
						new Vector3(-490f, -149.34f, -2)
					)
				)
			);
			
			if(player_time != null)
			{
				screen_menu_slider_.AddNewGroup(
					new ScreenMenuSlider.TransitionObjectsGroup(3)
					.AddTransitonObjectGroup(
	                    new ScreenMenuSlider.TransitionObject(
	                        player_time,
	                        new Vector3(940, -269.55f, 0),
	                        new Vector3(0, -269.55f, 0),
	                        new Vector3(-412, -269.55f, 0)
	                    )
	                )
				);
			
			}
			
			#endregion
		}
		
		/// <summary>
		/// Runs when slide-out starts. It disables guide buttons, blanks the chapter, percent and
		/// detail displays, turns off both filter highlights, and hides focus on the current list
		/// item if there are any items.
		/// </summary>
		void HandleOnScreenPageSlidingOut ()
		{
			GetComponent<GuideButton>().enabled = false;
			// 0 formats as "0.00", the ".00" is dropped, and the percent label reads 0%.
			SetNameTagRecoverate(string.Empty, 0);
			name_tag_data_.SetForcusOn(NameTagForcusOn.None);
			if(name_tag_list_.grid_.name_list_item.Count > 0)
			{
				name_tag_list_.grid_.name_list_item[name_tag_list_.CurrentForcusListIndex].HideFocus();
			}
			NoneStudentInfoDisplay();

		}

		/// <summary>
		/// Runs when slide-in starts and applies the same reset, except that list focus is left
		/// alone.
		/// </summary>
		void HandleOnScreenPageSlidingIn ()
		{
			GetComponent<GuideButton>().enabled = false;
			SetNameTagRecoverate(string.Empty, 0);
			name_tag_data_.SetForcusOn(NameTagForcusOn.None);
			NoneStudentInfoDisplay();
		}

		/// <summary>
		/// Runs when slide-out finishes and loads the OptionMenu level.
		/// </summary>
		void HandleOnScreenPageSlidingOutCompleted ()
		{
			allow_operation_ = true;
			Common.Instance().LoadLevel("OptionMenu");
		}

		/// <summary>
		/// Runs when slide-in finishes. It enables input, resets the filters, then shows the
		/// chapter label and unlocked percentage for ChapterList[0], which is all_chapter_.
		/// </summary>
		void HandleOnScreenPageSlidingInCompleted ()
		{
			allow_operation_ = true;
			GetComponent<GuideButton>().enabled = true;
			SetForcusWhenStart();
			float total_percent = name_tag_data_.PercentChapterRate(name_tag_data_.current_dis_chapter_);
			SetNameTagRecoverate(name_tag_data_.current_dis_chapter_, total_percent);
		}
		
		/// <summary>
		/// Unsubscribes everything OnEnable added; the slider check uses Unity's object truth test,
		/// which is false once the slider is destroyed.
		/// </summary>
		void OnDisable()
		{
			VitaDeviceInputController.OnkCircleButtonEDown -= OnPressCircleButtonDown;
			VitaDeviceInputController.OnkCrossButtonEDown -= OnPressCrossButtonDown;
			VitaDeviceInputController.OnkDownButtonEDown -= OnPressArrowDownMoveNextListItem;
			VitaDeviceInputController.OnkDownButtonERepeat -= OnPressArrowDownMoveNextListItem;
			VitaDeviceInputController.OnkUpButtonEDown -= OnPressArrowDownMovePreviousListItem;
			VitaDeviceInputController.OnkUpButtonERepeat -= OnPressArrowDownMovePreviousListItem;
			VitaDeviceInputController.OnkLeftButtonERepeat -= RepeatMoveNextScreenCursorSlection;
	

			VitaDeviceInputController.OnkRightButtonERepeat -= RepeatMoveNextScreenCursorSlection;
			VitaDeviceInputController.OnkLeftShoulderButtonEDown -= OnPresskLeftShoulderButtonDown;
			VitaDeviceInputController.OnkRightShoulderButtonEDown -= OnPresskRightShoulderButtonDown;
			
			if(screen_menu_slider_)
			{
				screen_menu_slider_.OnScreenPageSlidingIn -= HandleOnScreenPageSlidingIn;
				screen_menu_slider_.OnScreenPageSlidingOut -= HandleOnScreenPageSlidingOut;
				screen_menu_slider_.OnScreenPageSlidingInCompleted -= HandleOnScreenPageSlidingInCompleted;
				screen_menu_slider_.OnScreenPageSlidingOutCompleted -= HandleOnScreenPageSlidingOutCompleted;
			}
		}
		
		
		/// <summary>
		/// True on the press frame or a repeat frame; the shoulder handlers use these checks to
		/// ignore shoulder presses while the list scrolls.
		/// </summary>
		bool IsPressUpKey()
		{
			bool press = VitaDeviceInputController.vita_button_input_.IsButtonDown(VitaButtonInput.ButtonFlag.kUp);
			bool repeat = VitaDeviceInputController.vita_button_input_.IsButtonRepeat(VitaButtonInput.ButtonFlag.kUp);
			return (press || repeat);
		}
		
		bool IsPressDownKey()
		{
			bool press = VitaDeviceInputController.vita_button_input_.IsButtonDown(VitaButtonInput.ButtonFlag.kDown);
			bool repeated = VitaDeviceInputController.vita_button_input_.IsButtonRepeat(VitaButtonInput.ButtonFlag.kDown);
			return (press || repeated);
			
		}
		
		#region Callback KeyDown/KeyUP function 
		
		
		/// <summary>
		/// Plays the cancel sound and starts the slide-out, whose completion loads OptionMenu. It
		/// is ignored during a transition, before input is enabled, or while a level loads.
		/// </summary>
		void OnPressCrossButtonDown()
		{
			if(!screen_menu_slider_.IsTransiting && allow_operation_ && !Common.Instance().is_level_loading)
			{
				audio_system_.PlaySystem(AudioSystem.SystemClip.kCancel);
				screen_menu_slider_.StartScreenPageOutGroup();
			}
		}
		
		void OnPressCircleButtonDown()
		{
			Debug.Log("Circle Down");
		}
		
		/// <summary>
		/// Moves list focus down and refreshes the detail panel. The cursor sound is skipped during
		/// transitions or level loads, but the move still happens.
		/// </summary>
		void OnPressArrowDownMoveNextListItem()
		{
			if(!allow_operation_)
				return;
			
			if( (selected_index_ >= 0) && (selected_index_ < name_tag_list_.NameList.Count - 1) && (name_tag_list_ != null) && (name_tag_list_.NameList.Count > 0))
			{

				if(!screen_menu_slider_.IsTransiting && !Common.Instance().is_level_loading)
				{
					audio_system_.PlaySystem(AudioSystem.SystemClip.kCursor);
				}
				
				name_tag_list_.MoveNext();
				
				DisplayStudentInfo(name_tag_list_.CurrentForcusListIndex);
					
				

			}
		}
		
		
		/// <summary>
		/// Same guard and flow as the down handler, moving focus up.
		/// </summary>
		void OnPressArrowDownMovePreviousListItem()
		{
			if(!allow_operation_)
				return;
			
			
			if( (selected_index_ >= 0) && (selected_index_ < name_tag_list_.NameList.Count - 1) && (name_tag_list_ != null) && (name_tag_list_.NameList.Count > 0))
			{
				if(!screen_menu_slider_.IsTransiting && !Common.Instance().is_level_loading)
				{
					audio_system_.PlaySystem(AudioSystem.SystemClip.kCursor);
				}
				
					name_tag_list_.MovePreviouse();
				
				DisplayStudentInfo(name_tag_list_.CurrentForcusListIndex);

			}
		}
		
		
		/// <summary>
		/// Steps the focused filter backward with wrap and rebuilds the list. For chapters, index 0
		/// gets a delta of Length-1 and lands on the last chapter; any other index gets -1. Only
		/// chapter changes refresh the percent label.
		/// </summary>
		void OnPresskLeftShoulderButtonDown()
		{
			if(!allow_operation_ || IsPressUpKey() || IsPressDownKey())
				return;
			
			if(name_tag_data_.screen_forcusing_on_ == NameTagForcusOn.ChapterFilter
			   || name_tag_data_.screen_forcusing_on_ == NameTagForcusOn.SchoolFilter)
			{
				audio_system_.PlaySystem(AudioSystem.SystemClip.kCursor);
				if(name_tag_data_.screen_forcusing_on_ == NameTagForcusOn.ChapterFilter)
				{
					
					name_tag_list_.ResetDefaultList();
					name_tag_data_.StudenChapterFilterName(()=>{ 
						return ( name_tag_data_.CurrentChapterIndex <= 0 ? name_tag_data_.chapter_list_.Length - 1 : -1);
					});
					

					SetNameTagRecoverate(name_tag_data_.current_dis_chapter_,  GetChapterPercentRate());
					StudentFilterStudentName();
				}
				else if(name_tag_data_.screen_forcusing_on_ == NameTagForcusOn.SchoolFilter)
				{	
					name_tag_list_.ResetDefaultList();
					
					// For schools, index 0 steps by max_schoolname_filtered to the last name; with
					// 3 names, 0 + 2 = 2.
					int max_schoolname_filtered = name_tag_data_.school_name_filter_List_.Count - 1;
					
					name_tag_data_.SchoolNameFiter( ()=>{ 
						return (name_tag_data_.CurrentSchoolNameIndex <=  0 ? max_schoolname_filtered :  -1);
					});

					StudentFilterStudentName();
				}
				
				
			
			}
		}
		/// <summary>
		/// Steps forward with wrap. For chapters with 4 entries, index 3 exceeds Length-2, so the
		/// delta is -3 and the index returns to 0 (all_chapter_).
		/// </summary>
		void OnPresskRightShoulderButtonDown()
		{
			if(!allow_operation_ || IsPressUpKey() || IsPressDownKey())
				return;

			if(name_tag_data_.screen_forcusing_on_ == NameTagForcusOn.ChapterFilter
			   || name_tag_data_.screen_forcusing_on_ == NameTagForcusOn.SchoolFilter)
			{			
				audio_system_.PlaySystem(AudioSystem.SystemClip.kCursor);
				if(name_tag_data_.screen_forcusing_on_ == NameTagForcusOn.ChapterFilter)
				{


					name_tag_list_.ResetDefaultList();
					name_tag_data_.StudenChapterFilterName(()=>{ 
						return ( name_tag_data_.CurrentChapterIndex <= name_tag_data_.chapter_list_.Length - 2 ? 1 : -(name_tag_data_.chapter_list_.Length - 1));
					});
					
					SetNameTagRecoverate(name_tag_data_.current_dis_chapter_, GetChapterPercentRate());
					StudentFilterStudentName();
				}
				else if(name_tag_data_.screen_forcusing_on_ == NameTagForcusOn.SchoolFilter)
				{	
					name_tag_list_.ResetDefaultList();
					
					int max_schoolname_filtered = name_tag_data_.school_name_filter_List_.Count - 1;
					
					// For schools with 3 names (max 2), index 2 gets -2 and returns to 0.
					name_tag_data_.SchoolNameFiter( ()=>{ 
						return (name_tag_data_.CurrentSchoolNameIndex <=  max_schoolname_filtered - 1 ? 1 :  -max_schoolname_filtered);
					});

					StudentFilterStudentName();
				}
				
			}
			
		}
		
		float GetChapterPercentRate()
		{
			return name_tag_data_.PercentChapterRate(name_tag_data_.current_dis_chapter_);
		}
		
		#endregion
		
		string playTimeFormat;
		int old_play_time_ = 0;
		int new_play_time_ = 0;
		/// <summary>
		/// Refreshes the play time label only when Common's play_time changes, splitting the
		/// seconds into hours, minutes and seconds; 3725 becomes 001, 02, 05. Because
		/// old_play_time_ starts at 0, a play time of 0 leaves the label's existing text.
		/// </summary>
		void Update () 
		{
			if (player_time_label_ && allow_operation_) 
			{
				new_play_time_ =  Common.Instance().system_data.play_time;
				if(old_play_time_ != new_play_time_)
				{
					player_time_label_.text = string.Format (playTimeFormat, 
					                                         (new_play_time_ / 3600).ToString ("000"),
					                                         ((new_play_time_ % 3600) / 60).ToString ("00"),
					                                         ((new_play_time_ % 3600) % 60).ToString ("00"));
					player_time_label_.Commit ();
					old_play_time_ = new_play_time_;
				}
			}
        }
		
		/// <summary>
		/// Filters with the current chapter and school choices and rebuilds the list; both indices
		/// must already point into their lists, which SetForcusWhenStart arranges.
		/// </summary>
		void StudentFilterStudentName()
		{
			string chapter_name_ = name_tag_data_.current_dis_chapter_;
			string school_name_  = name_tag_data_.CurrentSchoolName();
			
			NameTagListClass.Student[] student = name_tag_data_.StudentFilterStudents(chapter_name_, school_name_);
			
			LoadItemIntoNameList(student);
			
		}

		/// <summary>
		/// Rebuilds the list, giving locked students the unknown text and counting them. Only the
		/// first max_line_view_ items stay active; item 0 gets focus and its details are shown, and
		/// the rest are deactivated. An empty result clears the detail panel.
		/// </summary>
		public void LoadItemIntoNameList(NameTagListClass.Student[] student_)
		{
			name_tag_list_.DeleteAllListItem();
			
			string student_name = string.Empty;
			int none_unlock_student = 0;
			if(student_.Length > 0)	
			{
				Flags name_tag_flag = Common.Instance().system_data.name_tag_flags;
				for(int i=0; i<student_.Length; i++)
				{
					if(!name_tag_flag[student_[i].ID])
					{
						student_name = unknown_text_;
						none_unlock_student++;
					}
					else
					{
						student_name = student_[i].Name;
					}
					
					GameObject item = name_tag_list_.CreateListItem(student_name);
	                MyListItem myitem_ = item.GetComponent<MyListItem>();
	                if (myitem_ != null)
	                {
	                    myitem_.Student = student_[i];
	                    myitem_.Displaying = false;
						myitem_.ForcusItem(false);
						if(i < name_tag_list_.max_line_view_)
						{
							if(i == 0)
							{
								selected_index_ = 0;
								myitem_.Displaying = true;
								myitem_.ForcusItem(true);
								
								DisplayStudentInfo(name_tag_list_.CurrentForcusListIndex);
							}	
							myitem_.Displaying = true;
	                    }
						else
						{
							myitem_.Displaying = false;
							myitem_.ForcusItem(false);
							myitem_.gameObject.SetActive(false);
						}
	                }
					
				}
			}
			else
			{
				NoneStudentInfoDisplay();
			}

			name_tag_list_.LoadDisplayingItemAndUpdateScrollBar();
			
			string sc_name =  name_tag_data_.CurrentSchoolName();
			// For a specific school, the school label shows the unknown text when every result is
			// locked, including when there are no results (0 == 0).
			if((name_tag_data_.CurrentSchoolName() != "All Schools") && (none_unlock_student == student_.Count () ))
			{
				name_tag_data_.ChangeSchoolName = unknown_text_;
			}
			else
			{
				name_tag_data_.ChangeSchoolName = sc_name;
			}
		}
		
		public string StudentName
		{
			set{
				if(student_name_ != null)
				{
					student_name_.text = value; 
				}
			}
		}
		
		public string StudentGender
		{
			set{
				if(student_gender_ != null)
				{
					student_gender_.text = value;
				}
			}
		}
		
		public string StudentGroup
		{
			set{
				if(student_group_ != null)
				{
					student_group_.text = value;
				}
			}
		}
		
		public string StudentAffiliation
		{
			set{
				if(student_affiliation_ != null)
				{
					student_affiliation_.text = value;
				}
			}
		}
		
		
		public string StudentAge
		{
			set{
				if(student_age_ != null)
				{
					student_age_.text = value;		
				}
			}
		}
		
		public string StudentCauseOfDeath
		{
			set{
				if(cause_of_death_ != null)
				{
					cause_of_death_.text = value;
					// maxChars is raised to the text length so that the whole cause-of-death text
					// fits the mesh.
					cause_of_death_.maxChars = value.Length;
				}
			}
		}
		
		/// <summary>
		/// An empty name hides the photo sprite; otherwise the sprite is looked up by name in its
		/// collection.
		/// </summary>
		public string StudentPhoto
		{
			set{
				if(photo_ != null)
				{
					if(value != string.Empty)
					{
						photo_.renderer.enabled = true;
                        photo_.spriteId = photo_.GetSpriteIdByName(value);
					}
					else
					{
						photo_.renderer.enabled = false;
					}
				}
			}
		}
		
		/// <summary>
		/// Shows the details of the list item at the given index when its name tag flag is set; a
		/// locked entry clears the panel instead. Nothing happens for an empty list.
		/// </summary>
		public void DisplayStudentInfo(int selected_name_index_)
		{
			if(name_tag_list_.grid_.name_list_item.Count > 0)
			{
				MyListItem item_ = name_tag_list_.grid_.name_list_item[selected_name_index_].GetComponent<MyListItem>();
				if(item_ != null)
				{
					Flags name_tag_flag = Common.Instance().system_data.name_tag_flags;
					
					if(name_tag_flag[item_.Student.ID])
					{
						string student_name = !name_tag_flag[item_.Student.ID] ? unknown_text_ : item_.Student.Name;
						SetStudentRelatedInfo(student_name,
						                      item_.Student.Gender, 
						                      item_.Student.School, 
						                      item_.Student.Affiliation, 
						                      item_.Student.Age, 
						                      item_.Student.Photo, 
						                      item_.Student.IsDied,
						                      item_.Student.CauseOfDeath);
					}
					else
					{
						NoneStudentInfoDisplay();
					}
				}
			}
		}

		/// <summary>
		/// Blanks every detail field and hides the photo and the cause-of-death label.
		/// </summary>
		public void NoneStudentInfoDisplay()
		{
			StudentName = string.Empty;
			StudentGender = string.Empty;
			StudentGroup = string.Empty;
			StudentAffiliation = string.Empty;
			StudentAge = string.Empty;
			StudentCauseOfDeath = string.Empty;
		    StudentPhoto = string.Empty;
			
			cause_of_death_label_.renderer.enabled = false;
		
		}
		
		/// <summary>
		/// The age goes through age_format from the name_tag string table, and the cause-of-death
		/// label is shown only when is_died is true.
		/// </summary>
		public void SetStudentRelatedInfo(
			string name_, 
			string gender_, 
			string group_,
			string affiliation_,
			string age_,
			string photo_,
			bool is_died,
			string cause_death_)
		{
			StudentName = name_;
			StudentGender = gender_;
			StudentGroup = group_;
			StudentAffiliation = affiliation_;
			StudentAge = string.Format(name_tag_data_.name_tag_.age_format, age_);
			StudentCauseOfDeath = cause_death_;
			StudentPhoto = photo_;
			
			if(is_died)
			{
				cause_of_death_label_.renderer.enabled = true;
			}
			else
			{
				cause_of_death_label_.renderer.enabled = false;
			}
			
			
			
			
		}
		
		public void SetNameTagRocoverate(string chaptername_)
		{
			NameTagRecoverate = chaptername_;
		}
		/// <summary>
		/// Formats the percent with two decimals and drops an all-zero fraction: 37.5 gives "37.50"
		/// and 50 gives "50". The split is on '.', so under a culture with another decimal
		/// separator the full text is kept.
		/// </summary>
		public void SetNameTagRecoverate(string chapter_name_, float percent_)
		{
			NameTagRecoverate = chapter_name_;
			string percent_value = percent_.ToString("0.00");
			string[] percent_split = percent_value.Split(new char[]{'.'});
			if(percent_split[percent_split.Count() - 1] == "00")
			{
				percent_value = percent_split[0];
			}
			NameTagPercentRate = percent_value;
		}
		
		/// <summary>
		/// Appends a percent sign and does nothing when the label is not assigned.
		/// </summary>
		string NameTagPercentRate
		{
			set{
				if(name_tag_percent_rate_ == null)
					return;
				
				name_tag_percent_rate_.text = value +  "%";
			}
		}
		public string NameTagRecoverate
		{
			set{
				if(name_tag_recoverate_ != null)
				{
					name_tag_recoverate_.text = value;
					name_tag_recoverate_.Commit();
				}
			}
		}
		

		private void SetSCreeenSelection()
		{

			SetScreenSelectionCursor(cursor_index_);
		}
		
		/// <summary>
		/// Called on left or right repeat and skipped during transitions or loads. It shows the
		/// highlighted filter arrow sprite for 0.1 s while moving the cursor.
		/// </summary>
		void RepeatMoveNextScreenCursorSlection()
		{
			if(screen_menu_slider_.IsTransiting || Common.Instance().is_level_loading)
				return;
			
			StartCoroutine(LongPressOnLeftorRight());
		}
		
		IEnumerator LongPressOnLeftorRight()
		{
			LR_button_.spriteId = LR_button_.GetSpriteIdByName(LR_button_sprite_[1]);
			MoveNextScreenCursorSlection();
			yield return new WaitForSeconds(.1f);
			LR_button_.spriteId = LR_button_.GetSpriteIdByName(LR_button_sprite_[0]);
		}
		
		/// <summary>
		/// Advances cursor_index_ modulo max_screen_cursor_column_; with the default of 2 it
		/// alternates 0, 1, 0, switching focus between the chapter and school filters.
		/// </summary>
		void MoveNextScreenCursorSlection()
		{
			if(!screen_menu_slider_.IsTransiting || !Common.Instance().is_level_loading)
			{
				audio_system_.PlaySystem(AudioSystem.SystemClip.kCursor);
				cursor_index_ = (cursor_index_ + 1) < max_screen_cursor_column_ ? cursor_index_ + 1 : 0;
				SetSCreeenSelection();
			}
		}
		

		/// <summary>
		/// Indices other than 0 and 1 change nothing.
		/// </summary>
		void SetScreenSelectionCursor(int index_)
		{
			if(index_ == 0)
			{
				name_tag_data_.SetForcusOn(NameTagForcusOn.ChapterFilter);
			}
			else if(index_ == 1)
			{
				name_tag_data_.SetForcusOn(NameTagForcusOn.SchoolFilter);
			}
			
		}
		
}
}
