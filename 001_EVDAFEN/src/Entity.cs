/*
 * Empty MonoBehaviour base for the level objects here, with no behaviour of its own.
 */
using UnityEngine;

public class Entity : MonoBehaviour
{
		
}
