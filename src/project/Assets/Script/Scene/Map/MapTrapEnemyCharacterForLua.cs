/*
 * Lua wrapper around one trap enemy. It exposes the enemy's damage values, a one-based index and
 * its unique id, reports whether the enemy is dead, and marks it dead and hidden. GetEnemy turns a
 * lookup by path into the wrapper or null.
 */
using UnityEngine;
using UniLua;

namespace Scene.Map
{
    public class MapTrapEnemyCharacterForLua : MapEnemyCharacterForLuaBase
    {
        MapTrapEnemyCharacter enemy_;

    	public MapTrapEnemyCharacterForLua(MapTrapEnemyCharacter trap) : base(trap)
    	{
            enemy_ = trap;
    	}

        /// <summary>
        /// 敵が引き起こすダメージ値
        /// </summary>
        public int atk_hp()
        {
            return enemy_.atk_hp;
        }

        /// <summary>
        /// 敵が引き起こすブラック値
        /// </summary>
        public int atk_black()
        {
            return enemy_.atk_black;
        }

        /// <summary>
        /// [character]テーブルでのtrapの要素番号
        /// </summary>
        public int character_index()
        {
            // Converts the zero-based index to the one-based form used on the Lua side, so index 0
            // becomes 1.
            return enemy_.character_index + 1;
        }

        /// <summary>
        /// 敵個別ID
        /// </summary>
        public string unique_id()
        {
            return enemy_.unique_id;
        }

        /// <summary>
        /// 削除済みか
        /// </summary>
        /// <returns></returns>
        public bool IsDead()
        {
            return enemy_.dead;
        }

        /// <summary>
        /// 敵キャラの削除
        /// </summary>
        public void Destroy()
        {
            // Only marks the enemy dead and hides it. The GameObject is not destroyed here, and
            // IsDead reads the same flag.
            enemy_.dead = true;
            enemy_.SetVisible(false);
        }

        /// <summary>
        /// 対応する敵情報を取得する
        /// </summary>
        public static MapTrapEnemyCharacterForLua GetEnemy(string object_name)
        {
            MapTrapEnemyCharacter obj = MapTrapEnemyCharacter.GetEnemy(object_name);
            // Returns the wrapper made in the enemy's Awake, or null when no trap enemy is found.
            return obj == null ? null : obj.for_lua;
        }
    }
}
