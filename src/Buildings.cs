/*
 * Static helpers over DrawnObject.Buildables: one reports whether any buildable is available for
 * work, the other hands the monster the first buildable that accepts its reservation.
 */
using UnityEngine;
using System.Collections.Generic;

public class Buildings {
	
	public Buildings() {}
	
	//
	// SCORING AND ACCESSORS
	
	public static bool BuildingAvailableForWork() {
		foreach(DrawnObject obj in DrawnObject.Buildables)
			if(obj.Build_IsAvailable())
				return true;
		return false;
	}
	
	// input: list of buildables
	// output: returned & reserved buildable target
	public static bool TryReserveABuildTarget(Monster monster, AutonomyLevelID autonomyLevel) {
		
		// Walking a shuffled copy picks a random reservable target rather than always the first in
		// list order.
		List<DrawnObject> buildables =	Globals.RandomizedListCopy<DrawnObject>(DrawnObject.Buildables);
		
		foreach(DrawnObject buildable in buildables) {
			if(buildable.TryReserveForBuild(monster)) {
				monster.InitiateBuildOnReservedObject(buildable, autonomyLevel);
				return true;
			}
		}
		return false;
	}
	
} // class Buildings
