/*
 * Full-screen loading overlay: a dark background the size of the screen, with a white localized
 * label centred in front of it.
 */
using UnityEngine;

/// <summary>
/// Экран загрузки
/// </summary>
public class LoadingScreen : MonoBehaviour {

	private void Awake() {
		transform.position = DScreen.Center;

		var bg = gameObject.AddComponent<RectMesh>();
		bg.SortingOrder = 5;
		bg.Build(DScreen.Size, Palette.DarkBack);

		var t = new GameObject("Label").AddComponent<TextLabel>();
		t.transform.parent = transform;
		// The label is slightly nearer on z than the background, which shares its sorting order 5.
		t.transform.localPosition = new Vector3(0, 0, -0.1f);
		t.SortingOrder = 5;
		t.Font = Resources.Load<Font>("Fonts/PT_Sans-Regular");
		t.FontSize = 40;
		t.Text = LangLibrary.GetText("Game.Loading");
		t.Color = Color.white;
	}
}
