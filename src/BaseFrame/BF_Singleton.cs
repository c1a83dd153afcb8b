namespace BaseFrame
{
    /// <summary>
    /// Plain (non-component) singleton, made on first use of Instance.
    /// </summary>
    public class BF_Singleton<T> where T : class, new()
    {
        private static T _instance;

        public static T Instance
        {
            get
            {
                if (_instance == null)
                    _instance = new T();
                return _instance;
            }
        }
    }
}
