/*
 * Declares an empty MonoBehaviour with no fields or behaviour.
 */
using UnityEngine;
using EVDAFEN;

public class CrossPromotionButton : MonoBehaviour
{
}
