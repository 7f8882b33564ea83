/*
 * Title row with its display texts and the stats it grants.
 */
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Framework.Language;

namespace Galletor.Hunter.Model.VO.Common
{
	public class TitleVo
	{
		public int id;
		
		public string name;
		
		public string title;
		
		public string desc;

		public int hp;
		
		public int mp;
		
		public int attack;
		
		public int armor;
		
		public int hit;
		
		public int dodge;
		
		public int crit;
		
		public int uncrit;
		
	}
}
