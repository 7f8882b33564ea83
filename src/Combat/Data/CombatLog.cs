/*
 * Holds one combat result as read by Newtonsoft.Json. It covers task progress, the units, each
 * round's actions, rewards and package changes, plus two derived flags.
 */
using UnityEngine;
using Galletor.Hunter.Framework.Net;
using Galletor.Hunter.Model.Package;
using Newtonsoft.Json;


namespace Galletor.Hunter.Combat.Data {
    public class CombatLog {
		public int completeTaskId;
		public int currTaskId;
		public int killMonsterNum;
		public int nextTaskId;
		public string[] taskBekilled;
		public int win;
		public UnitInfo[] playerList;
		public RewardInfo taskAward;
		public RewardInfo award;
		public int stageId;
		public string currId;
		public ActionInfo[] rounds;
		public PackageChangeVO packageChange;
		public string senceName;

		/// <summary>
		/// JsonIgnore keeps these derived flags out of the JSON. Only a completeTaskId above 0
		/// counts as a completed task.
		/// </summary>
		[JsonIgnore]
		public bool HasCompleteTask {
			get { return completeTaskId > 0; }
		}

		[JsonIgnore]
		public bool IsWin {
			get { return win == 1; }
		}
	}
}
