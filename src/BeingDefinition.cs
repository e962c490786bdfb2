/*
 * Holds speed and range data for beings; wandering moves at WalkSpeed times the wander factor.
 */
using UnityEngine;

public abstract class BeingDefinition : MatchObjectDefinition {
	public const float k_WanderSpeedFactor = 0.65f;
	
	// ACTION DATA
	public float WalkSpeed;
	public float FastSpeed;
	public float CarrySpeed;
	public int InteractionRange;
	
	
	
} // class BeingDefinition
