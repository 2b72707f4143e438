/// <summary>
/// Lazily creates one shared T on the first Instance read and returns it afterwards.
/// </summary>
public class Singleton<T> where T : new()
{
    public static T m_instance;

    public static T Instance
    {
        get
        {
            if (m_instance == null)
            {
                m_instance = new T();
            }
            return m_instance;
        }
    }
}
