namespace Host
{
	/// <summary>
	/// The loading screen before a level: the level's name, the help shown before level 1, the level
	/// circles shown before the others, and the five loading bars.
	/// </summary>
	public static class LoadLevelScene
	{
		[Scene("LoadLevel")]
		static void Build()
		{
			Make.Camera("Main Camera");
			LoadLevelScreen screen = Make.Object<LoadLevelScreen>("LoadLevelScreen", null);
			Make.Text("LevelName", screen.gameObject, 0f, 180f);
			Make.Object<UnityEngine.MeshRenderer>("HelpGroup", screen.gameObject, 0f, 40f);
			LevelSelectScene.Page("LevelCircle", screen.gameObject, 0f, 40f, 1, 10, false);
			LevelSelectScene.Page("LevelCircleExtended", screen.gameObject, 0f, 40f, 12, 22, false);
			for (int i = 0; i < 5; i++)
			{
				Make.Sprite("Bar" + i, screen.gameObject, -80f + 40f * i, -180f, "ui_loading_bar/0", "ui_loading_bar/1");
			}
			Make.Wire(screen);
		}
	}
}
