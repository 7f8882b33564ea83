/*
 * World boss row with its package and its start and end times as strings.
 */
namespace Galletor.Hunter.Model.VO.Common
{
	public class WorldBossVO
	{
		public int id;
		
		public int npc_id;

		public string package_id;
		
		public string start_time;
		
		public string end_time;
	}
}
