-- 第00章 保健室の扉: 持ち物から使うアイテムを選ばせ, 保健室の鍵なら鍵を開けて (フラグ infirmary_key) 鍵を手放す.
return function()
	SystemForLua.OpenItemList(false)
	while not SystemForLua.IsCloseItemList() do
		coroutine.yield()
	end
	if SystemForLua.GetSelectEventItemId() == "item10" then
		SetAdvFlag("infirmary_key")
		Adventure.GameData():RemoveItem("item10")
	end
end
