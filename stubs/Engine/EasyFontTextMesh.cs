// Small working replacement of EasyFontTextMesh, the Unity text-mesh asset the scripts use (Text, SetColor,
// ShadowColor). Not the asset: it keeps the text and shadow colour; nothing is drawn.
using UnityEngine;

public class EasyFontTextMesh : MonoBehaviour
{
	public string Text = string.Empty;
	public Color ShadowColor = Color.white;
	public void SetColor(Color color) { }
}
