/*
 * One choice row: an icon switched between an off sprite and an on sprite, a text mesh, and an
 * alpha shared by both. Start resolves the two sprite names to IDs once, so SetIconActive only
 * assigns an integer afterward; until Start runs, both cached IDs are 0.
 */
using UnityEngine;

namespace Adventure
{
    public class ChoiceWindowItem : MonoBehaviour
    {
        [SerializeField]
        tk2dSprite icon_;
        [SerializeField]
        string icon_off_name_;
        [SerializeField]
        string icon_on_name_;
        int icon_off_id_;
        int icon_on_id_;
        [SerializeField]
        tk2dTextMesh text_;

        void Start()
        {
            // 可能な範囲で処理を先に済ませておく。
            icon_off_id_ = icon_.GetSpriteIdByName(icon_off_name_);
            icon_on_id_ = icon_.GetSpriteIdByName(icon_on_name_);
            SetIconActive(false);
        }
        void OnDestroy()
        {
            icon_ = null;
            text_ = null;
        }

        public void SetIconActive(bool active)
        {
            // SetSprit()だと高負荷だったので、Startで読んでおいたIDを使うようにした！
            icon_.spriteId = (active == true) ? icon_on_id_ : icon_off_id_;
        }

        public void SetText(string text)
        {
            text_.text = text;
            // tk2d text meshes rebuild their geometry on Commit, so the new text appears only
            // after this call.
            text_.Commit();
        }

		public void SetAlpha(float alpha)
		{
			// Only the alpha channel changes; the icon and text keep their own RGB colours.
			Color icon_color = icon_.color;
			icon_color.a = alpha;
			icon_.color = icon_color;
			
			Color text_color = text_.color;
			text_color.a = alpha;
			text_.color = text_color;
		}
    }
}
