/*
 * Lua-facing NPC. Create is bound to Lua and spawns the NPC. It takes an optional position table
 * as its first argument, loads the "Prefabs/Npc" resource, instantiates and initializes it, and
 * returns the new instance or nil to Lua. Destroy removes the NPC's GameObject. Load sets a model
 * by name and logs when the model could not be loaded.
 */
using UnityEngine;
using UniLua;
using TaldaDor.MkGo.Lua;
using Haunted.Database;

namespace Scene.Map
{
    /// <summary>
    /// 固定館内NPC
    /// </summary>
	public class MapNpcForLua : MapNpc
	{
        public MapNpcForLua()
        {
        }

        /// <summary>
        /// NPCの生成
        /// MapNpc.Create({x,y,z})
        /// </summary>
        [MkLuaDynamicBind]
        public static int Create(ILuaState lua)
        {
            // パラメータ
            Vector3 position = Vector3.zero;
            // The position is read only when argument 1 exists and is a table. Otherwise the NPC
            // spawns at the world origin.
            if (lua.GetTop() >= 1 && lua.IsTable(1))
            {
                position = Adventure.Vector3.Get(lua, 1);
            }

            // インスタンス生成
            MapNpcForLua ins = null;

            GameObject original = Resources.Load<GameObject>("Prefabs/Npc");

            if (original != null)
            {
                // インスタンス作成
                GameObject obj = Object.Instantiate(original, position, Quaternion.identity) as GameObject;
                // Removes the "(Clone)" suffix that Instantiate adds.
                obj.name = original.name;
                // The prefab must carry a MapNpcForLua component, and Initialize is called right
                // after spawning.
                ins = obj.GetComponent<MapNpcForLua>();
                ins.Initialize();
            }

            // The stack is emptied before pushing, so the single pushed value is the only result
            // Lua receives.
            lua.SetTop( 0 );

            // pushして返しておく
            if (ins != null)
            {
                LuaBind_MapNpc.PushInstance(lua, ins);
            }
            else
            {
                lua.PushNil();
            }

            // Returns one result: the instance or nil.
            return 1;
        }
	    
        /// <summary>
        /// NPCの削除処理
        /// </summary>
        public void Destroy()
        {
            // Unity's overloaded null check makes this false for a component that has already been
            // destroyed.
            if ( this != null && this.gameObject != null)
            {
                Object.Destroy(this.gameObject);
            }

        }
        public void Load(string model_name,float sacle,string animator_controller_name)
        {
            // The controller is looked up by name before the model is set, and the model and
            // controller are passed to SetModelObject together.
            RuntimeAnimatorController controller = MapCharacter.LoadAnimatorController(animator_controller_name);
            SetModelObject(model_name, sacle, controller);

            // A missing model is only logged. The NPC keeps running without one.
            if (model_object_ == null)
            {
                Debug.Log("Load() error=\"" + model_name + "\" not found.");
            }

        }
    }
}
