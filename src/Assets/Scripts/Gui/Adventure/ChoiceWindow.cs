/*
 * Lays out a vertical list of choice rows from strings supplied by Lua or C#. SetChoice_Lua is the
 * Lua entry point. It expects a method-style call whose first argument is a table with a "this"
 * field holding the window, reads the remaining arguments as strings and passes them to SetChoice.
 * SetChoice centres the visible rows around y = 0, spaced by item_offset_, and hides the unused
 * rows. The remaining methods forward visibility and alpha to the window sprite or to a row by
 * index.
 */
using TaldaDor.MkGo.Lua;
using UniLua;
using UnityEngine;

namespace Adventure
{
    public class ChoiceWindow : MonoBehaviour
    {
        [SerializeField]
        tk2dSprite window_;
        [SerializeField]
        float item_offset_ = 40.0f;
        [SerializeField]
        ChoiceWindowItem[] items_ = new ChoiceWindowItem[0];

        void OnDestroy()
        {
            window_ = null;
            items_ = null;
        }

        #region LUAからの呼び出し

        //
        // LUAから選択肢の表示内容を変更
        //
        // params:
        //   0 = ウィンドウ
        //   1〜 = 選択肢
        //
        [MkLuaDynamicBind]
        public static int SetChoice_Lua(ILuaState lua)
        {
            // A table in slot 1 is how a colon-style Lua call arrives. Anything else is reported
            // as a Lua error.
            if (!lua.IsTable(1))
            {
                return lua.L_Error("SetChoice is function not static.");
            }
            lua.GetField(1, "this");
            ChoiceWindow p = lua.ToObject(-1) as ChoiceWindow;
            lua.Pop(1);

            // Slot 1 is the table, so the choices occupy slots 2 onward. With a stack top of 4
            // there are 3 choices, read from slots 2, 3 and 4.
            int arg_count = lua.GetTop();
            int arg_count_by_lua = arg_count - 1;
            object[] args = new object[arg_count_by_lua];
            for(int i = 0; i < arg_count_by_lua; i++)
            {
                args[i] = lua.ToString(2 + i);
            }
            // The stack is emptied and 0 is returned, so Lua receives no results.
            lua.SetTop(0);

            p.SetChoice(args);
            return 0;
        }

        #endregion

        public void SetChoice(params object[] args)
        {
            // Choices beyond the number of configured rows are dropped.
            int args_count = args.GetLength(0);
            int items_count = items_.GetLength(0);
            if (args_count > items_count)
            {
                args_count = items_count;
            }

            UnityEngine.Vector3 offset_pos = UnityEngine.Vector3.zero;
            // Starts half the total spread above centre. With 3 choices and an offset of 40, the
            // rows sit at y = 40, 0 and -40.
            offset_pos.y = (item_offset_ * (args_count - 1)) / 2.0f;
            for (int i = 0; i < args_count; i++)
            {
                items_[i].SetIconActive(false);

                // Arguments that are not strings become empty text rather than failing.
                string text = args[i] as string;
                if (text == null)
                {
                    text = string.Empty;
                }
                items_[i].SetText(text);
                items_[i].SetAlpha(1.0f);
                items_[i].transform.localPosition = offset_pos;
                items_[i].gameObject.SetActive(true);

                offset_pos.y += -item_offset_;
            }

            // Rows past the shown count are hidden, so a shorter list replaces a longer one
            // cleanly.
            for (int i = args_count; i < items_count; i++)
            {
                items_[i].gameObject.SetActive(false);
            }
        }

        #region LUAからの呼び出し

        //
        // ウィンドウの表示、非表示
        //
        public void SetActive(bool active)
        {
            gameObject.SetActive(active);
        }

		//
		// ウィンドウの不透明度変更
		//
		public void SetAlpha(float alpha)
		{
			Color color = window_.color;
			color.a = alpha;
			window_.color = color;
		}

		//
		// 選択肢の不透明度変更
		//
		public void SetItemAlpha(int index, float alpha)
		{
			// Index 0 is the top row as laid out by SetChoice.
			items_[index].SetAlpha(alpha);
		}

        //
        // 選択肢のアイコンの表示、非表示
        //
        public void SetItemIconActive(int index, bool active)
        {
            items_[index].SetIconActive(active);
        }

        #endregion
    }
}
