/*
 * Contract for map object scripts that are started with the adventure system.
 */
using UnityEngine;
using Adventure;

namespace Scene.Map
{
	public abstract class MapObjectScriptBase : MonoBehaviour
	{
		public abstract void CallScript(AdventureSystem adventrue_system);
	}
}
