/*
 * Scene row with its entry level and NPC.
 */
namespace Galletor.Hunter.Model.VO.Common
{
	public class SenceVO
	{
		public int sid;
		
		public string name;
		
		public int level_in;
		
		public string desc;
		
		public int npc_id;

		public string scene_id;
	}
}
