/*
 * Wraps a Camera so its field of view can be read and set through a TransformObject. Bind returns
 * null when the object has no Camera, and GetMainCamera returns null when Camera.main finds none,
 * so callers must check the result.
 */
using UnityEngine;
using UniLua;
using TaldaDor.MkGo.Lua;

namespace Adventure
{
	public class CameraObject : TransformObject
	{
		private Camera camera_;

		private CameraObject(GameObject obj) : base(obj)
		{
		}
		
		public float GetFieldOfView()
		{
			return camera_.fieldOfView;
		}
		
		public void SetFieldOfView(float value)
		{
			camera_.fieldOfView = value;
		}

		public static CameraObject Bind(GameObject obj)
		{
			CameraObject game_object = null;
			Camera camera = obj.GetComponent<Camera>();
			if(camera != null)
			{
				game_object = new CameraObject(obj);
				game_object.camera_ = camera;
			}
			return game_object;
		}
		public static CameraObject GetMainCamera()
		{
			CameraObject game_object = null;
			Camera camera = Camera.main;
			if(camera != null)
			{
				game_object = new CameraObject(camera.gameObject);
				game_object.camera_ = camera;
			}
			return game_object;
		}

	}
}
