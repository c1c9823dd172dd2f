/*
 * Hides enemy below its parent at Start. CallScript then starts a Lua restrict-move routine for
 * the player and ticks it each frame until the player's binding_move clears.
 */
using UnityEngine;
using TaldaDor.MkGo.Lua;
using Adventure;

namespace Scene.Map
{
	public class MapObjectScriptRestrictMove : MapObjectScriptBase
	{
		[SerializeField]
		private MapNpc enemy;
		[SerializeField]
		private int liberation_count_ = 0;
		[SerializeField]
		private UnityEngine.Vector3 hide_local_position_ =
			new UnityEngine.Vector3(0,-10.0f,0);
		
		MkLua lua_;
		MapCharacter target_;
		
		public sealed override void CallScript(AdventureSystem adventrue_system)
		{
			this.target_     = MapSystem.Instance().player_character;

			lua_.CallLuaFunction(
				"InitRestrictMove",
				this.name,
				this.target_.name,
				this.liberation_count_);
		}

		void Awake()
		{
		    this.lua_ = HauntedLua.Instance().lua;
		}

		void Start()
		{  
			enemy.transform.localPosition = hide_local_position_;
			enemy.SetVisible(false);
		}

		void Update()
		{
			if (this.target_ != null)
			{
				this.lua_.CallLuaFunction(
					"UpdateRestrictMove",
					UnityEngine.Time.deltaTime);
				
				// binding_move is checked after the update call, so the frame in which binding
				// ends still gets one UpdateRestrictMove.
				if (!this.target_.binding_move)
				{
					this.target_ = null;
				}
			}
		}
	}
}
