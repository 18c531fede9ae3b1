// Stand-in for the Java bridge of the Google Play Games plug-in (Google.Developers, and the Java API types in
// Com.Google.Android.Gms.Common.Api): no Java runs here, so a wrapper records the class it would create.
using System;

namespace Google.Developers
{
    public class JavaObjWrapper
    {
        public IntPtr RawObject { get; private set; }
        public string JavaClass { get; private set; }
        public object[] Arguments { get; private set; }

        public JavaObjWrapper() { }

        public JavaObjWrapper(IntPtr rawObject) { RawObject = rawObject; }

        public void CreateInstance(string className, params object[] args)
        {
            JavaClass = className;
            Arguments = args;
        }
    }

    public class JavaInterfaceProxy
    {
        public readonly string javaInterface;
        public JavaInterfaceProxy(string javaInterface) { this.javaInterface = javaInterface; }
    }
}

namespace Com.Google.Android.Gms.Common.Api
{
    public interface Result { }

    public interface ResultCallback<R> where R : Result
    {
        void OnResult(R result);
    }

    public class GoogleApiClient : global::Google.Developers.JavaObjWrapper
    {
        public GoogleApiClient(IntPtr rawObject) : base(rawObject) { }
    }
}
