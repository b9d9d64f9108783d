// Stand-in for UnityEngine.AndroidJavaObject/AndroidJavaClass/AndroidJavaException (Unity engine, not on
// this machine): "com.x.Y" is the C# type of that full name among the loaded assemblies (stubs/Android);
// CallStatic invokes its public static method of that name and argument count.
using System;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class AndroidJavaException : Exception
    {
        public AndroidJavaException(string message) : base(message) { }
    }

    public class AndroidJavaObject : IDisposable
    {
        internal Type type;

        /// <summary>Holds no native reference here, so there is nothing to release.</summary>
        public void Dispose() { }

        public void CallStatic(string methodName, params object[] args) => Invoke(methodName, args);
        public T CallStatic<T>(string methodName, params object[] args)
        {
            object r = Invoke(methodName, args);
            return r == null ? default : (T)System.Convert.ChangeType(r, typeof(T));
        }

        /// <summary>Arguments are converted to the parameter types (int/long/bool/string); an exception in
        /// the method comes back as an AndroidJavaException, as a Java one would.</summary>
        object Invoke(string name, object[] args)
        {
            args = args ?? new object[0];
            MethodInfo m = type.GetMethods(BindingFlags.Public | BindingFlags.Static)
                .FirstOrDefault(x => x.Name == name && x.GetParameters().Length == args.Length)
                ?? throw new AndroidJavaException("java.lang.NoSuchMethodError: no static method \"" + name + "\" in " + type.FullName);
            ParameterInfo[] ps = m.GetParameters();
            object[] conv = args.Select((a, i) => a == null || ps[i].ParameterType.IsInstanceOfType(a) ? a
                : System.Convert.ChangeType(a, ps[i].ParameterType)).ToArray();
            try { return m.Invoke(null, conv); }
            catch (TargetInvocationException e) { throw new AndroidJavaException(e.InnerException.GetType().FullName + ": " + e.InnerException.Message); }
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className)
        {
            type = World.Assemblies.Select(a => a.GetType(className)).FirstOrDefault(t => t != null)
                ?? throw new AndroidJavaException("java.lang.ClassNotFoundException: " + className);
        }
    }
}
