-- セーブ: マップのセーブポイントではゲームデータとシステムデータ, mode が ":system" (章の終わり, 設定画面) ではシステムデータだけ. 終わるまで待つ.
return function(name, mode)
	if mode ~= ":system" then
		local chapter = Adventure.GameData():GetChapterName()
		local strings = Database.StringTable.save
		SystemForLua.SetSaveSlotParam("SaveIcon/chapter_" .. chapter, strings.title, "CHAPTER " .. chapter, strings.detail)
		SystemForLua.SaveGameData()
	end
	SystemForLua.SaveSystemData()
	while SystemForLua.IsSaving() do
		coroutine.yield()
	end
end
