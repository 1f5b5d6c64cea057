/// Singleton access to the facades: Instance is whatever was last registered, null until then.
public static class Facades<T> where T : class
{
	private static T _instance;

	public static T Instance { get { return _instance; } }

	public static void Register( T instance )
	{
		_instance = instance;
	}
}
