/*
 * Queues dialogs and shows them one at a time under a persistent modal camera, and blocks scene
 * touches while any dialog is up. ShowDialog appends to a first-in first-out queue.
 * ShowDialogImmediate interrupts the current dialog by pushing it and the new one onto a stack,
 * and ShowNext always empties that stack before the queue. ShowNext is where the next dialog is
 * picked and displayed, and dialogs call it back when they hide or close. During a scene
 * transition, showing is put off by a coroutine that calls ShowNext once the transition ends.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

using Alpha;

using TouchScript;
using TouchScript.Layers;

public class DialogsPool
{
    private Queue<Dialog> _basePool = new Queue<Dialog>();
    private Stack<Dialog> _priorityPool = new Stack<Dialog>();

    private Dialog _current = null;

    private CameraLayer2D _cameraLayer;
    public GameObject Camera;
    private Coroutine _waitForLoadingComplete;

    /// <summary>
    /// Builds the modal camera once: it starts inactive, survives scene loads, gets a collider the
    /// size of the screen, and its touch layer is inserted at index 0 of the touch manager.
    /// </summary>
    public DialogsPool()
    {
        Camera = GameObject.Instantiate(Resources.Load<GameObject>("Prefabs/modalCamera"));
        Camera.transform.position = DScreen.Center;
        Camera.SetActive(false);
        GameObject.DontDestroyOnLoad(Camera.gameObject);

        var collider = Camera.AddComponent<BoxCollider2D>();
        collider.size = DScreen.Size;

        _cameraLayer = Camera.GetComponent<CameraLayer2D>();

        TouchManager.Instance.AddLayer(_cameraLayer, 0);
    }

    public bool IsBackAction
    {
        get
        {
            return _priorityPool.Count > 0;
        }
    }

    public int Length
    {
        get
        {
            return _basePool.Count;
        }
    }

    public void ShowDialog(Dialog dialog)
    {
        _basePool.Enqueue(dialog);
        dialog.Visible = false;
        dialog.transform.parent = Camera.transform;

        // A dialog is shown at once only when none is current and no scene transition is running;
        // otherwise it waits for the current one to close or for the transition coroutine.
        if (_current == null && !IsNeedToWait())
        {
            ShowNext();
        }
    }

    public void ShowDialogImmediate(Dialog dialog)
    {
        if (_current == null)
        {
            ShowDialog(dialog);
        }
        else
        {
            // The new dialog is pushed after the interrupted one, so once both are on the stack
            // ShowNext pops the new dialog first and the interrupted one after it.
            _priorityPool.Push(_current);
            _current.AnimateOut(Dialog.CloseBehavior.Hide);
            _current = null;

            _priorityPool.Push(dialog);
            dialog.Visible = false;
            dialog.transform.parent = Camera.transform;
        }
    }

    public void ShowNext()
    {
        // With nothing pending the pool resets: scene touches are enabled again and the camera is
        // switched off.
        if (_basePool.Count == 0 && _priorityPool.Count == 0)
        {
            _current = null;
            SceneController.Instance.TouchEnabled = true;

            Camera.SetActive(false);
            return;
        }
        else
        {
            DialogsPoolEffects.Show();
        }

        SceneController.Instance.TouchEnabled = false;
        Camera.SetActive(true);

        // Moves the camera layer back to index 0 if another layer has been inserted ahead of it.
        int idx = TouchManager.Instance.Layers.IndexOf(_cameraLayer);
        if (idx > 0)
        {
            TouchManager.Instance.ChangeLayerIndex(idx, 0);
        }

        if (_priorityPool.Count > 0)
        {
            _current = _priorityPool.Pop();
            _current.AnimateIn();
        }
        else
        {
            _current = _basePool.Dequeue();
            _current.AnimateIn();
        }
        BackButtonHelper.Instance.Add(_current);

        _current.transform.localPosition = new Vector3(0, 0, -1f);
        _current.Visible = true;
    }

    private bool IsNeedToWait()
    {
        // Starts at most one waiting coroutine, hosted on the transition manager; its non-null
        // handle makes later calls return true until it finishes.
        if (SceneTranslatorManager.Instance.TransitionInProgress && _waitForLoadingComplete == null)
        {
            _waitForLoadingComplete = SceneTranslatorManager.Instance.StartCoroutine(WaitForLoadingComplete());
        }

        return _waitForLoadingComplete != null;
    }

    private IEnumerator WaitForLoadingComplete()
    {
        while (SceneTranslatorManager.Instance.TransitionInProgress)
        {
            yield return null;
        }

        _waitForLoadingComplete = null;
        ShowNext();
    }

    #region Properties

    public int Count
    {
        get
        {
            return _basePool.Count + _priorityPool.Count;
        }
    }

    //publics
    public Transform Root
    {
        get
        {
            return Camera.transform;
        }
    }

    public bool InAction
    {
        get
        {
            // True while a dialog is displayed or any is waiting; Count alone leaves out the
            // displayed one.
            return _current != null || Count != 0;
        }
    }
    #endregion

}
