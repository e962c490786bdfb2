/*
 * Shows a level's tome tip as a tappable board object. Its bouncing arrow, question mark and input
 * blocker depend on whether the tip was viewed and whether the tutorial is on.
 */
using UnityEngine;

public class Component_TomeTipObj : MonoBehaviour
{
	public GameObject m_bouncingArrow;
	public DrawnObject m_drawnObject;
	public GameObject m_blockAllInputObject;

	public TomeTip m_tomeTip;

	void Awake()
	{
		// Without a tip in level data, the component reports an error and disables itself, leaving
		// m_tomeTip null, which Start and DrawnObjectTapped check.
		if (Game.Instance.CurrentLevel.Data.HasTomeTip)
			m_tomeTip = TomeTip.Tips[Game.Instance.CurrentLevel.Data.TomeTipID];
		else
		{
			GuiManager.ErrorMessage("TomeTipObj is reporting that there is no TomeTip set for this level in Level Data!");
			enabled = false;
			return;
		}

		if (m_tomeTip.EverViewed)
			m_bouncingArrow.SetActive(false);

		if (!Game.TutorialOn && !m_tomeTip.ForceEvenIfTutorialIsOff)
			m_bouncingArrow.SetActive(false);			//hide arrow
		else
			m_bouncingArrow.SetActive(
				Game.Instance.CurrentLevel.Data.ShowArrowOnTomeTip);
	}

	void Start()
	{
		if (m_tomeTip == null)
			return;

		UpdateQuestionMarkAndEffectsState();
	}

	public void UpdateQuestionMarkAndEffectsState()
	{
		bool showQuestionMark = false;

		if (!m_tomeTip.EverViewed)
			if (Game.TutorialOn || m_tomeTip.ForceEvenIfTutorialIsOff)
			{
				showQuestionMark = true;
				if (m_tomeTip.LockInput)
					m_blockAllInputObject.SetActive(true);
			}

		m_drawnObject.ObjContainer.SetActive(showQuestionMark);
	}

	public void DrawnObjectTapped()
	{
		if (m_tomeTip == null)
			return;

		m_tomeTip.Show(this, true);
		BouncingArrow.Disable(HelpArrowTypeID.TomeTipPointer);
	}

	public void CompletedTheTip()
	{
		m_drawnObject.Deselect();
		// Tips marked DeleteOnDone remove their board object once the tip is completed.
		if (m_tomeTip.DeleteOnDone)
			m_drawnObject.DestroyDrawnObject(DeathReasonID.PurposeFulfilled);
	}	
}
