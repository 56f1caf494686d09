namespace Soduko.Controller
{
    /// <summary>
    /// 控制器基类: one instance of each controller, made when first asked for.
    /// </summary>
    public class BaseController<T> where T : new()
    {
        private static T instance;

        public static T Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new T();
                }
                return instance;
            }
        }
    }
}
