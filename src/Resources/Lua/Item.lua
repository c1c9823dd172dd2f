-- アイテムの効果. Database.Item の use_effect が効果の名前, effect_value が量. 対象は GameData のキャラクター番号 (0 から).

local effects = {
	RecoverHp = {	-- 体力を回復する
		IsValid = function(character) return character ~= nil and character:GetHp() < character:GetMaxHp() end,
		Use = function(character, game_data, value) character:AddHp(value) end,
	},
	ReduceBlack = {	-- 黒化度を下げる
		IsValid = function(character) return character ~= nil and character:GetBlack() > 0 end,
		Use = function(character, game_data, value) character:AddBlack(-value) end,
	},
	ChargeBattery = {	-- 懐中電灯の電池を足す
		IsValid = function(character, game_data) return game_data:GetFlashlightBattery() < game_data:GetMaxFlashlightBattery() end,
		Use = function(character, game_data, value) game_data:AddFlashlightBattery(value) end,
	},
}

-- 効果が有効なら, 効果と (キャラクター, ゲームデータ, 量).
local function ValidEffect(id, target)
	local item = Database.Item[SearchTable(Database.Item, "id", id)]
	local effect = item and effects[item.use_effect]
	if effect ~= nil then
		local game_data = Adventure.GameData()
		local character = game_data:GetCharacter(target)
		if effect.IsValid(character, game_data) then
			return effect, character, game_data, item.effect_value
		end
	end
end

function IsValidItemEffect(id, target)
	return ValidEffect(id, target) ~= nil
end

function UseItemEffect(id, target)
	local effect, character, game_data, value = ValidEffect(id, target)
	if effect == nil then
		return false
	end
	effect.Use(character, game_data, value)
	return true
end
