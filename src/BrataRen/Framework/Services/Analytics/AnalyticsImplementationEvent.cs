/*
 * A type string paired with an arbitrary payload. After construction, both can be changed only
 * from inside the assembly.
 */
namespace BrataRen.Framework.Services.Analytics
{
    public class AnalyticsImplementationEvent
    {        
        public AnalyticsImplementationEvent( string type, object data )
        {
            this.type = type;
            this.data = data;
        }

        public string type{ get; internal set; }
        public object data{ get; internal set; }
    }
}
