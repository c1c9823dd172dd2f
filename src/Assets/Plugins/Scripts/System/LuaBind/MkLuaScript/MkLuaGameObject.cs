/*
 * Wraps a Unity GameObject so Lua scripts can create, find, load, move, rotate, scale, message and
 * destroy it. The static factories build a new wrapper on every call, and a lookup or load that
 * finds nothing gives null instead of a wrapper. Instance methods act directly on the wrapped
 * object's transform. The GetXxx members are raw Lua functions instead: each reads the wrapper
 * from the "this" field of the self table and pushes one transform vector back as a Lua Vector3.
 */
using System;
using UniLua;
using UnityEngine;

namespace TaldaDor.MkGo.Lua
{
    // A GameObject as Lua sees it (LuaBind_MkLuaGameObject). The bool of Move, SetPosition, Rotation
    // and AxisRotation chooses the object's own (local) space over the world's.
    public class MkLuaGameObject
    {
        /// <summary>
        /// Converted to UnityEngine.PrimitiveType by a plain cast in CreatePrimitive, so each
        /// member must keep the same position as in Unity's enum; reordering or inserting one would
        /// create a different shape.
        /// </summary>
        public enum PrimitiveType { Sphere, Capsule, Cylinder, Cube, Plane, Quad }

        public MkLuaGameObject(GameObject obj)
        {
            real_ = obj;
        }

        public GameObject RealGameObject { get { return real_; } set { real_ = value; } }
        public string Tag { get { return real_.tag; } set { real_.tag = value; } }
        public string Name { get { return real_.name; } set { real_.name = value; } }
        /// <summary>
        /// Reads activeSelf, so an object whose parent is inactive still reports true here.
        /// </summary>
        public bool Active { get { return real_.activeSelf; } set { real_.SetActive(value); } }

        public static MkLuaGameObject Create(string name)
        {
            return new MkLuaGameObject(new GameObject(name));
        }

        public static MkLuaGameObject CreatePrimitive(string name, PrimitiveType type)
        {
            GameObject obj = GameObject.CreatePrimitive((UnityEngine.PrimitiveType)type);
            obj.name = name;
            return new MkLuaGameObject(obj);
        }

        public static MkLuaGameObject LoadFromResources(string name)
        {
            GameObject prefab = Resources.Load(name) as GameObject;
            // The wrapper holds the instantiated copy, not the loaded prefab; a missing resource,
            // or one that is not a GameObject, gives null.
            return prefab == null ? null : new MkLuaGameObject((GameObject)UnityEngine.Object.Instantiate(prefab));
        }

        public static MkLuaGameObject Find(string name)
        {
            return Wrap(GameObject.Find(name));
        }

        public static MkLuaGameObject FindWithTag(string tag)
        {
            return Wrap(GameObject.FindWithTag(tag));
        }

        /// <summary>
        /// Turns a failed lookup into null instead of a wrapper around null.
        /// </summary>
        private static MkLuaGameObject Wrap(GameObject obj)
        {
            return obj == null ? null : new MkLuaGameObject(obj);
        }

        public static int GetPosition(ILuaState lua) { return PushVector(lua, t => t.position); }
        public static int GetLocalPosition(ILuaState lua) { return PushVector(lua, t => t.localPosition); }
        public static int GetAngle(ILuaState lua) { return PushVector(lua, t => t.eulerAngles); }
        public static int GetLocalAngle(ILuaState lua) { return PushVector(lua, t => t.localEulerAngles); }
        /// <summary>
        /// lossyScale is the world scale including parents, so it can differ from what SetScale
        /// set, because SetScale writes localScale.
        /// </summary>
        public static int GetScale(ILuaState lua) { return PushVector(lua, t => t.lossyScale); }
        public static int GetLocalScale(ILuaState lua) { return PushVector(lua, t => t.localScale); }

        // self:GetXxx() returns a Lua Vector3.
        private static int PushVector(ILuaState lua, Func<Transform, Vector3> get)
        {
            // Lua method syntax (obj:GetPosition()) passes the wrapper table as argument 1; a dot
            // call without self leaves no table there and raises this error.
            if (!lua.IsTable(1))
                return lua.L_Error("function not static.");
            lua.GetField(1, "this");
            MkLuaGameObject self = lua.ToObject(-1) as MkLuaGameObject;
            // Clears self and the field value so the pushed vector is the only value on the stack,
            // matching the single result returned.
            lua.SetTop(0);
            Adventure.Vector3.Push(lua, get(self.real_.transform));
            return 1;
        }

        public void Delete()
        {
            // Unity's Destroy takes effect at the end of the frame, while DeleteImmediate removes
            // the object at once; in both cases real_ still refers to the destroyed object
            // afterwards.
            UnityEngine.Object.Destroy(real_);
        }

        public void DeleteImmediate()
        {
            UnityEngine.Object.DestroyImmediate(real_);
        }

        public void SendMessage(string method, object value)
        {
            real_.SendMessage(method, value);
        }

        public object AddComponent(string type_name)
        {
            return real_.AddComponent(type_name);
        }

        public void Move(float x, float y, float z, bool is_local)
        {
            Transform t = real_.transform;
            Vector3 v = new Vector3(x, y, z);
            // In local mode the offset is rotated by the object's world rotation (scale is not
            // applied). Example: with the object turned 90 degrees about Y, Move(0,0,1,true) moves
            // it 1 along world +X.
            t.position += is_local ? t.rotation * v : v;
        }

        // Moves toward the target by speed per second.
        public void MoveToTarget(MkLuaGameObject target, float speed)
        {
            Transform t = real_.transform;
            // MoveTowards never overshoots, and the target's position is read on every call, so a
            // moving target is followed. Example: speed 2 at 0.5 s per frame moves at most 1 unit
            // per frame.
            t.position = Vector3.MoveTowards(t.position, target.real_.transform.position, speed * Time.deltaTime);
        }

        public void SetPosition(float x, float y, float z, bool is_local)
        {
            Vector3 v = new Vector3(x, y, z);
            // For SetPosition, local means relative to the parent, because localPosition is in the
            // parent's space; with no parent, both branches give the same result.
            if (is_local) real_.transform.localPosition = v;
            else real_.transform.position = v;
        }

        public void Rotation(float x, float y, float z, bool is_local)
        {
            Rotate(Quaternion.Euler(x, y, z), is_local);
        }

        public void AxisRotation(float x, float y, float z, float angle, bool is_local)
        {
            Rotate(Quaternion.AngleAxis(angle, new Vector3(x, y, z)), is_local);
        }

        private void Rotate(Quaternion rotation, bool is_local)
        {
            Transform t = real_.transform;
            // Both branches add to the current rotation. Post-multiplying turns the object about
            // its own axes, and pre-multiplying turns it about the world axes.
            if (is_local) t.localRotation = t.localRotation * rotation;
            else t.rotation = rotation * t.rotation;
        }

        public void SetRotation(float x, float y, float z)
        {
            // Replaces the world rotation outright and has no local option, unlike Rotation.
            real_.transform.rotation = Quaternion.Euler(x, y, z);
        }

        public void SetAxisRotation(float x, float y, float z, float angle)
        {
            real_.transform.rotation = Quaternion.AngleAxis(angle, new Vector3(x, y, z));
        }

        public void SetScale(float x, float y, float z)
        {
            real_.transform.localScale = new Vector3(x, y, z);
        }

        private GameObject real_;
    }
}
