-- HauntedLua が最初に実行するスクリプト. テーマごとのファイルを読む (dofile は MkLua が Resources から読む).
dofile("Lua/Core.lua")
dofile("Lua/Database.lua")
dofile("Lua/Adventure.lua")
dofile("Lua/Map.lua")
dofile("Lua/Item.lua")
