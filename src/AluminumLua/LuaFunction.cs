/*
 * Signature for native functions: takes an argument array and returns one LuaObject.
 */
namespace AluminumLua
{
	public delegate LuaObject LuaFunction( LuaObject[] args );
}
