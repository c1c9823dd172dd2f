return dofile("Lua/Enemies/Ai.lua").Attack
