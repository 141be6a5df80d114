/*
 * Builds the square avatar shown on the result screen. Load creates a red-tinted RectIcon child
 * from one sprite name in ICONS, and picks a random one unless Load(int) supplied an index.
 * LoadFriend hangs a FriendControl under the icon, slides the icon right and then drops a crown.
 * LoadCrown can also be called alone to drop the crown onto this icon. The crown reads _icon, and
 * when not aimed at this icon it also reads _friend, so Load must run first and LoadFriend must
 * run before a friend-targeted crown.
 */
using System;
using UnityEngine;
using Alpha;

/// <summary>
/// Icon widget on result screen.
/// </summary>
public class ResultAvatar : KGUI
{
    private const int STATUS_ICON_SIZE = 145;
    private const int PANEL_INNER_OFFSET = 20;
    private const int STATUS_PANEL_OFFSET = 80;

    /// <summary>
    /// Sprite names in the gameplay atlas; _iconNum indexes this array, so a saved index stays
    /// meaningful only while the order and length here stay the same.
    /// </summary>
    private readonly string[] ICONS = { "Abdulla", "Castro", "Chaves", "Cheushesku", "Mao", "Mussolini", "Pinochet", "Stalin", "Sukharto", "TestIcon" };

    /// <summary>
    /// -1 means no icon chosen yet, and Load then picks a random index.
    /// </summary>
    private int _iconNum = -1;

    private RectIcon _icon;
    private FriendControl _friend;
    public KSprite RecordCrown;

    public override Vector2 Size { get { return new Vector2(STATUS_ICON_SIZE, STATUS_ICON_SIZE); } }
    
    /// <summary>
    /// Sets the index before loading and returns the index actually used, so a caller can persist
    /// it; passing -1 returns the randomly chosen one.
    /// </summary>
    public int Load(int i)
    {
        _iconNum = i;
        Load();
        return _iconNum;
    }

    public override void Load()
    {
        _icon = new GameObject("Status").AddComponent<RectIcon>();        
        _icon.transform.parent = transform;
        _icon.transform.localPosition = new Vector3(0, 0, -1);

        if(_iconNum == -1)
            _iconNum = Help.Random.Next(ICONS.Length);                            

        _icon.Build(new Vector3(STATUS_ICON_SIZE, STATUS_ICON_SIZE, 0), Palette.Red, "Atlases/Gameplay/Gameplay", ICONS[_iconNum]);

        base.Load();
    }


    /// <summary>
    /// Loads friend widget and call animation.
    /// </summary>
    /// <param name="friendPhoto">Friend photo.</param>
    public void LoadFriend(Texture2D friendPhoto, int turns)
    {
        _friend = new GameObject("Friend").AddComponent<FriendControl>();
        _friend.transform.parent = _icon.transform;
        _friend.transform.localPosition = new Vector3(-65, 0, -2);
        _friend.Load(friendPhoto, turns);
        
        // Moves the icon right by half the friend widget's width over 0.3 s; the friend is
        // parented to the icon, so both shift together.
        new ActionTransformTarget(_icon.transform, true).RunAction(new ActionEaseExponentialOut(new ActionPositionBy(new Vector3(_friend.Size.x * 0.5f, 0, 0), 0.3f)));

        LoadCrown();
    }

    /// <summary>
    /// Creates a hidden crown and animates it: after a 1 s delay it is shown 15 units above this
    /// icon (onMe) or at the friend's crown point, rises 70 units, steps -5 on z, then bounces down
    /// 25 units. The start position is read inside the callback, after the delay, so it follows
    /// wherever the icon or friend has moved by then. Each call makes a new crown, and RecordCrown
    /// keeps only the latest one.
    /// </summary>
    public void LoadCrown(bool onMe = false)
    {
        RecordCrown = new GameObject("Crown").AddComponent<KSprite>();
        RecordCrown.transform.parent = transform;
        RecordCrown.Load("Atlases/Gameplay/Gameplay", "FriendCrown");
        RecordCrown.gameObject.GetComponent<Renderer>().enabled = false;
        RecordCrown.RunAction(
            new ActionSequence(
                new ActionDelay(1),
                new ActionCallFunc((fu) =>
                {
                    RecordCrown.gameObject.GetComponent<Renderer>().enabled = true;
                    RecordCrown.transform.position = (onMe ? _icon.transform.position + new Vector3(0, 15, 0) : _friend.GetCrownPosition()) 
                    + new Vector3(0, 0, 0.1f);
                }),
                new ActionEaseExponentialOut(new ActionPositionBy(new Vector3(0, 70, 0), 0.3f)),
                new ActionCallFunc((fu) =>
                {
                    RecordCrown.transform.Translate(0, 0, -5);
                }),
                new ActionEaseBounceOut(new ActionPositionBy(new Vector3(0, -25, 0), 0.3f))
                ));
    }

    /// <summary>
    /// Needs _icon, so Load must have run first.
    /// </summary>
    public void AnimateIn(float delay)
    {
        Animations.VerticalFlipIn(new ActionMeshRendererTarget(_icon.GetComponent<Renderer>() as MeshRenderer, true), delay);
    }
}
