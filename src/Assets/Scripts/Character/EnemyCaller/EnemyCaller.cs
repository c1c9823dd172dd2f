/*
 * A radius trigger that prepares a hidden enemy at Start, unless the adventure flag named after
 * this object is already set, and reveals that enemy at appear_point_ when the player steps
 * inside. move_straight chooses a trap enemy that keeps the appear point's pose; otherwise a
 * regular enemy is used, which faces the player and switches to its "Chase" script. The enemy is
 * looked up or created under the name "<object name>_called_enemy".
 */
using UnityEngine;
using TaldaDor.MkGo.Lua;
using Scene.Map;

public class EnemyCaller : MapObjectTrigger {
	[SerializeField] int call_enemy_id = 0;
	[SerializeField] bool move_straight = false;
	[SerializeField] Transform appear_point_;
	MapEnemyCharacterBase enemy_base_;

	// Use this for initialization
	protected override void Start () {
		base.Start();
		if (!IsCalled())
		{
			if (move_straight)
			{
				CreateTrapEnemy();
			}
			else
			{
				CreateEnemy();
			}			
		}
	}
	
	/// <summary>
	/// CallEnemy runs as a side effect of this test, so the enemy is repositioned on every check in
	/// which the player is inside and the flag is still unset; the base Check then fires the script
	/// on entry.
	/// </summary>
	protected override bool IsInner(Vector3 position)
	{
		bool result = (base.IsInner(position) && !IsCalled());

		if (result && enemy_base_)
		{
			CallEnemy();
		}

		return result;
	}

	bool IsCalled()
	{
		bool ret = false;

		MkLua lua = HauntedLua.Instance().lua;
		object[] results;
		// Asks the Lua side for the flag keyed by this object's name; if the call fails, the
		// result stays false and the enemy is still prepared.
		MkLua.LuaFuncCallResult cal_result = lua.CallLuaFunction("GetAdvFlag", out results, 1, new object[] { this.name });
		if (cal_result == MkLua.LuaFuncCallResult.OK)
		{
			ret = bool.Parse(results[0].ToString());
		}

		return ret;
	}

	void CallEnemy()
	{
		Vector3 player_position = map_system_.player_character.transform.position;

		if (move_straight)
		{
			enemy_base_.transform.position = appear_point_.transform.position;
			enemy_base_.transform.rotation = appear_point_.transform.rotation;
		}
		else
		{
			enemy_base_.transform.position = appear_point_.transform.position;
			enemy_base_.transform.LookAt(player_position);

			var e = enemy_base_.GetComponent<MapEnemyCharacter>();
			e.ChangeScript("Chase");
		}

		MapEnemyCharacterBase.AdjustPosition(enemy_base_.gameObject, player_position);
	
		enemy_base_.dead = false;
		enemy_base_.SetVisible(true);
	}

	void Setup(MapEnemyCharacterBase enemy)
	{
		if (enemy != null) 
		{
			{
				map_system_.SetEnemyParent(enemy, "trap");
			}
			// Renaming the enemy to the lookup key lets later GetEnemy calls find this instance.
			enemy.name = this.name + "_called_enemy";
			enemy.trap_enemy = true;

			enemy.SetVisible(false);

			Debug.Log("[EnemyCaller] Setup! \"" + enemy.name + "\"");
			this.enemy_base_ = enemy;
		}
	}
	
	void CreateEnemy()
	{		
		MapEnemyCharacterBase enemy = null;

		enemy = MapEnemyCharacter.GetEnemy(this.name + "_called_enemy");
		
		if (enemy == null)
		{
			Vector3 position = Vector3.zero;
			float rotation_y = 0.0f;

			position = this.appear_point_.transform.position;
			// Only the yaw toward the player is kept; for example, a player due +X of the appear
			// point gives 90.
			rotation_y = Quaternion.LookRotation(map_system_.player_character.transform.position - position).eulerAngles.y;
	
			enemy = MapEnemyCharacter.CreateEnemy(position, rotation_y, this.call_enemy_id, this.name);
		}
		this.Setup(enemy);
	}
	void CreateTrapEnemy()
	{
		MapEnemyCharacterBase enemy = null;

		enemy = MapTrapEnemyCharacter.GetEnemy(this.name + "_called_enemy");
		
		if (enemy == null) 
		{
			Vector3 position = Vector3.zero;
			Quaternion rotation = Quaternion.identity;

			position = this.appear_point_.transform.position;
			rotation = this.appear_point_.transform.rotation;
	
			enemy = MapTrapEnemyCharacter.CreateEnemy(position, rotation, this.call_enemy_id, this.name);
		}
		this.Setup(enemy);
	}
}
