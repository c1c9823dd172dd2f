return dofile("Lua/Enemies/Ai.lua").Chase
