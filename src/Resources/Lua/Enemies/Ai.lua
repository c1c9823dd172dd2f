-- 敵の AI. 状態ごとの関数を Enemies/<敵ID>/<状態>.lua が返す.
-- 関数は (敵, キャラクター番号) で始まるコルーチンで, coroutine.yield() はフレームの経過秒を返す.
local Ai = {}

-- 待機: 見つけるまでその場に立つ.
function Ai.Idle(enemy)
	enemy:SetMotion("idle", 0.2)
	while not enemy:IsFindTarget() do
		coroutine.yield()
	end
	enemy:ChangeScript("Chase")
end

-- 索敵: 初めの位置のまわりを歩き回り, 見つけたら追跡.
function Ai.Sarch(enemy)
	enemy:SetSpeed(enemy:walk_speed())
	enemy:SetMotion("walk", 0.2)
	enemy:SetMoveTargetRandom()
	while not enemy:IsFindTarget() do
		if enemy:IsNearMoveTargetPosition() then
			enemy:SetMoveTargetRandom()
		end
		enemy:UpdateMoveFix()
		coroutine.yield()
	end
	enemy:ChangeScript("Chase")
end

-- 追跡: プレイヤーを追って届けば攻撃, 見失い続けたら索敵に戻る. 1 秒ごとにレーダーに波紋を出す.
function Ai.Chase(enemy)
	enemy:SetCheseFlag(true)
	enemy:SetSpeed(enemy:run_speed())
	enemy:SetMotion("run", 0.2)
	local wave_timer = 0
	while not enemy:IsTargetInStartAttackArea() do
		if enemy:IsLostTimeOver() then
			enemy:SetCheseFlag(false)
			enemy:SetMoveTargetInit()
			enemy:ChangeScript("Sarch")
			return
		end
		if wave_timer <= 0 then
			enemy:AddEnemyRaderWave()
			wave_timer = 1
		end
		enemy:SetMoveTargetPosition()
		enemy:UpdateMoveFix()
		wave_timer = wave_timer - coroutine.yield()
	end
	enemy:ChangeScript("Attack")
end

-- 攻撃: 振りかぶって valid_atk_time 待ち, まだ届く所にいれば当てる. それから追跡に戻る.
function Ai.Attack(enemy, character_index)
	enemy:SetMotion("attack", 0.1)
	enemy:SetAttackFlag(true)
	while not enemy:IsValidAttackTime() do
		coroutine.yield()
	end
	enemy:SetAttackFlag(false)
	if enemy:IsTargetInAttackArea() then
		LoadAdventureScript("Enemies/OnAttack", enemy, character_index, false)
	end
	enemy:ChangeScript("Chase")
end

return Ai
