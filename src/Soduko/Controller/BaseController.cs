namespace Soduko.Controller
{
    /// <summary>
    /// 控制器基类: one instance of each controller, made when first asked for.
    /// </summary>
    public class BaseController<T> : Singleton<T> where T : new()
    {
    }
}
