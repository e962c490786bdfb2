/// <summary>
/// Versioned binary save record holding a label's text. Write emits the format number and then the
/// text, and Read skips the text for a version below 1.
/// </summary>
public class SaveData_ObjectLabelComponent
{
	public const int Format = 1;
	
	public string m_labelText;
	
	
	public SaveData_ObjectLabelComponent(){}
	
	public SaveData_ObjectLabelComponent(GGBinaryReader r)
	{
		Read(r);
	}
	
	public void Write( GGBinaryWriter w )
	{
		w.Write(Format);
		w.Write(m_labelText);
	}
	
	public void Read( GGBinaryReader r )
	{
		int version = r.Read<int>();

		if( version >= 1 ) {
			m_labelText = r.Read<string>();
		}
	}
}
