/*
 * Record of one sacrifice row, linked to its successor by next_id.
 */
using System;

namespace Galletor.Hunter.Model.Attribute
{
	public class GodSacrificeVO
	{
		public int id;

		public int next_id;

		public string name;

		public int lv;

		public int exp;

		/// <summary>
		/// 1装备;2物品;3货币
		/// </summary>
		public int data_type;

		public string desc;


	}
}
