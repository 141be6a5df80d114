/*
 * Static helpers for Unity rendering, asset loading and scene objects: lazily cached solid-colour
 * textures and a sprite material, builders and updaters for four-vertex quad meshes, Resources
 * loaders that log and can throw, depth setup for tk2d sprite attach points, a DPI-based unit
 * conversion, a repeating pulse action and recursive layer assignment. The cached assets live in
 * static fields shared by every caller. CreateFullScreenMesh and MetersToPoints read the camera
 * through SceneController.Instance, so calling them can create that controller.
 */
using System;
using UnityEngine;
using tk2dRuntime.TileMap;

namespace Alpha
{
	public static class RuntimeTools
	{
		#region Textures

		private static Texture2D _shadeTexture2D;
		public static Texture2D ShadeTexture2D
		{
			get
			{
				// Unity's overloaded bool test is false for a destroyed texture as well as for
				// null, so a cached texture that was destroyed is rebuilt.
				if (!_shadeTexture2D)
				{
					// Alpha8 stores only the alpha channel, so what this texture keeps is the 0.6
					// alpha.
					_shadeTexture2D = ColorPlaneTexture2D (new Color (0, 0, 0, 0.6f), TextureFormat.Alpha8);
				}
				return _shadeTexture2D;
			}
		}

		private static Texture2D _whiteTexture2D;
		public static Texture2D WhiteTexture2D
		{
			get
			{
				if (!_whiteTexture2D)
				{
					_whiteTexture2D = ColorPlaneTexture2D (new Color (1, 1, 1, 1), TextureFormat.Alpha8);
				}
				return _whiteTexture2D;
			}
		}

		private static Material _shadeMaterial;
		public static Material ShadeMaterial
		{
			get
			{
				if (!_shadeMaterial)
				{
					// Reading ShadeTexture2D here means the first use of the material also creates
					// the texture.
					_shadeMaterial = new Material (Shader.Find ("Sprites/Default"));
					_shadeMaterial.mainTexture = ShadeTexture2D;
				}
				return _shadeMaterial;
			}
		}

		public static Texture2D ColorPlaneTexture2D(Color c, TextureFormat tf)
		{
			// All four pixels get the same colour, so any UV samples c; Apply(false) uploads them
			// without building mip levels.
			Texture2D texture = new Texture2D (2, 2, tf, false);
			texture.SetPixel (0, 0, c);
			texture.SetPixel (0, 1, c);
			texture.SetPixel (1, 0, c);
			texture.SetPixel (1, 1, c);
			texture.Apply(false);

			return texture;
		}

		#endregion

		#region Mesh

		public static Mesh CreateFullScreenMesh()
		{
			// UVs put (0, 0) at the ScreenExtents origin and (1, 1) at the opposite corner, and
			// the triangles 0,1,2 and 0,2,3 split the quad along the diagonal from vertex 0 to
			// vertex 2.
			var rect = SceneController.Instance.tk2dCamera.ScreenExtents;
			var mesh   = new Mesh ();
			mesh.vertices  = new Vector3[] {
				new Vector3 (rect.x                , rect.y                ),
				new Vector3 (rect.x                , rect.y + rect.height  ),
				new Vector3 (rect.x + rect.width   , rect.y + rect.height  ),
				new Vector3 (rect.x + rect.width   , rect.y                )};

			mesh.colors = new Color[] {
				new Color (1, 1, 1, 1),
				new Color (1, 1, 1, 1),
				new Color (1, 1, 1, 1),
				new Color (1, 1, 1, 1)};

			mesh.uv = new Vector2[] {
				new Vector2 (0, 0),
				new Vector2 (0, 1),
				new Vector2 (1, 1),
				new Vector2 (1, 0)
			};

			mesh.triangles = new int[] { 0, 1, 2, 0, 2, 3 };

			return mesh;
		}

		public static Mesh CreateQuadMesh(float x, float y, float w, float h, Color c)
		{
			var mesh   = new Mesh ();
			// MarkDynamic hints that the buffers will be rewritten often, as the UpdateQuadMesh
			// overloads do.
			mesh.MarkDynamic ();
			mesh.vertices  = new Vector3[] {
				new Vector3 (x    , y     ),
				new Vector3 (x    , y + h ),
				new Vector3 (x + w, y + h ),
				new Vector3 (x + w, y     ) };

			mesh.colors = new Color[] { c, c, c, c };

			mesh.uv = new Vector2[] {
				new Vector2 (0, 0),
				new Vector2 (0, 1),
				new Vector2 (1, 1),
				new Vector2 (1, 0)
			};

			mesh.triangles = new int[] { 0, 1, 2, 0, 2, 3 };

			mesh.tangents = new Vector4[] {
				new Vector4 (1, 0, 0, -1),
				new Vector4 (1, 0, 0, -1),
				new Vector4 (1, 0, 0, -1),
				new Vector4 (1, 0, 0, -1)
			};

			mesh.normals = new Vector3[] {
				new Vector3 (0, 0, -1),
				new Vector3 (0, 0, -1),
				new Vector3 (0, 0, -1),
				new Vector3 (0, 0, -1)
			};

			// Bounds are recomputed after the vertices change so culling does not use stale
			// extents.
			mesh.RecalculateBounds ();
			return mesh;
		}

		public static void UpdateQuadMesh(Mesh mesh, float x, float y, float w, float h)
		{
			mesh.vertices  = new Vector3[] {
				new Vector3 (x    , y     ),
				new Vector3 (x    , y + h ),
				new Vector3 (x + w, y + h ),
				new Vector3 (x + w, y     ) };

			mesh.RecalculateBounds ();
		}

		public static void UpdateQuadMesh(Mesh mesh, Vector2 contentSize, Vector2 anchorPoint)
		{
			// The anchor picks which point of the quad sits at the local origin: contentSize (100,
			// 50) with anchor (0.5, 0.5) gives x = -50, y = -25, so the quad spans (-50, -25) to
			// (50, 25).
			var x = -contentSize.x * anchorPoint.x;
			var y = -contentSize.y * anchorPoint.y;

			mesh.vertices  = new Vector3[] {
				new Vector3 (x               , y               ),
				new Vector3 (x               , y + contentSize.y),
				new Vector3 (x + contentSize.x, y + contentSize.y),
				new Vector3 (x + contentSize.x, y              )};

			mesh.RecalculateBounds();
		}

		public static void UpdateQuadMesh(Mesh mesh, Color color)
		{
			// Four colours are written, so the mesh must have exactly four vertices, as the quad
			// builders here produce.
			mesh.colors = new Color[] { color, color, color, color };
		}

		#endregion

		#region Sprites

		public static tk2dSpriteCollectionData LoadSpriteCollectionData(string path, bool throwException = true)
		{
			tk2dSpriteCollectionData atlas = Resources.Load<tk2dSpriteCollectionData>(path);
			// A missing asset is always logged; with throwException false the caller gets null and
			// must check it.
			if (atlas == null)
			{
				Debug.LogError (string.Format("Atlas '{0}' is not found", path));
				if (throwException)
				{
					throw new System.IO.FileNotFoundException (string.Format ("Atlas '{0}' is not found", path));
				}
			}

			return atlas;
		}

		public static tk2dFontData LoadFontData(string path, bool throwException = true)
		{
			tk2dFontData font = Resources.Load<tk2dFontData>(path);
			if (font == null)
			{
				Debug.LogError (string.Format("Font '{0}' is not found", path));
				if (throwException)
				{
					throw new System.IO.FileNotFoundException (string.Format ("Font '{0}' is not found", path));
				}
			}

			return font;
		}

		public static tk2dSpriteAttachPoint CreateSpriteAttachPoints(tk2dSprite sprite, float z, float dz = 0.0f)
		{
			// With z of 0 the attach points are left untouched, even when dz is not 0. Otherwise
			// each point of the current sprite definition gets a depth in turn: z 1 and dz 0.1
			// give 1, 1.1, 1.2 for three points.
			if (z != 0)
			{
				var attachPoints = sprite.GetCurrentSpriteDef().attachPoints;
				foreach (var ap in attachPoints)
				{
					ap.position.z = z;
					z += dz;
				}
			}

			return sprite.gameObject.AddComponent<tk2dSpriteAttachPoint> ();
		}

		public static void UpdateSpriteAttachPoints(tk2dSprite sprite, float z, float dz = 0.0f)
		{
			if (z != 0)
			{
				var attachPoints = sprite.GetCurrentSpriteDef().attachPoints;
				foreach (var ap in attachPoints)
				{
					ap.position.z = z;
					z += dz;
				}
			}

			sprite.ForceBuild ();
		}
		#endregion


		#region Tools
		
		public static float GetDPI()
		{
			// Screen.dpi is 0 when the platform cannot report it, and 160 is used then.
			return Screen.dpi > 0 ? Screen.dpi : 160.0f;
		}

		public static float MetersToPoints(float m)
		{
			// Dividing by 0.0254 turns meters into inches and the DPI turns inches into pixels,
			// which are then divided by PixelsPerMeter: 0.01 m at 160 dpi and 100 pixels per meter
			// gives 0.3937 * 160 / 100 ≈ 0.63.
			return m / 0.0254f * GetDPI() / SceneController.Instance.PixelsPerMeter;
		}

		#endregion


		#region Actions

		public static Action CreatePulseAction(int tag = 0, float scaleBy = 0.0f, float period = 0.0f)
		{
			// Zero means the default, so a zero-size or zero-period pulse cannot be requested.
			if (scaleBy == 0) 
			{
				scaleBy = 0.05f;
			}
			if (period == 0) 
			{
				period = 0.8f;
			}

			// Scales up by scaleBy and back down by the same amount, each half eased and lasting
			// period seconds; with the defaults one cycle takes 1.6 s.
			Action action = new ActionSequence (new ActionFiniteTime[] { new ActionEaseSinInOut (new ActionScaleBy(scaleBy, period, Axes.All)), new ActionEaseSinInOut (new ActionScaleBy(-scaleBy, period, Axes.All))});
			action = new ActionRepeatForever ((ActionInterval)action);
			action.Tag = tag;
			return action;
		}
		#endregion

		#region Misc

		public static void SetLayer(GameObject obj, int layer, bool recurse = true)
		{
			obj.layer = layer;
			if (!recurse) return;

			var transform = obj.transform;

			for (int i = 0; i < transform.childCount; i++) {
				// The recursive call relies on recurse defaulting to true, so descendants at every
				// depth get the layer.
				SetLayer (transform.GetChild (i).gameObject, layer);
			}
		}
		#endregion
	}
}
