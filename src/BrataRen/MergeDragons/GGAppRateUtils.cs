/*
 * Reports in-app review as unsupported: SupportsInsideAppReview always returns false.
 */
using UnityEngine;

namespace BrataRen.MergeDragons
{
	public class GGAppRateUtils
	{
		public static bool SupportsInsideAppReview(){
		return false;
		}
	}
}
