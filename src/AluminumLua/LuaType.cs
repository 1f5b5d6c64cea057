/*
 * Enumerates Lua value types; nil is zero, so default(LuaType) is nil.
 */
namespace AluminumLua
{
	public enum LuaType
	{
		nil			= 0,
		boolean		= 1,
		number		= 2,
		@string		= 3,
		userdata	= 4,
		function	= 5,
		thread		= 6,
		table		= 7
	}
}
