-- アドベンチャーの進行: スクリプトの読み込みと実行, 章, フラグ.
-- スクリプトは Lua/<path>.lua で, 呼び出し側の引数を受け取る関数を返す.
-- LoadAdventureScript のスクリプトは順にコルーチンで実行され, coroutine.yield() はフレームの経過秒を返す.

Adventure = {
	chapter_flag_define_ = {},	-- 章のフラグ名 (i 番目が GameData の adventure_flags[i - 1]). 章の initialize が決める.
	scripts_ = {},				-- 読み込んだスクリプト (パス -> 関数)
	queue_ = {},				-- 実行を待つスクリプト {func, args}
	current_ = nil,				-- 実行中のコルーチン
	timer_pause_ = false,		-- 止まっている間はスクリプトを進めない
	system_ = nil,				-- AdventureSystemForLua
	game_data_ = nil,			-- GameDataForLua
}

function Adventure.LoadFunction(path)
	local func = Adventure.scripts_[path]
	if func == nil then
		func = dofile("Lua/" .. path .. ".lua")
		Adventure.scripts_[path] = func
	end
	return func
end

function Adventure.GameData()
	if Adventure.game_data_ == nil then
		BindDataInstance()
	end
	return Adventure.game_data_
end

-- C# の is_running を, 実行中か待っているスクリプトがあるかに合わせる.
local function NotifyRunning()
	if Adventure.system_ ~= nil then
		Adventure.system_:OnSetScript(Adventure.current_ ~= nil or #Adventure.queue_ > 0)
	end
end

function InitializeAdventure()
	-- ライブラリは継承したメンバーを持たないので, 基底のライブラリから引けるようにする.
	for _, name in ipairs({"AdventureTextObject", "AdventureImageObject", "AdventureEffectObject", "AdventureBustUpObject",
			"AdventurePrefabObject", "AdventureAnimationObject", "AdventureCameraObject"}) do
		setmetatable(_G[name], {__index = AdventureTransformObject})
	end
	setmetatable(MapPlayerCharacterObject, {__index = MapCharacterObject})
	setmetatable(MapNpc, {__index = MapCharacterObject})
	Adventure.system_ = AdventureSystem.Instance()
	NotifyRunning()
end

function BindDataInstance()
	Adventure.game_data_ = SystemForLua.GetGameData()
end

function LoadAdventureScript(path, ...)
	table.insert(Adventure.queue_, {func = Adventure.LoadFunction(path), args = table.pack(...)})
	NotifyRunning()
end

-- その場で最後まで実行する (yield できない).
function CallAdventureScript(path, ...)
	Adventure.LoadFunction(path)(...)
end

-- directory は "Chapter_<章>/". 章の開始とロードのたびに呼ばれる.
function CallAdventureChapterScript(directory)
	Adventure.LoadFunction(directory .. "initialize")()
end

function UpdateAdventure(delta_time)
	if Adventure.timer_pause_ then
		return
	end
	local args = {delta_time, n = 1}
	if Adventure.current_ == nil then
		local script = table.remove(Adventure.queue_, 1)
		if script == nil then
			return
		end
		Adventure.current_ = coroutine.create(script.func)
		args = script.args
	end
	local co = Adventure.current_
	local ok, message = coroutine.resume(co, table.unpack(args, 1, args.n))
	if coroutine.status(co) == "dead" then
		if Adventure.current_ == co then
			Adventure.current_ = nil
		end
		NotifyRunning()
	end
	if not ok then
		error(message, 0)
	end
end

function EndChapter()
	Adventure.queue_ = {}
	Adventure.current_ = nil
	NotifyRunning()
end

function SetAdventureTimerPause(pause)
	Adventure.timer_pause_ = pause
end

-- name のフラグと番号 (章に無い名前は nil).
local function AdventureFlag(name)
	for i, flag_name in ipairs(Adventure.chapter_flag_define_) do
		if flag_name == name then
			return Adventure.GameData():GetAdventureFlags(), i - 1
		end
	end
end

function GetAdvFlag(name)
	local flags, index = AdventureFlag(name)
	return flags ~= nil and flags:Get(index)
end

-- value を省略すると true.
function SetAdvFlag(name, value)
	local flags, index = AdventureFlag(name)
	if flags ~= nil then
		flags:Set(index, value ~= false)
	end
end
