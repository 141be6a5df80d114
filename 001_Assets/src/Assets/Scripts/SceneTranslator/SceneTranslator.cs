/*
 * Finishes a transition immediately: it destroys the old root, drops the load handle and sets
 * OperationComplete for SceneTranslatorManager to see.
 */
using UnityEngine;

public class SceneTranslator
{
    public AsyncOperation SceneLoading;

    public GameObject OldScene;
    public GameObject NewScene;

    public bool OperationComplete;

    public virtual void AnimateTranslation()
    {
        Object.Destroy(OldScene);
        SceneLoading = null;
        OperationComplete = true;
    }
}
