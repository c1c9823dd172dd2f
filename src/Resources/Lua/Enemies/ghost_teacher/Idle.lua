return require("Lua.Enemies.Ai").Idle
