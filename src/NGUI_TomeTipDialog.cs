/*
 * Renders the current step of a TomeTip into a modal: speaker and focal icons, header, page
 * counter, narrow or wide text, and navigation arrows. Tapped advances the tip, then either hides
 * the dialog and reports completion or redraws it. PreviousTapped steps back and redraws. SetData
 * is the only place the visuals change, so each move between steps must be followed by a call to
 * it.
 */
using UnityEngine;
using I2.Loc;

public class NGUI_TomeTipDialog : MonoBehaviour {

	public			Component_NGUI_DrawnObjectIcon			m_drawnSpeaker;
	public			Component_NGUI_DrawnObjectIcon			m_drawnFocalObject;
	public			UILabel									m_label_focusObject;
	
	public			GameObject								m_obj_textWide;
	public			UILabel									m_label_textWide;

	public			GameObject								m_obj_textNarrow;
	public			UILabel									m_label_textNarrow;

	public			UILabel									m_label_header;

	public			GameObject								m_obj_pageCount;
	public			UILabel									m_label_pageCount;
	public			GameObject								m_obj_nextArrow;
	public			GameObject								m_obj_doneCheckmark;
	public			GameObject								m_obj_prevArrow;
	
	public			Component_NGUI_UITransition				m_transitioner;
	
	
	public			TomeTip									m_currentTomeTip;
	
	// 1.0 -----------------------------------
	public bool IsShowing{ get {	return m_transitioner.IsShowing;	} }
	
	
	public void SetData(TomeTip tomeTip)
	{
		m_currentTomeTip						= tomeTip;

		TomeTipStep step						= tomeTip.CurrentStep;

		//speaker
		if( step.HasSpeaker )
		{
			// A being drawn as the speaker is mirrored by negating its x scale; the positive-scale
			// check stops a reused icon from being flipped back.
			DrawnObject speaker = DrawnObject.CreateIcon_ForNGUI( PrefabDB.GetPrefab( step.SpeakerPrefab ), m_drawnSpeaker, true, true, RenderQueueModifierID.FRONT );
			if( speaker.IsABeing )  
			{
				if( speaker.transform.localScale.x > 0 ) //only assign if we haven't already.
					speaker.transform.localScale		= new Vector3(-1 * speaker.transform.localScale.x, speaker.transform.localScale.y, speaker.transform.localScale.z);
			}
		}
		// The speaker container is hidden when the step has none; nothing here clears an icon
		// drawn for an earlier step.
		m_drawnSpeaker.gameObject.SetActive( step.HasSpeaker );


		//focus object
		if( step.HasFocalObject )
		{
			DrawnObject focus = DrawnObject.CreateIcon_ForNGUI( PrefabDB.GetPrefab( step.FocalObjectPrefab ), m_drawnFocalObject, false, true, RenderQueueModifierID.FRONT );
			if(	focus.IsABeing )
			{
				if( focus.transform.localScale.x > 0 ) //only assign if we haven't already.
					focus.transform.localScale			= new Vector3(-1 * focus.transform.localScale.x, focus.transform.localScale.y, focus.transform.localScale.z);
			}
			// The focal label shows the object's definition name and is hidden along with the icon
			// below.
			m_label_focusObject.text					= focus.Definition.Name;
		}
		m_drawnFocalObject.gameObject.SetActive( step.HasFocalObject );
		m_label_focusObject.gameObject.SetActive( step.HasFocalObject );
		

		//header
		m_label_header.text						= ScriptLocalization.Get(tomeTip.m_locKey_header);
		
		
		//pages
		if(tomeTip.HasMultiplePages)
		{
			// For example, the second step of a three-page tip reads "2/3".
			m_label_pageCount.text				= step.PageNumber + "/" + tomeTip.NumPages;
			m_obj_pageCount.SetActive(true);
		}
		else
			m_obj_pageCount.SetActive(false);


		//prev arrow
		m_obj_prevArrow.SetActive(step.PageNumber > 1);


		//text
		if(step.HasFocalObject)
		{
			// A focal object takes up space, so its steps use the narrow text block; other steps
			// use the wide one.
			m_label_textNarrow.text					= step.Text;
			m_obj_textNarrow.SetActive(true);
			m_obj_textWide.SetActive(false);
		}
		else
		{
			m_label_textWide.text					= step.Text;
			m_obj_textNarrow.SetActive(false);
			m_obj_textWide.SetActive(true);
		}

		//next arrow / done checkmark
		m_obj_nextArrow.SetActive(!tomeTip.OnLastPage);
		// On the last page a checkmark replaces the next arrow, and tapping it advances into
		// completion.
		m_obj_doneCheckmark.SetActive(tomeTip.OnLastPage);
		
		// The punch plays on every SetData, page turns included.
		Tween.PunchScale(this.gameObject, "Punch TomeTip", 1.0f, 0.025f);

		// Turns on the help arrow that this step names.
		BouncingArrow.Enable(step.ArrowID);
	}
	
	public void Tapped()
	{
		// The tip advances before DialogComplete is checked, so a tap on the last page closes the
		// dialog rather than redrawing.
		m_currentTomeTip.Advance();
	
		if( m_currentTomeTip.DialogComplete)
		{
			m_transitioner.Hide();
			m_currentTomeTip.TomeTipFinishedShowing();
			return;
		}
		
		SetData(m_currentTomeTip);
	}
	
	public void PreviousTapped()
	{
		// No bound is checked here; the previous arrow is shown only from page 2 onward.
		m_currentTomeTip.GoBackOnePage();
		SetData(m_currentTomeTip);
	}
	// 1.0 -----------------------------------
}
