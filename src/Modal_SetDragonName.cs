/*
 * Runs the modal that renames a dragon. ShowFor checks the dragon and its dragon-book entry, draws
 * the icon, resets the input and shows the modal. Okay wraps the entered name in quotes, rejects
 * profane names and writes the name to the dragon, its label and the book entry. Both Okay and
 * Close reopen the dragon book.
 */
using UnityEngine;

public class Modal_SetDragonName : MonoBehaviour
{
	public UILabel m_nameInputText;
	public UIInput m_input;
	public Component_NGUI_UITransition m_transitioner;
	public Component_NGUI_DrawnObjectIcon m_dragonIconObj;

	private Monster m_currentDragon;
	private ScrollItem_DragonBookDragon m_dragonsItemInDragonBook;

	/// <summary>
	/// Localized placeholder, used as the input's default when there is no name to show.
	/// </summary>
	public static string k_NO_NAME_FLAG { get { return I2.Loc.ScriptLocalization.Script.TapToSetName; } }

	public void ShowFor(Monster dragon, ScrollItem_DragonBookDragon itemInDragonBook)
	{
		m_currentDragon = dragon;
		m_dragonsItemInDragonBook = itemInDragonBook;

		// The dragon and the book entry are both required; otherwise both references are cleared,
		// an error is shown and the modal does not open.
		if (m_currentDragon == null || !m_currentDragon.Verify() || m_dragonsItemInDragonBook == null)
		{
			m_currentDragon = null;
			m_dragonsItemInDragonBook = null;
			GuiManager.ErrorMessage("Trying to rename a dragon, but the dragon is either null or destroyed.");
			return;
		}

		DrawnObject.CreateIcon_ForNGUI(m_currentDragon.Definition.Prefab, m_dragonIconObj, anchorToBottomOfBounds:true);

		ResetInputDefaults();
		m_transitioner.Show();
	}

	public void ResetInputDefaults()
	{
		string defaultInputText;

		// The placeholder is used when there is no valid dragon or the dragon object's name is
		// empty; otherwise its FirstName is shown.
		if (m_currentDragon == null || !m_currentDragon.Verify() || (m_currentDragon.name == string.Empty)) 
		{
		    defaultInputText = k_NO_NAME_FLAG;
		} 
		else 
		{
			defaultInputText = m_currentDragon.FirstName;
		}

		m_nameInputText.text = defaultInputText;
		m_input.value = defaultInputText;
		m_input.defaultText = defaultInputText;
	}

	public void Event_OkayPressed()
	{
		if (m_currentDragon == null || !m_currentDragon.Verify())
			return;

		// The name is read from the label text, not from m_input.value.
		string dragonName = m_nameInputText.text;
		if (dragonName != string.Empty)
		{
			// A straight double quote is added at each end that lacks an accepted quote mark, so
			// Ember becomes "Ember"; an empty name stays empty.
			if (!dragonName.StartsWith("\"") && !dragonName.StartsWith("„") && !dragonName.StartsWith("“") && !dragonName.StartsWith("”"))
				dragonName = "\"" + dragonName;

			if (!dragonName.EndsWith("\"") && !dragonName.EndsWith("“") && !dragonName.EndsWith("”"))
				dragonName += "\"";
		}

		// On a profane name the input is reset and the modal hidden, the dragon keeps its old name
		// and the book is not reopened.
		if (ProfanityCheck.IsProfane(dragonName)) {
			ResetInputDefaults();
			m_transitioner.Hide();
			ProfanityCheck.ShowNameNotAllowedModal(dragonName);
			return;
		}

		// The floating label is updated only while the dragon is selected.
		if (m_currentDragon.Selected)
			m_currentDragon.SetLabel(dragonName);
		m_currentDragon.FirstName = dragonName;

		m_transitioner.Hide();

		if(m_dragonsItemInDragonBook != null)
			m_dragonsItemInDragonBook.m_dragonName.text = dragonName;

		Singleton< InLevel_UIEventHandler >.Instance.Modal_DragonBook.gameObject.SetActive(true);
	}

	public void Event_ClosePressed()
	{
		m_transitioner.Hide();
		Singleton< InLevel_UIEventHandler >.Instance.Modal_DragonBook.gameObject.SetActive(true);
	}

}
