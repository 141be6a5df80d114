// Stands in for UnityEngine.Camera: an orthographic camera over the fixed portrait screen, one world unit a pixel, centred on its position (plain stand-in, engine).
using System.Linq;
using UnityEngine.Rendering;

namespace UnityEngine
{
	public class Camera : Behaviour
	{
		public static Camera main
		{
			get { return Engine.Objects.Where(g => g.activeInHierarchy).SelectMany(g => g._components.OfType<Camera>()).FirstOrDefault(c => c.enabled); }
		}

		public Color backgroundColor { get; set; }

		public Vector3 WorldToScreenPoint(Vector3 position)
		{
			return position - transform.position + new Vector3(Screen.width * 0.5f, Screen.height * 0.5f, 0);
		}

		public Vector3 ScreenToWorldPoint(Vector3 position)
		{
			return position + transform.position - new Vector3(Screen.width * 0.5f, Screen.height * 0.5f, 0);
		}

		public CommandBuffer[] GetCommandBuffers(CameraEvent evt)
		{
			return new CommandBuffer[0];
		}
	}
}
