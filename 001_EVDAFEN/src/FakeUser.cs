/*
 * Serializable record holding a user's name, user ID, profile texture and contact flag.
 */
using System;
using UnityEngine;

[Serializable]
public class FakeUser
{
	public string Name;

	public string UserID;

	public Texture2D ProfileImage;

	public bool IsContact;
}
