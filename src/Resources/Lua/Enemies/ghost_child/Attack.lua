return require("Lua.Enemies.Ai").Attack
