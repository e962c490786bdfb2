/*
 * Holds one page of a tome tip: localization keys for the header and body, optional speaker and
 * focal-object prefab names, an arrow and a page number.
 */
using UnityEngine;

public class TomeTipStep
{
	public string m_locKey_header = string.Empty;
	public string m_locKey_body = string.Empty;
	public string SpeakerPrefab = string.Empty;
	public string FocalObjectPrefab = string.Empty;
	public HelpArrowTypeID ArrowID;
	public int PageNumber;

	public TomeTipStep(string speakerPrefab, string focalObjectPrefab, HelpArrowTypeID arrowID, string locKeyHeader, string locKeyText, int pageNumber)
	{
		m_locKey_header = locKeyHeader;
		m_locKey_body = locKeyText;

		SpeakerPrefab = speakerPrefab;
		FocalObjectPrefab = focalObjectPrefab;

		ArrowID = arrowID;
		PageNumber = pageNumber;
	}

	/// <summary>
	/// An empty key gives an empty string without a localization lookup. Any other key is resolved
	/// through I2 Localization on every read.
	/// </summary>
	public string Header		{ get { return m_locKey_header == string.Empty ? string.Empty : I2.Loc.ScriptLocalization.Get(m_locKey_header); } }
	public string Text			{ get { return m_locKey_body == string.Empty ? string.Empty : I2.Loc.ScriptLocalization.Get(m_locKey_body); } }
	public bool HasSpeaker		{ get { return SpeakerPrefab != string.Empty; } }
	public bool HasFocalObject	{ get { return FocalObjectPrefab != string.Empty; } }
}
