// Stands in for the SimpleJSON library's namespace. src/ imports it (TomeTip.cs, GGEventCustomData2.cs) but calls
// nothing in it; the SimpleJSON node types that src/ does call are the Adjust SDK's bundled copy in namespace
// com.adjust.sdk (stubs/Adjust/AdjustSimpleJSON.cs), and the library's entry point here hands on to that copy
// (which itself hands on to Newtonsoft.Json).
namespace SimpleJSON
{
	public static class JSON
	{
		public static com.adjust.sdk.JSONNode Parse(string aJSON)
		{
			return com.adjust.sdk.JSON.Parse(aJSON);
		}
	}
}
