// Stand-in for 2D Toolkit: sprites, text meshes and UI buttons, with only the members that the
// scripts call; the start's click holds IsPressed through the press and raises OnClick through Click.
using UnityEngine;

public class tk2dSprite : MonoBehaviour
{
	public Vector3 scale = new Vector3(1, 1, 1);
	public string spriteName;

	public void SetSprite(string name) { spriteName = name; }
}

public class tk2dTextMesh : MonoBehaviour
{
	public string text = "";
}

public class tk2dUIItem : MonoBehaviour
{
	public event System.Action OnClick;
	public bool IsPressed { get; set; }

	public void Click()
	{
		if (OnClick != null) OnClick();
	}
}
