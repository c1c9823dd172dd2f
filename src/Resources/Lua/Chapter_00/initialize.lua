-- 第00章の初期化 (章の開始とロードのたび): フラグの名前と最初の仲間.
return function()
	Adventure.chapter_flag_define_ = {"light", "infirmary_key", "enemy_caller_corridor", "enemy_caller_infirmary", "entrance_shelf", "classroom_name_tag"}
	local game_data = Adventure.GameData()
	if game_data:GetCharacterCount() == 0 then
		game_data:AddCharacter("ayumi")
	end
	MapSystem.RefreshPlayerCharacter()
end
