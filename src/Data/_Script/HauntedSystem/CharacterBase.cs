/*
 * Holds the identity and model data shared by Character and Database.Enemy; subclasses fill it
 * through the protected constructor.
 */
using UnityEngine;
using Haunted;

namespace Haunted
{
	public class CharacterBase
	{
		
		/// <summary>
		/// Id and model name carry fixed-length limits from Constants, while the name, scale and
		/// animator fields are tagged NotConvert.
		/// </summary>
		[ObjectConvert.FixedString(Constants.kMaxCharacterIdLength)]
		protected string id_;
		
		[ObjectConvert.NotConvert]
		protected string name_;
		
		[ObjectConvert.FixedString(Constants.kMaxCharacterModelNameLength)]
		protected string model_name_;

		[ObjectConvert.NotConvert]
		protected float model_scale_;

		[ObjectConvert.NotConvert]
		protected string animator_controller_name_;

		/// <summary>
		/// Enemy passes values parsed from Lua, while Character passes empty strings and 0 and
		/// fills the fields later.
		/// </summary>
		protected CharacterBase(string id, string name, string model_name, float model_scale, string animator)
		{
			id_ = id;
			name_ = name;
			model_name_ = model_name;
			model_scale_ = model_scale;
			animator_controller_name_ = animator;
		}
		
		/// <summary>
		/// ID
		/// </summary>
		/// <value>The id.</value>
		public string id { get { return id_; } }
		
		/// <summary>
		/// キャラクター名
		/// </summary>
		/// <value>名前</value>
		public string name { get { return name_; } }
		
		/// <summary>
		/// モデル名
		/// </summary>
		/// <value>名前</value>
		public string model_name { 
			// The only settable property here; CharacterForLua.SetModelName writes through it.
			get {return model_name_;}
			set { model_name_ = value;}
		}
		
		/// <summary>
		/// モデルとシーン上の比率
		/// </summary>
		/// <value>The model scale.</value>
		public float model_scale { get { return model_scale_; } }
		
		/// <summary>
		/// アニメーション 
		/// </summary>
		/// <value>The name of the animator controller.</value>
		public string animator_controller_name{ get { return animator_controller_name_; } }
		
		/// <summary>
		/// 値のチェック用に値が見れるようにしておく。バグだしの時に使ってください
		/// </summary>
		public virtual void Print()
		{
			// Enemy overrides this and calls it first, so its own fields are logged after these.
			Debug.Log("CharacterBase.Print()");
			Debug.Log("id = " + id_);
			Debug.Log("name = " + name_);
			Debug.Log("model_name = " + model_name_);
			Debug.Log("model_scale = " + model_scale_);
			Debug.Log("animator_controller_name = " + animator_controller_name_);
		}
	}
}
