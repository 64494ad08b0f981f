// Stand-in for the Unity engine: AndroidJavaClass. A Java class is a loaded .NET type of
// the same full name (the Android plugin stand-ins); CallStatic runs its public static method of that name.
using System;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class AndroidJavaClass : IDisposable
    {
        readonly Type type;

        public AndroidJavaClass(string className)
        {
            type = AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetType(className)).FirstOrDefault(t => t != null);
            if (type == null)
                throw new Exception("java.lang.ClassNotFoundException: " + className);
        }

        public void CallStatic(string methodName, params object[] args) => Invoke(methodName, args);
        public T CallStatic<T>(string methodName, params object[] args) => (T)Invoke(methodName, args);

        object Invoke(string methodName, object[] args)
        {
            args = args ?? new object[0];
            MethodInfo method = type.GetMethods(BindingFlags.Public | BindingFlags.Static)
                .FirstOrDefault(m => m.Name == methodName && m.GetParameters().Length == args.Length);
            if (method == null)
                throw new Exception("java.lang.NoSuchMethodError: " + type.FullName + "." + methodName);
            return method.Invoke(null, args);
        }

        public void Dispose() { }
    }
}
