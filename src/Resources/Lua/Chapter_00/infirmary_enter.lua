-- 第00章 保健室に入ったとき: 敵のレーダーを出す.
return function()
	MapSystem.SetEnemyRadarVisible(true)
end
