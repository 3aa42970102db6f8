/// <summary>
/// Lazily creates a single shared T with its parameterless constructor on first access.
/// </summary>
public class Singleton<T> where T : class, new()
{
    private static T _instance;
    public static T instance
    {
        get
        {
            if (_instance == null)
                _instance = new T();
            return _instance;
        }
    }
}
