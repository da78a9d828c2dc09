/*
 * Stretches the rod graphic to its bullets: 40 plus the spacing for each extra bullet, divided by
 * 64. For example, 7 bullets at spacing 20 give 160 / 64 = 2.5.
 */
using UnityEngine;
using AssemblyCSharp;
using EVDAFEN;

public class WindmillRod : Entity {
	public GameObject Gfx;

	public void SetNumberOfBullets(int numberOfBullets, float bulletSpacing)
	{
		float totalSize = 40 + ((numberOfBullets - 1) * bulletSpacing);

		Gfx.transform.localPosition = new Vector3(2, 0, 0);
		Gfx.transform.localScale = new Vector3(totalSize / 64f, 1, 1);
	}
}
