return dofile("Lua/Enemies/Ai.lua").Sarch
