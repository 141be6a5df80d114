// Stands in for UnityEngine.AndroidJavaObject: there is no Java side, so every call does nothing (plain stand-in, device).
using System;

namespace UnityEngine
{
	public class AndroidJavaObject : IDisposable
	{
		public void Call(string methodName, params object[] args)
		{
		}

		public void Dispose()
		{
		}
	}
}
