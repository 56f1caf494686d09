// Stand-in for the Unity engine: the Android Java bridge. This is a desktop player, so the calls
// are inert: a call does nothing and returns the type's default, a Java object is another inert
// object.
namespace UnityEngine
{
    public class AndroidJavaObject : System.IDisposable
    {
        public AndroidJavaObject(string className, params object[] args) { }

        public void Call(string methodName, params object[] args) { }

        public ReturnType Call<ReturnType>(string methodName, params object[] args) { return Inert<ReturnType>(); }

        public FieldType GetStatic<FieldType>(string fieldName) { return Inert<FieldType>(); }

        public void CallStatic(string methodName, params object[] args) { }

        public ReturnType CallStatic<ReturnType>(string methodName, params object[] args) { return Inert<ReturnType>(); }

        static T Inert<T>()
        {
            if (typeof(T) == typeof(AndroidJavaObject)) return (T)(object)new AndroidJavaObject("");
            return default(T);
        }

        public void Dispose() { }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className) { }
    }
}
