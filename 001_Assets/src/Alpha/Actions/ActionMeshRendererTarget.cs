/*
 * Action target over a MeshRenderer: Color reads and writes its material's colour, and the base
 * class receives the renderer's transform and local mode.
 */
using UnityEngine;

namespace Alpha
{
	public class ActionMeshRendererTarget : ActionTransformTarget
	{
		private readonly MeshRenderer _renderer;

		public ActionMeshRendererTarget(MeshRenderer renderer, bool localMode) : base(renderer.transform, localMode)
		{
			_renderer = renderer;
		}

		public override Color Color
		{
			get { return _renderer.material.color; }
			set { _renderer.material.color = value; }
		}
	}
}
