namespace Galletor.Hunter.Model.VO.User
{
	/// <summary>
	/// Profile fields as sent by the server. spoints is a double, and UserModel.SkillPoint
	/// truncates it to an int.
	/// </summary>
	public class UserVO
	{
		public string uid;
		
		public string name;

		/// <summary>
		/// 等级
		/// </summary>
		public int lv;

		/// <summary>
		/// 经验
		/// </summary>
		public long exp;

		/// <summary>
		/// 职业编号
		/// 1=战士 2=法师 3=射手
		/// </summary>
		public int career;

		/// <summary>
		/// 最大生命
		/// </summary>
		public int hp;

		/// <summary>
		/// 最大魔法值
		/// </summary>
		public int mp;

		/// <summary>
		/// 攻击力
		/// </summary>
		public int attack;

		/// <summary>
		/// 护甲
		/// </summary>
		public int armor;
		
		/// <summary>
		/// 命中
		/// </summary>
		public int hit;
		
		/// <summary>
		/// 回避
		/// </summary>
		public int dodge;
		
		/// <summary>
		/// 暴击
		/// </summary>
		public int crit;
		
		/// <summary>
		/// 抗暴击
		/// </summary>
		public int uncrit;

		/// <summary>
		/// [技能码]
		/// </summary>
		public int[] skills;

		/// <summary>
		/// 可用技能点
		/// </summary>
		public double spoints;

		/// <summary>
		/// 使用技能点的次数
		/// </summary>
		public int spoints_ct;

		/// <summary>
		/// 金币
		/// </summary>
		public long gold;

		/// <summary>
		/// 充值VIP等级
		/// </summary>
		public int viplv;

		/// <summary>
		/// 特殊货币1
		/// </summary>
		public int diamond;
		
		/// <summary>
		/// 比翼等级
		/// </summary>
		public int likewise;

		/// <summary>
		/// 坐骑等级
		/// </summary>
		public int mount;

		/// <summary>
		/// 永恒等级
		/// </summary>
		public int eternal;

		/// <summary>
		/// 今天注册计数
		/// </summary>
		public int regct;
		
		/// <summary>
		/// 声望
		/// </summary>
		public int credit;
		
		/// <summary>
		/// 炼化值
		/// </summary>
		public int smelting;
		
		/// <summary>
		/// 公会ID
		/// </summary>
		public int sociatyId;

		/// <summary>
		/// 公会
		/// </summary>
		public string sociatyName;
		
		/// <summary>
		/// 贡献值
		/// </summary>
		public int contribution;

		/// <summary>
		/// Read by UserModel.allContribute, separately from contribution.
		/// </summary>
		public int totalContribution;

		/// <summary>
		/// 是否签到
		/// </summary>
		public int sign;

		/// <summary>
		/// Read as-is by UserModel.Sex.
		/// </summary>
		public int sex;

		public int teamId;

		public int mailNum;
		//当前征战最大关卡
		public int currStage;

		//是否新手，从后台新手奖励获取
		public int newHand;

		public int vipPoint;

		/// <summary>
		/// Counted in seconds. UserModel.JoinDays subtracts it from TimeManager.NowServer.
		/// </summary>
		public int joinTime;

		public int continueDays;

		public int currTitle;

		/// <summary>
		/// Computed in float and truncated. For example, hp 1000, attack 50 and armor 20 give 300 +
		/// 750 + 300 = 1350. UserModel adds 10 for each equipment reforge on top of this.
		/// </summary>
		public int MilitaryPower
		{
			get{ 
				float power = hp * 0.3f + mp * 1f + attack * 15 + armor * 15 + hit * 1 + dodge * 10 + crit * 2 + uncrit * 1;
				return (int)power;
			}
		}

	}
}
