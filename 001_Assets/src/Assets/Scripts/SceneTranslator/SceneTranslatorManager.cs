/*
 * Runs a scene switch as a state machine polled in Update. SwitchScene starts an additive load.
 * TranslateScenes finds the new root once loading is done and starts the animation with touch
 * disabled. On completion the two scenes are merged, touch is restored and queued callbacks run.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using Alpha;
using Action = System.Action;

public class SceneTranslatorManager : MonoBehaviour
{
    private const string ROOT_NAME = "SceneRoot";

    private static SceneTranslatorManager _instance = null;
    public static SceneTranslatorManager Instance
    {
        get
        {
            if (_instance == null)
            {
                Transform sceneTransform = SceneController.Instance.gameObject.transform;
                _instance = sceneTransform.gameObject.AddComponent<SceneTranslatorManager>();
            }

            return _instance;
        }
    }

    private SceneTranslator _translator;

    private bool _animationInProgress;
    private bool _transitionInProgress;

    private Action _callback;

    public virtual void SwitchScene(string name, SceneTranslator translator)
    {
        _translator = translator;
        // Looked up before the additive load starts, so only the existing root can match.
        _translator.OldScene = GameObject.Find(ROOT_NAME);
       _translator.SceneLoading = SceneManager.LoadSceneAsync(name, LoadSceneMode.Additive);

        _transitionInProgress = true;
    }

    private void TranslateScenes()
    {
        SceneController.Instance.TouchEnabled = false;

        foreach (Transform transform in GameObject.FindObjectsOfType<Transform>())
            if (transform.name == ROOT_NAME && transform.gameObject != _translator.OldScene)
                _translator.NewScene = transform.gameObject;
        
        _translator.AnimateTranslation();
    }

    private void Update()
    {
        // Flags clear on the frame after completion, so TransitionInProgress stays true until
        // then.
        if (_translator == null)
        {
            _animationInProgress = false;
            _transitionInProgress = false;

            return;
        }

        if (_translator.OperationComplete)
        {
            SceneController.Instance.TouchEnabled = true;
            _translator = null;
            _animationInProgress = false;
            // Unity merges scene 1 into scene 0, leaving a single scene for the next additive
            // load.
            SceneManager.MergeScenes(SceneManager.GetSceneAt(0), SceneManager.GetSceneAt(1));

            if (_callback != null)
            {
                _callback();
                _callback = null;
            }
        }
        else if (_translator.SceneLoading != null && _translator.SceneLoading.isDone && !_animationInProgress)
        {
            // Set before TranslateScenes so the animation starts only once per load.
            _animationInProgress = true;
            TranslateScenes();
        }
    }

    public bool TransitionInProgress
    {
        get { return _transitionInProgress; }
    }

    public bool AnimationInProgress
    {
        get { return _animationInProgress; }
    }

    public void AddCallback(Action callback)
    {
        // Callbacks chain here and all run once at the next completion.
        _callback += callback;
    }
}
