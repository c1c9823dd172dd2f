-- ワープポイント (MapObjectScriptWarpPoint): 行き先のシーンの (x, y, z) に rotation_y を向いて移り, 読み込みが終わるまで待つ.
return function(name, scene_name, x, y, z, rotation_y)
	MapSystem.SetPlayerCharacterFirstPosition(Vector3.New(x, y, z), rotation_y)
	SystemForLua.LoadScene(scene_name)
	while SystemForLua.IsSceneLoadFading() do
		coroutine.yield()
	end
end
