// Stand-in for the AluminumLua interpreter's LuaObject and LuaContext (its other files stay in src/AluminumLua).
namespace AluminumLua
{
	public class LuaObject
	{
	}

	public class LuaContext
	{
	}
}
