using UnityEngine;
using UniLua;
using TaldaDor.MkGo.Lua;
using Scene.Map;

namespace Haunted
{
	/// <summary>
	/// キャラクタークラス
	/// </summary>
	public class Character : CharacterBase
	{
		/// <summary>
		/// NotConvert fields are refilled by ReadDatabase; hp_ and black_ carry no such mark.
		/// </summary>
		[ObjectConvert.NotConvert]
		private int max_hp_ = 0;

		private int hp_ = 0;

		[ObjectConvert.NotConvert]
		private int max_black_ = 0;

		private int black_ = 0;

		[ObjectConvert.NotConvert]
		private string menu_icon_ = string.Empty;

		/// <summary>
		/// メニュー画面用
		/// </summary>
		/// <value>The menu icon.</value>
		public string menu_icon { get { return menu_icon_; } }
		
		/// <summary>
		/// hp最大値
		/// </summary>
		/// <value>The max hp.</value>
		public int max_hp { get { return max_hp_; } }

		/// <summary>
		/// hp
		/// </summary>
		/// <value>The hp.</value>
		public int hp
		{
			get { return hp_; }
			// Clamped to 0..max_hp_. Set it after ReadDatabase has filled max_hp_, or the value
			// clamps to 0.
			set { hp_ = Mathf.Clamp(value, 0, max_hp_); }
		}

		/// <summary>
		/// 黒化度最大値
		/// </summary>
		/// <value>The max black.</value>
		public int max_black { get { return max_black_; } }

		/// <summary>
		/// 黒化度
		/// </summary>
		/// <value>The black.</value>
		public int black
		{
			get { return black_; }
			set { black_ = Mathf.Clamp(value, 0, max_black_); }
		}

		/// <summary>
		/// All fields start empty or zero until ReadDatabase fills them.
		/// </summary>
		public Character() : base(string.Empty, string.Empty, string.Empty, 0, string.Empty) {}
		
		/// <summary>
		/// Searches Database.Character for the entry with this id. On a match it fills the fields
		/// and returns true; otherwise it returns false. Both paths leave the Lua stack as they
		/// found it.
		/// </summary>
		public bool ReadDatabase(string id, bool read_saved_data)
		{
			bool ret = false;

			ILuaState lua = HauntedLua.Instance().lua.LuaState;

			lua.GetGlobal("Database");
			lua.GetField(-1, "Character");
			// The stack now holds only the Character table.
			lua.Remove(-2);
			
			lua.GetGlobal("SearchTable");
			lua.PushValue(-2);
			lua.PushString("id");
			lua.PushString(id);
			// Calls SearchTable(table, "id", id). A result of 0 or less means not found, and the
			// stack is then table, index.
			lua.Call(3, 1);
			int index = lua.ToInteger(-1);
			if (index > 0)
			{
				// Replaces the index with table[index], then drops the table, leaving only the
				// entry.
				lua.GetTable(-2);
				lua.Remove(-2);

				id_ = id;

				// The entry sits at -2 once the function is pushed. The name passes through
				// StringEncode before it is stored.
				lua.GetGlobal("StringEncode");
				lua.GetField(-2, "name");
				lua.Call(1, 1);
				name_ = lua.ToString(-1);
				lua.Pop(1);

				lua.GetField(-1, "menu_icon");
				menu_icon_ = lua.ToString(-1);
				lua.Pop(1);

				lua.GetField(-1, "hp");
				max_hp_ = lua.ToInteger(-1); 
				lua.Pop(1);

				lua.GetField(-1, "black");
				max_black_ = lua.ToInteger(-1); 
				lua.Pop(1);



				// When false, model_name_ keeps its current value.
				if (read_saved_data) {
					lua.GetField (-1, "model_name");
					model_name_ = lua.ToString (-1);
					lua.Pop (1);
				}


				// モデルのリアルサイズに対する倍率はデータベースから取ってくる
				lua.GetField(-1, "model_scale");
				model_scale_ = (float)lua.ToNumber(-1);
				lua.Pop(1);

				lua.GetField(-1, "animator_controller");
				animator_controller_name_ = lua.ToString(-1);
				// Pops the field and the entry together.
				lua.Pop(2);			// データベース消去も必要

				ret = true;
			}
			else
			{
				// Pops the search result and the Character table.
				lua.Pop(2);			// データベース消去も必要
			}

			return ret;
		}

		/// <summary>
		/// HPを最大値、黒化度を0にする
		/// </summary>
		public void SetFull()
		{
			hp_ = max_hp_;
			black_ = 0;
		}

		/// <summary>
		/// 死んでるかどうか  
		/// </summary>
		/// <returns>true 死亡，false 生存</returns>
		public bool IsDeadHp()
		{
			if (hp_ <= 0) {
				return true;
			}
			return false;
		}
		
		/// <summary>
		/// 死んでるかどうか  
		/// </summary>
		/// <returns>true 死亡，false 生存</returns>
		public bool IsDeadBlack()
		{
			// black_ is never below 0, so this holds whenever max_black_ is 0, including before
			// ReadDatabase.
			if (black_ >= max_black_) {
				return true;
			}
			return false;
		}
	}

	/// <summary>
	/// Lua用キャラクターラッパー
	/// </summary>
	public class CharacterForLua
	{
		Character character_;

		/// <summary>
		/// コンストラクタ
		/// </summary>
		/// <param name="character">Character.</param>
		public CharacterForLua(Character character)
		{
			character_ = character;
		}
		
		/// <summary>
		/// IDを取ってくるだけの関数
		/// </summary>
		/// <returns>The I.</returns>
		public string GetID(){
			return character_.id;
		}
		
		/// <summary>
		/// 名前を取ってくるだけの関数
		/// </summary>
		/// <returns>The name.</returns>
		public string GetName(){
			return character_.name;
		}
		
		/// <summary>
		/// モデル名を取ってくるだけの関数
		/// </summary>
		/// <returns>The model name.</returns>
		public string GetModelName(){
			return character_.model_name;
		}
		
		/// <summary>
		/// モデル名を入力するだけの関数
		/// </summary>
		/// <param name="model_name">Model_name.</param>
		public void SetModelName(string model_name){
			character_.model_name = model_name;
		}
		
		/// <summary>
		/// 体力
		/// </summary>
		/// <returns>The hp.</returns>
		public int GetHp(){
			return character_.hp;
		}

		/// <summary>
		/// 体力設定
		/// </summary>
		/// <param name="hp">Hp.</param>
		public void SetHp(int hp){
			character_.hp = hp;
		}

		/// <summary>
		/// 体力加算
		/// </summary>
		/// <param name="add">加算体力.</param>
		public void AddHp(int add){
			// The sum goes through the clamping setter. For example, hp 8, max 10, add 5 gives 10.
			character_.hp += add;
		}

		/// <summary>
		/// MAX体力
		/// </summary>
		/// <returns>The max hp.</returns>
		public int GetMaxHp(){
			return character_.max_hp;
		}
		
		/// <summary>
		/// 黒化度
		/// </summary>
		/// <returns>The black.</returns>
		public int GetBlack(){
			return character_.black;
		}
		
		/// <summary>
		/// 黒化度設定
		/// </summary>
		/// <param name="black">Black.</param>
		public void SetBlack(int black){
			character_.black = black;
		}

		public void AddBlack(int add){
			character_.black += add;
		}

		/// <summary>
		/// MAX黒化度
		/// </summary>
		/// <returns>The max black.</returns>
		public int GetMaxBlack(){
			return character_.max_black;
		}
	
		/// <summary>
		/// 体力が 0 以下かどうか
		/// </summary>
		/// <returns><c>true</c>, hp が 0 以下だった, <c>false</c> hp が0より大きい </returns>
		public bool IsDeadHp(){
			return character_.IsDeadHp();
		}
	
		/// <summary>
		/// 黒化度が上限に達しているかどうか
		/// </summary>
		/// <returns><c>true</c>, 黒化度が上限に達している <c>false</c> 黒化度が上限までない</returns>
		public bool IsDeadBlack(){
			return character_.IsDeadBlack();
		}
	}
}
