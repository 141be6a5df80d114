using TouchScript.Gestures;
using UnityEngine;

// The plane of the "Prefabs/Plane" prefab: it flies once across the screen, right to left, and can be tapped
// (Gameplay offers the free money for a video on its TapGesture).
public class AdsPlane : MonoBehaviour
{
    private const float SPEED = 150f;

    public TapGesture TapGesture;

    private void Awake()
    {
        // An instance copied from a prefab that has already been built keeps the prefab's parts.
        TapGesture = GetComponent<TapGesture>();
        if (TapGesture != null)
            return;

        var sprite = new GameObject("Sprite").AddComponent<KSprite>();
        sprite.transform.parent = transform;
        sprite.Load("Atlases/Gameplay/Gameplay", "Plane");

        gameObject.AddComponent<BoxCollider2D>();
        TapGesture = gameObject.AddComponent<TapGesture>();
    }

    private void Update()
    {
        transform.Translate(-SPEED * Time.deltaTime, 0, 0);

        if (transform.position.x < DScreen.ZeroPoint.x - 200)
            Destroy(gameObject);
    }
}
