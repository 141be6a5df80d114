/*
 * Action target over a SpriteRenderer: Color reads and writes its color, and the base class
 * receives the renderer's transform and local mode.
 */
using UnityEngine;

namespace Alpha
{
	public class ActionSpriteRendererTarget : ActionTransformTarget
	{
		public readonly SpriteRenderer Target;

		public ActionSpriteRendererTarget(SpriteRenderer renderer, bool localMode) : base(renderer.transform, localMode)
		{
			Target = renderer;
		}

		public override Color Color
		{
			get { return Target.color; }
			set { Target.color = value; }
		}
	}
}
