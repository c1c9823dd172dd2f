-- 敵の攻撃が当たった: 操作中のキャラクターの体力を減らして黒化度を上げ, 攻撃の音を鳴らす. trap (突進する罠の敵) は当たると消える.
return function(enemy, character_index, trap)
	local character = Adventure.GameData():GetCurrentCharacter()
	character:AddHp(-enemy:atk_hp())
	character:AddBlack(enemy:atk_black())
	Audio.PlaySe("SE_ATTACK")
	if trap then
		enemy:Destroy()
	end
end
