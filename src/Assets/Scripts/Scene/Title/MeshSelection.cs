/*
 * Keeps a grid of sprite-based menu items that the player moves between through directional links.
 * Each SelectionParam names its neighbours by id in four arrays. The Select* methods walk the
 * current item's links in order, jump to the first linked item whose renderer is enabled, and swap
 * the sprite between the on and off icon names. Start first rejects duplicate ids and then
 * reorders selection_items by ascending Id. From then on, SelectedIndex and the indexer refer to
 * positions in that sorted array, not to ids.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Scene.Title
{
    /// <summary>
    /// Orders items by ascending Id; the class passes itself as the comparer to Array.BinarySearch,
    /// which depends on the ascending order that Sort produces.
    /// </summary>
    public class MeshSelection : MonoBehaviour, IComparer<MeshSelection.SelectionParam>
    {
        /// <summary>
        /// Picks which link array the SelectionParam indexers return; Max matches no case and so
        /// falls through to the bottom links.
        /// </summary>
        public enum LinkDirection
        {
            Left = 0,
            Right = 1,
            Top = 2,
            Bottom = 3,
            Max = 4,
        }

        /// <summary>
        /// One menu entry: its id, the sprite it drives, the neighbour ids for each direction, and
        /// the sprite names for its highlighted and plain states. The link arrays default to empty,
        /// so a direction with no links loops zero times.
        /// </summary>
        [System.Serializable]
        public class SelectionParam
        {
            public int id;
            public tk2dSprite sprite;
            public int[] left_link_id = new int[0];
            public int[] right_links_id = new int[0];
            public int[] top_links_id = new int[0];
            public int[] bottom_links_id = new int[0];
            public string icon_on;
            public string icon_off;
            private bool selected;

            /// <summary>
            /// Returns the whole link array for a direction, which lets the Select* loops read its
            /// Length.
            /// </summary>
            public int[] this[LinkDirection direction]
            {
                get
                {
                    switch (direction)
                    {
                    case LinkDirection.Left:
                        return left_link_id;
                    case LinkDirection.Right:
                        return right_links_id;
                    case LinkDirection.Top:
                        return top_links_id;
                    default:
                        return bottom_links_id;
                    }
                }
            }

            /// <summary>
            /// Returns one linked id; an index past the end of the array throws like a normal array
            /// access.
            /// </summary>
            public int this[LinkDirection direction, int index]
            {
                get
                {
                    switch (direction)
                    {
                    case LinkDirection.Left:
                        return left_link_id[index];
                    case LinkDirection.Right:
                        return right_links_id[index];
                    case LinkDirection.Top:
                        return top_links_id[index];
                    default:
                        return bottom_links_id[index];
                    }
                }
            }

            public int Id
            {
                get
                {
                    return id;
                }
            }

            /// <summary>
            /// Setting the flag also switches the sprite by name to icon_on or icon_off, so the
            /// picture follows the last value assigned.
            /// </summary>
            public bool Selected
            {
                get
                {
                    return selected;
                }
                set
                {
                    selected = value;
					sprite.spriteId = sprite.GetSpriteIdByName(selected ? icon_on : icon_off);
                }
            }

            /// <summary>
            /// An item counts as active while its renderer is enabled; navigation skips hidden
            /// items and SelectedIndex leaves them untouched.
            /// </summary>
            public bool Active
            {
                get
                {
                    return sprite.renderer.enabled;
                }
                set
                {
                    sprite.renderer.enabled = value;
                }
            }
        }

        public SelectionParam[] selection_items;

        /// <summary>
        /// Position in selection_items of the highlighted entry; -1 means nothing is highlighted
        /// and makes every Select* method return false.
        /// </summary>
        private int selected_index;

        public MeshSelection.SelectionParam this[int index]
        {
            get
            {
                return selection_items[index];
            }
        }

        public int Compare(MeshSelection.SelectionParam x, MeshSelection.SelectionParam y)
        {
            return (x.Id > y.Id) ? 1 : ((x.Id < y.Id) ? (-1) : 0);
        }

        /// <summary>
        /// The setter highlights only the entry at value and turns off every other active entry.
        /// Assigning -1, or the index of a hidden entry, leaves no active entry highlighted, yet
        /// the value is stored as given.
        /// </summary>
        public int SelectedIndex
        {
            get
            {
                return selected_index;
            }
            set
            {
                int index = selection_items.Length - 1;
                for (; 0 <= index; --index)
                {
                    if (selection_items[index].Active)
                    {
                        selection_items[index].Selected = index == value ? true : false;
                    }
                }

                selected_index = value;
            }
        }

        /// <summary>
        /// Moves the highlight to the first active item among the top links, trying the link ids in
        /// array order. Returns true only when the highlight moved, which callers use to decide
        /// whether to play the cursor sound. Example: top links {5, 2} with item 5 hidden moves the
        /// highlight to item 2.
        /// </summary>
        public bool SelectUp()
        {
            if (0 <= selected_index)
            {
                SelectionParam selected = selection_items[selected_index];
                for (int index = 0; index < selected[LinkDirection.Top].Length; ++index)
                {
                    int new_index = Search(selected[LinkDirection.Top, index]);
                    if (selection_items[new_index].Active)
                    {
                        selected.Selected = false;
                        selection_items[new_index].Selected = true;
                        selected_index = new_index;
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Same walk as SelectUp, over the bottom links.
        /// </summary>
        public bool SelectDown()
        {
            if (0 <= selected_index)
            {
                SelectionParam selected = selection_items[selected_index];
                for (int index = 0; index < selected[LinkDirection.Bottom].Length; ++index)
                {
                    int new_index = Search(selected[LinkDirection.Bottom, index]);
                    if (selection_items[new_index].Active)
                    {
                        selected.Selected = false;
                        selection_items[new_index].Selected = true;
                        selected_index = new_index;
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Same walk as SelectUp, over the left links.
        /// </summary>
        public bool SelectLeft()
        {
            if (0 <= selected_index)
            {
                SelectionParam selected = selection_items[selected_index];
                for (int index = 0; index < selected[LinkDirection.Left].Length; ++index)
                {
                    int new_index = Search(selected[LinkDirection.Left, index]);
                    if (selection_items[new_index].Active)
                    {
                        selected.Selected = false;
                        selection_items[new_index].Selected = true;
                        selected_index = new_index;
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Same walk as SelectUp, over the right links.
        /// </summary>
        public bool SelectRight()
        {
            if (0 <= selected_index)
            {
                SelectionParam selected = selection_items[selected_index];
                for (int index = 0; index < selected[LinkDirection.Right].Length; ++index)
                {
                    int new_index = Search(selected[LinkDirection.Right, index]);
                    if (selection_items[new_index].Active)
                    {
                        selected.Selected = false;
                        selection_items[new_index].Selected = true;
                        selected_index = new_index;
                        return true;
                    }
                }
            }
            return false;
        }

        public int Count
        {
            get
            {
                return selection_items.Length;
            }
        }

        /// <summary>
        /// Turns the current entry's highlight on or off without changing selected_index;
        /// PageSwitcher reaches it by message name when a page is hidden or finishes appearing.
        /// </summary>
        public void DisplaySelection(bool display)
        {
            selection_items[selected_index].Selected = display;
        }
		
		private int Search(SelectionParam param)
		{
			return System.Array.BinarySearch(selection_items, param, this);
		}
		
		/// <summary>
		/// Scans from the end, comparing the raw id field, and returns -1 when no item has that id.
		/// </summary>
		private int Search(int id)
		{
			for(int i = selection_items.Length - 1; 0 <= i; --i)
			{
				if(selection_items[i].id == id)
				{
					return i;
				}
			}
			
			return -1;
		}
		
		/// <summary>
		/// For each position i from the end, compares it with every earlier slot and swaps in any
		/// smaller id, so slot i ends up holding the largest id among 0..i. Example: ids [3, 1, 2]
		/// become [2, 1, 3] after i = 2, then [1, 2, 3] after i = 1.
		/// </summary>
		private void Sort()
		{
			for(int i = selection_items.Length - 1; 1 <= i; --i)
			{
				for(int j = i - 1; j >= 0; --j)
				{
					if(selection_items[i].Id < selection_items[j].Id)
					{
						// Swap.
						SelectionParam o = selection_items[i];
						selection_items[i] = selection_items[j];
						selection_items[j] = o;
					}
				}
			}
		}
		
		/// <summary>
		/// Counts the matches for every item against the whole array. The count includes the item
		/// itself, so a count above one means a duplicate id, and an exception is thrown.
		/// </summary>
		private void VerfiyUniqueItem()
		{
			for(int i = selection_items.Length - 1; 0 <= i; --i)
			{
				int counter = 0;
				for(int j = selection_items.Length - 1; 0 <= j; --j)
				{
					if(selection_items[i].Id == selection_items[j].Id)
					{
						++counter;
					}
				}
				if(1 < counter)
				{
					throw new System.Exception("Duplicated selection item ID!");
				}
			}
		}

        /// <summary>
        /// Validation runs before sorting, so a duplicate id stops initialisation before the array
        /// is reordered.
        /// </summary>
        private void Start()
        {
			VerfiyUniqueItem();
			Sort();
        }
    }
}
