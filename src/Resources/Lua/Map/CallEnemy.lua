-- 敵を呼ぶトリガー (EnemyCaller): 呼んだことをトリガーの名前のフラグに残す (この章ではもう呼ばない).
return function(name)
	SetAdvFlag(name)
end
