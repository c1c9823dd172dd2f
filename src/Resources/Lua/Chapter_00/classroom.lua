-- 第00章 教室の教卓: 暗転の中に良樹が現れ, 幽霊の子供の影が揺らぐ. 教卓の中を調べるか選ばせる.
-- 調べると名札が見つかり, やめると教室の扉が閉まる.

-- 待つ: condition() が偽になるまで.
local function WaitWhile(condition)
	while condition() do
		coroutine.yield()
	end
end

local function Real(name)
	return GameObject.Find(name):get_RealGameObject()
end

return function(name)
	local input = VitaButtonInput.Instance()
	local player = MapPlayerCharacterObject.GetComponent(Real("PlayerCharacter"))
	player:SetStaminaMax()

	-- 暗転して, 良樹を教卓の横に立たせ, 明かりを消す.
	local fade = AdventureFade.Bind(Real("AdventureSystem/Fade"))
	fade:SetColor(Color.New(0, 0, 0, 1))
	fade:SetFadeTime(0.2)
	fade:FadeOut()
	WaitWhile(function() return fade:IsFading() end)
	local npc = MapNpc.Create(Vector3.New(1, 0, 2))
	npc:Load("yoshiki", 1.05, "player_male")
	npc:SetName("Npc_yoshiki")
	npc:SetMotion("surprise", 0.1)
	AdventureChildGameObject.SetChildGameObjectAllActive(Real("lamps"), false)
	fade:FadeInSlideL()
	WaitWhile(function() return fade:IsFading() end)

	-- カメラを教卓に寄せる.
	local camera = AdventureCameraObject.GetMainCamera()
	camera:SetFieldOfView(40)
	local move = MoveCamera.EnabledMoveCamera()
	move:DisabledFollow()
	move:GoToTargetPositon(Real(name), 0.3, 0.5)
	move:GoToTargetRotation(Real(name), 0.3)
	move:GoToZoom(30, 0.3)
	WaitWhile(function() return move:IsMoving() end)

	-- 幽霊の子供の影と, そのまわりの気配.
	local ghost = AdventureAnimationObject.Create()
	ghost:Load("Models/ghost_child")
	ghost:SetPosition(Vector3.New(-1, 0, 2))
	ghost:CrossFade("appear", 0)
	local aura = AdventureEffectObject.Create()
	aura:Load("radar")
	aura:SetParent(ghost:GetGameObject())
	aura:SetOffset(0, 1, 0)
	aura:SetBillBoard(true)
	aura:Play()
	local blur = RadialBlurFilter.EnabledRadialBlur()
	blur:StartRadialBlur(0.5, 2, 0.2)
	local twirl = TwirlEffectFilter.EnabledTwirlEffect()
	twirl:StartTwirl(90, 0.2)
	move:Shake(0.1, 0.2)
	WaitWhile(function() return blur:IsBlur() or twirl:IsTwirl() or move:IsMoving() end)
	local mirror = MirrorReflection.GetComponent(Real("mirror"))
	mirror:AddLayer("Default")
	mirror:RemoveLayer("UI")

	-- あゆみの立ち絵と台詞, 見つけた写真.
	local blind = AdventureBlind.Bind(GameObject.Create("Blind"):get_RealGameObject())
	blind:SetBlindTime(0.2)
	blind:SetBlindAlpha(128)
	blind:BlindOut()
	local bust_up = AdventureBustUpObject.Create()
	bust_up:Load("ayumi_normal_01")
	bust_up:SetFace("02")
	bust_up:SetAcce(true)
	bust_up:SetPosition(Vector3.New(-200, 0, 0))
	local text = AdventureTextObject.Craete()
	text:SetText("……今、何か動いた？")
	text:SetColor(Color.New(1, 1, 1, 1))
	local photo = AdventureImageObject.Create()
	photo:LoadTexture("Texture/event/event_001")
	photo:SetColor(Color.New(1, 1, 1, 0.8))

	-- 選択肢: 上下で選び, ○で決める.
	local window = AdventurePrefabObject.Create()
	window:Load("Prefabs/ChoiceWindow")
	local choice = AdventureChoiceWindow.GetComponent(Real("PrefabObject/ChoiceWindow"))
	local choices = {"教卓の中を調べる", "やめておく"}
	choice:SetChoice_Lua(choices[1], choices[2])
	choice:SetActive(true)
	coroutine.yield()
	local selected = 0
	while not input:IsButtonDown(VitaButtonInput.ButtonFlag.kCircle) do
		if input:IsButtonDown(VitaButtonInput.ButtonFlag.kDown) or input:IsButtonDown(VitaButtonInput.ButtonFlag.kUp) then
			selected = 1 - selected
		end
		choice:SetItemIconActive(selected, true)
		choice:SetItemIconActive(1 - selected, false)
		coroutine.yield()
	end
	choice:SetItemAlpha(1 - selected, 0.5)
	Adventure.GameData():AddMessageLog("あゆみ", choices[selected + 1], "")
	if selected == 0 then
		SetAdvFlag("classroom_name_tag")
	else
		MapSystem.GetDoor("door_classroom"):SetOpenState(false)
	end

	-- 後片付け: 影の消えた所には近寄れない.
	window:Destroy()
	photo:Destroy()
	text:Destroy()
	bust_up:Destroy()
	blind:BlindIn()
	WaitWhile(function() return blind:IsBling() end)
	aura:Stop()
	aura:Destroy()
	local obstacle = NavMeshObstacle.AddComponent(Real("locker"))
	obstacle:SetRadius(0.8)
	obstacle:SetHeight(1.5)
	obstacle:SetEnabled(true)
	ghost:Destroy()
	blur:EndRadialBlur(0.2)
	twirl:EndTwirl(0.2)
	move:GoBackToOriginalPositon(0.2)
	move:GoBackToOriginalRotation(0.2)
	move:GoBackToZoom(0.2)
	WaitWhile(function() return blur:IsBlur() or twirl:IsTwirl() or move:IsMoving() end)
	move:EnabledFollow()
	move:ResetFollowTarget()
	move:Disabled()
end
