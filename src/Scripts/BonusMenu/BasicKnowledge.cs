/*
 * Drives a bonus menu screen that lists knowledge terms by category and shows up to three
 * description pages for the selected term in a message window. Entries load lazily from the Lua
 * table "Database.BasicKnowledge", grouped by category, with an extra "All" group holding every
 * entry sorted by ID. Each frame, Update sends input to the list handlers while messageWindows is
 * inactive, and to MessageWindows_Update while it is active. Entries flagged unknown in SystemData
 * report UnknownText as their name and category, so comparisons against UnknownText gate opening,
 * previewing and skipping entries.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using UnityEngine;

namespace Scene.BonusMenu
{
    public class BasicKnowledge : BonusMenuBase
    {
        /// <summary>
        /// Its activeSelf decides each frame whether list input or message-window input is handled.
        /// </summary>
        public GameObject messageWindows;
        public GameObject bonusMenu;

        public Transform terms;
        public Transform termScroll;
        public Transform termItem;
        public Transform scrollInMessageWindows;

        public tk2dSprite image;
        public tk2dSprite kLeftShoulderInMessageWindows;
        public tk2dSprite kRightShoulderInMessageWindows;

        public tk2dTextMesh categoryName;
        public tk2dTextMesh messageText;
        public tk2dTextMesh termTextInMessageWindows;

        public tk2dSpriteCollectionData itemCollection;
        public tk2dSpriteCollectionData basicKnowledgeCollection;

        private int _selectedCategoryIndex;
        private int SelectedCategoryIndex
        {
            get
            {
                return _selectedCategoryIndex;
            }
            set
            {
                // Wraps by exactly one step only: Count becomes 0 and -1 becomes Count-1, so
                // callers must change the index by ±1. Count includes the "All" group.
                _selectedCategoryIndex = (value == BasicData.Keys.Count) ? 0 : (value == -1) ? BasicData.Keys.Count - 1 : value;
            }
        }

        /// <summary>
        /// Page of bkl.Description being shown, kept between 0 and the non-empty description count
        /// minus one by the up/down handlers.
        /// </summary>
        private int selectedDescriptionIndex;
        /// <summary>
        /// Entry whose descriptions the message window pages through, set by MessageWindows_Start.
        /// </summary>
        private BasicKnowledgeData bkl;

        private ListManager _listManager;
        private ListManager LManager
        {
            get
            {
                // Created on first use so the three list transforms are already assigned when it
                // is built.
                return _listManager ?? (_listManager = new ListManager(terms, termScroll, termItem));
            }
        }

        private Dictionary<string, List<BasicKnowledgeData>> _basicData;
        private Dictionary<string, List<BasicKnowledgeData>> BasicData
        {
            get
            {
                if (_basicData == null)
                {
                    _basicData = DeserializeLuaDataToDictionary<BasicKnowledgeData>("Database.BasicKnowledge", "category");
                    // Runs only for its side effect of setting IsUnknown on every entry; ToList
                    // forces the query to enumerate. Each ID must be a valid index into
                    // basic_knowledge_flags.
                    _basicData.Keys
                        .Select(k => k)
                        .SelectMany(k => _basicData[k])
                        .OrderBy(b => b.ID)
                        .ToList()
                        .ForEach(b => b.IsUnknown = !SystemData.basic_knowledge_flags[b.ID]);
                    // The query is fully materialized before Add, so the dictionary is not
                    // modified while its keys are being enumerated. Entries are shared with their
                    // category lists, so IsUnknown set above applies here too.
                    _basicData.Add("All", _basicData.Keys
                        .Select(k => k)
                        .SelectMany(k => _basicData[k])
                        .OrderBy(b => b.ID)
                        .ToArray()
                        .ToList());
                }

                return _basicData;
            }
        }

        private BasicKnowledgeData[] GetAllBasicData
        {
            get
            {
                return BasicData[ "All" ].ToArray();
            }
        }

        private int GetNotEmptyDescriptionCount
        {
            get
            {
                // Counts non-empty descriptions of known entries whose name matches the selected
                // list text. It yields 0 for unknown entries, because those are filtered out.
                return GetAllBasicData
                    .Where(d => !d.IsUnknown && d.ListName == LManager.GetSelectedContentText.ToString())
                    .SelectMany(d => d.Description)
                    .Where(d => d != string.Empty)
                    .Count();
            }
        }

        private string GetSelectedFileImage
        {
            get
            {
                // First throws if no entry matches the selected text. Unknown entries all match
                // UnknownText, so they resolve to the first unknown entry.
                return GetAllBasicData
                    .Where(d => d.ListName == LManager.GetSelectedContentText.ToString())
                    .First()
                    .FileName;
            }
        }

        private float incScrollPosition;

        private string GetSelectedCategory
        {
            get
            {
                return GetAllBasicData
                    .Where(d => d.ListName == LManager.GetSelectedContentText.ToString())
                    .First()
                    .Category;
            }
        }

        private void Awake()
        {
            // Starts fully transparent so Start's fade-in begins from zero.
            image.TK2DColorAlpha(0f);
        }

        private void Start()
        {
            // Stepping by -1 from index 0 wraps to the last key, so the screen opens on the group
            // that Keys enumerates last.
            CategorySelection_Start();

            LManager.DisableSelection();
            // Selection stays disabled during the slide and is set only in the slide-in callback.
            MoveUI.SlideIn(() => LManager.SetFirstSelection());
            iTween.ValueTo(gameObject, iTween.Hash(
                "from", 0,
                "to", 1,
                "time", 900.0f / 1000.0f,
                "onupdate", new Action<float>(alpha => image.TK2DColorAlpha(alpha))));
        }

        private void Update()
        {
            if (!messageWindows.activeSelf)
            {
                CategorySelection_Update();
                List_Update();

                // Cancel slides the menu out, then replaces this screen with a new bonusMenu
                // instance, while the image fades from 1 to 0 over 0.4 s.
                if (VitaButtonInput.CROSS_DOWN())
                {
                    LManager.DisableSelection();
                    MoveUI.SlideOut(() =>
                    {
                        Instantiate(bonusMenu);
                        Destroy(gameObject);
                    });
                    iTween.ValueTo(gameObject, iTween.Hash(
                        "from", 1,
                        "to", 0,
                        "time", 400.0f / 1000.0f,
                        "onupdate", new Action<float>(alpha => image.TK2DColorAlpha(alpha))));
                }
                else if (VitaButtonInput.CIRCLE_DOWN())
                {
                    // Unknown terms cannot be opened.
                    if (LManager.GetSelectedContentText.ToString() == UnknownText) return;

                    LManager.GetRenderSelectedItemChild.enabled = false;

                    // Only the title and button children slide out. The message window is
                    // activated and filled in the callback, so MessageWindows_Start runs after the
                    // slide.
                    MoveUI.SlideOut(() =>
                    {
                        messageWindows.SetActive(true);
                        MessageWindows_Start();
                        messageWindows.GetComponent<MoveUI>().SlideIn();
                    },
                        transform.FindChild("Title - Menu").gameObject,
                        transform.FindChild("Button - Menu").gameObject);
                }
            }
            else
            {
                MessageWindows_Update();
            }
        }

        private void CategorySelection_Start()
        { 
            ChangeCategoryName(-1);
        }

        private void CategorySelection_Update()
        {
            if (VitaButtonInput.LEFTSHOULDER_MOVEMENTCURSOR())
            {
                ChangeCategoryName(-1);
            }
            else if (VitaButtonInput.RIGHTSHOULDER_MOVEMENTCURSOR())
            {
                ChangeCategoryName(1);
            }
        }

        private void ChangeCategoryName(int inc)
        {
            SelectedCategoryIndex += inc;

            // Indexes the keys by position, which relies on Keys keeping one order between calls.
            var keyName = BasicData.Keys.ToArray()[SelectedCategoryIndex];
            // Local that shadows the bkl field. It is null when every entry in the group is
            // unknown, which shows UnknownText as the category name.
            var bkl = BasicData[keyName].FirstOrDefault(v => v.Category != UnknownText);

            if (keyName != "All")
            {
                categoryName.SetText(bkl == null ? UnknownText : bkl.Category);
            }
            else
            {
                categoryName.SetText("All");
            }

            // リストの更新
            LManager.RemoveAllItems();
            // Rebuilds the list from the group's names, with unknown entries appearing as
            // UnknownText.
            LManager.Create(BasicData[ keyName ]
                .Select(d => d.ListName)
                .ToArray());
            LManager.SetFirstSelection();

            // A known first entry is previewed in full (text, scroll bar, image) even though the
            // window is hidden. An unknown one only gets SetImage, which hides the image.
            if (LManager.GetSelectedContentText.ToString() != UnknownText)
            {
                MessageWindows_Start();
            }
            else
            {
                SetImage();
            }
        }

        private void SetImage()
        {
            // The image is hidden for placeholder or empty file names, for categories other than
            // Item and Person, and for unknown entries, whose category reads as UnknownText.
            if ((GetSelectedFileImage == string.Empty || GetSelectedFileImage == "basicknowledge_icon_none") ||
                ((GetSelectedCategory != "Item" && GetSelectedCategory != "Person") || LManager.GetSelectedContentText.ToString() == UnknownText))
            {
                image.renderer.enabled = false;
            }
            else if (GetSelectedCategory == "Item")
            {
                image.renderer.enabled = true;
                // すでにデータベースのスプライト情報が設定されていたら、スプライトコレクションだけを変更する
                if (image.UsesSpriteCollection(basicKnowledgeCollection))
                {
                    // Item sprites live in itemCollection. If the other collection is loaded, the
                    // collection is switched along with the sprite name.
                    image.SetSprite(itemCollection, GetSelectedFileImage);
                }
                else
                {
                    // Already on itemCollection, or on neither collection, so only the sprite name
                    // is set within the current collection.
                    image.SetSprite(GetSelectedFileImage);
                }
            }
            else if (GetSelectedCategory == "Person")
            {
                image.renderer.enabled = true;
                // すでにデータベースのスプライト情報が設定されていたら、スプライトコレクションだけを変更する
                if (image.UsesSpriteCollection(itemCollection))
                {
                    // Mirror of the Item case: Person sprites live in basicKnowledgeCollection.
                    image.SetSprite(basicKnowledgeCollection, GetSelectedFileImage);
                }
                else
                {
                    image.SetSprite(GetSelectedFileImage);
                }
            }
        }

        private void List_Update()
        {
            if (VitaButtonInput.DOWN_MOVEMENTCURSOR())
            {
                LManager.NextSelection();

                // Moving onto a known entry refreshes the preview. On an unknown one, only the
                // image is hidden and the message text is left as it was.
                if (LManager.GetSelectedContentText.ToString() != UnknownText)
                {
                    MessageWindows_Start();
                }
                else
                {
                    image.renderer.enabled = false;
                }
            }
            else if (VitaButtonInput.UP_MOVEMENTCURSOR())
            {
                LManager.PreviousSelection();

                if (LManager.GetSelectedContentText.ToString() != UnknownText)
                {
                    MessageWindows_Start();
                }
                else
                {
                    image.renderer.enabled = false;
                }
            }
        }

        private void MessageWindows_Start()
        {
            // Each newly shown entry starts on its first description page.
            selectedDescriptionIndex = 0;

            // Matches by the selected item's rendered text. First throws when no entry has that
            // name.
            bkl = GetAllBasicData.First(b => b.ListName == LManager.GetSelectedItemList.TK2DTextMesh().text);

            // テキストを設定
            termTextInMessageWindows.SetText(LManager.GetSelectedItemList.TK2DTextMesh().text);

            // 説明文を優先して設定する
            if (termTextInMessageWindows.text != UnknownText || GetNotEmptyDescriptionCount > 1)
            {
                // The scroll thumb height is 1/count. For example, 3 descriptions give 100/3 =
                // 33.3, so the scale is 0.333. With 2 descriptions the scale is 0.5.
                var scrollSize = 100f / GetNotEmptyDescriptionCount;
                incScrollPosition = scrollSize / 100;

                scrollInMessageWindows.LocalScaleY(incScrollPosition);

                // スクロールの位置を初期化
                scrollInMessageWindows.LocalPositionY(0);

                // テキストを設定
                messageText.SetText(bkl.Description[0]);
            }
            else
            {
                // Unknown entries get a full-height thumb and no text.
                scrollInMessageWindows.LocalScaleY(1);
                scrollInMessageWindows.LocalPositionY(0);

                // テキストを設定
                if (termTextInMessageWindows.text == UnknownText)
                {
                    messageText.SetText(string.Empty);
                }
            }

            // Called last so the image reflects the entry just loaded.
            SetImage();
        }

        private void MessageWindows_Update()
        {
            if (VitaButtonInput.CROSS_DOWN())
            {
                // Selection stays disabled until the menu has slid fully back in.
                LManager.DisableSelection();
                messageWindows.GetComponent<MoveUI>().SlideOut(() =>
                {
                    // ウィンドウを非表示
                    messageWindows.SetActive(false);

                    MoveUI.SlideIn(() =>
                    {
                        // ここでスライドさせていたものを元に戻すとボタンが押された
                        // と同義になってしまう。
                        // フレームをまたいで処理をしないようにしないと効かないので注意。
                        LManager.ResumeSelection();
                        // Shows the selected item again after closing the window.
                        LManager.GetSelectedItemList.renderer.enabled = true;
                    },
                        transform.FindChild("Title - Menu").gameObject,
                        transform.FindChild("Button - Menu").gameObject);
                });
            }
            else if (VitaButtonInput.UP_DOWN(selectedDescriptionIndex > 0))
            {
                if (termTextInMessageWindows.text != UnknownText)
                {
                    // The lambda is evaluated inside the action and returns -1 only when an
                    // earlier page exists, so index 0 never goes negative.
                    UpDownMessageWindowsAction(() => selectedDescriptionIndex > 0 ? -1 : 0);
                }
            }
            else if (VitaButtonInput.DOWN_DOWN(selectedDescriptionIndex < GetNotEmptyDescriptionCount - 1))
            {
                if (termTextInMessageWindows.text != UnknownText)
                {
                    // Returns +1 only while a later non-empty page exists, keeping the index
                    // within the count.
                    UpDownMessageWindowsAction(() => selectedDescriptionIndex < GetNotEmptyDescriptionCount - 1 ? 1 : 0);
                }
            }
            else if (VitaButtonInput.LEFTSHOULDER_MOVEMENTCURSOR())
            {
                // Steps at least once, then keeps moving past UnknownText entries. The window
                // opens only from a known entry, so the list holds at least one known name.
                do
                {
                    LManager.PreviousSelection();
                }
                while (LManager.GetSelectedItemList.TK2DTextMesh().text == UnknownText);
                // Reloads the window for the new entry, which resets the page to 0.
                MessageWindows_Start();
            }
            else if (VitaButtonInput.RIGHTSHOULDER_MOVEMENTCURSOR())
            {
                do
                {
                    LManager.NextSelection();
                }
                while (LManager.GetSelectedItemList.TK2DTextMesh().text == UnknownText);
                MessageWindows_Start();
            }
        }

        private void UpDownMessageWindowsAction(Func<int> predicate)
        {
            var inc = predicate();

            // A step of 0 leaves the text and scroll untouched. The thumb moves 27 units per step
            // for 3 pages (0, -27, -54) and 40 for 2 pages (0, -40). Other counts do not move it.
            if (inc != 0)
            {
                selectedDescriptionIndex += inc;

                // 説明を設定
                messageText.SetText(bkl.Description[selectedDescriptionIndex]);

                // 3件数で処理する
                if (GetNotEmptyDescriptionCount == 3)
                {
                    // スクロール
                    scrollInMessageWindows.LocalPositionY(scrollInMessageWindows.localPosition.y - 27 * inc);
                }
                // 2件数で処理する
                else if (GetNotEmptyDescriptionCount == 2)
                {
                    // スクロール
                    scrollInMessageWindows.LocalPositionY(scrollInMessageWindows.localPosition.y - 40 * inc);
                }
            }
        }

        // --------------------
        // ◆使用データ構造

        private class BasicKnowledgeData
        {
            /// <summary>
            /// Used to sort entries and to index basic_knowledge_flags.
            /// </summary>
            [LuaDataKey(key = "id")]
            public Int32 ID { get; set; }

            private string _category;

            [LuaDataKey(key = "category")]
            public String Category
            {
                get
                {
                    // Unknown entries hide their category behind UnknownText, so SetImage treats
                    // them as neither Item nor Person.
                    return IsUnknown ? BonusMenuBase.UnknownText : _category;
                }
                set
                {
                    _category = value;
                }
            }

            private string _listName;

            [LuaDataKey(key = "list_name")]
            public String ListName
            {
                get
                {
                    // Every unknown entry shares the name UnknownText, which is what the list
                    // shows and what the menu compares against.
                    return IsUnknown ? BonusMenuBase.UnknownText : _listName;
                }
                set
                {
                    _listName = value;
                }
            }

            private string _fileName;

            [LuaDataKey(key = "file_name")]
            public String FileName
            {
                get
                {
                    // Overwrites the stored value with the placeholder. Once set, it stays the
                    // placeholder even if IsUnknown later becomes false.
                    if (_fileName == string.Empty || IsUnknown) _fileName = "basicknowledge_icon_none";
                    return _fileName;
                }
                set
                {
                    _fileName = value;
                }
            }

            [LuaDataKey(key = "desc1")]
            public String Desc1 { get; set; }

            [LuaDataKey(key = "desc2")]
            public String Desc2 { get; set; }

            [LuaDataKey(key = "desc3")]
            public String Desc3 { get; set; }

            private string[] _description;

            public String[] Description
            {
                get
                {
                    // Built once from Desc1 to Desc3 on first access, so later changes to those
                    // properties are not reflected.
                    return _description ?? (_description = new string[]{ Desc1, Desc2, Desc3 });
                }
                set
                {
                    _description = value;
                }
            }

            /// <summary>
            /// Set from SystemData when the data first loads, as the inverse of the entry's unlock
            /// flag.
            /// </summary>
            public bool IsUnknown { get; set; }
        }
    }
}
