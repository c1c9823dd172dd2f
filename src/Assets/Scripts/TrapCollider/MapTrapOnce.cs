/*
 * Restores one-shot map gimmicks to their used state. On the first Update it looks up the
 * adventure flag named after the object and, if it is set, hides the object, sets a hole's switch
 * parameter, or applies the shelf's used pose. A flag is found by matching the name in the Lua
 * table Adventure.chapter_flag_define_, then reading the bool at the same position in
 * game_data.adventure_flags.
 */
using System;
using UnityEngine;
using TaldaDor.MkGo.Lua;
using ForUniLua;
using Scene.Map;

public class MapTrapOnce : MonoBehaviour
{
	public enum TrapTypes
	{
		OnceGimmick = 1, // local移動のみの一回行うギミック
		Hole = 2,        // 落とし穴
		Shelf = 3,		 // 棚を手前に引きだす
	}

	[SerializeField]
	private TrapTypes trap_type_ = TrapTypes.OnceGimmick;
	
	private Boolean checked_ = false;
	
	// Use this for initialization
	void Start()
	{
	}
	
	// Update is called once per frame
	public void Update()
	{
		if(this.checked_)
		{
			return;	
		}
		
		// checked_ is set before the work, so the check runs only once, even when the flag is
		// unset or missing.
		this.checked_ = true;

		// 使用済みであれば処理
		if(CheckUsedFlag(this.name))
		{
			// 使用時の処理
			switch(trap_type_)
			{
				case TrapTypes.OnceGimmick:
					gameObject.SetActive(false);
					break;
				case TrapTypes.Hole:
					SetUsedHole();
					break;
				case TrapTypes.Shelf:
					SetUsedShelf();
					break;
				default:
					Debug.LogError("used illegal type id");
					break;
			}
		}
	}
	
	/// <summary>
	/// 使用済みかをチェック
	/// true: 使用済み, false: 未使用のgimmick
	/// </summary>
	bool CheckUsedFlag(string i_flag_name)
	{
		var used = false;

		var flags = Common.Instance().game_data.adventure_flags;

		// Refer Lua Table
		HauntedLua haunted_lua = HauntedLua.Instance();
		var table = haunted_lua.GetTable("Adventure.chapter_flag_define_");
		if (table == null) 
		{
			//Error
			Debug.LogWarning("Adventure.chapter_flag_define_ is not founc.");
			return false;
		}

		// TableSerch
		bool is_found = false;
		for (int i = 0; i < table.GetLength(); i++) 
		{
			// Lua tables are 1-based while adventure_flags is 0-based, so a name at Lua index 3
			// reads flags[2].
			var s = table.GetString(1+i);
			if (s == i_flag_name)
			{
				// Set Scope
				is_found = true;
				used = flags[i];
				break;
			}
		}
		table.Dispose();

		if (is_found == false) 
		{
			Debug.LogWarning("Adventure flag is not found. ["+this.gameObject.name+"]");
		}

		return used;
	}
	
	/// <summary>
	/// type1: 図書室後ろ
	/// type2: metaultler落とし穴
	/// </summary>
	void SetUsedHole()
	{
		MapSwitchAnimation c = null;
		c = MapSwitchAnimation.GetOrAddComponent(this.gameObject);

		if (c == null)
		{
			Debug.Log("GetSwitchAnimation(string) error:\"" + this.name + "\" doesn't have Animator.");
		}
		else
		{
			// Only the Animator parameter is set and no state is jumped to, so the Animator's own
			// transitions decide the pose.
			c.SetSwitchFlag(true);
		}
	}
	
	/// <summary>
	/// type3: 図書室宙づり本棚
	/// </summary>
	void SetUsedShelf()
	{
		// A second flag, "<name>_hit", decides whether the shelf collision and animation are
		// moved; the wire is hidden in either case.
		bool hit = this.CheckUsedFlag(this.name + "_hit");
		if (hit)
		{
			MapSwitchAnimation c = null;
			c = MapSwitchAnimation.GetOrAddComponent(this.gameObject);
			// Requires the child path offset/shelf/collision to exist under this object.
			this.transform.FindChild("offset")
						  .FindChild("shelf")
						  .FindChild("collision")
						  .localPosition = new Vector3(0.0f, 0.5f, 0.0f);
			if (c == null)
			{
				Debug.Log("GetSwitchAnimation(string) error:\"" + this.name + "\" doesn't have Animator.");
			}
			else
			{
				c.SetSwitchState(true);
			}
		}

		Transform wire = this.transform.FindChild("wire_model");
		wire.gameObject.SetActive(false);
	}
}
