/*
 * Endless-mode stage row with its rewards and the NPC to fight.
 */
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Util;

namespace Galletor.Hunter.Model.VO.Common
{
	public class EndlessConfig
	{
		public int id;
		
		public int npc_id;
		
		public int level;
		
		public int item;
		
		public int gold;

		public int diamond;
		
		public int exp;

		public int power;

		/// <summary>
		/// Looks the NPC up on every access; nothing is cached.
		/// </summary>
		public NpcVO NpcVO{
			get{
				return Singleton<StaticHttpData>.Instance.GetNpc (npc_id);
			}
		}
	}
}
