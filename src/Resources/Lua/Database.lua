-- 画面とゲームが読むデータ.

Database = {}

-- 画面の文字列.
Database.StringTable = {
	yes = "はい",
	no = "いいえ",
	unknown = "？？？",
	play_time = "PLAY TIME {0}:{1}:{2}",
	adventure_menu = {
		explain = {
			"持っているアイテムを確認します。",
			"音量などの設定を変更します。",
			"最後にセーブしたところから再開します。",
			"タイトル画面へ戻ります。",
		},
		return_to_title_message = {
			"タイトル画面へ戻りますか？\nセーブしていない進行は失われます。",
			"システムデータをセーブしてからタイトル画面へ戻りますか？",
		},
	},
	option = {
		"BGM・効果音・ボイスの音量を設定します。",
		"校内で見つけた名札を確認します。",
		"到達したエンディングを確認します。",
	},
	volume_setting = {
		explain = {
			"BGMの音量を設定します。",
			"システム音の音量を設定します。",
			"効果音の音量を設定します。",
			"ボイスの音量を設定します。",
		},
		volume_reset = {"音量を初期設定に戻しますか？"},
		message_to_save_system_data = {"設定を保存しますか？"},
	},
	name_tag = {
		cause_of_death = "死因",
		chapter = "発見した章",
		age_format = "{0}歳",
	},
	bonus = {
		"ゲーム中に見たイベント画像を鑑賞します。",
		"ゲーム中のBGMを鑑賞します。",
		"バイノーラル録音のボイスを鑑賞します。",
		"キャストからのメッセージを鑑賞します。",
		"天神小学校にまつわる知識を確認します。",
	},
	voice_list = {"プログラムリストをクリアしますか？"},
	save = {
		title = "天神小学校の怪",
		detail = "廃校に閉じ込められた生徒たちの記録",
	},
}

-- マップ名 (シーン名 -> 表示名).
Database.MapName = {
	school_entrance = "本校舎 昇降口",
	school_corridor_1f = "本校舎 1F 廊下",
	infirmary = "保健室",
}

-- 仲間になるキャラクター.
Database.Character = {
	{id = "ayumi", name = "あゆみ", menu_icon = "menu_icon_ayumi", hp = 100, black = 100, model_name = "ayumi", model_scale = 1.0, animator_controller = "player_female"},
	{id = "naomi", name = "直美", menu_icon = "menu_icon_naomi", hp = 110, black = 90, model_name = "naomi", model_scale = 1.0, animator_controller = "player_female"},
	{id = "yoshiki", name = "良樹", menu_icon = "menu_icon_yoshiki", hp = 130, black = 80, model_name = "yoshiki", model_scale = 1.05, animator_controller = "player_male"},
}

-- 敵 (AI は Lua/Enemies/<id>/Idle|Sarch|Chase|Attack).
Database.Enemy = {
	{id = "ghost_child", name = "赤い服の子供", model_name = "ghost_child", model_scale = 0.8, animator_controller = "enemy_child",
	 walk_speed = 1.2, run_speed = 3.0, sarch_radius = 1.5, sarch_distance = 6.0, lost_sight_time = 4.0,
	 randam_distance_x = 3.0, randam_distance_z = 3.0, atk_hp = 10, atk_black = 5,
	 start_atk_radius_rate = 0.6, valid_atk_radius_rate = 0.5, valid_atk_distance_rate = 0.3, valid_atk_time = 0.4,
	 atk_effect = "effect_blood", visible_aura = true, visible_black_aura = false},
	{id = "ghost_teacher", name = "首の無い教師", model_name = "ghost_teacher", model_scale = 1.1, animator_controller = "enemy_adult",
	 walk_speed = 1.0, run_speed = 3.6, sarch_radius = 2.0, sarch_distance = 8.0, lost_sight_time = 6.0,
	 randam_distance_x = 4.0, randam_distance_z = 2.0, atk_hp = 25, atk_black = 15,
	 start_atk_radius_rate = 0.7, valid_atk_radius_rate = 0.6, valid_atk_distance_rate = 0.35, valid_atk_time = 0.6,
	 atk_effect = "effect_black", visible_aura = true, visible_black_aura = true},
}

-- アイテム (use_effect と effect_value は Lua/Item.lua の効果, use_event はイベントで使うもの).
Database.Item = {
	{id = "item01", sort_id = 1, icon_id = "item_icon_01", name = "救急箱", desc = "包帯と消毒液が入っている。\n体力を50回復する。", use_effect = "RecoverHp", effect_value = 50, select_target = true},
	{id = "item02", sort_id = 2, icon_id = "item_icon_02", name = "お札", desc = "古い神社のお札。\n黒化度を30下げる。", use_effect = "ReduceBlack", effect_value = 30, select_target = true},
	{id = "item06", sort_id = 6, icon_id = "item_icon_06", name = "乾電池", desc = "懐中電灯の電池を50回復する。", use_effect = "ChargeBattery", effect_value = 50},
	{id = "item10", sort_id = 10, icon_id = "item_icon_10", name = "保健室の鍵", desc = "錆びた鍵。札に「保健室」と書かれている。", use_event = true},
}

-- 名札 (chapter は章の番号).
Database.NameTag = {
	{chapter = "1", group = "私立天神小学校", name = "田中 ユキ", age = "9", sex = "女", cause_of_death = "階段からの転落", affiliation = "3年2組", icon = "nametag_icon_01"},
	{chapter = "1", group = "如月学園高等学校", name = "佐藤 健一", age = "17", sex = "男", cause_of_death = "不明 (首に絞められた痕)", affiliation = "2年9組", icon = "nametag_icon_02"},
	{chapter = "2", group = "白檀高等学校", name = "森 かおり", age = "16", sex = "女", cause_of_death = "衰弱死", affiliation = "1年3組", icon = "nametag_icon_03"},
}

-- 名札の学校の絞り込み (1番目が学校の並び).
Database.NameTagSortList = {
	{"All Schools", "私立天神小学校", "如月学園高等学校", "白檀高等学校"},
}

-- 章ごとのエンディングの数.
Database.EndingList = {
	chapter0 = 1, chapter1 = 2, chapter2 = 2, chapter3 = 3, chapter4 = 2, chapter5 = 3,
	chapter6 = 2, chapter7 = 3, chapter8 = 2, chapter9 = 4, chapter10 = 1,
	ex_chapter1 = 1, ex_chapter2 = 1, ex_chapter3 = 2,
}

-- アルバム (id は SystemData の album_flags の番号).
Database.AlbumList = {
	{id = 0, file_name = "event_001", group = "chapter01", thumbnail = "album_thumbnail_001", movie = false},
	{id = 1, file_name = "event_002", group = "chapter01", thumbnail = "album_thumbnail_002", movie = false},
	{id = 2, file_name = "OP_MOVIE", group = "movie", thumbnail = "album_thumbnail_op", movie = true},
	{id = 3, file_name = "event_003", group = "chapter02", thumbnail = "album_thumbnail_003", movie = false},
	{id = 4, file_name = "event_004", group = "chapter03", thumbnail = "album_thumbnail_004", movie = false},
	{id = 5, file_name = "event_005", group = "chapter04", thumbnail = "album_thumbnail_005", movie = false},
	{id = 6, file_name = "event_006", group = "chapter05", thumbnail = "album_thumbnail_006", movie = false},
	{id = 7, file_name = "event_007", group = "chapter06", thumbnail = "album_thumbnail_007", movie = false},
}

-- BGM (id は bgm_flags の番号).
Database.BGMList = {
	{id = 0, song_title = "天神小学校", file_name = "CORP-BD-BGM011-TITLE"},
	{id = 1, song_title = "追跡者", file_name = "CORP-BD-BGM021-CHASE"},
	{id = 2, song_title = "止まない雨", file_name = "CORP-BD-BGM032-RAIN"},
}

-- バイノーラルボイス (id は binaural_voice_flags の番号).
Database.BinauralVoice = {
	{id = 0, voice_title = "おやすみなさい", file_name = "BV-AYUMI-001", chara_name = "あゆみ", subtitle = "……ねえ、眠れないの？ 朝まで一緒にいてあげる。"},
	{id = 1, voice_title = "後ろにいるよ", file_name = "BV-AYUMI-002", chara_name = "あゆみ", subtitle = "振り向いちゃ駄目。……まだ、そこにいるから。"},
	{id = 2, voice_title = "保健室", file_name = "BV-NAOMI-001", chara_name = "直美", subtitle = "じっとしてて。すぐに手当てするから。"},
}

-- キャストメッセージ (id は cast_message_flags の番号).
Database.CastMessage = {
	unknown_image = "castmessage_unknown",
	{id = 0, image_file = "castmessage_ayumi", sound_file = "CAST-AYUMI", message_file = "cast_message_ayumi"},
	{id = 1, image_file = "castmessage_naomi", sound_file = "CAST-NAOMI", message_file = "cast_message_naomi"},
}

-- 基礎知識 (id は basic_knowledge_flags の番号).
Database.BasicKnowledge = {
	{id = 0, category = "場所", list_name = "天神小学校", file_name = "basicknowledge_icon_school",
	 desc1 = "かつて取り壊された木造の小学校。", desc2 = "ある“おまじない”をした者が迷い込むという。", desc3 = "出口は見つかっていない。"},
	{id = 1, category = "場所", list_name = "保健室", file_name = "basicknowledge_icon_infirmary",
	 desc1 = "本校舎1階の奥にある。", desc2 = "鍵がかかっている。", desc3 = ""},
	{id = 2, category = "おまじない", list_name = "しあわせの紙人形", file_name = "",
	 desc1 = "紙人形を全員で引っ張り、", desc2 = "おまじないの言葉を人数分唱える。", desc3 = "一度始めたら、止めてはいけない。"},
}
