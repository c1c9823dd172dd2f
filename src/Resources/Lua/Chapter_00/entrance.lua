-- 第00章 昇降口: 保健室の扉が閉まり, 電灯のスイッチが入り, 棚が倒れる (倒れた棚はフラグ entrance_shelf で倒れたままになる).
return function()
	if GetAdvFlag("entrance_shelf") then
		return
	end
	MapSystem.GetDoor("door_infirmary"):SetOpenState(false)
	MapSystem.GetSwitchAnimation("switch_lamp"):SetSwitchState(true)
	GameObject.Find("entrance_shelf"):set_Active(false)
	SetAdvFlag("entrance_shelf")
	Adventure.GameData():AddMessageLog("あゆみ", "……今、扉が閉まった？", "")
end
