return require("Lua.Enemies.Ai").Chase
