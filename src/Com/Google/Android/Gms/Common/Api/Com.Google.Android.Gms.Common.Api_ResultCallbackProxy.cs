/*
 * Adapts a Java ResultCallback into C#: both onResult overloads forward to the abstract OnResult
 * that subclasses implement. The Java-object overload builds an R from the object's raw pointer.
 * It prefers an R constructor taking that pointer, and otherwise creates a default R and fills it
 * with Marshal.PtrToStructure.
 */
using Com.Google.Android.Gms.Common.Api;
using Google.Developers;
using System;
using System.Reflection;
using System.Runtime.InteropServices;
using UnityEngine;

namespace Com.Google.Android.Gms.Common.Api {
	public abstract class ResultCallbackProxy<R>: JavaInterfaceProxy, ResultCallback<R> where R : Result
	{
		private const string CLASS_NAME = "com/google/android/gms/common/api/ResultCallback";

		public abstract void OnResult(R arg_Result_1);

		public ResultCallbackProxy() : base(CLASS_NAME) {}

		public void onResult(R arg_Result_1) {
			OnResult (arg_Result_1);
		}

		/// <summary>
		/// Proxy the onResult, and emulate XKT's Result Marshaller
		/// </summary>
		/// <param name="arg_Result_1">Argument result 1.</param>
		public void onResult(AndroidJavaObject arg_Result_1) {
			IntPtr rawObject = arg_Result_1.GetRawObject ();

			R aResult;
			// GetRawObject returns an IntPtr, so this looks for an R constructor with a single
			// IntPtr parameter.
			ConstructorInfo constructor = typeof(R).GetConstructor (new Type[]{rawObject.GetType ()});
			if (constructor != null) {
				aResult = (R)constructor.Invoke (new object[]{ rawObject });
			} else {
				// Fallback needs a public parameterless R constructor; the pointed-to data is then
				// copied into the new instance's fields.
				aResult = (R)typeof(R).GetConstructor (new Type[]{}).Invoke (new object[]{});
				Marshal.PtrToStructure(rawObject, aResult);
			}
			OnResult (aResult);
		}

	}
}
