/// <summary>
/// Holds an integer min/max pair saved as a format number, then min, then max. Reading accepts
/// format 1 or higher; a lower format reports an error and leaves both values unchanged.
/// </summary>
public class SaveData_RangeI {
    public const int Format = 1;
    public int m_min, m_max;
    public SaveData_RangeI(){}
    public SaveData_RangeI( GGBinaryReader r ) { Read( r ); }

    public void Write( GGBinaryWriter w ) {
        w.Write( Format );
        w.Write( m_min );
        w.Write( m_max );
    }
    public void Read( GGBinaryReader r ) {
        int format = r.Read<int>();
        if ( format >= 1 ) {
            m_min = r.Read<int>();
            m_max = r.Read<int>();
        } else {
            GuiManager.ErrorMessage( "Unsupported save format (" + format+") when loading: "+this );
        }
    }
}
