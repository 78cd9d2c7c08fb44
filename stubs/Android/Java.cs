// Stand-in of Mono.Android's Java.Lang: the base of the bound Java classes.
using System;
using Android.Runtime;

namespace Java.Lang
{
    public class Object : IDisposable
    {
        public Object() { }

        public Object(IntPtr javaReference, JniHandleOwnership transfer) { }

        public void Dispose() { }
    }

    public class RuntimeException : System.Exception
    {
        public RuntimeException(string message) : base(message) { }
    }
}
