-- 第00章の開始: 懐中電灯と救急箱を持って始める.
return function()
	local game_data = Adventure.GameData()
	game_data:SetFlashlightEnable(true)
	game_data:AddItem("item01")
end
