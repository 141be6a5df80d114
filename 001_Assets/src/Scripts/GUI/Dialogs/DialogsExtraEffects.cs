/*
 * Drives the full-screen backdrop behind modal dialogs: muffled audio plus a grayscale and blur
 * over the scene. The dialog pool calls Show when a dialog is about to appear, and a closing
 * dialog calls Hide. Each restarts a shared coroutine, so a new transition stops the old one. Both
 * transitions work out their progress from the grayscale saturation, so an interrupted fade
 * resumes from where it stopped. A radial gradient shade can also be faded in and out with the
 * node action system.
 */
using UnityEngine;
using System.Collections;
using Alpha;

public static class DialogsPoolEffects  
{
    private const float SHOW_DURATION = 0.3f;
    private const float HIDE_DURATION = 0.3f;

    private const float OPACITY = 0.55f;

    private static RadialGradient _fade;
    private static Coroutine Transition;

    public static void Show()
    {
        // Does nothing when a shade already exists or nothing is waiting in the pool; the pool
        // calls this before dequeuing, so its own pending dialog counts.
        if (_fade != null || SceneController.Instance.DialogsPool.Count == 0)
        {
            return;
        }

        SoundManager.Instance.Lowpass(true);
        GameObject camera = SceneController.Instance.DialogsPool.Camera;

        // With simple graphics only the audio and the touch layer change; no grayscale or blur
        // runs.
        if (!Player.Instance.SimpleGraphic)
        {
            if (Transition != null)
            {
                SceneController.Instance.StopCoroutine(Transition);
            }

            Transition = SceneController.Instance.StartCoroutine(AnimateIn());
        }
        // Adds the modal camera layer at index 0 again on every show.
        TouchScript.TouchManager.Instance.AddLayer(camera.GetComponent<TouchScript.Layers.CameraLayer2D>(), 0);
    }

    static IEnumerator AnimateIn()
    {
        float val;
        do
        {
            SceneController.Instance.GrayscaleEffect.enabled = true;
            SceneController.Instance.BlurEffect.enabled = true;

            // Progress is read back from saturation each frame and grows by 2 per second, about
            // half a second from full colour. Example: saturation 1 and a 0.1 s frame give val 0.2
            // and saturation 0.8; doubled, that is 0.4, so a light blur with interpolation 0.4.
            val = 1f - SceneController.Instance.GrayscaleEffect.saturation;
            val += Time.deltaTime * 2f;

            if (val > 1f)
            {
                val = 1f;
            }

            SceneController.Instance.GrayscaleEffect.saturation = 1f - val;

            // The doubled progress runs from 0 to 2 in two phases: below 1 a light blur blends in,
            // and above 1 a heavy blur blends in with val - 1, ending at saturation 0 when val
            // reaches 2.
            val *= 2f;

            if (val < 1f)
            {
                SceneController.Instance.BlurEffect.downsample = 0;
                SceneController.Instance.BlurEffect.iterations = 1;
            }
            else
            {
                SceneController.Instance.BlurEffect.downsample = 1;
                SceneController.Instance.BlurEffect.iterations = 5;
            }

            SceneController.Instance.BlurEffect.interpolation = val > 1f ? val - 1f : val;

            yield return null;
        }
        while (val < 2f);
        yield break;
    }

    static void ShowShade()
    {
        _fade = new GameObject("Fade").AddComponent<RadialGradient>();
        _fade.Layer = Dialog.LAYER;
        _fade.ContentSize = DScreen.Size;
        _fade.transform.parent = SceneController.Instance.DialogsPool.Root;
        // Shifted by half its size on both axes and set to z 10, farther along z than dialogs
        // placed at -1.
        _fade.transform.localPosition = new Vector3(-_fade.ContentSize.x * 0.5f, -_fade.ContentSize.y * 0.5f, 10f);
        _fade.Proportional = false;
        _fade.Color1 = new Color32(6, 0, 39, 255);
        _fade.Color2 = new Color32(6, 0, 39, 0);
        _fade.Opacity = 0;
        _fade.UvShift = 0.15f;
        _fade.UvSpread = 0.2f;
        _fade.UpdateView(false);

        // After 0.2 s the shade eases in, moving its UV shift from 0.15 to 0.1 while its opacity
        // rises to OPACITY, both over SHOW_DURATION.
        _fade.RunAction(
            new ActionSequence(
                new ActionDelay(0.2f),
                new ActionEaseSinOut(
                    new ActionUnion(
                        new RadialGradient.ActionUvShiftTo(0.1f, SHOW_DURATION),
                        new ActionOpacityTo(OPACITY, SHOW_DURATION)
                    )
                )
            )
        );
    }

    public static void Hide()
    {
        // Runs only when no dialog is waiting; the closing dialog is not counted, so the backdrop
        // lifts only with the last one.
        if (SceneController.Instance.DialogsPool.Count != 0)
            return;

        SoundManager.Instance.Lowpass(false);

        if (!Player.Instance.SimpleGraphic)
        {
            if (Transition != null)
            {
                SceneController.Instance.StopCoroutine(Transition);
            }

            Transition = SceneController.Instance.StartCoroutine(AnimateOut());
        }
    }

    static IEnumerator AnimateOut()
    {
        float val;
        do
        {
            val = 1f - SceneController.Instance.GrayscaleEffect.saturation;
            // Fading out moves at half the fade-in speed, about one second from fully gray; the
            // effects are turned off only after val reaches 0.
            val -= Time.deltaTime * 1f;

            if (val < 0f)
            {
                val = 0f;
            }

            SceneController.Instance.GrayscaleEffect.saturation = 1f - val;

            val *= 2f;

            if (val < 1f)
            {
                SceneController.Instance.BlurEffect.downsample = 0;
                SceneController.Instance.BlurEffect.iterations = 1;
            }
            else
            {
                SceneController.Instance.BlurEffect.downsample = 1;
                SceneController.Instance.BlurEffect.iterations = 5;
            }

            SceneController.Instance.BlurEffect.interpolation = val > 1f ? val - 1f : val;

            yield return null;
        }
        while (val > 0f);

        SceneController.Instance.GrayscaleEffect.enabled = false;
        SceneController.Instance.BlurEffect.enabled = false;
    }

    static void HideShade()
    {
        if (_fade == null || SceneController.Instance.DialogsPool.Count != 0)
        {
            return;
        }

        // Any running fade-in is stopped, and after 0.1 s the shade eases back to UV shift 0.15
        // and opacity 0 before its object is destroyed.
        _fade.StopAllActions();
        _fade.RunAction(
            new ActionSequence(
                new ActionDelay(0.1f),
                new ActionEaseSinIn(
                    new ActionUnion(
                        new RadialGradient.ActionUvShiftTo(0.15f, HIDE_DURATION),
                        new ActionOpacityTo(0f, HIDE_DURATION)
                    )
                ),
                new ActionDestroy(_fade.gameObject)
            )
        );

        // The field is cleared at once, so a new shade can be created while this one is still
        // fading out.
        _fade = null;
    }
}
