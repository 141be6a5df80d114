/*
 * Slides the old scene out and the new one in horizontally over 0.5 s with exponential easing.
 * When the new scene's move ends, base.AnimateTranslation finishes the switch.
 */
using Alpha;

public class LinearSceneTranslator : SceneTranslator
{
    public enum Type
    {
        Left,
        Right
    }

    private Type _type;

    public LinearSceneTranslator(Type type)
    {
        _type = type;
    }

    public override void AnimateTranslation()
    {
        // Example with a screen width of 10 and Left: the new scene is first shifted +10, then
        // both move -10, so the new scene ends where it started.
        float sceneSize = _type == Type.Left ? -DScreen.Size.x : DScreen.Size.x;

        NewScene.transform.Translate(-sceneSize, 0, 0);
        ActionTransformTarget sceneTarget = new ActionTransformTarget(OldScene.transform, true);
        sceneTarget.RunAction(new ActionEaseExponentialInOut(new ActionPositionBy(new UnityEngine.Vector3(sceneSize, 0, 0), 0.5f)));

        ActionTransformTarget newSceneTarget = new ActionTransformTarget(NewScene.transform, true);
        newSceneTarget.RunAction(
            new ActionSequence(
                new ActionEaseExponentialInOut(new ActionPositionBy(new UnityEngine.Vector3(sceneSize, 0, 0), 0.5f)),
                new ActionCallFunc((fu) => base.AnimateTranslation())
            )
        );
    }
}
