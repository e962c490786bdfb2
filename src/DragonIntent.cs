using UnityEngine;

/// <summary>
/// Helper class for storing the dragon's plan regarding what
/// object it wants to do something to, and what it plans to do
/// to the object (pick up, throw, etc.)
/// </summary>
public class DragonIntent {
	
	public DrawnObject Target;
	public MatchObjectDefinition TargetDef;
	public MonsterStateID ActionType;
	
	public DragonIntent() { }

	
	//
	// Settter

	public void Set(DrawnObject target, MonsterStateID actionType) {
		Target = target;
		TargetDef = Target.Definition;
		ActionType = actionType;
	}

	/// <summary>
	/// 当前动作还有资源可以获取吗？ 
	/// </summary>
	public bool ItemsAvailableForIntent(MonsterStateID type) {

		// If we aren't in a home, the DrawnObject chain lists are empty.
		// This causes errors, so return false.
		if(!Game.InAHomeArea)
			return false;
		
		if(type != ActionType)
			return false;
		
		if(TargetDef == null)
			return false;
		
		// This only checks that a list exists for the definition, not that the list has any
		// entries.
		return (DrawnObject.DrawnObjectLists.ContainsKey(TargetDef));
	} // ItemsAvailableForIntent
} // class DragonIntent
