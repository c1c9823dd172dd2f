return require("Lua.Enemies.Ai").Sarch
