/*
 * Marker type with no behaviour. EndOfGame finds it by type to read its position.
 */
using UnityEngine;

public class BrokenMainframeEntity : Entity
{

}
