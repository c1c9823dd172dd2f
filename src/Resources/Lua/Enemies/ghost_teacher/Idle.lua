return dofile("Lua/Enemies/Ai.lua").Idle
