/*
 * Declares an executor that compiled code drives step by step: scope pushes and pops bracket
 * blocks and functions, value and operator calls build up results, and Result returns the final
 * value.
 */
namespace AluminumLua.Executors
{
	public interface IExecutor
	{
		void PushScope();
		void PushBlockScope();
		void PushFunctionScope( string[] argNames );
		LuaContext CurrentScope { get; }
		void PopScope();

		void Constant( LuaObject value );
		void Variable( string identifier );
		void Call( int argCount );
		void TableCreate( int initCount );
		void TableGet();
		void Concatenate();
		void Negate();
		void Add();
		void Subtract();
		void Multiply();
		void Divide();
		void PopStack();
		void Assign( string identifier, bool localScope );
		void TableSet();
		void Return();

		LuaObject Result();
	}
}
