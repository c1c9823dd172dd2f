/*
 * Runs the main bonus menu: a wrapping vertical list of sprites whose "_on"/"_off" name suffix
 * marks the highlight, with a description line from a Lua string table. Circle instantiates the
 * matching menuObjs prefab and destroys this object, and cross loads the title level. The selected
 * index is static, so it survives this object being destroyed and rebuilt. menus, menuObjs and
 * MenuInfo are indexed with the same value and must line up.
 */
using System;
using ForUniLua;
using UnityEngine;

namespace Scene.BonusMenu
{
	public class BonusController : BonusMenuBase
    {	
		public GameObject[] menuObjs = null;
		public tk2dSprite[] menus = null;
		public tk2dTextMesh basicKnowledgeText = null;

		/// <summary>
		/// Static so that returning from a submenu highlights the entry that was opened.
		/// </summary>
		static int _selectedIndex = 0;
		string[] _menuInfo = null;
		
		string[] MenuInfo
		{
			get
			{
				if (_menuInfo == null)
				{
                    // Lua tables are 1-based, so entry i + 1 fills slot i; the menu count comes
                    // from this table's length.
                    using (Table table = HauntedLua.Instance().GetTable("Database.StringTable.bonus"))
                    {
                        int length = table.GetLength();
                        _menuInfo = new string[length];

                        for (int i = 0; i < length; i++)
                        {
                            _menuInfo[i] = table.GetString(i + 1);
                        }
                    }
				}
				return _menuInfo;
			}
		}

		int SelectedIndex
		{
			set
			{
				// Wraps one step past either end: with 4 entries, -1 becomes 3 and 4 becomes 0.
				_selectedIndex = value == -1 ? MenuInfo.Length - 1 : (value == MenuInfo.Length ? 0 : value);
			}
			get
			{
				return _selectedIndex;
			}
		}

		void Start ()
        {
            ExtensionManager.SetText(basicKnowledgeText, string.Empty);
            MoveUI.SlideIn(() =>
            {
                // The highlight and description are applied only after the slide-in ends.
                menus[SelectedIndex].SetSprite(menus[SelectedIndex].GetCurrentSpriteDef().name.Replace("_off", "_on"));
                ExtensionManager.SetText(basicKnowledgeText, MenuInfo[SelectedIndex]);
            });

            // Starts the default BGM only if nothing is playing, so music carries over from
            // screens that left it running.
            if (!BonusAudioManager.Instance.IsPlayingBGM)
            {
                BonusAudioManager.Instance.PlayDefaultBGM();
            }
        }
		
		void Update ()
        {
			if (VitaButtonInput.DOWN_MOVEMENTCURSOR())
            {
				UpDownAction(1);
			}
            else if (VitaButtonInput.UP_MOVEMENTCURSOR())
            {
				UpDownAction(-1);
			}
            else if (VitaButtonInput.CIRCLE_DOWN())
            {
				menus[SelectedIndex].SetSprite(menus[SelectedIndex].GetCurrentSpriteDef().name.Replace("_on", "_off"));
                ExtensionManager.SetText(basicKnowledgeText, string.Empty);

                MoveUI.SlideOut(() =>
                {
					Instantiate(menuObjs[SelectedIndex]);
					Destroy(gameObject);
				}, false);
			}
            else if (VitaButtonInput.CROSS_DOWN())
            {
				menus[SelectedIndex].SetSprite(menus[SelectedIndex].GetCurrentSpriteDef().name.Replace("_on", "_off"));
                ExtensionManager.SetText(basicKnowledgeText, string.Empty);

                MoveUI.SlideOut(() =>
                {
                    Common.Instance().LoadLevel("title");
                }, false);
			}
		}

		/// <summary>
		/// Turns off the old highlight before the index changes, then lights the new entry and
		/// shows its description.
		/// </summary>
		void UpDownAction(int inc)
        {
			menus[SelectedIndex].SetSprite(menus[SelectedIndex].GetCurrentSpriteDef().name.Replace("_on", "_off"));
			
			SelectedIndex += inc;
			menus[SelectedIndex].SetSprite(menus[SelectedIndex].GetCurrentSpriteDef().name.Replace("_off", "_on"));
			ExtensionManager.SetText(basicKnowledgeText, MenuInfo[SelectedIndex]);
		}
	}
}
