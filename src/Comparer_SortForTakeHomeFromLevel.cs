/*
 * Orders drawn objects for sorting: monsters come before non-monsters, then higher creation scores
 * come first; equal monster status with equal scores compares as equal.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

// used for laterLevel TakeHome
public class Comparer_SortForTakeHomeFromLevel : IComparer<DrawnObject>
{
	public int Compare(DrawnObject a, DrawnObject b){
		
		// if monster, move up!
		if( a.IsAMonster && !b.IsAMonster )
			return -1;
		if( b.IsAMonster && !a.IsAMonster )
			return 1;
		
		if (a.Definition.CreationScore == b.Definition.CreationScore) return 0;
		
		if (a.Definition.CreationScore > b.Definition.CreationScore) return -1;
		
		return 1;
	}
}
