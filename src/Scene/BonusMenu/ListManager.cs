/*
 * Shows a long list of entries through at most five on-screen rows and keeps a scroll bar in step
 * with it. ContentTexts holds every entry, and ItemList holds the row Transforms.
 * MinRange..MaxRange is the window of entry indices that the rows currently show. Two cursors work
 * together: SelectedContentTextIndex points at an entry and SelectedItemListIndex points at a row.
 * Each row's first child is its highlight, and only the selected row's highlight is enabled. Call
 * Create before any selection call, so that the rows, the window and the lazily built ScrollBar
 * all see the full entry count.
 */
using System.Linq;
using System.Collections.Generic;
using UnityEngine;

namespace Scene.BonusMenu
{
	public class ListManager
	{
		/// <summary>
		/// Number of rows the list can show; the windowing and the scroll-bar page logic below
		/// assume this many.
		/// </summary>
		private const int MAX_ITEM_LIST = 5;
		/// <summary>
		/// Vertical gap between stacked rows; each new row sits this far below the previous one.
		/// </summary>
		private const float DISTANCE_EACH_CHILD = 40f;

		private ScrollBar _scrollBarManager;
		private List<object> _contentTexts;
		private int _selectedContentTextIndex;
		private List<Transform> _itemList;
		private int _selectedItemListIndex;
		private int _minRange;
		private int _maxRange;

		protected ListManager() { }
		/// <summary>
		/// Only stores the scene objects; no rows exist until Create or AppendChild runs.
		/// </summary>
		public ListManager(Transform listBox, Transform scrollBar, Transform item)
		{
			ListBox = listBox;
			ScrollBar = scrollBar;
			Item = item;
		}

		public Transform ListBox { get; protected set; }
		public Transform ScrollBar { get; protected set; }
		public Transform Item { get; protected set; }
		/* gameobject of list */
		public List<Transform> ItemList
		{
			get
			{
				if(_itemList == null)
				{
					_itemList = new List<Transform>();
				}
				return _itemList;
			}

			private set
			{
				this._itemList = value;
			}
		} // ItemList

		// กำหนดค่าปัจจุบันของ ItemList
		public int GetItemListCount
		{
			get { return ItemList.Count(); }
		}
		// ดึงค่าตำแหน่งปัจจุบันของ ItemList ที่แท้จริง (not maxrange) // set max = maxitemlist, min = 0.
		public int SelectedItemListIndex
		{
			get
			{
				// The getter also clamps, so readers always get an index inside the current row
				// list, even after rows are removed.
				return Mathf.Clamp(_selectedItemListIndex, 0, GetItemListCount - 1);
			}
			
			private set
			{
				// Setting either cursor marks the list as actively selecting again (see
				// IsSelecting).
				_selectedItemListIndex = Mathf.Clamp(value, 0, GetItemListCount - 1);
				// เช็คการกลับเข้ามา เพราะทำงานต่อ
				LastSelectedContentTextIndex = -1;
			}
		} // SelectedItemListIndex
		// คืนค่า ItemList ปัจจุบัน
		public Transform GetSelectedItemList
		{
			get
			{
				return ItemList[SelectedItemListIndex];
			}
		}

		public Renderer GetRenderSelectedItemChild
		{
			get
			{
				return GetSelectedItemList.GetChild(0).renderer;
			}
		}

		/* Text */
		public List<object> ContentTexts
		{
			get
			{
				if(_contentTexts == null)
				{
					_contentTexts = new List<object>();
				}
				return _contentTexts;
			}

			private set
			{
				_contentTexts = value;
			}
		}

		private int GetContentTextCount
		{
			get
			{
				return ContentTexts.Count();
			}
		}

		public int SelectedContentTextIndex
		{
			get
			{
				return Mathf.Clamp(_selectedContentTextIndex, 0, GetContentTextCount - 1);
			}

			private set
			{
				_selectedContentTextIndex = Mathf.Clamp(value, 0, GetContentTextCount - 1);
				// เช็คการกลับเข้ามา เพราะทำงานต่อ
				LastSelectedContentTextIndex = -1;
			} 
		} // SelectedContentTextIndex
		public object GetSelectedContentText
		{
			get
			{
				return ContentTexts[SelectedContentTextIndex];
			}
		}
		/// <summary>
		/// Holds the entry index saved by DisableSelection, or -1 while selection is active. Until
		/// either index setter runs, the auto-property holds 0, so IsSelecting reads false.
		/// </summary>
		private int LastSelectedContentTextIndex { get; set; }
		public ScrollBar ScrollBarManager
		{
			get
			{
				if(_scrollBarManager == null)
				{
					// Built on first access with the entry count at that moment, which is why
					// Create adds the texts before touching this property.
					_scrollBarManager = new ScrollBar(ScrollBar, GetContentTextCount);
				}
				return _scrollBarManager;
			}

			set
			{
				this._scrollBarManager = value;
			}
		}
		public bool IsSelecting
		{
			get { return LastSelectedContentTextIndex == -1; }
		}

		// set สำหรับ ItemList
		private int MaxRange
		{
			get { return _maxRange; }
			set
			{
				// The last shown entry can be no earlier than the last row and no later than the
				// last entry.
				_maxRange = Mathf.Clamp(value, GetItemListCount - 1, GetContentTextCount - 1);
			}
		}

		private int MinRange
		{
			get
			{
				// The getter re-clamps against the current MaxRange, so a stale value is pulled
				// back after MaxRange moves.
				_minRange = Mathf.Clamp(_minRange, 0, Mathf.Abs(MaxRange - (MAX_ITEM_LIST - 1)));
				
				return _minRange;
			}
			set
			{
				// Limits the first shown entry so a full page of five can still follow it.
				_minRange = Mathf.Clamp(value, 0, Mathf.Abs(GetContentTextCount - MAX_ITEM_LIST));
			}
		}

		/// <summary>
		/// Creates the list box and assigns the content text
		/// </summary>
		/// <param name='contentTexts'>
		/// Content texts.
		/// </param>
		public void Create(object[] contentTexts)
		{
			ContentTexts.AddRange(contentTexts);
			// Builds one row per entry, up to five; with three entries only three rows exist.
			for(int i = 0; i < Mathf.Clamp(GetContentTextCount, 0, MAX_ITEM_LIST); i++)
			{
				Transform item = Object.Instantiate(Item) as Transform;
				item.parent = ListBox;
				// The first row sits at y 0, and each later row is 40 below the previous one, so
				// the fifth lands at -160; z is -1 for every row.
				item.LocalPosition(0f, GetItemListCount == 0 ? 0f : ItemList[GetItemListCount - 1].localPosition.y - DISTANCE_EACH_CHILD, -1f);
				
				ExtensionManager.SetText(item.TK2DTextMesh(), ContentTexts[i]);

				// Rows start with their highlight hidden; SetSelectIndex turns on the selected
				// one.
				item.GetChild(0).renderer.enabled = false;
				ItemList.Add(item);
			}

			// กำหนดค่าเบื้องต้นของตัวควบคุม list                                  
			MaxRange = GetItemListCount - 1;
			// Puts the bar back at its inspector position and scale.
			ScrollBarManager.ResetScrollBar();
		}

		public void SetFirstSelection()
		{
			ScrollBarManager.SetTotalMax(GetContentTextCount);
			// Refreshes the bar size for the current count before jumping to the first entry.
			SetSelectIndex(0);
		}

		public void SetSelectIndex(int index)
		{
			// With no rows there is nothing to highlight, so this also covers an empty list after
			// removals.
			if(GetItemListCount <= 0)
				return;

			// ปิดการมองเห็นรายการที่เลือกอยู่
			if(GetSelectedItemList != null)
			{
				GetRenderSelectedItemChild.enabled = false;
			}

			// ตรวจสอบ index เพื่อขยับ scroll bar
			if(index < MinRange)
			{
				// Example: 8 entries, window 3..7, target 0: the bar moves by -3, the row becomes
				// 0 and the window becomes 0..4.
				ScrollBarManager.MoveScrollBar(index - MinRange);
				SelectedItemListIndex = index;
				MinRange = index;
				MaxRange = MinRange + (MAX_ITEM_LIST - 1);
			}
			else if(index > MaxRange)
			{
				// Example: 8 entries, window 0..4, target 7: the bar moves by 3, the window
				// becomes 3..7, and the row clamps to 4.
				ScrollBarManager.MoveScrollBar(index - MaxRange);
				SelectedItemListIndex = index;
				MaxRange = index;
				MinRange = MaxRange - (MAX_ITEM_LIST - 1);
			}

			// กำหนดตำแหน่ง ItemList ปัจจุบัน
			SelectedItemListIndex += index - SelectedContentTextIndex;
			// กำหนดตำแหน่ง ContentText ปัจจุบัน
			SelectedContentTextIndex = index;

			// แสดงรายการที่กำลังเลือก
			GetRenderSelectedItemChild.enabled = true;

			// update text
			for(int i = 0, j = MinRange;
			    i < GetItemListCount;
			    i++, j++)
			{
				// ฝาก update ด้วยแหละ
				ExtensionManager.SetText(ItemList[i].TK2DTextMesh(), ContentTexts[j]);
			}
		}

		/// <summary>
		/// Disables the selection. (resume selection)
		/// </summary>
		public void DisableSelection()
		{
			// Saving the index makes IsSelecting false until ResumeSelection restores it.
			LastSelectedContentTextIndex = SelectedContentTextIndex;
			GetRenderSelectedItemChild.enabled = false;
		}

		/// <summary>
		/// Resumes the selection. (resume selection (Only Index))
		/// </summary>
		public void ResumeSelection()
		{
			// Going through the setter also sets the saved index back to -1.
			SelectedContentTextIndex = LastSelectedContentTextIndex;
			GetRenderSelectedItemChild.enabled = true;
		}

		/// <summary>
		/// ขึ้นรายการถัดไป
		/// </summary>
		public void NextSelection()
		{
			// On the last entry the selection wraps to the first one instead.
			if(SelectedContentTextIndex != GetContentTextCount - 1)
			{
				SelectedContentTextIndex++;
				

				// ถ้าของ ItemList เต็มแล้วจะเลือกค่าถัดไป
				if(GetItemListCount == MAX_ITEM_LIST &&
				   SelectedItemListIndex == GetItemListCount - 1 &&
				   ScrollBarManager.CanMoveNext)
				{
					// When the highlight is already on the bottom row of a full list, each row
					// takes the text of the row below it, and the bottom row then gets the new
					// entry.
					for(int i = 0; i < GetItemListCount - 1; i++)
					{
						ExtensionManager.SetText(ItemList[i].TK2DTextMesh(), ItemList[i + 1].TK2DTextMesh().text);
					}
					ExtensionManager.SetText(GetSelectedItemList.TK2DTextMesh(), GetSelectedContentText);

					ScrollBarManager.MoveNext();
					MaxRange++;
					MinRange++;
				}
				else
				{
					// Otherwise only the highlight moves down one row and the texts stay put.
					GetRenderSelectedItemChild.enabled = false;
					SelectedItemListIndex++;
					GetRenderSelectedItemChild.enabled = true;
				}
			}
			else
			{
				// SetSelectIndex(0) scrolls the window back to the top.
				SetSelectIndex(0);
			}
		} // NextSelection

		/// <summary>
		/// ลดรายการ
		/// </summary>
		public void PreviousSelection()
		{
			if(SelectedContentTextIndex != 0)
			{
				SelectedContentTextIndex--;


				// ถ้าของ ItemList เต็มแล้วจะเลือกค่าถัดไป
				if(GetItemListCount == MAX_ITEM_LIST &&
				   SelectedItemListIndex == 0 &&
				   ScrollBarManager.CanMovePrevious)
				{
					// This mirrors NextSelection: the texts shift down one row and the top row
					// gets the new entry.
					for(int i = GetItemListCount - 1; i > 0; i--)
					{
						ExtensionManager.SetText(ItemList[i].TK2DTextMesh(), ItemList[i - 1].TK2DTextMesh().text);
					}
					ExtensionManager.SetText(GetSelectedItemList.TK2DTextMesh(), GetSelectedContentText);
					
					ScrollBarManager.MovePrevious();
					MinRange--;
					MaxRange--;
				}
				else
				{
					GetRenderSelectedItemChild.enabled = false;
					SelectedItemListIndex--;

					GetRenderSelectedItemChild.enabled = true;
				}
			}
			else
			{
				// From the first entry the selection wraps to the last entry, and SetSelectIndex
				// scrolls the window to the bottom.
				SetSelectIndex(GetContentTextCount - 1);
			}
		} // PreviousSelection

		/// <summary>
		/// มาเพิ่ม item อยู่บนสุด
		/// </summary>
		/// <param name='newChild'>
		/// New child.
		/// </param>
		public void AppendChild(Transform newChild)
		{
			// New rows are only created while there are fewer than five; after that the entry list
			// just grows.
			if(GetItemListCount < MAX_ITEM_LIST)
			{
				Transform obj = Object.Instantiate(newChild) as Transform;
				obj.GetChild(0).renderer.enabled = false;
				obj.parent = ListBox;
				if(GetItemListCount != 0)
				{
					obj.LocalPosition(0f, ItemList[GetItemListCount - 1].localPosition.y - DISTANCE_EACH_CHILD, -1f);
				}
				else
				{
					obj.LocalPosition(0f, 0f, -1f);
				}
				ItemList.Add(obj);
				MaxRange = GetItemListCount - 1;
			}

			// The new entry goes to the front of the list, and the rows are then rewritten
			// starting from entry 0.
			ContentTexts.Insert(0, newChild.TK2DTextMesh().text);

			for(int i = 0; i < GetItemListCount; i++)
			{
				ExtensionManager.SetText(ItemList[i].TK2DTextMesh(), ContentTexts[i]);
			}
			ScrollBarManager.SetTotalMax(GetContentTextCount);
		}

		/// <summary>
		/// เริ่ม การลบข้อมูล
		/// </summary>
		public virtual void RemoveSelectedItem()
		{
			// ถ้า list จะลบงั้น return;
			if(GetItemListCount <= 0)
				return;

			// When there are more entries than rows, the row count stays the same. Otherwise the
			// bottom row is destroyed, so rows never outnumber entries.
			if(GetItemListCount < GetContentTextCount)
			{
				ContentTexts.RemoveAt(SelectedContentTextIndex);
				for(int i = 0; i < GetItemListCount; i++)
				{
					ExtensionManager.SetText(ItemList[i].TK2DTextMesh(), ContentTexts[i]);
				}
			}
			else
			{
				Object.Destroy(ItemList[GetItemListCount - 1].gameObject);
				ItemList.RemoveAt(GetItemListCount - 1);
				ContentTexts.RemoveAt(SelectedContentTextIndex);
				for(int i = 0; i < GetItemListCount; i++)
				{
					ExtensionManager.SetText(ItemList[i].TK2DTextMesh(), ContentTexts[i]);
				}
			}

			ScrollBarManager.SetTotalMax(GetContentTextCount);
			// After a removal the selection always goes back to the first entry.
			SetFirstSelection();
		}

		/// <summary>
		/// ลบทั้งหมดเลย
		/// </summary>
		public virtual void RemoveAllItems()
		{
			// Destroys the row objects but leaves the cursors and range fields as they were.
			while(GetItemListCount > 0)
			{
				Object.Destroy(ItemList[0].gameObject);
				ItemList.RemoveAt(0);
			}
			ContentTexts.Clear();
			ScrollBarManager.ResetScrollBar();
		}

		/// <summary>
		/// เลื่อน ขึ้น item ที่กำลังเลือก
		/// </summary>
		public virtual void MoveNextSelectedItem()
		{
			if(SelectedContentTextIndex != GetContentTextCount - 1)
			{
				// Reversing two elements swaps the selected entry with the one after it, and the
				// selection then follows the moved entry.
				ContentTexts.Reverse(SelectedContentTextIndex, 2);
				SelectedContentTextIndex++;

				// ถ้าของ ItemList เต็มแล้วจะเลือกค่าถัดไป
				if(GetItemListCount == MAX_ITEM_LIST &&
				   SelectedItemListIndex == GetItemListCount - 1 &&
				   ScrollBarManager.CanMoveNext)
				{
					// The bottom row already shows the moved entry, so only the four rows above it
					// are rewritten, from the entries just before it.
					for(int i = 0, j = SelectedContentTextIndex - (MAX_ITEM_LIST - 1); i < GetItemListCount - 1; i++, j++)
					{
						ExtensionManager.SetText(ItemList[i].TK2DTextMesh(), ContentTexts[j]);
					}
					ScrollBarManager.MoveNext();
					MaxRange++;
					MinRange++;
				}
				else
				{
					GetRenderSelectedItemChild.enabled = false;
					SelectedItemListIndex++;
					GetRenderSelectedItemChild.enabled = true;

					// Because the selected row is never above 4, the clamp gives
					// SelectedContentTextIndex minus SelectedItemListIndex, which is the first
					// entry shown. Example: entry 2 on row 2 starts the rows at entry 0.
					for(int i = 0, j = Mathf.Clamp(SelectedContentTextIndex - (MAX_ITEM_LIST - 1), SelectedContentTextIndex - SelectedItemListIndex, SelectedContentTextIndex); i < GetItemListCount; i++, j++)
					{
						ExtensionManager.SetText(ItemList[i].TK2DTextMesh(),ContentTexts[j]);
					}
				}
			}
			else
			{
				// ไปถึง สุดแล้วจะกลับ 0
				object ct = ContentTexts[GetContentTextCount - 1];
				// At the end, the moved entry is rotated to the front and every other entry shifts
				// down one place.
				for(int i = GetContentTextCount - 1; i > 0; i--)
				{
					ContentTexts[i] = ContentTexts[i - 1];
				}
				ContentTexts[0] = ct;

				// Selecting index 0 keeps the moved entry selected in its new front position.
				SetFirstSelection();
			}

			SetColorMove();
		} // MoveNextSelectedItem

		/// <summary>
		/// ลงรายการที่เลือก
		/// </summary>
		public virtual void MovePreviousSelectedItem()
		{
			if(SelectedContentTextIndex != 0)
			{
				// Swaps the selected entry with the one before it.
				ContentTexts.Reverse(SelectedContentTextIndex - 1, 2);
				SelectedContentTextIndex--;

				// ถ้าของ ItemList เต็มแล้วจะเลือกค่าถัดไป
				if(GetItemListCount == MAX_ITEM_LIST &&
				   SelectedItemListIndex == 0 &&
				   ScrollBarManager.CanMovePrevious)
				{
					// Rewrites all five rows bottom-up, so the top row shows the moved entry and
					// the rows below show the four entries after it.
					for(int i = GetItemListCount - 1, j = SelectedContentTextIndex + (MAX_ITEM_LIST - 1); i >= 0; i--, j--)
					{
						ExtensionManager.SetText(ItemList[i].TK2DTextMesh(), ContentTexts[j]);
					}

					ScrollBarManager.MovePrevious();
					MinRange--;
					MaxRange--;
				}
				else
				{
					GetRenderSelectedItemChild.enabled = false;
					SelectedItemListIndex--;
					GetRenderSelectedItemChild.enabled = true;

					// Same start-of-window calculation as in MoveNextSelectedItem.
					for(int i = 0, j = Mathf.Clamp(SelectedContentTextIndex - (MAX_ITEM_LIST - 1), SelectedContentTextIndex - SelectedItemListIndex, SelectedContentTextIndex); i < GetItemListCount; i++, j++)
					{
						ExtensionManager.SetText(ItemList[i].TK2DTextMesh(),ContentTexts[j]);
					}
				}
			}
			else
			{
				// ไปถึงต้นทางแล้ว จะกลับ max
				object ct = ContentTexts[0];
				// At the start, the first entry is rotated to the end, and SetSelectIndex then
				// selects it there.
				for(int i = 0; i < GetContentTextCount - 1; i++)
				{
					ContentTexts[i] = ContentTexts[i + 1];
				}
				ContentTexts[GetContentTextCount - 1] = ct;

				// Sets the window end to the last row before the jump to the last entry.
				MaxRange = Mathf.Clamp(GetContentTextCount - 1, 0, GetItemListCount - 1);
				SetSelectIndex(GetContentTextCount - 1);
			}
			
			SetColorMove();
		} // MovePreviousSelectedItem

		public void ChangeAlphaSelectedItemToTransparent()
		{
			// Half alpha marks the row being moved; ChangeAlphaSelectedItemToNormal restores full
			// alpha.
			GetSelectedItemList.TK2DTextMesh().color = new Color(1f, 1f, 1f, 0.5f);
		}
		public void ChangeAlphaSelectedItemToNormal()
		{
			GetSelectedItemList.TK2DTextMesh().color = new Color(1f, 1f, 1f, 1f);
		}

		public void SetColorMove()
		{
			// เปลี่ยนสี alpha
			for(int i = 0; i < GetItemListCount; i++)
			{
				// Only the selected row is shown at half alpha; every other row is reset to full
				// alpha.
				if(i == SelectedItemListIndex)
				{
					ItemList[i].TK2DTextMesh().color = new Color(1f, 1f, 1f, 0.5f);
				}
				else
				{
					ItemList[i].TK2DTextMesh().color = new Color(1f, 1f, 1f, 1f);
				}
			}
		}

		public void ChangeAllToNormalAlpha()
		{
			// Full alpha for every row, for example after a move ends.
			foreach(Transform item in ItemList)
			{
				item.TK2DTextMesh().color = new Color(1f, 1f, 1f, 1f);
			}
		}
	}
}
