-- マップ: 敵の AI と拘束からの脱出.

-- 敵ごとのコルーチン (enemy_id -> コルーチン).
local enemy_coroutines = {}

-- 敵の状態が変わるたびに呼ばれる. path (Enemies/<敵ID>/<状態>) の関数を (敵, キャラクター番号) で始め, 前の状態のものと入れ替える.
function SetEnemyCoroutine(path, character_index, enemy_id, enemy)
	local func = Adventure.LoadFunction(path)
	enemy_coroutines[enemy_id] = coroutine.create(function() return func(enemy, character_index) end)
end

-- 毎フレーム. coroutine.yield() は経過秒を返す.
function UpdateEnemyCoroutine(enemy_id, delta_time)
	local co = enemy_coroutines[enemy_id]
	if co ~= nil and coroutine.status(co) == "suspended" then
		local ok, message = coroutine.resume(co, delta_time)
		if not ok then
			error(message, 0)
		end
	end
end

function DeleteEnemyCoroutine(enemy_id)
	enemy_coroutines[enemy_id] = nil
end

-- 拘束: 対象のキャラクターを動けなくし, ○ボタンを liberation_count 回押すと放す.
local restrict = nil

function InitRestrictMove(object_name, target_name, liberation_count)
	local target = MapCharacterObject.GetComponent(GameObject.Find(target_name):get_RealGameObject())
	target:SetBindingMove(true)
	restrict = {target = target, rest = liberation_count}
end

function UpdateRestrictMove(delta_time)
	if restrict == nil then
		return
	end
	if VitaButtonInput.Instance():IsButtonDown(VitaButtonInput.ButtonFlag.kCircle) then
		restrict.rest = restrict.rest - 1
	end
	if restrict.rest <= 0 then
		restrict.target:SetBindingMove(false)
		restrict = nil
	end
end
