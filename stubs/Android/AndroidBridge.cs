// Stand-in for the Android device/Java plugin bridge (UnityEngine): AndroidJavaClass, AndroidJavaObject, AndroidJNI, AndroidJNIHelper, jvalue, AndroidJavaException
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public class AndroidJavaException : Exception
	{
		public AndroidJavaException(string message) : base(message) { }
	}

	/// <summary>
	/// A Java object or class: calls go by reflection to the C# stand-in class registered under the
	/// Java class's simple name (the segment after the last '.' or '$'), method name for method name.
	/// </summary>
	public class AndroidJavaObject : IDisposable
	{
		// Stand-ins live in namespace AndroidDevice; "java.lang.String" is a .NET string.
		private static readonly Dictionary<string, Type> _classes = typeof(AndroidJavaObject).Assembly.GetTypes()
			.Where(t => t.Namespace == "AndroidDevice" && t.IsClass && !t.IsNested && !t.Name.Contains('<'))
			.ToDictionary(t => t.Name);

		internal readonly string _className;
		internal readonly Type _type;
		internal readonly object _target;

		public AndroidJavaObject(string className, params object[] args) : this(className)
		{
			if (_type == typeof(string)) {
				_target = args.Length > 0 ? Unwrap(args[0]) as string : string.Empty;
				return;
			}
			object[] unwrapped;
			ConstructorInfo ctor = _type.GetConstructors(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance)
				.FirstOrDefault(c => Bind(c.GetParameters(), args, out unwrapped));
			if (ctor == null) {
				throw new AndroidJavaException("java.lang.NoSuchMethodError: no constructor of " + className + " takes " + args.Length + " arguments");
			}
			Bind(ctor.GetParameters(), args, out unwrapped);
			_target = ctor.Invoke(BindingFlags.DoNotWrapExceptions, null, unwrapped, null);
		}

		protected AndroidJavaObject(string className)
		{
			_className = className;
			string simpleName = className.Substring(className.LastIndexOfAny(new[] { '.', '$', '/' }) + 1);
			if (className == "java.lang.String") {
				_type = typeof(string);
			} else if (!_classes.TryGetValue(simpleName, out _type)) {
				throw new AndroidJavaException("java.lang.ClassNotFoundException: " + className);
			}
		}

		internal AndroidJavaObject(object target)
		{
			_target = target;
			_type = target.GetType();
			_className = _type.Name;
		}

		public void Call(string methodName, params object[] args) { Invoke(_target, methodName, args); }

		public T Call<T>(string methodName, params object[] args) { return Result<T>(Invoke(_target, methodName, args)); }

		public void CallStatic(string methodName, params object[] args) { Invoke(null, methodName, args); }

		public T CallStatic<T>(string methodName, params object[] args) { return Result<T>(Invoke(null, methodName, args)); }

		public T GetStatic<T>(string fieldName)
		{
			const BindingFlags flags = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Static;
			FieldInfo field = _type.GetField(fieldName, flags);
			if (field != null) {
				return Result<T>(field.GetValue(null));
			}
			PropertyInfo property = _type.GetProperty(fieldName, flags);
			if (property != null) {
				return Result<T>(property.GetValue(null));
			}
			throw new AndroidJavaException("java.lang.NoSuchFieldError: no static field with name='" + fieldName + "' in " + _className);
		}

		public IntPtr GetRawObject() { return AndroidJNI.Handle(this); }

		public IntPtr GetRawClass() { return AndroidJNI.Handle(_type); }

		public void Dispose() { AndroidJNI.Release(this); }

		internal object Invoke(object target, string methodName, object[] args)
		{
			args = args ?? new object[0];
			BindingFlags flags = BindingFlags.Public | BindingFlags.NonPublic | (target == null ? BindingFlags.Static : BindingFlags.Instance);
			foreach (MethodInfo method in _type.GetMethods(flags)) {
				object[] unwrapped;
				if (method.Name == methodName && Bind(method.GetParameters(), args, out unwrapped)) {
					return method.Invoke(target, BindingFlags.DoNotWrapExceptions, null, unwrapped, null);
				}
			}
			throw new AndroidJavaException("java.lang.NoSuchMethodError: no " + (target == null ? "static " : "") + "method with name='"
				+ methodName + "' and " + args.Length + " arguments in class " + _className);
		}

		private static bool Bind(ParameterInfo[] parameters, object[] args, out object[] unwrapped)
		{
			unwrapped = new object[args.Length];
			if (parameters.Length != args.Length) {
				return false;
			}
			for (int i = 0; i < args.Length; i++) {
				Type type = parameters[i].ParameterType;
				object arg = type == typeof(AndroidJavaObject) ? args[i] : Unwrap(args[i]);
				if (arg == null || type.IsInstanceOfType(arg)) {
					unwrapped[i] = arg;
				} else if (type.IsPrimitive && arg is IConvertible && arg.GetType().IsPrimitive && arg.GetType() != typeof(bool) && type != typeof(bool)) {
					unwrapped[i] = Convert.ChangeType(arg, type, CultureInfo.InvariantCulture);
				} else {
					return false;
				}
			}
			return true;
		}

		private static object Unwrap(object arg)
		{
			AndroidJavaObject javaObject = arg as AndroidJavaObject;
			return javaObject != null ? javaObject._target : arg;
		}

		private static T Result<T>(object result)
		{
			if (result == null) {
				return default(T);
			}
			if (result is T) {
				return (T)result;
			}
			if (typeof(T) == typeof(AndroidJavaObject)) {
				return (T)(object)new AndroidJavaObject(result);
			}
			return (T)Convert.ChangeType(result, typeof(T), CultureInfo.InvariantCulture);
		}
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className) : base(className) { }
	}

	/// <summary>
	/// A JNI argument: l holds a reference handle for objects and strings.
	/// </summary>
	public struct jvalue
	{
		public bool z;
		public int i;
		public long j;
		public float f;
		public double d;
		public IntPtr l;
	}

	/// <summary>
	/// JNI references are handles into a table of the bridge's objects; a method ID is a handle
	/// to a (class, method name) pair.
	/// </summary>
	public static class AndroidJNI
	{
		private static readonly Dictionary<IntPtr, object> _handles = new Dictionary<IntPtr, object>();
		private static long _nextHandle = 1;

		internal static IntPtr Handle(object value)
		{
			lock (_handles) {
				foreach (KeyValuePair<IntPtr, object> pair in _handles) {
					if (Equals(pair.Value, value)) {
						return pair.Key;
					}
				}
				IntPtr handle = new IntPtr(_nextHandle++);
				_handles[handle] = value;
				return handle;
			}
		}

		internal static object Resolve(IntPtr handle)
		{
			lock (_handles) {
				object value;
				if (!_handles.TryGetValue(handle, out value)) {
					throw new AndroidJavaException("JNI ERROR: invalid reference " + handle);
				}
				return value;
			}
		}

		internal static void Release(object value)
		{
			lock (_handles) {
				foreach (IntPtr key in _handles.Where(p => ReferenceEquals(p.Value, value)).Select(p => p.Key).ToList()) {
					_handles.Remove(key);
				}
			}
		}

		public static IntPtr CallObjectMethod(IntPtr obj, IntPtr methodID, jvalue[] args)
		{
			AndroidJavaObject target = (AndroidJavaObject)Resolve(obj);
			string methodName = ((KeyValuePair<Type, string>)Resolve(methodID)).Value;
			// Only the l field of each argument is read, so a primitive argument arrives as null,
			// unlike Unity's JNI call, which passes the primitive's value.
			object[] values = args.Select(a => a.l == IntPtr.Zero ? null : Resolve(a.l)).ToArray();
			object result = target.Invoke(target._target, methodName, values);
			return result == null ? IntPtr.Zero : Handle(result);
		}
	}

	public static class AndroidJNIHelper
	{
		public static IntPtr GetMethodID(IntPtr javaClass, string methodName, string signature)
		{
			Type type = (Type)AndroidJNI.Resolve(javaClass);
			// The signature appears only in the error message, and a method is found by name
			// alone, unlike Unity, which looks a method up by its name and signature.
			if (!type.GetMethods().Any(m => m.Name == methodName)) {
				throw new AndroidJavaException("java.lang.NoSuchMethodError: no method with name='" + methodName + "' signature='" + signature + "' in " + type.Name);
			}
			return AndroidJNI.Handle(new KeyValuePair<Type, string>(type, methodName));
		}

		/// <summary>
		/// Objects and strings become references; primitives fill their own field.
		/// </summary>
		public static jvalue[] CreateJNIArgArray(object[] args)
		{
			jvalue[] values = new jvalue[args.Length];
			for (int n = 0; n < args.Length; n++) {
				object arg = args[n];
				// Byte, char and short values fall through to the last branch and become
				// references here, while Unity's jvalue gives each of them its own field.
				if (arg is bool) values[n].z = (bool)arg;
				else if (arg is int) values[n].i = (int)arg;
				else if (arg is long) values[n].j = (long)arg;
				else if (arg is float) values[n].f = (float)arg;
				else if (arg is double) values[n].d = (double)arg;
				else if (arg != null) values[n].l = AndroidJNI.Handle(arg);
			}
			return values;
		}
	}
}
