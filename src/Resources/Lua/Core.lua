-- 値クラスと共通の関数.

-- フィールド名の並びからクラスを作る. New(...) は並びの順に値を受け取り, 省略は defaults の値.
local function ValueClass(fields, defaults)
	local class = {}
	class.__index = class
	function class.New(...)
		local values = {...}
		local self = setmetatable({}, class)
		for i, field in ipairs(fields) do
			self[field] = values[i] or defaults[i]
		end
		return self
	end
	return class
end

-- C# の Adventure.Vector2/Vector3/Quaternion, ForUniLua.Color が作って読む.
Vector2    = ValueClass({"x_", "y_"}, {0, 0})
Vector3    = ValueClass({"x_", "y_", "z_"}, {0, 0, 0})
Quaternion = ValueClass({"x", "y", "z", "w"}, {0, 0, 0, 1})
Color      = ValueClass({"r", "g", "b", "a"}, {0, 0, 0, 1})

-- 行の配列 rows で row[key] == value の最初の行番号 (無ければ 0).
function SearchTable(rows, key, value)
	for i, row in ipairs(rows) do
		if row[key] == value then
			return i
		end
	end
	return 0
end

-- データの値を表示する文字列に (nil は空文字列).
function StringEncode(value)
	return value == nil and "" or tostring(value)
end
