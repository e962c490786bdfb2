/*
 * Static class with one parameterless method, InitStatValues, inside a Data region.
 */
using UnityEngine;
using System;
using BrataRen.Framework;
using Object = System.Object;


namespace BrataRen.MergeDragons
{
	public static class MDUtils
	{
		#region Data
		public static void InitStatValues () {}
		#endregion //Data
	}


}
