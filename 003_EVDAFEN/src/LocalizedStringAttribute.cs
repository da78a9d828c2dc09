/*
 * A PropertyAttribute carrying no data that is used only as a field marker.
 */
using UnityEngine;

public class LocalizedStringAttribute : PropertyAttribute 
{
	public LocalizedStringAttribute()
	{
	}
}
