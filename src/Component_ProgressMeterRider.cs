/*
 * Holds two optional label references for other components to use.
 */
using UnityEngine;


public class Component_ProgressMeterRider : MonoBehaviour
{
	public UILabel OptionalLabel_1;
	public UILabel OptionalLabel_2;
}
