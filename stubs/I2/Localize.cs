// Stand-in for the I2 Localization runtime's Localize component: it sets the text of the NGUI
// UILabel, TextMesh Pro text or Unity TextMesh on its own object to the current language's
// translation of its Term. It localizes when enabled, when its term is set, and when the language
// changes (LocalizationManager.LocalizeAll). A disabled Localize leaves the text alone. With no term
// set, the text the object shows when first localized is taken as the term, as I2 does.
using UnityEngine;

namespace I2.Loc
{
	public class Localize : MonoBehaviour
	{
		[SerializeField] string mTerm = string.Empty;

		public string Term
		{
			get { return mTerm; }
			set { SetTerm(value); }
		}

		public void SetTerm(string primary)
		{
			mTerm = primary ?? string.Empty;
			OnLocalize();
		}

		void OnEnable()
		{
			OnLocalize();
		}

		public void OnLocalize()
		{
			UILabel label = GetComponent<UILabel>();
			TMPro.TextMeshPro tmp = GetComponent<TMPro.TextMeshPro>();
			TextMesh mesh = GetComponent<TextMesh>();
			if (string.IsNullOrEmpty(mTerm))
			{
				if (label != null) mTerm = label.text;
				else if (tmp != null) mTerm = tmp.text;
				else if (mesh != null) mTerm = mesh.text;
				if (string.IsNullOrEmpty(mTerm)) return;
			}
			string text = LocalizationManager.GetTermTranslation(mTerm, LocalizationManager.IsRight2Left, 0, false);
			if (label != null) label.text = text;
			if (tmp != null) tmp.text = text;
			if (mesh != null) mesh.text = text;
		}
	}
}
