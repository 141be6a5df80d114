/*
 * A scene-wide controller kept to one instance per application, either found in the scene or
 * created from a camera prefab. It forwards quit, pause and resume to the AppDelegateBase on its
 * own object and advances the shared ActionManager each frame. It also provides camera
 * measurements, visits root objects to destroy or message them, toggles touch input, and runs web
 * requests and screen captures as coroutines on itself. Init must run once before the delegate is
 * used; Awake and the Instance getter both guard it with _inited.
 */
using System.Collections;
using UnityEngine;
using System.Collections.Generic;
using UnityStandardAssets.ImageEffects;
using SuperBlur;

namespace Alpha
{
	public class SceneController : MonoBehaviour
	{
		public delegate void ForEachRootGameObjectDelegate (GameObject go);

		/// <summary>
		/// This flag is static so it outlives the instance. Once OnApplicationQuit sets it, the
		/// Instance getter stops creating new controllers.
		/// </summary>
		private static bool _isShuttingDown = false;
		private bool _inited                = false;
		private AppDelegateBase _appDelegate;
		private string _currentSceneName;

		private static SceneController _instance = null;
		public DialogsPool DialogsPool;
		public readonly NotificationPool NotificationPool = new NotificationPool();

		public SceneController()
		{
		}

		public static SceneController Instance
		{
			get
			{
				if (!_instance)
				{
					_instance = FindObjectOfType<SceneController> ();
					if (!_instance && !_isShuttingDown)
					{
						// Instantiate runs the prefab's Awake at once when its object is active,
						// and that Awake sets _instance and calls Init; the _inited check keeps
						// Init from running twice.
						GameObject obj = Instantiate(Resources.Load<GameObject>("Prefabs/tk2dCamera"));
						_instance = obj.GetComponent<SceneController>();						
						if (!_instance._inited)
						{
							_instance.Init();
						}
					}
				}
				return _instance;
			}
		}

		#region ActionManager
		private ActionManager _actionManager = null;
		public ActionManager ActionManager
		{
			get {
				if (_actionManager == null) {
					_actionManager = new ActionManager ();
				}
				return _actionManager;
			}
		}

		#endregion

		[Header("Unity Objects")]
		public Camera camera;
		public tk2dCamera tk2dCamera;
		public TouchScript.TouchManager TouchManager;
		public TouchScript.InputSources.MobileInput MobileInput;
		public TouchScript.InputSources.MouseInput MouseInput;
		public ColorCorrectionCurves GrayscaleEffect;
		public SuperBlur.SuperBlur BlurEffect;
		public GradientBack BackSpot;

		private void Awake()
		{
			if (!_instance)
			{
				_instance = this;
				_instance.Init();
			}
			else if (this != _instance)
			{
				// A second controller, such as one in a newly loaded scene, is destroyed so only
				// the first survives.
				DestroyImmediate(gameObject);
			}
			else if (!_inited)
			{
				_instance.Init();
			}
		}

		private void OnDestroy()
		{
			if (this == _instance)
			{
				_instance = null;
			}
		}

		void OnApplicationQuit()
		{
			_isShuttingDown = true;
			// Quitting is first handled as a pause, so an active delegate gets resign-active
			// before quit.
			OnApplicationPause(true);
			_appDelegate.ApplicationQuit();
		}

		void OnApplicationPause(bool pause)
		{
			// IsActive keeps each transition from firing twice: a pause while inactive, or a
			// resume while active, does nothing.
			if(pause && _appDelegate.IsActive)
			{
				_appDelegate.ApplicationResignActive();
				_appDelegate.IsActive = false;
			}

			if(!pause && !_appDelegate.IsActive)
			{
				_appDelegate.ApplicationBecomeActive();
				_appDelegate.IsActive = true;
			}
		}

		private void Init()
		{
			_inited = true;
			// The controller and its camera object are kept across scene loads.
			DontDestroyOnLoad(gameObject);

			if (Application.isPlaying)
			{
				_appDelegate = gameObject.GetComponent<AppDelegateBase>();
			}

			DialogsPool = new DialogsPool();

			_appDelegate.ApplicationInit();
			_appDelegate.ApplicationBecomeActive();

			// Если iPhone х
			if (Hive.iPhone.IsIPhoneX)
			{
				camera.backgroundColor = Color.black;
				BackSpot.Grad.Color1 = Color.black;
				BackSpot.Grad.Opacity = 0.5f;
			}
		}

		private void Update()
		{
			ActionManager.Update(Time.deltaTime);
		}

		// Tools
		public Vector2 CameraResolution()
		{
			return new Vector2(tk2dCamera.nativeResolutionWidth, tk2dCamera.nativeResolutionHeight);
		}

		public Vector2 CameraViewSize()
		{
			return new Vector2(tk2dCamera.ScreenExtents.width, tk2dCamera.ScreenExtents.height);
		}

		public Vector2 CameraViewCenter()
		{
			// This is half the view size and is not shifted by the ScreenExtents position: a 1024
			// by 768 view gives (512, 384).
			Vector2 point = CameraViewSize();
			point.x /= 2;
			point.y /= 2;
			return point;
		}

		public float PixelsPerMeter
		{
			get { return tk2dCamera.CameraSettings.orthographicPixelsPerMeter;}
		}

		// Scenes
		public string CurrentSceneName
		{
			get
			{
				return _currentSceneName;
			}
			set 
			{
				_currentSceneName = value;
			}
		}

		public static bool IsShuttingDown
		{
			get
			{
				return _isShuttingDown;
			}
		}

		public void ForEachRootGameObject(ICollection<GameObject> exclusions, ForEachRootGameObjectDelegate proc)
		{
			string[] exclusionsByObjectName = { "UnityFacebookSDKPlugin" };

			// FindObjectsOfType returns only active objects, so inactive roots are never visited.
			Transform[] ts = FindObjectsOfType<Transform>();
			foreach (Transform t in ts)
			{
				if (t != null && t.parent == null)
				{
					// Skip some special objects
					if (t == transform) continue;
					// The controller's own transform, when it is a root, and hidden objects are
					// skipped, along with the given exclusions and the listed names.
					if ((t.gameObject.hideFlags & HideFlags.HideInHierarchy) != 0) continue;
					if (exclusions != null && exclusions.Contains(t.gameObject)) continue;

					// Skip some special objects, which are named "UnityFacebookSDKPlugin"
					if (System.Array.FindIndex(exclusionsByObjectName, delegate(string s) { return s == t.gameObject.name; }) >= 0) continue;

					proc(t.gameObject);
				}
			}
		}

		public void DestroyAllObjects(ICollection<GameObject> exclusions)
		{
			// Every visited root is destroyed immediately; the controller survives through the
			// self check.
			ForEachRootGameObject(exclusions, DestroyImmediate);
		}

		public void BroadcastMessageInScene(string methodName)
		{
			ForEachRootGameObject(
				null,
				delegate(GameObject go)
				{
					go.BroadcastMessage(methodName, SendMessageOptions.DontRequireReceiver);
				}
			);
		}

		public bool TouchEnabled 
		{
			get
			{ 
				bool isEnabled = false;
				if (MobileInput != null)
				{
					isEnabled |= MobileInput.enabled;
				}

				if (MouseInput != null)
				{
					isEnabled |=  MouseInput.enabled;
				}

				return isEnabled;
			}

			set
			{
				if (MobileInput != null)
				{
					MobileInput.enabled = value;
				}

				if (MouseInput != null)
				{
					MouseInput.enabled = value;
				}
			}
		}

		public void HttpRequest(string url, System.Action<WWW> callback)
		{
			StartCoroutine (_HttpRequest (url, callback));
		}

		private IEnumerator _HttpRequest(string url, System.Action<WWW> callback)
		{
			var req = new WWW (url);
			yield return req;
			// The callback runs once the request ends, whether or not it succeeded; any error is
			// left on the WWW object.
			callback(req);
		}
			
		public void TakeScreenshot(ViewType vt, Rect rect, System.Action<Texture2D> callback)
		{
			if (callback == null) return;
			switch (vt) {
			case ViewType.Screen:
				break;
			case ViewType.World:
				// The far corner is converted while rect.position still holds world units, then
				// the origin, then the difference is taken: a world rect at (0, 0) sized (2, 1)
				// mapping to screen (100, 50) and (300, 150) becomes position (100, 50), size
				// (200, 100).
				rect.size = camera.WorldToScreenPoint (rect.size + rect.position);
				rect.position = camera.WorldToScreenPoint (rect.position);
				rect.size -= rect.position;
				break;
			default:
				Debug.LogError (vt.ToString() + "is not supported");
				return;
			}

			StartCoroutine ( TakeScreenshotCoroutine (rect, callback));
		}
		
		public void TakeScreenshot (System.Action<Texture2D> callback)
		{
			if (callback == null) return;
			StartCoroutine ( TakeScreenshotCoroutine (new Rect(0, 0, Screen.width, Screen.height), callback));
		}


		private IEnumerator TakeScreenshotCoroutine(Rect rect, System.Action<Texture2D> callback)
		{
			// ReadPixels copies from the frame buffer, so the read waits for the end of the frame.
			// The size is truncated to whole pixels, and RGB24 drops alpha.
			yield return new WaitForEndOfFrame ();
			Texture2D tex = new Texture2D ((int)rect.width, (int)rect.height, TextureFormat.RGB24, false);
			tex.ReadPixels (rect, 0, 0);
			tex.Apply ();

			callback (tex);
		}
	}
}
