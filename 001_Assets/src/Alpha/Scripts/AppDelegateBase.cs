/*
 * Base for the app's lifecycle hooks: ApplicationInit is required, and the active, resign and quit
 * hooks do nothing by default.
 */
using UnityEngine;

namespace Alpha
{
	public abstract class AppDelegateBase : MonoBehaviour
	{
		public bool IsActive;

		public abstract void ApplicationInit();

		public virtual void ApplicationBecomeActive()
		{
		}

		public virtual void ApplicationResignActive()
		{
		}

		public virtual void ApplicationQuit()
		{
		}
	}
}
