/*
 * Runs a Lua file for a map object through AdventureSystem, passing the file path and the object
 * name. coroutine_ chooses LoadScript over the immediate CallScript, and subclasses override the
 * Caller overload to send extra arguments.
 */
using UnityEngine;
using Adventure;

namespace Scene.Map
{
	public class MapObjectScript : MapObjectScriptBase
	{
		[SerializeField, HideInInspector] string lua_file_path_ = string.Empty;
		/// <summary>
		/// コルーチン処理を使用するか.<br/>
		/// 使用しない場合、スクリプト実行がその場で完結するなど.<br/>
		/// 処理が衝突し、エラーが起きる可能性あり.
		/// </summary>
		[SerializeField] bool coroutine_ = true;

		public string lua_file_path
		{
			get
			{
				return this.lua_file_path_;
			}

			set
			{
				this.lua_file_path_ = value;
			}
		}

		public sealed override void CallScript(AdventureSystem adventrue_system)
		{
			if (coroutine_)
			{
				this.CallScript(adventrue_system.LoadScript);
			}
			else
			{
				this.CallScript(adventrue_system.CallScript);
			}
		}

		protected virtual void CallScript(Caller caller)
		{
			// Both values are packed into the params array in this order: path first, then name.
			caller(this.lua_file_path, this.name);
		}
		
		protected delegate void Caller(params object[] args);
	}
}
