/*
 * Wraps a Unity NavMeshObstacle so scripts can toggle it and read or change its height and radius,
 * each getter and setter forwarding straight to the wrapped component.
 */
using UnityEngine;
using TaldaDor.MkGo.Lua;
using UniLua;

namespace Adventure{
	public class NavMeshObstacle{
		private NavMeshObstacle( UnityEngine.NavMeshObstacle obstable){
			obstable_ = obstable;
		}

		public void SetEnabled( bool enabled)
		{
			obstable_.enabled = enabled;
		}

		public float GetHeight()
		{
			return obstable_.height;
		}
		
		public void SetHeight( float height)
		{
			obstable_.height = height;
		}

		public float GetRadius()
		{
			return obstable_.radius;
		}
		
		public void SetRadius( float radius)
		{
			obstable_.radius = radius;
		}
		
		/// <summary>
		/// Returns null rather than a wrapper when obj has no NavMeshObstacle, so callers have to
		/// check the result.
		/// </summary>
		public static NavMeshObstacle GetComponent( GameObject obj)
		{
			UnityEngine.NavMeshObstacle obstacle = obj.GetComponent<UnityEngine.NavMeshObstacle>();
			if( obstacle == null) return null;
			return new NavMeshObstacle( obstacle);
		}
		
		/// <summary>
		/// Adds the component to obj and wraps whatever AddComponent returns.
		/// </summary>
		public static NavMeshObstacle AddComponent( GameObject obj)
		{
			UnityEngine.NavMeshObstacle obstacle = obj.AddComponent<UnityEngine.NavMeshObstacle>();
			return new NavMeshObstacle( obstacle);
		}
		
		private UnityEngine.NavMeshObstacle obstable_;
	}
}

// ----------------------------------------------------------------
// EOF
