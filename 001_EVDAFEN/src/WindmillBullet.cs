/*
 * Entity that only carries a sound clip field.
 */
using AssemblyCSharp;
using EVDAFEN;
using UnityEngine;

public class WindmillBullet : Entity {
	public AudioClip Sfx;
}
