/*
 * Holds one prefab instance from Resources as a child of its own GameObject. Load replaces the
 * current instance by calling Unload first, then instantiates the asset at this object's local
 * origin. Destroy removes the holder object itself.
 */
using UnityEngine;

namespace Adventure{
	public sealed class PrefabObject : TransformObject{
		private PrefabObject( GameObject obj) : base( obj){}

		private void OnDestroy()
		{
			prefab_ = null;
		}
		
		// public methodsn
		// ------------------------------------------------------------
		public void Destroy()
		{
			GameObject.Destroy( game_object);
		}

		public void Load( string name)
		{
			// Unload runs first, so a second Load does not leave the earlier instance behind.
			Unload();

			GameObject original = Resources.Load<GameObject>( name);
			if( original != null)
			{
				prefab_ = GameObject.Instantiate( original) as GameObject;
				// Copies the asset's name, since Instantiate would otherwise add a "(Clone)"
				// suffix to the copy.
				prefab_.name = original.name;
				
				Transform trans = prefab_.transform;
				trans.parent        = transform;
				trans.localPosition = UnityEngine.Vector3.zero;
				trans.localRotation = UnityEngine.Quaternion.identity;
			}
			else
			{
				Debug.Log( "Load(string) error: \"" + name + "\" not found.");
			}
		}
		
		public void Unload()
		{
			if( prefab_ != null)
			{
				GameObject.Destroy( prefab_); prefab_ = null;
			}
		}
		
		// static methodsn
		// ------------------------------------------------------------
		public static PrefabObject Create() { return Bind( new GameObject( "PrefabObject"));}
		public static PrefabObject Bind( GameObject obj) { return new PrefabObject( obj);}
		
		// private members.
		// ------------------------------------------------------------
		private GameObject prefab_;
	}
}

// ----------------------------------------------------------------
// EOF
