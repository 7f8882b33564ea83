namespace Galletor.Hunter.Config
{
	/// <summary>
	/// Systems unlocked by level. The value is UnlockSystemVO.id (LvUpDialog.GetPos: 0 martial, 1 bag, 2/6/10 attribute, 12 leaderboard).
	/// </summary>
	public enum ModuleEnum
	{
		GodSacrifice = 0,
		Streng = 1,
		Mount = 2,
		Mosaic = 3,
		Reforge = 4,
		Meridian = 5,
		Likewise = 6,
		WorldBoss = 7,
		Tower = 8,
		Faction = 9,
		Understand = 10,
		Endless = 11,
		Leaderboard = 12,
		SenceCopy = 13,
		Abattoir = 14,
		Questions = 15
	}
}
