/*
 * Adds no members; all behaviour comes from LevelCompleteSection.
 */
using UnityEngine;

public class LevelCompletePlayerSection : LevelCompleteSection
{
}
