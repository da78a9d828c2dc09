/*
 * Declares an empty class in the EVDAFEN namespace with no members.
 */
using UnityEngine;


namespace EVDAFEN
{	
	public class CrossPromotionManager
	{
	}
}
