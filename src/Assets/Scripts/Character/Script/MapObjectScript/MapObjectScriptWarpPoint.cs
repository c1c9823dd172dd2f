/*
 * A warp script that adds the destination scene name, the position components and the Y rotation
 * to the Lua arguments, after the file path and the object name.
 */
using UnityEngine;
using ForUniLua;

namespace Scene.Map
{
	public class MapObjectScriptWarpPoint : MapObjectScript
	{
		/// <summary>
		/// scene_nt: シーン名.
		/// </summary>
		[SerializeField] string scene_name_ = string.Empty;
		/// <summary>
		/// position_x: 保存先X座標.
		/// </summary>
		[SerializeField] Vector3 position_ = Vector3.zero;
		/// <summary>
		/// rotation_y: 保存先Y回転値.
		/// </summary>
		[SerializeField] float rotation_y_ = 0;

		protected override void CallScript(Caller caller)
		{
			// An explicit object[] becomes the params array itself rather than being wrapped, so
			// seven separate values are passed.
			caller(new object[] 
			{
				this.lua_file_path,
				this.name,
				this.scene_name_,
				this.position_.x,
				this.position_.y,
				this.position_.z,
				this.rotation_y_,
			});
		}
	}
}
