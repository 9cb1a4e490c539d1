namespace midaLio;

/// <summary>One shared instance of T for the whole program.</summary>
internal static class Singleton<T> where T : new()
{
    public static T Instance { get; } = new T();
}
