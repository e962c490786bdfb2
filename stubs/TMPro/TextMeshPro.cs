// Stand-in for TextMesh Pro's TextMeshPro component (3D text). It holds its text, colour and font
// size; nothing is drawn.
using UnityEngine;

namespace TMPro
{
	public class TextMeshPro : MonoBehaviour
	{
		[SerializeField] string m_text = "";
		[SerializeField] Color m_fontColor = Color.white;
		[SerializeField] float m_fontSize = 36f;

		public string text
		{
			get { return m_text; }
			set { m_text = value ?? ""; }
		}

		public Color color
		{
			get { return m_fontColor; }
			set { m_fontColor = value; }
		}

		public float fontSize
		{
			get { return m_fontSize; }
			set { m_fontSize = value; }
		}
	}
}
